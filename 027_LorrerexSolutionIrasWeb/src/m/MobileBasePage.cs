/*
 * Mobile page base that picks the master page from the query string and clears the theme. It also
 * copies a role from the request keys onto the sign-in token and tags the token with the Iras
 * module before base initialisation runs.
 */
using System;
using System.Web;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Iras.Web.m
{
    public class MobileBasePage : Solution.Web.Base.MobileBasePage
    {
        public Iras.Tokens.IrasToken IrasToken
        {
            get
            {
                if (HttpContext.Current.Session["IrasToken"] != null)
                    return (Iras.Tokens.IrasToken)HttpContext.Current.Session["IrasToken"];
                return null;
            }
        }

        /// <summary>
        /// Write-only property that sets the text of a Label named lblPageTitle on the master page.
        /// It does nothing when there is no master page or no such control.
        /// </summary>
        public string PageTitle
        {
            set
            {
                var MasterPage = this.Page.Master;
                if (MasterPage != null)
                {
                    var lblPageTitle = MasterPage.FindControl("lblPageTitle");
                    if (lblPageTitle != null)
                    {
                        ((System.Web.UI.WebControls.Label)lblPageTitle).Text = value;
                    }
                }
            }
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            // With no master key the name defaults to Flatty, giving ~/m/Flatty.Master. An empty
            // master value fails the check below and keeps the page's own master.
            string publicPortal = Request.QueryString["master"] ?? "Flatty";
            if (!string.IsNullOrEmpty(publicPortal))
                Page.MasterPageFile = "~/m/" + publicPortal + ".Master";
            Theme = "";
        }
        protected override void OnInit(EventArgs e)
        {
            if (Context != null)
            {
                if (SignInToken != null)
                {
                    if (RequestKeys.ContainsKey("role"))
                    {
                        SignInToken.Role = RequestKeys["role"].Trim();
                    }
                }
            }
            if (SignInToken != null)
                SignInToken.Module = "Iras";

            base.OnInit(e);
        }
    }
}
