/*
 * Collects filter choices for a payroll variance report that compares two pay periods. It either
 * hands them to a separate preview page through session, or builds an Excel or PDF file in the
 * same request. For an export, a button handler validates the input and GetValue copies the
 * selections into instance fields. ExportReport then calls CreateReport, which picks a template by
 * print option and layout, restyles it with Aspose.Cells, fills it from LoadData's DataSet with a
 * FlexCelReport and streams the result. LoadData runs one query path per print option, and the
 * template tags find its tables by name. Every later step reads the fields GetValue fills, so
 * GetValue must run first in the same request.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.UserControls;
using Lorrerex.WebUtil;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Data;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using AjaxControlToolkit;
using Aspose.Cells;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Templates: upload\reportflex\PaymentVarianceReport_xxx.xls
    /// 
    /// Represents a web page (UI) for selecting filtering conditions to generate a payment variance report.
    /// </summary>
    public class PaymentVarianceIndex : EPayrollBasePage
    {
        /// <summary>
        /// Selects the output branch in ExportReport. Excel saves the filled workbook as an .xlsx
        /// download. PDF renders the same workbook through FlexCel's PDF export onto an A4 page.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1, 
            PDF = 2
        }

        #region Controls

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected UpdatePanel UpdatePanel;
        protected HtmlInputHidden TokenValue;
        protected ScriptManager ScriptManager;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel2;
        protected Label lblCompany;
        /// <summary>
        /// Shown only when the IS_FILTER_COMPANY setup parameter is "1". Its value then scopes the
        /// employee list and replaces the session company in the data query, and both export
        /// handlers require it to be non-empty.
        /// </summary>
        protected CustomDropDown.ePayrollDropDown ddlCompany;
        protected Label lblPeriodFrom;
        /// <summary>
        /// Bounds of the period range. Both lists are filled from the login year and the year
        /// before, and a change to either one rebinds the employee list.
        /// </summary>
        protected DropDownList ddlPeriodFrom;
        protected Label Label2;
        protected DropDownList ddlPeriodTo;
        protected Label Label3;
        /// <summary>
        /// Multi-select of employees whose Value is a comma-delimited string of employee numbers.
        /// An empty Value is switched to all checked with ClickOnCheckAll before it is used.
        /// </summary>
        protected MultiSelectDropDownList mtsddlEmployee;
        protected HtmlTableCell lblFS;
        protected Label lblFontSize;
        protected HtmlTableCell ddlFS;
        protected DropDownList ddlFontSize;
        protected Label lblReportType;
        /// <summary>
        /// Layout choice. "L" selects the landscape template set, and "P" gives a portrait A4 PDF
        /// and adds department and occupation to the employee header table. "L2" matters only for
        /// one customized wage template and otherwise follows the portrait templates.
        /// </summary>
        protected DropDownList ddlReportFormat;
        protected Label Label5;
        protected MultiSelectDropDownList mtsddlDepartment;
        protected Label lblCurrency;
        protected DropDownList ddlCurrency;
        protected Panel Panel3;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Panel Panel1;
        /// <summary>
        /// Its value becomes sPrintOption, which drives the template, the restyling and the data
        /// path. E is the employee summary, C the company summary, Y the company summary with all
        /// pay codes, D department, S salary and HC head count. Any other value takes the "A"
        /// layout.
        /// </summary>
        protected RadioButtonList radioBLPrintBy;
        /// <summary>
        /// Parsed as an int by LoadData. In the salary and "A" paths, 0 sorts by employee number
        /// and 1 by name. In the employee path, 1 sorts by name and any other value by number.
        /// </summary>
        protected DropDownList ddlSortBy;
        /// <summary>
        /// This checkbox and the next two are saved to session as "1" or "0" each time a report is
        /// filled. Page_Load restores them on the next first load.
        /// </summary>
        protected CheckBox chkZeroVari;
        protected CheckBox chkLeaveInfo;
        protected CheckBox chkShowTotal;
        protected CheckBox chkNewPageByEmp;
        protected Button btnPreview;
        protected Button btnNewPDF;
        protected Button btnNewExcel;
        protected Button btnFakeEmpSearch;
        protected ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label1;

        #endregion

        #region Member Variables

        /// <summary>
        /// Adapter for most LoadData queries. After each call the code reads the filled tables from
        /// DbConn.dbDataSet and checks DbConn.ErrMsg for a non-empty error text.
        /// </summary>
        PayHisVarianceAdapter adpPayhisVariance = new PayHisVarianceAdapter();
        /// <summary>
        /// Supplies the footer text that FooterMessage writes into one customized company's salary
        /// report.
        /// </summary>
        ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();
        /// <summary>
        /// False for each new page instance. Both export handlers set it to true before
        /// ExportReport runs. It then selects the newer template variants and adapter calls, and it
        /// skips the zero-variance pruning at the end of LoadData.
        /// </summary>
        private bool New_Function = false;

        /// <summary>
        /// Filled by GetValue from radioBLPrintBy and empty until then. GetGenerateFilename,
        /// CreateReport, LoadData and ExportReport all depend on GetValue having run earlier in the
        /// same request.
        /// </summary>
        string sPrintOption = string.Empty;
        string sEmpNoFromTo=string.Empty; //comma (,) delimited
        /// <summary>
        /// GetValue fills it with exactly two entries that have only Value set. CreateReport and
        /// LoadData read index 0 as the from period and index 1 as the to period.
        /// </summary>
        List<Period> sPeriodList = new List<Period>(); //period from & to
        /// <summary>
        /// LoadData changes the commas to "','" separators before passing it to the
        /// department-scoped queries.
        /// </summary>
        string sDeptFromTo=string.Empty; //comma (,) delimited
        string sMultiCurrency = string.Empty;

        EmployeeBALClient employeeBAL;
        PeriodBALClient periodBAL;
        CodeBALClient codeBAL;
        EmpServBALClient empServBAL;
        CompanyBALClient companyBAL;
        /// <summary>
        /// Fetched on every load and passed to each service call. The button handlers can use it
        /// because ASP.NET runs Page_Load before postback event handlers.
        /// </summary>
        AccessToken accessToken;

        /// <summary>
        /// Selected pay cycles. GetValue builds it with "','" separators, while GetCycle builds a
        /// comma list for the preview. Both append to the current value, which starts empty because
        /// every request gets a new page instance.
        /// </summary>
        protected String strCycle = string.Empty;
        /// <summary>
        /// Texts of the selected cycles joined by "/", or "Full Month". CreateReport passes it to
        /// the template as Month.
        /// </summary>
        protected String strMonth = string.Empty;
        /// <summary>
        /// First and last day of the login year. Their only use is as the date bounds of the
        /// employee range fill in empddlDatabinding_COM.
        /// </summary>
        DateTime FromDate;
        DateTime ToDate;
        int year = 0;
        /// <summary>
        /// Rebuilt on every load from the session tokens. getEmployeeData adds company and period
        /// filters to this shared object before the employee lookup, and BindCompany and GetEmpList
        /// read it as well.
        /// </summary>
        Query query;

        /// <summary>
        /// Created with new in code rather than declared among the page controls above. These six
        /// lists only hold the from/to ranges that the company summary path of LoadData reads when
        /// New_Function is false.
        /// </summary>
        DropDownList ddlFromEmployee = new DropDownList();
        DropDownList ddlToEmployee = new DropDownList();
        DropDownList ddlCostcentreFrom = new DropDownList();
        DropDownList ddlCostcentreTo = new DropDownList();
        DropDownList ddlDepFrom = new DropDownList();
        DropDownList ddlDepTo = new DropDownList();

        EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// True when the session currency mode, trimmed and lower-cased, equals "multi". Only the
        /// salary template receives it.
        /// </summary>
        bool isMultiCurrency; //For multi currency.

        #endregion

        #region Page Events

        /// <summary>
        /// Runs on every request. It rebuilds the year, query, token and control visibility that
        /// the event handlers depend on. On first load only, it fills the dropdowns, picks default
        /// periods and cycles, and restores the saved checkbox states.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Variable Initialization
            year = Convert.ToInt16((Session["LoginToken"] as Lorrerex.WebUtil.LoginToken).Year);
            // FromDate and ToDate span the first to the last day of the login year taken from the
            // login token.
            FromDate = Convert.ToDateTime("01/01/" + year);
            ToDate = Convert.ToDateTime("31/12/" + year);
            // The event handlers can rely on accessToken and query because these are rebuilt here
            // before any postback handler runs.
            accessToken = GetAccessToken();
            query = new Query();
            query.UQuery = adtEmsGlobal.EmsGlobalQuery();
            query.XQuery = (Session["EPayrollToken"] as EPayrollToken).XQuery;
            query.WageQuery = (Session["EPayrollToken"] as EPayrollToken).SIsWageHIde; 
            isMultiCurrency = (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi");
            #endregion

            #region Just For Header Drop Down List Design
            Core.BaseAdapter ba = new Core.BaseAdapter();
            // The company filter is a system setting. getEmployeeData, LoadData and both export
            // handlers repeat the same check, so they agree on whether ddlCompany takes part.
            if (ba.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                lblCompany.Visible = true;
                ddlCompany.Visible = true;
            }
            else
            {
                lblCompany.Visible = false;
                ddlCompany.Visible = false;
            }

            // In these two countries the layout dropdown is hidden, so exports use the value it
            // already holds.
            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
            {
                lblReportType.Visible = false;
                ddlReportFormat.Visible = false;
            }
            else
            {
                lblReportType.Visible = true;
                ddlReportFormat.Visible = true;
            }

            // The font-size choice appears only when the session font-size switch is "1" for
            // Singapore. Clearing the display style on the two table cells makes them show, and
            // CreateReport repeats this test before it reads ddlFontSize.
            if ((EPayrollSession.FontSize == "1") && EPayrollSession.Country == "SINGAPORE")
            {
                lblFontSize.Visible = true;
                ddlFontSize.Visible = true;
                lblFS.Attributes.Add("style", "display:");
                ddlFS.Attributes.Add("style", "display:");
                // Written on each load, so on a postback the session holds the posted font size.
                Session["FontSize"] = ddlFontSize.SelectedValue;
            }

            #endregion

            if (!IsPostBack)
            {
                #region Page First Time Loading Process
                Period period = new Period();
                period.Value = (Session["LoginToken"] as Lorrerex.WebUtil.LoginToken).Period;

                // Both lists get the same items. The to list then takes the login period and the
                // from list the item just before it. When the login period is the first item, the
                // index becomes -1, which leaves no from item selected.
                BindDDLPeriod(ddlPeriodFrom, period);
                BindDDLPeriod(ddlPeriodTo, period);

                //Let "to" choose the same as period we logged in.
                ddlPeriodTo.SelectedValue = period.Value;

                //Let "from" choose the period before "to"
                ddlPeriodFrom.SelectedIndex = ddlPeriodTo.SelectedIndex - 1;

                #region Binding Code
                // Company is bound before the employee list because empddlDatabinding reads
                // ddlCompany's selection through getEmployeeData when the company filter is on.
                this.BindDepartment();
                this.BindCompany();
                #endregion

                #region Bind ddlEmployee related dropdown list
                empddlDatabinding();
                #endregion

                // Ticks the login cycle in both cycle lists, so the first export without changes
                // covers that cycle.
                CheckBoxList_AutoSelect();

                // Restores the states CreateReport saved. A missing value, or any value other than
                // "1", leaves the box unchecked.
                if (Session["ZeroVari"] != null) chkZeroVari.Checked = (Session["ZeroVari"].ToString().Trim() == "1") ? true : false;
                else chkZeroVari.Checked = false;

                if (Session["LeaveInfo"] != null) chkLeaveInfo.Checked = (Session["LeaveInfo"].ToString().Trim() == "1") ? true : false;
                else chkLeaveInfo.Checked = false;

                if (Session["ShowTotal"] != null) chkShowTotal.Checked = (Session["ShowTotal"].ToString().Trim() == "1") ? true : false;
                else chkShowTotal.Checked = false;

                #endregion
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Loads the employees for the chosen period range and, with the company filter on, the
        /// chosen company. The query's single Period is the to period. The preview fallback and
        /// GetValue's validation compare against the "No" column of this table.
        /// </summary>
        private DataTable getEmployeeData()
        {
            Core.BaseAdapter ba = new Core.BaseAdapter();
            if (ba.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                // These assignments change the shared query field, so any later use of query in
                // the same request sees the company and period filters too.
                query.CompanyCode = ddlCompany.SelectedValue.Trim();
            }
            query.PeriodIn = ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(), ddlPeriodTo.SelectedValue.ToString().Trim());
            query.Period = ddlPeriodTo.SelectedValue.Trim();
            empServBAL = new EmpServBALClient();
            return empServBAL.LoadEmployeeForDropdownList(query, accessToken).ToTable();
        }
        /// <summary>
        /// Adds a display column that joins the first two columns of the employee table with " - "
        /// and binds the multi-select to it. When those columns hold number and name, a row shows
        /// as "E001 - Name". Called on first load and on every company or period change.
        /// </summary>
        private void empddlDatabinding()
        {
            EMSGlobal adtEMSGlobal = new EMSGlobal();
            DataTable dt = getEmployeeData();
            DataColumn dc = dt.Columns.Add("Show");
            if (dt.Rows.Count == 0)
            {
                dc.Expression = "-";
                dc.DefaultValue = "";
            }
            else
                dc.Expression = dt.Columns[0].ColumnName + " + ' - ' + " + dt.Columns[1].ColumnName;
            mtsddlEmployee.DataBind(dt);
        }
        /// <summary>
        /// Fills a period dropdown from two years. The list sent to LoadbyYears holds the given
        /// period and a blank Period whose Year is one less than the first entry's Year, so Year N
        /// adds N-1.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            periodBAL = new PeriodBALClient();
            List<Period> lst = new List<Period>();
            lst.Add(period);
            lst.Add(new Period());
            lst[lst.Count - 1].Year = (int.Parse(lst[lst.Count - 2].Year) - 1).ToString();
            ddl.DataSource = periodBAL.LoadbyYears(lst.ToArray(), accessToken);
            ddl.DataBind();
        }

        /// <summary>
        /// Loads every department, active or not, and sorts the view by description. Each
        /// description is rewritten in place to show the code first or the description first,
        /// according to DisplayDropdownBy, and the view's table copy is bound.
        /// </summary>
        protected void BindDepartment()
        {
            codeBAL = new CodeBALClient();
            Code Code = new Code();
            Code.IsActive = -1; //All
            Code.Category.Code = "DEP";

            DataView dv = new DataView(codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(Code, accessToken).Tables[0]);
            dv.Sort = "DESC";
            foreach (DataRowView drv in dv)
            {
                DataRow dr = drv.Row;
                // With code "D01" and description "Sales", the "code" setting gives "D01 [Sales]"
                // and any other setting gives "Sales [D01]".
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    dr["DESC"] = dr["CODE"].ToString() + " [" + dr["DESC"].ToString() + "]";
                else
                    dr["DESC"] = dr["DESC"].ToString() + " [" + dr["CODE"].ToString() + "]";
            }
            mtsddlDepartment.DataBind(dv.ToTable());
        }

        /// <summary>
        /// Returns the trimmed codes of every department, active or not, from the same lookup that
        /// BindDepartment uses. GetValue checks each selected department against this list.
        /// </summary>
        private List<string> getDepartmentCodes()
        {
            codeBAL = new CodeBALClient();
            Code Code = new Code();
            Code.IsActive = -1; //All
            Code.Category.Code = "DEP";
            DataTable dt = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(Code, accessToken).Tables[0];
            return dt.AsEnumerable().Select(r => r["CODE"].ToString().Trim()).ToList();
        }

        /// <summary>
        /// Fills ddlCompany from the distinct company codes of employees matching query. A
        /// DESC_CODE expression column provides the display text and is sorted by code or
        /// description, as DisplayDropdownBy says.
        /// </summary>
        protected void BindCompany()
        {
            CompanyBALClient companyBAL = new CompanyBALClient();

            DataTable dt = ObjectModelCollectionHelper.ToDataTable(companyBAL.LoadDisticntCompanyCodeFromEmployeeByQuery(query, accessToken), "Result");
            DataRow[] rows;
            // DataTable.Select finds the rows whose CODE is the pseudo-entry ALL or NONE. They are
            // removed before the count below, so they never count as companies.
            rows = dt.Select("CODE= 'ALL' OR CODE= 'NONE'");
            if (rows.Length > 0)
            {
                foreach (DataRow row in rows) dt.Rows.Remove(row);
            }
            dt.AcceptChanges();
            if (dt.Rows.Count > 0)
            {

                DataColumn dr = dt.Columns.Add("DESC_CODE");
                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    // In code mode, CODE "C1" with DESC "Main" displays as "C1 [Main]". The sort
                    // follows whichever column comes first in the text.
                    dr.Expression = dt.Columns["CODE"].ColumnName + "+' ['+" + dt.Columns["DESC"].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns["CODE"].ColumnName + " ASC";
                }
                else
                {
                    dr.Expression = dt.Columns["DESC"].ColumnName + "+' ['+" + dt.Columns["CODE"].ColumnName + "+']'";
                    dt.DefaultView.Sort = dt.Columns["DESC"].ColumnName + " ASC";
                }

                ddlCompany.DataSource = dt;
                ddlCompany.DataTextField = "DESC_CODE";
                ddlCompany.DataValueField = "CODE";
                ddlCompany.DataBind();
                // A single company is preselected and the list locked. With several companies, a
                // blank first entry makes the export handlers' empty-value check force a choice.
                if (ddlCompany.Items.Count == 1)
                {
                    ddlCompany.SelectedIndex = 0;
                    ddlCompany.Enabled = false;
                }
                else
                {
                    ddlCompany.Items.Insert(0, new ListItem("", ""));
                }
            }
            else
            {
                ddlCompany.Items.Insert(0, new ListItem("", ""));
                ddlCompany.Items.Insert(0, new ListItem("", ""));
            }
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// Passes the selections to PaymentVarianceReport.aspx through session instead of building
        /// a file here: print option, employee numbers, the two-entry period list, departments and
        /// cycles. Empty employee or department selections are first switched to all checked.
        /// Response.Redirect ends the request, so nothing after it runs.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            Session["PrintOption"] = radioBLPrintBy.SelectedItem.Value;
            if (mtsddlDepartment.Value.Trim() == "")
            {
                mtsddlDepartment.ClickOnCheckAll(true);
            }

            if (mtsddlEmployee.Value.Trim() == "")
            {
                mtsddlEmployee.ClickOnCheckAll(true);
            }
            // With no row ticked the preview gets the listed employees (the company's), as the exports are checked against.
            Session["EmpNoFromTo"] = mtsddlEmployee.Value != "" ? mtsddlEmployee.Value : string.Join(",", getEmployeeData().AsEnumerable().Select(r => r.Field<string>("No")));

            // Each Period gets only Value. The from period goes at index 0 and the to period at
            // index 1, the same shape GetValue builds for exports.
            List<Period> lstPeriod = new List<Period>();
            lstPeriod.Add(new Period());
            lstPeriod[lstPeriod.Count - 1].Value = ddlPeriodFrom.SelectedItem.Value;
            lstPeriod.Add(new Period());
            lstPeriod[lstPeriod.Count - 1].Value = ddlPeriodTo.SelectedItem.Value;
            Session["PeriodList"] = lstPeriod;
            Session["DepFromTo"] = mtsddlDepartment.Value;
            GetCycle();
            // GetCycle gives "A,B" for selected cycles A and B. The replace turns this into
            // "A','B", the separator format GetValue produces directly.
            Session["strCycle"] = strCycle.Replace(",", "','");

            Response.Redirect("PaymentVarianceReport.aspx");
        }
        #endregion

        #region Function

        /// <summary>
        /// The employee list depends on the company and on both periods, so each of these three
        /// change handlers rebinds it.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            empddlDatabinding();
        }

        protected void ddlPeriodFrom_OnChange(object sender, EventArgs e)
        {
            empddlDatabinding();
        }

        protected void ddlPeriodTo_OnChange(object sender, EventArgs e)
        {
            empddlDatabinding();
        }

        /// <summary>
        /// Gets the excel template file name for the report.
        /// </summary>
        /// <returns></returns>
        #region GetGenerateFileName
        private string GetGenerateFilename()
        {
            // One customized company with layout "L2" and print option S gets its own wage
            // template first. Otherwise "L" uses the landscape set and every other layout the
            // portrait set. Within a set, the print option picks the file: C has a newer variant
            // when New_Function is true, S has one customized variant, and any unknown option
            // falls to the ACE template. MapPath resolves these relative paths later.
            if (EPayrollSession.Customize_Company == "BSL" && ddlReportFormat.SelectedValue == "L2" && sPrintOption == "S")
            {
                return "../upload/reportflex/PaymentVarianceReport_WAGE_BSL.xls";
            }
            else
            {
                if (ddlReportFormat.SelectedValue == "L")
                {
                    if (sPrintOption == "E")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_EMP_New.xls";
                    }
                    else if (sPrintOption == "C")
                    {
                        if (New_Function)
                            return "../upload/reportflex/PaymentVarianceReport_CMP_New.xls";
                        else
                            return "../upload/reportflex/PaymentVarianceReport_CMP.xls";
                    }
                    else if (sPrintOption == "Y")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_CMP_ALL.xls";
                    }
                    else if (sPrintOption == "D")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_DEP.xls";
                    }
                    else if (sPrintOption == "S")
                    {
                        if (EPayrollSession.Customize_Company == "SCC")
                        {
                            return "../upload/reportflex/PaymentVarianceReport_WAGE_SCC.xls";
                        }
                        else
                        {
                            return "../upload/reportflex/PaymentVarianceReport_WAGE.xls";
                        }
                    }
                    else if (sPrintOption == "HC")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_HeadCount.xls";
                    }
                    else //if (sPrintOption == "A")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_ACE_New.xls";
                    }
                }
                else // with "Portrait"
                {
                    if (sPrintOption == "E")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_EMP_New_Portrait.xls";
                    }
                    else if (sPrintOption == "C")
                    {
                        if (New_Function)
                            return "../upload/reportflex/PaymentVarianceReport_CMP_New_Portrait.xls";
                        else
                            return "../upload/reportflex/PaymentVarianceReport_CMP_Portrait.xls";
                    }
                    else if (sPrintOption == "Y")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_CMP_ALL_Portrait.xls";
                    }
                    else if (sPrintOption == "D")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_DEP_Portrait.xls";
                    }
                    else if (sPrintOption == "S")
                    {
                        if (EPayrollSession.Customize_Company == "SCC")
                        {
                            return "../upload/reportflex/PaymentVarianceReport_WAGE_Portrait_SCC.xls";
                        }
                        else
                        {
                            return "../upload/reportflex/PaymentVarianceReport_WAGE_Portrait.xls";
                        }
                    }
                    else if (sPrintOption == "HC")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_HeadCount_Portrait.xls";
                    }
                    else //if (sPrintOption == "A")
                    {
                        return "../upload/reportflex/PaymentVarianceReport_ACE_New_Portrait.xls";
                    }
                }
            }
        }
        /// <summary>
        /// This function used when query is not return any row. 
        /// To return specific file.
        /// </summary>
        public string FilePathNoRecord
        {
            // Read by CreateReport when TRXTABLE has no rows. The file depends on the print option
            // alone, not on layout or customized company. It is opened as stored, without the
            // Aspose restyling.
            get
            {
                if (sPrintOption == "E")
                {
                    return "../upload/reportflex/PaymentVarianceReport_EMP_New_NoData.xls";
                }
                else if (sPrintOption == "C")
                {
                    if (New_Function)
                        return "../upload/reportflex/PaymentVarianceReport_CMP_New_NoData.xls";
                    else
                        return "../upload/reportflex/PaymentVarianceReport_CMP_NoData.xls";
                }
                else if (sPrintOption == "Y")
                {
                    return "../upload/reportflex/PaymentVarianceReport_CMP_New_NoData.xls";
                }
                else if (sPrintOption == "D")
                {
                    return "../upload/reportflex/PaymentVarianceReport_DEP_NoData.xls";
                }
                else if (sPrintOption == "S")
                {
                    return "../upload/reportflex/PaymentVarianceReport_WAGE_NoData.xls";
                }
                else if (sPrintOption == "HC")
                {
                    return "../upload/reportflex/PaymentVarianceReport_HeadCount_NoData.xls";
                }
                else //if (sPrintOption == "A")
                {
                    return "../upload/reportflex/PaymentVarianceReport_ACE_New_NoData.xls";
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the filled workbook or returns null. It opens the template in Aspose.Cells to set
        /// font sizes, number formats, borders and alignment, then loads the data. It opens the
        /// restyled copy, or the no-data template, in a FlexCel XlsFile and runs a FlexCelReport
        /// over it. Every failure ends in a message box and null.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                XlsFile Result = new XlsFile(true);
                string path = GetGenerateFilename();

                #region Determine layout of the excel template
                Aspose.Cells.Workbook book = new Aspose.Cells.Workbook();
                // MapPath resolves the relative template path against this page. Aspose opens the
                // template only to restyle it before FlexCel fills it.
                book.Open(MapPath(path));

                Aspose.Cells.Cells cells, cells1;
                Aspose.Cells.Worksheets worksheets = book.Worksheets;
                // The template must have at least two sheets, because cells reads the first and
                // cells1 the second. Indexing a missing sheet throws and ends in the catch below.
                Worksheet worksheet = worksheets[0];
                Worksheet worksheet1 = worksheets[1];
                cells = worksheet.Cells;
                cells1 = worksheet1.Cells;

                Aspose.Cells.Range range;
                Aspose.Cells.StyleFlag styleFlag;
                // Cells B1 to E1 of the first sheet serve as style samples. B1 and C1 are the two
                // number styles chosen by the NoDecimal setting, D1 styles the row-5 header cells
                // and E1 most other text cells.
                Aspose.Cells.Style styleHeader = cells["B1"].GetStyle();
                Aspose.Cells.Style styleDec = cells["C1"].GetStyle();
                Aspose.Cells.Style styleReferenceS = cells["D1"].GetStyle();
                Aspose.Cells.Style styleReference = cells["E1"].GetStyle();
                // With only NumberFormat set in the flag, ApplyStyle on a range copies just the
                // number format of the given style, not its font or borders.
                styleFlag = new StyleFlag();
                styleFlag.NumberFormat = true;
                // cols is a zero-based column index read only by the D and HC branches of the loop
                // below. It starts at 5 and is lowered on the first pass.
                int cols = 5;
                // Font sizes are 7 points for S, 8 for M and 9 for any other choice. Without the
                // font-size option every sample is set to 8. The resized samples are written back
                // to B1:E1, and the body style also goes to I10 on the second sheet.
                if ((EPayrollSession.FontSize == "1") && (EPayrollSession.Country == "SINGAPORE"))
                {
                    if (ddlFontSize.SelectedValue == "S")
                    {
                        styleHeader.Font.Size = 7;
                        styleDec.Font.Size = 7;
                        styleReferenceS.Font.Size = 7;
                        styleReference.Font.Size = 7;
                        cells["B1"].SetStyle(styleHeader);
                        cells["C1"].SetStyle(styleDec);
                        cells["D1"].SetStyle(styleReferenceS);
                        cells["E1"].SetStyle(styleReference);
                        cells1["I10"].SetStyle(styleReference);

                        // CreateRange(5, 0, 51, 150) covers 51 rows by 150 columns from zero-based
                        // row 5, which is rows 6 to 56 starting at column A. The range gets the
                        // number format matching the NoDecimal choice.
                        range = worksheet.Cells.CreateRange(5, 0, 51, 150);
                        range.ApplyStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec, styleFlag);
                    }
                    else if (ddlFontSize.SelectedValue == "M")
                    {
                        styleHeader.Font.Size = 8;
                        styleDec.Font.Size = 8;
                        styleReferenceS.Font.Size = 8;
                        styleReference.Font.Size = 8;
                        cells["B1"].SetStyle(styleHeader);
                        cells["C1"].SetStyle(styleDec);
                        cells["D1"].SetStyle(styleReferenceS);
                        cells["E1"].SetStyle(styleReference);
                        cells1["I10"].SetStyle(styleReference);

                        range = worksheet.Cells.CreateRange(5, 0, 51, 150);
                        range.ApplyStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec, styleFlag);
                    }
                    else
                    {
                        styleHeader.Font.Size = 9;
                        styleDec.Font.Size = 9;
                        styleReferenceS.Font.Size = 9;
                        styleReference.Font.Size = 9;
                        cells["B1"].SetStyle(styleHeader);
                        cells["C1"].SetStyle(styleDec);
                        cells["D1"].SetStyle(styleReferenceS);
                        cells["E1"].SetStyle(styleReference);
                        cells1["I10"].SetStyle(styleReference);

                        range = worksheet.Cells.CreateRange(5, 0, 51, 150);
                        range.ApplyStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec, styleFlag);
                    }
                }
                else
                {
                    styleHeader.Font.Size = 8;
                    styleDec.Font.Size = 8;
                    styleReferenceS.Font.Size = 8;
                    styleReference.Font.Size = 8;
                    cells["B1"].SetStyle(styleHeader);
                    cells["C1"].SetStyle(styleDec);
                    cells["D1"].SetStyle(styleReferenceS);
                    cells["E1"].SetStyle(styleReference); ;
                    cells1["I10"].SetStyle(styleReference);

                    // In the default path the range starts one row higher, at zero-based row 4
                    // (row 5), and is still 51 rows by 150 columns.
                    range = worksheet.Cells.CreateRange(4, 0, 51, 150);
                    range.ApplyStyle(styleReference, styleFlag);
                    range.ApplyStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec, styleFlag);
                }

                // Layout restyling per print option, all on the first sheet. Row-5 cells mostly
                // take the D1 style with a thin bottom border, and the amount columns are
                // right-aligned. Detail and total rows then take the E1 style.
                if (sPrintOption == "E")
                {
                    #region 1) Layout For "Summary By Employee"

                    // The landscape employee layout has its details in row 7 and its totals in row
                    // 9. The portrait layout adds header rows 6 to 8 and shifts details and totals
                    // down to rows 9 and 11.
                    if (ddlReportFormat.SelectedValue == "L")
                    {
                        cells["A5"].SetStyle(styleReferenceS);
                        cells["A5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["B5"].SetStyle(styleReferenceS);
                        cells["B5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["C5"].SetStyle(styleReferenceS);
                        cells["C5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["D5"].SetStyle(styleReferenceS);
                        cells["D5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["E5"].SetStyle(styleReferenceS);
                        cells["E5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["F5"].SetStyle(styleReferenceS);
                        cells["F5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["F5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["G5"].SetStyle(styleReferenceS);
                        cells["G5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["G5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["H5"].SetStyle(styleReferenceS);
                        cells["H5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["H5"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        cells["A7"].SetStyle(styleReference);
                        cells["A7"].Style.IsTextWrapped = true;
                        cells["A7"].Style.VerticalAlignment = TextAlignmentType.Center;
                        cells["B7"].SetStyle(styleReference);
                        cells["B7"].Style.IsTextWrapped = true;
                        cells["B7"].Style.VerticalAlignment = TextAlignmentType.Center;
                        cells["C7"].SetStyle(styleReference);
                        cells["C7"].Style.IsTextWrapped = true;
                        cells["C7"].Style.VerticalAlignment = TextAlignmentType.Center;
                        cells["D7"].SetStyle(styleReference);
                        cells["D7"].Style.IsTextWrapped = true;
                        cells["D7"].Style.VerticalAlignment = TextAlignmentType.Center;
                        cells["E7"].SetStyle(styleReference);
                        cells["E7"].Style.IsTextWrapped = true;
                        cells["E7"].Style.VerticalAlignment = TextAlignmentType.Center;
                        cells["E9"].SetStyle(styleReference);
                        cells["E9"].Style.VerticalAlignment = TextAlignmentType.Center;
                    }
                    else
                    {
                        cells["A5"].SetStyle(styleReferenceS);
                        cells["A5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["B5"].SetStyle(styleReferenceS);
                        cells["B5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["C5"].SetStyle(styleReferenceS);
                        cells["C5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["D5"].SetStyle(styleReferenceS);
                        cells["D5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["E5"].SetStyle(styleReferenceS);
                        cells["E5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["F5"].SetStyle(styleReferenceS);
                        cells["F5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["F5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["G5"].SetStyle(styleReferenceS);
                        cells["G5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["G5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["H5"].SetStyle(styleReferenceS);
                        cells["H5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["H5"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        cells["A6"].SetStyle(styleReferenceS);
                        cells["B6"].SetStyle(styleReferenceS);
                        cells["A7"].SetStyle(styleReferenceS);
                        cells["B7"].SetStyle(styleReferenceS);
                        cells["A8"].SetStyle(styleReferenceS);
                        cells["B8"].SetStyle(styleReferenceS);

                        cells["A9"].SetStyle(styleReference);
                        cells["A9"].Style.IsTextWrapped = true;
                        cells["E11"].SetStyle(styleReference);
                    }
                    #endregion
                }
                else if (sPrintOption == "D")//Layout For "Summary By Department"
                {
                    #region 1) Excel (Style)
                    // The department layout has three amount columns, E5 to G5, right-aligned.
                    // Detail text is in A7 and the total label in D9.
                    cells["A5"].SetStyle(styleReferenceS);
                    cells["A5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["B5"].SetStyle(styleReferenceS);
                    cells["B5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["C5"].SetStyle(styleReferenceS);
                    cells["C5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["D5"].SetStyle(styleReferenceS);
                    cells["D5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["E5"].SetStyle(styleReferenceS);
                    cells["E5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["E5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["F5"].SetStyle(styleReferenceS);
                    cells["F5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["F5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["G5"].SetStyle(styleReferenceS);
                    cells["G5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["G5"].Style.HorizontalAlignment = TextAlignmentType.Right;

                    cells["A6"].SetStyle(styleReferenceS);
                    cells["A7"].SetStyle(styleReference);
                    cells["D9"].SetStyle(styleReference);
                    #endregion
                }
                else if (sPrintOption == "C")// Layout For "Summary By Company"
                {
                    #region 1) Excel (Style)
                    // The company layouts copy the D1 style only to A5 and E5 to G5. B5 to D5 keep
                    // their template style and only gain the bottom border.
                    cells["A5"].SetStyle(styleReferenceS);
                    cells["A5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["B5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["C5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["D5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["E5"].SetStyle(styleReferenceS);
                    cells["E5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["E5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["F5"].SetStyle(styleReferenceS);
                    cells["F5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["F5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["G5"].SetStyle(styleReferenceS);
                    cells["G5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["G5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["A6"].SetStyle(styleReferenceS);
                    cells["A7"].SetStyle(styleReference);
                    cells["A10"].SetStyle(styleReference);
                    #endregion
                }
                else if (sPrintOption == "Y")// Layout For "Summary By Company With All Pay Codes"
                {
                    #region 1) Excel (Style)
                    cells["A5"].SetStyle(styleReferenceS);
                    cells["A5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["B5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["C5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["D5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["E5"].SetStyle(styleReferenceS);
                    cells["E5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["E5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["F5"].SetStyle(styleReferenceS);
                    cells["F5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["F5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["G5"].SetStyle(styleReferenceS);
                    cells["G5"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["G5"].Style.HorizontalAlignment = TextAlignmentType.Right;
                    cells["A6"].SetStyle(styleReference);
                    // This layout keeps its amounts in row 6, so E6 to G6 take the number style
                    // chosen by NoDecimal.
                    cells["E6"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                    cells["F6"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                    cells["G6"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                    #endregion
                }
                else if (sPrintOption == "S")// Layout For "Summary By Salary"
                {
                    #region 1) Excel (Style)
                    // Salary layout: rows 10 and 11 (zero-based 9 and 10) lose the template's top
                    // and bottom borders before the total cells are decided below.
                    worksheet.Cells.Rows[9].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                    worksheet.Cells.Rows[9].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                    worksheet.Cells.Rows[10].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                    worksheet.Cells.Rows[10].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;

                    //Vertical Alignment
                    cells["A5"].Style.VerticalAlignment = TextAlignmentType.Left;
                    cells["B5"].Style.VerticalAlignment = TextAlignmentType.Left;
                    cells["C5"].Style.VerticalAlignment = TextAlignmentType.Left;
                    cells["D5"].Style.VerticalAlignment = TextAlignmentType.Left;

                    cells["A7"].Style.VerticalAlignment = TextAlignmentType.Left;
                    cells["B7"].Style.VerticalAlignment = TextAlignmentType.Left;
                    cells["C7"].Style.VerticalAlignment = TextAlignmentType.Left;
                    cells["D7"].Style.VerticalAlignment = TextAlignmentType.Left;

                    cells["E5"].Style.VerticalAlignment = TextAlignmentType.Right;
                    cells["E7"].Style.VerticalAlignment = TextAlignmentType.Right;

                    cells["F5"].Style.VerticalAlignment = TextAlignmentType.Right;
                    cells["F7"].Style.VerticalAlignment = TextAlignmentType.Right;

                    cells["G5"].Style.VerticalAlignment = TextAlignmentType.Right;
                    cells["G7"].Style.VerticalAlignment = TextAlignmentType.Right;
                    // Total borders for the salary layout. One customized company with layout "L2"
                    // doubles G9 to I9 when totals are shown and clears them otherwise. Another
                    // customized company always doubles F9, G9 and I9 and clears the bottom of row
                    // 10. Every other setup doubles E9 to G9 only when Show Total is checked.
                    if (ddlReportFormat.SelectedValue == "L2" && EPayrollSession.Customize_Company == "BSL")
                    {
                        if (chkShowTotal.Checked)
                        {
                            cells["G9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                            cells["G9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            cells["H9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                            cells["H9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            cells["I9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                            cells["I9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                        else
                        {
                            cells["G9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                            cells["G9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            cells["H9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                            cells["H9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            cells["I9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                            cells["I9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        }
                    }
                    else if (EPayrollSession.Customize_Company == "SCC")
                    {
                        cells["F9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                        cells["F9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        cells["G9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                        cells["G9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        cells["I9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                        cells["I9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;

                        cells["F10"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        cells["G10"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        cells["I10"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;

                        //Vertical Alignment
                        cells["A5"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["B5"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["C5"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["D5"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["E5"].Style.VerticalAlignment = TextAlignmentType.Left;

                        cells["A7"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["B7"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["C7"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["D7"].Style.VerticalAlignment = TextAlignmentType.Left;
                        cells["E7"].Style.VerticalAlignment = TextAlignmentType.Left;

                        cells["F5"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["G5"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["H5"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["I5"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["J5"].Style.VerticalAlignment = TextAlignmentType.Right;

                        cells["F7"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["G7"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["H7"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["I7"].Style.VerticalAlignment = TextAlignmentType.Right;
                        cells["J7"].Style.VerticalAlignment = TextAlignmentType.Right;
                    }
                    else
                    {
                        if (chkShowTotal.Checked)
                        {
                            cells["E9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                            cells["E9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            cells["F9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                            cells["F9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            cells["G9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                            cells["G9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                    }
                    #endregion
                }
                else if (sPrintOption == "HC")// Layout For "Head Counts"
                {
                    #region 1) Excel (Style)
                    // Head-count headers sit in row 4, one row higher than in the other layouts,
                    // with further label cells at A5, A10, A11 and B13.
                    cells["A4"].SetStyle(styleReferenceS);
                    cells["A4"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["B4"].SetStyle(styleReferenceS);
                    cells["B4"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["C4"].SetStyle(styleReferenceS);
                    cells["C4"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["D4"].SetStyle(styleReferenceS);
                    cells["D4"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells["E4"].SetStyle(styleReferenceS);
                    cells["E4"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;

                    cells["A5"].SetStyle(styleReferenceS);
                    cells["B4"].SetStyle(styleReferenceS);
                    cells["A10"].SetStyle(styleReferenceS);
                    cells["A11"].SetStyle(styleReferenceS);
                    cells["B13"].SetStyle(styleReferenceS);
                    #endregion
                }
                #endregion

                // Three passes. For D, cols goes 4, 5, 6, so columns E, F and G of rows 7 and 9
                // get the number style. For HC it goes 2, 3, 4, covering columns C to E of rows 5,
                // 7, 11 and 13.
                for (int i = 0; i < 3; i++)
                {
                    if (sPrintOption == "E")
                    {
                        if (ddlReportFormat.SelectedValue == "L") 
                        {
                            cells["F7"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["G7"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["H7"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["F9"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["G9"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["H9"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            // Total cells get a double top and bottom border only when Show Total
                            // is checked. Otherwise any template border there is cleared.
                            if (chkShowTotal.Checked)
                            {
                                cells["F9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                cells["G9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                cells["H9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                cells["F9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                cells["G9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                cells["H9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            }
                            else
                            {
                                cells["F9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                                cells["G9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                                cells["H9"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                                cells["F9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                                cells["G9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                                cells["H9"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            }

                            cells["F7"].Style.VerticalAlignment = TextAlignmentType.Center;
                            cells["G7"].Style.VerticalAlignment = TextAlignmentType.Center;
                            cells["H7"].Style.VerticalAlignment = TextAlignmentType.Center;

                            cells["F9"].Style.VerticalAlignment = TextAlignmentType.Center;
                            cells["G9"].Style.VerticalAlignment = TextAlignmentType.Center;
                            cells["H9"].Style.VerticalAlignment = TextAlignmentType.Center;
                        }
                        else 
                        { 
                            // Portrait employee layout: detail amounts are in row 9 and totals in
                            // row 11, matching the shifted text rows styled earlier.
                            cells["F9"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["G9"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["H9"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["F11"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["G11"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                            cells["H11"].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);

                            if (chkShowTotal.Checked)
                            {
                                cells["F11"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                cells["G11"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                cells["H11"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                cells["F11"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                cells["G11"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                cells["H11"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            }
                            else
                            {
                                cells["F11"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                                cells["G11"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                                cells["H11"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                                cells["F11"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                                cells["G11"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                                cells["H11"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                            }
                        }
                    }
                    else if (sPrintOption == "C" && !New_Function)
                    {
                        #region 2) Excel (Cell Variable)
                        string sPeriodfrom = ddlPeriodFrom.SelectedItem.Value;
                        string sPeriodto = ddlPeriodTo.SelectedItem.Value;

                        cols = (i == 0) ? cols - 3 : cols;
                        // Whole rows at zero-based indexes 6 and 10 get the number format for the
                        // two pay tables.
                        Aspose.Cells.Row r = book.Worksheets[0].Cells.Rows[6];
                        r.ApplyStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec, styleFlag);
                        r = book.Worksheets[0].Cells.Rows[10];
                        r.ApplyStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec, styleFlag);

                        // The amount tags are written at runtime because the column name depends
                        // on the month. The two characters at offset 4 of each period value, read
                        // as an integer, pick AMOUNTn. A value whose fifth and sixth characters
                        // are "03" writes <#PAYTABLE.AMOUNT3> to E7, and row 10 repeats this for
                        // PAYTABLE2.
                        cells["E7"].PutValue("<#PAYTABLE.AMOUNT" + Convert.ToInt32(sPeriodfrom.Substring(4, 2)) + ">");
                        cells["F7"].PutValue("<#PAYTABLE.AMOUNT" + Convert.ToInt32(sPeriodto.Substring(4, 2)) + ">");

                        cells["E10"].PutValue("<#PAYTABLE2.AMOUNT" + Convert.ToInt32(sPeriodfrom.Substring(4, 2)) + ">");
                        cells["F10"].PutValue("<#PAYTABLE2.AMOUNT" + Convert.ToInt32(sPeriodto.Substring(4, 2)) + ">");
                        #endregion
                    }
                    else if (sPrintOption == "D")
                    {
                        #region 3) Excel (Font Size)
                        cols = (i == 0) ? cols - 1 : cols;
                        cells[6, cols].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                        cells[8, cols].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                        if (chkShowTotal.Checked)
                        {
                            cells[8, cols].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                            cells[8, cols].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                        else
                        {
                            cells[8, cols].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.None;
                            cells[8, cols].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.None;
                        }
                        #endregion
                    }
                    else if (sPrintOption == "HC")
                    {
                        // In this branch cols is 2 on the first pass, then 3 and 4. Rows 7 and 13
                        // also get a thin top border.
                        cols = (i == 0) ? cols - 3 : cols;

                        cells[4, cols].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);

                        cells[6, cols].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec);
                        cells[6, cols].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

                        cells[10, cols].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec); 

                        cells[12, cols].SetStyle((EPayrollSession.NoDecimal == "F") ? styleHeader : styleDec); 
                        cells[12, cols].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin; 
                    }
                    // Advances on every pass for every option, but only the D and HC branches read
                    // cols.
                    cols++;
                }

                #region Formula Variable Assignment
                // The restyled template is saved to a temporary file for this request only, and
                // FlexCel opens it from there.

                if (!String.IsNullOrEmpty(path))
                {
                    DataSet dsData = new DataSet();
                    dsData = LoadData();
                    // The temporary name comes from a new Guid and keeps the template's extension,
                    // so FlexCel reads the right format. The finally block removes the file
                    // whether or not Open succeeds. With zero TRXTABLE rows, the no-data template
                    // opens instead. A null dataset, which LoadData returns after showing its own
                    // message, ends with null.
                    if (dsData != null && dsData.Tables["TRXTABLE"].Rows.Count != 0)
                    {
                        string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(path));
                        book.Save(tempPath);
                        try
                        {
                            Result.Open(tempPath);
                        }
                        finally
                        {
                            File.Delete(tempPath);
                        }
                    }
                    else if (dsData != null && dsData.Tables["TRXTABLE"].Rows.Count == 0)
                        Result.Open(MapPath(FilePathNoRecord));
                    else
                        return null;

                    // The report engine matches template tags to every table of dsData by table
                    // name and to the named values set below.
                    using (FlexCelReport rep = new FlexCelReport())
                    {
                        companyBAL = new CompanyBALClient();
                        Company c = new BO.Company();
                        // The company name in the header is looked up from the session's company
                        // code, trimmed at the end.
                        c.Code = (Session["EPayrollToken"] as EPayrollToken).SCompanyCode.ToString().TrimEnd();

                        rep.AddTable(dsData);
                        rep.SetValue("CompanyName", companyBAL.LoadNamebyCode(c, accessToken));

                        // EMPLOYEECOUNT is the TRXTABLE row count as text, set only for the salary
                        // layout.
                        if (sPrintOption == "S") rep.SetValue("EMPLOYEECOUNT", (dsData.Tables["TRXTABLE"].Rows.Count > 0) ? dsData.Tables["TRXTABLE"].Rows.Count.ToString().Trim() : "0");
                        // Print date and time come from the server clock when the report runs.
                        rep.SetValue("Days", DateTime.Now.Day.ToString());
                        rep.SetValue("Months", DateTime.Now.Month.ToString());
                        rep.SetValue("Years", DateTime.Now.Year.ToString());
                        rep.SetValue("Time", DateTime.Now.ToLongTimeString());

                        // Period values, month names and years come from the two-entry list
                        // GetValue stored: index 0 is the from period and index 1 the to period.
                        List<Period> lstPeriod = sPeriodList;
                        rep.SetValue("PeriodFrom", lstPeriod[0].Value);
                        rep.SetValue("PeriodTo", lstPeriod[1].Value);
                        rep.SetValue("MonthOne", lstPeriod[0].MonthName);
                        rep.SetValue("YearOne", lstPeriod[0].Year);
                        rep.SetValue("MonthTwo", lstPeriod[1].MonthName);
                        rep.SetValue("YearTwo", lstPeriod[1].Year);

                        rep.SetValue("UserId", (Session["EPayrollToken"] as EPayrollToken).SUserId.ToUpper().ToString());
                        // A blank QuerySelection prints as "ALL". GetValue stores the session
                        // query code there before any export.
                        rep.SetValue("QuerySelection", (!string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim()) ? Session["QuerySelection"].ToString().Trim() : "ALL"));

                        if (sPrintOption.Trim() == "S")
                        {
                            rep.SetValue("isMultiCurrency", isMultiCurrency);
                            // The currency's display text goes to the template, while LoadData
                            // sent the dropdown's value to the query.
                            rep.SetValue("MultiCurrency", ddlCurrency.SelectedItem.ToString().Trim());
                        }

                        if (sPrintOption.Trim() == "A")
                        {
                            // For the "A" layout, the grand totals are passed through from these
                            // session values as they stand.
                            rep.SetValue("TGROSSWAGE", Session["TGrossWage"]);
                            rep.SetValue("TERCPF", Session["TErCPF"]);
                            rep.SetValue("TFWL", Session["TFWL"]);
                            rep.SetValue("TSDF", Session["TSDF"]);
                            rep.SetValue("TPAID", Session["TPAID"]);
                        }

                        // The template gets the text "EXCLUDE ZERO VARIANCE" when the box is
                        // checked and an empty string otherwise.
                        rep.SetValue("ExcludeZero", (chkZeroVari.Checked ? "EXCLUDE ZERO VARIANCE" : ""));
                        rep.SetValue("ShowTotal", chkShowTotal.Checked);

                        // Saved here, after the data loaded, so the next first load of the page
                        // restores these three choices.
                        Session["ZeroVari"] = chkZeroVari.Checked ? "1" : "0";
                        Session["LeaveInfo"] = chkLeaveInfo.Checked ? "1" : "0";
                        Session["ShowTotal"] = chkShowTotal.Checked ? "1" : "0";

                        rep.SetValue("Month", this.strMonth);
                        rep.SetValue("NewPage", chkNewPageByEmp.Checked ? "1" : "0");

                        // Run fills Result in place, and the same object goes back to
                        // ExportReport.
                        rep.Run(Result);
                        return Result;
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Invalid file path for template!");
                    return null;
                }
                #endregion
            }
            catch (Exception se)
            {
                // The out-of-memory case is recognised by text in the exception message and gets a
                // forced collection and a prompt to shorten the range. Any other message,
                // including an adapter error thrown by LoadData, is shown as is. Both paths return
                // null, so no file is sent.
                if (se.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBoxPayroll(Page, MessageIcon.Warning, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                    MsgBoxPayroll(Page, MessageIcon.Warning, se.Message);
                return null;
            }
        }

        /// <summary>
        /// Ticks, in both cycle lists, every item whose value equals the login token's trimmed
        /// cycle. Other items keep their current state.
        /// </summary>
        private void CheckBoxList_AutoSelect()
        {
            string sCycle = (Session["LoginToken"] as Lorrerex.WebUtil.LoginToken).Cycle.ToString().Trim();
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Value == sCycle) ckbCycle1.Items[i].Selected = true;
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Value == sCycle) ckbCycle2.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// Checking Full Month selects and locks every cycle item. Unchecking clears and unlocks
        /// them all, so an earlier partial choice is not restored. GetValue also replaces the cycle
        /// list with a fixed set while this box is checked.
        /// </summary>
        protected void ckbFullMonth_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbFullMonth.Checked)
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++) ckbCycle1.Items[i].Selected = true;
                for (int i = 0; i < ckbCycle2.Items.Count; i++) ckbCycle2.Items[i].Selected = true;
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
            }
            else
            {
                for (int i = 0; i < ckbCycle1.Items.Count; i++) ckbCycle1.Items[i].Selected = false;
                for (int i = 0; i < ckbCycle2.Items.Count; i++) ckbCycle2.Items[i].Selected = false;
                ckbCycle1.Enabled = true;
                ckbCycle2.Enabled = true;
            }
        }

        /// <summary>
        /// Appends each selected value from both lists followed by a comma, then drops the final
        /// comma. Items A and B give "A,B", and no selection leaves strCycle empty. Only the
        /// preview path uses this format.
        /// </summary>
        private void GetCycle()
        {
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    strCycle = strCycle + ckbCycle1.Items[i].Value.ToString() + ",";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    strCycle = strCycle + ckbCycle2.Items[i].Value.ToString() + ",";
                }
            }
            if (strCycle.Length != 0)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 1);
            }
        }

        /// <summary>
        /// Fills the code-only from/to employee lists with employee numbers for the login year.
        /// Selecting the first item in the from list and the last in the to list makes the range
        /// cover every entry. An empty result gets a blank item in each list.
        /// </summary>
        private void empddlDatabinding_COM()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", (Session["EPayrollToken"] as EPayrollToken).XQuery, adtEmsGlobal.EmsGlobalQuery(), DbConn, ddlFromEmployee, FromDate, ToDate, true, year.ToString());
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", (Session["EPayrollToken"] as EPayrollToken).XQuery, adtEmsGlobal.EmsGlobalQuery(), DbConn, ddlToEmployee, FromDate, ToDate, true, year.ToString());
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
        /// Same full-range pattern for departments, filled from DEP codes through the shared
        /// database connection with the IsActive value "1".
        /// </summary>
        protected void BindDepartment_COM()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepFrom, "CODE", "Code", "DESC", "CATEGORY", "DEP", "IsActive", "1", true);
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlDepTo, "CODE", "Code", "DESC", "CATEGORY", "DEP", "IsActive", "1", true);
            if (ddlDepFrom.Items.Count > 0)
            {
                ddlDepFrom.SelectedIndex = 0;
                ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
            }
            else
            {
                ddlDepFrom.Items.Insert(0, new ListItem("", ""));
                ddlDepTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Same full-range pattern for CST codes, with "[DESC]" passed as the fill's last argument.
        /// </summary>
        protected void BindCostCentre()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostcentreFrom, "CODE", "Code", "DESC", "CATEGORY", "CST", "IsActive", "1", "[DESC]");
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostcentreTo, "CODE", "Code", "DESC", "CATEGORY", "CST", "IsActive", "1", "[DESC]");
            if (ddlCostcentreFrom.Items.Count > 0)
            {
                ddlCostcentreFrom.SelectedIndex = 0;
                ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
            }
            else
            {
                ddlCostcentreFrom.Items.Insert(0, new ListItem("", ""));
                ddlCostcentreTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Writes the footer for report type "V" into columns 1 to 9, counting from 1 as FlexCel
        /// does, on the row 27 above the last used row. It uses cell (1, 3)'s visible format with
        /// wrapping and top-left alignment. With RowCount 40 the text lands on row 13. A sheet with
        /// fewer than 27 used rows gets no footer.
        /// </summary>
        protected void FooterMessage(ExcelFile xls)
        {
            TFlxFormat fmt = xls.GetCellVisibleFormatDef(1, 3);
            fmt.WrapText = true;
            fmt.HAlignment = THFlxAlignment.left;
            fmt.VAlignment = TVFlxAlignment.top;
            int rowCount = 0;
            int colCount = 0;
            rowCount = xls.RowCount;
            colCount = xls.ColCount;
            string footer = "";
            if (rowCount >= 27)
            {
                footer = FooterMsg.ADDFooterMessageCustomizedReportType("V");
                xls.MergeCells(rowCount - 27, 1, rowCount - 27, 9);
                xls.SetCellValue(rowCount - 27, 1, footer, xls.AddFormat(fmt));
                // Rows are autofitted after the write so that the merged, wrapped footer shows in
                // full.
                xls.AutofitRowsOnWorkbook(true, true, 1f);
            }
        }

        /// <summary>
        /// Creates the dataset for all report formats.
        /// </summary>
        /// <returns>Return dataset to use generically function</returns>
        private DataSet LoadData()
        {
            PayhisProfileItem oPayhisProfileItemDate = new PayhisProfileItem(); //Header & Detail
            PayhisProfileItem oPayhisProfileItemDateH = new PayhisProfileItem(); //Header Only

            // Both periods come from sPeriodList, so GetValue must have run first. The cycle
            // string arrives in GetValue's "','" format, and Company starts as the session
            // company, trimmed at the end.
            List<Period> lstPeriod = sPeriodList;
            oPayhisProfileItemDate.PeriodFrom = lstPeriod[0].Value;
            oPayhisProfileItemDate.PeriodTo = lstPeriod[1].Value;
            oPayhisProfileItemDate.Cycle = strCycle;
            oPayhisProfileItemDate.ExcludeZero = (chkZeroVari.Checked ? true : false);
            oPayhisProfileItemDate.Company = (Session["EPayrollToken"] as EPayrollToken).SCompanyCode.ToString().TrimEnd();
            oPayhisProfileItemDate.ExcludeLeave = (chkLeaveInfo.Checked ? true : false);
            oPayhisProfileItemDate.Printby = sPrintOption;
            // Every path except salary keeps the fixed MultiCurrency value "S". The salary path
            // replaces it with the currency dropdown's value.
            oPayhisProfileItemDate.MultiCurrency = "S";

            Core.BaseAdapter ba = new Core.BaseAdapter();
            // With the company filter on, the dropdown's company replaces the session company for
            // all queries below.
            if (ba.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                oPayhisProfileItemDate.Company = (ddlCompany.SelectedItem.Value.Trim());
            }

            // passDetail is true only when the appSettings key temp_table_copymethodnew is exactly
            // "1". A missing key leaves it false. Only the newer adapter calls receive it.
            bool passDetail = false;
            string TempTableMethod = System.Configuration.ConfigurationManager.AppSettings["temp_table_copymethodnew"];
            if (TempTableMethod == "1")
                passDetail = true;

            // The connection opens once here and closes once after the branches. The older company
            // path opens and closes it again inside its own steps.
            OpenDB();
            if (sPrintOption == "E")
            {
                //Excel sheet check column name with report template (ams_tmpTrxTableByEmpNo)
                oPayhisProfileItemDate.EmpNoFrom = sEmpNoFromTo;
                // The employee numbers go into both items, and the header item's PeriodFrom is the
                // to period. The comma list is then quoted, so "A1,B2" becomes "A1','B2".
                oPayhisProfileItemDateH.EmpNoFrom = sEmpNoFromTo;
                oPayhisProfileItemDateH.PeriodFrom = lstPeriod[1].Value;
                oPayhisProfileItemDateH.Sort = int.Parse(ddlSortBy.SelectedValue);

                oPayhisProfileItemDate.EmpNoFrom = oPayhisProfileItemDate.EmpNoFrom.Replace(",", "','");
                oPayhisProfileItemDateH.EmpNoFrom = oPayhisProfileItemDateH.EmpNoFrom.Replace(",", "','");

                if (New_Function)
                    adpPayhisVariance.OpenTrxTableByEmpNO_Chris(ref DbConn, false, oPayhisProfileItemDate, oPayhisProfileItemDateH, "TRXTABLE", passDetail);
                else
                    adpPayhisVariance.OpenTrxTableByEmpNO_Thet(ref DbConn, false, oPayhisProfileItemDate, oPayhisProfileItemDateH, "TRXTABLE");

                // In this path an adapter error is thrown rather than shown, and CreateReport's
                // catch turns it into a warning box.
                if (DbConn.ErrMsg != "")
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                //Generate EMPTABLE (For dummy table to define employee header info)
                DataTable dtbEmpTable = new DataTable();
                // EMPTABLE is a distinct employee list built from TRXTABLE. ToTable(true, ...)
                // drops duplicate rows, so an employee with several pay lines appears once.
                // Portrait layout also keeps department and occupation.
                if (ddlReportFormat.SelectedValue == "P")
                    dtbEmpTable = DbConn.dbDataSet.Tables["TRXTABLE"].DefaultView.ToTable(true, "EMPNO", "EMP_NAME", "DEPARTMENT", "OCCUPATION");
                else
                    dtbEmpTable = DbConn.dbDataSet.Tables["TRXTABLE"].DefaultView.ToTable(true, "EMPNO", "EMP_NAME");
                
                DataView dummy1 = dtbEmpTable.DefaultView;
                // Sort choice 1 orders by name, then number. Every other value orders by number,
                // then name.
                dummy1.Sort = (oPayhisProfileItemDateH.Sort == 1 ? "EMP_NAME,EMPNO" : "EMPNO,EMP_NAME");

                DataTable tmpDummyTable = dummy1.ToTable();
                tmpDummyTable.TableName = "EMPTABLE";

                DbConn.dbDataSet.Tables.Add(tmpDummyTable);
            }
            else if (sPrintOption == "C")
            {
                FlexReportAdapter a = new FlexReportAdapter();

                if (New_Function)
                {
                    #region Check Discrepancy Code
                    // The department values in payroll history for the two periods are first
                    // checked against Code Setup. Any missing ones abort the load with a message
                    // listing them.
                    string sMissingCode = CheckCodeExistOrNot("DEPARTMENT");
                    if (sMissingCode.Trim() != "")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, sMissingCode);
                        return null;
                    }
                    #endregion
                    
                    #region Section A1.1 : Pickup Employee No in all Pagination
                    // Departments are quoted the same way as employee numbers, so "D1,D2" becomes
                    // "D1','D2".
                    oPayhisProfileItemDate.Department = sDeptFromTo.Replace(",", "','");

                    DataTable dtEmp = adpPayhisVariance.GetEmpList(ref DbConn, false, oPayhisProfileItemDate, query, "EMPList");
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        return null;
                    }

                    // The codes from GetEmpList are joined with "','": rows A, B and C give
                    // "A','B','C". A single row is appended without Trim, and an empty list leaves
                    // EmpNoFrom as it was.
                    int i = 0;
                    if (dtEmp.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtEmp.Rows)
                        {
                            i++;
                            if (dtEmp.Rows.Count == 1)
                                oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString();
                            else
                            {
                                if (i == dtEmp.Rows.Count)
                                    oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString().Trim();
                                else
                                    oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString().Trim() + "','";
                            }
                        }
                    }
                    #endregion

                    adpPayhisVariance.OpenTrxTableByEmpNO_Chris(ref DbConn, false, oPayhisProfileItemDate, oPayhisProfileItemDateH, "TRXTABLE", passDetail);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        return null;
                    }
                }
                else
                {
                    #region Set Report Page
                    // Company summary without New_Function. Report paging is set up first, then
                    // the code-only range lists are filled to cover everything, and their selected
                    // values become the from/to ranges.
                    OpenDB();
                    a.InitializeReportPagebyCompany(ref DbConn);
                    CloseDB();
                    #endregion

                    #region Bind Hidden Control
                    empddlDatabinding_COM();

                    BindDepartment_COM();
                    BindCostCentre();
                    //Default select all
                    if (ddlDepFrom.Items.Count > 0)
                    {
                        ddlDepFrom.SelectedIndex = 0;
                        ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
                    }
                    if (ddlCostcentreFrom.Items.Count > 0)
                    {
                        ddlCostcentreFrom.SelectedIndex = 0;
                        ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
                    }
                    #endregion
                    
                    #region Header Adapter
                    // The header query always runs with print option "Y" and export flag "1",
                    // whatever option was chosen.
                    oPayhisProfileItemDate.Printby = "Y";
                    oPayhisProfileItemDate.EmpNoFrom = ddlFromEmployee.SelectedValue;
                    oPayhisProfileItemDate.EmpNoTo = ddlToEmployee.SelectedValue;
                    oPayhisProfileItemDate.DepFrom = ddlDepFrom.SelectedItem.Value.Trim();
                    oPayhisProfileItemDate.DepTo = ddlDepTo.SelectedItem.Value.Trim();
                    oPayhisProfileItemDate.CostcentreFrom = ddlCostcentreFrom.SelectedItem.Value.Trim();
                    oPayhisProfileItemDate.CostcentreTo = ddlCostcentreTo.SelectedItem.Value.Trim();
                    oPayhisProfileItemDate.ExportFlag = "1";

                    PayhistoryAdapter a1 = new PayhistoryAdapter();
                    DataTable ds = (Session["EPayrollToken"] as EPayrollToken).ReportPaging;

                    int intPage = (Session["EPayrollToken"] as EPayrollToken).ReportPageIndex;
                    // The company comes from the paging table row at the session's current report
                    // page index, so that index must be below the table's row count.
                    DataRow dr = ds.Rows[intPage];
                    oPayhisProfileItemDate.Company = dr["CmpCode"].ToString().Trim();

                    OpenDB();
                    // OpenEmpTable fills EMPTABLE and OpenTempPaymentTable fills PAYTABLE and
                    // PAYTABLE2 in the same DataSet. The second call overwrites the first call's
                    // return value.
                    bool b = a1.OpenEmpTable(ref DbConn, false, "EMPTABLE", oPayhisProfileItemDate);
                    b = a1.OpenTempPaymentTable(ref DbConn, false, "PAYTABLE", "PAYTABLE2", oPayhisProfileItemDate);
                    CloseDB();
                    #endregion

                    #region Formula Variables Assignment
                    DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("VARIANCES", typeof(double));
                    DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Add("VARIANCES", typeof(double));
                    // VARIANCES is a computed column: to-month amount minus from-month amount,
                    // with each month read at offset 4 of its period value. Month parts "02" and
                    // "03" give the expression "AMOUNT3 - AMOUNT2".
                    DbConn.dbDataSet.Tables["PAYTABLE"].Columns["VARIANCES"].Expression = "AMOUNT" + Convert.ToInt32(oPayhisProfileItemDate.PeriodTo.Substring(4, 2)) + " - " + "AMOUNT" + Convert.ToInt32(oPayhisProfileItemDate.PeriodFrom.Substring(4, 2));
                    DbConn.dbDataSet.Tables["PAYTABLE2"].Columns["VARIANCES"].Expression = "AMOUNT" + Convert.ToInt32(oPayhisProfileItemDate.PeriodTo.Substring(4, 2)) + " - " + "AMOUNT" + Convert.ToInt32(oPayhisProfileItemDate.PeriodFrom.Substring(4, 2));
                    
                    // Employees with no row in either pay table are marked deleted here.
                    // AcceptChanges below then removes them from EMPTABLE.
                    foreach (DataRow drR in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                    {
                        DataRow[] rows = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO='" + drR["EMP_NO"].ToString().Trim() + "'");
                        DataRow[] rows1 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO='" + drR["EMP_NO"].ToString().Trim() + "'");
                        if (rows.Length == 0 && rows1.Length == 0)
                        {
                            drR.Delete();
                        }
                    }
                    DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                    // Remove NVC pay codes from source data
                    DataRow[] delNVC;
                    delNVC = null;
                    // Rows with pay code NVC are deleted from both pay tables, and each deletion
                    // is committed with AcceptChanges.
                    delNVC = DbConn.dbDataSet.Tables["PAYTABLE"].Select("PAYCODE = 'NVC'");
                    for (var intDel = 0; intDel < delNVC.Length; intDel++)
                    {
                        delNVC[intDel].Delete();
                    }
                    DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();

                    delNVC = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NVC'");
                    for (var intDel = 0; intDel < delNVC.Length; intDel++)
                    {
                        delNVC[intDel].Delete();
                    }
                    DbConn.dbDataSet.Tables["PAYTABLE2"].AcceptChanges();

                    // When no employee is left, both pay tables are emptied as well.
                    if (DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count == 0)
                    {
                        DbConn.dbDataSet.Tables["PAYTABLE"].Clear();
                        DbConn.dbDataSet.Tables["PAYTABLE2"].Clear();
                    }
                    #endregion
                }
            }
            else if (sPrintOption == "Y")
            {
                FlexReportAdapter a = new FlexReportAdapter();

                if (New_Function)
                {
                    #region Check Discrepancy Code
                    // Same department check, employee list and newer adapter query as the company
                    // path above.
                    string sMissingCode = CheckCodeExistOrNot("DEPARTMENT");
                    if (sMissingCode.Trim() != "")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, sMissingCode);
                        return null;
                    }
                    #endregion

                    #region Section A1.1 : Pickup Employee No in all Pagination
                    oPayhisProfileItemDate.Department = sDeptFromTo.Replace(",", "','");

                    DataTable dtEmp = adpPayhisVariance.GetEmpList(ref DbConn, false, oPayhisProfileItemDate, query, "EMPList");
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        return null;
                    }

                    int j = 0;
                    if (dtEmp.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtEmp.Rows)
                        {
                            j++;
                            if (dtEmp.Rows.Count == 1)
                                oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString();
                            else
                            {
                                if (j == dtEmp.Rows.Count)
                                    oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString().Trim();
                                else
                                    oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString().Trim() + "','";
                            }
                        }
                    }
                    #endregion

                    adpPayhisVariance.OpenTrxTableByEmpNO_Chris(ref DbConn, false, oPayhisProfileItemDate, oPayhisProfileItemDateH, "TRXTABLE", passDetail);
                    if (DbConn.ErrMsg != "")
                    {
                        MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                        return null;
                    }
                }
            }
            else if (sPrintOption == "D")
            {
                #region Check Missing Code
                // The department summary uses the same code check and employee list. The newer
                // call queries by employee numbers, and the older call by department.
                string sMissingCode = CheckCodeExistOrNot("DEPARTMENT");
                if (sMissingCode.Trim() != "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, sMissingCode);
                    return null;
                }
                #endregion

                #region Section A1.1 : Pickup Employee No in all Pagination
                oPayhisProfileItemDate.Department = sDeptFromTo.Replace(",", "','");

                DataTable dtEmp = adpPayhisVariance.GetEmpList(ref DbConn, false, oPayhisProfileItemDate, query, "EMPList");
                if (DbConn.ErrMsg != "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return null;
                }

                int j = 0;
                if (dtEmp.Rows.Count > 0)
                {
                    foreach (DataRow row in dtEmp.Rows)
                    {
                        j++;
                        if (dtEmp.Rows.Count == 1)
                            oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString();
                        else
                        {
                            if (j == dtEmp.Rows.Count)
                                oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString().Trim();
                            else
                                oPayhisProfileItemDate.EmpNoFrom += row["EMPCODE"].ToString().Trim() + "','";
                        }
                    }
                }
                #endregion

                if (New_Function)
                    adpPayhisVariance.OpenTrxTableByEmpNO_Chris(ref DbConn, false, oPayhisProfileItemDate, oPayhisProfileItemDateH, "TRXTABLE", passDetail);
                else
                    adpPayhisVariance.OpenTrxTableByDepartment(ref DbConn, false, oPayhisProfileItemDate, "TRXTABLE");

                if (DbConn.ErrMsg != "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return null;
                }
            }
            else if (sPrintOption == "S")
            {
                // The salary path passes sEmpNoFromTo as it is, together with the sort order and
                // the chosen currency.
                oPayhisProfileItemDate.EmpNoFrom = sEmpNoFromTo;
                oPayhisProfileItemDate.Sort = int.Parse(ddlSortBy.SelectedValue);
                oPayhisProfileItemDate.MultiCurrency = ddlCurrency.SelectedValue.ToString().Trim();

                adpPayhisVariance.OpenTrxTableBySalary(ref DbConn, false, oPayhisProfileItemDate, "TRXTABLE");

                #region Row Sorting
                DataTable dt = DbConn.dbDataSet.Tables["TRXTABLE"];

                if (oPayhisProfileItemDate.Sort == 0)
                {
                    // Sort 0 orders by EMPNO and 1 by EMPNAME. Any other value keeps the adapter's
                    // row order.
                    dt.DefaultView.Sort = "EMPNO";
                    dt = dt.DefaultView.ToTable();
                }
                if (oPayhisProfileItemDate.Sort == 1)
                {
                    dt.DefaultView.Sort = "EMPNAME";
                    dt = dt.DefaultView.ToTable();
                }
                dt.AcceptChanges();

                // DataView.ToTable keeps the source table's name, so the old TRXTABLE must leave
                // the DataSet first. Adding a second table with that name would fail.
                if (DbConn.dbDataSet.Tables.Contains("TRXTABLE"))
                    DbConn.dbDataSet.Tables.Remove("TRXTABLE");
                DbConn.dbDataSet.Tables.Add(dt);
                #endregion

                if (DbConn.ErrMsg != "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return null;
                }
            }
            else if (sPrintOption == "HC")
            {
                // Head counts for the selected periods and cycles are loaded into TRXTABLE.
                adpPayhisVariance.OpenHeadCountByPeriod(ref DbConn, false, oPayhisProfileItemDate, "TRXTABLE");
                if (DbConn.ErrMsg != "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return null;
                }
            }
            else
            {
                // The "A" layout uses the department filter and sort order, and the newer or older
                // adapter call fills TRXTABLE.
                oPayhisProfileItemDate.Department = sDeptFromTo.Replace(",", "','");
                oPayhisProfileItemDate.Sort = int.Parse(ddlSortBy.SelectedValue);

                if (New_Function)
                    adpPayhisVariance.OpenTrxTableByAllowance_Chris(ref DbConn, oPayhisProfileItemDate, passDetail);
                else
                    adpPayhisVariance.OpenTrxTableByAllowance_Thet(ref DbConn, oPayhisProfileItemDate);

                #region Row Sorting
                DataTable dtTableTX = DbConn.dbDataSet.Tables["TRXTABLE"];
                // ALLOWTABLE holds each distinct DESCRIPTION of TRXTABLE once, one row per value,
                // sorted. ToTable keeps the ALLOWTABLE name.
                DataTable dt = new DataTable("ALLOWTABLE");
                var allowcolumn = new DataColumn("ALLOWCODE", typeof(string));
                dt.Columns.Add(allowcolumn);

                // This local query is a LINQ sequence of descriptions. Inside this block it hides
                // the page's Query field of the same name.
                var query = (from row in dtTableTX.AsEnumerable()
                             select row.Field<string>("DESCRIPTION")).Distinct();

                foreach (var row in query)
                {
                    DataRow rowDesc = dt.NewRow();
                    rowDesc["ALLOWCODE"] = row;
                    dt.Rows.Add(rowDesc);
                }
                dt.DefaultView.Sort = "ALLOWCODE";
                dt = dt.DefaultView.ToTable();

                // Sort 0 orders by EMPCODE and 1 by EMP_NAME. The sorted copy then replaces
                // TRXTABLE by name, as in the salary path.
                if (oPayhisProfileItemDate.Sort == 0)
                {
                    dtTableTX.DefaultView.Sort = "EMPCODE";
                    dtTableTX = dtTableTX.DefaultView.ToTable();
                }
                if (oPayhisProfileItemDate.Sort == 1)
                {
                    dtTableTX.DefaultView.Sort = "EMP_NAME";
                    dtTableTX = dtTableTX.DefaultView.ToTable();
                }
                dtTableTX.AcceptChanges();

                DbConn.dbDataSet.Tables.Add(dt);
                if (DbConn.dbDataSet.Tables.Contains("TRXTABLE"))
                    DbConn.dbDataSet.Tables.Remove("TRXTABLE");
                DbConn.dbDataSet.Tables.Add(dtTableTX);
                #endregion

                if (DbConn.ErrMsg != "")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg);
                    return null;
                }
            }
            CloseDB();

            // The pruning runs only when New_Function is false. The ExcludeZero flag has already
            // gone into the query item on every path.
            if(oPayhisProfileItemDate.ExcludeZero && (!New_Function))
            {
                if (sPrintOption == "C")
                {
                    // The company path prunes both pay tables on their computed VARIANCES column.
                    DataRow[] delList = DbConn.dbDataSet.Tables["PAYTABLE"].Select("VARIANCES = 0");
                    DataRow[] delList2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("VARIANCES = 0");

                    foreach (DataRow dr in delList)
                    {
                        DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Remove(dr);
                    }

                    foreach (DataRow dr in delList2)
                    {
                        DbConn.dbDataSet.Tables["PAYTABLE2"].Rows.Remove(dr);
                    }
                }
                else if (sPrintOption == "E")
                {
                    // Each zero-variance row is removed and committed. When that leaves the
                    // employee with no rows, the employee's EMPTABLE entry is removed too, so no
                    // empty employee block is printed.
                    DataRow[] delList = DbConn.dbDataSet.Tables["TRXTABLE"].Select("VARIANCES = 0");

                    foreach (DataRow dr in delList)
                    {
                        string EmpNo = dr["EMPNO"].ToString().Trim();

                        DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Remove(dr);
                        DbConn.dbDataSet.Tables["TRXTABLE"].AcceptChanges();

                        DataRow[] delList2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPNO='" + EmpNo + "'");

                        if (delList2.Length == 0)
                        {
                            DataRow[] delList3 = DbConn.dbDataSet.Tables["EMPTABLE"].Select("EMP_NO='" + EmpNo + "'");

                            if (delList3.Length != 0)
                                DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Remove(delList3[0]);
                        }
                    }                    
                }
                else
                {
                    DataRow[] delList = DbConn.dbDataSet.Tables["TRXTABLE"].Select("VARIANCES = 0");

                    foreach (DataRow dr in delList)
                    {
                        DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Remove(dr);
                    }
                }
            }

            // Adds a one-row ShowTotal table with the sums of the first two amount columns and of
            // VARIANCES, plus the row count as SUMEMPLOYEE. The row is added even when TRXTABLE or
            // a needed column is missing, in which case the sums stay 0.
            if (sPrintOption == "S")
            {
                DataTable dtSum = new DataTable("ShowTotal");
                dtSum.Columns.Add("SUMAMOUNT1", typeof(decimal));
                dtSum.Columns.Add("SUMAMOUNT2", typeof(decimal));
                dtSum.Columns.Add("SUMVARIANCE", typeof(decimal));
                dtSum.Columns.Add("SUMEMPLOYEE", typeof(decimal));

                decimal amount1 = 0;
                decimal amount2 = 0;
                decimal variance = 0;
                decimal sum = 0;

                if (DbConn.dbDataSet.Tables.Contains("TRXTABLE"))
                {
                    DataTable dt1 = DbConn.dbDataSet.Tables["TRXTABLE"];

                    // Initialize column names
                    string amount1col = "AMOUNT1";
                    string amount2col = "AMOUNT2";
                    string variancecol = "VARIANCES";

                    // Without an AMOUNT1 column, the first two columns whose names start with
                    // AMOUNT, ordered by name, are summed. For example, AMOUNT2 and AMOUNT3 become
                    // the first and second amounts. With fewer than two such columns, the column
                    // check below fails.
                    if (!dt1.Columns.Contains("AMOUNT1"))
                    {
                        List<DataColumn> sel = dt1.Columns.Cast<DataColumn>()
                            .Where(c => c.ColumnName.StartsWith("AMOUNT"))
                            .OrderBy(c => c.ColumnName)
                            .ToList();

                        if (sel.Count >= 2)
                        {
                            amount1col = sel[0].ColumnName;
                            amount2col = sel[1].ColumnName;
                        }
                    }

                    // Check columns exist
                    if (dt1.Columns.Contains(amount1col) && dt1.Columns.Contains(amount2col) && dt1.Columns.Contains(variancecol))
                    {
                        foreach (DataRow dr in dt1.Rows)
                        {
                            // A DBNull value counts as 0.
                            amount1 += dr.IsNull(amount1col) ? 0 : Convert.ToDecimal(dr[amount1col]);
                            amount2 += dr.IsNull(amount2col) ? 0 : Convert.ToDecimal(dr[amount2col]);
                            variance += dr.IsNull(variancecol) ? 0 : Convert.ToDecimal(dr[variancecol]);
                            sum++;
                        }
                    }
                }

                DataRow drReport = dtSum.NewRow();
                drReport["SUMAMOUNT1"] = amount1;
                drReport["SUMAMOUNT2"] = amount2;
                drReport["SUMVARIANCE"] = variance;
                drReport["SUMEMPLOYEE"] = sum;
                dtSum.Rows.Add(drReport);

                DbConn.dbDataSet.Tables.Add(dtSum);
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Copies the form into the instance fields that CreateReport and LoadData read. It returns
        /// false when an employee or department in the selection is not among those loaded for the
        /// current filters. Cycles A and B give "A','B" once the last three characters are dropped,
        /// and their texts give strMonth "textA/textB".
        /// </summary>
        protected bool GetValue()
        {
            string sCycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i ++)
            {
		        if (ckbCycle1.Items[i].Selected == true)
		        {
                    sCycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    strCycle += sCycle;
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
		        }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected == true)
                {
                    sCycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    strCycle += sCycle;
                    strMonth = strMonth+ ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }
            if (strMonth.Length > 0)
            {
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }
            if(ckbFullMonth.Checked == true)
            {
                // A checked Full Month overrides both the cycles selected above and the month text
                // with this fixed list and "Full Month".
                strCycle = "E','M','S','B','1','2','3','4','5";
                strMonth = "Full Month";
            }

            // SelectedItem is read without a null check. Both callers first make sure a print
            // option is chosen.
            sPrintOption = radioBLPrintBy.SelectedItem.Value;

            // Empty selections are switched to all checked, so an export with nothing ticked
            // covers every listed employee and department.
            if (mtsddlDepartment.Value.Trim() == "")
            {
                mtsddlDepartment.ClickOnCheckAll(true);
            }

            if (mtsddlEmployee.Value.Trim() == "")
            {
                mtsddlEmployee.ClickOnCheckAll(true);
            }
            sEmpNoFromTo = mtsddlEmployee.Value;

            #region Check Invalid String
            // Each entry of the employee selection is searched for in the "No" column of the
            // employee list loaded with the same filters. The first entry not found returns false,
            // before the period and department fields are filled.
            DataTable dt = getEmployeeData();
            List<string> lstForCompare = dt.AsEnumerable().Select(e => e.Field<string>("No")).ToList();
            List<string> lstStringToCheck = sEmpNoFromTo.Split(',').ToList();
            string valEmp;
            foreach (string s in lstStringToCheck)
            {
                valEmp = lstForCompare.Where(x => x.Contains(s)).FirstOrDefault();
                if (string.IsNullOrEmpty(valEmp))
                {
                    return false;
                }
            }
            #endregion


            List<Period> lstPeriod = new List<Period>();
            lstPeriod.Add(new Period());
            lstPeriod[lstPeriod.Count - 1].Value = ddlPeriodFrom.SelectedItem.Value;
            lstPeriod.Add(new Period());
            lstPeriod[lstPeriod.Count - 1].Value = ddlPeriodTo.SelectedItem.Value;
            sPeriodList = lstPeriod;

            sDeptFromTo = mtsddlDepartment.Value;

            List<string> lstDeptForCompare = getDepartmentCodes();
            // Department entries are split with empty entries dropped, then trimmed, and compared
            // with all department codes, active or not.
            foreach (string s in sDeptFromTo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!lstDeptForCompare.Contains(s.Trim()))
                {
                    return false;
                }
            }

            // Stores the session query code, which CreateReport prints as QuerySelection.
            Session["QuerySelection"] = EPayrollSession.QueryCode;

            return true;
        }

        /// <summary>
        /// Finds values of the given column in payroll history for the two selected periods that
        /// have no matching setup code. It returns an empty string when there are none, otherwise
        /// the values joined by commas followed by a message. In this page it is called only with
        /// DEPARTMENT.
        /// </summary>
        private string CheckCodeExistOrNot(string discrepancyField)
        {
            if (string.IsNullOrEmpty(discrepancyField))
                return "";

            string sSQLCommand;

            // EXCEPT keeps the history values that are absent from the code table for the
            // category, or from the company list when the column is COMPANY.
            if (discrepancyField != "COMPANY")
                sSQLCommand = @"SELECT DISTINCT {0} FROM P_HTRX WHERE PERIOD IN (@LPERIOD,@CPERIOD)
                                        EXCEPT
                                        SELECT DISTINCT CODE FROM CODE WHERE CATEGORY = @CODE";
            else
                sSQLCommand = @"SELECT DISTINCT {0} FROM P_HTRX WHERE PERIOD IN (@LPERIOD,@CPERIOD)
                                        EXCEPT
                                        SELECT CompanyCode FROM Companies";

            string discrepancyCode = "";

            // DEPARTMENT maps to category DEP, COSTCENTER to CST and CATEGORY to CAT. Any other
            // name keeps an empty category.
            switch (discrepancyField)
            {
                case "DEPARTMENT":
                    discrepancyCode = "DEP";
                    break;
                case "COSTCENTER":
                    discrepancyCode = "CST";
                    break;
                case "CATEGORY":
                    discrepancyCode = "CAT";
                    break;
            }

            // The column name goes into the SQL text through String.Format, while the periods and
            // the category are passed as parameters.
            string finalQuery = String.Format(sSQLCommand, discrepancyField);
            Dictionary<string, object> dbParams = new Dictionary<string, object>()
            {
                {"@LPERIOD", ddlPeriodFrom.SelectedItem.Value.ToString()},
                {"@CPERIOD", ddlPeriodTo.SelectedItem.Value.ToString()},
                {"@CODE" , discrepancyCode}
            };

            DataTable dt = new DataTable("dtErrorCode");
            DbConn.OpenTable(finalQuery, dt, dbParams);
            if (dt.Rows.Count == 0) //1) If No Discrepancy Found
                return "";

            // Two missing departments D7 and D9 give "D7,D9", then a line break and the message
            // naming DEPARTMENT.
            string errorCode = String.Join(",", dt.AsEnumerable().Select(e => e.Field<string>(discrepancyField).Trim())) + String.Format("\nOpps! {0} code(s) above appear in payroll data but can't found in Code Setup.\nPlease add it in Code Setup page and try again.", discrepancyField);
            return errorCode;
        }

        /// <summary>
        /// Builds the workbook, adds the footer for one customized company's salary layout, and
        /// writes the file as the whole HTTP response. A null from CreateReport sends nothing, so
        /// only the message box CreateReport raised reaches the user.
        /// </summary>
        private void ExportReport(PaymentVarianceIndex.ReportFormat reportFormat)
        {
            ExcelFile xls = CreateReport();
            if (xls != null
                && EPayrollSession.Customize_Company == "SCC"
                && sPrintOption == "S")
            {
                FooterMessage(xls);// print the footer for pdf and excel files.
            }
            if (xls != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    string path = GetGenerateFilename();

                    switch (reportFormat)
                    {
                        case PaymentVarianceIndex.ReportFormat.Excel:
                            xls.AutofitRowsOnWorkbook(true, true, 1f);
                            // The xlsx is saved to memory first so that Content-Length can be set.
                            // The file always downloads as PayVariance.xlsx.
                            xls.Save(memoryStream, TFileFormats.Xlsx);
                            memoryStream.Position = 0;

                            Response.Clear();
                            // The hidden TokenValue is returned in a cookie named
                            // fileDownloadToken along with the file.
                            Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                            Response.AddHeader("Content-Disposition", "attachment; filename=PayVariance.xlsx");
                            Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                            Response.ContentEncoding = Encoding.UTF8;
                            Response.ContentType = "application/ms-excel";
                            Response.BinaryWrite(memoryStream.ToArray());
                            Response.Flush();
                            // Response.End stops the request after the flush, so no page markup
                            // follows the file.
                            Response.End();
                            break;
                        case PaymentVarianceIndex.ReportFormat.PDF:
                            using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                            {
                                TPaperSize pageSize;
                                // Only layout "P" gives portrait A4. "L", "L2" and any other value
                                // print on rotated A4.
                                if (ddlReportFormat.SelectedValue == "P") //Portrait
                                    pageSize = TPaperSize.A4;
                                else
                                    pageSize = TPaperSize.A4_Rotated;

                                pdf.PageSize = new TPaperDimensions(pageSize);
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;

                                // ActiveSheet counts from 1 in FlexCel, so the first sheet is made
                                // active, and ExportSheet renders only the active sheet.
                                xls.ActiveSheet = 1;
                                xls.AutofitRowsOnWorkbook(true, true, 1f);
                                pdf.Workbook = xls;
                                pdf.BeginExport(memoryStream);
                                pdf.ExportSheet();
                                pdf.EndExport();

                                memoryStream.Position = 0;

                                Response.Clear();
                                Response.AppendCookie(new System.Web.HttpCookie("fileDownloadToken", TokenValue.Value));
                                Response.AddHeader("Content-Disposition", "attachment; filename=PayVariance.pdf");
                                Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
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
        /// Validates in this order: a company when the company filter is on, a print option,
        /// GetValue's checks, then at least one cycle. New_Function is set and the PDF built only
        /// after all of these pass.
        /// </summary>
        protected void btnNewPDF_Click(object sender, EventArgs e)
        {
            #region Validation
            Core.BaseAdapter ba = new Core.BaseAdapter();
            if (ba.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1" && ddlCompany.SelectedValue == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select a Company!");
                return;
            }
            if (String.IsNullOrEmpty(radioBLPrintBy.SelectedValue))
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select Print By option.");
            else
            {
                if (!GetValue())
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid string value found.");
                    return;
                }

                // strCycle is empty only when no cycle item is selected and Full Month is
                // unchecked.
                if (String.IsNullOrEmpty(strCycle))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please select Pay Cycle.");
                    return;
                }

                New_Function = true;
                ExportReport(ReportFormat.PDF);
            }
            #endregion
        }

        /// <summary>
        /// Runs the same validation sequence as the PDF handler and ends in an Excel export
        /// instead.
        /// </summary>
        protected void btnNewExcel_Click(object sender, EventArgs e)
        {
            #region Validation
            Core.BaseAdapter ba = new Core.BaseAdapter();
            if (ba.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1" && ddlCompany.SelectedValue == "")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select a Company!");
                return;
            }
            if (String.IsNullOrEmpty(radioBLPrintBy.SelectedValue))
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select Print By option.");
            else
            {
                if (!GetValue())
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid string value found.");
                    return;
                }

                if (String.IsNullOrEmpty(strCycle))
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Please select Pay Cycle.");
                    return;
                }

                New_Function = true;
                ExportReport(ReportFormat.Excel);
            }
            #endregion
        }
        #endregion
    }
}
