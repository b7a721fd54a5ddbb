/*
 * Sends the PDF bytes held in session under "ipdf" as an inline report.pdf, and leaves the page
 * empty when nothing is stored there.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;

namespace Lorrerex.Solution.Iras.Web.Base
{
    public class BaseiframeIRASViewer : Core.BasePage
    {
        protected HtmlContainerControl form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (HttpContext.Current.Session["ipdf"] == null)
                return;

            Response.Clear();

            System.IO.MemoryStream output = new System.IO.MemoryStream((byte[])HttpContext.Current.Session["ipdf"]);
            Response.ContentType = "application/pdf";
            Response.AddHeader("content-disposition", "inline;filename=report.pdf");
            Response.Buffer = true;
            output.WriteTo(Response.OutputStream);
            // Ends the request so that only the PDF bytes reach the browser.
            Response.End();
        }
    }
}
