/*
 * Renders a chart from data, a chart type and a title kept in session state, and lets the user
 * download it as an image. On first load, Page_Load reads the type from Session["ChartType"] as a
 * numeric enum value, builds the series through GenerateChartSet from the table returned by
 * CreateChartData, then adjusts axis styling. The export handler rebuilds the series the same way
 * before saving the chart to a memory stream in the chosen format and writing it as an attachment.
 * Both paths clear the existing series first, so points are never added twice.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.ePayroll.Core;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.WebUI.UltraWebChart;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Chart
{
    public class GraphicPrint : EPayrollBasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Infragistics.WebUI.UltraWebChart.UltraChart WebChartControl1;
        protected DropDownList ddlPrintOption;
        protected Button btnExport;
        protected Button ASPxButton2;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                WebChartControl1.Series.Clear();
                // The session value must be an integer string matching a ChartType member; a
                // missing entry or non-numeric text throws here.
                ChartType charttype = (ChartType)int.Parse(Session["ChartType"].ToString());
                this.GenerateChartSet(WebChartControl1, charttype, CreateChartData(), new double[] { 0, 0 });
                WebChartControl1.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:0>";
                WebChartControl1.Axis.Y.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.DataInterval;
                WebChartControl1.Axis.Y.TickmarkPercentage = 10;
                // This runs after GenerateChartSet, so this extent of 60 replaces the 40 set
                // there; the export path does not do this and keeps 40.
                WebChartControl1.Axis.Y.Extent = 60;
                WebChartControl1.Axis.Y.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                WebChartControl1.Axis.Y.LineThickness = 1;
                WebChartControl1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                WebChartControl1.Axis.X.LineThickness = 1;
                WebChartControl1.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
                WebChartControl1.Axis.X.Labels.FontSizeBestFit = true;
                WebChartControl1.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Far;
                WebChartControl1.Axis.X.Labels.WrapText = true;
                // Re-reads the session table to count rows: with 30 rows the legend spans 52
                // percent, with 23 rows it spans 26.
                if (charttype.ToString() == "ColumnChart")
                    if (!(CreateChartData().Rows.Count < 24))
                        WebChartControl1.Legend.SpanPercentage = 52;
                    else WebChartControl1.Legend.SpanPercentage = 26;
            }
        }

        /// <summary>
        /// Sets up the page's WebChartControl1 directly: picks the chart type, shows or hides the
        /// legend, and fills one numeric series with a point per row of dt.
        /// </summary>
        protected void GenerateChartSet(Infragistics.WebUI.UltraWebChart.UltraChart chart, ChartType type, DataTable dt, double[] d)
        {
            NumericSeries Serie1 = new NumericSeries();
            WebChartControl1.ChartType = type;

            // The legend is hidden only for these three types and shown for every other type.
            if (type == ChartType.Doughnut3DChart ||
                type == ChartType.DoughnutChart ||
                type == ChartType.PieChart3D)
            {
                WebChartControl1.Legend.Visible = false;
            }
            else
            {
                WebChartControl1.Legend.Visible = true;
            }
            WebChartControl1.JavaScriptEnabled = true;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each row needs an AMT value that double.Parse accepts under the current culture
                // and an ITEM value used as the label; an empty table gives a series with no
                // points.
                Serie1.Points.Add(new NumericDataPoint(double.Parse(dt.Rows[i]["AMT"].ToString()), dt.Rows[i]["ITEM"].ToString(), false));

            }
            WebChartControl1.Series.Add(Serie1);
            // Throws if ChartTitle was never stored in session; surrounding whitespace is trimmed.
            WebChartControl1.TitleTop.Text = Session["ChartTitle"].ToString().Trim();
            WebChartControl1.TitleTop.Font = new System.Drawing.Font("Arial Unicode MS", 11);

            WebChartControl1.Axis.Y.Extent = 40;
            WebChartControl1.Axis.Y.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;

            WebChartControl1.Axis.X.Extent = 100;
            WebChartControl1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            WebChartControl1.Axis.X.Labels.Layout.Behavior = AxisLabelLayoutBehaviors.Auto;
            WebChartControl1.Axis.X.Labels.FontSizeBestFit = true;
            WebChartControl1.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Far;
            WebChartControl1.Axis.X.Labels.WrapText = true;

            // Same rule as in Page_Load: 24 or more rows widen the legend to 52 percent, fewer
            // rows give 26.
            if (type.ToString() == "ColumnChart")
                if (!(dt.Rows.Count < 24))
                    WebChartControl1.Legend.SpanPercentage = 52;
                else WebChartControl1.Legend.SpanPercentage = 26;
        }

        /// <summary>
        /// Returns whatever table was stored under ChartData, or null when nothing was stored; a
        /// value of another type makes the cast throw.
        /// </summary>
        protected DataTable CreateChartData()
        {
            DataTable datatable = (DataTable)Session["ChartData"];
            return datatable;
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Returns to the desktop page without rebuilding the chart.
            Response.Redirect("GraphicDesktop.aspx");
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            WebChartControl1.Series.Clear();

            ChartType charttype = (ChartType)int.Parse(Session["ChartType"].ToString());

            this.GenerateChartSet(WebChartControl1, charttype, CreateChartData(), new double[] { 0, 0 });

            // The download is named from this base plus the selected option, for example
            // mychart.png.
            string fileName = "mychart";

            System.IO.MemoryStream oStream = new System.IO.MemoryStream();
            string printOption = ddlPrintOption.SelectedValue;

            if (printOption == "jpg")
            {
                WebChartControl1.SaveTo(oStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            else if (printOption == "png")
            {
                WebChartControl1.SaveTo(oStream, System.Drawing.Imaging.ImageFormat.Png);
            }
            else if (printOption == "gif")
            {
                WebChartControl1.SaveTo(oStream, System.Drawing.Imaging.ImageFormat.Gif);
            }
            else if (printOption == "bmp")
            {
                WebChartControl1.SaveTo(oStream, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            else
            {
                // Any value other than the four listed saves JPEG bytes, though the file name
                // still takes that value as its extension.
                WebChartControl1.SaveTo(oStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + "." + printOption);
            // The length is read after SaveTo has written the whole image into the stream.
            Response.AddHeader("Content-Length", oStream.Length.ToString());
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.BinaryWrite(oStream.ToArray());
            Response.Flush();
            // Ending the response stops the page from rendering its HTML after the image bytes.
            Response.End();
        }

    }
}
