using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Solution.PaySlip.Web.Core;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.PaySlip.Web
{
    /// <summary>
    /// The portal's sign-in (the base pages send a session without a SignInToken here): an employee of
    /// the company signs in with his employee number and portal password, checked as the module's pages
    /// check it (pwd_mtd "0": INTPASS, "1": EMPLOYEE.E_PASS). It makes the session's DbToken, SignInToken
    /// and PaySlipToken and hands on to the module's default page.
    /// </summary>
    public class Login : Page
    {
        protected TextBox txtCompany;
        protected TextBox txtUserId;
        protected TextBox txtPassword;
        protected Button btnLogin;
        protected Label lblMessage;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
                txtCompany.Text = ConfigUtil.Key("DefaultCompany");
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            string company = txtCompany.Text.Trim();
            string empNo = txtUserId.Text.Trim();
            try
            {
                CredentialToken credential = new CredentialToken { Company = company, EmpNo = empNo, LoginId = empNo, Role = "emp" };
                PaySlipHandler handler = new PaySlipHandler(credential);

                string password = txtPassword.Text.Trim();
                List<string> passwords = new List<string> { password, new RijndaelEncrypt().Encrypting(password), EncryptUtil.AesEncrypt(password) };
                string list = string.Join("','", passwords);

                bool valid = false;
                if (handler.PaySlipToken.PwdMtd == "0")
                    valid = handler.CheckPasswordFromIntPass(empNo, list);
                else if (handler.PaySlipToken.PwdMtd == "1")
                    valid = handler.CheckPasswordFromEPass(empNo, list);

                if (!valid || !handler.PaySlipToken.Role.IsRole("emp"))
                {
                    lblMessage.Text = "Invalid Employee No/Password.";
                    return;
                }

                Session["DbToken"] = credential.GetDbToken();
                Session["SignInToken"] = new SignInToken
                {
                    UserId = empNo,
                    LoginId = empNo,
                    EmpNo = empNo,
                    Company = company,
                    SolutionName = PathUtil.GetSolutionName(),
                    Module = "PaySlip",
                    Role = "emp",
                    LogDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                };
                Session["PaySlipToken"] = handler.PaySlipToken;
                Response.Redirect(new SolutionProcess().ProcessGoToWithDefault(), false);
            }
            catch (Exception ex)
            {
                lblMessage.Text = ex.Message;
            }
        }
    }
}
