/*
 * User control that, on every load, sets the imgEdit image's client-side onclick to call the
 * redirectToPageEmsPage JavaScript function.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.IconMenu.Handler
{
    public class EmployeeInfoDetails : System.Web.UI.UserControl
    {
        protected HtmlImage imgEdit;

        protected void Page_Load(object sender, EventArgs e)
        {
            imgEdit.Attributes["onclick"] = "redirectToPageEmsPage();";

        }
    }
}
