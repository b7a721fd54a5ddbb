/*
 * Hides the company-setup menu links the signed-in user may not view and, when the EnableCSRF app
 * setting is "1", checks an anti-forgery token on each postback. On first load UserAccess reads
 * the access table from EPayrollToken, filters it to one parent node and hides each anchor whose
 * ALLOW_VIEW is "F", with extra country and EmsOnly rules for two links. Page_Init takes a GUID
 * token from a cookie or issues a new one, then hooks master_Page_PreLoad. That handler stores the
 * token in ViewState on first load, compares it on a postback, then issues a fresh token into both
 * ViewState and the cookie.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class ComapnyMasterPage : MasterPage
    {
        /// <summary>
        /// Loop variables that hold the current access row's node id and view flag.
        /// </summary>
        string NodeID = string.Empty;
        string View = string.Empty;
        readonly string[] sIgnoreURL = { "EMPLOYEESEARCH" , "UCDEFAULTSELECTION" };
        DataTable dtUserAccess;
        protected void Page_Load(object sender, EventArgs e)
        {
            
            if (!Page.IsPostBack)
            {
                UserAccess();
            }
        }

        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                // Only rows under this parent node affect the menu; with no such rows every anchor
                // keeps its markup visibility, and the country rules below do not run either.
                dv.RowFilter = "PARENT_ID = '5001020'";
                if (dv != null)
                {
                    if (dv.Count > 0)
                    {
                        for (int i = 0; i < dv.Count; i++)
                        {
                            NodeID = dv[i]["NODE_ID"].ToString();
                            View = dv[i]["ALLOW_VIEW"].ToString();
                            // A view flag of "F" hides the matching link; any other value leaves
                            // the link as it is.
                            if (NodeID == "500010")
                            {
                                if (View == "F")
                                {
                                    node_5001020_500010.Visible = false;
                                }
                            }

                            if (NodeID == "500011")
                            {
                                if (View == "F")
                                {
                                    node_5001020_500011.Visible = false;
                                }
                            }

                            // For Malaysia, link 500012 is hidden whatever its access row says;
                            // elsewhere it follows its own ALLOW_VIEW flag.
                            if (EPayrollSession.Country == "MALAYSIA")
                                node_5001020_500012.Visible = false;
                            else
                            {
                                if (NodeID == "500012")
                                {
                                    if (View == "F")
                                    {
                                        node_5001020_500012.Visible = false;
                                    }
                                }
                            }

                            // EmsOnly "1" hides link 500012 whatever the country or access flag.
                            if (EPayrollSession.EmsOnly == "1")
                            {
                                node_5001020_500012.Visible = false;
                            }


                            // Link 500013 is the mirror case: it is shown only for Malaysia, and
                            // there only if its flag is not "F".
                            if (EPayrollSession.Country != "MALAYSIA")
                                node_5001020_500013.Visible = false;
                            else
                            {
                                if (NodeID == "500013")
                                {
                                    if (View == "F")
                                    {
                                        node_5001020_500013.Visible = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Page_Init event handler

        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private string _antiXsrfTokenValue;

        protected void Page_Init(object sender, EventArgs e)
        {
            // With the setting missing or not "1", no token is read or issued and PreLoad is not
            // hooked, so postbacks are not checked.
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                // The code below helps to protect against XSRF attacks
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;
                // A cookie that is absent or does not parse as a GUID is replaced by a new token
                // of 32 hex digits (format "N").
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    // Use the Anti-XSRF token from the cookie
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    // Generate a new Anti-XSRF token and save to the cookie
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };
                    Response.Cookies.Set(responseCookie);
                }
                
                // The check runs at PreLoad, after a postback's ViewState has been loaded, so the
                // stored value can be read back.
                Page.PreLoad += new EventHandler(master_Page_PreLoad);
            }
        }
        #endregion
        #region Page PreLoad event handler
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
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
                    // A mismatch between the ViewState copy and the cookie value ends the request
                    // with this exception.
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
            // Regenerate the new Anti-XSRF token
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

            // The token is rotated on each request and written to ViewState and the cookie
            // together, so on the next postback the cookie that Page_Init reads matches the
            // ViewState this page renders.
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            Response.Cookies.Set(responseCookie);
        }
        #endregion
    }
}
