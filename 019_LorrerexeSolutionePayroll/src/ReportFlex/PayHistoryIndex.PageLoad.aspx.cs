/*
 * Sets up the pay history report form and checks its period range before a report is produced.
 * Page_Load reads the login and payroll tokens from session, sets the date range and access token,
 * and shows or hides options by country on every request. On the first request it also fills the
 * period, employee, department and cost centre lists inside one OpenDB/CloseDB pair. When the
 * decrypted GenerateType is "E", the form is forced to the full login year and locked. The period
 * handlers recompute FromDate/ToDate and rebind the employee list, the radio handlers switch which
 * range lists are editable, and Check validates the chosen periods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.AccessControl;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Infragistics.WebUI.UltraWebGrid;
using System.Diagnostics;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Service client for periods, created anew on each BindDDLPeriod call and kept in this
        /// field.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient periodBAL;
        /// <summary>
        /// Set once per request in Page_Load before any list binding, because the period and code
        /// service calls below pass it through.
        /// </summary>
        private AccessToken accessToken;
        private int year;
        /// <summary>
        /// Both queries are reloaded on every request: XQuery from the payroll token in session and
        /// UQuery from adtEmsGlobal.
        /// </summary>
        private string XQuery;
        private string UQuery;
        /// <summary>
        /// Page fields do not survive between postbacks, so these default to the whole login year
        /// on each load and are overwritten only by the period handlers during that request.
        /// </summary>
        private DateTime FromDate;
        private DateTime ToDate;

        protected HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager;
        protected HtmlInputHidden TokenValue;
        protected UpdatePanel upPayHistory;
        protected Panel pnlForm;
        protected Label lblTitle;
        protected Panel Panel2;
        protected HtmlTableCell lblFS;
        protected Label lblFontSize;
        protected HtmlTableCell ddlFS;
        protected DropDownList ddlFontSize;
        protected Label lbl1;
        protected Label lblPeriodFrom;
        protected DropDownList ddlPeriodFrom;
        protected Label Label2;
        protected DropDownList ddlPeriodTo;
        protected Label Label3;
        protected DropDownList ddlFromEmployee;
        protected Label Label4;
        protected DropDownList ddlToEmployee;
        protected Label Label5;
        protected DropDownList ddlDepFrom;
        protected Label Label6;
        protected DropDownList ddlDepTo;
        protected Label Label7;
        protected DropDownList ddlCostcentreFrom;
        protected Label Label8;
        protected DropDownList ddlCostcentreTo;
        protected CheckBox ckbFullMonth;
        protected CheckBoxList ckbCycle1;
        protected CheckBoxList ckbCycle2;
        protected Panel Panel1;
        protected RadioButton RadioBtnEmployee;
        protected DropDownList ddlSortBy;
        protected RadioButton RadioBtnDepartment;
        protected RadioButton RadioBtnDepartmentDetailed;
        protected RadioButton RadioBtnCompany;
        protected RadioButton RadioBtnCostCentre;
        protected RadioButton RadioBtnCostCentreDetailed;
        protected RadioButton RadioButtonPrintAll;
        protected Label lblReportType;
        protected DropDownList ddlReportFormat;
        protected Panel Panel3;
        protected CheckBox chkboxGroup;
        protected CheckBox chkInclGrandTotal;
        protected CheckBox chkShowYTD;
        protected CheckBox chkExcludeIR21;
        protected CheckBox chkIncRCB;
        protected CheckBox chkShowNRIC;
        protected CheckBox chkExcludeLeave;
        protected CheckBox chkIncErCPFAcc;
        protected CheckBox chkShowDesc;
        protected CheckBox chkShowAllowCode;
        protected Button btnPreview;
        protected Button btnExportPDF;
        protected Button btnExportExcel;
        protected Button btnExportNonPivotExcel;
        protected Button btnGenerate;
        protected Button btnGenerateEA;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblEmpSearch;
        protected Button Button2;
        protected HiddenField hfGetEmpNo;
        protected Button btnFakeEmpSearch;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label1;

        /// <summary>
        /// Runs on every request in a fixed order: generate mode, font size, session values, dates,
        /// access token, country options, first-load binding, generate-mode locking and finally the
        /// currency helper.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
             
            // Stays empty when the query string has no GenerateType, so both "E" branches below
            // are skipped.
            string sGenerateType = string.Empty;
            if (Request.QueryString["GenerateType"] != null)
            {
                sGenerateType = CryptorEngine.Decrypt(Request.QueryString["GenerateType"].ToString(), true);
            }
            if (sGenerateType == "E")
            {
 
                Core.BaseAdapter ba = new Core.BaseAdapter();
                // The EA button appears only when the ePayroll setup parameter e_ea reads exactly
                // "1"; otherwise it keeps the visibility it already has.
                if (ba.LoadSetupParam("e_ea", "ePayroll") == "1")
                {
                    btnGenerateEA.Visible = true;
                }
            }
            // The font size controls apply only when both the FontSize flag is "1" and the country
            // is SINGAPORE; the current selection is copied into session on every request,
            // postbacks included.
            if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE")
            {
                lblFontSize.Visible = true;
                ddlFontSize.Visible = true;
                lbl1.Visible = true;

                // An empty display value overrides any display rule on these cells, so the cells
                // show with their default layout.
                lblFS.Attributes.Add("style", "display:");
                ddlFS.Attributes.Add("style", "display:");

                Session["FontSize"] = ddlFontSize.SelectedValue;
            }

            isNonPivot = false;
            strYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            // Convert.ToInt16 throws if the login year is not numeric, which stops the page before
            // any binding happens.
            year = Convert.ToInt16(strYear);

            // The strings are day-first, so parsing relies on a culture that reads dd/MM; for year
            // 2024 this gives 1 Jan 2024 and 31 Dec 2024.
            FromDate = Convert.ToDateTime("01/01/" + year);
            ToDate = Convert.ToDateTime("31/12/" + year);
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            // Must come before the country branch and first-load binding, because BindDDLPeriod
            // and BindDepartment send this token with their service calls.
            accessToken = GetAccessToken();

            // The country branch runs on postbacks too. Indonesia hides all five optional
            // checkboxes and the report format. Malaysia shows only the allowance code option. Any
            // other country shows the IR21 exclusion and the report format.
            if (EPayrollSession.Country == "INDONESIA")
            {
                chkExcludeIR21.Attributes.Add("Style", "display:none");
                chkIncRCB.Attributes.Add("Style", "display:none");
                chkIncErCPFAcc.Attributes.Add("Style", "display:none");
                chkShowNRIC.Attributes.Add("Style", "display:none");
                chkShowAllowCode.Attributes.Add("Style", "display:none");
                lblReportType.Visible = false;
                ddlReportFormat.Visible = false;
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                chkExcludeIR21.Attributes.Add("Style", "display:none");
                chkIncRCB.Attributes.Add("Style", "display:none");
                chkIncErCPFAcc.Attributes.Add("Style", "display:none");
                chkShowNRIC.Attributes.Add("Style", "display:none");
                chkShowAllowCode.Attributes.Add("Style", "display:block");
                lblReportType.Visible = false;
                ddlReportFormat.Visible = false;
            }
            else
            {
                chkExcludeIR21.Attributes.Add("Style", "display:block");
                // Case-sensitive match: only a session user id of exactly SUPPORT sees the RCB and
                // employer CPF account options.
                if (EPayrollSession.sUserId != "SUPPORT")
                {
                    chkIncRCB.Attributes.Add("Style", "display:none");
                    chkIncErCPFAcc.Attributes.Add("Style", "display:none");
                }
                else
                {
                    chkIncRCB.Attributes.Add("Style", "display:block");
                    chkIncErCPFAcc.Attributes.Add("Style", "display:block");
                }
                lblReportType.Visible = true;
                ddlReportFormat.Visible = true;
            }


            // List binding and cookie restore happen only on the first request, so postbacks keep
            // the user's selections from view state.
            if (!Page.IsPostBack)
            {
                if (Request.Cookies["PayHistoryCookies"] != null)
                {
                    // A missing or empty value is written back as FALSE so the ToUpper below has a
                    // string to work on. This changes only the request's copy of the cookie, not
                    // the one in the browser.
                    if (String.IsNullOrEmpty(Request.Cookies["PayHistoryCookies"].Values["chkShowAllowCode"]))
                        Request.Cookies["PayHistoryCookies"].Values["chkShowAllowCode"] = "FALSE";
                    chkShowAllowCode.Checked = (Request.Cookies["PayHistoryCookies"].Values["chkShowAllowCode"].ToUpper() == "TRUE" ? true : false);
                }

                PreValidationCheck();
                
                btnExportNonPivotExcel.Visible = true;
    
               
                // Only Value is set from the login period; BindDDLPeriod then loads the periods
                // for this period's year and the year before into each list.
                Period RptPeriod = new Period();
                RptPeriod.Value = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
                BindDDLPeriod(ddlPeriodFrom, RptPeriod);
                BindDDLPeriod(ddlPeriodTo, RptPeriod);
                // From defaults to January of the login year, so year "2024" selects "202401". To
                // defaults to the login period itself.
                ddlPeriodFrom.SelectedValue = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + "01";
                ddlPeriodTo.SelectedValue = RptPeriod.Value;


                // All four bindings share the one DbConn opened here, and BindCostCentre reads it
                // directly, so they must stay between OpenDB and CloseDB.
                OpenDB();
                empddlDatabinding();
                BindDepartment();
                BindCostCentre();
                CheckBoxList_AutoSelect();
                CloseDB();

                // The range lists start disabled and are enabled only by the department or cost
                // centre radio handlers.
                ddlDepFrom.Enabled = false;
                ddlDepTo.Enabled = false;
                ddlCostcentreFrom.Enabled = false;
                ddlCostcentreTo.Enabled = false;

            }


            // Runs on every request, postbacks included, so the locked full-year settings are
            // applied again even if the posted values differ.
            if (sGenerateType == "E")
            {
               
                ddlPeriodFrom.SelectedValue = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + "01";
                // Forces the range to January through December of the login year, e.g. "202401" to
                // "202412" for 2024.
                ddlPeriodTo.SelectedValue = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + "12";
                ddlPeriodFrom.Enabled = false;
                ddlPeriodTo.Enabled = false;
                ddlFromEmployee.Enabled = false;
                ddlToEmployee.Enabled = false;
                // Registers the client-side DisableBtn call under the key DisableBtn, so repeated
                // registration in one request is not duplicated.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "DisableBtn", "DisableBtn()", true);
                ddlDepFrom.Enabled = false;
                ddlDepTo.Enabled = false;
                ddlCostcentreFrom.Enabled = false;
                ddlCostcentreTo.Enabled = false;

                ckbFullMonth.Checked = true;
                ckbFullMonth.Enabled = false;

                // Every cycle item is ticked and then both lists are disabled, so all cycles are
                // always included in this mode.
                for (int i = 0; i < ckbCycle1.Items.Count; i++)
                    ckbCycle1.Items[i].Selected = true;
                for (int j = 0; j < ckbCycle2.Items.Count; j++)
                    ckbCycle2.Items[j].Selected = true;
                ckbCycle1.Enabled = false;
                ckbCycle2.Enabled = false;
                RadioBtnDepartment.Enabled = false;
                RadioBtnDepartmentDetailed.Enabled = false;
                RadioBtnEmployee.Enabled = false;
                ddlSortBy.Enabled = false;

                RadioBtnCostCentre.Enabled = false;
                RadioBtnCostCentreDetailed.Enabled = false;
                RadioBtnCompany.Enabled = false;
                chkboxGroup.Enabled = false;
                chkExcludeIR21.Enabled = false;
                chkShowYTD.Enabled = false;
                chkExcludeLeave.Enabled = false;
                chkInclGrandTotal.Enabled = false;
                chkIncRCB.Enabled = false;
                chkIncErCPFAcc.Enabled = false;

                // Only the export buttons are hidden here; the EA button shown earlier stays
                // visible.
                btnExportPDF.Visible = false;
                btnExportExcel.Visible = false;
                btnExportNonPivotExcel.Visible = false;

            }
            JqueryConfirmDialog(85);

            // The helper flag is true only when the trimmed, lower-cased currency mode is "multi"
            // and the follow-local-amount setting is not "1".
            adpPayhis.MultiCurrencyHelper = new Lorrerex.DbUtil.MultiCurrencyFAMOUNTHelper(
                EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" &&
                !(EPayrollSession.sMultiCurrencyFollowLocalAmt == "1"));
          
        }



        /// <summary>
        /// FromDate is the first day of the chosen From month. ToDate is always 31 December of the
        /// To year, whatever To month is picked: From 202403 and To 202405 give 1 Mar 2024 to 31
        /// Dec 2024.
        /// </summary>
        protected void ddlPeriodFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            FromDate = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);
            ToDate = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1).AddMonths(1).AddDays(-1);

            // Reads the item text as a yyyyMM number and rebinds employees only when To is not
            // before From; 202405 minus 202403 is 2, so the list is refreshed.
            if (Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim()) - Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim()) >= 0)
            {
                OpenDB();
                empddlDatabinding();
                CloseDB();
            }

        }
        /// <summary>
        /// Repeats the From handler's logic so either list change rebinds employees with the same
        /// date rule.
        /// </summary>
        protected void ddlPeriodTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            FromDate = new DateTime(Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(0, 4)), Convert.ToInt32(ddlPeriodFrom.SelectedValue.Substring(4, 2)), 1);
            ToDate = new DateTime(Convert.ToInt32(ddlPeriodTo.SelectedValue.Substring(0, 4)), 12, 1).AddMonths(1).AddDays(-1);

            if (Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim()) - Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim()) >= 0)
            {
                OpenDB();
                empddlDatabinding();
                CloseDB();
            }

        }

        /// <summary>
        /// Only this handler enables the department range and only rdoCostCtrChecked enables the
        /// cost centre range; each other radio handler disables all four range lists.
        /// </summary>
        protected void rdoDeptChecked(object sender, EventArgs e)
        {
            ddlDepFrom.Enabled = true;
            ddlDepTo.Enabled = true;
            ddlCostcentreFrom.Enabled = false;
            ddlCostcentreTo.Enabled = false;
        }
        protected void rdoDeptDetailChecked(object sender, EventArgs e)
        {
            ddlDepFrom.Enabled = false;
            ddlDepTo.Enabled = false;
            ddlCostcentreFrom.Enabled = false;
            ddlCostcentreTo.Enabled = false;
        }
        protected void rdoEmpChecked(object sender, EventArgs e)
        {
            ddlDepFrom.Enabled = false;
            ddlDepTo.Enabled = false;
            ddlCostcentreFrom.Enabled = false;
            ddlCostcentreTo.Enabled = false;
        }
        protected void rdoCostCtrChecked(object sender, EventArgs e)
        {
            ddlDepFrom.Enabled = false;
            ddlDepTo.Enabled = false;
            ddlCostcentreFrom.Enabled = true;
            ddlCostcentreTo.Enabled = true;
        }
        protected void rdoCostCtrDetailChecked(object sender, EventArgs e)
        {
            ddlDepFrom.Enabled = false;
            ddlDepTo.Enabled = false;
            ddlCostcentreFrom.Enabled = false;
            ddlCostcentreTo.Enabled = false;
        }
        protected void rdoCompChecked(object sender, EventArgs e)
        {
            ddlDepFrom.Enabled = false;
            ddlDepTo.Enabled = false;
            ddlCostcentreFrom.Enabled = false;
            ddlCostcentreTo.Enabled = false;
        }
        protected void rdoPrintALlChecked(object sender, EventArgs e)
        {
            ddlDepFrom.Enabled = false;
            ddlDepTo.Enabled = false;
            ddlCostcentreFrom.Enabled = false;
            ddlCostcentreTo.Enabled = false;
        }

        /// <summary>
        /// Sends a two-item list to the period service: the given period and a new Period whose
        /// Year is one less. For Year "2024" the second item gets "2023". int.Parse throws if the
        /// first Year is not numeric.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, Period period)
        {
            periodBAL = new Lorrerex.eSolution.ePayroll.PeriodService.PeriodBALClient();
            List<Period> list = new List<Period>();
            list.Add(period);
            list.Add(new Period());
            list[list.Count - 1].Year = (int.Parse(list[list.Count - 2].Year) - 1).ToString();
            ddl.DataSource = periodBAL.LoadbyYears(list.ToArray(), accessToken);
            ddl.DataBind();
        }
        /// <summary>
        /// The IsActive value -1 is passed to the code service as is, and only the first returned
        /// table is used.
        /// </summary>
        protected void BindDepartment()
        {
            CodeBALClient eCodeServ;
            Code eCode = new Code();
            eCodeServ = new CodeBALClient();
            DataTable tblDep = new DataTable();


            eCode = new Code();
            eCode.IsActive = -1;
            eCode.Category.Code = "DEP";
            tblDep = eCodeServ.LoadCodeandDescriptionbyCategoryandIsActive(eCode, accessToken).Tables[0];
            if (tblDep.Rows.Count > 0)
            {
                // Adds a computed display column built from the first two columns. With "FIN" and
                // "Finance", code mode shows "FIN [Finance]", otherwise "Finance [FIN]". The list
                // is sorted by whichever column comes first in the text.
                DataColumn each = tblDep.Columns.Add("DESC_CODE");

                if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                {
                    each.Expression = tblDep.Columns[0].ColumnName + "+' ['+" + tblDep.Columns[1].ColumnName + "+']'";
                    tblDep.DefaultView.Sort = tblDep.Columns[0].ColumnName + " ASC";
                }
                else
                {
                    each.Expression = tblDep.Columns[1].ColumnName + "+' ['+" + tblDep.Columns[0].ColumnName + "+']'";
                    tblDep.DefaultView.Sort = tblDep.Columns[1].ColumnName + " ASC";
                }

                // Binding a DataTable goes through its DefaultView, so the sort set above decides
                // the item order; the value field relies on a column named CODE.
                ddlDepFrom.DataSource = tblDep;
                ddlDepFrom.DataTextField = "DESC_CODE";
                ddlDepFrom.DataValueField = "CODE";
                ddlDepFrom.DataBind();

                ddlDepTo.DataSource = tblDep;
                ddlDepTo.DataTextField = "DESC_CODE";
                ddlDepTo.DataValueField = "CODE";
                ddlDepTo.DataBind();

                // From starts at the first item and To at the last, so the default range covers
                // every department.
                ddlDepFrom.SelectedIndex = 0;
                ddlDepTo.SelectedIndex = ddlDepFrom.Items.Count - 1;
            }
            else
            {
                // With no rows, each list gets one blank item, which leaves a selectable but empty
                // value.
                ddlDepFrom.Items.Insert(0, new ListItem("", ""));
                ddlDepTo.Items.Insert(0, new ListItem("", ""));
            }
        }
        /// <summary>
        /// Uses DbConn directly, so it must run while OpenDB is in effect. Both lists get the same
        /// query, ordered by [Code] or by [DESC] to match the display setting.
        /// </summary>
        protected void BindCostCentre()
        {
            if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostcentreFrom, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[Code]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostcentreTo, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[Code]");
            }
            else
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostcentreFrom, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[DESC]");
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCostcentreTo, "CODE", "Code", "DESC", "CATEGORY", "CST", "", "", "[DESC]");
            }

            // The loop indexes the To list with the From list's count, relying on both lists
            // having been filled by identical queries with the same items in the same order.
            if (ddlCostcentreFrom.Items.Count > 0)
            {
                for (int i = 0; i < ddlCostcentreFrom.Items.Count; i++)
                {
                    if (EPayrollSession.DisplayDropdownBy.ToLower().Trim() == "code")
                    {
                        // Code mode turns value CST01 with text "Admin" into "CST01 [Admin]";
                        // description mode gives "Admin [CST01]".
                        ddlCostcentreFrom.Items[i].Text = ddlCostcentreFrom.Items[i].Value + " [" + ddlCostcentreFrom.Items[i].Text + "]";
                        ddlCostcentreTo.Items[i].Text = ddlCostcentreTo.Items[i].Value + " [" + ddlCostcentreTo.Items[i].Text + "]";
                    }
                    else
                    {
                        ddlCostcentreFrom.Items[i].Text = ddlCostcentreFrom.Items[i].Text + " [" + ddlCostcentreFrom.Items[i].Value + "]";
                        ddlCostcentreTo.Items[i].Text = ddlCostcentreTo.Items[i].Text + " [" + ddlCostcentreTo.Items[i].Value + "]";
                    }

                }
                ddlCostcentreFrom.SelectedIndex = 0;
                ddlCostcentreTo.SelectedIndex = ddlCostcentreFrom.Items.Count - 1;
            }
            else
            {
                ddlCostcentreFrom.Items.Insert(0, new ListItem("", ""));
                ddlCostcentreTo.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// For each process with the given name, it first asks the process to close its main window
        /// and kills it only when that request returns false. Any exception ends the loop silently.
        /// </summary>
        public void KillProcess(string processName)
        {
            Process foo = new Process();
            try
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {

                    if (!process.CloseMainWindow())
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Opens its own connection and reads COMPANY from the first row of the company profile
        /// table; when the table cannot be opened it returns an empty string.
        /// </summary>
        protected string GetCompanyName()
        {
            OpenDB();
            string result = String.Empty;
            Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter hr = new Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter();
            bool flag = hr.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (!flag)
            {
                return "";
            }

            DataRow rs = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            result = rs["COMPANY"].ToString().Trim(); //company name
            CloseDB();

            return result;
        }


        /// <summary>
        /// Difference counts months between the two periods from their yyyyMM text. 202402 to
        /// 202501 gives (2025-2024)*12 + 1 - 2 = 11 and passes, while 202401 to 202501 gives 12 and
        /// is rejected as more than 12 months.
        /// </summary>
        protected bool Check()
        {

            Difference = (Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(0, 4)) -
                Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(0, 4))) * 12 +
                Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(4, 2)) -
                Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2));

            if (Difference > 11)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two period range is more than 12 months. Please re-select again!')</script>");

                return false;
            }
            else if (Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim()) - Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim()) < 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period From cannot be greater than Period To. Please select proper period range again.");
                return false;
            }
            return true;            
        }

        /// <summary>
        /// Runs only for SINGAPORE on the first request. It checks the BANKALIAS/BANK_ALIAS column
        /// pair through ReportEngine and only shows a warning on failure; the page still loads.
        /// </summary>
        private void PreValidationCheck()
        {
            if (EPayrollSession.Country == "SINGAPORE")
            {
                Dictionary<string, string> dicColumnName = new Dictionary<string, string>();
                dicColumnName.Add("BANKALIAS", "BANK_ALIAS");
                string errMsg = string.Empty;
                OpenDB();
                bool isSuccess = ReportEngine.AreColumnsExists(dicColumnName, ref errMsg, ref DbConn);
                CloseDB();
                if (!isSuccess)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, errMsg.ToString());
                }
            }
        }
}

}
