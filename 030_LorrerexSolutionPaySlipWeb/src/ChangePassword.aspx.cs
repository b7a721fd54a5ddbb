using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Solution.PaySlip.Web.Core;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.PaySlip.Web
{
    /// <summary>
    /// The employee's password change, reached from PaySlip/PaySlipChangePassword.aspx with the
    /// encrypted query role=emp&amp;module=PaySlip[&amp;pwdmtd=0]: pwdmtd "0" keeps the password in
    /// INTPASS, otherwise in EMPLOYEE.E_PASS. The current password is checked as the module's sign-in
    /// checks it; the new one is kept AES-encrypted, one of the forms that check accepts.
    /// </summary>
    public class ChangePassword : BasePage
    {
        protected TextBox txtOldPassword;
        protected TextBox txtNewPassword;
        protected TextBox txtConfirmPassword;
        protected Button btnSave;
        protected Label lblMessage;

        protected void btnSave_Click(object sender, EventArgs e)
        {
            bool intPass = RequestKeys.ContainsKey("pwdmtd") && RequestKeys["pwdmtd"] == "0";
            PaySlipHandler handler = new PaySlipHandler(Credential);

            string oldPassword = txtOldPassword.Text.Trim();
            List<string> passwords = new List<string> { oldPassword, new RijndaelEncrypt().Encrypting(oldPassword), EncryptUtil.AesEncrypt(oldPassword) };
            string list = string.Join("','", passwords);
            bool valid = intPass
                ? handler.CheckPasswordFromIntPass(Credential.EmpNo, list)
                : handler.CheckPasswordFromEPass(Credential.EmpNo, list);
            if (!valid)
            {
                MsgBox.Prompt(this, "Invalid Password");
                return;
            }

            string newPassword = txtNewPassword.Text.Trim();
            if (newPassword.Length == 0 || newPassword != txtConfirmPassword.Text.Trim())
            {
                MsgBox.Prompt(this, "The new password and its confirmation do not match.");
                return;
            }

            if (handler.ChangePassword(Credential.EmpNo, EncryptUtil.AesEncrypt(newPassword), intPass))
                lblMessage.Text = "Your password has been changed.";
            else
                MsgBox.Prompt(this, "Your password could not be changed.");
        }
    }
}
