// Part of the Infragistics WebUI replacement, written for this project from its callers: a chart control that
// draws its numeric series with System.Drawing (columns, or pie/doughnut slices), with a title, a legend and
// a value axis; the page shows it as a PNG image and SaveTo writes it in the asked image format.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Shared.Styles
{
    public enum ChartType
    {
        ColumnChart = 0,
        PieChart3D = 1,
        DoughnutChart = 2,
        Doughnut3DChart = 3,
    }

    public enum AxisTickStyle
    {
        Percentage = 0,
        DataInterval = 1,
    }

    public enum AxisLabelLayoutBehaviors
    {
        None = 0,
        Auto = 1,
    }
}

namespace Infragistics.UltraChart.Data.Series
{
    /// <summary>One value of a series, with its label.</summary>
    public class NumericDataPoint
    {
        public NumericDataPoint(double value, string label, bool empty)
        {
            Value = value;
            Label = label;
            Empty = empty;
        }

        public double Value { get; set; }

        public string Label { get; set; }

        /// <summary>An empty point keeps its place but draws nothing.</summary>
        public bool Empty { get; set; }
    }
}

namespace Infragistics.UltraChart.Resources.Appearance
{
    /// <summary>A series of numeric values.</summary>
    public class NumericSeries
    {
        private readonly List<NumericDataPoint> _points = new List<NumericDataPoint>();

        public List<NumericDataPoint> Points
        {
            get { return _points; }
        }
    }
}

namespace Infragistics.WebUI.UltraWebChart
{
    public class UltraChart : WebControl
    {
        private static readonly Color[] Palette =
        {
            Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.MediumPurple, Color.DarkOrange,
            Color.Teal, Color.Sienna, Color.OliveDrab, Color.SlateGray, Color.Crimson, Color.CadetBlue,
        };

        private readonly List<NumericSeries> _series = new List<NumericSeries>();
        private readonly AxisSet _axis = new AxisSet();
        private readonly LegendAppearance _legend = new LegendAppearance();
        private readonly TitleAppearance _titleTop = new TitleAppearance();

        public UltraChart() : base(HtmlTextWriterTag.Img)
        {
            TextRenderingHint = TextRenderingHint.SystemDefault;
        }

        public ChartType ChartType { get; set; }

        public List<NumericSeries> Series
        {
            get { return _series; }
        }

        public AxisSet Axis
        {
            get { return _axis; }
        }

        public LegendAppearance Legend
        {
            get { return _legend; }
        }

        public TitleAppearance TitleTop
        {
            get { return _titleTop; }
        }

        /// <summary>Client-side interaction; the image this control renders has none.</summary>
        public bool JavaScriptEnabled { get; set; }

        public TextRenderingHint TextRenderingHint { get; set; }

        /// <summary>Draws the chart and writes it to the stream in the given image format.</summary>
        public void SaveTo(Stream stream, ImageFormat format)
        {
            using (Bitmap bitmap = Draw())
                bitmap.Save(stream, format);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            using (MemoryStream png = new MemoryStream())
            {
                SaveTo(png, ImageFormat.Png);
                writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + Convert.ToBase64String(png.ToArray()));
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, TitleTop.Text ?? string.Empty);
            base.AddAttributesToRender(writer);
        }

