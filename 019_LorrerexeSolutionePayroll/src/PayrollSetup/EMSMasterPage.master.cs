/*
 * Master page for the payroll setup screens that decides which quick-link anchors under menu
 * parent 1005010 appear, fills the header labels from the session's EPayrollToken, and, when the
 * EnableCSRF app setting is "1", checks postbacks against a rotating anti-forgery token. Page_Init
 * reads or issues the token cookie and hooks master_Page_PreLoad, which compares the cookie value
 * with the value returned in ViewState before Page_Load runs. On first load Page_Load hides the
 * anchors that the user's access rows deny, then may narrow the menu to the first anchor only. On
 * every request it refreshes the labels and applies the new_address_ems setting to the last
 * anchor.
 */
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    using Adapter;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.Data;
    using Lorrerex.DbUtil;
    using Lorrerex.Solution.Shared;

    public class EMSMasterPage : System.Web.UI.MasterPage
    {
        private string QueryStringIconMenu = string.Empty;
        private string NodeID = string.Empty;
        private string View = string.Empty;
        private DbConnect DbConn = new DbConnect();

        private string sCompanyCode;
        private EPayrollToken ePayrollToken;
        DataTable dtUserAccess;
        private Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adtEmp = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
        private readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };
        /// <summary>
        /// Static, so one value is shared by every request in the application; Page_Init reads it
        /// to decide whether the PreLoad check is attached.
        /// </summary>
        public static bool bSkipCheck = false;
        /// <summary>
        /// Name of both the cookie and the ViewState entry that carry the anti-forgery token.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        /// <summary>
        /// Token for the current request, set in Page_Init from the cookie and replaced in
        /// master_Page_PreLoad after the check.
        /// </summary>
        private string _antiXsrfTokenValue;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlAnchor node_1005010_200010;
        protected HtmlAnchor node_1005010_200011;
        protected HtmlAnchor node_1005010_200012;
        protected HtmlAnchor node_1005010_200013;
        protected HtmlAnchor node_1005010_200014;
        protected HtmlAnchor node_1005010_200015;
        protected HtmlAnchor node_1005010_200016;
        protected HtmlAnchor node_1005010_200017;
        protected HtmlAnchor node_1005010_200018;
        protected HtmlAnchor node_1005010_200019;
        protected HtmlAnchor node_1005010_200020;
        protected ContentPlaceHolder cpEMS;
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


        protected void Page_Load(object sender, EventArgs e)
        {

            // Menu trimming runs only on the first request for the page, not on postbacks.
            if (!Page.IsPostBack)
            {


                UserAccess();


                #region QueryString Iconmenu Quicklink

                if (Request.QueryString["CodeType"] != null)
                {
                    QueryStringIconMenu = Request.QueryString["CodeType"];
                }
                // A CodeType of "0", or none at all, keeps the access-filtered menu; any other
                // value, e.g. "3", leaves only the first anchor visible.
                if (QueryStringIconMenu.Equals("0") || QueryStringIconMenu.Equals(string.Empty)) { }
                else
                { ShowFirstMenuOnly(); }

                // A stored false narrows the menu and is then removed, so it affects one load
                // only; a stored true stays in the session unchanged.
                if (Session["recordfound_session"] != null)
                {
                    if (((bool)Session["recordfound_session"]) == false)
                    {
                        ShowFirstMenuOnly();
                        Session["recordfound_session"] = null;

                    }
                }

                #endregion
            }

            QueryStringIconMenu = null;

            #region DisplayHeader


            #region Display label text

            // Labels are refilled on every request, postbacks included; without a token in session
            // they keep their markup text.
            if (Session["EPayrollToken"] != null)
            {
                ePayrollToken = Session["EPayrollToken"] as EPayrollToken;
                lblUserRole.Text = ePayrollToken.SGroupDesc;
                lblUserId.Text = ePayrollToken.SUserId;
                lblCompany.Text = ePayrollToken.SCompanyCode;
                // An empty QueryCode is shown as "All"; any other value is shown as it is.
                if (ePayrollToken.QueryCode == string.Empty)
                {
                    this.lblQuerySelection.Text = "All";
                }
                else
                {
                    this.lblQuerySelection.Text = ePayrollToken.QueryCode;
                }
                sCompanyCode = ePayrollToken.SCompanyCode;

                //if string is null, assign 'NONE'
                if (string.IsNullOrEmpty(sCompanyCode))
                {
                    sCompanyCode = "NONE";
                }
                if (Session["totalEmp"] != null)
                    lblTotalHeadCount.Text = Session["totalEmp"].ToString();
            }

            #endregion

            // This runs after UserAccess and ShowFirstMenuOnly on every request, so for anchor
            // 200020 this setting alone decides visibility: "1" shows it even if the access rows
            // hid it.
            if (ConfigurationManager.AppSettings["new_address_ems"] != null && ConfigurationManager.AppSettings["new_address_ems"] == "1")
            {
                node_1005010_200020.Visible = true;
            }
            else
            {
                node_1005010_200020.Visible = false;
            }

            #endregion
        }




        /// <summary>
        /// Leaves anchor 200010 as the only visible quick link by hiding 200011 through 200020. It
        /// also shows 200010 again even if UserAccess had hidden it.
        /// </summary>
        protected void ShowFirstMenuOnly()
        {
            node_1005010_200010.Visible = true;
            node_1005010_200011.Visible = false;
            node_1005010_200012.Visible = false;
            node_1005010_200013.Visible = false;
            node_1005010_200014.Visible = false;
            node_1005010_200015.Visible = false;
            node_1005010_200016.Visible = false;
            node_1005010_200017.Visible = false;
            node_1005010_200018.Visible = false;
            node_1005010_200019.Visible = false;
            node_1005010_200020.Visible = false;
        }



        /// <summary>
        /// Opens DbConn with the DbToken held in session; CloseDB closes the same DbConn instance.
        /// </summary>
        private void OpenDB()
        {
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }

        private void CloseDB()
        {
            DbConn.CloseConnection();
        }

        /// <summary>
        /// For each access row whose PARENT_ID is '1005010', hides the matching anchor when
        /// ALLOW_VIEW is exactly "F" (case-sensitive). Rows with any other value, or with node IDs
        /// outside 200010–200020, change nothing, so those anchors keep their markup visibility.
        /// Example: a row with NODE_ID "200013" and ALLOW_VIEW "F" hides node_1005010_200013.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                EPayrollToken tempEpayrollToken = (EPayrollToken)Session["EPayrollToken"];

                dtUserAccess = tempEpayrollToken.DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "PARENT_ID = '1005010'";

                if (dv != null && dv.Count > 0)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        NodeID = dv[i]["NODE_ID"].ToString();
                        View = dv[i]["ALLOW_VIEW"].ToString();
                        if (NodeID.Equals("200010") && (View.Equals("F")))
                        {
                            node_1005010_200010.Visible = false;
                        }
                        if (NodeID.Equals("200011") && View.Equals("F"))
                        {
                            node_1005010_200011.Visible = false;
                        }
                        if (NodeID.Equals("200012") && View.Equals("F"))
                        {
                            node_1005010_200012.Visible = false;
                        }
                        if (NodeID.Equals("200013") && View.Equals("F"))
                        {
                            node_1005010_200013.Visible = false;
                        }
                        if (NodeID.Equals("200014") && View.Equals("F"))
                        {
                            node_1005010_200014.Visible = false;
                        }
                        if (NodeID.Equals("200015") && View.Equals("F"))
                        {
                            node_1005010_200015.Visible = false;
                        }
                        if (NodeID.Equals("200016") && View.Equals("F"))
                        {
                            node_1005010_200016.Visible = false;
                        }
                        if (NodeID.Equals("200017") && View.Equals("F"))
                        {
                            node_1005010_200017.Visible = false;
                        }
                        if (NodeID.Equals("200018") && View.Equals("F"))
                        {
                            node_1005010_200018.Visible = false;
                        }
                        if (NodeID.Equals("200019") && View.Equals("F"))
                        {
                            node_1005010_200019.Visible = false;
                        }
                        if (NodeID.Equals("200020") && View.Equals("F"))
                        {
                            node_1005010_200020.Visible = false;
                        }

                    }
                }

            }
        }


        /// <summary>
        /// When EnableCSRF is "1", reuses the token from the request cookie if it parses as a GUID;
        /// otherwise it issues a new 32-hex-digit token in an HttpOnly cookie. The check is
        /// attached to the page's PreLoad so that it runs before any Page_Load handler.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {

            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                var token = Request.Cookies[AntiXsrfTokenKey];
                Guid tokenValue;

                if (token != null && Guid.TryParse(token.Value, out tokenValue))
                {
                    _antiXsrfTokenValue = token.Value;
                }
                else
                {
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");

                    var antiXsrfTokenCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };

                    // The cookie is marked Secure only when forms authentication requires SSL and
                    // this request arrived over HTTPS.
                    if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                    {
                        antiXsrfTokenCookie.Secure = true;
                    }

                    Response.Cookies.Set(antiXsrfTokenCookie);
                }

                // When the static bSkipCheck is true, the cookie is still issued but no postback
                // is checked.
                if (bSkipCheck == false)
                {
                    Page.PreLoad += new EventHandler(master_Page_PreLoad);
                }
            }
        }


        /// <summary>
        /// On first load the token is written to ViewState. On a postback the ViewState value
        /// returned by the form must equal the cookie value, or the request fails with an
        /// exception. In either case the token is then rotated.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {

            if (!(IsPostBack))
            {

                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
            {

                throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
            }

            // Rotation writes one new value to both ViewState and the cookie, so each rendered
            // page matches the latest cookie. Example: a first request with cookie A stores A,
            // then replaces both with B; the next postback brings ViewState B and cookie B,
            // passes, and both become C.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            var antiXsrfTokenCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };

            if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
            {
                antiXsrfTokenCookie.Secure = true;
            }

            Response.Cookies.Set(antiXsrfTokenCookie);
        }



    }
}
