/*
 * Builds a casual pay transaction listing report in landscape or portrait layout from the user's
 * range and grouping choices, and sends it to the browser as an Excel or PDF download. On first
 * load the page fills the employee, department, section, batch and period range lists, builds the
 * third group-by list and ticks the session's cycle. The export buttons call ExportReport, which
 * picks a FlexCel template and calls CreateReport. CreateReport gets rows through LoadData, adds a
 * grand-total table and report variables, and fills the template. The speriod and scycle fields
 * carry text from LoadData and GetCycle into those variables within the same request, so LoadData
 * must run before the variables are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Controls;
using CustomDropDown;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;



namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public class TransactionListingSummaryReport : EPayrollBasePage
    {
        /// <summary>
        /// Output format passed from the two export buttons to ExportReport, which switches on it
        /// to choose between saving the workbook as .xls and rendering it to PDF.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Set by LoadData to the service's period range text and read by CreateReport for the
        /// Period report variable; being an instance field, it starts empty again on every request.
        /// </summary>
        string speriod = "";
        /// <summary>
        /// Cycle text for the Cycle report variable. It is set from the session on first load and
        /// by GetCycle on export, so in full-month mode, where GetCycle is skipped, the variable is
        /// empty on an export postback.
        /// </summary>
        string scycle = "";
        BO.EmployeeStatusCount empcount = new BO.EmployeeStatusCount();
        /// <summary>
        /// Token for every service call on this page; Page_Load fetches it again on each request
        /// before any handler runs.
        /// </summary>
        private BO.AccessToken accesstoken;

        /// <summary>
        /// Server controls declared in markup and wired to these protected fields; their selections
        /// feed LoadData, CreateReport and ExportReport directly.
        /// </summary>
        protected UpdatePanel upUpdate;
        protected HtmlInputHidden TokenValue;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected RadioButtonList rodReportType;
        protected ePayrollDropDown ddlFromEmployee;
        protected ePayrollDropDown ddlToEmployee;
        protected ePayrollDropDown ddlFromDepartment;
        protected ePayrollDropDown ddlToDepartment;
        protected ePayrollDropDown ddlSectionFrom;
        protected ePayrollDropDown ddlSectionTo;
        protected ePayrollDropDown ddlBatchFrom;
        protected ePayrollDropDown ddlBatchTo;
        protected DropDownList ddlPeriodFrom;
        protected DropDownList ddlPeriodTo;
        protected TextBox txtDateFrom;
        protected TextBox txtDateTo;
        protected DropDownList ddlGroupBy1;
        protected CheckBox chkSubTotalForFirstGroup;
        protected DropDownList ddlGroupBy2;
        protected CheckBox chkSubTotalForSecondGroup;
        protected DropDownList ddlGroupBy3;
        protected CheckBox chkNewPageForEachGroup;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;

        /// <summary>
        /// Runs on every request. It refreshes the token and menu highlight, and fills the lists
        /// only on the first load so that postbacks keep the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            accesstoken = GetAccessToken();
            // Marks this report's entry in the master page menu as active by adding the nav-link
            // active classes.
            HtmlAnchor anchor = (HtmlAnchor)Master.FindControl("menu_trax_summary");
            anchor.Attributes.Add("class", "nav-link active");

            if (!IsPostBack)
            {
                // Built before anything else so that the third grouping list matches the report
                // type selected when the page is first rendered.
                BindGroupBy3();

                // Seeds the report's cycle text from the login session; an export postback
                // replaces it only through GetCycle.
                scycle = WebUtil.LoginSession.Cycle;

                BindData();

                BindDepartment();

                // Must run after the cycle check box lists have their items, since it ticks the
                // items whose value matches the session cycle.
                CheckBoxList_AutoSelect();

            }
            // Called on every request, postbacks included, so the confirm dialog setup is present
            // on each rendered page.
            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Bind the Department
        /// </summary>
        private void BindDepartment()
        {
            //Get the Accesstoken
            BO.AccessToken access = GetAccessToken();

            // Loads all four range lists in one service call for the whole login year, passing
            // year followed by 01 and 12 as the start and end months. Tables 0 to 3 are read as
            // employees, departments, sections and batches in that order.
            CasualAllowanceService.CasualAllowanceBALClient bal = new CasualAllowanceService.CasualAllowanceBALClient();
            DataTable dt = new DataTable();

            string startMonth = WebUtil.LoginSession.Year + "01";
            string endMonth = WebUtil.LoginSession.Year + "12";

            DataSet ds = bal.BindDropdownListForTransactionListing(startMonth, endMonth, access);
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable Emp = ds.Tables[0];
                DataTable Dept = ds.Tables[1];
                DataTable Sec = ds.Tables[2];
                DataTable Batch = ds.Tables[3];

                if(Emp != null && Emp.Rows.Count > 0)
                {
                    for (int i = 0; i < Emp.Rows.Count; i++)
                    {
                        // Appends the code in brackets to each employee name, so a name A with
                        // code 7 is shown as A [7]; the change is made in place in the returned
                        // table.
                        Emp.Rows[i]["EMP_NAME"] = Emp.Rows[i]["EMP_NAME"].ToString() + " [" + Emp.Rows[i]["CODE"].ToString() + "]";
                    }

                    ddlFromEmployee.DataSource = Emp;
                    ddlFromEmployee.DataBind();
                    ddlToEmployee.DataSource = Emp;
                    ddlToEmployee.DataBind();
                    // Presets the To list to its last item so the default range runs from the
                    // first entry to the last.
                    ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
                }

                if(Dept != null && Dept.Rows.Count > 0)
                {
                    DataColumn colDesc = Dept.Columns.Add("DESC_CODE");
                    // Adds a computed column that joins the description (column 1) with the code
                    // (column 0) in brackets; the column names come from the service table, not
                    // from fixed strings.
                    colDesc.Expression = Dept.Columns[1].ColumnName + "+' ['+" + Dept.Columns[0].ColumnName + "+']'";
                    // Sorts the default view by description, which is the view the drop-down lists
                    // bind to.
                    Dept.DefaultView.Sort = Dept.Columns[1].ColumnName + " ASC";

                    ddlFromDepartment.DataSource = Dept;
                    ddlFromDepartment.DataBind();
                    ddlToDepartment.DataSource = Dept;
                    ddlToDepartment.DataBind();
                    ddlToDepartment.SelectedIndex = ddlToDepartment.Items.Count - 1;

                }

                if (Sec != null && Sec.Rows.Count > 0)
                {
                    DataColumn colDesc = Sec.Columns.Add("DESC_CODE");
                    colDesc.Expression = Sec.Columns[1].ColumnName + "+' ['+" + Sec.Columns[0].ColumnName + "+']'";
                    Sec.DefaultView.Sort = Sec.Columns[1].ColumnName + " ASC";

                    ddlSectionFrom.DataSource = Sec;
                    ddlSectionFrom.DataBind();
                    ddlSectionTo.DataSource = Sec;
                    ddlSectionTo.DataBind();
                    ddlSectionTo.SelectedIndex = ddlSectionTo.Items.Count - 1;

                }

                if (Batch != null && Batch.Rows.Count > 0)
                {
                    DataColumn colDesc = Batch.Columns.Add("DESC_CODE");
                    // For batches the order is reversed compared with departments and sections:
                    // column 0 comes first in the text and is also the sort key.
                    colDesc.Expression = Batch.Columns[0].ColumnName + "+' ['+" + Batch.Columns[1].ColumnName + "+']'";
                    Batch.DefaultView.Sort = Batch.Columns[0].ColumnName + " ASC";

                    ddlBatchFrom.DataSource = Batch;
                    ddlBatchFrom.DataBind();
                    ddlBatchTo.DataSource = Batch;
                    ddlBatchTo.DataBind();
                    ddlBatchTo.SelectedIndex = ddlBatchFrom.Items.Count - 1;

                }
            }

        }

        /// <summary>
        /// First-load binding of the period lists; the other range lists are filled separately by
        /// BindDepartment.
        /// </summary>
        private void BindData()
        {
            PeriodDataBind();
        }

        /// <summary>
        /// Fills the employee range lists from the employee service, filtered by the session query
        /// and the user query for the login year. Any failure is shown as an error prompt instead
        /// of being thrown.
        /// </summary>
        protected void EmployeeDataBind()
        {
            try
            {
                EmployeeService.EmployeeBALClient balobj = new EmployeeService.EmployeeBALClient();

                BO.Query myQuery = new BO.Query();
                BO.Period myPeriod = new BO.Period();

                myQuery.XQuery = EPayrollSession.XQuery;
                myQuery.UQuery = Adapters.EMSGlobal.UserQuery();
                myPeriod.Year = WebUtil.LoginSession.Year;

                // Only the first table of the returned set is used; names get the employee number
                // in brackets, as in BindDepartment.
                DataTable dtlist = balobj.LoadEmployeeForDropdownDataSet(myQuery, myPeriod, accesstoken).Tables[0];

                if (dtlist != null && dtlist.Rows.Count > 0)
                {
                    for (int i = 0; i < dtlist.Rows.Count; i++)
                    {
                        dtlist.Rows[i]["EMP_NAME"] = dtlist.Rows[i]["EMP_NAME"].ToString() + " [" + dtlist.Rows[i]["EMP_NO"].ToString() + "]";
                    }
                }

                ddlFromEmployee.DataSource = dtlist;
                ddlFromEmployee.DataBind();
                ddlToEmployee.DataSource = dtlist;
                ddlToEmployee.DataBind();
                // Presets the To employee to the last item so the default range covers every
                // listed employee; with an empty list this sets index -1.
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            catch (Exception ex)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);

            }

        }

        /// <summary>
        /// Bind the Batch
        /// </summary>
        protected void BatchDataBind()
        {
            // Fills the batch range lists with active codes in the BAT category for the session
            // period, shown as first column then second column in brackets.
            BO.Code myCode = new BO.Code();
            CodeService.CodeBALClient balObj = new CodeService.CodeBALClient();

            myCode.MAPCODE = "dep";
            myCode.IsActive = 1;
            myCode.Category.Code = "BAT";
            myCode.Period.Value = WebUtil.LoginSession.Period;

            DataTable dt = balObj.LoadCodeandDescriptionbyCategoryandIsActive(myCode, accesstoken).Tables[0];

            // Keeps only batches whose N1CLAIM equals the session period; if none match, the
            // unfiltered table is kept, because CopyToDataTable runs only when rows were found.
            DataRow[] rows = dt.Select("N1CLAIM='" + WebUtil.LoginSession.Period + "'");
            if (rows != null && rows.Count() > 0)
            {
                dt = rows.CopyToDataTable();
            }

            // With no rows the lists keep whatever items they already had, and the last line still
            // moves the To list to its last item.
            if (dt.Rows.Count > 0)
            {
                DataColumn NewCol = dt.Columns.Add("DESC_CODE");
                NewCol.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";

                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddlBatchFrom.DataSource = dt;
                ddlBatchFrom.DataBind();
                ddlBatchTo.DataSource = dt;
                ddlBatchTo.DataBind();
            }

            ddlBatchTo.SelectedIndex = ddlBatchTo.Items.Count - 1;
        }

        /// <summary>
        /// Bind the Period
        /// </summary>
        protected void PeriodDataBind()
        {

            try
            {
                DataSet dsTemp = new DataSet();
                PeriodService.PeriodBALClient balObj = new PeriodService.PeriodBALClient();

                BO.Period myPeriod = new BO.Period();
                myPeriod.Year = WebUtil.LoginSession.Year;
                
                // Binds the same period table to both lists. The From and To values are then set
                // to the session period, so by default the report covers one period.
                dsTemp = balObj.BindDDLPeriod(myPeriod, accesstoken);

                ddlPeriodFrom.DataSource = dsTemp.Tables[0];
                ddlPeriodFrom.DataBind();
                ddlPeriodTo.DataSource = dsTemp.Tables[0];
                ddlPeriodTo.DataBind();

                // If the session period is not among the bound values, the resulting exception is
                // caught below and shown as an error prompt.
                ddlPeriodFrom.SelectedValue = WebUtil.LoginSession.Period;
                ddlPeriodTo.SelectedValue = WebUtil.LoginSession.Period;

            }
            catch (Exception ex)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
            }


        }

        /// <summary>
        /// Returns the first day of the given month, for example year Y and month 3 give 1 March of
        /// Y.
        /// </summary>
        protected DateTime FirstDayOfMonthFromDateTime(int year, int month)
        {
            return new DateTime(year, month, 1);
        }

        /// <summary>
        /// Returns the last day of the month by going to the first of the next month and stepping
        /// back one day.
        /// </summary>
        protected DateTime LastDayOfMonthFromDateTime(int year, int month)
        {
            DateTime firstDayOfTheMonth = new DateTime(year, month, 1);
            // For month 12 the AddMonths call moves to 1 January of the next year, and one day
            // less gives 31 December, so the year rollover needs no special case.
            return firstDayOfTheMonth.AddMonths(1).AddDays(-1);
        }

        //Handle Export to Excel
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            // When a file is sent, ExportReport ends the response with Response.End, so the
            // re-ticking below only affects the returned page when no file was produced.
            ExportReport(ReportFormat.Excel);
            // In full-month mode every cycle box in both lists is ticked again, so the page shows
            // all cycles as selected.
            if (ckbFullMonth.Checked)
            {
                for (int x = 0; x < ckbCycle1.Items.Count; x++)
                {
                    ckbCycle1.Items[x].Selected = true;
                }
                for (int y = 0; y < ckbCycle2.Items.Count; y++)
                {
                    ckbCycle2.Items[y].Selected = true;
                }
            }
        }

        //Handle Export to PDF
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            // Same flow as the Excel handler, with PDF output.
            ExportReport(ReportFormat.PDF);
            if (ckbFullMonth.Checked)
            {
                for (int x = 0; x < ckbCycle1.Items.Count; x++)
                {
                    ckbCycle1.Items[x].Selected = true;
                }
                for (int y = 0; y < ckbCycle2.Items.Count; y++)
                {
                    ckbCycle2.Items[y].Selected = true;
                }
            }
        }

        /// <summary>
        /// Looks up the display name for the session company code, for the CompanyName report
        /// variable.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyService.CompanyBALClient balObj = new CompanyService.CompanyBALClient();
            BO.Company company = new BO.Company();
            company.Code = EPayrollSession.sCompanyCode;
            return balObj.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// Joins the values of the ticked items from both cycle lists into a quoted list body.
        /// LoadData wraps it in outer quotes to form a SQL IN list, and the result is also stored
        /// in scycle for the report header.
        /// </summary>
        private string GetCycle()
        {
            string cCycle = string.Empty;
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Each value is followed by a quote, a comma and a quote, so ticking E and 1
                    // first builds E','1',' before trimming.
                    cCycle += ckbCycle1.Items[i].Value.ToString() + "','";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    cCycle += ckbCycle2.Items[i].Value.ToString() + "','";
                }
            }
            // Removes the trailing three characters, which are quote, comma and quote. The example
            // becomes E','1, which LoadData wraps as 'E','1'; with nothing ticked the result stays
            // empty and LoadData sends two single quotes.
            if (cCycle.Length != 0)
            {
                cCycle = cCycle.Substring(0, cCycle.Length - 3);
            }
            scycle = cCycle;
            return cCycle;
        }

        private void CheckBoxList_AutoSelect()
        {
            // Reads the cycle straight from the LoginToken session entry, trimmed, and ticks every
            // item in either list whose value equals it exactly.
            string cCycle = ((WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == cCycle)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == cCycle)
                    ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Builds the service parameters and a SELECT column list from the form, then returns the
        /// data set from LoadTransactionCheckListSummary. The first three output columns are always
        /// GB1, GB2 and GB3, which the templates group on.
        /// </summary>
        protected DataSet LoadData()
        {
            List<BO.TransListReport> list = new List<BO.TransListReport>();
            DataTable dtg = new DataTable();
            DataTable dt = new DataTable();
            CasualAllowanceService.CasualAllowanceBALClient balObj = new CasualAllowanceService.CasualAllowanceBALClient();
            DataSet ds = new DataSet();
            BO.Casual param = new BO.Casual();

            // Period values are read as four year digits followed by two month digits, so a period
            // value must be at least six characters long and numeric in those positions.
            DateTime dtFrom = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);
            DateTime ToDate = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(4, 2)), 1);
            // End date is the last day of the To period's month, found by adding one month to the
            // first of that month and subtracting one day; a To month of 02 gives 28 or 29
            // February.
            DateTime dtTo = ToDate.AddMonths(1);
            dtTo = dtTo.AddDays(-1);

            param.BEGINDDATE = dtFrom;
            param.ENDDATE = dtTo;
            // Each range is turned into query text by SetFromToQuery from the From and To lists;
            // the same is done for the period lists and kept in speriod.
            param.DEPARTMENT_CODE = Adapters.EMSGlobal.SetFromToQuery(ddlFromDepartment, ddlToDepartment);
            param.SECTION_CODE = Adapters.EMSGlobal.SetFromToQuery(ddlSectionFrom, ddlSectionTo);
            param.EMPCODE = Adapters.EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            param.BATCHNO = Adapters.EMSGlobal.SetFromToQuery(ddlBatchFrom, ddlBatchTo);
            param.PERIOD = Adapters.EMSGlobal.SetFromToQuery( ddlPeriodFrom, ddlPeriodTo);
            param.Query.XQuery = EPayrollSession.XQuery;
            param.Query.UQuery = Adapters.EMSGlobal.UserQuery();
            // Full month sends every cycle code as a quoted list; otherwise only the ticked cycles
            // from GetCycle are sent.
            if (ckbFullMonth.Checked)
            {
                param.CYCLE = "'E','M','S','B','1','2','3','4','5'";
            }
            else
            {
                param.CYCLE = "'" + GetCycle() + "'";
            }
            // A blank date box sends default(DateTime); text is parsed with Convert.ToDateTime,
            // which uses the current culture and throws on text it cannot read.
            param.FROMDATE = txtDateFrom.Text != string.Empty ? Convert.ToDateTime(txtDateFrom.Text) : default(DateTime);
            param.TODATE = txtDateTo.Text != string.Empty ? Convert.ToDateTime(txtDateTo.Text) : default(DateTime);
            // Empty range text for batch, department and section is replaced by two single quotes;
            // employee and period ranges are passed through unchanged.
            if (param.BATCHNO == string.Empty) param.BATCHNO = "''";
            if (param.DEPARTMENT_CODE == string.Empty) param.DEPARTMENT_CODE = "''";
            if (param.SECTION_CODE == string.Empty) param.SECTION_CODE = "''";
            
            speriod = param.PERIOD;
            string strwhere = string.Empty;
            string selectCol = "";
            // By default each group-by list's value is used as a SQL expression aliased GB1 to
            // GB3; the rules below replace some of them.
            string col1 = ddlGroupBy1.SelectedValue + " AS GB1,";
            string col2 = ddlGroupBy2.SelectedValue + " AS GB2,";
            string col3 = ddlGroupBy3.SelectedValue + " AS GB3,";
            // The first grouping's index picks a code-table lookup. Index 0 gives the department
            // description in landscape but the raw department code in portrait, index 1 the
            // section description and index 2 the batch description.
            if (ddlGroupBy1.SelectedIndex == 0)
            {
                if (rodReportType.SelectedValue == "L")
                    col1 = "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = CASUAL.DEPARTMENT_CODE) AS GB1,";
                else
                    col1 = "RTRIM(CASUAL.DEPARTMENT_CODE) AS GB1,";
            }
            else if (ddlGroupBy1.SelectedIndex == 1)
                col1 = "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'SEC' AND CODE = CASUAL.SECTION_CODE) AS GB1,";
            else if (ddlGroupBy1.SelectedIndex == 2)
                col1 = "(SELECT RTRIM([DESC])FROM CODE WHERE CATEGORY = 'BAT' AND CODE = BATCHNO) AS GB1,";
            // The value SC groups on the first two characters of the batch number. These lines run
            // after the index rules, so SC in the first list overrides them.
            if (ddlGroupBy1.SelectedValue == "SC") col1 = "SUBSTRING(CASUAL.BATCHNO,1,2) GB1,";
            if (ddlGroupBy2.SelectedValue == "SC") col2 = "SUBSTRING(CASUAL.BATCHNO,1,2) GB2,";
            if (ddlGroupBy3.SelectedValue == "SC") col3 = "SUBSTRING(CASUAL.BATCHNO,1,2) GB3,";
            // An empty value becomes a constant empty GB2, so the column alias still exists for
            // the template.
            if (ddlGroupBy2.SelectedValue == "") col2 = "''GB2,";
            // Portrait always sends an empty GB3, whatever the third list holds; landscape does so
            // only when NA is chosen.
            if (rodReportType.SelectedValue == "P") col3 = "''GB3,";
            if (rodReportType.SelectedValue == "L" && ddlGroupBy3.SelectedValue == "") col3 = "''GB3,";

            // Landscape returns detail columns per transaction, including employee, voucher, date,
            // rate and hour. RATE passes through BO.Query.Decrypt according to the session's
            // IsEncrypt flag and is wrapped in ISNULL so that missing rates read as 0.
            if (rodReportType.SelectedValue == "L")
            {
                selectCol = col1 + col2 + col3
                           + " RTRIM(CASUAL.EMPCODE)EMPCODE,CASUAL.BATCHNO,(SELECT [DESC]FROM CODE WHERE CATEGORY = 'BAT' AND CODE = BATCHNO) BATCHDESC,CASUAL.DEPARTMENT_CODE,";
                selectCol += "CASUAL.PERIOD,CASUAL.PDATE,CASUAL.VOUCHER,CASUAL.SECTION_CODE,ISNULL(" + BO.Query.Decrypt("CASUAL.RATE", EPayrollSession.IsEncrypt) + ", 0)" +
                    "  AS RATE,CASUAL.HOUR,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME";
            }
            else
            {
                // Portrait returns batch and department columns only, adding employee code and
                // name when the third grouping is Emp No or Employee Name (index 0 or 1).
                selectCol = col1 + col2 + col3 + " CASUAL.BATCHNO,(SELECT [DESC]FROM CODE WHERE CATEGORY = 'BAT' AND CODE = BATCHNO) BATCHDESC,CASUAL.DEPARTMENT_CODE";
                if(ddlGroupBy3.SelectedIndex == 0 || ddlGroupBy3.SelectedIndex == 1)
                {
                    selectCol += ",CASUAL.EMPCODE,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME";
                }
                
            }

            // The where text is always passed empty; all filtering goes through the param object.
            ds = balObj.LoadTransactionCheckListSummary(param, selectCol, strwhere, accesstoken);
            return ds;

        }

        /// <summary>
        /// Fills the named template with the report data and variables, returning the workbook, or
        /// null after showing a message when the template path is empty, no rows are found or an
        /// exception occurs.
        /// </summary>
        private ExcelFile CreateReport(string TemplateName)
        {
            
            try
            {

                // Built before loading data so that its columns match the report type; it is added
                // to the data set even when no total row is computed.
                DataTable dtTotal = SetGrandTotal();

                XlsFile xls = new XlsFile(true);
                if (!string.IsNullOrEmpty(TemplateName))
                {
                    xls.Open(MapPath(TemplateName));
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet ds = new DataSet();
                        // LoadData runs here, which also sets speriod before the Period variable
                        // is set below.
                        ds = LoadData();
                        
                        // Only the first table's row count is checked; an empty result shows Data
                        // not found and returns null, which ExportReport treats as no file.
                        if (ds != null && ds.Tables[0].Rows.Count > 0)
                        {
                            DataTable dtSummary = new DataTable();

                            if (rodReportType.SelectedValue == "P")
                            {
                                // In portrait the rows go through MiscBAL.DistinctColumns with
                                // AMOUNT, ALLOWANCE and TOTAL_AMOUNT passed as a column list, and
                                // the result replaces the whole data set as a single table named
                                // dt_Report for the template.
                                dtSummary = Lorrerex.eSolution.ePayroll.BAL.MiscBAL.DistinctColumns(ds.Tables[0], null, new List<string>() { "AMOUNT", "ALLOWANCE", "TOTAL_AMOUNT" });

                                ds = new DataSet();
                                dtSummary.TableName = "dt_Report";
                                ds.Tables.Add(dtSummary);
                            }
                            else
                            {
                                dtSummary = ds.Tables[0];
                            }

                            if (dtSummary != null && dtSummary.Rows.Count > 0)
                            {
                                DataRow drTotal = dtTotal.NewRow();

                                if (rodReportType.SelectedValue == "L")
                                {
                                    // Total hours are summed only for landscape, whose column list
                                    // includes HOUR, read as decimal.
                                    drTotal["TotalHour"] = dtSummary.AsEnumerable().Sum(r => r.Field<decimal>("HOUR"));
                                }

                               // The AMOUNT column's runtime type chooses between double and
                               // decimal reads, because Field<T> needs the exact stored type. A
                               // total row is added only when AMOUNT is one of these two types.
                               if (dtSummary.Columns["AMOUNT"].DataType.Name.ToLower() == "double")
                                {
                                    if (rodReportType.SelectedValue == "L")
                                    {
                                        drTotal["TotalRate"] = dtSummary.AsEnumerable().Sum(r => r.Field<double>("RATE"));
                                    }

                                    drTotal["Amount"] = dtSummary.AsEnumerable().Sum(r => r.Field<double>("AMOUNT"));
                                    drTotal["Allowance"] = dtSummary.AsEnumerable().Sum(r => r.Field<double>("ALLOWANCE"));
                                    drTotal["TotalAmount"] = dtSummary.AsEnumerable().Sum(r => r.Field<double>("TOTAL_AMOUNT"));

                                    dtTotal.Rows.Add(drTotal);
                                }
                                else if (dtSummary.Columns["AMOUNT"].DataType.Name.ToLower() == "decimal")
                                {
                                    if (rodReportType.SelectedValue == "L")
                                    {
                                        drTotal["TotalRate"] = dtSummary.AsEnumerable().Sum(r => r.Field<decimal>("RATE"));
                                    }

                                    drTotal["Amount"] = dtSummary.AsEnumerable().Sum(r => r.Field<decimal>("AMOUNT"));
                                    drTotal["Allowance"] = dtSummary.AsEnumerable().Sum(r => r.Field<decimal>("ALLOWANCE"));
                                    drTotal["TotalAmount"] = dtSummary.AsEnumerable().Sum(r => r.Field<decimal>("TOTAL_AMOUNT"));

                                    dtTotal.Rows.Add(drTotal);
                                }                                

                                dtTotal.AcceptChanges();

                            }

                            // The totals table, named dtGrandTotal, is added to whichever data set
                            // is current, so in portrait it sits beside dt_Report.
                            ds.Tables.Add(dtTotal);

                            fr.AddTable(ds);
                            // Shows the three chosen groupings joined with plus signs, for example
                            // Department + Batch No + Emp No.
                            fr.SetValue("groupby",
                                        ddlGroupBy1.SelectedItem.Text + " + " +
                                            ddlGroupBy2.SelectedItem.Text + " + " +
                                                ddlGroupBy3.SelectedItem.Text);
                            fr.SetValue("CompanyName", this.GetCompanyName());
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                            // FromDate and ToDate are set only when their boxes have text.
                            if (!string.IsNullOrEmpty(txtDateFrom.Text))
                            {
                                fr.SetValue("FromDate", Convert.ToDateTime(txtDateFrom.Text).ToShortDateString());
                            }
                            if (!string.IsNullOrEmpty(txtDateTo.Text))
                            {
                                fr.SetValue("ToDate", Convert.ToDateTime(txtDateTo.Text).ToShortDateString());
                            }
                            // Print stamp as the short date, two spaces, a colon, two spaces, then
                            // the time in 12-hour form with AM or PM.
                            fr.SetValue("Date", DateTime.Now.ToShortDateString() + "  :  " + DateTime.Now.ToString("hh:mm tt"));
                            fr.SetValue("Period", speriod);
                            // scycle is set from the session on first load or by GetCycle during
                            // LoadData; in full-month mode on an export postback it is still empty
                            // here.
                            fr.SetValue("Cycle", scycle);
                            fr.SetValue("HeaderMonth", GetShotName());

                            // Both layouts pass the same subtotal flags and names; portrait also
                            // gets a text label for each grouping level.
                            if (rodReportType.SelectedValue == "L")
                            {
                                fr.SetValue("FirstSubTotal", chkSubTotalForFirstGroup.Checked ? "1" : "0");
                                fr.SetValue("FirstSubTotalName", ddlGroupBy1.SelectedItem.Text);
                                fr.SetValue("SecondSubTotal", chkSubTotalForSecondGroup.Checked ? "1" : "0");
                                fr.SetValue("SecondSubTotalName", ddlGroupBy2.SelectedItem.Text);

                            }
                            else
                            {
                                fr.SetValue("FirstSubTotal", chkSubTotalForFirstGroup.Checked ? "1" : "0");
                                fr.SetValue("FirstSubTotalName", ddlGroupBy1.SelectedItem.Text);
                                fr.SetValue("SecondSubTotal", chkSubTotalForSecondGroup.Checked ? "1" : "0");
                                fr.SetValue("SecondSubTotalName", ddlGroupBy2.SelectedItem.Text);

                                // First group labels follow the list's position, from 0 for
                                // Department to 5 for Short Cut; positions without a match set no
                                // label.
                                if (ddlGroupBy1.SelectedIndex == 0) fr.SetValue("FirstGroupLabel", "Department: ");
                                if (ddlGroupBy1.SelectedIndex == 1) fr.SetValue("FirstGroupLabel", "Section: ");
                                if (ddlGroupBy1.SelectedIndex == 2) fr.SetValue("FirstGroupLabel", "Batch No: ");
                                if (ddlGroupBy1.SelectedIndex == 3) fr.SetValue("FirstGroupLabel", "Emp No: ");
                                if (ddlGroupBy1.SelectedIndex == 4) fr.SetValue("FirstGroupLabel", "Employee Name: ");
                                if (ddlGroupBy1.SelectedIndex == 5) fr.SetValue("FirstGroupLabel", "Short Cut: ");

                                // Second group positions run from 0 to 7, with 7 giving an empty
                                // label; rodReportType_SelectedIndexChanged presets portrait to 7.
                                if (ddlGroupBy2.SelectedIndex == 0) fr.SetValue("SecondGroupLabel", "Department: ");
                                if (ddlGroupBy2.SelectedIndex == 1) fr.SetValue("SecondGroupLabel", "Section: ");
                                if (ddlGroupBy2.SelectedIndex == 2) fr.SetValue("SecondGroupLabel", "Batch No: ");
                                if (ddlGroupBy2.SelectedIndex == 3) fr.SetValue("SecondGroupLabel", "Date: ");
                                if (ddlGroupBy2.SelectedIndex == 4) fr.SetValue("SecondGroupLabel", "Employee No: ");
                                if (ddlGroupBy2.SelectedIndex == 5) fr.SetValue("SecondGroupLabel", "Employee Name: ");
                                if (ddlGroupBy2.SelectedIndex == 6) fr.SetValue("SecondGroupLabel", "Short Code: ");
                                if (ddlGroupBy2.SelectedIndex == 7) fr.SetValue("SecondGroupLabel", "");

                                // ThirdObject tells the template which employee detail to show: 1
                                // for Emp No, 2 for Employee Name and 3 for NA.
                                if (ddlGroupBy3.SelectedIndex == 0)
                                {
                                    fr.SetValue("ThirdGroupLabel", "Emp No: ");
                                    fr.SetValue("ThirdObject", "1");
                                }
                                else if (ddlGroupBy3.SelectedIndex == 1)
                                {
                                    fr.SetValue("ThirdGroupLabel", "Employee Name: ");
                                    fr.SetValue("ThirdObject", "2");
                                }
                                else
                                {
                                    fr.SetValue("ThirdGroupLabel", "");
                                    fr.SetValue("ThirdObject", "3");
                                }
                            }
                            // PageBreak is set for both layouts; ExportReport has already chosen
                            // the _split template when this box is ticked.
                            fr.SetValue("PageBreak", chkNewPageForEachGroup.Checked ? "1" : "0");
                            // With no session query the Query variable reads ALL, otherwise it
                            // shows the session's query code.
                            if (EPayrollSession.XQuery == "")
                            {
                                fr.SetValue("Query", "ALL");
                            }
                            else
                            {
                                fr.SetValue("Query", EPayrollSession.QueryCode);
                            }
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false, null);

                            return null;
                        }


                        // Fills the opened template with the added tables and variables; the
                        // caller owns the returned workbook.
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by the exception message text; a GC.Collect call and a
                // shorter-range hint replace the plain error prompt shown for other failures.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "The Data Size is too large, please shorten the date range!", false, null);
                    return null;
                }
                else
                {
                    WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null; 
                }
            }


        }
        
        /// <summary>
        /// Creates the one-row totals table the templates read. Landscape adds TotalRate and
        /// TotalHour before the three amount columns, and all columns are decimal, so double sums
        /// are converted when stored.
        /// </summary>
        private DataTable SetGrandTotal()
        {
            DataTable dtTotal = new DataTable("dtGrandTotal");
            if (rodReportType.SelectedValue == "L")
            {
                dtTotal.Columns.Add(new DataColumn("TotalRate", typeof(decimal)));
                dtTotal.Columns.Add(new DataColumn("TotalHour", typeof(decimal)));
            }

            dtTotal.Columns.Add(new DataColumn("Amount", typeof(decimal)));
            dtTotal.Columns.Add(new DataColumn("Allowance", typeof(decimal)));
            dtTotal.Columns.Add(new DataColumn("TotalAmount", typeof(decimal)));

            return dtTotal;
        }

        /// <summary>
        /// Header month text as the session month, a slash and the session year.
        /// </summary>
        protected string GetShotName()
        {
            return WebUtil.LoginSession.Month + " / " + WebUtil.LoginSession.Year;
        }

        /// <summary>
        /// Picks the template and file name from the report type and page-break box, gets the
        /// filled workbook from CreateReport, and writes it to the response as .xls or PDF.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            string templateName = "";
            string strFile = "";
            // Landscape has one template; portrait uses the EmpNo variant whenever the third
            // grouping is not NA.
            if (rodReportType.SelectedValue == "L")
            {
                templateName = "../Upload/Template/TransactionLandscape";
                strFile = "TransactionCheckList-Landscape";
            }
            else
            {
                if (ddlGroupBy3.SelectedValue != "")
                    templateName = "../Upload/Template/TransactionPortraitEmpNo";
                else
                    templateName = "../Upload/Template/TransactionPortrait";
                strFile = "TransactionCheckList-Portrait";
            }
            // The page-break option switches to the _split variant of the same template, for
            // example TransactionPortrait_split.xls.
            if (chkNewPageForEachGroup.Checked)
                templateName = templateName + "_split.xls";
            else
                templateName = templateName + ".xls";
            ExcelFile xls = this.CreateReport(templateName);
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            // Row heights are fitted across the workbook with an adjustment factor
                            // of 1 before saving.
                            xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                            xls.Save(stream);
                            stream.Position = 0;
                            Response.Clear();
                            // The download name depends only on the layout, not the format, so
                            // Excel and PDF files share a base name.
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + strFile + ".xls");
                            Response.AddHeader("Content-Length", stream.Length.ToString());
                            Response.ContentEncoding = System.Text.Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(stream.ToArray());
                            // A fileDownloadToken cookie carrying the value of the hidden
                            // TokenValue field is sent with the file.
                            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.Flush();
                            // Response.End stops the request here, so no page markup follows the
                            // file and code after ExportReport in the calling handler does not run
                            // on this path.
                            Response.End();
                            break;

                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // All fonts are replaced by PDF standard fonts, and sheet 1 is
                                // exported.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // Landscape prints on rotated A4, portrait on upright A4.
                                if (rodReportType.SelectedValue == "L")
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4_Rotated);
                                else
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(FlexCel.Core.TPaperSize.A4);
                                // A4 paper when print
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                // Fit-to-page printing with 0 vertical pages leaves the page count
                                // in height free, so long listings flow onto as many pages as they
                                // need.
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(stream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + strFile + ".pdf");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = System.Text.Encoding.UTF8;
                                Response.ContentType = "application/pdf";
                                Response.BinaryWrite(stream.ToArray());
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.Flush();
                                Response.End();

                            }

                            break;
                    }
                }
            }
            else
            {
                // Shown when CreateReport returns null, which also happens after it has already
                // shown its own message.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Info, "Data not found.", false, null);
            }
        }

        /// <summary>
        /// Changing the report type rebuilds the third grouping list first, because landscape and
        /// portrait offer different items, and then resets all three groupings to that layout's
        /// defaults.
        /// </summary>
        protected void rodReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGroupBy3();
            if (rodReportType.SelectedValue == "L")
            {

                ddlGroupBy1.SelectedIndex = 0;
                // Landscape defaults to department, then the third second-group item, then Emp No.
                ddlGroupBy2.SelectedIndex = 2;
                ddlGroupBy3.SelectedIndex = 0;
            }
            else
            {
                
                ddlGroupBy1.SelectedIndex = 0;
                // Portrait defaults the second grouping to index 7, which CreateReport labels with
                // an empty string, and the third to the NA item, whose value is empty.
                ddlGroupBy2.SelectedIndex = 7;
                ddlGroupBy3.SelectedValue = "";
            }
        }

        /// <summary>
        /// Rebuilds the third grouping list for the current report type: landscape has five items
        /// and portrait three.
        /// </summary>
        protected void BindGroupBy3()
        {
            ddlGroupBy3.Items.Clear();
            ddlGroupBy3.Items.Insert(0, new ListItem("Emp No", "RTRIM(CASUAL.EMPCODE)"));
            ddlGroupBy3.Items.Insert(1, new ListItem("Employee Name", "RTRIM(EMPLOYEE.EMP_NAME)"));
            // Only landscape offers Entry Sequence and Short Code; SC is turned into a
            // batch-number prefix by LoadData.
            if (rodReportType.SelectedValue == "L")
            {
                ddlGroupBy3.Items.Insert(2, new ListItem("Entry Sequence", "CASUAL.ID"));
                ddlGroupBy3.Items.Insert(3, new ListItem("Short Code", "SC"));
                // NA has an empty value, which makes LoadData send an empty GB3 and makes
                // ExportReport pick the plain portrait template.
                ddlGroupBy3.Items.Insert(4, new ListItem("NA", ""));
            }
            else
                ddlGroupBy3.Items.Insert(2, new ListItem("NA", ""));
        }
        
    }
}
