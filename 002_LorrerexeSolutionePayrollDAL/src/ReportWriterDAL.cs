using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// The report writer's data: one row per employee in service in the period (the user's queries
    /// applied) with the report's columns in FieldId order, the group sums and the grand total.
    /// </summary>
    public partial class ReportWriterDAL
    {
        Dictionary<string, object> param;

        /// <summary>Columns that could not be reported (Message), filled by SelectResult.</summary>
        public DataTable dtErrorLog = new DataTable("ErrorLog");

        /// <summary>The sums of the numeric columns by group (GB1..GB4), filled by SelectResult.</summary>
        public DataTable dtEMPTRAXSUM = new DataTable("EMPTRAXSUM");

        /// <summary>The sums of the numeric columns over all rows, filled by SelectResult.</summary>
        public DataTable dtGTotal = new DataTable("GTotal");

        /// <summary>
        /// Builds the Result table. An employee table's column (EMPLOYEE, EMPSERV of the period, or another
        /// table keyed by EMP_NO) is read as it stands; a P_HTRX column sums the employee's pay code (the code
        /// master's PAYCODE, else the column name, its AMT_EE or, where the code master's FIELDTYPE says so, AMT_ER; a BACKPAY
        /// group sums the group's pay codes) over PeriodFrom
        /// to Period in the report's cycles, trial runs left out. Resigned employees stay out unless
        /// IncludeResign names their leaving month (CM, PM) or year (CY, PY); rows whose sums are all zero stay
        /// out unless IncludeZero is "1". A column the code master does not hold in use goes to dtErrorLog.
        /// </summary>
        public DataTable SelectResult(Period period, ReportWriter ReportWriterObj, Query query, DataTable dtReportDtl, DataTable dtReportCodeMaster, DataTable dtDistinctTableNames, DataTable dtGroupExcludeFrom, DbConnect dbconn)
        {
            dtErrorLog = new DataTable("ErrorLog");
            dtErrorLog.Columns.Add("Message", typeof(string));

            // The report's period is the caller's: ReportWriter.Period is the heading text the report writer page
            // sets (" FOR PERIOD January 2026").
            string periodTo = period.Value.Trim();
            string periodFrom = !string.IsNullOrEmpty(ReportWriterObj.PeriodFrom) ? ReportWriterObj.PeriodFrom.Trim() : periodTo;
            DateTime monthStart = new DateTime(Convert.ToInt32(periodTo.Substring(0, 4)), Convert.ToInt32(periodTo.Substring(4, 2)), 1);

            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PERIOD", periodTo },
                { dbconn.ParamSyntax + "PERIODFROM", periodFrom },
                { dbconn.ParamSyntax + "MONTHSTART", monthStart },
                { dbconn.ParamSyntax + "MONTHEND", monthStart.AddMonths(1).AddDays(-1) },
                { dbconn.ParamSyntax + "YEARSTART", new DateTime(monthStart.Year, 1, 1) },
                { dbconn.ParamSyntax + "PREVMONTHSTART", monthStart.AddMonths(-1) },
                { dbconn.ParamSyntax + "PREVMONTHEND", monthStart.AddDays(-1) },
                { dbconn.ParamSyntax + "PREVYEARSTART", new DateTime(monthStart.Year - 1, 1, 1) },
                { dbconn.ParamSyntax + "PREVYEAREND", new DateTime(monthStart.Year - 1, 12, 31) }
            };

            string cycleIn = string.Empty;
            string[] cycles = (ReportWriterObj.Cycle ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < cycles.Length; i++)
            {
                param.Add(dbconn.ParamSyntax + "CYCLE" + i, cycles[i].Trim().Trim('\''));
                cycleIn += (i > 0 ? "," : "") + "@CYCLE" + i;
            }

            List<string> groups = new List<string>();
            foreach (DataRow row in dtGroupExcludeFrom.Rows)
                groups.Add(row["GROUP"].ToString().Trim().ToUpper());

            string columns = string.Empty;
            string joins = string.Empty;
            List<string> sumColumns = new List<string>();
            List<string> joined = new List<string> { "EMPSERV" };

            // Group-by columns come first, as GB1..GB4, from their "TABLE.COLUMN" reference.
            string[] groupBy = { ReportWriterObj.Groupby1, ReportWriterObj.Groupby2, ReportWriterObj.Groupby3, ReportWriterObj.Groupby4 };
            List<string> gbColumns = new List<string>();
            for (int i = 0; i < groupBy.Length; i++)
            {
                string[] reference = (groupBy[i] ?? string.Empty).Trim().Split('.');
                if (reference.Length != 2 || reference[1] == string.Empty) continue;
                if (!InCodeMaster(dtReportCodeMaster, reference[1]))
                {
                    dtErrorLog.Rows.Add("Group by " + groupBy[i].Trim() + " is not a column in use.");
                    continue;
                }
                joins += Join(reference[0], joined);
                columns += ", " + reference[0] + ".[" + reference[1] + "] AS GB" + (i + 1);
                gbColumns.Add("GB" + (i + 1));
            }

            DataView dvDetail = dtReportDtl.DefaultView;
            dvDetail.Sort = "FieldId";
            int trx = 0;
            foreach (DataRowView detail in dvDetail)
            {
                string table = detail["TableName"].ToString().Trim().ToUpper();
                string column = detail["ColumnName"].ToString().Trim();
                string name = column.Replace(" ", "_");
                if (table == "P_HTRX" && groups.Contains(column.ToUpper()))
                {
                    param.Add(dbconn.ParamSyntax + "TRX" + trx, column);
                    columns += ", " + TrxSum("T.AMT_EE", "T.PAYCODE IN (SELECT PAYCODE FROM BACKPAY WHERE [GROUP] = @TRX" + trx + ")", cycleIn, dbconn) + " AS [" + name + "]";
                    sumColumns.Add(name);
                    trx++;
                }
                else if (!InCodeMaster(dtReportCodeMaster, column))
                {
                    dtErrorLog.Rows.Add(table + "." + column + " is not a column in use.");
                }
                else if (table == "P_HTRX")
                {
                    DataRow[] code = dtReportCodeMaster.Select("CODE = '" + column.Replace("'", "''") + "'");
                    string paycode = code.Length > 0 && code[0]["PAYCODE"].ToString().Trim() != string.Empty ? code[0]["PAYCODE"].ToString().Trim() : column;
                    string amount = code.Length > 0 && code[0]["FIELDTYPE"].ToString().Trim().ToUpper() == "AMT_ER" ? "T.AMT_ER" : "T.AMT_EE";
                    param.Add(dbconn.ParamSyntax + "TRX" + trx, paycode);
                    columns += ", " + TrxSum(amount, "T.PAYCODE = @TRX" + trx, cycleIn, dbconn) + " AS [" + name + "]";
                    sumColumns.Add(name);
                    trx++;
                }
                else
                {
                    joins += Join(table, joined);
                    columns += ", " + table + ".[" + column + "] AS [" + name + "]";
                }
            }

            string resign = " OR (EMPLOYEE.LAST_PAYMENT_DATE BETWEEN {0} AND {1})";
            string includeResign = ReportWriterObj.IncludeResign ?? string.Empty;
            string sql = "SELECT " + columns.Substring(columns.Length > 0 ? 2 : 0) + @"
 FROM EMPLOYEE
 INNER JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @PERIOD" + joins + @"
 WHERE EMPLOYEE.EMP_NO <> ''
 AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '1900-01-01' OR EMPLOYEE.LAST_PAYMENT_DATE > @MONTHEND"
                + (includeResign.Contains("CM") ? string.Format(resign, "@MONTHSTART", "@MONTHEND") : string.Empty)
                + (includeResign.Contains("CY") ? string.Format(resign, "@YEARSTART", "@MONTHEND") : string.Empty)
                + (includeResign.Contains("PM") ? string.Format(resign, "@PREVMONTHSTART", "@PREVMONTHEND") : string.Empty)
                + (includeResign.Contains("PY") ? string.Format(resign, "@PREVYEARSTART", "@PREVYEAREND") : string.Empty)
                + ")\r\n " + query.UQuery + "\r\n " + query.XQuery;
            switch (query.WageQuery)
            {
                case "Y": sql += "\r\n AND EMPLOYEE.EMP_NO='' "; break;
                case "Q": sql += "\r\n AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + query.WQuery + ")"; break;
            }
            string orderBy = string.Empty;
            foreach (string order in new string[] { ReportWriterObj.Orderby1, ReportWriterObj.Orderby2, ReportWriterObj.Orderby3, ReportWriterObj.Orderby4 })
            {
                string[] reference = (order ?? string.Empty).Trim().Split('.');
                if (reference.Length == 2 && InCodeMaster(dtReportCodeMaster, reference[1]) && (reference[0].ToUpper() == "EMPLOYEE" || joined.Contains(reference[0].ToUpper())))
                    orderBy += ", " + reference[0] + ".[" + reference[1] + "]";
            }
            sql += "\r\n ORDER BY " + string.Join(", ", gbColumns.ToArray()) + (gbColumns.Count > 0 ? ", " : "") + (orderBy != string.Empty ? orderBy.Substring(2) + ", " : "") + "EMPLOYEE.EMP_NO";

            DataTable dtResult = new DataTable();
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dtResult, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            dtResult.TableName = "Result";

            if (ReportWriterObj.IncludeZero != "1" && sumColumns.Count > 0)
            {
                foreach (DataRow row in dtResult.Select())
                    if (sumColumns.All(c => Convert.ToDecimal(row[c]) == 0)) dtResult.Rows.Remove(row);
            }

            dtEMPTRAXSUM = Sum(dtResult, gbColumns, sumColumns, "EMPTRAXSUM");
            dtGTotal = Sum(dtResult, new List<string>(), sumColumns, "GTotal");
            return dtResult;
        }

        bool InCodeMaster(DataTable dtReportCodeMaster, string column)
        {
            return dtReportCodeMaster.Select("CODE = '" + column.Replace("'", "''") + "'").Length > 0;
        }

        /// <summary>
        /// The join of an employee table by EMP_NO, once per table (EMPLOYEE and EMPSERV of the period stand in every select).
        /// </summary>
        string Join(string table, List<string> joined)
        {
            table = table.ToUpper();
            if (table == "EMPLOYEE" || joined.Contains(table)) return string.Empty;
            joined.Add(table);
            return "\r\n LEFT JOIN " + table + " ON " + table + ".EMP_NO = EMPLOYEE.EMP_NO";
        }

        string TrxSum(string amount, string payCodeCondition, string cycleIn, DbConnect dbconn)
        {
            return "ISNULL((SELECT SUM(ISNULL(" + Query.Decrypt(amount, dbconn.IsEncrypt) + ",0)) FROM P_HTRX T WHERE T.EMPCODE = EMPLOYEE.EMP_NO AND " + payCodeCondition
                + " AND T.PERIOD >= @PERIODFROM AND T.PERIOD <= @PERIOD AND ISNULL(T.TRIAL_RUN, '') <> 'T'"
                + (cycleIn != string.Empty ? " AND T.CYCLE IN (" + cycleIn + ")" : string.Empty) + "), 0)";
        }

        DataTable Sum(DataTable dtResult, List<string> keys, List<string> sumColumns, string tableName)
        {
            DataTable dt = new DataTable(tableName);
            foreach (string key in keys) dt.Columns.Add(key, dtResult.Columns[key].DataType);
            foreach (string column in sumColumns) dt.Columns.Add(column, typeof(decimal));
            foreach (var group in dtResult.Rows.Cast<DataRow>().GroupBy(r => string.Join("\u0001", keys.Select(k => r[k].ToString()).ToArray())))
            {
                DataRow sum = dt.NewRow();
                foreach (string key in keys) sum[key] = group.First()[key];
                foreach (string column in sumColumns) sum[column] = group.Sum(r => Convert.ToDecimal(r[column]));
                dt.Rows.Add(sum);
            }
            if (keys.Count == 0 && dt.Rows.Count == 0)
            {
                DataRow sum = dt.NewRow();
                foreach (string column in sumColumns) sum[column] = 0m;
                dt.Rows.Add(sum);
            }
            return dt;
        }
    }
}
