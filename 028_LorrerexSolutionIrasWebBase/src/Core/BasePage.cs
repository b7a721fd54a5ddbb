/*
 * Base page for this module: it exposes the session IrasToken, or null when none is stored, and
 * tags the sign-in token with the Iras module before the inherited initialisation runs.
 */
using Lorrerex.Solution.Iras.Tokens;

namespace Lorrerex.Solution.Iras.Web.Base.Core
{
    public class BasePage : Solution.Web.Base.BasePage
    {
        public IrasToken IrasToken
        {
            get
            {
                if (System.Web.HttpContext.Current.Session["IrasToken"] != null)
                {
                    return (IrasToken)System.Web.HttpContext.Current.Session["IrasToken"];
                }
                else
                    return null;
            }
        }

        protected override void OnInit(System.EventArgs e)
        {
            SignInToken.Module = "Iras";
            base.OnInit(e);
        }
    }

}
