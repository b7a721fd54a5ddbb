/*
 * Lets a user pick a voluntary CPF account and a pay period, checks the entered factors, and
 * builds a PAL return file and a payment advice. On first load it restores the community chest
 * factor from a cookie, builds a user query and fills the account and period lists. On every load
 * it then locks the version to N for periods from 2022 on. Generating runs Check and saves the
 * factor cookie. It then splits the selected account into code, transaction value and entity, and
 * calls the adapter for the file text and the advice. Finally it stores both, with the file name,
 * in session and redirects to the viewer page.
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
    public partial class CPFReturnPAL_VOL : Core.EPayrollBasePage
    {
        #region Internals
        /// <summary>
        /// Holds the text returned by GeneratePAL; after a successful generate it is put into
        /// session under TextOutput before the redirect.
        /// </summary>
        protected string FileWriter;

        private StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL;
        private StatutoryService.StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Per-request field: each new page instance starts with it null, so it must be assigned
        /// before BindDropdownlistAcc runs in the same request.
        /// </summary>
        private BO.Query query;
        #endregion
        #region EventLoad
        protected void Page_Load(object sender, EventArgs e)
        {
            // The cast expects the session to hold an EPayrollToken; when wages are hidden,
            // Response.Redirect ends the request, so nothing below runs.
            string isHidewage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (isHidewage == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            if (!IsPostBack)
            {
                // Runs before binding and only on first load, so a saved chest factor fills the
                // field once and posted values are kept afterwards.
                retrieveCookie();
                // The query is built here on first load and is used by BindDropdownlistAcc. When
                // that method is called again from btnOpenSelection_Click on a postback, the
                // handler builds the query again first.
                query = new BO.Query
                {
                    UQuery = EMSGlobal.UserQuery(),
                    XQuery = EPayrollSession.XQuery

                };
                BindDropdownlistAcc();
                PeriodDataBind();

                // The advice code defaults to 01 only on first load; later postbacks keep what the
                // user typed.
                txtAdviceCode.Text = "01";
            }

            // Runs on every request after the lists are bound and reads the first four characters
            // of the period value as a year; for example 202201 gives 2022, which forces version N
            // and disables the list.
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
            countryType.Type = "CPFVOLACC";

            // The company code is added to the lookup only when Customize_Company equals this
            // exact text; otherwise the lookup uses country and type alone.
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

            // A placeholder is added when there are zero accounts or several; with exactly one,
            // that account stays selected with no placeholder in front of it.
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

            // The year comes from the first four characters of the login period when it has at
            // least four, and otherwise from the current year.
            if (strPeriod != null && strPeriod.Trim().Length >= 4)
                pList = objPeriod.PeriodInAYear(Convert.ToInt32(strPeriod.Substring(0, 4)));
            else
                pList = objPeriod.PeriodInAYear(DateTime.Now.Year);

            ddlPeriod.DataSource = pList;
            ddlPeriod.DataBind();

            // Selects the item that equals the trimmed login period; if none matches, the list
            // keeps its default first item.
            for (int i = 0; i < ddlPeriod.Items.Count; i++)
            {
                if (strPeriod != null && ddlPeriod.Items[i].Value == strPeriod.Trim())
                    ddlPeriod.SelectedIndex = i;
            }
        }
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            query = new BO.Query
            {
                UQuery = EMSGlobal.UserQuery(),
                XQuery = EPayrollSession.XQuery
            };
            BindDropdownlistAcc();
            PeriodDataBind();
        }
        #endregion
        #region Check
        /// <summary>
        /// Runs every check instead of stopping at the first, so several warnings can show at once;
        /// it returns false if any check failed.
        /// </summary>
        private bool Check()
        {
            bool valid = true;
            // The chest factor must lie between 0 and 2 inclusive; for example 2 passes and 2.01
            // fails.
            if ((Convert.ToDecimal(WebNumChestFactor.Value) < 0) || (Convert.ToDecimal(WebNumChestFactor.Value) > 2))
            {
                base.MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "Please enter Community Chest Factor range from zero to two ", false);
                valid = false;
            }
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                base.MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "You are not allowed to see the salary.", false);
                valid = false;
            }

            // The session's database settings are applied here, before the format check and before
            // the generation that follows in btnGen_Click.
            DbUtil.DbToken dbToken = Session["DbToken"] as DbUtil.DbToken;
            if (dbToken != null)
            {
                DbUtil.DbConnect.SetDbVar(dbToken.Server, dbToken.Database, dbToken.User, dbToken.Id, dbToken.DbSource, dbToken.PromptDebugInfo, dbToken.DebugFilePath);
            }

            ePayroll.Adapter.CPFGenerateAdapter adapter = new ePayroll.Adapter.CPFGenerateAdapter();
            // A false result from GetCPF_FORMAT for PAL is reported as an empty format table.
            if (!adapter.GetCPF_FORMAT("PAL"))
            {
                base.MsgBoxPayroll(this.Page, Core.EPayrollBasePage.MessageIcon.Warning, "CPF Format Table is blank!", false);
                valid = false;
            }
            return valid;
        }
        #endregion
        #region Cookie
        /// <summary>
        /// A new cookie object is created per request; SetCookie fills it and adds it to the
        /// response.
        /// </summary>
        HttpCookie mycookie = new HttpCookie("CPFReturnPALCookies");

        private void retrieveCookie()
        {
            if (Request.Cookies["CPFReturnPALCookies"] != null)
                WebNumChestFactor.Text = Request.Cookies["CPFReturnPALCookies"].Values["commChest_factor"].ToString().Trim();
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

                // The cookie is saved only after Check passes, so a rejected factor is never
                // stored.
                SetCookie();

                // An option of the form "code [entity]" is split on '[' after ']' is dropped. For
                // example "ABC [E1]" gives code ABC, transaction value ABC and entity E1. Without
                // a bracket the whole text is used, and the entity falls back to the session
                // company code.
                string statutoryCode = ddlCpfAccount.SelectedValue.ToString().Trim().Contains('[') ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
                string TransValue = ddlCpfAccount.SelectedItem.Text.Contains('[') ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedItem.Text;
                string EntityValue = ddlCpfAccount.SelectedItem.Text.Trim().Contains('[') ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;

                // The period value 202403 becomes 20240301, which is parsed and shown as Mar2024;
                // with value ABC and advice code 01 the name is ABCMar202401.DTL.
                if (EPayrollSession.ShowCPFEntity)
                    txtFileName.Text = TransValue.Trim() + DateTime.ParseExact(ddlPeriod.SelectedValue + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";
                else
                    txtFileName.Text = TransValue.Trim() + DateTime.ParseExact(ddlPeriod.SelectedValue + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";

                ePayroll.Adapter.CPFGenerateAdapter adapter = new ePayroll.Adapter.CPFGenerateAdapter();
                FileWriter = adapter.GeneratePAL("CPFVOLACC", ddlPeriod.SelectedItem.Text, statutoryCode, TransValue, EntityValue, Convert.ToDecimal(WebNumCPFLate.Text), Convert.ToDecimal(WebNumFWLLate.Text), Convert.ToDecimal(WebNumAddFWL.Text), txtAdviceCode.Text, Convert.ToDecimal(WebNumChestFactor.Text), chkExcludeFWL.Checked, ddlVersion.SelectedValue);

                BO.CpfPayment cpfpayment = new BO.CpfPayment();

                cpfpayment.Statutory.StatutoryCode.Code = "CPFVOLACC";
                // These splits keep the text before '[' without trimming, so "ABC [E1]" yields
                // "ABC " with a trailing space.
                cpfpayment.Statutory.TransValue = ddlCpfAccount.SelectedValue.Split('[').GetValue(0).ToString();
                cpfpayment.Statutory.VolTransValue = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString();
                cpfpayment.CommunityChestFactor = WebNumChestFactor.Value.ToDouble();
                cpfpayment.ExtraFwl = WebNumAddFWL.Value.ToDouble();
                cpfpayment.FwlInterest = WebNumFWLLate.Value.ToDouble();
                cpfpayment.ContributionInterest = WebNumCPFLate.Value.ToDouble();
                cpfpayment.ExcludeFWL = chkExcludeFWL.Checked;
                cpfpayment.Period.Value = ddlPeriod.SelectedItem.Text;
                // The code was set to CPFVOLACC just above, so the type here is always V.
                cpfpayment.Type = cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" ? 'V' : 'N';
                cpfpayment.AdviseCode = "PAL";

                BO.Query query = new BO.Query();
                query.XQuery = EPayrollSession.XQuery;
                query.WageQuery = EPayrollSession.sIsWageHIde;
                query.WQuery = EPayrollSession.WQuery;
                query.UQuery = EMSGlobal.UserQuery();

                var accessToken = GetAccessToken();

                // The file text, the file name and the advice built from the selected account go
                // into session under these keys, and then the browser is redirected to the viewer
                // page.
                Session["TextOutput"] = FileWriter;
                Session["FileName"] = txtFileName.Text;
                Session["CPFPayAdvice"] = adapter.CreateCPFPayAdvice(ddlCpfAccount.SelectedItem.Text, cpfpayment, query, accessToken);

                Response.Redirect("CPFPayAdvise_Viewer.aspx");
            }
        }
        #endregion

    }
}
