/*
 * Page base for this module that sets the sign-in token's module to "Iras" before the base page
 * initialises, and exposes the session's IrasToken, or null when the session holds none.
 */
using System;
using Lorrerex.Solution.Iras.Tokens;

namespace Lorrerex.Solution.Iras.Web.Core
{
    public class BasePage : Solution.Web.Base.BasePage
    {
        #region Operators
        public IrasToken IrasToken
        {
            get
            {
                if (Session["IrasToken"] != null)
                    return (IrasToken)Session["IrasToken"];
                else
                    return null;
            }
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            SignInToken.Module = "Iras";

            base.OnInit(e);
        }
    }
}
