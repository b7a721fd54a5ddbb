/*
 * Builds a union listing report as an Excel or PDF download from the filters a user picks on this
 * page. On the first request the list controls are bound, and any grouping choices saved earlier
 * are restored from a cookie. A PDF or Excel click runs GetValue, then Check, then ExportReport.
 * GetValue fills the shared fields periodObj, cycleObj, reportUtilObj, queryObj, strMonth and
 * strQueryString, which LoadData and CreateReport then read. CreateReport loads data through the
 * report service and, under a static lock, rewrites the template workbook on disk with
 * Aspose.Cells (WriteExcel). It then opens that template in FlexCel, sets report variables and
 * runs the report over the returned tables.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Aspose.Cells;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class UnionListingReport : EPayrollBasePage
    {
        #region Fields

        /// <summary>
        /// Period sent to every service call. Page_Load sets it to the login period, and GetValue
        /// overwrites it with the period chosen in the drop-down before the report is loaded.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Period periodObj;
        private Lorrerex.eSolution.ePayroll.BO.Cycle cycleObj;
        private Lorrerex.eSolution.ePayroll.BO.Profile profileObj;
        private Lorrerex.eSolution.ePayroll.BO.Company companyObj;
        /// <summary>
        /// User, extra, wage and W query fragments read from the session. The employee list binding
        /// and the report load both filter on them.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Query queryObj;
        /// <summary>
        /// Carries the report filters and grouping choices. GetValue creates it, and
        /// GetGenerateFilename, Check, WriteExcel and LoadData read it. Any of those called before
        /// GetValue would find it null.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtilObj;
        private Lorrerex.eSolution.ePayroll.BO.Code codeObj;

        private CompanyBALClient companyBAL;
        private PeriodBALClient periodBAL;
        private CodeBALClient codeBAL;
        private ReportBALClient ReportBAL;
        private AccessToken accesstoken;
        /// <summary>
        /// Static, so it is shared by every request in the application domain. It makes rewriting
        /// and reopening a template file on disk a single step that other requests cannot
        /// interleave with.
        /// </summary>
        private static readonly object templateLock = new object();
        #endregion

        #region Properties
        /// <summary>
        /// Filled by GetValue with "From &lt;first employee&gt; To &lt;last employee&gt;" and
        /// passed to the report as QueryString.
        /// </summary>
        string strQueryString = string.Empty;
        /// <summary>
        /// Slash-joined texts of the selected cycles, such as "End Month/Mid Month". It reaches the
        /// report as the Month variable.
        /// </summary>
        string strMonth = string.Empty;
        /// <summary>
        /// Built by GetCycle into a quoted list of cycle values. Because GetCycle appends to it, it
        /// starts empty on each request only because the page object is new each time.
        /// </summary>
        protected string strCycle = string.Empty;
        /// <summary>
        /// Cookie that keeps the group-by, order-by, page-break and total choices between visits.
        /// GetValue writes it and Page_Load reads it back.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("UnionCookies");
        #endregion

        #region Methods
        /// <summary>
        /// Runs on every request and rebuilds periodObj and queryObj from session data before any
        /// event handler uses them. Controls are bound only on the first request, so selections
        /// made on later postbacks are kept.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            periodObj = new Lorrerex.eSolution.ePayroll.BO.Period();
            queryObj = new Lorrerex.eSolution.ePayroll.BO.Query();

            periodObj.Value = LoginSession.Period;
            queryObj.UQuery = EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            // The session entry is cast straight to EPayrollToken, so this line needs the session
            // to hold that token.
            queryObj.WageQuery = ((EPayrollToken)(Session["EPayrollToken"])).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;

            accesstoken = GetAccessToken();

            // The order matters here. Cycles are preselected before binding, and the cookie is
            // applied only after BindGroupby, so the saved values can match items that already
            // exist in the lists.
            if (!IsPostBack)
            {
                CheckBoxList_AutoSelect();
                BindPeriod();
                BindCompany();
                BindDepartment();
                BindEmployee();
                BindUnion();
                BindGroupby();
                // Each saved flag was stored as bool.ToString(), "True" or "False". The uppercase
                // comparison turns it back into a checkbox state.
                if (Request.Cookies["UnionCookies"] != null)
                {
                    ddlGroupby1.SelectedValue = Request.Cookies["UnionCookies"].Values["ddlGroupby1"];
                    ddlGroupby2.SelectedValue = Request.Cookies["UnionCookies"].Values["ddlGroupby2"];
                    ddlOrderBy.SelectedValue = Request.Cookies["UnionCookies"].Values["ddlOrderBy"];
                    chkGB1PageBrake.Checked = Request.Cookies["UnionCookies"].Values["GB1NewPage"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGB1SubTotal.Checked = Request.Cookies["UnionCookies"].Values["GB1Total"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGB2PageBrake.Checked = Request.Cookies["UnionCookies"].Values["GB2NewPage"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGB2SubTotal.Checked = Request.Cookies["UnionCookies"].Values["GB2Total"].ToString().ToUpper() == "TRUE" ? true : false;
                    chkGrandTotal.Checked = Request.Cookies["UnionCookies"].Values["GrandTotal"].ToString().ToUpper() == "TRUE" ? true : false;
                }
            }
        }

        /// <summary>
        /// Fills the period drop-down from the period service. The PERIOD column is used as both
        /// text and value, and the login period is preselected.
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
        /// Loads the companies for the session country and profile into the multi-select list. Each
        /// item is labelled as name plus bracketed code, and its value is COMPANYCODE.
        /// </summary>
        private void BindCompany()
        {
            profileObj = new Lorrerex.eSolution.ePayroll.BO.Profile();
            profileObj.Country.Name = EPayrollSession.Country;
            profileObj.Code = EPayrollSession.sProfileID;
            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            // Relies on column 0 holding the code and column 1 the name. The label expression and
            // the sort below use those positions, not column names.
            DataTable ds = companyBAL.LoadCompanyCodeAndNameByCountryAndProfileCode(profileObj, accesstoken).Tables[0];
            if (ds.Rows.Count > 0)
            {
                DataColumn col = ds.Columns.Add("DESC_CODE");
                // A DataColumn expression that joins name and code. For example, a row with "Head
                // Office" and "C01" gets the label "Head Office [C01]".
                col.Expression = ds.Columns[1].ColumnName + "+' ['+" + ds.Columns[0].ColumnName + "+']'";
                // Sorts the default view by the name column, so the list shows items
                // alphabetically by name.
                ds.DefaultView.Sort = ds.Columns[1].ColumnName + " ASC";
                // Clears every tick before binding. An untouched list therefore has an empty
                // Value, which GetValue later treats as "all".
                mtsddlCompany.ClickOnCheckAll(false);
                mtsddlCompany.TextFieldName = "DESC_CODE";
                mtsddlCompany.ValueFieldName = "COMPANYCODE";
                mtsddlCompany.DataBind(ds);
            }
        }

        /// <summary>
        /// Binds active codes in category DEP into the department multi-select, in the same
        /// name-plus-code form as the companies. The value is CODE.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new Lorrerex.eSolution.ePayroll.CodeService.CodeBALClient();
            DataTable ds = new DataTable();
            codeObj = new Lorrerex.eSolution.ePayroll.BO.Code();
            codeObj.IsActive = 1;
            codeObj.Category.Code = "DEP";
            ds = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(codeObj, accesstoken).Tables[0];
            if (ds.Rows.Count > 0)
            {
                DataColumn col = ds.Columns.Add("DESC_CODE");
                col.Expression = ds.Columns[1].ColumnName + "+' ['+" + ds.Columns[0].ColumnName + "+']'";
                ds.DefaultView.Sort = ds.Columns[1].ColumnName + " ASC";
                mtsddlDepartment.ClickOnCheckAll(false);
                mtsddlDepartment.TextFieldName = "DESC_CODE";
                mtsddlDepartment.ValueFieldName = "CODE";
                mtsddlDepartment.DataBind(ds);
            }
        }

        /// <summary>
        /// Binds the employees returned for the current queries and period. Each is labelled "NAME
        /// [EMP_NO]" and sorted by name.
        /// </summary>
        private void BindEmployee()
        {
            Lorrerex.eSolution.ePayroll.BO.Employee employeeObj = new Lorrerex.eSolution.ePayroll.BO.Employee();
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.BO.Employee colObj = new Lorrerex.eSolution.ePayroll.BO.Employee();
            colObj.colval = "EMP_NO";
            colObj.coltext = "EMP_NO";
            DataTable dt = employeeBAL.LoadEmployeeCodeAndNamebyQueryandYear(queryObj, periodObj, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn col = dt.Columns.Add("NAME_CODE");
                col.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                mtsddlEmployee.ClickOnCheckAll(false);
                mtsddlEmployee.TextFieldName = "NAME_CODE";
                mtsddlEmployee.ValueFieldName = "EMP_NO";
                mtsddlEmployee.DataBind(dt);
            }            
        }
            
        /// <summary>
        /// Binds the allowance codes for the login period into the union list. Unlike the other
        /// lists it runs with no row-count check, and it sets the control Value to UNION before
        /// binding.
        /// </summary>
        private void BindUnion()
        {
            periodObj.Value = LoginSession.Period;
            AllowanceBALClient allowanceBAL = new AllowanceBALClient();
            DataTable dt = allowanceBAL.LoadByYear(periodObj, accesstoken).Tables[0];
            DataColumn col = dt.Columns.Add("NAME_CODE");
            // Here the label columns are looked up by name (DESC and ALLOW_CODE), but the sort
            // below still uses column position 1.
            col.Expression = dt.Columns["DESC"].ColumnName + "+' ['+" + dt.Columns["ALLOW_CODE"].ColumnName + "+']'";
            dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
            mtsddlUnion.ClickOnCheckAll(false);
            mtsddlUnion.TextFieldName = "NAME_CODE";
            mtsddlUnion.ValueFieldName = "ALLOW_CODE";
            mtsddlUnion.Value = "UNION";
            mtsddlUnion.DataBind(dt);
        }

        /// <summary>
        /// Fills both group-by drop-downs from the same LoadGroupType table, with Desc as text and
        /// Value as value. It then puts a blank item first in each so that no grouping can be
        /// chosen.
        /// </summary>
        private void BindGroupby()
        {
            ReportBAL = new ReportBALClient();
            DataSet ds = new DataSet();

            ds = ReportBAL.LoadGroupType(accesstoken);
            ddlGroupby1.DataTextField = "Desc";
            ddlGroupby1.DataValueField = "Value";
            ddlGroupby1.DataSource = ds.Tables[0];
            // The indices are requested before DataBind, so the selection is applied to the items
            // the binding creates.
            ddlGroupby1.SelectedIndex = 4;
            ddlGroupby1.DataBind();

            ddlGroupby2.DataTextField = "Desc";
            ddlGroupby2.DataValueField = "Value";
            ddlGroupby2.DataSource = ds.Tables[0];
            ddlGroupby2.SelectedIndex = 0;
            ddlGroupby2.DataBind();

            // The blank item's value is "". GetValue and the rest of the page read an empty
            // GroupBy1 or GroupBy2 as no grouping at that level.
            ddlGroupby1.Items.Insert(0, new ListItem("", ""));
            ddlGroupby2.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// When Full Month is ticked, every cycle box in both lists is selected and both lists are
        /// locked. Unticking it clears them all and unlocks them again.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                    ckbCycle2.Items[i].Selected = true;
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = false;
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                    ckbCycle2.Items[i].Selected = false;
                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }
        /// <summary>
        /// obtain the selected cycle values from the checkboxlist
        /// </summary>
        /// <returns>selected cycle values</returns>
        private string GetCycle()
        {
            // Each selected value is followed by "','", so two picks E and M give "E','M','"
            // before trimming.
            string cycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {                
                if (ckbCycle1.Items[i].Selected)
                {
                    cycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += cycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {                
                if (ckbCycle2.Items[i].Selected)
                {
                    cycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    strCycle += cycle;
                }
            }
            // Removes the trailing "','". For example, "E','M','" becomes "E','M", and a single
            // pick "E','" (4 characters) becomes "E". With nothing selected the string is empty
            // and stays empty.
            if (strCycle.Length > 3) strCycle = strCycle.Substring(0, strCycle.Length - 3);
            // Full Month overrides whatever was gathered above with a fixed list of cycle codes.
            if (ckbFullMonth.Checked == true) strCycle = "E','M','S','B','1','2','3','4','5";
            return strCycle;
        }

        /// <summary>
        /// Opens the database through the base page, reads the company profile table and returns
        /// the trimmed COMPANY value of its first row. If the table cannot be opened it returns an
        /// empty string.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string sCompanyName = string.Empty;
            CompanynameAdapter CompanyAdp = new CompanynameAdapter();
            // The adapter fills DbConn's dataset under the table name "CompanyTable", and the next
            // branch reads from it.
            bool bResult = CompanyAdp.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (bResult == false)
            {
                return "";
            }
            else
            {
                // Assumes the table has at least one row. Only this success path calls CloseDB.
                DataRow CompanyTableRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompanyName = CompanyTableRow["COMPANY"].ToString().Trim();
                base.CloseDB();
                return sCompanyName;
            }
        }
        /// <summary>
        /// Ticks the cycle box whose value equals the cycle in the login token, then builds
        /// strMonth from every ticked box in both lists. For example, if the token cycle is E and
        /// its text is "End Month", strMonth becomes "End Month".
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            // The session must hold a LoginToken. Its Cycle is trimmed so that it compares equal
            // to the list item values.
            string sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == sCycle)
                    ckbCycle1.Items[i].Selected = true;
                if (ckbCycle1.Items[i].Selected == true)
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == sCycle)
                    ckbCycle2.Items[i].Selected = true;
                if (ckbCycle2.Items[i].Selected == true)
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
            } 
            // Drops the trailing slash added after the last text. If no box is ticked, strMonth
            // stays empty.
            if (strMonth.Length > 0)
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            if (ckbFullMonth.Checked == true) strMonth = "End Month/Mid Month/Special Period/Bonus Period/Period 1/Period 2/Period 3/Period 4/Period 5";
        }

        /// <summary>
        /// Picks the template by grouping depth: two levels, one level, or none. GetValue moves a
        /// lone second grouping into GroupBy1, so the case of only GroupBy2 being set does not
        /// reach here.
        /// </summary>
        private string GetGenerateFilename()
        {
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                return "Template/UnionListingReport_GB2.xls";
            else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                return "Template/UnionListingReport_GB1.xls";
            else
                return "Template/UnionListingReport.xls";
        }

        /// <summary>
        /// Collects every page choice for the report. It saves the layout options to the cookie,
        /// sets the period and cycles, and turns each multi-select into a quoted list. It also
        /// normalises the group-by fields and rebuilds queryObj and strMonth for this postback.
        /// </summary>
        private void GetValue()
        {
            mycookie.Values["ddlGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlOrderBy"] = ddlOrderBy.SelectedItem.Value.ToString().Trim();
            mycookie.Values["GB1NewPage"] = chkGB1PageBrake.Checked.ToString();
            mycookie.Values["GB1Total"] = chkGB1SubTotal.Checked.ToString();
            mycookie.Values["GB2NewPage"] = chkGB2PageBrake.Checked.ToString();
            mycookie.Values["GB2Total"] = chkGB2SubTotal.Checked.ToString();
            mycookie.Values["GrandTotal"] = chkGrandTotal.Checked.ToString();
            // Marks the cookie Secure only when forms authentication requires SSL and the current
            // request came over HTTPS.
            if (FormsAuthentication.RequireSSL &&
                Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);
            // The period is taken from the item text. BindPeriod used the same column for text and
            // value, so text and value are the same here.
            periodObj.Value = ddlPeriod.SelectedItem.Text;
            cycleObj = new Cycle();
            // GetCycle appends to strCycle. This is the only call made on a button postback.
            cycleObj.sCycle = GetCycle();
            reportUtilObj = new ReportUtility();
            // An empty selection in any list is turned into every item being ticked. The report is
            // then filtered by all companies, departments, employees or unions rather than by
            // none.
            if (mtsddlCompany.Value.Trim() == "")
                mtsddlCompany.ClickOnCheckAll(true);

            if (mtsddlDepartment.Value.Trim() == "")
                mtsddlDepartment.ClickOnCheckAll(true);

            if (mtsddlEmployee.Value.Trim() == "")
                mtsddlEmployee.ClickOnCheckAll(true);

            if (mtsddlUnion.Value.Trim() == "")
                mtsddlUnion.ClickOnCheckAll(true);

            // These hold quoted, comma-joined lists that the report service receives as filters.
            reportUtilObj.Company = ToQuotedList(mtsddlCompany.Value);
            reportUtilObj.DepFrom = ToQuotedList(mtsddlDepartment.Value);
            reportUtilObj.EmpFrom = ToQuotedList(mtsddlEmployee.Value);
            // Strips the quotes and splits, so "E01','E02','E09" gives E01, E02 and E09 and
            // strQueryString "From E01 To E09". With a single employee, both ends are that
            // employee.
            string[] strEmpFrom = reportUtilObj.EmpFrom.ToString().Replace("'", "").Split(new char[] { ',' });
            strQueryString = "From " + strEmpFrom[0] + " To " + strEmpFrom[strEmpFrom.Length - 1];
            reportUtilObj.Paycode = ToQuotedList(mtsddlUnion.Value);
            reportUtilObj.GroupBy1 = ddlGroupby1.SelectedValue;
            reportUtilObj.GroupBy2 = ddlGroupby2.SelectedValue;            
            // If only the second grouping is chosen, it becomes the first and the second is
            // cleared. Templates, WriteExcel and the LastGroup logic all key the outer group on
            // GB1.
            if (reportUtilObj.GroupBy1.Trim() == "" && reportUtilObj.GroupBy2.Trim() != "")
            {
                reportUtilObj.GroupBy1 = ddlGroupby2.SelectedValue;
                reportUtilObj.GroupBy2 = string.Empty;
            }
            reportUtilObj.OrderBy = ddlOrderBy.SelectedItem.Value.ToString().Trim();

            // Rebuilt from the session here as well, because Page_Load's copy may have been
            // replaced and LoadData needs the current queries.
            queryObj = new Lorrerex.eSolution.ePayroll.BO.Query();
            queryObj.UQuery = EMSGlobal.UserQuery();
            queryObj.XQuery = EPayrollSession.XQuery;
            queryObj.WageQuery = ((EPayrollToken)(Session["EPayrollToken"])).SIsWageHIde;
            queryObj.WQuery = EPayrollSession.WQuery;

            // On a button postback strMonth starts empty, since CheckBoxList_AutoSelect runs only
            // on the first request. The loops below build it from the boxes ticked now.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected == true)
                {
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }
                // Trims the last slash, and Full Month then replaces the text with the fixed list
                // of all period names.
                if (strMonth.Length > 0)
                {
                    strMonth = strMonth.Substring(0, strMonth.Length - 1);
                }
                if (ckbFullMonth.Checked == true) strMonth = "End Month/Mid Month/Special Period/Bonus Period/Period 1/Period 2/Period 3/Period 4/Period 5";
        }
        /// <summary>
        /// Turns a comma list from a multi-select into a quoted-list body. It drops the leading
        /// "ALL," entry, doubles any apostrophes and puts "','" between items. For example,
        /// "ALL,C01,O'B" becomes "C01','O''B".
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return value.Replace("ALL,", "").Replace("'", "''").Replace(",", "','");
        }

        /// <summary>
        /// Calls the report service with the period, cycles, filters and queries set by GetValue.
        /// It returns the DataSet whose named tables (such as Result) the template tags and
        /// CreateReport read.
        /// </summary>
        private DataSet LoadData()
        {
            ReportBALClient ReportBAL = new ReportBALClient();
            DataSet dsResult = new DataSet();
            dsResult = ReportBAL.LoadUnionListingReport(periodObj, cycleObj, reportUtilObj, queryObj, accesstoken);
            return dsResult;
        }

        /// <summary>
        /// Rewrites an Aspose.Cells template in place with FlexCel tags and named ranges. It covers
        /// a header row, group bands, a per-employee Sub band, group and grand totals, allowance
        /// summary tables and bank payment rows. Row positions depend on the grouping depth, the
        /// subtotal boxes and whether reportUtilObj.ReportFormat is "D". Format D gives each
        /// employee two rows, so most positions move down by one.
        /// </summary>
        private void WriteExcel_P(string fileName, DataSet ds)
        {
            Workbook workbook = new Workbook();
            workbook.Open(MapPath(fileName));
            Worksheets sheets = workbook.Worksheets;
            Worksheet sheet = sheets[0];
            Cells cells = sheet.Cells;
            Range r;

            // These values are 0-based row indices. cols is the next header column after column 0,
            // and i is the next pay column for the Sub and total tags.
            int cols = 1;
            int Header = 5;
            int HCount = 6;
            int Main = 0;
            int MidRow = 7;
            int Mid = 0;
            int SubRow = 0;
            int SubCount = 0;
            int i = 1;
            int GB2Total = 0;
            int GB2Count = 0;
            int GB1Total = 0;
            int GB1Count = 0;
            int GB1ALWTitle = 0;
            int GTotalRow = 0;
            int GTotalAlwTitle = 0;
            int Bank = 0;
            int PageBreakRow = 0;
            string strGB1Range1 = string.Empty;
            string strGB1Range2 = string.Empty;
            string strGB2Range1 = string.Empty;
            string strGB2Range2 = string.Empty;

            // Removes 500 rows starting at index 5, clearing the old layout below the title rows
            // before the new tags are written.
            cells.DeleteRows(5, 500, true);
            // Layout for two grouping levels. With both subtotals and a non-D format: Main covers
            // rows 6 to 16, Mid rows 7 to 10 and Sub row 8. GB2 totals go at 9 and 10, GB1 totals
            // at 11 and 12, and the GB1 allowance block at 14 to 16. The grand total follows at
            // 18, the allowance totals at 21 to 23 and the bank rows at 25 to 27.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                if (chkGB1SubTotal.Checked && chkGB2SubTotal.Checked)
                {
                    // When the GB2 subtotal is off, GB2Total stays 0 and Mid is one row shorter,
                    // so the GB2 count and GB1 rows move up by one.
                    Main = reportUtilObj.ReportFormat == "D" ? 12 : 11;
                    Mid = reportUtilObj.ReportFormat == "D" ? 5 : 4;
                    GB2Total = reportUtilObj.ReportFormat == "D" ? 10 : 9;
                    GB2Count = reportUtilObj.ReportFormat == "D" ? 11 : 10;
                    GB1Total = reportUtilObj.ReportFormat == "D" ? 12 : 11;
                    GB1Count = reportUtilObj.ReportFormat == "D" ? 13 : 12;
                    GB1ALWTitle = reportUtilObj.ReportFormat == "D" ? 15 : 14;
                }
                else if (chkGB1SubTotal.Checked || chkGB2SubTotal.Checked)
                {
                    Main = reportUtilObj.ReportFormat == "D" ? 12 : 11;
                    if (chkGB2SubTotal.Checked)
                    {
                        Mid = reportUtilObj.ReportFormat == "D" ? 5 : 4;
                        GB2Total = reportUtilObj.ReportFormat == "D" ? 10 : 9;
                        GB2Count = reportUtilObj.ReportFormat == "D" ? 11 : 10;
                        GB1Total = reportUtilObj.ReportFormat == "D" ? 12 : 11;
                        GB1Count = reportUtilObj.ReportFormat == "D" ? 13 : 12;
                    }
                    else
                    {
                        Mid = reportUtilObj.ReportFormat == "D" ? 4 : 3;
                        GB2Count = reportUtilObj.ReportFormat == "D" ? 10 : 9;
                        GB1Total = reportUtilObj.ReportFormat == "D" ? 11 : 10;
                        GB1Count = reportUtilObj.ReportFormat == "D" ? 12 : 11;
                    }
                    GB1ALWTitle = reportUtilObj.ReportFormat == "D" ? 15 : 14;
                }
                else
                {
                    Main = reportUtilObj.ReportFormat == "D" ? 11 : 10;
                    Mid = reportUtilObj.ReportFormat == "D" ? 4 : 3;
                    GB2Count = reportUtilObj.ReportFormat == "D" ? 10 : 9;
                    GB1Total = reportUtilObj.ReportFormat == "D" ? 11 : 10;
                    GB1Count = reportUtilObj.ReportFormat == "D" ? 12 : 11;
                    GB1ALWTitle = reportUtilObj.ReportFormat == "D" ? 14 : 13;
                }

                // These Excel-style references are 1-based. "A15" is row index 14, the non-D
                // GB1ALWTitle row, which the delete-range tags use to remove an empty allowance
                // block.
                SubRow = 8;
                SubCount = reportUtilObj.ReportFormat == "D" ? 2 : 1;
                GTotalRow = reportUtilObj.ReportFormat == "D" ? 19 : 18;
                GTotalAlwTitle = reportUtilObj.ReportFormat == "D" ? 22 : 21;
                Bank = reportUtilObj.ReportFormat == "D" ? 26 : 25;

                strGB1Range1 = "A15";
                strGB1Range2 = "A18";
                strGB2Range1 = "A22";
                strGB2Range2 = "A25";
                PageBreakRow = reportUtilObj.ReportFormat == "D" ? 17 : 16;
            }
            else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                Main = reportUtilObj.ReportFormat == "D" ? 9 : 8;
                SubRow = 7;
                SubCount = reportUtilObj.ReportFormat == "D" ? 2 : 1;
                GB1Total = reportUtilObj.ReportFormat == "D" ? 9 : 8;
                GB1Count = reportUtilObj.ReportFormat == "D" ? 10 : 9;
                GB1ALWTitle = reportUtilObj.ReportFormat == "D" ? 12 : 11;
                GTotalRow = reportUtilObj.ReportFormat == "D" ? 16 : 15;
                GTotalAlwTitle = reportUtilObj.ReportFormat == "D" ? 19 : 18;
                Bank = reportUtilObj.ReportFormat == "D" ? 23 : 22;

                strGB1Range1 = "A12";
                strGB1Range2 = "A15";
                strGB2Range1 = "A19";
                strGB2Range2 = "A22";
                PageBreakRow = reportUtilObj.ReportFormat == "D" ? 14 : 13;
            }
            else
            {
                // Layout with no grouping. There is no Main or Mid band. Sub starts at row 6, the
                // totals follow at 7 and 8, and the grand total is at row 10.
                SubRow = 6;
                SubCount = reportUtilObj.ReportFormat == "D" ? 2 : 1;
                GB1Total = reportUtilObj.ReportFormat == "D" ? 8 : 7;
                GB1Count = reportUtilObj.ReportFormat == "D" ? 9 : 8;
                GTotalRow = reportUtilObj.ReportFormat == "D" ? 11 : 10;
                GTotalAlwTitle = reportUtilObj.ReportFormat == "D" ? 14 : 13;
                Bank = reportUtilObj.ReportFormat == "D" ? 18 : 17;

                strGB2Range1 = "A14";
                strGB2Range2 = "A17";
            }

            // A range named "__X__" is a FlexCel band that repeats once per row of table X. Here
            // one row of Header column tags starts at column 1, after the "BASIC" label in column
            // 0.
            r = sheet.Cells.CreateRange(Header, 1, 1, ds.Tables["Header"].Columns.Count);
            r.Name = "__Header__";
            cells[Header, 0].PutValue("BASIC", true);
            cells[Header, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
            cells[Header, 0].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            cells[Header, 0].Style.Font.IsBold = true;

            // Writes one right-aligned, bold, underlined <#Header.column> tag per Header column,
            // moving one column to the right each time.
            for (int iCol = 0; iCol < ds.Tables["Header"].Columns.Count; iCol++)
            {                
                cells[Header, cols].PutValue("<#Header." + ds.Tables["Header"].Columns[iCol].ToString().Trim() + ">", true);
                cells[Header, cols].Style.HorizontalAlignment = TextAlignmentType.Right;
                cells[Header, cols].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                cells[Header, cols].Style.Font.IsBold = true;
                cols++;
            }

            // The Main band wraps every nested row for each outer group, so it is only defined
            // when some grouping exists.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) || !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                r = sheet.Cells.CreateRange(HCount, 0, Main, ds.Tables["Result"].Columns.Count);
                r.Name = "__Main__";
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                cells[HCount, 0].PutValue("<#Main.GB1>", true);
                cells[HCount, 0].Style.Font.IsBold = true;
            }
                
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {                
                cells[HCount + 1, 0].PutValue("<#Mid.GB2>", true);
                cells[HCount + 1, 0].Style.Font.IsBold = true;
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                r = sheet.Cells.CreateRange(MidRow, 0, Mid, ds.Tables["Result"].Columns.Count);
                r.Name = "__Mid__";
            }
            
            // The Sub band repeats per employee row. SubCount is 2 in format D, so each employee
            // takes two rows.
            r = sheet.Cells.CreateRange(SubRow, 0, SubCount, ds.Tables["Result"].Columns.Count);
            r.Name = "__Sub__";

            // Walks the Result columns. Identity and group columns (EMP_NO, EMP_NAME, BASIC, GB1,
            // GB2) get no column of their own. Every other column is a pay code and gets a tag in
            // column i of the Sub, subtotal and grand-total rows.
            for (int i1 = 0; i1 < ds.Tables["Result"].Columns.Count; i1++)
            {              
                if ((ds.Tables["Result"].Columns[i1].ToString().Trim() == "EMP_NO") ||
                    (ds.Tables["Result"].Columns[i1].ToString().Trim() == "EMP_NAME") ||
                    (ds.Tables["Result"].Columns[i1].ToString().Trim() == "BASIC") ||
                    (ds.Tables["Result"].Columns[i1].ToString().Trim() == "GB1") ||
                    (ds.Tables["Result"].Columns[i1].ToString().Trim() == "GB2"))
                {
                    // In format D, reaching the BASIC column moves SubRow down one, so tags
                    // written after it use the shifted row.
                    if (reportUtilObj.ReportFormat == "D" && ds.Tables["Result"].Columns[i1].ToString().Trim() == "BASIC")
                        SubRow++;
                }
                else
                {
                    // Format D puts employee number and name on the first row and BASIC plus the
                    // pay code values on the row below. The other format puts everything on one
                    // row.
                    if (reportUtilObj.ReportFormat == "D")
                    {
                        cells[SubRow, 0].PutValue("<#Sub.EMP_NO>", true);
                        cells[SubRow, 1].PutValue("<#Sub.EMP_NAME>", true);
                        cells[SubRow + 1, 0].PutValue("<#Sub.BASIC>", true);
                        cells[SubRow + 1, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[SubRow + 1, i].PutValue("<#Sub." + ds.Tables["Result"].Columns[i1].ToString().Trim() + ">", true);
                        cells[SubRow + 1, i].Style.HorizontalAlignment = TextAlignmentType.Right;
                    }
                    else
                    {
                        cells[SubRow, 0].PutValue("<#Sub.BASIC>", true);
                        cells[SubRow, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[SubRow, i].PutValue("<#Sub." + ds.Tables["Result"].Columns[i1].ToString().Trim() + ">", true);
                        cells[SubRow, i].Style.HorizontalAlignment = TextAlignmentType.Right;
                    }

                    // With two levels and the GB2 subtotal on, GB2Total sums the Sub band.
                    // GB1Total is made its own band fed by the GB1Total table. Otherwise, with a
                    // GB1 subtotal, the GB1 row sums the Sub band directly.
                    if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) &&
                        !string.IsNullOrEmpty(reportUtilObj.GroupBy2) &&
                        (chkGB2SubTotal.Checked && !string.IsNullOrEmpty(reportUtilObj.GroupBy2)))
                    {
                        cells[GB2Total, 0].PutValue("<#Aggregate(sum;Sub.BASIC)>", true);
                        cells[GB2Total, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB2Total, 0].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[GB2Total, i].PutValue("<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[i1].ToString().Trim() + ")>", true);
                        cells[GB2Total, i].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB2Total, i].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

                        r = sheet.Cells.CreateRange(GB1Total, 0, 1, ds.Tables["Result"].Columns.Count);
                        r.Name = "__GB1Total__";
                        cells[GB1Total, 0].PutValue("<#GB1Total.BASIC>", true);
                        cells[GB1Total, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB1Total, 0].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[GB1Total, i].PutValue("<#GB1Total." + ds.Tables["Result"].Columns[i1].ToString().Trim() + ">", true);
                        cells[GB1Total, i].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB1Total, i].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    }
                    else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && chkGB1SubTotal.Checked)
                    {
                        cells[GB1Total, 0].PutValue("<#Aggregate(sum;Sub.BASIC)>", true);
                        cells[GB1Total, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB1Total, 0].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[GB1Total, i].PutValue("<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[i1].ToString().Trim() + ")>", true);
                        cells[GB1Total, i].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB1Total, i].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    }

                    // With no grouping but the GB1 subtotal ticked, GB1Total (row 7 or 8) becomes
                    // a plain sum of all Sub rows.
                    if (string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2) && chkGB1SubTotal.Checked)
                    {
                        cells[GB1Total, 0].PutValue("<#Aggregate(sum;Sub.BASIC)>", true);
                        cells[GB1Total, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB1Total, 0].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                        cells[GB1Total, i].PutValue("<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[i1].ToString().Trim() + ")>", true);
                        cells[GB1Total, i].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells[GB1Total, i].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    }

                    // Each group count is a one-cell band fed by the GB2Count or GB1Count table,
                    // showing that table's Total field.
                    if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                    {
                        r = sheet.Cells.CreateRange(GB2Count, 0, 1, 1);
                        r.Name = "__GB2Count__";
                        cells[GB2Count, 0].PutValue("Total Employee : <#GB2Count.Total>", true);
                        cells[GB2Count, 0].Style.Font.IsBold = true;
                    }

                    if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
                    {
                        r = sheet.Cells.CreateRange(GB1Count, 0, 1, 1);
                        r.Name = "__GB1Count__";
                        cells[GB1Count, 0].PutValue("Total Employee : <#GB1Count.Total>", true);
                        cells[GB1Count, 0].Style.Font.IsBold = true;
                    }

                    // With no grouping the count comes from the Sub band's row count rather than
                    // from a count table.
                    if (string.IsNullOrEmpty(reportUtilObj.GroupBy1) && string.IsNullOrEmpty(reportUtilObj.GroupBy2))
                    {
                        cells[GB1Count, 0].PutValue("Total Employee : <#Sub.#RowCount>", true);
                        cells[GB1Count, 0].Style.Font.IsBold = true;
                    }

                    // The grand total is a band over the GTotal table, with a thin line above and
                    // a double line below. The row after it shows the TotalEmp table's employee
                    // count.
                    r = sheet.Cells.CreateRange(GTotalRow, 0, 1, ds.Tables["GTotal"].Columns.Count);
                    r.Name = "__GTotal__";
                    cells[GTotalRow, 0].PutValue("<#GTotal.BASIC>", true);
                    cells[GTotalRow, 0].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells[GTotalRow, 0].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cells[GTotalRow, 0].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                    cells[GTotalRow, i].PutValue("<#GTotal." + ds.Tables["Result"].Columns[i1].ToString().Trim() + ">", true);
                    cells[GTotalRow, i].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells[GTotalRow, i].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cells[GTotalRow, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;

                    r = sheet.Cells.CreateRange(GTotalRow + 1, 0, 1, 1);
                    r.Name = "__TotalEmp__";
                    cells[GTotalRow + 1, 0].PutValue("Total Employee : <#TotalEmp.Total>", true);
                    cells[GTotalRow + 1, 0].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cells[GTotalRow + 1, 0].Style.Font.IsBold = true;

                    // Only pay-code columns advance i, so the first pay code lands in column 1,
                    // the next in column 2, and so on.
                    i++;
                }
            }

            // Per-group allowance and deduction summary. A 3-row title band holds a 1-row GB1ALW
            // detail band, and a sum of GB1ALW.Total sits below it.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                //GB1 allowances/deductions table
                r = sheet.Cells.CreateRange(GB1ALWTitle, 0, 3, ds.Tables["GB1ALW"].Columns.Count);
                r.Name = "__GB1ALWTitle__";
                r = sheet.Cells.CreateRange(GB1ALWTitle + 1, 0, 1, ds.Tables["GB1ALW"].Columns.Count);
                r.Name = "__GB1ALW__";
                cells[GB1ALWTitle, 0].PutValue("<#GB1ALWTitle.Title>", true);
                cells[GB1ALWTitle, 0].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                cells[GB1ALWTitle, 0].Style.Font.IsBold = true; cells[GB1ALWTitle + 1, 0].PutValue("<#GB1ALW.PAYCODE>", true);
                cells[GB1ALWTitle + 1, 1].PutValue("<#GB1ALW.Total>", true);
                cells[GB1ALWTitle + 2, 1].PutValue("<#Aggregate(sum;GB1ALW.Total)>", true);
                cells[GB1ALWTitle + 2, 1].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                // If the GB1ALW table has no rows, this tag deletes the template block given by
                // strGB1Range1 to strGB1Range2.
                cells[GB1ALWTitle + 2, 2].PutValue("<#if(<#GB1ALW.#RowCount> = 0;<#delete range(" + strGB1Range1 + ":" + strGB1Range2 + ";__)>;)>", true);
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) || !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                // Writes a conditional page break only when the GB1 page-break box is ticked. The
                // break is skipped when the current GB1 equals LastGroup, the highest GB1 value
                // that CreateReport passes in.
                cells[PageBreakRow, 0].PutValue(chkGB1PageBrake.Checked ? "<#if(AND(trim(<#LastGroup>) = trim(<#Main.GB1>),trim(<#PagingGB1>)=\"P\");\" \";<#page break>;)>" : "", true);
            }
            
            // Grand allowance summary, built the same way as the GB1 block from the GTotalAlw
            // table. Its delete range uses the strGB2Range pair.
            r = sheet.Cells.CreateRange(GTotalAlwTitle, 0, 3, ds.Tables["GTotalAlw"].Columns.Count);
            r.Name = "__GTotalAlwTitle__";
            r = sheet.Cells.CreateRange(GTotalAlwTitle + 1, 0, 1, ds.Tables["GTotalAlw"].Columns.Count);
            r.Name = "__GTotalAlw__";
            cells[GTotalAlwTitle, 0].PutValue("<#GTotalAlwTitle.Title>", true);
            cells[GTotalAlwTitle, 0].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            cells[GTotalAlwTitle, 0].Style.Font.IsBold = true;
            cells[GTotalAlwTitle + 1, 0].PutValue("<#GTotalAlw.PAYCODE>", true);
            cells[GTotalAlwTitle + 1, 1].PutValue("<#GTotalAlw.Total>", true);
            cells[GTotalAlwTitle + 2, 1].PutValue("<#Aggregate(sum;GTotalAlw.Total)>", true);
            cells[GTotalAlwTitle + 2, 1].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            cells[GTotalAlwTitle + 2, 2].PutValue("<#if(<#GTotalAlw.#RowCount> = 0;<#delete range(" + strGB2Range1 + ":" + strGB2Range2 + ";__)>;)>", true);

            // Three labelled payment rows whose values come from the Bank table's Positive,
            // Negative and Total fields in column 3.
            r = sheet.Cells.CreateRange(Bank, 0, 3, ds.Tables["Bank"].Columns.Count + 2);
            r.Name = "__Bank__";
            cells[Bank, 0].PutValue("Payment By Bank/Cheque/Cash", true);
            cells[Bank + 1, 0].PutValue("Negative Payment", true);
            cells[Bank + 2, 0].PutValue("Total Payment", true);
            cells[Bank, 3].PutValue("<#Bank.Positive>", true);
            cells[Bank + 1, 3].PutValue("<#Bank.Negative>", true);
            cells[Bank + 2, 3].PutValue("<#Bank.Total>", true);
            cells[Bank + 2, 3].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            cells[Bank, 0].Style.Font.IsBold = true;
            cells[Bank + 1, 0].Style.Font.IsBold = true;
            cells[Bank + 2, 0].Style.Font.IsBold = true;

            // Saves over the template file itself, so the next reader of that path sees this
            // layout.
            workbook.Save(MapPath(fileName));
        }

        /// <summary>
        /// Rewrites a template with a Sub detail row and optional total row and page break. Header
        /// tags start at column 4, under a merged ALLOWANCE title, and a FESTIVE CODE heading
        /// follows the last header column.
        /// </summary>
        private void WriteExcel_A(string fileName, DataSet ds)
        {
            Workbook workbook = new Workbook();
            workbook.Open(MapPath(fileName));
            Worksheets sheets = workbook.Worksheets;
            Worksheet sheet = sheets[0];
            Cells cells = sheet.Cells;
            Range r;

            int header = 4;
            int hCell = 4;
            int hCount = 5;
            int cellCount = 0;
            int main = 7;
            int total = 3;
            int totalCol = 8;
            
            // Clears the first 100 columns of the header, header-label, detail and total rows
            // (indices 4, 5, 7 and 8) and unmerges the header row from column 4. This removes
            // values and borders left by an earlier run.
            for (int i = 0; i < 100; i++)
            {
                cells[header, i].PutValue("", true);
                r = sheet.Cells.CreateRange(header, 4, 1, 100);
                r.UnMerge();
                cells[hCount, i].PutValue("", true);
                cells[hCount, i].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                cells[main, i].PutValue("", true);
                cells[totalCol, i].PutValue("", true);
                cells[totalCol, i].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
            }

            // Header tags go in row 5 from column 4. When the loop ends, hCell points at the first
            // free column, where FESTIVE CODE is written.
            for (int j = 0; j < ds.Tables["Header"].Columns.Count; j++)
            {                
                cells[hCount, hCell].PutValue("<#Header." + ds.Tables["Header"].Columns[j].ToString().Trim() + ">", true);
                cells[hCount, hCell].Style.HorizontalAlignment = TextAlignmentType.Right;
                cells[hCount, hCell].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                hCell++;
            }

            // The title covers exactly as many columns as the Header table has. For example, 3
            // header columns merge columns 4 to 6.
            cells[header, 4].PutValue("ALLOWANCE", true);
            r = sheet.Cells.CreateRange(header, 4, 1, ds.Tables["Header"].Columns.Count);
            r.Merge();
            cells[header, 4].Style.HorizontalAlignment = TextAlignmentType.Center;

            cells[hCount, hCell].PutValue("FESTIVE CODE", true);
            cells[hCount, hCell].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

            // C9 is row index 8, the same row as totalCol.
            cells["C9"].PutValue(chkGB1SubTotal.Checked ? "Total :" : "", true);

            // Every Result column except EMP_TYPE and FESTIVAL_ADVANCE gets a <#Sub.column> tag in
            // row 7 in order. For Result columns at index 4 or more, a sum tag is also placed in
            // row 8 from column 3 onward, but only when the GB1 subtotal is ticked.
            for (int row1 = 0; row1 < ds.Tables["Result"].Columns.Count; row1++)
            {
                if ((ds.Tables["Result"].Columns[row1].ToString().Trim() == "EMP_TYPE") ||
                    (ds.Tables["Result"].Columns[row1].ToString().Trim() == "FESTIVAL_ADVANCE"))
                { }
                else
                {
                    cells[main, cellCount].PutValue("<#Sub." + ds.Tables["Result"].Columns[row1].ToString().Trim() + ">", true);
                    cells[main, cellCount].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cellCount++;

                    // row1 counts skipped columns too, so which columns get totals depends on
                    // their position in the Result table, not on cellCount.
                    if (row1 >= 4)
                    {
                        cells[totalCol, total].Style.Borders[BorderType.TopBorder].LineStyle = chkGB1SubTotal.Checked ? CellBorderType.Thin : CellBorderType.None;
                        cells[totalCol, total].PutValue(chkGB1SubTotal.Checked ? "<#Aggregate(sum;Sub." + ds.Tables["Result"].Columns[row1].ToString().Trim() + ")>" : "", true);
                        cells[totalCol, total].Style.HorizontalAlignment = TextAlignmentType.Right;
                        total++;
                    }
                }
            }

            // A9 is the total row. The break compares LastGroup with Main.EMP_TYPE rather than
            // GB1.
            cells["A9"].PutValue(chkGB1PageBrake.Checked ? "<#if(AND(trim(<#LastGroup>) = trim(<#Main.EMP_TYPE>),trim(<#PagingGB1>)=\"P\");\" \";<#page break>;)>" : "", true);

            workbook.Save(MapPath(fileName));
        }

        /// <summary>
        /// Rewrites the chosen template in place for FlexCel. It names the Main, Mid, GB1Total and
        /// GTotal bands over columns A to N. It then writes sub-total labels, totals and page-break
        /// tags into the rows that match the grouping depth and the ticked boxes.
        /// </summary>
        private void WriteExcel(string fileName)
        {
            Workbook workbook = new Workbook();
            workbook.Open(MapPath(fileName));
            Worksheets sheets = workbook.Worksheets;
            Worksheet sheet = sheets[0];
            Cells cells = sheet.Cells;
            // Removes 500 rows from index 8, clearing any total rows left by an earlier layout
            // before new ones are placed.
            cells.DeleteRows(8, 500, true);
            Range r;
            int Main = 5;
            int Main1 = 0;
            int Mid = 6;
            int Mid1 = 0;
            int count = 0;
            int GB2Row = 0;
            int nTotal = 0;
            // The style of J1 in the template is copied onto each total cell in column I, before
            // bold and borders are applied.
            Aspose.Cells.Style style = cells["J1"].GetStyle();

            // Row indices for two levels: Main covers rows 5 to 9 and Mid rows 6 to 8. The GB2
            // subtotal is at 8 and the GB1 subtotal at 9. The grand total is at 11 when the GB1
            // subtotal is ticked and at 10 otherwise.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                Main1 = 5;
                Mid1 = 3;
                GB2Row = 8;
                count = 9;
                if (chkGB1SubTotal.Checked && chkGB2SubTotal.Checked)
                    nTotal = 11;
                else if (chkGB1SubTotal.Checked || chkGB2SubTotal.Checked)
                    nTotal = chkGB1SubTotal.Checked == true ? 11 : 10;
                else
                    nTotal = 10;
            }
            else if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                // One level: Main covers rows 5 to 7 and the GB1 subtotal is row 7. The grand
                // total is at 9 with the GB1 subtotal and 8 without it. With no grouping the grand
                // total is at row 6.
                Main1 = 3;
                Mid1 = 3;
                count = 7;
                nTotal = chkGB1SubTotal.Checked == true ? 9 : 8;
            }
            else
                nTotal = 6;

            // The GB1Total band is only named when the subtotal is ticked. Otherwise row count
            // stays a plain row inside Main.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                r = sheet.Cells.CreateRange(Main, 0, Main1, 14);
                r.Name = "__Main__";
                if (chkGB1SubTotal.Checked == true)
                {
                    r = sheet.Cells.CreateRange(count, 0, 1, 14);
                    r.Name = "__GB1Total__";
                }
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                r = sheet.Cells.CreateRange(Mid, 0, Mid1, 14);
                r.Name = "__Mid__";
            }
            // Without Grand Total ticked, no GTotal band is named, and the loop below writes empty
            // text and no borders on that row.
            if (chkGrandTotal.Checked == true)
            {
                r = sheet.Cells.CreateRange(nTotal, 0, 1, 14);
                r.Name = "__GTotal__";
            }

            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy1))
            {
                if (chkGB1PageBrake.Checked == true)
                    cells[count, 0].PutValue(chkGB1SubTotal.Checked == true ? ddlGroupby1.SelectedItem.Text + " Sub Total:<#if(AND(trim(<#LastGroup>) = trim(<#Main.GB1>),trim(<#PagingGB1>)=\"P\");\" \";<#page break>;)>" : "<#if(AND(trim(<#LastGroup>) = trim(<#Main.GB1>),trim(<#PagingGB1>)=\"P\");\" \";<#page break>;)>", true);
                else
                    cells[count, 0].PutValue(chkGB1SubTotal.Checked == true ? ddlGroupby1.SelectedItem.Text + " Sub Total:" : "", true);
                
                // When the subtotal is off, an empty string is written, so no stale tag remains
                // from an earlier layout.
                cells[count, 8].PutValue(chkGB1SubTotal.Checked == true ? "<#GB1Total.Total>" : "", true);
                cells[count, 8].SetStyle(style);
                r = sheet.Cells.CreateRange(count, 8, 1, 2);
                r.Merge();
                cells[count, 8].Style.Font.IsBold = true;
                for (int icol = 0; icol < 10; icol++)
                    cells[count, icol].Style.Borders[BorderType.TopBorder].LineStyle = chkGB1SubTotal.Checked == true ? CellBorderType.Thin : CellBorderType.None;
            }

            // The GB2 subtotal uses a plain <#page break>, with no last-group check, and sums
            // Sub.AMT_EE instead of reading a totals table.
            if (!string.IsNullOrEmpty(reportUtilObj.GroupBy2))
            {
                if (chkGB2PageBrake.Checked == true)
                    cells[GB2Row, 0].PutValue(chkGB2SubTotal.Checked == true ? ddlGroupby2.SelectedItem.Text + " Sub Total:<#page break>" : "<#page break>", true);
                else
                    cells[GB2Row, 0].PutValue(chkGB2SubTotal.Checked == true ? ddlGroupby2.SelectedItem.Text + " Sub Total:" : "", true);
                
                cells[GB2Row, 8].PutValue(chkGB2SubTotal.Checked == true ? "<#Aggregate(sum;Sub.AMT_EE)>" : "", true);
                cells[GB2Row, 8].SetStyle(style);
                r = sheet.Cells.CreateRange(GB2Row, 8, 1, 2);
                r.Merge();
                cells[GB2Row, 8].Style.Font.IsBold = true;
                for (int icol = 0; icol < 10; icol++)
                    cells[GB2Row, icol].Style.Borders[BorderType.TopBorder].LineStyle = chkGB2SubTotal.Checked == true ? CellBorderType.Thin : CellBorderType.None;
            }

            for (int icol = 0; icol < 10; icol++)
            {
                cells[nTotal, 0].PutValue(chkGrandTotal.Checked == true ? "Grand Total" : "", true);
                cells[nTotal, 8].PutValue(chkGrandTotal.Checked == true ? "<#GTotal.Total>" : "", true);
                cells[nTotal, 8].SetStyle(style);
                r = sheet.Cells.CreateRange(nTotal, 8, 1, 2);
                r.Merge();
                cells[nTotal, 8].Style.Font.IsBold = true;
                cells[nTotal, 8].Style.Borders[BorderType.TopBorder].LineStyle = chkGrandTotal.Checked == true ? CellBorderType.Thin : CellBorderType.None;
                cells[nTotal, 8].Style.Borders[BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked == true ? CellBorderType.Double : CellBorderType.None;
                cells[nTotal, icol].Style.Borders[BorderType.TopBorder].LineStyle = chkGrandTotal.Checked == true ? CellBorderType.Thin : CellBorderType.None;
                cells[nTotal, icol].Style.Borders[BorderType.BottomBorder].LineStyle = chkGrandTotal.Checked == true ? CellBorderType.Double : CellBorderType.None;
            }

            // Overwrites the template on disk. CreateReport reopens it while still holding
            // templateLock.
            workbook.Save(MapPath(fileName));
        }

        /// <summary>
        /// Produces the filled FlexCel workbook, or null after showing a message. It picks the
        /// template, loads data, rewrites and opens the template under the lock, sets the report
        /// variables and runs FlexCelReport. Any exception is caught and reported to the user
        /// rather than thrown.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // The true argument lets this XlsFile overwrite files.
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string filename = GetGenerateFilename();
                if (!string.IsNullOrEmpty(filename))
                {
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dsResult = new DataSet();
                        // Data is loaded before taking the lock, so slow service calls do not hold
                        // other requests out of the template.
                        dsResult = LoadData();
                        // Rewriting and reopening must happen together. The workbook is read into
                        // memory here, so the disk file can change after the lock is released
                        // without affecting this report.
                        lock (templateLock)
                        {
                            WriteExcel(filename);
                            if (dsResult != null)
                                xls.Open(MapPath(filename));
                        }
                        // A null DataSet is reported using DbConn's error message.
                        if (dsResult != null)
                        {
                            companyBAL = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
                            fr.AddTable(dsResult);

                            // These values fill the template's variable tags, such as company
                            // name, period name, the current date and time, cycle texts, group
                            // names and the user ID.
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("MonthAndYear", periodObj.MonthName + " " + periodObj.Year);
                            fr.SetValue("Days", DateTime.Now.Day.ToString());
                            fr.SetValue("Months", DateTime.Now.Month.ToString());
                            fr.SetValue("Years", DateTime.Now.Year.ToString());
                            fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                            fr.SetValue("Month", strMonth);
                            fr.SetValue("Groupby1", ddlGroupby1.SelectedItem.Text.ToString().Trim());
                            fr.SetValue("Groupby2", ddlGroupby2.SelectedItem.Text.ToString().Trim());
                            fr.SetValue("QueryString", strQueryString);
                            fr.SetValue("QuerySelection", !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL");
                            fr.SetValue("UserId", EPayrollSession.sUserId);
                            fr.SetValue("Month", strMonth);
                            // "P" marks a ticked page-break box. The page-break tags written by
                            // WriteExcel compare PagingGB1 against it.
                            fr.SetValue("PagingGB1", chkGB1PageBrake.Checked == true ? "P" : "");
                            fr.SetValue("PagingGB2", chkGB2PageBrake.Checked == true ? "P" : "");
                            // LastGroup is the highest GB1 in sort order. For example, groups A, B
                            // and C give "C", so the page-break tag skips the break after group C.
                            // An empty Result gives an empty LastGroup.
                            if (dsResult.Tables["Result"].Rows.Count > 0)
                            {
                                dsResult.Tables["Result"].DefaultView.Sort = "GB1";
                                fr.SetValue("LastGroup", dsResult.Tables["Result"].DefaultView[dsResult.Tables["Result"].Rows.Count - 1]["GB1"].ToString());
                            }
                            else
                                fr.SetValue("LastGroup", "");
                            fr.Run(xls);
                            return xls;
                        }
                        else
                        {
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
                // An out-of-memory failure is spotted by its message text. It forces a garbage
                // collection and asks the user to narrow the range. Any other error shows its own
                // message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Output choice for ExportReport. PDF is implicitly 2.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF
        }

        /// <summary>
        /// Builds the report and streams it as an attachment named UnionListingReport.xls or .pdf.
        /// If CreateReport returns null, the page is left as is and its message is shown.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Autofits every row on every sheet before saving, using an adjustment
                            // factor of 1.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(ms);
                            ms.Position = 0;
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=UnionListingReport.xls");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(ms.ToArray());
                            Response.Flush();
                            // Response.End stops the rest of the page lifecycle, so only the file
                            // reaches the browser.
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Standard PDF fonts are replaced with fonts available for
                                // embedding.
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheet indices start at 1, so this exports the first
                                // sheet.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                pdf.BeginExport(ms);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                ms.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=UnionListingReport.pdf");
                                Response.AddHeader("Content-Length", ms.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(ms.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects two grouping levels that use the same field, by showing an alert and returning
        /// false. An empty level never matches.
        /// </summary>
        private bool Check()
        {
            if(!string.IsNullOrEmpty(reportUtilObj.GroupBy1) && !string.IsNullOrEmpty(reportUtilObj.GroupBy2)
                && reportUtilObj.GroupBy1.ToString().Trim() == reportUtilObj.GroupBy2.ToString().Trim())
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                return false;
            }
            return true;
        }
        #endregion
        #region Control Events

        /// <summary>
        /// GetValue runs first because Check and the export read what it sets, and the cookie is
        /// saved even when Check fails.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            GetValue();
            if (Check())
                ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Same sequence as the PDF button, with Excel output.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            GetValue();
            if (Check())
                ExportReport(ReportFormat.Excel);
        }
        #endregion

    }
}
