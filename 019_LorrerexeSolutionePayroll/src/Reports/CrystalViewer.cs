using System.Web.UI;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    /// <summary>
    /// Shows a report that a page has generated: keeps its CrystalViewerParam in Session["crViewerParam"]
    /// (where the viewer pages read it) and opens the viewer page that rptMapPath names in a popup window.
    /// </summary>
    public class CrystalViewer
    {
        private readonly Page page;
        private readonly CrystalViewerParam viewerParam;

        public CrystalViewer(Page page, CrystalViewerParam viewerParam)
        {
            this.page = page;
            this.viewerParam = viewerParam;
        }

        /// <summary>The name of the popup window; a fixed name makes repeated previews reuse one window.</summary>
        public string PopupWindowName { get; set; } = "PopupCrystalViewer";

        public void ShowReport()
        {
            page.Session["crViewerParam"] = viewerParam;
            string script = "window.open('" + page.ResolveUrl(viewerParam.rptMapPath) + "','" + PopupWindowName + "');";
            ScriptManager.RegisterStartupScript(page, page.GetType(), "CrystalViewer", script, true);
        }
    }
}
