/*
 * Builds a year-to-date payroll detail report and returns it as PDF or xlsx. The filters are a
 * period range, employee, department and cost-centre ranges, pay cycles, up to two grouping levels
 * and an ordering. Page_Load prepares the shared Query and shows either the direct or the
 * progress-bar export buttons, depending on a setup parameter. The export handlers and the
 * progress task run GetPageValue, then GetPageValue_Zenririo. CreateReport then uses the fields
 * and reportUtil they fill to pick and restyle an Excel template, load data and run FlexCel. The
 * direct path writes the file to the response; the progress-bar path saves it under a company
 * folder, keeps its path in session, and btnHiddenLoadReport later streams and deletes it.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.IO;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using BaseAdapter = Lorrerex.eSolution.ePayroll.Core.BaseAdapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlTypes;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// ASP.NET creates a new instance for every request, so the filter fields below start empty on
    /// each postback and hold values only after GetPageValue or GetPageValue_Zenririo has run in
    /// that same request.
    /// </summary>
    public class YTDDetailReportIndex : EPayrollBasePage
    {
        /// <summary>
        /// Month span set by Check, computed as (toYear - fromYear) * 12 + toMonth - fromMonth from
        /// the two selected periods.
        /// </summary>
        protected int Difference = 0;
        /// <summary>
        /// Cycle filter text. GetPageValue builds it quote-joined (1','2) and GetPageValue_Zenririo
        /// rebuilds it comma-joined (1,2), so its form depends on which of the two ran last.
        /// </summary>
        protected string strCycle = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        /// <summary>
        /// Selected cycle labels joined by '/', or "Full month"; it becomes the report's Month
        /// value and is passed to the preview page.
        /// </summary>
        protected string strMonth = string.Empty;
        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        /// <summary>
        /// Grouping keys taken from the dropdowns, with COSTCENTRE stored as COSTCENTER; when only
        /// the second is chosen, GetPageValue moves it into strGroupBy1 and clears strGroupBy2.
        /// </summary>
        protected string strGroupBy1 = string.Empty;
        protected string strGroupBy2 = string.Empty;
        protected string strOrderby = string.Empty;
        /// <summary>
        /// "From X To Y" employee range text, set only when both range ends have a value, and
        /// handed to the preview page through session.
        /// </summary>
        protected string strQueryString = string.Empty;
        protected string sUserId = string.Empty;
        private PeriodBALClient periodBAL;

        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        /// <summary>
        /// Loader for LoadData; Page_Load sets its MultiCurrencyHelper on every request, so it is
        /// configured before any handler uses it.
        /// </summary>
        private YTDDtlAdapterNew adpPayRoll = new YTDDtlAdapterNew();
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        /// <summary>
        /// Supplies the MESSAGES footer value that CreateReport places into the template.
        /// </summary>
        private ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private EmployeeAdapter adpEmp = new EmployeeAdapter();

        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;
        private AccessToken accessToken;
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private int  year;
        private string XQuery;
        private string UQuery;
        /// <summary>
        /// Set to "T" only by btnNew_Click. It makes CreateReport use the _ZENRIRIO templates and
        /// LoadData_Zenririo, and it enables the blank-group scan in CheckError.
        /// </summary>
        private string btnNew = string.Empty;
        /// <summary>
        /// Year bounds set in Page_Load, then recomputed by the period dropdown handlers from the
        /// selected periods.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;
        /// <summary>
        /// Filter set built by GetPageValue_Zenririo; it stays null until that runs.
        /// GetGenerateFilename_ZENRIRIO, CheckError and LoadData_Zenririo read it.
        /// </summary>
        private ReportUtility reportUtil;
        /// <summary>
        /// Created anew in Page_Load on each request and filled with access filters and the period
        /// range; the employee service and the data loaders receive it.
        /// </summary>
        private Query query;
        /// <summary>
        /// Per-request cache for GetRptStatusPooling; null means the setup parameter has not been
        /// read yet in this request.
        /// </summary>
        private bool? isRptStatusPooling = null;
        private BaseAdapter Base_Obj = new BaseAdapter();
        /// <summary>
        /// Progress task arguments, held only while ProgressBar1_RunTask runs; UpdateProgressBar
        /// reports through it.
        /// </summary>
        protected EO.Web.ProgressTaskEventArgs eo;

        /// <summary>
        /// Server controls from the page markup, bound by ID; the filter methods below read their
        /// selections.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upEmsDetails;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel3;
        protected HtmlTableRow fstr;
        protected Label lblFontSize;
        protected DropDownList ddlFontSize;
        protected Label lblPeriodFrom;
        protected DropDownList ddlPeriodFrom;
        protected Label Label2;
        protected DropDownList ddlPeriodTo;
        protected Label Label3;
        protected DropDownList ddlFromEmployee;
        protected Label Label4;
        protected DropDownList ddlToEmployee;
        protected Label lblDepartmentFrom;
        protected DropDownList ddlDepartmentFrom;
        protected Label lblDepartmentTo;
        protected DropDownList ddlDepartmentTo;
        protected Label lblCostCentreFrom;
        protected DropDownList ddlCostCentreFrom;
        protected Label lblCostCentreTo;
        protected DropDownList ddlCostCentreTo;
        protected Panel Panel1;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Panel Panel2;
        protected Label lblGroupby1;
        protected DropDownList ddlGroupby1;
        protected Label lblGroupby2;
        protected DropDownList ddlGroupby2;
        protected Label lblOrderby1;
        protected DropDownList ddlOrderBy;
        protected CheckBox chkboxGroup;
        protected Label lblNewPage2;
        protected CheckBox chkIncludeNonPayroll;
        protected Label lblIncludeNonPayroll;
        protected Button btnExportToPDF;
        protected Button btnExportToExcel;
        protected Button btnExportToPDFAsync;
        protected Button btnExportToExcelAsync;
        protected Button btnZENRIRIO;
        protected Button btnPreview;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label1;
        protected EO.Web.ProgressBar ProgressBar1;
        protected Button btnHiddenLoadReport;
        protected TextBox textEOTaskType;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // User, year and query are set on every request, postback or not, because page fields
            // do not survive between requests.
            sUserId = EPayrollSession.sUserId.ToUpper().ToString();
            year = LoginSession.Year.ToInt();
            // These strings parse as 1 January and 31 December only when the current culture reads
            // the day before the month.
            FromDate = Convert.ToDateTime("01/01/" + year.ToString());
            ToDate = Convert.ToDateTime("31/12/" + year.ToString());
            query = new Query();
            // Maps both EMPLOYEE company-code column names to EMPSERV.COMPANY for
            // ReportEngine.UQuery; GetPageValue_Zenririo rebuilds the same mapping before the
            // async or ZENRIRIO load.
            query.UQuery = ReportEngine.UQuery(
                new Dictionary<string, string>()
                {
                    { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" }
                });
            query.XQuery = EPayrollSession.XQuery;
            query.WageQuery = ReportEngine.HideWage();
            accessToken = GetAccessToken();
            // With status polling on, only the async buttons show, and they run inside
            // ProgressBar1_RunTask where eo is set. With it off, only the direct buttons show, and
            // UpdateProgressBar then never touches eo.
            if (GetRptStatusPooling())
            {
                btnExportToExcelAsync.Visible = true;
                btnExportToPDFAsync.Visible = true;

                btnExportToExcel.Visible = false;
                btnExportToPDF.Visible = false;
            }
            else
            {
                btnExportToExcelAsync.Visible = false;
                btnExportToPDFAsync.Visible = false;

                btnExportToExcel.Visible = true;
                btnExportToPDF.Visible = true;
            }

            // The font size picker is shown only when the session flag is "1"; otherwise
            // CreateReport still reads the default "S" selected on first load, giving 7-point
            // text.
            if (EPayrollSession.FontSize == "1")
            {
                lblFontSize.Visible = true;
                ddlFontSize.Visible = true;
                fstr.Attributes.Add("style", "display:");
            }
            // First load only: bind both period lists, default the range, then fill the employee,
            // department and cost-centre lists and pre-tick the current cycle, all between one
            // OpenDB and CloseDB pair.
            if (!Page.IsPostBack)
            {
                Period period = new Period();
                period.Value = LoginSession.Period;
                BindDDLPeriod(ddlPeriodFrom, period);
                BindDDLPeriod(ddlPeriodTo, period);
                query.Period = ddlPeriodTo.SelectedValue.Trim();
                string periodYear = LoginSession.Year;
                string periodMonth = LoginSession.Period;
                // Example: login year 2024 and login period 202406 select 202401 through 202406;
                // both values are expected to be among the items bound just above.
                ddlPeriodFrom.SelectedValue = periodYear + "01";
                ddlPeriodTo.SelectedValue = periodMonth;
                ddlFontSize.SelectedValue = "S";
                OpenDB();
                empddlDatabinding();
                BindDDLDepartment();
                BindDDLCostCentre();
                CheckBoxList_AutoSelect();
                CloseDB();
            }
            // PeriodIn is recomputed from the posted dropdown values on every request, so event
            // handlers and the employee service see the range the user just chose.
            query.Period = LoginSession.Period.Trim();
            query.PeriodIn = ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(), ddlPeriodTo.SelectedValue.ToString().Trim());
            // Amounts use the multi-currency helper only when the currency mode is "multi"
            // (trimmed, any case) and the follow-local-amount flag is not "1".
            adpPayRoll.MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper((EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi") && (!(EPayrollSession.sMultiCurrencyFollowLocalAmt == "1")));
        }

        /// <summary>
        /// Period values are yyyyMM: characters 0-3 give the year and 4-5 the month. Example: From
        /// 202403 and To 202410 give FromDate 2024-03-01 and ToDate 2024-12-31. The employee
        /// dropdowns are then rebuilt for the new period range.
        /// </summary>
        protected void ddlPeriodFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            FromDate = (new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1));
            // Adding a month to 1 December and stepping back one day lands on 31 December of the
            // To year, whatever month was picked.
            ToDate = (new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1)).AddMonths(1).AddDays(-1);
            OpenDB();
            empddlDatabinding();
            CloseDB();
        }

        /// <summary>
        /// Ticking Full month selects and locks every cycle box. Unticking clears them all and
        /// unlocks them, so the user has to pick cycles again.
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
        /// Same date recalculation and employee rebind as ddlPeriodFrom_SelectedIndexChanged,
        /// triggered from the To list.
        /// </summary>
        protected void ddlPeriodTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            FromDate = (new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1));
            ToDate = (new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1)).AddMonths(1).AddDays(-1);
            OpenDB();
            empddlDatabinding();
            CloseDB();
        }

        /// <summary>
        /// Adds each PERIOD value from the Period profile table as an item whose text defaults to
        /// the value. If the table cannot be opened, the list is left as it was.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddlPeriod)
        {
            OpenDB();
            bool flag = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!flag)
            {
                return;
            }
            else
            {
                foreach (DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = dr["PERIOD"].ToString().Trim();
                    ddlPeriod.Items.Add(li);
                }
                DbConn.dbDataSet.Tables["Period"].Dispose();
                CloseDB();
            }
        }

        /// <summary>
        /// Binds the list from the period service for two years: the given period's year and the
        /// year before it.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            periodBAL = new PeriodBALClient();
            
            List<Period> periodDataset = new List<Period>();
            periodDataset.Add(period);
            periodDataset.Add(new Period());
            // Example: Year "2024" on the first entry gives "2023" on the second; the first
            // entry's Year must parse as an integer.
            periodDataset[periodDataset.Count - 1].Year = (int.Parse(periodDataset[periodDataset.Count - 2].Year) - 1).ToString();

            ddl.DataSource = this.periodBAL.LoadbyYears(periodDataset.ToArray(), accessToken);
            ddl.DataBind();
        }

        /// <summary>
        /// Rebuilds both employee dropdowns from the employee service for the current period range,
        /// so it has to run after the period lists hold their selections.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal eg = new EMSGlobal();
            // PeriodIn must be refreshed before the service call, because query carries the range
            // into LoadEmployeeForDropdownList.
            query.PeriodIn = ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(), ddlPeriodTo.SelectedValue.ToString().Trim());

            EmployeeBALClient employeeCl = new EmployeeBALClient();
            EmpServBALClient empServCl = new EmpServBALClient();
            AccessToken accessToken = GetAccessToken();

            DataTable dt = new DataTable();
            dt = empServCl.LoadEmployeeForDropdownList(query, accessToken).ToTable();
            if (dt.Rows.Count > 0)
            {
                // The first two columns are renamed so the loop below can read them as EMP_NO and
                // EMP_NAME, whatever the service called them.
                dt.Columns[0].ColumnName = "EMP_NO"; dt.Columns[1].ColumnName = "EMP_NAME";
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                List<ListItem> empLiFrom = new List<ListItem>();
                List<ListItem> empLiTo = new List<ListItem>();
                List<ListItem> empLiValueFrom = new List<ListItem>();
                List<ListItem> empLiValueTo = new List<ListItem>();
                foreach (DataRow row in dt.Rows)
                {
                    // Text is "number [name]" and value the bare number; e.g. E001 with name Ann
                    // gives text "E001 [Ann]" and value "E001".
                    empLiFrom.Add(new ListItem(row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]"));
                    empLiTo.Add(new ListItem(row["EMP_NO"].ToString().Trim() + " [" + row["EMP_NAME"].ToString().Trim() + "]"));
                    empLiValueFrom.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                    empLiValueTo.Add(new ListItem(row["EMP_NO"].ToString().Trim()));
                }
                // Clearing first stops items from an earlier range being kept alongside the new
                // ones.
                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();
                for (int i = 0; i < empLiFrom.Count; i++)
                {
                    ListItem li = empLiFrom[i];
                    li.Value = empLiValueFrom[i].Text;
                    ddlFromEmployee.Items.Add(li);
                }
                for (int i = 0; i < empLiTo.Count; i++)
                {
                    ListItem li = empLiTo[i];
                    li.Value = empLiValueTo[i].Text;
                    ddlToEmployee.Items.Add(li);
                }
                // The stored value list is read again by LoadData and GetPageValue_Zenririo to
                // build the employee filter. If no rows come back, the previous list stays in
                // session.
                if (empLiFrom.Count > 0)
                    Session["YTDEmployeeList"] = empLiValueFrom;

            }
            // Selecting the first item in From and the last in To makes the default range span
            // every listed employee. An empty list gets one blank item, so each dropdown still has
            // an entry with an empty value.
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
        /// Fills both department lists with DEP codes, sorted by code or by description according
        /// to DisplayDropdownBy, then relabels every item so it shows both the code and the
        /// description.
        /// </summary>
        protected void BindDDLDepartment()
        {
            OpenDB();
            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepartmentFrom, "Code", "Code", "Desc", "Category", "DEP", "", "", "[Code]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepartmentTo, "Code", "Code", "Desc", "Category", "DEP", "", "", "[Code]");
            }
            else
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepartmentFrom, "Code", "Code", "Desc", "Category", "DEP", "", "", "[DESC]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepartmentTo, "Code", "Code", "Desc", "Category", "DEP", "", "", "[DESC]");
            }
            // The loop indexes the To list with the From list's positions, which holds because
            // both lists come from the same query. Example in code mode: value HR with text Human
            // Resources becomes "HR [Human Resources]"; otherwise "Human Resources [HR]".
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
                // First and last selections make the default range cover every department; with no
                // departments, each list gets a blank item.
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
        /// Same steps as BindDDLDepartment for cost-centre (CST) codes, including the paired
        /// indexing of the two lists and the all-covering default range.
        /// </summary>
        protected void BindDDLCostCentre()
        {
            OpenDB();
            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreFrom, "Code", "Code", "Desc", "Category", "CST", "", "", "[Code]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreTo, "Code", "Code", "Desc", "Category", "CST", "", "", "[Code]");
            }
            else
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreFrom, "Code", "Code", "Desc", "Category", "CST", "", "", "[DESC]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostCentreTo, "Code", "Code", "Desc", "Category", "CST", "", "", "[DESC]");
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
        /// Reads the filter controls into the page fields. It appends to strCycle and strMonth
        /// rather than resetting them, so it depends on running once per request on a fresh
        /// instance.
        /// </summary>
        protected void GetPageValue()
        {
            string strTemp = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    // Each value is followed by quote-comma-quote, and three characters are
                    // trimmed after the loops. Example: cycles 1 and 2 give "1','2','" and then
                    // "1','2", which fits inside an outer pair of quotes as an IN list.
                    strTemp = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += strTemp;
                }
            }
            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    strTemp = ckbCycle2.Items[j].Value.ToString() + "','";
                    strCycle += strTemp;
                }
            }
            if (strCycle.Length > 3)
            { strCycle = strCycle.Substring(0, strCycle.Length - 3); }
            // Full month replaces whatever boxes are ticked with the full set of cycle codes.
            if (ckbFullMonth.Checked)
                strCycle = "E','M','S','B','1','2','3','4','5";
            // Stored here in quoted form; btnPreview_Click later overwrites this key with the
            // comma form.
            Session["strCycle"] = strCycle;
            strPeriodFrom = ddlPeriodFrom.SelectedItem.Value.ToString();
            strPeriodTo = ddlPeriodTo.SelectedItem.Value.ToString();
            strEmpNoFrom = ddlFromEmployee.SelectedValue;
            strEmpNoTo = ddlToEmployee.SelectedValue;

            // The range text is built only when both employee ends have a value; blank dropdowns
            // leave it empty.
            if (strEmpNoFrom != "" && strEmpNoTo != "")
                strQueryString = "From " + strEmpNoFrom + " To " + strEmpNoTo;

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }
            // Removes the trailing '/', e.g. "A/B/" becomes "A/B"; with nothing ticked it stays
            // empty.
            if (strMonth.Length > 0)
            { strMonth = strMonth.Substring(0, strMonth.Length - 1); }
            if (ckbFullMonth.Checked)
                strMonth = "Full month";
            // COSTCENTRE is stored as COSTCENTER here. LoadData later turns it into COST_CENTRE,
            // and CreateReport shows it as COSTCENTRE again.
            strGroupBy1 = ddlGroupby1.SelectedItem.Value.ToString().Trim() == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby1.SelectedItem.Value.ToString().Trim();
            Session["strGroupBy1"] = strGroupBy1;
            strGroupBy2 = ddlGroupby2.SelectedItem.Value.ToString().Trim() == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby2.SelectedItem.Value.ToString().Trim();
            // A lone second grouping is promoted to first, so later code can treat a single
            // grouping as strGroupBy1 alone.
            if (strGroupBy1.Trim() == "" && strGroupBy2.Trim() != "")
            {
                strGroupBy1 = strGroupBy2;
                strGroupBy2 = ""; 
            }
            strOrderby = ddlOrderBy.SelectedItem.Value.ToString().Trim();
        }

        /// <summary>
        /// Reads the filters, rejects identical groupings, then hands every filter to
        /// YTDDetailReport.aspx through session, because the redirect carries no query string.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GetPageValue();
            // Two non-empty, equal groupings are refused with a browser alert, and nothing is
            // stored.
            if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                return;
            }
            else
            {
                Session["PeriodFrom"] = strPeriodFrom; Session["PeriodTo"] = strPeriodTo; Session["strMonth"] = strMonth;
                Session["strEmpNoFrom"] = strEmpNoFrom; Session["strEmpNoTo"] = strEmpNoTo; Session["strGroupBy1"] = strGroupBy1;
                Session["strGroupby2"] = strGroupBy2; Session["strOrderby"] = strOrderby; Session["PageFlag"] = chkboxGroup.Checked ? "1" : "0";
                // The cycle is saved comma-joined for the preview page: "1','2" becomes "1,2".
                Session["QueryString"] = strQueryString; Session["sUserId"] = sUserId; Session["strCycle"] = strCycle.Replace("','", ",");
                Response.Redirect("YTDDetailReport.aspx");
            }
        }

        /// <summary>
        /// Pre-ticks the cycle boxes whose value equals the login session's cycle; with no match,
        /// no box is ticked.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string strCurrentCycleOfPeriod = LoginSession.Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == strCurrentCycleOfPeriod)
                    ckbCycle1.Items[i].Selected = true;
            }
            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Value == strCurrentCycleOfPeriod)
                    ckbCycle2.Items[j].Selected = true;
            }
        }

        /// <summary>
        /// Returns the trimmed COMPANY value of the first company profile row, or an empty string
        /// when the table cannot be opened.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string strReturn = string.Empty;
            bool flag = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");
            if (!flag)
            {
                return string.Empty;
            }
            else
            {
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                strReturn = dr["COMPANY"].ToString().Trim();
                CloseDB();
                return strReturn;
            }
        }

        /// <summary>
        /// Chooses the template by how many groupings are set (none, one or two) and by country.
        /// The two one-grouping cases share the BY1 template. Paths are relative to this page and
        /// are resolved by MapPath in CreateReport.
        /// </summary>
        private string GetGenerateFilename()
        {
            if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_INDO_NEW.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_5_5_0.xls";

            }
            else if (strGroupBy1 != "" && strGroupBy2 == "")
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_INDO_BY1_NEW.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_BY1_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_BY1_5_5_0.xls";

            }
            else if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_INDO_BY1_NEW.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_BY1_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_BY1_5_5_0.xls";

            }
            else
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_INDO_BY2_NEW.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_BY2_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_BY2_5_5_0.xls";

            }
        }

        /// <summary>
        /// Same grouping and country rules as GetGenerateFilename, but read from reportUtil, so
        /// GetPageValue_Zenririo must have run first.
        /// </summary>
        private string GetGenerateFilename_ZENRIRIO()
        {
            // Compared with GetGenerateFilename, only the Indonesia and default-country file names
            // differ; Malaysia uses the same templates in both methods.
            if (reportUtil.GroupBy1 == "" && reportUtil.GroupBy2 == "")
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_INDO_5_5_0.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_5_5_0_NEW.xls";

            }
            else if (reportUtil.GroupBy1 != "" && reportUtil.GroupBy2 == "")
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_BY1_INDO_5_5_0.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_BY1_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_BY1_5_5_0_NEW.xls";

            }
            else if (reportUtil.GroupBy1 == "" && reportUtil.GroupBy2 != "")
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_BY1_INDO_5_5_0.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_BY1_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_BY1_5_5_0_NEW.xls";

            }
            else
            {
                if (EPayrollSession.Country == "INDONESIA")

                    return @"../upload/reportflex/Indonesia/YTDReport_BY2_INDO_5_5_0.xls";

                else if (EPayrollSession.Country == "MALAYSIA")

                    return @"../Upload/ReportFlex/Malaysia/YTDReport_BY2_5_5_0.xls";

                else

                    return @"../upload/reportflex/YTDReport_BY2_5_5_0_NEW.xls";

            }
        }

        /// <summary>
        /// Picks the template, restyles it with Aspose.Cells and saves it back over the same path,
        /// then opens that file in FlexCel, loads the data and fills the template. The filled
        /// workbook is returned for the caller to export.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            UpdateProgressBar(5);
            XlsFile xls = new XlsFile(true);

            // btnNew is "T" only after btnNew_Click, and that selects the _ZENRIRIO template set
            // built from reportUtil.
            string strFilePath = btnNew != "T" ? GetGenerateFilename() : GetGenerateFilename_ZENRIRIO();
            UpdateProgressBar(6);
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            // MapPath resolves the relative template path against this page's folder.
            workbook.Open(MapPath(strFilePath));
            UpdateProgressBar(7);
            Aspose.Cells.Cells cells;
            Aspose.Cells.Worksheets sheets = workbook.Worksheets;
            Aspose.Cells.Worksheet sheet = sheets[0];
            cells = sheet.Cells;
            int intTemp = 0;
            // hasGroup is true only when both groupings are set. One grouping counts as false, and
            // the no-grouping case is handled by separate checks below.
            bool hasGroup = (!string.IsNullOrEmpty(strGroupBy1) && !string.IsNullOrEmpty(strGroupBy2)) ? true : false;
            Aspose.Cells.StyleFlag flag =  new Aspose.Cells.StyleFlag();
            flag.NumberFormat = true;
            // Template cells B1 and C1 supply the two styles: NoDecimal "F" picks B1's, and any
            // other value picks C1's. Where the flag is passed, only number format and font size
            // are applied.
            Aspose.Cells.Style style1 = cells[0, 1].GetStyle();
            Aspose.Cells.Style style2 = cells[0, 2].GetStyle();
            Aspose.Cells.Row row = null;
            Aspose.Cells.Column cout = null;
            flag.FontSize = true;
            UpdateProgressBar(8);

            // Font size S, M or anything else maps to 7, 8 or 9 points. The range covers sheet
            // rows 6 to 36 and columns A to T (start index 5, 31 rows, 20 columns).
            if (ddlFontSize.SelectedValue.ToString().Trim() == "S")
            {
                
                style1.Font.Size = 7;
                style2.Font.Size = 7;
                Aspose.Cells.Range ran = sheets[0].Cells.CreateRange(5, 0, 31, 20);
                ran.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);
            }
            else if (ddlFontSize.SelectedValue.ToString().Trim() == "M")
            {
                style1.Font.Size = 8;
                style2.Font.Size = 8;
                Aspose.Cells.Range ran = sheets[0].Cells.CreateRange(5, 0, 31, 20);
                ran.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);
            }
            else
            {
                style1.Font.Size = 9;
                style2.Font.Size = 9;
                Aspose.Cells.Range ran = sheets[0].Cells.CreateRange(5, 0, 31, 20);
                ran.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);
            }

            // Indonesia templates get only the range style above; the row and cell restyling below
            // applies to every other country.
            if (EPayrollSession.Country != "INDONESIA")
            {
                // Row offsets move down one per grouping level. Example: no grouping gives row
                // index 5 (sheet row 6), one grouping 6, and two groupings 7; column index 5 is F.
                intTemp = hasGroup == false ? 6 : 7;

                if (strGroupBy1 == "" && strGroupBy2 == "")
                    intTemp = 5;

                cells[intTemp, 5].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);

                if (strGroupBy1 == "" && strGroupBy2 == "")
                {
                    cells["L7"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells["P7"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells["Q7"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    Aspose.Cells.Range ran = sheets[0].Cells.CreateRange(21, 0, 30, 20);
                    ran.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);
                }
                else
                {
                    // With one grouping, cells in sheet row 8 are styled; with two groupings, row
                    // 9.
                    cells[hasGroup == false ? "L8" : "L9"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells[hasGroup == false ? "P8" : "P9"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells[hasGroup == false ? "Q8" : "Q9"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                }

                intTemp = hasGroup == false ? 10 : 11;

                row = workbook.Worksheets[0].Cells.Rows[intTemp];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);

                // Malaysia templates also get six cells styled, with thin left and right borders
                // on the lower cell of each pair; the pairs sit one row lower when both groupings
                // are set.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (hasGroup)
                    {

                        cells["D15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["D17"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["J15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["J17"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["O15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["O17"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["D17"].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["D17"].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["J17"].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["J17"].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["O17"].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["O17"].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                    }
                    else
                    {

                        cells["D14"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["D16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["J14"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["J16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["O14"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["O16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                        cells["D16"].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["D16"].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["J16"].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["J16"].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["O16"].Style.Borders[Aspose.Cells.BorderType.LeftBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;
                        cells["O16"].Style.Borders[Aspose.Cells.BorderType.RightBorder].LineStyle = Aspose.Cells.CellBorderType.Thin;

                    }
                }
                
                // Same offset pattern: no grouping gives row index 14, one grouping 15, two
                // groupings 16.
                intTemp = hasGroup == false ? 15 : 16;

                if (strGroupBy1 == "" && strGroupBy2 == "")
                    intTemp = 14;

                row = workbook.Worksheets[0].Cells.Rows[intTemp];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);

                // Again one row per level: 21 for none, 22 for one grouping, 23 for two.
                intTemp = hasGroup == false ? 22 : 23;

                if (strGroupBy1 == "" && strGroupBy2 == "")
                    intTemp = 21;

                row = workbook.Worksheets[0].Cells.Rows[intTemp];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);

                if (EPayrollSession.Country != "INDONESIA")
                {
                    intTemp = hasGroup == false ? 23 : 24;

                    row = workbook.Worksheets[0].Cells.Rows[intTemp];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);

                    intTemp = hasGroup == false ? 24 : 25;

                    if (strGroupBy1 == "" && strGroupBy2 == "")
                        intTemp = 22;

                    row = workbook.Worksheets[0].Cells.Rows[intTemp];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);

                    // K7, O8 and O9 get the chosen style whatever the grouping.
                    cells["K7"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells["O8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells["O9"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                }
                if (strGroupBy1 == "" && strGroupBy2 == "")
                {
                    cells["F26"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells["M26"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                }
                else
                {
                    cells[hasGroup == false ? "F27" : "F29"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                    cells[hasGroup == false ? "L27" : "L29"].SetStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2);
                }

                // This row moves by two when both groupings are set: index 27 for none, 28 for
                // one, 30 for two.
                intTemp = hasGroup == false ? 28 : 30;
                if (strGroupBy1 == "" && strGroupBy2 == "")
                    intTemp = 27;

                row = workbook.Worksheets[0].Cells.Rows[intTemp];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style1 : style2, flag);
            }
            UpdateProgressBar(9);
            // The restyled template is written back over the file it was read from, because
            // FlexCel opens it from disk on the next step.
            workbook.Save(MapPath(strFilePath));
            UpdateProgressBar(10);

            string strTitle = EPayrollSession.QueryCode;
            // An empty query code is shown as ALL in the report title.
            strTitle = strTitle == "" ? "ALL" : strTitle;

            xls.Open(MapPath(strFilePath));
            UpdateProgressBar(11);
            using (FlexCelReport fr = new FlexCelReport())
            {

                DataSet ds = new DataSet();
                
                // Malaysia, Indonesia and the btnNew path use the reportUtil-based loader; other
                // countries use LoadData with the page fields.
                if (EPayrollSession.Country == "MALAYSIA" || btnNew == "T" || EPayrollSession.Country == "INDONESIA")
                    ds = LoadData_Zenririo();
                else
                    ds = LoadData();

                // A database error recorded during loading is raised here, so ExportReport or
                // GenerateReportToFolder shows it in a message box.
                if (DbConn.ErrMsg != "")
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // Rows with blank group keys send the user to the error log page instead of
                // filling the template.
                if (CheckError())
                {
                    Response.Redirect("ErrorLogReport.aspx");
                }
                else
                {
                    fr.AddTable(ds);
                    fr.SetValue("CompanyName", GetCompanyName());
                    // Example: periods 202401 and 202406 give "FROM PERIOD 202401 TO 202406".
                    fr.SetValue("MonthAndYear", "FROM PERIOD " + strPeriodFrom + " TO " + strPeriodTo);
                    fr.SetValue("Month", strMonth);
                    fr.SetValue("Days", DateTime.Now.Day.ToString());
                    fr.SetValue("Months", DateTime.Now.Month.ToString());
                    fr.SetValue("Years", DateTime.Now.Year.ToString());
                    fr.SetValue("Time", DateTime.Now.ToLongTimeString());
                    // Cost centre is shown with the dropdown spelling COSTCENTRE again; any other
                    // key passes through unchanged.
                    fr.SetValue("Groupby1", strGroupBy1 == "COSTCENTER" ? "COSTCENTRE" : strGroupBy1);
                    fr.SetValue("Groupby2", strGroupBy2 == "COSTCENTER" ? "COSTCENTRE" : strGroupBy2);
                    fr.SetValue("Query", strTitle);
                    fr.SetValue("QueryString", "From " + strEmpNoFrom + " To " + strEmpNoTo);
                    if (EPayrollSession.Customize_Company == "STE")
                    {
                        fr.SetValue("HeaderMSO", "TALMS");
                    }
                    else
                        fr.SetValue("HeaderMSO", "MSO");
                    fr.SetValue("UserId", sUserId);
                    // Only Malaysia templates receive SortBy, which lists the chosen order column
                    // first and the other second.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        if (ddlOrderBy.SelectedValue.ToString() == "EMP_NAME")
                        {
                            fr.SetValue("SortBy", "EMP_NAME;EMP_NO;");
                        }
                        else
                        {
                            fr.SetValue("SortBy", "EMP_NO;EMP_NAME;");
                        }
                    }

                    // Paging is "P" when chkboxGroup is ticked and empty otherwise;
                    // btnPreview_Click stores the same choice as PageFlag.
                    string sortby = chkboxGroup.Checked ? "1" : "0";
                    if (sortby == "0")
                        fr.SetValue("Paging", "");
                    else
                        fr.SetValue("Paging", "P");
                    fr.SetValue("MESSAGES", FooterMsg.ADDFooterMessage());
                    fr.Run(xls);
                }

                return xls;
            }
            
        }



        /// <summary>
        /// Both periods are read from the item text as yyyyMM. Example: 202302 to 202401 gives
        /// (2024 - 2023) * 12 + 1 - 2 = 11 and passes; 202301 to 202401 gives 12 and is refused
        /// with an alert.
        /// </summary>
        protected bool Check()
        {
            Difference = ((ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(0, 4).ToInt() - ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(0, 4).ToInt()) * 12 + ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(4, 2).ToInt() - ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2).ToInt());
            if (Difference > 11)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two period range is more than 12 months. Please re-select again!')</script>");
                return false;
            }
            else if ((ddlPeriodTo.SelectedItem.Text.ToString().Trim().ToInt() - ddlPeriodFrom.SelectedItem.Text.ToString().Trim().ToInt()) < 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period From cannot be greater than Period To. Please select proper period range again.", false, null);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Scans only for Malaysia or btnNew with a first grouping. Every loaded table except
        /// SUMTABLE, COMTOTAL, ADTOTAL, EMPCOUNT and ADTABLE is searched for rows whose group key
        /// is blank. When any are found, the distinct hits go into Session["dsError"] as table
        /// Result, and the method returns true.
        /// </summary>
        private bool CheckError()
        {
            bool blnReturn = false;
            DataTable dt = new DataTable();
            dt.Columns.Add("TableName");
            dt.Columns.Add("EMP_NO");
            dt.Columns.Add("GB1");
            dt.Columns.Add("GB2");

            if (EPayrollSession.Country == "MALAYSIA" || btnNew == "T")
            {
                if (!string.IsNullOrEmpty(strGroupBy1) == true)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables.Count; i++)
                    {
                        if (DbConn.dbDataSet.Tables[i].TableName == "SUMTABLE" || DbConn.dbDataSet.Tables[i].TableName == "COMTOTAL" || DbConn.dbDataSet.Tables[i].TableName == "ADTOTAL" || DbConn.dbDataSet.Tables[i].TableName == "EMPCOUNT" || DbConn.dbDataSet.Tables[i].TableName == "ADTABLE")
                        {}
                        else if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                        {
                            DataRow[] dr = null;
                            if (string.IsNullOrEmpty(reportUtil.GroupBy2))
                                dr = DbConn.dbDataSet.Tables[i].Select(DbConn.dbDataSet.Tables[i].Columns.Contains("GB1") ? "GB1=''" : "");
                            else
                                dr = DbConn.dbDataSet.Tables[i].Select(DbConn.dbDataSet.Tables[i].Columns.Contains("GB2") ? "GB1='' OR GB2=''" : "GB1=''");

                            if (dr.Length > 0)
                            {
                                for (int j = 0; j < dr.Length; j++)
                                {
                                    DataRow rNew = dt.NewRow();
                                    rNew["TableName"] = DbConn.dbDataSet.Tables[i].TableName;
                                    // Columns that a table lacks are logged as empty strings, so
                                    // every logged row has all four fields.
                                    rNew["EMP_NO"] = DbConn.dbDataSet.Tables[i].Columns.Contains("EMP_NO") ? dr[j]["EMP_NO"] : "";
                                    rNew["GB1"] = DbConn.dbDataSet.Tables[i].Columns.Contains("GB1") ? dr[j]["GB1"] : "";
                                    rNew["GB2"] = DbConn.dbDataSet.Tables[i].Columns.Contains("GB2") ? dr[j]["GB2"] : "";
                                    dt.Rows.Add(rNew);
                                }
                            }
                        }
                    }
                }

            }

            if (dt.Rows.Count > 0)
            {
                DataSet CheckErrorDs = new DataSet();
                DataView idView = dt.DefaultView;
                // ToTable(true) keeps one row per distinct combination, so repeated hits for the
                // same table, employee and keys are logged once.
                DataTable dtErrorLog = idView.ToTable(true);
                dtErrorLog.TableName = "Result";
                CheckErrorDs.Tables.Add(dtErrorLog);
                Session["dsError"] = CheckErrorDs;
                blnReturn = true;
            }
            else
                blnReturn = false;

            return blnReturn;
        }

        /// <summary>
        /// Loads the report tables into DbConn.dbDataSet through YTDDtlAdapterNew, picking loaders
        /// by grouping, and returns null as soon as one loader reports failure. GetPageValue must
        /// have filled the fields first.
        /// </summary>
        private DataSet LoadData()
        {
            UpdateProgressBar(12);
            OpenDB();
            DbConn.Timeout = 0;
            PayrollProfileItem criteria = new PayrollProfileItem();
            criteria.EmpNoFrom = strEmpNoFrom;
            criteria.EmpNoTo = strEmpNoTo;
            // Uses the employee list saved by empddlDatabinding when the session holds one;
            // otherwise the criteria keep their default list.
            criteria.EmployeeList = criteria.EmployeeList = Session["YTDEmployeeList"] != null ? (List<ListItem>)Session["YTDEmployeeList"] : criteria.EmployeeList;
            criteria.Period = strPeriodFrom;
            criteria.Period2 = strPeriodTo;
            criteria.CurrentPeriod = LoginSession.Period.Trim();
            // In the export handlers, GetPageValue_Zenririo runs after GetPageValue, so the value
            // read here is the comma-joined form.
            criteria.Cycle = strCycle;
            // COSTCENTER becomes the column name COST_CENTRE; other grouping keys pass through as
            // they are.
            criteria.GB1 = strGroupBy1 == "COSTCENTER" ? "COST_CENTRE" : strGroupBy1;
            criteria.GB2 = strGroupBy2 == "COSTCENTER" ? "COST_CENTRE" : strGroupBy2;
            criteria.DepFromTo = EMSGlobal.SetFromToQuery(ddlDepartmentFrom, ddlDepartmentTo);
            criteria.CstFromTo = EMSGlobal.SetFromToQuery(ddlCostCentreFrom, ddlCostCentreTo);
            // Combines the employee, department and cost-centre ranges with the access query into
            // one employee filter.
            criteria.EmployeeIn = ReportEngine.GetEmployeeInQuery(criteria.EmpNoFrom, criteria.EmpNoTo, criteria.DepFromTo, criteria.CstFromTo, query);
            criteria.isNonPayrollItem = chkIncludeNonPayroll.Checked ? "1" : "0";
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                criteria.GB1 = strGroupBy2;
                criteria.GB2 = strGroupBy1;
            }
            UpdateProgressBar(13);
            // No grouping: load employees, then transactions with their summary tables, two bank
            // transaction tables named CASHTYPE and CASHTYPE1, and headcounts per period.
            if (strGroupBy1 == "" && strGroupBy2 == "")
            {

                if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, criteria, "EMPTABLE"))
                    return null;
                UpdateProgressBar(30);
                if (!adpPayRoll.OpenTrxTableByFilter(ref DbConn, false, criteria, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                    return null;
                UpdateProgressBar(45);
                if (!adpPayRoll.OpenBankTrxTable(ref DbConn, false, criteria, "CASHTYPE"))
                    return null;
                UpdateProgressBar(60);
                if (!adpPayRoll.OpenBankTrxTable(ref DbConn, false, criteria, "CASHTYPE1"))
                    return null;

                UpdateProgressBar(75);
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, criteria, "EMPCOUNT"))
                    return null;
                UpdateProgressBar(85);

                // Marks for deletion each employee with no transaction row. Doubling any
                // apostrophe keeps an employee number from ending the filter string early.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] dr2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (dr2.Length == 0)
                    {
                        dr.Delete();
                    }
                }
            }

            // One grouping: the GB1 loaders are used, and the second bank table is loaded as
            // PAYTABLE instead of CASHTYPE1.
            if (strGroupBy1 != "" && strGroupBy2 == "")
            {
                    if (!adpPayRoll.OpenEmpTableByGB1(ref DbConn, false, criteria, "EMPTABLE"))
                        return null;
                    UpdateProgressBar(30);
                    if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, criteria, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                        return null;
                    UpdateProgressBar(45);
                    if (!adpPayRoll.OpenBankTrxTable(ref DbConn, false, criteria, "CASHTYPE"))
                        return null;
                    UpdateProgressBar(60);
                    if (!adpPayRoll.OpenBankTrxTablebyGB1(ref DbConn, false, criteria, "PAYTABLE"))
                        return null;

                    UpdateProgressBar(75);
                    if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, criteria, "EMPCOUNT"))
                        return null;

                    UpdateProgressBar(85);
                    // An employee is kept only if some transaction row matches both its number and
                    // its group key.
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                    {
                        DataRow[] dr2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim() + "' and GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "'");
                        if (dr2.Length == 0)
                        {
                            dr.Delete();
                        }
                    }
            }

            // Same loaders and pruning as the one-grouping branch, for the case where only the
            // second grouping is set.
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                    if (!adpPayRoll.OpenEmpTableByGB1(ref DbConn, false, criteria, "EMPTABLE"))
                        return null;
                    UpdateProgressBar(30);
                    if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, criteria, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                        return null;
                    UpdateProgressBar(45);
                    if (!adpPayRoll.OpenBankTrxTable(ref DbConn, false, criteria, "CASHTYPE"))
                        return null;
                    UpdateProgressBar(60);
                    if (!adpPayRoll.OpenBankTrxTablebyGB1(ref DbConn, false, criteria, "PAYTABLE"))
                        return null;

                    UpdateProgressBar(75);
                    if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, criteria, "EMPCOUNT"))
                        return null;
                    UpdateProgressBar(85);
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                    {
                        DataRow[] dr2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim() + "' and GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "'");
                        if (dr2.Length == 0)
                        {
                            dr.Delete();
                        }
                    }
            }

            // Two groupings: the GB2 loaders are used, and pruning matches the employee number and
            // both group keys.
            if (strGroupBy1 != "" && strGroupBy2 != "")
            {
                    UpdateProgressBar(14);

                    if (!adpPayRoll.OpenEmpTableByGB2(ref DbConn, false, criteria, "EMPTABLE"))
                        return null;
                    UpdateProgressBar(30);

                    if (!adpPayRoll.OpenTrxTableByGB2(ref DbConn, false, criteria, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
                        return null;
                    UpdateProgressBar(45);

                    if (!adpPayRoll.OpenBankTrxTable(ref DbConn, false, criteria, "CASHTYPE"))
                        return null;
                    UpdateProgressBar(60);

                    if (!adpPayRoll.OpenBankTrxTablebyGB1(ref DbConn, false, criteria, "PAYTABLE"))
                        return null;

                    UpdateProgressBar(75);
                    if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, criteria, "EMPCOUNT"))
                        return null;
                    UpdateProgressBar(85);
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                    {
                        DataRow[] dr2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim() + "' and GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "'");
                        if (dr2.Length == 0)
                        {
                            dr.Delete();
                        }
                    }
            }
            UpdateProgressBar(90);
            CloseDB();
            // AcceptChanges removes the rows marked by Delete, so the template sees only employees
            // who have transactions.
            DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Builds reportUtil and refreshes query for LoadData_Zenririo and
        /// GetGenerateFilename_ZENRIRIO. It reads strGroupBy1 and strGroupBy2, so GetPageValue must
        /// run first.
        /// </summary>
        private void GetPageValue_Zenririo()
        {
            List<ListItem> empilist = Session["YTDEmployeeList"] != null ? (List<ListItem>)Session["YTDEmployeeList"] : new List<ListItem>();
            reportUtil = new ReportUtility();
            reportUtil.PeriodFrom = ddlPeriodFrom.SelectedItem.Text;
            reportUtil.PeriodTo = ddlPeriodTo.SelectedItem.Text;
            reportUtil.EmpFrom = ddlFromEmployee.SelectedValue;
            reportUtil.EmpTo = ddlToEmployee.SelectedValue;
            // The employee filter comes from the saved dropdown list narrowed to the From and To
            // values; without a session list an empty list is passed.
            reportUtil.EmpIn = ReportEngine.GetEmployeeListQueryString(empilist, reportUtil.EmpFrom.Trim(), reportUtil.EmpTo.Trim());

            string strTemp = "";
            // Resets strCycle and rebuilds it comma-joined, replacing the quoted form left by
            // GetPageValue. Example: cycles 1 and 2 give "1,2," and then "1,2"; Full month gives
            // every cycle code.
            strCycle = "";
            if (ckbFullMonth.Checked)
                strCycle = "E,M,S,B,1,2,3,4,5";
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                {
                    if (ckbCycle1.Items[i].Selected)
                    {
                        strTemp = ckbCycle1.Items[i].Value.ToString() + ",";
                        strCycle += strTemp;
                    }
                }
                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                {
                    if (ckbCycle2.Items[j].Selected)
                    {
                        strTemp = ckbCycle2.Items[j].Value.ToString() + ",";
                        strCycle += strTemp;
                    }
                }
                if (strCycle.Length > 1)
                    strCycle = strCycle.Substring(0, strCycle.Length - 1);
            }
            reportUtil.Cycle = strCycle;
            // Example: COSTCENTRE becomes COSTCENTER and then category CST; an empty dropdown
            // value stays empty.
            reportUtil.CAT1 = GetCategory(ddlGroupby1.SelectedItem.Value.ToString().Trim() == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby1.SelectedItem.Value.ToString().Trim());
            reportUtil.CAT2 = GetCategory(ddlGroupby2.SelectedItem.Value.ToString().Trim() == "COSTCENTRE" ? "COSTCENTER" : ddlGroupby2.SelectedItem.Value.ToString().Trim());

            // Example: strGroupBy1 COSTCENTER gives GroupBy1 "EMPSERV.COST_CENTRE", and DEPARTMENT
            // gives "EMPSERV.DEPARTMENT".
            if (!string.IsNullOrEmpty(ddlGroupby1.SelectedItem.Value.ToString().Trim()))
                reportUtil.GroupBy1 = "EMPSERV." + (strGroupBy1 == "COSTCENTER" ? "COST_CENTRE" : strGroupBy1);

            if (!string.IsNullOrEmpty(ddlGroupby2.SelectedItem.Value.ToString().Trim()))
                reportUtil.GroupBy2 = "EMPSERV." + (strGroupBy2 == "COSTCENTER" ? "COST_CENTRE" : strGroupBy2);

            // A lone second grouping moves to the first slot together with its category, matching
            // what GetPageValue does with the fields.
            if (string.IsNullOrEmpty(ddlGroupby1.SelectedItem.Value.ToString().Trim()) && !string.IsNullOrEmpty(ddlGroupby2.SelectedItem.Value.ToString().Trim()))
            {
                reportUtil.GroupBy1 = reportUtil.GroupBy2;
                reportUtil.CAT1 = reportUtil.CAT2;
                reportUtil.GroupBy2 = string.Empty;
                reportUtil.CAT2 = string.Empty;
            }
            reportUtil.OrderBy = ddlOrderBy.SelectedValue;

            reportUtil.IsNonPayItem = chkIncludeNonPayroll.Checked ? "1" : "0";
            // The query's access filters are rebuilt the same way as in Page_Load, with the wage
            // filter placed on WQuery.
            query.WQuery = ReportEngine.HideWage();
            query.XQuery = EPayrollSession.XQuery;
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
            {
                {"EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"}
            });
        }

        /// <summary>
        /// Maps grouping names to category codes: DEPARTMENT to DEP, COSTCENTER to CST, CATEGORY to
        /// CAT and COMPANY to COM. Any other value, including an empty one, is returned unchanged.
        /// </summary>
        private string GetCategory(string Value)
        {
            switch (Value)
            {
                case "DEPARTMENT":
                    Value = "DEP";
                    break;
                case "COSTCENTER":
                    Value = "CST";
                    break;
                case "CATEGORY":
                    Value = "CAT";
                    break;
                case "COMPANY":
                    Value = "COM";
                    break;
            }
            return Value;
        }

        /// <summary>
        /// Loads the YTD tables through a new adapter driven by reportUtil and query, so
        /// GetPageValue_Zenririo must run first. On failure it closes the connection and returns
        /// null.
        /// </summary>
        private DataSet LoadData_Zenririo()
        {
            YTDDtlAdapterNew defaultadp = new YTDDtlAdapterNew();
            // Same multi-currency rule as Page_Load, set on this separate adapter instance.
            defaultadp.MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper((EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi") && (!(EPayrollSession.sMultiCurrencyFollowLocalAmt == "1")));

            OpenDB();
            if (!defaultadp.GetYTD(ref DbConn, reportUtil, query, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL"))
            {
                CloseDB();
                return null;
            }
            #region Set Manual code
            // Pay-code replacement runs on TRXTABLE for earnings and then deductions, while the
            // connection is still open.
            PAYCODE_REPLACE("TRXTABLE", "EARNING", false);
            PAYCODE_REPLACE("TRXTABLE", "DEDUCTION", false);
            #endregion
            CloseDB();
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Builds the report and writes it straight into the response as Payroll.pdf or
        /// Payroll.xlsx; any format other than PDF gives xlsx. Failures are caught and shown in a
        /// message box rather than passed on.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat)
        {
            try
            {
                ExcelFile xls = CreateReport();
                if (xls != null)
                {
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        string strFilePath = GetGenerateFilename();
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                {
                                    using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                                    {

                                        TPaperSize pp = FlexCel.Core.TPaperSize.A4_Rotated;
                                        // Rows are autofitted, then the sheet is exported on
                                        // landscape A4 with every font replaced through FlexCel's
                                        // font mapping.
                                        xls.AutofitRowsOnWorkbook(true, false, 1);
                                        pdfExport.PageSize = new TPaperDimensions(pp);
                                        pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                        // FlexCel sheet indexes start at 1, so this exports the
                                        // first sheet.
                                        xls.ActiveSheet = 1;
                                        pdfExport.Workbook = xls;
                                        pdfExport.BeginExport(memStream);
                                        pdfExport.ExportSheet();
                                        pdfExport.EndExport();

                                        // The stream is rewound after writing; ToArray copies the
                                        // whole buffer either way.
                                        memStream.Position = 0;
                                        Response.Clear();
                                        Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.pdf");
                                        Response.AddHeader("Content-Length", memStream.Length.ToString());
                                        Response.ContentEncoding = UTF8Encoding.UTF8;
                                        Response.ContentType = "application/pdf";
                                        Response.BinaryWrite(memStream.ToArray());
                                        // The fileDownloadToken cookie carries the hidden
                                        // TokenValue field's value back with the file.
                                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                        Response.Flush();
                                        // Response.End stops page processing after the file, so no
                                        // page markup follows it in the response.
                                        Response.End();
                                    }
                                }
                                break;
                            case ReportFormat.Excel:
                            default:
                                {
                                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                    xls.Save(memStream, TFileFormats.Xlsx);
                                    memStream.Position = 0;
                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.xlsx");
                                    Response.AddHeader("Content-Length", memStream.Length.ToString());
                                    Response.ContentEncoding = UTF8Encoding.UTF8;
                                    Response.ContentType = "application/ms-excel";
                                    Response.BinaryWrite(memStream.ToArray());
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.Flush();
                                    Response.End();
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Memory exhaustion is recognised from the exception text, and path access errors
                // from "access to the path" in the message. Otherwise DbConn.ErrMsg is shown when
                // set, and the exception message when not.
                if (err.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the employee(s) range!", false, null);
                }
                else if (err.Message.ToLower().Contains("access to the path"))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", true, err);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Error, string.IsNullOrEmpty(DbConn.ErrMsg) ? err.Message : DbConn.ErrMsg, true, err);
            }
        }

        /// <summary>
        /// Checks the period range, then reads the filters in the order CreateReport needs:
        /// GetPageValue before GetPageValue_Zenririo.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                    return;
                }
                GetPageValue();
                GetPageValue_Zenririo();
                ExportReport(ReportFormat.PDF);
            }
        }

        /// <summary>
        /// Same sequence as btnExportToPDF_Click, producing xlsx output.
        /// </summary>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                    return;
                }
                GetPageValue();
                GetPageValue_Zenririo();
                ExportReport(ReportFormat.Excel);

            }
        }

        /// <summary>
        /// Exports PDF with btnNew set to "T". That selects the _ZENRIRIO templates,
        /// LoadData_Zenririo and the blank-group scan in CheckError. Check is not called on this
        /// path.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                return;
            }
            GetPageValue();
            GetPageValue_Zenririo();
            // btnNew must be set before ExportReport, because CreateReport and CheckError read it.
            btnNew = "T";
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Builds the report and saves it as .pdf or .xlsx under a new GUID name in a per-company
        /// temp folder, then stores the full path for btnHiddenLoadReport. A null workbook shows
        /// the database error or "No Data." instead.
        /// </summary>
        public void GenerateReportToFolder(ReportFormat reportFormat)
        {
            
            try
            {
                ExcelFile xls = null;
                UpdateProgressBar(4);
                xls = CreateReport();
                if (xls != null)
                {
                    string sGuid = Guid.NewGuid().ToString();
                    string outFile = "ytdDetail_" + sGuid;
                    // Example: company code abc gives
                    // ~/ePayroll/Upload/ReportFlex/TempYtdDetail/ABC/, because the code is
                    // upper-cased and trimmed.
                    string sPath = Server.MapPath("~/ePayroll/Upload/ReportFlex/TempYtdDetail/" + EPayrollSession.SCompanyCode.ToUpper().ToString().Trim() + "/");
                    outFile = reportFormat == ReportFormat.PDF ? outFile + ".pdf" : outFile + ".xlsx";
                    string fullPath = Path.Combine(sPath, outFile);

                    // The company folder is created on first use.
                    if (!System.IO.Directory.Exists(sPath))
                        System.IO.Directory.CreateDirectory(sPath);

                    // A GUID name makes a clash unlikely; any file already at the path is removed
                    // first.
                    if (System.IO.File.Exists(fullPath))
                        System.IO.File.Delete(fullPath);

                    using (MemoryStream memStream = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.PDF:
                                {
                                    using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                                    {
                                        TPaperSize pp = FlexCel.Core.TPaperSize.A4_Rotated;
                                        pdfExport.PageSize = new TPaperDimensions(pp);
                                        pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                                        xls.ActiveSheet = 1;
                                        pdfExport.Workbook = xls;
                                        pdfExport.BeginExport(memStream);
                                        pdfExport.ExportSheet();
                                        pdfExport.EndExport();
                                        memStream.Position = 0;
                                        System.IO.File.WriteAllBytes(fullPath, memStream.ToArray());

                                    }
                                }
                                break;
                            case ReportFormat.Excel:
                            default:
                                {
                                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                    xls.Save(memStream, TFileFormats.Xlsx);
                                    memStream.Position = 0;
                                    System.IO.File.WriteAllBytes(fullPath, memStream.ToArray());
                                }
                                break;
                        }
                        
                        // The session key is per user, so a later export replaces the path of an
                        // earlier one that has not yet been downloaded.
                        Session["ytdDetail_" + sUserId] = fullPath;
                        
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Info, "No Data.", false, null);
                    }
                }
            }
            catch (Exception err)
            {
                // Same error mapping as ExportReport; the out-of-memory case returns right after
                // its message.
                if (err.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "The Data Size is too large, please shorten the employee(s) range!", false, null);
                    return;
                }
                
                if (err.Message.ToLower().Contains("access to the path"))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Invalid file path for template!", true, err);
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Error, string.IsNullOrEmpty(DbConn.ErrMsg) ? err.Message : DbConn.ErrMsg, true, err);
            }
        }

        /// <summary>
        /// Runs the async export inside the EO progress task. textEOTaskType "EXCEL" selects xlsx,
        /// and anything else selects PDF. It clears this user's previous file path and message,
        /// keeps eo so UpdateProgressBar can report, and finishes at 100.
        /// </summary>
        protected void ProgressBar1_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            YTDDetailReportIndex.ReportFormat reportFormat = YTDDetailReportIndex.ReportFormat.PDF;
            if (textEOTaskType.Text.Trim() == "EXCEL")
            {
                reportFormat = YTDDetailReportIndex.ReportFormat.Excel;
            }
                
            
            eo = e;
            Session["ytdDetail_" + sUserId] = null;
            Session["ytdDetail_Msg_" + sUserId] = null;
            Session["ytdDetail_Msg_Log" + sUserId] = "TRUE";
            e.UpdateProgress(0);
            GenerateAsyncReport(reportFormat);

            eo = null;
            e.UpdateProgress(100);
        }

        /// <summary>
        /// Checks the period range and reads the filters like the direct export handlers, reporting
        /// steps 1 to 3. GenerateReportToFolder then continues from 4.
        /// </summary>
        protected void GenerateAsyncReport(YTDDetailReportIndex.ReportFormat reportFormat)
        {
            if (Check())
            {
                if (strGroupBy1 != "" && strGroupBy2 != "" && strGroupBy1 == strGroupBy2)
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two [Group By] fields are same!Retry!')</script>");
                    return;
                }
                UpdateProgressBar(1);

                GetPageValue();
                UpdateProgressBar(2);

                GetPageValue_Zenririo();
                UpdateProgressBar(3);

                GenerateReportToFolder(reportFormat);
            }
        }

        /// <summary>
        /// Delivers the file saved by the progress task. A stored message for this user is thrown
        /// as an exception instead. The file is read into memory and deleted before streaming, so
        /// each saved report downloads once.
        /// </summary>
        protected void btnHiddenLoadReport_Click(object sender, EventArgs e)
        {
            
            String Filename = "";
            
            if (Session["ytdDetail_Msg_" + sUserId] != null)
            {
                string ErrorMessage = Session["ytdDetail_Msg_" + sUserId].ToString();
                throw new Exception(ErrorMessage);
            }
            
            Filename = "";
            if (Session["ytdDetail_" + sUserId] != null)
                Filename = Session["ytdDetail_" + sUserId].ToString();
            byte[] fileBytes = System.IO.File.ReadAllBytes(Filename);

            System.IO.File.Delete(Filename);

            // The file extension chooses the headers: PDF, zip or, for anything else, xlsx.
            if (Filename.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();

                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.pdf");
                Response.AddHeader("Content-Length", fileBytes.Length.ToString());
                Response.ContentEncoding = UTF8Encoding.UTF8;
                Response.ContentType = "application/pdf";
                Response.BinaryWrite(fileBytes.ToArray());
                Response.Flush();
                Response.End();
            }
            else if (Filename.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                Response.Clear();
                Response.ContentType = "application/zip";

                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.zip");

                Response.Buffer = true;
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.BinaryWrite(fileBytes.ToArray());
                Response.Flush();
                Response.End();
            }
            else
            {
                Response.Clear();

                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.AddHeader("Content-Disposition", "attachment; filename=Payroll.xlsx");
                Response.AddHeader("Content-Length", fileBytes.Length.ToString());
                Response.ContentEncoding = UTF8Encoding.UTF8;
                Response.ContentType = "application/ms-excel";
                Response.BinaryWrite(fileBytes.ToArray());
                Response.Flush();
                Response.End();
            }
        }

        /// <summary>
        /// Reports progress only when status polling is on; eo must then be set, which is the case
        /// inside ProgressBar1_RunTask.
        /// </summary>
        protected void UpdateProgressBar(int progress)
        {
            if (GetRptStatusPooling())
                eo.UpdateProgress(progress);
        }

        /// <summary>
        /// Reads rpt_status_polling from the ePayroll setup once per request and caches it; only
        /// "1" turns polling on.
        /// </summary>
        protected bool GetRptStatusPooling()
        {
            if (isRptStatusPooling != null)
            {
                return (bool)isRptStatusPooling;
            }
            else
            {
                if (Base_Obj.LoadSetupParam("rpt_status_polling", "ePayroll") == "1")
                    isRptStatusPooling = true;
                else
                    isRptStatusPooling = false;
                return (bool)isRptStatusPooling;
            }
        }

        /// <summary>
        /// Output format for the exports; their switches treat any value other than PDF as Excel.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
    }
}
