// Replacement for the FlexCel library (FlexCel.Render and FlexCel.Pdf), written for this project over NPOI,
// with only the members the program calls. The PDF export draws each sheet's used cells as a table through
// iTextSharp (LGPL port); the HTML export writes them as an HTML table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using FlexCel.Core;
using FlexCel.Pdf;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace FlexCel.Pdf
{
    public enum TFontMapping { None, ReplaceStandardFonts, ReplaceAllFonts, TryEmbedding, FullEmbed, Asian }

    public enum TFontEmbed { None, Embed, OnlySymbolFonts }
}

namespace FlexCel.Render
{
    public class TPdfProperties
    {
        public string Title, Author, Subject, Keywords, Creator;
    }

    /// <summary>Exports the sheets of a workbook to a PDF: each sheet's used cells as a table.</summary>
    public class FlexCelPdfExport : IDisposable
    {
        private Document document;
        private PdfWriter writer;
        private readonly TPdfProperties properties = new TPdfProperties();

        public ExcelFile Workbook { get; set; }
        public TFontMapping FontMapping { get; set; }
        public TFontEmbed FontEmbed { get; set; }
        public TPaperDimensions PageSize { get; set; }
        public bool Kerning { get; set; }
        public TPdfProperties Properties { get { return properties; } }

        public FlexCelPdfExport() { }

        public FlexCelPdfExport(ExcelFile workbook) { Workbook = workbook; }

        public FlexCelPdfExport(ExcelFile workbook, bool allowOverwritingFiles) : this(workbook) { }

        public void BeginExport(Stream stream)
        {
            document = new Document(PageRect(), 28, 28, 28, 28);
            writer = PdfWriter.GetInstance(document, stream);
            writer.CloseStream = false;
            if (!string.IsNullOrEmpty(properties.Title)) document.AddTitle(properties.Title);
            if (!string.IsNullOrEmpty(properties.Author)) document.AddAuthor(properties.Author);
            if (!string.IsNullOrEmpty(properties.Subject)) document.AddSubject(properties.Subject);
            document.Open();
        }

        private Rectangle PageRect()
        {
            TPaperDimensions size = PageSize;
            if (size == null)
            {
                bool landscape = Workbook != null && Workbook.HasWorkbook && Workbook.Sheet.PrintSetup.Landscape;
                size = new TPaperDimensions(landscape ? TPaperSize.A4_Rotated : TPaperSize.A4);
            }
            return new Rectangle(size.Width, size.Height);
        }

        /// <summary>Exports the active sheet of Workbook.</summary>
        public void ExportSheet()
        {
            if (document == null) throw new FlexCelException("Call BeginExport before ExportSheet.");
            WriteSheet(Workbook.Sheet);
        }

        public void ExportAllVisibleSheets(bool resetPageNumbers, string bookmarkName)
        {
            ExportVisibleSheets(Workbook);
        }

        /// <summary>Exports the visible sheets of another workbook into the open PDF.</summary>
        public void Export(ExcelFile workbook)
        {
            ExportVisibleSheets(workbook);
        }

        /// <summary>Exports the visible sheets of Workbook into a whole PDF on stream.</summary>
        public void Export(Stream stream)
        {
            BeginExport(stream);
            ExportVisibleSheets(Workbook);
            EndExport();
        }

        private void ExportVisibleSheets(ExcelFile workbook)
        {
            if (document == null) throw new FlexCelException("Call BeginExport before exporting.");
            IWorkbook wb = workbook.Workbook;
            for (int i = 0; i < wb.NumberOfSheets; i++)
                if (!wb.IsSheetHidden(i) && !wb.IsSheetVeryHidden(i)) WriteSheet(wb.GetSheetAt(i));
        }

        public void EndExport()
        {
            if (document == null) return;
            if (writer.PageNumber == 0 || document.PageNumber == 0 && !pageStarted) document.Add(new Paragraph(" "));
            document.Close();
            document = null;
            writer = null;
            pageStarted = false;
        }

        private bool pageStarted;

