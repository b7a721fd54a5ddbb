/*
 * Imports payroll and employee data from uploaded spreadsheet or text files, in one of two modes
 * chosen by ddlRunType. In payroll mode, runlogic saves each ticked gvPayroll row's file and
 * passes it to RunPdetailLogic. In employee mode, bntUpload_Click saves one file and the
 * progress-bar task RunLogicWithProgress imports it row by row. That task cannot update controls
 * directly, so it leaves its results in Session, and LoadEmployeeImport shows and clears them on
 * the next request. Hidden fields carry the saved file names, the chosen PHID and the size limit
 * between postbacks, and the Delete helpers remove the uploaded files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Text;
using Lorrerex.Solution.Shared.FileHelper;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using EO.Web;


using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Core.BaseAdapter;
using Lorrerex.eSolution.ePayroll.PHeaderService;
using Lorrerex.eSolution.ePayroll.PDetailService;
using Lorrerex.eSolution.ePayroll.PLogicService;
using Lorrerex.eSolution.ePayroll.SQLService;
using Lorrerex.eSolution.ePayroll.TableRefService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.ExportImportService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Class.Payroll;
using Lorrerex.eSolution.Class.Employee;
using Lorrerex.eSolution.ePayroll.Adapters;



using Lorrerex.PayrollCore;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.Data.OleDb;



using FlexCel.Render;
using FlexCel.Pdf;
using System.Data.SqlClient;
using Lorrerex.PayrollScript;

using System.Net.Mail;
using Lorrerex.eSolution.Class.Account;
using System.Runtime.InteropServices;
using System.Collections;


namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class All_Run : EPayrollBasePage
    {
        /// <summary>
        /// Scratch table shared by LoadPLogic, LoadPHeader and LoadDocumentName. Each of them
        /// replaces it with a new empty table before loading, so it only holds the result of the
        /// most recent loader.
        /// </summary>
        DataTable dTable;

        /// <summary>
        /// Megabyte limit read from the session by LoadEmployeeImport. runlogic and bntUpload_Click
        /// declare their own local of the same name, which hides this field inside those methods.
        /// </summary>
        private double dmaxuploadsize = 0;

        #region PageEvent

        /// <summary>
        /// Page setup that depends on the current ddlRunType value, which the framework has already
        /// restored from post data when Load runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Payroll mode binds its grids only on the first request, so the user's ticks, dates
            // and chosen files in gvPayroll are not lost on postback.
            if (ddlRunType.SelectedValue == "P")
            {
                if (!IsPostBack)
                {
                    pnlEmployeeImport.Visible = false;
                    pnlPayrollImport.Visible = true;

                    LoadgvPheaderPayroll();
                    
                    LoadDocumentName();
                }
            }
            else
            {
                // Employee mode sets the panels on every request, not only the first, because the
                // panels can be switched by ddlRunType.
                pnlEmployeeImport.Visible = true;
                pnlPayrollImport.Visible = false;

                if (!IsPostBack)
                {
                    LoadgvPheaderEmployee();
                }

                // Runs on every request, postbacks included, because it is where the session
                // results left by the progress task are read and shown.
                LoadEmployeeImport();
            }
            //Load default confirm dialog
            JqueryConfirmDialog(85);
        }

        #endregion

        #region LoadData

        /// <summary>
        /// Loads the first table returned by PLogicBALClient.Load. If the call throws, it shows an
        /// error box and returns the empty table it started with, so callers never receive null.
        /// </summary>
        protected DataTable LoadPLogic()
        {
            PLogicBALClient clent = new PLogicBALClient();
            this.dTable = new DataTable();
            try
            {
                AccessToken token = this.GetAccessToken();
                this.dTable = clent.Load(token).Tables[0];
            }
            catch (Exception exception)
            {
                MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, exception.Message, false, null);
            }
            finally
            {
                clent = null;
            }
            return this.dTable;
        }

        /// <summary>
        /// Loads the PHeader rows flagged for running, which feed both grids. In payroll mode the
        /// filter also carries PHName "R" and the session's customize company. On failure it shows
        /// the message and returns an empty table.
        /// </summary>
        private DataTable LoadPHeader()
        {
            PHeaderBALClient clent = new PHeaderBALClient();
            this.dTable = new DataTable();
            DataSet dsetPHeader = new DataSet();
            PHeader header = new PHeader();
            // PHRun is set to true in both modes. Only the payroll branch below adds further
            // filter values.
            header.PHRun = true;

            if (ddlRunType.SelectedValue == "P")
            {
                header.PHRun = true;
                header.PHName = "R";
                header.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            }
            try
            {
                AccessToken token = this.GetAccessToken();
                dsetPHeader = clent.LoadbyRun(header, token);
                this.dTable = dsetPHeader.Tables[0];
            }
            catch (Exception exception)
            {
                MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, exception.Message, false, null);
            }
            finally
            {
                clent = null;
            }
            return this.dTable;
        }

        /// <summary>
        /// Binds gvEmployee and shows the upload and start buttons only when at least one header
        /// row exists.
        /// </summary>
        private void LoadgvPheaderEmployee()
        {
            BaseAdapter adp = new BaseAdapter();

            // For the Singapore country setting, lblPayHistory stays visible for two fixed user
            // ids, or when the enable_payhis_import setup parameter is exactly "1". For everyone
            // else it is hidden.
            if (EPayrollSession.Country.ToUpper() == "SINGAPORE")
            {
                if (EPayrollSession.sUserId.ToUpper().Trim() != "SUPPORT" && EPayrollSession.sUserId.ToUpper().Trim() != "TSDEV")
                {
                    if (adp.LoadSetupParam("enable_payhis_import ", "ePayroll") != "1")
                        lblPayHistory.Visible = false;
                }
            }

            DataTable dt = new DataTable();
            dt = LoadPHeader();
            this.gvEmployee.DataSource = dt;
            this.gvEmployee.DataBind();

            // With an empty grid there is nothing to tick, so both buttons are hidden rather than
            // disabled.
            if (dt.Rows.Count == 0)
            {
                btnStart.Visible = false;
                bntUpload.Visible = false;
            }
            else
            {
                btnStart.Visible = true;
                bntUpload.Visible = true;
            }
        }

        /// <summary>
        /// Binds gvPayroll and shows btnStart only when rows exist. For one particular
        /// Customize_Company value it also reveals the date column.
        /// </summary>
        private void LoadgvPheaderPayroll()
        {
            DataTable dt = new DataTable();
            dt = LoadPHeader();
            this.gvPayroll.DataSource = dt;
            this.gvPayroll.DataBind();

            if (dt.Rows.Count == 0)
                btnStart.Visible = false;
            else
                btnStart.Visible = true;

            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                // Column index 3 is the one holding txtDate. runlogic reads that box only while it
                // is enabled.
                gvPayroll.Columns[3].Visible = true;

                string sHeader = string.Empty;

                // Pre-fills each enabled date box with today's date as dd/MM/yyyy. runlogic later
                // runs it through DateTime.Parse, which uses the current culture, and stores it as
                // yyyy-MM-dd.
                for (int iCounter = 0; iCounter < gvPayroll.Rows.Count; iCounter++)
                {
                    TextBox txtPHDate = (TextBox)(gvPayroll.Rows[iCounter].FindControl("txtDate"));
                    if (txtPHDate.Enabled)
                        txtPHDate.Text = DateTime.Today.ToString("dd/MM/yyyy");
                }
            }
        }

        /// <summary>
        /// Load document and period for specfiy user
        /// </summary>
        private void LoadDocumentName()
        {
            // Binds gvDocumentName, whose DataKeys DOCNAME, PERIOD and CYCLE runlogic reads for
            // its duplicate check, so this must be bound before a run starts. Any exception is
            // swallowed, leaving the grid bound to an empty table.
            PHeaderBALClient clent = new PHeaderBALClient();
            this.dTable = new DataTable();
            DataSet dsetPDtilDocAndPer = new DataSet();
            PHeader header = new PHeader();
            header.PHRun = true;
            try
            {
                AccessToken token = this.GetAccessToken();

                // When the session asks for transfers to follow the user query, only this user's
                // documents are listed. Otherwise every document is listed.
                if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                    dsetPDtilDocAndPer = clent.LoadDocumentAndPeriodAndCycleByUserID(EPayrollSession.sUserId,token);
                else
                    dsetPDtilDocAndPer = clent.LoadDocumentAndPeriodAndCycle(token);

                this.dTable = dsetPDtilDocAndPer.Tables[0];
            }
            catch (Exception )
            {}
            finally
            {
                clent = null;
            }

            gvDocumentName.DataSource = this.dTable;
            gvDocumentName.DataBind();
        }

        /// <summary>
        /// Removes the file that runlogic last saved, found by the name in hfUploadFileName, from
        /// the shared MassTranfer folder. Other files in the folder are left alone.
        /// </summary>
        protected void DeleteAttachmentFilePayroll()
        {
            string sPath = "";

            sPath = Server.MapPath("../Upload/MassTranfer/");

            // A three-letter pattern such as *.xls also matches longer extensions like .xlsx in
            // Directory.GetFiles, so the same file can be listed twice. The second delete then
            // finds nothing to remove.
            string[] Allxls = Directory.GetFiles(sPath, "*.xls");
            string[] Allxlsx = Directory.GetFiles(sPath, "*.xlsx");
            string[] Allcsv = Directory.GetFiles(sPath, "*.csv");
            string[] Allcsvx = Directory.GetFiles(sPath, "*.csvx");
            string[] Alltxt = Directory.GetFiles(sPath, "*.txt");

            foreach (string sFile in Allxls)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfUploadFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Allxlsx)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfUploadFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Allcsv)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfUploadFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Allcsvx)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfUploadFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Alltxt)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfUploadFileName.Value.ToString())
                    fi.Delete();
            }
        }

        #endregion

        #region PayrollProcess

        /// <summary>
        /// Runs each ticked gvPayroll row in order. For a row with an attached file, it validates
        /// the extension, name and size, saves the file under a unique name, checks the document
        /// list for a clash, and then calls RunPdetailLogic. Any failed check returns at once, so
        /// rows already run stay done, later rows are skipped, and neither "Process Complete" nor
        /// the log file is written.
        /// </summary>
        private void runlogic()
        {

            TableRef tref = new TableRef();
            tref.Field = "\"";

            // Both session tokens are read without a null check. The period, cycle and user id on
            // tref come from them.
            LoginToken logintoken = Session["LoginToken"] as LoginToken;
            EPayrollToken token = Session["EPayrollToken"] as EPayrollToken;

            tref.Cycle = logintoken.Cycle;
            tref.Period.Value = logintoken.Period;
            tref.UserID = token.SUserId;
            tref.DocName = "";


            // One AccessToken, with country and customize company added, is built once and reused
            // for every row and every service call.
            AccessToken TMPToken = this.GetAccessToken();
            TMPToken.Country = EPayrollSession.Country;
            TMPToken.Customize_Company = EPayrollSession.Customize_Company;

            // New log lines are put in front of the existing text throughout, so the newest entry
            // appears at the top of txtLogPayroll.
            if (this.gvPayroll.Rows.Count > 0)
            {
                string sHeader = "Run";
                txtLogPayroll.Text = "Task Runner" + Environment.NewLine + txtLogPayroll.Text;

                for (int iCounter = 0; iCounter < this.gvPayroll.Rows.Count; iCounter++)
                {


                    // Only rows whose chkPHRun box is ticked are processed. sHeader supplies the
                    // "Run" part of that control id.
                    if (Convert.ToBoolean(((CheckBox)(gvPayroll.Rows[iCounter].Cells[2].FindControl("chkPH" + sHeader))).Checked))
                    {
                        PHeaderBALClient PHclient = new PHeaderBALClient();
                        PDetailBALClient client = new PDetailBALClient();

                        PHeader header = new PHeader();
                        // The row's DataKey supplies the PHID, and LoadSingle below completes the
                        // header from it.
                        header.PHID = Convert.ToInt32(gvPayroll.DataKeys[iCounter].Value);
                        header.COUNTRY = EPayrollSession.Country;
                        header.PROFILE_CODE = EPayrollSession.sCompanyProfileCode;
                        header.PERIOD = LoginSession.Period;
                        header.CYCLE = LoginSession.Cycle;
                        header.PROJECT_START_YEAR = EPayrollSession.sProjectYear;
                        header.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                        header.IS_TORMENEX_CUSTOMIZE = EPayrollSession.Payroll_Custom_TORMENEX;
                        header.Xquery = EPayrollSession.XQuery;
                        // Upper-casing is on unless IsNotAutoUpperCase is exactly "1".
                        header.ToUpper = EPayrollSession.IsNotAutoUpperCase == "1" ? false : true;

                        Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal ems01 = new Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal();
                        header.Uquery = ems01.EmsGlobalQuery();

                        header.Wagequery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage();

                        TextBox txtPHDate = (TextBox)(gvPayroll.Rows[iCounter].FindControl("txtDate"));
                        // A disabled date box leaves DateInput unset. An enabled box with text
                        // that cannot be parsed makes DateTime.Parse throw out of runlogic.
                        if (txtPHDate.Enabled)
                            header.DateInput = DateTime.Parse(txtPHDate.Text).ToString("yyyy-MM-dd");

                        // LoadSingle fills the header by reference before the file checks, so a
                        // row without a file still runs with the loaded header.
                        PHclient.LoadSingle(ref header, TMPToken);

                        if (((FileUpload)(gvPayroll.Rows[iCounter].FindControl("txtPHFileName"))).HasFile)
                        {
                            string sName = Path.GetFileName(((FileUpload)gvPayroll.Rows[iCounter].Cells[1].FindControl("txtPHFileName")).FileName);
                            string sExtension = Path.GetExtension(((FileUpload)(gvPayroll.Rows[iCounter].Cells[1].FindControl("txtPHFileName"))).FileName);
                            // The limit in bytes: EPayrollSession.max_upload_size is read as
                            // megabytes. For "5" this gives 5 × 1048576 = 5242880 bytes. An empty
                            // value or one of 1 or less falls back to 10485760, which is 10 MB.
                            double maxuploadsize = 10485760;
                            double dmaxuploadsize = 0;
                            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                            {
                                dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                                dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
                            }

                            if (dmaxuploadsize > 1)
                                dmaxuploadsize = dmaxuploadsize * 1048576;
                            else
                                dmaxuploadsize = maxuploadsize;

                            // The payroll run accepts .xls, .xlsx, .xlsm, .csv and .txt, compared
                            // after trimming and lower-casing. The employee upload in
                            // bntUpload_Click does not list .txt.
                            if (sExtension.Trim().ToLower() != ".xls" && sExtension.Trim().ToLower() != ".xlsx" && sExtension.Trim().ToLower() != ".xlsm" && sExtension.Trim().ToLower() != ".csv" && sExtension.Trim().ToLower() != ".txt")
                            {
                                MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "File extension '" + sExtension + "' is not allowed!<br>", false, null);
                                return;
                            }
                            else
                            {
                                if (sName.Length > 255)
                                {
                                    MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "File name with extension is too long." + sName, false, null);
                                    return;
                                }
                                // Requires a base name of letters, digits, ?, space, comma,
                                // underscore or dash, then exactly one dot, then 1 to 10
                                // characters from the same set. So "payjan.xlsx" passes, while
                                // "pay.jan.xlsx" fails and so does an extension of 11 characters.
                                Regex Entitlement = new Regex(@"^([a-zA-Z0-9? ,_-]+)\.(?!\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\.)$");
                                if (!Entitlement.IsMatch(sName))
                                {
                                    MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.<br>" + sName, false, null);
                                    return;
                                }
                                else
                                {
                                    int iFileSize = ((FileUpload)gvPayroll.Rows[iCounter].Cells[1].FindControl("txtPHFileName")).PostedFile.ContentLength;
                                    if (iFileSize > dmaxuploadsize)
                                    {
                                        // The reported size uses integer division, so a 1.5 MB
                                        // file is shown as 1 Mb. The comparison above uses exact
                                        // bytes.
                                        MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "File size is too large. Please select file size not exceed " + (dmaxuploadsize / 1048576) + " Mb.<br>['" + sName + "'] files size: '" + (iFileSize / 1048576).ToString() + "' Mb", false, null);                                       
                                        return;
                                    }
                                    else
                                    {
                                        int iCount = 1;
                                        // The saved file goes into the shared MassTranfer folder,
                                        // not into a per-user folder, with the user id added to
                                        // its name.
                                        string sPhFilePath = "../Upload/MassTranfer/" + sName;
                                        string Path1 = Server.MapPath(sPhFilePath);
                                        // For user U1, "payjan.xlsx" becomes "payjan_U1.xlsx". If
                                        // that file already exists, the loop below tries
                                        // "payjan_U1_1.xlsx", then "_2", and so on, until it finds
                                        // a name that is free.
                                        string filename = Path.GetFileNameWithoutExtension(Path1) + "_" + EPayrollSession.sUserId;
                                        string extn = Path.GetExtension(Path1);
                                        string dir = Path.GetDirectoryName(Path1);
                                        string sanitisedFilename = Path.Combine(dir, filename + extn);
                                        while (File.Exists(sanitisedFilename))
                                        {
                                            string tempFileName = string.Format("{0}_{1}", filename, iCount++);
                                            sanitisedFilename = Path.Combine(dir, tempFileName + extn);
                                        }

                                        ((FileUpload)(gvPayroll.Rows[iCounter].FindControl("txtPHFileName"))).SaveAs(sanitisedFilename);

                                        // The header carries the full server path of the saved
                                        // file, while tref gets only its file name as DocName.
                                        header.PHFileName = sanitisedFilename;

                                        tref.DocName = Path.GetFileName(sanitisedFilename);
                                        // Remembered so that DeleteAttachmentFilePayroll can
                                        // remove this file once the run ends. Only the last saved
                                        // name is kept.
                                        hfUploadFileName.Value = Path.GetFileName(sanitisedFilename);

                                        //Check if like same period, same cycle and same document name.
                                        for (int iCounter1 = 0; iCounter1 < gvDocumentName.Rows.Count; iCounter1++)
                                        {
                                            // The match is on the saved, suffixed name, compared
                                            // case-insensitively, within the login period and
                                            // cycle. A clash returns before RunPdetailLogic, and
                                            // the saved file stays until the click handler removes
                                            // it.
                                            string sDocName = ((IDictionary)(gvDocumentName.DataKeys[iCounter1].Values))["DOCNAME"].ToString().Trim();
                                            string sPeriod = ((IDictionary)(gvDocumentName.DataKeys[iCounter1].Values))["PERIOD"].ToString().Trim();
                                            string sCycle = ((IDictionary)(gvDocumentName.DataKeys[iCounter1].Values))["CYCLE"].ToString().Trim();

                                            if (sDocName.ToUpper() == tref.DocName.ToUpper() && sPeriod == LoginSession.Period && sCycle == LoginSession.Cycle)
                                            {
                                                MsgBox.MsgPrompt(base.Page, "Same file name into same period and cycle are not allowed.");
                                                txtLogPayroll.Text = "Same file name into same period and cycle are not allowed.";
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Runs the header's logic on the server and puts the returned text in
                        // front of the log. The final false argument is passed unchanged on every
                        // call.
                        txtLogPayroll.Text = client.RunPdetailLogic( header, tref, false,TMPToken) + Environment.NewLine + txtLogPayroll.Text;
                    }
                }

                // Written after the loop only when no row returned early.
                txtLogPayroll.Text = "Process Complete" + Environment.NewLine + txtLogPayroll.Text;
            }
            else
            {
                txtLogPayroll.Text = "Process Not Found!!!" + Environment.NewLine + txtLogPayroll.Text;
            }


            // Writes the whole log text to processlog.txt in the ExportImport download folder
            // under the site root.
            MiscBAL.LogFile(txtLogPayroll.Text, "processlog.txt", HttpContext.Current.Server.MapPath(@"~\ePayroll\Resources\Download\ExportImport\"));
        }

        /// <summary>
        /// Passes the login period and cycle to the transfer page through Session, then redirects.
        /// ImportBreakdownByCycle "1" selects the query-based transfer page.
        /// </summary>
        protected void btnRedirect_Click(object sender, EventArgs e)
        {
            LoginToken logintoken = Session["LoginToken"] as LoginToken;
            string Period = logintoken.Period;
            string Cycle = logintoken.Cycle;

            Session["PERIODIMPORTPROC"] = Period;
            Session["CYCLEIMPORTPROC"] = Cycle;
            if (EPayrollSession.ImportBreakdownByCycle == "1")
            {
                Response.Redirect("../Payroll/PayrollTrasferByQuery.aspx");
            }
            else
            {
                Response.Redirect("../Payroll/PayrollTransfer.aspx");
            }
        }

        /// <summary>
        /// Entry point for the payroll run. It clears the log, runs only if at least one row is
        /// ticked, refreshes the document list, and removes the uploaded file whether the run
        /// finished or threw.
        /// </summary>
        protected void btnPayrollStart_Click(object sender, EventArgs e)

        {

            try
            {

                this.txtLogPayroll.Text = "";
                int iCheckedFlag = 0;
                // Looks for any ticked chkPHRun box. Setting i to the row count ends the loop at
                // the first one found.
                for (int i = 0; i < this.gvPayroll.Rows.Count; i++)
                {
                    CheckBox cb = (CheckBox)this.gvPayroll.Rows[i].FindControl("chkPHRun");
                    if (cb.Checked == true)
                    {
                        iCheckedFlag = 1;
                        i = gvPayroll.Rows.Count;
                    }
                }
                if (iCheckedFlag > 0)
                {
                    this.txtLogPayroll.Text = "Start" + Environment.NewLine + this.txtLogPayroll.Text;
                    // runlogic does its own ticked-row filtering. This check only decides between
                    // running and writing "No Task Selected".
                    this.runlogic();
                }
                else
                {
                    this.txtLogPayroll.Text = "No Task Selected" + Environment.NewLine + this.txtLogPayroll.Text;
                }

                // Rebinding picks up documents added by this run, so a second run in the same page
                // state is checked against them.
                LoadDocumentName();
                DeleteAttachmentFilePayroll();
            }
            catch (Exception)
            {
                // On failure the file is removed before the exception is rethrown to the page.
                DeleteAttachmentFilePayroll();
                throw;
            }

        }

        /// <summary>
        /// Deletes the staged TableRef data, limited to this user when the user-query setting is
        /// on, and then refreshes the document list. The outcome or the error text is written to
        /// txtLogPayroll.
        /// </summary>
        protected void btnPayrollClear_Click(object sender, EventArgs e)
        {
            this.txtLogPayroll.Text = "Start" + Environment.NewLine + this.txtLogPayroll.Text;

            TableRefBALClient tableRefbal = new TableRefBALClient();

            AccessToken token = GetAccessToken();

            try
            {
                if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                    tableRefbal.DeleteByUserID(EPayrollSession.sUserId, token);
                else
                    tableRefbal.Delete(token);

                this.txtLogPayroll.Text = "Clear Successful." + Environment.NewLine + txtLogPayroll.Text;
            }
            catch (Exception exception)
            {
                this.txtLogPayroll.Text = exception.Message + Environment.NewLine + txtLogPayroll.Text;
            }
            LoadDocumentName();
        }
        #endregion

        #region EmployeeProcess
        /// <summary>
        /// Handles the employee panel on each request. It shows any result the progress task left
        /// in Session, publishes the size limit, does first-load setup, and then clears the result
        /// keys so each result is shown only once.
        /// </summary>
        private void LoadEmployeeImport()
        {

            // An error log takes priority over a success summary when both are present.
            if (Session["ErrorImportLog"] != null)
            {
                txtLogEmployee.Text = Session["ErrorImportLog"].ToString();
                lblProcessStatus.Text = "Validation failed. Please refer to message.";
                MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Warning, lblProcessStatus.Text, false, null);
            }
            else if (Session["TotalEmployeeGlobal"] != null)
            {
                // Success shows the summary and deletes the imported file. The success box is
                // skipped when a capping workbook is waiting, because that case shows its own
                // message below.
                txtLogEmployee.Text = Session["TotalEmployeeGlobal"].ToString();
                lblProcessStatus.Text = "Import process completed.";

                if (Session["xls_auto_capping_import"] == null)
                {
                    MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Success, "Import process completed.", false, null);
                }
                DeleteAttachmentFileEmployee();
            }

            // The capping workbook is placed in Session by RunLogicWithProgress. It is cleared
            // only on first load, so its popup and message appear on each postback until then.
            if (Session["xls_auto_capping_import"] != null)
            {
                ShowDialogPopup(base.Page, "../ExportImport/SalaryAutoCappingReports.aspx", "fullscreen=yes");
                MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Info, "Import process completed.<br>Some employee(s) have salary auto capping.<br>Please check in reports.", false, null);
            }




            // Same megabyte rule as runlogic, but stored in the field. Its byte value goes into
            // hfFileSize, for example "5" gives "5242880". An empty value or one of 1 or less
            // gives "10485760".
            double maxuploadsize = 10485760;

            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
            {
                this.dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                this.dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
            }

            if (dmaxuploadsize > 1)
                hfFileSize.Value = (this.dmaxuploadsize * 1048576).ToString();
            else
                hfFileSize.Value = "10485760";


            // On first load it also removes every leftover upload of this user, not only one named
            // file, and starts with btnStart disabled until a file has been uploaded.
            if (!IsPostBack)
            {
                BaseAdapter bbal = new BaseAdapter();
                // OpenDB here is matched by the base.CloseDB call near the end of
                // RunLogicWithProgress.
                base.OpenDB();

                LoadgvPheaderEmployee();

                Session["xls_auto_capping_import"] = null;
                Session["xls_auto_capping_import_fileName"] = null;

                btnStart.Enabled = false;

                DeleteAttachmentFileByUserID();
            }
            
            // The task reports from 1 up. RunLogicWithProgress scales its steps to Maximum.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;

            // Cleared after being read above, so a later request does not show the same result
            // again.
            Session["TotalEmployeeGlobal"] = null;
            Session["ErrorImportLog"] = null;
        }

        /// <summary>
        /// Deletes the file named in hfFileName from this user's company folder, then resets the
        /// upload state: hidden name and label are emptied, upload is enabled and start is
        /// disabled. The folder is expected to exist.
        /// </summary>
        protected void DeleteAttachmentFileEmployee()
        {
            string sPath = "";

            sPath = Server.MapPath("../Upload/MassTranfer/" + this.GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");

            string[] Allxls = Directory.GetFiles(sPath, "*.xls");
            string[] Allxlsx = Directory.GetFiles(sPath, "*.xlsx");
            string[] Allcsv = Directory.GetFiles(sPath, "*.csv");
            string[] Allcsvx = Directory.GetFiles(sPath, "*.csvx");
            string[] Alltxt = Directory.GetFiles(sPath, "*.txt");

            foreach (string sFile in Allxls)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                // Only the exact saved name is removed, so other files in the folder stay.
                if (fi.Name == hfFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Allxlsx)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Allcsv)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Allcsvx)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfFileName.Value.ToString())
                    fi.Delete();
            }
            foreach (string sFile in Alltxt)
            {
                FileInfo fi = new System.IO.FileInfo(sFile);
                if (fi.Name == hfFileName.Value.ToString())
                    fi.Delete();
            }

            hfFileName.Value = string.Empty;
            lblFileUploadName.Text = string.Empty;

   
            btnStart.Enabled = false;
            bntUpload.Enabled = true;
            btnStart.Enabled = false;

        }

        

        /// <summary>
        /// Deletes every .xls, .xlsx, .csv, .csvx and .txt file in this user's company folder. A
        /// folder that does not exist is skipped without error.
        /// </summary>
        protected void DeleteAttachmentFileByUserID()
        {
            string sPath = "";

            sPath = Server.MapPath("../Upload/MassTranfer/" + this.GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");

            string[] Allxls = null;
            string[] Allxlsx = null;
            string[] Allcsv = null;
            string[] Allcsvx = null;
            string[] Alltxt = null;

            // The arrays stay null when the folder is missing, and the null checks below then skip
            // every loop.
            if (Directory.Exists(sPath))
            {
                Allxls = Directory.GetFiles(sPath, "*.xls");
                Allxlsx = Directory.GetFiles(sPath, "*.xlsx");
                Allcsv = Directory.GetFiles(sPath, "*.csv");
                Allcsvx = Directory.GetFiles(sPath, "*.csvx");
                Alltxt = Directory.GetFiles(sPath, "*.txt");
            }
            



            if (Allxls != null)
            {
                foreach (string sFile in Allxls)
                {
                    File.Delete(sFile);
                }
            }


            if (Allxlsx != null)
            {
                foreach (string sFile in Allxlsx)
                {
                    File.Delete(sFile);
                }
            }
            if (Allcsv != null)
            {
                foreach (string sFile in Allcsv)
                {
                    File.Delete(sFile);
                }
            }
            if (Allcsvx != null)
            {
                foreach (string sFile in Allcsvx)
                {
                    File.Delete(sFile);
                }
            }
            if (Alltxt != null)
            {
                foreach (string sFile in Alltxt)
                {
                    File.Delete(sFile);
                }
            }
        }

        /// <summary>
        /// Handler for the EO.Web progress bar task. It runs the import and removes the uploaded
        /// file afterwards. On an exception it also resets the upload controls before rethrowing.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            try
            {
                // Most failures inside do not throw: they store text in Session["ErrorImportLog"]
                // and return, so this path still reaches the delete below.
                this.RunLogicWithProgress(e);

                DeleteAttachmentFileEmployee();
            }
            catch (Exception)
            {
                // Resets the upload controls so the user can upload again, then removes the file
                // and rethrows.
                lblFileUploadName.Text = string.Empty;
                bntUpload.Enabled = true;



                btnStart.Enabled = false;
                DeleteAttachmentFileEmployee();

                throw;
            }
        }

        /// <summary>
        /// Imports the file saved by bntUpload_Click, using hfPHID, hfFileName and
        /// lblFileUploadName from that postback. It reads the file into a DataSet with one table
        /// per target and imports each table one row at a time, reporting progress. Results go to
        /// Session for LoadEmployeeImport. Every early return skips the log file, CloseDB and the
        /// capping report.
        /// </summary>
        private void RunLogicWithProgress(ProgressTaskEventArgs e)
        {
            // Same TableRef and token setup as runlogic. Here tref.DocName is set from the saved
            // file name further down.
            TableRef tref = new TableRef();
            tref.Field = "\"";
            LoginToken logintoken = Session["LoginToken"] as LoginToken;
            EPayrollToken token = Session["EPayrollToken"] as EPayrollToken;

            tref.Cycle = logintoken.Cycle;
            tref.Period.Value = logintoken.Period;
            tref.UserID = token.SUserId;
            tref.DocName = "";

            AccessToken TMPToken = this.GetAccessToken();
            TMPToken.Country = EPayrollSession.Country;
            TMPToken.Customize_Company = EPayrollSession.Customize_Company;

            DataSet dset = new DataSet();
            PHeader header = new PHeader();
            // Cleared first so that an aborted run leaves no stale success summary behind.
            Session["TotalEmployeeGlobal"] = null;
            List<string> output = new List<string>();
            // The file-reading and most import calls use this AccessTokenDB. The pay-history and
            // audit calls use TMPToken instead.
            AccessTokenDB acstkdb = GetAccessTokenDB();

            ERROR_OBJ EROBJ = new ERROR_OBJ();

            bool bCapping = false;

            SQLBALClient client = new SQLBALClient();
            EmployeeBALClient EmpClient = new EmployeeBALClient();
            ExportImportBALClient client1 = new ExportImportBALClient();
            string sTable = string.Empty;
            int iInsertedCount = 0;


            // The label is filled only by a successful bntUpload_Click. Without it, dset stays an
            // empty DataSet with no tables, and the table loop below does nothing.
            if (lblFileUploadName.Text != string.Empty)
            {
                txtLogEmployee.Text = "Task Runner" + Environment.NewLine + txtLogEmployee.Text;
                e.UpdateProgress(0, "File uploading and validating in progress...");
                // hfPHID holds the DataKey of the gvEmployee row whose file was uploaded.
                header.PHID = Convert.ToInt32(hfPHID.Value);
                header.COUNTRY = EPayrollSession.Country;
                header.PROFILE_CODE = EPayrollSession.sCompanyProfileCode;
                header.PERIOD = LoginSession.Period;
                header.CYCLE = LoginSession.Cycle;

                // Multi-currency is on only when sMultiCurrency is exactly "MULTI". Upper-casing
                // follows the same IsNotAutoUpperCase rule as runlogic.
                header.IsMultiCurrency = EPayrollSession.sMultiCurrency == "MULTI" ? true : false;

                header.ToUpper = EPayrollSession.IsNotAutoUpperCase == "1" ? false : true;
                // An empty project year is replaced by a fixed default, written back into the
                // session, so later pages see the same value.
                if (EPayrollSession.sProjectYear == string.Empty)
                    EPayrollSession.sProjectYear = "2010";
                header.PROJECT_START_YEAR = EPayrollSession.sProjectYear;
                header.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                header.IS_TORMENEX_CUSTOMIZE = EPayrollSession.Payroll_Custom_TORMENEX;

                // Path.GetFileName drops any folder part from the hidden field value, so only a
                // file inside this user's company folder is opened.
                string sPhFilePath = "../Upload/MassTranfer/" + this.GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/" + Path.GetFileName(hfFileName.Value.ToString());
                string Path1 = Server.MapPath(sPhFilePath);

                string filename = Path.GetFileNameWithoutExtension(Path1);

                string extn = Path.GetExtension(Path1);
                string dir = Path.GetDirectoryName(Path1);
                string sanitisedFilename = Path.Combine(dir, filename + extn);
                Path1 = sanitisedFilename;

                header.PHFileName = Path1;
                tref.DocName = Path.GetFileName(Path1);
                hfFileName.Value = tref.DocName;

                header.Extension = extn;

                // Stored in Session for the capping report page to use.
                Session["xls_auto_capping_import_fileName"] = tref.DocName;



                // The list is seeded with one entry before reading. After the read, the loop below
                // uses output[iCounter] as the target table name for dset.Tables[iCounter], so
                // both must line up.
                output.Add(header.PDetail.Count.ToString());

                try
                {
                    // After a successful read the file is deleted at once, because later steps
                    // work only on the DataSet.
                    dset = client1.ReadExcellDataAndReturnDataSet(header, ref output, ref EROBJ, acstkdb);
                    DeleteAttachmentFileEmployee();
                }
                catch (Exception exs)
                {
                    // A read exception records ERROR_MSG1 together with the exception text and
                    // stops the import.
                    Session["ErrorImportLog"] = EROBJ.ERROR_MSG1 + "\r\n" + exs.Message;
                    return;
                }

                // A non-empty ERROR_MSG2 means the file failed validation. ERROR_MSG3 "1" means a
                // read error. Both stop the import before anything is written, and the message
                // goes to Session.
                if (EROBJ.ERROR_MSG2 != string.Empty)
                {
                    EROBJ.ERROR_MSG2 = "Validation Fail" + "\r\n" + "--------------------" + "\r\n" + EROBJ.ERROR_MSG2;
                    Session["ErrorImportLog"] = EROBJ.ERROR_MSG2;
                    return;
                }
                else
                {
                    if (EROBJ.ERROR_MSG3 == "1")
                    {
                        EROBJ.ERROR_MSG1 = "IMPORT ERROR" + "\r\n" + "--------------" + "\r\n" + EROBJ.ERROR_MSG1;
                        Session["ErrorImportLog"] = EROBJ.ERROR_MSG1;
                        return;
                    }
                }

                txtLogEmployee.Text = "Process Complete" + Environment.NewLine + txtLogEmployee.Text;
            }
            else
            {
                txtLogEmployee.Text = "Process Not Found!!!" + Environment.NewLine + txtLogEmployee.Text;
            }

            // Reached only when no early return happened, so the log file is written for completed
            // runs and for the no-file case.
            MiscBAL.LogFile(txtLogEmployee.Text, "processlog.txt", HttpContext.Current.Server.MapPath(@"~\ePayroll\Resources\Download\ExportImport\"));

            if (dset != null)
            {
                string sCounter = string.Empty;

                #region MasterLoop
                DataSet dsetSource = dset;
                // Each table in the DataSet is imported in turn, and any failure returns out of
                // the whole method. Tables already imported stay imported.
                for (int iCounter = 0; iCounter < dsetSource.Tables.Count; iCounter++)
                {
                    DataTable dProceedTable = dsetSource.Tables[iCounter];
                    DataSet dsetProceed = new DataSet();

                    sTable = output[iCounter].ToString();
                    StringBuilder strOutput1 = new StringBuilder();

                    BaseAdapter bal = new BaseAdapter();

                    // For EMP_PROS an "Import Start" audit entry is written before its rows, with
                    // the original upload name as NewValue.
                    if (sTable == "EMP_PROS")
                    {
                        AuditBALClient clientAuditbal = new AuditBALClient();
                        Audit auditbal = new Audit();
                        auditbal.User.UserID = EPayrollSession.sUserId;
                        auditbal.Period.Value = LoginSession.Period;
                        auditbal.Cycle.Code = LoginSession.Cycle;
                        auditbal.Operation = "Import Start";
                        auditbal.TableName = sTable;
                        auditbal.NewValue = hfOriginalFileName.Value;
                        auditbal.TranStamp = DateTime.Now;

                        clientAuditbal.InsertAuditMain(auditbal, TMPToken);
                    }

                    // EMP_PROS that has PAY_EFFECTIVE_DATE, and APPD8B and EMP_CLD, are imported
                    // grouped by employee. Every other table, including EMP_PROS without that
                    // column, goes row by row in the else branch.
                    if (sTable == "EMP_PROS" && dProceedTable.Columns.Contains("PAY_EFFECTIVE_DATE") || sTable == "APPD8B" || sTable == "EMP_CLD")
                    {
                        DateTime dt = new DateTime();
                        DataTable dtDistinct = new System.Data.DataTable();

                        String sMaxRecordForA8B = null;
                        Boolean bloopA8B = false;

                        // Marks that the grouped path ran. Together with the customize company,
                        // this decides whether the capping report is built after all tables.
                        bCapping = true;

                        if (sTable == "EMP_PROS")
                        {
                            
                            // The date is taken from the first row as it was read, before the sort
                            // below is applied. It is later passed as CustomDate. For APPD8B and
                            // EMP_CLD it stays the default DateTime.
                            dt = Convert.ToDateTime(dProceedTable.Rows[0]["PAY_EFFECTIVE_DATE"]);
                            dProceedTable.DefaultView.Sort = "EMP_NO ASC, PAY_EFFECTIVE_DATE ASC";
 
                        }
                        // Share-option rows are capped at 30 per employee, unless the A8B_NoPaging
                        // setup parameter is exactly "1".
                        if (sTable == "APPD8B")
                        {
                            dProceedTable.DefaultView.Sort = "EMP_NO,TYPE";

                            sMaxRecordForA8B = bal.LoadSetupParam("A8B_NoPaging", "ePayroll");
                            if (!string.IsNullOrEmpty(sMaxRecordForA8B))
                            {
                                if (sMaxRecordForA8B == "1")
                                    bloopA8B = true;
                            }
                        }
                        if (sTable == "EMP_NO")
                        {
                            dProceedTable.DefaultView.Sort = "EMP_NO,DATE";
                        }

                        // ToTable gives a copy of the view in its sorted order, so later row order
                        // follows the sort.
                        dProceedTable = dProceedTable.DefaultView.ToTable();

                        //Distinct
                        dtDistinct = dProceedTable.AsEnumerable().GroupBy(r => r.Field<string>("EMP_NO")).Select(g => g.First()).CopyToDataTable();

                        // The GroupBy keeps the first row of each EMP_NO in sorted order.
                        // CopyToDataTable throws on an empty sequence, so an empty table reaching
                        // the grouped path raises an exception instead of skipping.
                        if (dtDistinct != null && dtDistinct.Rows.Count > 0)
                        {
                            double iTotalPct = 0;
                            int iCounter2 = 0;
                            strOutput1.Append("Process start..." + "\r\n" + "------------------" + "\r\n");
                            e.UpdateProgress(0, "Process start...");
                            // One pass per distinct employee. Progress and the summary line are
                            // reported per employee, not per row.
                            for (int iCounter1 = 0; iCounter1 < dtDistinct.Rows.Count; iCounter1++)
                            {
                                //Remove Existing A8B
                                if (sTable == "APPD8B")
                                {
                                    // Existing share options for this employee, year and company
                                    // code are removed first, but only when all three columns are
                                    // present.
                                    if (dtDistinct.Columns.Contains("EMP_NO") && dtDistinct.Columns.Contains("YEAR") && dtDistinct.Columns.Contains("COMPANYCODE"))
                                    {
                                        ShareOptions shareOpt = new ShareOptions();
                                        shareOpt.EMP_NO = dtDistinct.Rows[iCounter1]["EMP_NO"].ToString();
                                        shareOpt.YEAR = dtDistinct.Rows[iCounter1]["YEAR"].ToString().Trim();
                                        shareOpt.COMPANYCODE = dtDistinct.Rows[iCounter1]["COMPANYCODE"].ToString().Trim();

                                        client1.CheckAndDeleteExistingEmpShareOption(shareOpt, acstkdb);
                                    }
                                }

                                int iInnerCount = 0;

                                string sMsgOfMaxRecord = string.Empty;

                                header.IsGenerateChildTable = "";
                                ERROR_OBJ EROBJ1 = new ERROR_OBJ();
                                string sResult = string.Empty;
                                // Percent of employees done, rounded, plus one. For example, the
                                // first of 4 employees gives 1 ÷ 4 × 100 = 25, then 26.
                                iTotalPct = Convert.ToDouble(iCounter1 + 1) / Convert.ToDouble(dtDistinct.Rows.Count) * pbProcessStatus.Maximum;

                                iCounter2 = Convert.ToInt32(iTotalPct);
                                iCounter2++;

                                // Collects all rows of this employee from the sorted table,
                                // keeping their order.
                                DataTable dWorking = dProceedTable.AsEnumerable().Where(myRow => myRow.Field<string>("EMP_NO") == dtDistinct.Rows[iCounter1]["EMP_NO"].ToString()).CopyToDataTable();


                                if (dWorking != null && dWorking.Rows.Count > 0)
                                {
                                    for (int iCounter3 = 0; iCounter3 < dWorking.Rows.Count; iCounter3++)
                                    {
                                        // For APPD8B without the no-paging setting: an employee
                                        // with 35 rows imports rows 0 to 29, and at row 30
                                        // iInnerCount is 30, so the loop stops. The capping
                                        // message is kept for the progress text.
                                        if (sTable == "APPD8B" && !bloopA8B && iInnerCount >= 30)
                                        {
                                            if (dWorking.Rows.Count > 30)
                                            {
                                                sMsgOfMaxRecord = "Employee [" + dtDistinct.Rows[iCounter1]["EMP_NO"].ToString().Trim() + "] has hit maximum share options records. Subsequence records will not be imported..." + "\r\n" + "------------------" + "\r\n";
                                                strOutput1.Append("Employee [" + dtDistinct.Rows[iCounter1]["EMP_NO"].ToString().Trim() + "] has hit maximum share options records. Subsequence records will not be imported..." + "\r\n" + "------------------" + "\r\n");
                                                break;
                                            }
                                        }
                                        // Each row is imported alone, as a one-row DataSet built
                                        // from a clone of the table schema.
                                        DataRow dr1 = dWorking.Rows[iCounter3];
                                        DataTable dtWorking = new DataTable();
                                        dtWorking = dProceedTable.Clone();
                                        dtWorking.ImportRow(dr1);
                                        dsetProceed.Tables.Add(dtWorking);

                                        header.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;
                                        header.EncryptEPass = EPayrollSession.EncryptEPayslip;

                                        // IsGenerateChildTable "T" is sent with the employee's
                                        // last row. In the capped APPD8B case it is sent with the
                                        // 30th row, where iInnerCount is 29, because that is the
                                        // last row imported.
                                        if ((dWorking.Rows.Count - 1) == iCounter3 || (sTable == "APPD8B" && !bloopA8B && iInnerCount == 29 && dWorking.Rows.Count > 30))
                                        {
                                            header.IsGenerateChildTable = "T";
                                            header.CustomDate = dt;
                                        }

                                        try
                                        {
                                            // P_HTRX rows go to the pay-history import on
                                            // SQLBALClient, and the result text is then set to
                                            // "Import OK.". All other tables go through
                                            // ImportDataSetDataToTable, which sets sResult itself.
                                            if (sTable == "P_HTRX")
                                            {
                                                client.ImportPayHistory(header, dsetProceed, ref sResult, ref EROBJ1, sTable, TMPToken, false);
                                                sResult = "Import OK.";
                                            }
                                            else
                                            {
                                                // iInnerCount counts only rows imported this way, so
                                                // the 30-row cap applies to these imports.
                                                client1.ImportDataSetDataToTable(header, dsetProceed, ref sResult, ref EROBJ1, sTable, acstkdb ,false);
                                                iInnerCount++;
                                            }
                                        }
                                        catch (Exception)
                                        {

                                            // An exception stores only ERROR_MSG1, without the
                                            // exception text, and ends the whole import.
                                            Session["ErrorImportLog"] = EROBJ1.ERROR_MSG1;
                                            return;
                                        }

                                        // ERROR_MSG3 "1" signals a failed row and ends the whole
                                        // import. Rows imported earlier stay imported.
                                        if (EROBJ1.ERROR_MSG3 == "1")
                                        {
                                            EROBJ1.ERROR_MSG1 = "IMPORT ERROR" + "\r\n" + "--------------" + "\r\n" + EROBJ1.ERROR_MSG1;
                                            Session["ErrorImportLog"] = EROBJ1.ERROR_MSG1;
                                            return;
                                        }

                                        // Fresh DataSets for the next row. dsetProceed must be
                                        // empty before a table is added to it again.
                                        dset = new DataSet();
                                        dsetProceed = new DataSet();
                                        dtWorking.Clear();
                                    }
                                }
                                // One summary line per employee, using the last row's result text,
                                // for example "@1 : Code [E01] - Import OK.!".
                                sCounter = "@" + (iCounter1 + 1) + " : Code [" + dtDistinct.Rows[iCounter1]["EMP_NO"].ToString() + "] - " + sResult + "!";
                                strOutput1.Append(sCounter);
                                strOutput1.Append("\r\n");

                                // The capping message, once set for an employee, is also sent with
                                // later progress updates, because it is not reset inside the row
                                // loop.
                                if (!string.IsNullOrEmpty(sMsgOfMaxRecord))
                                    e.UpdateProgress(iCounter2, sMsgOfMaxRecord + sCounter);
                                else
                                    e.UpdateProgress(iCounter2, sCounter);

                            }
                            // The count given is the number of distinct employees, not the number
                            // of rows imported.
                            strOutput1.Append("Imported [" + dtDistinct.Rows.Count + "] record(s) successful!");
                        }
                    }
                    else
                    {
                        // Row-by-row path: each row becomes its own one-row DataSet and is
                        // imported with the same error handling as above.
                        if (dProceedTable != null && dProceedTable.Rows.Count > 0)
                        {
                            double iTotalPct = 0;
                            int iCounter2 = 0;
                            strOutput1.Append("Process start..." + "\r\n" + "------------------" + "\r\n");
                            e.UpdateProgress(0, "Process start...");
                            for (int iCounter1 = 0; iCounter1 < dProceedTable.Rows.Count; iCounter1++)
                            {
                                ERROR_OBJ EROBJ1 = new ERROR_OBJ();
                                string sResult = string.Empty;
                                // Same progress formula, per row. For example, row 1 of 200 gives
                                // 0.5, which rounds to 0, then 1.
                                iTotalPct = Convert.ToDouble(iCounter1 + 1) / Convert.ToDouble(dProceedTable.Rows.Count) * pbProcessStatus.Maximum;

                                iCounter2 = Convert.ToInt32(iTotalPct);
                                iCounter2++;

                                // MODIFIED_DATE is rewritten in place as yyyy-MM-dd HH:mm:ss
                                // before the row is copied. A value that cannot be converted to a
                                // date throws here, outside the try block.
                                if (dProceedTable.Columns.Contains("MODIFIED_DATE"))
                                {
                                    dProceedTable.Rows[iCounter1]["MODIFIED_DATE"] = Convert.ToDateTime(dProceedTable.Rows[iCounter1]["MODIFIED_DATE"]).ToString("yyyy-MM-dd HH:mm:ss");
                                }

                                DataRow dr1 = dProceedTable.Rows[iCounter1];
                                DataTable dtWorking = new DataTable();
                                dtWorking = dProceedTable.Clone();
                                dtWorking.ImportRow(dr1);

                                dsetProceed.Tables.Add(dtWorking);

                                header.PwdEncrypt = LoginSession.RijndaelPwdEncrypt;
                                header.EncryptEPass = EPayrollSession.EncryptEPayslip;

                                try
                                {
                                    if (sTable == "P_HTRX")
                                    {
                                        client.ImportPayHistory(header, dsetProceed, ref sResult, ref EROBJ1, sTable, TMPToken, false);
                                        sResult = "Import OK.";
                                    }
                                    else
                                    {
                                        client1.ImportDataSetDataToTable(header, dsetProceed, ref sResult, ref EROBJ1, sTable, acstkdb, false);
                                    }
                                }
                                catch (Exception ex)
                                {

                                    Session["ErrorImportLog"] = EROBJ1.ERROR_MSG1 + "\r\n" + ex.Message;
                                    return;
                                }

                                if (EROBJ1.ERROR_MSG3 == "1")
                                {
                                    EROBJ1.ERROR_MSG1 = "IMPORT ERROR" + "\r\n" + "--------------" + "\r\n" + EROBJ1.ERROR_MSG1;
                                    Session["ErrorImportLog"] = EROBJ1.ERROR_MSG1;
                                    return;
                                }

                                dset = new DataSet();
                                dsetProceed = new DataSet();
                                // Clear removes rows only. The column checks below still work, and
                                // dr1 still belongs to dProceedTable.
                                dtWorking.Clear();

                                #region Column checking and generate to process column

                                // The label uses the first employee-number column present, tried
                                // in the order EMP_NO, EMPCODE, EMPNO, EMP_CODE. Otherwise it
                                // falls back to the first column.
                                if (dtWorking.Columns.Contains("EMP_NO"))
                                {
                                    sCounter = "@" + (iCounter1 + 1) + " : Employee No: [" + dr1["EMP_NO"].ToString().Trim() + "] - " + sResult + "!";
                                }
                                else if (dtWorking.Columns.Contains("EMPCODE"))
                                {
                                    sCounter = "@" + (iCounter1 + 1) + " : Employee No: [" + dr1["EMPCODE"].ToString().Trim() + "] - " + sResult + "!";
                                }
                                else if (dtWorking.Columns.Contains("EMPNO"))
                                {
                                    sCounter = "@" + (iCounter1 + 1) + " : Employee No: [" + dr1["EMPNO"].ToString().Trim() + "] - " + sResult + "!";
                                }
                                else if (dtWorking.Columns.Contains("EMP_CODE"))
                                {
                                    sCounter = "@" + (iCounter1 + 1) + " : Employee No: [" + dr1["EMP_CODE"].ToString().Trim() + "] - " + sResult + "!";
                                }
                                else
                                {
                                    sCounter = "@" + (iCounter1 + 1) + " : Code [" + dr1[0].ToString() + "] - " + sResult + "!";
                                }

                                #endregion


                                strOutput1.Append(sCounter);
                                strOutput1.Append("\r\n");

                                e.UpdateProgress(iCounter2, sCounter);

                                // iInsertedCount is not reset between tables, or before the leave
                                // recalculation below. It keeps counting across all of them.
                                iInsertedCount = iInsertedCount + 1;
                            }


                            strOutput1.Append("Imported [" + iInsertedCount.ToString() + "] record(s) successful!");
                        }

                        // After a LEV_BEF_SCHEME import, leave entitlement is recalculated for
                        // each imported row's employee.
                        if (dProceedTable != null && dProceedTable.Rows.Count > 0 && sTable == "LEV_BEF_SCHEME")
                        {
                            strOutput1.Append("\r\n" + "==================" + "\r\n" + "Start Leave Recalculation" + "\r\n" + "--------------" + "\r\n");

                            for (int iCounter1 = 0; iCounter1 < dProceedTable.Rows.Count; iCounter1++)
                            {
                                ERROR_OBJ EROBJ1 = new ERROR_OBJ();
                                string sEmpNo = string.Empty;
                                try
                                {
                                    // Same column priority as the progress label. A row with no
                                    // employee column is skipped without a message.
                                    if (dProceedTable.Columns.Contains("EMP_NO"))
                                        sEmpNo = dProceedTable.Rows[iCounter1]["EMP_NO"].ToString().Trim();
                                    else if (dProceedTable.Columns.Contains("EMPCODE"))
                                        sEmpNo = dProceedTable.Rows[iCounter1]["EMPCODE"].ToString().Trim();
                                    else if (dProceedTable.Columns.Contains("EMPNO"))
                                        sEmpNo = dProceedTable.Rows[iCounter1]["EMPNO"].ToString().Trim();
                                    else if (dProceedTable.Columns.Contains("EMP_CODE"))
                                        sEmpNo = dProceedTable.Rows[iCounter1]["EMP_CODE"].ToString().Trim();
                                    else
                                        sEmpNo = "";

                                    if (sEmpNo != string.Empty)
                                    {
                                        // Calls Compute on
                                        // Lorrerex.Solution.Leave.Reflection.Calculate in the
                                        // Lorrerex.Solution.Leave assembly through reflection,
                                        // passing the login company, the employee number and the
                                        // login year.
                                        object const_i = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] {
                                                            LoginSession.Company, sEmpNo, LoginSession.Year });

                                        // Only an explicit false counts as a failure. A null or
                                        // true result is reported as success.
                                        if (const_i != null && (bool)const_i == false)
                                        {
                                            sCounter = "@" + (iCounter1 + 1) + " : Employee No: [" + sEmpNo + "] - Leave entitlement calculation fail." + "\r\n";
                                        }
                                        else
                                        {
                                            sCounter = "@" + (iCounter1 + 1) + " : Employee No: [" + sEmpNo + "] - Success." + "\r\n";
                                        }
                                    }


                                }
                                catch (Exception ex)
                                {

                                    Session["ErrorImportLog"] = EROBJ1.ERROR_MSG1 + "\r\n" + ex.Message;
                                    return;
                                }

                                if (EROBJ1.ERROR_MSG3 == "1")
                                {
                                    if (sCounter != string.Empty)
                                    {
                                        Session["ErrorImportLog"] = sCounter + "\r\n" + "Import terminated" + "\r\n" + "--------------" + "\r\n" + EROBJ1.ERROR_MSG1;
                                    }
                                    else
                                    {
                                        Session["ErrorImportLog"] = "Import Error" + "\r\n" + "--------------" + "\r\n" + sCounter + EROBJ1.ERROR_MSG1;
                                    }
                                    return;
                                }

                                // After the loop, only the last sCounter line is added to the
                                // summary and sent with progress 100.
                                dset = new DataSet();

                                iInsertedCount = iInsertedCount + 1;
                            }


                            strOutput1.Append("\r\nLeave Recalcuation [" + iInsertedCount.ToString() + "] record(s) successful!" + "\r\n" + "===========================================" + "\r\n" + sCounter);

                            e.UpdateProgress(100, sCounter);
                        }
                    }



                    // Written after every table, so with several tables the summary shown
                    // afterwards is the one from the last table.
                    dProceedTable = new DataTable();
                    Session["TotalEmployeeGlobal"] = strOutput1.ToString();
                }

                dset = null;

                // sTable now holds the last table's name, so the "Import End" audit entry is
                // written only when EMP_PROS was the final table.
                if (sTable == "EMP_PROS")
                {
                    AuditBALClient clientAuditbal = new AuditBALClient();
                    Audit auditbal = new Audit();
                    auditbal.User.UserID = EPayrollSession.sUserId;
                    auditbal.Period.Value = LoginSession.Period;
                    auditbal.Cycle.Code = LoginSession.Cycle;
                    auditbal.Operation = "Import End";
                    auditbal.TableName = sTable;
                    auditbal.NewValue = hfOriginalFileName.Value;
                    auditbal.TranStamp = DateTime.Now;

                    clientAuditbal.InsertAuditMain(auditbal, TMPToken);
                }
                #endregion

            }

            base.CloseDB();
            // The capping report is produced only for ZENNETOR, and only when at least one
            // EMP_PROS (with a PAY_EFFECTIVE_DATE column), APPD8B or EMP_CLD table went through
            // the per-employee path.
            if (bCapping && EPayrollSession.Customize_Company == "ZENNETOR")
            {
                // Reads this user's import history. The first table, renamed dtCappingData, is the
                // data source of the report.
                HistoryImport emp = new HistoryImport();
                emp.USERID = EPayrollSession.sUserId;
                dset = client.GetImportHisotyrData(emp, TMPToken);
                // FlexCelReport.AddTable registers each table under its TableName, so the template
                // must use this name.
                dset.Tables[0].TableName = "dtCappingData";
                if (dset.Tables[0] != null && dset.Tables[0].Rows.Count > 0)
                {
                    ExcelFile file = CreateReport(dset);

                    if (file != null)
                    {
                        // The workbook object itself is kept in Session. LoadEmployeeImport opens
                        // the capping report page when it finds it there.
                        Session["xls_auto_capping_import"] = file;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the SalaryCappingRecord.xls template with the given DataSet plus the company name,
        /// the current time and the user id, and returns the workbook. It returns null with a
        /// message box on any exception, or when dataSet is null.
        /// </summary>
        private ExcelFile CreateReport(DataSet dataSet)
        {

            try
            {
                // Opens the template file from the Upload/Template folder. FlexCel's Run then
                // writes the data into this in-memory workbook.
                XlsFile Result = new XlsFile(true);
                String sTmpPath = "../Upload/Template/SalaryCappingRecord.xls";

                if (!string.IsNullOrEmpty(sTmpPath))
                {
                    Result.Open(MapPath(sTmpPath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);

                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("Date", DateTime.Now);
                            fr.SetValue("UserId", EPayrollSession.sUserId);

                            
                        }
                        else
                        {
                            return null;
                        }


                        fr.Run(Result);

                        return Result;
                    }
                }
                else
                {
                    MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file path for template!", false, null);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory failures are recognised by the exception message text. They
                // trigger a collection and show a shorter-range hint. Any other error shows its
                // own message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Warning, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                    return null;
                }
            }
        }

        /// <summary>
        /// Looks up the company name for the session company code through CompanyBALClient.
        /// </summary>
        protected string GetCompanyName()
        {
            AccessToken stkToken = this.GetAccessToken();               
            CompanyBALClient CompanyClient = new CompanyBALClient();
            Company Companybal = new Company();
            Companybal.Code = EPayrollSession.sCompanyCode;
            return CompanyClient.LoadNamebyCode(Companybal, stkToken);
        }

        #endregion

        /// <summary>
        /// Saves the chosen file of each ticked gvEmployee row into this user's company folder. It
        /// records the PHID and file names in hidden fields for the progress task, and enables
        /// btnStart only when a file was saved.
        /// </summary>
        protected void bntUpload_Click(object sender, EventArgs e)
        {
            this.txtLogEmployee.Text = "";
            lblFileUploadName.Text = string.Empty;
            int iCheckedFlag = 0;

            string sPath;

            // Any ticked box is enough. Setting i to the row count ends the search at the first
            // one found.
            for (int i = 0; i < this.gvEmployee.Rows.Count; i++)
            {
                CheckBox cb = (CheckBox)this.gvEmployee.Rows[i].FindControl("chkPHRun");
                if (cb.Checked == true)
                {
                    iCheckedFlag = 1;
                    i = gvEmployee.Rows.Count;
                }
            }

            // The per-company, per-user folder is created when it is missing, before any row is
            // checked.
            sPath = Server.MapPath("../Upload/MassTranfer/" + this.GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(Server.MapPath("../Upload/MassTranfer/" + this.GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/"));
            }

            if (iCheckedFlag > 0)
            {
                #region Start

                if (this.gvEmployee.Rows.Count > 0)
                {

                    string sHeader = "Run";
                    this.txtLogEmployee.Text = "Task Runner" + Environment.NewLine + this.txtLogEmployee.Text;
                    // Every ticked row is processed, and each save overwrites the hidden fields.
                    // So when several rows carry files, the last one saved is the one imported. A
                    // failed check returns at once.
                    for (int iCounter = 0; iCounter < this.gvEmployee.Rows.Count; iCounter++)
                    {
                        if (Convert.ToBoolean(((CheckBox)(gvEmployee.Rows[iCounter].Cells[2].FindControl("chkPH" + sHeader))).Checked))
                        {
                            if (((FileUpload)(gvEmployee.Rows[iCounter].FindControl("txtPHFileName"))).HasFile)
                            {
                                string sName = Path.GetFileName(((FileUpload)gvEmployee.Rows[iCounter].Cells[1].FindControl("txtPHFileName")).FileName);
                                // Set before validation, so a rejected file still leaves its
                                // original name here. The audit entries later use this field.
                                hfOriginalFileName.Value = sName;

                                string sExtension = Path.GetExtension(((FileUpload)(gvEmployee.Rows[iCounter].Cells[1].FindControl("txtPHFileName"))).FileName);
                                double maxuploadsize = 10485760;
                                double dmaxuploadsize = 0;
                                if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                                {
                                    dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                                    dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
                                }

                                if (dmaxuploadsize > 1)
                                    dmaxuploadsize = dmaxuploadsize * 1048576;
                                else
                                    dmaxuploadsize = maxuploadsize;


                                // Employee imports accept .xls, .xlsx, .xlsm and .csv only. The
                                // file name and size rules are the same as in runlogic.
                                if (sExtension.Trim().ToLower() != ".xls" && sExtension.Trim().ToLower() != ".xlsx" && sExtension.Trim().ToLower() != ".xlsm" && sExtension.Trim().ToLower() != ".csv")
                                {
                                    MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "File extension '" + sExtension + "' is not allowed!<br>", false, null);
                                    return;
                                }
                                else
                                {
                                    if (sName.Length > 255)
                                    {
                                        MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "File name with extension is too long." + sName, false, null);
                                        return;
                                    }
                                    Regex Entitlement = new Regex(@"^([a-zA-Z0-9? ,_-]+)\.(?!\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\.)$");
                                    if (!Entitlement.IsMatch(sName))
                                    {
                                        MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "Invalid file name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.<br>" + sName, false, null);
                                        return;
                                    }
                                    else
                                    {
                                        int iFileSize = ((FileUpload)gvEmployee.Rows[iCounter].Cells[1].FindControl("txtPHFileName")).PostedFile.ContentLength;
                                        if (iFileSize > dmaxuploadsize)
                                        {
                                            MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "File size is too large. Please select file size not exceed " + (dmaxuploadsize / 1048576) + " Mb.<br>['" + sName + "'] files size: '" + (iFileSize / 1048576).ToString() + "' Mb", false, null);
                                            return;
                                        }
                                        else
                                        {
                                            int iCount = 1;
                                            string sPhFilePath = "../Upload/MassTranfer/" + this.GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/" + sName;
                                            string Path1 = Server.MapPath(sPhFilePath);
                                            // The company key is added after the user id. For
                                            // example, user U1 with key K turns "payjan.xlsx" into
                                            // "payjan_U1_K.xlsx", then "payjan_U1_K_1.xlsx" if
                                            // that name is taken.
                                            string filename = Path.GetFileNameWithoutExtension(Path1) + "_" + EPayrollSession.sUserId + "_" + this.GetAccessToken().CompanyKey;
                                            string extn = Path.GetExtension(Path1);
                                            string dir = Path.GetDirectoryName(Path1);
                                            string sanitisedFilename = Path.Combine(dir, filename + extn);
                                            while (File.Exists(sanitisedFilename))
                                            {
                                                string tempFileName = string.Format("{0}_{1}", filename, iCount++);
                                                sanitisedFilename = Path.Combine(dir, tempFileName + extn);
                                            }

                                            ((FileUpload)(gvEmployee.Rows[iCounter].FindControl("txtPHFileName"))).SaveAs(sanitisedFilename);

                                            // These three values are what RunLogicWithProgress
                                            // reads: the header id, the saved file name, and the
                                            // label whose non-empty text allows the import.
                                            hfPHID.Value = gvEmployee.DataKeys[iCounter].Value.ToString();
                                            hfFileName.Value = Path.GetFileName(sanitisedFilename);
                                            lblFileUploadName.Text = ((FileUpload)(gvEmployee.Rows[iCounter].Cells[1].FindControl("txtPHFileName"))).FileName;
                                            this.txtLogEmployee.Text = "Document uploaded." + Environment.NewLine + lblFileUploadName.Text;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Shown when rows were ticked but none of them had a file attached.
                    if (lblFileUploadName.Text == string.Empty)
                        MsgBoxPayroll(base.Page, EPayrollBasePage.MessageIcon.Error, "File not found. Please select again.", false, null);
                }
                #endregion
                // A successful upload locks the upload button and unlocks start, until
                // DeleteAttachmentFileEmployee reverses both.
                if (lblFileUploadName.Text != string.Empty)
                {
                    bntUpload.Enabled = false;
                    btnStart.Enabled = true;
                }
                else
                {
                    bntUpload.Enabled = true;
                    btnStart.Enabled = false;
                }

            }
        }

        /// <summary>
        /// Deletes the staged TableRef data with Delete for the whole token, with no per-user
        /// variant, and writes the outcome to the payroll log box.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            this.txtLogPayroll.Text = "Start" + Environment.NewLine + this.txtLogPayroll.Text;

            TableRefBALClient tableRefbal = new TableRefBALClient();

            AccessToken token = GetAccessToken();

            try
            {
                tableRefbal.Delete(token);

                this.txtLogPayroll.Text = "Clear Successful." + Environment.NewLine + txtLogPayroll.Text;
            }
            catch (Exception exception)
            {
                this.txtLogPayroll.Text = exception.Message + Environment.NewLine + txtLogPayroll.Text;
            }
        }

        /// <summary>
        /// Reloads the panel for the new run type. Page_Load has already run for this postback with
        /// the new value, so in employee mode LoadEmployeeImport runs a second time, after the
        /// session results have been cleared.
        /// </summary>
        protected void ddlRunType_SelectedIndexChanged(object sender, EventArgs e)
        {


            // Payroll mode rebinds both payroll grids, because Page_Load binds them only on the
            // first request.
            if (ddlRunType.SelectedValue == "P")
            {
                pnlEmployeeImport.Visible = false;
                pnlPayrollImport.Visible = true;
                LoadgvPheaderPayroll();
                LoadDocumentName();
            }
            else
            {
                pnlEmployeeImport.Visible = true;
                pnlPayrollImport.Visible = false;
                LoadgvPheaderEmployee();
                LoadEmployeeImport();
            }
        }


    }
}
