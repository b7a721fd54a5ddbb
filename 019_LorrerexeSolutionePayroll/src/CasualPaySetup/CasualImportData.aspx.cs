/*
 * Lets a user pull casual-labour time data into payroll for the logged-in period and cycle. On
 * first load the page fills in the period, a cycle label and a default date range covering the
 * session month. The import button packs the form values into an OverTimeTrx and passes it, with
 * the request's access token, to one of three import calls on the casual allowance service. The
 * text the service returns is shown in txtMessage, and any exception is shown as an error prompt
 * instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualImportData : Core.EPayrollBasePage
    {
        /// <summary>
        /// Fetched on every load in Page_Load, so each import call uses the token of the current
        /// request.
        /// </summary>
        private AccessToken accesstoken;
        private Int32 month = 0;
        private Int32 year = 0;
        /// <summary>
        /// Set on every load from the ETMS setup parameter; btnImport_Click compares it with "ETMS"
        /// to choose the weekly TMS import.
        /// </summary>
        string CustomizationID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
             accesstoken = GetAccessToken();
             HtmlAnchor method = (HtmlAnchor)Master.FindControl("menu_import");
            method.Attributes.Add("class", "nav-link active");

            month = Convert.ToInt16(WebUtil.LoginSession.Month);
            year = Convert.ToInt16(WebUtil.LoginSession.Year);

            if (!IsPostBack)
            {
                lblPeriod.Text = WebUtil.LoginSession.Period;
                // Cycles "1" to "5" show as "W1" to "W5"; any other value is shown unchanged.
                if (WebUtil.LoginSession.Cycle == "1")
                {
                    lblCycle.Text = "W1";
                }
                else if (WebUtil.LoginSession.Cycle == "2")
                {
                    lblCycle.Text = "W2";
                }
                else if (WebUtil.LoginSession.Cycle == "3")
                {
                    lblCycle.Text = "W3";
                }
                else if (WebUtil.LoginSession.Cycle == "4")
                {
                    lblCycle.Text = "W4";
                }
                else if (WebUtil.LoginSession.Cycle == "5")
                {
                    lblCycle.Text = "W5";
                }
                else
                {
                    lblCycle.Text = WebUtil.LoginSession.Cycle;
                }
                // The default range covers the whole session month and is set only on first load,
                // so dates the user edits survive postbacks.
                txtStartDate.Text = FirstDayOfMonthFromDateTime(year, month).ToShortDateString();
                txtEndDate.Text = LastDayOfMonthFromDateTime(year, month).ToShortDateString();
            }
            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
            BlockUI("divMain", "Please wait...", "Import Data");

            Core.BaseAdapter objbase = new Core.BaseAdapter();
            CustomizationID= objbase.LoadSetupParam("ETMS", "ePayroll");
        }
        protected void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                System.Text.StringBuilder resultMsg = new System.Text.StringBuilder();
                CasualAllowanceService.CasualAllowanceBALClient proxy = new CasualAllowanceService.CasualAllowanceBALClient();
                OverTimeTrx otParam = new OverTimeTrx();
                // Convert.ToDateTime throws on text it cannot parse; the catch below turns that
                // into an error prompt, and no import is made.
                otParam.FROMDATE = Convert.ToDateTime(txtStartDate.Text);
                otParam.TODATE = Convert.ToDateTime(txtEndDate.Text);
                // Each exclusion box becomes 'T' when ticked and 'F' otherwise.
                otParam.EXCLUDE_CONTRACT_STAFF = chkExcludeContractStaff.Checked ? 'T' : 'F';
                otParam.EXCLUDE_CASUAL_STAFF = chkExcludeCasual.Checked ? 'T' : 'F';
                otParam.EXCLUDE_NORMAL_STAFF = chkExcludeNormal.Checked ? 'T' : 'F';
                otParam.BATCHTYPE = ddlOption.SelectedValue;
                // The approved status is sent as "A" for the new casual module and as "APPROVED"
                // otherwise.
                if (EPayrollSession.IsNewCasualModule)
                    otParam.STATUS = "A";
                else
                    otParam.STATUS = "APPROVED";
                otParam.ESETUP0.Param = "approval_level";
                otParam.ESETUP0.Category = "eCasualLabor";
                otParam.PAYPERIOD = "";
                otParam.PERIOD = lblPeriod.Text;
                otParam.CYCLE = WebUtil.LoginSession.Cycle;
                otParam.Query.XQuery = EPayrollSession.XQuery;
                otParam.Query.UQuery = Adapters.EMSGlobal.UserQuery();
                otParam.Query.cQuery = GetAllQuery(WebUtil.LoginSession.Period, EPayrollSession.XQuery, EPayrollSession.UQuery);
                otParam.ESETUP0.CustomParameter = EPayrollSession.CasualImportByAccessRight;
                if (EPayrollSession.Customize_Company == "UOL2")
                {
                    otParam.CASUAL.CostCenterCode = "1";
                }
                // The ETMS customisation takes precedence over the new-module flag; the original
                // eCasual import runs only when neither applies.
                if (CustomizationID == "ETMS")
                    resultMsg = proxy.ImportDataFromTmsWeekly(otParam,accesstoken);
                else if( EPayrollSession.IsNewCasualModule )
                    resultMsg = proxy.ImportDataFromEcasualNewTable(otParam, accesstoken);
                else
                resultMsg = proxy.ImportDataFromEcasual(otParam,accesstoken);
                txtMessage.Text = resultMsg.ToString();
                // Reached only when the service call returned without throwing.
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Import successful.", false, null);
            }
            catch (Exception ex)
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Redirecting to the same URL makes a fresh GET, so the first-load branch resets the
            // period, the cycle and the default dates.
            Response.Redirect(Request.Url.ToString());
        }

        protected DateTime FirstDayOfMonthFromDateTime(int year, int month)
        {
            return  new DateTime(year, month, 1);
        }
        protected DateTime LastDayOfMonthFromDateTime(int year, int month)
        {
            // For month 4, the first of the month plus one month is the first of month 5, and one
            // day back gives day 30.
            DateTime d = new DateTime(year , month, 1);
            DateTime output  = d.AddMonths(1).AddDays(-1);
            return output;
        }
    }
}
