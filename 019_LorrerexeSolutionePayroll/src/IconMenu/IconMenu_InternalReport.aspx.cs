/*
 * Page_Load does nothing, so menuAll, the modal popup and the please-wait label keep whatever
 * state the page markup gives them.
 */
namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.ePayroll.Core;

    public partial class IconMenu_InternalReport : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
