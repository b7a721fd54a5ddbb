/*
 * Builds the cost centre allocation payroll report page. On first load it fills the period,
 * employee, department, cost centre, group-by and cycle selectors. Each button postback first
 * reads those selections through GetPageValue, then CreateReport fills a FlexCel template with the
 * DataSet from LoadData. GetPageValue must run first, because LoadData reads the cycle codes,
 * employee list, range lists and report settings it stores in the page's fields. LoadData splits
 * each employee's pay amounts across that employee's cost centre allocation rows and returns
 * header, payroll and grand total tables. Preview shows the workbook in the page viewer, while the
 * Excel and PDF buttons stream it as a download.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.OleDb;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll;
using System.Diagnostics;
using Lorrerex.eSolution.Class;
using System.Web;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.CustomizeReport
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class CostCenterAllocationReport : EPayrollBasePage
    {
        /// <summary>
        /// Fetched again on every request in Page_Load and passed to each service call that loads
        /// dropdown data.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Holds the selected period value. Page_Load sets it from ddlPeriod, BindDDLPeriod
        /// overwrites it with the login period, and CreateReport prints its Value as the report's
        /// PERIOD.
        /// </summary>
        private Period period;
        private User user = new User();
        /// <summary>
        /// SQL filter fragments (UQuery, XQuery, WQuery) rebuilt in Page_Load on every request and
        /// appended unchanged to the employee and zero-pay queries in LoadData.
        /// </summary>
        private Query query = new Query();
        /// <summary>
        /// Cycle codes filled by GetPageValue: sCycle as a plain comma list and cCycles as the
        /// inner part of a quoted SQL IN list.
        /// </summary>
        private Cycle cycle = new Cycle();
        /// <summary>
        /// Created fresh by GetPageValue. Its GroupBy1, GroupBy2, ReportType and ReportFormat drive
        /// the Group By checks in the button handlers and the footer placement.
        /// </summary>
        private ReportUtility reportUtil;

        private Code code = new Code();
        private CodeService.CodeBALClient codeBAL;
        private EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();
        private Company company;
        /// <summary>
        /// Readable summary of the department range and first group-by, set by GetPageValue only
        /// when both department boxes have text.
        /// </summary>
        private string strQueryString;
        /// <summary>
        /// Slash-separated texts of the ticked cycle boxes, or "Full Months", built by
        /// GetPageValue.
        /// </summary>
        private string strMonth = string.Empty;
        private CompanyService.CompanyBALClient companyBAL = new CompanyService.CompanyBALClient();

        private PeriodService.PeriodBALClient periodBAL = new PeriodService.PeriodBALClient();
        private ReportService.ReportBALClient ReportBAL = new ReportService.ReportBALClient();

        /// <summary>
        /// Filled by GetPageValue. periodlst holds the selected period twice and emplst holds the
        /// From and To employee numbers. deplst and cstlst each hold one entry whose Code is an SQL
        /// IN list built from the department or cost centre range.
        /// </summary>
        private List<Period> periodlst = new List<Period>();
        private List<Employee> emplst = new List<Employee>();
        private List<Department> deplst = new List<Department>();
        private List<CostCentre> cstlst = new List<CostCentre>();

        /// <summary>
        /// Quoted, comma-separated employee numbers between the two employee dropdowns, such as
        /// 'E01', 'E02', used in IN (...) clauses throughout LoadData. It stays empty when the
        /// range holds only blank values, and LoadData then skips the paycode lookup.
        /// </summary>
        protected string sEmp = string.Empty;

        /// <summary>
        /// Set by LoadData to the number of real Alw amount columns, counted before the padding
        /// columns are added.
        /// </summary>
        private int iTTRowCount = 0;

        /// <summary>
        /// Supplies the footer text that GetFooterMessageStyle writes into the sheet.
        /// </summary>
        ReportFooterMsgAdapter FooterMsg=new ReportFooterMsgAdapter();

        /// <summary>
        /// Output chosen by ExportReport: Excel saves an .xlsx stream and PDF renders through
        /// FlexCelPdfExport. The value also picks the download's file extension and content type.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Runs on every request. The access token, company, period and query filters are rebuilt
        /// each time because a new page object serves each request and the button handlers read
        /// them. Controls are filled only on the first load, so postbacks keep the user's
        /// selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            company = new Company();
            company.Code = EPayrollSession.sCompanyCode;

            period = new Period();
            period.Value = ddlPeriod.SelectedValue;

            // The mapping pairs EMPLOYEE.COMPANY_CODE and EMPLOYEE.COMPANYCODE with
            // EMPSERV.COMPANY. LoadData later rewrites EMPSERV to P when it reuses this fragment
            // against the P_HTRX alias.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            // The session must hold an EPayrollToken here; its XQuery is appended to the report
            // SQL as it stands.
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WQuery = ReportEngine.HideWage();

            if (!Page.IsPostBack)
            {
                ListItemCollection toAdd = new ListItemCollection();

                // Malaysia and Indonesia get a single landscape layout with value "1". Other
                // countries get portrait ("1") and portrait two lines ("2"). They also get the
                // customized landscape layout ("3") when the report type is "D" and the session's
                // company customisation matches the enum value checked here.
                if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                {
                    toAdd.Add(new ListItem("LANDSCAPE", "1"));
                }
                else
                {
                    toAdd.Add(new ListItem("PORTRAIT", "1"));
                    toAdd.Add(new ListItem("PORTRAIT 2 LINES", "2"));
                    if (ddlReportType.SelectedValue == "D" && EPayrollSession.Customize_Company == EPayrollSession.CompanyCustomize.ZENDETEC.ToString())
                    {
                        toAdd.Add(new ListItem("LANDSCAPE - CUSTOMIZED", "3"));
                    }
                }

                ddlReportFormat.DataSource = toAdd;
                ddlReportFormat.DataTextField = "Text";
                ddlReportFormat.DataValueField = "Value";
                ddlReportFormat.DataBind();

                // That customisation also makes "3" the default format; every other session starts
                // on "1", which each branch above adds.
                if (EPayrollSession.Customize_Company == EPayrollSession.CompanyCustomize.ZENDETEC.ToString())
                {
                    ddlReportFormat.SelectedValue = "3";
                }
                else
                {
                    ddlReportFormat.SelectedValue = "1";
                }

                // Starts on the criteria form with the viewer and export buttons hidden.
                divMain.Visible = true;
                ObjectControl(false);
                // BindDDLPeriod must run before empddlDatabinding, which reads
                // ddlPeriod.SelectedValue to choose the employees of that period.
                BindDDLPeriod();
                empddlDatabinding();
                BindDepartment();
                BindCostCentre();
                BindGroupby();
                CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// Shows or hides the result-side controls (export buttons, back button, FlexCel viewer) as
        /// a group. Callers toggle divMain the opposite way, so either the criteria form or the
        /// result is visible.
        /// </summary>
        protected void ObjectControl(bool b)
        {
            btnExportExcel.Visible = b;
            btnExportPDF.Visible = b;
            btnShowDialog.Visible = b;

            FlexCelAspViewer1.Visible = b;
        }

        /// <summary>
        /// Fills ddlPeriod from the period service, using the login period both as the lookup key
        /// and as the preselected entry.
        /// </summary>
        protected void BindDDLPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodService.PeriodBALClient();

            // period.Value is replaced by the login period here; Page_Load sets it again from
            // ddlPeriod on every request.
            period.Value = LoginSession.Period;
            ds = periodBAL.BindDDLPeriod(period, accesstoken);

            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";

            // The list control keeps a SelectedValue set before DataBind and applies it once the
            // items exist.
            ddlPeriod.SelectedValue = LoginSession.Period;

            ddlPeriod.DataBind();
        }

        /// <summary>
        /// Fills both employee range dropdowns with the employee numbers returned for the selected
        /// period. The service call uses the same company, access and wage-hiding filters as the
        /// report. The default range runs from the first to the last employee.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal ws = new EMSGlobal();
            Query WebQ = new Query();
            WebQ.UQuery = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            WebQ.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            WebQ.IsHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WebQ.WageQuery = ReportEngine.HideWage();
            // Uses the period already bound by BindDDLPeriod.
            WebQ.Period = ddlPeriod.SelectedValue.Trim();

            EmployeeService.EmployeeBALClient EmployeeBAL = new EmployeeService.EmployeeBALClient();
            EmpServService.EmpServBALClient EmpServBAL = new EmpServService.EmpServBALClient();

            AccessToken Atoken = GetAccessToken();
            DataTable dt = new DataTable();
            dt = EmpServBAL.LoadEmployeeForDropdownList(WebQ, Atoken).ToTable();

            if (dt.Rows.Count > 0)
            {
                // The first two columns are renamed whatever the service called them, so the loop
                // below can read EMP_NO. Only the number is shown in the lists, not the name.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                // Two separate item lists are built because shared ListItem objects would share
                // their Selected flag, so picking in one box would change the other. Each item is
                // built from text only, so its Value equals the trimmed employee number that
                // GetPageValue later quotes into sEmp.
                List<ListItem> Emp = new List<ListItem>();
                List<ListItem> Emp2 = new List<ListItem>();
                foreach (DataRow row in dt.Rows)
                {
                    Emp.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                    Emp2.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(Emp.ToArray());
                ddlToEmployee.Items.AddRange(Emp2.ToArray());
                // The From list is also kept in session under "PayrollEmployeeList" when it has
                // entries.
                if (Emp.Count > 0) Session["PayrollEmployeeList"] = Emp;
            }

            // GetPageValue builds sEmp from the index range between these two selections, so these
            // defaults cover every employee in the list.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, a blank item keeps SelectedItem non-null for GetPageValue;
                // its empty value adds nothing to sEmp.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Loads department codes (category "DEP") with IsActive set to -1 and binds the same table
        /// to the From and To boxes. Preselecting the first and last entries makes the default
        /// range the whole list.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new CodeService.CodeBALClient();

            DataTable dt = new DataTable();
            code = new Code();
            code.IsActive = -1;

            code.Category.Code = "DEP";
            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {

                // DESC_CODE is a computed column joining the first two columns. With display by
                // code and a row of "D01" and "Finance" it reads "D01 [Finance]", otherwise
                // "Finance [D01]". Binding a DataTable goes through its DefaultView, so the list
                // follows this sort on the leading part.
                DataColumn desc = dt.Columns.Add("DESC_CODE");

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    desc.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    desc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                }

                // The item value is the CODE column, which EMSGlobal.SetFromToQuery turns into the
                // range list used by LoadData.
                ddlDepartmentFrom.DataSource = dt;
                ddlDepartmentFrom.DataTextField = "DESC_CODE";
                ddlDepartmentFrom.DataValueField = "CODE";
                ddlDepartmentFrom.DataBind();

                ddlDepartmentTo.DataSource = dt;
                ddlDepartmentTo.DataTextField = "DESC_CODE";
                ddlDepartmentTo.DataValueField = "CODE";
                ddlDepartmentTo.DataBind();

                ddlDepartmentFrom.SelectedIndex = 0;
                ddlDepartmentTo.SelectedIndex = ddlDepartmentTo.Items.Count - 1;
            }
            else
            {
                // An empty category still gets one blank item in each box, so SelectedItem is not
                // null when GetPageValue reads it.
                ddlDepartmentFrom.Items.Insert(0, new ListItem("", ""));
                ddlDepartmentTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Same steps as BindDepartment but for cost centre codes (category "CST"). These feed
        /// ddlCostCentreFrom/To and the COSTCTR.COST_CENTRE filter in LoadData.
        /// </summary>
        protected void BindCostCentre()
        {
            codeBAL = new CodeService.CodeBALClient();

            DataTable dt = new DataTable();
            code = new Code();
            code.IsActive = -1;

            code.Category.Code = "CST";
            dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn desc = dt.Columns.Add("DESC_CODE");

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    desc.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    desc.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                }

                ddlCostCentreFrom.DataSource = dt;
                ddlCostCentreFrom.DataTextField = "DESC_CODE";
                ddlCostCentreFrom.DataValueField = "CODE";
                ddlCostCentreFrom.DataBind();

                ddlCostCentreTo.DataSource = dt;
                ddlCostCentreTo.DataTextField = "DESC_CODE";
                ddlCostCentreTo.DataValueField = "CODE";
                ddlCostCentreTo.DataBind();

                ddlCostCentreFrom.SelectedIndex = 0;
                ddlCostCentreTo.SelectedIndex = ddlCostCentreTo.Items.Count - 1;
            }
            else
            {
                ddlCostCentreFrom.Items.Insert(0, new ListItem("", ""));
                ddlCostCentreTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Binds the group types from the report service and preselects "CST". The blank item added
        /// afterwards lets the user choose no grouping, which the Preview and PDF handlers reject
        /// when the second level is also empty.
        /// </summary>
        private void BindGroupby()
        {
            ReportBAL = new ReportService.ReportBALClient();
            DataSet dsGrpByRt = new DataSet();

            dsGrpByRt = ReportBAL.LoadGroupType(accesstoken);

            ddlGroupby1.DataTextField = "Desc";
            ddlGroupby1.DataValueField = "Value";
            ddlGroupby1.DataSource = dsGrpByRt.Tables[0];
            ddlGroupby1.SelectedValue = "CST";
            ddlGroupby1.DataBind();
            // Inserting after DataBind keeps the "CST" item selected, because the selection
            // travels with the item rather than its index.
            ddlGroupby1.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Ticks every cycle box, in either list, whose value equals the cycle stored in the login
        /// token, so the form starts on the user's current cycle.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string strCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == strCycle)
                    ckbCycle1.Items[i].Selected = true;
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == strCycle)
                    ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Collects all criteria into the page's fields for LoadData and the handlers. It appends
        /// to cycle, strMonth, the lists and sEmp rather than resetting them, so it runs once per
        /// request; each button handler calls it before building the report.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();

            string s = "";

            // Each ticked box adds its value plus a comma to sCycle, and its value plus ',' to
            // cCycles, so the result can sit inside IN ('...'). With boxes E and M ticked, cCycles
            // becomes E','M',' and sCycle becomes E,M, before trimming.
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    cycle.sCycle += ckbCycle1.Items[i].Value.ToString() + ",";
                    strMonth += ckbCycle1.Items[i].Text.ToString() + "/";

                    s = ckbCycle1.Items[i].Value.ToString() + "','";
                    cycle.cCycles += s;
                }
            }

            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    cycle.sCycle += ckbCycle2.Items[i].Value.ToString() + ",";
                    strMonth += ckbCycle2.Items[i].Text.ToString() + "/";

                    s = ckbCycle2.Items[i].Value.ToString() + "','";
                    cycle.cCycles += s;
                }
            }

            // Drops the final three characters ',' so E','M',' becomes E','M, which LoadData wraps
            // as IN ('E','M'). A single pick such as M',' is four characters long, passes the test
            // and becomes M.
            if (cycle.cCycles.Length > 3)
            {
                cycle.cCycles = cycle.cCycles.Substring(0, cycle.cCycles.Length - 3);
            }

            // Drops the trailing comma from sCycle.
            if (cycle.sCycle.Length != 0)
            {
                cycle.sCycle = cycle.sCycle.Substring(0, cycle.sCycle.Length - 1);
            }

            // Full month replaces whatever was ticked with all nine cycle codes, in both forms.
            if (ckbFullMonth.Checked)
            {
                cycle.sCycle = "E,M,S,B,1,2,3,4,5";
                cycle.cCycles = "E','M','S','B','1','2','3','4','5";
            }

            user = new User();
            user.UserID = EPayrollSession.sUserId;

            // The same period is stored as both the first and the second entry.
            periodlst.Add(new Period());
            periodlst[periodlst.Count - 1].Value = ddlPeriod.SelectedItem.Text.Trim();

            periodlst.Add(new Period());
            periodlst[periodlst.Count - 1].Value = ddlPeriod.SelectedItem.Text.Trim();

            // emplst[0] and emplst[1] are the From and To employee numbers; the zero-pay CTE in
            // LoadData uses them as an EMPCODE >= and <= range.
            emplst.Add(new Employee());
            emplst[emplst.Count - 1].Value = ddlFromEmployee.SelectedItem.Text.ToString().Trim();

            emplst.Add(new Employee());
            emplst[emplst.Count - 1].Value = ddlToEmployee.SelectedItem.Text.ToString().Trim();

            // EMSGlobal.SetFromToQuery builds each Code from the two boxes; LoadData inserts it
            // inside IN (...) for the department and cost centre filters.
            deplst.Add(new Department());
            deplst[deplst.Count - 1].Code = EMSGlobal.SetFromToQuery(ddlDepartmentFrom, ddlDepartmentTo);

            cstlst.Add(new CostCentre());
            cstlst[cstlst.Count - 1].Code = EMSGlobal.SetFromToQuery(ddlCostCentreFrom, ddlCostCentreTo);

            // Removes the trailing slash from the month text.
            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }
            if (ckbFullMonth.Checked)
                strMonth = "Full Months";

            // The group-by label is upper-cased, with "COST CENTRE" spelled "COST CENTER"; a blank
            // selection gives an empty GroupBy1.
            reportUtil.GroupBy1 = ddlGroupby1.SelectedItem.Text.ToUpper() == "COST CENTRE" ? "COST CENTER" : ddlGroupby1.SelectedItem.Text.ToUpper();

            // A second grouping level is cleared when no first level is chosen.
            if (reportUtil.GroupBy1.Trim() == "" && reportUtil.GroupBy2.Trim() != "")
            {
                reportUtil.GroupBy2 = string.Empty;
            }

            reportUtil.OrderBy = ddlOrderBy.SelectedItem.Value.ToString().Trim();
            reportUtil.ReportType = ddlReportType.SelectedValue;
            reportUtil.ExportFlag = "0";
            // PrintZeroPayEmployee takes the same checkbox that makes LoadData exclude zero-pay
            // employees.
            reportUtil.PrintZeroPayEmployee = chkExcludeZero.Checked;
            reportUtil.ReportName = "Cost_Center_Allocation";
            reportUtil.ReportFormat = ddlReportFormat.SelectedValue;
            reportUtil.Country = EPayrollSession.Country;

            Lorrerex.eSolution.ePayroll.Core.BaseAdapter ba = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();
            // Reads the multi_level_costctr setup parameter of the ePayroll module through
            // BaseAdapter.
            reportUtil.multi_level_costctr = ba.LoadSetupParam("multi_level_costctr", "ePayroll");

            if (ddlDepartmentFrom.SelectedItem.Text != "" && ddlDepartmentTo.SelectedItem.Text != "")
                strQueryString = "Query : ALL plus ( Department.From " + ddlDepartmentFrom.SelectedItem.Text
                                                + " To " + ddlDepartmentTo.SelectedItem.Text
                                                + " by "+reportUtil.GroupBy1+")";

            // "T" only when the session's currency mode is "multi" and
            // sMultiCurrencyFollowLocalAmt is not "1"; otherwise "F".
            reportUtil.MultiCurrencyFAMOUNT = (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && EPayrollSession.sMultiCurrencyFollowLocalAmt != "1") == true ? "T" : "F";
            // The employee range is taken by list position, starting from whichever box holds the
            // smaller index, so a To entry above the From entry gives the same range. With indices
            // 2 to 4 holding A1, A2 and O'B, sEmp becomes 'A1', 'A2', 'O''B', with apostrophes
            // doubled for SQL.
            if (ddlFromEmployee.SelectedIndex <= ddlToEmployee.SelectedIndex)
            {
                for (int i = ddlFromEmployee.SelectedIndex; i <= ddlToEmployee.SelectedIndex; i++)
                {
                    sEmp += !string.IsNullOrEmpty(ddlFromEmployee.Items[i].Value) ? "'" + ddlFromEmployee.Items[i].Value.Replace("'", "''") + "'" : "";

                    // A separator follows every entry except the one at the end index, including
                    // entries whose empty value added nothing.
                    sEmp += i != ddlToEmployee.SelectedIndex ? ", " : "";
                }
            }
            else
            {
                for (int i = ddlToEmployee.SelectedIndex; i <= ddlFromEmployee.SelectedIndex; i++)
                {
                    sEmp += !string.IsNullOrEmpty(ddlToEmployee.Items[i].Value) ? "'" + ddlToEmployee.Items[i].Value.Replace("'", "''") + "'" : "";

                    sEmp += i != ddlFromEmployee.SelectedIndex ? ", " : "";
                }
            }
        }

        /// <summary>
        /// Returns a fixed .xlsx template path, relative to the page and resolved with MapPath by
        /// CreateReport. The layout and report type selections do not change it.
        /// </summary>
        private string GetGenerateFilename()
        {
            return "../CustomizeReport/Template/CostCenterReportDSV_BY2_5_5_0.xlsx";
        }

        /// <summary>
        /// Builds the report DataSet. HeaderTable has one row per amount column label. PayrollTable
        /// has one row per employee and cost centre allocation, with amount columns Alw1 onward.
        /// GTotal holds the column totals. It opens the connection at the start and closes it at
        /// the end, and it needs GetPageValue to have filled sEmp, cycle, emplst, deplst and
        /// cstlst.
        /// </summary>
        private DataSet LoadData()
        {
            OpenDB();

            DataSet ds = new DataSet();

            DataTable HeaderTable = new DataTable();
            DataTable PayrollTable = new DataTable();
            DataTable GTotalTable = new DataTable();

            DataTable dt = new DataTable();
            DataTable dtTemp = new DataTable();

            HeaderTable.Clear();
            DataRow drHeader = null;

            string sSQL = "";
            string sTempSQL = "";
            // sMonth receives the period value minus its last two characters, and sYear the part
            // after its first four. For a six-character period these are the year and the month,
            // the order DaysInMonth(year, month) expects. With year part 2024 and month part 02,
            // DaysInMonth gives 29, and the effective-date cutoff is built as year-month-29.
            string sMonth = ddlPeriod.SelectedValue.Substring(0, ddlPeriod.SelectedValue.Length - 2);
            string sYear = ddlPeriod.SelectedValue.Remove(0, 4);
            int iLastDateNum = DateTime.DaysInMonth(int.Parse(sMonth), int.Parse(sYear));

            bool blnResult = new bool();

            // When zero-pay employees are excluded, sTempSQL holds a WITH ZEROEMP common table
            // expression that the employee query is later appended to. It lists employees whose
            // summed GROSS_WAGE, positive ALLOW (paycodes containing BONU left out), negative
            // ALLOW, NETT_WAGE and BASIC are all zero for the period and cycles. Amounts pass
            // through Query.Decrypt with DbConn.IsEncrypt. Trial-run rows and the listed paycodes
            // are left out.
            if (chkExcludeZero.Checked)
            {
                sTempSQL = "WITH ZEROEMP\r\n AS \r\n" +
                                "( \r\n" +
                                "    SELECT * FROM\r\n" +
                                "    (\r\n" +
                                "       SELECT EMPCODE,SUM(GROSS_WAGE)GROSS_WAGE,SUM(TOTAL_ALLOWANCE)TOTAL_ALLOWANCE,\r\n" +
                                "       SUM(TOTAL_DEDUCTION)TOTAL_DEDUCTION,SUM(NETT_WAGE)NETT_WAGE,SUM([BASIC])[BASIC] \r\n" +
                                "       FROM\r\n" +
                                "       (\r\n" +
                                "           SELECT DISTINCT P.EMPCODE,\r\n" +
                                "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", DbConn.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'GROSS_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) GROSS_WAGE,\r\n" +
                                "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", DbConn.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE>0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_ALLOWANCE,\r\n" +
                                "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", DbConn.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND TRANSTYPE = 'ALLOW' AND AMT_EE< 0 AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) TOTAL_DEDUCTION,\r\n" +
                                "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", DbConn.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'NETT_WAGE' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) NETT_WAGE,\r\n" +
                                "           (SELECT ISNULL(SUM(" + Query.Decrypt("AMT_EE", DbConn.IsEncrypt) + "),0) FROM P_HTRX WHERE EMPCODE = P.EMPCODE AND PAYCODE = 'BASIC' AND PERIOD = P.PERIOD AND CYCLE=P.CYCLE AND TRIAL_RUN=P.TRIAL_RUN) [BASIC]\r\n" +
                                "           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + period.Year + "'\r\n" +
                                "           WHERE EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
                                "           AND P.PERIOD='" + period.Value + "'\r\n" +
                                "           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                                "           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')\r\n" +
                                "           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";

                // The employee bounds come from emplst by value, not from sEmp, and the department
                // list comes from deplst.
                sTempSQL += "           AND P.EMPCODE >= '" + emplst[0].Value.Replace("'", "''") + "' AND P.EMPCODE <= '" + emplst[1].Value.Replace("'", "''") + "' \r\n" +
                               "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + deplst[0].Code + ")";
                // UQuery's EMPSERV references are rewritten to P, so the company filter applies to
                // the P_HTRX alias inside the CTE.
                sTempSQL += "and P.CYCLE in ('" + cycle.cCycles + "') " + query.WQuery + query.UQuery.Replace("EMPSERV", "P") + query.XQuery +
                                    "        )A\r\n" +
                                    "       GROUP BY EMPCODE\r\n" +
                                    "    )Result\r\n" +
                                    "WHERE (GROSS_WAGE = 0 AND TOTAL_ALLOWANCE = 0 AND TOTAL_DEDUCTION = 0 AND NETT_WAGE = 0 AND [BASIC]=0)\r\n" +
                                    ")";
            }
            #region HEADER
            {
                // HeaderTable and dtTemp are built in step. Row k of HeaderTable holds the label
                // shown for an amount column, and row k of dtTemp holds the paycode key used to
                // fetch it. Both map to PayrollTable column Alw(k+1), so any new column must add a
                // row to both tables and a column, in the same order.
                HeaderTable.Columns.Add("HEADER", typeof(string));

                dtTemp = HeaderTable.Clone();
            }
            #endregion

            #region Employee
            {
                // Fixed employee detail columns, filled per allocation row; the amount columns
                // Alw1 onward are appended after these as headers are added.
                PayrollTable.Columns.Add("EMPNO", typeof(string));              //Col 1
                PayrollTable.Columns.Add("EMPNAME", typeof(string));
                PayrollTable.Columns.Add("HDATE", typeof(string));
                PayrollTable.Columns.Add("TDATE", typeof(string));
                PayrollTable.Columns.Add("DEPTCODE", typeof(string));
                PayrollTable.Columns.Add("CATECODE", typeof(string));
                PayrollTable.Columns.Add("SECTCODE", typeof(string));
                PayrollTable.Columns.Add("COSTCODE", typeof(string));
                PayrollTable.Columns.Add("COSTALLOCATION", typeof(double));
                PayrollTable.Columns.Add("OCCUCODE", typeof(string));
                PayrollTable.Columns.Add("JOBGRADE", typeof(string));
                PayrollTable.Columns.Add("BSALARY", typeof(double));
                PayrollTable.Columns.Add("PSALARY", typeof(double));
            }
            #endregion

            #region Add Into Payroll Table

            // Finds each paycode with a non-zero employee or employer amount for the selected
            // employees, period and cycles, leaving out trial runs and WAGES rows. PCB is unioned
            // in even at zero amount. With sEmp empty the query is skipped, dt stays empty and the
            // report uses the fixed columns only.
            if (!string.IsNullOrEmpty(sEmp))
            {
                sSQL = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue +
                           " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + cycle.cCycles + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES'" +
                           "AND PAYCODE NOT IN ('PCB')\r\n" +
                           " UNION\r\n " +
                           "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue +
                           " AND CYCLE IN ('" + cycle.cCycles + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES'" +
                           " AND PAYCODE ='PCB'";

                // A failing query throws, and CreateReport's catch shows the message.
                blnResult = DbConn.FillTable(sSQL, false, ref dt);
                if (!blnResult) { throw new Exception(DbConn.ErrMsg); }
            }

            // ttRowCount counts amount columns as they are added; each new column is named Alw
            // followed by the new count.
            int ttRowCount = 0;
            iTTRowCount = ttRowCount;

            // When paycodes were found, the groups are added in this order: unpaid leave or
            // absence types, overtime, shift, rest day, allowances, deductions, then the fourteen
            // fixed columns. The else branch adds the same fixed columns alone.
            if (dt.Rows.Count > 0)
            {
                #region Non Allowance
                // For these transaction types the paycode itself is both the label and the key.
                DataRow[] dr = dt.Select("TRANSTYPE IN ('NPL_DAY','NPL_HOUR','ABSENT')");

                if (dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        drHeader = HeaderTable.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        HeaderTable.Rows.Add(drHeader);
                        drHeader = dtTemp.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        dtTemp.Rows.Add(drHeader);

                        ttRowCount += 1;
                        PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));
                    }
                }

                dr = dt.Select("TRANSTYPE IN ('OVERTIME')");
                if (dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        drHeader = HeaderTable.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        HeaderTable.Rows.Add(drHeader);
                        drHeader = dtTemp.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        dtTemp.Rows.Add(drHeader);

                        ttRowCount += 1;
                        PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));
                    }
                }

                dr = dt.Select("TRANSTYPE IN ('SHIFT')");
                if (dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        drHeader = HeaderTable.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        HeaderTable.Rows.Add(drHeader);
                        drHeader = dtTemp.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        dtTemp.Rows.Add(drHeader);

                        ttRowCount += 1;
                        PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));
                    }
                }

                dr = dt.Select("TRANSTYPE IN ('RESTDAY')");
                if (dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        drHeader = HeaderTable.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        HeaderTable.Rows.Add(drHeader);
                        drHeader = dtTemp.NewRow();
                        drHeader["HEADER"] = dr[i][0].ToString().Trim();
                        dtTemp.Rows.Add(drHeader);

                        ttRowCount += 1;
                        PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));
                    }
                }
                #endregion

                #region Allowance Add
                // Allowance columns are the ALLOW paycodes, other than PCB, with a non-negative
                // employee amount. Deductions below are the ALLOW paycodes with a negative
                // employee amount, so a paycode with rows of both signs gets one column in each
                // group.
                sSQL = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND (AMT_EE <> 0 OR AMT_ER <> 0) " +
                            "AND CYCLE IN('" + cycle.cCycles + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' " +
                            "AND TRANSTYPE IN ('ALLOW') AND (AMT_EE >= 0) AND PAYCODE <> 'PCB'";

                // A failed open only records ErrMsg; the code goes on to read the named table from
                // DbConn.dbDataSet.
                blnResult = DbConn.OpenTable(sSQL, false, "FindAlwCode");
                if (!blnResult) { ErrMsg = DbConn.ErrMsg; }

                if (DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count; i++)
                    {
                        DataRow dr2 = DbConn.dbDataSet.Tables["FindAlwCode"].Rows[i];
                        string sDesc = string.Empty;

                        // The label is the ALLOWNCE description for the period's year, taken from
                        // the first four characters of the period. A missing row or a blank
                        // description falls back to the paycode.
                        sSQL = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + dr2["PAYCODE"].ToString().Trim().Replace("'", "''") +
                               "' AND YEAR = " + ddlPeriod.SelectedValue.Substring(0, 4);
                        blnResult = DbConn.OpenTable(sSQL, false, "FindAlwDesc");
                        if (!blnResult) { ErrMsg = DbConn.ErrMsg; }

                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                sDesc = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                sDesc = dr2["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            sDesc = dr2["PAYCODE"].ToString().Trim();
                        }

                        // The label goes to HeaderTable and the raw paycode to dtTemp, keeping the
                        // two tables aligned.
                        drHeader = HeaderTable.NewRow();
                        drHeader["HEADER"] = sDesc;
                        HeaderTable.Rows.Add(drHeader);
                        drHeader = dtTemp.NewRow();
                        drHeader["HEADER"] = dr2["PAYCODE"].ToString().Trim();
                        dtTemp.Rows.Add(drHeader);

                        ttRowCount += 1;
                        PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                        // Each lookup table is removed from the shared DbConn.dbDataSet after use,
                        // so the next OpenTable with the same name starts from a fresh table. The
                        // outer list is removed once its loop ends.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwCode"]);
                #endregion

                #region Deduction Add
                // Same steps as the allowance block, for ALLOW rows with AMT_EE below zero.
                sSQL = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue + " AND(AMT_EE <> 0 OR AMT_ER <> 0) " +
                            "AND CYCLE IN('" + cycle.cCycles + "') AND EMPCODE IN (" + sEmp + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' " +
                            "AND TRANSTYPE IN ('ALLOW') AND (AMT_EE < 0) AND PAYCODE <> 'PCB'";

                blnResult = DbConn.OpenTable(sSQL, false, "FindDedCode");
                if (!blnResult) { ErrMsg = DbConn.ErrMsg; }

                if (DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count; i++)
                    {
                        DataRow dr2 = DbConn.dbDataSet.Tables["FindDedCode"].Rows[i];
                        string sDesc = string.Empty;

                        sSQL = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + dr2["PAYCODE"].ToString().Trim().Replace("'", "''") +
                               "' AND YEAR = " + ddlPeriod.SelectedValue.Substring(0, 4);
                        blnResult = DbConn.OpenTable(sSQL, false, "FindAlwDesc");
                        if (!blnResult) { ErrMsg = DbConn.ErrMsg; }

                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                sDesc = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                sDesc = dr2["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            sDesc = dr2["PAYCODE"].ToString().Trim();
                        }

                        drHeader = HeaderTable.NewRow();
                        drHeader["HEADER"] = sDesc;
                        HeaderTable.Rows.Add(drHeader);
                        drHeader = dtTemp.NewRow();
                        drHeader["HEADER"] = dr2["PAYCODE"].ToString().Trim();
                        dtTemp.Rows.Add(drHeader);

                        ttRowCount += 1;
                        PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindDedCode"]);
                #endregion

                #region Fix Add
                // Fixed columns follow the dynamic ones. Keys ending _1 and _2 name the same
                // contribution, and the fill loop maps both to one paycode. It reads the employee
                // amount (AMT_EE) for _1 and the employer amount (AMT_ER) for _2.
                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "Gross Wage";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "GROSS_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EPF Employee";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EPF_EMP_1";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "SOCSO Employee";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "SOCSO_EMP_1";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EIS Employee";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EIS_EMP_1";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "Monthly Income Tax Deduction";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "PCB";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "Nett Wage";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "NETT_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EPF Employer";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EPF_EMP_2";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "SOCSO Employer";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "SOCSO_EMP_2";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EIS Employer";

                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EIS_EMP_2";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                // HRD is read from AMT_ER in the fill loop, like the _2 employer columns.
                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "HRD";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "HRD";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EPF WAGE";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EPF_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "SOCSO WAGE";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "SOCSO_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EIS WAGE";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EIS_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                // BANK_AMT is summed from BANKTRX rather than P_HTRX in the fill loop.
                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "BANK AMOUNT";

                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "BANK_AMT";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                #endregion
            }
            else
            {
                #region Fix Add (only return fixed add to template)
                // With no paycodes found, the same fourteen fixed columns are still added, so the
                // header always holds at least these.
                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "Gross Wage";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "GROSS_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EPF Employee";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EPF_EMP_1";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "SOCSO Employee";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "SOCSO_EMP_1";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EIS Employee";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EIS_EMP_1";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "Monthly Income Tax Deduction";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "PCB";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "Nett Wage";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "NETT_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EPF Employer";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EPF_EMP_2";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "SOCSO Employer";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "SOCSO_EMP_2";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EIS Employer";

                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EIS_EMP_2";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "HRD";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "HRD";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "EPF WAGE";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EPF_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "SOCSO WAGE";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "SOCSO_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
         
                drHeader["HEADER"] = "EIS WAGE";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "EIS_WAGE";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));

                drHeader = HeaderTable.NewRow();
                drHeader["HEADER"] = "BANK AMOUNT";
                HeaderTable.Rows.Add(drHeader);
                drHeader = dtTemp.NewRow();
                drHeader["HEADER"] = "BANK_AMT";
                dtTemp.Rows.Add(drHeader);

                ttRowCount += 1;
                PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));
                #endregion
            }

            #region Remaining data will lost when insert into template if total fix and dynamic column more than 151
            // iTTRowCount keeps the count of real columns, and the loop pads PayrollTable with
            // empty Alw columns up to 150. With 20 real columns, Alw21 to Alw150 are added. With
            // more than 150, nothing is added here and no column is removed.
            iTTRowCount = ttRowCount;

            if (ttRowCount < 151)
            {
                for (int i = ttRowCount; i < 150; i++)
                {
                    ttRowCount += 1;
                    PayrollTable.Columns.Add("Alw" + ttRowCount.ToString(), typeof(double));
                }
            }
            #endregion
            #endregion

            HeaderTable.TableName = "HeaderTable";
            ds.Tables.Add(HeaderTable);

            // Employee rows and totals are built only when paycodes were found; otherwise
            // PayrollTable stays empty and GTotal gets placeholder rows.
            if (dt.Rows.Count > 0)
            {
                // dt is replaced by the employee allocation rows; the paycode list it held is no
                // longer needed, since dtTemp keeps the keys.
                dt = new DataTable();

                string selectcmd = string.Empty;

                string selectOrderCmd = string.Empty;
                // The primary sort is employee number or name. Within an employee, rows follow
                // EMP_PROS.COST_CENTRE and then D_PERCENT descending. The Sort ID step below
                // relies on each employee's rows being next to each other.
                if (ddlOrderBy.SelectedValue == "EMP_NO")
                {
                    selectOrderCmd = "EMPLOYEE.EMP_NO,";
                }
                else
                {
                    selectOrderCmd = "EMPLOYEE.EMP_NAME,";
                }

                // A department or cost centre range narrower than the whole list limits the employees
                // and allocations listed.
                string sRangeFilter = (ddlDepartmentFrom.SelectedIndex > 0 || ddlDepartmentTo.SelectedIndex < ddlDepartmentTo.Items.Count - 1 ? "AND EMPLOYEE.DEPARTMENT_CODE IN (" + deplst[0].Code + ") " : "") +
                    (ddlCostCentreFrom.SelectedIndex > 0 || ddlCostCentreTo.SelectedIndex < ddlCostCentreTo.Items.Count - 1 ? "AND COSTCTR.COST_CENTRE IN (" + cstlst[0].Code + ") " : "");

                // Both queries return one row per employee per COSTCTR allocation with a non-zero
                // percentage for the period. Each row is joined to the latest EMP_PROS record
                // effective on or before the period's last day. They differ only by the ZEROEMP
                // prefix and the NOT IN (ZEROEMP) filter used when zero-pay employees are
                // excluded.
                if (chkExcludeZero.Checked)
                {
                    sSQL = sTempSQL +
                    "\r\nSELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CASE WHEN EMPLOYEE.NEW_IC<> NULL THEN EMPLOYEE.NEW_IC WHEN \r\n" +
                        "EMPLOYEE.NEW_IC <> '' THEN EMPLOYEE.NEW_IC ELSE EMPLOYEE.PASSPORT_NO END AS NRIC,EMPLOYEE.DEPARTMENT_CODE, \r\n" +
                        "EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.TERMINATION_DATE, \r\n" +
                        "EMPLOYEE.IS_SEMI_MTH, PAY_EFFECTIVE_DATE,\r\n" +
                        "EMP_PROS.DEPARTMENT, EMP_PROS.COST_CENTRE, EMP_PROS.SECTION,\r\n" +
                        "EMP_PROS.JOBGRADE, EMP_PROS.CATEGORY, EMP_PROS.OCCUPATION,\r\n" +
                        "EMP_PROS.NEW_SALARY, COSTCTR.D_PERCENT, COSTCTR.COST_CENTRE [CST_CODE]\r\n" +
                    "FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO\r\n" +
                    "INNER JOIN COSTCTR ON COSTCTR.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                    "INNER JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO\r\n" +
                    "WHERE PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sMonth + "-" + sYear + "-" + iLastDateNum.ToString() + "')\r\n" +
                    "AND COSTCTR.PERIOD = '" + ddlPeriod.SelectedValue + "' AND COSTCTR.D_PERCENT != 0 \r\n" +
                    "AND EMPLOYEE.EMP_NO IN(" + sEmp + ") \r\n" +
                    sRangeFilter + "\r\n" +
                    "AND EMPLOYEE.EMP_NO NOT IN (SELECT DISTINCT EMPCODE FROM ZEROEMP) " + query.XQuery + query.UQuery + query.WQuery + "\r\n" +
                    "ORDER BY " + selectOrderCmd + " EMP_PROS.COST_CENTRE, D_PERCENT DESC";
                }
                else
                {
                    sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CASE WHEN EMPLOYEE.NEW_IC<> NULL THEN EMPLOYEE.NEW_IC WHEN \r\n" +
                        "EMPLOYEE.NEW_IC <> '' THEN EMPLOYEE.NEW_IC ELSE EMPLOYEE.PASSPORT_NO END AS NRIC,EMPLOYEE.DEPARTMENT_CODE, \r\n" +
                        "EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.TERMINATION_DATE, \r\n" +
                        "EMPLOYEE.IS_SEMI_MTH, PAY_EFFECTIVE_DATE,\r\n" +
                        "EMP_PROS.DEPARTMENT, EMP_PROS.COST_CENTRE, EMP_PROS.SECTION,\r\n" +
                        "EMP_PROS.JOBGRADE, EMP_PROS.CATEGORY, EMP_PROS.OCCUPATION,\r\n" +
                        "EMP_PROS.NEW_SALARY, COSTCTR.D_PERCENT, COSTCTR.COST_CENTRE [CST_CODE]\r\n" +
                    "FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO\r\n" +
                    "INNER JOIN COSTCTR ON COSTCTR.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                    "INNER JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO\r\n" +
                    "WHERE PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sMonth + "-" + sYear + "-" + iLastDateNum.ToString() + "')\r\n" +
                    "AND COSTCTR.PERIOD = '" + ddlPeriod.SelectedValue + "' AND COSTCTR.D_PERCENT != 0 \r\n" +
                    "AND EMPLOYEE.EMP_NO IN(" + sEmp + ") \r\n" +
                    sRangeFilter + query.XQuery + query.UQuery + query.WQuery + "\r\n" +
                    "ORDER BY " + selectOrderCmd + " EMP_PROS.COST_CENTRE, D_PERCENT DESC";
                }

                // Throws on failure, like the paycode query.
                blnResult = DbConn.FillTable(sSQL, false, ref dt);
                if (!blnResult) { throw new Exception(DbConn.ErrMsg); }

                #region Set Sort ID
                // SORTID numbers each employee's rows 1, 2, 3 and so on, and IS_LAST marks the
                // final row of an employee with two or more rows. For rows A, A, A, B this gives
                // SORTID 1, 2, 3, 1 and IS_LAST "", "", "T" and null. A single-row employee keeps
                // IS_LAST null, whose string form is "".
                dt.Columns.Add("SORTID", typeof(int));
                dt.Columns.Add("IS_LAST", typeof(string));


                string sEmpNo = string.Empty;
                int intSort = 0;

                // sEmpNo holds the previous row's number (the row's own number when i is 0); a
                // match continues the count, and a change restarts it at 1.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == 0)
                    {
                        sEmpNo = dt.Rows[i]["EMP_NO"].ToString();
                    }
                    else
                    {
                        sEmpNo = dt.Rows[i - 1]["EMP_NO"].ToString();
                    }


                    if (i == 0)
                    {
                        intSort = 1;

                        dt.Rows[i]["SORTID"] = intSort;
                    }
                    else
                    {
                        if (dt.Rows[i]["EMP_NO"].ToString() == sEmpNo)
                        {
                            intSort += 1;

                            dt.Rows[i]["SORTID"] = intSort;
                            dt.Rows[i - 1]["IS_LAST"] = "";
                            dt.Rows[i]["IS_LAST"] = "T";
                        }
                        else
                        {
                            intSort = 1;
                            dt.Rows[i]["SORTID"] = intSort;
                        }
                    }
                }
                #endregion

                #region Check Exist In P_HTRX
                // Each allocation row becomes a PayrollTable row only when the employee has at
                // least one P_HTRX record for the period.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool blnEmpty = false;

                    // This check uses the period alone, without the cycle or trial-run filters of
                    // the amount queries.
                    sSQL = "SELECT * FROM P_HTRX WHERE EMPCODE = '" + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PERIOD = '" + ddlPeriod.SelectedValue + "'";
                    blnResult = DbConn.OpenTable(sSQL, false, "FindEmptyRecord");
                    if (!blnResult) { ErrMsg = DbConn.ErrMsg; }

                    if (DbConn.dbDataSet.Tables["FindEmptyRecord"].Rows.Count == 0)
                    {
                        blnEmpty = true;
                    }

                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindEmptyRecord"]);

                    DateTime dtHiredDate = new DateTime();
                    DateTime dtTerDate = new DateTime();

                    if (!blnEmpty)
                    {
                        drHeader = PayrollTable.NewRow();

                        #region Emp Detail Info
                        drHeader["EMPNO"] = dt.Rows[i]["EMP_NO"].ToString().Trim();             //Col 1
                        drHeader["EMPNAME"] = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                        // Dates are converted from their string form and written as dd/MM/yyyy; a
                        // blank date leaves the cell empty.
                        if (!string.IsNullOrEmpty(dt.Rows[i]["HIRED_DATE"].ToString().Trim()))
                        {
                            dtHiredDate = Convert.ToDateTime(dt.Rows[i]["HIRED_DATE"].ToString().Trim());
                            drHeader["HDATE"] = dtHiredDate.ToString("dd/MM/yyyy");
                        }
                        if (!string.IsNullOrEmpty(dt.Rows[i]["TERMINATION_DATE"].ToString().Trim()))
                        {
                            dtTerDate = Convert.ToDateTime(dt.Rows[i]["TERMINATION_DATE"].ToString().Trim());
                            drHeader["TDATE"] = dtTerDate.ToString("dd/MM/yyyy");
                        }
                        drHeader["DEPTCODE"] = dt.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                        drHeader["CATECODE"] = dt.Rows[i]["CATEGORY"].ToString().Trim();
                        drHeader["SECTCODE"] = dt.Rows[i]["SECTION"].ToString().Trim();
                        drHeader["COSTCODE"] = dt.Rows[i]["CST_CODE"].ToString().Trim();
                        // COSTALLOCATION carries the raw percentage text, such as 40 for 40
                        // percent, stored into the double column.
                        drHeader["COSTALLOCATION"] = dt.Rows[i]["D_PERCENT"].ToString().Trim();
                        drHeader["OCCUCODE"] = dt.Rows[i]["OCCUPATION"].ToString().Trim();
                        drHeader["JOBGRADE"] = dt.Rows[i]["JOBGRADE"].ToString().Trim();
                        #endregion

                        // BSALARY is the latest salary times the allocation percentage, rounded to
                        // 2 places; a percentage whose text is exactly "100" keeps the whole
                        // salary. A salary of 3500 at 40 percent gives 1400.
                        if (dt.Rows[i]["D_PERCENT"].ToString().Trim() != "100")
                        {
                            drHeader["BSALARY"] = Math.Round((Convert.ToDouble(dt.Rows[i]["NEW_SALARY"].ToString().Trim()) * (Convert.ToDouble(dt.Rows[i]["D_PERCENT"].ToString().Trim()) / 100)), 2);
                        
                        }
                        else
                        {
                            drHeader["BSALARY"] = Math.Round((Convert.ToDouble(dt.Rows[i]["NEW_SALARY"].ToString().Trim())), 2);
                        }

                        // PSALARY applies the same split to the BASIC amount paid in the selected
                        // cycles. Grouping by PAYCODE and AMT_EE can return several rows, and only
                        // the first row's amount is read. No row, or a blank amount, gives 0.
                        sSQL = "SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue +
                               " AND EMPCODE = '" + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") +
                               "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + cycle.cCycles +
                               "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL)" +
                               " AND PAYCODE = 'BASIC'" +
                               " GROUP BY PAYCODE, AMT_EE";
                        blnResult = DbConn.OpenTable(sSQL, false, "PaidSalary");
                        if (!blnResult) { ErrMsg = DbConn.ErrMsg; }

                        if (DbConn.dbDataSet.Tables["PaidSalary"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()))
                            {
                                if (dt.Rows[i]["D_PERCENT"].ToString().Trim() != "100")
                                    drHeader["PSALARY"] = Math.Round((Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()) * (Convert.ToDouble(dt.Rows[i]["D_PERCENT"].ToString().Trim()) / 100)), 2);
                                else
                                    drHeader["PSALARY"] = Math.Round((Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim())), 2);
                                
                            }
                            else
                            {
                                drHeader["PSALARY"] = 0;
                            }
                        }
                        else
                        {
                            drHeader["PSALARY"] = 0;
                        }
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["PaidSalary"]);

                        // For each key in dtTemp, in column order, fetches the employee's amount
                        // and writes it, split by the allocation percentage, into Alw(j+1).
                        if (dtTemp.Rows.Count > 0)
                        {
                            string sPaycode = string.Empty;

                            for (int j = 0; j < dtTemp.Rows.Count; j++)
                            {
                                // EPF keys map to the inner text of an IN list, so both EPF_EMP
                                // and EPFVOL_EMP are read. SOCSO and EIS keys map to their single
                                // paycode, and any other key is itself the paycode.
                                if (dtTemp.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_1" ||
                                    dtTemp.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2")
                                {
                                    sPaycode = "EPF_EMP','EPFVOL_EMP";
                                }
                                else if (dtTemp.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" ||
                                         dtTemp.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2")
                                {
                                    sPaycode = "SOCSO_EMP";
                                }
                                else if (dtTemp.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_1" ||
                                    dtTemp.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2")
                                {
                                    sPaycode = "EIS_EMP";
                                }
                                else
                                {
                                    sPaycode = dtTemp.Rows[j]["HEADER"].ToString().Trim();
                                }

                                if (sPaycode.Contains("EPF_EMP"))
                                {
                                    // EPFVOL_EMP rows are relabelled EPF_EMP and summed with them,
                                    // so the voluntary part ends up in the same single row.
                                    sSQL = "SELECT A.PAYCODE, SUM(A.AMT_EE) [AMT_EE], SUM(A.AMT_ER) [AMT_ER] FROM (SELECT CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN 'EPF_EMP' ELSE LTRIM(RTRIM(PAYCODE)) END PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue +
                                           "AND EMPCODE = '" + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") +
                                           "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + cycle.cCycles +
                                           "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL)" +
                                           " AND PAYCODE IN ('" + sPaycode + "') GROUP BY PAYCODE) A GROUP BY A.PAYCODE";
                                }
                                else if (sPaycode.Contains("BANK_AMT"))
                                {
                                    // The aggregate returns one row, with 0 when the employee has
                                    // no bank transaction in the selected cycles.
                                    sSQL = "SELECT ISNULL(SUM(TRAN_AMT),0) AS AMT_EE FROM BANKTRX WHERE PERIOD = '" + ddlPeriod.SelectedValue + "'\r\n" +
                                           "AND EMP_NO = '" + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") +
                                           "' AND TRAN_AMT <> 0 AND CYCLE IN ('" + cycle.cCycles + "')";
                                }
                                else
                                {
                                    // Any other key is summed for that paycode alone, on both the
                                    // employee and the employer side.
                                    sSQL = "SELECT PAYCODE,  SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + ddlPeriod.SelectedValue +
                                           "AND EMPCODE = '" + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") +
                                           "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + cycle.cCycles +
                                           "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL)" +
                                           " AND PAYCODE = '" + sPaycode.Replace("'", "''") + "' GROUP BY PAYCODE";
                                }
                                blnResult = DbConn.OpenTable(sSQL, false, "FindPayCode");
                                if (!blnResult) { ErrMsg = DbConn.ErrMsg; }

                                // No row means the paycode has no non-zero amount for this
                                // employee in the selected cycles, and the cell is set to 0.
                                if (DbConn.dbDataSet.Tables["FindPayCode"].Rows.Count > 0)
                                {
                                    // Employer-side columns (the _2 keys and HRD) take AMT_ER and
                                    // the rest take AMT_EE; a blank amount leaves the cell unset.
                                    if ((dtTemp.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2" ||
                                        dtTemp.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" ||
                                        dtTemp.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2" ||
                                        dtTemp.Rows[j]["HEADER"].ToString().Trim() == "HRD"))
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()))
                                        {

                                            // A 100 percent allocation takes the whole amount.
                                            // First and middle rows take amount times percent,
                                            // rounded away from zero to 2 places. The last row
                                            // (IS_LAST "T") takes the amount minus what earlier
                                            // rows already hold, so the parts add up to the total.
                                            // For 10.00 split 33.33, 33.33 and 33.34 percent, the
                                            // rows get 3.33, 3.33 and 10.00 - 6.66 = 3.34.
                                            if (dt.Rows[i]["D_PERCENT"].ToString().Trim() == "100")
                                                drHeader["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim());
                                            else
                                            {
                                                if (dt.Rows[i]["SORTID"].ToString() == "1")
                                                {
                                                    drHeader["ALW" + (j + 1).ToString()] = Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()) * (Convert.ToDouble(dt.Rows[i]["D_PERCENT"].ToString().Trim()) / 100), 2, MidpointRounding.AwayFromZero);
                                                }
                                                else
                                                {
                                                    if (dt.Rows[i]["IS_LAST"].ToString() != "T")
                                                    {
                                                        drHeader["ALW" + (j + 1).ToString()] = Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()) * (Convert.ToDouble(dt.Rows[i]["D_PERCENT"].ToString().Trim()) / 100), 2, MidpointRounding.AwayFromZero);
                                                    }
                                                    else
                                                    {
                                                        // Compute sums this column over rows already added
                                                        // for the same EMPNO. The current row is not yet in
                                                        // PayrollTable, so only earlier parts are counted.
                                                        object sumObject = PayrollTable.Compute("SUM(ALW" + (j + 1).ToString() + ")", "EMPNO = '" + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                                                        drHeader["ALW" + (j + 1).ToString()] = Math.Round((Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()) - sumObject.ToDouble()), 2);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {

                                        // Same splitting rule as above, applied to the employee
                                        // amount.
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {

                                            if (dt.Rows[i]["D_PERCENT"].ToString().Trim() == "100")
                                                drHeader["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                            else
                                            {
                                                if (dt.Rows[i]["SORTID"].ToString() == "1")
                                                {
                                                    drHeader["ALW" + (j + 1).ToString()] = Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()) * (Convert.ToDouble(dt.Rows[i]["D_PERCENT"].ToString().Trim()) / 100), 2, MidpointRounding.AwayFromZero);
                                                }
                                                else
                                                {
                                                    if (dt.Rows[i]["IS_LAST"].ToString() != "T")
                                                    {
                                                        drHeader["ALW" + (j + 1).ToString()] = Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()) * (Convert.ToDouble(dt.Rows[i]["D_PERCENT"].ToString().Trim()) / 100), 2, MidpointRounding.AwayFromZero);
                                                    }
                                                    else
                                                    {
                                                        object sumObject = PayrollTable.Compute("SUM(ALW" + (j + 1).ToString() + ")", "EMPNO = '" + dt.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                                                        drHeader["ALW" + (j + 1).ToString()] = Math.Round((Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()) - sumObject.ToDouble()), 2);                 
                                                    }
                                                }
                                            }
                                        } 
                                    }
                                }
                                else
                                {
                                    drHeader["ALW" + (j + 1).ToString()] = 0;
                                }

                                // Removed before the next key, so the next lookup can reuse the
                                // table name.
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindPayCode"]);
                            }
                        }
                        // Added now, so later rows of the same employee see this row's parts when
                        // Compute runs.
                        PayrollTable.Rows.Add(drHeader);
                    }
                }
                #endregion

                PayrollTable.TableName = "PayrollTable";
                ds.Tables.Add(PayrollTable);

                // GTotal is one column of rows in a fixed order: total BSALARY, total PSALARY,
                // then one total per real amount column Alw1 to Alw(n), where n is the dtTemp row
                // count. Padding columns get no total. Each cell is rounded to 2 places before it
                // is added.
                GTotalTable.Columns.Add("TOTAL", typeof(double));

                double dTotBSalary = 0;
                if (PayrollTable.Rows.Count > 0)
                {
                    for (int i = 0; i < PayrollTable.Rows.Count; i++)
                    {
                        dTotBSalary += Math.Round(Convert.ToDouble(PayrollTable.Rows[i]["BSALARY"].ToString().Trim()),2);
                    }

                    drHeader = GTotalTable.NewRow();
                    drHeader["TOTAL"] = dTotBSalary;
                    GTotalTable.Rows.Add(drHeader);
                }

                double dTotPSlary = 0;
                if (PayrollTable.Rows.Count > 0)
                {
                    for (int i = 0; i < PayrollTable.Rows.Count; i++)
                    {
                        dTotPSlary += Math.Round(Convert.ToDouble(PayrollTable.Rows[i]["PSALARY"].ToString().Trim()), 2);
                    }

                    drHeader = GTotalTable.NewRow();
                    drHeader["TOTAL"] = dTotPSlary;
                    GTotalTable.Rows.Add(drHeader);
                }

                if (dtTemp.Rows.Count > 0)
                {
                    for (int k = 1, l = dtTemp.Rows.Count; k <= l; k++)
                    {
                        double dTot = 0;
                        for (int i = 0; i < PayrollTable.Rows.Count; i++)
                        {
                            dTot += Math.Round(Convert.ToDouble(PayrollTable.Rows[i]["Alw" + k.ToString()].ToString().Trim()),2);
                        }

                        drHeader = GTotalTable.NewRow();
                        drHeader["TOTAL"] = dTot;
                        GTotalTable.Rows.Add(drHeader);
                    }
                }

                GTotalTable.TableName = "GTotal";
                ds.Tables.Add(GTotalTable);
            }
            else
            {
                // With no paycodes, PayrollTable keeps its columns but has no rows, and GTotal is
                // filled with twelve null rows.
                PayrollTable.TableName = "PayrollTable";
                ds.Tables.Add(PayrollTable);

                // Here TOTAL is a string column, unlike the double column of the normal path.
                GTotalTable.Columns.Add("TOTAL", typeof(string));

                for (int i = 0; i < 12; i++)
                {
                    drHeader = GTotalTable.NewRow();
                    drHeader["TOTAL"] = null;
                    GTotalTable.Rows.Add(drHeader);
                }

                GTotalTable.TableName = "GTotal";
                ds.Tables.Add(GTotalTable);
            }
            CloseDB();
            return ds;
        }

        /// <summary>
        /// Rounds to 2 decimal places, but goes up only when the third decimal digit is above 5; a
        /// digit of 5 or less truncates. For 0.127, dmpValue is 12.7, the digit is 7 and the result
        /// is Math.Round(12.7) / 100 = 0.13. For 0.125 the digit is 5 and the result is 12 / 100 =
        /// 0.12.
        /// </summary>
        public double OwnRounding(double dec)
        {
            double dec2 = 0.0;
            double dmpValue = dec * 100;

            // The third decimal digit is the difference between truncating dmpValue at one decimal
            // and at zero, times ten. Convert.ToInt32 rounds that double to the nearest integer,
            // turning a floating-point result such as 6.9999 into 7.
            int ivalue = Convert.ToInt32((ToZeroRounding(dmpValue, 1) - ToZeroRounding(dmpValue, 0)) * 10);
            if (ivalue > 5)
            {
                dec2 = Math.Round(dmpValue) / 100;
            }
            else
            {
                dec2 = ToZeroRounding(dmpValue, 0) / 100;
            }

            return dec2;
        }

        /// <summary>
        /// Truncates toward zero to 0, 1 or 2 decimals: 1.279 with 1 gives 1.2, and -1.279 gives
        /// -1.2. Any other decimalPoint returns 0.
        /// </summary>
        private double ToZeroRounding(double dec, int decimalPoint)
        {
            double a = 0.0;

            if (decimalPoint == 0)
            {
                a = Math.Truncate(dec);
            }
            else if (decimalPoint == 1)
            {
                a = Math.Truncate(dec * 10) / 10;
            }
            else if (decimalPoint == 2)
            {
                a = Math.Truncate(dec * 100) / 100;
            }

            return a;
        }

        /// <summary>
        /// Writes a page-break tag into one cell of an .xls template on disk and saves the template
        /// in place, so the change stays for later reports opened from that file. The cell row
        /// depends on which known template path is passed. Any other path leaves iRow and iCol at
        /// 0, the top-left cell.
        /// </summary>
        private void PutPaging(string ReportFormat, string sExcelPath, string sGroupPageBreak, string sCompanyPageBreak)
        {
            int iRow = 0;
            int iCol = 0;

            if ((sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait_BY1_5_5_0.xls") || (sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterReport_INDO_BY1_5_5_0.xls")
                || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterReport_BY1_5_5_0.xls")
            {
                iRow = 16;
                iCol = 0;
            }
            else if ((sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait_BY2_5_5_0.xls") || (sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterReport_INDO_BY2_5_5_0.xls")
                || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterReport_BY2_5_5_0.xls")
            {
                iRow = 20;
                iCol = 0;
            }
            else if ((sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY1_5_5_0.xls") || (sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterDetailReport_INDO_BY1_5_5_0.xls")
                || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterDetailReport_BY1_5_5_0.xls")
            {
                iRow = 18;
                iCol = 0;
            }
            else if ((sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_5_5_0.xls") || (sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterDetailReport_INDO_BY2_5_5_0.xls")
                || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterDetailReport_BY2_5_5_0.xls")
            {
                iRow = 19;
                iCol = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY2_5_5_0.xls")
            {
                iRow = 22;
                iCol = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY2_5_5_0.xls")
            {
                iRow = 25;
                iCol = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY1_5_5_0.xls")
            {
                iRow = 17;
                iCol = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY1_5_5_0.xls")
            {
                iRow = 21;
                iCol = 0;
            }
            else if(sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_5_5_0_Customized.xls" || 
                sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY1_5_5_0_Customized.xls")
            {
                iRow = 22;
                iCol = 0;
            }

            // Instantiating a Workbook object
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();

            // Opening the Excel file
            workbook.Open(MapPath(sExcelPath));

            Aspose.Cells.Worksheets worksheets = workbook.Worksheets;
            Aspose.Cells.Worksheet worksheet = worksheets[0];
            Aspose.Cells.Cells cells = worksheet.Cells;

            // The break flags are compared as trimmed upper-case text. Both "FALSE" writes a plain
            // ".". Company break alone writes a tag that breaks when LastGroup equals the first
            // group field. Group break alone prints "." when LastGroup equals that field and
            // Paging is "P", and breaks otherwise. Both "TRUE" breaks unless Paging is blank. Any
            // other combination writes ".".
            if (sGroupPageBreak.Trim().ToString().ToUpper() == "FALSE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "FALSE")
            {
                cells[iRow, iCol].PutValue(".", true);
            }
            else if (sGroupPageBreak.Trim().ToString().ToUpper() == "FALSE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "TRUE")
            {
                // ReportFormat "L" points the tag at GB1TABLE.GB1; any other value points it at
                // Main.GB1.
                if (ReportFormat == "L")
                    cells[iRow, iCol].PutValue("<#if(<#LastGroup> = <#GB1TABLE.GB1>;<#page break>;)>", true);
                else
                    cells[iRow, iCol].PutValue("<#if(<#LastGroup> = <#Main.GB1>;<#page break>;)>", true);

            }
            else if (sGroupPageBreak.Trim().ToString().ToUpper() == "TRUE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "FALSE")
            {
                if (ReportFormat == "L")
                    cells[iRow, iCol].PutValue("<#if(AND(<#LastGroup> = <#GB1TABLE.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
                else
                    cells[iRow, iCol].PutValue("<#if(AND(<#LastGroup> = <#Main.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
            }
            else if (sGroupPageBreak.Trim().ToString().ToUpper() == "TRUE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "TRUE")
            {
                cells[iRow, iCol].PutValue("<#if(trim(<#Paging>)=\"\";\".\";<#page break>)>", true);
            }
            else
            {
                cells[iRow, iCol].PutValue(".", true);
            }

            // Saving the XLS File
            workbook.Save(MapPath(sExcelPath));           

            // After saving, each process named Excel on the server is asked to close or is killed,
            // through KillProcess.
            KillProcess("Excel");
        }

        /// <summary>
        /// Asks each running process with this name to close its main window and kills it when that
        /// request is not accepted; any exception during the loop is swallowed.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process myproc = new Process();

            try
            {
                foreach (Process thisproc in Process.GetProcessesByName(processName))
                {
                    if (!thisproc.CloseMainWindow())
                    {
                        thisproc.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns the period text into an upper-case month name and the year. The first four
        /// characters are the year and the last two the month, so a text ending in 03 gives MARCH,
        /// a space and the year. A month outside 1 to 12 gives an empty name, and non-numeric month
        /// text makes int.Parse throw.
        /// </summary>
        private string GetMonthAndYear()
        {
            string sYear = ddlPeriod.SelectedItem.Text.Substring(0, 4);
            string sMonth = ddlPeriod.SelectedItem.Text.Substring(ddlPeriod.SelectedItem.Text.Length - 2);
            int month = int.Parse(sMonth);

            switch (month)
            {
                case 1:
                    sMonth = "JANUARY";
                    break;
                case 2:
                    sMonth = "FEBRUARY ";
                    break;
                case 3:
                    sMonth = "MARCH";
                    break;
                case 4:
                    sMonth = "APRIL";
                    break;
                case 5:
                    sMonth = "MAY";
                    break;
                case 6:
                    sMonth = "JUNE";
                    break;
                case 7:
                    sMonth = "JULY";
                    break;
                case 8:
                    sMonth = "AUGUST";
                    break;
                case 9:
                    sMonth = "SEPTEMBER";
                    break;
                case 10:
                    sMonth = "OCTOBER";
                    break;
                case 11:
                    sMonth = "NOVEMBER";
                    break;
                case 12:
                    sMonth = "DECEMBER";
                    break;
                default:
                    sMonth = "";
                    break;
            }

            return sMonth + " " + sYear;

        }

        /// <summary>
        /// Opens the template, fills it with LoadData's tables and the COMPANYNAME, PERIOD, sCYCLE
        /// and PrintDateTime values, runs the FlexCel report and returns the workbook. Each failure
        /// is shown through MsgBox and returns null, so callers only need a null check.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                // XlsFile(true) permits overwriting files on save; the workbook is opened from the
                // template and not saved back here.
                FlexCel.XlsAdapter.XlsFile xls = new XlsFile(true);

                string sFileName = GetGenerateFilename();
                if (!string.IsNullOrEmpty(sFileName))
                {
                    xls.Open(MapPath(sFileName));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dataset = new DataSet();

                        dataset = LoadData();

                        if (dataset != null)
                        {
                            // AddTable registers each DataTable under its TableName, which is how
                            // the template finds HeaderTable, PayrollTable and GTotal.
                            fr.AddTable(dataset);

                            // LoadData closed the connection, so it is reopened only for the
                            // company name lookup.
                            OpenDB();

                            fr.SetValue("COMPANYNAME", GetCompanyName());

                            CloseDB();

                            // period.Value is the ddlPeriod value captured in Page_Load for this
                            // postback.
                            fr.SetValue("PERIOD", period.Value);

                            // The cycle caption is built by item position, not from item texts.
                            // ckbCycle1 items 0 to 3 and ckbCycle2 items 0 to 4 must exist in this
                            // order, and their captions are fixed here.
                            string sCycle = string.Empty;

                            if (ckbFullMonth.Checked)
                            {
                                sCycle = "Full Month";
                            }
                            else
                            {
                                if (ckbCycle1.Items[0].Selected)
                                {
                                    sCycle += "End Month/";
                                }
                                if (ckbCycle1.Items[1].Selected)
                                {
                                    sCycle += "Mid Month/";
                                }
                                if (ckbCycle1.Items[2].Selected)
                                {
                                    sCycle += "Special Period/";
                                }
                                if (ckbCycle1.Items[3].Selected)
                                {
                                    sCycle += "Bonus Period/";
                                }
                                if (ckbCycle2.Items[0].Selected)
                                {
                                    sCycle += "Week 1/";
                                }
                                if (ckbCycle2.Items[1].Selected)
                                {
                                    sCycle += "Week 2/";
                                }
                                if (ckbCycle2.Items[2].Selected)
                                {
                                    sCycle += "Week 3/";
                                }
                                if (ckbCycle2.Items[3].Selected)
                                {
                                    sCycle += "Week 4/";
                                }
                                if (ckbCycle2.Items[4].Selected)
                                {
                                    sCycle += "Week 5/";
                                }

                                // Removes the trailing slash left by the last ticked cycle.
                                sCycle = sCycle.Remove(sCycle.Length - 1);
                            }

                            fr.SetValue("sCYCLE", sCycle);

                            // Only the time of day is printed, in the server's long time format.
                            fr.SetValue("PrintDateTime", System.DateTime.Now.ToLongTimeString());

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
                // The message text is searched for "OutOfMemoryException"; a match forces a
                // garbage collection and asks the user for a smaller employee range.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the employee(s) range!");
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
        /// Writes the ReportFooterMsgAdapter message into one row near the bottom of the filled
        /// sheet. The style copies cell (1, 3) and adds wrapping, left/top alignment and an 8 point
        /// font. The row sits a fixed offset above xls.RowCount and is usually merged across a
        /// fixed column count. Both numbers depend on the report type, group levels, layout value
        /// and country.
        /// </summary>
        private void GetFooterMessageStyle(FlexCel.Core.ExcelFile xls)
        {
            TFlxFormat format = xls.GetCellVisibleFormatDef(1, 3);
            format.WrapText = true;
            format.HAlignment = THFlxAlignment.left;
            format.VAlignment = TVFlxAlignment.top;
            // Size20 is in twentieths of a point, so 160 is 8 points.
            format.Font.Size20 = 160;

            int rowTotal = 0;
            rowTotal = xls.RowCount;

            // The branches test ReportType "S" against any other type, then whether both group
            // levels are set, then layout "2" or "3", then country. For type "S", one group level,
            // layout "1" and Singapore, the footer goes into row RowCount - 13, merged across
            // columns 1 to 57.
            if (reportUtil.ReportType == "S")
            {
                if ((reportUtil.GroupBy1 != string.Empty) && (reportUtil.GroupBy2 != string.Empty))
                {
                    if (reportUtil.ReportFormat == "2")
                    {
                        xls.MergeCells(rowTotal - 9, 1, rowTotal - 9, 54);
                        xls.SetRowHeight(rowTotal - 9, 16);
                        xls.SetCellValue(rowTotal - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    }
                    else
                    {
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            xls.MergeCells(rowTotal - 9, 1, rowTotal - 9, 59);
                            xls.SetRowHeight(rowTotal - 9, 16);
                            xls.SetCellValue(rowTotal - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            xls.MergeCells(rowTotal - 10, 1, rowTotal - 10, 127);
                            xls.SetRowHeight(rowTotal - 10, 16);
                            xls.SetCellValue(rowTotal - 10, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                    }
                }
                else
                {
                    if (reportUtil.ReportFormat == "2")
                    {
                        xls.MergeCells(rowTotal - 9, 1, rowTotal - 9, 54);
                        xls.SetRowHeight(rowTotal - 9, 16);
                        xls.SetCellValue(rowTotal - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    }
                    else
                    {
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            xls.MergeCells(rowTotal - 13, 1, rowTotal - 13, 57);
                            xls.SetRowHeight(rowTotal - 13, 16);
                            xls.SetCellValue(rowTotal - 13, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            xls.MergeCells(rowTotal - 14, 1, rowTotal - 14, 121);
                            xls.SetRowHeight(rowTotal - 14, 16);
                            xls.SetCellValue(rowTotal - 14, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                    }
                }
            }
            else
            {
                if ((reportUtil.GroupBy1 != string.Empty) && (reportUtil.GroupBy2 != string.Empty))
                {
                    if (reportUtil.ReportFormat == "2")
                    {
                        // This layout sets only the row height and the value, with no merge, and
                        // autofits with the second flag off.
                        xls.SetRowHeight(rowTotal - 6, 12);
                        xls.SetCellValue(rowTotal - 6, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                        xls.AutofitRowsOnWorkbook(true, false, float.Parse("1"));
                    }
                    else if (reportUtil.ReportFormat == "3")
                    {
                        xls.MergeCells(rowTotal - 20, 1, rowTotal - 20, 131);
                        xls.SetRowHeight(rowTotal - 20, 16);
                        xls.SetCellValue(rowTotal - 20, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            xls.MergeCells(rowTotal - 11, 1, rowTotal - 11, 131);
                            xls.SetRowHeight(rowTotal - 11, 16);
                            xls.SetCellValue(rowTotal - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                            xls.MergeCells(rowTotal - 11, 1, rowTotal - 11, 129);
                            xls.SetRowHeight(rowTotal - 11, 16);
                            xls.SetCellValue(rowTotal - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            xls.MergeCells(rowTotal - 6, 1, rowTotal - 6, 58);
                            xls.SetRowHeight(rowTotal - 6, 16);
                            xls.SetCellValue(rowTotal - 6, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                    }
                }
                else
                {
                    if (reportUtil.ReportFormat == "2")
                    {
                        xls.MergeCells(rowTotal - 9, 1, rowTotal - 9, 54);
                        xls.SetRowHeight(rowTotal - 9, 16);
                        xls.SetCellValue(rowTotal - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    }
                    else if (reportUtil.ReportFormat == "3")
                    {
                        xls.MergeCells(rowTotal - 20, 1, rowTotal - 20, 131);
                        xls.SetRowHeight(rowTotal - 20, 16);
                        xls.SetCellValue(rowTotal - 20, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                        xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    }
                    else
                    {
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            xls.MergeCells(rowTotal - 7, 1, rowTotal - 7, 57);
                            xls.SetRowHeight(rowTotal - 7, 16);
                            xls.SetCellValue(rowTotal - 7, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            xls.MergeCells(rowTotal - 11, 1, rowTotal - 11, 83);
                            xls.SetRowHeight(rowTotal - 11, 16);
                            xls.SetCellValue(rowTotal - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(format));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the report and, when that succeeds, writes it straight to the response as an
        /// attachment named COST_CENTRE_REPORT_ plus the period value and .pdf or .xlsx.
        /// Response.End stops the request, so no page markup follows the file. A null workbook
        /// returns without writing, after CreateReport has shown its prompt.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                pnlBlockUI.Attributes.Add("Style", "display:none");

                using (MemoryStream stream = new MemoryStream())
                {
                    xls.SheetName = "Cost_Centre_Report";
                    // Rows, and columns 2 to 165, are autofitted with a 1.1 factor before the file
                    // is saved or rendered.
                    xls.AutofitRowsOnWorkbook(true, false, float.Parse("1.1"));
                    xls.AutofitCol(2, 165, false, float.Parse("1.1"));
                    if (reportFormat == ReportFormat.PDF)
                    {
                        using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport(xls, true))
                        {
                            pdf.Export(stream);
                        }
                    }
                    else
                    {
                        xls.Save(stream, TFileFormats.Xlsx);
                    }

                    stream.Position = 0;

                    Response.Clear();
                    // The value of the hidden TokenValue field is sent back as the
                    // fileDownloadToken cookie together with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

                    Response.AddHeader("Content-Disposition", "attachment; filename=COST_CENTRE_REPORT_" + ddlPeriod.SelectedValue + (reportFormat == ReportFormat.PDF ? ".pdf" : ".xlsx"));
                    Response.AddHeader("Content-Length", stream.Length.ToString());
                    Response.ContentType = reportFormat == ReportFormat.PDF ? "application/pdf" : "application/ms-excel";

                    Response.BinaryWrite(stream.ToArray());
                    Response.Flush();
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Switches to the result view and gathers the criteria. When the group-by check passes, it
        /// shows the built workbook in the FlexCel viewer and stores it in session under
        /// "PayRoll_Report". The switch happens before the check, so a rejected selection shows its
        /// alert with the criteria form hidden until btnShowDialog is used.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            divMain.Visible = false;
            ObjectControl(true);

            GetPageValue();

            // Rejects two identical group levels, and rejects the case where neither level is
            // chosen. GetPageValue has already cleared GroupBy2 when the first level is blank.
            if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 != "" && reportUtil.GroupBy1 == reportUtil.GroupBy2)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
                else if (reportUtil.GroupBy1 == string.Empty && reportUtil.GroupBy2 == string.Empty)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "Script", "alert('Please Choose Group By.');", true);
                }
                else
                {
                    ExcelFile xls = CreateReport();

                    if (xls != null)
                    {
                        Session["PayRoll_Report"] = xls;

                        // FlexCel sheet indexes start at 1, so this selects the first sheet for
                        // the viewer.
                        xls.ActiveSheet = 1;
                        // Images for the HTML preview go under the solution's images/Flexcel
                        // folder, mapped to a server path.
                        FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                        FlexCelAspViewer1.HtmlExport.Workbook = xls;
                    }
                }
        }

        /// <summary>
        /// Exports to Excel without the Group By checks that the Preview and PDF handlers run.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            GetPageValue();
            ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Runs the same Group By checks as Preview before exporting as PDF.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            GetPageValue();

            if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 != "" && reportUtil.GroupBy1 == reportUtil.GroupBy2)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
            else if (reportUtil.GroupBy1 == string.Empty && reportUtil.GroupBy2 == string.Empty)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Script", "alert('Please Choose Group By.');", true);
            }
            else
                ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Returns from the result view to the criteria form by reversing what btnPreview_Click
        /// toggled.
        /// </summary>
        protected void btnShowDialog_Click(object sender, EventArgs e)
        {
            divMain.Visible = true;
            ObjectControl(false);
        }

        /// <summary>
        /// Returns true when the GLERRORLOG table of the given DataSet has any rows, and false when
        /// it has none.
        /// </summary>
        private bool CheckErrorReport(ref DataSet dataSet)
        {
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Reads the company profile into "CompanyTable" of DbConn's dataset through
        /// CompanynameAdapter. It returns the trimmed COMPANY value of the first row, or an empty
        /// string when the open fails. It needs an open connection, which CreateReport provides
        /// around the call.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanynameAdapter hoAdapter = new CompanynameAdapter();
            string sCompanyName = string.Empty;
            bool iResult = hoAdapter.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!iResult)
            {
                return "";
            }
            else
            {
                DataRow drCompany = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompanyName = drCompany["COMPANY"].ToString().Trim();
                hoAdapter = null;
                return sCompanyName;
            }
        }
    }
}
