/*
 * Binds the DataTable kept in session under EMPSTATS to the grid on every load and shows a record
 * count in the footer, and gives each data row a hover highlight in the browser.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processtats : EPayrollBasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (HttpContext.Current.Session["EMPSTATS"] != null)
            {
                gvProContent.DataSource = (DataTable)HttpContext.Current.Session["EMPSTATS"];
                gvProContent.DataBind();

                // The count is stored apart from the table, so a table without a count shows ">0
                // record(s)"; the (Int32) cast needs the session value to be a boxed int.
                if (HttpContext.Current.Session["EMPSTATSCOUNT"] != null)
                    lblFooterMsg.Text = ((Int32)HttpContext.Current.Session["EMPSTATSCOUNT"]).ToString() + " record(s)";
                else
                    lblFooterMsg.Text = ">0 record(s)";
            }
            else
                lblFooterMsg.Text = "0 record(s)";
        }

        protected void gvProContent_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // EditIndex is -1 when no row is in edit mode, so only data rows get hover styling,
            // and only outside editing.
            if (e.Row.RowType == DataControlRowType.DataRow && gvProContent.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
            }

        }
    }
}
