/*
 * An ASP.NET page that builds a CPF return PAL text file for an MSO or PMBS account and a matching
 * CPF pay advice for a chosen period. Page_Load fills the account and period lists on first load,
 * and the chosen period's year decides whether the version list is locked. btnGen_Click fills zero
 * defaults, checks the FWL inputs and builds the download file name. It copies the form values
 * into the string fields through fillinvariable and passes them to
 * csWebCPFReturnPalVol.ProcessFile. The result is stored in session with the pay advice, and the
 * text is also streamed back as an attachment.
 */
using System;
using System.Linq;
using System.Linq.Expressions;


using System.Text;
using System.Collections.Generic;
using System.Data;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using BO = Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class WebCPFReturnPALMSO : EPayrollBasePage
    {
        /// <summary>
        /// Compared in btnGen_Click when the file name is built; ProcessFile itself receives the
        /// literal "MSO".
        /// </summary>
        protected string CPF_TYPE = "MSO";

        /// <summary>
        /// Holds the generated return text; an empty value means nothing was generated and decides
        /// what the finally block in btnGen_Click does.
        /// </summary>
        protected string FileWriter;

        /// <summary>
        /// The st* fields are filled only by fillinvariable and passed as ProcessFile arguments;
        /// the late values and chest factor are always "0" and the date ID is always empty.
        /// </summary>
        protected string stacctype;
        protected string staccno;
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

        private StatutoryBALClient statutoryBAL = null;
        /// <summary>
        /// Page fields are re-created on every request, so this query is set only in the first-load
        /// branch and in btnOpenSelection_Click, each time before BindDropdownlistAcc reads it.
        /// </summary>
        private BO.Query query;
        /// <summary>
        /// Created here and replaced with a new client each time BindDropdownlistAcc runs.
        /// </summary>
        Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();


        protected void Page_Load(object sender, EventArgs e)
        {

            // When the token's wage-hide flag is "Y" the user is redirected away before any
            // control is bound.
            var type = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (type == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            // Cleared on every load; only btnGen_Click sets it again, to the chosen period text.
            Session["period_selection"] = null;
            
            // Additional FWL and the factor below are set to their defaults on the first load only.
            if (!IsPostBack)
            {
                WebNumAddFWL.Value = 0;
                InitializeCompenent();
                txtAdviceCode.Text = "01";
                chkExcludeFWL.Checked = true;

            }

            EPayrollToken oToken = Session["EPayrollToken"] as EPayrollToken;
            string _UserQuery = string.Empty;
            oToken = Session["EPayrollToken"] as EPayrollToken;

            // The selection button is hidden unless the customized company setting equals the
            // exact text compared below.
            btnOpenSelection.Visible = false;
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        // When the token's company code is "ALL", an empty string is passed in
                        // place of btnOpenSelection's ID; otherwise the button's ID is passed.
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(this.btnOpenSelection.ID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                }
            }

            if (!IsPostBack)
            {
                WebNumCommFactor.Value = 1;
                this.query = new BO.Query();
                this.query.UQuery = EMSGlobal.UserQuery();
                this.query.XQuery = EPayrollSession.XQuery;
                // The query must be set before this call, because BindDropdownlistAcc passes it to
                // LoadAllTransValueByCountry.
                this.BindDropdownlistAcc();
                PeriodDataBind();
            }

            // Runs on every load and assumes the selected period starts with a four-digit year;
            // for example 202403 gives 2024, so the version is forced to "N" and locked.
            if (Convert.ToInt32(ddlPeriod.SelectedValue.Substring(0, 4)) >= 2022)
            {
                ddlVersion.SelectedValue = "N";
                ddlVersion.Enabled = false;
            }

            JqueryConfirmDialog(85);
        }
        /// <summary>
        /// Reads the first row of the DEFAULT PayPara1 profile, copies its OEA_IRA value into a
        /// hidden field, and sets the panel and label captions to PMBS when it is "3" and MSO
        /// otherwise; with no rows the captions are left as they are.
        /// </summary>
        void InitializeCompenent()
        {
            Core.BaseAdapter oBaseAdapter = new Core.BaseAdapter();
            DataTable dt = oBaseAdapter.LoadPayPara1ByProfile("DEFAULT", "PayPara1");
            if (dt != null && dt.Rows.Count > 0)
            {
                string HideMediMaid = dt.Rows[0]["OEA_IRA"].ToString().Trim();
                hidMediSaveScheme.Value = HideMediMaid;

                if (HideMediMaid == "3")
                {
                    Panel2.GroupingText = "CPF RETURN PAL - (PMBS)";
                    lblMSOAccNo.Text = "PMBS A/C#";
                }
                else
                {
                    Panel2.GroupingText = "CPF RETURN PAL - (MSO)";
                    lblMSOAccNo.Text = "MSO A/C#";
                }
            }
        }

        /// <summary>
        /// Lists the periods of the year taken from the first four characters of the login period,
        /// or of the current year when that period is missing or shorter. The item equal to the
        /// trimmed login period is selected; if none matches, the list keeps its default selection.
        /// </summary>
        protected void PeriodDataBind()
        {
            string PeriodWord = Lorrerex.WebUtil.LoginSession.Period;
            List<string> listPeriod = new List<string>();
            Library objlibLib = new Library();

            if (PeriodWord != null && PeriodWord.Trim().Length >= 4)
                listPeriod = objlibLib.PeriodInAYear(Convert.ToInt32(PeriodWord.Substring(0, 4)));
            else
                listPeriod = objlibLib.PeriodInAYear(System.DateTime.Now.Year);

            ddlPeriod.DataSource = listPeriod;

            ddlPeriod.DataBind();

            for (int ICount = 0; ICount < ddlPeriod.Items.Count; ICount++)
                if (PeriodWord != null && ddlPeriod.Items[ICount].Value == PeriodWord.ToString().Trim()) ddlPeriod.SelectedIndex = ICount;
        }
        /// <summary>
        /// Loads the MSOACCNO values for the session country, restricted to the session company
        /// when the customized company setting matches.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            this.statutorycodeBAL = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();
            List<BO.Category> loItem = new List<BO.Category>();
            BO.Country oCountry = new BO.Country();
            oCountry.Code = EPayrollSession.Country;

            oCountry.Type = "MSOACCNO";

            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                oCountry.CompanySelect = EPayrollSession.sCompanyCode;
            }
            BO.AccessToken accessToken = GetAccessToken();

            ddlCpfAccount.Items.Clear();

            loItem = statutorycodeBAL.LoadAllTransValueByCountry(oCountry, this.query, accessToken);
            if (loItem.Count > 0)
            {
                this.ddlCpfAccount.DataSource = loItem;
                this.ddlCpfAccount.DataBind();
            }
            else
            {
                this.ddlCpfAccount.DataSource = null;
                this.ddlCpfAccount.DataBind();
            }
            // With exactly one account it stays selected; with none or several a blank "-PLEASE
            // SELECT-" entry is put first.
            if (loItem.Count > 1 || loItem.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }
        /// <summary>
        /// Copies the form values into the st* fields that ProcessFile receives.
        /// </summary>
        protected void fillinvariable()
        {
            stacctype = "MSOACCNO";
            // Keeps the text before '[' in the selected value; for example "12345[ABC]" gives
            // "12345".
            staccno = ddlCpfAccount.SelectedValue.Contains("[") ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue;
            stWebNumAddFWLValue = Convert.ToString(WebNumAddFWL.Value);
            stWebNumCommFactorValue = Convert.ToString(WebNumCommFactor.Value);
            stWebNumInterestFWLValue = Convert.ToString(WebNumInterestFWL.Value);
            stWebNumInterestCPFContValue = Convert.ToString(WebNumInterestCPFCont.Value);
            stisExcludeFWL = chkExcludeFWL.Checked;

            stWebNumFWLLateValue = "0";
            stWebNumCPFLateValue = "0";

            stWebNumAdviseCodeValue = txtAdviceCode.Text.ToString().TrimEnd();
            stWebNumChestFactorValue = "0";
            stddlDateID = "";
        }

        protected void btnGen_Click(object sender, EventArgs e)
        {
            Session["period_selection"] = ddlPeriod.SelectedItem.Text;

            if (Convert.ToString(WebNumCommFactor.Value) == "")
            {
                WebNumCommFactor.Value = 0;
            }
            if (Convert.ToString(WebNumAddFWL.Value) == "")
            {
                WebNumAddFWL.Value = 0;
            }
            if (Convert.ToString(WebNumInterestCPFCont.Value) == "")
            {
                WebNumInterestCPFCont.Value = 0;
            }
            if (Convert.ToString(WebNumInterestFWL.Value) == "")
            {
                WebNumInterestFWL.Value = 0;
            }

            // Additional FWL is rejected while FWL is excluded; for example 50 with the box ticked
            // shows a warning and generates nothing.
            if (Convert.ToDecimal(WebNumAddFWL.Value) != 0 && chkExcludeFWL.Checked == true)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Additional FWL must Zero Value ! ");
                return;
            }

            // Parses the period plus "01" as a date. For example 202403 becomes 20240301 and
            // formats as Mar2024 in the current culture. With advice code 01 this gives
            // CPFRETURNMar202401.DTL, which the branches below replace.
            txtFileName.Text = "CPFRETURN" + DateTime.ParseExact(ddlPeriod.SelectedValue + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";
            string Period_selection = (string)HttpContext.Current.Session["period_selection"];
            string CompanyCode = "";
            string txtVolmstrCC = "";
            string txtMstrAccNo = "";

            // For an item text such as "12345[ABC]" this gives "_ABC"; it is empty when the text
            // has no '['.
            string CompanyVolumeBank = ddlCpfAccount.SelectedItem.Text.Contains("[") ? "_" + ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : string.Empty;

            string AccountNo = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedItem.Text;
            CompanyCode = AccountNo;
            txtVolmstrCC = AccountNo;
            // Unlike AccountNo, the text before '[' is not trimmed here; without '[' the trimmed
            // selected value is used.
            txtMstrAccNo = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0] : ddlCpfAccount.SelectedValue.Trim();

            if (CPF_TYPE == "VOL")
            {
                // Each branch builds the account number, month-year and advice code; for example
                // "12345Mar202401.DTL".
                txtFileName.Text = txtVolmstrCC + DateTime.ParseExact(ddlPeriod.SelectedValue.ToString() + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";           }
            else if (CPF_TYPE == "MSO")
            {
                txtFileName.Text = txtVolmstrCC + DateTime.ParseExact(ddlPeriod.SelectedValue.ToString() + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";           }
            else
            {
                txtFileName.Text = txtVolmstrCC + DateTime.ParseExact(ddlPeriod.SelectedValue.ToString() + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).ToString("MMMyyyy") + txtAdviceCode.Text.ToString().Trim() + ".DTL";           }
            
            string fileName = txtFileName.Text;
            string encodedFileName = Server.UrlEncode(txtFileName.Text);
            FileWriter = "";
            try
            {
                fillinvariable();

                Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnPalVol ocsWebCPFReturnPalVol = new Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnPalVol();

                fillinvariable();

                // The bank part is passed without its leading underscore, so "_ABC" is passed as
                // "ABC".
                FileWriter = ocsWebCPFReturnPalVol.ProcessFile("ANLV_BAL", "MSO", stacctype, txtMstrAccNo, staccno, stWebNumAddFWLValue, stWebNumCommFactorValue,
                stWebNumInterestFWLValue, stWebNumInterestCPFContValue, stWebNumFWLLateValue, stWebNumCPFLateValue, stWebNumAdviseCodeValue
                , stWebNumChestFactorValue, stddlDateID, stisExcludeFWL, "", CompanyVolumeBank.Replace("_", ""), ddlVersion.SelectedValue);

                Lorrerex.eSolution.ePayroll.BO.CpfPayment oCpfPayment = new Lorrerex.eSolution.ePayroll.BO.CpfPayment();
                oCpfPayment.Statutory.StatutoryCode.Code = "MSOACCNO";
                // TransValue takes the text before '[' in the selected value and VolTransValue
                // takes it from the item text; neither is trimmed.
                oCpfPayment.Statutory.TransValue = ddlCpfAccount.SelectedValue.Split('[').GetValue(0).ToString();
                oCpfPayment.Statutory.VolTransValue = ddlCpfAccount.SelectedItem.Text.Split('[').GetValue(0).ToString();

                oCpfPayment.CommunityChestFactor = WebNumCommFactor.Value.ToDouble();
                oCpfPayment.ExtraFwl = WebNumAddFWL.Value.ToDouble();
                oCpfPayment.FwlInterest = WebNumInterestFWL.Value.ToDouble();
                oCpfPayment.ContributionInterest = WebNumInterestCPFCont.Value.ToDouble();
                oCpfPayment.ExcludeFWL = chkExcludeFWL.Checked;

                oCpfPayment.Period.Value = ddlPeriod.SelectedItem.Text;
                oCpfPayment.Type = 'M';
                oCpfPayment.AdviseCode = "PAL";


                // A local query that, unlike the page field, also carries the wage and W queries
                // for the pay advice.
                BO.Query query = new BO.Query();
                query.XQuery = EPayrollSession.XQuery;
                query.WageQuery = EPayrollSession.sIsWageHIde;
                query.WQuery = EPayrollSession.WQuery;
                query.UQuery = EMSGlobal.UserQuery();

                // With no generated text a warning is shown and the method returns; the finally
                // block still runs.
                if (FileWriter == string.Empty || string.IsNullOrEmpty(FileWriter))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No CPF Line data for period " + Lorrerex.WebUtil.LoginSession.Period);
                    return;
                }

                BO.AccessToken accesstoken = GetAccessToken();

                // The text, file name and pay advice are stored in session under these keys before
                // redirecting to CPFPayAdvise_Viewer.aspx.
                Session["TextOutput"] = FileWriter;
                Session["FileName"] = txtFileName.Text;
                Session["CPFPayAdvice"] = ocsWebCPFReturnPalVol.CreateCPFPayAdvice(ddlCpfAccount.SelectedItem.Text, oCpfPayment, query, accesstoken);
                Response.Redirect("CPFPayAdvise_Viewer.aspx");
            }
            finally
            {
                // Runs after the try block whether it returns or redirects. When text exists it is
                // sent as a UTF-8 plain-text attachment named after txtFileName, and the response
                // is ended.
                if (FileWriter != "")
                {
                    Response.ContentType = "text/plain";
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = Encoding.UTF8;
                    Response.AddHeader("content-disposition", "attachment;filename=" + txtFileName.Text);
                    Response.Write(FileWriter);
                    Response.End();
                }
                else
                {
                    // The period in this message comes from the login token in session, not from
                    // the chosen period.
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No CPF Return data for period " + ((Lorrerex.WebUtil.LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToUpper());
                }
            }
        }

        /// <summary>
        /// Repeats the first-load binding steps: it rebuilds the query and then rebinds the account
        /// and period lists.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            this.query = new BO.Query();
            this.query.UQuery = EMSGlobal.UserQuery();
            this.query.XQuery = EPayrollSession.XQuery;
            BindDropdownlistAcc();
                 PeriodDataBind();
        }

    }
}
