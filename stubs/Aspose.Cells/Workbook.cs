// Replacement for Aspose.Cells (a paid library), written for this project over NPOI,
// with only the members the program calls. Rows and columns are 0-based as the callers use them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    public enum FileFormatType { Default, Excel97To2003, Xlsx, Excel2007Xlsx, CSV, TabDelimited }

    public enum ShiftType { None, Down, Left, Right, Up }

    public enum CellValueType { IsNull, IsNumeric, IsString, IsBool, IsDateTime, IsError, IsUnknown }

    /// <summary>A workbook read and written through NPOI.</summary>
    public class Workbook
    {
        internal IWorkbook Book;
        private Worksheets worksheets;
        private Styles styles;
        internal readonly Dictionary<string, short> StyleCache = new Dictionary<string, short>();

        /// <summary>A new workbook with one empty sheet.</summary>
        public Workbook()
        {
            Book = new XSSFWorkbook();
            Book.CreateSheet("Sheet1");
        }

        public Workbook(string fileName) { Open(fileName); }

        public Workbook(Stream stream) { Open(stream); }

        public Worksheets Worksheets { get { return worksheets ?? (worksheets = new Worksheets(this)); } }

        public Styles Styles { get { return styles ?? (styles = new Styles(this)); } }

        public void Open(string fileName)
        {
            using (var fs = new FileStream(FlexCel.Core.TemplatePath.OnDisk(fileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                Open(fs);
        }

        public void Open(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            ms.Position = 0;
            Book = WorkbookFactory.Create(ms);
            worksheets = null;
            StyleCache.Clear();
        }

        /// <summary>Saves in the workbook's own format (the file read back by content, whatever its extension).
        /// A file that exists is overwritten in place (Truncate): with MONO_IOMAP=all, Create writes a folder that
        /// differs only in case (upload/ beside Upload/) when one exists, and the page then reads back the old file.</summary>
        public void Save(string fileName)
        {
            string path = FlexCel.Core.TemplatePath.OnDisk(fileName);
            using (var fs = new FileStream(path, File.Exists(path) ? FileMode.Truncate : FileMode.Create, FileAccess.Write))
                Book.Write(fs, true);
        }

        public void Save(Stream stream, FileFormatType format)
        {
            if (format == FileFormatType.CSV || format == FileFormatType.TabDelimited)
            {
                SaveText(stream, format == FileFormatType.CSV ? ',' : '\t');
                return;
            }
            Book.Write(stream, true);
        }

        public void Save(Stream stream) { Save(stream, FileFormatType.Default); }

        private void SaveText(Stream stream, char delimiter)
        {
            ISheet sheet = Book.GetSheetAt(Book.ActiveSheetIndex);
            var formatter = new DataFormatter(CultureInfo.InvariantCulture);
            var sb = new StringBuilder();
            for (int r = 0; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                var fields = new List<string>();
                if (row != null)
                    for (int c = 0; c < row.LastCellNum; c++)
                    {
                        ICell cell = row.GetCell(c);
                        string t = cell == null ? "" : formatter.FormatCellValue(cell);
                        if (t.IndexOf(delimiter) >= 0 || t.IndexOf('"') >= 0) t = "\"" + t.Replace("\"", "\"\"") + "\"";
                        fields.Add(t);
                    }
                sb.Append(string.Join(delimiter.ToString(), fields)).Append("\r\n");
            }
            byte[] b = Encoding.UTF8.GetBytes(sb.ToString());
            stream.Write(b, 0, b.Length);
        }
    }

    public class Worksheets
    {
        private readonly Workbook owner;
        private readonly Dictionary<ISheet, Worksheet> cache = new Dictionary<ISheet, Worksheet>();

        internal Worksheets(Workbook owner) { this.owner = owner; }

        public int Count { get { return owner.Book.NumberOfSheets; } }

        public Worksheet this[int index]
        {
            get
            {
                ISheet s = owner.Book.GetSheetAt(index);
                Worksheet w;
                if (!cache.TryGetValue(s, out w)) cache[s] = w = new Worksheet(owner, s);
                return w;
            }
        }

        public Worksheet this[string name]
        {
            get
            {
                int i = owner.Book.GetSheetIndex(name);
                return i < 0 ? null : this[i];
            }
        }

        /// <summary>Adds an empty sheet and returns its index.</summary>
        public int Add()
        {
            string name = "Sheet" + (Count + 1);
            for (int n = Count + 2; owner.Book.GetSheetIndex(name) >= 0; n++) name = "Sheet" + n;
            owner.Book.CreateSheet(name);
            return Count - 1;
        }

        public Worksheet Add(string name)
        {
            owner.Book.CreateSheet(name);
            return this[Count - 1];
        }

        public void RemoveAt(int index) { owner.Book.RemoveSheetAt(index); }

        public void RemoveAt(string name) { owner.Book.RemoveSheetAt(owner.Book.GetSheetIndex(name)); }

        public int ActiveSheetIndex
        {
            get { return owner.Book.ActiveSheetIndex; }
            set { owner.Book.SetActiveSheet(value); }
        }

        public Names Names { get { return new Names(owner); } }
    }

    public class Worksheet
    {
        internal readonly Workbook Owner;
        internal ISheet Sheet;
        private Cells cells;

        internal Worksheet(Workbook owner, ISheet sheet) { Owner = owner; Sheet = sheet; }

        public Cells Cells { get { return cells ?? (cells = new Cells(this)); } }

        public PageSetup PageSetup { get { return new PageSetup(this); } }

        public int Index { get { return Owner.Book.GetSheetIndex(Sheet); } }

        public string Name
        {
            get { return Sheet.SheetName; }
            set { Owner.Book.SetSheetName(Index, value); }
        }

        public bool IsVisible
        {
            get { return !Owner.Book.IsSheetHidden(Index); }
            set { Owner.Book.SetSheetHidden(Index, value ? SheetState.Visible : SheetState.Hidden); }
        }

        /// <summary>Copies the cells, formats, merged cells, sizes and names of another sheet into this one.</summary>
        public void Copy(Worksheet source)
        {
            ISheet from = source.Sheet;
            for (int r = Sheet.LastRowNum; r >= 0; r--) { IRow old = Sheet.GetRow(r); if (old != null) Sheet.RemoveRow(old); }
            for (int i = Sheet.NumMergedRegions - 1; i >= 0; i--) Sheet.RemoveMergedRegion(i);
            int maxCol = 0;
            for (int r = from.FirstRowNum; r <= from.LastRowNum; r++)
            {
                IRow row = from.GetRow(r);
                if (row == null) continue;
                IRow nrow = Sheet.CreateRow(r);
                nrow.Height = row.Height;
                nrow.ZeroHeight = row.ZeroHeight;
                if (row.LastCellNum > maxCol) maxCol = row.LastCellNum;
                foreach (ICell cell in row.Cells)
                {
                    ICell n = nrow.CreateCell(cell.ColumnIndex);
                    n.CellStyle = source.Owner == Owner ? cell.CellStyle : Owner.Styles.Import(source.Owner, cell.CellStyle);
                    Cell.CopyValue(cell, n);
                }
            }
            for (int c = 0; c <= maxCol; c++) Sheet.SetColumnWidth(c, from.GetColumnWidth(c));
            foreach (CellRangeAddress m in from.MergedRegions) Sheet.AddMergedRegion(m.Copy());
            if (source.Owner == Owner)
            {
                var names = new List<IName>(Owner.Book.GetAllNames());
                foreach (IName n in names)
                {
                    string f = n.RefersToFormula;
                    if (string.IsNullOrEmpty(f) || !f.Contains("!")) continue;
                    string sheetName = f.Substring(0, f.LastIndexOf('!')).Trim('\'');
                    if (sheetName != from.SheetName || n.SheetIndex >= 0) continue;
                    IName nn = Owner.Book.CreateName();
                    nn.NameName = n.NameName;
                    nn.SheetIndex = Index;
                    nn.RefersToFormula = "'" + Sheet.SheetName + "'!" + f.Substring(f.LastIndexOf('!') + 1);
                }
            }
        }
    }

    public class PageSetup
    {
        private readonly Worksheet sheet;

        internal PageSetup(Worksheet sheet) { this.sheet = sheet; }

        /// <summary>Rows repeated at the top of each printed page, e.g. "$5:$5".</summary>
        public string PrintTitleRows
        {
            get { CellRangeAddress r = sheet.Sheet.RepeatingRows; return r == null ? "" : "$" + (r.FirstRow + 1) + ":$" + (r.LastRow + 1); }
            set { sheet.Sheet.RepeatingRows = string.IsNullOrEmpty(value) ? null : CellRangeAddress.ValueOf(value.Replace("$", "")); }
        }

        /// <summary>Columns repeated at the left of each printed page, e.g. "$A:$B".</summary>
        public string PrintTitleColumns
        {
            get { CellRangeAddress r = sheet.Sheet.RepeatingColumns; return r == null ? "" : "$" + CellReference.ConvertNumToColString(r.FirstColumn) + ":$" + CellReference.ConvertNumToColString(r.LastColumn); }
            set { sheet.Sheet.RepeatingColumns = string.IsNullOrEmpty(value) ? null : CellRangeAddress.ValueOf(value.Replace("$", "")); }
        }

        public bool IsLandscape
        {
            get { return sheet.Sheet.PrintSetup.Landscape; }
            set { sheet.Sheet.PrintSetup.Landscape = value; }
        }
    }

    public class Names
    {
        private readonly Workbook owner;

        internal Names(Workbook owner) { this.owner = owner; }

        public int Count { get { return owner.Book.NumberOfNames; } }

        public void RemoveAt(int index) { owner.Book.RemoveName(owner.Book.GetAllNames()[index]); }
    }

    public static class CellsHelper
    {
        /// <summary>0-based row and column to a name like "B3".</summary>
        public static string CellIndexToName(int row, int column)
        {
            return CellReference.ConvertNumToColString(column) + (row + 1);
        }

        public static string ColumnIndexToName(int column) { return CellReference.ConvertNumToColString(column); }
    }
}
