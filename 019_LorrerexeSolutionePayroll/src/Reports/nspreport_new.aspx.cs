/*
 * Builds a per-employee deduction report from payroll data and delivers it in one of three forms:
 * an Excel workbook, a PDF rendered from that workbook, or a semicolon-separated .dat text. Before
 * exporting, the user saves a formula category and remarks for each employee of the selected
 * employer entry. Page_Load rebuilds the query, locking period and access token on every request;
 * picking an employer fills a grid through getFormulaCode, and btnSave_Click stores that grid
 * through the service. Each export button ends in ExportReport, which takes the employees from
 * getNSEmployees and goes either through CreateReport and LoadData into a FlexCel template or
 * through getSubmissionLine. Both paths run Generate_P_HIST1, which shares nsDay, lnsDay, repType
 * and NSP_FORMULA through page fields and one reused nsp object, so NSDAY must run for an employee
 * before any amount is computed.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using System.Data;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using EmployeeBAL = Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient;
using Lorrerex.eSolution.ePayroll.CompanyService;
using CompanyBAL = Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient;
using Lorrerex.eSolution.ePayroll.UserService;
using UserBAL = Lorrerex.eSolution.ePayroll.UserService.UserBALClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.NspBALService;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;
using System.IO;
using FlexCel.XlsAdapter;
using Lorrerex.WebUtil;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.eSolution.ePayroll.Reports;
using Lorrerex.eSolution.ePayroll.CodeService;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class nspreport_New : EPayrollBasePage
    {
        #region Controls

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        protected System.Web.UI.WebControls.HiddenField hfIsDirtyCodeTable;
        /// <summary>
        /// Its value is sent back as the "fileDownloadToken" cookie on every file, log or zip
        /// response written by ExportReport, CreateReport and getSubmissionLine.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.UpdatePanel upNSP;
        /// <summary>
        /// Holds "f" or "u"; it is set to "f" on the first load, and Page_PreRender gives the
        /// matching anchor the "pressed" class.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidselect;
        protected System.Web.UI.HtmlControls.HtmlAnchor f;
        protected System.Web.UI.HtmlControls.HtmlAnchor u;
        protected System.Web.UI.WebControls.Panel Panel3;
        protected System.Web.UI.WebControls.Label lblEmp;
        /// <summary>
        /// Multi-select of employees bound by BindEmployee; an empty value makes the handlers tick
        /// every entry, and getNSPObject turns its comma-separated value into the EmpFromTo list.
        /// </summary>
        protected Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.Label lblMethod;
        /// <summary>
        /// Value "1" means the days come from txtInputDay, which the button handlers then require;
        /// NSDAY, Generate_P_HIST1 and getNServiceYear all branch on this value.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlMethod;
        protected System.Web.UI.WebControls.Label lblInput;
        protected System.Web.UI.WebControls.TextBox txtInputDay;
        protected System.Web.UI.WebControls.Button btnExportPDF;
        protected System.Web.UI.WebControls.Button btnExportExcel;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.Label lblEMPRCode;
        /// <summary>
        /// Employer list whose first entry is blank; its text becomes EmprCode and the .dat file
        /// name, and its value is matched against COMPANYCODE when the grid is built.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlEmployerCPFAc;
        /// <summary>
        /// Each row carries the controls lblEMPNO, lblEMPNAME, lblFC, lblDateBC2 and txtRemarks
        /// that btnSave_Click reads back by name.
        /// </summary>
        protected System.Web.UI.WebControls.GridView dlNSPESubmission;
        /// <summary>
        /// Enabled only when the grid and the saved rows have the same count, as decided at the end
        /// of ddlCPFACCNO_SelectedIndexChanged.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnESubmit;
        protected System.Web.UI.WebControls.Button btnSave;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label2;

        #endregion

        #region Variables

        /// <summary>
        /// Rebuilt from session values by GetAccessToken on every request and passed to each
        /// service call.
        /// </summary>
        AccessToken accesstoken;
        /// <summary>
        /// One service client per page instance, shared by all the helpers below; btnSave_Click
        /// creates a client of its own.
        /// </summary>
        NspBALClient nspBAL = new NspBALClient();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// Filled by GET_MONTHLIST in getSubmissionLine with six three-letter month names, oldest
        /// first.
        /// </summary>
        string[] MONTH_LIST = new string[6];
        /// <summary>
        /// NYEAR and NMONTH are parsed from the locking period by LoadData.
        /// </summary>
        int NYEAR = 0;
        int NMONTH = 0;
        /// <summary>
        /// Set from the first formula row of each employee in Generate_P_HIST1 and read by
        /// getSubmissionLine, so there it holds the value of the employee processed last.
        /// </summary>
        int NSP_FORMULA = 0;
        /// <summary>
        /// nsDay and lnsDay are the day counts of the current and the last period; NSDAY resets and
        /// refills them for one employee at a time.
        /// </summary>
        private double nsDay = 0;
        private double lnsDay = 0;
        private double nService = 0;
        /// <summary>
        /// "M" when the employee has no last-period days and "A" when it has; Generate_P_HIST1
        /// computes the last-period figures only for "A".
        /// </summary>
        private string repType = "";
        private Period periodObj;
        /// <summary>
        /// sLockingPeriod is the trimmed login year followed by the trimmed login month, so with a
        /// four-digit year the month sits at characters 4 and 5, which GET_MONTHLIST, getLastPeriod
        /// and LoadData rely on.
        /// </summary>
        private string sUserID, sLockingPeriod;
        /// <summary>
        /// Each entry is "EmpNo,NService" for an employee whose service months came out negative;
        /// Generate_P_HIST1 adds entries and getErrorLog splits them on the comma. Each request
        /// gets a new page instance and so starts with an empty list.
        /// </summary>
        List<string> ListNotHire = new List<string>();
        /// <summary>
        /// Built in Page_Load from the two session tokens and passed to LoadData and
        /// LoadNSPFORNSREPORT.
        /// </summary>
        private Query query;
        /// <summary>
        /// Excel and PDF both go through CreateReport; txt selects the semicolon-separated .dat
        /// output of getSubmissionLine.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2,
            txt = 3,
        }
        #endregion
        #region Events

        /// <summary>
        /// Runs on every request, postbacks included, because the query, user, locking period and
        /// access token live in fields that do not survive between requests. Both session tokens
        /// must be present: the casts give null for a missing one, and the member access that
        /// follows then throws.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            query = new Query();
            query.UQuery = ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
            query.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            query.AccessQuery = ((LoginToken)Session["LoginToken"]).PayrollEntity.AccessQuery;

            // Falls back to "NONE" when the login token or its EmpNo is missing; CreateReport
            // prints the value as UserID.
            sUserID = (LoginToken)HttpContext.Current.Session["LoginToken"] != null && !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).EmpNo) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).EmpNo : "NONE";
            sLockingPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.Trim() + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.Trim();
            accesstoken = GetAccessToken();
            // Both anchors lose their styling here, and Page_PreRender puts "pressed" back on the
            // one named by hidselect.
            f.Attributes.Add("class", "");
            u.Attributes.Add("class", "");
            // The lists are bound only on the first load, after GetAccessToken, because both
            // binders pass accesstoken to the services.
            if (!Page.IsPostBack)
            {
                hidselect.Value = "f";
                periodObj = new Period();
                periodObj.Value = LoginSession.Period;
                BindEmployee();
                BindCPFACCNO();
                // The blank entry inserted by BindCPFACCNO is selected at first, so its text is
                // empty, and Save and e-submit start disabled until an employer is picked.
                EnableButton_Option(ddlEmployerCPFAc.SelectedItem.Text == "");
            }
        }

        /// <summary>
        /// Restyles the tab anchors after the events have run, so the value posted back in
        /// hidselect decides which anchor shows as pressed. Any other value leaves both anchors
        /// with the empty class Page_Load gave them.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (hidselect.Value == "f")
            {
                hidselect.Value = "f";
                f.Attributes.Add("class", "pressed");
                u.Attributes.Remove("class");
            }
            else if (hidselect.Value == "u")
            {
                hidselect.Value = "u";
                u.Attributes.Add("class", "pressed");
                f.Attributes.Remove("class");
            }
        }

        /// <summary>
        /// With nothing ticked, every employee is ticked so that the report covers all of them.
        /// Method "1" needs a day count: a blank box stops here with a warning, while a non-numeric
        /// one fails later in NSDAY's conversion.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(mtsddlEmployee.Value))
                mtsddlEmployee.ClickOnCheckAll(true);
            if (ddlMethod.SelectedValue == "1")
            {
                if (txtInputDay.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Input day cannot be blank.", false);
                    return;
                }
            }
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Same checks as the Excel button; ExportReport then renders the filled workbook to PDF.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(mtsddlEmployee.Value))
                mtsddlEmployee.ClickOnCheckAll(true);
            if (ddlMethod.SelectedValue == "1")
            {
                if (txtInputDay.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Input day cannot be blank.", false);
                    return;
                }
            }
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Checks only the input day for method "1" and then builds the .dat text;
        /// getSubmissionLine refuses when nothing has been saved for the employer.
        /// </summary>
        protected void btnESUBMIT_Click(object sender, EventArgs e)
        {
            if (ddlMethod.SelectedValue == "1")
            {
                if (txtInputDay.Text.Trim() == string.Empty)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Input day cannot be blank.", false);
                    return;
                }
            }
            ExportReport(ReportFormat.txt);
        }

        /// <summary>
        /// Turns every grid row into an nsp record carrying the selected employer, the employee,
        /// the formula category and code, the date label, the remarks and the login period. It
        /// saves the whole list in one SaveESubmit call, then rebuilds the grid so the saved
        /// remarks and the e-submit state show at once.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            nsp nspObj;
            List<nsp> listNspObj = new List<nsp>();
            NspBALClient nspBAL = new NspBALClient();
            try
            {
                for (int i = 0; i < dlNSPESubmission.Rows.Count; i++)
                {
                    nspObj = new nsp();
                    Label lblEmpNo = (Label)dlNSPESubmission.Rows[i].FindControl("lblEMPNO");
                    Label lblEmpName = (Label)dlNSPESubmission.Rows[i].FindControl("lblEMPNAME");
                    Label lblF_Cat = (Label)dlNSPESubmission.Rows[i].FindControl("lblFC");
                    Label lblDateOfBirth = (Label)dlNSPESubmission.Rows[i].FindControl("lblDateBC2");
                    TextBox txtRemarks = (TextBox)dlNSPESubmission.Rows[i].FindControl("txtRemarks");
                    nspObj.EmprCode = ddlEmployerCPFAc.SelectedItem.Text;
                    nspObj.EmpNo = lblEmpNo.Text;
                    nspObj.EmpName = lblEmpName.Text;
                    string strcat = "";
                    // Only a three-character text whose first two characters are 10, 14, 15 or 16
                    // is split after two characters, so "16b" gives category "16" and code "b".
                    // Any other text is split after one character: "4a" gives "4" and "a", and
                    // "12c" gives "1" and "2". A text shorter than two characters makes Substring
                    // throw.
                    if (lblF_Cat.Text.Length == 3)
                        strcat = lblF_Cat.Text.Substring(0, 2);
                    if (strcat == "10" || strcat == "14" || strcat == "15" || strcat == "16")
                    {
                        nspObj.F_Cat = lblF_Cat.Text.Substring(0, 2);
                        nspObj.F_Code = lblF_Cat.Text.Substring(2, 1);
                    }
                    else
                    {
                        nspObj.F_Cat = lblF_Cat.Text.Substring(0, 1);
                        nspObj.F_Code = lblF_Cat.Text.Substring(1, 1);
                    }

                    // The label found as lblDateBC2 supplies the SatDate value stored with the
                    // row.
                    nspObj.SatDate = lblDateOfBirth.Text;
                    nspObj.Remarks = txtRemarks.Text;
                    nspObj.LoginPeriod = LoginSession.Period;
                    listNspObj.Add(nspObj);
                }
                // All rows go in a single call after the loop, so an exception while reading a
                // row's controls is rethrown before anything is saved.
                nspBAL.SaveESubmit(listNspObj, accesstoken);
                MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                // Rerunning the selection handler reloads the saved rows, so btnESubmit becomes
                // enabled once the saved count matches the grid.
                ddlCPFACCNO_SelectedIndexChanged(sender, e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the grid for the chosen employer: the employees of that entry, each with a
        /// formula code from getFormulaCode, a DATE_SAT_OFF value for some codes, and the remarks
        /// saved earlier. Each employee costs several service calls, made one after another inside
        /// the loop.
        /// </summary>
        protected void ddlCPFACCNO_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ticking all employees when none are chosen has to happen before getNSPObject reads
            // the selection.
            if (string.IsNullOrEmpty(mtsddlEmployee.Value))
                mtsddlEmployee.ClickOnCheckAll(true);
            //Get ESUBMIT DATA
            DataTable dtempeSubmit = new DataTable();
            DataTable dtShowemployeevalue = new DataTable();
            DataTable dtNsp = new DataTable(); //record being saved in NSPECUBMISSION -BEING SAVED / EDIT RECORD
            DataTable otherinfo = new DataTable();
            // nspObj is reused for every employee below; only its EmpNo changes inside the loop,
            // so the service calls see one employee at a time.
            nsp nspObj = getNSPObject();
            dtShowemployeevalue = getNSEmployees(nspObj); //return datatable showing because of filter in select
            // getNSEmployees has already shown "No record found." in this case, and the grid keeps
            // its previous content.
            if (dtShowemployeevalue == null)
                return;

            // Keeps four columns, then only the rows whose COMPANYCODE equals the selected value,
            // so employees of other employer entries never reach the grid.
            DataRow[] drEmps = new DataView(dtShowemployeevalue)
                                           .ToTable(false, new string[] { "EMP_NO", "EMP_NAME", "DAY_WORK_PERWEEK",
                                                    "COMPANYCODE"
                                           }).Select("COMPANYCODE='" + ddlEmployerCPFAc.SelectedValue + "'");
            // No matching employee disables both buttons; otherwise both are enabled, though
            // btnESubmit is decided again after binding.
            EnableButton_Option(drEmps.Length == 0);

            //select * from NSPESUBMISSION
            try
            {
                // Rows already saved for this request; they supply the remarks, and their count
                // gates the e-submit button.
                dtNsp = nspBAL.LoadNSPSubmit(accesstoken, nspObj).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Clone copies only the schema of the full employee table. The grid table therefore
            // has all its columns plus the three added here, but only EMP_NO, EMP_NAME and the
            // added columns get values.
            dtempeSubmit = dtShowemployeevalue.Clone();
            DataColumn FORMULA_CODE = new DataColumn("FORMULA_CODE", typeof(System.String));
            DataColumn DATE_SAT_OFF = new DataColumn("DATE_SAT_OFF", typeof(System.String));
            DataColumn REMARKS = new DataColumn("REMARKS", typeof(System.String));
            dtempeSubmit.Columns.Add(FORMULA_CODE);
            dtempeSubmit.Columns.Add(DATE_SAT_OFF);
            dtempeSubmit.Columns.Add(REMARKS);

            foreach (DataRow dte in drEmps)
            {
                nspObj.EmpNo = dte["EMP_NO"].ToString().Trim(); //SINGLE EMPLOYEE NUM THAT IS LOOPED

                //Select format_code FORMULA_CODE                                                           
                bool shiftworker;
                DataRow drEmpeSubmit; //being inserted to NSPESUBMISSION
                DataRow[] drNsp;
                try
                {
                    // This table is passed to getFormulaCode as PAYPARA1, where its NSP_FORMULA
                    // values choose the letter suffix or replace the code.
                    otherinfo = nspBAL.getOTRESTSHIFTNSP_FORMULA(accesstoken, nspObj).Tables[0];
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                try
                {
                    // A shift worker gets code "15a" in getFormulaCode when variable payment
                    // applies and the start-date rule does not come first.
                    shiftworker = nspBAL.IsShiftWorker(accesstoken, nspObj);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                drEmpeSubmit = dtempeSubmit.NewRow();

                drEmpeSubmit["EMP_NO"] = dte["EMP_NO"].ToString().Trim();
                drEmpeSubmit["EMP_NAME"] = dte["EMP_NAME"].ToString().Trim();
                // The code is set before DATE_SAT_OFF because that column is chosen from it.
                drEmpeSubmit["FORMULA_CODE"] = getFormulaCode(otherinfo, shiftworker, nspObj, drEmpeSubmit);
                // Only codes 8a, 8b, 10a and 10b get a date from get1stSatOff; getSubmissionLine
                // writes it for the same four codes and leaves the field empty for the rest.
                drEmpeSubmit["DATE_SAT_OFF"] = (drEmpeSubmit["FORMULA_CODE"].ToString().Trim() == "8a") ||
                    (drEmpeSubmit["FORMULA_CODE"].ToString().Trim() == "8b") ||
                    (drEmpeSubmit["FORMULA_CODE"].ToString().Trim() == "10a") ||
                    (drEmpeSubmit["FORMULA_CODE"].ToString().Trim() == "10b") ? nspBAL.get1stSatOff(accesstoken, nspObj) : "";

                // SHOW REMARKS OLD
                drNsp = dtNsp.Select("EMP_NO='" + dte["EMP_NO"].ToString().Trim() + "'");
                // Only the first saved row of the employee is used; an employee never saved gets
                // empty remarks.
                if (drNsp.Length > 0)
                    drEmpeSubmit["REMARKS"] = drNsp[0]["REMARKS"].ToString().Trim();
                else
                    drEmpeSubmit["REMARKS"] = "";

                dtempeSubmit.Rows.Add(drEmpeSubmit);
            }

            dlNSPESubmission.DataSource = dtempeSubmit;
            dlNSPESubmission.DataBind();
            // Overrides the choice made by EnableButton_Option: e-submit is allowed only when the
            // grid and the saved table have the same number of rows. For example, five employees
            // shown and four saved leaves it disabled. The counts are compared, not the employee
            // numbers.
            if (dtempeSubmit.Rows.Count == dtNsp.Rows.Count) //If SAVED RECORDS CERTAIN EMPLOYEE.. THEN ENABLE BUTTON
                btnESubmit.Enabled = true;
            else
                btnESubmit.Enabled = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the server, company, user, encryption, custom-company, country and
        /// large-employee-count settings from the session into a fresh token.
        /// </summary>
        protected AccessToken GetAccessToken()
        {
            AccessToken accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            accesstoken.Country = EPayrollSession.Country;
            accesstoken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            return accesstoken;
        }

        /// <summary>
        /// true disables both Save and e-submit and false enables both; callers pass the "nothing
        /// to work on" condition.
        /// </summary>
        private void EnableButton_Option(bool obj)
        {
            if (obj)
            {
                btnSave.Enabled = false;
                btnESubmit.Enabled = false;
            }
            else
            {
                btnSave.Enabled = true;
                btnESubmit.Enabled = true;
            }
        }

        /// <summary>
        /// Returns two strings for one .dat line: [0] the amount with two decimals and [1] the same
        /// expression as text. Codes 2b, 4b, 6b, 8b and 10b scale a yearly amount by a fixed
        /// divisor and ignore WorkingDays: 2b uses 260, 4b and 8b use 286, 6b uses 312 and 10b uses
        /// 273. Every other code, 16b included, divides by WorkingDays. All inputs are strings
        /// converted with Convert.ToDecimal, so they must parse in the current culture.
        /// </summary>
        private string[] GET_FORMULA(string Salary, string nsDay, string WorkingDays, string fc)
        {
            string[] FORMULA = new string[2];
            // Two passes: index 0 computes the value and index 1 builds the text.
            for (int i = 0; i <= FORMULA.GetUpperBound(0); i++)
            {
                if (i == 0)
                {
                    decimal dFORMULA = 0;
                    // Example for "4b" with Salary "3000" and nsDay "2": 3000 × 12 × 2 / 286 =
                    // 251.748…, stored as "251.75", and the text becomes "(3000*2*12)/286".
                    if (((fc == "2b") || (fc == "4b") || (fc == "6b") || (fc == "8b") || (fc == "10b")))
                    {
                        if (fc == "2b")
                            dFORMULA = ((Convert.ToDecimal(Salary) * 12) * Convert.ToDecimal(nsDay)) / 260;
                        else if ((fc == "4b") || (fc == "8b"))
                            dFORMULA = ((Convert.ToDecimal(Salary) * 12) * Convert.ToDecimal(nsDay)) / 286;
                        else if (fc == "6b")
                            dFORMULA = ((Convert.ToDecimal(Salary) * 12) * Convert.ToDecimal(nsDay)) / 312;
                        else if (fc == "10b")
                            dFORMULA = ((Convert.ToDecimal(Salary) * 12) * Convert.ToDecimal(nsDay)) / 273;
                    }
                    else
                        dFORMULA = (Convert.ToDecimal(Salary) * Convert.ToDecimal(nsDay)) /
                                    Convert.ToDecimal(WorkingDays);
                    // For a code such as "4a" with Salary "3000", nsDay "2" and WorkingDays "22",
                    // the value is 6000 / 22 = 272.727…, formatted as "272.73". A WorkingDays of
                    // "0" throws DivideByZeroException, since the arithmetic is decimal.
                    FORMULA[i] = dFORMULA.ToString("0.00").Trim();
                }
                else
                {
                    string dFORMULA = "";
                    if (((fc == "2b") || (fc == "4b") || (fc == "6b") || (fc == "8b") || (fc == "10b")))
                    {
                        if (fc == "2b")
                            dFORMULA = "(" + Salary + "*" + nsDay + "*" + "12)/" + "260";
                        else if ((fc == "4b") || (fc == "8b"))
                            dFORMULA = "(" + Salary + "*" + nsDay + "*" + "12)/" + "286";
                        else if (fc == "6b")
                            dFORMULA = "(" + Salary + "*" + nsDay + "*" + "12)/" + "312";
                        else if (fc == "10b")
                            dFORMULA = "(" + Salary + "*" + nsDay + "*" + "12)/" + "273";
                    }
                    else
                        dFORMULA = "(" + Salary + "*" + nsDay + ")/" + WorkingDays;
                    // The text keeps the inputs exactly as passed, so a WorkingDays string such as
                    // "21.5" appears unchanged in the .dat line.
                    FORMULA[i] = dFORMULA;
                }
            }
            return FORMULA;
        }

        /// <summary>
        /// Builds the six three-letter month names before the locking month, oldest first, for the
        /// .dat header fields. Entry i steps back 6 − i months, wrapping from 1 to 12. For locking
        /// month 3, entry 0 walks 2, 1, 12, 11, 10, 9 and gives the name of month 9, and entry 5
        /// gives month 2.
        /// </summary>
        private string[] GET_MONTHLIST(string sLockingPeriod)
        {
            string[] year_month = new string[6];
            for (int i = 0; i <= year_month.GetUpperBound(0); i++)
            {
                //CONVERSION TO MONTH
                int tmpMonth = (!string.IsNullOrEmpty(sLockingPeriod) && sLockingPeriod.Length >= 6) ? Convert.ToInt32(sLockingPeriod.Substring(4, 2)) : 0; //sLockperiod year * 100 + month
                int moveMonth = 6 - i;
                while (moveMonth > 0)
                {
                    tmpMonth = tmpMonth - 1;
                    tmpMonth = tmpMonth <= 0 ? 12 : tmpMonth;
                    moveMonth = moveMonth - 1;
                }
                // The names come from the current culture, so the headers follow the server's
                // language settings.
                year_month[i] = tmpMonth != 0 ? GetMonthName(tmpMonth).Substring(0, 3) : "---";
            }
            return year_month;
        }

        /// <summary>
        /// Full month name from the current culture's date format; GET_MONTHLIST keeps its first
        /// three letters.
        /// </summary>
        protected string GetMonthName(int i)
        {
            return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(i);
        }

        /// <summary>
        /// Loads the employer codes for the session's country. A blank first entry is inserted
        /// after binding, so nothing is selected until the user picks one.
        /// </summary>
        private void BindCPFACCNO()
        {
            CodeBALClient adtCode = new CodeBALClient();
            List<Code> CPFNO = new List<Code>();

            Country item = new Country();
            item.Code = EPayrollSession.Country;
            CPFNO = new List<Code>();
            CPFNO = adtCode.LoadEmployerCPFNoByCountry(item, accesstoken);

            ddlEmployerCPFAc.DataSource = CPFNO;
            ddlEmployerCPFAc.DataBind();
            ddlEmployerCPFAc.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Fills the employee picker with the employees of the login year and month. They are
        /// filtered by the global query plus the HideWage and session filters. An empty result
        /// leaves the picker unbound.
        /// </summary>
        private void BindEmployee()
        {
            EmployeeBALClient client = new EmployeeBALClient();
            EMSGlobal bao = new EMSGlobal();
            // A local Query is used here, so the page's query field set in Page_Load is not
            // changed.
            Query query = new Query();
            query = new Query();
            query.UQuery = bao.EmsGlobalQuery();
            query.XQuery = ReportEngine.HideWage() + EPayrollSession.XQuery;
            periodObj = new Period();
            periodObj.Year = LoginSession.Year;
            periodObj.Month = LoginSession.Month;
            client = new EmployeeBALClient();
            DataTable dt = client.LoadEmployeeCodeAndNamebyQueryandYear(query, periodObj, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn dataColumn = dt.Columns.Add("Show");
                // The expression joins the first two columns with " - ", so values "A" and "B"
                // show as "A - B".
                dataColumn.Expression = dt.Columns[0].ColumnName + " + ' - ' + " + dt.Columns[1].ColumnName;
                mtsddlEmployee.DataBind(dt);
            }
        }

        /// <summary>
        /// Counts months of service, capped at 6, from the first whole month after hiring up to a
        /// reference month. The reference is NS_START_DATE for method "0" and the login period for
        /// any other method. Both DIVISOR values give the same cap; smaller counts, negatives
        /// included, pass through, and Generate_P_HIST1 treats a negative count as not hired.
        /// </summary>
        private double getNServiceYear(DateTime HD, DateTime nsStartDay, bool DIVISOR, string nsMethod)
        {
            double mntService = 0;

            int nStartYear = HD.Year;
            int nStartMonth = HD.Month;

            // A hire on day 1 counts from that month and any later day from the next month. Only
            // the year and month of the shifted date are used, so AddMonths clamping the day (day
            // 31 into a 30-day month) does not matter, and month 12 rolls into month 1 of the next
            // year.
            if (HD.Day != 1)
            {
                DateTime tmp = new DateTime(nStartYear, nStartMonth, HD.Day).AddMonths(1);
                nStartYear = tmp.Year;
                nStartMonth = tmp.Month;
            }
            if (nsMethod == "0")
            {
                // Example: hired on day 15 of month 2, with reference month 9 of the same year,
                // counting starts at month 3; 9 − 3 = 6, kept as 6. Hired on day 1 of month 5 with
                // reference month 8 gives 3.
                mntService = (Convert.ToInt32(nsStartDay.Year) * 12) + Convert.ToInt32(nsStartDay.Month) -
                             ((nStartYear * 12) + nStartMonth);
                if (mntService >= 6 && !DIVISOR)
                    mntService = 6;
                else
                    mntService = (mntService >= 6) ? 6 : mntService;
            }
            else
            {
                // Same count with the login year and month as the reference.
                mntService = (Convert.ToInt32(LoginSession.Year) * 12) + Convert.ToInt32(LoginSession.Month) -
                             ((nStartYear * 12) + nStartMonth);
                if ((mntService >= 6 && !DIVISOR))
                    mntService = 6;
                else
                    mntService = (mntService >= 6) ? 6 : mntService;
            }

            return mntService;
        }

        /// <summary>
        /// Returns six YYYYMM periods for the months before the login month, newest first;
        /// Generate_P_HIST1 uses them instead of the service's list when the method is manual. For
        /// login month 3 of year Y it gives Y02, Y01, (Y−1)12, (Y−1)11, (Y−1)10 and (Y−1)09.
        /// </summary>
        private string[] getMonths_MANUAL()
        {
            string[] month = new string[6];
            int nYear = Convert.ToInt32(LoginSession.Year);
            int nMonth = Convert.ToInt32(LoginSession.Month);
            int tMonth = 0;
            for (int i = 0; i < 6; i++)
            {
                tMonth = nMonth - (i + 1);
                // A tMonth of 0 means month 12 of the previous year; negative values add 12 and
                // are zero-padded, so −3 becomes "09".
                if (tMonth <= 0)
                {
                    if (tMonth == 0)
                        month[i] = (nYear - 1).ToString().Trim() + "12";
                    else
                        month[i] = (nYear - 1).ToString().Trim() +
                                   ((tMonth + 12).ToString().Trim().Length > 1
                                        ? (tMonth + 12).ToString().Trim()
                                        : "0" + (tMonth + 12).ToString().Trim());
                }
                else
                {
                    if (tMonth < 10)
                        month[i] = nYear.ToString().Trim() + "0" + tMonth.ToString().Trim();
                    else
                        month[i] = nYear.ToString().Trim() + tMonth.ToString().Trim();
                }
            }
            return month;
        }

        /// <summary>
        /// Returns the service's allowance history for one employee and adds up to three rows, for
        /// overtime, shift and rest-day pay, when PAYPARA1's first row flags them "T". Each added
        /// row has six monthly amounts in YTD01–YTD06, a total in YTD07 under a minimum-count rule,
        /// and nDay, NService and lnDay in YTD09–YTD11. nspObj.PeriodArray must hold six periods,
        /// and PAYPARA1 must have at least one row.
        /// </summary>
        private DataTable getTempTable(nsp nspObj, DataTable PAYPARA1)
        {
            DataSet dstmp = new DataSet();
            DataTable dt;
            try
            {
                dstmp = nspBAL.getAllowanceforNSP(accesstoken, nspObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }


            dt = new DataTable();
            // The returned table is the service's first table itself, so the rows added below go
            // into it.
            dt = dstmp.Tables[0];
            try
            {
                DataRow drNew;
                DataRow[] dr;
                DataTable dtall = new DataTable();
                // One table with PERIOD, TRANSTYPE and AMOUNT columns supplies all three added
                // rows.
                dtall = nspBAL.getFixedAllowanceNSP(accesstoken, nspObj).Tables[0];

                // The overtime row gets ID "2" and code "OT". Rows added here carry DESC12 "F", so
                // GetNSPRECOV, which sums only DESC12 'T', leaves them out.
                if (PAYPARA1.Rows[0]["OTNSP"].ToString().Trim() == "T")
                {
                    drNew = dt.NewRow();
                    drNew["USER_ID"] = nspObj.UserID.ToString().Trim();
                    drNew["EMPCODE"] = nspObj.EmpNo.ToString().Trim();
                    drNew["ID"] = "2";
                    drNew["ALLOW_CODE"] = "OT";
                    drNew["ALLOW_DESC"] = "Overtime";
                    // YTD01 takes PeriodArray[5] and YTD06 takes PeriodArray[0]; with
                    // getMonths_MANUAL's newest-first order, YTD01 is the oldest month. A month
                    // without a row gives "0"; otherwise the first matching AMOUNT is written with
                    // two decimals.
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[5] + "'AND TRANSTYPE='OVERTIME'");
                    drNew["YTD01"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[4] + "'AND TRANSTYPE='OVERTIME'");
                    drNew["YTD02"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[3] + "'AND TRANSTYPE='OVERTIME'");
                    drNew["YTD03"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[2] + "'AND TRANSTYPE='OVERTIME'");
                    drNew["YTD04"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[1] + "'AND TRANSTYPE='OVERTIME'");
                    drNew["YTD05"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[0] + "'AND TRANSTYPE='OVERTIME'");
                    drNew["YTD06"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    DataRow[] tmpdr = dtall.Select("TRANSTYPE='OVERTIME'AND AMOUNT<>0");
                    // YTD07 is the total of all overtime rows. With six months of service it is
                    // kept only when at least four rows are non-zero, otherwise it is "0"; with
                    // fewer months any non-zero row is enough. For example, NService 6 with 200 in
                    // each of three months gives "0", and the same in four months gives 800.
                    drNew["YTD07"] = nspObj.NService >= 6 ? (tmpdr.Length < 4 ? "0" : dtall.Compute("Sum(AMOUNT)", "TRANSTYPE='OVERTIME'")) : (tmpdr.Length == 0 ? "0" : dtall.Compute("Sum(AMOUNT)", "TRANSTYPE='OVERTIME'"));
                    drNew["YTD08"] = "0";
                    // YTD09–YTD11 repeat the employee's current days, service months and
                    // last-period days on every added row.
                    drNew["YTD09"] = nspObj.nDay.ToString().Trim();
                    drNew["YTD10"] = nspObj.NService.ToString().Trim();
                    drNew["YTD11"] = nspObj.lnDay.ToString().Trim();
                    drNew["DESC12"] = "F";
                    dt.Rows.Add(drNew);
                    drNew = null;
                }

                // Shift row with ID "3" and code "SHF", filled by the same rules from TRANSTYPE
                // 'SHIFT'.
                if (PAYPARA1.Rows[0]["SHF_NSP"].ToString().Trim() == "T")
                {
                    drNew = dt.NewRow();
                    drNew["USER_ID"] = nspObj.UserID.ToString().Trim();
                    drNew["EMPCODE"] = nspObj.EmpNo.ToString().Trim();
                    drNew["ID"] = "3";
                    drNew["ALLOW_CODE"] = "SHF";
                    drNew["ALLOW_DESC"] = "Shift";
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[5] + "'AND TRANSTYPE='SHIFT'");
                    drNew["YTD01"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[4] + "'AND TRANSTYPE='SHIFT'");
                    drNew["YTD02"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[3] + "'AND TRANSTYPE='SHIFT'");
                    drNew["YTD03"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[2] + "'AND TRANSTYPE='SHIFT'");
                    drNew["YTD04"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[1] + "'AND TRANSTYPE='SHIFT'");
                    drNew["YTD05"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[0] + "'AND TRANSTYPE='SHIFT'");
                    drNew["YTD06"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    DataRow[] tmpdr = dtall.Select("TRANSTYPE='SHIFT'AND AMOUNT<>0");
                    drNew["YTD07"] = nspObj.NService >= 6 ? (tmpdr.Length < 4 ? "0" : dtall.Compute("Sum(AMOUNT)", "TRANSTYPE='SHIFT'")) : (tmpdr.Length == 0 ? "0" : dtall.Compute("Sum(AMOUNT)", "TRANSTYPE='SHIFT'"));
                    drNew["YTD08"] = "0";
                    drNew["YTD09"] = nspObj.nDay.ToString().Trim();
                    drNew["YTD10"] = nspObj.NService.ToString().Trim();
                    drNew["YTD11"] = nspObj.lnDay.ToString().Trim();
                    drNew["DESC12"] = "F";
                    dt.Rows.Add(drNew);
                    drNew = null;
                }

                // Rest-day row with ID "4" and code "RST", filled by the same rules from TRANSTYPE
                // 'RESTDAY'.
                if (PAYPARA1.Rows[0]["REST_NSP"].ToString().Trim() == "T")
                {
                    drNew = dt.NewRow();
                    drNew["USER_ID"] = nspObj.UserID.ToString().Trim();
                    drNew["EMPCODE"] = nspObj.EmpNo.ToString().Trim();
                    drNew["ID"] = "4";
                    drNew["ALLOW_CODE"] = "RST";
                    drNew["ALLOW_DESC"] = "Rest Day";
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[5] + "'AND TRANSTYPE='RESTDAY'");
                    drNew["YTD01"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[4] + "'AND TRANSTYPE='RESTDAY'");
                    drNew["YTD02"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[3] + "'AND TRANSTYPE='RESTDAY'");
                    drNew["YTD03"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[2] + "'AND TRANSTYPE='RESTDAY'");
                    drNew["YTD04"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[1] + "'AND TRANSTYPE='RESTDAY'");
                    drNew["YTD05"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    dr = dtall.Select("PERIOD='" + nspObj.PeriodArray[0] + "'AND TRANSTYPE='RESTDAY'");
                    drNew["YTD06"] = dr.Length == 0 ? "0" : Convert.ToDouble(dr[0]["AMOUNT"]).ToString("0.00").Trim();
                    DataRow[] tmpdr = dtall.Select("TRANSTYPE='RESTDAY'AND AMOUNT<>0");
                    drNew["YTD07"] = nspObj.NService >= 6 ? (tmpdr.Length < 4 ? "0" : dtall.Compute("Sum(AMOUNT)", "TRANSTYPE='RESTDAY'")) : (tmpdr.Length == 0 ? "0" : dtall.Compute("Sum(AMOUNT)", "TRANSTYPE='RESTDAY'"));
                    drNew["YTD08"] = "0";
                    drNew["YTD09"] = nspObj.nDay.ToString().Trim();
                    drNew["YTD10"] = nspObj.NService.ToString().Trim();
                    drNew["YTD11"] = nspObj.lnDay.ToString().Trim();
                    drNew["DESC12"] = "F";
                    dt.Rows.Add(drNew);
                    drNew = null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns the day divisor for a formula and sets nspObj.Period as a side effect: the login
        /// period for "C", the last period for any other value, and the change stays on nspObj.
        /// Formula 1 sums DAYCOUNT from the service for that period. Formula 2 uses the employee's
        /// days worked per week, formula 3 the calendar days of the login month or the month before
        /// it, and any other formula gives 0.
        /// </summary>
        private double getWorkingDays(nsp nspObj, int Formula, string c)
        {
            double wDay = 0;
            DataTable dt = new DataTable();
            if (c == "C")
                nspObj.Period = nspObj.LoginPeriod;
            else
                nspObj.Period = nspObj.LastPeriod;
            if (Formula == 1)
            {
                try
                {
                    dt = nspBAL.getWorkingDay(accesstoken, nspObj).Tables[0];
                    // An empty table leaves the count at 0.
                    if (dt.Rows.Count > 0)
                        wDay = Convert.ToDouble(dt.Compute("SUM(DAYCOUNT)", "").ToString().Trim());
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else if (Formula == 2)
                wDay = Convert.ToDouble(nspObj.DayWorkPerWeek.ToString().Trim());
            else if (Formula == 3)
                if (c == "C")
                    wDay = getDaysInMonth(Convert.ToInt32(LoginSession.Month), Convert.ToInt32(LoginSession.Year));
                else
                    wDay = getDaysInMonth(Convert.ToInt32(LoginSession.Month) == 1 ? 12 : Convert.ToInt32(LoginSession.Month) - 1,
                                          Convert.ToInt32(LoginSession.Year) - (Convert.ToInt32(LoginSession.Month) == 1 ? 1 : 0));

            // For formula 3 with type "L" and login month 1, the month before is month 12 of the
            // previous year, giving 31. Login month 3 gives February: 29 in a leap year, 28
            // otherwise.
            return wDay;
        }

        /// <summary>
        /// Gregorian rule: divisible by 4, except that a year divisible by 100 must also be
        /// divisible by 400.
        /// </summary>
        public static bool isLeapYear(int nYear)
        {
            if (nYear % 4 != 0)
                return false;
            else if (nYear % 100 != 0)
                return true;
            else if (nYear % 400 != 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Days in month 1–12, using isLeapYear for February; any other month number returns 0.
        /// </summary>
        private static double getDaysInMonth(int nMonth, int nYear)
        {
            double dwDay = 0;
            switch (nMonth)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    dwDay = 31;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    dwDay = 30;
                    break;
                case 2:
                    if (isLeapYear(nYear))
                        dwDay = 29;
                    else
                        dwDay = 28;
                    break;
            }

            return dwDay;
        }

        /// <summary>
        /// Builds the caption printed before one of the four amounts. The prefix is "A.) Current"
        /// or "B.) Last" for the report figures and "C.) Current" or "D.) Last" when payroll is
        /// true; the formula number and the divisor from getWorkingDays follow. A formula outside
        /// 1–3 leaves only the prefix.
        /// </summary>
        private string getLabel(nsp nspObj, int Formula, string type, bool payroll)
        {
            string label = "";
            if (!payroll)
            {
                // Example: payroll false, type "C", formula 2 and five days a week give "A.)
                // Current Period NSP Deduction (Formula 2 ) & Day work per week : 5.00". Calling
                // getWorkingDays also resets nspObj.Period, and for formula 1 it makes a service
                // call.
                label = type == "C" ? "A.) Current" : "B.) Last";
                if (Formula == 1)
                    label = label + " Period NSP Deduction (Formula " + Formula.ToString() + " ) & Working Days : " + getWorkingDays(nspObj, Formula, type).ToString("0.00");
                else if (Formula == 2)
                    label = label + " Period NSP Deduction (Formula " + Formula.ToString() + " ) & Day work per week : " + getWorkingDays(nspObj, Formula, type).ToString("0.00");
                else if (Formula == 3)
                    label = label + " Period NSP Deduction (Formula " + Formula.ToString() + " ) & Calendar days : " + getWorkingDays(nspObj, Formula, type).ToString("0.00");
            }
            else
            {
                label = type == "C" ? "C.) Current" : "D.) Last";
                if (Formula == 1)
                    label = label + " Period NSP Deduction (Formula " + Formula.ToString() + " ) & Working Days : " + getWorkingDays(nspObj, Formula, type).ToString("0.00");
                else if (Formula == 2)
                    label = label + " Period NSP Deduction (Formula " + Formula.ToString() + " ) & Day work per week : " + getWorkingDays(nspObj, Formula, type).ToString("0.00");
                else if (Formula == 3)
                    label = label + " Period NSP Deduction (Formula " + Formula.ToString() + " ) & Calendar days : " + getWorkingDays(nspObj, Formula, type).ToString("0.00");
            }

            return label;
        }

        /// <summary>
        /// Computes one deduction amount for the current ("C") or last period, rounded to two
        /// places with FltRound. For the report figures (payroll false) the allowance total is
        /// averaged over NService and added in; for the payroll figures it is left out. The first
        /// letter of PayType decides the rest. "S" uses the salary and the period's days; other
        /// types start from the average alone and one day, and "D" and "H" then add their rate and
        /// multiply by the days.
        /// </summary>
        double getAmount(double sumAllow, nsp nspObj, int Formula, string type, Library lib, bool payroll)
        {
            double amount = 0;
            double dPayAmt = 0;
            double avgAmt = 0;
            double whMon = 0;
            double theMon = 0;
            whMon = getWorkingDays(nspObj, Formula, type);

            // Example for pay type S with payroll false: sumAllow 600 and NService 6 give avgAmt
            // 100, and with NewSalary 2600 dPayAmt becomes 2700.
            if (nspObj.NService != 0 && !payroll)
                avgAmt = sumAllow / nspObj.NService;
            if (nspObj.PayType.ToString().Substring(0, 1).Trim() == "S")
            {
                // The last period uses the previous month's salary from the service instead of
                // NewSalary.
                dPayAmt = avgAmt + (type == "C" ? nspObj.NewSalary : nspBAL.getPrevMonthSalary(accesstoken, nspObj));
                theMon = type == "C" ? nspObj.nDay : nspObj.lnDay;
            }
            else
            {
                dPayAmt = avgAmt;
                theMon = 1;
            }
            // Formula 1 with nDay 2 and 20 working days: 2700 × 2 / 20 = 270.
            if (Formula == 1)
            {
                if (dPayAmt > 0 && whMon != 0)
                    amount = (dPayAmt * (theMon / whMon));
            }
            else if (Formula == 2)
            {
                // Formula 2 turns the monthly amount into a daily one over 52 weeks. With nDay 2
                // and 5 days a week: 2 × 2700 × 12 / (52 × 5) = 249.23.
                if (dPayAmt > 0 && whMon != 0)
                    amount = theMon * (dPayAmt * 12 / (52 * whMon));
            }
            else if (Formula == 3)
            {
                // Formula 3 divides by calendar days, for example 2700 × 2 / 30 = 180 in a 30-day
                // month.
                if (dPayAmt > 0)
                    amount = dPayAmt * (theMon / whMon);
            }

            // For daily pay the daily rate is added and the sum is multiplied by the NS days of
            // the chosen period. Hourly pay does the same with the hourly rate times the hours
            // from the service.
            if (nspObj.PayType.ToString().Substring(0, 1).Trim() == "D")
            {
                // An empty daily rate counts as 0. With payroll true, the amount before this step
                // is 0 for non-salary types, so a daily rate of 80 with nDay 2 gives 160.
                double dr = ((nspObj.DRate != null) && !string.IsNullOrEmpty(nspObj.DRate)) ? Convert.ToDouble(nspObj.DRate) : 0;
                amount = (lib.FltRound(amount, 2) + dr) * (type == "C" ? nspObj.nDay : nspObj.lnDay);
            }

            else if (nspObj.PayType.ToString().Substring(0, 1).Trim() == "H")
            {
                // The hours come from the service for this employee; an empty hourly rate counts
                // as 0.
                double hr1 = Convert.ToDouble(nspBAL.GetHour(accesstoken, nspObj));
                double hr2 = ((nspObj.HRate != null) && !string.IsNullOrEmpty(nspObj.HRate)) ? Convert.ToDouble(nspObj.HRate) : 0;
                amount = (lib.FltRound(amount, 2) + hr2 * hr1) * (type == "C" ? nspObj.nDay : nspObj.lnDay);
            }

            return lib.FltRound(amount, 2);
        }

        /// <summary>
        /// Returns the YYYYMM period before sPeriod. Month 01 becomes 12 of the previous year,
        /// months 02–10 are zero-padded (10 gives "09"), and months 11 and 12 keep two digits (11
        /// gives "10"). A string that is too short or not numeric is rethrown as a new exception
        /// whose message includes the original one.
        /// </summary>
        public static String getLastPeriod(String sPeriod)
        {
            try
            {
                if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 1 == 0)
                {
                    return (Convert.ToString(Convert.ToInt16(sPeriod.Substring(0, 4)) - 1) + "12");
                }
                else if (Convert.ToInt16(sPeriod.Substring(4, 2)) - 1 < 10)
                {
                    return (sPeriod.Substring(0, 4)) + "0" + (Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 1));
                }
                else
                {
                    return (sPeriod.Substring(0, 4)) + (Convert.ToString(Convert.ToInt16(sPeriod.Substring(4, 2)) - 1));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("sPeriod variable data error. Nsp.cs(ln:2317). " + ex.Message);
            }
        }


        /// <summary>
        /// Previous month's salary for the report. It returns 0 without a service call when the
        /// employee has no last-period days. Generate_P_HIST1 calls it only when repType is "A",
        /// which NSDAY sets exactly when lnsDay is non-zero.
        /// </summary>
        private double getPrevMonthBasic(nsp nspObj)
        {
            double dPayAmt = 0;
            try
            {
                dPayAmt = nspObj.lnDay == 0 ? nspObj.lnDay : nspBAL.getPrevMonthSalary(accesstoken, nspObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dPayAmt;
        }

        /// <summary>
        /// Previous month's pay plus the average allowance, shown beside the last-period figures.
        /// For pay type "S" the allowance total divided by NService is added to the previous
        /// salary, e.g. 600 / 6 + 2500 = 2600. When NService is 0, the salary is returned alone.
        /// </summary>
        private double getPrevMonthBasicAvgAllw(double sumAllowance, nsp nspObj, int Formula)
        {
            double avgAmt = 0;
            double dwDay = 0;
            double whMon = 0;
            double dPayAmt = 0;
            try
            {
                dPayAmt = nspBAL.getPrevMonthSalary(accesstoken, nspObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            if (nspObj.PayType.ToString().Substring(0, 1).Trim() == "S")
                avgAmt = nspObj.NService != 0 ? ((sumAllowance / nspObj.NService) + dPayAmt) : dPayAmt;
            else
            {
                // Other pay types go through the formula steps with the last period's working
                // days, then add the previous pay, multiplied by the service's hours for "H".
                dwDay = 1;
                whMon = getWorkingDays(nspObj, Formula, "L");
                if (Formula == 1)
                    avgAmt = (avgAmt > 0 && dwDay != 0) ? avgAmt * (dwDay / whMon) : 0;
                else if (Formula == 2)
                    avgAmt = (avgAmt > 0 && dwDay != 0) ? dwDay * (avgAmt * 12 / (52 * whMon)) : 0;
                else if (Formula == 3)
                    avgAmt = avgAmt > 0 ? avgAmt *= dwDay / whMon : avgAmt;
                if (nspObj.PayType.ToString().Substring(0, 1) == "D")
                    avgAmt = avgAmt + dPayAmt;
                else if (nspObj.PayType.ToString().Substring(0, 1) == "H")
                {
                    var hour = 0.00;
                    try
                    {
                        hour = nspBAL.GetHour(accesstoken, nspObj);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    avgAmt = avgAmt + (dPayAmt * hour);
                }
            }
            return avgAmt;
        }

        /// <summary>
        /// Amount reported as recovered, taken from the service's allowance rows only. It sums
        /// YTD07 over rows flagged DESC12 'T' whose code is not OT, SHF or RST and averages the sum
        /// over NService. It then applies the formula for the current period and, when lnDay is
        /// non-zero, adds the last period too. The result is not rounded here.
        /// </summary>
        private double GetNSPRECOV(int Formula, DataTable P_HIST1_TEMP, nsp nspObj)
        {
            double tmpamt = 0;
            double amount = 0;
            double sumallow = 0;
            double whMon = 0;
            double dwDay = 0;
            double recov = 0;
            double dPayAmt = 0;

            // Compute returns DBNull when no row matches, which leaves the sum at 0.
            if (!(P_HIST1_TEMP.Compute("SUM(YTD07)", "ALLOW_CODE<>'OT'AND ALLOW_CODE<>'SHF'AND ALLOW_CODE<>'RST'AND DESC12='T'").Equals(DBNull.Value)))
                sumallow = Convert.ToDouble(P_HIST1_TEMP.Compute("SUM(YTD07)", "ALLOW_CODE<>'OT'AND ALLOW_CODE<>'SHF'AND ALLOW_CODE<>'RST'AND DESC12='T'"));

            if (sumallow + dPayAmt == 0)
                tmpamt = 0;
            if (nspObj.NService != 0)
                sumallow = sumallow / nspObj.NService + dPayAmt;

            // Salary pay uses the period's days as the multiplier inside the formula; other types
            // use 1 there and multiply by the days afterwards.
            if (nspObj.PayType.ToString().Substring(0, 1).Trim() == "S")
            {
                dwDay = nspObj.nDay;
                tmpamt = sumallow;
            }
            else
            {
                dwDay = 1;
                tmpamt = sumallow;
            }

            whMon = getWorkingDays(nspObj, Formula, "C");
            // Formulas 1 and 2 give 0 for an amount that is not positive; formula 3 applies the
            // ratio to any value.
            if (Formula == 1)
                tmpamt = (tmpamt > 0 && dwDay != 0) ? tmpamt * (dwDay / whMon) : 0;
            else if (Formula == 2)
                tmpamt = (tmpamt > 0 && dwDay != 0) ? dwDay * (tmpamt * 12 / (52 * whMon)) : 0;
            else if (Formula == 3)
                tmpamt *= dwDay / whMon;
            if (nspObj.PayType.ToString().Substring(0, 1) == "D"
               || nspObj.PayType.ToString().Substring(0, 1) == "H")
                tmpamt *= nspObj.nDay;

            amount = tmpamt;



            //LAST
            if (nspObj.lnDay != 0)
            {
                if (nspObj.PayType.Substring(0, 1).Trim() == "S")
                {
                    dwDay = nspObj.lnDay;
                    tmpamt = sumallow;
                }
                else
                {
                    tmpamt = sumallow;
                    dwDay = 1;
                }
                whMon = getWorkingDays(nspObj, Formula, "L");
                if (Formula == 1)
                    tmpamt = (tmpamt > 0 && dwDay != 0) ? tmpamt * (dwDay / whMon) : 0;
                else if (Formula == 2)
                    tmpamt = (tmpamt > 0 && dwDay != 0) ? dwDay * (tmpamt * 12 / (52 * whMon)) : 0;
                else if (Formula == 3)
                    tmpamt *= dwDay / whMon;
                if (nspObj.PayType.ToString().Substring(0, 1) == "D"
                   || nspObj.PayType.ToString().Substring(0, 1) == "H")
                    tmpamt *= nspObj.lnDay;

                // Example: an allowance total of 1200 over NService 6 is 200. Salary pay with nDay
                // 3 and 20 working days under formula 1 gives 30; a last period with lnDay 2 and
                // 22 days adds 200 × 2 / 22 = 18.18…, about 48.18 in all.
                amount += tmpamt;
            }
            recov = amount;
            return recov;
        }

        /// <summary>
        /// Allowance part of the payroll deduction: the allowance total averaged over NService and
        /// spread over the last-period and current-period days with the three formulas. Unlike
        /// GetNSPRECOV, it receives the sum over every history row, overtime, shift and rest day
        /// included, as passed by Generate_P_HIST1.
        /// </summary>
        private double GetNSPCPF(int Formula, nsp nspObj, double sumAllowance)
        {
            double NSP_CPF = 0;
            double avgAmt = 0;
            double whMon = 0;
            double theMon = 0;
            double amount_L = 0;

            // The average is taken only when the employee has days in either period and some
            // service months; otherwise both parts stay 0.
            if ((nspObj.nDay != 0 || nspObj.lnDay != 0) && nspObj.NService != 0)
                avgAmt = sumAllowance / nspObj.NService;

            // NSP_CPF keeps the average so that the current-period step can start from it after
            // the last-period step has overwritten avgAmt.
            NSP_CPF = avgAmt;     //LAST

            if (nspObj.lnDay != 0)
            {
                whMon = getWorkingDays(nspObj, Formula, "L");
                theMon = nspObj.lnDay;
                if (Formula == 1)
                    avgAmt = avgAmt > 0 && theMon != 0 ? avgAmt * (theMon / whMon) : 0;
                else if (Formula == 2)
                    avgAmt = avgAmt > 0 && theMon != 0 ? theMon * (avgAmt * 12 / (52 * whMon)) : 0;
                else if (Formula == 3)
                    avgAmt *= theMon / whMon;
                amount_L = avgAmt;
                avgAmt = NSP_CPF;
            }

            whMon = getWorkingDays(nspObj, Formula, "C"); //CURRENT
            theMon = nspObj.nDay;
            if (Formula == 1)
                avgAmt = avgAmt > 0 && theMon != 0 ? avgAmt * (theMon / whMon) : 0;
            else if (Formula == 2)
                avgAmt = avgAmt > 0 && theMon != 0 ? theMon * (avgAmt * 12 / (52 * whMon)) : 0;
            else if (Formula == 3)
                avgAmt *= theMon / whMon;

            // Example: a total of 600 over NService 6 is 100. Formula 1 with lnDay 1 over 20 days
            // gives 5 and nDay 2 over 22 days gives 9.09…, so about 14.09 is returned, unrounded.
            return avgAmt + amount_L;
        }

        /// <summary>
        /// Reads CompanyName from the first row returned for the query, between base.OpenDB and
        /// base.CloseDB; an empty result makes Rows[0] throw.
        /// </summary>
        protected string GetCompanyName(Query query)
        {
            base.OpenDB();
            string sCompanyName = string.Empty;
            CompanyBAL client = new CompanyBAL();
            DataTable dt = client.LoadCodeandNamebyQuery(query, accesstoken).Tables[0];
            DataRow dr = dt.Rows[0];
            sCompanyName = dr["CompanyName"].ToString().Trim();
            base.CloseDB();
            return sCompanyName;
        }

        /// <summary>
        /// Company name looked up by the session's company code in upper case; CreateReport prints
        /// it through the template value CompanyName.
        /// </summary>
        protected string GetCompanyName_New()
        {
            CompanyBAL client = new CompanyBAL();
            Company bao = new Company();
            bao.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();

            return client.LoadNamebyCode(bao, accesstoken);
        }

        /// <summary>
        /// Sets nsDay and lnsDay for the employee in nspObj and copies them to nspObj.nDay and
        /// nspObj.lnDay. It first resets both and repType to "M", so nothing carries over from the
        /// previous employee. With method "1" and a typed value, nsDay is that value and lnsDay
        /// stays 0; otherwise the counts come from the service's rows.
        /// </summary>
        private void NSDAY(nsp nspObj)     //Working days counted between Non-Pay type
        {
            nsDay = 0;
            lnsDay = 0;
            repType = "M";
            if (nspObj.Method.ToString().Trim() == "1" && txtInputDay.Text.Trim() != "")
            {
                nsDay = Convert.ToDouble(txtInputDay.Text.Trim());
            }
            else
            {
                try
                {
                    DataSet dsTmp = new DataSet();
                    dsTmp = nspBAL.getNSDay(accesstoken, nspObj);

                    if (dsTmp.Tables[0].Rows.Count > 0)
                    {
                        // nsDay is the sum of DAY_COUNT over all rows whose TPERIOD equals the
                        // login period.
                        DataRow[] drTmp = dsTmp.Tables[0].Select("TPERIOD='" + nspObj.LoginPeriod + "'");
                        foreach (DataRow dr in drTmp)
                        {
                            nsDay = nsDay + Convert.ToDouble(dr["DAY_COUNT"]);
                        }
                        var sTPeriod = string.Empty;
                        var sNSTPeriod = string.Empty;
                        var lstPeriod = new List<string>();
                        var lstTPeriod = new List<string>();
                        foreach (DataRow dr in dsTmp.Tables[0].Rows)
                        {
                            sTPeriod = string.Empty;
                            sNSTPeriod = string.Empty;
                            // A row adds last-period days only when its ID has been seen before
                            // under a different TPERIOD. A matching row overwrites lnsDay, and a
                            // row that does not match keeps the value found so far.
                            if (lstPeriod.Contains(dr["ID"].ToString().Trim()) && !lstTPeriod.Contains(dr["TPERIOD"].ToString().Trim()))
                                lnsDay = Convert.ToDouble(dr["DAY_COUNT"].ToString().Trim());
                            sTPeriod = dr["ID"].ToString().Trim();
                            sNSTPeriod = dr["TPERIOD"].ToString().Trim();
                            // Example: two rows with the same ID, the first for the login period
                            // with DAY_COUNT 2 and the second for an earlier period with 3, give
                            // nsDay 2, lnsDay 3 and repType "A". In the reverse order lnsDay would
                            // take the login period's 2, so the order in which the service returns
                            // rows matters.
                            lstPeriod.Add(sTPeriod);
                            lstTPeriod.Add(sNSTPeriod);

                            // With a single row, only a TPERIOD earlier than the login period
                            // counts as last-period days; both are compared as integers, which
                            // orders YYYYMM values correctly.
                            if (dsTmp.Tables[0].Rows.Count == 1)
                            {
                                if (Convert.ToInt32(dr["TPERIOD"]) < Convert.ToInt32(nspObj.LoginPeriod))
                                    lnsDay = Convert.ToDouble(dr["DAY_COUNT"].ToString().Trim());
                            }
                        }

                        // "A" switches on the last-period figures in Generate_P_HIST1 and the
                        // "C+D+F" caption.
                        repType = lnsDay == 0 ? "M" : "A";
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            nspObj.nDay = nsDay;
            nspObj.lnDay = lnsDay;
        }

        /// <summary>
        /// Derives an employee's formula code from the work-pattern rows and the formula settings
        /// in PAYPARA1. The loop assigns a number from the weekly pattern, and each row overwrites
        /// the one before, so the last row decides. The settings then add a letter or replace the
        /// code: NSP_FORMULA 1 gives an "a"/"b" suffix or a 15/16 code, 2 appends "b", and 3 forces
        /// "1a". They are checked in that order, so later ones win.
        /// </summary>
        private string getFormulaCode(DataTable PAYPARA1, bool shiftworker, nsp nspObj, DataRow rw)
        {
            string FormatCode = "";
            DataTable dtOther = new DataTable();
            try
            {
                dtOther = nspBAL.FORMULACATEGORY(accesstoken, nspObj).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // STARTDATE is read from the first row only, and an empty table throws here.
            string dtOStartDate = dtOther.Rows[0]["STARTDATE"].ToString().Trim();

            foreach (DataRow dr in dtOther.Rows)
            {
                // Values are compared as trimmed strings, so "5" does not match "5.0". Within a
                // row the first matching rule wins, and a row matching none keeps the code from
                // the row before it ("" for the first row).
                if (dr["WEEKWORK5DAY"].ToString().Trim() == "5.0" && dr["DAY6"].ToString().Trim() == "H" &&
                    dr["DAY7"].ToString().Trim() == "H")
                    //Mon-Fri
                    FormatCode = "4";
                else if (dr["WEEKWORK7DAY_1"].ToString().Trim() == "5.0" && dr["WEEKWORK7DAY_2"].ToString().Trim() == "5.0")
                    //Tue-Sat
                    FormatCode = "2";
                else if ((dr["WEEKWORK7DAY_1"].ToString().Trim() == "5.0" && dr["WEEKWORK7DAY_2"].ToString().Trim() == "6.0") ||
                    (dr["WEEKWORK7DAY_1"].ToString().Trim() == "6.0" && dr["WEEKWORK7DAY_2"].ToString().Trim() == "5.0"))
                    //Sun-Fri
                    FormatCode = "8";
                else if ((dr["WEEKWORK7DAY_1"].ToString().Trim() == "6.0" && dr["WEEKWORK7DAY_2"].ToString().Trim() == "6.0") ||
                         (rw["DAY_WORK_PERWEEK"].ToString().Trim() == "6.0"))  
                    //Sun-Sat
                    FormatCode = "6";
                else if ((dr["WEEKWORK7DAY_1"].ToString().Trim() == "5.0" && dr["WEEKWORK7DAY_2"].ToString().Trim() == "5.5") ||
                    (dr["WEEKWORK7DAY_1"].ToString().Trim() == "5.5" && dr["WEEKWORK7DAY_2"].ToString().Trim() == "5.0")) 
                    //Tue-Sat (half day sat)
                    FormatCode = "10";
                else if (dr["WEEKWORK7DAY_1"].ToString().Trim() == "5.5" && dr["WEEKWORK7DAY_2"].ToString().Trim() == "5.5")
                    //Sun-Sat (half day sat)
                    FormatCode = "16";
                else if (rw["DAY_WORK_PERWEEK"].ToString().Trim() == "5.25")
                    FormatCode = "14";
            }

            //variable payment()
            DataRow[] sel = PAYPARA1.Select("NSP_FORMULA='1'");
            // Example: STARTDATE "1" turns "4" into "4a" and "16" into "16b". Otherwise a shift
            // worker gets "15a", and anyone else gets 16a, 16b or 16c for 5, 5.5 or 6 days a week,
            // else 16d. These day strings have no ".0", unlike the pattern tests above.
            if (sel.Length != 0)
            {
                if (dtOStartDate == "1")
                {
                    if (FormatCode == "16")
                        FormatCode = FormatCode + "b";
                    else
                        FormatCode = FormatCode + "a";
                }
                else if (shiftworker)
                {
                    FormatCode = "15a";
                }
                else
                {
                    if (rw["DAY_WORK_PERWEEK"].ToString().Trim() == "5")
                        FormatCode = "16a";
                    else if (rw["DAY_WORK_PERWEEK"].ToString().Trim() == "5.5")
                        FormatCode = "16b";
                    else if (rw["DAY_WORK_PERWEEK"].ToString().Trim() == "6")
                        FormatCode = "16c";
                    else
                        FormatCode = "16d";
                }
            }


            //Excludes average allw (if excluded, NO NEED "b")
            DataRow[] sel1 = PAYPARA1.Select("NSP_FORMULA='2'");
            // Example: a 5.0/6.0 pattern gives "8" and then "8b", which gets a DATE_SAT_OFF value
            // and GET_FORMULA's divisor 286. When rows for both 1 and 2 exist, the suffixes stack,
            // as in "4ab".
            if (sel1.Length != 0)
            {
                FormatCode = FormatCode + "b";
            }


            //basic salary only
            DataRow[] sel2 = PAYPARA1.Select("NSP_FORMULA='3'");
            // Basic salary only: replaces whatever code was built above.
            if (sel2.Length != 0)
            {
                FormatCode = "1a";
            }

            return FormatCode;
        }

        // Need the return table as well as the byref emp not hire
        private DataTable Generate_P_HIST1(DataTable dtEmployees, nsp nspObj, bool ESubmit, ref List<string> listNotHire)
        {
            // Runs the per-employee calculation for every row of dtEmployees and returns the
            // combined history rows of employees with non-negative service. For each employee it
            // sets day counts, periods, service months, pay details and the formula number on the
            // shared nspObj. When ESubmit is false, it also computes the report's summary figures
            // and writes them through DInsertNSpRPT_SUMM. Returns null for a null or empty table,
            // or when a summary write fails.
            DataTable dtEmployeesCompare = new DataTable();
            Library lib = new Library();
            List<string> lstPeriod = new List<string>();
            if (dtEmployees != null && dtEmployees.Rows.Count > 0)
            {
                foreach (DataRow drEmployees in dtEmployees.Rows)
                {
                    nspObj.EmpNo = drEmployees["EMP_NO"].ToString().Trim();
                    nspObj.PayGroup = drEmployees["PAY_GROUP"].ToString().Trim();
                    // NSDAY must run first: it fills nsDay, lnsDay, repType, nDay and lnDay, which
                    // every amount below reads.
                    NSDAY(nspObj);

                    if (nspObj.Method.ToString().Trim() == "1" && txtInputDay.Text.Trim() != "")
                        nspObj.PeriodArray = getMonths_MANUAL();
                    else
                    {
                        lstPeriod = new List<string>();
                        lstPeriod = nspBAL.getMonths(accesstoken, nspObj);
                        // An empty period list from the service leaves PeriodArray null.
                        nspObj.PeriodArray = lstPeriod.Count != 0 ? lstPeriod.ToArray() : null;
                    }

                    // The service months are computed before any other employee field is read; a
                    // negative result skips all the rest for this employee.
                    nspObj.NService = getNServiceYear(Convert.ToDateTime(drEmployees["HIRED_DATE"]), Convert.ToDateTime(drEmployees["NS_START_DATE"]), false, nspObj.Method.ToString().Trim());
                    if (nspObj.NService >= 0)
                    {
                        nspObj.DayWorkPerWeek = drEmployees["DAY_WORK_PERWEEK"].ToString().Trim();
                        nspObj.PayType = drEmployees["PAY_TYPE"].ToString().Trim();
                        nspObj.NewSalary = Convert.ToDouble(drEmployees["NEW_SALARY"].ToString().Trim());
                        nspObj.DRate = drEmployees["DAILY_RATE"].ToString().Trim();
                        nspObj.HRate = drEmployees["HOURLY_RATE"].ToString().Trim();
                        nspObj.HireDate = Convert.ToDateTime(drEmployees["HIRED_DATE"].ToString().Trim()).ToString("yyyy-MM-dd").Trim();
                        DataTable dtPAYPARA1 = new DataTable();

                        try
                        {
                            dtPAYPARA1 = nspBAL.getOTRESTSHIFTNSP_FORMULA(accesstoken, nspObj).Tables[0];
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        //GET PAYROLL 4 MONTH VALUE.
                        DataTable P_HIST1_TEMP = new DataTable();
                        P_HIST1_TEMP = getTempTable(nspObj, dtPAYPARA1);
                        // The first formula row decides NSP_FORMULA; the value stays in the page
                        // field for getSubmissionLine.
                        NSP_FORMULA = Convert.ToInt16(dtPAYPARA1.Rows[0]["NSP_FORMULA"].ToString().Trim());

                        if (!ESubmit)
                        {
                            var TmpService = getNServiceYear(Convert.ToDateTime(drEmployees["HIRED_DATE"]), Convert.ToDateTime(drEmployees["NS_START_DATE"]), true, nspObj.Method.ToString().Trim());
                            // sumAllow is YTD07 summed over every history row, overtime, shift and
                            // rest day included. sumAvg is its monthly average, e.g. 600 over 6
                            // months gives 100, and it is 0 when the service months are 0 or
                            // fewer.
                            double sumAllow = P_HIST1_TEMP.Compute("SUM(YTD07)", "") != DBNull.Value
                                                  ? Convert.ToDouble(
                                                      P_HIST1_TEMP.Compute("SUM(YTD07)", "").ToString().Trim())
                                                  : 0;
                            double sumAvg = TmpService != 0
                                             ? (TmpService > 0
                                                    ? lib.FltRound(sumAllow / TmpService, 2) : 0) : 0;
                            //8. Variable Average Allowance per month
                            double newSalary = (drEmployees != null && drEmployees["NEW_SALARY"] != null && !string.IsNullOrEmpty(drEmployees["NEW_SALARY"].ToString()))
                                                ? Convert.ToDouble(drEmployees["NEW_SALARY"]) : 0;
                            // The report's salary line is the basic pay plus that average, e.g.
                            // 2500 + 100 = 2600.
                            newSalary = newSalary + sumAvg;

                            var gg = "Variable Average Allowance per month (" + nspObj.NService.ToString().Trim() + " months)";

                            string doo = getLabel(nspObj, NSP_FORMULA, "C", false);
                            // Each formula row overwrites profilecode, so the last row's value
                            // stays on nspObj.
                            foreach (DataRow dr in dtPAYPARA1.Rows)
                                nspObj.profilecode = dr["PROFILECODE"].ToString().Trim() == "" ? "" : dr["PROFILECODE"].ToString().Trim();
                            // Figures A and B: report amounts for the current period and, when
                            // repType is "A", the last period; Last holds their sum.
                            double dPayAmt = getAmount(sumAllow, nspObj, NSP_FORMULA, "C", lib, false);
                            double MonthLastSalary = repType == "A" ? getPrevMonthBasic(nspObj) : 0;
                            double PM2 = repType == "A" ? getPrevMonthBasicAvgAllw(sumAllow, nspObj, NSP_FORMULA) : 0;
                            string labelLast = repType == "A" ? getLabel(nspObj, NSP_FORMULA, "L", false) : "";
                            double dPayAmtLast = repType == "A" ? getAmount(sumAllow, nspObj, NSP_FORMULA, "L", lib, false) : 0;
                            var Last = 0.0;
                            Last = dPayAmt + dPayAmtLast;

                            //PAYROLL CURRENT MTHS
                            string tmpNSPCPFDeduct = "";
                            double tmpNSPCPFCurrent = 0;

                            // Figures C and D: payroll amounts for the same periods, computed
                            // without the allowance average.
                            tmpNSPCPFDeduct = getLabel(nspObj, NSP_FORMULA, "C", true);
                            tmpNSPCPFCurrent = getAmount(sumAllow, nspObj, NSP_FORMULA, "C", lib, true);


                            //last
                            string tmpNSPCPFLDeduct = repType == "A" ? getLabel(nspObj, NSP_FORMULA, "L", true) : "";
                            double tmpNSPCPFLast = repType == "A" ? getAmount(sumAllow, nspObj, NSP_FORMULA, "L", lib, true) : 0;

                            //NSP RECOVERED
                            double tmpREC = 0;
                            // Recovered amount from the allowance rows flagged 'T', as computed by
                            // GetNSPRECOV.
                            tmpREC = GetNSPRECOV(NSP_FORMULA, P_HIST1_TEMP, nspObj);

                            //NSP CPF
                            double tmpNSPCPF = 0;
                            tmpNSPCPF = GetNSPCPF(NSP_FORMULA, nspObj, sumAllow);

                            double tmpNSPToDeductCPF = 0;
                            // The payroll deduction is C + D + F, matching the caption chosen
                            // next. Without last-period days D is 0, and the caption drops it.
                            tmpNSPToDeductCPF = tmpNSPCPFCurrent + tmpNSPCPFLast + tmpNSPCPF;

                            string doh = repType == "A" ? "NS Deduction reflected in payroll [NSP]=C+D+F" : "NS Deduction reflected in payroll [NSP]=C+F";

                            // Writes one summary row for the employee with every figure and
                            // caption above. A false result shows an error and returns null, so
                            // the employees after this one are not processed.
                            bool di = nspBAL.DInsertNSpRPT_SUMM(drEmployees["EMP_NO"].ToString().Trim(), newSalary, doo,
                                                                dPayAmt,
                                                                MonthLastSalary, PM2, labelLast, dPayAmtLast, Last,
                                                                tmpNSPCPFDeduct, tmpNSPCPFCurrent, tmpNSPCPFLDeduct, tmpNSPCPFLast, tmpREC, tmpNSPCPF, tmpNSPToDeductCPF,
                                                                sumAvg, doh,
                                                                nsDay, lnsDay, gg, accesstoken);
                            if (!di)
                            {
                                MsgBoxPayroll(Page, MessageIcon.Error, "Error Updating NSPRPT_SUMM", false);
                                return null;
                            }

                            //remove
                            if (nspObj.lnDay == 0)
                            {
                                // Without last-period days, the service then updates the
                                // employee's stored summary; a failure stops the run as above.
                                bool isSUCCESS = nspBAL.UpdateNSPRPT_SUMM(drEmployees["EMP_NO"].ToString().Trim(), accesstoken);
                                if (!isSUCCESS)
                                {
                                    MsgBoxPayroll(Page, MessageIcon.Error, "Error Updating NSPRPT_SUMM", false);
                                    return null;
                                }
                            }
                        }
                        // The result takes its schema from the first non-empty history table, and
                        // ImportRow then copies every row, so all employees end up in one table.
                        if (dtEmployeesCompare.Rows.Count == 0)
                            dtEmployeesCompare = P_HIST1_TEMP.Clone();
                        for (int i = 0; i < P_HIST1_TEMP.Rows.Count; i++)
                            dtEmployeesCompare.ImportRow(P_HIST1_TEMP.Rows[i]);
                    }
                    else
                    {
                        // Removes any stored summary for this employee. The list entry, e.g.
                        // "E1,-2", later becomes a paragraph of the error log.
                        bool isSUCCESS = nspBAL.DeleteNSPRPT_SUMM(nspObj.EmpNo, accesstoken);
                        listNotHire.Add(nspObj.EmpNo + "," + nspObj.NService.ToString());
                    }
                }
            }
            else
                return null;
            return dtEmployeesCompare;
        }

        /// <summary>
        /// Loads the employees for the locking period under the session filter, the user query and
        /// the HideWage filter. With no rows it shows "No record found." and returns null, which
        /// the callers pass on as an empty result.
        /// </summary>
        private DataTable getNSEmployees(nsp nspObj)
        {
            DataTable dtEmployees = new DataTable();
            dtEmployees = nspBAL.GetdtEmployees(accesstoken, sLockingPeriod, nspObj, EPayrollSession.XQuery,
                EMSGlobal.UserQuery(), ReportEngine.HideWage()).Tables[0];
            if (dtEmployees.Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No record found.", false);
                return null;
            }
            else
                return dtEmployees;
        }

        /// <summary>
        /// Builds the request object from the current controls and session. Each call returns a new
        /// object, so the per-employee changes made during one export do not carry into the next.
        /// </summary>
        private nsp getNSPObject()
        {
            nsp nspObj = new nsp();
            nspObj.LoginPeriod = LoginSession.Period;
            nspObj.EmprCode = ddlEmployerCPFAc.SelectedItem.Text;
            nspObj.year = (int)Convert.ToInt16(LoginSession.Year);
            nspObj.month = (int)Convert.ToInt16(LoginSession.Month);
            // Single quotes are doubled and commas become "','", so the value A1,B2 turns into
            // A1','B2, ready to sit between quotes.
            nspObj.EmpFromTo = mtsddlEmployee.Value.Replace("'", "''").Replace(",", "','");
            nspObj.Method = ddlMethod.SelectedValue.ToString().Trim();
            nspObj.Country = EPayrollSession.Country.ToString().Trim();
            // The last period is derived from the locking period by getLastPeriod.
            nspObj.LastPeriod = getLastPeriod(sLockingPeriod.Trim());
            nspObj.UserID = EPayrollSession.sUserId.ToString().Trim();
            nspObj.Country = EPayrollSession.Country.ToString().Trim();
            return nspObj;
        }

        /// <summary>
        /// Builds one warning paragraph per ListNotHire entry, with the service months first and
        /// the employee number second. An empty list gives an empty string, which ExportReport and
        /// CreateReport read as "no errors", so the list must be filled before this is called.
        /// </summary>
        private string getErrorLog()
        {
            string strLog = string.Empty;
            foreach (string n in ListNotHire)
            {
                string[] a = n.Split(',');
                strLog += "Invalid Service months [ " + a[1] + " ] found. \r\nEmployee [ " + a[0] + " ] does not hire in the current period.\r\n\r\n";
            }
            return strLog;
        }

        /// <summary>
        /// Entry point for all three buttons. It builds the request, fetches the employees, and
        /// produces either a workbook (Excel or PDF) or the .dat text, which it writes straight to
        /// the response before ending it. When any employee was listed as not hired, the file goes
        /// out inside nspReports.zip together with ErrorLog.txt.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = null;
            string filecontent = string.Empty;
            DataTable dt = new DataTable();
            nsp nspObj = getNSPObject();
            // A blank company profile code falls back to "DEFAULT"; Generate_P_HIST1 later
            // replaces it with the formula rows' value.
            nspObj.profilecode = EPayrollSession.sCompanyProfileCode == "" ? "DEFAULT" : EPayrollSession.sCompanyProfileCode;
            dt = getNSEmployees(nspObj); //Listed employees
            // Both branches fill ListNotHire, so the error checks below must come after them.
            if (reportFormat != ReportFormat.txt)
                xls = CreateReport(dt, nspObj);
            else
                filecontent = getSubmissionLine(dt, nspObj);
            //For TXT

            if (xls != null)
            {
                // No errors: the file is sent on its own.
                if (string.IsNullOrEmpty(getErrorLog()))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        TPaperSize pg = TPaperSize.A4;
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    // The first sheet is exported on A4 paper with ReplaceAllFonts
                                    // font mapping.
                                    pdf.PageSize = new TPaperDimensions(pg);
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(ms);
                                    pdf.ExportSheet();
                                    pdf.EndExport();

                                    ms.Position = 0;
                                    Response.Clear();
                                    // Every download sets the fileDownloadToken cookie from the
                                    // hidden field.
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "nspreport" + ".pdf");
                                    Response.AddHeader("Content-Length", ms.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(ms.ToArray());
                                    Response.Flush();
                                    // Response.End stops processing of the request here, so
                                    // nothing after it runs.
                                    Response.End();
                                }
                                break;
                            default:
                                // Row heights are autofitted before the workbook is saved as xlsx.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                xls.Save(ms, TFileFormats.Xlsx);

                                ms.Position = 0;

                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "nspreport" + ".xlsx");

                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                                break;
                        }
                    }
                }
                else
                {
                    //download as zip file and put both xlsx and ErrorLog.txt in
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=nspReports.zip");
                    // The zip is written to the output stream as it is built, so the headers and
                    // cookie are set before the stream opens.
                    Response.Buffer = true;
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    using (ZipOutputStream zipStream = new ZipOutputStream(Response.OutputStream))
                    {
                        string fileName = string.Empty;
                        byte[] bName = null;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            TPaperSize pg = TPaperSize.A4;
                            switch (reportFormat)
                            {
                                case ReportFormat.PDF:
                                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                    {
                                        pdf.PageSize = new TPaperDimensions(pg);
                                        pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                        xls.ActiveSheet = 1;
                                        pdf.Workbook = xls;
                                        pdf.BeginExport(ms);
                                        pdf.ExportSheet();
                                        pdf.EndExport();

                                        ms.Position = 0;
                                        fileName = "nspreports.pdf";

                                        BinaryReader br = new BinaryReader(ms);
                                        // The whole rendered file is read back into bName before
                                        // it is written as the first zip entry.
                                        bName = br.ReadBytes((int)ms.Length);
                                    }
                                    break;
                                default:
                                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                    xls.Save(ms, TFileFormats.Xlsx);
                                    ms.Position = 0;
                                    fileName = "nspreports.xlsx";
                                    BinaryReader bw = new BinaryReader(ms);
                                    bName = bw.ReadBytes((int)ms.Length);
                                    break;
                            }
                            ms.Dispose();
                            ZipEntry entry = new ZipEntry(fileName);
                            zipStream.PutNextEntry(entry);
                            zipStream.Write(bName, 0, bName.Length);


                            //Add Existing ErrorLog.txt
                            string filecontent1 = getErrorLog();
                            // GetBytes returns only the encoded text, even though this encoding is
                            // set to emit a byte-order mark; the mark comes only from GetPreamble.
                            byte[] bName1 = new UTF8Encoding(true).GetBytes(filecontent1);
                            ZipEntry entry1 = new ZipEntry("ErrorLog.txt");
                            zipStream.PutNextEntry(entry1);
                            zipStream.Write(bName1, 0, bName1.Length);

                            zipStream.Flush();
                            zipStream.Close();

                            Response.Flush();
                            // SuppressContent keeps page markup from being appended after the zip.
                            Response.SuppressContent = true;
                            Response.End();
                        }
                    }
                }
            }


            // Only the .dat path can get here with text. When getSubmissionLine returns null or an
            // empty string, no file is sent and the page shows its message instead.
            if (!string.IsNullOrEmpty(filecontent))
            {
                if (string.IsNullOrEmpty(getErrorLog()))
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.ContentType = "text/plain";
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = Encoding.UTF8;
                    // The file is named after the selected employer text.
                    Response.AddHeader("content-disposition", "attachment;filename=" + ddlEmployerCPFAc.SelectedItem.Text + ".dat");
                    Response.Write(filecontent);
                    Response.Flush();
                    Response.End();
                }
                else
                {
                    //Multiple Files
                    Response.ContentType = "application/zip";
                    Response.AddHeader("Content-Disposition", "attachment; filename=nspReports.zip");
                    Response.Buffer = true;
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    using (ZipOutputStream zipStream = new ZipOutputStream(Response.OutputStream))
                    {
                        //Add the .dat file to zip
                        byte[] bName1 = new UTF8Encoding(true).GetBytes(filecontent);
                        ZipEntry entry1 = new ZipEntry(ddlEmployerCPFAc.SelectedItem.Text + ".dat");
                        zipStream.PutNextEntry(entry1);
                        zipStream.Write(bName1, 0, bName1.Length);

                        //Add Existing ErrorLog.txt
                        string filecontent2 = getErrorLog();
                        byte[] bName2 = new UTF8Encoding(true).GetBytes(filecontent2);
                        ZipEntry entry2 = new ZipEntry("ErrorLog.txt");
                        zipStream.PutNextEntry(entry2);
                        zipStream.Write(bName2, 0, bName2.Length);

                        zipStream.Flush();
                        zipStream.Close();

                        Response.Flush();
                        Response.SuppressContent = true;
                        Response.End();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the report data and fills the rptNSP_NEW.xls template with FlexCel, returning the
        /// filled workbook, or null after showing a message. The template receives every table of
        /// the data set by name, plus the values CompanyName, PERIOD and UserID.
        /// </summary>
        private ExcelFile CreateReport(DataTable dtEmployees, nsp nspObj)
        {
            XlsFile xls = new XlsFile(true);
            string sFileName = "../upload/reportflex/rptNSP_NEW.xls";
            DataSet ds = null;
            ds = new DataSet();
            try
            {
                ds = LoadData(dtEmployees, nspObj, sLockingPeriod, sUserID, query);
            }
            catch (Exception ex)
            {
                // A failure while loading is shown as a message with the exception's text instead
                // of being raised.
                GC.Collect();
                MsgBoxPayroll(Page, MessageIcon.Warning, ex.Message.ToString(), false);
                return null;
            }

            // LoadData returns null when no employee was passed, and the data set must also hold a
            // "dtNSP" table from the service.
            if (ds == null)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Records", false);
                return null;
            }
            else if (!ds.Tables.Contains("dtNSP"))
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "No Records", false);
                return null;
            }
            else if (ds.Tables["dtNSP"].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(sFileName))
                {
                    xls.Open(Server.MapPath(sFileName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            // AddTable registers each table of the data set under its own name,
                            // among them "P_HIST1" and "LBL" added by LoadData.
                            fr.AddTable(ds);
                            fr.SetValue("CompanyName", GetCompanyName_New());
                            fr.SetValue("PERIOD", sLockingPeriod);
                            fr.SetValue("UserID", sUserID);
                            // The FlexCelReport is disposed when the using block ends, but the
                            // workbook it filled is returned and stays usable.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!", false);
                    return null;
                }
            }
            else
            {
                //No records
                if (!string.IsNullOrEmpty(getErrorLog()))
                {
                    // With no report rows but some errors, two or more not-hired employees produce
                    // an ErrorLog.txt download, while a single one is shown in a message box.
                    if (ListNotHire.Count > 1)
                    {
                        Response.Clear();
                        Response.ClearContent();
                        Response.ClearHeaders();
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.ContentType = "text/plain";
                        Response.Charset = "UTF-8";
                        Response.ContentEncoding = Encoding.UTF8;
                        Response.AddHeader("content-disposition", "attachment;filename=ErrorLog.txt");
                        Response.Write(getErrorLog());
                        Response.Flush();
                        Response.End();
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, getErrorLog(), false);
                    }
                    return null;
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No Records.", false);
                    return null;
                }
            }
        }

        //FOR TXT file
        private string getSubmissionLine(DataTable dtEmployees, nsp nspObj)
        {
            // Builds the semicolon-separated .dat text. Each saved submission row gets one
            // basic-salary line plus one line per allowance whose six-month total is non-zero;
            // every line ends in ";" and a CR LF, with a blank line after each employee. It runs
            // Generate_P_HIST1 with ESubmit true, so no summary rows are written. It needs rows
            // saved through btnSave_Click and report rows from LoadNSPFORNSREPORT.
            string filecontent = "";
            if (dtEmployees == null || dtEmployees.Rows.Count == 0)
                return null;   //no records < datatable.Select() gt error
            DataTable P_Hist_temp = new DataTable();
            // Fills ListNotHire and NSP_FORMULA as a side effect; both are used further down.
            P_Hist_temp = Generate_P_HIST1(dtEmployees, nspObj, true, ref ListNotHire);

            DataTable dtN = new DataTable();
            try
            {
                // The saved report rows give each employee's FROMDATE, TODATE and the payroll day
                // and deduction totals.
                dtN = nspBAL.LoadNSPFORNSREPORT(accesstoken, nspObj, query).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }

            DataTable nspTmp = new DataTable();
            DataTable otherinfo = new DataTable();
            try
            {
                nspTmp = nspBAL.LoadNSPSubmit(accesstoken, nspObj).Tables[0];
                // If nothing is saved for this employer, the export stops with a request to save
                // first.
                if (nspTmp.Rows.Count == 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please save the record before generate E-Submission.",
                                  false);
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            var noofDay = 0.0;
            string fromdt = "";
            string todt = "";
            string tmpdate = "";
            string emphiredate = "";

            string empNewSalary = "";
            decimal NSPCPF_TODT = 0;
            // The last two characters of the login year are appended to each month label.
            string currency = LoginSession.Year.Substring(LoginSession.Year.Length - 2, 2);
            MONTH_LIST = GET_MONTHLIST(sLockingPeriod);
            decimal sub_amt = 0;
            foreach (DataRow e in nspTmp.Rows)
            {
                DataRow[] PAYDATA = null;
                // An empty history with listed employees ends the export at the first saved row: a
                // log download for two or more, a message for one. With no listed employees, the
                // employee gets only the basic-salary line.
                if (P_Hist_temp.Rows.Count == 0)
                {
                    if (ListNotHire.Count > 0)
                    {
                        if (ListNotHire.Count > 1)
                        {
                            Response.Clear();
                            Response.ClearContent();
                            Response.ClearHeaders();
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.ContentType = "text/plain";
                            Response.Charset = "UTF-8";
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.AddHeader("content-disposition", "attachment;filename=ErrorLog.txt");
                            Response.Write(getErrorLog());
                            Response.Flush();
                            Response.End();
                            return null;
                        }
                        MsgBoxPayroll(Page, MessageIcon.Warning, getErrorLog(), false);
                        return null;
                    }
                    PAYDATA = null;
                }
                else
                    PAYDATA = P_Hist_temp.Select("EMPCODE='" + e["EMP_NO"].ToString().Trim() + "' AND YTD07<>'0'");
                // Counts this employee's history rows whose YTD07 differs from '0'; the line-count
                // field written below is this count plus one, the number of lines for the
                // employee.
                int Works_with_emprs = 0; //0 - no
                if (PAYDATA != null)
                {
                    Works_with_emprs = PAYDATA.Length;
                }
                DataRow[] employeerow = dtEmployees.Select("EMP_NO='" + e["EMP_NO"].ToString().Trim() + "'");
                DataRow[] drtmp = dtN.Select("EMP_NO='" + e["EMP_NO"].ToString().Trim() + "'");
                // An employee without a saved report row gets no line.
                if (drtmp.Length == 0)
                {
                }
                else
                {
                    nspObj.EmpNo = e["EMP_NO"].ToString().Trim();
                    // Recomputes the day counts for this employee, since Generate_P_HIST1 left the
                    // fields holding the values of the last employee it processed.
                    NSDAY(nspObj);
                    noofDay = nsDay + lnsDay;
                    sub_amt = 0;

                    // The DATE_SAT_OFF value is written only for codes 8a, 8b, 10a and 10b, with
                    // its slashes removed; other codes leave the field empty.
                    if (e["FORMULA_CODE"].ToString().Trim() == "8a" ||
                        e["FORMULA_CODE"].ToString().Trim() == "8b" ||
                        e["FORMULA_CODE"].ToString().Trim() == "10a" ||
                        e["FORMULA_CODE"].ToString().Trim() == "10b")
                        tmpdate = e["DATE_SAT_OFF"].ToString().Trim().Replace("/", "");
                    else
                        tmpdate = "";

                    // Slashes are removed from all dates written to the line.
                    fromdt = drtmp[0]["FROMDATE"].ToString().Trim().Replace("/", "");
                    todt = drtmp[0]["TODATE"].ToString().Trim().Replace("/", "");
                    emphiredate = employeerow[0]["HIRED_DATE"].ToString().Trim().Replace("/", "");
                    empNewSalary = employeerow[0]["NEW_SALARY"].ToString().Trim();

                    string AmtRound = "";
                    string AmtRound2 = "";
                    string AmtRound3 = "";
                    // AmtRound is the current-period formula text; for the last period, AmtRound2
                    // is the text and AmtRound3 the amount, both with the last period's divisor.
                    AmtRound = GET_FORMULA(empNewSalary, nsDay.ToString().Trim(),
                                           getWorkingDays(nspObj, NSP_FORMULA, "C").ToString().Trim(),
                                           e["FORMULA_CODE"].ToString().Trim())[1];
                    if ((lnsDay != 0))
                    {
                        AmtRound2 = GET_FORMULA(empNewSalary, lnsDay.ToString().Trim(),
                                                getWorkingDays(nspObj, NSP_FORMULA, "L").ToString().Trim(),
                                                e["FORMULA_CODE"].ToString().Trim())[1];
                        AmtRound3 = GET_FORMULA(empNewSalary, lnsDay.ToString().Trim(),
                                                getWorkingDays(nspObj, NSP_FORMULA, "L").ToString("0.00").Trim(),
                                                e["FORMULA_CODE"].ToString().Trim())[0];
                        // The deduction total adds the saved current and last payroll amounts and
                        // the allowance part, rounded to two places; without last-period days the
                        // last amount is left out.
                        NSPCPF_TODT = Math.Round(Convert.ToDecimal(drtmp[0]["PAYROLLCURRDAYS"].ToString().Trim()) +
                                      Convert.ToDecimal(drtmp[0]["PAYROLLLASTDAYS"].ToString().Trim()) +
                                      Convert.ToDecimal(drtmp[0]["NSPCPF"].ToString().Trim()), 2);
                    }
                    else
                    {
                        AmtRound2 = "0";
                        AmtRound3 = "0";
                        NSPCPF_TODT = Math.Round(Convert.ToDecimal(drtmp[0]["PAYROLLCURRDAYS"].ToString().Trim()) +
                                      Convert.ToDecimal(drtmp[0]["NSPCPF"].ToString().Trim()), 2);
                    }


                    // AmtFMUA is the current-period amount, from index 0 of a fresh GET_FORMULA
                    // call.
                    string AmtFMUA = GET_FORMULA(empNewSalary, nsDay.ToString().Trim(),
                                                 getWorkingDays(nspObj, NSP_FORMULA, "C").ToString().Trim(),
                                                 e["FORMULA_CODE"].ToString().Trim())[0];

                    // sub_amt adds up over all lines of this employee, and is then written in
                    // place of each of its "Case_Claim_Amt".
                    sub_amt = sub_amt + Convert.ToDecimal(AmtFMUA) + Convert.ToDecimal(AmtRound3);

                    string remarksAmt = "";
                    if (e["FORMULA_CODE"].ToString().Trim() == "15a" ||
                        e["FORMULA_CODE"].ToString().Trim() == "16d")
                        remarksAmt = "";
                    else
                        remarksAmt = "";
                    try
                    {
                        otherinfo = nspBAL.FORMULACATEGORY(accesstoken, nspObj).Tables[0];
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    string remarksAmt2 = "";
                    if (e["FORMULA_CODE"].ToString().Trim() == "16a" ||
                        e["FORMULA_CODE"].ToString().Trim() == "16b" || e["FORMULA_CODE"].ToString().Trim() == "16c" ||
                        e["FORMULA_CODE"].ToString().Trim() == "16d")
                        remarksAmt2 = otherinfo.Rows[0]["STARTDATE"].ToString().Trim();
                    else
                        remarksAmt2 = "";

                    // Basic-salary line, in this field order: employer, NEW_IC, from and to dates,
                    // and total days only when at most 1 (0.5 is written, 3 is left blank). Then
                    // come occupation, hire date, DATE_SAT_OFF, the text "basic salary", six month
                    // labels and the salary six times. It ends with category, code, formula text
                    // prefixed with $, line count, current plus last amount, the claim
                    // placeholder, deduction total, two remarks fields, two empty fields and the
                    // saved remarks.
                    filecontent = filecontent + nspObj.EmprCode + ";" +
                                  employeerow[0]["NEW_IC"].ToString().Trim() + ";" + fromdt + ";" + todt + ";" +
                                  (noofDay <= 1 ? noofDay.ToString().Trim() : "") + ";" +
                                  employeerow[0]["OCCUPATION_CODE"].ToString().Trim() + ";" + emphiredate + ";" + tmpdate + ";" +
                                  "basic salary" + ";" + MONTH_LIST[0] + currency + ";" + MONTH_LIST[1] + currency +
                                  ";" + MONTH_LIST[2] + currency + ";" + MONTH_LIST[3] + currency + ";" +
                                  MONTH_LIST[4] + currency + ";" + MONTH_LIST[5] + currency + ";" + empNewSalary +
                                  ";" + empNewSalary + ";" + empNewSalary + ";" + empNewSalary + ";" + empNewSalary + ";" + empNewSalary + ";" +
                                  e["F_CAT"].ToString().Trim() + ";" + e["F_CODE"].ToString().Trim() + ";" +
                                  (lnsDay == 0 ? "$" + AmtRound : "$" + AmtRound + " + " + "$" + AmtRound2) + ";" +
                                  (Works_with_emprs + 1).ToString() + ";" +
                                  (lnsDay == 0
                                       ? AmtFMUA.ToString().Trim()
                                       : (Convert.ToDecimal(AmtFMUA) + Convert.ToDecimal(AmtRound3)).ToString().Trim())
                                  + ";" + "Case_Claim_Amt" + ";" + NSPCPF_TODT.ToString().Trim() + ";" + remarksAmt + ";" +
                                  remarksAmt2 + ";;;" + e["REMARKS"]?.ToString() + ";\r\n";

                    // One more line per allowance row, in the same layout but with the allowance
                    // description, its six monthly amounts, and YTD07 / 6 as the salary.
                    if (Works_with_emprs > 0)
                    {
                        for (int i = 0; i < PAYDATA.Length; i++)
                        {
                            // For example, a YTD07 of 1200 gives "200.00", which then feeds every
                            // formula on this line.
                            empNewSalary = (Convert.ToDecimal(PAYDATA[i]["YTD07"].ToString().Trim()) / 6).ToString("0.00").Trim();

                            AmtRound = GET_FORMULA(empNewSalary, nsDay.ToString().Trim(),
                                                   getWorkingDays(nspObj, NSP_FORMULA, "C").ToString().Trim(),
                                                   e["FORMULA_CODE"].ToString().Trim())[1];
                            if ((lnsDay != 0))
                            {
                                AmtRound2 = GET_FORMULA(empNewSalary, lnsDay.ToString().Trim(),
                                                        getWorkingDays(nspObj, NSP_FORMULA, "L").ToString().Trim(),
                                                        e["FORMULA_CODE"].ToString().Trim())[1];
                                AmtRound3 = GET_FORMULA(empNewSalary, lnsDay.ToString().Trim(),
                                                        getWorkingDays(nspObj, NSP_FORMULA, "L").ToString().Trim(),
                                                        e["FORMULA_CODE"].ToString().Trim())[0];
                            }
                            else
                            {
                                AmtRound2 = "0";
                                AmtRound3 = "0";
                            }

                            AmtFMUA = GET_FORMULA(empNewSalary, nsDay.ToString().Trim(),
                                                  getWorkingDays(nspObj, NSP_FORMULA, "C").ToString().Trim(),
                                                  e["FORMULA_CODE"].ToString().Trim())[0];
                            sub_amt = sub_amt + Convert.ToDecimal(AmtFMUA) + Convert.ToDecimal(AmtRound3);
                            // Monthly amounts of "0.00" are written as "0".
                            filecontent = filecontent + nspObj.EmprCode + ";" +
                                          employeerow[0]["NEW_IC"].ToString().Trim() + ";" + fromdt + ";" + todt + ";" +
                                          (noofDay <= 1 ? noofDay.ToString().Trim() : "") + ";" +
                                          employeerow[0]["OCCUPATION_CODE"].ToString().Trim() + ";" + emphiredate + ";" +
                                          tmpdate + ";" +
                                          PAYDATA[i]["ALLOW_DESC"].ToString().Trim() + ";" + MONTH_LIST[0] + currency + ";" +
                                          MONTH_LIST[1] + currency + ";" + MONTH_LIST[2] + currency + ";" +
                                          MONTH_LIST[3] + currency + ";" + MONTH_LIST[4] + currency + ";" +
                                          MONTH_LIST[5] + currency + ";" +
                                          (PAYDATA[i]["YTD01"].ToString().Trim() == "0.00"
                                               ? "0"
                                               : PAYDATA[i]["YTD01"].ToString().Trim()) + ";" +
                                          (PAYDATA[i]["YTD02"].ToString().Trim() == "0.00"
                                               ? "0"
                                               : PAYDATA[i]["YTD02"].ToString().Trim()) + ";" +
                                          (PAYDATA[i]["YTD03"].ToString().Trim() == "0.00"
                                               ? "0"
                                               : PAYDATA[i]["YTD03"].ToString().Trim()) + ";" +
                                          (PAYDATA[i]["YTD04"].ToString().Trim() == "0.00"
                                               ? "0"
                                               : PAYDATA[i]["YTD04"].ToString().Trim()) + ";" +
                                          (PAYDATA[i]["YTD05"].ToString().Trim() == "0.00"
                                               ? "0"
                                               : PAYDATA[i]["YTD05"].ToString().Trim()) + ";" +
                                          (PAYDATA[i]["YTD06"].ToString().Trim() == "0.00"
                                               ? "0"
                                               : PAYDATA[i]["YTD06"].ToString().Trim()) + ";" +
                                          e["F_CAT"].ToString().Trim() + ";" +
                                          e["F_CODE"].ToString().Trim() + ";" +
                                          (lnsDay == 0
                                               ? "$" + AmtRound
                                               : "$" + AmtRound + " + " + "$" + AmtRound2) + ";" +
                                          (PAYDATA.Length + 1).ToString() + ";" +
                                          (lnsDay == 0
                                               ? AmtFMUA.ToString().Trim()
                                               : (Convert.ToDecimal(AmtFMUA) + Convert.ToDecimal(AmtRound3)).ToString().Trim())
                                          + ";" + "Case_Claim_Amt" + ";" + NSPCPF_TODT.ToString().Trim() + ";" + remarksAmt +
                                          ";" + remarksAmt2 + ";;;" + e["REMARKS"]?.ToString() + ";\r\n";
                        }
                    }
                    // The placeholder is replaced after each employee, so each line holds that
                    // employee's total.
                    filecontent = filecontent.Replace("Case_Claim_Amt", sub_amt.ToString());
                    // Adds a blank line after each employee's block; the loop runs only when
                    // nspTmp has rows.
                    if (nspTmp.Rows.Count > 0)
                        filecontent = filecontent + "\r\n";
                }
            }
            // Returns the accumulated text, which is empty when no saved employee had a report
            // row.
            return filecontent;
        }

        /// <summary>
        /// Collects the data set for the report template: the service's report tables, plus the
        /// per-employee history as "P_HIST1" and the month labels as "LBL". It runs
        /// Generate_P_HIST1 with ESubmit false, which writes the summary rows before the service
        /// data is loaded. It opens the base database connection first and returns null when
        /// Generate_P_HIST1 does.
        /// </summary>
        public DataSet LoadData(DataTable dtEmployees, nsp nspObj, string sLockingPeriod, string sUserID, Query query)
        {
            base.OpenDB();
            DataSet ds = new DataSet();
            // The locking period must be at least six characters long, with the year first.
            NYEAR = Convert.ToInt32(sLockingPeriod.Substring(0, 4));
            NMONTH = Convert.ToInt32(sLockingPeriod.Substring(4, 2));

            DataTable dtLABEL = new DataTable();
            // Copy is needed because a DataTable can belong to only one DataSet, and this one came
            // from the service's set.
            dtLABEL = nspBAL.Get_LabelOfMonth(accesstoken, nspObj).Tables[0].Copy();
            dtLABEL.TableName = "LBL";

            //---P_HIST1 rounded amt
            DataTable dtNSP = new DataTable();
            dtNSP = Generate_P_HIST1(dtEmployees, nspObj, false, ref ListNotHire);
            if (dtNSP != null)
            {
                dtNSP.TableName = "P_HIST1";

                try
                {
                    ds = nspBAL.LoadNSPFORNSREPORT(accesstoken, nspObj, query);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                // The history table was made with Clone in Generate_P_HIST1 and belongs to no set,
                // so it can be added directly.
                ds.Tables.Add(dtNSP);
                ds.Tables.Add(dtLABEL);
                base.CloseDB();
                return ds;
            }
            else
                return null;
        }
        #endregion
    }
}
