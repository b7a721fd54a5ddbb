/*
 * Lets a user pick a CPF account, a period and a date identifier, and builds a PAT line file and a
 * payment advice. Each load turns a chest factor shown as 0.00 into 1 and sets a timestamped file
 * name. First load also restores the factor from a cookie, builds a user query and fills the
 * account and period lists. Every load locks the version to N for periods from 2022 on. Generating
 * runs Check, saves the cookie, takes the code and entity from the selected account and calls the
 * adapter; if file text comes back, it goes into session with the file name and the advice before
 * the redirect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class CPFReturnPAT : Core.EPayrollBasePage
    {
        #region Internals
        /// <summary>
        /// Holds the text returned by GeneratePAT; when it is null or empty, generation stops with
        /// a warning.
        /// </summary>
        protected string FileWriter;

        private StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL;
        private StatutoryService.StatutoryBALClient statutoryBAL;
        private BO.Query query;
        #endregion
        #region EventLoad
        protected void Page_Load(object sender, EventArgs e)
        {
            // When wages are hidden, Response.Redirect ends the request, so nothing below runs.
            string isHidewage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (isHidewage == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }
            // Runs before retrieveCookie, so on first load a saved cookie value still replaces
            // this default of 1.
            if (WebNumChestFactor.Text == "0.00")
                WebNumChestFactor.Value = 1;

            // Set on every request; "hh" is the 12-hour clock, so 14:05:09 on 3 March 2024 gives
            // CPFLINE_03032024020509.txt.
            txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";

            if (!IsPostBack)
            {
                retrieveCookie();
                query = new BO.Query
                {
                    UQuery = EMSGlobal.UserQuery(),
                    XQuery = EPayrollSession.XQuery

                };
                BindDropdownlistAcc();
                PeriodDataBind();
            }
            // Runs on every request after binding; a period value such as 202305 gives 2023, which
            // forces version N and disables the list.
            if (Convert.ToInt32(ddlPeriod.SelectedValue.Substring(0, 4)) >= 2022)
            {
                ddlVersion.SelectedValue = "N";
                ddlVersion.Enabled = false;
            }
            JqueryConfirmDialog(85);
        }
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new StatutoryCodeService.StatutoryCodeBALClient();

            List<BO.Category> listDataSource = new List<BO.Category>();
            BO.Country countryType = new BO.Country();
            countryType.Code = EPayrollSession.Country;
            countryType.Type = "CPFACCNO";

            // The company code is added to the lookup only when Customize_Company equals this
            // exact text.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                countryType.CompanySelect = EPayrollSession.sCompanyCode;
            }
            var accessToken = GetAccessToken();

            listDataSource = statutorycodeBAL.LoadAllTransValueByCountry(countryType, query, accessToken);

            if (listDataSource.Count > 0)
            {
                ddlCpfAccount.DataSource = listDataSource;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }

            // A placeholder is added for zero accounts or several; a single account stays selected
            // on its own.
            if (listDataSource.Count > 1 || listDataSource.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }
        protected void PeriodDataBind()
        {
            string strPeriod = WebUtil.LoginSession.Period;
            List<string> pList = new List<string>();
            PayrollCore.Lib.Library objPeriod = new PayrollCore.Lib.Library();

            // The year comes from the login period when it has at least four characters, and
            // otherwise from the current year.
            if (strPeriod != null && strPeriod.Trim().Length >= 4)
                pList = objPeriod.PeriodInAYear(Convert.ToInt32(strPeriod.Substring(0, 4)));
            else
                pList = objPeriod.PeriodInAYear(DateTime.Now.Year);

            ddlPeriod.DataSource = pList;
            ddlPeriod.DataBind();

            // Selects the item that equals the trimmed login period; if none matches, the default
            // first item stays selected.
            for (int i = 0; i < ddlPeriod.Items.Count; i++)
            {
                if (strPeriod != null && ddlPeriod.Items[i].Value == strPeriod.ToString().Trim())
                    ddlPeriod.SelectedIndex = i;
            }
        }
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            BindDropdownlistAcc();
            PeriodDataBind();
        }
        #endregion
        #region Check
        private bool Check()
        {
            // Every check runs and shows its own warning; the result is false if any check failed.
            bool valid = true;

            if (EPayrollSession.sIsWageHIde == "Y")
            {
                base.MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "You are not allowed to see the salary.", false);
                valid = false;
            }

            // The session's database settings are applied before the format check and before the
            // generation in btnGen_Click.
            DbUtil.DbToken dbToken = Session["DbToken"] as DbUtil.DbToken;
            if (dbToken != null)
            {
                DbUtil.DbConnect.SetDbVar(dbToken.Server, dbToken.Database, dbToken.User, dbToken.Id, dbToken.DbSource, dbToken.PromptDebugInfo, dbToken.DebugFilePath);
            }

            ePayroll.Adapter.CPFGenerateAdapter adapter = new ePayroll.Adapter.CPFGenerateAdapter();
            // A false result from GetCPF_FORMAT for PAT is reported as an empty format table.
            if (!adapter.GetCPF_FORMAT("PAT"))
            {
                base.MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "CPF Format Table is blank!", false);
                valid = false;
            }
            return valid;
        }
        #endregion
        #region Cookie
        /// <summary>
        /// A new cookie object is created per request; SetCookie fills it with the chest factor and
        /// adds it to the response.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("CPFReturnPATCookies");

        private void retrieveCookie()
        {
            if (Request.Cookies["CPFReturnPATCookies"] != null)
                WebNumChestFactor.Text = Request.Cookies["CPFReturnPATCookies"].Values["commChest_factor"].ToString().Trim();
        }

        private void SetCookie()
        {
            mycookie.Values["commChest_factor"] = WebNumChestFactor.Text;
            Response.AppendCookie(mycookie);
        }
        #endregion
        #region Generate
        protected void btnGen_Click(object sender, EventArgs e)
        {
            if (Check())
            {

                // The cookie is saved only after Check passes.
                SetCookie();

                // "code [entity]" is split on '[' after ']' is dropped; for example "ABC [E1]"
                // gives code ABC and entity E1, and with no bracket the entity falls back to the
                // session company code.
                string statutoryCode = ddlCpfAccount.SelectedValue.ToString().Trim().Contains('[') ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
                string EntityValue = ddlCpfAccount.SelectedItem.Text.Trim().Contains('[') ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;

                ePayroll.Adapter.CPFGenerateAdapter adapter = new ePayroll.Adapter.CPFGenerateAdapter();
                // The transaction value argument is passed as null, and the text of the selected
                // date identifier is passed through as given.
                FileWriter = adapter.GeneratePAT("CPFACCNO", ddlPeriod.SelectedItem.Text, statutoryCode, null, EntityValue, Convert.ToDecimal(WebNumCPFLate.Text), Convert.ToDecimal(WebNumFWLLate.Text), Convert.ToDecimal(WebNumAddFWL.Text), txtAdviceCode.Text, ddlDateID.Text, Convert.ToDecimal(WebNumChestFactor.Text), chkExcludeFWL.Checked, ddlVersion.SelectedValue);

                // This replaces the name set in Page_Load; with ShowCPFEntity the entity is
                // appended, as in CPFLINE_03032024020509_E1.txt.
                if (EPayrollSession.ShowCPFEntity)
                    txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + "_" + EntityValue + ".txt";
                else
                    txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";

                BO.CpfPayment cpfpayment = new BO.CpfPayment();

                cpfpayment.Statutory.StatutoryCode.Code = "CPFACCNO";
                cpfpayment.Statutory.TransValue = ddlCpfAccount.SelectedValue.Split('[').GetValue(0).ToString();
                cpfpayment.Statutory.VolTransValue = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString();
                cpfpayment.CommunityChestFactor = WebNumChestFactor.Value.ToDouble();
                cpfpayment.ExtraFwl = WebNumAddFWL.Value.ToDouble();
                cpfpayment.FwlInterest = WebNumFWLLate.Value.ToDouble();
                cpfpayment.ContributionInterest = WebNumCPFLate.Value.ToDouble();
                cpfpayment.ExcludeFWL = chkExcludeFWL.Checked;
                cpfpayment.Period.Value = ddlPeriod.SelectedItem.Text;
                // The code was set to CPFACCNO just above, so the type here is always N.
                cpfpayment.Type = cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? 'V' : 'N';
                cpfpayment.AdviseCode = "PAT";

                BO.Query query = new BO.Query();
                query.XQuery = EPayrollSession.XQuery;
                query.WageQuery = EPayrollSession.sIsWageHIde;
                query.WQuery = EPayrollSession.WQuery;
                query.UQuery = EMSGlobal.UserQuery();

                // On an empty result the warning shows the login session period, and the method
                // returns before anything is written to session, so the user stays on this page.
                if (string.IsNullOrEmpty(FileWriter))
                {
                    base.MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "No CPF Line data for period " + WebUtil.LoginSession.Period, false);
                    return;
                }

                var accessToken = GetAccessToken();
                // The file text, the file name and the advice go into session under these keys
                // before the redirect to the viewer page.
                Session["TextOutput"] = FileWriter;
                Session["FileName"] = txtFileName.Text;
                Session["CPFPayAdvice"] = adapter.CreateCPFPayAdvice(ddlCpfAccount.SelectedItem.Text, cpfpayment, query, accessToken);

                Response.Redirect("CPFPayAdvise_Viewer.aspx");
                base.ShowDialogPopup(this.Page, "../AddOn/CPFPayAdvise_Viewer.aspx", true, false, true, true, false, 1100, 600);
            }
        }
        #endregion

    }
}
