/*
 * Produces a CPF return text file for a voluntary CPF account and sends it to the browser as a
 * .DTL download. Page_Load redirects users whose token hides wages, sets form defaults on first
 * load, builds the query object and fills the account and period lists. On Generate, btnGen_Click
 * checks the numeric inputs and splits the chosen account text into name and entity parts.
 * fillinvariable then copies the form into the protected st* fields, which are passed in order to
 * csWebCPFReturnPalVol.ProcessFile. The returned text is written as an attachment, or a message is
 * shown when the text is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.AddOn
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    // Process: Integration data for CPF Return PAL

    public partial class WebCPFReturnPALVol : EPayrollBasePage
    {
        /// <summary>
        /// Holds the text returned by ProcessFile; btnGen_Click resets it to an empty string before
        /// the call, and an empty value shows the no-data message instead of the download.
        /// </summary>
        protected string FileWriter;
        protected string stacctype;
        protected string staccno;
        /// <summary>
        /// These st* fields are set only by fillinvariable and are read by btnGen_Click right after
        /// that call, so they carry no value between requests.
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

        protected string CPF_TYPE = "";

        StatutoryBALClient statutoryBAL;
        /// <summary>
        /// Rebuilt on every request in Page_Load and passed to the account lookup, so
        /// BindDropdownlistAcc depends on Page_Load having run first.
        /// </summary>
        Query query;

        StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL = new StatutoryCodeService.StatutoryCodeBALClient();

        protected void Page_Load(object sender, EventArgs e)
        {
            string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // Response.Redirect with one argument ends the current response, so no later step runs
            // for these users.
            if (SIsWageHIde == "Y")
            {
                Response.Redirect("../Utility/HideWageTurnOn.aspx");
            }

            // Cleared on every request; only btnGen_Click sets it again, just before reading it
            // back.
            Session["period_selection"] = null;
            if (!IsPostBack)
                WebNumAddFWL.Value = 0;

            // Defaults are set only on the first load, so postbacks keep what the user typed.
            if (!IsPostBack)
            {
                txtAdviceCode.Text = "01";
                chkExcludeFWL.Checked = true;
            }

            EPayrollToken objToken = Session["EPayrollToken"] as EPayrollToken;

            string Userid = string.Empty;

            objToken = Session["EPayrollToken"] as EPayrollToken;

            btnOpenSelection.Visible = false;

            // The selection button and its dialog are enabled only when the customized company
            // setting equals this exact literal.
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                btnOpenSelection.Visible = true;

                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    if (((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim().ToUpper() == "ALL")
                    {
                        // For the "ALL" company code the dialog is attached with an empty control
                        // ID instead of the button's ID.
                        JQueryDialogAppendIFrame("", "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                    else
                    {
                        JQueryDialogAppendIFrame(btnOpenSelection.ID, "SELECTION", 600, 200, false, true, JQueryUIEffectShow.fade, JQueryUIEffectHide.fade, "../UserControls/ucDefaultSelection.aspx", false, "T");
                    }
                }
            }

            query = new Query();
            query.UQuery = EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;

            if (!IsPostBack)
            {
                BindDropdownlistAcc();
                
                PeriodDataBind();
            }

            JqueryConfirmDialog(85);
        }

        protected void PeriodDataBind()
        {
            string strPeriod = Lorrerex.WebUtil.LoginSession.Period;
            List<string> Period = new List<string>();
            Lorrerex.PayrollCore.Lib.Library objLib = new Lorrerex.PayrollCore.Lib.Library();
            
            // The year comes from the first four characters of the login period; a missing or
            // shorter period falls back to the current year.
            if (strPeriod != null && strPeriod.Trim().Length >= 4)
                Period = objLib.PeriodInAYear(Convert.ToInt32(strPeriod.Substring(0, 4)));
            else
                Period = objLib.PeriodInAYear(DateTime.Now.Year);

            ddlPeriod.DataSource = Period;            
            ddlPeriod.DataBind();
            // Selects the item whose value equals the trimmed login period; if none matches, the
            // list keeps its default selection.
            for( int i=0; i<ddlPeriod.Items.Count; i++)
            {
                if (strPeriod != null && ddlPeriod.Items[i].Value == strPeriod.ToString().Trim())
                    ddlPeriod.SelectedIndex = i;
            }
        }

        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new StatutoryCodeService.StatutoryCodeBALClient();

            List<Category> ObjCategory = new List<Category>();
            Country statutoryList = new Country();

            statutoryList.Code = EPayrollSession.Country;

            statutoryList.Type = "CPFVOLACC"; //For CPF Volunteer Account            

            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                statutoryList.CompanySelect = EPayrollSession.sCompanyCode;
            }

            Lorrerex.eSolution.ePayroll.BO.AccessToken objAcc = GetAccessToken();

            ddlCpfAccount.Items.Clear();
            ObjCategory = statutorycodeBAL.LoadAllTransValueByCountry(statutoryList, query, objAcc);

            if (ObjCategory.Count > 0)
            {
                ddlCpfAccount.DataSource = ObjCategory;
                ddlCpfAccount.DataBind();
            }
            else
            {
                 ddlCpfAccount.DataSource = null;
                 ddlCpfAccount.DataBind();
            }

            // The empty-valued placeholder is added unless exactly one account exists, so a single
            // account is preselected and an empty result leaves only the placeholder.
            if (ObjCategory.Count > 1 || ObjCategory.Count == 0)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
            
        }

        protected void fillinvariable()
        {
            stacctype = "CPFVOLACC";

            // Keeps the text before any '['. For example, "ABC [E2]" becomes "ABC [E2" after
            // removing ']', then "ABC " after the split, then "ABC" after Trim; values without '['
            // pass through unchanged.
            staccno = ddlCpfAccount.SelectedValue.Contains("[") ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue;

            stWebNumAddFWLValue = Convert.ToString(WebNumAddFWL.Value);

            stWebNumCommFactorValue = Convert.ToString(WebNumCommFactor.Value);

            stWebNumInterestFWLValue = Convert.ToString(WebNumInterestFWL.Value);

            stWebNumInterestCPFContValue = Convert.ToString(WebNumInterestCPFCont.Value);

            stisExcludeFWL = chkExcludeFWL.Checked; ;

            // The late amounts, chest factor and date ID are always sent as these fixed strings,
            // whatever the form holds.
            stWebNumFWLLateValue = "0";
            stWebNumCPFLateValue = "0";

            // TrimEnd removes only trailing spaces, so leading spaces in the advice code are kept.
            stWebNumAdviseCodeValue = txtAdviceCode.Text.ToString().TrimEnd();

            stWebNumChestFactorValue = "0";

            stddlDateID = "";
        }

        protected void btnGen_Click(object sender, EventArgs e)
        {
            Session["period_selection"] = ddlPeriod.SelectedItem.Text;
            // Blank numeric boxes are set to 0, so the Convert.ToDecimal checks below get a
            // number.
            if (Convert.ToString(WebNumCommFactor.Value) == "")
                WebNumCommFactor.Value = 0;
            if (Convert.ToString(WebNumAddFWL.Value) == "")
                WebNumAddFWL.Value = 0;
            if (Convert.ToString(WebNumInterestCPFCont.Value) == "")
                WebNumInterestCPFCont.Value = 0;
            if (Convert.ToString(WebNumInterestFWL.Value) == "")
                WebNumInterestFWL.Value = 0;

            // The factor must lie between 0 and 2 inclusive; 2 passes and 2.5 is rejected.
            if ((Convert.ToDecimal(WebNumCommFactor.Value) < 0) || (Convert.ToDecimal(WebNumCommFactor.Value) > 2))
            {
                MsgBox.MsgPrompt(Page, "Please enter Community Chest Factor range from zero to two ");
                return;
            }

            else if ((Convert.ToDecimal(WebNumAddFWL.Value) != 0) && chkExcludeFWL.Checked)
            {
                // With "exclude FWL" checked (the first-load default), any nonzero additional FWL
                // is rejected.
                MsgBox.MsgPrompt(Page, "Additional FWL must Zero Value ! ");
                return;
            }

            txtFileName.Text = "CPFRETURN" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + ".DTL";

            string tempPeriod = (string)HttpContext.Current.Session["period_selection"];

            string tempCPFCoCode = "";
            string tempCPFOrgCode = "";
            string tempCPFOrgCodeTransText = "";
            string tempCPFOrgCodeTransValue = "";
            tempCPFCoCode = ddlCpfAccount.SelectedValue;
            tempCPFOrgCode = ddlCpfAccount.SelectedValue;
            // For the item text "ACC1 [E2]", TransText becomes "ACC1 " (not trimmed) and
            // TransValue becomes "_E2". Text without '[' takes TransText from the trimmed selected
            // value and leaves TransValue empty.
            tempCPFOrgCodeTransText = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0] : ddlCpfAccount.SelectedValue.Trim();
            tempCPFOrgCodeTransValue = ddlCpfAccount.SelectedItem.Text.Contains("[") ? "_" + ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : string.Empty;

            string filename = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedItem.Text; 

            // With entity display on, "ACC1 [E2]" gives the file name "ACC1_E2.DTL"; with it off,
            // the name is "ACC1.DTL".
            if (EPayrollSession.ShowCPFEntity)
                filename += tempCPFOrgCodeTransValue;

            txtFileName.Text = filename + ".DTL";

            
            string curPeriod = txtFileName.Text;
            string encodedFileNanme = Server.UrlEncode(txtFileName.Text);

            FileWriter = ""; //reset it

            try
            {

                fillinvariable();

                csWebCPFReturnPalVol objCPF = new csWebCPFReturnPalVol();

                fillinvariable();

                // The entity suffix is passed without its underscore, so "_E2" becomes "E2".
                FileWriter = objCPF.ProcessFile("VOLCPF", "VOL", stacctype, tempCPFOrgCodeTransText, staccno, stWebNumAddFWLValue,
                                                        stWebNumCommFactorValue, stWebNumInterestFWLValue, stWebNumInterestCPFContValue,
                                                        stWebNumFWLLateValue, stWebNumCPFLateValue, stWebNumAdviseCodeValue, stWebNumChestFactorValue,
                                                        stddlDateID, stisExcludeFWL, "", tempCPFOrgCodeTransValue.Replace("_",""), "O");

            }
            finally
            {
                // This block runs even if fillinvariable or ProcessFile throws. In that case
                // FileWriter is still empty, so the message is shown and the exception then
                // continues.
                if (FileWriter != "")
                {
                    //write in the response

                    Response.Clear();
                    Response.ClearContent();
                    Response.ClearHeaders();

                    
                    Response.ContentType = "text/plain";
                    Response.Charset = "UTF-8";
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.AddHeader("content-disposition", "attachment;filename=" + txtFileName.Text);
                    Response.Write(FileWriter);
                    // Response.End stops page processing, so no rendered HTML is appended to the
                    // downloaded file.
                    Response.End();
                }
                else
                {
                    // The message shows the period from the LoginToken in session, not the period
                    // chosen in ddlPeriod.
                    MsgBox.MsgPrompt(Page, "No CPF Return data for period " + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper());
                }
            }

        }

        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            // Rebinds both lists from the current session values that BindDropdownlistAcc and
            // PeriodDataBind read.
            BindDropdownlistAcc();

            PeriodDataBind();
        }
    }
}
