// Replacement for the FlexCel library (FlexCel.Report.FlexCelReport), written for this project over NPOI,
// with only the members the program calls. It fills a template with the tags the program's templates use:
// <#Name> (a SetValue value), <#Table.Field>, <#Table.#RowCount>, bands named __Table__ (rows repeated once per
// record, nested bands filtered through the DataSet's relations), <#if(cond;then;else)> with trim/AND/OR/NOT and
// comparisons, <#Aggregate(sum|avg|min|max|count;Table.Field)>, <#delete row>, <#delete range(A1:B2;__)>,
// <#page break> and <#format cell(General)>. A sheet named <#Config> (dropped from the result) lists further tables
// under the titles "Table Name" and "Source Name" (then "Filter" and "Sort"): a table added by the program, or
// DISTINCT(Table, Field, ...), the field values once each, sorted, which bands nested in its band filter on; a Filter
// of DISTINCT(Field;Field) makes the same of the source table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace FlexCel.Report
{
    public class FlexCelReport : IDisposable
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, TableSource> tables = new Dictionary<string, TableSource>(StringComparer.OrdinalIgnoreCase);

        public bool AllowOverwritingFiles { get; set; }
        public bool HtmlMode { get; set; }

        public FlexCelReport() { }

        public FlexCelReport(bool allowOverwritingFiles) { AllowOverwritingFiles = allowOverwritingFiles; }

        public void Dispose() { }

        // ---------------------------------------------------------------- data

        public void SetValue(string name, object value) { values[name] = value; }

        public void ClearValues() { values.Clear(); }

        public void ClearTables() { tables.Clear(); }

        /// <summary>Adds every table of the DataSet under its own name.</summary>
        public void AddTable(DataSet dataSet)
        {
            if (dataSet == null) return;
            foreach (DataTable t in dataSet.Tables) AddTable(t.TableName, t);
        }

        public void AddTable(string name, DataTable table)
        {
            tables[name] = new TableSource(table, table.Rows.Cast<DataRow>().ToList());
        }

        /// <summary>Adds the rows of a view, in the view's order and filter.</summary>
        public void AddTable(string name, DataView view)
        {
            tables[name] = new TableSource(view.Table, view.Cast<DataRowView>().Select(v => v.Row).ToList());
        }

        /// <summary>Adds a list of objects: each public property or field is a column.</summary>
        public void AddTable<T>(string name, IEnumerable<T> list)
        {
            var table = new DataTable(name);
            var props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).ToList();
            var fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).ToList();
            foreach (var p in props) table.Columns.Add(p.Name, ColumnType(p.PropertyType));
            foreach (var f in fields) if (!table.Columns.Contains(f.Name)) table.Columns.Add(f.Name, ColumnType(f.FieldType));
            if (list != null)
                foreach (T item in list)
                {
                    DataRow row = table.NewRow();
                    foreach (var p in props) row[p.Name] = p.GetValue(item, null) ?? DBNull.Value;
                    foreach (var f in fields) row[f.Name] = f.GetValue(item) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
            AddTable(name, table);
        }

        private static Type ColumnType(Type t)
        {
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            return u.IsPrimitive || u == typeof(decimal) || u == typeof(DateTime) || u == typeof(string) || u == typeof(TimeSpan) ? u : typeof(object);
        }

        private class TableSource
        {
            public readonly DataTable Table;
            public readonly List<DataRow> Rows;
            public TableSource(DataTable table, List<DataRow> rows) { Table = table; Rows = rows; }
        }

        /// <summary>The record each enclosing band stands on.</summary>
        private class Context
        {
            public string Name;
            public TableSource Source;
            public DataRow Row;
            public Context Parent;
        }

        // ---------------------------------------------------------------- running

        /// <summary>Opens templateFile, fills it and saves the result to outFile.</summary>
        public void Run(string templateFile, string outFile)
        {
            var xls = new XlsFile(true);
            xls.Open(templateFile);
            Run(xls);
            xls.Save(outFile);
        }

        public void Run(Stream templateStream, Stream outStream)
        {
            var xls = new XlsFile(true);
            xls.Open(templateStream);
            Run(xls);
            xls.Save(outStream);
        }

        /// <summary>Fills the open workbook in place, sheet by sheet.</summary>
        public void Run(ExcelFile workbook)
        {
            IWorkbook wb = workbook.Workbook;
            int active = wb.ActiveSheetIndex;
            active -= ReadConfig(wb, active);
            for (int s = 0; s < wb.NumberOfSheets; s++)
            {
                var run = new SheetRun(this, wb, wb.GetSheetAt(s));
                run.Execute();
            }
            wb.SetActiveSheet(active);
        }

        private class Band
        {
            public string Table;
            public int First, Last;      // 0-based rows in the template
            public List<Band> Children = new List<Band>();
        }

        private class SheetRun
        {
            private readonly FlexCelReport report;
            private readonly IWorkbook wb;
            private readonly ISheet sheet;
            private readonly List<IRow> rowsToDelete = new List<IRow>();
            private readonly List<IRow> pageBreaks = new List<IRow>();
            private readonly List<KeyValuePair<IRow, int[]>> rangesToDelete = new List<KeyValuePair<IRow, int[]>>();

            public SheetRun(FlexCelReport report, IWorkbook wb, ISheet sheet)
            {
                this.report = report;
                this.wb = wb;
                this.sheet = sheet;
            }

            public void Execute()
            {
                List<Band> bands = ReadBands();
                int last = sheet.LastRowNum;
                ExpandBlock(0, last, bands, null, 0);
                foreach (var kv in rangesToDelete)
                {
                    int top = kv.Key.RowNum;
                    int[] r = kv.Value; // row count, first col, last col
                    bool wholeRows = r[1] == 0;
                    if (wholeRows) { if (!rowsToDelete.Contains(kv.Key)) rowsToDelete.Add(kv.Key); for (int i = 1; i < r[0]; i++) { IRow x = sheet.GetRow(top + i); if (x != null && !rowsToDelete.Contains(x)) rowsToDelete.Add(x); } }
                    else
                        for (int i = 0; i < r[0]; i++)
                        {
                            IRow x = sheet.GetRow(top + i);
                            if (x == null) continue;
                            for (int c = r[1]; c <= r[2]; c++) { ICell cell = x.GetCell(c); if (cell != null) x.RemoveCell(cell); }
                        }
                }
                foreach (IRow row in pageBreaks) if (!rowsToDelete.Contains(row)) sheet.SetRowBreak(row.RowNum);
                foreach (int r in rowsToDelete.Select(x => x.RowNum).Distinct().OrderByDescending(x => x))
                    ExcelFile.DeleteRows(sheet, r, 1);
            }

            /// <summary>The bands of this sheet (names __Table__), nested by containment.</summary>
            private List<Band> ReadBands()
            {
                var all = new List<Band>();
                int sheetIndex = wb.GetSheetIndex(sheet);
                foreach (IName n in wb.GetAllNames())
                {
                    string name = n.NameName;
                    if (name == null || name.Length <= 4 || !name.StartsWith("__") || !name.EndsWith("__")) continue;
                    if (n.SheetIndex >= 0 && n.SheetIndex != sheetIndex) continue;
                    string formula = n.RefersToFormula;
                    if (string.IsNullOrEmpty(formula) || formula.Contains("#REF!")) continue;
                    string sheetName = formula.Contains("!") ? formula.Substring(0, formula.LastIndexOf('!')).Trim('\'') : sheet.SheetName;
                    if (!string.Equals(sheetName, sheet.SheetName, StringComparison.OrdinalIgnoreCase)) continue;
                    CellRangeAddress area;
                    try { area = CellRangeAddress.ValueOf(formula.Substring(formula.LastIndexOf('!') + 1)); }
                    catch (Exception) { continue; }
                    int first = area.FirstRow, last = area.LastRow;
                    if (first < 0) continue;
                    all.Add(new Band { Table = name.Substring(2, name.Length - 4), First = first, Last = last });
                }
                // Larger bands first, so each band goes under the smallest band that holds it.
                all = all.OrderByDescending(b => b.Last - b.First).ThenBy(b => b.First).ToList();
                var roots = new List<Band>();
                foreach (Band b in all)
                {
                    Band parent = null;
                    foreach (Band p in all)
                    {
                        if (p == b || p.Last - p.First < b.Last - b.First) continue;
                        if (p.First <= b.First && p.Last >= b.Last && (p.Last - p.First > b.Last - b.First || all.IndexOf(p) < all.IndexOf(b)))
                            if (parent == null || parent.Last - parent.First > p.Last - p.First) parent = p;
                    }
                    if (parent == null) roots.Add(b); else parent.Children.Add(b);
                }
                return roots;
            }

            /// <summary>
            /// Fills rows first..last: expands the bands inside it (bottom up, so rows above keep their place),
            /// then replaces the tags in the rows that are left. offset is how far the block moved from the
            /// template rows the bands were read at. Returns the block's last row after expanding.
            /// </summary>
            private int ExpandBlock(int first, int last, List<Band> bands, Context ctx, int offset)
            {
                foreach (Band band in bands.OrderByDescending(b => b.First))
                {
                    int a = band.First + offset, b = band.Last + offset, h = b - a + 1;
                    TableSource src = report.GetTable(band.Table);
                    List<DataRow> rows = report.RowsFor(band.Table, src, ctx);
                    if (rows.Count == 0)
                    {
                        ExcelFile.DeleteRows(sheet, a, h);
                        last -= h;
                        continue;
                    }
                    int extra = (rows.Count - 1) * h;
                    if (extra > 0)
                    {
                        if (b + 1 <= sheet.LastRowNum) sheet.ShiftRows(b + 1, sheet.LastRowNum, extra, true, false);
                        for (int k = 1; k < rows.Count; k++)
                            for (int i = 0; i < h; i++)
                                ExcelFile.CopyRow(sheet, a + i, a + k * h + i, 0, int.MaxValue - 1, 0);
                    }
                    int grown = 0;
                    for (int k = rows.Count - 1; k >= 0; k--)
                    {
                        var c = new Context { Name = band.Table, Source = src, Row = rows[k], Parent = ctx };
                        int top = a + k * h;
                        int newLast = ExpandBlock(top, top + h - 1, band.Children, c, top - band.First);
                        grown += newLast - (top + h - 1);
                    }
                    last += extra + grown;
                }
                for (int r = first; r <= last; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell cell in row.Cells.ToList())
                    {
                        if (cell.CellType != CellType.String) continue;
                        string text = cell.StringCellValue;
                        if (text == null || text.IndexOf("<#", StringComparison.Ordinal) < 0) continue;
                        FillCell(cell, text, ctx);
                    }
                }
                return last;
            }

            private void FillCell(ICell cell, string text, Context ctx)
            {
                var eval = new Evaluator(report, ctx);
                object value = eval.EvalTemplate(text);
                foreach (string action in eval.Actions)
                {
                    if (action == "delete row") rowsToDelete.Add(cell.Row);
                    else if (action == "page break") pageBreaks.Add(cell.Row);
                    else if (action.StartsWith("format cell:"))
                    {
                        string fmt = action.Substring(12);
                        if (fmt.Equals("General", StringComparison.OrdinalIgnoreCase))
                        {
                            TFlxFormat f = ExcelFile.ReadStyle(wb, cell.CellStyle);
                            f.Format = "";
                            cell.CellStyle = ExcelFile.StyleFor(wb, f);
                        }
                    }
                    else if (action.StartsWith("delete range:"))
                    {
                        var area = CellRangeAddress.ValueOf(action.Substring(13));
                        IRow top = sheet.GetRow(area.FirstRow) ?? sheet.CreateRow(area.FirstRow);
                        bool wholeRows = area.FirstColumn <= 0 || area.FirstColumn == -1;
                        rangesToDelete.Add(new KeyValuePair<IRow, int[]>(top, new[] { area.LastRow - area.FirstRow + 1, wholeRows ? 0 : area.FirstColumn, area.LastColumn }));
                    }
                }
                if (value == null || value is DBNull) cell.SetBlank();
                else if (value is string) cell.SetCellValue((string)value);
                else if (value is bool) cell.SetCellValue((bool)value);
                else if (value is DateTime)
                {
                    cell.SetCellValue((DateTime)value);
                    if (!DateUtil.IsADateFormat(cell.CellStyle.DataFormat, cell.CellStyle.GetDataFormatString()))
                    {
                        TFlxFormat f = ExcelFile.ReadStyle(wb, cell.CellStyle);
                        f.Format = "dd/MM/yyyy";
                        cell.CellStyle = ExcelFile.StyleFor(wb, f);
                    }
                }
                else if (ExcelFile.IsNumber(value)) cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                else cell.SetCellValue(value.ToString());
            }
        }

        private TableSource GetTable(string name)
        {
            TableSource src;
            if (!tables.TryGetValue(name, out src)) throw new FlexCelException("Table \"" + name + "\" was not added to the report.");
            return src;
        }

        /// <summary>The records of a table under the enclosing bands: filtered by each DataSet relation from an enclosing table.</summary>
        private List<DataRow> RowsFor(string name, TableSource src, Context ctx)
        {
            for (Context c = ctx; c != null; c = c.Parent)
                if (string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) return new List<DataRow> { c.Row };
            IEnumerable<DataRow> rows = src.Rows;
            DataSet ds = src.Table.DataSet;
            if (ds != null)
                for (Context c = ctx; c != null; c = c.Parent)
                    foreach (DataRelation rel in ds.Relations)
                    {
                        if (rel.ParentTable != c.Source.Table || rel.ChildTable != src.Table) continue;
                        DataRow parent = c.Row;
                        DataColumn[] pc = rel.ParentColumns, cc = rel.ChildColumns;
                        rows = rows.Where(r => Enumerable.Range(0, pc.Length).All(i => Equals(parent[pc[i]], r[cc[i]]))).ToList();
                    }
            // A DISTINCT table of the config sheet is the master of the tables that hold all its fields.
            for (Context c = ctx; c != null; c = c.Parent)
            {
                string[] keys;
                if (!distinctKeys.TryGetValue(c.Name, out keys) || !keys.All(k => src.Table.Columns.Contains(k))) continue;
                DataRow parent = c.Row;
                rows = rows.Where(r => keys.All(k => Convert.ToString(parent[k]) == Convert.ToString(r[k]))).ToList();
            }
            return rows.ToList();
        }

        // ---------------------------------------------------------------- config sheet

        /// <summary>The fields of each table the config sheet makes with DISTINCT.</summary>
        private readonly Dictionary<string, string[]> distinctKeys = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds the tables the <#Config> sheet lists and removes that sheet; returns how many sheets before
        /// the active one were removed.</summary>
        private int ReadConfig(IWorkbook wb, int active)
        {
            int removedBefore = 0;
            for (int s = wb.NumberOfSheets - 1; s >= 0; s--)
            {
                ISheet sheet = wb.GetSheetAt(s);
                if (!string.Equals(sheet.SheetName, "<#Config>", StringComparison.OrdinalIgnoreCase)) continue;
                ICell title = null;
                foreach (IRow row in sheet)
                {
                    title = row.Cells.FirstOrDefault(c => c.CellType == CellType.String && string.Equals(c.StringCellValue.Trim(), "Table Name", StringComparison.OrdinalIgnoreCase));
                    if (title != null) break;
                }
                for (int r = title == null ? int.MaxValue : title.RowIndex + 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    Func<int, string> text = i => row == null || row.GetCell(title.ColumnIndex + i) == null ? "" : row.GetCell(title.ColumnIndex + i).ToString().Trim();
                    if (text(0) == "") break;
                    AddConfigTable(text(0), text(1), text(2), text(3));
                }
                wb.RemoveSheetAt(s);
                if (s < active) removedBefore++;
            }
            return removedBefore;
        }

        private void AddConfigTable(string name, string source, string filter, string sort)
        {
            string[] keys = null;
            if (source.StartsWith("DISTINCT(", StringComparison.OrdinalIgnoreCase) && source.EndsWith(")"))
            {
                string[] args = source.Substring(9, source.Length - 10).Split(',').Select(a => a.Trim()).ToArray();
                source = args[0];
                keys = args.Skip(1).ToArray();
            }
            // DISTINCT(Field;Field) as the filter: the source's rows with those fields once each
            if (filter.StartsWith("DISTINCT(", StringComparison.OrdinalIgnoreCase) && filter.EndsWith(")"))
            {
                keys = filter.Substring(9, filter.Length - 10).Split(';', ',').Select(a => a.Trim()).ToArray();
                filter = "";
            }
            TableSource src = GetTable(source);
            DataTable table = src.Table.Clone();
            foreach (DataRow row in src.Rows) table.ImportRow(row);
            DataView view = new DataView(table, filter, keys != null && sort == "" ? string.Join(",", keys) : sort, DataViewRowState.CurrentRows);
            DataTable result = keys != null ? view.ToTable(name, true, keys) : view.ToTable(name);
            tables[name] = new TableSource(result, result.Rows.Cast<DataRow>().ToList());
            if (keys != null) distinctKeys[name] = keys;
        }

        /// <summary>The enclosing bands less those of one table.</summary>
        private static Context Without(Context ctx, string table)
        {
            if (ctx == null) return null;
            Context parent = Without(ctx.Parent, table);
            if (string.Equals(ctx.Name, table, StringComparison.OrdinalIgnoreCase)) return parent;
            return new Context { Name = ctx.Name, Source = ctx.Source, Row = ctx.Row, Parent = parent };
        }

        // ---------------------------------------------------------------- tags and expressions

        private class Evaluator
        {
            private readonly FlexCelReport report;
            private readonly Context ctx;
            public readonly List<string> Actions = new List<string>();

            public Evaluator(FlexCelReport report, Context ctx) { this.report = report; this.ctx = ctx; }

            /// <summary>Text with tags: a lone tag keeps its value's type, anything else becomes text.</summary>
            public object EvalTemplate(string text)
            {
                var parts = new List<object>();
                int i = 0;
                var literal = new StringBuilder();
                while (i < text.Length)
                {
                    if (i + 1 < text.Length && text[i] == '<' && text[i + 1] == '#')
                    {
                        int end = FindTagEnd(text, i);
                        if (end < 0) { literal.Append(text.Substring(i)); break; }
                        if (literal.Length > 0) { parts.Add(literal.ToString()); literal.Clear(); }
                        parts.Add(new TagValue(EvalTag(text.Substring(i + 2, end - i - 2))));
                        i = end + 1;
                    }
                    else literal.Append(text[i++]);
                }
                if (literal.Length > 0) parts.Add(literal.ToString());
                var tags = parts.OfType<TagValue>().ToList();
                if (parts.Count == 1 && tags.Count == 1) return tags[0].Value;
                // Parts that only carry an action (delete row, page break, ...) add no text.
                var nonEmpty = parts.Where(p => !(p is TagValue) || ((TagValue)p).Value != null).ToList();
                if (nonEmpty.Count == 1 && nonEmpty[0] is TagValue) return ((TagValue)nonEmpty[0]).Value;
                var sb = new StringBuilder();
                foreach (object p in parts) sb.Append(p is TagValue ? ToText(((TagValue)p).Value) : (string)p);
                return sb.ToString();
            }

            private class TagValue
            {
                public readonly object Value;
                public TagValue(object v) { Value = v; }
            }

            /// <summary>Index of the '>' that closes the tag opening at start, skipping nested tags, quotes and parentheses.</summary>
            private static int FindTagEnd(string text, int start)
            {
                int depth = 0;
                bool quoted = false;
                for (int i = start + 2; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (quoted) { if (ch == '"') quoted = false; continue; }
                    if (ch == '"') quoted = true;
                    else if (ch == '<' && i + 1 < text.Length && text[i + 1] == '#')
                    {
                        int e = FindTagEnd(text, i);
                        if (e < 0) return -1;
                        i = e;
                    }
                    else if (ch == '(') depth++;
                    else if (ch == ')') depth--;
                    else if (ch == '>' && depth <= 0) return i;
                }
                return -1;
            }

            private object EvalTag(string inner)
            {
                string tag = inner.Trim();
                string lower = tag.ToLowerInvariant();
                if (lower == "delete row") { Actions.Add("delete row"); return null; }
                if (lower == "page break") { Actions.Add("page break"); return null; }
                int paren = tag.IndexOf('(');
                if (paren > 0 && tag.EndsWith(")"))
                {
                    string fn = tag.Substring(0, paren).Trim().ToLowerInvariant();
                    string argText = tag.Substring(paren + 1, tag.Length - paren - 2);
                    List<string> args = SplitArgs(argText, ';');
                    switch (fn)
                    {
                        case "if":
                            {
                                bool cond = Truth(new Expression(this, args[0]).Parse());
                                string branch = cond ? (args.Count > 1 ? args[1] : "") : (args.Count > 2 ? args[2] : "");
                                return EvalBranch(branch);
                            }
                        case "aggregate":
                            return Aggregate(args[0].Trim().ToLowerInvariant(), args.Count > 1 ? args[1].Trim() : "");
                        case "delete range":
                            Actions.Add("delete range:" + args[0].Trim());
                            return null;
                        case "format cell":
                        case "format row":
                            Actions.Add("format cell:" + args[0].Trim());
                            return null;
                        case "evaluate":
                            return new Expression(this, args[0]).Parse();
                    }
                    throw new FlexCelException("Unknown tag <#" + inner + ">.");
                }
                return Lookup(tag);
            }

            private object EvalBranch(string branch)
            {
                string b = branch.Trim();
                if (b.Length == 0) return "";
                if (b.StartsWith("\"") && b.EndsWith("\"") && b.Length >= 2 && b.IndexOf('"', 1) == b.Length - 1)
                    return b.Substring(1, b.Length - 2);
                return EvalTemplate(branch);
            }

            /// <summary>A value, a Table.Field or a Table.#RowCount.</summary>
            public object Lookup(string name)
            {
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    string table = name.Substring(0, dot).Trim(), field = name.Substring(dot + 1).Trim();
                    TableSource src;
                    if (report.tables.TryGetValue(table, out src))
                    {
                        List<DataRow> rows = report.RowsFor(table, src, ctx);
                        if (field.Equals("#RowCount", StringComparison.OrdinalIgnoreCase)) return rows.Count;
                        if (!src.Table.Columns.Contains(field))
                            throw new FlexCelException("Column \"" + field + "\" is not in table \"" + table + "\".");
                        if (rows.Count == 0) return null;
                        object v = rows[0][field];
                        return v is DBNull ? null : v;
                    }
                }
                object value;
                if (report.values.TryGetValue(name, out value)) return value is DBNull ? null : value;
                throw new FlexCelException("Undefined value or table in tag <#" + name + ">.");
            }

            private object Aggregate(string fn, string field)
            {
                int dot = field.IndexOf('.');
                if (dot <= 0) throw new FlexCelException("Aggregate needs Table.Field: " + field);
                string table = field.Substring(0, dot).Trim(), col = field.Substring(dot + 1).Trim();
                TableSource src = report.GetTable(table);
                // Aggregates run over every record of the table under the enclosing bands, not only the current one.
                List<DataRow> rows = report.RowsFor(table, src, Without(ctx, table));
                var nums = rows.Select(r => r[col]).Where(v => !(v is DBNull) && v != null).Select(v => ToNumber(v)).ToList();
                switch (fn)
                {
                    case "sum": return nums.Sum();
                    case "avg":
                    case "average": return nums.Count == 0 ? 0d : nums.Average();
                    case "max": return nums.Count == 0 ? 0d : nums.Max();
                    case "min": return nums.Count == 0 ? 0d : nums.Min();
                    case "count": return (double)nums.Count;
                }
                throw new FlexCelException("Unknown aggregate function " + fn + ".");
            }

            public static List<string> SplitArgs(string text, char separator)
            {
                var list = new List<string>();
                int depth = 0, start = 0;
                bool quoted = false;
                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (quoted) { if (ch == '"') quoted = false; continue; }
                    if (ch == '"') quoted = true;
                    else if (ch == '<' && i + 1 < text.Length && text[i + 1] == '#')
                    {
                        int e = FindTagEnd(text, i);
                        if (e < 0) break;
                        i = e;
                    }
                    else if (ch == '(') depth++;
                    else if (ch == ')') depth--;
                    else if (ch == separator && depth == 0) { list.Add(text.Substring(start, i - start)); start = i + 1; }
                }
                list.Add(text.Substring(start));
                return list;
            }

            /// <summary>An Excel-like expression: literals, tags, comparisons, &amp;, + - * / and TRIM/AND/OR/NOT/LEN/UPPER/LOWER.</summary>
            private class Expression
            {
                private readonly Evaluator ev;
                private readonly string s;
                private int pos;

                public Expression(Evaluator ev, string s) { this.ev = ev; this.s = s; }

                public object Parse()
                {
                    object v = Comparison();
                    SkipWs();
                    if (pos < s.Length) throw new FlexCelException("Can't read expression: " + s);
                    return v;
                }

                private void SkipWs() { while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++; }

                private bool Take(string op)
                {
                    SkipWs();
                    if (string.CompareOrdinal(s, pos, op, 0, op.Length) == 0) { pos += op.Length; return true; }
                    return false;
                }

                private object Comparison()
                {
                    object left = Concat();
                    foreach (string op in new[] { "<>", "<=", ">=", "=", "<", ">" })
                    {
                        SkipWs();
                        if (op == "<" && pos + 1 < s.Length && s[pos] == '<' && s[pos + 1] == '#') continue;
                        if (Take(op)) return Compare(left, Concat(), op);
                    }
                    return left;
                }

                private object Concat()
                {
                    object left = Additive();
                    while (Take("&")) left = ToText(left) + ToText(Additive());
                    return left;
                }

                private object Additive()
                {
                    object left = Term();
                    while (true)
                    {
                        if (Take("+")) left = ToNumber(left) + ToNumber(Term());
                        else if (Take("-")) left = ToNumber(left) - ToNumber(Term());
                        else return left;
                    }
                }

                private object Term()
                {
                    object left = Unary();
                    while (true)
                    {
                        if (Take("*")) left = ToNumber(left) * ToNumber(Unary());
                        else if (Take("/")) left = ToNumber(left) / ToNumber(Unary());
                        else return left;
                    }
                }

                private object Unary()
                {
                    if (Take("-")) return -ToNumber(Unary());
                    return Primary();
                }

                private object Primary()
                {
                    SkipWs();
                    if (pos >= s.Length) return "";
                    char ch = s[pos];
                    if (ch == '(')
                    {
                        pos++;
                        object v = Comparison();
                        Take(")");
                        return v;
                    }
                    if (ch == '"')
                    {
                        var sb = new StringBuilder();
                        pos++;
                        while (pos < s.Length)
                        {
                            if (s[pos] == '"' && pos + 1 < s.Length && s[pos + 1] == '"') { sb.Append('"'); pos += 2; }
                            else if (s[pos] == '"') { pos++; break; }
                            else sb.Append(s[pos++]);
                        }
                        return sb.ToString();
                    }
                    if (ch == '<' && pos + 1 < s.Length && s[pos + 1] == '#')
                    {
                        int end = FindTagEnd(s, pos);
                        if (end < 0) throw new FlexCelException("Unclosed tag in: " + s);
                        object v = ev.EvalTag(s.Substring(pos + 2, end - pos - 2));
                        pos = end + 1;
                        return v;
                    }
                    if (char.IsDigit(ch) || ch == '.')
                    {
                        int start = pos;
                        while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.')) pos++;
                        return double.Parse(s.Substring(start, pos - start), CultureInfo.InvariantCulture);
                    }
                    if (char.IsLetter(ch) || ch == '_')
                    {
                        int start = pos;
                        while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '_' || s[pos] == '.')) pos++;
                        string name = s.Substring(start, pos - start);
                        SkipWs();
                        if (pos < s.Length && s[pos] == '(')
                        {
                            pos++;
                            var args = new List<object>();
                            SkipWs();
                            if (!Take(")"))
                            {
                                do { args.Add(Comparison()); } while (Take(",") || Take(";"));
                                Take(")");
                            }
                            return Call(name.ToLowerInvariant(), args);
                        }
                        if (name.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) return true;
                        if (name.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return false;
                        return ev.Lookup(name);
                    }
                    throw new FlexCelException("Can't read expression: " + s);
                }

                private static object Call(string fn, List<object> args)
                {
                    switch (fn)
                    {
                        case "trim": return ToText(args[0]).Trim();
                        case "and": return args.All(Truth);
                        case "or": return args.Any(Truth);
                        case "not": return !Truth(args[0]);
                        case "len": return (double)ToText(args[0]).Length;
                        case "upper": return ToText(args[0]).ToUpperInvariant();
                        case "lower": return ToText(args[0]).ToLowerInvariant();
                        case "value": return ToNumber(args[0]);
                        case "if": return Truth(args[0]) ? (args.Count > 1 ? args[1] : true) : (args.Count > 2 ? args[2] : false);
                    }
                    throw new FlexCelException("Unknown function " + fn + ".");
                }

                private static object Compare(object a, object b, string op)
                {
                    int c;
                    double x, y;
                    if (TryNumber(a, out x) && TryNumber(b, out y)) c = x.CompareTo(y);
                    else c = string.Compare(ToText(a), ToText(b), StringComparison.OrdinalIgnoreCase);
                    switch (op)
                    {
                        case "=": return c == 0;
                        case "<>": return c != 0;
                        case "<": return c < 0;
                        case ">": return c > 0;
                        case "<=": return c <= 0;
                        default: return c >= 0;
                    }
                }
            }

            private static bool TryNumber(object v, out double d)
            {
                d = 0;
                if (v == null || v is DBNull) return false;
                if (ExcelFile.IsNumber(v)) { d = Convert.ToDouble(v, CultureInfo.InvariantCulture); return true; }
                if (v is string) return double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                return false;
            }

            private static double ToNumber(object v)
            {
                double d;
                if (TryNumber(v, out d)) return d;
                if (v is bool) return (bool)v ? 1 : 0;
                if (v is DateTime) return ((DateTime)v).ToOADate();
                return 0;
            }

            private static bool Truth(object v)
            {
                if (v is bool) return (bool)v;
                double d;
                if (TryNumber(v, out d)) return d != 0;
                return !string.IsNullOrEmpty(ToText(v));
            }

            private static string ToText(object v)
            {
                if (v == null || v is DBNull) return "";
                if (v is double) return ((double)v).ToString(CultureInfo.InvariantCulture);
                if (v is decimal) return ((decimal)v).ToString(CultureInfo.InvariantCulture);
                if (v is DateTime) return ((DateTime)v).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                return Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }
    }

}
