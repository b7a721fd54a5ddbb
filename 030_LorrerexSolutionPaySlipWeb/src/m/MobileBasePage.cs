/*
 * Mobile page base that reads the session pay-slip token, writes page titles into the master page,
 * chooses the master from the query string, and copies a request "role" and the "PaySlip" module
 * into the sign-in token.
 */
using System;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.PaySlip.Tokens;
using System.Web;
using System.Web.UI;

namespace Lorrerex.Solution.PaySlip.Web.m
{
    public class MobileBasePage : Lorrerex.Solution.Web.Base.MobileBasePage
    {
        public PaySlipToken PaySlipToken
        {
            get
            {
                if (HttpContext.Current.Session["PaySlipToken"] != null)
                {
                    return (PaySlipToken)HttpContext.Current.Session["PaySlipToken"];
                }
                return null;
            }
        }

        public String PageTitle
        {
            set
            {
                // No master page or no "lblPageTitle" control means the title is silently dropped.
                MasterPage m = this.Page.Master;
                if (m != null)
                {
                    Control c = m.FindControl("lblPageTitle");
                    if (c != null)
                    {
                        ((Label)c).Text = value;
                    }
                }
            }
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            // MasterPageFile must be set in PreInit; no parameter gives "~/m/Flatty.Master",
            // "?master=X" gives "~/m/X.Master", and an empty value keeps the page's own master.
            String master = Request.QueryString["master"];
            if (master == null) master = "Flatty";
            if (!String.IsNullOrEmpty(master)) Page.MasterPageFile = "~/m/" + master + ".Master";
            Theme = "";            
        }

        protected override void OnInit(EventArgs e)
        {
            if (Context != null)
            {
                if (this.SignInToken != null)
                {
                    // The role is only overwritten when a sign-in token exists and the request
                    // carries a "role" key, trimmed of surrounding spaces.
                    if (RequestKeys.ContainsKey("role"))
                    {
                        this.SignInToken.Role = RequestKeys["role"].Trim();
                    }
                }
            }
            if (this.SignInToken != null) this.SignInToken.Module = "PaySlip";
            base.OnInit(e);
        }
    }
}
