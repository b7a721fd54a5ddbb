/*
 * Builds the MSO or PMBS CPF line file for a chosen account and period, and hands the text and a
 * generated pay advice to a viewer page through session. First load reads the IRA scheme setting
 * to label the form and restores the chest factor from a cookie. It then builds the user query and
 * binds the lists through PageLoad. On every request, the version selector is locked to "N" for
 * periods from 2022 on. btnGen_Click saves the cookie, runs csWebCPFReturnLineVol.ProcessFile and
 * CreateCPFPayAdvice, and redirects; its finally block writes any non-empty text as an attachment.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Text;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.Class;
using System.Web;
using Lorrerex.eSolution.ePayroll.StatutoryCodeService;
using EO.Web;
using Lorrerex.eSolution.ePayroll.StatutoryService;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class WebCPFReturnLineMSO : EPayrollBasePage
    {
        protected string CPF_TYPE = "";
        protected string FileWriter;

        protected string stacctype;
        protected string staccno;
        /// <summary>
        /// The selected item's display text, passed to ProcessFile alongside staccno, which holds
        /// the value part before "[".
        /// </summary>
        protected string volaccno;
        /// <summary>
        /// Same cookie name that retrieveCookie reads. Only the commChest_factor key is stored. No
        /// expiry is set, so browsers treat it as a session cookie.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("CPFReturnPATCookies");
        /// <summary>
        /// String forms of the inputs passed by position to ProcessFile. fillinvariable sets them,
        /// with the commission factor and both interest values fixed at "0".
        /// </summary>
        protected string stWebNumAddFWLValue;
        protected string stWebNumCommFactorValue;
        protected string stWebNumInterestFWLValue;
        protected string stWebNumInterestCPFContValue;
        protected string stWebNumFWLLateValue;
        protected string stWebNumCPFLateValue;
        protected string stWebNumAdviseCodeValue;
        protected string stWebNumChestFactorValue;
        protected bool stisExcludeFWL;
        protected string stddlDateID;
        private StatutoryCodeBALClient statutorycodeBAL = new StatutoryCodeBALClient();
        private StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Assigned only on first load or in btnOpenSelection_Click, right before PageLoad binds
        /// the account list with it.
        /// </summary>
        private Query query;
        protected void Page_Load(object sender, EventArgs e)
        {
            string stisWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (stisWageHide == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            Session["period_selection"] = null;

            EPayrollToken objEPToken = Session["EPayrollToken"] as EPayrollToken;
            // Default file name on every request. btnGen_Click replaces it with a name that may
            // carry the entity suffix.
            txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";
            btnOpenSelection.Visible = false;
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");

                }
            }

            if (!IsPostBack)
            {
                // First load only. The labels depend on the scheme setting, the cookie is read
                // before the form is shown, and query must exist before PageLoad binds accounts.
                InitializeCompenent();
                retrieveCookie();
                query = new Query();
                query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;

                PageLoad();
            }

            // Runs on every request, after the lists are bound. The period's first four characters
            // are read as a year, so a period starting "2023" sets version "N" and disables the
            // choice. The selected value must have at least four characters.
            if(Convert.ToInt32(ddlPeriod.SelectedValue.Substring(0, 4)) >= 2022)
            {
                ddlVersion.SelectedValue = "N";
                ddlVersion.Enabled = false;
            }

            JqueryConfirmDialog(85);
        }
        /// <summary>
        /// Reads OEA_IRA from the DEFAULT profile's PayPara1 row and keeps it in hidMediSaveScheme.
        /// The panel and account label get PMBS titles when the value is "3" and MSO titles
        /// otherwise. With no row, the markup's labels stay.
        /// </summary>
        private void InitializeCompenent()
        {
            BaseAdapter Adapter = new BaseAdapter();
            DataTable tTimeAttendSetup = Adapter.LoadPayPara1ByProfile("DEFAULT", "PayPara1");
            if (tTimeAttendSetup != null && tTimeAttendSetup.Rows.Count > 0)
            {
                string stIRA = tTimeAttendSetup.Rows[0]["OEA_IRA"].ToString().Trim();
                hidMediSaveScheme.Value = stIRA;
                if (stIRA == "3") // is 3 mean is PMBS
                {
                    pnlForm.GroupingText = "CPF RETURN PAT - (PMBS)";
                    lblMSOAccNo.Text = "PMBS A/C#";
                }
                else
                {
                    pnlForm.GroupingText = "CPF RETURN PAT - (MSO)";
                    lblMSOAccNo.Text = "MSO A/C#";
                }
            }
        }

        /// <summary>
        /// Binds the periods of the year given by the login period's first four characters. When
        /// the login period is missing or shorter than four characters, the current year is used.
        /// The entry equal to the trimmed login period is preselected.
        /// </summary>
        protected void PeriodDataBind()
        {
            string sCurrentPeriod = LoginSession.Period;
            List<string> period = new List<string>();
            Library lib = new Library();

            if (sCurrentPeriod != null && sCurrentPeriod.Trim().Length >= 4)
                period = lib.PeriodInAYear(Convert.ToInt32(sCurrentPeriod.Substring(0, 4)));
            else
                period = lib.PeriodInAYear(DateTime.Now.Year); ;
            ddlPeriod.DataSource = period;
            ddlPeriod.DataBind();

            for (int index = 0; index < ddlPeriod.Items.Count; index++)
            {
                if (sCurrentPeriod != null && ddlPeriod.Items[index].Value == sCurrentPeriod.ToString().Trim())
                    ddlPeriod.SelectedIndex = index;

            }
        }
        /// <summary>
        /// Resets the late-interest and additional FWL inputs to 0, then rebinds accounts and
        /// periods. Shared by first load and the company-selection button.
        /// </summary>
        protected void PageLoad()
        {
            WebNumCPFLate.Value = 0;
            WebNumAddFWL.Value = 0;
            WebNumFWLLate.Value = 0;
            BindDropdownlistAcc();
            PeriodDataBind();
        }

        protected void fillinvariable()
        {
            stacctype = "MSOACCNO";
            // The account number is the value part before "[", so "A123 [X]" gives "A123". A value
            // without "[" is used whole.
            staccno = ddlCpfAccount.SelectedValue.Contains("[") ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue;
            volaccno = ddlCpfAccount.SelectedItem.Text.ToString();
            stWebNumAddFWLValue = Convert.ToString(WebNumAddFWL.Value);
            stWebNumCommFactorValue = "0";
            stWebNumInterestFWLValue = "0";
            stWebNumInterestCPFContValue = "0";
            stisExcludeFWL = chkExcludeFWL.Checked;
            stWebNumFWLLateValue = Convert.ToString(WebNumFWLLate.Value);
            stWebNumCPFLateValue = Convert.ToString(WebNumCPFLate.Value);
            stWebNumAdviseCodeValue = Convert.ToString(txtAdviceCode.Text);
            stWebNumChestFactorValue = Convert.ToString(WebNumChestFactor.Value);
            stddlDateID = ddlDateID.Text.ToString().TrimEnd();
        }

        /// <summary>
        /// Loads MSOACCNO values for the session country, and for the session company under the
        /// customized setup. Items are cleared first so a repeat call from btnOpenSelection_Click
        /// starts from an empty list.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new StatutoryCodeBALClient();
            List<Category> listTrans = new List<Category>();
            Country objTrans = new Country();
            AccessToken token = GetAccessToken();
            objTrans.Code = EPayrollSession.Country;
            objTrans.Type = "MSOACCNO";
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                objTrans.CompanySelect = EPayrollSession.sCompanyCode;
            }
            ddlCpfAccount.Items.Clear();
            listTrans = statutorycodeBAL.LoadAllTransValueByCountry(objTrans, query, token);
            if (listTrans.Count > 0)
            {
                ddlCpfAccount.DataSource = listTrans;
                ddlCpfAccount.DataBind();
            }
            else
            {
                ddlCpfAccount.DataSource = null;
                ddlCpfAccount.DataBind();
            }
            // A blank-valued placeholder is added for zero or several accounts, so an empty lookup
            // still leaves one item. A single account is preselected.
            if (listTrans.Count > 1 || listTrans.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", ""));
            }

        }


        /// <summary>
        /// Restores the chest factor saved by the last run. When the cookie exists, it must contain
        /// the commChest_factor key.
        /// </summary>
        private void retrieveCookie()
        {
            if (Request.Cookies["CPFReturnPATCookies"] != null)
                WebNumChestFactor.Text = Request.Cookies["CPFReturnPATCookies"].Values["commChest_factor"].ToString().Trim();
        }

        /// <summary>
        /// Saves the current chest factor text so the next first load can restore it.
        /// </summary>
        private void SetCookie()
        {
            mycookie.Values["commChest_factor"] = WebNumChestFactor.Text;
            Response.AppendCookie(mycookie);
        }

        protected void btnGen_Click(object sender, EventArgs e)
        {
            Session["period_selection"] = ddlPeriod.SelectedItem.Text;

            // Entity suffix from the bracketed part of the account text; "12345 [ABC]" gives
            // "_ABC". It appears in the file name only when ShowCPFEntity is on, but is always
            // passed to ProcessFile without underscores.
            string sEntity = ddlCpfAccount.SelectedItem.Text.Contains("[") ? "_" + ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : string.Empty;
            if (EPayrollSession.ShowCPFEntity) txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + sEntity + ".txt";
            else txtFileName.Text = "CPFLINE_" + DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";
            string urlencodedfilename = txtFileName.Text;
            urlencodedfilename = Server.UrlEncode(urlencodedfilename);
            FileWriter = "";
            // The cookie is added before processing, so it goes out even when the run finds no
            // data.
            SetCookie();
            try
            {
                Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnLineVol csProcess = new Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnLineVol();

                fillinvariable();
                // "ANLV_BAL" and "MSO" are fixed arguments. The last two pass the entity without
                // underscores and the selected version.
                FileWriter = csProcess.ProcessFile("ANLV_BAL", "MSO", stacctype, volaccno, staccno, stWebNumAddFWLValue, stWebNumCommFactorValue, stWebNumInterestFWLValue, stWebNumInterestCPFContValue, stWebNumFWLLateValue, stWebNumCPFLateValue, stWebNumAdviseCodeValue, stWebNumChestFactorValue, stddlDateID, stisExcludeFWL, "", sEntity.Replace("_", ""), ddlVersion.SelectedValue);

                // Pay advice input. Account values are the parts before "[", untrimmed, and the
                // numeric inputs become doubles. Type 'M' and advice code "PAT" are fixed
                // regardless of txtAdviceCode.
                CpfPayment csPayment = new CpfPayment();
                csPayment.Statutory.StatutoryCode.Code = "MSOACCNO";
                csPayment.Statutory.TransValue = ddlCpfAccount.SelectedValue.Split('[').GetValue(0).ToString();
                csPayment.Statutory.VolTransValue = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString(); 
                csPayment.CommunityChestFactor = WebNumChestFactor.Value.ToDouble();
                csPayment.ExtraFwl = WebNumAddFWL.Value.ToDouble();
                csPayment.FwlInterest = WebNumFWLLate.Value.ToDouble();
                csPayment.ContributionInterest = WebNumCPFLate.Value.ToDouble();
                csPayment.ExcludeFWL = chkExcludeFWL.Checked;
                csPayment.Period.Value = ddlPeriod.SelectedItem.Text;
                csPayment.Type = 'M';
                csPayment.AdviseCode = "PAT";

                // The advice query carries the XQuery, WageQuery, WQuery and UQuery values from
                // the session.
                Query vquery = new Query();
                vquery.XQuery = EPayrollSession.XQuery;
                vquery.WageQuery = EPayrollSession.sIsWageHIde;
                vquery.WQuery = EPayrollSession.WQuery;
                vquery.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();

                // The no-data check comes after the payment object is built. An empty result shows
                // a warning naming the login period and returns.
                if (string.IsNullOrEmpty(FileWriter))
                {
                    MsgBoxPayroll(Page, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MessageIcon.Warning, "No CPF Line data for period " + LoginSession.Period, false, null);
                    return;
                }
                AccessToken token = GetAccessToken();
                // Text, file name and generated advice are left in session for
                // CPFPayAdvise_Viewer.aspx, which this request redirects to.
                Session["TextOutput"] = FileWriter;
                Session["FileName"] = txtFileName.Text;
                Session["CPFPayAdvice"] = csProcess.CreateCPFPayAdvice(ddlCpfAccount.SelectedItem.Text, csPayment, vquery, token);
                Response.Redirect("CPFPayAdvise_Viewer.aspx");
               
            }
            finally
            {
                // Runs however the try block exits. When FileWriter is not "", it sets a UTF-8
                // plain-text attachment named from txtFileName, writes the text and ends the
                // response.
                if (FileWriter != "")
                {
                    Response.ContentType = "text/plain";
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.AddHeader("content-disposition", "attachment;filename=" + txtFileName.Text);
                    Response.Write(FileWriter);
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Rebuilds query before PageLoad, so the account list is reloaded for the company now
        /// chosen in the session.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            query = new Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            PageLoad();
        }
    }
}
