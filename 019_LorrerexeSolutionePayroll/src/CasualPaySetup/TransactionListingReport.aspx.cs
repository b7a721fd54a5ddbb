/*
 * Builds a casual-pay transaction listing report from a filter form and sends it to the browser as
 * an Excel or PDF download. On the first load, Page_Load fills the department, section, employee,
 * batch and period lists and ticks the session's current cycle. An export button then runs
 * ExportReport, which calls CreateReport; CreateReport picks a FlexCel template by grouping and
 * sort order and calls LoadData. LoadData turns the form into a Casual filter and fetches rows
 * from the casual allowance service. The fields speriod, scycle and empcount are filled during
 * LoadData and read afterwards by CreateReport, so LoadData must run first within the same
 * request.
 */
using System;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System.IO;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using CustomDropDown;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class TransactionListingReport : EPayrollBasePage
    {
        /// <summary>
        /// Holds the period range string built in LoadData; CreateReport passes it to the template
        /// as "Period". It starts empty on each request.
        /// </summary>
        String speriod = "";
        /// <summary>
        /// Holds the joined cycle values from GetCycle, passed to the template as "Cycle". When
        /// Full month is ticked GetCycle is not called, so on an export request this stays empty.
        /// </summary>
        String scycle = "";
        /// <summary>
        /// Employee status counts, fetched only for the "E" grouping and read only in that case by
        /// CreateReport.
        /// </summary>
        EmployeeStatusCount empcount = new EmployeeStatusCount();

        /// <summary>
        /// Output format chosen by the export button, switched on in ExportReport.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Token from the base page, obtained in Page_Load and passed with every service call
        /// below.
        /// </summary>
        AccessToken accesstoken;
        protected HtmlInputHidden TokenValue;
        protected Button btnExportPDF;
        protected Button btnExportExcel;

        protected CheckBox chkEmployeeRange;
        protected DropDownList ddlFromEmployee;
        protected DropDownList ddlToEmployee;

        protected CheckBox chkDepartmentRange;
        protected DropDownList ddlFromDepartment;
        protected DropDownList ddlToDepartment;

        protected CheckBox chkSectionRange;
        protected DropDownList ddlSectionFrom;
        protected DropDownList ddlSectionTo;

        protected CheckBox chkBatchRange;
        protected ePayrollDropDown ddlBatchFrom;
        protected ePayrollDropDown ddlBatchTo;

        protected DropDownList ddlPeriodFrom;
        protected DropDownList ddlPeriodTo;

        protected CheckBox chkDateRange;
        protected TextBox txtDateFrom;
        protected TextBox txtDateTo;
        protected DropDownList ddlGroup;
        protected CheckBox chkSplitByEmpNo;
        protected DropDownList ddlOrderBy;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;

        /// <summary>
        /// Lower-cased value of the casual_batch_mapping setup parameter; "dep" makes BindData fill
        /// the batch lists from batch codes for the login period instead of distinct batch numbers.
        /// </summary>
        private string batchSetupMapping = string.Empty;

        /// <summary>
        /// Runs on every request: loads the batch mapping setting, gets the access token and
        /// highlights the menu entry. Only the first load binds the lists and ticks the cycle
        /// boxes, so on postbacks the user's selections are kept.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            batchSetupMapping = "";
            Core.BaseAdapter bAdapter = new Core.BaseAdapter();
            // Lower-casing makes the later comparison with "dep" ignore case.
            batchSetupMapping = bAdapter.LoadSetupParam("casual_batch_mapping", "ePayroll").ToLower();

            accesstoken = GetAccessToken();
            // Marks the master page's menu_trax anchor as pressed so the menu shows this section
            // as active.
            HtmlAnchor menu_trax = (HtmlAnchor)this.Master.FindControl("menu_trax");
            menu_trax.Attributes.Add("class", "pressed");

            if (!IsPostBack)
            {
                    scycle = Lorrerex.WebUtil.LoginSession.Cycle;
                    BindData();
                    CheckBoxList_AutoSelect();
                
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Fills one drop-down with active codes of the category set on the code argument. A
        /// computed DESC_CODE column shows the second column followed by the first in brackets,
        /// e.g. a description "Finance" with code "D01" reads "Finance [D01]". If the service
        /// returns no rows, the list is left unbound.
        /// </summary>
        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            ePayroll.CodeService.CodeBALClient obCodeBAL = new ePayroll.CodeService.CodeBALClient();

            DataTable dt = new DataTable();

            dt = obCodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                var DESC_CODE = dt.Columns.Add("DESC_CODE");
                // The expression uses DataColumn expression syntax, so the text is recomputed from
                // each row rather than stored.
                DESC_CODE.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";

                // Binding a DataTable goes through its DefaultView, so this sort on the second
                // column decides the order shown in the list.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddl.DataSource = dt;
                ddl.DataBind();
            }
        }

        /// <summary>
        /// Fills both batch lists from active "BAT" codes for the current login period, used when
        /// the batch mapping setting is "dep".
        /// </summary>
        protected void BatchDataBindByPeriod()
        {
            Code code = new Code();

            ePayroll.CodeService.CodeBALClient obCodeBAL = new ePayroll.CodeService.CodeBALClient();

            code.MAPCODE = "dep";
            code.IsActive = 1;
            code.Category.Code = "BAT";
            code.Period.Value = Lorrerex.WebUtil.LoginSession.Period;

            DataTable dt = obCodeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                var DESC_CODE = dt.Columns.Add("DESC_CODE");
                // Here the first column comes first and the second is bracketed, the reverse of
                // DropdownListDataBind.
                DESC_CODE.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";

                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddlBatchFrom.DataSource = dt;
                ddlBatchFrom.DataBind();

                ddlBatchTo.DataSource = dt;
                ddlBatchTo.DataBind();
            }
            // Defaults the To list to its last item so the range spans every batch. With no rows
            // this sets -1, which leaves nothing selected.
            ddlBatchTo.SelectedIndex = ddlBatchTo.Items.Count - 1;
        }

        /// <summary>
        /// Binds every filter list on the first load. Department lists use category "CST" for one
        /// customised company setting and "DEP" otherwise, sections use "SEC", and the shared Code
        /// object is reused with only its category changed.
        /// </summary>
        private void BindData()
        {
            Code code = new Code();
            //-----------Department---------

            code.IsActive = 1;
           // Only the category differs between these two branches; both fill the same From and To
           // department lists.
           if (EPayrollSession.Customize_Company == "IXDELIO2")
            {
                code.Category.Code = "CST";
                this.DropdownListDataBind(code, ddlFromDepartment);
                this.DropdownListDataBind(code, ddlToDepartment);
            }
            else
            {
                code.Category.Code = "DEP";
                this.DropdownListDataBind(code, ddlFromDepartment);
                this.DropdownListDataBind(code, ddlToDepartment);
            }

            ////-----------Section----------
            code.Category.Code = "SEC";
            this.DropdownListDataBind(code, ddlSectionFrom);
            this.DropdownListDataBind(code, ddlSectionTo);

            //----------Default Select Last Index---------
            ddlToDepartment.SelectedIndex = ddlToDepartment.Items.Count - 1;
            // Together with the department To list set just above, this starts each To list at its
            // last entry so the default range covers the whole list.
            ddlSectionTo.SelectedIndex = ddlSectionTo.Items.Count - 1;

            //----------Employee---------
            this.EmployeeDataBind();

            //----------Batch---------
            if (batchSetupMapping == "dep")
                BatchDataBindByPeriod();
            else
                BatchDataBind();

            //----------Period---------
            PeriodDataBind();
        }
        /// <summary>
        /// Fills both employee lists for the login year, filtered by the session query and the user
        /// query. Each name is rewritten in the table itself as "name [employee no]" before
        /// binding; any failure is shown in an error prompt instead of being thrown.
        /// </summary>
        protected void EmployeeDataBind()
        {
            try
            {
                ePayroll.EmployeeService.EmployeeBALClient obEmployeeBAL = new ePayroll.EmployeeService.EmployeeBALClient();
                Query query = new Query();
                Period period = new Period();
                query.XQuery = EPayrollSession.XQuery;
                query.UQuery = EMSGlobal.UserQuery();
                period.Year = Lorrerex.WebUtil.LoginSession.Year;

                // The service returns a DataSet and only its first table is used.
                DataTable dtEmployee = obEmployeeBAL.LoadEmployeeForDropdownDataSet(query, period, accesstoken).Tables[0];
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    for (int i = 0; i < dtEmployee.Rows.Count; i++)
                    {
                        // The row value is overwritten, so the name column now holds the combined
                        // text that the lists display.
                        dtEmployee.Rows[i]["EMP_NAME"] = dtEmployee.Rows[i]["EMP_NAME"].ToString() + " [" + dtEmployee.Rows[i]["EMP_NO"].ToString() + "]";
                    }
                }

                ddlFromEmployee.DataSource = dtEmployee;
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = dtEmployee;
                ddlToEmployee.DataBind();

                // Defaults the To employee to the last item so the range covers all employees.
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
            }
        }
        /// <summary>
        /// Fills both batch lists from the distinct batch numbers in casual allowance data, used
        /// when the mapping setting is not "dep".
        /// </summary>
        protected void BatchDataBind()
        {
            try
            {
                ePayroll.CasualAllowanceService.CasualAllowanceBALClient obCasualAllowanceDAL = new ePayroll.CasualAllowanceService.CasualAllowanceBALClient();
                DataTable dt = obCasualAllowanceDAL.LoadDistinctBatchNo(accesstoken).Tables[0];

                // Both the display column DESC_CODE and the value column CODE are computed copies
                // of the single batch number column, so text and value are the same.
                var DESC_CODE = dt.Columns.Add("DESC_CODE");
                var CODE = dt.Columns.Add("CODE");
                DESC_CODE.Expression = dt.Columns[0].ColumnName;
                CODE.Expression = dt.Columns[0].ColumnName;

                ddlBatchFrom.DataSource = dt;
                ddlBatchFrom.DataBind();
                ddlBatchTo.DataSource = dt;
                ddlBatchTo.DataBind();

                ddlBatchTo.SelectedIndex = ddlBatchTo.Items.Count - 1;
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
            }
        }

        /// <summary>
        /// Fills the From and To period lists for the login year and preselects the login period in
        /// both, so by default the report covers one period.
        /// </summary>
        protected void PeriodDataBind()
        {
            try
            {
                DataSet ds = new DataSet();
                ePayroll.PeriodService.PeriodBALClient obPeriodBal = new ePayroll.PeriodService.PeriodBALClient();
                Period period = new Period();
                period.Year = Lorrerex.WebUtil.LoginSession.Year;
                ds = obPeriodBal.BindDDLPeriod(period, accesstoken);

                ddlPeriodFrom.DataSource = ds.Tables[0];
                ddlPeriodFrom.DataBind();
                ddlPeriodTo.DataSource = ds.Tables[0];
                ddlPeriodTo.DataBind();

                // If the login period is not among the bound items, setting SelectedValue throws;
                // the catch below turns that into an error prompt.
                ddlPeriodFrom.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
                ddlPeriodTo.SelectedValue = Lorrerex.WebUtil.LoginSession.Period;
            }
            catch (Exception ex)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(Page, ex.Message);
            }
        }

        /// <summary>
        /// Returns the first day of the given month; the month must be 1 to 12 or the DateTime
        /// constructor throws.
        /// </summary>
        protected DateTime FirstDayOfMonthFromDateTime(int year, int month)
        {
            return new DateTime(year, month, 1);
        }

        /// <summary>
        /// Takes the first of the month, moves one month forward and steps back one day. For month
        /// 2 of a leap year this gives the 29th, and for month 12 it gives the 31st.
        /// </summary>
        protected DateTime LastDayOfMonthFromDateTime(int year, int month)
        {
            DateTime firstDay = new DateTime(year, month, 1);
            return firstDay.AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// Exports as Excel, then ticks every cycle box if Full month is checked. Response.End
        /// stops the request after a successful download, so the re-ticking shows when the page is
        /// rendered again, such as after a "Data not found" prompt.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.Excel);
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// Same as the Excel handler but exports to PDF.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            ExportReport(ReportFormat.PDF);
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    ckbCycle1.Items[i].Selected = true;
                }
                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    ckbCycle2.Items[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// Looks up the display name of the session's company code for the report header.
        /// </summary>
        protected string GetCompanyName()
        {
            ePayroll.CompanyService.CompanyBALClient obCompanyBAL = new ePayroll.CompanyService.CompanyBALClient();

            Company company = new Company();
            company.Code = EPayrollSession.sCompanyCode;

            return obCompanyBAL.LoadNamebyCode(company, accesstoken);
        }

        /// <summary>
        /// Joins the values of ticked boxes in both cycle lists with "','" between them and stores
        /// the result in scycle. With "1" and "2" ticked, the loops build "1','2','"; cutting the
        /// last three characters leaves "1','2", which LoadData wraps in single quotes to get
        /// "'1','2'".
        /// </summary>
        private string GetCycle()
        {
            string cycle = string.Empty;
          
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Selected == true)
                    {
                        cycle += ckbCycle1.Items[i].Value.ToString() + "','";

                      
                    }
                }

                for (int i = 0; i < ckbCycle2.Items.Count; i++)
                {
                    if (ckbCycle2.Items[i].Selected == true)
                    {
                        cycle += ckbCycle2.Items[i].Value.ToString() + "','";

                    }
                }
         

            // Cutting three characters removes the trailing "','". With nothing ticked the string
            // stays empty and LoadData sends "''".
            if (cycle.Length > 0)
                cycle = cycle.Substring(0, cycle.Length - 3);
            scycle = cycle;
            return cycle;

        }

        /// <summary>
        /// Ticks the cycle box whose value equals the cycle in the session's LoginToken, checking
        /// both lists. Values are compared exactly after trimming the token's cycle, so a box whose
        /// value differs in case or spacing is not ticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            // A missing LoginToken in the session throws a NullReferenceException here.
            string currentCycle = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Cycle.ToString().Trim();
            for (int i = 0; i < this.ckbCycle1.Items.Count; i++)
            {
                if (this.ckbCycle1.Items[i].Value == currentCycle)
                    this.ckbCycle1.Items[i].Selected = true;

            }
            for (int i = 0; i < this.ckbCycle2.Items.Count; i++)
            {
                if (this.ckbCycle2.Items[i].Value == currentCycle)
                    this.ckbCycle2.Items[i].Selected = true;

            }
        }

        /// <summary>
        /// Builds the Casual filter from the form, calls the service method for the chosen grouping
        /// and returns the rows in a DataSet. For groupings other than "B" the list becomes one
        /// table named "dt_Report", which CreateReport relies on for its totals; if that list is
        /// empty, a "Data not found." prompt is shown and null is returned.
        /// </summary>
        protected DataSet LoadData()
        {
            List<TransListReport> objTransactionListReport = new List<TransListReport>();
            DataTable table = new DataTable();
            DataTable dt = new DataTable();
            ePayroll.CasualAllowanceService.CasualAllowanceBALClient obTransactionListReportBAL = new ePayroll.CasualAllowanceService.CasualAllowanceBALClient();
            DataSet dstTransReport = new DataSet();

            Casual casual = new Casual();

            // The period value is read as four digits of year then two of month. A value shorter
            // than six characters or not numeric throws here.
            DateTime firstDayOfPeriod = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);
            DateTime lastDayofPeriod;

            // The end date is the last day of the To period: the first of the following month
            // minus one day. From month 01 to month 03 gives the first of month 1 through the last
            // day of month 3.
            DateTime lastDayPeriodTo = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(4, 2)), 1);
            lastDayPeriodTo = lastDayPeriodTo.AddMonths(1);
            lastDayofPeriod = lastDayPeriodTo.AddDays(-1);

            casual.BEGINDDATE = firstDayOfPeriod;
            casual.ENDDATE = lastDayofPeriod;

            // SetFromToQuery builds each range from the pair of lists; its format is decided
            // there.
            casual.DEPARTMENT_CODE = EMSGlobal.SetFromToQuery(ddlFromDepartment, ddlToDepartment);
            casual.SECTION_CODE = EMSGlobal.SetFromToQuery(ddlSectionFrom, ddlSectionTo);

            // The employee range is passed only for the employee and batch groupings; for section
            // and department groupings EMPCODE is left unset.
            if (ddlGroup.SelectedValue == "E" || ddlGroup.SelectedValue == "B")
            {
                casual.EMPCODE = EMSGlobal.SetFromToQuery(ddlFromEmployee, ddlToEmployee);
            }

            casual.BATCHNO = EMSGlobal.SetFromToQuery(ddlBatchFrom, ddlBatchTo);
            casual.PERIOD = EMSGlobal.SetFromToQuery(ddlPeriodFrom, ddlPeriodTo);

            casual.Query.XQuery = EPayrollSession.XQuery;
            casual.Query.UQuery = EMSGlobal.UserQuery();

            if (ckbFullMonth.Checked)
            {
                // Full month sends this fixed list of every cycle code in quoted, comma-separated
                // form, in place of the ticked boxes.
                casual.CYCLE = "'E','M','S','B','1','2','3','4','5'";
            }
            else
            {
                // GetCycle's inner separators plus these outer quotes give the same quoted list
                // format as the full-month value.
                casual.CYCLE = "'" + GetCycle() + "'";
            }

            // A blank date box gives default(DateTime), which is DateTime.MinValue. Text that
            // cannot be read as a date throws, and CreateReport's catch shows the message.
            casual.FROMDATE = txtDateFrom.Text != string.Empty ? Convert.ToDateTime(txtDateFrom.Text) : default(DateTime);

            casual.TODATE = txtDateTo.Text != string.Empty ? Convert.ToDateTime(txtDateTo.Text) : default(DateTime);

            casual.SORTBY = ddlOrderBy.SelectedValue;

            // Batch, department and section ranges that come back empty are replaced by a pair of
            // quotes, so the service gets a quoted empty value for them; employee and period
            // ranges are not.
            if (casual.BATCHNO == string.Empty)
                casual.BATCHNO = "''";

            if (casual.DEPARTMENT_CODE == string.Empty)
                casual.DEPARTMENT_CODE = "''";

            if (casual.SECTION_CODE == string.Empty)
                casual.SECTION_CODE = "''";

            // These flags pass the state of each range checkbox to the service alongside the range
            // values.
            casual.HAS_EMPLOYEE_RANGE = chkEmployeeRange.Checked;
            casual.HAS_DEPARTMENT_RANGE = chkDepartmentRange.Checked;
            casual.HAS_SECTION_RANGE = chkSectionRange.Checked;
            casual.HAS_BATCH_RANGE = chkBatchRange.Checked;
            casual.HAS_DATE_RANGE = chkDateRange.Checked;

            // Kept for the template's "Period" value in CreateReport.
            speriod = casual.PERIOD;
            // "E" lists by employee and also fetches status counts, "B" returns a ready DataSet
            // grouped by batch, "S" groups by section, and any other value groups by department.
            if (ddlGroup.SelectedValue == "E")
            {
                objTransactionListReport = obTransactionListReportBAL.GetTransactionListingReport(casual, accesstoken);
                empcount = obTransactionListReportBAL.GetCountByEmpStatus(casual, accesstoken);
            }
            else if (ddlGroup.SelectedValue == "B")
            {
                dstTransReport = obTransactionListReportBAL.LoadTransactionGroupByBatch(casual, accesstoken);
            }
            else if (ddlGroup.SelectedValue == "S")
            {
                objTransactionListReport = obTransactionListReportBAL.GetTransactionListingReportBySection(casual, accesstoken);
            }
            else
            {
                objTransactionListReport = obTransactionListReportBAL.GetTransactionListingReportByDepartment(casual, accesstoken);
            }

            // The batch grouping already has its DataSet, so only the list-based groupings are
            // checked for rows and converted.
            if (ddlGroup.SelectedValue != "B")
            {
                if (objTransactionListReport.Count == 0)
                {
                    this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
                    return null;
                }

                // The table name must stay "dt_Report": CreateReport computes its grand totals
                // from the table by this name.
                dt = objTransactionListReport.ToTable();
                dt.TableName = "dt_Report";
                dstTransReport.Tables.Add(dt);
            }
            return dstTransReport;
        }
        /// <summary>
        /// Opens the template for the chosen grouping, loads the data, sets the header values and
        /// totals, and runs the FlexCel report into the workbook. It returns null when there is no
        /// data or an error occurs, after showing a prompt.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                string fileName = "";
                XlsFile xls = new XlsFile(true);

                // The employee grouping has four templates, chosen by the split-by-employee
                // checkbox and by whether the sort is on EMPCODE or on name; the other groupings
                // have one template each.
                if (ddlGroup.SelectedValue == "E")
                {
                    if (chkSplitByEmpNo.Checked)
                    {
                        if (ddlOrderBy.SelectedValue == "EMPCODE")
                            fileName = "../Upload/Template/TransactionListingReport_EMPCODE_Split.xls";
                        else
                            fileName = "../Upload/Template/TransactionListingReport_EMPNAME_Split.xls";
                    }
                    else
                    {
                        if (ddlOrderBy.SelectedValue == "EMPCODE")
                            fileName = "../Upload/Template/TransactionListingReport_EMPCODE.xls";
                        else
                            fileName = "../Upload/Template/TransactionListingReport_EMPNAME.xls";
                    }
                }
                else if (ddlGroup.SelectedValue == "B")
                    fileName = "../Upload/Template/SummaryReportsByBatchNo.xls";
                else if (ddlGroup.SelectedValue == "S")
                    fileName = "../Upload/Template/TransactionListingReportBySection.xls";
                else
                    fileName = "../Upload/Template/TransactionListingReportByDepartment.xls";  

                // Template paths are relative to the page, so MapPath resolves them against this
                // page's folder.
                if (!String.IsNullOrEmpty(fileName))
                {
                    xls.Open(Page.MapPath(fileName));
                    using (FlexCelReport flexReport = new FlexCelReport())
                    {
                        DataSet dst = new DataSet();
                        dst = LoadData();
                        // A null DataSet means LoadData found no rows and has already shown its
                        // prompt.
                        if (dst != null && (dst.Tables[0]).Rows.Count > 0)
                        {
                            // Adding the whole DataSet exposes each table to the template under
                            // its own name.
                            flexReport.AddTable(dst);
                            flexReport.SetValue("CompanyName", GetCompanyName());
                            flexReport.SetValue("UserID", EPayrollSession.sUserId);
                            if (!string.IsNullOrEmpty(txtDateFrom.Text))
                            {
                                flexReport.SetValue("FromDate", Convert.ToDateTime(txtDateFrom.Text).ToShortDateString());
                            }
                            if (!string.IsNullOrEmpty(txtDateTo.Text))
                            {
                                flexReport.SetValue("ToDate", Convert.ToDateTime(txtDateTo.Text).ToShortDateString());
                            }
                            // The print stamp is the short date, then a 12-hour time with AM or
                            // PM.
                            flexReport.SetValue("Date", DateTime.Now.ToShortDateString() + "  :  " + DateTime.Now.ToString("hh:mm tt"));
                            // speriod and scycle were set during the LoadData call above, so this
                            // order must hold.
                            flexReport.SetValue("Period", speriod);
                            flexReport.SetValue("Cycle", scycle);
                            // An empty session query means no employee filter is in force, so the
                            // header reads "ALL"; otherwise the query code is shown.
                            if (EPayrollSession.XQuery == "")
                            {
                                flexReport.SetValue("Query", "ALL");
                            }
                            else
                            {
                                flexReport.SetValue("Query", EPayrollSession.QueryCode);
                            }
                            // The detail groupings get grand totals from dt_Report; the batch
                            // grouping gets its own three totals from its first table.
                            if ((ddlGroup.SelectedValue != "B"))
                            {
                                if (ddlGroup.SelectedValue == "E")
                                {
                                    if (ddlOrderBy.SelectedValue == "EMPCODE")
                                    {
                                        flexReport.SetValue("Group", "Employee#");
                                    }
                                    else
                                    {
                                        flexReport.SetValue("Group", "Employee Name");
                                    }
                                }

                                // Each Compute sums one column over all rows, and the result is
                                // converted to double for the template.
                                flexReport.SetValue("GT_HOUR", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(HOUR)", "")));
                                flexReport.SetValue("GT_AMOUNT", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(AMOUNT)", "")));
                                flexReport.SetValue("GT_TOTAL_ALLOW", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(TOTAL_ALLOW)", "")));
                                flexReport.SetValue("GT_CPFEE", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(CPFEE)", "")));
                                flexReport.SetValue("GT_CPFER", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(CPFER)", "")));
                                flexReport.SetValue("GT_SDF", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(SDF)", "")));
                                flexReport.SetValue("GT_CDAC", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(CDAC)", "")));
                                flexReport.SetValue("GT_MOSQ", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(MOSQ)", "")));
                                flexReport.SetValue("GT_SINDA", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(SINDA)", "")));
                                flexReport.SetValue("GT_EUCF", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(EUCF)", "")));
                                flexReport.SetValue("GT_CASH", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(CASH)", "")));
                                flexReport.SetValue("GT_BANK", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(BANK)", "")));
                                flexReport.SetValue("GT_CHEQ", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(CHEQ)", "")));
                                flexReport.SetValue("GT_OTHER", Convert.ToDouble(dst.Tables["dt_Report"].Compute("Sum(OTHER)", "")));
                                // Each count is the number of rows whose payment column is above
                                // zero, i.e. how many rows used that payment method.
                                flexReport.SetValue("BANK_COUNT", Convert.ToInt32(dst.Tables["dt_Report"].Compute("COUNT(EMPCODE)", "BANK > 0")));
                                flexReport.SetValue("CASH_COUNT", Convert.ToInt32(dst.Tables["dt_Report"].Compute("COUNT(EMPCODE)", "CASH > 0")));
                                flexReport.SetValue("CHEQ_COUNT", Convert.ToInt32(dst.Tables["dt_Report"].Compute("COUNT(EMPCODE)", "CHEQ > 0")));
                                flexReport.SetValue("OTHER_COUNT", Convert.ToInt32(dst.Tables["dt_Report"].Compute("COUNT(EMPCODE)", "OTHER > 0")));

                                // empcount is filled only when the grouping is "E", so the status
                                // counts are set only then.
                                if (ddlGroup.SelectedValue == "E")
                                {
                                    flexReport.SetValue("ACTIVE", empcount.ACTIVE);
                                    flexReport.SetValue("NEWHIRED", empcount.NEWHIRED);
                                    flexReport.SetValue("LASTPAY", empcount.LASTPAY);
                                    flexReport.SetValue("RESIGN", empcount.RESIGN);
                                }
                            }
                            else
                            {
                                // For the batch grouping the From and To batch values are passed
                                // under the names FromEmp and ToEmp, which the batch template
                                // reads.
                                flexReport.SetValue("FromEmp", ddlBatchFrom.SelectedValue);
                                flexReport.SetValue("ToEmp", ddlBatchTo.SelectedValue);
                                flexReport.SetValue("total_amount", dst.Tables[0].Compute("SUM(AMOUNT)", ""));
                                flexReport.SetValue("total_allowance", dst.Tables[0].Compute("SUM(ALLOWANCE)", ""));
                                flexReport.SetValue("total_grandTotal", dst.Tables[0].Compute("SUM(TOTAL_AMOUNT)", ""));
                            }
                        }
                        else
                        {
                            this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
                            return null;
                        }
                        // Run fills the opened template in place, so the same workbook object is
                        // returned.
                        flexReport.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Invalid file path for template!");
                }
                return null;
            }
            catch (Exception ex)
            {
                // The check matches the exception's message text; when it matches, the user is
                // asked to narrow the date range rather than shown the raw message.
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
        /// Gets the workbook from CreateReport and writes it into the HTTP response as a file
        /// attachment. The file name depends on the grouping, and a fileDownloadToken cookie
        /// carries the hidden TokenValue field's value. When the workbook is null, a "Data not
        /// found." prompt is shown.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();

            if (xls != null)
            {
                using (MemoryStream MyMemoryStream = new MemoryStream())
                {
                    // Both cases end the response with Response.End, so nothing after this switch
                    // runs for a successful download.
                    switch (reportFormat)
                    {
                        case ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                // Standard PDF fonts are substituted for the workbook's fonts
                                // during the PDF export.
                                pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                                // FlexCel sheets are numbered from 1, so only the first sheet is
                                // made active and exported.
                                xls.ActiveSheet = 1;
                                pdf.Workbook = xls;
                                // The batch summary prints in portrait A4; the wider detail
                                // reports print in landscape.
                                if (ddlGroup.SelectedValue == "B")
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4);
                                else
                                    pdf.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);

                                // Row heights are recalculated so that wrapped text is not cut off
                                // in the PDF.
                                pdf.Workbook.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                                // With fit-to-page on and zero vertical pages, the sheet is scaled
                                // to fit the width and may run over as many pages as it needs.
                                pdf.Workbook.PrintToFit = true;
                                pdf.Workbook.PrintNumberOfVerticalPages = 0;
                                pdf.BeginExport(MyMemoryStream);
                                pdf.ExportSheet();
                                pdf.EndExport();
                                MyMemoryStream.Position = 0;

                                // Clearing first removes any page output already buffered, so only
                                // the PDF bytes are sent.
                                Page.Response.Clear();
                                if (ddlGroup.SelectedValue == "E")
                                {
                                    Page.Response.AddHeader("Content-Disposition", "attachment; filename=PayDetailReport.pdf");
                                }
                                else if (ddlGroup.SelectedValue == "B")
                                {
                                    Page.Response.AddHeader("Content-Disposition", "attachment; filename=TransactionCheckListSummaryByBatch.pdf");
                                }
                                else if (ddlGroup.SelectedValue == "S")
                                {
                                    Page.Response.AddHeader("Content-Disposition", "attachment; filename=PayDetailReportBySection.pdf");
                                }
                                else
                                {
                                    Page.Response.AddHeader("Content-Disposition", "attachment; filename=PayDetailReportByDepartment.pdf");
                                }
                                // The length is taken from the stream after export and matches the
                                // bytes written next.
                                Page.Response.AddHeader("Content-Length", MyMemoryStream.Length.ToString());
                                Page.Response.ContentEncoding = Encoding.UTF8;
                                Page.Response.ContentType = "application/pdf";
                                Page.Response.BinaryWrite(MyMemoryStream.ToArray());
                                // The cookie is sent with the file and echoes the hidden
                                // TokenValue field.
                                Page.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                Page.Response.Flush();
                                // Response.End ends the request here, so the rest of the page life
                                // cycle does not run.
                                Page.Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                            // Row heights are autofitted before saving so the Excel file opens
                            // with wrapped rows sized to their content.
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
                            xls.Save(MyMemoryStream);
                            MyMemoryStream.Position = 0;

                            Page.Response.Clear();
                            if (ddlGroup.SelectedValue == "E")
                            {
                                Page.Response.AddHeader("Content-Disposition", "attachment; filename=PayDetailReport.xls");
                            }
                            else if (ddlGroup.SelectedValue == "B")
                            {
                                Page.Response.AddHeader("Content-Disposition", "attachment; filename=TransactionCheckListSummaryByBatch.xls");
                            }
                            else if (ddlGroup.SelectedValue == "S")
                            {
                                Page.Response.AddHeader("Content-Disposition", "attachment; filename=PayDetailReportBySection.xls");
                            }
                            else
                            {
                                Page.Response.AddHeader("Content-Disposition", "attachment; filename=PayDetailReportByDepartment.xls");
                            }
                            Page.Response.AddHeader("Content-Length", MyMemoryStream.Length.ToString());
                            Page.Response.ContentEncoding = Encoding.UTF8;
                            // The Excel branch repeats the PDF branch's headers, cookie and end of
                            // response, with .xls names and an Excel content type.
                            Page.Response.ContentType = "application/ms-excel";
                            Page.Response.BinaryWrite(MyMemoryStream.ToArray());
                            Page.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                            Page.Response.Flush();
                            Page.Response.End();
                            break;
                        default:
                            break;
                    }
                }


            }
            else
            {
                // Reached when CreateReport returned null.
                this.MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
            }
        }
    }
}
