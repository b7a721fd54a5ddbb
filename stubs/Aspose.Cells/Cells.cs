// Replacement for Aspose.Cells (a paid library), written for this project over NPOI,
// with only the members the program calls: the cells of a sheet, rows, columns and ranges.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Aspose.Cells
{
    public class Cells
    {
        internal readonly Worksheet Owner;
        internal ISheet Sheet { get { return Owner.Sheet; } }

        internal Cells(Worksheet owner) { Owner = owner; }

        public Cell this[int row, int column] { get { return new Cell(Owner, row, column); } }

        public Cell this[string cellName]
        {
            get
            {
                var r = new CellReference(cellName);
                return new Cell(Owner, r.Row, r.Col);
            }
        }

        public Rows Rows { get { return new Rows(Owner); } }

        public void ApplyRowStyle(int row, Style style, StyleFlag flag) { Rows[row].ApplyStyle(style, flag); }

        /// <summary>
        /// The values of a block of cells as a DataTable; with exportColumnName the block's first row gives the column
        /// names and the rows after it the data.
        /// </summary>
        public System.Data.DataTable ExportDataTable(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            var table = new System.Data.DataTable();
            for (int c = 0; c < totalColumns; c++)
            {
                string name = exportColumnName ? this[firstRow, firstColumn + c].StringValue : "";
                if (string.IsNullOrEmpty(name) || table.Columns.Contains(name)) name = "Column" + (c + 1);
                table.Columns.Add(name, typeof(object));
            }
            for (int r = exportColumnName ? 1 : 0; r < totalRows; r++)
            {
                System.Data.DataRow row = table.NewRow();
                for (int c = 0; c < totalColumns; c++) row[c] = this[firstRow + r, firstColumn + c].Value ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        public Columns Columns { get { return new Columns(Owner); } }

        /// <summary>The last used row (0-based), -1 when the sheet is empty.</summary>
        public int MaxRow { get { return Sheet.PhysicalNumberOfRows == 0 ? -1 : Sheet.LastRowNum; } }

        public int MaxDataRow { get { return MaxRow; } }

        /// <summary>The last used column (0-based), -1 when the sheet is empty.</summary>
        public int MaxColumn
        {
            get
            {
                int max = -1;
                for (int r = 0; r <= Sheet.LastRowNum; r++) { IRow row = Sheet.GetRow(r); if (row != null && row.LastCellNum - 1 > max) max = row.LastCellNum - 1; }
                return max;
            }
        }

        public int MaxDataColumn { get { return MaxColumn; } }

        public Range CreateRange(int firstRow, int firstColumn, int rowNumber, int columnNumber)
        {
            return new Range(Owner, firstRow, firstColumn, rowNumber, columnNumber);
        }

        /// <summary>A range from its address, e.g. CreateRange("A1", "C3").</summary>
        public Range CreateRange(string upperLeftCell, string lowerRightCell)
        {
            var a = new CellReference(upperLeftCell);
            var b = new CellReference(lowerRightCell);
            return new Range(Owner, a.Row, a.Col, b.Row - a.Row + 1, b.Col - a.Col + 1);
        }

        public void Merge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            if (totalRows <= 1 && totalColumns <= 1) return;
            var area = new CellRangeAddress(firstRow, firstRow + totalRows - 1, firstColumn, firstColumn + totalColumns - 1);
            RemoveMerged(area);
            Sheet.AddMergedRegion(area);
        }

        public void UnMerge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            RemoveMerged(new CellRangeAddress(firstRow, firstRow + totalRows - 1, firstColumn, firstColumn + totalColumns - 1));
        }

        internal void RemoveMerged(CellRangeAddress area)
        {
            for (int i = Sheet.NumMergedRegions - 1; i >= 0; i--)
                if (Sheet.GetMergedRegion(i).Intersects(area)) Sheet.RemoveMergedRegion(i);
        }

        /// <summary>Column width in characters.</summary>
        public void SetColumnWidth(int column, double width)
        {
            Sheet.SetColumnWidth(column, (int)Math.Max(0, Math.Min(255 * 256, Math.Round(width * 256))));
        }

        public double GetColumnWidth(int column) { return Sheet.GetColumnWidth(column) / 256.0; }

        /// <summary>Row height in points.</summary>
        public void SetRowHeight(int row, double height)
        {
            IRow r = Sheet.GetRow(row) ?? Sheet.CreateRow(row);
            r.HeightInPoints = (float)height;
        }

        public double GetRowHeight(int row)
        {
            IRow r = Sheet.GetRow(row);
            return r == null || r.Height < 0 ? Sheet.DefaultRowHeightInPoints : r.HeightInPoints;
        }

        public double StandardHeight
        {
            get { return Sheet.DefaultRowHeightInPoints; }
            set { Sheet.DefaultRowHeightInPoints = (float)value; }
        }

        public void HideRow(int row)
        {
            IRow r = Sheet.GetRow(row) ?? Sheet.CreateRow(row);
            r.ZeroHeight = true;
        }

        public void UnhideRow(int row, double height)
        {
            IRow r = Sheet.GetRow(row) ?? Sheet.CreateRow(row);
            r.ZeroHeight = false;
            r.HeightInPoints = (float)height;
        }

        public void HideColumn(int column) { Sheet.SetColumnHidden(column, true); }

        public void UnhideColumn(int column, double width)
        {
            Sheet.SetColumnHidden(column, false);
            SetColumnWidth(column, width);
        }

        public void DeleteRows(int rowIndex, int totalRows) { DeleteRows(rowIndex, totalRows, true); }

        /// <summary>Deletes totalRows rows from rowIndex and moves the rows below up.</summary>
        public void DeleteRows(int rowIndex, int totalRows, bool updateReference)
        {
            if (totalRows <= 0) return;
            int last = rowIndex + totalRows - 1;
            List<KeyValuePair<IName, CellRangeAddress>> names = updateReference ? NamesOfSheet() : null;
            for (int i = Sheet.NumMergedRegions - 1; i >= 0; i--)
            {
                CellRangeAddress m = Sheet.GetMergedRegion(i);
                if (m.FirstRow <= last && m.LastRow >= rowIndex) Sheet.RemoveMergedRegion(i);
            }
            int end = Math.Min(last, Sheet.LastRowNum);
            for (int r = rowIndex; r <= end; r++) { IRow row = Sheet.GetRow(r); if (row != null) Sheet.RemoveRow(row); }
            if (last + 1 <= Sheet.LastRowNum) Sheet.ShiftRows(last + 1, Sheet.LastRowNum, -totalRows, true, false);
            if (names == null) return;
            // Names follow their rows: below the deleted block they move up, inside it they become #REF!.
            foreach (var kv in names)
            {
                CellRangeAddress a = kv.Value;
                int top = a.FirstRow, bottom = a.LastRow;
                if (bottom < rowIndex) continue;
                if (top > last) { top -= totalRows; bottom -= totalRows; }
                else if (top >= rowIndex && bottom <= last) { kv.Key.RefersToFormula = SheetPrefix() + "#REF!"; continue; }
                else { top = Math.Min(top, rowIndex); bottom = bottom > last ? bottom - totalRows : rowIndex - 1; }
                kv.Key.RefersToFormula = SheetPrefix() + new AreaReference(new CellReference(top, a.FirstColumn, true, true),
                    new CellReference(bottom, a.LastColumn, true, true), Owner.Owner.Book.SpreadsheetVersion).FormatAsString();
            }
        }

        private string SheetPrefix() { return "'" + Sheet.SheetName.Replace("'", "''") + "'!"; }

        /// <summary>The workbook names that refer to a block of this sheet, with that block.</summary>
        private List<KeyValuePair<IName, CellRangeAddress>> NamesOfSheet()
        {
            var list = new List<KeyValuePair<IName, CellRangeAddress>>();
            foreach (IName n in Owner.Owner.Book.GetAllNames())
            {
                string f = n.RefersToFormula;
                if (string.IsNullOrEmpty(f) || !f.Contains("!") || f.Contains("#REF!")) continue;
                string sheetName = f.Substring(0, f.LastIndexOf('!')).Trim('\'');
                if (sheetName != Sheet.SheetName) continue;
                try { list.Add(new KeyValuePair<IName, CellRangeAddress>(n, CellRangeAddress.ValueOf(f.Substring(f.LastIndexOf('!') + 1).Replace("$", "")))); }
                catch (Exception) { }
            }
            return list;
        }

        public void DeleteRow(int rowIndex) { DeleteRows(rowIndex, 1, true); }

        /// <summary>Deletes a block of cells; ShiftType.Up moves the cells below up, None just clears them.</summary>
        public void DeleteRange(int startRow, int startColumn, int endRow, int endColumn, ShiftType shiftType)
        {
            RemoveMerged(new CellRangeAddress(startRow, endRow, startColumn, endColumn));
            ClearRange(startRow, startColumn, endRow, endColumn, true);
            if (shiftType == ShiftType.Up)
            {
                int height = endRow - startRow + 1;
                for (int r = endRow + 1; r <= Sheet.LastRowNum; r++)
                    for (int c = startColumn; c <= endColumn; c++)
                    {
                        ICell from = Sheet.GetRow(r)?.GetCell(c);
                        if (from == null) continue;
                        IRow up = Sheet.GetRow(r - height) ?? Sheet.CreateRow(r - height);
                        ICell to = up.GetCell(c) ?? up.CreateCell(c);
                        to.CellStyle = from.CellStyle;
                        Cell.CopyValue(from, to);
                        from.Row.RemoveCell(from);
                    }
            }
        }

        /// <summary>Clears the values of a block of cells, keeping their formats.</summary>
        public void ClearContents(int startRow, int startColumn, int endRow, int endColumn)
        {
            ClearRange(startRow, startColumn, endRow, endColumn, false);
        }

        private void ClearRange(int startRow, int startColumn, int endRow, int endColumn, bool removeCells)
        {
            int last = Math.Min(endRow, Sheet.LastRowNum);
            for (int r = startRow; r <= last; r++)
            {
                IRow row = Sheet.GetRow(r);
                if (row == null) continue;
                foreach (ICell cell in row.Cells.ToList())
                {
                    if (cell.ColumnIndex < startColumn || cell.ColumnIndex > endColumn) continue;
                    if (removeCells) row.RemoveCell(cell); else cell.SetBlank();
                }
            }
        }

        /// <summary>Inserts an empty column before columnIndex, moving the columns at and after it right.</summary>
        public void InsertColumn(int columnIndex)
        {
            MoveColumns(columnIndex, MaxColumn, 1);
        }

        public void DeleteColumn(int columnIndex)
        {
            int maxCol = MaxColumn;
            ClearRange(0, columnIndex, Sheet.LastRowNum, columnIndex, true);
            MoveColumns(columnIndex + 1, maxCol, -1);
        }

        /// <summary>Moves the cells of columns first..last by n columns (right when n > 0), with their widths.</summary>
        private void MoveColumns(int first, int last, int n)
        {
            if (last < first) return;
            for (int r = 0; r <= Sheet.LastRowNum; r++)
            {
                IRow row = Sheet.GetRow(r);
                if (row == null) continue;
                for (int c = n > 0 ? last : first; n > 0 ? c >= first : c <= last; c += n > 0 ? -1 : 1)
                {
                    ICell from = row.GetCell(c);
                    ICell old = row.GetCell(c + n);
                    if (old != null) row.RemoveCell(old);
                    if (from == null) continue;
                    ICell to = row.CreateCell(c + n);
                    to.CellStyle = from.CellStyle;
                    Cell.CopyValue(from, to);
                    row.RemoveCell(from);
                }
            }
            for (int c = n > 0 ? last : first; n > 0 ? c >= first : c <= last; c += n > 0 ? -1 : 1)
                Sheet.SetColumnWidth(c + n, Sheet.GetColumnWidth(c));
        }

        /// <summary>Copies the cells (values and formats) and width of a column of source into column destinationIndex.</summary>
        public void CopyColumn(Cells source, int sourceIndex, int destinationIndex)
        {
            ISheet from = source.Sheet;
            for (int r = 0; r <= from.LastRowNum; r++)
            {
                ICell cell = from.GetRow(r)?.GetCell(sourceIndex);
                IRow row = Sheet.GetRow(r);
                if (cell == null)
                {
                    ICell old = row?.GetCell(destinationIndex);
                    if (old != null) row.RemoveCell(old);
                    continue;
                }
                if (row == null) row = Sheet.CreateRow(r);
                ICell to = row.GetCell(destinationIndex) ?? row.CreateCell(destinationIndex);
                to.CellStyle = source.Owner.Owner == Owner.Owner ? cell.CellStyle : Owner.Owner.Styles.Import(source.Owner.Owner, cell.CellStyle);
                Cell.CopyValue(cell, to);
            }
            Sheet.SetColumnWidth(destinationIndex, from.GetColumnWidth(sourceIndex));
        }
    }

    public class Cell
    {
        private readonly Worksheet owner;
        private readonly int row, column;

        internal Cell(Worksheet owner, int row, int column)
        {
            this.owner = owner;
            this.row = row;
            this.column = column;
        }

        public int Row { get { return row; } }
        public int Column { get { return column; } }
        public string Name { get { return CellsHelper.CellIndexToName(row, column); } }

        internal ICell Get(bool create)
        {
            IRow r = owner.Sheet.GetRow(row);
            if (r == null)
            {
                if (!create) return null;
                r = owner.Sheet.CreateRow(row);
            }
            ICell c = r.GetCell(column);
            if (c == null && create)
            {
                c = r.CreateCell(column);
                ICellStyle rowStyle = r.RowStyle ?? owner.Sheet.GetColumnStyle(column);
                if (rowStyle != null) c.CellStyle = rowStyle;
            }
            return c;
        }

        public void PutValue(object value)
        {
            ICell c = Get(true);
            if (value == null || value is DBNull) c.SetBlank();
            else if (value is string) c.SetCellValue((string)value);
            else if (value is bool) c.SetCellValue((bool)value);
            else if (value is DateTime) c.SetCellValue((DateTime)value);
            else if (value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal)
                c.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            else c.SetCellValue(value.ToString());
        }

        public void PutValue(string value) { PutValue((object)value); }
        public void PutValue(int value) { PutValue((object)value); }
        public void PutValue(double value) { PutValue((object)value); }
        public void PutValue(decimal value) { PutValue((object)value); }
        public void PutValue(bool value) { PutValue((object)value); }
        public void PutValue(DateTime value) { PutValue((object)value); }

        /// <summary>With isConverted, text that reads as a number, a boolean or a date is stored as one.</summary>
        public void PutValue(string value, bool isConverted)
        {
            if (isConverted && !string.IsNullOrEmpty(value))
            {
                double d;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { PutValue(d); return; }
                bool b;
                if (bool.TryParse(value, out b)) { PutValue(b); return; }
            }
            PutValue((object)value);
        }

        /// <summary>The value: a double, string, bool or DateTime (for date formats), or null.</summary>
        public object Value
        {
            get
            {
                ICell c = Get(false);
                if (c == null) return null;
                CellType t = c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType;
                switch (t)
                {
                    case CellType.Numeric:
                        if (DateUtil.IsCellDateFormatted(c)) return c.DateCellValue;
                        return c.NumericCellValue;
                    case CellType.String: return c.StringCellValue;
                    case CellType.Boolean: return c.BooleanCellValue;
                    default: return null;
                }
            }
            set { PutValue(value); }
        }

        public CellValueType Type
        {
            get
            {
                object v = Value;
                if (v == null) return CellValueType.IsNull;
                if (v is DateTime) return CellValueType.IsDateTime;
                if (v is double) return CellValueType.IsNumeric;
                if (v is bool) return CellValueType.IsBool;
                return CellValueType.IsString;
            }
        }

        /// <summary>The text as shown with the cell's number format.</summary>
        public string StringValue
        {
            get
            {
                ICell c = Get(false);
                if (c == null) return "";
                return new DataFormatter(CultureInfo.InvariantCulture).FormatCellValue(c,
                    c.CellType == CellType.Formula ? owner.Owner.Book.GetCreationHelper().CreateFormulaEvaluator() : null);
            }
        }

        public double DoubleValue
        {
            get
            {
                object v = Value;
                if (v is double) return (double)v;
                if (v is DateTime) return ((DateTime)v).ToOADate();
                double d;
                return v != null && double.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public int IntValue { get { return (int)DoubleValue; } }

        /// <summary>An A1 formula starting with "=".</summary>
        public string Formula
        {
            get { ICell c = Get(false); return c != null && c.CellType == CellType.Formula ? "=" + c.CellFormula : null; }
            set { Get(true).SetCellFormula(value.StartsWith("=") ? value.Substring(1) : value); }
        }

        /// <summary>A formula in R1C1 notation (RC3, R[-1]C, R2C[3]), stored as its A1 form.</summary>
        public string R1C1Formula
        {
            set { Formula = R1C1ToA1(value, row, column); }
        }

        internal static string R1C1ToA1(string formula, int row, int column)
        {
            return Regex.Replace(formula, @"(?<![A-Za-z0-9_$])R(\[-?\d+\]|\d+)?C(\[-?\d+\]|\d+)?(?![A-Za-z0-9_(])", m =>
            {
                string rs = m.Groups[1].Value, cs = m.Groups[2].Value;
                int r = rs.Length == 0 ? row : rs.StartsWith("[") ? row + int.Parse(rs.Trim('[', ']')) : int.Parse(rs) - 1;
                int c = cs.Length == 0 ? column : cs.StartsWith("[") ? column + int.Parse(cs.Trim('[', ']')) : int.Parse(cs) - 1;
                return CellReference.ConvertNumToColString(c) + (r + 1);
            });
        }

        /// <summary>The cell's format; changes made to it go straight to the cell.</summary>
        public Style Style
        {
            get
            {
                ICell c = Get(false);
                Style s = c == null ? Style.Read(owner.Owner, owner.Sheet.GetRow(row)?.RowStyle ?? owner.Sheet.GetColumnStyle(column) ?? owner.Owner.Book.GetCellStyleAt(0))
                    : Style.Read(owner.Owner, c.CellStyle);
                s.OnChanged = (st, flag) => SetStyle(st);
                return s;
            }
            // Style = null puts the cell back to the workbook's default format (the time card report does so before a date format)
            set { if (value == null) Get(true).CellStyle = owner.Owner.Book.GetCellStyleAt(0); else SetStyle(value); }
        }

        /// <summary>A detached copy of the cell's format.</summary>
        public Style GetStyle()
        {
            ICell c = Get(false);
            return Style.Read(owner.Owner, c != null ? c.CellStyle : owner.Owner.Book.GetCellStyleAt(0));
        }

        public void SetStyle(Style style)
        {
            Get(true).CellStyle = style.ToNpoi(owner.Owner);
        }

        public void SetStyle(Style style, StyleFlag flag)
        {
            ICell c = Get(true);
            c.CellStyle = Style.Read(owner.Owner, c.CellStyle).MergeFrom(style, flag).ToNpoi(owner.Owner);
        }

        public bool IsMerged
        {
            get { return owner.Sheet.MergedRegions.Any(m => m.IsInRange(row, column)); }
        }

        internal static void CopyValue(ICell from, ICell to)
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
    }

    public class Rows
    {
        private readonly Worksheet owner;

        internal Rows(Worksheet owner) { this.owner = owner; }

        public Row this[int index] { get { return new Row(owner, index); } }

        /// <summary>Rows that exist in the sheet (the last used row + 1).</summary>
        public int Count { get { return owner.Sheet.PhysicalNumberOfRows == 0 ? 0 : owner.Sheet.LastRowNum + 1; } }
    }

    public class Row
    {
        private readonly Worksheet owner;
        private readonly int index;

        internal Row(Worksheet owner, int index) { this.owner = owner; this.index = index; }

        public int Index { get { return index; } }

        private IRow Get() { return owner.Sheet.GetRow(index) ?? owner.Sheet.CreateRow(index); }

        public double Height
        {
            get { return Get().HeightInPoints; }
            set { Get().HeightInPoints = (float)value; }
        }

        public bool IsHidden
        {
            get { return Get().ZeroHeight; }
            set { Get().ZeroHeight = value; }
        }

        /// <summary>The row's format; a change made to it goes to the row and to each of its cells.</summary>
        public Style Style
        {
            get
            {
                IRow r = Get();
                Style s = Style.Read(owner.Owner, r.RowStyle ?? owner.Owner.Book.GetCellStyleAt(0));
                s.OnChanged = (st, flag) => ApplyStyle(st, flag);
                return s;
            }
        }

        /// <summary>Applies the parts of style that flag selects to the row and to each of its cells.</summary>
        public void ApplyStyle(Style style, StyleFlag flag)
        {
            IRow r = Get();
            Workbook wb = owner.Owner;
            r.RowStyle = Style.Read(wb, r.RowStyle ?? wb.Book.GetCellStyleAt(0)).MergeFrom(style, flag).ToNpoi(wb);
            foreach (ICell c in r.Cells)
                c.CellStyle = Style.Read(wb, c.CellStyle).MergeFrom(style, flag).ToNpoi(wb);
        }
    }

    public class Columns
    {
        private readonly Worksheet owner;

        internal Columns(Worksheet owner) { this.owner = owner; }

        public Column this[int index] { get { return new Column(owner, index); } }

        /// <summary>Columns in use (the last used column + 1).</summary>
        public int Count { get { return owner.Cells.MaxColumn + 1; } }
    }

    public class Column
    {
        private readonly Worksheet owner;
        private readonly int index;

        internal Column(Worksheet owner, int index) { this.owner = owner; this.index = index; }

        public int Index { get { return index; } }

        public double Width
        {
            get { return owner.Sheet.GetColumnWidth(index) / 256.0; }
            set { owner.Cells.SetColumnWidth(index, value); }
        }

        /// <summary>A copy of the column's format: as in Aspose, a change made to it takes effect only through ApplyStyle.</summary>
        public Style Style
        {
            get
            {
                return Style.Read(owner.Owner, owner.Sheet.GetColumnStyle(index) ?? owner.Owner.Book.GetCellStyleAt(0));
            }
        }

        public void ApplyStyle(Style style, StyleFlag flag)
        {
            Workbook wb = owner.Owner;
            ISheet sh = owner.Sheet;
            sh.SetDefaultColumnStyle(index, Style.Read(wb, sh.GetColumnStyle(index) ?? wb.Book.GetCellStyleAt(0)).MergeFrom(style, flag).ToNpoi(wb));
            for (int r = 0; r <= sh.LastRowNum; r++)
            {
                ICell c = sh.GetRow(r)?.GetCell(index);
                if (c != null) c.CellStyle = Style.Read(wb, c.CellStyle).MergeFrom(style, flag).ToNpoi(wb);
            }
        }
    }

    /// <summary>A block of cells; naming it makes a workbook name (names like __Table__ mark report bands).</summary>
    public class Range
    {
        private readonly Worksheet owner;

        internal Range(Worksheet owner, int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            this.owner = owner;
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            RowCount = Math.Max(1, rowCount);
            ColumnCount = Math.Max(1, columnCount);
        }

        public int FirstRow { get; private set; }
        public int FirstColumn { get; private set; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }

        public Cell this[int row, int column] { get { return new Cell(owner, FirstRow + row, FirstColumn + column); } }

        public Worksheet Worksheet { get { return owner; } }

        public string Address
        {
            get
            {
                return CellsHelper.CellIndexToName(FirstRow, FirstColumn) + ":" + CellsHelper.CellIndexToName(FirstRow + RowCount - 1, FirstColumn + ColumnCount - 1);
            }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                IWorkbook wb = owner.Owner.Book;
                IName old = wb.GetName(value);
                while (old != null && old.SheetIndex < 0) { wb.RemoveName(old); old = wb.GetName(value); }
                IName n = wb.CreateName();
                n.NameName = value;
                var area = new AreaReference(new CellReference(FirstRow, FirstColumn, true, true),
                    new CellReference(FirstRow + RowCount - 1, FirstColumn + ColumnCount - 1, true, true),
                    wb.SpreadsheetVersion);
                n.RefersToFormula = "'" + owner.Sheet.SheetName.Replace("'", "''") + "'!" + area.FormatAsString();
                name = value;
            }
        }

        public void Merge() { owner.Cells.Merge(FirstRow, FirstColumn, RowCount, ColumnCount); }

        public void UnMerge() { owner.Cells.UnMerge(FirstRow, FirstColumn, RowCount, ColumnCount); }

        public void ApplyStyle(Style style, StyleFlag flag)
        {
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++) this[r, c].SetStyle(style, flag);
        }

        public void SetStyle(Style style)
        {
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++) this[r, c].SetStyle(style);
        }

        public void PutValue(string value, bool isConverted, bool setStyle)
        {
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++) this[r, c].PutValue(value, isConverted);
        }
    }
}