        private void WriteSheet(ISheet sheet)
        {
            List<List<CellBox>> grid = SheetGrid.Read(sheet);
            if (pageStarted) document.NewPage();
            pageStarted = true;
            int cols = grid.Count == 0 ? 0 : grid.Max(r => r.Count);
            if (cols == 0)
            {
                document.Add(new Paragraph(" "));
                return;
            }
            var table = new PdfPTable(cols) { WidthPercentage = 100, HeaderRows = 0 };
            float[] widths = Enumerable.Range(0, cols).Select(c => (float)Math.Max(1, sheet.GetColumnWidth(c))).ToArray();
            table.SetWidths(widths);
            foreach (List<CellBox> row in grid)
            {
                for (int c = 0; c < cols; c++)
                {
                    CellBox box = c < row.Count ? row[c] : new CellBox();
                    if (box.Covered) continue;
                    int style = (box.Bold ? Font.BOLD : 0) | (box.Italic ? Font.ITALIC : 0);
                    Font font = FontFactory.GetFont(FontFactory.HELVETICA, Math.Max(4f, box.FontSize), style);
                    var cell = new PdfPCell(new Phrase(box.Text, font))
                    {
                        Colspan = Math.Min(box.ColSpan, cols - c),
                        Border = (box.BorderLeft ? Rectangle.LEFT_BORDER : 0) | (box.BorderRight ? Rectangle.RIGHT_BORDER : 0)
                            | (box.BorderTop ? Rectangle.TOP_BORDER : 0) | (box.BorderBottom ? Rectangle.BOTTOM_BORDER : 0),
                        HorizontalAlignment = box.Align == "right" ? Element.ALIGN_RIGHT : box.Align == "center" ? Element.ALIGN_CENTER : Element.ALIGN_LEFT,
                        Padding = 1.5f
                    };
                    table.AddCell(cell);
                    c += cell.Colspan - 1;
                }
            }
            document.Add(table);
        }

        public void Dispose()
        {
            if (document != null) EndExport();
        }
    }

    /// <summary>Writes the sheets of a workbook as HTML tables.</summary>
    public class FlexCelHtmlExport
    {
        public ExcelFile Workbook { get; set; }

        public FlexCelHtmlExport() { }

        public FlexCelHtmlExport(ExcelFile workbook) { Workbook = workbook; }

        /// <summary>The active sheet, or all visible sheets parted by separator, as HTML.</summary>
        public string ToHtml(bool allVisibleSheets, string separator)
        {
            if (Workbook == null || !Workbook.HasWorkbook) return "";
            IWorkbook wb = Workbook.Workbook;
            var sb = new StringBuilder();
            if (!allVisibleSheets) WriteSheet(sb, Workbook.Sheet);
            else
            {
                bool first = true;
                for (int i = 0; i < wb.NumberOfSheets; i++)
                {
                    if (wb.IsSheetHidden(i) || wb.IsSheetVeryHidden(i)) continue;
                    if (!first) sb.Append(separator);
                    first = false;
                    WriteSheet(sb, wb.GetSheetAt(i));
                }
            }
            return sb.ToString();
        }

