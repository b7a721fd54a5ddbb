/*
 * Code-behind for a user control that only declares a table field, tblProgressBar; its Page_Load
 * does nothing, so any rendering comes from markup.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public class pbEPayroll : System.Web.UI.UserControl
    {
        protected Table tblProgressBar;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
