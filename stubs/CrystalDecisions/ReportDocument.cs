// Part of the plain Crystal Reports stand-in, written for this project from its callers: a report document
// that keeps what the program gives it (data source, parameter values, formula and text object texts,
// sort fields, subreports, print options) and exports a plain document of it: a title, the parameters and
// texts, then each data table as a table. The .rpt layout named in Load is not read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : Component
    {
        private readonly DataSet _data = new DataSet();
        private readonly ParameterFields _parameters = new ParameterFields();
        private readonly Dictionary<string, ReportDocument> _subreports = new Dictionary<string, ReportDocument>(StringComparer.OrdinalIgnoreCase);
        private readonly ReportDefinition _reportDefinition = new ReportDefinition();
        private readonly DataDefinition _dataDefinition;
        private readonly Database _database;
        private readonly PrintOptions _printOptions = new PrintOptions();
        private string _fileName;
        private string _name;

        public ReportDocument()
        {
            _dataDefinition = new DataDefinition(_parameters);
            _database = new Database(_data);
        }

        /// <summary>The report's name: its file name without folder and extension, or its class name.</summary>
        internal string Name
        {
            get { return _name ?? Path.GetFileNameWithoutExtension(_fileName ?? GetType().Name); }
        }

        public ReportDefinition ReportDefinition
        {
            get { return _reportDefinition; }
        }

        public DataDefinition DataDefinition
        {
            get { return _dataDefinition; }
        }

        public Database Database
        {
            get { return _database; }
        }

        public ParameterFields ParameterFields
        {
            get { return _parameters; }
        }

        public PrintOptions PrintOptions
        {
            get { return _printOptions; }
        }

        /// <summary>Names the report layout file; the stand-in keeps the name and reads no layout.</summary>
        public virtual void Load(string filename)
        {
            _fileName = filename;
        }

        public void SetDataSource(DataSet dataSet)
        {
            _data.Clear();
            _data.Tables.Clear();
            foreach (DataTable table in dataSet.Tables) _data.Tables.Add(table.Copy());
        }

        public void SetDataSource(DataTable dataTable)
        {
            _data.Clear();
            _data.Tables.Clear();
            _data.Tables.Add(dataTable.Copy());
        }

        /// <summary>Takes a DataView, or a list of objects whose public properties become the columns.</summary>
        public void SetDataSource(IEnumerable enumerable)
        {
            if (enumerable is DataView)
            {
                SetDataSource(((DataView)enumerable).ToTable());
                return;
            }
            DataTable table = new DataTable("Table");
            foreach (object item in enumerable)
            {
                if (item == null) continue;
                PropertyInfo[] properties = item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                if (table.Columns.Count == 0)
                    foreach (PropertyInfo property in properties)
                        if (property.GetIndexParameters().Length == 0)
                            table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
                DataRow row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                    row[column] = item.GetType().GetProperty(column.ColumnName).GetValue(item, null) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            SetDataSource(table);
        }

        public void SetParameterValue(string name, object val)
        {
            ParameterField field = _parameters.Get(name);
            field.CurrentValues.Clear();
            if (val is Array) foreach (object value in (Array)val) field.CurrentValues.Add(value);
            else field.CurrentValues.Add(val);
        }

        public void SetParameterValue(string name, object val, string subreport)
        {
            OpenSubreport(subreport).SetParameterValue(name, val);
        }

        /// <summary>The subreport of that name, kept with this report and exported after it.</summary>
        public ReportDocument OpenSubreport(string subreportName)
        {
            ReportDocument subreport;
            if (!_subreports.TryGetValue(subreportName, out subreport))
            {
                subreport = new ReportDocument();
                subreport._name = subreportName;
                _subreports.Add(subreportName, subreport);
            }
            return subreport;
        }

        public void Refresh()
        {
        }

        public void Close()
        {
            _data.Clear();
            _data.Tables.Clear();
            _subreports.Clear();
        }

        public Stream ExportToStream(ExportFormatType formatType)
        {
            MemoryStream stream = new MemoryStream(PlainDocument.Write(this, formatType));
            stream.Position = 0;
            return stream;
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllBytes(fileName, PlainDocument.Write(this, formatType));
        }

        public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName)
        {
            byte[] document = PlainDocument.Write(this, formatType);
            response.Clear();
            response.ContentType = PlainDocument.ContentType(formatType);
            response.AddHeader("Content-Disposition", (asAttachment ? "attachment" : "inline") + "; filename=" + attachmentName + PlainDocument.Extension(formatType));
            response.BinaryWrite(document);
            // The page renders nothing after the document, and the request ends once the page is done.
            response.Flush();
            response.SuppressContent = true;
            if (HttpContext.Current != null) HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        /// <summary>Prints the plain document's lines on the printer named in PrintOptions.</summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            List<string> lines = PlainDocument.Lines(this);
            int next = 0;
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font(FontFamily.GenericMonospace, 8))
            {
                if (!string.IsNullOrEmpty(PrintOptions.PrinterName)) document.PrinterSettings.PrinterName = PrintOptions.PrinterName;
                document.PrinterSettings.Copies = (short)Math.Max(1, nCopies);
                document.PrinterSettings.Collate = collated;
                document.DefaultPageSettings.Landscape = PrintOptions.PaperOrientation == PaperOrientation.Landscape;
                document.DocumentName = Name;
                document.PrintPage += (sender, e) =>
                {
                    float y = e.MarginBounds.Top;
                    while (next < lines.Count && y + font.Height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += font.Height;
                    }
                    e.HasMorePages = next < lines.Count;
                };
                document.Print();
            }
        }

        /// <summary>The data tables, in the order of the report's groups and sort fields.</summary>
        internal IEnumerable<DataTable> Tables()
        {
            for (int i = 0; i < _data.Tables.Count; i++)
            {
                DataTable table = _data.Tables[i];
                string sort = _dataDefinition.SortExpression(table);
                if (sort.Length > 0)
                {
                    table = table.Copy();
                    table.DefaultView.Sort = sort;
                    table = table.DefaultView.ToTable();
                }
                yield return table;
            }
        }

        internal IEnumerable<ReportDocument> Subreports()
        {
            return _subreports.Values;
        }
    }

    /// <summary>The base of the typed reports generated for each .rpt layout.</summary>
    public class ReportClass : ReportDocument
    {
        public virtual string ResourceName { get; set; }

        public virtual bool NewGenerator { get; set; }

        public virtual string FullResourceName { get; set; }
    }
}
