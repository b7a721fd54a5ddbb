/*
 * Backs the page for viewing and changing one employee's processed pay record. Page_Load works out
 * the cycle, period, employee, setup flags and database connection parts, and stores them in
 * shared fields. On first load it also binds the controls and lists employees whose payroll looks
 * inconsistent. Page_PreRender runs after the click handlers and uses those fields to choose
 * panels, labels and button states by country, currency and customer setting. It also asks the pay
 * engine service to pre-validate the employee. The handlers send remark and voluntary CPF changes
 * to that same service.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Payroll;
using System.Drawing;
using CustomDropDown;
using System.Web.UI;
using System.Linq;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        /// <summary>
        /// Each call to MsgBoxPayroll or MoveButtonDisable here only sets up controls. The early
        /// return at the authorization gate skips everything below, so the cycle, period, token and
        /// bindings are never set for a blocked user.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // These reset on every request. chkAdjustIncome stays hidden unless the check at the
            // end of this method shows it again.
            isSaveDirty = false;
            chkAdjustIncome.Visible = false;

            // Users with wages hidden are blocked unless the session also allows entry into this
            // page with wages hidden.
            if (EPayrollSession.sIsWageHIde == "Y" && !(EPayrollSession.IsEnabledEntryInModifyPageWithHideWage))
            {                
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "You are not authorized to see this page.", false);
                // The arguments match the ones PreRender uses while a recalculation is pending.
                MoveButtonDisable(0, 1);
                btnGenerateCalcText.Visible = false;
                return;
            }

            // The token is kept in a field because the pre-validation call in Page_PreRender
            // reuses it.
            accesstoken = GetAccessTokenDB();
            // This is only the default, and the branches below may replace it.
            CYCLE = LoginSession.Cycle;

            String _LorrerexSolutionStr = "";
            // A missing or blank setting leaves the string empty, so only an explicit "1" sends
            // control to the else branch.
            if (System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"] != null && System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"].ToString() != "")
                _LorrerexSolutionStr = System.Configuration.ConfigurationManager.AppSettings["MergeLorrerexSolution"].ToString().Trim();

            // In this branch the cycle is the first character of RequestQueryString(). When that
            // character is "P", the first character of the decoded Page parameter is used instead.
            // For example, "P…" with Page "B…" gives "B".
            if (EPayrollSession.IsTimesSolution && _LorrerexSolutionStr != "1")
            {
                _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
                CYCLE = RequestQueryString().Substring(0, 1);
                if (CYCLE == "P")
                    CYCLE = Server.UrlDecode(Request.QueryString["Page"].ToString().Substring(0, 1));
                // The recalculation flag and employee are only initialised on first load.
                // Postbacks keep whatever value the hidden field and field already hold.
                if (!Page.IsPostBack)
                {
                    hfIsRecalculate.Value = "";

                    if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                        EMP_CODE = EPayrollSession.SelectedEmpNo;
                        
                }
            }
            else
            {
                _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
                // Without a Page parameter, CYCLE keeps the login-session value and EMP_CODE is
                // not taken from the session.
                if (Page.Request.QueryString["Page"] != null)
                {
                    CYCLE = Server.UrlDecode(Page.Request.QueryString["Page"].ToString().Substring(0, 1));

                    if (!Page.IsPostBack)
                    {
                        hfIsRecalculate.Value = "";

                        if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                            EMP_CODE = EPayrollSession.SelectedEmpNo;

                    }
                }
            }

            Lorrerex.eSolution.ePayroll.Core.BaseAdapter baseAdapter = new Lorrerex.eSolution.ePayroll.Core.BaseAdapter();

            // The basic, adjust and engine flags are kept as raw setup strings. Casual payroll and
            // income adjustment become booleans, true only for the value "1".
            IsComputeBasic = baseAdapter.LoadSetupParam("basic_compute", "ePayroll");
            adjust_basic = baseAdapter.LoadSetupParam("adjust_basic", "ePayroll");
            bModifyPayrollEngine = baseAdapter.LoadSetupParam("modify_payrollengine", "ePayroll");
            isFullCasualPayroll = (baseAdapter.LoadSetupParam("full_casual_payroll", "ePayroll") == "1");
            IsIncoAdjustmentOpen = (baseAdapter.LoadSetupParam("adjust_inco", "ePayroll") == "1");
            midAdvance = baseAdapter.LoadSetupParam("midadvance", "ePayroll");
            // A cycle of "E" from the query string falls back to the login-session cycle.
            if (CYCLE == "E")
                CYCLE = LoginSession.Cycle;

            // Each of the four connection parts comes from the session DbToken when one exists and
            // its field is non-null. Otherwise it comes from the matching app setting.
            if (Session["DbToken"] != null && ((Lorrerex.DbUtil.DbToken)Session["DbToken"]).Database != null)
                _sDBName = ((Lorrerex.DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Database.Trim();
            else
                _sDBName = System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString();

            if (Session["DbToken"] != null && ((Lorrerex.DbUtil.DbToken)Session["DbToken"]).User != null)
                _sUser = ((Lorrerex.DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).User.Trim();
            else
                _sUser = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString();

            if (Session["DbToken"] != null && ((Lorrerex.DbUtil.DbToken)Session["DbToken"]).Id != null)
                _sUserId = ((Lorrerex.DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Id.Trim();
            else
                _sUserId = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString();

            if (Session["DbToken"] != null && ((Lorrerex.DbUtil.DbToken)Session["DbToken"]).Database != null)
                _sServer = ((Lorrerex.DbUtil.DbToken)System.Web.HttpContext.Current.Session["DbToken"]).Server.Trim();
            else
                _sServer = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString();

            // On first load the period comes from the login session. The controls are then filled
            // by four calls in this order. The catch rethrows any exception unchanged in type.
            if (!Page.IsPostBack)
            {
                PERIOD = LoginSession.Period;

                try
                {
                    BindDropDown();
                    GetAllProcessedEmployee();
                    LoadModifyPayRecordByEmpNo();
                    AllowDeducDataBindingPopup();
                    // Single-currency and multi-currency headers are toggled here, but
                    // Page_PreRender hides both and shows one again. The final visibility is
                    // decided there.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        CurrencyCodeBindingPopup();
                        divSingleCurrencyAdHocHeader.Visible = false;
                    }
                    else
                    {
                        divMultiCurrencyAdHocHeader.Visible = false;
                    }
                }
                catch (Exception err)
                {
                    throw err;
                }
            }
            else
            {
                // On postback the period comes from the country-specific period dropdown. If that
                // dropdown is empty, PERIOD is not assigned here.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    if (ddlPeriod1My.Items.Count > 0) PERIOD = ddlPeriod1My.SelectedValue;
                }
                else
                {
                    if (ddlPeriod1.Items.Count > 0) PERIOD = ddlPeriod1.SelectedValue;
                }
            }

            // Only the exact value "T" in the hidden field sets the hide-wage flag.
            IS_HIDE_WAGE = hfHideWage.Value == "T" ? true : false;
            sNPLToolTip = GetNoPayLegend();
            sAbsentToolTip = GetAbsentLegend();
            JqueryAlertBox(MessageIcon.Warning, null);

            // The second column of the NPL/absent and rest-day grids is hidden outside Singapore.
            // This only happens when the grid already has rows.
            if (gvNplAbsent.Rows.Count > 0)
            {
                if (EPayrollSession.Country != "SINGAPORE")
                {
                    gvNplAbsent.Columns[1].Visible = false;
                }
            }

            if (gvRestDay.Rows.Count > 0)
            {
                if (EPayrollSession.Country != "SINGAPORE")
                {
                    gvRestDay.Columns[1].Visible = false;
                }
            }

            JqueryConfirmDialog(85);

            // On first load, two employee filters are built from the session query and the user
            // query. The payroll run adapter then lists employees whose payroll looks incorrect.
            if (!Page.IsPostBack)
            {
                DataTable dt = new DataTable();

                String Cs, Ama;
                string strQuery, tstrQuery, strQuery2;

                Ama = EPayrollSession.XQuery;

                Cs = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

                string SDate, EDate;
                System.DateTime Dates, Datee;
                // PERIOD is treated as yyyyMM, and its first four characters give the calendar
                // year. For example, "202403" gives 2024-01-01 to 2024-12-31.
                SDate = PERIOD.Substring(0, 4) + "-" + "01" + "-" + "01";
                EDate = PERIOD.Substring(0, 4) + "-" + "12" + "-" + "31";
                Dates = System.Convert.ToDateTime(SDate);
                Datee = System.Convert.ToDateTime(EDate);

                // This gives the last day of the period month: the first of the month, plus one
                // month, minus one day. For example, "202402" → 2024-02-01 → 2024-03-01 →
                // 2024-02-29.
                System.DateTime StartDate = System.DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                StartDate = StartDate.AddMonths(1);
                System.DateTime EndDate = StartDate.AddDays(-1);

                // The first filter keeps employees hired by year end whose last payment date falls
                // before the last day of the period month.
                tstrQuery = " AND EMPLOYEE.HIRED_DATE <= '" + Datee.ToString("yyyy-MM-dd")
                            + "' AND EMPLOYEE.LAST_PAYMENT_DATE < '" + EndDate.ToString("yyyy-MM-dd") + "'";

                strQuery = Ama + Cs + tstrQuery;

                StartDate = new DateTime(Convert.ToInt32(PERIOD.Substring(0, 4)), Convert.ToInt32(PERIOD.Substring(4, 2)), 1);
                StartDate = StartDate.AddMonths(1);
                EndDate = StartDate.AddDays(-1);

                // The second filter keeps employees hired on or after 1 January of the period's
                // year.
                tstrQuery = " AND EMPLOYEE.HIRED_DATE >= '" + Dates.ToString("yyyy-MM-dd") + "'";
                strQuery2 = Ama + Cs + tstrQuery;

                RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
                RunObj.OpenDB();
                // If the adapter returns false, the grid is not rebound and ShowDialog keeps its
                // earlier value. Otherwise ShowDialog is 1 when rows came back and 0 when none
                // did.
                if (RunObj.GetIncorrectPayrollEmployee("DEFAULT", PERIOD, CYCLE, ref dt, strQuery, strQuery2, false))
                {
                    gvIncorrect.DataSource = dt;
                    gvIncorrect.DataBind();
                    if (dt.Rows.Count > 0)
                        ShowDialog = 1;
                    else
                        ShowDialog = 0;
                }
                RunObj.CloseDB();
            }


            // Rows are recoloured on every request, postbacks included. Later checks overwrite
            // earlier ones: hire date gives green, last payment date gives pink, and NOPAY "T"
            // gives blue. A row with all three ends up LightBlue.
            if (gvIncorrect.Rows.Count > 0)
            {
                for (int j = 0; j <= gvIncorrect.Rows.Count - 1; j++)
                {
                    string tmpHireDate = ((System.Web.UI.WebControls.Label)gvIncorrect.Rows[j].FindControl("lblHiredDate")).Text;
                    if (tmpHireDate.Trim() != string.Empty)
                    {
                        gvIncorrect.Rows[j].Cells[1].BackColor = System.Drawing.Color.LightGreen;
                    }


                    string tmpLastPaymentDate = ((System.Web.UI.WebControls.Label)gvIncorrect.Rows[j].FindControl("lblLastPaymentDate")).Text;
                    if (tmpLastPaymentDate.Trim() != string.Empty)
                    {
                        gvIncorrect.Rows[j].Cells[1].BackColor = System.Drawing.Color.Pink;
                    }

                    // This needs NOPAY to be one of the grid's data key names.
                    if (gvIncorrect.DataKeys[j].Values["NOPAY"].ToString() == "T")
                    {
                        gvIncorrect.Rows[j].Cells[1].BackColor = System.Drawing.Color.LightBlue;
                    }

                }
            }

            // The income-adjustment checkbox appears for one specific Customize_Company value or
            // when the adjust_inco setup parameter is "1".
            if (EPayrollSession.Customize_Company == "TORDALIO_ID" || IsIncoAdjustmentOpen)
            {
                chkAdjustIncome.Visible = true;
            }

        }

        /// <summary>
        /// The hidden fields get CYCLE before it is reassigned from the period textbox further
        /// down. hfTrial is reset to "F" on every render.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            hfCycle.Value = CYCLE;  hfPeriod.Value = PERIOD;  hfTrial.Value = "F";

            // All five currency and tax header blocks are hidden first, then exactly one is shown.
            // Multi-currency uses the tax-line block outside Singapore and the ad hoc header
            // inside it, and also shows local-currency CPF wages. Single-currency does the same
            // with its own blocks and hides the contract currency.
            gvAdhocAllowance.Enabled = true;
            divMultiCurrWithTaxLine.Visible = false;
            divMultiCurrencyAdHocHeader.Visible = false;
            divCpfWagesForLocalCurrency.Visible = false;
            divSingleCurWithTaxLine.Visible = false;
            divSingleCurrencyAdHocHeader.Visible = false;

            if (EPayrollSession.sMultiCurrency == "MULTI") //For Multi-Currency
            {
                if (EPayrollSession.Country != "SINGAPORE")
                    divMultiCurrWithTaxLine.Visible = true;
                else
                    divMultiCurrencyAdHocHeader.Visible = true;

                divCpfWagesForLocalCurrency.Visible = true;
            }
            else  //For Single Currency/Non Multi-Currency
            {
                if (EPayrollSession.Country != "SINGAPORE")
                {
                    divSingleCurWithTaxLine.Visible = true;
                    tdAmount.InnerText = "AMOUNT";
                }
                else
                {
                    divSingleCurrencyAdHocHeader.Visible = true;
                    tdAmount2.InnerText = "AMOUNT";
                }

                tdContractCurrency.Visible = false;
                txtContractCurrency.Visible = false;
            }

            // The MSO and FWL summary controls only apply in Singapore.
            if (EPayrollSession.Country != "SINGAPORE")
            {
                this.lblMso.Visible = false;
                this.txtMSO2.Visible = false;
                this.txtFWLSummary1.Visible = false;
                this.lblMsoSummary1.Visible = false;
            }

            pnlMalaysiaWages.Visible = false;
            pnlMalaysiaWagesMultiCurrency.Visible = false;

            // Singapore and Indonesia share the Singapore wage panel, and the JKN block is hidden
            // for Singapore. For any other country except Malaysia, none of the wage panels is
            // touched here beyond the Malaysian panels hidden above.
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
            {
                pnlSingaporeWages.Visible = true;
                if (EPayrollSession.Country != "INDONESIA")
                this.divIndonsiaJKN.Visible = false;
            }
            else if (EPayrollSession.Country == "MALAYSIA")
            {
                pnlSingaporeWages.Visible = false;
                if (EPayrollSession.sMultiCurrency == "MULTI")
                    pnlMalaysiaWagesMultiCurrency.Visible = true;
                else
                    pnlMalaysiaWages.Visible = true;

                this.lblCodeCPF.Text = "EPF";
                this.lblFundLevy.Text = " & EPF";
            }

            // Indonesia reuses the Singapore panel with its own labels. This runs after the
            // Malaysia block, so the two never overlap.
            if (EPayrollSession.Country == "INDONESIA")
            {
                this.lblCPFEmployer2.Text = "JHT Employer";
                this.lblCPFEmployee2.Text = "JHT Employee";
                this.lblSDF2.Text = "JST";
                this.lblFWL.Text = "Function";
                this.lblCPFWage3.Text = "Taxable Income";
                this.lblFundLevy.Visible = false;
                this.txtFundLevy.Visible = false;
                this.lblCodeCPF.Text = "JST";
            }


            // A casual-labour system without full casual payroll cannot adjust basic, prorate or
            // use trial convert. The setting is read again from BaseAdapter here rather than taken
            // from isFullCasualPayroll.
            if (EPayrollSession.CasualLabourSystem == "1" &&
                (new BaseAdapter().LoadSetupParam("full_casual_payroll", "ePayroll") != "1"))
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    chkIsAdjustBasicMy.Visible = false;
                    chkIsAdjustBasicMy.Checked = false;
                }
                else
                {
                    chkIsAdjustBasic.Visible = false;
                    chkIsAdjustBasic.Checked = false;
                }
                btnProRate.Enabled = false;
                btnTrialConvert.Enabled = false;
            }

            // From here on, CYCLE is the text in the country's period-cycle textbox, not the value
            // Page_Load derived. The checks below all use this value.
            CYCLE = (EPayrollSession.Country == "MALAYSIA") ? txtPeriod2My.Text.Trim() : txtPeriod2.Text.Trim();
            // The bi-cycle ("B") hides the leave, OT, shift and rest-day section. When ad hoc rows
            // exist, trial convert is enabled unless the trial mode is "F".
            if (CYCLE == "B")
            {
                this.divLeaveOTShiftRestDay.Visible = false;
                if (gvAdhocAllowance.Rows.Count > 0)
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                        this.btnTrialConvert.Enabled = ddlTrialModeMy.SelectedValue == "F" ? false : true;
                    else
                        this.btnTrialConvert.Enabled = ddlTrialMode.SelectedValue == "F" ? false : true;
                }
            }

            if (CYCLE != "B")
            {
                this.btnTrialConvert.Enabled = false;
                if (EPayrollSession.Country == "MALAYSIA")
                    this.ddlTrialModeMy.Enabled = false;
                else
                    this.ddlTrialMode.Enabled = false;
            }

            // A locked basic salary turns off and unticks the adjust-basic checkbox for the
            // country in use.
            if (EPayrollSession.IsLockBasicSalary)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    this.chkIsAdjustBasicMy.Enabled = false;
                    this.chkIsAdjustBasicMy.ToolTip = "You do not have authorized to change basic.";
                    this.chkIsAdjustBasicMy.Checked = false;
                }
                else
                {
                    this.chkIsAdjustBasic.Enabled = false;
                    this.chkIsAdjustBasic.ToolTip = "You do not have authorized to change basic.";
                    this.chkIsAdjustBasic.Checked = false;
                }
            }

            // UserAccess runs after the toggles above and before the checks below. Any later
            // assignment to the same control overrides what it set.
            UserAccess();


            //OnPreValidation
            if (EMP_CODE != string.Empty)
            {
                SingaporePayEngineService.SingaporePayEngineBALClient proxy = new SingaporePayEngineService.SingaporePayEngineBALClient();
                BO.ERROR_OBJ err = new BO.ERROR_OBJ();
                try
                {
                    err = proxy.ValidateEmployeeBeforeProcess(EMP_CODE, PERIOD, accesstoken);
                    proxy.Close();
                }
                catch
                {
                    proxy.Abort();
                    throw;
                }

                // Messages 1 to 3 are joined with "<br>" and empty ones are skipped. For example,
                // "A", "", "C" gives "A<br>C".
                var validationMessage = string.Empty;
                if (err.ERROR_MSG1 != string.Empty) validationMessage = err.ERROR_MSG1;
                if (err.ERROR_MSG2 != string.Empty)
                {
                    if (validationMessage != string.Empty) validationMessage += "<br>";
                    validationMessage += err.ERROR_MSG2;
                }
                if (err.ERROR_MSG3 != string.Empty)
                {
                    if (validationMessage != string.Empty) validationMessage += "<br>";
                    validationMessage += err.ERROR_MSG3;
                }

                // A non-blank fourth message locks editing and is shown on its own, with width
                // 500. When it is present, messages 1 to 3 are not displayed.
                if (err.ERROR_MSG4.Trim() != string.Empty)
                {
                    this.btnCancel.Enabled = false;
                    this.btnReCalculate.Enabled = false;
                    this.btnSave.Enabled = false;
                    this.btnBank.Enabled = false;
                    this.btnProRate.Enabled = false;
                    this.btnTrialConvert.Enabled = false;
                    this.gvAdhocAllowance.Enabled = false;

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, err.ERROR_MSG4, 500, false);

                }
                else if (validationMessage != string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, validationMessage, false);
                }
            }

            // In Malaysia trial mode is always off. Elsewhere, the trial dropdown follows the "B"
            // cycle, and trial convert follows the dropdown being "T". This replaces the trial
            // states set earlier in this method.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                this.btnTrialConvert.Enabled = false;
                this.ddlTrialModeMy.Enabled = false;
            }
            else
            {
                if (CYCLE != "B")
                    ddlTrialMode.Enabled = false;
                else
                    ddlTrialMode.Enabled = true;

                if (ddlTrialMode.SelectedValue == "T")
                    btnTrialConvert.Enabled = true;
                else
                    btnTrialConvert.Enabled = false;
            }

            // Casual labour without full casual payroll, or an empty ad hoc grid, disables cancel,
            // save, prorate and trial convert.
            if ((EPayrollSession.CasualLabourSystem == "1" &&
                new BaseAdapter().LoadSetupParam("full_casual_payroll", "ePayroll") != "1") ||
                gvAdhocAllowance.Rows.Count == 0)
            {
                this.btnCancel.Enabled = false;
                this.btnSave.Enabled = false;
                this.btnProRate.Enabled = false;
                this.btnTrialConvert.Enabled = false;
            }

            // Under casual labour, recalculation depends only on the fund-change flag. Otherwise
            // Singapore either blocks prorate, bank and navigation while a recalculation is
            // pending, or shows the dropdown index and sets navigation from index and count.
            if (EPayrollSession.CasualLabourSystem == "1" &&
               (new BaseAdapter().LoadSetupParam("full_casual_payroll", "ePayroll") != "1"))
            {
                if (hfIsChangefund.Value == "T")
                    btnReCalculate.Enabled = true;
                else
                    btnReCalculate.Enabled = false;
            }
            else
            {
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    if (hfIsRecalculate.Value == "T")
                    {
                        btnProRate.Enabled = false;
                        btnBank.Enabled = false;
                        MoveButtonDisable(0, 1);
                    }
                    else
                    {
                        txtsrno.Text = ddlEmpNo.SelectedIndex.ToString();
                        MoveButtonDisable(ddlEmpNo.SelectedIndex, ddlEmpNo.Items.Count);
                    }
                }
            }

            // This comes after the casual-labour branch, so an empty grid turns recalculation off
            // even when the fund-change flag is "T".
            if (gvAdhocAllowance.Rows.Count == 0)
            {
                this.btnReCalculate.Enabled = false;
            }

            // The calculation text button is visible only to the ADM group in Indonesia.
            if (EPayrollSession.sGroupId != "ADM" || EPayrollSession.Country != "INDONESIA")
            {
                this.btnGenerateCalcText.Visible = false;
            }

            // The popup-message button exists for only one Customize_Company value. For every
            // other value it is hidden, with its enabled state copied from save.
            if (EPayrollSession.Customize_Company != "LORVEBEX")
            {
                this.btnPopupMessage.Visible = false;
                this.btnPopupMessage.Enabled = btnSave.Enabled;
            }

            if (EPayrollSession.Customize_Company != "BS")
                this.btnPopupVol.Visible = false;

            // For that same company, the remarks for the selected employee and period are loaded
            // through the service. The fresh access token is held in a local variable that hides
            // the field.
            if (EPayrollSession.Customize_Company == "LORVEBEX")
            {
                BO.AccessTokenDB accesstoken = GetAccessTokenDB();
                SingaporePayEngineService.SingaporePayEngineBALClient proxy = new SingaporePayEngineService.SingaporePayEngineBALClient();

                BO.PayMessage remarkPayload = new BO.PayMessage();

                remarkPayload.EMPCODE = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;

                remarkPayload.Period.Value = PERIOD;
                try
                {
                    remarkPayload = proxy.LoadRemark(remarkPayload, accesstoken);
                    proxy.Close();
                }
                catch
                {
                    proxy.Abort();
                    throw;
                }

                txtMessage1.Text = remarkPayload.REMARK1;
                txtMessage2.Text = remarkPayload.REMARK2;

            }

            // The hidden employee number always follows the dropdown for the current country, even
            // when EMP_CODE was set from the session.
            this.hfEmpNo.Value = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
        }

        /// <summary>
        /// Returns false and warns only when a restricted user selects their own employee number.
        /// The comparison is trimmed and case-insensitive, so profile "e001 " matches "E001".
        /// Restricted users also get EMP_CODE set from the dropdown.
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y")
            {
                EMP_CODE = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;

                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == EMP_CODE.ToString().Trim().ToUpper())
                {

                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.", false);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends both remark textboxes for the selected employee and current PERIOD to the service.
        /// The success message shows once the call returns; an exception propagates.
        /// </summary>
        protected void btnSaveRemark_Click(object sender, EventArgs e)
        {
            BO.AccessTokenDB accesstoken = GetAccessTokenDB();
            SingaporePayEngineService.SingaporePayEngineBALClient proxy = new SingaporePayEngineService.SingaporePayEngineBALClient();

            BO.PayMessage remarkPayload = new BO.PayMessage();

            remarkPayload.EMPCODE = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
            remarkPayload.Period.Value = PERIOD;
            remarkPayload.REMARK1 = txtMessage1.Text;
            remarkPayload.REMARK2 = txtMessage2.Text;

            proxy.SaveRemark(remarkPayload, accesstoken);

            MsgBoxPayroll(this.Page, MessageIcon.Success, "Remark saved successfully.", false);

        }

        /// <summary>
        /// Rebuilds the CPF figures around new voluntary amounts. Employee CPF is negative in the
        /// textbox. The old voluntary part, taken from the hidden fields, is removed and the new
        /// one added. Net wage is then recomputed from the pre-CPF amount.
        /// </summary>
        protected void btnAdjustVol_Click(object sender, EventArgs e)
        {
            try
            {
                BO.AccessTokenDB accesstoken = GetAccessTokenDB();
                SingaporePayEngineService.SingaporePayEngineBALClient proxy = new SingaporePayEngineService.SingaporePayEngineBALClient();

                BO.PayMessage remarkPayload = new BO.PayMessage();

                remarkPayload.EMPCODE = (EPayrollSession.Country == "MALAYSIA") ? ddlEmpNoMy.SelectedValue : ddlEmpNo.SelectedValue;
                remarkPayload.Period.Value = PERIOD;
                remarkPayload.Period.sCycle = CYCLE;

                // Empty fields count as 0. Non-numeric text throws and is rethrown by the catch.
                remarkPayload.VOLEE = (txtvolcpfee.Text == string.Empty) ? 0 : Convert.ToDecimal(txtvolcpfee.Text);
                remarkPayload.VOLER = (txtvolcpfer.Text == string.Empty) ? 0 : Convert.ToDecimal(txtvolcpfer.Text);

                var CPFEE = (txtcpfEe.Text == string.Empty) ? 0 : Convert.ToDecimal(txtcpfEe.Text);
                var CPFER = (txtcpfEr.Text == string.Empty) ? 0 : Convert.ToDecimal(txtcpfEr.Text);
                var VOLEE = (hfVolCpfEe.Value == string.Empty) ? 0 : Convert.ToDecimal(hfVolCpfEe.Value);
                var VOLER = (hfVolCpfEr.Value == string.Empty) ? 0 : Convert.ToDecimal(hfVolCpfEr.Value);

                var NETWAGE = (txtNettWage.Text == string.Empty) ? 0 : Convert.ToDecimal(txtNettWage.Text);

                remarkPayload.ORI_CPFEE = CPFEE;
                remarkPayload.ORI_CPFER = CPFER;
                remarkPayload.ORI_VOLEE = VOLEE;
                remarkPayload.ORI_VOLER = VOLER;
                remarkPayload.ORI_NETWAGE = NETWAGE;
                remarkPayload.ORT_TOTAL_CPF = Math.Abs(CPFEE) + Math.Abs(CPFER);

                // The first step strips the old voluntary part and makes employee CPF positive.
                // For example, CPF EE -200 with old vol 50 gives 150. Employer CPF 300 with old
                // vol 20 gives 280.
                remarkPayload.CPFEE = (CPFEE * -1 - VOLEE);
                remarkPayload.CPFER = (CPFER - VOLER);

                // The new voluntary part is added back and the employee sign restored. With new
                // vol EE 80, 150 becomes -230. With new vol ER 40, 280 becomes 320.
                remarkPayload.CPFEE = (remarkPayload.CPFEE + remarkPayload.VOLEE) * -1;
                remarkPayload.CPFER = (remarkPayload.CPFER + remarkPayload.VOLER);

                // The original employee CPF is added back to get the wage before CPF, then the new
                // CPF is applied. For example, 1800 + 200 = 2000, and 2000 - 230 = 1770.
                NETWAGE = NETWAGE + Math.Abs(CPFEE);
                remarkPayload.NET_WAGE = (NETWAGE + remarkPayload.CPFEE);
                
                proxy.AdjustVolCpf(remarkPayload, accesstoken);

                // The textboxes are filled from the payload computed here. The "n2" format adds
                // group separators, which the current culture's decimal parse accepts on the next
                // adjustment.
                txtNettWage.Text = string.Format("{0:n2}", remarkPayload.NET_WAGE);
                txtvolcpfer.Text = string.Format("{0:n2}", remarkPayload.VOLER);
                txtvolcpfee.Text = string.Format("{0:n2}", remarkPayload.VOLEE);
                txtcpfEr.Text = string.Format("{0:n2}", remarkPayload.CPFER);
                txtcpfEe.Text = string.Format("{0:n2}", remarkPayload.CPFEE);
                txtCPFEmployee2.Text = string.Format("{0:n2}", remarkPayload.CPFEE);
                txtCPFEmployer2.Text = string.Format("{0:n2}", remarkPayload.CPFER);
                // Storing the new voluntary amounts makes them the "old" values that the next
                // adjustment subtracts.
                hfVolCpfEr.Value = string.Format("{0:n2}", remarkPayload.VOLER);
                hfVolCpfEe.Value = string.Format("{0:n2}", remarkPayload.VOLEE);

                MsgBoxPayroll(this.Page, MessageIcon.Success, "Save successful.", false);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
