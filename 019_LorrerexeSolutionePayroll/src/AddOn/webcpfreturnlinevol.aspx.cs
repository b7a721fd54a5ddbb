/*
 * Serves a page that builds a CPF line file for a voluntary CPF account and sends it as a text
 * download. On first load, Page_Load fills the query object, and PageLoad sets the numeric
 * defaults, loads the CPFVOLACC accounts through BindDropdownlistAcc and lists the periods through
 * PeriodDataBind. btnOpenSelection_Click runs the same sequence. btnGen_Click names the file with
 * a timestamp, adding the bracketed entity of the chosen account when CPF entities are shown. It
 * then copies the control values into string fields through fillinvariable and passes them to an
 * adapter whose returned text becomes the response body; this adapter call takes no database
 * connection.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public class WebCPFReturnLineVol : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {

        #region "Variable Defination"
        /// <summary>
        /// If this is still empty after processing, nothing is downloaded and the page renders
        /// normally.
        /// </summary>
        protected string FileWriter;
        protected string stacctype;
        protected string staccno;
        protected string volaccno;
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
        protected string CPF_TYPE = "";
        private Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();
        private Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient statutoryBAL;
        /// <summary>
        /// This field is not kept across postbacks; BindDropdownlistAcc relies on it having been
        /// filled earlier in the same request.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Query query;
        #endregion

        #region "Controls"
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Button btnGen;
        protected System.Web.UI.WebControls.Panel pnlForm;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlCpfAccount;
        protected System.Web.UI.WebControls.Button btnOpenSelection;
        protected System.Web.UI.WebControls.Label lblInterestFWLevy;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumCPFLate;
        protected System.Web.UI.WebControls.Label lblInterestCPFContribution;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumFWLLate;
        protected System.Web.UI.WebControls.Label lblAdditionalFWL;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumAddFWL;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtAdviceCode;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddlDateID;
        protected System.Web.UI.WebControls.Label Label3;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumChestFactor;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.CheckBox chkExcludeFWL;
        protected System.Web.UI.WebControls.TextBox txtFileName;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Users whose token has wage hiding set to Y are redirected away before any control is
            // set up.
            string _chkIsWageHide = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (_chkIsWageHide == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }
            // This entry is cleared on every load. btnGen_Click runs later in the same request and
            // stores the chosen period text here again.
            Session["period_selection"] = null;

            EPayrollToken oUser1 = Session["EPayrollToken"] as EPayrollToken;
            string userID = string.Empty;

            // The selection button shows only under the customized company literal. A token
            // company code of ALL attaches the dialog with no trigger control id.
            btnOpenSelection.Visible = false;
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;
                if (Session["EPayrollToken"] as EPayrollToken != null)
                {
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.JQueryUIEffectShow.fade, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.JQueryUIEffectShow.fade, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                }
            }


            // The query object is filled here on first load; btnOpenSelection_Click fills it again
            // before it rebinds.
            if (!IsPostBack)
            {
                query = new Lorrerex.eSolution.ePayroll.BO.Query();
                query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;
                PageLoad();
            }


            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Lists the periods of the year from the first four characters of the login period, so
        /// 202403 gives 2024, and uses the current year when the period is missing or shorter. It
        /// then selects the item equal to the trimmed login period.
        /// </summary>
        protected void PeriodDataBind()
        {
            string Period = Lorrerex.WebUtil.LoginSession.Period;
            System.Collections.Generic.List<string> oDTsource = new System.Collections.Generic.List<string>();
            Lorrerex.PayrollCore.Lib.Library ocLib = new Lorrerex.PayrollCore.Lib.Library();
            if ((Period == null || Period.Trim().Length < 4))
            {
                oDTsource = ocLib.PeriodInAYear(System.DateTime.Now.Year);
            }
            else
            {
                oDTsource = ocLib.PeriodInAYear(System.Convert.ToInt32(Period.Substring(0, 4)));
            }
            this.ddlPeriod.DataSource = oDTsource;
            this.ddlPeriod.DataBind();
            for (int f = 0; f < ddlPeriod.Items.Count; f++)
            {
                if ((Period != null && ddlPeriod.Items[f].Value == Period.ToString().Trim()))
                {
                    ddlPeriod.SelectedIndex = f;
                }
            }
        }

        /// <summary>
        /// Resets CPF late, additional FWL and FWL late to 0 and the chest factor to 1 before
        /// rebinding. Calling it from btnOpenSelection_Click therefore discards values the user had
        /// entered.
        /// </summary>
        protected void PageLoad()
        {
            WebNumCPFLate.Value = 0;
            WebNumAddFWL.Value = 0;
            WebNumChestFactor.Value = 1;
            WebNumFWLLate.Value = 0;
            BindDropdownlistAcc();
            PeriodDataBind();
        }

        /// <summary>
        /// staccno drops any bracketed part of the selected value, so 12345 [ABC] gives 12345,
        /// while volaccno keeps the full item text. The community factor and both interest values
        /// are fixed at 0 here, and the date id is the ddlDateID text with trailing spaces removed.
        /// A selected account item must exist, since its text is read.
        /// </summary>
        protected void fillinvariable()
        {
            stacctype = "CPFVOLACC";
            staccno = ddlCpfAccount.SelectedValue.Contains("[") ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue;
            volaccno = ddlCpfAccount.SelectedItem.Text.ToString();
            stWebNumAddFWLValue = System.Convert.ToString(WebNumAddFWL.Value);
            stWebNumCommFactorValue = "0";
            stWebNumInterestFWLValue = "0";
            stWebNumInterestCPFContValue = "0";
            stisExcludeFWL = chkExcludeFWL.Checked;
            stWebNumFWLLateValue = System.Convert.ToString(WebNumFWLLate.Value);
            stWebNumCPFLateValue = System.Convert.ToString(WebNumCPFLate.Value);
            stWebNumAdviseCodeValue = System.Convert.ToString(txtAdviceCode.Text);
            stWebNumChestFactorValue = System.Convert.ToString(WebNumChestFactor.Value);
            stddlDateID = ddlDateID.Text.ToString().TrimEnd();
        }

        /// <summary>
        /// Loads the CPFVOLACC values of the session country through the statutory code service.
        /// -PLEASE SELECT- is added when more than one account or none comes back, so an empty
        /// result still shows one blank choice, and a single account stays preselected.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();
            System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> ocDT = new System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category>();
            Lorrerex.eSolution.ePayroll.BO.Country obCM = new Lorrerex.eSolution.ePayroll.BO.Country();
            obCM.Code = EPayrollSession.Country;
            obCM.Type = "CPFVOLACC";
            Lorrerex.eSolution.ePayroll.BO.AccessToken _oAccessToken = GetAccessToken();
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                obCM.CompanySelect = EPayrollSession.sCompanyCode;
            }
            ddlCpfAccount.Items.Clear();
            // query must already be set by this point; it is filled only on first load and in
            // btnOpenSelection_Click.
            ocDT = statutorycodeBAL.LoadAllTransValueByCountry(obCM, query, _oAccessToken);
            if ((ocDT.Count > 0))
            {
                this.ddlCpfAccount.DataSource = ocDT;
                this.ddlCpfAccount.DataBind();
            }
            else
            {
                this.ddlCpfAccount.DataSource = null;
                this.ddlCpfAccount.DataBind();
            }
            if (ocDT.Count > 1 || ocDT.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }


        protected void btnGen_Click(object sender, EventArgs e)
        {
            Session["period_selection"] = ddlPeriod.SelectedItem.Text.ToString();

            // For item text 12345 [ABC], the suffix is _ABC; text without [ gives an empty suffix.
            string _customer_AccountNO = ddlCpfAccount.SelectedItem.Text.Contains("[") ? "_" + ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : String.Empty;

            // With entities shown, the name is CPFLINE_ plus the ddMMyyyyhhmmss timestamp plus
            // _ABC and .txt; otherwise the suffix is left out.
            if (EPayrollSession.ShowCPFEntity)
                txtFileName.Text = "CPFLINE_" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + _customer_AccountNO + ".txt";
            else
                txtFileName.Text = "CPFLINE_" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + ".txt";


            string filename = txtFileName.Text;
            string encoded_filename = Server.UrlEncode(filename);
            FileWriter = "";
            try
            {
                Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnLineVol _oAdp = new Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnLineVol();
                //*****Fill Variable With Control Values

                fillinvariable();

                // The entity is passed again without its underscore, for example ABC, or as an
                // empty string when the account has none.
                FileWriter = _oAdp.ProcessFile("VOLCPF", "VOL", stacctype, volaccno, staccno,
                    stWebNumAddFWLValue, stWebNumCommFactorValue,
                    stWebNumInterestFWLValue, stWebNumInterestCPFContValue,
                    stWebNumFWLLateValue, stWebNumCPFLateValue, stWebNumAdviseCodeValue,
                    stWebNumChestFactorValue, stddlDateID, stisExcludeFWL, "", _customer_AccountNO.Replace("_", ""), "O");
            }

            finally
            {
                // This runs in finally, so it also runs when processing throws. Only non-empty
                // text replaces the response with a plain-text UTF-8 attachment, after which
                // Response.End stops the rest of the page; empty text shows the user no message.
                if ((FileWriter != string.Empty))
                {
                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();
                    Response.ContentType = "text/plain";
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.AddHeader("content-disposition", "attachment;filename=" + txtFileName.Text);
                    Response.Write(FileWriter);
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Re-creates query before PageLoad, because the field is not kept across postbacks.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            PageLoad();
        }




    }
}
