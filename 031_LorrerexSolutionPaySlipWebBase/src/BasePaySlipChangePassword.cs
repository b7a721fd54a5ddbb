/*
 * Redirects the employee to the shared change-password page with an AES-encrypted query naming the
 * employee role and PaySlip module, adding pwdmtd=0 when the payslip password method is "0".
 */
using System;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.PaySlip.Web.Base.Core;

namespace Lorrerex.Solution.PaySlip.Web.Base
{
    public class BasePaySlipChangePassword : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var sParams = "role=emp&module=PaySlip";
            if (PaySlipToken.PwdMtd == "0")
            {
                sParams = "role=emp&module=PaySlip&pwdmtd=0";
            }
            Response.Redirect("../ChangePassword.aspx?" + EncryptUtil.AesEncrypt(sParams));
        }
    }
}
