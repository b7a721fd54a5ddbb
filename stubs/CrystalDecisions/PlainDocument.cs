// Part of the plain Crystal Reports stand-in, written for this project: writes the plain document of a
// report: its name, the parameter values, the formula and text object texts not suppressed, each data table
// (column names, then its rows) and then each subreport the same way; as PDF (iTextSharp.LGPLv2.Core) or as
// an Excel workbook (NPOI, one sheet per report).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using CrystalDecisions.Shared;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CrystalDecisions.CrystalReports.Engine
{
    internal static class PlainDocument
    {
        internal static string ContentType(ExportFormatType format)
        {
            return format == ExportFormatType.Excel ? "application/vnd.ms-excel" : "application/pdf";
        }

        internal static string Extension(ExportFormatType format)
        {
            return format == ExportFormatType.Excel ? ".xls" : ".pdf";
        }

        internal static byte[] Write(ReportDocument report, ExportFormatType format)
        {
            if (format == ExportFormatType.Excel) return WriteExcel(report);
            if (format == ExportFormatType.PortableDocFormat) return WritePdf(report);
            throw new NotSupportedException("Export format " + format + " is not supported.");
        }

        /// <summary>The report's texts as name/value pairs: parameters, formula fields, text objects.</summary>
        private static List<KeyValuePair<string, string>> Texts(ReportDocument report)
        {
            List<KeyValuePair<string, string>> texts = new List<KeyValuePair<string, string>>();
            foreach (ParameterField parameter in report.ParameterFields)
                texts.Add(new KeyValuePair<string, string>(parameter.Name,
                    string.Join(", ", parameter.CurrentValues.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)).ToArray())));
            foreach (FormulaFieldDefinition formula in report.DataDefinition.FormulaFields)
                texts.Add(new KeyValuePair<string, string>(formula.Name, Unquote(formula.Text)));
            IEnumerable<ReportObject> objects = report.ReportDefinition.ReportObjects
                .Concat(report.ReportDefinition.Sections.Where(s => !s.SectionFormat.EnableSuppress).SelectMany(s => s.ReportObjects));
            foreach (ReportObject item in objects)
                if (item is TextObject && !item.ObjectFormat.EnableSuppress && ((TextObject)item).Text != null)
                    texts.Add(new KeyValuePair<string, string>(item.Name, ((TextObject)item).Text));
            return texts;
        }

        private static string Unquote(string formula)
        {
            if (formula == null) return string.Empty;
            string text = formula.Trim();
            if (text.Length >= 2 && (text[0] == '"' || text[0] == '\'') && text[text.Length - 1] == text[0])
                return text.Substring(1, text.Length - 2);
            return text;
        }

        private static string Cell(object value)
        {
            if (value == null || value is DBNull) return string.Empty;
            if (value is DateTime) return ((DateTime)value).ToString("d", CultureInfo.CurrentCulture);
            if (value is byte[]) return string.Empty;
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>The report and its subreports, in export order.</summary>
        private static IEnumerable<ReportDocument> Parts(ReportDocument report)
        {
            yield return report;
            foreach (ReportDocument subreport in report.Subreports())
                foreach (ReportDocument part in Parts(subreport))
                    yield return part;
        }

        /// <summary>The plain document as lines of text (used for printing).</summary>
        internal static List<string> Lines(ReportDocument report)
        {
            List<string> lines = new List<string>();
            foreach (ReportDocument part in Parts(report))
            {
                lines.Add(part.Name);
                foreach (KeyValuePair<string, string> text in Texts(part)) lines.Add(text.Key + ": " + text.Value);
                foreach (DataTable table in part.Tables())
                {
                    lines.Add(string.Empty);
                    lines.Add(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray()));
                    foreach (DataRow row in table.Rows)
                        lines.Add(string.Join(" | ", row.ItemArray.Select(Cell).ToArray()));
                }
                lines.Add(string.Empty);
            }
            return lines;
        }

        private static byte[] WritePdf(ReportDocument report)
        {
            using (MemoryStream output = new MemoryStream())
            {
                Rectangle pageSize = report.PrintOptions.PaperOrientation == PaperOrientation.Portrait ? PageSize.A4 : PageSize.A4.Rotate();
                Document document = new Document(pageSize, 28, 28, 28, 28);
                PdfWriter.GetInstance(document, output);
                document.Open();
                Font titleFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 12);
                Font font = FontFactory.GetFont(FontFactory.HELVETICA, 7);
                Font headFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 7);
                foreach (ReportDocument part in Parts(report))
                {
                    document.Add(new Paragraph(part.Name, titleFont));
                    foreach (KeyValuePair<string, string> text in Texts(part))
                        document.Add(new Paragraph(text.Key + ": " + text.Value, font));
                    foreach (DataTable table in part.Tables())
                    {
                        if (table.Columns.Count == 0) continue;
                        PdfPTable grid = new PdfPTable(table.Columns.Count);
                        grid.WidthPercentage = 100;
                        grid.HeaderRows = 1;
                        grid.SpacingBefore = 6;
                        foreach (DataColumn column in table.Columns) grid.AddCell(new Phrase(column.ColumnName, headFont));
                        foreach (DataRow row in table.Rows)
                            foreach (object value in row.ItemArray) grid.AddCell(new Phrase(Cell(value), font));
                        document.Add(grid);
                    }
                }
                document.Close();
                return output.ToArray();
            }
        }

        private static byte[] WriteExcel(ReportDocument report)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ReportDocument part in Parts(report))
            {
                string name = new string((part.Name ?? "Report").Where(c => "[]*?/\\:".IndexOf(c) < 0).Take(28).ToArray());
                if (name.Length == 0) name = "Report";
                string unique = name;
                for (int n = 2; !names.Add(unique); n++) unique = name + n;
                ISheet sheet = workbook.CreateSheet(unique);
                int r = 0;
                foreach (KeyValuePair<string, string> text in Texts(part))
                {
                    IRow row = sheet.CreateRow(r++);
                    row.CreateCell(0).SetCellValue(text.Key);
                    row.CreateCell(1).SetCellValue(text.Value);
                }
                foreach (DataTable table in part.Tables())
                {
                    if (r > 0) r++;
                    IRow head = sheet.CreateRow(r++);
                    for (int c = 0; c < table.Columns.Count; c++) head.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
                    foreach (DataRow data in table.Rows)
                    {
                        IRow row = sheet.CreateRow(r++);
                        for (int c = 0; c < table.Columns.Count; c++)
                        {
                            object value = data[c];
                            if (value is DBNull || value == null) continue;
                            if (value is DateTime) row.CreateCell(c).SetCellValue((DateTime)value);
                            else if (value is IConvertible && !(value is string) && !(value is bool) && !(value is char))
                                row.CreateCell(c).SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                            else row.CreateCell(c).SetCellValue(Cell(value));
                        }
                    }
                }
            }
            using (MemoryStream output = new MemoryStream())
            {
                workbook.Write(output);
                return output.ToArray();
            }
        }
    }
}
