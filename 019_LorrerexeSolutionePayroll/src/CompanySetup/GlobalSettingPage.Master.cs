/*
 * Builds the company-setup menu in this master page and, when the EnableCSRF app setting is "1",
 * checks and rotates an anti-forgery token on every request. Page_Load points one menu link at a
 * Malaysia-specific page, sets a country default for node 400016 on the first load, and then calls
 * UserAccess. UserAccess uses the session token's access table to override link visibility, so the
 * country default only survives when no token is in session. Page_Init reads or creates the token
 * cookie and hooks master_Page_PreLoad. That handler stores the token in view state or compares it
 * with the view-state copy, then replaces it with a new GUID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class GlobalSettingPage : MasterPage
    {
        /// <summary>
        /// Holds the session token's access table for UserAccess; rows are filtered by PARENT_ID
        /// '4001030', the prefix shared by every menu anchor here.
        /// </summary>
        private DataTable dtUserAccess;
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";

        // Gets the Anti-XSRF token value
        private string _antiXsrfTokenValue;
        string isEpayrollCusTORMENEX = string.Empty;
        /// <summary>
        /// Scratch values overwritten for each filtered row in UserAccess; afterwards they hold
        /// only the last row's NODE_ID and ALLOW_VIEW.
        /// </summary>
        string NodeID = string.Empty;
        string View = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, so the link target follows the session country on postbacks
            // as well.
            if (EPayrollSession.Country == "MALAYSIA")
                  node_4001030_400011.HRef = "N_Mal_CompanyMiscParameter.aspx";
            else
                node_4001030_400011.HRef = "N_CompanyMiscParameter.aspx";


            if (!Page.IsPostBack)
            {
                // This default is overwritten whenever a token exists, because UserAccess first
                // hides node 400016 and shows it again only for an ALLOW_VIEW "T" row.
                if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "SINGAPORE")
                {
                    node_4001030_400016.Visible = true;
                }
                else
                {
                    node_4001030_400016.Visible = false;
                }

                this.UserAccess();
            }
        }

        private void UserAccess()
        {
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {

                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "PARENT_ID = '4001030'";
                // Starts hidden, so an access row that explicitly allows it is needed; for
                // example, a row with NODE_ID 400016 and ALLOW_VIEW "T" turns it back on.
                node_4001030_400016.Visible = false;

                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        for (int i = 0; i < dv.Count; i++)
                        {
                            NodeID = dv[i]["NODE_ID"].ToString();
                            View = dv[i]["ALLOW_VIEW"].ToString();

                            // Nodes 400010 to 400014 are only ever hidden, and only on "F"; any
                            // other value, or no row at all, leaves the markup's visibility
                            // unchanged.
                            if (NodeID == "400010" && View == "F")
                            {  node_4001030_400010.Visible = false;      }

                            if (NodeID == "400011" && View == "F")
                            { node_4001030_400011.Visible = false; }

                            if (NodeID == "400012" && View == "F")
                            { node_4001030_400012.Visible = false; }

                            if (NodeID == "400013" && View == "F")
                            { node_4001030_400013.Visible = false; }

                            if (NodeID == "400014" && View == "F")
                            { node_4001030_400014.Visible = false; }

                            if (NodeID == "400016" && View == "T")
                            {
                                node_4001030_400016.Visible = true;
                            }
                            


                        }

                      
                    }

                }

                if (EPayrollSession.Payroll_Custom_TORMENEX == "1")
                {
                    node_4001030_400015.Visible = true;
                }
                else
                {
                    node_4001030_400015.Visible = false;

                }

                // Applied last, so these five links stay hidden even if access rows or the custom
                // flag showed them; 400010 and 400013 are left as set above.
                if (EPayrollSession.EmsOnly == "1")
                {
                    node_4001030_400011.Visible = false;
                    node_4001030_400012.Visible = false;
                    node_4001030_400014.Visible = false;
                    node_4001030_400015.Visible = false;
                    node_4001030_400016.Visible = false;
                }

            }
        }


       readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION"};
      
        protected void Page_Init(object sender, EventArgs e)
        {

            if (System.Configuration.ConfigurationManager.AppSettings["EnableCSRF"] != null && System.Configuration.ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {

                // Attach the Anti-XSRF token (if it exists).
                HttpCookie requestCookie = Request.Cookies[AntiXsrfTokenKey];

                // The cookie is reused only if it parses as a GUID; any other value is replaced by
                // a new token.
                Guid requestCookieGuidValue;

                // Validate the Anti-XSRF token.
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    // Use the Anti-XSRF token from the cookie.
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    // Generate a new Anti-XSRF token and save to the cookie.
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    // HttpOnly keeps client script from reading the cookie; the value is a
                    // 32-digit hex GUID without hyphens.
                    HttpCookie responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };

                   
                    this.Response.Cookies.Set(responseCookie);
                }

                // PreLoad runs after view state is restored, which the postback comparison in
                // master_Page_PreLoad depends on.
                Page.PreLoad += master_Page_PreLoad;
            }

        }

        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            // On first load the token is written into view state; on postback the view-state copy
            // must equal the token taken from the cookie in Page_Init, or the request stops with
            // InvalidOperationException.
            if (!IsPostBack)
            {
                // Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                // Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }


            }

            // After either branch a new token goes into both view state and the cookie, so each
            // rendered page carries the value the next postback must match.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;


            HttpCookie responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };

            this.Response.Cookies.Set(responseCookie);
        }
    }
}
