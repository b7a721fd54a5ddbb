/*
 * Loads without running any code, and its base class is BasePage rather than EPayrollBasePage.
 */
namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    using System;

    public partial class IconMenu_ExternalReport : Lorrerex.eSolution.Class.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
