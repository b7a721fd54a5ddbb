/*
 * Drives the payslip request form. On load it ties the payslip token to the signed-in user, hides
 * everything when payslips are barred, and otherwise fills the year and period lists, applies
 * display settings and an optional image captcha. The preview button checks the captcha, then
 * ProcessPaySlip checks the password through PaySlipHandler and sets PaySlipToken.Authenticated to
 * "OK" on success. With two-factor enabled, a successful check redirects to the 2FA page, whose
 * return Page_Load recognises before calling ShowPdf to open the viewer. State crosses requests
 * only through PaySlipToken, SignInToken and Session, including a FailRetry counter shared by
 * captcha and password failures that sends the user to Logout at the configured maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.DataUtil;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Solution.PaySlip.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Security.Principal;

namespace Lorrerex.Solution.PaySlip.Web.Base
{
    public class BasePaySlipLogin : BasePage
    {
        protected Label lblTitle;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trPassword;
        protected Label lblPassword;
        protected TextBox txtPassword;
        protected Label lblPassValid;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trCycle;
        protected Label lblPeriod;
        protected DropDownList ddlYear;
        protected DropDownList ddlPeriod;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trComp;
        protected Label Label1;
        protected DropDownList ddlCompany;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trReportType;
        protected Label lblType;
        protected DropDownList ddlReportType;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trBtn;
        protected Button btnPreview;
        protected HyperLink lnkForgotPwd;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trDownload;
        protected HyperLink hyDownload;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trDisclaimer;
        protected Label lblVal;
        protected TextBox txtID;
        protected Label lblDisclaimer;
        protected System.Web.UI.HtmlControls.HtmlContainerControl trCaptcha;
        protected TextBox txtCaptcha;
        protected System.Web.UI.HtmlControls.HtmlImage imgCap;

        /// <summary>
        /// The captcha answer is kept in session so it survives the postback that submits the
        /// guess; a missing entry reads as an empty string rather than null.
        /// </summary>
        private string CaptchaText
        {
            get
            {
                if (Session["CaptchaText"] == null)
                    Session["CaptchaText"] = "";
                return Session["CaptchaText"].ToTrim();
            }
            set
            {
                Session["CaptchaText"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Reassigned on every request, before any control event handler runs, so an employee
            // number chosen through SearchCompany lasts only for the postback that chose it.
            PaySlipToken.EmpNo = SignInToken.UserId;
            if (PaySlipToken.HidPaySlip == "1")
            {
                HidePaySlip(false);
                lblTitle.Text = "You are not authorised to view this page ";
            }
            else
            {
                var isCallBack2FA = false;
                // This is the return from the 2FA page: with 2FA mode 1 to 3 and any status "0" to
                // "4" in SignInToken, the status is cleared so the next load is not taken for
                // another return, then ShowPdf runs. A redirect from ShowPdf ends the request
                // here; the new-window script lets rendering continue.
                if (PaySlipToken.TwoFA == "1" || PaySlipToken.TwoFA == "2" || PaySlipToken.TwoFA == "3")
                {
                    if (SignInToken.TwoFactorAuthenticated == "0" || SignInToken.TwoFactorAuthenticated == "1" || SignInToken.TwoFactorAuthenticated == "2" || SignInToken.TwoFactorAuthenticated == "3" || SignInToken.TwoFactorAuthenticated == "4")
                    {
                        SignInToken.TwoFactorAuthenticated = "";
                        ShowPdf();
                        isCallBack2FA = true;
                    }
                }
                // On a first load the period list is still empty at this point, so without the
                // flag the period chosen before the 2FA redirect would be overwritten with an
                // empty value.
                CustomizePage(isCallBack2FA);
                if (!Page.IsPostBack)
                {
                    // Resets the employee number that SearchCompany stores for a chosen company.
                    Session.Add("sesChangeEmpNo", null);

                    // Hiding the row only changes the form; ProcessPaySlip skips the password
                    // check itself only when AD authentication or a 2FA mode is also on.
                    if (PaySlipToken.SkipPwd == "1")
                        trPassword.Style.Add("display", "none");

                    FillDllPeriod(PaySlipToken.EmpNo.Trim());
                    // PaySlipToken.Page holds the mode last shown, so a fresh load reopens the
                    // same report type.
                    if (PaySlipToken.Page == "View Pay History")
                        ViewPayHistorySelectMode();
                    else
                        ViewPaySlipMode();
                    trComp.Style.Add("display", "none");

                    // With client-side encryption on, the button submits the password through the
                    // SubmitForm script, and ProcessPaySlip decrypts it with AESDecrypt before
                    // checking.
                    if (ConfigUtil.Key("CyptoEncrypt") == "1")
                        btnPreview.OnClientClick = "return SubmitForm('" + txtPassword.ClientID + "','" + txtPassword.ClientID + "')";

                    InitCaptcha();
                }
            }
        }

        private void InitCaptcha()
        {
            // The captcha appears only for setting "2"; btnPreview_Click and ProcessPaySlip test
            // trCaptcha.Visible to decide whether a captcha applies.
            if (PaySlipToken.Captcha == "2")
            {
                txtCaptcha.Text = "";
                trCaptcha.Visible = true;
                GetCaptcha();
            }
        }

        /// <summary>
        /// Each call issues a new code: Item1, the answer, goes to session and Item2's bytes are
        /// embedded as a base64 PNG data URI, so the image needs no separate request.
        /// </summary>
        private void GetCaptcha()
        {
            var output = new ImageUtil().GenerateCaptcha();
            CaptchaText = output.Item1;
            //convert image bytes to Base64
            var base64String = Convert.ToBase64String(output.Item2.ToArray());
            //assign src value of image control
            imgCap.Attributes.Add("src", "data:image/png;base64, " + base64String);
        }

        /// <summary>
        /// Years are the first four characters of each entry, in order of first appearance because
        /// GroupBy keeps source order. Only the first year's periods load, matched by Contains
        /// rather than by prefix, in descending string order. Example: "2024031", "2024021",
        /// "2023121" give years 2024 and 2023 and periods "2024031", "2024021". An entry shorter
        /// than four characters makes Substring throw; an empty result leaves both lists empty.
        /// </summary>
        private void FillDllPeriod(string empNo)
        {
            ddlYear.Items.Clear();
            ddlPeriod.Items.Clear();
            var objhr = new PaySlipHandler(Credential);
            var arYearMonthCycle = objhr.GetYearMonthCycle(empNo, PaySlipToken.ViewDate == "1");
            var arYear = arYearMonthCycle.GroupBy(o => o.Substring(0, 4)).Select(o => o.Key);
            string year = arYear.Any() ? arYear.First() : string.Empty;
            var arMonthCycle = arYearMonthCycle.Where(o => o.Contains(year)).OrderByDescending(o => o);
            ddlYear.DataSource = arYear;
            ddlYear.DataBind();
            ddlPeriod.DataSource = arMonthCycle;
            ddlPeriod.DataBind();
            // The first item, the highest in string order, is preselected, so SelectedValue is not
            // empty whenever periods exist.
            if (ddlPeriod.Items.Count > 0)
                ddlPeriod.SelectedIndex = 0;
        }

        /// <summary>
        /// Pay-history periods load in the handler's order, with no year filter and no explicit
        /// selection.
        /// </summary>
        private void LoadddlPeriodPayHistory(string EmpCode)
        {
            ddlPeriod.Items.Clear();
            var objhr = new PaySlipHandler(Credential);
            ddlPeriod.DataSource = objhr.GetYearMonthCyclePayHistory(EmpCode);
            ddlPeriod.DataBind();
        }

        /// <summary>
        /// Refills both lists and records the mode in PaySlipToken.Page for the next fresh load.
        /// </summary>
        private void ViewPaySlipMode()
        {
            FillDllPeriod(PaySlipToken.EmpNo);
            ddlReportType.SelectedValue = "1";
            lblTitle.Text = "Online Payslip Viewer";
            PaySlipToken.Page = "View PaySlip";
        }

        private void ViewPayHistorySelectMode()
        {
            // Visible false keeps the year list out of the rendered HTML entirely; an empty
            // display value removes any inline hiding from the preview button.
            ddlYear.Visible = false;
            LoadddlPeriodPayHistory(PaySlipToken.EmpNo);
            btnPreview.Style.Add("display", string.Empty);
            ddlReportType.SelectedValue = "2";
            lblTitle.Text = "Online Pay History Viewer";
            PaySlipToken.Page = "View Pay History";
        }

        /// <summary>
        /// Hides every row and control of the form and shows only the lock message through
        /// MsgBox.Prompt.
        /// </summary>
        private void LoadPageLock()
        {
            trCycle.Style.Add("display", "none");
            trPassword.Style.Add("display", "none");
            trReportType.Style.Add("display", "none");
            trBtn.Style.Add("display", "none");
            txtID.Style.Add("display", "none");
            lblVal.Style.Add("display", "none");
            lblTitle.Style.Add("display", "none");
            lblDisclaimer.Style.Add("display", "none");
            hyDownload.Style.Add("display", "none");
            MsgBox.Prompt(this, "Your access has been locked,please contact administrator to clear the lock");
            trComp.Style.Add("display", "none");
        }

        /// <summary>
        /// Runs on every load that is not barred, so on a postback YearMonthCycle takes the posted
        /// period even when no button handler follows.
        /// </summary>
        private void CustomizePage(bool redirectfrom2fa = false)
        {
            lblDisclaimer.Text = PaySlipToken.Disclaimer;
            hyDownload.Text = PaySlipToken.AdobeReaderUrlText;

            if (!redirectfrom2fa)
                PaySlipToken.YearMonthCycle = ddlPeriod.SelectedValue.Trim();

            if (PaySlipToken.HaveUrlLink == "1")
            {
                hyDownload.Style.Add("display", string.Empty);
                hyDownload.NavigateUrl = "javascript:OpenDownload('" + PaySlipToken.AdobeReaderUrlLink + "');";
            }
            else
                hyDownload.Style.Add("display", "none");

            lblVal.Style.Add("display", "none");
            string network = WindowsIdentity.GetCurrent().Name;
            string[] objarray = network.Split('\\');

            var domain = ((string)objarray[0]).ToTrim();
            var sUserID = ((string)objarray[objarray.Length - 1]).ToTrim();
            PaySlipToken.WinId = sUserID;

            txtID.Enabled = false;
            txtID.Style.Add("display", "none");
            // The employee number sits in a disabled, hidden textbox; nothing here reads it back.
            txtID.Text = PaySlipToken.EmpNo;
            // An empty display value removes the inline override, so the report-type row shows
            // unless HidDdlReport is "1".
            trReportType.Style.Add("display", PaySlipToken.HidDdlReport == "1" ? "none" : string.Empty);

            if (PaySlipToken.ForgotPwd == "1")
            {
                // The forgot-password link carries company and module in an AES-encrypted query
                // under the solution root returned by PathUtil.
                var param = EncryptUtil.AesEncrypt("c=" + SignInToken.Company + "&m=payslip");
                lnkForgotPwd.NavigateUrl = "/" + PathUtil.GetSolutionName() + "/ForgotPassword.aspx?" + param;
                lnkForgotPwd.Visible = true;
            }
        }

        /// <summary>
        /// Length is measured on the trimmed text. A pad of "0" is prepended and any other pad
        /// appended, one copy per missing character, so a multi-character pad overshoots the
        /// length. Truncation happens only with isRemove true and cuts the untrimmed string.
        /// Example: AlignData("3", 2, "0", false) gives "03"; AlignData("abc", 5, " ", false) gives
        /// "abc  ".
        /// </summary>
        public string AlignData(string data, int length, string chars, bool isRemove)
        {
            if (data.Trim().Length < length)
            {
                int blankLen = length - data.Trim().Length;
                if (blankLen > 0)
                {
                    for (int i = 0; i < blankLen; i++)
                    {
                        if (chars != "0")
                            data = data + chars;
                        else
                            data = chars + data;
                    }
                }
            }
            else
            {
                if (data.Trim().Length > length)
                {
                    if (isRemove)
                        data = data.Remove(length);
                }
            }
            return data;
        }

        /// <summary>
        /// Builds two year-and-month keys with zero-padded months, one for now and one month months
        /// earlier, and passes both to IsExistPaySlip. Example: month "3" in February gives a
        /// current key ending "02" and an earlier key from the previous year ending "11". With no
        /// payslip it sets the title message and returns false; any exception while converting or
        /// looking up returns true.
        /// </summary>
        protected bool CheckMonth(string month)
        {
            bool blContinue;
            try
            {
                int iMonth = month.ToInt();
                DateTime sCurrentDate = DateTime.Now;
                DateTime sNewDate = sCurrentDate.AddMonths(-iMonth);
                var objhr = new PaySlipHandler(Credential);
                bool IsViewPaySlip = objhr.IsExistPaySlip(PaySlipToken.EmpNo, sCurrentDate.Year + AlignData(sCurrentDate.Month.ToString(), 2, "0", false), sNewDate.Year + AlignData(sNewDate.Month.ToString(), 2, "0", false));
                if (IsViewPaySlip)
                    blContinue = true;
                else
                {
                    blContinue = false;
                    lblTitle.Text = "You are not authorized to login because you do not have payslip";
                }
            }
            catch (Exception)
            {
                blContinue = true;
            }
            return blContinue;
        }

        /// <summary>
        /// Visible false leaves these rows out of the output altogether, unlike the display:none
        /// styling used elsewhere on the page.
        /// </summary>
        protected void HidePaySlip(bool bView)
        {
            trBtn.Visible = bView;
            trComp.Visible = bView;
            trCycle.Visible = bView;
            trDownload.Visible = bView;
            trPassword.Visible = bView;
            trReportType.Visible = bView;
            trDisclaimer.Visible = bView;
        }

        /// <summary>
        /// Order matters: captcha first, then the password check in ProcessPaySlip, then either the
        /// 2FA redirect or ShowPdf.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            if (trCaptcha.Visible)
            {
                if (String.IsNullOrEmpty(txtCaptcha.Text.Trim()))
                {
                    txtCaptcha.Text = "";
                    // Empty input counts as a failed attempt but keeps the current image. With the
                    // default maximum of 5, failures one to four show a prompt and the fifth
                    // redirects to Logout.
                    Session["FailRetry"] = Session["FailRetry"] == null || String.IsNullOrEmpty(Session["FailRetry"].ToString()) ? 1 : Session["FailRetry"].ToInt() + 1;
                    var failRetryMax = String.IsNullOrEmpty(ConfigUtil.Key("FailRetryMax")) ? "5" : ConfigUtil.Key("FailRetryMax");
                    if (Session["FailRetry"].ToInt() >= failRetryMax.ToInt())
                    {
                        MsgBox.Prompt(this, "Excessive of authentication attempts.", PromptTypes.Information, "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect);
                        return;
                    }
                    MsgBox.Prompt(this, "Please input captcha.");
                    return;
                }

                // Exact, case-sensitive comparison of the untrimmed input with the session answer;
                // a wrong answer also gets a fresh captcha.
                if (txtCaptcha.Text != CaptchaText)
                {
                    txtCaptcha.Text = "";
                    Session["FailRetry"] = Session["FailRetry"] == null || String.IsNullOrEmpty(Session["FailRetry"].ToString()) ? 1 : Session["FailRetry"].ToInt() + 1;
                    var failRetryMax = String.IsNullOrEmpty(ConfigUtil.Key("FailRetryMax")) ? "5" : ConfigUtil.Key("FailRetryMax");
                    if (Session["FailRetry"].ToInt() >= failRetryMax.ToInt())
                    {
                        MsgBox.Prompt(this, "Excessive of authentication attempts.", PromptTypes.Information, "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect);
                        return;
                    }
                    GetCaptcha();
                    MsgBox.Prompt(this, "Invalid captcha input.");
                    return;
                }
            }
            // Stored before ProcessPaySlip so the viewer reads the chosen period; RptType becomes
            // "2" for pay history and empty for a payslip.
            PaySlipToken.YearMonthCycle = ddlPeriod.SelectedValue.Trim();
            PaySlipToken.RptType = ddlReportType.SelectedValue == "2" ? "2" : string.Empty;
            ProcessPaySlip();
         
            if (PaySlipToken.Authenticated == "OK")
            {
                if (PaySlipToken.TwoFA == "1" || PaySlipToken.TwoFA == "2" || PaySlipToken.TwoFA == "3")
                {
                    const string target = "payslip/paysliplogin.aspx";
                    var button = "btnLogin:Proceed;btnCancel:Back";
                    // Pipe-delimited payload: this page twice, a time ten seconds ahead in
                    // yyyy-MM-dd HH:mm:ss form, the button labels, the 2FA mode and two empty
                    // trailing fields.
                    var url = $"{target}|{target}|{DateTime.Now.AddSeconds(10):yyyy-MM-dd HH:mm:ss}|{button}|{PaySlipToken.TwoFA}||";

                    var selections = "e=" + SignInToken.EmpNo + "&c=" + SignInToken.Company + "&f=" + url;

                    // AesEncrypt2 is applied to the output of AesEncrypt, so the 2FA page must
                    // undo both in reverse order.
                    selections = EncryptUtil.AesEncrypt(selections);
                    selections = EncryptUtil.AesEncrypt2(selections);
                    // Response.Redirect with a single argument ends the response, so ShowPdf below
                    // runs only when 2FA is off; with 2FA on, Page_Load calls ShowPdf on return.
                    Response.Redirect("~/twoFA.aspx?" + selections);
                }
                ShowPdf();
            }
        }

        /// <summary>
        /// With NewPage "1" a startup script calls OpenAttachmentNewWindow and this page stays;
        /// otherwise the viewer replaces it and the request ends.
        /// </summary>
        private void ShowPdf()
        {
            if (PaySlipToken.NewPage == "1")
            {
                Page.RegisterStartupScript("", "<script language=JavaScript>OpenAttachmentNewWindow()</script> ");
            }
            else
            {
                Response.Redirect("PaySlipViewer.aspx", true);
            }
        }

        /// <summary>
        /// Same flow as btnPreview_Click without captcha, report type or 2FA; RptType keeps
        /// whatever value an earlier request set.
        /// </summary>
        protected void btnPaySlip_Click(object sender, EventArgs e)
        {
            PaySlipToken.YearMonthCycle = ddlPeriod.SelectedValue.Trim();
            ProcessPaySlip();
            if (PaySlipToken.Authenticated == "OK")
            {
                if (PaySlipToken.NewPage == "1")
                    Page.RegisterStartupScript("", "<script language=JavaScript>OpenHTML (1)</script> ");
                else
                    Response.Redirect("PaySlipViewer.aspx", true);
            }
        }

        protected void ddlReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "1" selects payslip mode; any other value selects pay-history mode.
            if (ddlReportType.SelectedValue.Trim() == "1")
                ViewPaySlipMode();
            else
                ViewPayHistorySelectMode();
        }

        private void ChangeEmpNo(string sEmpNo)
        {
            PaySlipToken.EmpNo = sEmpNo.Trim();
        }

        /// <summary>
        /// Session holds pairs: each even key "sesPS" plus index is compared with the chosen
        /// company and the key one below supplies the employee number. Example: SelectCompany "2"
        /// checks sesPS0, sesPS2 and sesPS4; a match on sesPS2 takes the employee number from
        /// sesPS1 and reloads the periods for the current mode. A non-numeric SelectCompany makes
        /// Convert.ToInt16 throw.
        /// </summary>
        private void SearchCompany()
        {
            if (PaySlipToken.SelectCompany != "0")
            {
                ddlPeriod.Items.Clear();
                for (int iLoop = Convert.ToInt16(PaySlipToken.SelectCompany) * 2, i = 0; i <= iLoop; i = i + 2)
                {
                    if (i % 2 != 0)
                        i++;
                    if (Session["sesPS" + i.ToTrim()] != null)
                    {
                        if (ddlCompany.SelectedValue == Session["sesPS" + i.ToTrim()].ToTrim())
                        {
                            int iKeyValue = i - 1;
                            if (PaySlipToken.Page == "View Pay History")
                            {
                                ChangeEmpNo(Session["sesPS" + iKeyValue.ToTrim()].ToTrim());
                                LoadddlPeriodPayHistory(PaySlipToken.EmpNo);
                                Session.Add("sesChangeEmpNo", PaySlipToken.EmpNo);
                            }
                            else
                            {
                                ChangeEmpNo(Session["sesPS" + iKeyValue.ToTrim()].ToTrim());
                                FillDllPeriod(PaySlipToken.EmpNo);
                                Session.Add("sesChangeEmpNo", PaySlipToken.EmpNo);
                            }
                        }
                    }
                }
            }
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            SearchCompany();
        }

        private void ProcessPaySlip()
        {
            // The password check is skipped only when SkipPwd is "1" and AD authentication or any
            // 2FA mode from 1 to 4 is on.
            if ((ConfigUtil.Key("ADAuthenticate") == "1") || (PaySlipToken.TwoFA == "1") || (PaySlipToken.TwoFA == "2") || (PaySlipToken.TwoFA == "3") || (PaySlipToken.TwoFA == "4"))
            {
                if (PaySlipToken.SkipPwd == "1")
                {
                    PaySlipToken.Authenticated = "OK";
                    return;
                }
            }
            var objhr = new PaySlipHandler(Credential);
            bool blValid = false;
            var password = String.Empty;
            // With client-side encryption the posted text is the encrypted form from SubmitForm
            // and is decrypted first.
            var sPassword = ConfigUtil.Key("CyptoEncrypt") == "1" ? Lorrerex.Misc.Encryption.AESDecrypt.DecryptStringAES(txtPassword.Text.Trim()) : txtPassword.Text.Trim();

            // Three candidates are checked together: the plain password, its Rijndael form and its
            // AES form.
            var passwordList = new List<string>();
            passwordList.Add(sPassword);

            var sPasswordRijndael = new Lorrerex.Misc.Encryption.RijndaelEncrypt().Encrypting(sPassword);
            passwordList.Add(sPasswordRijndael);

            var sPasswordAES = EncryptUtil.AesEncrypt(sPassword);
            passwordList.Add(sPasswordAES);

            // Apostrophes are doubled and the candidates joined with "','", giving the body of a
            // single-quoted list; for example "a'b" becomes "a''b','<Rijndael>','<AES>". A null
            // candidate joins as an empty string.
            var sPasswords = String.Join("','", passwordList.Select(p => p == null ? p : p.Replace("'", "''")));
            
            // PwdMtd "0" and "1" check different password sources; any other value leaves blValid
            // false and takes the failure path.
            if (PaySlipToken.PwdMtd == "0")
                blValid = objhr.CheckPasswordFromIntPass(PaySlipToken.EmpNo, sPasswords);
            else if (PaySlipToken.PwdMtd == "1")
            {
                blValid = objhr.CheckPasswordFromEPass(PaySlipToken.EmpNo, sPasswords);

                // With TemporaryPwd "2", a failed main check tries the temporary password using
                // only the AES form.
                if (!blValid && ConfigUtil.Key("TemporaryPwd")=="2")
                {
                    blValid = objhr.CheckPasswordFromETemp(PaySlipToken.EmpNo, sPasswordAES);

                    if (blValid)
                    {
                        blValid = objhr.ClearETemp(PaySlipToken.EmpNo);
                        var selections = "e=" + SignInToken.EmpNo + "&c=" + SignInToken.Company + "&trans=temp2";
                        selections = EncryptUtil.AesEncrypt(selections);
                        var url = "~/ChangePassword2.aspx?" + selections;
                        // On a temporary-password match the temporary entry is cleared and the
                        // user sent to ChangePassword2 with an encrypted query; the redirect ends
                        // the response, so nothing below runs.
                        Response.Redirect(url);
                    }
                }
            }

            if (blValid)
            {
                PaySlipToken.Authenticated = "OK";
            }
            else
            {
                PaySlipToken.Authenticated = String.Empty;
                // Password failures add to the same FailRetry counter as captcha failures, so the
                // two kinds together reach the maximum.
                Session["FailRetry"] = Session["FailRetry"] == null || String.IsNullOrEmpty(Session["FailRetry"].ToString()) ? 1 : Session["FailRetry"].ToInt() + 1;
                var failRetryMax = String.IsNullOrEmpty(ConfigUtil.Key("FailRetryMax")) ? "5" : ConfigUtil.Key("FailRetryMax");
                if (Session["FailRetry"].ToInt() >= failRetryMax.ToInt())
                {
                    MsgBox.Prompt(this, "Excessive of authentication attempts.", PromptTypes.Information, "/" + PathUtil.GetSolutionName() + "/Logout.aspx", PromptActions.Redirect);
                    return;
                }

                MsgBox.Prompt(this, "Invalid Password");
            }

            // A fresh captcha follows every checked attempt, successful or not, but not the
            // lockout, which returns above.
            if (trCaptcha.Visible)
            {
                txtCaptcha.Text = "";
                GetCaptcha();
            }
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            string year = ddlYear.SelectedValue;
            if (String.IsNullOrEmpty(year))
                return;
            var empNo = PaySlipToken.EmpNo;
            var objhr = new PaySlipHandler(Credential);
            var arYearMonthCycle = objhr.GetYearMonthCycle(empNo, PaySlipToken.ViewDate == "1");
            // Periods are filtered by Contains on the chosen year, as in FillDllPeriod, but
            // nothing is preselected here.
            var arMonthCycle = arYearMonthCycle.Where(o => o.Contains(year)).OrderByDescending(o => o);
            ddlPeriod.DataSource = arMonthCycle;
            ddlPeriod.DataBind();
        }
    }
}
