/*
 * Runs as the master page for the pay item setup screens. It checks an anti-forgery token between
 * the cookie and ViewState, hides or shows the four pay item menu links, and fills the header
 * labels from the session token. Page_Init decides whether the token check is wired in at all, and
 * master_Page_PreLoad then runs it before Page_Load. On a first load, Page_Load applies the
 * per-user menu rules and then any query-string or session override. On every load it refreshes
 * the user, role, company, query and head count labels from the session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.PayrollSetup;
using Newtonsoft.Json;
using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public class PayItemMasterPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Taken from the session token on each load, and set to "NONE" when the token gives a null
        /// or empty company code.
        /// </summary>
        private string sCompanyCode;
        private EPayrollToken ePayrollToken;

        private string NodeID = string.Empty;
        private string View = string.Empty;
        private string expression = string.Empty;
        private DataTable dtUserAccess;

        private string QueryStringIconMenu = string.Empty;
        private readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };

        #region Anti Cross-Site Scripting
        /// <summary>
        /// The same key names both the cookie and the ViewState entry, so the two values can be
        /// compared on postback.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";

        private string _antiXsrfTokenValue;

        /// <summary>
        /// The check is active only when the EnableCSRF app setting is exactly "1". Any other
        /// value, or a missing setting, leaves the PreLoad handler unsubscribed, and no token is
        /// compared.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                HttpCookie antiXsrfTokenCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;
                // A cookie is reused only if its value parses as a Guid. A missing or malformed
                // cookie causes a fresh "N"-format Guid to be issued, which is 32 hex digits with
                // no dashes.
                if (antiXsrfTokenCookie != null && Guid.TryParse(antiXsrfTokenCookie.Value, out requestCookieGuidValue))
                {
                    _antiXsrfTokenValue = antiXsrfTokenCookie.Value;
                }
                else
                {
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };
                    Response.Cookies.Set(responseCookie);
                }

                // Subscribing here means the comparison runs after ViewState has been loaded but
                // before Page_Load.
                Page.PreLoad += master_Page_PreLoad;
            }
        }

        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            // On a first request there is nothing to compare, so the cookie value is simply
            // recorded in ViewState.
            if (!IsPostBack)
            {
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
            {
                // A postback whose ViewState value differs from the cookie value stops the request
                // here, before Page_Load.
                throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
            }

            // The token is rotated on every request that passes. The new value is written to both
            // ViewState and the cookie, so the next postback must carry this response's pair.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            Response.Cookies.Set(responseCookie);
        }

        #endregion Anti Cross-Site Scripting

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                UserAccess();

                // When CodeType is absent, QueryStringIconMenu keeps its empty default, so the
                // menu stays as UserAccess left it.
                if (Request.QueryString["CodeType"] != null)
                {
                    QueryStringIconMenu = Request.QueryString["CodeType"];
                }

                // A CodeType of "11" or an empty value keeps the access-filtered menu. Any other
                // value reduces the menu to its first link.
                if (QueryStringIconMenu == "11" || QueryStringIconMenu == string.Empty)
                {
                }
                else
                {
                    ShowFirstMenuOnly();
                }

                // This runs after the CodeType check, so a session NoEmp of "1" forces the
                // first-link-only menu whatever CodeType was.
                if ((string)Session["NoEmp"] == "1")
                {
                    ShowFirstMenuOnly();
                }
            }
            // The labels are refreshed on postbacks too, not only on the first load.
            if (Session["EPayrollToken"] != null)
            {
                ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
                lblUserRole.Text = ePayrollToken.SGroupDesc;
                lblUserId.Text = ePayrollToken.SUserId;
                lblCompany.Text = ePayrollToken.SCompanyCode;
                if (ePayrollToken.QueryCode == string.Empty)
                {
                    lblQuerySelection.Text = "All";
                }
                else
                {
                    lblQuerySelection.Text = ePayrollToken.QueryCode;
                }

                sCompanyCode = ePayrollToken.SCompanyCode;

                if (string.IsNullOrEmpty(sCompanyCode))
                {
                    sCompanyCode = "NONE";
                }

                // The head count label keeps its markup value unless totalEmp is present and
                // non-empty.
                if (Session["totalEmp"] != null)
                {
                    if (Session["totalEmp"].ToString() != string.Empty)
                    {
                        lblTotalHeadCount.Text = Session["totalEmp"].ToString();
                    }
                }
            }
        }
        /// <summary>
        /// Because it runs after UserAccess, this sets the first link visible even if UserAccess
        /// hid it.
        /// </summary>
        protected void ShowFirstMenuOnly()
        {
            node_3005020_300010.Visible = true;
            node_3005020_300011.Visible = false;
            node_3005020_300012.Visible = false;
            node_3005020_300013.Visible = false;
        }

        /// <summary>
        /// Without a session token, nothing is filtered and all four links keep their markup
        /// visibility.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                dtUserAccess = (Session["EPayrollToken"] as EPayrollToken).DtUserAccess;

                // One view is reused, and each new RowFilter replaces the previous one.
                DataView dv = new DataView(dtUserAccess);

                // A link is hidden when at least one access row for its node under parent 3005020
                // has ALLOW_VIEW 'F'. Nodes with no such row stay visible.
                expression = "PARENT_ID = '3005020' AND NODE_ID='300010' AND ALLOW_VIEW='F'";
                dv.RowFilter = expression;
                if (dv.Count > 0)
                {
                    node_3005020_300010.Visible = false;
                }

                expression = "PARENT_ID = '3005020' AND NODE_ID='300011' AND ALLOW_VIEW='F'";
                dv.RowFilter = expression;
                if (dv.Count > 0)
                {
                    node_3005020_300011.Visible = false;
                }

                expression = "PARENT_ID = '3005020' AND NODE_ID='300012' AND ALLOW_VIEW='F'";
                dv.RowFilter = expression;
                if (dv.Count > 0)
                {
                    node_3005020_300012.Visible = false;
                }

                expression = "PARENT_ID = '3005020' AND NODE_ID='300013' AND ALLOW_VIEW='F'";
                dv.RowFilter = expression;
                if (dv.Count > 0)
                {
                    node_3005020_300013.Visible = false;
                }

            }
        }

        #region Variable Declaration
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlAnchor node_3005020_300010;
        protected HtmlAnchor node_3005020_300011;
        protected HtmlAnchor node_3005020_300012;
        protected HtmlAnchor node_3005020_300013;

        protected ContentPlaceHolder cpEpayroll;

        protected Panel Panel3;

        protected Label lblUser_ID;
        protected Label lblUserId;
        protected Label lblUsre_Role;
        protected Label lblUserRole;
        protected Label lblEmployee_Size;
        protected Label lblTotalHeadCount;

        protected Label lblCompany_Select;
        protected Label lblCompany;
        protected Label lblQuery_Selection;
        protected Label lblQuerySelection;
        protected Button cmdDummy;
        #endregion Variable Declaration


    }
}
