/*
 * Hides the user-setup menu links the signed-in user may not view and, when the EnableCSRF setting
 * is "1", guards postbacks with a rotating anti-XSRF token. On every load the four node_ anchors
 * are hidden and the three new_ links shown, with new_access hidden unless multi-level access is
 * "1". On first load, UserAccess then hides links whose access rows have ALLOW_VIEW "F". The token
 * is read from or written to a cookie in Page_Init, then checked against view state and replaced
 * in PreLoad.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class UserProfileMasterPage : System.Web.UI.MasterPage
    {

        private string NodeID = string.Empty;
        private string View = string.Empty;
        private readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };
        DataTable dtUserAccess;

        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private string _antiXsrfTokenValue;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.node_1001040_100013.Visible = false;
            this.node_1001040_100011.Visible = false;//Email Setup menu
            this.node_1001040_100012.Visible = false;
            this.node_1001040_100010.Visible = false;
            new_user.Visible = true;
            new_menu.Visible = true;
            new_access.Visible = true;
            #region Hide/Unhide the Menu
            if (EPayrollSession.MultiLevelAccess != "1")
                new_access.Visible = false;

            #endregion

            if (!Page.IsPostBack)
            {
                UserAccess();
            }
        }
        private void UserAccess()
        {

            // Does nothing without an EPayrollToken in session; otherwise it keeps only the
            // DtUserAccess rows whose PARENT_ID is the string 1001040.
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dtv = new DataView(dtUserAccess);

                dtv.RowFilter = "PARENT_ID = '1001040'";

                if (dtv != null && dtv.Count > 0)
                {
                    for (int iCnt = 0; iCnt <= dtv.Count - 1; iCnt++)
                    {
                        NodeID = dtv[iCnt]["NODE_ID"].ToString();
                        View = dtv[iCnt]["ALLOW_VIEW"].ToString();
                        // Only an ALLOW_VIEW of exactly "F" hides a link; node 100010 also hides
                        // new_user, and node 100012 also hides new_menu.
                        if (NodeID == "100010" && View == "F")
                        {
                            node_1001040_100010.Visible = false;
                            new_user.Visible = false;
                        }
                        if (NodeID == "100011" && View == "F")//email setup
                        {
                            node_1001040_100011.Visible = false;
                        }
                        if (NodeID == "100012" && View == "F")
                        {
                            node_1001040_100012.Visible = false;
                            new_menu.Visible = false;
                        }
                        if (NodeID == "100013" && View == "F")//email setting/Dataviewer
                        {
                            node_1001040_100013.Visible = false;
                        }

                        // Node 100014 controls new_access, which Page_Load has already hidden
                        // unless multi-level access is "1".
                        if (EPayrollSession.MultiLevelAccess == "1")
                        {
                            if (NodeID == "100014" && View == "F")
                            {
                                new_access.Visible = false;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// When enabled, a cookie value that parses as a Guid is reused; otherwise a new token is
        /// issued as 32 hex digits (format "N").
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {

            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                // The code below helps to protect against XSRF attacks
                var requestCookie = this.Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;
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
                    // The Secure flag is set only when forms authentication requires SSL and this
                    // request arrived over HTTPS.
                    if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                    {
                        responseCookie.Secure = true;
                    }
                    Response.Cookies.Set(responseCookie);
                }

                // The check is attached to PreLoad so it runs after view state is restored and
                // before the page's Load handlers.
                Page.PreLoad += master_Page_PreLoad;
            }
        }

        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            // A first GET stores the cookie token in view state; a postback must bring back the
            // same value, or an InvalidOperationException stops the request.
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

            // The token is replaced on every request, in view state and cookie together. A first
            // visit issues A in Page_Init and then B here; the next postback reads cookie B,
            // matches view state B and moves to C.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                responseCookie.Secure = true;
            }
            Response.Cookies.Set(responseCookie);
        }

    }
}
