using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Reads an uploaded CSV/text file through its import template (THeader/TDetail) into a table
    /// named after the template's target table, as ExcelBAL does for workbooks.
    /// </summary>
    public partial class CSVBAL : BaseBAL
    {
        public CSVBAL() { }

        public CSVBAL(DbConnect dbconnect) : base(dbconnect)
        {
            this.dbconnect = dbconnect;
        }

        /// <summary>
        /// Returns 1 when the file gave rows, else 0. ds holds one table named exporttablename with
        /// the template's column names (captions: their column types); dtHeader lists the expected
        /// file headings (EXCEL_HEADER) and count the rows read.
        /// </summary>
        public int ProcessCSVFileTable(PDetail pdetail, ref DataSet ds, ref string exporttablename, ref int count, ref DataTable dtHeader, AccessToken accesstoken)
        {
            DataTable dt = ReadTemplateFile(pdetail, pdetail.TCondition.Value.ToUpper().Contains("HEADER"), ref exporttablename, ref dtHeader);
            ds = new DataSet();
            ds.Tables.Add(dt);
            count = dt.Rows.Count;
            return dt.Rows.Count > 0 ? 1 : 0;
        }

        /// <summary>
        /// The GnuPG import: the file's rows go to dt only (the caller keeps them in dsGnuPG);
        /// countGnuPG counts the files read.
        /// </summary>
        public int ProcessCSVFileTable(PDetail pdetail, ref DataTable dt, ref string exporttablename, ref int count, ref int countGnuPG, AccessToken accesstoken, ref DataSet dsGnuPG, ref string Validationlog)
        {
            DataTable dtHeader = new DataTable();
            dt = ReadTemplateFile(pdetail, pdetail.TCondition.Value.ToUpper().Contains("HEADER"), ref exporttablename, ref dtHeader);
            count = dt.Rows.Count;
            countGnuPG++;
            return dt.Rows.Count > 0 ? 1 : 0;
        }

        /// <summary>
        /// The file's rows under the template's columns: taken by heading when byHeading (the first
        /// line holds the external column names), else by their order in the template. The
        /// delimiter is the first character after the first double quote of the condition value
        /// (a comma without one).
        /// </summary>
        public DataTable ReadTemplateFile(PDetail pdetail, bool byHeading, ref string exporttablename, ref DataTable dtHeader)
        {
            THeader theader = pdetail.TCondition.THeader;
            DataTable dtTDetail = new TDetailDAL().Load(theader, dbconnect);
            dtHeader = new DataView(dtTDetail).ToTable("EXCEL_HEADER", false, new[] { "TDExternalColumnName" });
            char delimiter = pdetail.TCondition.Value.Contains("\"") ? pdetail.TCondition.Value.Split('"')[1].Substring(0, 1)[0] : ',';

            DataTable dt = new DataTable();
            List<string> external = new List<string>();
            foreach (DataRow td in dtTDetail.Rows)
            {
                if (exporttablename == null || exporttablename == string.Empty) exporttablename = td["TDTableName"].ToString().Trim().ToUpper();
                string column = td["TDColumnName"].ToString().Trim().ToUpper();
                if (column == string.Empty || dt.Columns.Contains(column)) continue;
                dt.Columns.Add(column, typeof(string)).Caption = td["TDColumnType"].ToString().Trim().ToLower();
                external.Add(td["TDExternalColumnName"].ToString().Trim().ToUpper());
            }
            dt.TableName = exporttablename;

            string[] lines = File.ReadAllLines(pdetail.PHeader.PHFileName);
            int[] position = new int[dt.Columns.Count];
            for (int c = 0; c < position.Length; c++) position[c] = c;
            int first = 0;
            if (byHeading && lines.Length > 0)
            {
                List<string> headings = SplitLine(lines[0], delimiter);
                for (int c = 0; c < position.Length; c++) position[c] = headings.FindIndex(h => h.Trim().ToUpper() == external[c]);
                first = 1;
            }
            for (int l = first; l < lines.Length; l++)
            {
                if (lines[l].Trim() == string.Empty) continue;
                List<string> fields = SplitLine(lines[l], delimiter);
                DataRow dr = dt.NewRow();
                for (int c = 0; c < position.Length; c++)
                {
                    string value = position[c] >= 0 && position[c] < fields.Count ? fields[position[c]].Trim() : string.Empty;
                    dr[c] = pdetail.PHeader.ToUpper ? value.ToUpper() : value;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// One line's fields; a field in double quotes may hold the delimiter and doubled quotes.
        /// </summary>
        private static List<string> SplitLine(string line, char delimiter)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else field.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == delimiter) { fields.Add(field.ToString()); field.Clear(); }
                else field.Append(ch);
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
