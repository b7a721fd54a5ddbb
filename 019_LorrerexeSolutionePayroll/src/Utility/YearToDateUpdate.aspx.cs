/*
 * Page class whose Page_Load is empty, so this class runs no code of its own.
 */
using System;
using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class YearToDateUpdate : Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }

   
}
