/*
 * Serves a page that builds a CPF return text file for one CPF account and period and sends it to
 * the browser as a download. On first load, Page_Load fills the query object, BindDropdownlistAcc
 * loads the CPFACCNO accounts, and PeriodDataBind lists the periods of the login period's year.
 * btnOpenSelection_Click repeats that binding. btnGen_Click checks the entered amounts and derives
 * the file name from the account text. It then copies the control values into string fields
 * through fillinvariable and passes them, with an open database connection, to an adapter whose
 * returned text becomes the response body. The chosen period travels between steps through the
 * period_selection session entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace Lorrerex.eSolution.ePayroll.AddOn
{
    /// <summary>
    /// The string fields in the first region carry control values from fillinvariable to the
    /// adapter call, and they hold them only for one request.
    /// </summary>
    public class WebCPFReturnPAL : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {

        #region "Variable Defination"
        /// <summary>
        /// Holds the generated file text. If it is still empty after processing, nothing is
        /// downloaded and a no-data message is shown instead.
        /// </summary>
        protected string FileWriter;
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
        protected string CPF_TYPE = "";
        private Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient statutorycodeBAL;
        private Lorrerex.eSolution.ePayroll.StatutoryService.StatutoryBALClient statutoryBAL;
        /// <summary>
        /// This field is not kept across postbacks. It is set only on first load or in
        /// btnOpenSelection_Click, just before BindDropdownlistAcc passes it to the account
        /// service.
        /// </summary>
        private Lorrerex.eSolution.ePayroll.BO.Query query;
        #endregion

        #region "Controls"
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.Button btnGen;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlCpfAccount;
        protected System.Web.UI.WebControls.Button btnOpenSelection;
        protected System.Web.UI.WebControls.Label lblInterestFWLevy;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumInterestFWL;
        protected System.Web.UI.WebControls.Label lblInterestCPFContribution;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumInterestCPFCont;
        protected System.Web.UI.WebControls.Label lblAdditionalFWL;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumAddFWL;
        protected System.Web.UI.WebControls.Label Label1;
        protected Lorrerex.eSolution.Controls.WebNumericEdit WebNumCommFactor;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtAdviceCode;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.CheckBox chkExcludeFWL;
        protected System.Web.UI.WebControls.TextBox txtFileName;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label3;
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
            // This entry is cleared on every load. btnGen_Click runs after Page_Load in the same
            // request, so it stores the chosen period text here again before reading it back.
            Session["period_selection"] = null;
            //*****Assign Control Value
            // The exclude-FWL box and advice code "01" are defaulted only on first load, so user
            // edits survive postbacks.
            if (!Page.IsPostBack)
            {
                // The community chest factor starts at 1, inside the 0 to 2 range that
                // btnGen_Click accepts.
                WebNumCommFactor.Value = 1;
                chkExcludeFWL.Checked = true;
                txtAdviceCode.Text = "01";
            }
            EPayrollToken oUser1 = Session["EPayrollToken"] as EPayrollToken;
            string userID = string.Empty;

            oUser1 = Session["EPayrollToken"] as EPayrollToken;

            btnOpenSelection.Visible = false;
            // The selection button and dialog appear only when the customized company setting
            // equals this exact literal. When the token's company code is ALL, the dialog is
            // attached with no trigger control id; otherwise it opens from btnOpenSelection.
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

            // query must be filled before BindDropdownlistAcc runs, because that method passes it
            // to the account service.
            if (!IsPostBack)
            {
                query = new Lorrerex.eSolution.ePayroll.BO.Query();
                query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;
                BindDropdownlistAcc();
                PeriodDataBind();
            }

            JqueryConfirmDialog(85);
        }

        /// <summary>
        /// Fills ddlPeriod with the periods of the year taken from the first four characters of the
        /// login period; for example, 202403 gives 2024. A null period, or one shorter than four
        /// characters, falls back to the current year. The item whose value equals the trimmed
        /// login period is then selected; with no match, the list keeps its default selection.
        /// </summary>
        protected void PeriodDataBind()
        {
            string Period = Lorrerex.WebUtil.LoginSession.Period;
            List<string> oDTsource = new List<string>();
            Lorrerex.PayrollCore.Lib.Library ocLib = new Lorrerex.PayrollCore.Lib.Library();
            if ((Period == null || Period.Trim().Length < 4))
            {
                oDTsource = ocLib.PeriodInAYear(System.DateTime.Now.Year);
            }
            else
            {
                oDTsource = ocLib.PeriodInAYear(Convert.ToInt32(Period.Substring(0, 4)));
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
        /// Asks the statutory code service for the CPFACCNO values of the session country, limited
        /// to the session company under the customized company setting, and binds them to
        /// ddlCpfAccount. When more than one account comes back, a blank-valued -PLEASE SELECT-
        /// item is put first so the user must choose. A single account stays preselected, and no
        /// accounts leaves the list empty.
        /// </summary>
        protected void BindDropdownlistAcc()
        {
            statutorycodeBAL = new Lorrerex.eSolution.ePayroll.StatutoryCodeService.StatutoryCodeBALClient();
            List<Lorrerex.eSolution.ePayroll.BO.Category> ocDT = new List<Lorrerex.eSolution.ePayroll.BO.Category>();
            Lorrerex.eSolution.ePayroll.BO.Country obCM = new Lorrerex.eSolution.ePayroll.BO.Country();
            obCM.Code = EPayrollSession.Country;
            obCM.Type = "CPFACCNO";
            if (EPayrollSession.Customize_Company == "Put Company Code Here.")
            {
                obCM.CompanySelect = EPayrollSession.sCompanyCode;
            }
            Lorrerex.eSolution.ePayroll.BO.AccessToken _oAccessToken = GetAccessToken();
            ddlCpfAccount.Items.Clear();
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
            if (ocDT.Count > 1)
            {
                ddlCpfAccount.Items.Insert(0, new ListItem("-PLEASE SELECT-", ""));
            }
        }

        /// <summary>
        /// Copies control values into the string fields the adapter takes. The account number is
        /// the selected value with any bracketed part removed, so 12345 [ABC] becomes 12345. The
        /// late values, chest factor and date id are fixed here at 0 or empty. The advice code
        /// loses trailing spaces only.
        /// </summary>
        protected void fillinvariable()
        {
            stacctype = "CPFACCNO";
            staccno = ddlCpfAccount.SelectedValue.Contains("[") ? ddlCpfAccount.SelectedValue.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedValue;
            stWebNumAddFWLValue = System.Convert.ToString(WebNumAddFWL.Value);
            stWebNumCommFactorValue = System.Convert.ToString(WebNumCommFactor.Value);
            stWebNumInterestFWLValue = System.Convert.ToString(WebNumInterestFWL.Value);
            stWebNumInterestCPFContValue = System.Convert.ToString(WebNumInterestCPFCont.Value);
            stisExcludeFWL = chkExcludeFWL.Checked;
            stWebNumFWLLateValue = "0";
            stWebNumCPFLateValue = "0";
            stWebNumAdviseCodeValue = txtAdviceCode.Text.ToString().TrimEnd();
            stWebNumChestFactorValue = "0";
            stddlDateID = "";
        }

        protected void btnGen_Click(object sender, EventArgs e)
        {
            // ddlPeriod must have a selected item. Its text is read back below as Period.
            Session["period_selection"] = ddlPeriod.SelectedItem.Text.ToString();
            // Blank numeric boxes become 0 so the decimal checks below always get a number.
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
            // The community chest factor must lie between 0 and 2 inclusive, so 2.5 is refused.
            // Additional FWL must be 0 whenever FWL is excluded, so 50 with the box ticked is
            // refused. Either prompt ends the click without generating a file.
            if ((Convert.ToDecimal(WebNumCommFactor.Value) < 0 || Convert.ToDecimal(WebNumCommFactor.Value) > 2))
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please enter Community Chest Factor range from zero to two ");
            }
            else if (Convert.ToDecimal(WebNumAddFWL.Value) != 0 & chkExcludeFWL.Checked)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Additional FWL must Zero Value ! ");
            }
            else
            {

                txtFileName.Text = "CPFRETURN" + System.DateTime.Now.ToString("ddMMyyyyhhmmss") + ".DTL";


                string Period = "200912";
                Period = ((string)(System.Web.HttpContext.Current.Session["period_selection"]));
                string strSQLPAYHPARA = "Select top 1 * from PAYPARA1 Where Year='" + Period.Substring(0, 4) + "' ";
                string strAccount = "";
                string strAccount_VOL = "";
                string strAccount_MSO = "";
                CPF_TYPE = "";

                // This is checked before the account text is parsed, because the parsing below
                // reads SelectedItem.Text.
                if (ddlCpfAccount.SelectedItem == null)
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please select a CPF Account ");
                    return;
                }
                // For item text 12345 [ABC], removing ] and splitting on [ gives 12345 and ABC, so
                // the entity suffix is _ABC and the bare number is 12345. Text without [ gives an
                // empty suffix and uses the whole text as the number.
                string _customer_AccountNO = ddlCpfAccount.SelectedItem.Text.Contains("[") ? "_" + ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[1].Trim() : String.Empty;
                string _customer_AccountNoOnly = ddlCpfAccount.SelectedItem.Text.Contains("[") ? ddlCpfAccount.SelectedItem.Text.Replace("]", "").Split('[')[0].Trim() : ddlCpfAccount.SelectedItem.Text;

                // With CPF entities shown, the example above yields the file name 12345_ABC.DTL;
                // otherwise it yields 12345.DTL.
                if (EPayrollSession.ShowCPFEntity)
                    _customer_AccountNoOnly += _customer_AccountNO;

                //*****Check CPF Or Vol After Receiving Data '4.5.5.31
                strAccount = _customer_AccountNoOnly;
                strAccount_VOL = _customer_AccountNoOnly;
                strAccount_MSO = _customer_AccountNoOnly;

                if (CPF_TYPE == "VOL")
                {
                    txtFileName.Text = strAccount_VOL.ToString().TrimEnd() + ".DTL";
                }
                else if (CPF_TYPE == "MSO")
                {
                    txtFileName.Text = strAccount_MSO.ToString().TrimEnd() + ".DTL";
                }
                else
                {
                    txtFileName.Text = strAccount.ToString().TrimEnd() + ".DTL";
                }
                string filename = txtFileName.Text;
                string encoded_filename = Server.UrlEncode(txtFileName.Text);
                FileWriter = "";
                try
                {
                    // The connection opened here is passed as DbConn to the adapter and closed
                    // after the adapter returns.
                    base.OpenDB();
                    fillinvariable();
                    Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnPal _oAdp = new Lorrerex.eSolution.ePayroll.Adapter.csWebCPFReturnPal();
                    fillinvariable();
                    // The adapter receives the account type CPFACCNO, the bare account number and
                    // the entered amounts as strings, and returns the whole file text.
                    FileWriter = _oAdp.ProcessFile(DbConn, stacctype, staccno, stWebNumAddFWLValue, stWebNumCommFactorValue,
                        stWebNumInterestFWLValue, stWebNumInterestCPFContValue,
                        stWebNumFWLLateValue, stWebNumCPFLateValue,
                        stWebNumAdviseCodeValue, stWebNumChestFactorValue, stddlDateID, stisExcludeFWL, "");
                    //*****Close
                    base.CloseDB();
                }

                finally
                {
                    // This runs in finally, so it also runs when processing throws, and FileWriter
                    // is still empty in that case. Non-empty text replaces the response with a
                    // plain-text UTF-8 attachment named after txtFileName, and Response.End stops
                    // the rest of the page.
                    if ((FileWriter != string.Empty))
                    {
                        Response.Clear();
                        Response.ClearContent();
                        Response.ClearHeaders();
                        // The hidden TokenValue field is echoed back to the browser in a
                        // fileDownloadToken cookie alongside the file.
                        Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                        Response.ContentType = "text/plain";
                        Response.Charset = "UTF-8";
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.AddHeader("content-disposition", "attachment;filename=" + txtFileName.Text);
                        Response.Write(FileWriter);
                        Response.End();
                    }
                    else
                        Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "No CPF Return data for period " + ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period.ToUpper());

                }
            }
        }

        /// <summary>
        /// Rebuilds query and rebinds both lists, which also resets the selected period to the
        /// login period.
        /// </summary>
        protected void btnOpenSelection_Click(object sender, EventArgs e)
        {
            query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query.UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            query.XQuery = EPayrollSession.XQuery;
            BindDropdownlistAcc();
            PeriodDataBind();
        }


    }
}
