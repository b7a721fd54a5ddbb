/*
 * Lets a logged-in user change their password. Page_Load picks Silverlight-hosted password inputs
 * or plain text boxes from the LoginPasswordAsSilverLight setting, reads LoginToken and
 * EPayrollToken from session, and on the first request loads the company password settings into
 * Session["profilecwd"], the validator and the rule labels. btnSubmit_Click reads that cached
 * profile back and passes it to UpdateUserProfile. UpdateUserProfile validates the entries,
 * encrypts the new password and calls the user service. On success NeedChangePwd is reset to "0"
 * and a script sends the browser to logout. When EnableCSRF is "1", Page_Init and
 * master_Page_PreLoad check a cookie token against a ViewState copy on each postback and replace
 * it.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using AjaxControlToolkit;

using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.eSolution.ePayroll.PasswordService;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public class ChangePassword : EPayrollBasePage
    {
        private readonly string[] sIgnoreURL = new string[] { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };

        /// <summary>
        /// Service clients are assigned just before use, inside the methods that call them.
        /// </summary>
        PayPara1BALClient paypara1BAL;
        UserBALClient userBAL;
        PasswordBALClient passwordBAL;

        #region AntiXsrfToken

        /// <summary>
        /// Used as the name of the cookie and as the ViewState key that must hold the same token.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        /// <summary>
        /// Set in Page_Init from the cookie or a new GUID, then compared and replaced in
        /// master_Page_PreLoad.
        /// </summary>
        private string _antiXsrfTokenValue;

        #endregion

        #region Controls

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Panel pnlChangePwd;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.ValidationSummary vsChangePwd;
        protected global::System.Web.UI.WebControls.Label lblIsCapOn;
        protected global::System.Web.UI.WebControls.Label lblInfo;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.TextBox txtUserID;
        protected global::System.Web.UI.WebControls.Label lblReqInfo;
        protected global::System.Web.UI.WebControls.Label lblOldPwd;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl silverlightControlHost1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidOldPassword;
        protected global::System.Web.UI.WebControls.TextBox txtOldPwd;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator revtxtOldPwd;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divReqInfo;
        protected global::System.Web.UI.WebControls.Label lblMinCharReq;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUpper;
        protected global::System.Web.UI.WebControls.Label lblupper;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLower;
        protected global::System.Web.UI.WebControls.Label lblLowerCase;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNum;
        protected global::System.Web.UI.WebControls.Label lblNumber;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSymbol;
        protected global::System.Web.UI.WebControls.Label lblSymbol;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMinLetters;
        protected global::System.Web.UI.WebControls.Label lblMinLetters;
        protected global::System.Web.UI.WebControls.HiddenField hfMinLetters;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNormalReq;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Label lblNewPwd;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl silverlightControlHost2;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidNewPassword;
        protected global::System.Web.UI.WebControls.TextBox txtNewPwd;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvNewPwd;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revtxtNewPwd;
        protected global::System.Web.UI.WebControls.Label lblconfirmPwd;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl silverlightControlHost3;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidConfirmPassword;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmPwd;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator revConfirmPwd;
        protected global::System.Web.UI.WebControls.CompareValidator cvChangePwd;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnSumitNormalPassword;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRelogin;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidOldLogin;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidStyle;
        protected global::System.Web.UI.WebControls.HiddenField fakeID;
        protected global::System.Web.UI.WebControls.HiddenField fakeCancel;

        #endregion

        /// <summary>
        /// Runs on every request, including postbacks, so the Silverlight and text-box visibility
        /// choices and the session checks are applied each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the exact value "true" turns on Silverlight mode; a missing key or any other
            // value uses the text boxes and hides the Silverlight hosts.
            if (ConfigurationManager.AppSettings["LoginPasswordAsSilverLight"] != null && ConfigurationManager.AppSettings["LoginPasswordAsSilverLight"] == "true")
            {
                btnSumitNormalPassword.Visible = false;

                txtOldPwd.Visible = false;
                txtNewPwd.Visible = false;
                txtConfirmPwd.Visible = false;
            }
            else
            {
                btnSubmit.Visible = false;

                silverlightControlHost3.Visible = false;
                silverlightControlHost2.Visible = false;
                silverlightControlHost1.Visible = false;

            }
            

            // The user ID is only shown; it is filled from EPayrollToken below.
            txtUserID.Enabled = false;

            if (Session["LoginToken"] != null)
            {
                // NeedChangePwd "1" shows lblInfo with its markup text, and "2" shows a red expiry
                // message. Any other value hides both the message and the Back button.
                if ((((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).NeedChangePwd == "1"))
                {
                    lblInfo.Visible = true;
                    txtNewPwd.Focus();
                }
                else if ((((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).NeedChangePwd == "2"))
                {
                    lblInfo.Visible = true;
                    lblInfo.Text = "Your password has expired. Please change your password.";
                    lblInfo.ForeColor = Color.Red;
                }
                else
                {
                    lblInfo.Visible = false;
                    btnBack.Visible = false;
                }
            }
            else
            {
                // Response.Redirect with a single argument ends the response, so the code below
                // does not run without a LoginToken.
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }


            if (Session["EPayrollToken"] != null)
            {
                if (!string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).SUserId))
                {
                    txtUserID.Text = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
                }
            }
            else
            {
                // Unlike a missing LoginToken, a missing EPayrollToken only shows an error, and
                // the page keeps loading.
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Epayroll Token is null", false, null);

            }

            // Settings are fetched only on the first request. The validator expression and label
            // texts set here are kept in view state across postbacks, and the submit handler reads
            // the profile from Session.
            if (!IsPostBack)
            {
                GetComplexPwdParam();

            }

            // Called last, so it takes precedence over the earlier focus on txtNewPwd in the "1"
            // case.
            txtOldPwd.Focus();
        }

        /// <summary>
        /// Loads the company profile's password settings through LoadPasswordSetting, which fills
        /// the profile passed by ref. Defaults the minimum length, caches the profile for
        /// btnSubmit_Click and configures the length validator and the rule panels. The complex or
        /// simple layout follows IsComplex.
        /// </summary>
        protected void GetComplexPwdParam()
        {
            BO.AccessToken at = GetAccessToken();

            BO.Profile profile = new BO.Profile();

            paypara1BAL = new PayPara1BALClient();

            profile.Code = EPayrollSession.sCompanyProfileCode;
            paypara1BAL.LoadPasswordSetting(ref profile, at);

            // A blank or "0" minimum becomes "6", so the validator expression below always has a
            // positive count.
            if (profile.PasswordSetting.MinimumPasswordCharacter.Trim() == string.Empty || profile.PasswordSetting.MinimumPasswordCharacter.Trim() == "0")
                profile.PasswordSetting.MinimumPasswordCharacter = "6";


            // btnSubmit_Click throws "Profile Not Found!" if this entry is gone, for example after
            // the session expires.
            Session["profilecwd"] = profile;

            if (profile.PasswordSetting.IsComplex == "T")
            {
                // A minimum of "8" gives ".{8}.*", which matches any input of at least eight
                // characters.
                revtxtNewPwd.ValidationExpression = ".{" + profile.PasswordSetting.MinimumPasswordCharacter + "}.*";
                revtxtNewPwd.ErrorMessage = "Minimum password length is " + profile.PasswordSetting.MinimumPasswordCharacter;


                lblReqInfo.Text = "Complex Password Requirements";
                divReqInfo.Visible = true;
                divNormalReq.Visible = false;
                lblMinCharReq.Text = profile.PasswordSetting.MinimumPasswordCharacter;
                lblupper.Text = "At least one uppercase character (A through Z)";
                lblLowerCase.Text = "At least one lowercase character (a through z)";
                lblNumber.Text = "At least one Base 10 digit (0 through 9)";
                lblSymbol.Text = "At least one Non-alphanumeric character (!@#$%&?-_+=`{[}];:,<\\/|?)";

                // The letter minimum is also stored in hfMinLetters. UpdateUserProfile reuses
                // lblMinLetters.Text as its error message.
                lblMinLetters.Text = "Minimum " + profile.PasswordSetting.MinLetters.ToString() + " letters must contain in password.";
                hfMinLetters.Value = profile.PasswordSetting.MinLetters.ToString();

                // Each of these four flags shows its rule line only when it is "T"; any other
                // value hides it.
                if (profile.PasswordSetting.HasUpper == "T")
                {
                    divUpper.Visible = true;
                }
                else
                {
                    divUpper.Visible = false;
                }

                if (profile.PasswordSetting.HasLower == "T")
                {
                    divLower.Visible = true;
                }
                else
                {
                    divLower.Visible = false;
                }

                if (profile.PasswordSetting.HasNumber == "T")
                {
                    divNum.Visible = true;
                }
                else
                {
                    divNum.Visible = false;
                }

                if (profile.PasswordSetting.HasSymbol == "T")
                {
                    divSymbol.Visible = true;
                }
                else
                {
                    divSymbol.Visible = false;
                }

                // A MinLetters of 0 hides the minimum-letters rule line.
                if (profile.PasswordSetting.MinLetters.ToString() == "" || profile.PasswordSetting.MinLetters == 0)
                {
                    divMinLetters.Visible = false;
                }
                else
                {
                    divMinLetters.Visible = true;
                }

            }
            else
            {
                // Non-complex profiles ignore the configured minimum and use a fixed 6-character
                // rule.
                revtxtNewPwd.ValidationExpression = ".{6}.*";
                revtxtNewPwd.ErrorMessage = "Minimum password length is 6";


                lblReqInfo.Text = "Password Requirements";
                divReqInfo.Visible = false;
                divNormalReq.Visible = true;

            }

        }

        /// <summary>
        /// Returns true only after the user service accepts the change and UpdatePassword has been
        /// called. Every rejection shows a message and returns false. Old and new passwords travel
        /// in accesstoken.User.Password at index 0 and index 1.
        /// </summary>
        protected bool UpdateUserProfile(BO.Profile profile, BO.AccessToken accesstoken)
        {
            userBAL = new UserBALClient();
            passwordBAL = new PasswordBALClient();

            // Two empty entries are appended and then addressed as [0] and [1], which relies on
            // the list being empty when GetAccessToken returns it.
            accesstoken.User.Password.Add(new Password(accesstoken.User));
            accesstoken.User.Password.Add(new Password(accesstoken.User));

            // The text-box values are the defaults; in Silverlight mode all three are replaced by
            // decrypted hidden-field values.
            string newPassword = txtNewPwd.Text.Trim();
            string oldPassword = txtOldPwd.Text.Trim();
            string confirmPassword = txtConfirmPwd.Text;

            if (ConfigurationManager.AppSettings["LoginPasswordAsSilverLight"] != null && ConfigurationManager.AppSettings["LoginPasswordAsSilverLight"] == "true")
            {
                oldPassword = EncryptionSilverlight.Decrypt(hidOldPassword.Value.Trim(), "12345678");
                newPassword = EncryptionSilverlight.Decrypt(hidNewPassword.Value.Trim(), "12345678");
                confirmPassword = EncryptionSilverlight.Decrypt(hidConfirmPassword.Value.Trim(), "12345678");

                // In Silverlight mode the new and confirm passwords are compared here, after
                // decryption.
                if (newPassword != confirmPassword)
                {
                    MsgBox.MsgPrompt(this.Page, "New password and confirm password do not match.");
                    return false;
                }

            }

            accesstoken.User.Password[1].Value = newPassword;
            accesstoken.User.Password[0].Value = oldPassword;



            // Checks run in order: the old password must be present, then the new password must
            // differ from the user ID ignoring case ("ADMIN" is rejected for user "admin"), then
            // the length or complexity rules apply.
            if (string.IsNullOrEmpty(accesstoken.User.Password[0].Value))
            {
                MsgBox.ErrPrompt(this, "Old Password must not be Empty.");
                return false;
            }
            else if (txtNewPwd.Text.ToUpper() == accesstoken.User.UserID.ToUpper())
            {
                MsgBox.MsgPrompt(this, "New password cannot same with UserID!");
                return false;
            }
            else
            {
                // A null or empty IsComplex falls to the 6-character check. Any non-empty value
                // other than "T" runs neither the complex rules nor that check.
                if (!string.IsNullOrEmpty(profile.PasswordSetting.IsComplex))
                {
                    if (profile.PasswordSetting.IsComplex == "T")
                    {
                        // The profile is attached to the user so ValidateComplexPassword can read
                        // the settings. On failure it may fill ComplexErroMsg, and an empty
                        // message is reported as a reuse-cycle failure.
                        accesstoken.User.Profile = profile;

                        if (!passwordBAL.ValidateComplexPassword(ref accesstoken))
                        {
                            if (accesstoken.User.Profile.PasswordSetting.ComplexErroMsg != string.Empty)
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, accesstoken.User.Profile.PasswordSetting.ComplexErroMsg, false, null);
                            }
                            else
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Same password cannot be reused in ( " + profile.PasswordSetting.ReusePasswordCycle.ToString() + " ) cycle", false, null);
                            }

                            return false;
                        }


                        // Counts ASCII letters one character at a time. "Pa55w0rd!" contains P, a,
                        // w, r and d, giving 5, so a MinLetters of 6 rejects it with the
                        // lblMinLetters text.
                        short imincount;
                        if (profile.PasswordSetting.MinLetters.ToString().Trim() == string.Empty)
                            imincount = 0;
                        else
                            imincount = Convert.ToInt16(profile.PasswordSetting.MinLetters);

                        int alphabetCount = 0;

                        string str = txtNewPwd.Text;

                        for (int i = 0; i < str.Length; i++)
                        {
                            if (System.Text.RegularExpressions.Regex.IsMatch(str[i].ToString(), "^[a-zA-Z]+$"))
                                alphabetCount++;
                        }

                        if (alphabetCount < imincount)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, lblMinLetters.Text, false, null);
                            return false;
                        }
                    }
                }
                else
                {
                    // An empty new password skips this length check and is rejected after the
                    // branch.
                    if (newPassword != string.Empty)
                    {
                        if (newPassword.Length < 6)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Password length not less then 6 characters.", false, null);
                            return false;
                        }
                    }
                }


                // Only the new password is encrypted with CryptorEngine; index 0 keeps the old
                // password as entered for ChangePassword to check.
                if (!string.IsNullOrEmpty(accesstoken.User.Password[1].Value))
                {
                    accesstoken.User.Password[1].Value = CryptorEngine.Encrypt(accesstoken.User.Password[1].Value, true);
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "New Password must not be Empty.", false, null);
                    return false;
                }

                // Period and Cycle are set on the profile before it is handed to UpdatePassword
                // below.
                profile.Period = LoginSession.Period.ToString();
                profile.Cycle = LoginSession.Cycle.ToString();

                // Result 1 means a wrong old password, 2 a locked account and 3 a new password
                // equal to the old one. Any other value continues as success.
                int result = userBAL.ChangePassword(ref accesstoken);

                if (result == 1)
                {
                    MsgBox.MsgPrompt(this.Page, "Old password is not valid.");
                    return false;
                }
                else if (result == 2)
                {
                    // In a verbatim string the \n stays as backslash and n, so the emitted
                    // JavaScript literal shows a line break in the alert.
                    string textmsg = @"Your account has been lock.\nPlease contact your Administrator.";
                    string solution = PathUtil.GetSolutionName();

                    string s = "<script>";
                    s = s + "alert('" + textmsg + "');";
                    s = s + "parent.window.location='/" + solution + "/Logout.aspx';";
                    s += "</script>";

                    // After the alert, the script moves the parent window to Logout.aspx.
                    ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", s);

                    return false;
                }

                else if (result == 3)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "New password cannot be the same as the old password.", false, null);

                    return false;
                }

                // Dropping the old entry leaves the encrypted new password at index 0 for
                // UpdatePassword.
                accesstoken.User.Password.RemoveAt(0);

                // Only a first-time login ("1") stamps AccessDate with the current time.
                if (((LoginToken)Session["LoginToken"]).NeedChangePwd == ("1"))           //For first time login
                {
                    accesstoken.User.AccessDate = DateTime.Now;
                }

                userBAL.UpdatePassword(accesstoken, profile);

                ((LoginToken)Session["LoginToken"]).NeedChangePwd = "0";
                // NeedChangePwd is reset to "0" just before this, so ShowTab called after success
                // hides lblInfo unless ChgPwdMsg is set.
                return true;
            }
        }

        /// <summary>
        /// Sets lblInfo from NeedChangePwd, "1" for first login and "2" for expiry, which includes
        /// LastChangePwd. A non-empty ChgPwdMsg then replaces either text and forces the label
        /// visible.
        /// </summary>
        private void ShowTab()
        {
            if (((LoginToken)Session["LoginToken"]).NeedChangePwd == "1" || ((LoginToken)Session["LoginToken"]).NeedChangePwd == "2")
            {
                if (((LoginToken)Session["LoginToken"]).NeedChangePwd == "1")
                    lblInfo.Text = "For first time login , you MUST change your password.";
                else if (((LoginToken)Session["LoginToken"]).NeedChangePwd == "2")
                    lblInfo.Text = "Your password has been expired, you MUST change your password. Your last change password date: " + ((LoginToken)Session["LoginToken"]).LastChangePwd;

                lblInfo.Visible = true;
            }
            else
                lblInfo.Visible = false;

            if (((LoginToken)Session["LoginToken"]).ChgPwdMsg != "")
            {
                lblInfo.Text = ((LoginToken)Session["LoginToken"]).ChgPwdMsg;
                lblInfo.Visible = true;
            }

        }

        /// <summary>
        /// Handles the Silverlight-mode submit button. Needs the profile cached by
        /// GetComplexPwdParam and the current access token.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Profile profilecwd;

            if (Session["profilecwd"] != null)
            {
                profilecwd = (Profile)Session["profilecwd"];
            }
            else
            {
                throw new Exception("Profile Not Found!");
            }

            BO.AccessToken accesstoken;

            accesstoken = accesstoken = GetAccessToken();

            if (UpdateUserProfile(profilecwd, accesstoken))
            {
                string s;
                // The default message is replaced by ChgPwdPrompt when that is non-empty. The
                // escaped \\n becomes a line break inside the JavaScript alert.
                string cmsg = " Password changed successfully!\\nPlease re-login with your new password.";

                if (!string.IsNullOrEmpty(((LoginToken)Session["LoginToken"]).ChgPwdPrompt))
                    cmsg = ((LoginToken)Session["LoginToken"]).ChgPwdPrompt;


                string solution = PathUtil.GetSolutionName();

                s = "<script>";
                s = s + "alert('" + cmsg + "');";
                // Uses the same startup-script key as the lock message in UpdateUserProfile, then
                // sends the parent window to the /Logout/Page route.
                s = s + "parent.window.location='/" + solution + "/Logout/Page';";
                s += "</script>";

                ClientScript.RegisterStartupScript(typeof(Page), "callscriptPwd", s);

                ShowTab();
            }
        }

        /// <summary>
        /// Passing true ends the response immediately after the redirect.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Logout.aspx", true);
        }

        /// <summary>
        /// Active only when EnableCSRF is exactly "1". A cookie holding a parseable GUID is reused;
        /// otherwise a new 32-hex-digit token ("N" format) is issued in an HttpOnly cookie.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                //First, check for the existence of the Anti-XSRF cookie
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;

                //If the CSRF cookie is found, parse the token from the cookie.
                //Then, set the global page variable. The global variable will be used
                //to validate that it matches in the view state form field in the Page.PreLoad
                //method.
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    //Set the global token variable so the cookie value can be
                    //validated against the value in the view state form field in
                    //the Page.PreLoad method.
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                //If the CSRF cookie is not found, then this is a new session.
                else
                {
                    //Generate a new Anti-XSRF token
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    //Create the non-persistent CSRF cookie
                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        //Set the HttpOnly property to prevent the cookie from
                        //being accessed by client side script
                        HttpOnly = true,

                        //Add the Anti-XSRF token to the cookie value
                        Value = _antiXsrfTokenValue
                    };

                    //If we are using SSL, the cookie should be set to secure to
                    //prevent it from being sent over HTTP connections
                    if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                    {
                        responseCookie.Secure = true;
                    }
                    //Add the CSRF cookie to the response
                    Response.Cookies.Set(responseCookie);
                }

                // PreLoad fires after view state is loaded, so the handler can read the token
                // posted back in ViewState.
                Page.PreLoad += master_Page_PreLoad;
            }
        }
        /// <summary>
        /// On the first request the token goes into ViewState. On a postback a ViewState value
        /// different from the cookie value throws, and the request stops.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //During the initial page load, add the Anti-XSRF token to the ViewState
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                //During all subsequent post backs to the page, the token value from
                //the cookie should be validated against the token in the view state
                //form field.
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }

            // The token is replaced on every request, in both ViewState and the cookie, so each
            // postback must carry the pair issued by the previous response.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            //If we are using SSL, the cookie should be set to secure to
            //prevent it from being sent over HTTP connections
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                responseCookie.Secure = true;
            }
            Response.Cookies.Set(responseCookie);
        }

    }
}
