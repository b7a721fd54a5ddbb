/*
 * User control that, on every load, sets the PimgEdit image's client-side onclick to call the
 * redirectToPageModifyPage JavaScript function; it also declares a PayrollCurrentCycle child user
 * control field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.Adapter;
using DataAccess;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.IconMenu.Handler
{
    public class EmployeeInfoPayroll : System.Web.UI.UserControl
    {
        protected HtmlImage PimgEdit;
        protected UserControl PayrollCurrentCycle;

        protected void Page_Load(object sender, EventArgs e)
        {
            PimgEdit.Attributes["onclick"] = "redirectToPageModifyPage();";

        }
    }
}
