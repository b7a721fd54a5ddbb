/*
 * Web page that produces a CPF return text file and pay advice for a voluntary CPF account and a
 * chosen period. On first load it restores the saved community chest factor, then fills the
 * account and period lists. When the period year is 2022 or later, the version list is forced to
 * "N". The generate button validates, builds the file text and a pay advice through the CPF
 * adapter, and stores both with a file name in session before redirecting to the viewer page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.Solution.Shared.Services;
    using Lorrerex.eSolution.ePayroll.BO;
    using System.Data.SqlClient;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.Adapter;
    public class CPFReturnPAT_VOL : EPayrollBasePage  
    {
        #region Declaration
        /// <summary>
        /// Holds the text produced by GeneratePAT; it is copied to Session["TextOutput"], and a
        /// null or empty result becomes "".
        /// </summary>
        protected string FileWriter;
        private eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL;
        private eSolution.ePayroll.StatutoryService.StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Built only on first load and in btnOpenSelection_Click, each time just before
        /// BindDropdownlistAcc reads it; on other postbacks it stays null.
        /// </summary>
        private Query query;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ScriptManager ScriptManager2;
        protected Button btnGen;
        protected Panel pnlForm;
        protected DropDownList ddlPeriod;
        protected DropDownList ddlCpfAccount;
        protected Label lblInterestFWLevy;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumCPFLate;
        protected Label lblInterestCPFContribution;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumFWLLate;
        protected Label lblAdditionalFWL;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumAddFWL;
        protected Label Label1;
        protected TextBox txtAdviceCode;
        protected Label Label2;
        protected DropDownList ddlDateID;
        protected Label Label3;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumChestFactor;
        protected Label Label4;
        protected CheckBox chkExcludeFWL;
        protected Label Label5;
        protected DropDownList ddlVersion;
        protected TextBox txtFileName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        /// <summary>
        /// Created fresh for every request, so SetCookie sends a cookie holding only the community
        /// chest factor.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("CPFReturnPATCookies");
        #endregion

        #region Enter Validation
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session token is cast straight from Session, and a wage-hidden user is sent to
            // the notice page before any binding runs.
            String str = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (str == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }
            // Reset on every load from the current time in day, month, year, 12-hour hour, minute
            // and second order, so the name differs between requests.
            txtFileName.Text = "CPFLINE_" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";
            if (!IsPostBack)
            {
                retrieveCookie();
                query = new Query();
                query.UQuery = eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;
                BindDropdownlistAcc();
                PeriodDataBind();
            }
            // Runs on every request after binding and expects the selected period value to begin
            // with a four-digit year.
            if (Convert.ToInt32(ddlPeriod.SelectedValue.Substring(0,4)) >= 2022)
            {
                ddlVersion.SelectedValue = "N";
                ddlVersion.Enabled = false;
            }
            this.JqueryConfirmDialog(85);
        }
        /// <summary>
        /// Loads the "CPFVOLACC" values for the session country, adding the company filter only
        /// when Customize_Company equals that literal exactly.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();
            List<Category> category = new List<Category>();
            Country countryCode = new Country();

            countryCode.Code = EPayrollSession.Country;
            countryCode.Type = "CPFVOLACC";

            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {

                countryCode.CompanySelect = EPayrollSession.sCompanyCode;
            }


            AccessToken aToken = GetAccessToken();
            category = statutorycodeBAL.LoadAllTransValueByCountry(countryCode, query, aToken);

            if (category.Count > 0)
            {
                ddlCpfAccount.DataSource = category;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }
            // A placeholder is inserted when there are zero or several accounts, so a single
            // account stays preselected; with none, the list holds only the placeholder with an
            // empty value.
            if (category.Count > 1 || category.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }
        /// <summary>
        /// Lists the periods of the login period's year, taken from its first four characters, or
        /// of the current year when it is missing or shorter than four characters, then selects the
        /// item equal to the trimmed login period.
        /// </summary>
        protected void PeriodDataBind()
        {
            string baseperiod = LoginSession.Period;
            List<string> Period = new List<string>();
            Lorrerex.PayrollCore.Lib.Library b = new Lorrerex.PayrollCore.Lib.Library();
            if (baseperiod != null && (baseperiod.Trim().Length >= 4))
                Period = b.PeriodInAYear(Convert.ToInt32(baseperiod.Substring(0, 4)));
            else
                Period = b.PeriodInAYear(DateTime.Now.Year);

            ddlPeriod.DataSource = Period;
            ddlPeriod.DataBind();
            for (int j = 0; j < ddlPeriod.Items.Count; j++)
            {
                // baseperiod may be null when the current year was used above, so it is only
                // compared when it is set.
                if (baseperiod != null && ddlPeriod.Items[j].Value == baseperiod.ToString().Trim())
                    ddlPeriod.SelectedIndex = j;
            }
        }
        /// <summary>
        /// Rebuilds the query and rebinds both lists, which drops the user's current account and
        /// period choices.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            query = new Query();
            query.UQuery = eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            BindDropdownlistAcc();
            PeriodDataBind();
        }

        /// <summary>
        /// Every check runs and shows its own warning, so a single click can show both messages;
        /// the result is true only if neither check failed.
        /// </summary>
        private Boolean Check()
        {
            Boolean valid = true;

            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "You are not allowed to see the salary.", false, null);
                valid = false;
            }
            // A missing token leaves the database variables unchanged, and the format lookup still
            // runs.
            DbUtil.DbToken dbToken = Session["DbToken"] as Lorrerex.DbUtil.DbToken;
            if (dbToken != null)
            {
                Lorrerex.DbUtil.DbConnect.SetDbVar(dbToken.Server, dbToken.Database, dbToken.User, dbToken.Id,
                                            dbToken.DbSource, dbToken.PromptDebugInfo, dbToken.DebugFilePath);
            }
            CPFGenerateAdapter cpfAdapter = new CPFGenerateAdapter();
            if (!cpfAdapter.GetCPF_FORMAT("PATVOL"))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "CPF Format Table is blank!", false, null);
                valid = false;
            }
            return valid;
        }
        #endregion
        /// <summary>
        /// Runs on first load only, so a factor saved by an earlier generate is shown again.
        /// </summary>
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
        /// <summary>
        /// Nothing is generated when Check fails, and the cookie is saved only after the checks
        /// pass.
        /// </summary>
        protected void btnGen_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                SetCookie();
                txtFileName.Text = "CPFLINE_" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";
                CPFGenerateAdapter cpfAdapter = new CPFGenerateAdapter();
                // Account entries may look like "value [entity]". For text "A1 [E9]", removing "]"
                // gives "A1 [E9", and splitting on '[' gives "A1 " and "E9". The first part,
                // trimmed to "A1", becomes the value or text, and the second part, "E9", becomes
                // the entity code.
                string cpfValue = ddlCpfAccount.SelectedValue.ToString().Trim().Contains("[") ? ddlCpfAccount.SelectedValue.ToString().Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue.ToString().Trim();
                string cpfText = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedItem.Text;
                // Entries without brackets fall back to the session company code as the entity.
                string entityCode = ddlCpfAccount.SelectedItem.Text.Trim().Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : EPayrollSession.sCompanyCode;
                // Convert.ToDecimal throws on empty or non-numeric text in any of the numeric
                // boxes, so they must hold numbers before generating.
                FileWriter = cpfAdapter.GeneratePAT("CPFVOLACC", ddlPeriod.SelectedItem.Text, cpfValue, cpfText, entityCode, Convert.ToDecimal(WebNumCPFLate.Text), Convert.ToDecimal(WebNumFWLLate.Text), Convert.ToDecimal(WebNumAddFWL.Text), txtAdviceCode.Text, ddlDateID.Text, Convert.ToDecimal(WebNumChestFactor.Text), chkExcludeFWL.Checked, ddlVersion.SelectedValue);
                // The entity code is added to the file name only when the session shows CPF
                // entities.
                if(EPayrollSession.ShowCPFEntity)
                    txtFileName.Text = "CPFLINE_" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + "_"+entityCode+".txt"; 
                else
                    txtFileName.Text = "CPFLINE_" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt"; 

                CpfPayment obj = new CpfPayment();
                obj.Statutory.StatutoryCode.Code = "CPFVOLACC";
                // Takes the part before the first '[' without trimming, unlike cpfValue above.
                obj.Statutory.TransValue = ddlCpfAccount.SelectedValue.Split('[').GetValue(0).ToString();
                obj.Statutory.VolTransValue = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString();
                obj.CommunityChestFactor = WebNumChestFactor.Value.ToDouble();
                obj.ExtraFwl = WebNumAddFWL.Value.ToDouble(); 
                obj.FwlInterest = WebNumFWLLate.Value.ToDouble();
                obj.ContributionInterest = WebNumCPFLate.Value.ToDouble();
                obj.ExcludeFWL = chkExcludeFWL.Checked;
                obj.Period.Value = ddlPeriod.SelectedItem.Text;
                // The code is set to "CPFVOLACC" just above, so Type is 'V' here.
                obj.Type = (obj.Statutory.StatutoryCode.Code == "CPFVOLACC") ? 'V' : 'N';
                obj.AdviseCode = "PAT";
                Query q = new Query();
                q.XQuery = EPayrollSession.XQuery;
                q.WageQuery = EPayrollSession.sIsWageHIde;
                q.WQuery = EPayrollSession.WQuery;
                q.UQuery = eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
                AccessToken aToken = GetAccessToken();
                // The session values must be set before Response.Redirect, which ends the
                // response; the viewer page reads TextOutput, FileName and CPFPayAdvice.
                Session["TextOutput"] = string.IsNullOrEmpty(FileWriter) ? "" : FileWriter;
                Session["FileName"] = txtFileName.Text;
                Session["CPFPayAdvice"] = cpfAdapter.CreateCPFPayAdvice(ddlCpfAccount.SelectedItem.Text, obj, q, aToken);
                Response.Redirect("CPFPayAdvise_Viewer.aspx");
            }
        }
    }
}
