/*
 * Supplies the PaySlip module's web base classes: a page base that tags the signed-in session with
 * the PaySlip module, and a process class that turns the session's PaySlipToken and SignInToken
 * into menu entries and start-page URLs. Both classes read the PaySlipToken from the ASP.NET
 * session under the key "PaySlipToken", so it must be stored there before the menu methods run.
 * Admins get fixed hr and admin menus, other users get menus from their own role codes, and
 * password flags add single change or reset items.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.PaySlip.Tokens;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Misc;
using Lorrerex.Misc.Data;
using Lorrerex.Web.Misc;

namespace Lorrerex.Solution.PaySlip.Web.Base.Core {
    public class BasePage : Solution.Web.Base.BasePage {
        #region State Variables
        /// <summary>
        /// Returns null when the session holds no "PaySlipToken" entry; otherwise casts the stored
        /// object.
        /// </summary>
        public PaySlipToken PaySlipToken {
            get {
                if (HttpContext.Current.Session["PaySlipToken"] != null) {
                    return (PaySlipToken)(HttpContext.Current.Session["PaySlipToken"]);
                } else
                    return null;
            }
        }
        #endregion State Variables

        protected override void OnInit(EventArgs e) {
            // Module is set before base.OnInit so the base initialisation already sees the PaySlip
            // module.
            SignInToken.Module = "PaySlip";
            base.OnInit(e);
        }
    }

    public class SolutionProcess : Solution.Web.Base.SolutionProcessBase {
        public PaySlipToken PaySlipToken {
            get {
                if (HttpContext.Current.Session["PaySlipToken"] != null) {
                    return (PaySlipToken)(HttpContext.Current.Session["PaySlipToken"]);
                } else
                    return null;
            }
        }

        /// <summary>
        /// Admins get the hr and admin role menus; other users get emp only when not cross-company
        /// and holding that role, plus one entry per user role code, so a non-admin with roles sup
        /// and entry and no emp role gets sup and entry.
        /// </summary>
        public MenuActionItemList ProcessLeftNew(string module) {
            MenuActionItemList list = new MenuActionItemList();
            if (SignInToken.IsAdmin) {
                list.AddItem("VisibleRoleMenu", module, "hr", "true", "");
                list.AddItem("VisibleRoleMenu", module, "admin", "true", "");
            } else {
                if (!SignInToken.IsCrossCompany) {
                    try {
                        if (PaySlipToken.Role.IsGivenRole("emp"))
                            list.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                    } catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }
                }
                foreach (var role in PaySlipToken.Role.UserRoles) {
                    list.AddItem("VisibleRoleMenu", module, role.RoleCode, "true", "");
                }
            }

            // ChangePwd must be exactly "1" to show the employee change-password item, while
            // ResetPwd only has to contain "hr" anywhere.
            if (PaySlipToken.ChangePwd == "1") {
                list.AddItem("VisibleMenuItem", module, "emp", "pysEmpChangePwd", "true");
            }
            if (PaySlipToken.ResetPwd.Contains("hr"))
                list.AddItem("VisibleMenuItem", module, "hr", "pysHrResetPwd", "true");

            return list;
        }

        /// <summary>
        /// Same rules as ProcessLeftNew but fills a MenuList, adding the admin entries in the order
        /// admin then hr.
        /// </summary>
        public MenuList GetMenu(string module) {
            MenuList list = new MenuList();
            if (SignInToken.IsAdmin) {
                list.AddItem("VisibleRoleMenu", module, "admin", "true", "");
                list.AddItem("VisibleRoleMenu", module, "hr", "true", "");
            } else {
                if (!SignInToken.IsCrossCompany) {
                    if (PaySlipToken.Role.IsGivenRole("emp"))
                        list.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                }
                foreach (var role in PaySlipToken.Role.UserRoles) {
                    list.AddItem("VisibleRoleMenu", module, role.RoleCode, "true", "");
                }
            }

            if (PaySlipToken.ChangePwd == "1") {
                list.AddItem("VisibleMenuItem", module, "emp", "pysEmpChangePwd", "true");
            }
            if (PaySlipToken.ResetPwd.Contains("hr"))
                list.AddItem("VisibleMenuItem", module, "hr", "pysHrResetPwd", "true");

            return list;
        }

        public string LoadDefaultPage() {
            return "PaySlip/PaySlipLogin.aspx";
        }
        /// <summary>
        /// Clears the indirect-view and navigation values in the login token, then points it at the
        /// PaySlip main page and redirects to the token's IndexPage.
        /// </summary>
        public string ProcessRedirect() {
            SetLoginTokenValue("IndirectView", "0");
            SetLoginTokenValue("Module", "");
            SetLoginTokenValue("Page", "");
            SetLoginTokenValue("GoTo", "");
            SetLoginTokenValue("GoTo", "Main");
            SetLoginTokenValue("Page", "PaySlip");
            HttpContext.Current.Response.Redirect("~/" + GetLoginTokenValue("IndexPage"));
            return string.Empty;
        }

        public string ProcessMain() {
            // Only a user id equal to ADMIN ignoring case counts as hr: "admin" gives
            // "~/ParamSetup.aspx?role=hr", any other id the employee login URL.
            var role = SignInToken.UserId.ToUpper() == "ADMIN"
                ? "hr"
                : "emp";

            var url = "~/ParamSetup.aspx?role=" + role;
            if (role == "emp") url = "~/PaySlip/PaySlipLogin.aspx?role=emp";
            return url;
        }

        public string ProcessGoToWithDefault() {
            SetLoginTokenValue("Page", "PaySlip");
            var indexPage = "~/PaySlip/PaySlipLogin.aspx?role=emp";
            return indexPage;
        }

        /// <summary>
        /// The mobile menu always shows emp and adds hr, sup and entry only when IsRole reports
        /// them; it has no admin branch and no reset-password item.
        /// </summary>
        public MenuList GetMobileMenu(string module) {
            MenuList list = new MenuList();
            list.AddItem("VisibleRoleMenu", module, "emp", "true", "");
            if (PaySlipToken.Role.IsRole("hr")) list.AddItem("VisibleRoleMenu", module, "hr", "true", "");
            if (PaySlipToken.Role.IsRole("sup")) list.AddItem("VisibleRoleMenu", module, "sup", "true", "");
            if (PaySlipToken.Role.IsRole("entry")) list.AddItem("VisibleRoleMenu", module, "entry", "true", "");

            if (PaySlipToken.ChangePwd == "1") {
                list.AddItem("VisibleMenuItem", module, "emp", "pysEmpChangePwd", "true");
            }
            return list;
        }

        public string LoadMobilePage() {
            var indexPage = "~/PaySlip/m/View.aspx?role=emp";
            return indexPage;
        }
    }
}
