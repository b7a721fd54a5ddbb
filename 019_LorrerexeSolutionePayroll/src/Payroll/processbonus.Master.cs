/*
 * Master page for bonus processing that, on first load only, binds the tab strip and points the
 * report frame at the report loader page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class processbonus : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                tsProcessBonus.DataBind();
                // The frame's src attribute is added when absent and overwritten when present.
                if (IFrameLoadReport.Attributes["src"] == null)
                    IFrameLoadReport.Attributes.Add("src", "../Reports/loadcrystal.aspx");
                else
                    IFrameLoadReport.Attributes["src"] = "../Reports/loadcrystal.aspx";
            }
        }
    }
}
