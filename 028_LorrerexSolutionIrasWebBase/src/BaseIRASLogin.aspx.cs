/*
 * Code-behind for a page where a signed-in employee picks a year, report type and, if configured,
 * a company, then confirms with a password and an optional image captcha before the report viewer
 * opens. Page_Load copies the employee number into the session-held IrasToken on every request,
 * fills the drop-downs on the first load, and goes straight to ShowPdf when the two-factor
 * settings show a return from the second-factor page. btnPreview_Click checks the captcha, copies
 * the selections into IrasToken, and runs ProcessIras to set sStatus. It then either redirects to
 * the two-factor page or calls ShowPdf. One session counter, FailRetry, counts captcha and
 * password failures, and the page redirects to Logout.aspx once the counter reaches the configured
 * maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using Lorrerex.DataUtil;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Iras.Entities;
using Lorrerex.Solution.Iras.Handlers;
using Lorrerex.Solution.Iras.Params;
using Lorrerex.Solution.Iras.Tokens;
using Lorrerex.Solution.Iras.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Iras.Web.Base
{
    /// <summary>
    /// The protected control fields are wired by ASP.NET to the markup controls with the same IDs,
    /// so renaming one here needs the same change in the markup.
    /// </summary>
    public class BaseIRASLogin : BasePage
    {
        protected Label lblTitle;
        protected HtmlContainerControl trPassword;
        protected Label lblPassword;
        protected TextBox txtPassword;
        protected Label lblPassValid;
        protected HtmlContainerControl trCycle;
        protected Label lblPeriod;
        protected DropDownList ddlYearMonthCycle;
        protected HtmlContainerControl trComp;
        protected Label Label1;
        protected DropDownList ddlCompany;
        protected HtmlContainerControl trReport;
        protected Label Label6;
        protected DropDownList ddlReportType;
        protected HtmlContainerControl trBtn;
        protected Button btnPreview;
        protected HtmlContainerControl Tr1;
        protected HyperLink hyDownload;
        protected TextBox txtID;
        protected Label lblVal;
        protected Label lblDisclaimer;
        protected HtmlContainerControl trCaptcha;
        protected TextBox txtCaptcha;
        protected HtmlImage imgCap;

        /// <summary>
        /// ProcessIras sets this to "OK" when the password check passes or is skipped, and
        /// btnPreview_Click reads it straight after; a new page instance serves each request, so it
        /// starts empty on every postback.
        /// </summary>
        String sStatus = String.Empty;
        private double dPass = 0;

        //Const
        String sCompanyFieldGlobal = "COMPANY_CODE";

        public String ID
        {
            // Returns the hidden txtID box, which CustomizePage fills with the employee number on
            // every request.
            get { return txtID.Text.Trim(); }
        }
        public String YearMonthCycle
        {
            get { return ddlYearMonthCycle.SelectedValue.Trim(); }
        }

        /// <summary>
        /// Holds the expected captcha answer in session so it survives the postback that submits
        /// the answer. The getter stores an empty string when the key is missing, so ToTrim is
        /// never called on null.
        /// </summary>
        private string CaptchaText
        {
            get
            {
                if (Session["CaptchaText"] == null)
                    Session["CaptchaText"] = "";
                return Session["CaptchaText"].ToTrim();
            }
            set { Session["CaptchaText"] = value; }
        }

        /// <summary>
        /// Lists the years found in the employee's records, sorted descending and made distinct, as
        /// both text and value of the period drop-down; three records spread over two years give
        /// two items, the later year first.
        /// </summary>
        private void LoadDdlYearMonthCycle(String EmpCode)
        {

            IrasHandler objHandler = new IrasHandler(Credential);
            ddlYearMonthCycle.Items.Clear();
            IrasParam objIrasParam = new IrasParam();
            objIrasParam.Query.EmpNo = EmpCode;
            List<String> lstYear = objHandler.GetEntities<IrasEntity>(objIrasParam)
                                        .OrderByDescending(o => o.Year)
                                        .Select(o => o.Year)
                                        .Distinct()
                                        .ToList();

            ddlYearMonthCycle.DataSource = lstYear;
            ddlYearMonthCycle.DataBind();
        }
        /// <summary>
        /// Item text comes from ReverseValueType and the value is the raw type code. The default is
        /// "1" for an ADS database and "6" otherwise, and it is selected only if that code is in
        /// the list; otherwise the first item stays selected.
        /// </summary>
        private void LoadDdlReportType(String empCode)
        {
            IrasHandler objHandler = new IrasHandler(Credential);
            ddlReportType.Items.Clear();
            List<String> lstRptType = objHandler.LoadDdlReportTypeAdapter(empCode);
            foreach (String sType in lstRptType)
                ddlReportType.Items.Add(new ListItem(objHandler.ReverseValueType(sType), sType));

            String defaultReportType = Credential.DbType == "ADS" ? "1" : "6";
            if (ddlReportType.Items.FindByValue(defaultReportType) != null)
                ddlReportType.SelectedValue = defaultReportType;
        }
        private void LoadDdlYearMonthCyclePayHistory(String empCode)
        {
            IrasHandler objHandler = new IrasHandler(Credential);
            ddlYearMonthCycle.Items.Clear();
            ddlYearMonthCycle.DataSource = objHandler.LoadDdlYearMonthCyclePayHistory(empCode);
        }
        /// <summary>
        /// Reloads the period list and records "View IRAS" as the current page in the token.
        /// </summary>
        private void ViewIRASMode()
        {
            //Load IRAS and Page Title
            LoadDdlYearMonthCycle(IrasToken.EmpNo);
            lblTitle.Text = "Online IRAS Viewer";
            IrasToken.Page = "View IRAS";
        }
        /// <summary>
        /// Hides the period, password, button, title and download rows and shows a lock message
        /// that tells the user to contact the administrator.
        /// </summary>
        private void LoadPageLock()
        {
            //Disable all controls
            trCycle.Style.Add("display", "none");
            trPassword.Style.Add("display", "none");
            trBtn.Style.Add("display", "none");
            txtID.Style.Add("display", "none");
            lblVal.Style.Add("display", "none");
            lblTitle.Style.Add("display", "none");
            lblDisclaimer.Style.Add("display", "none");
            hyDownload.Style.Add("display", "none");

            MsgBox.Prompt(this, "Your access has been locked,please contact administrator to clear the lock"
                , PromptTypes.Informative, null, PromptActions.Go, null, null);
            trComp.Style.Add("display", "none");
        }
        /// <summary>
        /// Runs on every request before the drop-downs are filled. On a return from the two-factor
        /// page the period drop-down has not been loaded yet, so redirectfrom2fa keeps the period
        /// that was stored before the redirect instead of overwriting it with an empty selection.
        /// </summary>
        private void CustomizePage(bool redirectfrom2fa = false)
        {
            lblDisclaimer.Text = IrasToken.Disclaimer;
            hyDownload.Text = IrasToken.AdobeReaderUrlText;
            if (!redirectfrom2fa)
                IrasToken.YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();

            if (IrasToken.HaveUrlLink == "1")
            {
                hyDownload.Style.Add("display", string.Empty);
                // The link calls the page's client-side OpenDownload function with the configured
                // URL rather than navigating to the URL directly.
                hyDownload.NavigateUrl = "javascript:OpenDownload('" + IrasToken.AdobeReaderUrlLink + "');";
            }
            else
                hyDownload.Style.Add("display", "none");
            lblVal.Style.Add("display", "none");

            string login = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            string[] LDomainName = login.Split('\\');
            string Domain = LDomainName[0].ToString();
            string UserName = LDomainName[LDomainName.Length - 1].ToString().Trim();
            IrasToken.WinId = UserName;

            // The employee number goes into a hidden, disabled box, so the user cannot change
            // whose report is requested.
            txtID.Enabled = false;
            txtID.Style.Add("display", "none");
            txtID.Text = IrasToken.EmpNo;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            IrasHandler objHandler = new IrasHandler(Credential);
            // Refreshed from the sign-in token on every request, so the IRAS token always follows
            // the signed-in employee.
            IrasToken.EmpNo = SignInToken.EmpNo;

            //Check Two FA Authentication
            bool isCallBack2FA = false;
            // Two-factor modes 1 to 3 are checked. A TwoFactorAuthenticated value of 0 to 4 on the
            // sign-in token is taken as a return from the two-factor page, and the PDF is then
            // shown without asking for the password again.
            if (IrasToken.TwoFA == "1" || IrasToken.TwoFA == "2" || IrasToken.TwoFA == "3")
            {
                if (SignInToken.TwoFactorAuthenticated == "0" ||
                    SignInToken.TwoFactorAuthenticated == "1" ||
                    SignInToken.TwoFactorAuthenticated == "2" ||
                    SignInToken.TwoFactorAuthenticated == "3" ||
                    SignInToken.TwoFactorAuthenticated == "4") 
                {
                    isCallBack2FA = true;
                }
            }
            CustomizePage(isCallBack2FA);
            // In the same-window mode ShowPdf redirects, and Response.Redirect ends the request,
            // so the loading below does not run.
            if (isCallBack2FA)
                ShowPdf();

            if (!Page.IsPostBack)
            {
                LoadDdlYearMonthCycle(IrasToken.EmpNo.Trim());
                LoadDdlReportType(IrasToken.EmpNo.Trim());

                if (IrasToken.SkipPwd == "1")
                    trPassword.Style.Add("display", "none");

                if (IrasToken.Page != "View Pay History")
                    ViewIRASMode();


                if (IrasToken.SelectCompany != "0")
                    LoadDdlCompany();
                else
                    trComp.Style.Add("display", "none");

                //Save Logout Page
                SignInToken.Location = "View Iras";

                // When CyptoEncrypt is 1, the button runs the client SubmitForm hook on the
                // password box, and ProcessIras then decrypts the posted value with AESDecrypt.
                // The two settings work as a pair.
                if(ConfigUtil.Key("CyptoEncrypt") == "1")
                    btnPreview.OnClientClick = "return SubmitForm('" + txtPassword.ClientID + "','" + txtPassword.ClientID
                        + "')";

                InitCaptcha();
            }
        }

        /// <summary>
        /// The captcha row is shown only when Captcha is "2". Its Visible flag is kept across
        /// postbacks by view state, and btnPreview_Click and ProcessIras test that flag.
        /// </summary>
        private void InitCaptcha()
        {
            if (IrasToken.Captcha == "2")
            {
                txtCaptcha.Text = "";
                trCaptcha.Visible = true;
                GetCaptcha();
            }
        }

        /// <summary>
        /// Each call replaces the expected answer in session, so any earlier image no longer
        /// matches. The image bytes are embedded in the page as a base64 PNG data URI instead of
        /// being served by a separate request.
        /// </summary>
        private void GetCaptcha()
        {
            ImageUtil captchaEngine = new ImageUtil();
            Tuple<string, byte[]> tpCaptcha = captchaEngine.GenerateCaptcha();
            CaptchaText = tpCaptcha.Item1;
            string imgBase64 = Convert.ToBase64String(tpCaptcha.Item2.ToArray());
            imgCap.Attributes.Add("src", "data:image/png;base64, " + imgBase64);
        }

        private void LoadDdlCompany()
        {
            ddlCompany.Items.Clear();
            IrasHandler objHandler = new IrasHandler(Credential);

            List<String> lstDropDown = objHandler.GetCompanyList(IrasToken.EmpNo);
            ddlCompany.DataSource = lstDropDown;
            ddlCompany.DataBind();
        }
        private void ProcessIras()
        {
            try
            {
                // The password is skipped only when AD authentication is on or TwoFA is between 1
                // and 4, and SkipPwd is also "1". For example, TwoFA "2" with SkipPwd "1" returns
                // "OK" at once, without a check and without refreshing the captcha.
                if ((ConfigUtil.Key("ADAuthenticate") == "1" || IrasToken.TwoFA == "1")
                    || (IrasToken.TwoFA == "1" || IrasToken.TwoFA == "2" || IrasToken.TwoFA == "3") || IrasToken.TwoFA == "4")
                {
                    if (IrasToken.SkipPwd == "1")
                    {
                        sStatus = "OK";
                        return;
                    }
                }

                IrasHandler objHandler = new IrasHandler(Credential);
                bool blPass = false;
                String DecryptedPwd = "";
                if (ConfigUtil.Key("CyptoEncrypt") == "1")
                    DecryptedPwd = AESDecrypt.DecryptStringAES(txtPassword.Text.Trim());
                else
                    DecryptedPwd = txtPassword.Text.Trim();

                // The handler is given the typed password in three forms: plain,
                // Rijndael-encrypted and AES-encrypted. They are joined with the separator "','",
                // so forms a, b and c reach it as a','b','c.
                List<string> lstPassword = new List<string>();
                lstPassword.Add(DecryptedPwd);
                String sPassword = new RijndaelEncrypt().Encrypting(DecryptedPwd);
                lstPassword.Add(sPassword);

                sPassword = EncryptUtil.AesEncrypt(DecryptedPwd);
                lstPassword.Add(sPassword);
                //verify pass
                String sData = string.Join("','", lstPassword);

                // PwdMtd selects which handler check runs. Any value other than "0" or "1" leaves
                // blPass false, so the attempt counts as a failure.
                if (IrasToken.PwdMtd == "0")
                    blPass = objHandler.CheckPasswordFromIntPass(IrasToken.EmpNo, sData);
                else if (IrasToken.PwdMtd == "1")
                    blPass = objHandler.CheckPasswordFromEPass(IrasToken.EmpNo, sData);

                if (blPass)
                    sStatus = "OK";
                else
                {
                    // A missing or empty counter starts at 1; otherwise it goes up by one.
                    Session["FailRetry"] = Session["FailRetry"] != null && !string.IsNullOrEmpty(Session["FailRetry"].ToString())
                        ? Session["FailRetry"].ToInt() + 1
                        : 1;

                    // The limit comes from FailRetryMax and defaults to 5. Because the test below
                    // is >=, the fifth failure redirects to Logout.aspx instead of showing
                    // "Invalid Password".
                    string sFailRetry = !string.IsNullOrEmpty(ConfigUtil.Key("FailRetryMax"))
                        ? ConfigUtil.Key("FailRetryMax")
                        : "5";

                    if (Session["FailRetry"].ToInt() >= sFailRetry.ToInt())
                    {
                        MsgBox.Prompt(this, "Excessive of authentication attempts.", PromptTypes.Informative,
                            "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect, null, null);
                        return;
                    }

                    MsgBox.Prompt(this, "Invalid Password", PromptTypes.Informative, null, PromptActions.Go,
                        null, null);
                }

                // After any checked attempt that does not reach the limit, the answer box is
                // cleared and a new captcha is issued, so the same answer cannot be used twice.
                if (trCaptcha.Visible)
                {
                    txtCaptcha.Text = "";
                    GetCaptcha();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. sStatus stays empty, so the click shows no report
                // and no prompt.
                LogUtil.WriteLog(ex.Message);
            }
        }
        /// <summary>
        /// The captcha is checked first. If it fails, the password is not checked at all.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            if (trCaptcha.Visible)
            {                
                // An empty answer counts as a failure against the same FailRetry counter, but the
                // current image is kept.
                if (string.IsNullOrEmpty(txtCaptcha.Text.Trim()))
                {
                    txtCaptcha.Text = "";
                    Session["FailRetry"] = Session["FailRetry"] != null && !string.IsNullOrEmpty(Session["FailRetry"].ToString())
                        ? Session["FailRetry"].ToInt() + 1
                        : 1;

                    string sFailRetry = !string.IsNullOrEmpty(ConfigUtil.Key("FailRetryMax"))
                        ? ConfigUtil.Key("FailRetryMax")
                        : "5";

                    if (Session["FailRetry"].ToInt() >= sFailRetry.ToInt())
                    {
                        MsgBox.Prompt(this, "Excessive of authentication attempts.", PromptTypes.Informative,
                            "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect, null, null);
                        return;
                    }

                    MsgBox.Prompt(this, "Please input captcha.", PromptTypes.Informative, null, PromptActions.Go,
                        null, null);
                    return;
                }
                else if(txtCaptcha.Text != CaptchaText)
                {
                    txtCaptcha.Text = "";
                    Session["FailRetry"] = Session["FailRetry"] != null && !string.IsNullOrEmpty(Session["FailRetry"].ToString())
                        ? Session["FailRetry"].ToInt() + 1
                        : 1;

                    string sFailRetry = !string.IsNullOrEmpty(ConfigUtil.Key("FailRetryMax"))
                        ? ConfigUtil.Key("FailRetryMax")
                        : "5";

                    if (Session["FailRetry"].ToInt() >= sFailRetry.ToInt())
                    {
                        MsgBox.Prompt(this, "Excessive of authentication attempts.", PromptTypes.Informative,
                            "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect, null, null);
                        return;
                    }

                    GetCaptcha();
                    MsgBox.Prompt(this, "Invalid captcha input.", PromptTypes.Informative, null, PromptActions.Go,
                        null, null);
                    return;
                }
            }

            // The selections are stored before the check, so they are already in the token when
            // the user returns from the two-factor page or when the viewer reads them.
            IrasToken.Type = ddlReportType.SelectedValue.ToString().Trim();
            IrasToken.YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();
            IrasToken.CompanyCode = ddlCompany.SelectedValue.ToString().Trim();

            ProcessIras();

            if (sStatus == "OK")
            {
                if (IrasToken.TwoFA == "1" || IrasToken.TwoFA == "2" || IrasToken.TwoFA == "3")
                {
                    string sRequestPage = @"iras/iraslogin.aspx";
                    string sAction = "btnLogin:Proceed;btnCancel:Back";
                    // Pipe-separated fields: the request page twice, a time ten seconds ahead in
                    // yyyy-MM-dd HH:mm:ss form, the button actions, the two-factor mode, then two
                    // empty fields.
                    string strTwo = $"{sRequestPage}|{sRequestPage}|{DateTime.Now.AddSeconds(10):yyyy-MM-dd HH:mm:ss}|{sAction}|{IrasToken.TwoFA}||";
                    string sParameter = "e=" + SignInToken.EmpNo + "&c=" + SignInToken.Company + "&f=" + strTwo;
                    // The parameter string is encrypted by the two AES helpers in this order
                    // before it is placed in the query string.
                    sParameter = EncryptUtil.AesEncrypt(sParameter);
                    sParameter = EncryptUtil.AesEncrypt2(sParameter);
                    // Response.Redirect ends the request, so ShowPdf below runs only when no
                    // second factor is configured.
                    Response.Redirect("~/twoFA.aspx?" + sParameter);
                }
                ShowPdf();
            }
                
        }

        /// <summary>
        /// In new-window mode the report opens from a startup script; otherwise the browser is sent
        /// to IRASViewer.aspx. On a postback the token is refreshed from the drop-downs first. On a
        /// two-factor return, which is a first load, the values stored before the redirect are
        /// kept.
        /// </summary>
        private void ShowPdf()
        {
            if (IrasToken.NewPage == "1")
            {
                if (Page.IsPostBack)
                {
                    IrasToken.YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();
                    IrasToken.CompanyCode = ddlCompany.SelectedValue.ToString().Trim();
                }
                Page.RegisterStartupScript(string.Empty, "<script language=JavaScript>OpenAttachmentNewWindow()</script> ");
            }
            else
            {
                if (Page.IsPostBack)
                {
                    IrasToken.YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();
                    IrasToken.CompanyCode = ddlCompany.SelectedValue.ToString().Trim();
                }
                Response.Redirect("IRASViewer.aspx");
            }
        }

        private void ChangeEmpNo(string sEmpNo)
        {
            IrasToken.EmpNo = sEmpNo.Trim();

        }

        /// <summary>
        /// The company is stored as soon as it changes, so the token holds it even before the
        /// button is clicked.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            IrasToken.CompanyCode = ddlCompany.SelectedValue.ToString().Trim();//set cross company
        }
        protected void ddlYearMonthCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            IrasToken.YearMonthCycle = ddlYearMonthCycle.SelectedValue.ToString().Trim();

        }
    }
}
