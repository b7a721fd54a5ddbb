/*
 * A page deriving from EPayrollBasePage that adds nothing of its own beyond an empty Page_Load
 * handler.
 */
using System;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.Core;
namespace eSolution.ePayroll.IconMenu
{
public class IconMenu_ManagementReport : EPayrollBasePage
{
#region Events
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    #endregion

}
}
