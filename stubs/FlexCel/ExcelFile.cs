// Replacement for the FlexCel library (FlexCel.Core.ExcelFile), written for this project over NPOI,
// with only the members the program calls. Rows, columns and sheets are 1-based as the callers use them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace FlexCel.Core
{
    /// <summary>An Excel workbook: open a file, read and write cells, formats and sheets, save as xls, xlsx or text.</summary>
    public abstract class ExcelFile
    {
        private IWorkbook workbook;
        private TFileFormats fileFormat = TFileFormats.Xlsx;
        private readonly TProtection protection = new TProtection();

        public bool AllowOverwritingFiles { get; set; }

        // Page settings the callers set before a PDF export or a save.
        public bool PrintToFit { get; set; }
        public int PrintNumberOfVerticalPages { get; set; }
        public int PrintNumberOfHorizontalPages { get; set; }
        public bool PrintLandscape
        {
            get { return Sheet.PrintSetup.Landscape; }
            set { Sheet.PrintSetup.Landscape = value; }
        }
        public TPaperSize PrintPaperSize { get; set; }
        private TPaperDimensions printPaperDimensions;
        public TPaperDimensions PrintPaperDimensions
        {
            get { return printPaperDimensions ?? (printPaperDimensions = new TPaperDimensions(PrintPaperSize)); }
            set { printPaperDimensions = value; }
        }
        public int PrintScale
        {
            get { return Sheet.PrintSetup.Scale; }
            set { Sheet.PrintSetup.Scale = (short)value; }
        }
        public int PrintXResolution
        {
            get { return Sheet.PrintSetup.HResolution; }
            set { Sheet.PrintSetup.HResolution = (short)value; }
        }
        public int PrintYResolution
        {
            get { return Sheet.PrintSetup.VResolution; }
            set { Sheet.PrintSetup.VResolution = (short)value; }
        }
        public bool PrintHCentered
        {
            get { return Sheet.HorizontallyCenter; }
            set { Sheet.HorizontallyCenter = value; }
        }
        public int PrintOptions { get; set; }
        public string PageFooter
        {
            get { return Sheet.Footer.Left + Sheet.Footer.Center + Sheet.Footer.Right; }
            set { SetHeaderFooterText(Sheet.Footer, value); }
        }
        public TProtection Protection { get { return protection; } }

        /// <summary>The NPOI workbook behind this file.</summary>
        public IWorkbook Workbook
        {
            get
            {
                if (workbook == null) throw new FlexCelException("No file is open: call Open or NewFile first.");
                return workbook;
            }
        }

        internal bool HasWorkbook { get { return workbook != null; } }

        /// <summary>The NPOI sheet of the active sheet.</summary>
        public ISheet Sheet { get { return Workbook.GetSheetAt(Workbook.ActiveSheetIndex); } }

        // ---------------------------------------------------------------- files

        /// <summary>Adds or replaces a defined name (see TXlsNamedRange).</summary>
        public void SetNamedRange(TXlsNamedRange range)
        {
            int sheetIndex = range.NameSheetIndex - 1;
            IName name = Workbook.GetName(range.Name);
            if (name == null || name.SheetIndex != sheetIndex) { name = Workbook.CreateName(); name.NameName = range.Name; if (sheetIndex >= 0) name.SheetIndex = sheetIndex; }
            name.RefersToFormula = range.RangeFormula.TrimStart('=');
        }

        public void NewFile() { NewFile(1); }

        public void NewFile(int sheetCount)
        {
            workbook = new XSSFWorkbook();
            fileFormat = TFileFormats.Xlsx;
            for (int i = 1; i <= Math.Max(1, sheetCount); i++) workbook.CreateSheet("Sheet" + i);
            workbook.SetActiveSheet(0);
        }

        public void Open(string fileName)
        {
            using (var fs = new FileStream(TemplatePath.OnDisk(fileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                Open(fs);
        }

        public void Open(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Position = 0;
            workbook = WorkbookFactory.Create(ms);
            fileFormat = workbook is HSSFWorkbook ? TFileFormats.Xls : TFileFormats.Xlsx;
        }

        /// <summary>Opens a delimited text file into a new sheet, the first field at (firstRow, firstCol).</summary>
        public void Open(string fileName, TFileFormats format, char delimiter, int firstRow, int firstCol, object columnFormats)
        {
            if (format != TFileFormats.Text && format != TFileFormats.Csv) { Open(fileName); return; }
            NewFile(1);
            int r = firstRow;
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] fields = SplitDelimited(line, delimiter);
                for (int c = 0; c < fields.Length; c++) SetCellFromString(r, firstCol + c, fields[c]);
                r++;
            }
        }

        public void Save(string fileName)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            Save(fileName, ext == ".xls" ? TFileFormats.Xls : ext == ".csv" || ext == ".txt" ? TFileFormats.Text : TFileFormats.Xlsx);
        }

        public void Save(string fileName, TFileFormats format)
        {
            if (File.Exists(fileName) && !AllowOverwritingFiles)
                throw new FlexCelException("File \"" + fileName + "\" already exists.");
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                Save(fs, format);
        }

        public void Save(Stream stream) { Save(stream, TFileFormats.Automatic); }

        public void Save(Stream stream, TFileFormats format) { Save(stream, format, ','); }

        public void Save(Stream stream, TFileFormats format, char delimiter)
        {
            if (format == TFileFormats.Automatic) format = fileFormat;
            if (format == TFileFormats.Text || format == TFileFormats.Csv)
            {
                SaveText(stream, delimiter);
                return;
            }
            IWorkbook target = Workbook;
            if (format == TFileFormats.Xls && !(target is HSSFWorkbook)) target = ConvertTo(new HSSFWorkbook());
            else if (format == TFileFormats.Xlsx && !(target is XSSFWorkbook)) target = ConvertTo(new XSSFWorkbook());
            target.Write(stream, true);
        }

        private void SaveText(Stream stream, char delimiter)
        {
            var sb = new StringBuilder();
            int rows = RowCount, cols = ColCount;
            for (int r = 1; r <= rows; r++)
            {
                var fields = new List<string>();
                for (int c = 1; c <= cols; c++)
                {
                    string text = GetCellText(r, c);
                    if (text.IndexOf(delimiter) >= 0 || text.IndexOf('"') >= 0 || text.IndexOf('\n') >= 0)
                        text = "\"" + text.Replace("\"", "\"\"") + "\"";
                    fields.Add(text);
                }
                sb.Append(string.Join(delimiter.ToString(), fields)).Append("\r\n");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string[] SplitDelimited(string line, char delimiter)
        {
            var result = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else sb.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == delimiter) { result.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(ch);
            }
            result.Add(sb.ToString());
            return result.ToArray();
        }

        /// <summary>Copies every sheet (values, formats, merged cells, sizes, names) into another kind of workbook.</summary>
        private IWorkbook ConvertTo(IWorkbook target)
        {
            IWorkbook source = Workbook;
            var styleMap = new Dictionary<short, short>();
            for (int s = 0; s < source.NumberOfSheets; s++)
            {
                ISheet from = source.GetSheetAt(s);
                ISheet to = target.CreateSheet(from.SheetName);
                int maxCol = 0;
                for (int r = from.FirstRowNum; r <= from.LastRowNum; r++)
                {
                    IRow row = from.GetRow(r);
                    if (row == null) continue;
                    IRow nrow = to.CreateRow(r);
                    if (row.Height != from.DefaultRowHeight) nrow.Height = row.Height;
                    if (row.LastCellNum > maxCol) maxCol = row.LastCellNum;
                    foreach (ICell cell in row.Cells)
                    {
                        ICell ncell = nrow.CreateCell(cell.ColumnIndex);
                        CopyCellValue(cell, ncell);
                        short sidx;
                        if (!styleMap.TryGetValue(cell.CellStyle.Index, out sidx))
                        {
                            sidx = CreateStyle(target, ReadStyle(source, cell.CellStyle)).Index;
                            styleMap[cell.CellStyle.Index] = sidx;
                        }
                        ncell.CellStyle = target.GetCellStyleAt(sidx);
                    }
                }
                for (int c = 0; c <= maxCol; c++) to.SetColumnWidth(c, from.GetColumnWidth(c));
                foreach (CellRangeAddress m in from.MergedRegions) to.AddMergedRegion(m.Copy());
            }
            foreach (IName n in source.GetAllNames())
            {
                if (string.IsNullOrEmpty(n.RefersToFormula)) continue;
                IName nn = target.CreateName();
                nn.NameName = n.NameName;
                nn.RefersToFormula = n.RefersToFormula;
            }
            target.SetActiveSheet(source.ActiveSheetIndex);
            return target;
        }

        internal static void CopyCellValue(ICell from, ICell to)
        {
            switch (from.CellType)
            {
                case CellType.Numeric: to.SetCellValue(from.NumericCellValue); break;
                case CellType.String: to.SetCellValue(from.StringCellValue); break;
                case CellType.Boolean: to.SetCellValue(from.BooleanCellValue); break;
                case CellType.Formula: to.SetCellFormula(from.CellFormula); break;
                case CellType.Error: to.SetCellErrorValue(from.ErrorCellValue); break;
                default: to.SetBlank(); break;
            }
        }

        // ---------------------------------------------------------------- sheets

        public int SheetCount { get { return Workbook.NumberOfSheets; } }

        public int ActiveSheet
        {
            get { return Workbook.ActiveSheetIndex + 1; }
            set
            {
                Workbook.SetActiveSheet(value - 1);
                Workbook.SetSelectedTab(value - 1);
            }
        }

        public string ActiveSheetByName
        {
            get { return Sheet.SheetName; }
            set
            {
                int i = Workbook.GetSheetIndex(value);
                if (i < 0) throw new FlexCelException("Sheet \"" + value + "\" does not exist.");
                ActiveSheet = i + 1;
            }
        }

        public string SheetName
        {
            get { return Sheet.SheetName; }
            set { Workbook.SetSheetName(Workbook.ActiveSheetIndex, value); }
        }

        public string GetSheetName(int sheet) { return Workbook.GetSheetName(sheet - 1); }

        /// <summary>Inserts count copies of sheet source before sheet destination.</summary>
        public void InsertAndCopySheets(int source, int destination, int count)
        {
            InsertAndCopySheets(source, destination, count, null);
        }

        /// <summary>Inserts count copies of sheet source (of sourceFile, or of this file) before sheet destination.</summary>
        public void InsertAndCopySheets(int source, int destination, int count, ExcelFile sourceFile)
        {
            for (int i = 0; i < count; i++)
            {
                ISheet copy;
                if (sourceFile == null || sourceFile == this)
                    copy = Workbook.CloneSheet(source - 1 + (source >= destination ? i : 0));
                else
                    copy = CopySheetFrom(sourceFile.Workbook.GetSheetAt(source - 1));
                Workbook.SetSheetOrder(copy.SheetName, Math.Min(destination - 1 + i, Workbook.NumberOfSheets - 1));
            }
            Workbook.SetActiveSheet(Math.Min(Workbook.ActiveSheetIndex, Workbook.NumberOfSheets - 1));
        }

        private ISheet CopySheetFrom(ISheet from)
        {
            string name = from.SheetName;
            for (int n = 2; Workbook.GetSheetIndex(name) >= 0; n++) name = from.SheetName + " (" + n + ")";
            ISheet to = Workbook.CreateSheet(name);
            var styles = new Dictionary<short, short>();
            int maxCol = 0;
            for (int r = from.FirstRowNum; r <= from.LastRowNum; r++)
            {
                IRow row = from.GetRow(r);
                if (row == null) continue;
                IRow nrow = to.CreateRow(r);
                nrow.Height = row.Height;
                if (row.LastCellNum > maxCol) maxCol = row.LastCellNum;
                foreach (ICell cell in row.Cells)
                {
                    ICell ncell = nrow.CreateCell(cell.ColumnIndex);
                    CopyCellValue(cell, ncell);
                    short sidx;
                    if (!styles.TryGetValue(cell.CellStyle.Index, out sidx))
                    {
                        sidx = CreateStyle(Workbook, ReadStyle(from.Workbook, cell.CellStyle)).Index;
                        styles[cell.CellStyle.Index] = sidx;
                    }
                    ncell.CellStyle = Workbook.GetCellStyleAt(sidx);
                }
            }
            for (int c = 0; c <= maxCol; c++) to.SetColumnWidth(c, from.GetColumnWidth(c));
            foreach (CellRangeAddress m in from.MergedRegions) to.AddMergedRegion(m.Copy());
            return to;
        }

        // ---------------------------------------------------------------- size of the sheet

        /// <summary>The last used row of the active sheet.</summary>
        public int RowCount { get { return GetRowCount(ActiveSheet); } }

        /// <summary>The last used column of the active sheet.</summary>
        public int ColCount { get { return GetColCount(ActiveSheet); } }

        public int GetRowCount(int sheet)
        {
            ISheet sh = Workbook.GetSheetAt(sheet - 1);
            return sh.PhysicalNumberOfRows == 0 ? 0 : sh.LastRowNum + 1;
        }

        public int GetColCount(int sheet)
        {
            ISheet sh = Workbook.GetSheetAt(sheet - 1);
            int max = 0;
            for (int r = sh.FirstRowNum; r <= sh.LastRowNum; r++)
            {
                IRow row = sh.GetRow(r);
                if (row != null && row.LastCellNum > max) max = row.LastCellNum;
            }
            return max;
        }

        // ---------------------------------------------------------------- cells

        internal ICell GetCell(int row, int col, bool create)
        {
            IRow r = Sheet.GetRow(row - 1);
            if (r == null)
            {
                if (!create) return null;
                r = Sheet.CreateRow(row - 1);
            }
            ICell c = r.GetCell(col - 1);
            if (c == null && create) c = r.CreateCell(col - 1);
            return c;
        }

        /// <summary>The value of a cell: a double, string, bool or TFormula, or null when empty.</summary>
        public object GetCellValue(int row, int col)
        {
            ICell c = GetCell(row, col, false);
            if (c == null) return null;
            switch (c.CellType)
            {
                case CellType.Numeric: return c.NumericCellValue;
                case CellType.String: return c.StringCellValue;
                case CellType.Boolean: return c.BooleanCellValue;
                case CellType.Formula: return new TFormula("=" + c.CellFormula);
                default: return null;
            }
        }

        public void SetCellValue(int row, int col, object value)
        {
            ICell c = GetCell(row, col, true);
            WriteValue(c, value);
        }

        public void SetCellValue(int row, int col, object value, int xf)
        {
            ICell c = GetCell(row, col, true);
            SetStyle(c, xf);
            WriteValue(c, value);
        }

        internal void WriteValue(ICell c, object value)
        {
            if (value == null || value is DBNull) { c.SetBlank(); return; }
            if (value is TFormula)
            {
                string f = ((TFormula)value).Text ?? "";
                c.SetCellFormula(f.StartsWith("=") ? f.Substring(1) : f);
                return;
            }
            if (value is string) { c.SetCellValue((string)value); return; }
            if (value is bool) { c.SetCellValue((bool)value); return; }
            if (value is DateTime)
            {
                c.SetCellValue((DateTime)value);
                if (!DateUtil.IsADateFormat(c.CellStyle.DataFormat, c.CellStyle.GetDataFormatString()))
                {
                    TFlxFormat f = ReadStyle(Workbook, c.CellStyle);
                    f.Format = "dd/MM/yyyy";
                    SetStyle(c, AddFormat(f));
                }
                return;
            }
            if (value is TimeSpan) { c.SetCellValue(((TimeSpan)value).TotalDays); return; }
            if (value is IConvertible && IsNumber(value))
            {
                c.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                return;
            }
            c.SetCellValue(value.ToString());
        }

        internal static bool IsNumber(object v)
        {
            return v is byte || v is sbyte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong
                || v is float || v is double || v is decimal;
        }

        /// <summary>Writes text as the type it reads as: a number, a date, a formula (starting with =) or plain text.</summary>
        public void SetCellFromString(int row, int col, string text)
        {
            SetCellValue(row, col, ConvertString(text));
        }

        public void SetCellFromString(int row, int col, string text, int xf)
        {
            SetCellValue(row, col, ConvertString(text), xf);
        }

        private static object ConvertString(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (text.StartsWith("=") && text.Length > 1) return new TFormula(text);
            double d;
            if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d)) return d;
            return text;
        }

        /// <summary>The text of a cell as Excel shows it, with its number format applied.</summary>
        public string GetCellText(int row, int col)
        {
            ICell c = GetCell(row, col, false);
            return c == null ? "" : CellText(c);
        }

        internal static string CellText(ICell c)
        {
            try
            {
                var formatter = new DataFormatter(CultureInfo.InvariantCulture);
                if (c.CellType == CellType.Formula)
                {
                    IFormulaEvaluator ev = c.Sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator();
                    return formatter.FormatCellValue(c, ev);
                }
                return formatter.FormatCellValue(c);
            }
            catch (Exception)
            {
                return c.ToString();
            }
        }

        public void Recalc() { Recalc(true); }

        public void Recalc(bool forced)
        {
            Workbook.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
        }

        // ---------------------------------------------------------------- formats

        public int GetCellFormat(int row, int col)
        {
            ICell c = GetCell(row, col, false);
            if (c != null) return c.CellStyle.Index;
            IRow r = Sheet.GetRow(row - 1);
            if (r != null && r.RowStyle != null) return r.RowStyle.Index;
            ICellStyle cs = Sheet.GetColumnStyle(col - 1);
            return cs != null ? cs.Index : 0;
        }

        public void SetCellFormat(int row, int col, int xf)
        {
            SetStyle(GetCell(row, col, true), xf);
        }

        private void SetStyle(ICell c, int xf)
        {
            if (xf >= 0 && xf < Workbook.NumCellStyles) c.CellStyle = Workbook.GetCellStyleAt(xf);
        }

        public TFlxFormat GetFormat(int xf)
        {
            if (xf < 0 || xf >= Workbook.NumCellStyles) xf = 0;
            return ReadStyle(Workbook, Workbook.GetCellStyleAt(xf));
        }

        public TFlxFormat GetCellVisibleFormatDef(int row, int col)
        {
            return GetFormat(GetCellFormat(row, col));
        }

        public TFlxFormat GetDefaultFormat { get { return GetFormat(0); } }

        public TFlxFont GetDefaultFont { get { return GetFormat(0).Font; } }

        /// <summary>Adds a format to the file (or finds an equal one) and returns its index for SetCellFormat.</summary>
        public int AddFormat(TFlxFormat format)
        {
            return StyleFor(Workbook, format).Index;
        }

        /// <summary>The formats of each workbook by their key, so equal formats share one style.</summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IWorkbook, FormatIndex> formatIndexes =
            new System.Runtime.CompilerServices.ConditionalWeakTable<IWorkbook, FormatIndex>();

        private class FormatIndex
        {
            public readonly Dictionary<string, short> ByKey = new Dictionary<string, short>();
            public int Indexed;
        }

        /// <summary>The style of the workbook with this format: an equal one if the workbook has it, else a new one.</summary>
        internal static ICellStyle StyleFor(IWorkbook wb, TFlxFormat format)
        {
            FormatIndex index = formatIndexes.GetOrCreateValue(wb);
            for (; index.Indexed < wb.NumCellStyles; index.Indexed++)
            {
                string k = FormatKey(ReadStyle(wb, wb.GetCellStyleAt(index.Indexed)));
                if (!index.ByKey.ContainsKey(k)) index.ByKey[k] = (short)index.Indexed;
            }
            string key = FormatKey(format);
            short found;
            if (index.ByKey.TryGetValue(key, out found)) return wb.GetCellStyleAt(found);
            return CreateStyle(wb, format);
        }

        /// <summary>Adds a font to the file (or finds an equal one) and returns its index.</summary>
        public int AddFont(TFlxFont font)
        {
            return GetOrCreateFont(Workbook, font).Index;
        }

        private static string FormatKey(TFlxFormat f)
        {
            Func<TFlxOneBorder, string> b = x => x.Style + "/" + (x.Color.IsAutomatic ? "a" : x.Color.RGB.ToArgb().ToString());
            Func<TExcelColor, string> col = x => x.IsAutomatic ? "a" : x.RGB.ToArgb().ToString();
            return string.Join("|", f.Font.Name, f.Font.Size20, f.Font.Style, col(f.Font.Color), b(f.Borders.Left), b(f.Borders.Right),
                b(f.Borders.Top), b(f.Borders.Bottom), f.FillPattern.Pattern, col(f.FillPattern.FgColor), f.Format ?? "",
                f.HAlignment, f.VAlignment, f.WrapText);
        }

        internal static TFlxFormat ReadStyle(IWorkbook wb, ICellStyle s)
        {
            var f = new TFlxFormat();
            IFont font = s.GetFont(wb);
            f.Font.Name = font.FontName;
            f.Font.Size20 = (int)Math.Round(font.FontHeightInPoints * 20);
            f.Font.Style = (font.IsBold ? TFlxFontStyles.Bold : 0) | (font.IsItalic ? TFlxFontStyles.Italic : 0) | (font.IsStrikeout ? TFlxFontStyles.StrikeOut : 0);
            f.Font.Color = ReadColor(wb, font is XSSFFont ? (IColor)((XSSFFont)font).GetXSSFColor() : null, font.Color);
            f.Borders.Left = new TFlxOneBorder(ToFlx(s.BorderLeft), ReadColor(wb, s is XSSFCellStyle ? ((XSSFCellStyle)s).LeftBorderXSSFColor : null, s.LeftBorderColor));
            f.Borders.Right = new TFlxOneBorder(ToFlx(s.BorderRight), ReadColor(wb, s is XSSFCellStyle ? ((XSSFCellStyle)s).RightBorderXSSFColor : null, s.RightBorderColor));
            f.Borders.Top = new TFlxOneBorder(ToFlx(s.BorderTop), ReadColor(wb, s is XSSFCellStyle ? ((XSSFCellStyle)s).TopBorderXSSFColor : null, s.TopBorderColor));
            f.Borders.Bottom = new TFlxOneBorder(ToFlx(s.BorderBottom), ReadColor(wb, s is XSSFCellStyle ? ((XSSFCellStyle)s).BottomBorderXSSFColor : null, s.BottomBorderColor));
            f.FillPattern.Pattern = s.FillPattern == FillPattern.SolidForeground ? TFlxPatternStyle.Solid
                : s.FillPattern == FillPattern.NoFill ? TFlxPatternStyle.None : TFlxPatternStyle.Gray50;
            f.FillPattern.FgColor = ReadColor(wb, s.FillForegroundColorColor as IColor, s.FillForegroundColor);
            string fmt = s.GetDataFormatString();
            f.Format = fmt == "General" ? "" : fmt ?? "";
            switch (s.Alignment)
            {
                case HorizontalAlignment.Left: f.HAlignment = THFlxAlignment.left; break;
                case HorizontalAlignment.Center: case HorizontalAlignment.CenterSelection: f.HAlignment = THFlxAlignment.center; break;
                case HorizontalAlignment.Right: f.HAlignment = THFlxAlignment.right; break;
                case HorizontalAlignment.Fill: f.HAlignment = THFlxAlignment.fill; break;
                case HorizontalAlignment.Justify: f.HAlignment = THFlxAlignment.justify; break;
                default: f.HAlignment = THFlxAlignment.general; break;
            }
            switch (s.VerticalAlignment)
            {
                case VerticalAlignment.Top: f.VAlignment = TVFlxAlignment.top; break;
                case VerticalAlignment.Center: f.VAlignment = TVFlxAlignment.center; break;
                case VerticalAlignment.Justify: f.VAlignment = TVFlxAlignment.justify; break;
                default: f.VAlignment = TVFlxAlignment.bottom; break;
            }
            f.WrapText = s.WrapText;
            return f;
        }

        private static TExcelColor ReadColor(IWorkbook wb, IColor xssf, short indexed)
        {
            var xc = xssf as XSSFColor;
            if (xc != null && !xc.IsAuto)
            {
                byte[] rgb = xc.RGB;
                if (rgb != null && rgb.Length >= 3) return Color.FromArgb(rgb[rgb.Length - 3], rgb[rgb.Length - 2], rgb[rgb.Length - 1]);
            }
            if (indexed == IndexedColors.Automatic.Index || indexed == 0 || indexed == IndexedColors.Black.Index || indexed >= 64) return TExcelColor.Automatic;
            var hwb = wb as HSSFWorkbook;
            if (hwb != null)
            {
                HSSFColor hc = hwb.GetCustomPalette().GetColor(indexed);
                if (hc != null) { byte[] t = hc.GetTriplet(); return Color.FromArgb(t[0], t[1], t[2]); }
            }
            try
            {
                byte[] t = IndexedColors.ValueOf(indexed).RGB;
                return Color.FromArgb(t[0], t[1], t[2]);
            }
            catch (ArgumentException)
            {
                return TExcelColor.Automatic; // no such colour in the standard palette
            }
        }

        private static TFlxBorderStyle ToFlx(BorderStyle b)
        {
            switch (b)
            {
                case BorderStyle.None: return TFlxBorderStyle.None;
                case BorderStyle.Thin: return TFlxBorderStyle.Thin;
                case BorderStyle.Medium: return TFlxBorderStyle.Medium;
                case BorderStyle.Dashed: return TFlxBorderStyle.Dashed;
                case BorderStyle.Dotted: return TFlxBorderStyle.Dotted;
                case BorderStyle.Thick: return TFlxBorderStyle.Thick;
                case BorderStyle.Double: return TFlxBorderStyle.Double;
                case BorderStyle.Hair: return TFlxBorderStyle.Hair;
                default: return TFlxBorderStyle.Thin;
            }
        }

        private static BorderStyle ToNpoi(TFlxBorderStyle b)
        {
            switch (b)
            {
                case TFlxBorderStyle.Thin: return BorderStyle.Thin;
                case TFlxBorderStyle.Medium: return BorderStyle.Medium;
                case TFlxBorderStyle.Dashed: return BorderStyle.Dashed;
                case TFlxBorderStyle.Dotted: return BorderStyle.Dotted;
                case TFlxBorderStyle.Thick: return BorderStyle.Thick;
                case TFlxBorderStyle.Double: return BorderStyle.Double;
                case TFlxBorderStyle.Hair: return BorderStyle.Hair;
                default: return BorderStyle.None;
            }
        }

        private static short IndexedColor(IWorkbook wb, TExcelColor c)
        {
            if (c.IsAutomatic) return IndexedColors.Automatic.Index;
            Color rgb = c.RGB;
            var hwb = wb as HSSFWorkbook;
            if (hwb != null)
            {
                HSSFColor hc = hwb.GetCustomPalette().FindSimilarColor(rgb.R, rgb.G, rgb.B);
                if (hc != null) return hc.Indexed;
            }
            return IndexedColors.Automatic.Index;
        }

        internal static IFont GetOrCreateFont(IWorkbook wb, TFlxFont f)
        {
            bool bold = (f.Style & TFlxFontStyles.Bold) != 0, italic = (f.Style & TFlxFontStyles.Italic) != 0;
            bool strike = (f.Style & TFlxFontStyles.StrikeOut) != 0;
            short height = (short)(f.Size20 <= 0 ? 200 : f.Size20);
            string name = string.IsNullOrEmpty(f.Name) ? "Arial" : f.Name;
            if (f.Color.IsAutomatic)
            {
                IFont found = wb.FindFont(bold, IndexedColors.Black.Index, height, name, italic, strike, FontSuperScript.None, FontUnderlineType.None);
                if (found != null) return found;
            }
            IFont font = wb.CreateFont();
            font.FontName = name;
            font.FontHeight = height;
            font.IsBold = bold;
            font.IsItalic = italic;
            font.IsStrikeout = strike;
            if (!f.Color.IsAutomatic)
            {
                if (font is XSSFFont) ((XSSFFont)font).SetColor(new XSSFColor(new byte[] { f.Color.RGB.R, f.Color.RGB.G, f.Color.RGB.B }));
                else font.Color = IndexedColor(wb, f.Color);
            }
            return font;
        }

        internal static ICellStyle CreateStyle(IWorkbook wb, TFlxFormat f)
        {
            ICellStyle s = wb.CreateCellStyle();
            s.SetFont(GetOrCreateFont(wb, f.Font));
            s.DataFormat = wb.CreateDataFormat().GetFormat(string.IsNullOrEmpty(f.Format) ? "General" : f.Format);
            s.BorderLeft = ToNpoi(f.Borders.Left.Style);
            s.BorderRight = ToNpoi(f.Borders.Right.Style);
            s.BorderTop = ToNpoi(f.Borders.Top.Style);
            s.BorderBottom = ToNpoi(f.Borders.Bottom.Style);
            var xs = s as XSSFCellStyle;
            if (xs != null)
            {
                if (!f.Borders.Left.Color.IsAutomatic) xs.SetLeftBorderColor(Xc(f.Borders.Left.Color));
                if (!f.Borders.Right.Color.IsAutomatic) xs.SetRightBorderColor(Xc(f.Borders.Right.Color));
                if (!f.Borders.Top.Color.IsAutomatic) xs.SetTopBorderColor(Xc(f.Borders.Top.Color));
                if (!f.Borders.Bottom.Color.IsAutomatic) xs.SetBottomBorderColor(Xc(f.Borders.Bottom.Color));
            }
            else
            {
                s.LeftBorderColor = BorderColor(wb, f.Borders.Left.Color);
                s.RightBorderColor = BorderColor(wb, f.Borders.Right.Color);
                s.TopBorderColor = BorderColor(wb, f.Borders.Top.Color);
                s.BottomBorderColor = BorderColor(wb, f.Borders.Bottom.Color);
            }
            if (f.FillPattern.Pattern != TFlxPatternStyle.None && f.FillPattern.Pattern != TFlxPatternStyle.Automatic)
            {
                s.FillPattern = f.FillPattern.Pattern == TFlxPatternStyle.Solid ? FillPattern.SolidForeground
                    : f.FillPattern.Pattern == TFlxPatternStyle.Gray25 ? FillPattern.FineDots
                    : f.FillPattern.Pattern == TFlxPatternStyle.Gray75 ? FillPattern.ThickHorizontalBands : FillPattern.AltBars;
                if (xs != null && !f.FillPattern.FgColor.IsAutomatic) xs.SetFillForegroundColor(Xc(f.FillPattern.FgColor));
                else s.FillForegroundColor = IndexedColor(wb, f.FillPattern.FgColor);
            }
            switch (f.HAlignment)
            {
                case THFlxAlignment.left: s.Alignment = HorizontalAlignment.Left; break;
                case THFlxAlignment.center: s.Alignment = HorizontalAlignment.Center; break;
                case THFlxAlignment.right: s.Alignment = HorizontalAlignment.Right; break;
                case THFlxAlignment.fill: s.Alignment = HorizontalAlignment.Fill; break;
                case THFlxAlignment.justify: s.Alignment = HorizontalAlignment.Justify; break;
                default: s.Alignment = HorizontalAlignment.General; break;
            }
            switch (f.VAlignment)
            {
                case TVFlxAlignment.top: s.VerticalAlignment = VerticalAlignment.Top; break;
                case TVFlxAlignment.center: s.VerticalAlignment = VerticalAlignment.Center; break;
                case TVFlxAlignment.justify: s.VerticalAlignment = VerticalAlignment.Justify; break;
                default: s.VerticalAlignment = VerticalAlignment.Bottom; break;
            }
            s.WrapText = f.WrapText;
            return s;
        }

        private static short BorderColor(IWorkbook wb, TExcelColor c)
        {
            return c.IsAutomatic ? IndexedColors.Black.Index : IndexedColor(wb, c);
        }

        private static XSSFColor Xc(TExcelColor c)
        {
            return new XSSFColor(new byte[] { c.RGB.R, c.RGB.G, c.RGB.B });
        }

        // ---------------------------------------------------------------- layout

        public void MergeCells(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            if (firstRow == lastRow && firstCol == lastCol) return;
            var range = new CellRangeAddress(firstRow - 1, lastRow - 1, firstCol - 1, lastCol - 1);
            for (int i = Sheet.NumMergedRegions - 1; i >= 0; i--)
                if (Sheet.GetMergedRegion(i).Intersects(range)) Sheet.RemoveMergedRegion(i);
            Sheet.AddMergedRegion(range);
        }

        /// <summary>Sets a row's height in twentieths of a point.</summary>
        public void SetRowHeight(int row, int height)
        {
            IRow r = Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);
            r.Height = (short)Math.Max(0, Math.Min(8190, height));
        }

        /// <summary>Sets a column's width in 1/256 of a character.</summary>
        public void SetColWidth(int col, int width)
        {
            Sheet.SetColumnWidth(col - 1, Math.Max(0, Math.Min(255 * 256, width)));
        }

        public void AutofitCol(int col, bool ignoreStrings) { AutofitCol(col, col, ignoreStrings, 1f); }

        public void AutofitCol(int col, bool ignoreStrings, float adjustment) { AutofitCol(col, col, ignoreStrings, adjustment); }

        public void AutofitCol(int col1, int col2) { AutofitCol(col1, col2, false, 1f); }

        /// <summary>Widens columns col1..col2 to their longest shown text (not past the used columns).</summary>
        public void AutofitCol(int col1, int col2, bool ignoreStrings, float adjustment)
        {
            int last = Math.Min(col2, ColCount);
            ISheet sh = Sheet;
            for (int c = col1; c <= last; c++)
            {
                int max = 0;
                for (int r = sh.FirstRowNum; r <= sh.LastRowNum; r++)
                {
                    IRow row = sh.GetRow(r);
                    ICell cell = row == null ? null : row.GetCell(c - 1);
                    if (cell == null || IsMerged(sh, r, c - 1)) continue;
                    if (ignoreStrings && cell.CellType == CellType.String) continue;
                    string text = CellText(cell);
                    double points = cell.CellStyle.GetFont(sh.Workbook).FontHeightInPoints;
                    int len = (int)Math.Ceiling(text.Length * points / 10.0);
                    if (len > max) max = len;
                }
                if (max > 0) SetColWidth(c, (int)((max + 1) * 256 * adjustment));
            }
        }

        private static bool IsMerged(ISheet sh, int row, int col)
        {
            foreach (CellRangeAddress m in sh.MergedRegions)
                if (m.IsInRange(row, col)) return true;
            return false;
        }

        /// <summary>Sets a row's height to fit its wrapped text.</summary>
        public void AutofitRow(int row, bool autofitNotAutofittingRows, float adjustment)
        {
            AutofitRow(Sheet, row - 1, adjustment);
        }

        /// <summary>The fuller form: the fixed adjustment, height limits and merged-cell handling are not applied.</summary>
        public void AutofitRowsOnWorkbook(bool autofitNotAutofittingRows, bool keepSizesAutomatic, float adjustment, int adjustmentFixed, int minHeight, int maxHeight, TAutofitMerged autofitMerged)
        {
            AutofitRowsOnWorkbook(autofitNotAutofittingRows, keepSizesAutomatic, adjustment);
        }

        public void AutofitRowsOnWorkbook(bool autofitNotAutofittingRows = true, bool keepSizesAutomatic = true, float adjustment = 1f)
        {
            for (int s = 0; s < Workbook.NumberOfSheets; s++)
            {
                ISheet sh = Workbook.GetSheetAt(s);
                for (int r = sh.FirstRowNum; r <= sh.LastRowNum; r++) AutofitRow(sh, r, adjustment);
            }
        }

        private static void AutofitRow(ISheet sh, int r, float adjustment)
        {
            IRow row = sh.GetRow(r);
            if (row == null || row.ZeroHeight) return;
            double best = 0;
            foreach (ICell cell in row.Cells)
            {
                double points = cell.CellStyle.GetFont(sh.Workbook).FontHeightInPoints;
                int lines = 1;
                string text = CellText(cell);
                if (cell.CellStyle.WrapText && text.Length > 0)
                {
                    double widthChars = Math.Max(1, sh.GetColumnWidth(cell.ColumnIndex) / 256.0 * 10.0 / points);
                    lines = text.Split('\n').Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length / widthChars)));
                }
                double h = lines * points * 1.3;
                if (h > best) best = h;
            }
            if (best > 0) row.HeightInPoints = (float)Math.Min(409, best * adjustment);
        }

        /// <summary>Inserts count copies of range at (destRow, destCol), shifting the rows below down.</summary>
        public void InsertAndCopyRange(TXlsCellRange range, int destRow, int destCol, int count, TFlxInsertMode mode)
        {
            int height = range.RowCount * count;
            ISheet sh = Sheet;
            if (destRow - 1 <= sh.LastRowNum) sh.ShiftRows(destRow - 1, sh.LastRowNum, height, true, false);
            int srcTop = range.Top >= destRow ? range.Top + height : range.Top;
            for (int k = 0; k < count; k++)
                for (int i = 0; i < range.RowCount; i++)
                    CopyRow(sh, srcTop - 1 + i, destRow - 1 + k * range.RowCount + i, range.Left - 1, range.Right - 1, destCol - range.Left);
        }

        internal static void CopyRow(ISheet sh, int from, int to, int firstCol, int lastCol, int colOffset)
        {
            IRow src = sh.GetRow(from);
            IRow dst = sh.GetRow(to) ?? sh.CreateRow(to);
            if (src == null) return;
            dst.Height = src.Height;
            foreach (ICell cell in src.Cells.ToList())
            {
                if (cell.ColumnIndex < firstCol || cell.ColumnIndex > lastCol) continue;
                ICell n = dst.GetCell(cell.ColumnIndex + colOffset) ?? dst.CreateCell(cell.ColumnIndex + colOffset);
                n.CellStyle = cell.CellStyle;
                CopyCellValue(cell, n);
            }
            foreach (CellRangeAddress m in sh.MergedRegions.ToList())
            {
                if (m.FirstRow == from && m.LastRow == from && m.FirstColumn >= firstCol && m.LastColumn <= lastCol)
                    sh.AddMergedRegion(new CellRangeAddress(to, to, m.FirstColumn + colOffset, m.LastColumn + colOffset));
            }
        }

        /// <summary>Deletes the cells of range, shifting the rows below up (or just clearing them for None modes).</summary>
        public void DeleteRange(TXlsCellRange range, TFlxInsertMode mode)
        {
            ISheet sh = Sheet;
            bool clearOnly = mode == TFlxInsertMode.NoneDown || mode == TFlxInsertMode.NoneRight;
            bool wholeRows = range.Left <= 1 && range.Right >= Math.Max(1, ColCount);
            if (!clearOnly && wholeRows && (mode == TFlxInsertMode.ShiftRowDown || mode == TFlxInsertMode.ShiftRangeDown || mode == TFlxInsertMode.ShiftDown))
            {
                DeleteRows(sh, range.Top - 1, range.RowCount);
                return;
            }
            for (int r = range.Top - 1; r <= range.Bottom - 1; r++)
            {
                IRow row = sh.GetRow(r);
                if (row == null) continue;
                for (int c = range.Left - 1; c <= range.Right - 1; c++)
                {
                    ICell cell = row.GetCell(c);
                    if (cell != null) row.RemoveCell(cell);
                }
            }
            if (!clearOnly && (mode == TFlxInsertMode.ShiftRangeDown || mode == TFlxInsertMode.ShiftDown || mode == TFlxInsertMode.ShiftRowDown))
            {
                for (int r = range.Bottom; r <= sh.LastRowNum; r++)
                {
                    IRow row = sh.GetRow(r);
                    if (row == null) continue;
                    IRow up = sh.GetRow(r - range.RowCount) ?? sh.CreateRow(r - range.RowCount);
                    for (int c = range.Left - 1; c <= range.Right - 1; c++)
                    {
                        ICell cell = row.GetCell(c);
                        if (cell == null) continue;
                        ICell n = up.GetCell(c) ?? up.CreateCell(c);
                        n.CellStyle = cell.CellStyle;
                        CopyCellValue(cell, n);
                        row.RemoveCell(cell);
                    }
                }
            }
        }

        internal static void DeleteRows(ISheet sh, int first, int count)
        {
            if (count <= 0) return;
            for (int i = sh.NumMergedRegions - 1; i >= 0; i--)
            {
                CellRangeAddress m = sh.GetMergedRegion(i);
                if (m.FirstRow >= first && m.LastRow < first + count) sh.RemoveMergedRegion(i);
            }
            for (int r = first; r < first + count; r++)
            {
                IRow row = sh.GetRow(r);
                if (row != null) sh.RemoveRow(row);
            }
            if (first + count <= sh.LastRowNum) sh.ShiftRows(first + count, sh.LastRowNum, -count, true, false);
        }

        // ---------------------------------------------------------------- printing

        public void SetPrintMargins(TXlsMargins m)
        {
            Sheet.SetMargin(MarginType.LeftMargin, m.Left);
            Sheet.SetMargin(MarginType.TopMargin, m.Top);
            Sheet.SetMargin(MarginType.RightMargin, m.Right);
            Sheet.SetMargin(MarginType.BottomMargin, m.Bottom);
            Sheet.SetMargin(MarginType.HeaderMargin, m.Header);
            Sheet.SetMargin(MarginType.FooterMargin, m.Footer);
        }

        public void SetPageHeaderAndFooter(THeaderAndFooter hf)
        {
            SetHeaderFooterText(Sheet.Header, hf.DefaultHeader);
            SetHeaderFooterText(Sheet.Footer, hf.DefaultFooter);
        }

        /// <summary>Keeps the header image bytes for the sheet; the &amp;G code of the header places it.</summary>
        public void SetHeaderOrFooterImage(THeaderAndFooterKind kind, THeaderAndFooterPos pos, byte[] image, TXlsImgType type, THeaderOrFooterImageProperties properties)
        {
            HeaderImages[Sheet.SheetName + "|" + kind + "|" + pos] = image;
        }

        internal readonly Dictionary<string, byte[]> HeaderImages = new Dictionary<string, byte[]>();

        /// <summary>Splits Excel's header/footer codes (&amp;L, &amp;C, &amp;R) into the three parts.</summary>
        private static void SetHeaderFooterText(IHeaderFooter hf, string text)
        {
            string left = "", center = "", right = "";
            string part = "C";
            var sb = new StringBuilder();
            text = text ?? "";
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '&' && i + 1 < text.Length && "LCR".IndexOf(text[i + 1]) >= 0)
                {
                    Assign(part, sb.ToString(), ref left, ref center, ref right);
                    sb.Clear();
                    part = text[i + 1].ToString();
                    i++;
                }
                else sb.Append(text[i]);
            }
            Assign(part, sb.ToString(), ref left, ref center, ref right);
            hf.Left = left;
            hf.Center = center;
            hf.Right = right;
        }

        private static void Assign(string part, string value, ref string left, ref string center, ref string right)
        {
            if (value.Length == 0) return;
            if (part == "L") left += value;
            else if (part == "R") right += value;
            else center += value;
        }
    }
}
