/*
 * Builds the module's menu visibility lists and landing paths from the sign-in token and the
 * session IrasToken. Admins get the admin and hr role menus. Other users get emp when they are not
 * cross-company and hold that role, plus every role code listed in the token. Non-admin paths and
 * GetMobileMenu read IrasToken.Role, so they need a token in session.
 */
using System;
using System.Web;
using Lorrerex.Solution.Iras.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Misc;

namespace Lorrerex.Solution.Iras.Web.Base.Core
{
    public class SolutionProcess : SolutionProcessBase
    {
        public IrasToken IrasToken
        {
            get
            {
                if (HttpContext.Current.Session["IrasToken"] != null)
                {
                    return (IrasToken)HttpContext.Current.Session["IrasToken"];
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// Builds the same role entries as GetMenu, but as a MenuActionItemList. The
        /// password-change item here is "payslipEmpChangePwd" rather than "irasEmpChangePwd".
        /// </summary>
        public MenuActionItemList ProcessLeftNew(String module)
        {
            MenuActionItemList objMenu = new MenuActionItemList();

            if (SignInToken.IsAdmin)
            {
                objMenu.AddItem("VisibleRoleMenu", module, "hr", "true", "");
                objMenu.AddItem("VisibleRoleMenu", module, "admin", "true", "");
            }
            else
            {
                if (!SignInToken.IsCrossCompany)
                {
                    try
                    {
                        if (IrasToken.Role.IsGivenRole("emp"))
                            objMenu.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }

                }
                // Each role listed in the token is added as its own visible menu, so a user with
                // several roles sees each of those menus.
                foreach (RoleItem objItem in IrasToken.Role.UserRoles)
                {
                    objMenu.AddItem("VisibleRoleMenu", module, objItem.RoleCode, "true", "");
                }

            }
            if (IrasToken.ChangePwd == "1")
            {
                objMenu.AddItem("VisibleMenuItem", module, "emp", "payslipEmpChangePwd", "true");
            }

            return objMenu;
        }

        public MenuList GetMenu(String module)
        {
            MenuList objMenu = new MenuList();


            if (SignInToken.IsAdmin)
            {
                objMenu.AddItem("VisibleRoleMenu", module, "admin", "true", "", null);
                objMenu.AddItem("VisibleRoleMenu", module, "hr", "true", "", null);

                // The password-reset item is added only for admins, and only when ResetPwd is "1".
                if (IrasToken.ResetPwd == "1")
                {
                    objMenu.AddItem("VisibleMenuItem", module, "admin", "ResetPwd", "true", null);
                }

            }
            else
            {

                if (!SignInToken.IsCrossCompany)
                {

                    if (IrasToken.Role.IsGivenRole("emp"))
                        objMenu.AddItem("VisibleRoleMenu", module, "emp", "true", "", null);
                }
                foreach (RoleItem objItem in IrasToken.Role.UserRoles)
                {
                    objMenu.AddItem("VisibleRoleMenu", module, objItem.RoleCode, "true", "", null);
                }
            }


            if (IrasToken.ChangePwd == "1")
            {
                objMenu.AddItem("VisibleMenuItem", module, "emp", "irasEmpChangePwd", "true", null);
            }


            return objMenu;

        }
        /// <summary>
        /// Non-admins land on the IRAS login page and admins land on the parameter setup page.
        /// </summary>
        public String LoadDefaultPage()
        {
            if (!SignInToken.IsAdmin)
                return "Iras/IrasLogin.aspx";
            else
                return "ParamSetup.aspx";
        }
        /// <summary>
        /// Clears Module, Page and GoTo first, then sets GoTo to Main and Page to Iras. It then
        /// redirects to the stored IndexPage, and Response.Redirect ends the request.
        /// </summary>
        public String ProcessRedirect()
        {
            SetLoginTokenValue("IndirectView", "0");
            SetLoginTokenValue("Module", "");
            SetLoginTokenValue("Page", "");
            SetLoginTokenValue("GoTo", "");
            SetLoginTokenValue("GoTo", "Main");
            SetLoginTokenValue("Page", "Iras");
            System.Web.HttpContext.Current.Response.Redirect("~/" + GetLoginTokenValue("IndexPage"));
            return String.Empty;
        }
        /// <summary>
        /// Marks the page as PaySlip and returns the payslip login path with the emp role for the
        /// caller to navigate to.
        /// </summary>
        public String ProcessGoToWithDefault()
        {
            SetLoginTokenValue("Page", "PaySlip");
            return "~/PaySlip/PaySlipLogin.aspx?role=emp";
        }

        /// <summary>
        /// Emp is always visible on mobile; hr, sup and entry are added only when the token's
        /// IsRole check passes for each one.
        /// </summary>
        public MenuList GetMobileMenu(String module)
        {
            MenuList objMenu = new MenuList();

            objMenu.AddItem("VisibleRoleMenu", module, "emp", "true", "", null);
            
            if (IrasToken.Role.IsRole("hr"))
                objMenu.AddItem("VisibleRoleMenu", module, "hr", "true", "", null);

            if (IrasToken.Role.IsRole("sup"))
                objMenu.AddItem("VisibleRoleMenu", module, "sup", "true", "", null);

            if (IrasToken.Role.IsRole("entry"))
                objMenu.AddItem("VisibleRoleMenu", module, "entry", "true", "", null);
            
            return objMenu;
        }

        public String LoadMobilePage()
        {
            return "~/Iras/m/View.aspx?role=emp";
        }
    }
}
