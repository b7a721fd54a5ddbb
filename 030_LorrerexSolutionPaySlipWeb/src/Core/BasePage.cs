/*
 * Exposes the pay-slip token kept in session under "PaySlipToken" to derived pages, and marks the
 * sign-in token with the "PaySlip" module before the base class initializes.
 */
using System.Web;
using Lorrerex.Solution.PaySlip.Tokens;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Solution.PaySlip.Web.Base;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.PaySlip.Web.Core
{
    public class BasePage : Lorrerex.Solution.Web.Base.BasePage
    {
        public PaySlipToken PaySlipToken
        {
            get
            {
                // Yields null when no token is in session; a session value of another type would
                // make the cast throw.
                if (HttpContext.Current.Session["PaySlipToken"] != null)
                {
                    return (PaySlipToken)HttpContext.Current.Session["PaySlipToken"];
                }
                return null;
            }
        }

        protected override void OnInit(System.EventArgs e)
        {
            this.SignInToken.Module = "PaySlip";
            base.OnInit(e);
        }

    }
}
