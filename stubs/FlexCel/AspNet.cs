// Replacement for the FlexCel library (FlexCel.AspNet web viewer), written for this project over NPOI,
// with only the members the program calls: a plain WebControl that shows the workbook as HTML tables.
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Render;

namespace FlexCel.AspNet
{
    public enum THtmlSheetExport { ActiveSheet, AllVisibleSheets }

    [ToolboxData("<{0}:FlexCelAspViewer runat=server></{0}:FlexCelAspViewer>")]
    public class FlexCelAspViewer : WebControl
    {
        private readonly FlexCelHtmlExport htmlExport = new FlexCelHtmlExport();

        public FlexCelAspViewer() : base(HtmlTextWriterTag.Div) { }

        /// <summary>The export whose Workbook the viewer shows.</summary>
        [Browsable(false)]
        public FlexCelHtmlExport HtmlExport { get { return htmlExport; } }

        /// <summary>Folder for images of the sheets (the tables drawn here hold none).</summary>
        public string RelativeImagePath { get; set; }

        public THtmlSheetExport SheetExport { get; set; }

        public string SheetSeparator { get; set; } = "<br>";

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(htmlExport.ToHtml(SheetExport == THtmlSheetExport.AllVisibleSheets, SheetSeparator));
        }
    }
}
