/*
 * Builds a cost-centre payroll report from a FlexCel Excel template, shows it in a browser viewer,
 * and streams it as an Excel or PDF download. On first load the page fills its filter controls
 * from the back-end service clients: period, employee range, department and cost-centre ranges,
 * the two group-by levels, cycle checkboxes and layout choices. Each button handler first calls
 * GetPageValue, which turns those controls into the shared fields cycle, reportUtil and the
 * from/to lists. LoadData passes those fields to the report service, and GetGenerateFilename uses
 * them to pick a template. CreateReport fills the template, btnPreview_Click keeps the result in
 * session, and ExportReport reuses that copy when present, adds a footer message and saves it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Aspose.Cells;
using System.IO;
using System.Configuration;



namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class CostCenterAllocationReport : EPayrollBasePage
    {
        /// <summary>
        /// Service token. Page_Load sets it on every request before any binding or button handler
        /// runs, and LoadData may replace it with a fresh one.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Built in Page_Load from the posted period dropdown. A six-character value also gets a
        /// first and last day. BindDDLPeriod later overwrites Value with the login period on first
        /// load.
        /// </summary>
        private Period period;
        /// <summary>
        /// Created fresh in GetPageValue. GetGenerateFilename, CreateReport, PutPaging and
        /// GetFooterMessageStyle all read it, so GetPageValue must run earlier in the same request.
        /// </summary>
        private ReportUtility reportUtil;
        private CodeBALClient codeBAL;
        private Company company;

        /// <summary>
        /// Slash-joined texts of the ticked cycle boxes, or "Full Months". GetPageValue builds it
        /// and CreateReport writes it to the template's Month value.
        /// </summary>
        private string strMonth = string.Empty;
        private User user = new User();
        /// <summary>
        /// Shared filter query assembled in Page_Load and passed to LoadData. empddlDatabinding
        /// builds its own local Query instead of using this one.
        /// </summary>
        private Query query = new Query();
        /// <summary>
        /// Its sCycle property collects the comma-separated values of the ticked cycles in
        /// GetPageValue.
        /// </summary>
        private Cycle cycle = new Cycle();
        private Code code = new Code();
        private EmployeeBALClient employeeBAL = new EmployeeBALClient();
        private CompanyBALClient companyBAL = new CompanyBALClient();
        private PeriodBALClient periodBAL = new PeriodBALClient();
        private ReportBALClient ReportBAL = new ReportBALClient();
        /// <summary>
        /// Together with emplst, deplst and cstlst these lists hold the from/to filters sent to the
        /// report service. Their entries are appended in GetPageValue, so their order is from, then
        /// to.
        /// </summary>
        private List<Period> periodlst = new List<Period>();
        private List<Employee> emplst = new List<Employee>();
        private List<Department> deplst = new List<Department>();
        private List<CostCentre> cstlst = new List<CostCentre>();
        /// <summary>
        /// Supplies the footer text that GetFooterMessageStyle writes under the filled report.
        /// </summary>
        private ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();
        /// <summary>
        /// Department filter description shown in the report. It stays null unless both department
        /// dropdowns have non-empty text.
        /// </summary>
        private string strQueryString;
        /// <summary>
        /// Selects which branch of ExportReport renders and streams the workbook.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Runs on every request. It rebuilds the token, company, period and shared query before
        /// the first-load binding, so button handlers on postback find these fields set. The period
        /// value is taken from ddlPeriod as posted.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            company = new Company();
            company.Code = EPayrollSession.sCompanyCode;
            period = new Period();
            period.Value = ddlPeriod.SelectedValue;
            // The loads' employee list compares hire dates with the period's first and last day.
            if (period.Value.Length == 6)
            {
                // The value is read as yyyyMM. For example 202403 gives a StartDate of 1 March
                // 2024, and adding a month then subtracting a day gives an EndDate of 31 March
                // 2024.
                period.StartDate = DateTime.ParseExact(period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                period.EndDate = period.StartDate.AddMonths(1).AddDays(-1);
            }
            // UQuery maps both spellings of the employee company column onto the EMPSERV company
            // column. XQuery comes from the session's EPayrollToken, which must be present: a
            // missing token makes the property read after the cast throw.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string> {
            { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },{ "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
            });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WQuery = ReportEngine.HideWage();


            // Controls are bound only on the first request. Postbacks rely on view state to keep
            // their items and the user's selections.
            if (!Page.IsPostBack)
            {
                ListItemCollection lic = new ListItemCollection();

                // Malaysia and Indonesia get a single landscape choice under value 1. Other
                // countries get portrait (1) and portrait two-line (2), plus customized landscape
                // (3) for one customized company code when the report type is D.
                if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                    lic.Add(new ListItem("LANDSCAPE", "1"));
                else
                {
                    lic.Add(new ListItem("PORTRAIT", "1"));
                    lic.Add(new ListItem("PORTRAIT 2 LINES", "2"));
                    if (ddlReportType.SelectedValue == "D" && EPayrollSession.Customize_Company == "ZENDETEC")
                    {
                        lic.Add(new ListItem("LANDSCAPE - CUSTOMIZED", "3"));
                    }
                }

                ddlReportFormat.DataSource = lic;
                ddlReportFormat.DataTextField = "Text";
                ddlReportFormat.DataValueField = "Value";
                ddlReportFormat.DataBind();
                // For that customized company value 3 is preselected. That item exists only when
                // the branch above added it.
                if (EPayrollSession.Customize_Company == "ZENDETEC")
                {
                    ddlReportFormat.SelectedValue = "3";
                }
                else
                {
                    ddlReportFormat.SelectedValue = "1";
                }
                

                // Order matters here: the period list must be bound before empddlDatabinding,
                // because that method reads ddlPeriod.SelectedValue to load the employees for the
                // period.
                divMain.Visible = true;
                BindCustomOption();
                ObjectControl(false);
                BindDDLPeriod();
                empddlDatabinding();                
                BindDepartment();
                BindCostCentre();
                BindGroupby();
                CheckBoxList_AutoSelect();
            }
        }

        /// <summary>
        /// Switches between the filter dialog and the result view. True shows both export buttons,
        /// the back button and the FlexCel viewer; false hides them. Callers toggle divMain
        /// separately.
        /// </summary>
        protected void ObjectControl(bool b)
        {
            btnExportExcel.Visible = b;
            btnExportPDF.Visible = b;
            btnShowDialog.Visible = b;
            FlexCelAspViewer1.Visible = b;
        }

        /// <summary>
        /// Loads the period choices from the period service and preselects the login period.
        /// </summary>
        protected void BindDDLPeriod()
        {
            DataSet ds = new DataSet();
            periodBAL = new PeriodBALClient();
            // Overwrites the value Page_Load took from the posted dropdown, so the service
            // receives the login period.
            period.Value = LoginSession.Period;

            ds = periodBAL.BindDDLPeriod(period, accesstoken);
            ddlPeriod.DataSource = ds;
            ddlPeriod.DataTextField = "PERIOD";
            ddlPeriod.DataValueField = "PERIOD";
            // Setting SelectedValue before DataBind is allowed; the list control applies it once
            // the bound items exist.
            ddlPeriod.SelectedValue = LoginSession.Period;
            ddlPeriod.DataBind();
        }

        /// <summary>
        /// Fills both employee range dropdowns with employee numbers for the selected period and
        /// defaults the range to first through last. It builds its own Query, adding the
        /// wage-hiding flag and the trimmed period to the same UQuery and XQuery the page uses.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal ems = new EMSGlobal();
            Query query = new Query();
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string> {
            { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },{ "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" },
            });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.Period = ddlPeriod.SelectedValue.Trim();
            EmployeeBALClient empClient = new EmployeeBALClient();
            //Bind Employee
            EmpServBALClient empServClient = new EmpServBALClient();
            AccessToken accesstoken = GetAccessToken();
            DataTable data = new DataTable();
            data = empServClient.LoadEmployeeForDropdownList(query, accesstoken).ToTable();
            if (data.Rows.Count > 0)
            {
                // The first two columns are renamed by position, whatever the service calls them,
                // so the loop can read them as EMP_NO and EMP_NAME.
                data.Columns[0].ColumnName = "EMP_NO";
                data.Columns[1].ColumnName = "EMP_NAME";

                data.DefaultView.Sort = data.Columns[0].ColumnName + " ASC";

                List<ListItem> lic1 = new List<ListItem>();
                List<ListItem> lic2 = new List<ListItem>();
                foreach (DataRow dr in data.Rows)
                {
                    //each row will add the info to list  
                    lic1.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                    // Each dropdown gets its own ListItem instances. Selection is stored on the
                    // item, so shared instances would make a choice in one list change the other.
                    lic2.Add(new ListItem(dr["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(lic1.ToArray());
                ddlToEmployee.Items.AddRange(lic2.ToArray());

                // The From list is also kept in session under PayrollEmployeeList. It is replaced
                // only when employees were found, so an empty period leaves any earlier list in
                // session.
                if(lic1.Count > 0)
                    Session["PayrollEmployeeList"] = lic1;
            }
            // With employees present, the range runs from the first item to the last. With none, a
            // blank item is inserted so GetPageValue and CreateReport still find a selected item
            // to read.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }


        /// <summary>
        /// Fills the department From/To dropdowns from code category DEP, passing IsActive -1 to
        /// the code service. Each item shows code and description together, ordered by whichever
        /// the DisplayDropdownBy setting puts first.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new CodeBALClient();
            DataTable data = new DataTable();

            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "DEP";
            data = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (data.Rows.Count > 0)
            {
                // DESC_CODE is a computed column built from columns 0 and 1 by position, while the
                // value field is the column named CODE. With the code setting, a row with code HR
                // and description Human Resources shows "HR [Human Resources]"; otherwise it shows
                // "Human Resources [HR]".
                DataColumn dc = data.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    dc.Expression = data.Columns[0].ColumnName + "+' ['+" + data.Columns[1].ColumnName + "+']'";
                    data.DefaultView.Sort = data.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    dc.Expression = data.Columns[1].ColumnName + "+' ['+" + data.Columns[0].ColumnName + "+']'";
                    data.DefaultView.Sort = data.Columns[1].ColumnName + " ASC";
                }

                // Binding a DataTable goes through its DefaultView, so the sort set above decides
                // the order of the dropdown items.
                ddlDepartmentFrom.DataSource = data;
                ddlDepartmentFrom.DataTextField = "DESC_CODE";
                ddlDepartmentFrom.DataValueField = "CODE";
                ddlDepartmentFrom.DataBind();

                ddlDepartmentTo.DataSource = data;
                ddlDepartmentTo.DataTextField = "DESC_CODE";
                ddlDepartmentTo.DataValueField = "CODE";
                ddlDepartmentTo.DataBind();

                // The default range covers everything: the first item in From and the last in To.
                ddlDepartmentFrom.SelectedIndex = 0;
                ddlDepartmentTo.SelectedIndex = ddlDepartmentTo.Items.Count - 1;
            }
            else
            {
                // A blank placeholder keeps a selected item available for the SelectedItem reads
                // in GetPageValue when the category has no codes.
                ddlDepartmentFrom.Items.Insert(0, new ListItem("", ""));
                ddlDepartmentTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Works the same way as BindDepartment but for code category CST, filling the cost-centre
        /// From/To dropdowns with the same code/description text and sorting rule.
        /// </summary>
        protected void BindCostCentre()
        {
            codeBAL = new CodeBALClient();
            DataTable data = new DataTable();

            code = new Code();
            code.IsActive = -1;
            code.Category.Code = "CST";
            data = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (data.Rows.Count > 0)
            {
                DataColumn dc = data.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    dc.Expression = data.Columns[0].ColumnName + "+' ['+" + data.Columns[1].ColumnName + "+']'";
                    data.DefaultView.Sort = data.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    dc.Expression = data.Columns[1].ColumnName + "+' ['+" + data.Columns[0].ColumnName + "+']'";
                    data.DefaultView.Sort = data.Columns[1].ColumnName + " ASC";
                }

                ddlCostCentreFrom.DataSource = data;
                ddlCostCentreFrom.DataTextField = "DESC_CODE";
                ddlCostCentreFrom.DataValueField = "CODE";
                ddlCostCentreFrom.DataBind();

                ddlCostCentreTo.DataSource = data;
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
        /// Fills both group-by dropdowns from the report service's group types. The first defaults
        /// to CST and the second to the third bound item. A blank item is then put at the top of
        /// each so a level can be left unset. Selection is stored on the items, so inserting the
        /// blanks afterwards keeps those defaults selected.
        /// </summary>
        private void BindGroupby()
        {
            ReportBAL = new ReportBALClient();
            DataSet ds = new DataSet();
            ds = ReportBAL.LoadGroupType(accesstoken);
            ddlGroupby1.DataTextField = "Desc";
            ddlGroupby1.DataValueField = "Value";
            ddlGroupby1.DataSource = ds.Tables[0];
            ddlGroupby1.SelectedValue = "CST";
            ddlGroupby1.DataBind();

            ddlGroupby2.DataTextField = "Desc";
            ddlGroupby2.DataValueField = "Value";
            ddlGroupby2.DataSource = ds.Tables[0];
            ddlGroupby2.SelectedIndex = 2;
            ddlGroupby2.DataBind();

            ddlGroupby1.Items.Insert(0, new ListItem("", ""));
            ddlGroupby2.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Ticks every checkbox in either cycle list whose value equals the login token's cycle.
        /// Boxes that are already ticked are left as they are.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string cycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cycle) ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cycle) ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Copies all filter controls into the page fields used by LoadData, GetGenerateFilename,
        /// CreateReport and the footer code. It also sets the multi-currency flag to T only in
        /// multi-currency mode when amounts do not follow the local amount. The method appends to
        /// cycle, strMonth and the lists, so a second call in the same request would add everything
        /// again.
        /// </summary>
        private void GetPageValue()
        {
            reportUtil = new ReportUtility();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Ticked cycles from both lists are joined with trailing separators. For
                    // example, values E and M with texts Jan and Feb give sCycle "E,M," and
                    // strMonth "Jan/Feb/".
                    cycle.sCycle += ckbCycle1.Items[i].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    cycle.sCycle += ckbCycle2.Items[i].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }

            if (cycle.sCycle.Length != 0)
            {
                // Drops the trailing comma, so "E,M," becomes "E,M".
                cycle.sCycle = cycle.sCycle.Substring(0, cycle.sCycle.Length - 1);
            }
            // The full-month box overrides any ticked boxes with a fixed list of all cycle codes;
            // further down it also replaces strMonth with "Full Months".
            if (ckbFullMonth.Checked) cycle.sCycle = "E,M,S,B,1,2,3,4,5";

            user = new User();
            user.UserID = EPayrollSession.sUserId;
            // The selected period is added twice as a from/to pair with equal ends. The employee
            // list gets the From employee, then the To employee.
            periodlst.Add(new Period());
            periodlst[periodlst.Count - 1].Value = ddlPeriod.SelectedItem.Text.Trim();
            periodlst.Add(new Period());
            periodlst[periodlst.Count - 1].Value = ddlPeriod.SelectedItem.Text.Trim();
            emplst.Add(new Employee());
            emplst[emplst.Count - 1].Value = ddlFromEmployee.SelectedItem.Text.ToString().Trim();
            emplst.Add(new Employee());
            emplst[emplst.Count - 1].Value = ddlToEmployee.SelectedItem.Text.ToString().Trim();
            deplst.Add(new Department());
            // Department and cost-centre filters are each a single entry whose Code holds the
            // combined from/to query built from the two dropdowns.
            deplst[deplst.Count - 1].Code = EMSGlobal.SetFromToQuery(ddlDepartmentFrom, ddlDepartmentTo);
            cstlst.Add(new CostCentre());
            cstlst[cstlst.Count - 1].Code = EMSGlobal.SetFromToQuery(ddlCostCentreFrom, ddlCostCentreTo);

            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }
            if (ckbFullMonth.Checked) strMonth = "Full Months";

            // Group-by labels are upper-cased, and "COST CENTRE" is respelled "COST CENTER". These
            // strings are what GetGenerateFilename, the footer code and the click handlers
            // compare.
            reportUtil.GroupBy1 = ddlGroupby1.SelectedItem.Text.ToUpper() == "COST CENTRE" ? "COST CENTER" : ddlGroupby1.SelectedItem.Text.ToUpper();
            reportUtil.GroupBy2 = ddlGroupby2.SelectedItem.Text.ToUpper() == "COST CENTRE" ? "COST CENTER" : ddlGroupby2.SelectedItem.Text.ToUpper();
            // If only the second level is chosen, it moves up to the first. For example, a blank
            // first level and a second level X become GroupBy1 X and an empty GroupBy2, so
            // GroupBy1 is never empty while GroupBy2 is set.
            if (reportUtil.GroupBy1.Trim() == "" && reportUtil.GroupBy2.Trim() != "")
            {
                reportUtil.GroupBy1 = ddlGroupby2.SelectedItem.Text.ToUpper() == "COST CENTRE" ? "COST CENTER" : ddlGroupby2.SelectedItem.Text.ToUpper();
                reportUtil.GroupBy2 = String.Empty;
            }

            reportUtil.OrderBy = ddlOrderBy.SelectedItem.Value.ToString().Trim();
            reportUtil.ReportType = ddlReportType.SelectedValue;
            reportUtil.ExportFlag = "0";
            reportUtil.IsPageBreak = chkboxGroup.Checked;
            reportUtil.CompanyNewPage = chkCompanyNewPage.Checked;
            reportUtil.PrintZeroPayEmployee = chkExcludeZero.Checked;
            reportUtil.ReportName = "Cost_Center_Allocation";
            reportUtil.ReportFormat = ddlReportFormat.SelectedValue;
            reportUtil.Country = EPayrollSession.Country;
            reportUtil.IsNonPayItem = chkIncludeNonPayroll.Checked ? "1" : "0";

            Core.BaseAdapter ba = new Core.BaseAdapter();
            // Read from the setup parameters on every call; on this page it is only passed on to
            // the report service through reportUtil.
            reportUtil.multi_level_costctr = ba.LoadSetupParam("multi_level_costctr", "ePayroll");

            // The description names both group levels when both group-by texts are filled,
            // otherwise only the first.
            if (ddlDepartmentFrom.SelectedItem.Text != "" && ddlDepartmentTo.SelectedItem.Text != "")
                if (ddlGroupby1.SelectedItem.Text != "" && ddlGroupby2.SelectedItem.Text != "")
                    strQueryString = "Query : ALL plus ( Department.From " + ddlDepartmentFrom.SelectedItem.Text + " To " + ddlDepartmentTo.SelectedItem.Text + " by " + reportUtil.GroupBy1 + "and " + reportUtil.GroupBy2 + ")";
                else
                    strQueryString = "Query : ALL plus ( Department.From " + ddlDepartmentFrom.SelectedItem.Text + " To " + ddlDepartmentTo.SelectedItem.Text + " by " + reportUtil.GroupBy1 + ")";

            //5.1.4  -MultiCurrency btb RM cal
            reportUtil.MultiCurrencyFAMOUNT = (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && (EPayrollSession.sMultiCurrencyFollowLocalAmt != "1")) ? "T" : "F";
        }

        /// <summary>
        /// Picks the template path from the session settings and reportUtil, so GetPageValue must
        /// have run first. The custom type 3 for one customized company code wins first. Next, the
        /// CostCentreReport_New flag chooses a _New template by format 1 versus anything else, type
        /// D versus other, and one versus two group levels. Otherwise an older 5_5_0 template is
        /// chosen by type S versus other, level count, format and country. For example, type S with
        /// two levels, format 1 and Malaysia gives Malaysia/CostCenterReport_BY2_5_5_0.xls.
        /// </summary>
        private string GetGenerateFilename()
        {
            if (EPayrollSession.Customize_Company == "TALBEVIO" && reportUtil.ReportType == "3")
            {
                return "../Upload/ReportFlex/CostCenterReport_JalsaLia_Portrait2L_BY2_5_5_0.xls";
            }
            else if (EPayrollSession.CostCentreReport_New == "1")
            {
                // Under the new flag, any format other than 1 falls through to the two-line
                // templates.
                if (reportUtil.ReportFormat == "1")
                {
                    if (reportUtil.ReportType == "D")
                    {
                        if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_New.xls";
                        else
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY1_New.xls";
                    }
                    else
                    {
                        if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                            return "../Upload/ReportFlex/CostCenterReport_Portrait_BY2_New.xls";
                        else
                            return "../Upload/ReportFlex/CostCenterReport_Portrait_BY1_New.xls";
                    }
                }
                else
                {
                    if (reportUtil.ReportType == "D")
                    {
                        if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY2_New.xls";
                        else
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY1_New.xls";
                    }
                    else
                    {
                        if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                            return "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY2_New.xls";
                        else
                            return "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY1_New.xls";
                    }
                }
            }
            else
            {
                // Any report type other than S takes the detail templates in the else branch.
                if (reportUtil.ReportType == "S")
                {
                    if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                    {
                        if (reportUtil.ReportFormat == "2")
                            return "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY2_5_5_0.xls";
                        else
                        {
                            // Format 1 splits by country: Malaysia and Indonesia have their own
                            // folders, and every other country uses the portrait template.
                            if (EPayrollSession.Country == "MALAYSIA")
                                return "../Upload/ReportFlex/Malaysia/CostCenterReport_BY2_5_5_0.xls";
                            else if (EPayrollSession.Country == "INDONESIA")
                                return "../Upload/ReportFlex/Indonesia/CostCenterReport_INDO_BY2_5_5_0.xls";
                            else
                                return "../Upload/ReportFlex/CostCenterReport_Portrait_BY2_5_5_0.xls";
                        }
                    }
                    else
                    {
                        if (reportUtil.ReportFormat == "2")
                            return "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY1_5_5_0.xls";
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                                return "../Upload/ReportFlex/Malaysia/CostCenterReport_BY1_5_5_0.xls";
                            else if (EPayrollSession.Country == "INDONESIA")
                                return "../Upload/ReportFlex/Indonesia/CostCenterReport_INDO_BY1_5_5_0.xls";
                            else
                                return "../Upload/ReportFlex/CostCenterReport_Portrait_BY1_5_5_0.xls";
                        }
                    }
                }
                else
                {
                    // Detail templates add format 3, the customized landscape layout, alongside
                    // the two-line format 2.
                    if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                    {
                        if (reportUtil.ReportFormat == "2")
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY2_5_5_0.xls";
                        else if (reportUtil.ReportFormat == "3")
                        {
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_5_5_0_Customized.xls";
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                                return "../Upload/ReportFlex/Malaysia/CostCenterDetailReport_BY2_5_5_0.xls";
                            else if (EPayrollSession.Country == "INDONESIA")
                                return "../Upload/ReportFlex/Indonesia/CostCenterDetailReport_INDO_BY2_5_5_0.xls";
                            else
                                return "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_5_5_0.xls";
                        }
                    }
                            
                    else
                    {
                        // With a single group level, format 3 returns the same customized template
                        // as the two-level case.
                        if (reportUtil.ReportFormat == "2")
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY1_5_5_0.xls";
                        else if (reportUtil.ReportFormat == "3")
                        {
                            return "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_5_5_0_Customized.xls";
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                                return "../Upload/ReportFlex/Malaysia/CostCenterDetailReport_BY1_5_5_0.xls";
                            else if (EPayrollSession.Country == "INDONESIA")
                                return "../Upload/ReportFlex/Indonesia/CostCenterDetailReport_INDO_BY1_5_5_0.xls";
                            else
                                return "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY1_5_5_0.xls";
                        }
                    }
                }
            }          
        }

        /// <summary>
        /// Fetches the report data set using the shared filter objects. When the CostCentreNew app
        /// setting equals "1", the call goes through a local EmployeeAdapter with a freshly read
        /// token. A missing key or any other value uses the employee service client. CreateReport
        /// reads tables named GLERRORLOG, dtDetail, EMPTABLE or Transaction from the result,
        /// depending on its branch.
        /// </summary>
        private DataSet LoadData()
        {
            DataSet ds = new DataSet();

            if (ConfigurationManager.AppSettings["CostCentreNew"] != null && ConfigurationManager.AppSettings["CostCentreNew"] == "1")
            {
                accesstoken = this.GetAccessToken();
                EmployeeAdapter empAdapter = new EmployeeAdapter();
                ds = empAdapter.GetCostCenterReport(period, cycle, reportUtil, periodlst, deplst, emplst, cstlst, query, accesstoken);
            }
            else
            {
                employeeBAL = new EmployeeBALClient();
                ds = employeeBAL.GetCostCenterReport(period, cycle, reportUtil, periodlst, deplst, emplst, cstlst, query, accesstoken);
            }
            
            return ds;
        }

        /// <summary>
        /// Writes a FlexCel page-break expression into one cell of an older template file on disk,
        /// before FlexCel fills that template. The row is fixed per template path and the column is
        /// always 0. A path not listed here, outside the custom type 3 case, leaves the cell at row
        /// 0. The two flags arrive as the text of bool values and are compared upper-cased.
        /// </summary>
        private void PutPaging(string ReportFormat, string sExcelPath, string sGroupPageBreak, string sCompanyPageBreak)
        {
            int row = 0;
            int col = 0;

            // Paths must match exactly as GetGenerateFilename returns them; for example, all three
            // one-level summary templates use row 16.
            if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait_BY1_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterReport_INDO_BY1_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterReport_BY1_5_5_0.xls")
            {
                row = 16;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait_BY2_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterReport_INDO_BY2_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterReport_BY2_5_5_0.xls")
            {
                row = 20;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY1_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterDetailReport_INDO_BY1_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterDetailReport_BY1_5_5_0.xls")
            {
                row = 18;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Indonesia/CostCenterDetailReport_INDO_BY2_5_5_0.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/Malaysia/CostCenterDetailReport_BY2_5_5_0.xls")
            {
                row = 19;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY2_5_5_0.xls")
            {
                row = 22;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY2_5_5_0.xls")
            {
                row = 25;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterReport_Portrait2L_BY1_5_5_0.xls")
            {
                row = 17;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait2L_BY1_5_5_0.xls")
            {
                row = 21;
                col = 0;
            }
            else if (sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY2_5_5_0_Customized.xls" || sExcelPath.ToString() == "../Upload/ReportFlex/CostCenterDetailReport_Portrait_BY1_5_5_0_Customized.xls")
            {
                row = 22;
                col = 0;
            }
            else if (EPayrollSession.Customize_Company == "TALBEVIO" && reportUtil.ReportType == "3")
            {
                row = 22;
                col = 0;
            }

            // Opens the template with Aspose.Cells, edits the first sheet, and saves it back to
            // the same mapped path, so the written expression stays in the file for later runs.
            Workbook workbook = new Workbook();
            workbook.Open(MapPath(sExcelPath));
            Worksheets sheets = workbook.Worksheets;
            Worksheet sheet = sheets[0];
            Cells cells = sheet.Cells;

            // Company break only: inserts a page break when LastGroup equals the current GB1.
            // Group break only: writes "." when LastGroup equals GB1 and Paging is P, and a page
            // break otherwise. Both: writes "." when Paging is blank and a page break otherwise.
            // Neither gives a plain ".". Format L reads GB1 from GB1TABLE; other formats read it
            // from Main.
            if (sGroupPageBreak.Trim().ToString().ToUpper() == "FALSE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "FALSE")
            {
                cells[row, col].PutValue(".", true);
            }
            else if (sGroupPageBreak.Trim().ToString().ToUpper() == "FALSE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "TRUE")
            {
                if (ReportFormat == "L")
                    cells[row, col].PutValue("<#if(<#LastGroup> = <#GB1TABLE.GB1>;<#page break>;)>", true);
                else
                    cells[row, col].PutValue("<#if(<#LastGroup> = <#Main.GB1>;<#page break>;)>", true);
            }
            else if (sGroupPageBreak.Trim().ToString().ToUpper() == "TRUE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "FALSE")
            {
                if (ReportFormat == "L")
                    cells[row, col].PutValue("<#if(AND(<#LastGroup> = <#GB1TABLE.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
                else
                    cells[row, col].PutValue("<#if(AND(<#LastGroup> = <#Main.GB1>,trim(<#Paging>)=\"P\");\".\";<#page break>;)>", true);
            }
            else if (sGroupPageBreak.Trim().ToString().ToUpper() == "TRUE" && sCompanyPageBreak.Trim().ToString().ToUpper() == "TRUE")
            {
                cells[row, col].PutValue("<#if(trim(<#Paging>)=\"\";\".\";<#page break>)>", true);
            }
            else
            {
                cells[row, col].PutValue(".", true);
            }

            workbook.Save(MapPath(sExcelPath));
            KillProcess("Excel");
        }

        /// <summary>
        /// Goes through every process with the given name and asks it to close its main window,
        /// killing it when that request returns false. Any exception from the lookup or the kill is
        /// swallowed.
        /// </summary>
        public void KillProcess(string processName)
        {
            try
            {
                foreach (Process proc in Process.GetProcessesByName(processName))
                {
                    if (!proc.CloseMainWindow())
                    {
                        proc.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns the selected period text into the title suffix. For example, "202403" gives year
        /// "2024" from the first four characters and month 3 from the last two, returning "MARCH
        /// 2024". A month outside 1 to 12 gives " 2024", and non-numeric last characters make
        /// int.Parse throw inside CreateReport's try block. The local strMonth hides the field of
        /// the same name, so the field is left untouched.
        /// </summary>
        private string GetMonthAndYear()
        {
            string strYear = ddlPeriod.SelectedItem.Text.Substring(0, 4);
            string strMonth = ddlPeriod.SelectedItem.Text.Substring(ddlPeriod.SelectedItem.Text.Length - 2);
            int intMonth = int.Parse(strMonth);

            switch (intMonth)
            {
                case 1: strMonth = "JANUARY"; break;
                case 2: strMonth = "FEBRUARY"; break;
                case 3: strMonth = "MARCH"; break;
                case 4: strMonth = "APRIL"; break;
                case 5: strMonth = "MAY"; break;
                case 6: strMonth = "JUNE"; break;
                case 7: strMonth = "JULY"; break;
                case 8: strMonth = "AUGUST"; break;
                case 9: strMonth = "SEPTEMBER"; break;
                case 10: strMonth = "OCTOBER"; break;
                case 11: strMonth = "NOVEMBER"; break;
                case 12: strMonth = "DECEMBER"; break;
                default: strMonth = ""; break;
            }

            return strMonth + " " + strYear;
        }

        /// <summary>
        /// Produces the filled workbook. It picks the template, loads the data, diverts to the
        /// error log page when GL errors come back, prepares older templates with PutPaging, then
        /// sets the FlexCel values and runs the report. It returns null after showing a message
        /// when there is no template name, when the data set is null, when the new layout has no
        /// detail rows, or when any exception is thrown.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile xls = new XlsFile(true);
                string reportFilename = GetGenerateFilename();

                if (!string.IsNullOrEmpty(reportFilename))
                {
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        DataSet dessert = new DataSet();
                        dessert = LoadData();

                        if (dessert != null)
                        {

                            // Any row in GLERRORLOG sends the user to the error log page instead
                            // of building the report.
                            if (CheckErrorReport(ref dessert))
                            {
                                Response.Redirect("CostCenterErrorLogReport.aspx");
                            }
                            else
                            {
                                // Under the new flag an empty dtDetail stops with a message. The
                                // older path instead reopens and saves the template with
                                // Aspose.Cells, then writes the paging cell that its templates
                                // read.
                                if (EPayrollSession.CostCentreReport_New == "1")
                                {
                                    if (!(dessert.Tables["dtDetail"].Rows.Count > 0))
                                    {
                                        MsgBox.ErrPrompt(this, "No data generated.");
                                        return null;
                                    }
                                }
                                else
                                {
                                Workbook Excel = new Workbook();
                                Excel.Open(MapPath(reportFilename));
                                Excel.Save(MapPath(reportFilename));

                                PutPaging(reportUtil.ReportFormat, reportFilename, reportUtil.IsPageBreak.ToString(), reportUtil.CompanyNewPage.ToString());
                                }
                                // FlexCel opens the template only after any Aspose.Cells edits
                                // above have been saved, so it sees the paging cell.
                                xls.Open(MapPath(reportFilename));
                                companyBAL = new CompanyBALClient();

                                // Every table of the data set becomes a FlexCel data source under
                                // its own table name, which is how template tags such as
                                // <#Main.GB1> find their rows.
                                report.AddTable(dessert);

                                report.SetValue("CompanyName",companyBAL.LoadNamebyCode(company, accesstoken));
                                // Singapore titles say PORTRAIT, or LANDSCAPE - CUSTOMIZED for the
                                // customized company's format 3; other countries say LANDSCAPE.
                                // For example, type D with exclude-zero ticked for period 202403
                                // gives "COST CENTRE REPORT (PORTRAIT - DETAIL) EXCL ZERO PAY AS
                                // AT MARCH 2024".
                                if (EPayrollSession.Country == "SINGAPORE")
                                {
                                    if (EPayrollSession.Customize_Company == "ZENDETEC" && ddlReportFormat.SelectedValue == "3")
                                    {
                                        report.SetValue("Title", "COST CENTRE REPORT (LANDSCAPE - CUSTOMIZED " + (ddlReportType.SelectedValue == "D"?"DETAIL":"SUMMARY") + ") "
                                        + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                                    }
                                    else
                                    {
                                        report.SetValue("Title", "COST CENTRE REPORT (PORTRAIT - " + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                                    }
                                    // isCalculatedGrossWage is set only for the custom type 3 of
                                    // one customized company, and only inside the Singapore
                                    // branch.
                                    if (EPayrollSession.Customize_Company == "TALBEVIO" && reportUtil.ReportType == "3")
                                    {
                                        report.SetValue("isCalculatedGrossWage",(chkCalculatedGrossWage.Checked ? "TRUE" : "FALSE"));
                                    }

                                }
                                else
                                    report.SetValue("Title", "COST CENTRE REPORT (LANDSCAPE - " + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                                // MonthAndYear comes from the period object's own properties,
                                // while the title uses the dropdown text through GetMonthAndYear.
                                // Days, Months, Years and Time are the server clock at generation.
                                report.SetValue("MonthAndYear", period.MonthName + " " + period.Year);
                                report.SetValue("Month",strMonth);
                                report.SetValue("Days",DateTime.Now.Day.ToString());
                                report.SetValue("Months",DateTime.Now.Month.ToString());
                                report.SetValue("Years",DateTime.Now.Year.ToString());
                                report.SetValue("Time",DateTime.Now.ToLongTimeString());
                                report.SetValue("Groupby1",ddlGroupby1.SelectedItem.Text);
                                report.SetValue("Groupby2",ddlGroupby2.SelectedItem.Text);
                                // The employee range is shown using the dropdown texts, which are
                                // the employee numbers.
                                report.SetValue("QueryString","From " + ddlFromEmployee.SelectedItem.Text + " To " + ddlToEmployee.SelectedItem.Text);
                                report.SetValue("QuerySelection",!string.IsNullOrEmpty(EPayrollSession.QueryCode)? EPayrollSession.QueryCode : "ALL");
                                report.SetValue("DepQueryString",strQueryString);
                                report.SetValue("UserId",user.UserID);
                                report.SetValue("ComboGB1",ddlGroupby1.SelectedItem.Text);
                                // The exclude checkbox reaches the template as the number 1 or 0.
                                int chkAD = 0;
                                if (chkExcludeAD.Checked)
                                    chkAD = 1;
                                else
                                    chkAD = 0;
                                report.SetValue("chkExcludeAD", chkAD);
                                // ComboGB2 is set only when a second group-by text exists.
                                if (!string.IsNullOrEmpty(ddlGroupby2.SelectedItem.Text))
                                    report.SetValue("ComboGB2",ddlGroupby2.SelectedItem.Text);

                                // New templates get both page-break checkboxes directly. LastGroup
                                // is the highest GB1 in dtDetail: distinct GB1 values are sorted
                                // ascending and the last one is taken, trimmed. For example, rows
                                // B, A, B give "B".
                                if (EPayrollSession.CostCentreReport_New == "1")
                                {
                                    report.SetValue("chkCompanyNewPage", chkCompanyNewPage.Checked);
                                    report.SetValue("chkboxGroup", chkboxGroup.Checked);

                                    DataView dv = new DataView(dessert.Tables["dtDetail"]);
                                    DataTable dt = dv.ToTable(true, new string[] { "GB1" });
                                    DataView dv1 = new DataView(dt);
                                    dv1.Sort = "GB1 ASC";

                                    string strLastGrp = string.Empty;
                                    if (dv1.Count > 0)
                                    {
                                        DataRowView rowView = dv1[dv1.Count - 1];
                                        strLastGrp = rowView["GB1"].ToString().Trim();
                                    }
                                    
                                    report.SetValue("LastGroup", strLastGrp);
                                }
                                else
                                {
                                    // Older templates read Paging and CompanyBrake as "P" or
                                    // blank; the expressions written by PutPaging test Paging.
                                    if (!reportUtil.IsPageBreak)
                                        report.SetValue("Paging", "");
                                    else
                                        report.SetValue("Paging", "P");

                                    if (!reportUtil.CompanyNewPage)
                                        report.SetValue("CompanyBrake", "");
                                    else
                                        report.SetValue("CompanyBrake", "P");

                                    // For format L, LastGroup is the GB1 of the last EMPTABLE row
                                    // when a group level is set. Otherwise it is the GB1 at the
                                    // end of Transaction after sorting its view by GB1, that is
                                    // the highest value; for example, rows C, A, B give C.
                                    if (reportUtil.ReportFormat == "L")
                                    {
                                        if ((dessert.Tables["EMPTABLE"].Rows.Count > 0) && (!string.IsNullOrEmpty(reportUtil.GroupBy1) || !string.IsNullOrEmpty(reportUtil.GroupBy2)))
                                            report.SetValue("LastGroup", dessert.Tables["EMPTABLE"].Rows[dessert.Tables["EMPTABLE"].Rows.Count - 1]["GB1"].ToString());
                                        else
                                            report.SetValue("LastGroup", "");
                                    }
                                    else
                                    {
                                        if (dessert.Tables["Transaction"].Rows.Count > 0)
                                        {
                                            dessert.Tables["Transaction"].DefaultView.Sort = "GB1";
                                            report.SetValue("LastGroup", dessert.Tables["Transaction"].DefaultView[dessert.Tables["Transaction"].Rows.Count - 1]["GB1"].ToString());
                                        }
                                        else
                                            report.SetValue("LastGroup", "");
                                    }
                                }

                                // Fills the in-memory workbook opened above; the template file on
                                // disk is not written by this call.
                                report.Run(xls);
                            }
                            return xls;
                        }
                        else
                        {
                            // A null data set shows the stored database error text and falls
                            // through to return null.
                            MsgBox.ErrPrompt(this, DbConn.ErrMsg);

                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                }
                return null;
            }
            catch (Exception oe)
            {
                // Out-of-memory is recognised from text in the exception message. It forces a
                // garbage collection and asks the user to narrow the employee range; any other
                // exception shows its message.
                if (oe.Message.IndexOf("OutOfMemoryException") > -1)
                {
                    System.GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the employee(s) range!");
                }
                else
                    MsgBox.ErrPrompt(this.Page, oe.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes the footer text into one merged row near the bottom of the filled sheet. The
        /// style starts from the visible format of row 1, column 3, set to wrap, left-aligned and
        /// top-aligned. Size20 is in twentieths of a point, so 160 gives 8 point. The target row is
        /// the active sheet's row count minus an offset chosen by the same flags
        /// GetGenerateFilename uses, so each template branch has its own offset and merge width.
        /// </summary>
        private void GetFooterMessageStyle(ExcelFile xls)
        {
            TFlxFormat fmt = xls.GetCellVisibleFormatDef(1, 3);
            fmt.WrapText = true;
            fmt.HAlignment = THFlxAlignment.left;
            fmt.VAlignment = TVFlxAlignment.top;
            fmt.Font.Size20 = 160;

            int activeRow = 0;
            // RowCount is the last used row of the active sheet; for example, 120 with an offset
            // of 9 places the footer in row 111.
            activeRow = xls.RowCount;

            // New-flag templates align the footer to the bottom. Format 1 merges columns 1 to 12
            // two rows above the end; other formats merge 11 columns with offsets chosen by report
            // type and group-level count.
            if (EPayrollSession.CostCentreReport_New == "1")
            {
                fmt.WrapText = true;
                fmt.HAlignment = THFlxAlignment.left;
                fmt.VAlignment = TVFlxAlignment.bottom;

                if (reportUtil.ReportFormat == "1")
                {
                    xls.MergeCells(activeRow - 2, 1, activeRow - 2, 12);
                    xls.SetCellValue(activeRow - 2, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                }
                else
                {
                    if (reportUtil.ReportType == "S")
                    {
                        if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                        {
                            xls.MergeCells(activeRow - 11, 1, activeRow - 11, 11);
                            xls.SetCellValue(activeRow - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                        }
                        else
                        {
                            xls.MergeCells(activeRow - 8, 1, activeRow - 8, 11);
                            xls.SetCellValue(activeRow - 8, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                        }
                    }
                    else
                    {
                        if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                        {
                            xls.MergeCells(activeRow - 10, 1, activeRow - 10, 11);
                            xls.SetCellValue(activeRow - 10, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                        }
                        else
                        {
                            xls.MergeCells(activeRow - 8, 1, activeRow - 8, 11);
                            xls.SetCellValue(activeRow - 8, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                        }
                    }
                }
                // Rows are autofitted after writing so the wrapped footer gets enough height.
                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));               
            }
            else
            {
                // Older summary templates, and the custom type 3, choose the merge width and
                // offset by format, then by Singapore versus other countries. A row height of 16
                // is set before autofitting.
                if (reportUtil.ReportType == "S" || (EPayrollSession.Customize_Company == "TALBEVIO" && reportUtil.ReportType == "3"))
                {
                    if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                    {
                        if (reportUtil.ReportFormat == "2")
                        {
                            xls.MergeCells(activeRow - 9, 1, activeRow - 9, 54);
                            xls.SetRowHeight(activeRow - 9, 16);
                            xls.SetCellValue(activeRow - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                xls.MergeCells(activeRow - 9, 1, activeRow - 9, 59);
                                xls.SetRowHeight(activeRow - 9, 16);
                                xls.SetCellValue(activeRow - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                            else
                            {
                                xls.MergeCells(activeRow - 10, 1, activeRow - 10, 127);
                                xls.SetRowHeight(activeRow - 10, 16);
                                xls.SetCellValue(activeRow - 10, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                        }
                    }
                    else
                    {
                        if (reportUtil.ReportFormat == "2")
                        {
                            xls.MergeCells(activeRow - 9, 1, activeRow - 9, 54);
                            xls.SetRowHeight(activeRow - 9, 16);
                            xls.SetCellValue(activeRow - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                xls.MergeCells(activeRow - 13, 1, activeRow - 13, 57);
                                xls.SetRowHeight(activeRow - 13, 16);
                                xls.SetCellValue(activeRow - 13, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                            else
                            {
                                xls.MergeCells(activeRow - 14, 1, activeRow - 14, 121);
                                xls.SetRowHeight(activeRow - 14, 16);
                                xls.SetCellValue(activeRow - 14, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                        }
                    }
                }
                else
                {
                    // Older detail templates split by level count, format 2, customized format 3
                    // and country. Format 2 with two levels writes without merging, with height
                    // 12, and autofits with different arguments from the other branches.
                    if (reportUtil.GroupBy1 != string.Empty && reportUtil.GroupBy2 != string.Empty)
                    {
                        if (reportUtil.ReportFormat == "2")
                        {
                            xls.SetRowHeight(activeRow - 6, 12);
                            xls.SetCellValue(activeRow - 6, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                            xls.AutofitRowsOnWorkbook(true, false, float.Parse("1"));
                        }
                        else if (reportUtil.ReportFormat == "3")
                        {
                            xls.MergeCells(activeRow - 20, 1, activeRow - 20, 131);
                            xls.SetRowHeight(activeRow - 20, 16);
                            xls.SetCellValue(activeRow - 20, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            if(EPayrollSession.Country == "MALAYSIA")
                            {
                                xls.MergeCells(activeRow - 11, 1, activeRow - 11, 131);
                                xls.SetRowHeight(activeRow - 11, 16);
                                xls.SetCellValue(activeRow - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                                xls.MergeCells(activeRow - 11, 1, activeRow - 11, 129);
                                xls.SetRowHeight(activeRow - 11, 16);
                                xls.SetCellValue(activeRow - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                            else
                            {
                                xls.MergeCells(activeRow - 6, 1, activeRow - 6, 58);
                                xls.SetRowHeight(activeRow - 6, 16);
                                xls.SetCellValue(activeRow - 6, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }                            
                        }
                    }
                    else
                    {
                        if (reportUtil.ReportFormat == "2")
                        {
                            xls.MergeCells(activeRow - 9, 1, activeRow - 9, 54);
                            xls.SetRowHeight(activeRow - 9, 16);
                            xls.SetCellValue(activeRow - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else if (reportUtil.ReportFormat == "3")
                        {
                            xls.MergeCells(activeRow - 20, 1, activeRow - 20, 131);
                            xls.SetRowHeight(activeRow - 20, 16);
                            xls.SetCellValue(activeRow - 20, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                        }
                        else
                        {
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                xls.MergeCells(activeRow - 7, 1, activeRow - 7, 57);
                                xls.SetRowHeight(activeRow - 7, 16);
                                xls.SetCellValue(activeRow - 7, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                            else
                            {
                                xls.MergeCells(activeRow - 11, 1, activeRow - 11, 83);
                                xls.SetRowHeight(activeRow - 11, 16);
                                xls.SetCellValue(activeRow - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(fmt));
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Streams the report as a download. It uses the workbook cached by the preview when one is
        /// in session, otherwise builds one with CreateReport. It then adds the footer and either
        /// saves to memory as xlsx or renders the sheet to PDF. Nothing happens when no workbook is
        /// available.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile XLS = Session["PayRoll_Report"] != null ? Session["PayRoll_Report"] as ExcelFile : CreateReport();
            if (XLS != null)
            {
                pnlBlockUI.Attributes.Add("Style", "display:none");
                GetFooterMessageStyle(XLS);
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Always saved as xlsx, whatever the template's file format, and sent
                            // as CostCentreReport.xlsx.
                            XLS.Save(stream, TFileFormats.Xlsx);
                            stream.Position = 0;

                            Response.Clear();
                            // Returns the value posted in the TokenValue field as a
                            // fileDownloadToken cookie alongside the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + "CostCentreReport.xlsx");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            Response.Flush();
                            // Response.End stops the page at this point, so nothing after the file
                            // is rendered into the response.
                            Response.End();
                            break;
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // The customized landscape format is forced to landscape in the
                                // PDF: fit to one page wide, with 0 leaving the number of pages
                                // tall unconstrained.
                                if (EPayrollSession.Customize_Company == "ZENDETEC" && ddlReportFormat.SelectedValue == "3")
                                {
                                    XLS.PrintLandscape = true;
                                    XLS.PrintToFit = true;
                                    XLS.PrintNumberOfHorizontalPages = 1;
                                    XLS.PrintNumberOfVerticalPages = 0;
                                }
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheet indexes start at 1, so the first sheet is the one
                                // exported.
                                XLS.ActiveSheet = 1;
                                pdf.Workbook = XLS;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;

                                Response.Clear();
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "CostCentreReport.pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.Flush();
                                Response.End();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the dialog for the result view, reads the filters, checks the group-by pair, and
        /// builds the report for the FlexCel viewer. A built workbook is cached in session under
        /// PayRoll_Report, which later exports reuse.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            divMain.Visible = false;
            ObjectControl(true);
            GetPageValue();
            // Two identical non-empty levels, or both empty, are rejected with a browser alert.
            // The first script string carries its own script tags; the second asks
            // RegisterStartupScript to add them.
            if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 != "" && reportUtil.GroupBy1 == reportUtil.GroupBy2)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
            else if (reportUtil.GroupBy1 == string.Empty && reportUtil.GroupBy2 == string.Empty)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Script", "alert('Please Choose Group By.');", true);
            }
            else
            {
                ExcelFile XLS = CreateReport();
                if (XLS != null)
                {
                    // Cached before display so the export handlers can skip rebuilding;
                    // ActiveSheet 1 is the first sheet.
                    Session["PayRoll_Report"] = XLS;
                    XLS.ActiveSheet = 1;
                    // The viewer writes its images under the images/Flexcel folder of the
                    // solution's virtual path.
                    FlexCelAspViewer1.RelativeImagePath = Server.MapPath("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/images/Flexcel");
                    FlexCelAspViewer1.HtmlExport.Workbook = XLS;
                }
            }
        }

        /// <summary>
        /// Reads the filters, applies the same group-by checks as the preview, then streams an
        /// Excel file.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            GetPageValue();
            if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 != "" && reportUtil.GroupBy1 == reportUtil.GroupBy2)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
            else if (reportUtil.GroupBy1 == string.Empty && reportUtil.GroupBy2 == string.Empty)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Script", "alert('Please Choose Group By.');", true);
            }
            else
                ExportReport(ReportFormat.Excel);
        }

        /// <summary>
        /// Reads the filters, applies the same group-by checks as the preview, then streams a PDF.
        /// </summary>
        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            GetPageValue();
            if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 != "" && reportUtil.GroupBy1 == reportUtil.GroupBy2)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
            }
            else if (reportUtil.GroupBy1 == string.Empty && reportUtil.GroupBy2 == string.Empty)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Script", "alert('Please Choose Group By.');", true);
            }
            else
                ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Returns to the filter dialog and hides the result controls; the cached workbook in
        /// session is kept.
        /// </summary>
        protected void btnShowDialog_Click(object sender, EventArgs e)
        {
            divMain.Visible = true;
            ObjectControl(false);
        }

        /// <summary>
        /// Returns true when GLERRORLOG has any row. The table must be present, since a missing
        /// name makes the DataSet lookup return null and the Rows read throw.
        /// </summary>
        private bool CheckErrorReport(ref DataSet dataSet)
        {
            if (dataSet.Tables["GLERRORLOG"].Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Adds a CUSTOM SUMMARY report type with value 3 for one customized company code.
        /// GetGenerateFilename, PutPaging, CreateReport and the footer code check this value.
        /// </summary>
        private void BindCustomOption()
        {
            if (EPayrollSession.Customize_Company == "TALBEVIO")
            {
                ddlReportType.Items.Add(new ListItem("CUSTOM SUMMARY", "3"));
            }
        }
    }
}
