using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The text side of CSVBAL that PDetailBAL's template runs use: a table as delimited text, the
    /// text written to the export file, and the delimited text import.
    /// </summary>
    public partial class CSVBAL
    {
        /// <summary>
        /// The table as delimited lines: the delimiter is textqualifier (a comma when none, a space
        /// when isSpace); transposecolumn 'T' puts the column names first. A value holding the
        /// delimiter or a double quote is quoted.
        /// </summary>
        public string preparedata(DataTable dt, char textqualifier, string customizeCompany, char transposecolumn, AccessToken accesstoken)
        {
            return preparedata(dt, textqualifier, customizeCompany, transposecolumn, accesstoken, null, false);
        }

        public string preparedata(DataTable dt, char textqualifier, string customizeCompany, char transposecolumn, AccessToken accesstoken, PDetail pdetail, bool isSpace)
        {
            char delimiter = isSpace ? ' ' : textqualifier == '\0' ? ',' : textqualifier;
            StringBuilder sb = new StringBuilder();
            if (transposecolumn == 'T')
                sb.AppendLine(string.Join(delimiter.ToString(), dt.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName, delimiter)).ToArray()));
            foreach (DataRow dr in dt.Rows)
                sb.AppendLine(string.Join(delimiter.ToString(), dr.ItemArray.Select(v => Quote(v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd") : Convert.ToString(v).Trim(), delimiter)).ToArray()));
            return sb.ToString();
        }

        private static string Quote(string value, char delimiter)
        {
            return value.IndexOf(delimiter) >= 0 || value.Contains("\"") ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        /// <summary>
        /// Writes content to filename (in folder when given; "[yyyymmdd]" becomes today's date),
        /// appending when merge; returns the line for the run's log.
        /// </summary>
        public string WriteToFile(string content, string filename, string folder, string customizeCompany)
        {
            return WriteToFile(content, filename, folder, customizeCompany, false);
        }

        public string WriteToFile(string content, string filename, string folder, string customizeCompany, bool merge)
        {
            string file = filename.Replace("[yyyymmdd]", DateTime.Now.ToString("yyyyMMdd"));
            if (!string.IsNullOrEmpty(folder))
                file = Path.Combine(folder, file);
            try
            {
                string directory = Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                if (merge)
                    File.AppendAllText(file, content);
                else
                    File.WriteAllText(file, content);
                return "File Created: " + file;
            }
            catch (Exception ex)
            {
                return "Fail to create file " + file + ": " + ex.Message;
            }
        }

        /// <summary>
        /// The delimited text import: the file's lines under the template's columns by their order
        /// (by heading when the condition names HEADER); 1 when it gave rows, else 0.
        /// </summary>
        public int ProcessTextImport(PDetail pdetail, ref DataSet ds, ref string exporttablename, ref int count, AccessToken accesstoken)
        {
            DataTable dtHeader = new DataTable();
            return ProcessCSVFileTable(pdetail, ref ds, ref exporttablename, ref count, ref dtHeader, accesstoken);
        }
    }
}