        private Bitmap Draw()
        {
            int width = Width.IsEmpty ? 640 : (int)Width.Value;
            int height = Height.IsEmpty ? 480 : (int)Height.Value;
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = TextRenderingHint;
                g.Clear(Color.White);

                Rectangle area = new Rectangle(0, 0, width, height);
                if (!string.IsNullOrEmpty(TitleTop.Text))
                {
                    Font titleFont = TitleTop.Font ?? font;
                    int titleHeight = (int)g.MeasureString(TitleTop.Text, titleFont, width).Height + 6;
                    g.DrawString(TitleTop.Text, titleFont, Brushes.Black, new RectangleF(0, 3, width, titleHeight),
                                 new StringFormat { Alignment = StringAlignment.Center });
                    area = new Rectangle(0, titleHeight, width, height - titleHeight);
                }

                List<NumericDataPoint> points = new List<NumericDataPoint>();
                foreach (NumericSeries series in _series) points.AddRange(series.Points);

                if (Legend.Visible && points.Count > 0)
                {
                    int legendWidth = area.Width * Math.Max(5, Math.Min(90, Legend.SpanPercentage)) / 100;
                    Rectangle legendArea = new Rectangle(area.Right - legendWidth, area.Top, legendWidth, area.Height);
                    DrawLegend(g, font, legendArea, points);
                    area = new Rectangle(area.Left, area.Top, area.Width - legendWidth, area.Height);
                }

                if (ChartType == ChartType.ColumnChart) DrawColumns(g, font, area, points);
                else DrawPie(g, area, points, ChartType != ChartType.PieChart3D);
            }
            return bitmap;
        }

        private void DrawLegend(Graphics g, Font font, Rectangle area, List<NumericDataPoint> points)
        {
            int y = area.Top + 4;
            for (int i = 0; i < points.Count && y < area.Bottom; i++)
            {
                using (Brush brush = new SolidBrush(Palette[i % Palette.Length]))
                    g.FillRectangle(brush, area.Left + 4, y + 2, 8, 8);
                g.DrawString(points[i].Label ?? string.Empty, font, Brushes.Black, area.Left + 16, y);
                y += font.Height + 2;
            }
        }

        private void DrawColumns(Graphics g, Font font, Rectangle area, List<NumericDataPoint> points)
        {
            int left = area.Left + Math.Max(20, Axis.Y.Extent);
            int bottom = area.Bottom - Math.Max(20, Axis.X.Extent);
            int top = area.Top + 10;
            int right = area.Right - 10;
            if (right <= left || bottom <= top) return;

            double max = 0;
            foreach (NumericDataPoint point in points) if (!point.Empty) max = Math.Max(max, point.Value);
            if (max <= 0) max = 1;

            double step = Axis.Y.TickmarkStyle == AxisTickStyle.Percentage && Axis.Y.TickmarkPercentage > 0
                        ? max * Axis.Y.TickmarkPercentage / 100
                        : NiceStep(max / 5);
            using (Pen axisPen = new Pen(Color.Black, Math.Max(1, Axis.Y.LineThickness)))
            {
                for (double value = 0; value <= max + step / 2; value += step)
                {
                    int y = bottom - (int)((bottom - top) * value / max);
                    g.DrawLine(Pens.LightGray, left, y, right, y);
                    string label = Axis.Y.Labels.Format(value);
                    SizeF size = g.MeasureString(label, font);
                    g.DrawString(label, font, Brushes.Black, left - size.Width - 2, y - size.Height / 2);
                }
                g.DrawLine(axisPen, left, top, left, bottom);
            }
            using (Pen axisPen = new Pen(Color.Black, Math.Max(1, Axis.X.LineThickness)))
                g.DrawLine(axisPen, left, bottom, right, bottom);

            if (points.Count == 0) return;
            float slot = (float)(right - left) / points.Count;
            StringFormat labelFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = Axis.X.Labels.VerticalAlign };
            if (!Axis.X.Labels.WrapText) labelFormat.FormatFlags |= StringFormatFlags.NoWrap;
            for (int i = 0; i < points.Count; i++)
            {
                float x = left + i * slot;
                if (!points[i].Empty)
                {
                    float barHeight = (float)((bottom - top) * Math.Max(0, points[i].Value) / max);
                    using (Brush brush = new SolidBrush(Palette[i % Palette.Length]))
                        g.FillRectangle(brush, x + slot * 0.15f, bottom - barHeight, slot * 0.7f, barHeight);
                }
                g.DrawString(points[i].Label ?? string.Empty, font, Brushes.Black,
                             new RectangleF(x, bottom + 2, slot, area.Bottom - bottom - 2), labelFormat);
            }
        }

        private static void DrawPie(Graphics g, Rectangle area, List<NumericDataPoint> points, bool doughnut)
        {
            double total = 0;
            foreach (NumericDataPoint point in points) if (!point.Empty && point.Value > 0) total += point.Value;
            int size = Math.Min(area.Width, area.Height) - 20;
            if (total <= 0 || size <= 0) return;

            Rectangle pie = new Rectangle(area.Left + (area.Width - size) / 2, area.Top + (area.Height - size) / 2, size, size);
            float start = -90;
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].Empty || points[i].Value <= 0) continue;
                float sweep = (float)(360 * points[i].Value / total);
                using (Brush brush = new SolidBrush(Palette[i % Palette.Length]))
                    g.FillPie(brush, pie, start, sweep);
                g.DrawPie(Pens.White, pie, start, sweep);
                start += sweep;
            }
            if (doughnut)
            {
                int hole = size / 2;
                g.FillEllipse(Brushes.White, pie.Left + (size - hole) / 2, pie.Top + (size - hole) / 2, hole, hole);
            }
        }

        private static double NiceStep(double rough)
        {
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double residual = rough / magnitude;
            return (residual > 5 ? 10 : residual > 2 ? 5 : residual > 1 ? 2 : 1) * magnitude;
        }

        public class AxisSet
        {
            private readonly AxisAppearance _x = new AxisAppearance();
            private readonly AxisAppearance _y = new AxisAppearance();

            public AxisAppearance X
            {
                get { return _x; }
            }

            public AxisAppearance Y
            {
                get { return _y; }
            }
        }

        public class AxisAppearance
        {
            private readonly AxisLabelAppearance _labels = new AxisLabelAppearance();

            public AxisAppearance()
            {
                Extent = 40;
                LineThickness = 1;
                TickmarkPercentage = 10;
            }

            /// <summary>The room, in pixels, kept beside the axis for its labels.</summary>
            public int Extent { get; set; }

            public int LineThickness { get; set; }

            public AxisTickStyle TickmarkStyle { get; set; }

            public double TickmarkPercentage { get; set; }

            public AxisLabelAppearance Labels
            {
                get { return _labels; }
            }
        }

        public class AxisLabelAppearance
        {
            private readonly LabelLayout _layout = new LabelLayout();

            public AxisLabelAppearance()
            {
                ItemFormatString = "<DATA_VALUE>";
                VerticalAlign = StringAlignment.Near;
            }

            /// <summary>The label text; &lt;DATA_VALUE:format&gt; stands for the value in that number format.</summary>
            public string ItemFormatString { get; set; }

            public bool FontSizeBestFit { get; set; }

            public StringAlignment VerticalAlign { get; set; }

            public bool WrapText { get; set; }

            public LabelLayout Layout
            {
                get { return _layout; }
            }

            internal string Format(double value)
            {
                return Regex.Replace(ItemFormatString ?? string.Empty, "<DATA_VALUE(?::([^>]*))?>",
                    m => value.ToString(m.Groups[1].Success ? m.Groups[1].Value : "G", CultureInfo.CurrentCulture));
            }
        }

        public class LabelLayout
        {
            public AxisLabelLayoutBehaviors Behavior { get; set; }
        }

        public class LegendAppearance
        {
            public LegendAppearance()
            {
                SpanPercentage = 25;
            }

            public bool Visible { get; set; }

            /// <summary>The share of the chart's width, in percent, that the legend takes.</summary>
            public int SpanPercentage { get; set; }
        }

        public class TitleAppearance
        {
            public string Text { get; set; }

            public Font Font { get; set; }
        }
    }
}
