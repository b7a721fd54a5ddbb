/*
 * Runs the mass import page: the user ticks one process header in gvPHeader, uploads a spreadsheet
 * or text file into a per-company, per-user folder, then starts a progress-bar task. For the
 * Import process type the task reads the file through the ExportImport service and imports it one
 * row at a time; for any other process type it deletes the records the file lists. The task
 * methods leave their outcome in Session keys such as ErrorImportLog, TotalEmployeeGlobal,
 * subscription-full, download-the-log-file and xls_auto_capping_import. The next Page_Load reads
 * those keys, shows the log and message boxes, and then clears most of them. Hidden fields carry
 * the saved file name, the original file name and the header id from the upload postback to the
 * task, and the uploaded file is deleted after each run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.ExportImportService;
using Lorrerex.eSolution.ePayroll.BO;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.SQLService;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.EmployeeService;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    /// <summary>
    /// Relies on members inherited from EPayrollBasePage, including GetAccessToken,
    /// GetAccessTokenDB, OpenDB, CloseDB, DbConn, WriteLog, MsgBoxPayroll and ShowDialogPopup.
    /// </summary>
    public class New_Run : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Shared scratch table: LoadPLogic and LoadPHeader both assign it and return it, so a
        /// later call replaces whatever an earlier one left here.
        /// </summary>
        private DataTable dTable;
        /// <summary>
        /// Maximum upload size in megabytes, read from the session on every load; a value of 1 or
        /// less falls back to 10 MB when converted to bytes.
        /// </summary>
        private double dmaxuploadsize = 0;
        /// <summary>
        /// Trimmed value of the clear_import_record setup parameter; only "1" lets btnStart1 be
        /// shown. Page_Load must set it before LoadgvPheader runs, because that method reads it.
        /// </summary>
        private string clearImportRecord = string.Empty;

        /// <summary>
        /// Carries the upload limit in bytes as text, set by Page_Load on every request.
        /// </summary>
        protected HiddenField hfFileSize;
        /// <summary>
        /// Name of the file as saved on the server, with user, company key and any counter suffix;
        /// the import, clear and delete routines rebuild the full path from it.
        /// </summary>
        protected HiddenField hfFileName;
        /// <summary>
        /// Name the user uploaded, before any suffixes; written as NewValue of the EMP_PROS audit
        /// entries.
        /// </summary>
        protected HiddenField hfOriginalFileName;
        protected GridView gvPHeader;
        protected Button bntUpload;
        protected Button btnClear;
        protected Button btnStart;
        protected Button btnStart1;
        /// <summary>
        /// Chooses the task branch in pbProcessStatus_RunTask: "Import" runs the import, any other
        /// value runs the clear process.
        /// </summary>
        protected HiddenField hfProcessType;
        /// <summary>
        /// Key of the header row whose file was uploaded, taken from gvPHeader.DataKeys; both task
        /// paths convert it to an int.
        /// </summary>
        protected HiddenField hfPHID;
        protected Label lblFileUploadName;
        protected GridView gvAvailableFunction;
        /// <summary>
        /// Progress bar whose RunTask event drives the run; the loops compute positions against its
        /// Maximum of 100.
        /// </summary>
        protected EO.Web.ProgressBar pbProcessStatus;
        protected TextBox txtLog;
        protected Label lblProcessStatus;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;

        /// <summary>
        /// Returns the first table from the PLogic service for the current access token. Failures
        /// are rethrown; the client reference is dropped in finally either way.
        /// </summary>
        protected DataTable LoadPLogic()
        {
            PLogicService.PLogicBALClient bal = new PLogicService.PLogicBALClient();
            dTable = new DataTable();
            try
            {
                BO.AccessToken access = GetAccessToken();
                dTable = bal.Load(access).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                bal = null;
            }
            return dTable;
        }

        /// <summary>
        /// Asks the PHeader service for headers flagged for run (PHRun = true) and returns the
        /// first result table. An exception is swallowed and the empty table created before the
        /// call is returned, so callers see zero rows instead of an error.
        /// </summary>
        private DataTable LoadPHeader()
        {
            PHeaderService.PHeaderBALClient bal = new PHeaderService.PHeaderBALClient();
            dTable = new DataTable();
            DataSet dSet = new DataSet();
            BO.PHeader phead = new BO.PHeader();
            phead.PHRun = true;
            try
            {
                BO.AccessToken access = GetAccessToken();
                dSet = bal.LoadbyRun(phead, access);
                dTable = dSet.Tables[0];
            }
            catch (Exception)
            {
            }
            finally
            {
                bal = null;
            }
            return dTable;
        }

        /// <summary>
        /// Binds the runnable headers to gvPHeader and sets the Start buttons: both hidden when
        /// there is no header, otherwise btnStart shown and btnStart1 shown only when
        /// clearImportRecord is "1".
        /// </summary>
        private void LoadgvPheader()
        {
            DataTable dtab = new DataTable();
            dtab = LoadPHeader();
            gvPHeader.DataSource = dtab;
            gvPHeader.DataBind();
            if (dtab.Rows.Count == 0)
            {
                btnStart.Visible = false;
                btnStart1.Visible = false;
            }
            else 
            {
                btnStart.Visible = true;
                if (clearImportRecord == "1")
                  btnStart1.Visible = true;
            }
        }

        /// <summary>
        /// Runs on every request and first handles results the previous progress-bar task left in
        /// Session, then clears those keys near the end. The three result branches are exclusive
        /// and tested in order: subscription limit, then error log, then success summary; the
        /// capping report check follows on its own.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseAdapter oDbAc = new BaseAdapter();
            // Read first because LoadgvPheader, called below on the first load, decides btnStart1
            // visibility from this value.
            clearImportRecord = oDbAc.LoadSetupParam("clear_import_record", "ePayroll").Trim();
            if (clearImportRecord != "1")
            {
                btnStart1.Visible = false;
            }

            // Highlights this page's entry in the master page menu by giving it the pressed class.
            HtmlAnchor node_350001_350007 = (HtmlAnchor)Master.FindControl("node_350001_350007");
            node_350001_350007.Attributes.Add("class", "pressed");
            // Set by RunLogicWithProgress when a service reports "Subscription limit exceeded";
            // LogEmpNo and LogEmpName then hold the second and third pipe-separated parts of that
            // message, naming where the import stopped.
            if (Session["subscription-full"] != null && Session["subscription-full"].ToString() == "1")
            {
                string exportTo = Convert.ToString(Session["LogEmpNo"]);
                string exportBy = Convert.ToString(Session["LogEmpName"]);
                string lgMsg = "Dear Customer, you already hit the maximum headcount that you have subscribed." +
                               "\\n Kindly contact Contoso Ltd to upgrade headcount.";
                MsgBoxPayroll(Page, MessageIcon.Warning, lgMsg);

                txtLog.Text = ("\r\nYou have reached the subscription limit.\r\nImport was stopped at " + exportTo +
                                " - " + exportBy);

                if (Session["TotalEmployeeGlobal"] != null)
                {
                    txtLog.Text += "\r\n\r\n==========================\r\n" + Session["TotalEmployeeGlobal"].ToString();
                }

                lblProcessStatus.Text = "Subscription issue. Please refer to message.";

                // The audit helper works on the open DbConn; a false result appends DbConn.ErrMsg
                // to the error log key.
                OpenDB();

                UtilityPayRoll op = new UtilityPayRoll();

                if (!op.ExecuteLogAuditExceedSubscription(EPayrollSession.sUserId, exportTo, DbConn))
                {
                    Session["ErrorImportLog"] += "\r\n" + DbConn.ErrMsg;
                }

                CloseDB();
            }
            else if (Session["ErrorImportLog"] != null)
            {
                // Failure from the previous task: the stored log is shown as is, and for both
                // ZALSAZO variants the partial result summary is appended after it.
                txtLog.Text = Session["ErrorImportLog"].ToString();
                if (EPayrollSession.Customize_Company == "ZALSAZO" || EPayrollSession.Customize_Company == "ZALSAZO_NO_CLAIM")
                {
                    if (Session["TotalEmployeeGlobal"] != null)
                    {
                        txtLog.Text += "\r\n\r\nImport " + Session["TotalEmployeeGlobal"].ToString();
                    }
                }
                lblProcessStatus.Text = "Validation failed. Please refer to message.";
                MsgBoxPayroll(Page, MessageIcon.Warning, lblProcessStatus.Text);

                // Raised when rows were skipped for invalid data; the whole log text is stored
                // under download-text-log and DownloadTextFile.aspx is opened in a popup to
                // deliver it.
                if (Session["download-the-log-file"] != null && Session["download-the-log-file"].ToString() == "1")
                {
                    txtLog.Text += "\r\n\r\nImport " + Session["TotalEmployeeGlobal"].ToString();
                    Session["download-text-log"] = txtLog.Text;
                    ShowDialogPopup(Page, "DownloadTextFile.aspx",
                                     true, false, true, true, false, 400, 200);
                }
            }
            else if (Session["TotalEmployeeGlobal"] != null)
            {
                // Success path: the summary becomes the log. The success box is suppressed while a
                // capping report is pending, because that case shows its own message below, and
                // the uploaded file is then removed.
                txtLog.Text = Session["TotalEmployeeGlobal"].ToString();
                lblProcessStatus.Text = "Import process completed.";
                if (Session["xls_auto_capping_import"] == null)
                {
                    MsgBoxPayroll(Page, MessageIcon.Success, "Import process completed.");
                }
                DeleteAttachmentFile();
            }

            // Holds the FlexCel workbook built by CreateReport after a per-employee import. It is
            // reset only on the first, non-postback load, so unlike the keys cleared below it
            // stays set on later postbacks.
            if (Session["xls_auto_capping_import"] != null)
            {
                ShowDialogPopup(Page, "../ExportImport/SalaryAutoCappingReports.aspx", "fullscreen=yes");
                MsgBoxPayroll(Page, MessageIcon.Info, "Import process completed.<br>" +
                                                "Some employee(s) have salary auto capping.<br>" +
                                                "Please check in reports.");
            }

            // max_upload_size is read as a number of megabytes.
            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
            {
                dmaxuploadsize = Math.Truncate(dmaxuploadsize);
                dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
            }

            // Example: max_upload_size "5" gives 5 × 1048576 = 5242880 bytes; an empty setting or
            // a value of 1 or less gives the default 10485760 bytes (10 MB).
            if (dmaxuploadsize > 1)
            {
                hfFileSize.Value = (dmaxuploadsize * 1048576).ToString();
            }
            else
            {
                hfFileSize.Value = (10 * 1048576).ToString();
            }

            // First load only: bind the headers, forget any previous capping report, disable Start
            // until a file is uploaded, and delete every leftover upload of this user.
            if (!Page.IsPostBack)
            {
                OpenDB();
                LoadgvPheader();
                Session["xls_auto_capping_import"] = null;
                Session["xls_auto_capping_import_fileName"] = null;
                btnStart.Enabled = false;
                btnStart1.Enabled = false;
                DeleteAttachmentFileByUserID();
            }

            // The import loops compute positions as fractions of Maximum, so they run on a 1–100
            // scale.
            pbProcessStatus.Maximum = 100;
            pbProcessStatus.Minimum = 1;
            JqueryConfirmDialog(85);
            // These keys carry one task's outcome to one page load; clearing them here, after the
            // branches above have read them, shows each result only once.
            Session["TotalEmployeeGlobal"] = null;
            Session["ErrorImportLog"] = null;
            Session["subscription-full"] = null;
            Session["LogEmpNo"] = null;
            Session["LogEmpName"] = null;
            Session["download-the-log-file"] = null;

            // Builds the four-column grid of import names. The loop reads rows i to i+3, which
            // stays in range only because LoadImportTables pads its row count to a multiple of
            // four.
            if (!IsPostBack)
            {
                DataTable dt = LoadImportTables();
                DataTable dt2 = new System.Data.DataTable();
                dt2.Columns.Add("Column1", typeof(System.String));
                dt2.Columns.Add("Column2", typeof(System.String));
                dt2.Columns.Add("Column3", typeof(System.String));
                dt2.Columns.Add("Column4", typeof(System.String));


                // Example: 18 names are padded to 20 rows and become 5 grid rows; grid row n holds
                // sorted names 4n to 4n+3, so alphabetical order runs across each row.
                for (int i = 0; i < dt.Rows.Count; i += 4)
                {
                    dt2.Rows.Add(new object[]
                    {
                        dt.Rows[i].Field<string>("import_name"), dt.Rows[i+1].Field<string>("import_name"),
                        dt.Rows[i+2].Field<string>("import_name"),
                        dt.Rows[i+3].Field<string>("import_name")
                    });
                }

                gvAvailableFunction.DataSource = dt2;
                gvAvailableFunction.DataBind();
            }
        }

        /// <summary>
        /// Builds the import types offered to the user as pairs of display name and table name. A
        /// common set is extended by country, customer code and setup parameters; for Malaysia a
        /// non-empty MYImportTableList replaces the whole list. The result is sorted by display
        /// name and padded with blank rows to a multiple of four for the grid in Page_Load.
        /// </summary>
        private DataTable LoadImportTables()
        {
            BaseAdapter oDbOperation = new BaseAdapter();
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn("import_name", typeof(System.String));
            DataColumn dc2 = new DataColumn("table_name", typeof(System.String));
            dt.Columns.Add(dc);
            dt.Columns.Add(dc2);
            DataRow dr = dt.NewRow();
            dr = dt.NewRow();
            dr["table_name"] = "ADDRESSES";
            dr["import_name"] = "Address";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "EMP_PROS";
            dr["import_name"] = "Career";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "CODE";
            dr["import_name"] = "Code";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "EMPLOYEE";
            dr["import_name"] = "Employee";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "EMP_BNK";
            dr["import_name"] = "Employee Bank";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "EMPLOYMT";
            dr["import_name"] = "Employment";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "EMPMISC";
            dr["import_name"] = "Free Field";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "FAMILY";
            dr["import_name"] = "Family";
            dt.Rows.Add(dr);
            // Singapore-only entries: IRAS appendix, share options, IR8A adjustment and the
            // working calendar.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                dr = dt.NewRow();
                dr["table_name"] = "IRDX8A";
                dr["import_name"] = "IRAS Appendix 8A";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "APPD8B";
                dr["import_name"] = "Share Option (APP8B)";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "IR8A_ADJ";
                dr["import_name"] = "IR8A Adjustment";
                dt.Rows.Add(dr);

                //Calendar
                dr = dt.NewRow();
                dr["table_name"] = "EMP_CLD";
                dr["import_name"] = "Working Calendar";
                dt.Rows.Add(dr);
            }
            // Pay history is offered only when the upper-cased country is SINGAPORE, the trimmed,
            // upper-cased user ID is neither SUPPORT nor TSDEV, and the enable_payhis_import setup
            // value, with the key as written, is not "1".
            if (EPayrollSession.Country.ToUpper() == "SINGAPORE" &&
                EPayrollSession.sUserId.ToUpper().Trim() != "SUPPORT" &&
                EPayrollSession.sUserId.ToUpper().Trim() != "TSDEV" && 
                oDbOperation.LoadSetupParam("enable_payhis_import ", "ePayroll") != "1"
                )
            {
                dr = dt.NewRow();
                dr["table_name"] = "P_HTRX";
                dr["import_name"] = "Pay history";
                dt.Rows.Add(dr);
            }
            dr = dt.NewRow();
            dr["table_name"] = "COSTCTR";
            dr["import_name"] = "Cost Centre Allocation";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "EMP_ALW";
            dr["import_name"] = "Recurring Allowance/Deduction";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "PayGroupMaster";
            dr["import_name"] = "Pay Group Master";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "LEV_BEF_SCHEME";
            dr["import_name"] = "Leave/Benefit Scheme";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["table_name"] = "LEAV_TRX";
            dr["import_name"] = "Leave Transaction";
            dt.Rows.Add(dr);

            // Customer with its own special mass import tables.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                dr = dt.NewRow();
                dr["table_name"] = "EMPLEAVE";
                dr["import_name"] = "Employee Leave";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "EMP_LVTX";
                dr["import_name"] = "Employee Leave Transaction";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "EMPSERV";
                dr["import_name"] = "Employee Transaction";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "TERMINATION";
                dr["import_name"] = "Termination";
                dt.Rows.Add(dr);
            }
            dr = dt.NewRow();
            dr["table_name"] = "ALLOWNCE";
            dr["import_name"] = "Allowance Code Master";
            dt.Rows.Add(dr);
            // Both ZALSAZO variants get the same four extra entries.
            if (EPayrollSession.Customize_Company == "ZALSAZO" || EPayrollSession.Customize_Company == "ZALSAZO_NO_CLAIM")
            {
                dr = dt.NewRow();
                dr["table_name"] = "EDUCATE";
                dr["import_name"] = "Educate";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "EMPLEAVE";
                dr["import_name"] = "Employee Leave";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "JOB_HIS";
                dr["import_name"] = "Job history";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["table_name"] = "TERMINATION";
                dr["import_name"] = "Termination";
                dt.Rows.Add(dr);
            }
            // Exchange rate import appears only when the currency setup parameter is MULTI.
            if (oDbOperation.LoadSetupParam("currency", "ePayroll") == "MULTI")
            {
                dr = dt.NewRow();
                dr["table_name"] = "EXRATE";
                dr["import_name"] = "Exchange Rate";
                dt.Rows.Add(dr);
            }

            if (EPayrollSession.Customize_Company == "UEMS")
            {
                dr = dt.NewRow();
                dr["table_name"] = "P_HTRX_REMARK";
                dr["import_name"] = "Pay Item Remark Import";
                dt.Rows.Add(dr);
            }

            if (EPayrollSession.Customize_Company == "BIPL")
            {
                dr = dt.NewRow();
                dr["table_name"] = "EMPLEAVE";
                dr["import_name"] = "Employee Leave";
                dt.Rows.Add(dr);
            }

            dr = dt.NewRow();
            dr["table_name"] = "GLHEADER_NEW";
            dr["import_name"] = "GL Setup";
            dt.Rows.Add(dr);

            //Casual
            dr = dt.NewRow();
            dr["table_name"] = "CASUAL";
            dr["import_name"] = "Casual";
            dt.Rows.Add(dr);


            // For Malaysia a non-empty MYImportTableList discards every row added above and
            // rebuilds the list from comma-separated numbers. Each known number adds one entry
            // whose display name starts with that number; values with no case, such as "1" or
            // "12", add nothing, and items are matched exactly, so " 3" with a space is ignored.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                if (EPayrollSession.MYImportTableList != string.Empty)
                {
                    dt.Clear();
                    string[] sTables = EPayrollSession.MYImportTableList.Split(',');
                    for (int i = 0; i <= sTables.Length - 1; i++)
                    {
                        switch (sTables[i])
                        {
                            case "2":
                                dr = dt.NewRow();
                                dr["table_name"] = "CODE";
                                dr["import_name"] = "2.Code";
                                dt.Rows.Add(dr);
                                break;
                            case "3":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMPLOYEE";
                                dr["import_name"] = "3.Employee";
                                dt.Rows.Add(dr);
                                break;
                            case "4":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMP_PROS";
                                dr["import_name"] = "4.Career";
                                dt.Rows.Add(dr);
                                break;
                            case "5":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMP_PAYITEM_MY";
                                dr["import_name"] = "5.Statutory Info";
                                dt.Rows.Add(dr);
                                break;
                            case "6":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMPLOYMT";
                                dr["import_name"] = "6.Employment";
                                dt.Rows.Add(dr);
                                break;
                            case "7":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMPMISC";
                                dr["import_name"] = "7.Free Field";
                                dt.Rows.Add(dr);
                                break;
                            case "8":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMP_ALW";
                                dr["import_name"] = "8.Recurring Allowance / Deduction";
                                dt.Rows.Add(dr);
                                break;
                            case "9":
                                dr = dt.NewRow();
                                dr["table_name"] = "ALLOWNCE";
                                dr["import_name"] = "9.Allowance Code Master";
                                dt.Rows.Add(dr);
                                break;
                            case "10":
                                dr = dt.NewRow();
                                dr["table_name"] = "FAMILY";
                                dr["import_name"] = "10.Family";
                                dt.Rows.Add(dr);
                                break;
                            case "11":
                                dr = dt.NewRow();
                                dr["table_name"] = "PayGroupMaster";
                                dr["import_name"] = "11.Pay Group Master";
                                dt.Rows.Add(dr);
                                break;
                            case "13":
                                dr = dt.NewRow();
                                dr["table_name"] = "LEAV_TRX";
                                dr["import_name"] = "13.Leave Transaction";
                                dt.Rows.Add(dr);
                                break;
                            case "14":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMP_TAXREF_MY";
                                dr["import_name"] = "14.TP1";
                                dt.Rows.Add(dr);
                                break;
                            case "15":
                                dr = dt.NewRow();
                                dr["table_name"] = "EMPTP2";
                                dr["import_name"] = "15.TP2";
                                dt.Rows.Add(dr);
                                break;
                            case "16":
                                dr = dt.NewRow();
                                dr["table_name"] = "TAXCAL_F";
                                dr["import_name"] = "16.TP3";
                                dt.Rows.Add(dr);
                                break;
                        }
                    }
                }
            }
            // Sorts by display name as text, so "10.Family" comes before "2.Code". Example: list
            // "3,5,14" ends as "14.TP1", "3.Employee", "5.Statutory Info".
            dt = dt.AsEnumerable().OrderBy(row => row["import_name"]).CopyToDataTable();

            //Blank capability to fullfill the table 
            int intMod4 = (dt.Rows.Count) % 4;
            // Pads with blank rows added after the sort, so they come last: 17 rows give 17 % 4 =
            // 1, so 3 blanks make 20; a count already divisible by four adds none.
            if (intMod4 != 0)
            {
                for (int i = 0; i < (4 - intMod4); i++)
                {
                    dr = dt.NewRow();
                    dr["table_name"] = "";
                    dr["import_name"] = "";
                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }

        /// <summary>
        /// Delete the file in SERVER
        /// </summary>
        protected void DeleteAttachmentFile()
        {
            // Deletes only the file named in hfFileName from this user's upload folder, then
            // clears the name and label and resets the buttons so a new upload is required.
            // Directory.GetFiles is called with no existence check, so the folder must already
            // exist here.
            string servPath = "";

            servPath = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
            // With a three-character extension pattern such as *.xls, Directory.GetFiles on
            // Windows also lists longer extensions starting with it, so .xlsx and .xlsm files are
            // found here too; a second delete of the same name does nothing, because
            // FileInfo.Delete ignores a missing file.
            string[] XLSFiles = Directory.GetFiles(servPath, "*.xls");
            string[] XLSXFiles = Directory.GetFiles(servPath, "*.xlsx");
            string[] CSVFiles = Directory.GetFiles(servPath, "*.csv");
            string[] CSVXFiles = Directory.GetFiles(servPath, "*.csvx");
            string[] TXTFiles = Directory.GetFiles(servPath, "*.txt");

            //XLS
            foreach (string f in XLSFiles)
            {
                FileInfo fi = new FileInfo(f);
                if (fi.Name == hfFileName.Value)
                    fi.Delete();
            }

            //XLSX
            foreach (string f in XLSXFiles)
            {
                FileInfo fi = new FileInfo(f);
                if (fi.Name == hfFileName.Value)
                    fi.Delete();
            }

            //CSV
            foreach (string f in CSVFiles)
            {
                FileInfo fi = new FileInfo(f);
                if (fi.Name == hfFileName.Value)
                    fi.Delete();
            }

            //CSVX
            foreach (string f in CSVXFiles)
            {
                FileInfo fi = new FileInfo(f);
                if (fi.Name == hfFileName.Value)
                    fi.Delete();
            }

            //TXT
            foreach (string f in TXTFiles)
            {
                FileInfo fi = new FileInfo(f);
                if (fi.Name == hfFileName.Value)
                    fi.Delete();
            }

            // With the label cleared, starting the task again without a new upload takes the
            // "Process Not Found" path in either task method.
            hfFileName.Value = string.Empty;
            lblFileUploadName.Text = string.Empty;

            btnStart.Enabled = false;
            bntUpload.Enabled = true;
            btnStart1.Enabled = false;
        }

        /// <summary>
        /// Does nothing when the folder is missing; otherwise every file matching the five patterns
        /// is deleted, whatever its name. File.Delete does not throw for a file already removed
        /// through an overlapping pattern such as *.xls and *.xlsx.
        /// </summary>
        protected void DeleteAttachmentFileByUserID()
        {
            // Delete all upload files of the user, also those left when the user exited the page before the process completed.
            string servPath = "";

            servPath = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
            string[] XLSFiles = null;
            string[] XLSXFiles = null;
            string[] CSVFiles = null;
            string[] CSVXFiles = null;
            string[] TXTFiles = null;
            if (Directory.Exists(servPath))
            {
                XLSFiles = Directory.GetFiles(servPath, "*.xls");
                XLSXFiles = Directory.GetFiles(servPath, "*.xlsx");
                CSVFiles = Directory.GetFiles(servPath, "*.csv");
                CSVXFiles = Directory.GetFiles(servPath, "*.csvx");
                TXTFiles = Directory.GetFiles(servPath, "*.txt");
            }

            //XLS
            if (XLSFiles != null)
            {
                foreach (string f in XLSFiles)
                {
                    System.IO.File.Delete(f);
                }
            }

            //XLSX
            if (XLSXFiles != null)
            {
                foreach (string f in XLSXFiles)
                {
                    System.IO.File.Delete(f);
                }
            }

            //CSV
            if (CSVFiles != null)
            {
                foreach (string f in CSVFiles)
                {
                    System.IO.File.Delete(f);
                }
            }

            //CSVX
            if (CSVXFiles != null)
            {
                foreach (string f in CSVXFiles)
                {
                    System.IO.File.Delete(f);
                }
            }

            //TXT
            if (TXTFiles != null)
            {
                foreach (string f in TXTFiles)
                {
                    System.IO.File.Delete(f);
                }
            }
        }

        /// <summary>
        /// Clear Initial Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            // Calls the TableRef service Delete for the current access token. Log lines are
            // prepended, so the newest is on top; a service failure shows its message in the log
            // instead of being rethrown.
            txtLog.Text = "Start" + Environment.NewLine + txtLog.Text;
            TableRefService.TableRefBALClient bal = new TableRefService.TableRefBALClient();
            BO.AccessToken acess = GetAccessToken();

            try
            {
                bal.Delete(acess);
                txtLog.Text = "Clear Successful." + Environment.NewLine + txtLog.Text;
            }
            catch (Exception ex)
            {
                txtLog.Text = ex.Message + Environment.NewLine + txtLog.Text;
            }
        }

        /// <summary>
        /// Progress-bar task entry: hfProcessType picks import or clear, and the uploaded file is
        /// deleted afterwards in both cases. On an exception the error is written to the debug log,
        /// the upload controls are reset, the file is deleted and the exception is rethrown to the
        /// progress bar.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            #region [Process]
            try
            {
                if (hfProcessType.Value == "Import")
                    RunLogicWithProgress(e);
                else
                    ClearRecordWithProgress(e);
                DeleteAttachmentFile();
            }
            catch (Exception ex)
            {
                WriteLog("Failed to process at pbProcessStatus_RunTask. ", ex);
                lblFileUploadName.Text = string.Empty;
                bntUpload.Enabled = true;
                btnStart.Enabled = false;
                btnStart1.Enabled = false;
                DeleteAttachmentFile();
                throw;
            }
            #endregion
        }

        /// <summary>
        /// Reads the uploaded file into a DataSet, checks the validation result, then imports each
        /// table one row at a time, reporting progress per row or per employee. Outcomes go to
        /// Session: ErrorImportLog on failure, TotalEmployeeGlobal with the result lines, and flags
        /// for the subscription limit, the skipped-row download and the capping report. Every early
        /// return leaves those keys for the next Page_Load to show.
        /// </summary>
        private void RunLogicWithProgress(EO.Web.ProgressTaskEventArgs e)
        {
            #region [Process]
            TableRef tr = new TableRef();
            tr.Field = "\"";

            // Both tokens are cast with as and dereferenced right below, so a missing LoginToken
            // or EPayrollToken in Session fails here.
            LoginToken loginToken = Session["LoginToken"] as LoginToken;
            EPayrollToken loginEToken = Session["EPayrollToken"] as EPayrollToken;

            tr.Cycle = loginToken.Cycle;
            tr.Period.Value = loginToken.Period;
            tr.UserID = loginEToken.SUserId;
            tr.DocName = "";
            BO.AccessToken access = GetAccessToken();
            access.Country = EPayrollSession.Country;
            access.Customize_Company = EPayrollSession.Customize_Company;
            // ZALSAZO_NO_CLAIM is sent to the services as ZALSAZO, so both variants share the ZALSAZO
            // import rules.
            if (access.Customize_Company == "ZALSAZO_NO_CLAIM")
                access.Customize_Company = "ZALSAZO";

            DataSet dSet = new DataSet();
            PHeader ph = new PHeader();
            Session["TotalEmployeeGlobal"] = null;
            Session["download-the-log-file"] = null;
            List<string> lstTable = new List<string>();
            BO.AccessTokenDB accessDB = GetAccessTokenDB();
            if (accessDB.Customize_Company == "ZALSAZO_NO_CLAIM")
                accessDB.Customize_Company = "ZALSAZO";
            // The code reads its fields this way: a non-empty ERROR_MSG2 means validation
            // failures, ERROR_MSG1 equal to "skip-validation" lets them through as a warning, and
            // ERROR_MSG3 equal to "1" stops the run with ERROR_MSG1 as the message. Per-row skips
            // later append to its ERROR_MSG2.
            ERROR_OBJ errObj = new ERROR_OBJ();

            // Set when any table takes the per-employee path; the capping report at the end is
            // built only then.
            bool isGroupedImport = false;
            SQLBALClient sqbal = new SQLBALClient();
            EmployeeBALClient emp = new EmployeeBALClient();
            ExportImportBALClient bal = new ExportImportBALClient();

            string tableName = string.Empty;
            int processedRecord = 0;

            BaseAdapter oAdapter = new BaseAdapter();
            // When exclude_error_emp is "1", validation failures from the read do not stop the
            // import; rows carrying a ValidationMessage are then skipped one by one.
            string exludeEmp = oAdapter.LoadSetupParam("exclude_error_emp", "ePayroll").Trim();
            string exportTo = string.Empty;
            string exportBy = string.Empty;
            // Set when any row is skipped for invalid data; it raises download-the-log-file so
            // Page_Load offers the log as a download.
            bool hasSkippedRecords = false;
            StringBuilder strResult = new StringBuilder();
            #endregion

            #region [Import File]
            // The label is filled by bntUpload_Click and cleared by DeleteAttachmentFile, so an
            // empty label means no file is waiting.
            if (lblFileUploadName.Text != string.Empty)
            {    
                txtLog.Text = "Task Runner" + Environment.NewLine + txtLog.Text;

                e.UpdateProgress(0, "File uploading and validating in progress...");
                // hfPHID comes from the upload postback; Convert.ToInt32 throws on an empty or
                // non-numeric value.
                ph.PHID = Convert.ToInt32(hfPHID.Value); 
                ph.COUNTRY = EPayrollSession.Country;
                ph.PROFILE_CODE = EPayrollSession.sCompanyProfileCode;
                ph.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
                ph.CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;
                ph.IsMultiCurrency = EPayrollSession.sMultiCurrency == "MULTI" ? true : false;
                ph.ToUpper = EPayrollSession.IsNotAutoUpperCase == "1" ? false : true;
                // An empty project year is replaced by the fixed default and written back to the
                // session itself, so later readers see that value too.
                if (EPayrollSession.sProjectYear == string.Empty)
                    EPayrollSession.sProjectYear = "2010";
                ph.PROJECT_START_YEAR = EPayrollSession.sProjectYear;
                ph.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                if (ph.CUSTOMIZE_COMPANY == "ZALSAZO_NO_CLAIM")
                    ph.CUSTOMIZE_COMPANY = "ZALSAZO";
                ph.IS_TORMENEX_CUSTOMIZE = EPayrollSession.Payroll_Custom_TORMENEX;
                // Path.GetFileName drops any directory part of hfFileName before it is appended to
                // this user's upload folder; the split and Combine below rebuild the same full
                // path.
                string stPHFileName = "../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/" + Path.GetFileName(hfFileName.Value);
                string stPHFilePath = Server.MapPath(stPHFileName);
                string strFileName = Path.GetFileNameWithoutExtension(stPHFilePath);
                string stPHExtension = Path.GetExtension(stPHFilePath);
                string strFileDir = Path.GetDirectoryName(stPHFilePath);
                string strFilePath = Path.Combine(strFileDir, strFileName + stPHExtension);
                ph.Xquery = this.GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
                ph.PHFileName = strFilePath;
                tr.DocName = Path.GetFileName(strFilePath);
                hfFileName.Value = tr.DocName;
                ph.Extension = stPHExtension;
                ph.ERROR_MSG = string.Empty;
                // If several headers are ticked, the name of the last ticked row wins.
                for (int i = 0; i <= gvPHeader.Rows.Count - 1; i++)
                {
                    if (((CheckBox)gvPHeader.Rows[i].FindControl("chkPHRun")).Checked)
                    {
                        ph.PHName = ((Label)gvPHeader.Rows[i].FindControl("lblPHName")).Text;
                    }
                }
                // InterfaceCompanies is set only for these two customer codes, and for ITSO only
                // with that one named header.
                if (ph.CUSTOMIZE_COMPANY == "ITSO" && ph.PHName == "FUSION ORACLE EMPLOYEE DATA IMPORT")
                    ph.InterfaceCompanies = "ITSO";
                if (ph.CUSTOMIZE_COMPANY == "JLL")
                    ph.InterfaceCompanies = "JLL";

                Session["xls_auto_capping_import_fileName"] = tr.DocName;
                // Seeded with the detail count as text and passed by ref. The table loop later
                // reads lstTable[intC] as the name of dSet.Tables[intC], so after the read the
                // list must line up with the returned tables.
                lstTable.Add(ph.PDetail.Count.ToString());

                // The file is deleted right after a successful read; after a failed one it stays
                // until pbProcessStatus_RunTask deletes it once this method returns.
                try
                {
                    dSet = bal.ReadExcellDataAndReturnDataSet(ph, ref lstTable, ref errObj, accessDB);
                    DeleteAttachmentFile();
                }
                catch (Exception ex)
                {
                    // A message naming the service endpoint file is replaced by a short
                    // endpoint-not-found note; either way the run stops and Page_Load shows the
                    // log.
                    if(ex.Message.Contains("ExportImportBAL.svc"))
                        Session["ErrorImportLog"] = errObj.ERROR_MSG1 + "\r\n Not found ExportImportBAL.svc endpoint.";
                    else
                    Session["ErrorImportLog"] = errObj.ERROR_MSG1 + "\r\n" + ex.Message;
                    return;
                }

                //Separate individual tables, so that the child tables are processed as their own table
                if (dSet.Tables.Count > 1 && EPayrollSession.Customize_Company == "FSH")
                {
                    lstTable.Clear();
                    for (int i = 0; i < dSet.Tables.Count; i++)
                    {
                        lstTable.Add(dSet.Tables[i].TableName);
                    }
                }

                // Validation failures stop the import unless one case applies, tested in order:
                // DMES importing COSTCTR, ZALSAZO with a header name containing "NVALID" importing
                // EMPLOYEE or EMP_PROS, exclude_error_emp = "1", or the "skip-validation" marker.
                // The first three clear ERROR_MSG2; the marker keeps it for the warning section at
                // the end. The log key is written before these checks.
                if (errObj.ERROR_MSG2 != string.Empty)
                {
                    errObj.ERROR_MSG2 = "Validation Fail\r\n--------------------\r\n" + errObj.ERROR_MSG2;
                    Session["ErrorImportLog"] = errObj.ERROR_MSG2;
                    if (ph.CUSTOMIZE_COMPANY == "DMES" && lstTable[0].ToString().ToUpper() == "COSTCTR")
                    {
                        errObj.ERROR_MSG2 = "";
                    }
                    else if (ph.CUSTOMIZE_COMPANY == "ZALSAZO" && ph.PHName.Contains("NVALID") && (lstTable[0].ToString().ToUpper() == "EMPLOYEE" || lstTable[0].ToString().ToUpper() == "EMP_PROS"))
                    {
                        errObj.ERROR_MSG2 = "";
                    }
                    else if (exludeEmp == "1")
                    {
                        errObj.ERROR_MSG2 = "";
                    }
                    else if (errObj.ERROR_MSG1 == "skip-validation")
                    {
                        //Skip the error msg, so continue proceed.
                    }
                    else
                    {
                        return; //Import terminated
                    }
                   
                }
           
                // For that ZALSAZO header a non-empty ph.ERROR_MSG is appended to the log and ends
                // the run, even though validation failures were waived above.
                if (ph.CUSTOMIZE_COMPANY == "ZALSAZO" && ph.PHName.Contains("NVALID") && ph.ERROR_MSG != string.Empty)
                {
                    Session["ErrorImportLog"] += ph.ERROR_MSG;
                    return;
                }

                // ERROR_MSG3 "1" from the read is a hard stop, whatever the validation waivers
                // decided.
                if (errObj.ERROR_MSG3 == "1")
                {
                    errObj.ERROR_MSG1 = "IMPORT ERROR\r\n--------------\r\n" + errObj.ERROR_MSG1;
                    Session["ErrorImportLog"] = errObj.ERROR_MSG1;
                    return;
                }

                txtLog.Text = "Process Complete" + Environment.NewLine + txtLog.Text;
            }
            else
            {
                txtLog.Text = "Process Not Found!!!" + Environment.NewLine + txtLog.Text;
            }
            // The run log is written to processlog.txt in the ExportImport download folder on both
            // the file and no-file paths.
            MiscBAL.LogFile(txtLog.Text, "processlog.txt", System.Web.HttpContext.Current.Server.MapPath("~\\ePayroll\\Resources\\Download\\ExportImport\\"));
            #endregion
            if (dSet != null)
            {
                BaseAdapter baseAdapterOBJ = new BaseAdapter();
                string returnMsgs = string.Empty;
                // This only applies to the MELRARA GL Setup import when the IMPORT_TRUNCATE setup
                // parameter is "1". In that case the GL header table is emptied before any row is
                // imported.
                if (lstTable[0].ToString().ToUpper() == "GLHEADER_NEW" && ph.CUSTOMIZE_COMPANY == "MELRARA")
                    if (baseAdapterOBJ.LoadSetupParam("IMPORT_TRUNCATE", "ePayroll") == "1")
                    {
                        Lorrerex.eSolution.ePayroll.Adapter.GLAdapter glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                        OpenDB();
                       bool result= glAdapter.GLHeaderNew_TruncateTable(ref DbConn);
                       CloseDB();
                       if (result)
                       {
                           strResult.Append("GL Setup Table Truncate Success...\r\n------------------\r\n");
                           e.UpdateProgress(0, "GL Setup Table Truncate Success...");
                       }
                       else
                       {
                           strResult.Append("GL Setup Table Truncate Fail...\r\n------------------\r\n");
                           e.UpdateProgress(0, "GL Setup Table Truncate Fail...");
                       }
                    }
                   
                strResult = new StringBuilder();
                #region [Process]
                // The loop bound is read again on each pass, so replacing dSet inside the row
                // loops below ends this loop after the current table; which customer codes keep
                // dSet differs between the per-employee and per-row paths.
                for (int intC = 0; intC < dSet.Tables.Count; intC++)
                {
                    DataTable dt = dSet.Tables[intC];
                    DataSet ds = new DataSet();
                    tableName = lstTable[intC].ToString();
                    baseAdapterOBJ = new BaseAdapter();

                    // EMP_PROS imports are bracketed by Import Start and Import End audit entries
                    // holding the original file name; the end entry is written after this loop
                    // only when the last table processed is EMP_PROS.
                    if (tableName == "EMP_PROS")
                    {
                        Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient auditBal = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                        BO.Audit audit = new BO.Audit();
                        audit.User.UserID = EPayrollSession.sUserId;
                        audit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        audit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                        audit.Operation = "Import Start";
                        audit.TableName = tableName;
                        audit.NewValue = hfOriginalFileName.Value;
                        audit.TranStamp = DateTime.Now;
                        auditBal.InsertAuditMain(audit, access);
                    }

                    // Per-employee path: EMP_PROS with PAY_EFFECTIVE_DATE, APPD8B and EMP_CLD are
                    // sorted, grouped by EMP_NO and imported one employee at a time, and each
                    // employee's last imported row carries IsGenerateChildTable = "T".
                    if ((tableName == "EMP_PROS" && dt.Columns.Contains("PAY_EFFECTIVE_DATE")) || tableName == "APPD8B" || tableName == "EMP_CLD")
                    {
                        #region [Process by Employee]
                        DateTime customDate = default(DateTime);
                        DataTable dtDistinct = new DataTable();
                        string a8bNoPaging = null;
                        bool isA8BNoPaging = false;
                        isGroupedImport = true;

                        if (tableName == "EMP_PROS" && dt.Columns.Contains("PAY_EFFECTIVE_DATE"))
                        {
                            // Starting value taken from the first row before sorting; for EMP_PROS
                            // it is replaced for each employee by that employee's latest
                            // PAY_EFFECTIVE_DATE below.
                            customDate = Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]);
                            dt.DefaultView.Sort = "EMP_NO ASC, PAY_EFFECTIVE_DATE ASC";
                        }
                        if (tableName == "APPD8B")
                        {
                            dt.DefaultView.Sort = "EMP_NO,TYPE";
                            // A8B_NoPaging = "1" turns off the child-table flag on the 30th row
                            // described below, but not the 30-row cap.
                            a8bNoPaging = baseAdapterOBJ.LoadSetupParam("A8B_NoPaging", "ePayroll");
                            if (!string.IsNullOrEmpty(a8bNoPaging) && a8bNoPaging == "1")
                            {
                                isA8BNoPaging = true;
                                ph.IsA8BNoPaging = true;
                            }
                        }
                        if (tableName == "EMP_CLD")
                        {
                            dt.DefaultView.Sort = "EMP_NO,DATE";
                        }
                        // ToTable materialises the DefaultView sort, so dt itself is now in sorted
                        // order.
                        dt = dt.DefaultView.ToTable();
                        // Keeps the first row per EMP_NO in sorted order, giving one row per
                        // employee; CopyToDataTable throws on an empty sequence, so dt needs at
                        // least one row.
                        dtDistinct = dt.AsEnumerable().GroupBy(r => r.Field<string>("EMP_NO")).Select(g => g.First()).CopyToDataTable();

                        if (dtDistinct != null && dtDistinct.Rows.Count > 0)
                        {
                            double dblPos = 0.0;
                            int Pos = 0;
                            strResult.Append("Process start...\r\n" + "------------------\r\n");
                            e.UpdateProgress(0, "Process start...");
                            for (int j = 0; j < dtDistinct.Rows.Count; j++)
                            {
                                if (tableName == "APPD8B")
                                {
                                    // Before an employee's share options are imported, the service
                                    // checks and deletes existing ones for that employee, year and
                                    // company code, taken from the employee's first row.
                                    if (dtDistinct.Columns.Contains("EMP_NO") && dtDistinct.Columns.Contains("YEAR") && dtDistinct.Columns.Contains("COMPANYCODE"))
                                    {
                                        ShareOptions shareOption = new ShareOptions();
                                        shareOption.EMP_NO = dtDistinct.Rows[j]["EMP_NO"].ToString();
                                        shareOption.YEAR = dtDistinct.Rows[j]["YEAR"].ToString().Trim();
                                        shareOption.COMPANYCODE = dtDistinct.Rows[j]["COMPANYCODE"].ToString().Trim();
                                        bal.CheckAndDeleteExistingEmpShareOption(shareOption, accessDB);
                                    }
                                }

                                int importedCount = 0;
                                string maxRecordMsg = string.Empty;
                                ph.IsGenerateChildTable = "";
                                ERROR_OBJ errObjV = new ERROR_OBJ();
                                string retMsg = string.Empty;
                                // Position after employee j is (j+1)/count × 100, rounded, plus
                                // one. Example with 4 employees: j = 0 gives 25 + 1 = 26, j = 1
                                // gives 50 + 1 = 51.
                                dblPos = (Convert.ToDouble(j + 1) / Convert.ToDouble(dtDistinct.Rows.Count)) * pbProcessStatus.Maximum;
                                Pos = Convert.ToInt32(dblPos);
                                Pos += 1;

                                // All rows of this employee, with EMP_NO compared after trimming,
                                // in sorted order.
                                DataTable dtEmp = dt.AsEnumerable().Where(myRow => myRow.Field<string>("EMP_NO").ToString().Trim() == dtDistinct.Rows[j]["EMP_NO"].ToString().Trim()).CopyToDataTable();

                                if (tableName == "EMP_PROS")
                                {
                                    if (dtEmp != null && dtEmp.Rows.Count > 0)
                                    {
                                        string columnName = "PAY_EFFECTIVE_DATE";
                                        Type columnType = dtEmp.Columns[columnName].DataType;
                                        // Picks the row with the latest PAY_EFFECTIVE_DATE: a
                                        // DateTime column is used as is, other types go through
                                        // DateTime.TryParse, and empty or unparsable values rank
                                        // as DateTime.MinValue, so they lose to any real date.
                                        DataRow latestRow = dtEmp.AsEnumerable().OrderByDescending(r =>
                                        {
                                            object value = r[columnName];
                                            if (value == null || value == DBNull.Value)
                                                return DateTime.MinValue;
                                            if (columnType == typeof(DateTime))
                                                return (DateTime)value;
                                            DateTime parsed;
                                            return DateTime.TryParse(value.ToString(), out parsed) ? parsed : DateTime.MinValue;
                                        }).FirstOrDefault();
                                        if (latestRow != null)
                                            customDate = Convert.ToDateTime(latestRow[columnName]);
                                    }
                                }

                                if (dtEmp != null && dtEmp.Rows.Count > 0)
                                {
                                    for (int b = 0; b < dtEmp.Rows.Count; b++)
                                    {
                                        // Share option cap: once 30 rows are imported for an
                                        // employee with more than 30 rows, ImportShareOption is
                                        // called with that employee's EMP_NO, YEAR and
                                        // COMPANYCODE, a notice is logged and the remaining rows
                                        // are skipped. Example: with 35 valid rows, rows 0–29
                                        // import and row 30 hits the cap. Skipped invalid rows do
                                        // not raise importedCount.
                                        if (tableName == "APPD8B" && importedCount >= 30 && dtEmp.Rows.Count > 30)
                                        {
                                            maxRecordMsg = "Employee [" + dtDistinct.Rows[j]["EMP_NO"].ToString().Trim() + "] has hit maximum share options records. Subsequence records will not be imported...\r\n------------------\r\n";
                                            strResult.Append("Employee [" + dtDistinct.Rows[j]["EMP_NO"].ToString().Trim() + "] has hit maximum share options records. Subsequence records will not be imported...\r\n------------------\r\n");
                                            ShareOptions cappedOption = new ShareOptions();
                                            cappedOption.EMP_NO = dtDistinct.Rows[j]["EMP_NO"].ToString();
                                            cappedOption.YEAR = dtDistinct.Rows[j]["YEAR"].ToString().Trim();
                                            cappedOption.COMPANYCODE = dtDistinct.Rows[j]["COMPANYCODE"].ToString().Trim();
                                            bal.ImportShareOption(cappedOption, ph.IsA8BNoPaging, access);
                                            break;
                                        }

                                        DataRow dr = dtEmp.Rows[b];
                                        DataTable dTable = new DataTable();
                                        // Clone copies the schema only and ImportRow adds this one
                                        // row, so each service call receives a single-row table.
                                        dTable = dt.Clone();
                                        dTable.ImportRow(dr);

                                        // A non-empty ValidationMessage skips the row: its message
                                        // is appended to errObj.ERROR_MSG2 and the row reports
                                        // "Skip - Invalid Data". A section header is written only
                                        // when the skipped row belongs to the first employee; for
                                        // the first table it replaces ERROR_MSG2, for later tables
                                        // it is appended.
                                        if (dTable.Columns.Contains("ValidationMessage") && dr["ValidationMessage"].ToString() != string.Empty)
                                        {
                                            if (j == 0 && intC == 0)
                                                errObj.ERROR_MSG2 = Environment.NewLine + "----------------" + dt.TableName + " --- " + "Start" + " ----------------" + Environment.NewLine;
                                            if (j == 0 && intC > 0)
                                                errObj.ERROR_MSG2 += Environment.NewLine + Environment.NewLine + "==============================" + Environment.NewLine + "----------------" + dt.TableName + "------" + "Start" + " ----------------" + Environment.NewLine;
                                            retMsg = "Skip - Invalid Data";
                                            errObj.ERROR_MSG2 += dr["ValidationMessage"].ToString();
                                            hasSkippedRecords = true;
                                        }
                                        else
                                        {
                                            // Helper columns added by the read are removed before
                                            // the row goes to the service.
                                            if (dTable.Columns.Contains("ValidationMessage"))
                                            {
                                                dTable.Columns.Remove("ValidationMessage");
                                            }
                                            if (dTable.Columns.Contains("IsNew"))
                                            {
                                                dTable.Columns.Remove("IsNew");
                                            }
                                            ds.Tables.Add(dTable);
                                            ph.PwdEncrypt = Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt;
                                            ph.EncryptEPass = EPayrollSession.EncryptEPayslip;

                                            // Child-table flag: set on the employee's last row or,
                                            // for APPD8B with paging on and more than 30 rows, on
                                            // the row imported when importedCount is 29, the last
                                            // one before the cap. CustomDate travels with the
                                            // flag.
                                            if (dtEmp.Rows.Count - 1 == b || (tableName == "APPD8B" && !isA8BNoPaging && importedCount == 29 && dtEmp.Rows.Count > 30))
                                            {
                                                ph.IsGenerateChildTable = "T";
                                                ph.CustomDate = customDate;
                                            }

                                            try
                                            {
                                                // P_HTRX goes to the SQL service with the plain
                                                // access token and always reports "Import OK." on
                                                // return; every other table goes to the ExportImport
                                                // service with the DB token and raises
                                                // importedCount.
                                                if (tableName == "P_HTRX")
                                                {
                                                    sqbal.ImportPayHistory(ph, ds, ref retMsg, ref errObjV, tableName, access, false);
                                                    retMsg = "Import OK.";
                                                }
                                                else
                                                {
                                                    bal.ImportDataSetDataToTable(ph, ds, ref retMsg, ref errObjV, tableName, accessDB, false);
                                                    importedCount++;
                                                }
                                            }
                                            catch (Exception exp)
                                            {
                                                // Any service exception ends the whole run and the
                                                // exception message goes to the error log.
                                                Session["ErrorImportLog"] = errObjV.ERROR_MSG1 + "\r\n" + exp.Message;
                                                return;
                                            }

                                            // A stop here always writes an IMPORT ERROR log; the
                                            // subscription-limit message is only recognised on the
                                            // per-row path.
                                            if (errObjV.ERROR_MSG3 == "1")
                                            {
                                                errObjV.ERROR_MSG1 = "IMPORT ERROR\r\n--------------\r\n" + errObjV.ERROR_MSG1;
                                                Session["ErrorImportLog"] = errObjV.ERROR_MSG1;
                                                return;
                                            }

                                            // Here dSet is replaced, ending the table loop after
                                            // this table, for every customer code except ITSO,
                                            // BIPL and YKGW.
                                            if (ph.CUSTOMIZE_COMPANY != "ITSO" && ph.CUSTOMIZE_COMPANY != "BIPL" && ph.CUSTOMIZE_COMPANY != "YKGW")
                                                dSet = new DataSet();
                                            ds = new DataSet();
                                            dTable.Clear();
                                        }
                                    }
                                }

                                // The ZALSAZO result line also includes the employee name, which
                                // costs one lookup per employee.
                                if (ph.CUSTOMIZE_COMPANY == "ZALSAZO")
                                {
                                    string empNo = dtDistinct.Rows[j]["EMP_NO"].ToString().Trim();
                                    string empName = emp.GetEmployeeNameByEmpNo(empNo, accessDB);
                                    returnMsgs = "@" + Convert.ToString(j + 1) + " : Employee No: [" + empNo + "] [" +
                                                 empName + "] - " + retMsg + "!\r\n";
                                }
                                else if (lstTable[intC].Length > 1)
                                {
                                    returnMsgs = "@" + Convert.ToString(j + 1) + " :" + tableName + " - Employee No: [" +
                                                 dtDistinct.Rows[j]["EMP_NO"].ToString().Trim() + "] -" + retMsg + "!\r\n";
                                }
                                else
                                {
                                    returnMsgs = "@" + Convert.ToString(j + 1) + " : Employee No: [" +
                                                 dtDistinct.Rows[j]["EMP_NO"].ToString().Trim() + "] - " + retMsg + "!\r\n";
                                }
                                strResult.Append(returnMsgs);
                                strResult.Append("\r\n");
                                // A cap notice, if one was raised, is shown in front of the
                                // employee's result line.
                                if (!string.IsNullOrEmpty(maxRecordMsg))
                                    e.UpdateProgress(Pos, maxRecordMsg + returnMsgs);
                                else
                                    e.UpdateProgress(Pos, returnMsgs);
                            }
                            // Counts employees, not rows, including employees whose rows were all
                            // skipped.
                            strResult.Append("Imported [" + dtDistinct.Rows.Count.ToString() + "] record(s) successful!");
                        }
                        #endregion
                    }
                    else
                    {
                        // Per-row path for every other table: each row is imported alone, with one
                        // progress step and one result line per row.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            double dblPos = 0.0;
                            int Pos = 0;
                            strResult.Append("Process start...\r\n" + "------------------\r\n");
                            e.UpdateProgress(0, "Process start...");
                            for (int a = 0; a < dt.Rows.Count; a++)
                            {
                                #region [Process]
                                ERROR_OBJ errObjV = new ERROR_OBJ();
                                string retMsg = string.Empty;
                                dblPos = (Convert.ToDouble(a + 1) / Convert.ToDouble(dt.Rows.Count)) * pbProcessStatus.Maximum;
                                Pos = Convert.ToInt32(dblPos);
                                Pos += 1;

                                #region [TYPE DATETIME CONVERTER]
                                // MODIFIED_DATE is rewritten in the source table as yyyy-MM-dd
                                // HH:mm:ss text before the row is cloned; Convert.ToDateTime
                                // throws on an empty or unparsable value.
                                if (dt.Columns.Contains("MODIFIED_DATE"))
                                {
                                    dt.Rows[a]["MODIFIED_DATE"] = Convert.ToDateTime(dt.Rows[a]["MODIFIED_DATE"]).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                #endregion

                                DataRow dr = dt.Rows[a];
                                DataTable dTable = new DataTable();
                                dTable = dt.Clone();
                                dTable.ImportRow(dr);

                                if (dTable.Columns.Contains("ValidationMessage") && dr["ValidationMessage"].ToString() != string.Empty)
                                {
                                    if (a == 0 && intC == 0)
                                        errObj.ERROR_MSG2 = Environment.NewLine + "----------------" + dt.TableName + " --- " + "Start" + " ----------------" + Environment.NewLine;
                                    if (a == 0 && intC > 0)
                                        errObj.ERROR_MSG2 += Environment.NewLine + Environment.NewLine + "==============================" + Environment.NewLine + "----------------" + dt.TableName + "------" + "Start" + " ----------------" + Environment.NewLine;
                                    retMsg = "Skip - Invalid Data";
                                    errObj.ERROR_MSG2 += dr["ValidationMessage"].ToString();
                                    hasSkippedRecords = true;
                                }
                                else
                                {
                                    if (dTable.Columns.Contains("ValidationMessage"))
                                    {
                                        dTable.Columns.Remove("ValidationMessage");
                                    }
                                    if (dTable.Columns.Contains("IsNew"))
                                    {
                                        dTable.Columns.Remove("IsNew");
                                    }
                                    ds.Tables.Add(dTable);
                                    ph.PwdEncrypt = Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt;
                                    ph.EncryptEPass = EPayrollSession.EncryptEPayslip;

                                    try
                                    {
                                        if (tableName == "P_HTRX")
                                        {
                                            sqbal.ImportPayHistory(ph, ds, ref retMsg, ref errObjV, tableName, access, false);
                                            retMsg = "Import OK.";
                                        }
                                        else
                                        {
                                            bal.ImportDataSetDataToTable(ph, ds, ref retMsg, ref errObjV, tableName,
                                                accessDB, false);
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        Session["ErrorImportLog"] = errObjV.ERROR_MSG1 + "\r\n" + exp.Message;
                                        return;
                                    }
                                }

                                // For skipped rows errObjV is fresh, so only a service call can
                                // raise this stop. A "Subscription limit exceeded" message is
                                // split on '|' and, with at least three parts, parts 1 and 2
                                // become LogEmpNo and LogEmpName; "Subscription limit
                                // exceeded|E100|N1" sets LogEmpNo to "E100". Results so far become
                                // TotalEmployeeGlobal and the error log is cleared, so Page_Load
                                // shows the subscription branch.
                                if (errObjV.ERROR_MSG3 == "1")
                                {
                                    if (errObjV.ERROR_MSG1.Contains("Subscription limit exceeded"))
                                    {
                                        Session["subscription-full"] = "1";
                                        Session["ErrorImportLog"] = null;
                                        string[] modifier = errObjV.ERROR_MSG1.Split('|');
                                        if (modifier.Length > 2)
                                        {
                                            exportTo = modifier[1];
                                            exportBy = modifier[2];
                                            Session["LogEmpNo"] = exportTo;
                                            Session["LogEmpName"] = exportBy;
                                        }
                                        Session["TotalEmployeeGlobal"] = strResult.ToString();
                                    }
                                    else
                                    {
                                        errObjV.ERROR_MSG1 = "IMPORT ERROR\r\n--------------\r\n" + errObjV.ERROR_MSG1;
                                        Session["ErrorImportLog"] = errObjV.ERROR_MSG1;
                                    }
                                    CloseDB();
                                    return;
                                }

                                // Replacing dSet ends the outer table loop after this table. FSH,
                                // ITSO, BIPL, YKGW and ZALSAZO keep it, so all their tables are
                                // processed.
                                if (ph.CUSTOMIZE_COMPANY != "FSH" && ph.CUSTOMIZE_COMPANY != "ITSO" && ph.CUSTOMIZE_COMPANY != "BIPL" && ph.CUSTOMIZE_COMPANY != "YKGW" && ph.CUSTOMIZE_COMPANY != "ZALSAZO")
                                    dSet = new DataSet();
                                ds = new DataSet();
                                // Clear removes rows only; the columns stay, so the checks below
                                // still see the row's schema.
                                dTable.Clear();

                                // The result line names the row by the first employee column found
                                // among EMP_NO, EMPCODE, EMPNO and EMP_CODE, otherwise by the
                                // value of its first column.
                                if (dTable.Columns.Contains("EMP_NO"))
                                {
                                    if (ph.CUSTOMIZE_COMPANY == "ZALSAZO")
                                    {
                                        string empNo = dr["EMP_NO"].ToString().Trim();
                                        string empName = emp.GetEmployeeNameByEmpNo(empNo, accessDB);
                                        returnMsgs = "@" + Convert.ToString(a + 1) + " : Employee No: [" + empNo + "] [" +
                                                     empName + "] - " + retMsg + "!\r\n";
                                    }
                                    else
                                    {
                                        returnMsgs = "@" + Convert.ToString(a + 1) + " : Employee No: [" +
                                                     dr["EMP_NO"].ToString().Trim() + "] - " + retMsg + "!\r\n";
                                    }
                                }
                                else if (dTable.Columns.Contains("EMPCODE"))
                                {
                                    returnMsgs = "@" + Convert.ToString(a + 1) + " : Employee No: [" +
                                                 dr["EMPCODE"].ToString().Trim() + "] - " + retMsg + "!";
                                }
                                else if (dTable.Columns.Contains("EMPNO"))
                                {
                                    returnMsgs = "@" + Convert.ToString(a + 1) + " : Employee No: [" +
                                                 dr["EMPNO"].ToString().Trim() + "] - " + retMsg + "!";
                                }
                                else if (dTable.Columns.Contains("EMP_CODE"))
                                {
                                    returnMsgs = "@" + Convert.ToString(a + 1) + " : Employee No: [" +
                                                 dr["EMP_CODE"].ToString().Trim() + "] - " + retMsg + "!";
                                }
                                else
                                {
                                    returnMsgs = "@" + Convert.ToString(a + 1) + " : Code [" + dr[0].ToString() + "] - " +
                                                 retMsg + "!";
                                }
                                strResult.Append(returnMsgs);
                                strResult.Append("\r\n");
                                e.UpdateProgress(Pos, returnMsgs);
                                // Counts every row, skipped ones included, and is not reset
                                // between tables.
                                processedRecord++;
                                #endregion
                            }
                            // These codes report the current table's row count; the others report
                            // processedRecord.
                            if (ph.CUSTOMIZE_COMPANY == "ITSO" || ph.CUSTOMIZE_COMPANY == "BIPL" || ph.CUSTOMIZE_COMPANY == "YKGW")
                            {
                                strResult.Append("Imported [" + dt.Rows.Count.ToString() + "] record(s) successful!");
                            }
                            else
                                strResult.Append("Imported [" + processedRecord.ToString() + "] record(s) successful!");
                        }
                        //Recalculate leave entitlement after leave scheme import
                        if (dt != null && dt.Rows.Count > 0 && tableName == "LEV_BEF_SCHEME")
                        {
                            double dblLvPos = 0.0;
                            int LvPos = 0;
                            DataView dvLvRecal = new DataView(dt);
                            dvLvRecal.RowFilter = "TYPE = 'L'";
                            DataTable dtLvRecal = dvLvRecal.ToTable();
                            int recalculatedRecord = 0;
                            if (dtLvRecal.Rows.Count > 0)
                            {
                                strResult.Append("\r\n"+"==================" + Environment.NewLine + "Start Leave Recalculation" +
                                                 Environment.NewLine + "--------------" + Environment.NewLine);
                                e.UpdateProgress(LvPos, "\r\n"+"==================" + Environment.NewLine + "Start Leave Recalculation" +
                                                 Environment.NewLine + "--------------" + Environment.NewLine);
                                for (int a = 0; a < dtLvRecal.Rows.Count; a++)
                                {
                                    #region [Leave Recalculation for Leave Scheme Transfer]
                                    ERROR_OBJ errObjV = new ERROR_OBJ();
                                    string retMsg = string.Empty;
                                    string empNo = string.Empty;
                                    dblLvPos = (Convert.ToDouble(a + 1) / Convert.ToDouble(dt.Rows.Count)) * pbProcessStatus.Maximum;
                                    LvPos = Convert.ToInt32(dblLvPos);
                                    LvPos += 1;

                                    try
                                    {
                                        // The employee column is chosen in the same order as for
                                        // the result lines; with none present no computation runs
                                        // for the row.
                                        if (dt.Columns.Contains("EMP_NO"))
                                            empNo = dtLvRecal.Rows[a]["EMP_NO"].ToString().Trim();
                                        else if (dt.Columns.Contains("EMPCODE"))
                                            empNo = dtLvRecal.Rows[a]["EMPCODE"].ToString().Trim();
                                        else if (dt.Columns.Contains("EMPNO"))
                                            empNo = dtLvRecal.Rows[a]["EMPNO"].ToString().Trim();
                                        else if (dt.Columns.Contains("EMP_CODE"))
                                            empNo = dtLvRecal.Rows[a]["EMP_CODE"].ToString().Trim();
                                        else empNo = "";

                                        if (empNo != string.Empty)
                                        {
                                            object resultResponse = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { Lorrerex.WebUtil.LoginSession.Company, empNo, Lorrerex.WebUtil.LoginSession.Year });
                                            // Only an explicit false counts as failure; a null
                                            // result is reported as success.
                                            if (resultResponse != null && ((bool)resultResponse) == false)
                                                returnMsgs = "@" + Convert.ToString(a + 1) + " : Employee No: [" + empNo + "] - Leave entitlement calculation fail.\r\n";
                                            else returnMsgs = "@" + Convert.ToString(a + 1) + " : Employee No: [" + empNo + "] - Success.\r\n";
                                        }
                                        strResult.Append(returnMsgs);
                                        strResult.Append("\r\n");
                                        e.UpdateProgress(LvPos, returnMsgs);
                                    }
                                    catch (Exception exp)
                                    {
                                        Session["ErrorImportLog"] = errObjV.ERROR_MSG1 + "\r\n" + exp.Message;
                                        return;
                                    }
                                    if (errObjV.ERROR_MSG3 == "1")
                                    {
                                        if (returnMsgs != string.Empty)
                                        {
                                            Session["ErrorImportLog"] = returnMsgs + "\r\n" + "Import terminated" + "\r\n--------------\r\n" + errObjV.ERROR_MSG1;
                                        }

                                        else
                                        {
                                            Session["ErrorImportLog"] = "Import Error" + "\r\n--------------\r\n" + returnMsgs + errObjV.ERROR_MSG1;
                                        }
                                        return;
                                    }
                                    if (ph.CUSTOMIZE_COMPANY != "ITSO")
                                        dSet = new DataSet();
                                    recalculatedRecord++;
                                    returnMsgs = string.Empty;
                                    #endregion
                                }
                                strResult.Append("\r\nLeave Recalcuation [" + recalculatedRecord.ToString() + "] record(s) successful!" + Environment.NewLine + "===========================================" + Environment.NewLine + returnMsgs);
                                e.UpdateProgress(100, returnMsgs);
                            }
                        }

                        // Per-row validation skips collected in errObj.ERROR_MSG2 are moved into
                        // the error log after each table.
                        if (errObj.ERROR_MSG2 != string.Empty)
                        {
                            Session["ErrorImportLog"] = "Validation Fail\r\n--------------------\r\n" + errObj.ERROR_MSG2;
                        }
                    }

                    // DMES: any error log is moved to the top of the result summary and then
                    // cleared, so Page_Load takes the success branch and shows both together.
                    if (Session["ErrorImportLog"] != null && EPayrollSession.Customize_Company == "DMES")
                    {
                        string errorLog = Session["ErrorImportLog"].ToString();
                        errorLog += "\r\n==============End=============\r\n\r\n";
                        strResult.Insert(0, errorLog);
                        Session["ErrorImportLog"] = null;
                        Session["TotalEmployeeGlobal"] = strResult.ToString();
                    }
                    else
                    {
                        // With the skip-validation marker, the validation messages are appended as
                        // a warning section and the error log is cleared, so the run still reports
                        // success; emptying ERROR_MSG1 afterwards keeps this from repeating for
                        // later tables.
                        if (errObj.ERROR_MSG1 == "skip-validation" && errObj.ERROR_MSG2.Trim() != string.Empty)
                        {
                            Session["ErrorImportLog"] = null;
                            strResult.Append("\r\n\r\n========================***==================\r\n" + errObj.ERROR_MSG2.Replace("Validation Fail", "Warning - Validation"));
                            errObj.ERROR_MSG1 = string.Empty;
                        }
                        Session["TotalEmployeeGlobal"] = strResult.ToString();
                    }
                }

                if (hasSkippedRecords)
                {
                    Session["download-the-log-file"] = "1";
                }

                dSet = null;
                #endregion

                if (tableName == "EMP_PROS")
                {
                    Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient bal2 = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                    BO.Audit audit = new BO.Audit();
                    audit.User.UserID = EPayrollSession.sUserId;
                    audit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                    audit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                    audit.Operation = "Import End";
                    audit.TableName = tableName;
                    audit.NewValue = hfOriginalFileName.Value;
                    audit.TranStamp = DateTime.Now;
                    bal2.InsertAuditMain(audit, access);
                }
            }
            // For FSH, message 100 for the user from UtilityPayRoll is appended to the summary
            // when it is not empty.
            if (EPayrollSession.Customize_Company == "FSH")
            {
                OpenDB();
                UtilityPayRoll Mu = new UtilityPayRoll();
                string strErrMsg = Mu.GetMessage(100, EPayrollSession.sUserId, DbConn);
                if (strErrMsg != string.Empty)
                {
                    strResult.Append("\r\n" + "================================\r\n" + "\r\n");
                    strResult.Append(strErrMsg);
                    Session["TotalEmployeeGlobal"] = strResult.ToString();
                }
                CloseDB();
            }

            #region [Close DB]
            CloseDB();
            #endregion

            // The salary capping report is built only after a per-employee import for ZENNETOR.
            // Page_Load opens it on the next request.
            if (isGroupedImport && EPayrollSession.Customize_Company == "ZENNETOR")
            {
                // get recent import capping data
                HistoryImport hImport = new HistoryImport();
                hImport.USERID = EPayrollSession.sUserId;

                // Loads this user's recent import history, names its first table dtCappingData for
                // the report, and stores the built workbook in Session only when that table has
                // rows; Page_Load then opens the capping report.
                dSet = sqbal.GetImportHisotyrData(hImport, access);
                dSet.Tables[0].TableName = "dtCappingData";
                if (dSet.Tables[0] != null && dSet.Tables[0].Rows.Count > 0)
                {
                    FlexCel.Core.ExcelFile xls = CreateReport(dSet);
                    if (xls != null)
                    {
                        Session["xls_auto_capping_import"] = xls;
                    }
                }
            }
        }
        #region [Initialize Pheader]

        /// <summary>
        /// Builds the PHeader for the clear process from session and page state, with the same
        /// values the import path sets inline except InterfaceCompanies. As there, the last ticked
        /// header supplies PHName and hfPHID must hold a number.
        /// </summary>
        private BO.PHeader InitializePheader()
        {
            BO.PHeader phead = new BO.PHeader();
            phead.PHID = Convert.ToInt32(hfPHID.Value);
            phead.COUNTRY = EPayrollSession.Country;
            phead.PROFILE_CODE = EPayrollSession.sCompanyProfileCode;
            phead.PERIOD = Lorrerex.WebUtil.LoginSession.Period;
            phead.CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;
            phead.IsMultiCurrency = EPayrollSession.sMultiCurrency == "MULTI" ? true : false;
            phead.ToUpper = EPayrollSession.IsNotAutoUpperCase == "1" ? false : true;

            if (EPayrollSession.sProjectYear == string.Empty)
                EPayrollSession.sProjectYear = "2010";
            phead.PROJECT_START_YEAR = EPayrollSession.sProjectYear;
            phead.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            if (phead.CUSTOMIZE_COMPANY == "ZALSAZO_NO_CLAIM")
                phead.CUSTOMIZE_COMPANY = "ZALSAZO";

            phead.IS_TORMENEX_CUSTOMIZE = EPayrollSession.Payroll_Custom_TORMENEX;
            phead.Xquery = this.GetAllQueryToLastPaymentDate(Lorrerex.WebUtil.LoginSession.Period, EPayrollSession.XQuery, Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery());
            string stPHFileName = "../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/" + Path.GetFileName(hfFileName.Value);
            string stPHFilePath = Server.MapPath(stPHFileName);
            string strFileName = Path.GetFileNameWithoutExtension(stPHFilePath);
            string stPHExtension = Path.GetExtension(stPHFilePath);
            string strFileDir = Path.GetDirectoryName(stPHFilePath);
            string strFilePath = Path.Combine(strFileDir, strFileName + stPHExtension);
            phead.Extension = stPHExtension;
            phead.PHFileName = strFilePath;
            phead.ERROR_MSG = string.Empty;

            for (int i = 0; i <= gvPHeader.Rows.Count - 1; i++)
            {
                if (((CheckBox)gvPHeader.Rows[i].FindControl("chkPHRun")).Checked)
                {
                    phead.PHName = ((Label)gvPHeader.Rows[i].FindControl("lblPHName")).Text;
                }
            }
            return phead;
        }

        #endregion

        #region [Clear Record With ProgressBar]
        /// <summary>
        /// Clear process: converts the uploaded file to a DataSet through ConvertFileToDataset,
        /// then calls ValidateAndDeleteRecord for each listed table, which fills a result summary
        /// and an error buffer passed by ref. Any error text wins: it goes to ErrorImportLog and
        /// processlog.txt; otherwise the summary becomes TotalEmployeeGlobal for Page_Load.
        /// </summary>
        private void ClearRecordWithProgress(EO.Web.ProgressTaskEventArgs e)
        {
            #region [Declaration]
            DataSet dSet = new DataSet();
            List<string> lstTable = new List<string>();
            BO.AccessTokenDB accessDB = GetAccessTokenDB();
            if (accessDB.Customize_Company == "ZALSAZO_NO_CLAIM")
                accessDB.Customize_Company = "ZALSAZO";
            ERROR_OBJ errObj = new ERROR_OBJ();
            SQLBALClient sqbal = new SQLBALClient();
            EmployeeBALClient emp = new EmployeeBALClient();
            ExportImportBALClient bal = new ExportImportBALClient();

            string tableName = string.Empty; 
            #endregion
            if (lblFileUploadName.Text == string.Empty)
            {
                txtLog.Text = "Process Not Found!!!" + Environment.NewLine + txtLog.Text;
                MiscBAL.LogFile(txtLog.Text, "processlog.txt", System.Web.HttpContext.Current.Server.MapPath("~\\ePayroll\\Resources\\Download\\ExportImport\\"));
                CloseDB();
                return;
            }
            #region [Read Excell]
            else
            {
                txtLog.Text = "Task Runner" + Environment.NewLine + txtLog.Text;
                e.UpdateProgress(0, "File uploading and validating in progress...");
                BO.PHeader ph = InitializePheader();
                // Stores the rebuilt file name back so DeleteAttachmentFile finds the right file.
                hfFileName.Value = Path.GetFileName(ph.PHFileName);

                lstTable.Add(ph.PDetail.Count.ToString());
                try
                {
                    dSet = bal.ConvertFileToDataset(ph, ref lstTable, ref errObj, accessDB);
                    DeleteAttachmentFile();
                }
                catch (Exception ex)
                {
                    if(ex.Message.Contains("ExportImportBAL.svc"))
                       Session["ErrorImportLog"] = errObj.ERROR_MSG1 + "\r\n Not found ExportImportBAL.svc endpoint.";  
                    else
                    Session["ErrorImportLog"] = errObj.ERROR_MSG1 + "\r\n" + ex.Message;
                    return;
                }
                // ERROR_MSG3 "1" from the conversion stops the run with a CONVERT FILE ERROR
                // header.
                if (errObj.ERROR_MSG3 == "1")
                {
                    errObj.ERROR_MSG1 = "CONVERT FILE ERROR\r\n--------------\r\n" + errObj.ERROR_MSG1;
                    Session["ErrorImportLog"] = errObj.ERROR_MSG1;
                    return;
                }
                txtLog.Text += ("\r\nValidate Process Complete" + Environment.NewLine);
                MiscBAL.LogFile(txtLog.Text, "processlog.txt", System.Web.HttpContext.Current.Server.MapPath("~\\ePayroll\\Resources\\Download\\ExportImport\\"));
                if (dSet != null)
                {
                    //Set country property to handle "SINGAPORE_NO_CPF".
                    BO.AccessToken eToken = GetAccessToken();
                    eToken.Country = EPayrollSession.Country;
                    eToken.Customize_Company = EPayrollSession.Customize_Company;
                    StringBuilder lgMsgTest = new StringBuilder();
                    StringBuilder TotalEmpGlobal = new StringBuilder();
                    // Loops over lstTable, not dSet.Tables, so lstTable must not list more entries
                    // than the DataSet holds.
                    for (int intC = 0; intC < lstTable.Count; intC++)
                    {
                        DataTable dt = dSet.Tables[intC];
                        string tableNameCopy = lstTable[intC];
                        tableName = lstTable[intC].ToString();

                        #region [Process]
                        if (tableName == "EMP_PROS")
                        {
                            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient auditBal = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                            BO.Audit audit = new BO.Audit();
                            audit.User.UserID = EPayrollSession.sUserId;
                            audit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                            audit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                            audit.Operation = "Clear Start";
                            audit.TableName = tableName;
                            audit.NewValue = hfOriginalFileName.Value;
                            audit.TranStamp = DateTime.Now;
                            auditBal.InsertAuditMain(audit, eToken);
                        }
                            // PROJECT_START_YEAR is parsed as an int here, so it must be numeric;
                            // InitializePheader has already replaced an empty value by the
                            // default.
                            bal.ValidateAndDeleteRecord(dt, tableNameCopy, Convert.ToInt32(ph.PROJECT_START_YEAR), ref TotalEmpGlobal, ref lgMsgTest, ph, accessDB);
                        if (tableName == "EMP_PROS")
                        {
                            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient auditBal = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                            BO.Audit audit = new BO.Audit();
                            audit.User.UserID = EPayrollSession.sUserId;
                            audit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                            audit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                            audit.Operation = "Clear End";
                            audit.TableName = tableName;
                            audit.NewValue = hfOriginalFileName.Value;
                            audit.TranStamp = DateTime.Now;
                            auditBal.InsertAuditMain(audit, eToken);
                        }
                        
                        #endregion
                    }
                    if (lgMsgTest.Length > 0)
                    {
                        Session["ErrorImportLog"] = "VALIDATE AND PROCESS DELETE ERROR\r\n--------------\r\n" + lgMsgTest.ToString();
                        MiscBAL.LogFile(lgMsgTest.ToString(), "processlog.txt", System.Web.HttpContext.Current.Server.MapPath("~\\ePayroll\\Resources\\Download\\ExportImport\\"));
                        return;
                    }
                    else
                        if (TotalEmpGlobal.Length > 0) Session["TotalEmployeeGlobal"] = TotalEmpGlobal.ToString();
                }
            }
            #endregion
            CloseDB();
        }
        #endregion
        #region[xls_auto_capping_import]
        /// <summary>
        /// Creates the salary capping report from the template.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private FlexCel.Core.ExcelFile CreateReport(DataSet dataSet)
        {
            // Opens the salary capping template, runs a FlexCelReport over the DataSet with
            // CompanyName, Date and UserId values, and returns the filled workbook. A null DataSet
            // returns null; any failure also returns null, with a size warning and a garbage
            // collection when the message mentions OutOfMemoryException and the raw message
            // otherwise.
            try
            {
                XlsFile xls = new XlsFile(true);
                string path = "../Upload/Template/SalaryCappingRecord.xls";
                if (!string.IsNullOrEmpty(path))
                {
                    xls.Open(MapPath(path));

                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (dataSet != null)
                        {
                            // AddTable registers every table of the DataSet under its TableName.
                            report.AddTable(dataSet);
                            report.SetValue("CompanyName", GetCompanyName());
                            report.SetValue("Date", DateTime.Now);
                            report.SetValue("UserId", EPayrollSession.sUserId);
                        }
                        else
                        {
                            return null;
                        }
                        report.Run(xls);

                        return xls;
                    }
                }
                else MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!");

                return null;
            }
            catch (Exception ex)
            {
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");

                    return null;
                }
                else MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Get Company Name
        /// </summary>
        /// <returns></returns>
        protected string GetCompanyName()
        {
            // Looks up the display name for the session's company code through the Company
            // service.
            BO.AccessToken access = GetAccessToken();
            CompanyService.CompanyBALClient bal = new CompanyService.CompanyBALClient();
            Company com = new Company();
            com.Code = EPayrollSession.sCompanyCode;

            return bal.LoadNamebyCode(com, access);
        }

        /// <summary>
        /// Validates and saves the file chosen in a ticked header row, then records the header id,
        /// stored file name and original name for the Start postback. A failed check shows a
        /// message box and returns with the buttons unchanged; an unexpected exception is written
        /// to the debug log with an id of "Upload" plus a timestamp, shown in the log box.
        /// </summary>
        protected void bntUpload_Click(object sender, EventArgs e)
        {
            try
            {
                txtLog.Text = "";
                lblFileUploadName.Text = string.Empty;
                int totalphead = 0;
                // Only detects whether any header is ticked; setting i to the row count ends the
                // loop at the first hit.
                for (int i = 0; i <= gvPHeader.Rows.Count - 1; i++)
                {
                    if (((CheckBox)gvPHeader.Rows[i].FindControl("chkPHRun")).Checked)
                    {
                        totalphead = 1;
                        i = gvPHeader.Rows.Count;
                    }
                }

                string strDir;
                strDir = Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
                // Creates the per-company, per-user folder that every later step reads from and
                // deletes in.
                if (!Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(Server.MapPath("../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/"));
                }


                if (totalphead > 0)
                {
                    if (gvPHeader.Rows.Count > 0)
                    {
                        string type = "Run";
                        txtLog.Text = "Task Runner" + Environment.NewLine + txtLog.Text;
                        for (int i = 0; i < gvPHeader.Rows.Count; i++)
                        {
                            // Every ticked row with a file is processed; if several qualify, the
                            // last one's values end up in the hidden fields and label.
                            if (Convert.ToBoolean(((CheckBox)gvPHeader.Rows[i].Cells[2].FindControl("chkPH" + type)).Checked))
                            {
                                if (((FileUpload)gvPHeader.Rows[i].FindControl("txtPHFileName")).HasFile)
                                {
                                    string stPHFileName = System.IO.Path.GetFileName(((FileUpload)gvPHeader.Rows[i].Cells[1].FindControl("txtPHFileName")).FileName);
                                    hfOriginalFileName.Value = stPHFileName;
                                    string stPHExtension = Path.GetExtension(((FileUpload)gvPHeader.Rows[i].Cells[1].FindControl("txtPHFileName")).FileName);
                                    double dFileSize = 10485760;
                                    double dMaxUploadFilesize = 0;
                                    if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
                                    {
                                        dMaxUploadFilesize = Math.Truncate(dMaxUploadFilesize);
                                        dMaxUploadFilesize = Convert.ToDouble(EPayrollSession.max_upload_size);
                                    }
                                    // Same rule as hfFileSize in Page_Load: "5" allows 5242880
                                    // bytes, while a missing value or one of at most 1 falls back
                                    // to 10485760 bytes.
                                    if (dMaxUploadFilesize > 1)
                                      dMaxUploadFilesize = dMaxUploadFilesize * 1048576;
                                    else dMaxUploadFilesize = dFileSize;
                                    // Accepted extensions, compared trimmed and lower-cased: .xls,
                                    // .xlsx, .xlsm, .csv and .txt.
                                    if (stPHExtension.Trim().ToLower() != ".xls" && stPHExtension.Trim().ToLower() != ".xlsx" && stPHExtension.Trim().ToLower() != ".xlsm" && stPHExtension.Trim().ToLower() != ".csv" && stPHExtension.Trim().ToLower() != ".txt")
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Error, "File extension '" + stPHExtension + "' is not allowed!<br>");
                                        return;
                                    }
                                    if (stPHFileName.Length > 255)
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Error, "File name with extension is too long." + stPHFileName);
                                        return;
                                    }

                                    // The name must be one base of letters, digits, '?', space,
                                    // comma, underscore or dash, one dot, and an extension of 1–10
                                    // such characters. Example: "Emp Data_01.xlsx" passes,
                                    // "emp.data.xlsx" fails on the second dot.
                                    Regex regex = new Regex("^([a-zA-Z0-9? ,_-]+)\\.(?!\\.)([a-zA-Z0-9? ,_-]{1,10})(?<!\\.)$");
                                    if (!regex.IsMatch(stPHFileName))
                                    {
                                        MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file name.<br>Only accept Alpha-Numeric characters,Dash,Underscore and only 1 dot.<br>" + stPHFileName);
                                        return;
                                    }

                                    Int32 fileSize = ((FileUpload)(gvPHeader.Rows[i].Cells[1].FindControl("txtPHFileName"))).PostedFile.ContentLength;
                                    if (fileSize > dMaxUploadFilesize)
                                    {
                                        // The file size is shown in whole megabytes by integer
                                        // division, so 12000000 bytes show as 11; the limit may
                                        // show a fraction.
                                        MsgBoxPayroll(Page, MessageIcon.Error, "File size is too large. Please select file size not exceed " + ((dMaxUploadFilesize / 1048576).ToString()) + " Mb.<br>['" + stPHFileName + "'] files size: '" + (fileSize / 1048576).ToString() + "' Mb");
                                        return;
                                    }

                                    totalphead = 1; //Count file to upload
                                    string stPHFileName2 = "../Upload/MassTranfer/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/" + stPHFileName;
                                    string stPHFilePath = Server.MapPath(stPHFileName2);
                                    // The stored name adds user and company key: "pay.xlsx" for
                                    // user U1 and key K becomes "pay_U1_K.xlsx". If that exists,
                                    // "_1", "_2" and so on are tried, counting from totalphead,
                                    // which is 1 here, until a free name is found.
                                    string strFileName = Path.GetFileNameWithoutExtension(stPHFilePath) + "_" + EPayrollSession.sUserId + "_" + GetAccessToken().CompanyKey;
                                    string stPHExtension2 = Path.GetExtension(stPHFilePath);
                                    string strFileDir = Path.GetDirectoryName(stPHFilePath);
                                    string strFilePath = Path.Combine(strFileDir, strFileName + stPHExtension2);
                                    while (File.Exists(strFilePath))
                                    {
                                        string tempFileName = string.Format("{0}_{1}", strFileName, totalphead++);
                                        strFilePath = Path.Combine(strFileDir, tempFileName + stPHExtension2);
                                    }
                                    ((FileUpload)gvPHeader.Rows[i].FindControl("txtPHFileName")).SaveAs(strFilePath);

                                    // hfPHID takes this row's data key and hfFileName the stored
                                    // name used by the task and DeleteAttachmentFile; the label
                                    // keeps the name the user chose.
                                    hfPHID.Value = gvPHeader.DataKeys[i].Value.ToString();
                                    hfFileName.Value = Path.GetFileName(strFilePath);
                                    lblFileUploadName.Text = ((FileUpload)gvPHeader.Rows[i].Cells[1].FindControl("txtPHFileName")).FileName;
                                    txtLog.Text = "Document uploaded." + Environment.NewLine + lblFileUploadName.Text;

                                }
                            }
                        }

                        if (lblFileUploadName.Text == string.Empty)
                            MsgBoxPayroll(Page, MessageIcon.Error, "File not found. Please select again.");
                    }

                    //Enable/Disable the buttons only
                    if (lblFileUploadName.Text != string.Empty)
                    {
                        // A saved file locks Upload and enables both Start buttons; otherwise
                        // Upload stays available and Start stays disabled.
                        bntUpload.Enabled = false;
                        btnStart.Enabled = true;
                        btnStart1.Enabled = true;
                    }
                    else
                    {
                        bntUpload.Enabled = true;
                        btnStart.Enabled = false;
                        btnStart1.Enabled = false;
                    }
                   
                }
            }
            catch (Exception ex)
            {
                string ErrId = "Upload" + DateTime.Now.ToString("yyyyMMddHHmmss");
                txtLog.Text += ex.Message + " --> Failed to Upload. Please check error detail in DebugLog --> " + ErrId;
                WriteLog("Failed to Upload.", ex);
            }

        }
    }
}
