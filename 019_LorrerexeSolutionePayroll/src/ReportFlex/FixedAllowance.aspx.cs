#region "File Header"
//Form Title			: Fixed Allowance Report
//Document No			: SD/RPT/006(b)
//Form ID				: RPT006
//Start Date			: 23/07/2010
//References			: 
#endregion

#region System NameSpaces
using System;
using System.IO;
using System.Web.UI;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Text;
using Aspose.Cells;
using Lorrerex.PayrollCore;
using System.Data.SqlClient;
#endregion
#region Application NameSpaces
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;

using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using Lorrerex.eSolution.ePayroll.ReportDetailService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Core;
#endregion
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    /// <summary>
    /// Lets a user choose a period, companies, departments and employees and download the fixed
    /// allowance report as Excel or PDF, and maintains the report's titles and the mapping of
    /// allowance codes to those titles. An export runs in this order: GetValue copies the screen
    /// choices into periodObj, reportUtilObj and queryObj; CreateReport loads the data and has
    /// WriteExcel rewrite the shared template workbook so its columns match that data; FlexCel then
    /// fills the template and ExportReport streams the result. The setup grids keep their working
    /// tables in ViewState under "OrigData", "MovedData", "ClonedTable" and "dt" between postbacks.
    /// Page_Load rebuilds the token and the query objects on every request, and every handler
    /// depends on them.
    /// </summary>
    public class FixedAllowance : EPayrollBasePage
    {
        #region Controls & declarations
        /// <summary>
        /// Set by GetAccessToken in every Page_Load and passed to each service call, so no handler
        /// may run before Page_Load.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        //BusinessLayer
        Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient periodBAL;

        //Data Object
        Lorrerex.eSolution.ePayroll.BO.Period periodObj;       
        Lorrerex.eSolution.ePayroll.BO.Profile profileObj;
        /// <summary>
        /// Shared working object; SaveGeneralButton and SaveHeaderButton assign a fresh instance
        /// for each grid row before filling it.
        /// </summary>
        Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
        /// <summary>
        /// Service for the report's title (heading) records, used by the title grid, the title
        /// drop-down and SaveHeaderButton.
        /// </summary>
        Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient rmBAL = new Lorrerex.eSolution.ePayroll.ReportMainService.ReportMainBALClient();
        /// <summary>
        /// Service for the saved pairs of allowance code and title, used to load, insert and delete
        /// rows of GVDetails.
        /// </summary>
        Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient rdBAL = new Lorrerex.eSolution.ePayroll.ReportDetailService.ReportDetailBALClient();
        Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient companyBAL;
        Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient codeBAL;
        Lorrerex.eSolution.ePayroll.BO.Code codeObj;
        Lorrerex.eSolution.ePayroll.BO.Query queryObj;
        Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtilObj;
        Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient allowanceBAL;
        /// <summary>
        /// Holds the heading list loaded by BindGVDetails and GVDetailsEmpRowDataBound;
        /// SaveHeaderButton also appends the new title records to it before inserting them.
        /// </summary>
        private List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listObj = new List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM>();
        /// <summary>
        /// Rebuilt by SaveGeneralButton and UpdateID as the rows to insert; SaveHeaderButton
        /// instead loads the stored headings into it to read their REPORTID.
        /// </summary>
        private List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> listObj2 = new List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM>();
        /// <summary>
        /// Set by GetValue to "From first To last" employee and written into the report as
        /// QueryString.
        /// </summary>
        protected string strQueryString = string.Empty;
        /// <summary>
        /// Static, so one lock is shared by every request in the application: each export
        /// overwrites the same template file on disk and then opens it.
        /// </summary>
        private static readonly object TemplateLock = new object();
        /// <summary>
        /// False on every new request; set only after InsertGeneralReport returns, and read by
        /// btnSaveGeneral_Click to decide whether to show the success message.
        /// </summary>
        private bool generalSaved;

        //Page controls
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Panel pnlForm;
        protected UpdatePanel UpdatePanel1;
        /// <summary>
        /// Holds "f", "u" or "ub" to record which tab anchor is shown as pressed; Page_PreRender
        /// reads it.
        /// </summary>
        protected HtmlInputHidden hidselect;
        protected HtmlAnchor f;
        protected HtmlAnchor u;
        protected HtmlAnchor ub;
        protected Label lblPeriod;
        protected DropDownList ddlPeriod;
        protected Label Label1;
        protected MultiSelectDropDownList mtsddlCompany;
        protected Label Label3;
        protected MultiSelectDropDownList mtsddlDepartment;
        protected Label Label5;
        protected MultiSelectDropDownList mtsddlEmployee;
        protected CheckBox chkGB1PageBrake;
        protected CheckBox chkGB1SubTotal;
        protected Label sortby;
        protected RadioButtonList rdoOrderBy;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected Label Label2;
        protected TextBox txtQuery;
        protected Label lblQuery;
        protected Label lblRWISearchHeading;
        protected Label lblRWISearchDescription;
        /// <summary>
        /// Source grid listing the unique allowance codes for the login year; its table is kept in
        /// ViewState["OrigData"].
        /// </summary>
        protected GridView GVAllowCode;
        protected Button AddButton;
        protected Label Label7;
        protected Label Label8;
        protected Label lblTitle;
        protected DropDownList ddlTitle2;
        /// <summary>
        /// Target grid of allowance codes with their chosen titles; its table is kept in
        /// ViewState["MovedData"].
        /// </summary>
        protected GridView GVDetails;
        protected Button btnSaveGeneral;
        protected Button btnNewQuery;
        protected Button btnSaveQuery;
        protected Button btnCancel;
        protected Button btnDelete;
        protected Label Label4;
        protected Label Label6;
        protected HtmlGenericControl dvTitles;
        /// <summary>
        /// Grid of report titles with their sequence numbers; new blank rows are added by
        /// AddNewRow.
        /// </summary>
        protected GridView GVTitles;
        protected HtmlInputText hidIsClientChanged;
        protected HtmlInputHidden hfAddNew;
        protected HiddenField hdnField1;

        #endregion
        #region Page Events
        /// <summary>
        /// Static, so its value is shared by all users of the application rather than kept per
        /// page; it is reset to 1 on first load, on cancel and after saving titles.
        /// </summary>
        public static int NewRowCount = 1;
        /// <summary>
        /// Carries the page-break and subtotal choices back to the browser; GetValue fills and
        /// appends it.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("Cookies");
        #region Input & Output


        //input and output
        public DataSet LoadHeader;
        public DataSet LoadGeneral;      
        /// <summary>
        /// Schema-only copy of the allowance code table, kept in ViewState["ClonedTable"] so the
        /// first code moved into GVDetails has a table to go into.
        /// </summary>
        private DataTable _clonedTable;
        #endregion

        /// <summary>
        /// Runs on every request before any button handler, rebuilding the objects that the
        /// handlers read because fields do not survive a postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with one argument ends the response, so nothing below runs without
            // both session tokens.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            accesstoken = GetAccessToken();

            // Clears the class on all three tab anchors; Page_PreRender then marks the one named
            // in hidselect as pressed.
            f.Attributes.Add("class", "");
            u.Attributes.Add("class", "");
            ub.Attributes.Add("class", "");


            // The query parts come from the session and the wage-hide flag from the EPayrollToken,
            // the same values GetValue reads again before an export.
            periodObj = new Lorrerex.eSolution.ePayroll.BO.Period();
            queryObj = new Lorrerex.eSolution.ePayroll.BO.Query();
            periodObj.Value = LoginSession.Period;
            queryObj.UQuery = EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;
            reportUtilObj = new Lorrerex.eSolution.ePayroll.BO.ReportUtility();
            // Heading service calls receive reportUtilObj, so this report type must be set before
            // LoadTitleDDL runs below.
            reportUtilObj.ReportType = "TMS_A";
            // Runs on postbacks too, so ddlTitle2 is rebound and LoadHeader is set on every
            // request.
            LoadTitleDDL();
            
            if (!IsPostBack)
            {
                // The first view opens on the "f" tab.
                hidselect.Value = "f";
                NewRowCount = 1;
                BindPeriod();
                BindCompany();
                BindDepartment();
                BindEmployee();
                BindGVTitles();
                // BindGVTitles has just reloaded LoadHeader, so this stores the freshly loaded
                // title table without the extra column and blank row that LoadTitleDDL adds.
                ViewState["dt"] = LoadHeader.Tables[0];

                // With saved titles the detail grid is bound and its table becomes MovedData; with
                // none, MovedData stays null, so the first AddRow starts from the cloned schema.
                if (LoadHeader.Tables[0].Rows.Count > 0)
                {
                    BindGVDetails();
                    ViewState["MovedData"] = LoadGeneral.Tables[0];
                }
                else
                {
                    ViewState["MovedData"] = null;
                    JqueryMsgBox(this.Page, false, "Please input content in Title tab.", "Fixed Allowance Report Setup", false);
                }

                Lorrerex.eSolution.ePayroll.BO.Allowance allowanceObj = new Lorrerex.eSolution.ePayroll.BO.Allowance();
                allowanceBAL = new Lorrerex.eSolution.ePayroll.AllowanceService.AllowanceBALClient();

                allowanceObj = new Lorrerex.eSolution.ePayroll.BO.Allowance();
                allowanceObj.Period.Year = LoginSession.Year;

                DataTable dt = new DataTable();

                // Only the first table of the result is used; it holds the unique allowance codes
                // for the login year.
                dt = allowanceBAL.LoadUniqueAllowanceCodeByYear(allowanceObj, accesstoken).Tables[0];

                // BindGrid also stores this table in ViewState["OrigData"], which AddButton_Click
                // reads back on the postback.
                BindGrid(dt, GVAllowCode);
                // Clone copies the columns but no rows, giving AddRow an empty table of the same
                // shape.
                _clonedTable = dt.Clone();
                ViewState["ClonedTable"] = _clonedTable;
            }

            // Enables or disables buttons and grid cells according to the user's rights, after the
            // grids above have been bound.
            UserAccess();

        }
        #region Bind Screen Data
        /// <summary>
        /// Gives the "pressed" class to the anchor named in hidselect and removes the class from
        /// the other two; any other value leaves all three with the empty class set in Page_Load.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (hidselect.Value == "f")
            {
                hidselect.Value = "f";
                f.Attributes.Add("class", "pressed");
                u.Attributes.Remove("class");
                ub.Attributes.Remove("class");
            }
            else if (hidselect.Value == "u")
            {
                hidselect.Value = "u";
                u.Attributes.Add("class", "pressed");
                f.Attributes.Remove("class");
                ub.Attributes.Remove("class");
            }
            else if (hidselect.Value == "ub")
            {
                hidselect.Value = "ub";
                ub.Attributes.Add("class", "pressed");
                f.Attributes.Remove("class");
                u.Attributes.Remove("class");
            }
        }
        /// <summary>
        /// Binds the periods returned for periodObj and preselects the login period.
        /// </summary>
        protected void BindPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
            ds = periodBAL.BindDDLPeriod(periodObj, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            ddlPeriod.DataBind();
            ddlPeriod.SelectedValue = LoginSession.Period;
        }
        /// <summary>
        /// Binds the companies for the session country and profile, shown as "NAME [CODE]".
        /// </summary>
        private void BindCompany()
        {
            profileObj = new Lorrerex.eSolution.ePayroll.BO.Profile();
            profileObj.Country.Name = EPayrollSession.Country;
            profileObj.Code = EPayrollSession.sProfileID;
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();

            DataTable dt = companyBAL.LoadCompanyCodeAndNameByCountryAndProfileCode(profileObj, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn newColumn = dt.Columns.Add("DESC_CODE");
                // The computed column joins column 1, " [", column 0 and "]"; for a row with code
                // C01 and name Head Office the text is "Head Office [C01]".
                newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                mtsddlCompany.ClickOnCheckAll(false);
                mtsddlCompany.TextFieldName = "DESC_CODE";
                mtsddlCompany.ValueFieldName = "COMPANYCODE";
                mtsddlCompany.DataBind(dt);
            }
        }  
        /// <summary>
        /// Binds active codes of category "DEP" in the same "DESCRIPTION [CODE]" form as companies;
        /// when no rows come back the control is not bound.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable dt = new DataTable();
            codeObj = new Lorrerex.eSolution.ePayroll.BO.Code();
            codeObj.IsActive = 1;
            // The category code selects which group of codes the code service returns.
            codeObj.Category.Code = "DEP";
            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(codeObj, accesstoken).Tables[0];

            //Department
            if (dt.Rows.Count > 0)
            {
                DataColumn newColumn = dt.Columns.Add("DESC_CODE");
                newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                mtsddlDepartment.ClickOnCheckAll(false);
                mtsddlDepartment.TextFieldName = "DESC_CODE";
                mtsddlDepartment.ValueFieldName = "CODE";
                mtsddlDepartment.DataBind(dt);
            }
        }
        /// <summary>
        /// Binds the employees allowed by queryObj for the period, shown as "NAME [EMP_NO]" and
        /// valued by EMP_NO.
        /// </summary>
        private void BindEmployee()
        {
            Lorrerex.eSolution.ePayroll.BO.Employee employeeObj = new Lorrerex.eSolution.ePayroll.BO.Employee();
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            DataSet ds = new DataSet();

            //Employee                        
            Lorrerex.eSolution.ePayroll.BO.Employee empObj = new Lorrerex.eSolution.ePayroll.BO.Employee();
            empObj.colval = "EMP_NO";
            empObj.coltext = "EMP_NO";
            // The employee list is filtered by queryObj and periodObj.
            DataTable dt = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, periodObj, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {

                DataColumn newColumn = dt.Columns.Add("NAME_CODE");
                newColumn.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                mtsddlEmployee.ClickOnCheckAll(false);
                mtsddlEmployee.TextFieldName = "NAME_CODE";
                mtsddlEmployee.ValueFieldName = "EMP_NO";
                mtsddlEmployee.DataBind(dt);
            }
        }
        /// <summary>
        /// Opens the base page's DbConn, reads the COMPANY field of the first company profile row
        /// and trims it; returns an empty string when no profile record exists.
        /// </summary>
        protected string GetCompanyName()
        {
            //open database
            OpenDB();

            string sCompanyName = string.Empty;
            Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter objCompanynameAdapter = new Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter();

            bool boolChkRecExist = false;

            //Retrieve company current profile record
            boolChkRecExist = objCompanynameAdapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            // The adapter reports whether the profile table holds a record; without one there is
            // no row to read.
            if (!boolChkRecExist)
            {
                return "";
            }

            // Only the first row is read, so with several profile rows the first one gives the
            // name.
            DataRow dtrow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            sCompanyName = dtrow["COMPANY"].ToString().Trim();

            CloseDB();

            return sCompanyName;
        }
        #endregion
        #endregion
        #region "Report name"

        /// <summary>
        /// Relative path under the page's folder; MapPath resolves it, and WriteExcel saves over
        /// this same file on every export.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "Template/FixedAllowanceReport.xls";
        }
        #endregion
        #region "Event Sub_Routine"
        /// <summary>
        /// PDF takes the next value, 2.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        };

        /// <summary>
        /// Must run before ExportReport: it copies the screen choices into periodObj,
        /// reportUtilObj, queryObj and strQueryString, which CreateReport and LoadData read.
        /// </summary>
        private void GetValue()
        {
            // Stored as "True" or "False" in the cookie.
            mycookie.Values["GB1NewPage"] = chkGB1PageBrake.Checked.ToString();
            mycookie.Values["GB1Total"] = chkGB1SubTotal.Checked.ToString();
            // The cookie is marked Secure only when forms authentication requires SSL and the
            // request itself came over HTTPS.
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);
            periodObj.Value = ddlPeriod.SelectedItem.Text;

            //check if nothing is checked, will clickall
            if (mtsddlCompany.Value.Trim() == "")
                mtsddlCompany.ClickOnCheckAll(true);
            // An empty selection in any of the three lists checks every entry, so nothing chosen
            // means all.
            if (mtsddlDepartment.Value.Trim() == "")
                mtsddlDepartment.ClickOnCheckAll(true);
            if (mtsddlEmployee.Value.Trim() == "")
                mtsddlEmployee.ClickOnCheckAll(true);

            // Each list becomes a quoted list without outer quotes for the report query.
            reportUtilObj.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtilObj.DepFrom = ToQuotedList(mtsddlDepartment.Value);
            reportUtilObj.EmpFrom = ToQuotedList(mtsddlEmployee.Value);
            reportUtilObj.ReportType = "TMS_A";

            // Removes the quotes and splits on commas; for E001','E002','E009 this gives "From
            // E001 To E009", the first and last entries in the order the control returns them.
            string[] arrSplit = reportUtilObj.EmpFrom.ToString().Replace("'", "").Split(new Char[] { ',' });
            strQueryString = "From " + arrSplit[0] + " To " + arrSplit[arrSplit.Length - 1];

            reportUtilObj.OrderBy = rdoOrderBy.SelectedValue;

            // Rebuilt from the session exactly as in Page_Load.
            queryObj = new Lorrerex.eSolution.ePayroll.BO.Query();
            queryObj.UQuery = EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.WageQuery = ((EPayrollToken)Session["EPayrollToken"]).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;
        }
        /// <summary>
        /// Drops the "ALL," token, doubles any single quote and turns each comma into
        /// quote-comma-quote; "ALL,A01,B'2" becomes "A01','B''2", with the outer quotes left to the
        /// caller.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return value.Replace("ALL,", "").Replace("'", "''").Replace(",", "','");
        }
        /// <summary>
        /// Returns the report data for the period, selection and query; WriteExcel reads its
        /// "Header" and "Result" tables by name.
        /// </summary>
        private DataSet LoadData()
        {
            Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient reportBAL = new Lorrerex.eSolution.ePayroll.ReportService.ReportBALClient();
            DataSet ds = new DataSet();
            ds = reportBAL.LoadFixedAllowance(periodObj, reportUtilObj, queryObj, accesstoken);
            return ds;
        }
        /// <summary>
        /// Returns a filled FlexCel workbook or null; any null result has already shown a message,
        /// and ExportReport then sends nothing.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {

                XlsFile xls = new XlsFile(true);
                String reportFile = GetGenerateFilename();
                // GetGenerateFilename returns a fixed path, so the else branch is reached only if
                // that path is emptied.
                if (!string.IsNullOrEmpty(reportFile))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        ds = LoadData();

                        // Rewriting the template and opening it happen under one lock, so one
                        // request cannot save a new layout between another request's write and
                        // open.
                        lock (TemplateLock)
                        {
                            this.WriteExcel(reportFile, ds);
                            if (ds != null)
                                xls.Open(MapPath(reportFile));
                        }
                        if (ds != null)
                        {

                            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                            fr.AddTable(ds);
                            // These named values feed the template's placeholders; the date parts
                            // and the time come from the server clock when the report runs.
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("MonthAndYear", periodObj.MonthName + " " + periodObj.Year);
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("QueryString", strQueryString);
                            // Falls back to "ALL" when the session has no query code.
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode)  ?  EPayrollSession.QueryCode : "ALL");
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            // "P" switches on paging by group in the template when the page-break
                            // box is ticked; otherwise the value is empty.
                            fr.SetValue("PagingGB1", chkGB1PageBrake.Checked ? "P" : "");

                            // Runs the report against the workbook opened inside the lock, filling
                            // it with the dataset tables and the values set above.
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
                            // A null dataset shows the error text held by DbConn.
                            MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                            return null;
                        }
                        
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Matches on the message text; for an out-of-memory message it forces a garbage
                // collection and asks for a shorter range, and any other exception is shown as it
                // is. Every path returns null.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }

        }
        /// <summary>
        /// Builds the report and writes it to the response as an attachment in the requested
        /// format; when CreateReport returns null the page just posts back and shows its message.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xlsFile = CreateReport();
            if (xlsFile != null)
            {
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Fits all row heights to their content before saving the Excel file.
                            xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xlsFile.Save(memoryStream);
                            memoryStream.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=FixedAllowanceReport.xls");
                            Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(memoryStream.ToArray());
                            Response.Flush();
                            // Response.End ends the request here, so nothing after it runs.
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                            {
                                // Replaces all fonts in the PDF output rather than embedding the
                                // workbook's own.
                                pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;           
                                // FlexCel numbers sheets from 1, so this selects the first sheet;
                                // ExportSheet below exports only the active sheet.
                                xlsFile.ActiveSheet = 1;
                                pdfExport.Workbook = xlsFile;
                                pdfExport.BeginExport(memoryStream);
                                pdfExport.ExportSheet();
                                pdfExport.EndExport();
                                memoryStream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=FixedAllowanceReport.pdf");
                                Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(memoryStream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Rewrites the template file so its header and detail rows match the columns of this
        /// dataset, then saves it over the same file. Rows and columns here are zero-based: row 4
        /// is sheet row 5, and column 4 is column E.
        /// </summary>
        private void WriteExcel(string fileName,DataSet ds)
        {
            Workbook excel = new Workbook();
            excel.Open(MapPath(fileName));
         
            Aspose.Cells.Worksheets sheets = excel.Worksheets;
            
            // Obtain the reference of the first worksheet
            Aspose.Cells.Worksheet workSheet = sheets[0];
                
                // A reference to cells collection instance of sheet
            Aspose.Cells.Cells cells = workSheet.Cells;

            // rowIndex is the "ALLOWANCE" banner row (5), headerRow the caption row (6),
            // rowIndexSub the detail template row (8), and totalrow the totals row (9); totals
            // start at column index 3 (D).
            int rowIndex = 4;
            int colIndex = 4;
            int headerRow = 5;
            int colIndexSub = 0;
            int rowIndexSub = 7;
            int rowIndexSubToal = 3;

            int totalrow = 8;

          // The style of J1 is copied onto the detail and total cells written below.
          Aspose.Cells.Style style = cells["J1"].GetStyle();
          // Clears columns A to CV of rows 5, 6, 8 and 9, removes their borders and unmerges the
          // banner, so the layout left by the previous export does not remain.
          for (int k = 0; k < 100; k++)
          {
              cells[rowIndex, k].PutValue("", true);
              Aspose.Cells.Range range1 = workSheet.Cells.CreateRange(rowIndex, 4, 1, 100);
              range1.UnMerge();
              cells[headerRow, k].PutValue("", true);
              cells[headerRow, k].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.None;
              cells[rowIndexSub, k].PutValue("", true);
              cells[totalrow, k].PutValue("", true);
              cells[totalrow, k].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = Aspose.Cells.CellBorderType.None;
          }

          // Fixed captions for columns A to D, each with a thin bottom border.
          cells[headerRow, 0].PutValue("EMP NO", true);
          cells[headerRow, 0].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
          cells[headerRow, 1].PutValue("EMP NAME", true);
          cells[headerRow, 1].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
          cells[headerRow, 2].PutValue("COY", true);
          cells[headerRow, 2].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
          cells[headerRow, 3].PutValue("BASIC", true);
          cells[headerRow, 3].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;


            // One caption placeholder for each Header column, starting at E; with three Header
            // columns they fill E6:G6 and colIndex ends at 7 (H).
            for (int i = 0; i < ds.Tables["Header"].Columns.Count; i++)
            {               
                cells[headerRow, colIndex].PutValue("<#Header." + ds.Tables["Header"].Columns[i].ToString().Trim() + ">",true );
                cells[headerRow, colIndex].Style.HorizontalAlignment = TextAlignmentType.Right;
                cells[headerRow, colIndex].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                colIndex++;
            }
            // The banner sits over the allowance captions only, merged across as many columns as
            // Header has; three columns give E5:G5.
            cells[rowIndex, 4].PutValue("ALLOWANCE", true);
            Aspose.Cells.Range range = workSheet.Cells.CreateRange(rowIndex, 4, 1, ds.Tables["Header"].Columns.Count);
            range.Merge();
            cells[rowIndex, 4].Style.HorizontalAlignment = TextAlignmentType.Center;

            // colIndex points just past the last allowance caption, so this caption lands after
            // them, at H6 in the three-column example.
            cells[headerRow, colIndex].PutValue("FESTIVE CODE", true);
            cells[headerRow, colIndex].Style.Borders[Aspose.Cells.BorderType.BottomBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
            cells[headerRow, colIndex].Style.HorizontalAlignment = TextAlignmentType.Right;          
            // C9 is the label cell to the left of the totals, which start at D9.
            cells["C9"].PutValue(chkGB1SubTotal.Checked ? "Total :" : "", true);

            // Writes one "<#Sub.column>" placeholder per Result column into row 8, from column A,
            // in the order the columns come.
            for (int j = 0; j < ds.Tables["Result"].Columns.Count; j++)
            {
                // EMP_TYPE and SORT_NO get no cell and do not advance colIndexSub, so the columns
                // after them move left by one.
                if (ds.Tables["Result"].Columns[j].ToString().Trim() == "EMP_TYPE" || ds.Tables["Result"].Columns[j].ToString().Trim() == "SORT_NO")
                {
                }
                else
                {
                    cells[rowIndexSub, colIndexSub].SetStyle(style);
                    cells[rowIndexSub, colIndexSub].PutValue("<#Sub." + ds.Tables["Result"].Columns[j].ToString().Trim() + ">", true);
                    // Employee number, name and company code are left aligned; every other value
                    // is right aligned.
                    if ((ds.Tables["Result"].Columns[j].ToString().Trim() == "EMP_NO") || (ds.Tables["Result"].Columns[j].ToString().Trim() == "EMP_NAME") || ds.Tables["Result"].Columns[j].ToString().Trim() == "COMPANYCODE")
                    {
                        cells[rowIndexSub, colIndexSub].Style.HorizontalAlignment = TextAlignmentType.Left;
                    }
                    else
                        cells[rowIndexSub, colIndexSub].Style.HorizontalAlignment = TextAlignmentType.Right;

                    colIndexSub++;

                    // A total cell is added for each kept Result column at position 5 or more,
                    // moving right from D9; totals line up with their detail columns when exactly
                    // three kept columns lie in positions 0 to 4. For example, with EMP_NO,
                    // EMP_NAME, COMPANYCODE, SORT_NO and EMP_TYPE first, the column at position 5
                    // is detailed in D8 and summed in D9.
                    if (j >= 5)
                    {
                        // FESTIVAL_ADVANCE gets no sum but still takes up its column, so the
                        // totals after it stay aligned.
                        if (ds.Tables["Result"].Columns[j].ToString().Trim() != "FESTIVAL_ADVANCE")
                        {
                            cells[totalrow, rowIndexSubToal].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells[totalrow, rowIndexSubToal].SetStyle(style);
                            cells[totalrow, rowIndexSubToal].Style.Borders[Aspose.Cells.BorderType.TopBorder].LineStyle = chkGB1SubTotal.Checked ? Aspose.Cells.CellBorderType.Thin : Aspose.Cells.CellBorderType.None;
                            // The FlexCel aggregate sums that column of Sub when subtotals are
                            // ticked; otherwise the cell is emptied.
                            cells[totalrow, rowIndexSubToal].PutValue(chkGB1SubTotal.Checked ? "<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[j].ToString().Trim() + ")>" : "", true);
                            
                            
                        }
                        rowIndexSubToal++;
                    }
                }
            }

            // A10 shows the row count of the EmpCount source.
            cells["A10"].PutValue("TOTAL NO. OF EMPLOYEES LISTED: <#EmpCount.Count>", true);
            
            // Places the FlexCel page-break tag in C10 only when the page-break box is ticked.
            cells["C10"].PutValue(chkGB1PageBrake.Checked ? "<#page break>" : "", true);
                //Saves the Excel file

                excel.Save(MapPath(fileName));
        }
        #endregion
        #region "Button Events"
        /// <summary>
        /// GetValue must come first, because the export reads the objects it fills.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {

            GetValue();
            ExportReport(ReportFormat.PDF);

        }
        /// <summary>
        /// Same sequence as the PDF button, with Excel output.
        /// </summary>
        protected void btnExportEXCEL_Click(object sender, EventArgs e)
        {
            GetValue();
            ExportReport(ReportFormat.Excel);
        }

        #region Fixed Allowance Report Setup
        /// <summary>
        /// Reloads the titles for ddlTitle2, adds a Title column and a blank entry, then binds the
        /// list.
        /// </summary>
        private void LoadTitleDDL()
        {
            LoadHeader = rmBAL.LoadHeadingData(accesstoken, reportUtilObj);
            DataColumn newColumn = LoadHeader.Tables[0].Columns.Add("Title");
            // Title joins column 6, "-" and column 5 of the heading table.
            newColumn.Expression = LoadHeader.Tables[0].Columns[6].ColumnName + "+'-'+" + LoadHeader.Tables[0].Columns[5].ColumnName;
            // The blank row supplies eight values, so the table needs at least eight columns
            // counting Title; its first column is 0.
            DataRow dr = LoadHeader.Tables[0].Rows.Add(new object[] { 0, "", "", "", "", "", 0, "" });
            // A DataTable data source binds through its DefaultView, so this sort decides the item
            // order and the blank row's 0 sorts ahead of larger ids.
            LoadHeader.Tables[0].DefaultView.Sort = LoadHeader.Tables[0].Columns[0].ColumnName;
            ddlTitle2.DataSource = LoadHeader.Tables[0];
            ddlTitle2.DataBind();
        }
        /// <summary>
        /// Loads the headings, then the saved code-to-title pairs for them, and binds GVDetails;
        /// LoadGeneral keeps the result for callers that store it in MovedData.
        /// </summary>
        private void BindGVDetails()
        {
            listObj = rmBAL.LoadHeading(accesstoken, reportUtilObj);
            LoadGeneral = rdBAL.LoadGeneralData(accesstoken, listObj);
            GVDetails.DataSource = LoadGeneral;
            GVDetails.DataBind();
        }
        /// <summary>
        /// Copies every checked row of the grid into GVDetails through AddRow, then rebinds the
        /// source grid from the same table, so the source keeps all its rows.
        /// </summary>
        private void MoveRows(DataTable dt, GridView gv)
        {
            // Walks from the bottom up, so the checked rows arrive in reverse order; checking rows
            // 0 and 2 appends row 2 first, then row 0.
            for (int i = gv.Rows.Count - 1; i >= 0; i--)
            {
                CheckBox chk = (CheckBox)gv.Rows[i].Cells[0].FindControl("CheckBox1");

                if (chk != null)
                {
                    if (chk.Checked)
                    {
                        // Grid row i is read as table row i, which holds only while the grid shows
                        // the table rows in order.
                        this.AddRow(dt.Rows[i], gv);
                    }
                }
            }

            // For GVAllowCode this also writes the table back to ViewState["OrigData"].
            this.BindGrid(dt, gv);
        }
        /// <summary>
        /// Appends one row to the grid on the other side: rows from GVAllowCode go to MovedData and
        /// GVDetails, rows from any other grid go to OrigData and GVAllowCode.
        /// </summary>
        private void AddRow(DataRow row, GridView gv)
        {
            DataTable dt = null;

            #region Page 1
             
            // The first move starts from the cloned schema, which is emptied before the row is
            // imported.
            if (ViewState["MovedData"] == null)
            {
                dt = (DataTable)ViewState["ClonedTable"];
                dt.Rows.Clear();
                dt.ImportRow(row);
                ViewState["MovedData"] = dt;
                this.BindGrid(dt, GVDetails);
            }

            #endregion

            #region Page 2
            else
            {
                // ImportRow copies values by column name, so columns of the source row that the
                // target table lacks are dropped.
                if (gv.ID == "GVAllowCode")
                {
                    dt = (DataTable)ViewState["MovedData"];
                    dt.ImportRow(row);
                    ViewState["MovedData"] = dt;
                    this.BindGrid(dt, GVDetails);
                }
                else
                {
                    // Assumes ViewState["OrigData"] is already set, which Page_Load's first
                    // binding of GVAllowCode does.
                    dt = (DataTable)ViewState["OrigData"];
                    dt.ImportRow(row);
                    ViewState["OrigData"] = dt;
                    this.BindGrid(dt, GVAllowCode);
                }
            }

            #endregion
        }
        /// <summary>
        /// Binds only when the table has rows, so an empty table leaves the grid as it was; the
        /// table is still stored, under OrigData for GVAllowCode and under MovedData for any other
        /// grid.
        /// </summary>
        private void BindGrid(DataTable dt, GridView gv)
        {
            if (dt.Rows.Count > 0)
            {
                if (gv.ID == "GVDetails")
                {
                    gv.DataSource = dt;
                }
             
                    gv.DataSource = dt;
    
                gv.DataBind();
            }

            if (gv.ID == "GVAllowCode")
                ViewState["OrigData"] = dt;
            else
                ViewState["MovedData"] = dt;
        }
        private DataTable TrimEmptyRow(DataTable dt)
        {
            // Removes the first row when its first cell is empty or DBNull, which ToString turns
            // into an empty string; the table needs at least one row.
            if (dt.Rows[0][0].ToString() == string.Empty)
            {
                dt.Rows.Remove(dt.Rows[0]);
            }

            return dt;
        }
        /// <summary>
        /// Resolves the title typed in each GVDetails row to a stored heading, rejects duplicate
        /// code-and-title pairs, and inserts all rows; any exception shows the empty-record message
        /// and leaves generalSaved false.
        /// </summary>
        private void SaveGeneralButton()
        {
            try
            {
                List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> ids = new List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM>();
                listObj2 = new List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM>();

                foreach (GridViewRow row in GVDetails.Rows)
                {

                    TextBox txtHeader = row.FindControl("txtHeader") as TextBox;
                    Label lblAllowCode = row.FindControl("lblAllowCode") as Label;
                    HiddenField hfFieldValue = row.FindControl("hfFieldValue") as HiddenField;


                    obj = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
                    obj.USERID = EPayrollSession.sUserId;
                    obj.COLUMNNAME = lblAllowCode.Text.Trim();

                    string sHeader;

                    bool isNormalSave = false;
                    bool isSelfMove = false;
                    ids = rmBAL.LoadHeading(accesstoken, reportUtilObj);
                    string[] HeaderText = new string[2];
                    // The text is expected in the "FIELDID-HEADER" form that
                    // GVDetailsEmpRowDataBound writes; a heading that itself holds "-" is cut at
                    // its first dash.
                    HeaderText = txtHeader.Text.Split(new Char[] { '-' });
                    // With headings (3,TRANSPORT) and (4,MEAL): "3-TRANSPORT" matches exactly,
                    // "9-MEAL" matches by the part after the dash and takes field 4, and a later
                    // match overwrites an earlier one.
                    for (int i = 0; i < ids.Count; i++)
                    {
                        sHeader = ids[i].FIELDID + "-" + ids[i].HEADER;
                        if (txtHeader.Text.Trim() != "")
                        {
                            // A non-empty text with no dash that is not an exact match fails at
                            // HeaderText[1] and ends in the catch block.
                            if (txtHeader.Text.Trim() == sHeader)
                            {
                                obj.FIELDID = ids[i].FIELDID;
                                obj.HEADER = ids[i].HEADER;
                                isNormalSave = true;
                            }
                            else if (HeaderText[1] == ids[i].HEADER)
                            {
                                obj.FIELDID = ids[i].FIELDID;
                                obj.HEADER = ids[i].HEADER; //Self already exist
                                isSelfMove = true;
                            }
                        }
                    }

                    // Last resort: the part before the dash is matched to a field id, so "3-OTHER"
                    // resolves to TRANSPORT in the example above.
                    if (!isNormalSave && !isSelfMove)
                    {
                        for (int j = 0; j < ids.Count; j++)
                        {
                            if (txtHeader.Text.Trim() != "")
                            {
                                if (HeaderText[0] == ids[j].FIELDID)
                                {
                                    obj.FIELDID = ids[j].FIELDID;
                                    obj.HEADER = ids[j].HEADER;
                                }
                            }
                        }
                    }

                    // The report id is read from the first heading, so this fails with no
                    // headings and lands in the catch block below.
                    obj.REPORTID = ids[0].REPORTID;

                    listObj2.Add(obj);
                }

                // Compares every pair of rows in both directions; a repeated code with the same
                // title stops the whole save.
                for (int Row1 = 0; Row1 < listObj2.Count; Row1++)
                {
                    for (int Row2 = 0; Row2 < listObj2.Count; Row2++)
                    {
                        if (Row1 == Row2)
                            continue;
                        else if (listObj2[Row1].COLUMNNAME.Equals(listObj2[Row2].COLUMNNAME) && listObj2[Row1].HEADER.Equals(listObj2[Row2].HEADER))
                        {
                            JqueryMsgBox(this.Page, false, "Duplicate record is not allowed. ", "Fixed Allowance Report Setup", false);
                            // Reloads LoadGeneral so the caller's rebind shows the stored pairs
                            // rather than the rejected ones.
                            listObj = rmBAL.LoadHeading(accesstoken, reportUtilObj);
                            LoadGeneral = rdBAL.LoadGeneralData(accesstoken, listObj);
                            return;
                        }
                    }
                }

                // Inserts all rows in one call; generalSaved is set only after it returns.
                rdBAL.InsertGeneralReport(listObj2, accesstoken);
                generalSaved = true;

                btnNewQuery.CommandArgument = "";
                hfAddNew.Value = "";
                if (this.Page.IsValid)
                {
                    btnNewQuery.CommandArgument = "";
                    hfAddNew.Value = "";
                }

                

            }
            catch (Exception)
            {
                // Every exception in the save, whatever its cause, reaches this same message.
                JqueryMsgBox(this.Page, false, "Record cannot be empty!", "Fixed Allowance Report", false);
            }
        }
        /// <summary>
        /// Moves the checked allowance codes into GVDetails and enables saving.
        /// </summary>
        protected void AddButton_Click(object sender, EventArgs e)
        {
            DataTable dt = (DataTable)ViewState["OrigData"];
            // The table read back from ViewState is the one BindGrid stored when GVAllowCode was
            // last bound.
            MoveRows(dt, GVAllowCode);
            int takeRecord = GVAllowCode.Rows.Count;

            btnSaveGeneral.Enabled = true;
        }
        /// <summary>
        /// Adds hover highlighting to data rows; header and footer rows have a DataItemIndex of -1
        /// and are skipped.
        /// </summary>
        protected void GVHighlightEmpRowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.DataItemIndex != -1)
            {
                e.Row.Attributes.Add("onmouseover", "currentcolor=style.backgroundColor;style.backgroundColor='#fffbd3'");

                e.Row.Attributes.Add("onmouseout", "style.backgroundColor=currentcolor");
            }
        }
        /// <summary>
        /// For each bound row with a saved ID, finds the stored pair with the same ID and shows its
        /// title as "FIELDID-HEADER", or an empty box when the stored title is blank.
        /// </summary>
        protected void GVDetailsEmpRowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataTable dtGeneral = new DataTable();
                TextBox txtHeader = (TextBox)e.Row.FindControl("txtHeader");
                GridViewRow gvr = (GridViewRow)txtHeader.NamingContainer;

                // Rows without an ID, such as those added through AddRow, keep the text they
                // already have.
                if (GVDetails.DataKeys[gvr.RowIndex].Values["ID"].ToString() != "")
                {
                    int takeIDEmp = Convert.ToInt32(GVDetails.DataKeys[gvr.RowIndex].Values["ID"].ToString());


                    if (txtHeader != null)
                    {
                        // Both services are called again for each bound row, and LoadGeneral is
                        // replaced each time.
                        listObj = rmBAL.LoadHeading(accesstoken, reportUtilObj);
                        LoadGeneral = rdBAL.LoadGeneralData(accesstoken, listObj);

                        foreach (DataRow drEmp in LoadGeneral.Tables[0].Rows)
                        {
                            if (takeIDEmp == Convert.ToInt32(drEmp["ID"]))
                            {
                                if (drEmp["Header"].ToString().Trim() != "")
                                {
                                    string sItem = drEmp["Header"].ToString().Trim();
                                    for (int i = 0; i < listObj.Count; i++)
                                    {
                                        // If several headings share the same text, the last one in
                                        // the list sets the box; a stored title no heading matches
                                        // leaves the box unchanged.
                                        if (sItem == listObj[i].HEADER)
                                        {
                                            txtHeader.Text = listObj[i].FIELDID + "-" + listObj[i].HEADER;

                                        }
                                        else
                                            continue;
                                    }
                                }
                                else
                                {
                                    txtHeader.Text = "";
                                }
                            }

                            else
                                continue;
                        }
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// Saves the detail grid, then always reloads it from storage, so rows that failed to save
        /// are replaced by the stored ones.
        /// </summary>
        protected void btnSaveGeneral_Click(object sender, EventArgs e)
        {
            SaveGeneralButton();
            // The success message appears only when the insert has returned.
            if (generalSaved)
                JqueryMsgBox(this.Page, false, "Save Successfully.", "Fixed Allowance Report", false);
            BindGVDetails();

            // The reloaded table becomes the MovedData base for later moves.
            ViewState["MovedData"] = LoadGeneral.Tables[0];

        }
        /// <summary>
        /// A row with an empty ID is not saved, so nothing is deleted for it.
        /// </summary>
        protected void imgDelete_Click2(object sender, EventArgs e)
        {
            //******* Delete in LoadGeneral
            Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
            // The sender must be a Button inside a GVDetails row; its naming container gives the
            // row index used for the data key.
            Button btnDelete = sender as Button;
            Label lbl = sender as Label;
            GridViewRow gvr = (GridViewRow)btnDelete.NamingContainer;

            int autoid = 0;
            if (GVDetails.DataKeys[gvr.RowIndex].Values["ID"].ToString() == "")
            {
                autoid = 0;
            }
            else
            {
                autoid = Convert.ToInt32(GVDetails.DataKeys[gvr.RowIndex].Values["ID"].ToString());
            }

            if (autoid != 0)
                rdBAL.DeleteGeneral(autoid, accesstoken);
            // Reloads the grid after the delete or the skip; when no stored rows are left,
            // MovedData is cleared so the next move starts from the cloned schema.
            BindGVDetails();

            if (LoadGeneral.Tables[0].Rows.Count > 0)
            {
                ViewState["MovedData"] = LoadGeneral.Tables[0];
            }
            else
                ViewState["MovedData"] = null;

            JqueryMsgBox(this.Page, false, "Delete Successfully. ", "Fixed Allowance Report", false);

        }            
        #region Heading
        /// <summary>
        /// Reloads the saved titles into GVTitles and replaces LoadHeader.
        /// </summary>
        private void BindGVTitles()
        {
            LoadHeader = rmBAL.LoadHeadingData(accesstoken, reportUtilObj);
            GVTitles.DataSource = LoadHeader;
            GVTitles.DataBind();
        }  
        /// <summary>
        /// Returns the heading text of every ticked title row; rows without the check box are
        /// skipped.
        /// </summary>
        private List<string> getHeading()
        {
            List<string> listObj = new List<string>();

            foreach (GridViewRow row in GVTitles.Rows)
            {
                CheckBox checkBox = row.FindControl("CheckID") as CheckBox;
                TextBox txtHeading = row.FindControl("txtHeading") as TextBox;

                if (checkBox != null)
                {
                    if (checkBox.Checked)
                    {
                        listObj.Add(txtHeading.Text);
                    }

                }
            }
            return listObj;
        }
        /// <summary>
        /// Turns each title row that has both a sequence and a heading into a record numbered 1, 2,
        /// 3… in grid order, checks the numbers for duplicates and inserts them; exceptions are
        /// shown with their own message.
        /// </summary>
        private void SaveHeaderButton()
        {
            try
           {
               int num = 1;
               // The stored headings are loaded only to take the existing REPORTID; with none, 0
               // is used.
               listObj2 = rmBAL.LoadHeading(accesstoken, reportUtilObj);

                foreach (GridViewRow row in GVTitles.Rows)
                {
                    TextBox txtHeading = row.FindControl("txtHeading") as TextBox;
                    Label lblSequence = row.FindControl("lblSequence") as Label;
                    HiddenField hfFieldValue = row.FindControl("hfFieldValue") as HiddenField;


                    obj = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
                    // Rows with a blank sequence or heading are skipped and use no number, so rows
                    // 1, 2 (blank) and 3 are saved as 1 and 2.
                    if (lblSequence.Text.Trim() != string.Empty && txtHeading.Text.Trim() != string.Empty)
                    {
                        if (listObj2.Count > 0)
                        {
                            obj.REPORTID = listObj2[0].REPORTID;
                        }
                        else
                            obj.REPORTID = 0;

                        obj.REPORTNAME = "Allowance";
                        obj.REPORTDESCR = "Fixed Allowance Report";
                        obj.REPORTYTPE = "TMS_A";
                        obj.USERID = EPayrollSession.sUserId;
                        obj.QUERYSTRING = txtHeading.Text;
                        // The saved sequence comes from this counter, not from the label's value.
                        obj.SEQUENCE = num;

                        num++;

                        listObj.Add(obj);

                    }
                    else
                    {
                        continue;
                    }
                }

                for (int count = 0; count < listObj.Count; count++)
                {
                    for (int count2 = 0; count2 < listObj.Count; count2++)
                    {
                        if (count == count2)
                            continue;
                        else if (listObj[count].SEQUENCE.Equals(listObj[count2].SEQUENCE))
                        {
                            JqueryMsgBox(this.Page, false, "Duplicate Sequence Number is not allow.", "Fixed Allowance Report Setup", false);
                            return;
                        }

                    }
                }

                // Inserts the whole list together with the report type held in reportUtilObj.
                rmBAL.InsertHeaderReport(listObj, accesstoken,reportUtilObj);

                btnNewQuery.CommandArgument = "";
                hfAddNew.Value = "";
                if (this.Page.IsValid)
                {
                    btnNewQuery.CommandArgument = "";
                    hfAddNew.Value = "";
                }
            }
            catch (Exception ex)
            {
                JqueryMsgBox(this.Page, false, ex.Message, "Fixed Allowance Report", false);
            }
        }
        /// <summary>
        /// Returns an empty table with the four title columns; btnSaveQuery_Click fills only
        /// SEQUENCE and QUERYSTRING.
        /// </summary>
        private DataTable CreateEmptyRow()
        {
            DataTable myTable = new DataTable();
            myTable.Columns.Add("SEQUENCE", typeof(int));
            myTable.Columns.Add("QUERYSTRING", typeof(string));
            myTable.Columns.Add("OPERATEFLAG", typeof(string));
            myTable.Columns.Add("RELTYPE", typeof(string));

            return myTable;
        }
        /// <summary>
        /// Rebuilds the code-to-title pairs of GVDetails by matching only the part after the dash,
        /// then inserts them.
        /// </summary>
        private void UpdateID()
        {
            List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM> ids = new List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM>();
            listObj2 = new List<Lorrerex.eSolution.ePayroll.BO.ReportCodeM>();
            foreach (GridViewRow row in GVDetails.Rows)
            {

                TextBox txtHeader = row.FindControl("txtHeader") as TextBox;
                Label lblAllowCode = row.FindControl("lblAllowCode") as Label;
                HiddenField hfFieldValue = row.FindControl("hfFieldValue") as HiddenField;

                obj = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
                ids = rmBAL.LoadHeading(accesstoken, reportUtilObj);
                string[] HeaderText = new string[2];
                // A text without a dash fails at HeaderText[1]; this method has no catch, so the
                // exception goes to its caller.
                HeaderText = txtHeader.Text.Split(new Char[] { '-' });
                for (int i = 0; i < ids.Count; i++)
                {
                    if (HeaderText[1] == ids[i].HEADER)
                    {
                        obj.USERID = EPayrollSession.sUserId;
                        obj.COLUMNNAME = lblAllowCode.Text.Trim();
                        obj.FIELDID = ids[i].FIELDID;
                        obj.HEADER = ids[i].HEADER;
                        obj.REPORTID = ids[i].REPORTID;
                    }
                }

                // A row whose title matches no heading is still added, with only the object's
                // default values.
                listObj2.Add(obj);

            }
            rdBAL.InsertGeneralReport(listObj2, accesstoken);
        }
        /// <summary>
        /// Reloads the saved titles, so unsaved edits in the grid are discarded, then appends
        /// takeRecord blank rows numbered after them; with 4 saved titles and takeRecord 2 the new
        /// sequences are 5 and 6.
        /// </summary>
        protected void AddNewRow(int takeRecord)
        {
            LoadHeader = rmBAL.LoadHeadingData(accesstoken, reportUtilObj);
            DataTable dtCurrentTable = LoadHeader.Tables[0];
            for (int i = 0; i < takeRecord; i++)
            {
                DataRow drCurrentRow = null;

                drCurrentRow = dtCurrentTable.NewRow();
                drCurrentRow["SEQUENCE"] = dtCurrentTable.Rows.Count + 1;

                dtCurrentTable.Rows.Add(drCurrentRow);
            }
            GVTitles.DataSource = dtCurrentTable;
            GVTitles.DataBind();
            // Keeps the extended table for later postbacks.
            ViewState["dt"] = dtCurrentTable;
        }
        protected void btnNewQuery2_Click(object sender, EventArgs e)
        {
            // Each click reloads the saved titles and adds one more blank row than the last time,
            // so after three clicks there are three blank rows.
            AddNewRow(NewRowCount);
            NewRowCount++;
            btnSaveQuery.Enabled = true;
            btnCancel.Enabled = true;
            AddButton.Enabled = true;
        }
        /// <summary>
        /// Saves the titles, in dragged order when Reorder stored one, then saves the detail grid
        /// and rebinds all three title and detail views.
        /// </summary>
        protected void btnSaveQuery_Click(object sender, EventArgs e)
        {
            // Set by the Reorder page method and cleared at the end of this handler.
            string[] sortedIDs = Session["sortedIDs"] as string[];
            DataTable myTable = CreateEmptyRow();
            foreach (GridViewRow row in GVTitles.Rows)
            {

                TextBox txtHeading = row.FindControl("txtHeading") as TextBox;
                Label lblSequence = row.FindControl("lblSequence") as Label;
                DataRow myRow = myTable.NewRow();

                // The sequence label must hold an integer, or Convert.ToInt32 throws.
                myRow["SEQUENCE"] = Convert.ToInt32(lblSequence.Text);
                myRow["QUERYSTRING"] = txtHeading.Text.Trim();

                myTable.Rows.Add(myRow);
            }
            DataTable whatYouWant = new DataTable();
            // A stored order is applied only when there is more than one row; each id selects the
            // rows with that sequence, so ids ["3","1","2"] give the order 3, 1, 2, and rows whose
            // sequence is not listed are dropped.
            if (sortedIDs != null && GVTitles.Rows.Count > 1)
            {
                whatYouWant = myTable.Clone();
                for (int i = 0; i < sortedIDs.Length; i++)
                {
                    DataRow[] myRow = myTable.Select("SEQUENCE = " + sortedIDs[i].ToString());

                    foreach (DataRow myInnerRow in myRow)
                    {
                        DataRow whatYouWantRow = whatYouWant.NewRow();

                        whatYouWantRow["SEQUENCE"] = Convert.ToInt32(sortedIDs[i]);
                        whatYouWantRow["QUERYSTRING"] = myInnerRow["QUERYSTRING"];

                        whatYouWant.Rows.Add(whatYouWantRow);
                    }
                }

                GVTitles.DataSource = whatYouWant;
            }
            else
                GVTitles.DataSource = myTable;
            // DataBind on the container also binds its child controls, before SaveHeaderButton
            // reads GVTitles.Rows and numbers them in their shown order.
            dvTitles.DataBind();
            SaveHeaderButton();
            JqueryMsgBox(this.Page, false, "Saved Successfully. ", "Fixed Allowance Report", false);
            // Resets the shared blank-row counter and the stored drag order for the next edit.
            NewRowCount = 1;
            Session["sortedIDs"] = null;
            // Also re-saves the detail grid as it was posted, so its titles are checked against
            // the headings just saved.
            SaveGeneralButton();
            BindGVTitles();
            LoadTitleDDL();
            BindGVDetails();
        }
        /// <summary>
        /// Resets the counter and reloads the saved titles, discarding any unsaved blank rows.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            NewRowCount = 1;
            BindGVTitles();
        }
        /// <summary>
        /// Page method called from client script; it stores only the new order in the session for
        /// the next btnSaveQuery_Click.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static void Reorder(string[] sortedIDs, string[] autoid, string[] reportid)
        {
            HttpContext.Current.Session["sortedIDs"] = sortedIDs;
        }
        /// <summary>
        /// Deletes each ticked title by its heading text, one service call per title, then re-saves
        /// the detail grid and rebinds the views.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            //******* Delete in LoadGeneral
            Lorrerex.eSolution.ePayroll.BO.ReportCodeM obj = new Lorrerex.eSolution.ePayroll.BO.ReportCodeM();
            List<string> listObj = new List<string>();
            listObj = getHeading();
            for (int Count = 0; Count < listObj.Count; Count++)
            {
                // The same object is reused for every title, with only QUERYSTRING changed between
                // calls.
                obj.QUERYSTRING = listObj[Count].ToString().Trim();
                rmBAL.DeleteTitle(obj, accesstoken,reportUtilObj);
            }

            // Re-saves GVDetails as posted, which resolves its rows against the headings left
            // after the deletes.
            SaveGeneralButton();

            JqueryMsgBox(this.Page, false, "Delete Successfully.", "Fixed Allowance Report", false);
            BindGVTitles();
            LoadTitleDDL();
            BindGVDetails();
        }
        #endregion
        #region "Query String"
        /// <summary>
        /// Enables or disables the setup buttons and grid cells from the user's rights row for this
        /// screen; with no token, no matching row, or neither flag set to "T", nothing is changed.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt = null;
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView newView = new DataView(dt);
                // Filters the user's access table down to this screen's node.
                newView.RowFilter = "NODE_ID = '18020'";

                if (newView != null && newView.Count > 0)
                {
                    // Add and delete rights together enable every button and columns 0 and 2 of
                    // both grids.
                    if (newView[0]["ALLOW_ADD"].ToString() == "T" && newView[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnNewQuery.Enabled = true;
                        btnSaveQuery.Enabled = true;
                        btnSaveGeneral.Enabled = true;
                        AddButton.Enabled = true;
                        btnCancel.Enabled = true;
                        btnDelete.Enabled = true;

                        if (GVDetails.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVDetails.Rows.Count; i++)
                            {
                                GVDetails.Rows[i].Cells[2].Enabled = true;
                                GVDetails.Rows[i].Cells[0].Enabled = true;
                            }
                        }

                        if (GVTitles.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVTitles.Rows.Count; i++)
                            {
                                GVTitles.Rows[i].Cells[2].Enabled = true;
                                GVTitles.Rows[i].Cells[0].Enabled = true;
                            }
                        }
                      
                    }
                    else if (newView[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        // Add right only: delete is disabled, and so are column 2 of GVDetails and
                        // column 0 of GVTitles.
                        btnNewQuery.Enabled = true;
                        btnSaveQuery.Enabled = true;
                        btnSaveGeneral.Enabled = true;
                        AddButton.Enabled = true;
                        btnCancel.Enabled = true;
                        btnDelete.Enabled = false;

                        if (GVDetails.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVDetails.Rows.Count; i++)
                            {
                                GVDetails.Rows[i].Cells[2].Enabled = false;
                            }
                        }

                        if (GVTitles.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVTitles.Rows.Count; i++)
                            {
                                GVTitles.Rows[i].Cells[0].Enabled = false;
                            }
                        }


                    }
                    else if (newView[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        // Delete right only: the add and save buttons are disabled, while cancel,
                        // delete and the delete columns stay enabled.
                        btnNewQuery.Enabled = false;
                        btnSaveQuery.Enabled = false;
                        btnSaveGeneral.Enabled = false;
                        AddButton.Enabled = false;
                        btnCancel.Enabled = true;
                        btnDelete.Enabled = true;

                        if (GVDetails.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVDetails.Rows.Count; i++)
                            {
                                GVDetails.Rows[i].Cells[2].Enabled = true;
                            }
                        }

                        if (GVTitles.Rows.Count > 0)
                        {
                            for (int i = 0; i < GVTitles.Rows.Count; i++)
                            {
                                GVTitles.Rows[i].Cells[0].Enabled = true;
                            }
                        }
                       
                    }
                    
                }


            }
        }
        #endregion
        #endregion

    }
}
