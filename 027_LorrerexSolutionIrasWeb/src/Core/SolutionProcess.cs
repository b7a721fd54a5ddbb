/*
 * Builds menu item lists and redirect targets for this module from the signed-in user's token and
 * the IrasToken kept in session. Admins get the admin and hr role menus. Other users get the emp
 * menu when they are not cross-company and hold the emp role, plus one menu for each role in their
 * role list. A password flag on the IrasToken then adds a change-password item. Each method that
 * reads IrasToken needs it already stored in session, because the property returns null otherwise.
 */
using System;
using System.Web;
using Lorrerex.Solution.Iras.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Misc;
using Util = Lorrerex.Solution.Web.Base.SolutionProcessBase;

namespace Lorrerex.Solution.Iras.Web.Core
{
    public class SolutionProcess : Solution.Web.Base.SolutionProcessBase
    {
        #region Operators
        public IrasToken IrasToken
        {
            get
            {
                if (HttpContext.Current.Session["IrasToken"] != null)
                    return (IrasToken)HttpContext.Current.Session["IrasToken"];
                else
                    return null;
            }
        }
        #endregion
        /// <summary>
        /// Follows the same role rules as GetMenu but fills a MenuActionItemList. Here the
        /// change-password item is payslipEmpChangePwd, and the admin branch adds no reset-password
        /// item.
        /// </summary>
        public MenuActionItemList ProcessLeftNew(string module)
        {
            MenuActionItemList menuActionItemList = new MenuActionItemList();

            if (SignInToken.IsAdmin)
            {
                menuActionItemList.AddItem("VisibleRoleMenu", module, "hr", "true", "");
                menuActionItemList.AddItem("VisibleRoleMenu", module, "admin", "true", "");
            }
            else
            {
                if (!SignInToken.IsCrossCompany)
                {
                    try
                    {
                        if (IrasToken.Role.IsGivenRole("emp"))
                            menuActionItemList.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }


                // Runs for cross-company users too, so they still get a menu for each role in
                // their list. If emp is also in the list, AddItem is called for it a second time.
                foreach (RoleItem role in IrasToken.Role.UserRoles)
                {
                    menuActionItemList.AddItem("VisibleRoleMenu", module, role.RoleCode, "true", "");

                }
            }

            // Applies to admins and non-admins alike, and runs after the role menus are added.
            if (IrasToken.ChangePwd == "1")
            {
                menuActionItemList.AddItem("VisibleMenuItem", module, "emp", "payslipEmpChangePwd", "true");
            }

            return menuActionItemList;
        }
        public MenuList GetMenu(string module)
        {
            MenuList menuItem = new MenuList();

            if (SignInToken.IsAdmin)
            {
                menuItem.AddItem("VisibleRoleMenu", module, "admin", "true", "");
                menuItem.AddItem("VisibleRoleMenu", module, "hr", "true", "");
                // Only admins can get the reset-password item, and only when ResetPwd is "1".
                if (IrasToken.ResetPwd == "1")
                {
                    menuItem.AddItem("VisibleMenuItem", module, "admin", "ResetPwd", "true");
                }
            }
            else
            {
                if (!SignInToken.IsCrossCompany)
                    if (IrasToken.Role.IsGivenRole("emp"))
                        menuItem.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                foreach (RoleItem role in IrasToken.Role.UserRoles)
                {
                    menuItem.AddItem("VisibleRoleMenu", module, role.RoleCode, "true", "");
                }
            }

            if (IrasToken.ChangePwd == "1")
            {
                menuItem.AddItem("VisibleMenuItem", module, "emp", "irasEmpChangePwd", "true");
            }

            return menuItem;
        }

        /// <summary>
        /// Admins start at parameter setup, and everyone else goes to the module login page.
        /// </summary>
        public string LoadDefaultPage()
        {
            if (!SignInToken.IsAdmin)
                return "Iras/IrasLogin.aspx";
            else
                return "ParamSetup.aspx";
        }

        /// <summary>
        /// Clears the login token's view, module, page and goto values, sets GoTo to Main and Page
        /// to Iras, then redirects to the IndexPage value read back from the login token.
        /// </summary>
        public string ProcessRedirect()
        {
            SetLoginTokenValue("IndirectView", "0");
            SetLoginTokenValue("Module", "");
            SetLoginTokenValue("Page", "");
            SetLoginTokenValue("GoTo", "");
            SetLoginTokenValue("GoTo", "Main");
            SetLoginTokenValue("Page", "Iras");
            HttpContext.Current.Response.Redirect("~/" + Util.GetLoginTokenValue("IndexPage"));

            return string.Empty;
        }
        /// <summary>
        /// Marks Page as Iras and sends the user to the login page with the emp role in the query
        /// string.
        /// </summary>
        public string ProcessGoToWithDefault()
        {
            SetLoginTokenValue("Page", "Iras");
            return "~/Iras/IrasLogin.aspx?role=emp";
        }
        /// <summary>
        /// Get Left Menu list for mobile menu base on the RoleCode
        /// </summary>
        public MenuList GetMobileMenu(string module)
        {
            // Emp is always added first. Hr, sup and entry follow only when IsRole holds for each,
            // so a user with hr and entry gets three menus.
            MenuList menuItem = new MenuList();
            menuItem.AddItem("VisibleRoleMenu", module, "emp", "true", "");

            if (IrasToken.Role.IsRole("hr"))
                menuItem.AddItem("VisibleRoleMenu", module, "hr", "true", "");
            if (IrasToken.Role.IsRole("sup"))
                menuItem.AddItem("VisibleRoleMenu", module, "sup", "true", "");
            if (IrasToken.Role.IsRole("entry"))
                menuItem.AddItem("VisibleRoleMenu", module, "entry", "true", "");

            return menuItem;
        }

        public string LoadMobilePage()
        {
            return "~/Iras/m/View.aspx?role=emp";
        }
    }
}
