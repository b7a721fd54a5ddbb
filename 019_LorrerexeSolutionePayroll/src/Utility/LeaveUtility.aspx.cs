/*
 * Declares an ASP.NET page whose load handler does nothing, so only its markup renders.
 */
namespace Lorrerex.eSolution.ePayroll.Utility
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Lorrerex.eSolution.Class;
    using System.Web.Mail;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using eSolution.ePayroll.Adapters;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;

    /// <summary>
    /// Derives straight from Page, not from EPayrollBasePage, so no session token is read here.
    /// </summary>
    public class LeaveUtility : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
