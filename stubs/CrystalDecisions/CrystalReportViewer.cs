// Part of the plain Crystal Reports stand-in, written for this project from its callers: the report viewer
// shows its ReportSource's plain document in the page (the PDF export, embedded).
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        public CrystalReportViewer() : base(HtmlTextWriterTag.Object)
        {
        }

        /// <summary>A ReportDocument, or a typed report's cache component (ICachedReport).</summary>
        public object ReportSource { get; set; }

        /// <summary>Whether a group tree is shown beside the report; the plain document has none.</summary>
        public bool DisplayGroupTree { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            ReportDocument report = ReportSource as ReportDocument;
            if (report == null && ReportSource is ICachedReport) report = ((ICachedReport)ReportSource).CreateReport();
            if (report != null)
            {
                using (Stream pdf = report.ExportToStream(ExportFormatType.PortableDocFormat))
                using (MemoryStream bytes = new MemoryStream())
                {
                    pdf.CopyTo(bytes);
                    writer.AddAttribute("data", "data:application/pdf;base64," + Convert.ToBase64String(bytes.ToArray()));
                }
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "application/pdf");
            }
            if (Width.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            if (Height.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "800px");
            base.AddAttributesToRender(writer);
        }
    }
}
