/*
 * Page with an empty load handler; its content comes only from markup.
 */
using System;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class ImportUtility : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
