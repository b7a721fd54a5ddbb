/*
 * Page_Load is empty, so no server-side work runs; it derives from EPayrollBasePage like the
 * payroll and setup menus.
 */
namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.ePayroll.Core;

    public partial class IconMenu_OtherReport : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