        private static void WriteSheet(StringBuilder sb, ISheet sheet)
        {
            List<List<CellBox>> grid = SheetGrid.Read(sheet);
            int cols = grid.Count == 0 ? 0 : grid.Max(r => r.Count);
            sb.Append("<table style=\"border-collapse:collapse;font-family:Arial\">");
            sb.Append("<colgroup>");
            for (int c = 0; c < cols; c++) sb.Append("<col style=\"width:").Append(sheet.GetColumnWidth(c) * 7 / 256).Append("px\">");
            sb.Append("</colgroup>");
            foreach (List<CellBox> row in grid)
            {
                sb.Append("<tr>");
                for (int c = 0; c < row.Count; c++)
                {
                    CellBox b = row[c];
                    if (b.Covered || b.Continuation) continue;
                    sb.Append("<td");
                    if (b.ColSpan > 1) sb.Append(" colspan=\"").Append(b.ColSpan).Append("\"");
                    if (b.RowSpan > 1) sb.Append(" rowspan=\"").Append(b.RowSpan).Append("\"");
                    var css = new List<string> { "font-size:" + b.FontSize + "pt" };
                    if (b.Bold) css.Add("font-weight:bold");
                    if (b.Italic) css.Add("font-style:italic");
                    if (b.Align != null) css.Add("text-align:" + b.Align);
                    if (b.BorderLeft) css.Add("border-left:1px solid #000");
                    if (b.BorderRight) css.Add("border-right:1px solid #000");
                    if (b.BorderTop) css.Add("border-top:1px solid #000");
                    if (b.BorderBottom) css.Add("border-bottom:1px solid #000");
                    if (b.Wrap) css.Add("white-space:pre-wrap"); else css.Add("white-space:nowrap");
                    sb.Append(" style=\"").Append(string.Join(";", css)).Append("\">");
                    sb.Append(HttpUtility.HtmlEncode(b.Text));
                    sb.Append("</td>");
                }
                sb.Append("</tr>");
            }
            sb.Append("</table>");
        }
    }

    /// <summary>One cell as the exports draw it.</summary>
    internal class CellBox
    {
        public string Text = "";
        public bool Bold, Italic, Wrap, Covered;
        /// <summary>A lower row of a merged block: the HTML rowspan covers it, the PDF draws it blank.</summary>
        public bool Continuation;
        public bool BorderLeft, BorderRight, BorderTop, BorderBottom;
        public float FontSize = 10;
        public string Align;
        public int ColSpan = 1, RowSpan = 1;
    }

    internal static class SheetGrid
    {
        /// <summary>The used cells of a sheet, row by row, with merged cells spanning and hidden rows left out.</summary>
        public static List<List<CellBox>> Read(ISheet sheet)
        {
            var grid = new List<List<CellBox>>();
            if (sheet.PhysicalNumberOfRows == 0) return grid;
            int lastRow = sheet.LastRowNum, lastCol = 0;
            for (int r = 0; r <= lastRow; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row != null) lastCol = Math.Max(lastCol, row.LastCellNum);
            }
            var merged = sheet.MergedRegions;
            for (int r = 0; r <= lastRow; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row != null && row.ZeroHeight) continue;
                var line = new List<CellBox>();
                for (int c = 0; c < lastCol; c++)
                {
                    var box = new CellBox();
                    CellRangeAddress m = merged.FirstOrDefault(x => x.IsInRange(r, c));
                    if (m != null && m.FirstColumn != c) box.Covered = true;
                    else if (m != null && m.FirstRow != r) { box.Continuation = true; box.ColSpan = m.LastColumn - m.FirstColumn + 1; }
                    else if (m != null) { box.ColSpan = m.LastColumn - m.FirstColumn + 1; box.RowSpan = m.LastRow - m.FirstRow + 1; }
                    if (box.Covered || box.Continuation) { line.Add(box); continue; }
                    ICell cell = row == null ? null : row.GetCell(c);
                    if (cell != null)
                    {
                        box.Text = ExcelFile.CellText(cell);
                        ICellStyle s = cell.CellStyle;
                        IFont f = s.GetFont(sheet.Workbook);
                        box.Bold = f.IsBold;
                        box.Italic = f.IsItalic;
                        box.FontSize = (float)f.FontHeightInPoints;
                        box.Wrap = s.WrapText;
                        box.BorderLeft = s.BorderLeft != BorderStyle.None;
                        box.BorderRight = s.BorderRight != BorderStyle.None;
                        box.BorderTop = s.BorderTop != BorderStyle.None;
                        box.BorderBottom = s.BorderBottom != BorderStyle.None;
                        box.Align = s.Alignment == HorizontalAlignment.Right ? "right"
                            : s.Alignment == HorizontalAlignment.Center || s.Alignment == HorizontalAlignment.CenterSelection ? "center"
                            : s.Alignment == HorizontalAlignment.General && cell.CellType == CellType.Numeric ? "right" : null;
                    }
                    line.Add(box);
                }
                grid.Add(line);
            }
            return grid;
        }
    }
}
