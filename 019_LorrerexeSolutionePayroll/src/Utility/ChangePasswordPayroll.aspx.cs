/*
 * Serves the password-reset page opened from a forgot-password link. The query string is an
 * AES-encrypted Base64 text carrying e (employee number) and c (company). GetComplexPwdParam
 * decodes it into RequestKeys, reads the password rules of the "default" profile row, shows them
 * and copies them into hidden inputs. btnChange_Click decodes again, checks the link time in
 * LINK_DATETIME, validates the two boxes, and passes the rules to
 * UserProfileHandler.ChangePwdPayroll. On success it redirects to the company's login page.
 */
using AjaxControlToolkit;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.PayPara1Service;
using Lorrerex.eSolution.ePayroll.UserService;
using Lorrerex.eSolution.ePayroll.PasswordService;
using System.Data.SqlClient;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public class ChangePasswordPayroll : EPayrollBasePage
    {

        /// <summary>
        /// Filled by GetRequestKeys. It stays empty when the query string is absent or not Base64,
        /// and both handlers then report an invalid link.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();

        #region Controls

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.Label lblReqInfo;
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
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Label lblPwd;
        protected global::System.Web.UI.WebControls.TextBox txtPwd;
        protected global::System.Web.UI.WebControls.Label lblConfirmPwd;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmPwd;
        protected global::System.Web.UI.WebControls.Button btnChange;
        protected global::System.Web.UI.WebControls.Label lblResultMsg;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidNumber;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUpper;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLower;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidSpecial;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidReUseCycle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPasswordLenght;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsComplex;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCustomizeCompany;

        #endregion

        /// <summary>
        /// Only the first load reads the rules here; btnChange_Click reloads them itself.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {               
                GetComplexPwdParam();
            }
        }
        protected void btnChange_Click(object sender, EventArgs e)
        {
            // Each request gets a new page instance, so RequestKeys is empty until this runs
            // again. The call also rewrites the hidden rule inputs from the database before they
            // are read below.
            GetComplexPwdParam();

            if (RequestKeys["e"] != null && RequestKeys["c"] != null)
            {
                // Starts at the current time, so with no row or a null LINK_DATETIME the later
                // comparison with a newer DateTime.Now is false and the link counts as expired.
                DateTime expiredDateTime = DateTime.Now;
                string sEmpNo = RequestKeys["e"];
                string sCompany = RequestKeys["c"];

                var credentialToken = new CredentialToken()
                {
                    Company = sCompany,
                    EmpNo = sEmpNo
                };

                var intPassHandle = new IntPassHandler(credentialToken);
                var intPassParam = new IntPassParam { Query = { EmpNo = sEmpNo } };
                var intPassData = intPassHandle.Get(intPassParam);

                if (intPassData.Rows.Count > 0 && intPassData.Rows[0]["LINK_DATETIME"] != (object)DBNull.Value)
                {
                    expiredDateTime = Convert.ToDateTime(intPassData.Rows[0]["LINK_DATETIME"]);
                }
                if (expiredDateTime > DateTime.Now)
                {
                    // Checks run in order: new password present, confirm present, then both equal
                    // after trimming.
                    if (string.IsNullOrEmpty(txtPwd.Text))
                    {
                        MsgBox.MsgPrompt(this, "Please input the new password.");
                    }
                    else if (string.IsNullOrEmpty(txtConfirmPwd.Text))
                    {
                        MsgBox.MsgPrompt(this, "Please input the confirm password.");
                    }
                    else if (!txtPwd.Text.Trim().Equals(txtConfirmPwd.Text.Trim()))
                    {
                        MsgBox.MsgPrompt(this, "The new and confirm password is not the same.");
                        // A mismatch clears both boxes so the user re-enters them.
                        txtPwd.Text = "";
                        txtConfirmPwd.Text = "";
                    }
                    else
                    {
                        var handler = new UserProfileHandler(credentialToken);

                        // Only "T" turns a flag on. These hidden values were just set by
                        // GetComplexPwdParam from the profile row, not taken from the posted form.
                        var isNumber = hidNumber.Value == "T" ? true : false;
                        var isUpper = hidUpper.Value == "T" ? true : false;
                        var isLower = hidLower.Value == "T" ? true : false;
                        var isSpecial = hidSpecial.Value == "T" ? true : false;
                        // A blank reuse cycle becomes 0. GetComplexPwdParam has already turned 0
                        // into 99999.
                        int reUseCycle = hidReUseCycle.Value.Trim() == "" ? 0 : Convert.ToInt32(hidReUseCycle.Value);
                        int passwordLenght = Convert.ToInt32(hidPasswordLenght.Value);
                        short minletters = Convert.ToInt16(hfMinLetters.Value);

                        // For non-complex profiles the four character-class flags are cleared.
                        // Length, reuse cycle and minimum letters are still passed.
                        if (hidIsComplex.Value != "T")
                        {
                            isNumber = false;
                            isUpper = false;
                            isLower = false;
                            isSpecial = false;
                        }

                        var handlerResult = handler.ChangePwdPayroll(
                              sEmpNo
                            , ""
                            , txtPwd.Text
                            , passwordLenght
                            , isLower
                            , isUpper
                            , isNumber
                            , isSpecial
                            , reUseCycle
                            , minletters
                            ,sCompany
                        );

                        // On success the prompt redirects to /<solution>/Home/Login with the
                        // trimmed company code and m=ePayroll. A failure with a message shows it
                        // in lblResultMsg, and a failure without one shows nothing.
                        if (handlerResult.Ok)
                        {
                            MsgBox.PromptAndRedirect(this.Page, handlerResult.Message + "\\nPlease login with new password.", "/" + PathUtil.GetSolutionName() + "/Home/Login?c="+sCompany.Trim()+"&m=ePayroll");
                        }
                        else if (!string.IsNullOrEmpty(handlerResult.Message))
                        {
                            lblResultMsg.Text = handlerResult.Message;
                        }
                    }
                }
                else
                    MsgBox.MsgPrompt(this, "Requested link is expired. You may try to request forgot password again.");
            }
            else
            {
                MsgBox.MsgPrompt(this, "Requested link is invliad. You may try to request forgot password again.");
            }
        }
        /// <summary>
        /// Takes the encoded query string and turns %2f and %3d back into "/" and "=". If the
        /// result is Base64 it is AES-decrypted into "key=value&amp;key=value" pairs. For example,
        /// "e=100&amp;c=XYZ" gives RequestKeys["e"] = "100" and RequestKeys["c"] = "XYZ". A
        /// non-Base64 string leaves RequestKeys untouched.
        /// </summary>
        protected void GetRequestKeys()
        {
            string qs = Request.QueryString.ToString();

            if (!string.IsNullOrEmpty(qs))
            {
                qs = qs.Replace("%2f", "/");
                qs = qs.Replace("%3d", "=");
                
                if (StrUtil.IsBase64String(qs))
                    qs = EncryptUtil.AesDecrypt(qs);
                else
                    return;

                string[] tmpqs = qs.Split('&');

                foreach (string tmp in tmpqs)
                {
                    string[] stmp = tmp.Split('=');

                    RequestKeys[stmp[0]] = stmp[1];
                }
            }
        }
        /// <summary>
        /// Decodes the request keys first, so every later read of RequestKeys in the request
        /// depends on this call. Then reads the "default" profile row with the company from the
        /// link, expecting at least one row.
        /// </summary>
        protected void GetComplexPwdParam()
        {
            GetRequestKeys();

            if (RequestKeys["e"] != null && RequestKeys["c"] != null)
            {
                DateTime expiredDateTime = DateTime.Now;
                string sEmpNo = RequestKeys["e"];
                string sCompany = RequestKeys["c"];
                int iTmp = 0;

                var credentialToken = new CredentialToken()
                {
                    Company = sCompany,
                    EmpNo = sEmpNo
                };

                var handleProfile = new PayPara1Param
                {
                    Query = new PayPara1Param.Querys()
                    {
                        ProfileCode = "default"
                    }
                };

                var payPara1Handler = new PayPara1Handler(credentialToken);
                var profileData = payPara1Handler.Get(handleProfile);

                string sHasNumber = profileData.Rows[0]["Has_Numbers"].ToString().Trim();
                string sHasLowerCase = profileData.Rows[0]["Has_LowerCase"].ToString().Trim();
                string sHasSymbols = profileData.Rows[0]["Has_Symbols"].ToString().Trim();
                string sHasUpperCase = profileData.Rows[0]["Has_UpperCase"].ToString().Trim();
                string sIsComplex = profileData.Rows[0]["Is_Complex_Pwd"].ToString().Trim();
                int iPasswordError = 0;
                int iReUsePWCycle = 0;
                int iExpiredDays = 0;
                string sPwdLength = profileData.Rows[0]["Min_Pw_Char"].ToString().Trim();

                if (int.TryParse(profileData.Rows[0]["Error_Lock_Count"].ToString(), out iTmp))
                    iPasswordError = iTmp;
                else
                    iPasswordError = 0;

                if (int.TryParse(profileData.Rows[0]["Reuse_Pw_Cycle"].ToString(), out iTmp))
                    iReUsePWCycle = iTmp;
                else
                    iReUsePWCycle = 0;

                if (int.TryParse(profileData.Rows[0]["EXPIRED_DAYS"].ToString(), out iTmp))
                    iExpiredDays = iTmp;
                else
                    iExpiredDays = 0;

                // A blank or "0" minimum length becomes "6", the same default as the logged-in
                // change page.
                if (sPwdLength.Trim() == string.Empty || sPwdLength.Trim() == "0")
                    sPwdLength = "6";

                // A reuse cycle of 0 is replaced by 99999, so ChangePwdPayroll never receives 0
                // from this page.
                if (iReUsePWCycle == 0)
                    iReUsePWCycle = 99999;

                string sMinLetters = profileData.Rows[0]["MIN_LETTERS"].ToString().Trim();

                // A blank MIN_LETTERS becomes "0", which keeps the Convert.ToInt16 calls here and
                // in btnChange_Click working.
                if (sMinLetters == "")
                    sMinLetters = "0";

                Session["profilecwd"] = "DEFAULT";

                if (sIsComplex == "T")
                {
                    lblReqInfo.Text = "Complex Password Requirements";
                    divReqInfo.Visible = true;
                    divNormalReq.Visible = false;
                    lblMinCharReq.Text = sPwdLength;
                    lblupper.Text = "At least one uppercase character (A through Z)";
                    lblLowerCase.Text = "At least one lowercase character (a through z)";
                    lblNumber.Text = "At least one Base 10 digit (0 through 9)";
                    lblSymbol.Text = "At least one Non-alphanumeric character (!@#$%&?-_+=`{[}];:,<\\/|?)";

                    lblMinLetters.Text = "Minimum " + sMinLetters + " letters in length.";
                    hfMinLetters.Value = sMinLetters.ToString();                    

                    divUpper.Visible = sHasUpperCase == "T" ? true : false;
                    divLower.Visible = sHasLowerCase == "T" ? true : false;
                    divNum.Visible = sHasNumber == "T" ? true : false;
                    divSymbol.Visible = sHasSymbols == "T" ? true : false;

                    // The minimum-letters rule line is shown only for a positive count.
                    divMinLetters.Visible = Convert.ToInt16(sMinLetters) > 0 ? true : false;

                }
                else
                {
                    lblReqInfo.Text = "Password Requirements";
                    divReqInfo.Visible = false;
                    divNormalReq.Visible = true;
                }

                // Filled after both branches, so btnChange_Click finds values even for non-complex
                // profiles.
                hidNumber.Value = sHasNumber;
                hidUpper.Value = sHasUpperCase;
                hidLower.Value = sHasLowerCase;
                hidSpecial.Value = sHasSymbols;
                hidReUseCycle.Value = iReUsePWCycle.ToString();
                hidPasswordLenght.Value = sPwdLength.ToString();
                hidIsComplex.Value = sIsComplex;
                hfMinLetters.Value = sMinLetters.ToString();

            }
        }
    }
}
