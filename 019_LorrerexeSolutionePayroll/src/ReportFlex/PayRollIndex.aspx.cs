/*
 * Drives the payroll report selection page: it fills the period, employee, department and
 * cost-centre range lists and offers report layouts by country and session flags. It restores the
 * last choices from the PayRollCookies cookie and stores new ones in it when a report is run.
 * Page_Load binds the lists on first load only, because the employee query reads the selected
 * period. RunReport then copies the selection into session keys for the report code and saves it
 * to the cookie through GetPageValue. It also builds quoted code lists for the chosen ranges. The
 * members at the end give the report template its company name, month heading, cycle list and
 * grouping check.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using PayrollAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollAdapter;
using WebControl = Lorrerex.WebUtil.WebControl;


namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayRollIndex : EPayrollBasePage
    {
        /// <summary>
        /// Login year, read from the LoginToken on every request; FromDate and ToDate are built
        /// from it.
        /// </summary>
        private int year;
        private string XQuery;
        private string UQuery;
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// True only when the session currency mode is "multi" and the follow-local-amount flag is
        /// not "1"; it decides whether the currency type row can be shown.
        /// </summary>
        protected bool isMultiCurrency;
        /// <summary>
        /// Reads the period profile table that BindDDLPeriod turns into ddlPeriod items.
        /// </summary>
        PeriodAdapter adpPeriod = new PeriodAdapter();
        protected string strCycle;
        protected string strPeriod;
        protected string strMonth;
        protected string strEmpNoFrom;
        protected string strEmpNoTo;
        protected string strDepFrom;
        protected string strDepTo;
        protected string strCstFrom;
        protected string strCstTo;
        protected string strGroupBy1;
        protected string strGroupBy2;
        protected string strOrderby;
        protected string strQueryString;
        protected string sUserId;
        /// <summary>
        /// Created fresh in RunReport before GetPageValue fills and appends it, so it is null on
        /// requests that never run a report.
        /// </summary>
        private HttpCookie mycookie;
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        ReportUtility reportUtil = new ReportUtility();
        /// <summary>
        /// Shared payroll adapter; Page_Load sets its method flag and multi-currency helper before
        /// GetEmployeeInQuery uses it.
        /// </summary>
        private PayrollAdapter adpPayRoll = new PayrollAdapter();
        private Query query = new Query();

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upEmsDetails;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel3;
        protected HtmlTableRow trRptExcel;
        protected Label Label7;
        protected RadioButtonList rdoReportFormatList;
        protected Label lblPeriod;
        protected DropDownList ddlPeriod;
        protected HtmlTableCell lblFS;
        protected Label lblFontSize;
        protected HtmlTableCell ddlFS;
        protected DropDownList ddlFontSize;
        protected Label Label3;
        protected DropDownList ddlFromEmployee;
        protected Label Label4;
        protected DropDownList ddlToEmployee;
        protected HtmlTableRow trDept;
        protected Label Label1;
        protected DropDownList ddlDepartmentFrom;
        protected Label Label6;
        protected DropDownList ddlDepartmentTo;
        protected HtmlTableRow trCst;
        protected Label Label8;
        protected DropDownList ddlCostCentreFrom;
        protected Label Label9;
        protected DropDownList ddlCostCentreTo;
        protected Panel Panel1;
        protected CheckBox ckbFullMonth;
        /// <summary>
        /// The two cycle lists are read together in order (ckbCycle1 first) by GetCycle_New and
        /// ticked from the login cycle by CheckBoxList_AutoSelect.
        /// </summary>
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Panel Panel2;
        protected HtmlTableRow trGroupBy1;
        protected Label lblGroupby1;
        protected DropDownList ddlGroupby1;
        protected HtmlGenericControl div1;
        protected Label lblGroupby2;
        protected DropDownList ddlGroupby2;
        protected HtmlTableRow trGroupBy2;
        protected Label lblOrderby1;
        protected DropDownList ddlOrderBy;
        protected HtmlTableRow trGroupBy3;
        protected Label lblReportType;
        protected DropDownList ddlReportType;
        protected HtmlTableRow ddlPBRptFormat;
        protected Label Label5;
        protected DropDownList ddlReportFormat;
        protected HtmlTableRow trCurrencyType;
        protected Label Label10;
        protected DropDownList ddlCurrencyType;
        protected HtmlTableRow rdoPrintBy;
        protected RadioButtonList radioBLPrintBy;
        protected CheckBox chkSummary;
        protected HtmlTableRow trPChkbox;
        protected CheckBox chkboxGroup;
        protected CheckBox chkCompanyNewPage;
        protected CheckBox chkExcludeZero;
        protected CheckBox chkIncludeNonPayroll;
        protected CheckBox chkgroupby2AllowShow;
        protected HtmlTableCell IDPrintCalculatedGrossPay;
        protected CheckBox chkPrintCalculatedGrossPay;
        protected HtmlTableRow trPChkbox1;
        protected HtmlTableCell IDPrintAllowanceFrequency;
        protected CheckBox chkPrintAllowanceFrequency;
        protected HtmlTableCell IDExcludeAllowanceDeduction;
        protected CheckBox chkExcludeAllowanceDeduction;
        protected Button btnPDFExport;
        protected Button btnExcelExport;
        protected Button btnNew;
        protected Button btnExport;
        protected ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;

        /// <summary>
        /// Picks the output type passed from the two export buttons through RunReport to
        /// ExportReport.
        /// </summary>
        public enum ReportFormat { Excel = 1, PDF = 2 };

        protected void Page_Load(object sender, EventArgs e)
        {

            // The adapter switches to its new report method only when the IsPayrollReportNewMethod
            // app setting is present and is exactly "1" after trimming.
            if (ConfigurationManager.AppSettings["IsPayrollReportNewMethod"] != null
                && ConfigurationManager.AppSettings["IsPayrollReportNewMethod"].ToString().Trim() == "1")
                adpPayRoll.IsNewMethod = true;

            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && !(EPayrollSession.sMultiCurrencyFollowLocalAmt == "1");
            // The helper gets the same condition that sets isMultiCurrency, so the adapter and the
            // page agree on multi-currency handling.
            adpPayRoll.MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper(EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" && !(EPayrollSession.sMultiCurrencyFollowLocalAmt == "1"));

            if (EPayrollSession.Country == "SINGAPORE")
                chkgroupby2AllowShow.Visible = true;
            else
            {
                // Outside Singapore the option is also unchecked, so a value carried over from
                // view state cannot reach the report.
                chkgroupby2AllowShow.Visible = false;
                chkgroupby2AllowShow.Checked = false;
            }

            // Both tokens must already be in session; these casts assume the user has logged in
            // through the payroll login.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToInt();
            // Convert.ToDateTime uses the current thread culture, so "31/12/yyyy" reads as 31
            // December only under a day-first date format.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            // With the font-size flag "1" the cell styles are reset so the hidden cells show
            // again, and the chosen size goes to session on every request.
            if (EPayrollSession.FontSize == "1")
            {
                lblFontSize.Visible = true;
                ddlFontSize.Visible = true;
                lblFS.Attributes.Add("style", "display:");
                ddlFS.Attributes.Add("style", "display:");
                Session["FontSize"] = ddlFontSize.SelectedValue;
            }
            // The restore and bind steps run on the first request only; postbacks keep the user's
            // choices in view state.
            if (!Page.IsPostBack)
            {
                // Restores the choices stored by GetPageValue on the last report run.
                if (Request.Cookies["PayRollCookies"] != null)
                {
                    ddlGroupby1.SelectedValue = Request.Cookies["PayRollCookies"].Values["ddlGroupby1"];
                    ddlGroupby2.SelectedValue = Request.Cookies["PayRollCookies"].Values["ddlGroupby2"];
                    ddlOrderBy.SelectedValue = Request.Cookies["PayRollCookies"].Values["ddlOrderBy"];
                    // A missing report type falls back to "D" and a missing format to "L". The
                    // next line also turns an empty format back into "L".
                    ddlReportType.SelectedValue = Request.Cookies["PayRollCookies"].Values["ddlReportType"] == null ? "D" : Request.Cookies["PayRollCookies"].Values["ddlReportType"];
                    ddlReportFormat.SelectedValue = Request.Cookies["PayRollCookies"].Values["ddlReportFormat"] == null ? "L" : Request.Cookies["PayRollCookies"].Values["ddlReportFormat"];
                    ddlReportFormat.SelectedValue = ddlReportFormat.SelectedValue == "" ? "L" : ddlReportFormat.SelectedValue;
                    chkboxGroup.Checked = Request.Cookies["PayRollCookies"].Values["chkboxGroup"].ToUpper() == "TRUE" ? true : false;
                    chkCompanyNewPage.Checked = Request.Cookies["PayRollCookies"].Values["chkCompanyNewPage"].ToUpper() == "TRUE" ? true : false;
                    chkExcludeZero.Checked = Request.Cookies["PayRollCookies"].Values["chkExcludeZero"].ToUpper() == "TRUE" ? true : false;
                    // Older cookies may lack this key, so it is set to "FALSE" in the request copy
                    // before being read, which avoids calling ToUpper on null.
                    if (string.IsNullOrEmpty(Request.Cookies["PayRollCookies"].Values["chkIncludeNonPayroll"]))
                        Request.Cookies["PayRollCookies"].Values["chkIncludeNonPayroll"] = "FALSE";
                    chkIncludeNonPayroll.Checked = Request.Cookies["PayRollCookies"].Values["chkIncludeNonPayroll"].ToUpper() == "TRUE" ? true : false;
                }
                if (EPayrollSession.PayrollReport_Landscape2 == "1")
                {
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && EPayrollSession.Country == "SINGAPORE")
                    {
                        IDPrintCalculatedGrossPay.Visible = true;
                    }
                }

                if (EPayrollSession.Country == "SINGAPORE")
                {
                    IDPrintAllowanceFrequency.Visible = true;
                    IDExcludeAllowanceDeduction.Visible = true;
                }

                // Builds the layout list. Singapore gets L, L2 (only with the Landscape2 flag), P
                // and P2. Indonesia and Malaysia get L plus "LANDSCAPE 2" under value "P" when the
                // type is "D". Every other country gets L only.
                ListItemCollection li = new ListItemCollection();
                li.Add(new ListItem("LANDSCAPE", "L"));
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && EPayrollSession.Country == "SINGAPORE")
                    li.Add(new ListItem("LANDSCAPE2", "L2"));
                if (EPayrollSession.Country == "SINGAPORE")
                    li.Add(new ListItem("PORTRAIT", "P"));
                else if ((EPayrollSession.Country == "INDONESIA" || EPayrollSession.Country == "MALAYSIA") && ddlReportType.SelectedValue == "D")
                    li.Add(new ListItem("LANDSCAPE 2", "P"));
                if (EPayrollSession.Country == "SINGAPORE")
                    li.Add(new ListItem("PORTRAIT 2 LINES", "P2"));
                ddlReportFormat.DataSource = li;
                ddlReportFormat.DataTextField = "Text";
                ddlReportFormat.DataValueField = "Value";
                ddlReportFormat.DataBind();
                ddlFontSize.SelectedValue = "M";

                // The currency type choice appears only for multi-currency sessions that also have
                // the Landscape2 layout enabled.
                if (isMultiCurrency && EPayrollSession.PayrollReport_Landscape2 == "1")
                    trCurrencyType.Visible = true;

                // The period list is bound first because the period selection and
                // empddlDatabinding both depend on its items.
                BindDDLPeriod();
                BindDDLDepartment();
                BindDDLCostCentre();
                // Year and month from the login token are joined, and the result has to equal one
                // of the PERIOD values just loaded into ddlPeriod.
                string period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
                ddlPeriod.SelectedValue = period;
                OpenDB();
                empddlDatabinding();
                // Ticks the login cycle in both cycle lists so a first run without changes reports
                // the current cycle.
                CheckBoxList_AutoSelect();
                CloseDB();
                if (EPayrollSession.Country == "MALAYSIA")
                    trRptExcel.Visible = true;
                else
                    trRptExcel.Visible = false;

                // When allowances and deductions are excluded, the group-by-2 allowance option is
                // disabled. Here it is not unchecked, unlike in setReportFormatItem.
                if (chkExcludeAllowanceDeduction.Checked)
                    chkgroupby2AllowShow.Enabled = false;
                else
                    chkgroupby2AllowShow.Enabled = true;

            }
        }

        /// <summary>
        /// Rebuilds the layout list when the report type changes and resets the choice to "L", so a
        /// layout that no longer applies cannot stay selected.
        /// </summary>
        protected void setReportFormatItem(object sender, EventArgs e)
        {
            ListItemCollection li = new ListItemCollection();
            // For Malaysia and Indonesia only the "D" type offers the second landscape, stored
            // under value "P". For other countries P and P2 are always added, and L2 only for
            // Singapore with the Landscape2 flag.
            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
            {
                if (ddlReportType.SelectedValue == "D")
                {
                    li.Add(new ListItem("LANDSCAPE", "L"));
                    li.Add(new ListItem("LANDSCAPE 2", "P"));
                }
                else
                {
                    li.Add(new ListItem("LANDSCAPE", "L"));
                }
            }
            else
            {
                li.Add(new ListItem("LANDSCAPE", "L"));
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && EPayrollSession.Country == "SINGAPORE")
                    li.Add(new ListItem("LANDSCAPE2", "L2"));
                li.Add(new ListItem("PORTRAIT", "P"));
                li.Add(new ListItem("PORTRAIT 2 LINES", "P2"));
            }
            ddlReportFormat.DataSource = li;
            ddlReportFormat.DataTextField = "Text";
            ddlReportFormat.DataValueField = "Value";
            ddlReportFormat.DataBind();
            ddlReportFormat.SelectedValue = "L";

            // Excluding allowances and deductions disables and clears the group-by-2 allowance
            // option; otherwise it is enabled again.
            if (chkExcludeAllowanceDeduction.Checked)
            {
                chkgroupby2AllowShow.Enabled = false;
                chkgroupby2AllowShow.Checked = false;
            }
            else
                chkgroupby2AllowShow.Enabled = true;
        }

        /// <summary>
        /// Loads the employee numbers for the selected period through the EmpServ service and fills
        /// both employee range lists. By default the lists select the whole range from first to
        /// last.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal adtEms = new EMSGlobal();
            Query query = new Query();
            // Employee company columns are mapped to the EMPSERV company column, so the user's
            // filter query fits the EmpServ source.
            query.UQuery = ReportEngine.UQuery(new System.Collections.Generic.Dictionary<string, string>() {
                {"EMPLOYEE.COMPANY_CODE","EMPSERV.COMPANY"},
                {"EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY"},
                });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            // The wage-hiding flag and query from the token are passed along, so the service can
            // apply the user's wage restriction.
            query.IsHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            query.WageQuery = ReportEngine.HideWage();
            // The employee list depends on the selected period, so ddlPeriod must be bound and
            // selected before this runs.
            query.Period = ddlPeriod.SelectedValue.Trim();
            EmployeeBALClient empClient = new EmployeeBALClient();
            EmpServBALClient empServClient = new EmpServBALClient();
            AccessToken authorization = GetAccessToken();
            DataTable dt = new DataTable();
            dt = empServClient.LoadEmployeeForDropdownList(query, authorization).ToTable();
            if (dt.Rows.Count > 0)
            {
                // Only the first two returned columns are used, renamed to EMP_NO and EMP_NAME;
                // the list items carry just the trimmed number as text and value.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                List<ListItem> empNampListFrom = new List<ListItem>();
                List<ListItem> empNampListTo = new List<ListItem>();
                foreach (DataRow row in dt.Rows)
                {
                    empNampListFrom.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                    empNampListTo.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                }
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                ddlFromEmployee.Items.AddRange(empNampListFrom.ToArray());
                ddlToEmployee.Items.AddRange(empNampListTo.ToArray());

                // The From list is also kept in session under PayrollEmployeeList for other pages
                // or report parts.
                if (empNampListFrom.Count > 0)
                    Session["PayrollEmployeeList"] = empNampListFrom;
            }
            // With employees, the first and last are selected so the default range covers
            // everyone. With none, a blank item is added, so the range values become "" and
            // GetPageValue leaves the employee part out of the query text.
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
        /// Adds each PERIOD value as an item whose text is the same as its value, since only Value
        /// is set.
        /// </summary>
        protected void BindDDLPeriod()
        {
            OpenDB();
            // On failure nothing is added and the list stays empty.
            bool resultPeriod = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!resultPeriod)
            {
            }
            else
            {
                foreach (DataRow row in DbConn.dbDataSet.Tables["Period"].Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = row["PERIOD"].ToString().Trim();
                    ddlPeriod.Items.Add(li);
                }
                // The Period table is disposed and the connection closed once the items are
                // copied.
                DbConn.dbDataSet.Tables["Period"].Dispose();
                CloseDB();
            }
        }

        /// <summary>
        /// Fills both department lists with DEP codes from the Code table, ordered by code or by
        /// description depending on the session display setting.
        /// </summary>
        protected void BindDDLDepartment()
        {
            OpenDB();
            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
            {
                WebControl.FillDropDownList(DbConn, ddlDepartmentFrom, "Code", "Code", "Desc", "Category", "DEP", "", "", "[Code]");
                WebControl.FillDropDownList(DbConn, ddlDepartmentTo, "Code", "Code", "Desc", "Category", "DEP", "", "", "[Code]");
            }
            else
            {
                WebControl.FillDropDownList(DbConn, ddlDepartmentFrom, "Code", "Code", "Desc", "Category", "DEP", "", "", "[DESC]");
                WebControl.FillDropDownList(DbConn, ddlDepartmentTo, "Code", "Code", "Desc", "Category", "DEP", "", "", "[DESC]");
            }
            // Both lists are filled by the same query, so the same index is taken to mean the same
            // code in each. In code mode a text reads "D01 [Sales]", otherwise "Sales [D01]".
            if (ddlDepartmentFrom.Items.Count > 0)
            {
                for (int i = 0; i < ddlDepartmentFrom.Items.Count; i++)
                {
                    if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    {
                        ddlDepartmentFrom.Items[i].Text = ddlDepartmentFrom.Items[i].Value + " [" + ddlDepartmentFrom.Items[i].Text + "]";
                        ddlDepartmentTo.Items[i].Text = ddlDepartmentTo.Items[i].Value + " [" + ddlDepartmentTo.Items[i].Text + "]";
                    }
                    else
                    {
                        ddlDepartmentFrom.Items[i].Text = ddlDepartmentFrom.Items[i].Text + " [" + ddlDepartmentFrom.Items[i].Value + "]";
                        ddlDepartmentTo.Items[i].Text = ddlDepartmentTo.Items[i].Text + " [" + ddlDepartmentTo.Items[i].Value + "]";
                    }

                }
                // First to last is selected so the default range covers every department. An empty
                // table gets a blank item, which CodesInRange skips.
                ddlDepartmentFrom.SelectedIndex = 0;
                ddlDepartmentTo.SelectedIndex = ddlDepartmentTo.Items.Count - 1;
            }
            else
            {
                ddlDepartmentFrom.Items.Insert(0, new ListItem("", ""));
                ddlDepartmentTo.Items.Insert(0, new ListItem("", ""));
            }
            CloseDB();
        }

        /// <summary>
        /// Does the same as BindDDLDepartment for cost centres (category CST), with the same text
        /// format, default full range and blank fallback.
        /// </summary>
        protected void BindDDLCostCentre()
        {
            OpenDB();
            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
            {
                WebControl.FillDropDownList(DbConn, ddlCostCentreFrom, "Code", "Code", "Desc", "Category", "CST", "", "", "[Code]");
                WebControl.FillDropDownList(DbConn, ddlCostCentreTo, "Code", "Code", "Desc", "Category", "CST", "", "", "[Code]");
            }
            else
            {
                WebControl.FillDropDownList(DbConn, ddlCostCentreFrom, "Code", "Code", "Desc", "Category", "CST", "", "", "[DESC]");
                WebControl.FillDropDownList(DbConn, ddlCostCentreTo, "Code", "Code", "Desc", "Category", "CST", "", "", "[DESC]");
            }
            if (ddlCostCentreFrom.Items.Count > 0)
            {
                for (int i = 0; i < ddlCostCentreFrom.Items.Count; i++)
                {
                    if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    {
                        ddlCostCentreFrom.Items[i].Text = ddlCostCentreFrom.Items[i].Value + " [" + ddlCostCentreFrom.Items[i].Text + "]";
                        ddlCostCentreTo.Items[i].Text = ddlCostCentreTo.Items[i].Value + " [" + ddlCostCentreTo.Items[i].Text + "]";
                    }
                    else
                    {
                        ddlCostCentreFrom.Items[i].Text = ddlCostCentreFrom.Items[i].Text + " [" + ddlCostCentreFrom.Items[i].Value + "]";
                        ddlCostCentreTo.Items[i].Text = ddlCostCentreTo.Items[i].Text + " [" + ddlCostCentreTo.Items[i].Value + "]";
                    }
                }
                ddlCostCentreFrom.SelectedIndex = 0;
                ddlCostCentreTo.SelectedIndex = ddlCostCentreTo.Items.Count - 1;
            }
            else
            {
                ddlCostCentreFrom.Items.Insert(0, new ListItem("", ""));
                ddlCostCentreTo.Items.Insert(0, new ListItem("", ""));
            }
            CloseDB();
        }

        /// <summary>
        /// Expects mycookie to exist, so it must be called from RunReport after the cookie is
        /// created. It fills the str fields and their session keys that the report code reads.
        /// </summary>
        protected void GetPageValue()
        {
            // stores the values of ddlperiod & cycle selected from the listbox

            if (ddlReportFormat.SelectedValue == "L" || ddlReportFormat.SelectedValue == "L2")
            {
                strCycle = GetCycle_New();
                Session["strMonth"] = strMonth;
            }
            else
            {
                GetCycle();
            }

            // For the L2 detail layout with the Landscape2 flag the quotes are stripped, so
            // "E','M" becomes "E,M".
            if (ddlReportFormat.SelectedValue == "L2" && EPayrollSession.PayrollReport_Landscape2 == "1" && ddlReportType.SelectedValue == "D")
                strCycle = strCycle.Replace("'", "");


            mycookie.Values["ddlGroupby1"] = ddlGroupby1.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlGroupby2"] = ddlGroupby2.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlOrderBy"] = ddlOrderBy.SelectedItem.Value.ToString().Trim();
            mycookie.Values["ddlReportType"] = ddlReportType.SelectedValue;
            mycookie.Values["ddlReportFormat"] = ddlReportFormat.SelectedValue;
            mycookie.Values["chkboxGroup"] = chkboxGroup.Checked.ToString();
            mycookie.Values["chkCompanyNewPage"] = chkCompanyNewPage.Checked.ToString();
            mycookie.Values["chkExcludeZero"] = chkExcludeZero.Checked.ToString();
            mycookie.Values["chkIncludeNonPayroll"] = chkIncludeNonPayroll.Checked.ToString();

            // The cookie is marked Secure only when forms authentication requires SSL and this
            // request came over HTTPS.
            if (System.Web.Security.FormsAuthentication.RequireSSL &&
            Request.IsSecureConnection)
            {
                mycookie.Secure = true;
            }
            Response.AppendCookie(mycookie);

            Session["strCycle"] = strCycle;

            strPeriod = ddlPeriod.SelectedItem.Value.ToString();
            Session["strPeriod"] = strPeriod;

            strEmpNoFrom = ddlFromEmployee.SelectedValue.Trim();
            Session["strEmpNoFrom"] = strEmpNoFrom;

            strEmpNoTo = ddlToEmployee.SelectedValue.Trim();
            Session["strEmpNoTo"] = strEmpNoTo;

            strDepFrom = ddlDepartmentFrom.SelectedValue.Trim();
            Session["strDepFrom"] = strDepFrom;

            strDepTo = ddlDepartmentTo.SelectedValue.Trim();
            Session["strDepTo"] = strDepTo;

            strCstFrom = ddlCostCentreFrom.SelectedValue.Trim();
            Session["strCstFrom"] = strCstFrom;

            strCstTo = ddlCostCentreTo.SelectedValue.Trim();
            Session["strCstTo"] = strCstTo;

            // A COSTCENTRE choice is stored as COSTCENTER for both groupings; every other value
            // passes through trimmed.
            strGroupBy1 = ddlGroupby1.SelectedItem.Value.ToString().Trim() == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby1.SelectedItem.Value.ToString().Trim();
            Session["strGroupBy1"] = strGroupBy1;

            strGroupBy2 = ddlGroupby2.SelectedItem.Value.ToString().Trim() == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby2.SelectedItem.Value.ToString().Trim();
            Session["strGroupBy2"] = strGroupBy2;

            // When only the second grouping is chosen it is promoted to the first, both here and
            // in the session, and the second grouping is cleared, so report code reading the
            // session and the queries built below in this method use the same value.
            if (strGroupBy1.Trim() == "" && strGroupBy2.Trim() != "")
            {
                strGroupBy1 = strGroupBy2;
                Session["strGroupBy1"] = strGroupBy1;
                strGroupBy2 = "";
                Session["strGroupBy2"] = "";
            }

            strOrderby = ddlOrderBy.SelectedItem.Value.ToString().Trim();
            Session["strOrderby"] = strOrderby;

            Session["sUserId"] = sUserId;

            Session["ReportType"] = ddlReportType.SelectedValue;

            Session["ReportFormat"] = ddlReportFormat.SelectedValue;

            #region QueryString
            // The range text is built up piece by piece: with all ranges set it reads "From A001
            // To A099 DEP From D01 To D05", and only Singapore adds " and CST From … To …".
            if (strEmpNoFrom != "" && strEmpNoTo != "")
                strQueryString = "From " + strEmpNoFrom + " To " + strEmpNoTo;
            if (strDepFrom != "" && strDepTo != "")
                strQueryString = strQueryString + " DEP From " + strDepFrom + " To " + strDepTo;
            if (EPayrollSession.Country == "SINGAPORE" )

            {
                if (strCstFrom != "" && strCstTo != "")
                    strQueryString = strQueryString + " and CST From " + strCstFrom + " To " + strCstTo;
            }
            Session["QueryString"] = strQueryString;
            Session["QuerySelection"] = EPayrollSession.QueryCode;
            // The field is reused for the department query text, so it is cleared here after the
            // range text goes to session.
            strQueryString = string.Empty;

            // Only set when a department range exists. Example: "Query : ALL plus (
            // Department.From D01 To D05 by DEPARTMENT)", with " and" plus the second grouping
            // when both are set.
            if (strDepFrom != "" && strDepTo != "")
                if (strGroupBy1 != "" && strGroupBy2 != "")
                    strQueryString = "Query : ALL plus ( Department.From " + strDepFrom + " To " + strDepTo + " by " + strGroupBy1 + " and " + strGroupBy2 + ")";
                else
                    strQueryString = "Query : ALL plus ( Department.From " + strDepFrom + " To " + strDepTo + " by " + strGroupBy1 + ")";

            Session["DepQueryString"] = strQueryString;
            #endregion
        }

        #region Members the report pieces call
        // Footer text of the exported report (GetFooterMessageStyle).
        private Lorrerex.eSolution.ePayroll.Adapter.ReportFooterMsgAdapter FooterMsg = new Lorrerex.eSolution.ePayroll.Adapter.ReportFooterMsgAdapter();
        /// <summary>
        /// Reads the company profile for GetCompanyName.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        // Three-letter code of each grouping, set in CreateReport for the template.
        protected string strGroupByCode1 = string.Empty;
        protected string strGroupByCode2 = string.Empty;
        // "1" when each group starts a new page, "1" when each company does (PutPaging).
        protected string sPageFlag = string.Empty;
        protected string sCompanyBrake = string.Empty;
        // "T" selects the customised landscape load; nothing on this page sets it.
        private string New_Function = string.Empty;

        // ddlCurrencyType: "S" source currency, "L" local currency.
        private static class MultiCurrency
        {
            /// <summary>
            /// Value of ddlCurrencyType that selects local currency amounts.
            /// </summary>
            public const string LocalCurrency = "L";
        }

        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            RunReport(ReportFormat.Excel);
        }

        protected void btnPDFExport_Click(object sender, EventArgs e)
        {
            RunReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Keeps the selection (GetPageValue) and the session values the loaders read, then
        /// streams the report.
        /// </summary>
        private void RunReport(ReportFormat reportFormat)
        {
            // A new cookie is built on each run with a one-year expiry, and GetPageValue
            // overwrites every stored choice in it.
            mycookie = new HttpCookie("PayRollCookies");
            mycookie.Expires = DateTime.Now.AddYears(1);
            GetPageValue();
            // The company cycle list is kept without quotes, so "E','M" is stored as "E,M".
            Session["strCompanyCycle"] = strCycle.Replace("'", "");
            // The department and cost-centre ranges are passed as quoted code lists taken from the
            // page's list order.
            Session["FROMTODEP"] = CodesInRange(ddlDepartmentFrom, ddlDepartmentTo);
            Session["FROMTOCST"] = CodesInRange(ddlCostCentreFrom, ddlCostCentreTo);
            Session["ExcludeZeroStaff"] = chkExcludeZero.Checked ? "1" : "0";
            // sPageFlag and sCompanyBrake become "1" or "0" from the two page-break checkboxes,
            // for the template's paging.
            sPageFlag = chkboxGroup.Checked ? "1" : "0";
            sCompanyBrake = chkCompanyNewPage.Checked ? "1" : "0";
            ExportReport(reportFormat);
        }

        // The quoted codes of a From/To list pair, from the From item to the To item ("" when
        // the list is empty).
        private static string CodesInRange(DropDownList ddlFrom, DropDownList ddlTo)
        {
            List<string> codes = new List<string>();
            // Walks from the From index to the To index. Example: From at index 1 and To at index
            // 3 with D02, D03 and D04 gives "'D02','D03','D04'". If From comes after To, or
            // nothing is selected (-1), the loop does not run and "" is returned.
            for (int i = ddlFrom.SelectedIndex; i >= 0 && i <= ddlTo.SelectedIndex; i++)
                if (ddlFrom.Items[i].Value != "")
                    codes.Add("'" + ddlFrom.Items[i].Value.Replace("'", "''") + "'");
            return string.Join(",", codes.ToArray());
        }

        private void CheckBoxList_AutoSelect()
        {
            // Items matching the login cycle are ticked; other items keep their current state.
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
        /// The ticked cycles joined for an IN ('...') list ("E','M"), and their texts in strMonth
        /// ("E/M"); full month gives every cycle.
        /// </summary>
        private string GetCycle_New()
        {
            // Selected items are taken in display order, ckbCycle1 first; with none ticked and
            // full month off, both the result and strMonth are "".
            List<string> cycles = new List<string>();
            List<string> months = new List<string>();
            foreach (CheckBoxList list in new CheckBoxList[] { ckbCycle1, ckbCycle2 })
                foreach (ListItem it in list.Items)
                    if (it.Selected)
                    {
                        cycles.Add(it.Value);
                        months.Add(it.Text);
                    }
            strMonth = string.Join("/", months.ToArray());
            // Full month replaces whatever is ticked with the fixed list of nine cycle codes and
            // sets the heading to "Full Month".
            if (ckbFullMonth.Checked)
            {
                cycles = new List<string>("E,M,S,B,1,2,3,4,5".Split(','));
                strMonth = "Full Month";
            }
            // Joined with "','" so the caller wraps the result in single quotes; E and M give
            // E','M.
            return string.Join("','", cycles.ToArray());
        }

        // The portrait layouts keep the same cycle list in strCycle.
        private void GetCycle()
        {
            strCycle = GetCycle_New();
            Session["strMonth"] = strMonth;
        }

        /// <summary>
        /// Passes straight to the shared adapter, whose method flag was set in Page_Load.
        /// </summary>
        private string GetEmployeeInQuery(string period, string empFrom, string empTo)
        {
            return adpPayRoll.GetEmployeeInQuery(period, empFrom, empTo);
        }

        // True when a grouping is chosen and a loaded row has no code for it.
        private bool CheckError()
        {
            // With no grouping there is nothing to check. Only GB1 is checked, which holds because
            // GetPageValue moves a lone second grouping into the first.
            if (strGroupBy1 == "" && strGroupBy2 == "") return false;
            // Only tables named TRXTABLE that have a GB1 column are checked; one blank or null GB1
            // in any row is enough to return true.
            foreach (DataTable dt in DbConn.dbDataSet.Tables)
                if (dt.TableName == "TRXTABLE" && dt.Columns.Contains("GB1"))
                    foreach (DataRow dr in dt.Rows)
                        if (dr["GB1"].ToString().Trim() == "") return true;
            return false;
        }

        protected string GetCompanyName()
        {
            // Opens the connection for the company profile read; this method does not close it.
            base.OpenDB();

            string strCompanyName = string.Empty;
            bool bFlag = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            // Returns "" when the profile cannot be opened. Otherwise the first row's COMPANY
            // value, trimmed, is the name.
            if (!bFlag) return "";
            DataRow drCompanyProfile = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            strCompanyName = drCompanyProfile["COMPANY"].ToString().Trim();

            return strCompanyName;
        }

        protected string GetMonthAndYear()
        {
            // Takes the year from the first four characters and the month from the last two.
            // Example: "202403" gives "MARCH 2024".
            string sYear = strPeriod.Substring(0, 4);
            int iMonth = int.Parse(strPeriod.Substring(strPeriod.Length - 2));
            string[] months = { "", "JANUARY", "FEBRUARY ", "MARCH", "APRIL", "MAY", "JUNE", "JULY", "AUGUST", "SEPTEMBER", "OCTOBER", "NOVEMBER", "DECEMBER" };
            // A month outside 1 to 12 leaves only a space and the year, for example " 2024".
            return (iMonth >= 1 && iMonth <= 12 ? months[iMonth] : "") + " " + sYear;
        }
        #endregion
    }
}
