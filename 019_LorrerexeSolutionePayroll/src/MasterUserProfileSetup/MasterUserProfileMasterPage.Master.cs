/*
 * Shows or hides the links under menu parent 1001050 and, when the EnableCSRF app setting is "1",
 * runs an anti-forgery token check. On the first load, UserAccess reads the access table from the
 * session's EPayrollToken and hides each link whose row has ALLOW_VIEW "F". Page_Init takes the
 * token from the __AntiXsrfToken cookie, or makes and sets a new one, and then hooks
 * master_Page_PreLoad. That handler runs once ViewState is restored: a first request stores the
 * token in ViewState, and a postback must bring back the same ViewState value as the cookie. After
 * that check, a new token is written to both places on every request.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public class MasterUserProfileMasterPage : System.Web.UI.MasterPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlAnchor node_1001050_1001060;
        protected HtmlAnchor node_1001050_1001090;
        protected HtmlAnchor node_1001050_1001100;
        protected HtmlAnchor node_1001050_1001070;
        protected HtmlAnchor node_1001050_1001080;
        protected ContentPlaceHolder cphUserSetup;

        private DataTable dtUserAccess;

        private readonly string[] sIgnoreURL = new string[] { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };

        private const string AntiXsrfTokenKey = "__AntiXsrfToken";

        /// <summary>
        /// Token for the current request: set in Page_Init from the cookie or a new Guid, then
        /// compared and replaced in master_Page_PreLoad.
        /// </summary>
        private string _antiXsrfTokenValue;

        private string NodeID = string.Empty;
        private string View = string.Empty;


        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                UserAccess();
            }
        }

        /// <summary>
        /// to check whether the menu will be shown or not according to the granting rights set
        /// </summary>
        private void UserAccess()
        {
            // Without an EPayrollToken in session nothing is hidden, so every link stays visible.
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = (((EPayrollToken)Session["EPayrollToken"]).DtUserAccess);

                DataView dvNodeId = new DataView(dtUserAccess);
                dvNodeId.RowFilter = "PARENT_ID = '1001050'";

                if (dvNodeId != null && dvNodeId.Count > 0)
                {
                    for (int i = 0; i < dvNodeId.Count; i++)
                    {                        
                        NodeID = dvNodeId[i]["NODE_ID"].ToString();
                        View = dvNodeId[i]["ALLOW_VIEW"].ToString();

                        // Each NODE_ID maps to the anchor with the same suffix. A link is hidden
                        // only when its ALLOW_VIEW is exactly "F", so any other value, or no row
                        // for that node, leaves it shown; node IDs other than these five are
                        // ignored.
                        if (NodeID == "1001060" && View == "F")
                            node_1001050_1001060.Visible = false;
                        if (NodeID == "1001070" && View == "F")
                            node_1001050_1001070.Visible = false;
                        if (NodeID == "1001080" && View == "F")
                            node_1001050_1001080.Visible = false;
                        if (NodeID == "1001090" && View == "F")
                            node_1001050_1001090.Visible = false;
                        if (NodeID == "1001100" && View == "F")
                            node_1001050_1001100.Visible = false;
                    }
                }
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null 
                && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                // The code below helps to protect against XSRF attacks
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];

                Guid requestCookieGuidValue;

                // A cookie is reused only when its value parses as a Guid. A missing or malformed
                // value gets a fresh token in "N" form, 32 hex digits with no hyphens, which is
                // sent back as an HttpOnly cookie.
                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    // Use the Anti - XSRF token from the cookie

                    _antiXsrfTokenValue = requestCookie.Value;
                }

                else
                {
                    // Generate a new Anti - XSRF token and save to the cookie

                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");


                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {

                        HttpOnly = true,

                        Value = _antiXsrfTokenValue

                    };


                    Response.Cookies.Set(responseCookie);
                }


                // The check is hooked to PreLoad because ViewState, which carries the page's copy
                // of the token, has been restored by then; with the setting off no handler is
                // added and no check runs.
                Page.PreLoad += master_Page_PreLoad;
            }
        }

        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //Set Anti - XSRF token
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }

            else
            {
                //Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }

            // After the check the token is replaced in both ViewState and the cookie, so the next
            // postback from this rendered page must carry the new pair.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;


            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {

                HttpOnly = true,

                Value = _antiXsrfTokenValue

            };


            Response.Cookies.Set(responseCookie);
        }

    }
}
