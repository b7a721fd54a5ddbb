/*
 * Builds one T-SQL batch for a report-writer query. The batch reads a table variable @TEMP, and in
 * some cases @EMPALW, that the generated text uses but never declares. BuildSql walks the report's
 * column rows and sorts each into a plain column, a masked column or an aggregated measure. It
 * grows parallel pieces in step: a @TEMP2 declaration, an INSERT column list, a select list with
 * zero placeholders, final SELECT terms, pay codes and period filters. It then emits one INSERT
 * per measure, one all-zero INSERT and a grouped, ordered SELECT over @TEMP2. EscapeSqlLiteral and
 * EscapeSqlLiteralList double single quotes in values placed inside SQL literals.
 */
using System;
using System.Web;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore;
using Lorrerex.Misc;
using DataAccess;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Returns an empty string unless isPHtrxColInclude is set; otherwise it returns the whole
        /// batch text. The ORDER BY comes from the session keys sOrderby1 to sOrderby4, which must
        /// all be set because ToString is called on each value. sqlCTable only changes through the
        /// HideWage call. WQuery is written verbatim inside IN (...), so it must already be a SQL
        /// list or subquery. DbConn must already hold a dtBACKPAYGROUP table. When declTemp2Cols is
        /// non-empty, it must define every column key, GB key and TOTAL_BONUS key used here, or its
        /// indexer throws.
        /// </summary>
        public string BuildSql(bool isPHtrxColInclude, DbConnect DbConn, DataTable dtColumnTable, ReportWriterProfileItem itemReportWriter, DataTable dtREPORTCODE_M, Dictionary<string, string> declTemp2Cols, string sHideWage, string WQuery, bool isTOTAL_BONUS, string mPeriodFrom, string mPeriodTo, string mCycle, string sGroupBy1, string sGroupBy2, string sGroupBy3, string sGroupBy4, string sFirstTable, string sSecondTable, string sThirdTable, string sForthTable, string sFirstColumn, string sSecondColumn, string sThirdColumn, string sForthColumn, ref string sqlCTable)
        {
            if (isPHtrxColInclude)
            {
                // Holds the finished batch. It stays empty until the end, where either the
                // declare-insert-select text or the bare SELECT is appended.
                string bsql1 = string.Empty;
                // Each new column appends its definition and then ", ", and the insert list gets
                // "[key], " the same way. The trailing separators are cut off near the end. When
                // declTemp2Cols is empty, no definitions are added at all.
                string declTempFieldsString = "Declare @TEMP2 as Table ( ";
                string insertTempFieldsString = "Insert Into @TEMP2 ( ";
                // Maps each column key (the name with spaces turned into underscores) to the
                // expression that fills the column in its own INSERT. It also guards against
                // duplicates: every branch checks ContainsKey first, so when two report rows
                // reduce to the same key, only the first row's handling is kept. Its enumeration
                // order drives the per-measure INSERT loop at the end.
                Dictionary<string, string> colsFull = new Dictionary<string, string>();
                // Maps a column key to the pay code from RetrieveReportCodePaycode. A key found
                // here adds a PAYCODE test to that column's INSERT.
                Dictionary<string, string> reportCodes = new Dictionary<string, string>();
                // Marks which keys are measures that get their own INSERT into @TEMP2. Keys marked
                // false only appear through the final all-zero INSERT.
                Dictionary<string, bool> isSum = new Dictionary<string, bool>();
                // These are the fixed parts shared by every INSERT's SELECT: DISTINCT rows from
                // @TEMP aliased TEMP, and the WHERE keyword that the match conditions are appended
                // to.
                string bsql2a = "SELECT DISTINCT ";
                string bsql2aD = "FROM ( SELECT * FROM @TEMP ) AS TEMP ";
                string bsql2b = "WHERE ";
                // bsql3 is the final SELECT list over @TEMP2, bsql3a the chain of column match
                // conditions for the WHERE, bsql3b the GROUP BY text, and bsql3c its trimmed copy.
                string bsql3 = string.Empty;
                string bsql3a = string.Empty;
                string bsql3b = string.Empty;
                string bsql3c = string.Empty;
                // s receives the ORDER BY clause. sPrior, sCurrent and sCycle hold the current
                // row's period range and cycle, and sPriorWhere holds the filter built from them.
                string s = string.Empty;
                string sPrior = string.Empty;
                string sCurrent = string.Empty;
                string sCycle = string.Empty;
                string sPriorWhere = string.Empty;
                string sMFlag = string.Empty;
                // The INSERT select list. Plain columns appear by name and each measure as the
                // placeholder "0 AS [key]"; each per-measure INSERT swaps exactly one placeholder
                // for the real expression.
                StringBuilder bsqlCol = new StringBuilder();
                // Maps a column key to the period and cycle filter text appended to that column's
                // INSERT.
                Dictionary<string, string> tempPriors = new Dictionary<string, string>();
                string allowanceMode = string.Empty;

                // Each row adds its column to every builder in the same pass. This keeps the
                // declaration, insert list, bsqlCol and bsql3 in one column order, which the
                // INSERT ... SELECT pairs depend on.
                for (int i = 0; i < dtColumnTable.Rows.Count; i++)
                {
                    // A blank PeriodFrom or PeriodTo falls back to the report range mPeriodFrom or
                    // mPeriodTo. A database null converts to an empty string through
                    // DBNull.ToString, so it also takes the fallback.
                    sPrior = (dtColumnTable.Rows[i]["PeriodFrom"] == null || string.IsNullOrEmpty(dtColumnTable.Rows[i]["PeriodFrom"].ToString()) ? mPeriodFrom : dtColumnTable.Rows[i]["PeriodFrom"].ToString().Trim());
                    sCurrent = (dtColumnTable.Rows[i]["PeriodTo"] == null || string.IsNullOrEmpty(dtColumnTable.Rows[i]["PeriodTo"].ToString()) ? mPeriodTo : dtColumnTable.Rows[i]["PeriodTo"].ToString().Trim());
                    // A row without its own Cycle takes the report item's cycle with each "','"
                    // separator turned into a comma, so 01','02 becomes 01,02. With no report
                    // item, or an empty report cycle, sCycle is empty and no cycle filter is
                    // added.
                    sCycle = (dtColumnTable.Rows[i]["Cycle"] == null || string.IsNullOrEmpty(dtColumnTable.Rows[i]["Cycle"].ToString()) ? (itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.Cycle) ? itemReportWriter.Cycle.Replace("','", ",") : "") : dtColumnTable.Rows[i]["Cycle"].ToString().Trim());
                    // ALLOWAMT_TYPE decides whether the column gets a period filter. In the summed
                    // branches it also decides whether the value comes from @TEMP or from a
                    // subquery on @EMPALW.
                    allowanceMode = dtColumnTable.Rows[i]["ALLOWAMT_TYPE"].ToString().Trim();

                    // Non-recurring columns are limited to TEMP.PERIOD between the row's from and
                    // to values, both inclusive, with quotes doubled. RECURRING columns get an
                    // empty filter, so their INSERT is not limited by period or cycle at all.
                    if (allowanceMode.ToUpper() != "RECURRING")
                    {
                        sPriorWhere = string.Concat(" AND TEMP.PERIOD >= '", EscapeSqlLiteral(sPrior), "' AND TEMP.PERIOD <= '", EscapeSqlLiteral(sCurrent), "' ");
                        if (!string.IsNullOrEmpty(sCycle))
                        {
                            // When a cycle applies, report type F passes this column's own cycle
                            // text to the GetCycle table function. Every other report type filters
                            // on the report-wide mCycle list, escaped item by item, so for them
                            // the column cycle only decides whether a cycle filter is added.
                            sPriorWhere += (itemReportWriter.ReportType == "F" ? " AND TEMP.CYCLE IN (SELECT VALUE FROM GetCycle('" + EscapeSqlLiteral(sCycle) + "')) " : "AND TEMP.CYCLE IN ('" + EscapeSqlLiteralList(mCycle) + "') ");
                        }
                    }
                    else {
                        sPriorWhere = "";
                    }

                    // colName drops brackets, and every later use turns spaces into underscores,
                    // so a column OT HOURS is keyed and written as [OT_HOURS]. sMFlag starts from
                    // the same text, and brace records whether the original name had a bracket.
                    string colName = dtColumnTable.Rows[i]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                    sMFlag = dtColumnTable.Rows[i]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                    bool brace = dtColumnTable.Rows[i]["ColumnName"].ToString().Trim().Contains("[");

                    // For a non-zero ColumnMFlag, the last one or two characters are cut to get
                    // the report code: one for IDX up to 9, two for IDX 10 and above. So BASIC3
                    // with IDX 3 gives BASIC, and BASIC12 with IDX 12 also gives BASIC. IDX must
                    // parse as an integer, or Convert.ToInt32 throws. The code is re-bracketed
                    // when the original name had a bracket.
                    if (dtColumnTable.Rows[i]["ColumnMFlag"].ToString().Trim() != "0")
                    {
                        int iIdx = Convert.ToInt32(dtColumnTable.Rows[i]["IDX"].ToString().Trim());
                        if (iIdx > 9)
                            sMFlag = (brace ? "[" + sMFlag.Substring(0, sMFlag.Length - 2) + "]" : sMFlag.Substring(0, sMFlag.Length - 2));
                        else
                            sMFlag = (brace ? "[" + sMFlag.Substring(0, sMFlag.Length - 1) + "]" : sMFlag.Substring(0, sMFlag.Length - 1));
                    }
                    else
                        sMFlag = (brace ? "[" + sMFlag + "]" : sMFlag);

                    // Looks the code up in the backpay group table already loaded into
                    // DbConn.dbDataSet. Any match sends the row to the backpay branch further
                    // down, which expands it into one column per pay code.
                    var paybacks = DbConn.dbDataSet.Tables["dtBACKPAYGROUP"].Select($"[GROUP]='{sMFlag}'");

                    if (paybacks.Length == 0)
                    {
                        // P_HTRX columns are sorted by their dtREPORTCODE_M entry, their FIELDTYPE
                        // and sHideWage. Columns from every other table take the plain-column
                        // branch further down.
                        if (dtColumnTable.Rows[i]["TableName"].ToString().Trim() == "P_HTRX")
                        {
                            // Matches the code both bare and bracketed, so ALW searches Code='ALW'
                            // OR Code='[ALW]'. The code PH is matched only exactly as written.
                            DataRow[] reportCodesRows = (sMFlag.Trim().Replace("[", "").Replace("]", "") == "PH" ? dtREPORTCODE_M.Select("Code='" + sMFlag + "'") : dtREPORTCODE_M.Select("Code='" + sMFlag + "' OR Code='[" + sMFlag + "]'"));

                            if (reportCodesRows.Length != 0)
                            {
                                // Every matching report code row is visited, but the ContainsKey
                                // guards mean only the first row that reaches a branch adds the
                                // column.
                                foreach (DataRow rccRow in reportCodesRows)
                                {
                                    // IS_SUM selects the handling. An empty value, which DBNull
                                    // also yields through ToString, marks a single-value amount
                                    // that is stored with MAX.
                                    if (rccRow["IS_SUM"] != null)
                                    {
                                        if (rccRow["IS_SUM"].ToString() == string.Empty)
                                        {
                                            // A measure column: its own INSERT fills it with
                                            // COALESCE(MAX(...),0), every other INSERT writes 0
                                            // for it, and the final SELECT aggregates the @TEMP2
                                            // rows again.
                                            if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                            {
                                                // The declaration entry, insert name, colsFull
                                                // expression, bsqlCol placeholder and bsql3 term are
                                                // all written under one key. This keeps the five
                                                // lists aligned, and the same pattern repeats in
                                                // every branch below.
                                                declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                colsFull.Add(colName.Replace(" ", "_"), "COALESCE(MAX([" + colName.Replace(" ", "_") + "]),0) AS [" + colName.Replace(" ", "_") + "]");
                                                bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                // In the final SELECT, the nine codes named in this
                                                // test (BANKAMT through AWCPFEMPER) are added up
                                                // with SUM across a group's @TEMP2 rows. Every other
                                                // code takes MAX.
                                                if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                                    bsql3 += " \r\n MAX([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                                else
                                                    bsql3 += " \r\n SUM([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";

                                                isSum.Add(colName.Replace(" ", "_"), true);
                                                // The pay code limits this column's INSERT to @TEMP
                                                // rows whose PAYCODE equals it or is NULL.
                                                reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                            }
                                        }
                                        else if (rccRow["IS_SUM"].ToString() == "0")
                                        {
                                            // With IS_SUM 0, sHideWage decides: Y masks numeric
                                            // columns for everyone, Q masks amounts only for
                                            // employees listed by WQuery, and any other value
                                            // aggregates like an empty IS_SUM.
                                            if (sHideWage == "Y")
                                            {
                                                // Y with a FIELDTYPE containing INT, DOUBLE, FLOAT,
                                                // DECIMAL or SINGLE. The test is case-sensitive here
                                                // because ToUpper is not applied.
                                                if (dtColumnTable.Rows[i]["FIELDTYPE"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[i]["FIELDTYPE"].ToString()) && (dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("INT") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("DOUBLE") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("FLOAT") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("DECIMAL") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("SINGLE")))
                                                {
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        // The column is not a measure, so this bare-name
                                                        // expression never feeds an INSERT, and @TEMP2 only
                                                        // ever receives the 0 placeholder for it.
                                                        colsFull.Add(colName.Replace(" ", "_"), "[" + colName.Replace(" ", "_") + "]");
                                                        bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                        // The final SELECT shows the fixed mask text for
                                                        // every row instead of the value.
                                                        bsql3 += " \r\n '**********' AS [" + colName.Replace(" ", "_") + "], ";
                                                        isSum.Add(colName.Replace(" ", "_"), false);
                                                        reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                                else
                                                {
                                                    // Under Y, non-numeric fields pass through unchanged
                                                    // as plain columns.
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        colsFull.Add(colName.Replace(" ", "_"), "[" + colName.Replace(" ", "_") + "]");
                                                        bsqlCol.Append(" \r\n [" + colName.Replace(" ", "_") + "], ");
                                                        bsql3 += " \r\n [" + colName.Replace(" ", "_") + "], ";
                                                        isSum.Add(colName.Replace(" ", "_"), false);
                                                        reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                            }
                                            else if (sHideWage == "Q")
                                            {
                                                // Q with a character FIELDTYPE, tested after
                                                // ToUpper, is aggregated like an empty IS_SUM and
                                                // shown without masking.
                                                if (dtColumnTable.Rows[i]["FIELDTYPE"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[i]["FIELDTYPE"].ToString()) && (dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("STRING")))
                                                {
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        colsFull.Add(colName.Replace(" ", "_"), "COALESCE(MAX([" + colName.Replace(" ", "_") + "]),0) AS [" + colName.Replace(" ", "_") + "]");
                                                        bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                        if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                                            bsql3 += " \r\n MAX([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                                        else
                                                            bsql3 += " \r\n SUM([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                                        isSum.Add(colName.Replace(" ", "_"), true);
                                                        reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                                else
                                                {
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        // Q with any other type stores the MAX as
                                                        // DECIMAL(18,2) in its own INSERT.
                                                        colsFull.Add(colName.Replace(" ", "_"), "COALESCE(CONVERT(DECIMAL(18,2), MAX([" + colName.Replace(" ", "_") + "])),0) AS [" + colName.Replace(" ", "_") + "]");
                                                        bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                        // The final SELECT shows the mask for rows whose
                                                        // EMP_NO is non-blank and in WQuery. Every other row
                                                        // gets the two-decimal amount cast to VARCHAR, so
                                                        // the column is text either way.
                                                        if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                                            bsql3 += " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), MAX([" + colName.Replace(" ", "_") + "])),0) AS VARCHAR) END AS [" + colName.Replace(" ", "_") + "], ";
                                                        else
                                                            bsql3 += " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM([" + colName.Replace(" ", "_") + "])),0) AS VARCHAR) END AS [" + colName.Replace(" ", "_") + "], ";

                                                        isSum.Add(colName.Replace(" ", "_"), true);

                                                        // For the nine listed codes no pay code is recorded,
                                                        // so their INSERT is limited only by the period
                                                        // filter and not by PAYCODE.
                                                        if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                                            reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Any other sHideWage value gets the same MAX or SUM
                                                // handling as an empty IS_SUM, again without a pay
                                                // code for the listed codes.
                                                if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                {
                                                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                    insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                    colsFull.Add(colName.Replace(" ", "_"), "COALESCE(MAX([" + colName.Replace(" ", "_") + "]),0) AS [" + colName.Replace(" ", "_") + "]");
                                                    bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                    if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                                        bsql3 += " \r\n MAX([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                                    else
                                                        bsql3 += " \r\n SUM([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";

                                                    isSum.Add(colName.Replace(" ", "_"), true);

                                                    if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                                        reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Any other IS_SUM value marks a summed amount. The
                                            // same three sHideWage cases follow, but values are
                                            // combined with SUM.
                                            if (sHideWage == "Y")
                                            {
                                                if (dtColumnTable.Rows[i]["FIELDTYPE"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[i]["FIELDTYPE"].ToString()) && (dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("INT") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("DOUBLE") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("FLOAT") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("DECIMAL") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("SINGLE")))
                                                {
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        // For a RECURRING allowance, the INSERT value is a
                                                        // correlated subquery that totals @EMPALW.AMT for
                                                        // the current TEMP.EMP_NO and this column's
                                                        // allowance code, instead of a SUM over @TEMP. No
                                                        // pay code is recorded, and its period filter is
                                                        // empty.
                                                        if (allowanceMode.ToUpper() == "RECURRING")
                                                            colsFull.Add(colName.Replace(" ", "_"), "(SELECT COALESCE(CONVERT(DECIMAL(18,2), SUM([AMT])),0) FROM @EMPALW EMPALW  WHERE EMPALW.EMPCODE = TEMP.EMP_NO  AND EMPALW.ALLOW_CODE = '" + RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag) + "') AS [" + colName.Replace(" ", "_") + "]");
                                                        else
                                                            colsFull.Add(colName.Replace(" ", "_"), "COALESCE(CONVERT(DECIMAL(18,2), SUM([" + colName.Replace(" ", "_") + "])),0) AS [" + colName.Replace(" ", "_") + "]");

                                                        bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                        // Under Y, numeric summed values are stored in
                                                        // @TEMP2 but shown only as the mask.
                                                        bsql3 += " \r\n '**********' AS [" + colName.Replace(" ", "_") + "], ";
                                                        isSum.Add(colName.Replace(" ", "_"), true);
                                                        if (allowanceMode.ToUpper() != "RECURRING")
                                                            reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                                else
                                                {
                                                    // Non-numeric fields under Y are flagged as
                                                    // measures, but their bsqlCol entry is the bare
                                                    // name, not a "0 AS" placeholder. Their INSERT
                                                    // therefore has nothing to swap and copies the
                                                    // column as it stands, under the same pay code and
                                                    // period filter.
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        colsFull.Add(colName.Replace(" ", "_"), "[" + colName.Replace(" ", "_") + "]");
                                                        bsqlCol.Append(" \r\n [" + colName.Replace(" ", "_") + "], ");
                                                        bsql3 += " \r\n [" + colName.Replace(" ", "_") + "], ";
                                                        isSum.Add(colName.Replace(" ", "_"), true);
                                                        reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                            }
                                            else if (sHideWage == "Q")
                                            {
                                                if (dtColumnTable.Rows[i]["FIELDTYPE"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[i]["FIELDTYPE"].ToString()) && (dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("STRING")))
                                                {
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        // Q with a character type is summed with
                                                        // COALESCE(SUM) and shown unmasked.
                                                        colsFull.Add(colName.Replace(" ", "_"), "COALESCE(SUM([" + colName.Replace(" ", "_") + "]),0) AS [" + colName.Replace(" ", "_") + "]");
                                                        bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                        bsql3 += " \r\n SUM([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                                        isSum.Add(colName.Replace(" ", "_"), true);
                                                        reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                                else
                                                {
                                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                    {
                                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                        // Q with any other type uses a DECIMAL(18,2) sum, or
                                                        // the recurring @EMPALW subquery, in the INSERT.
                                                        if (allowanceMode.ToUpper() == "RECURRING")
                                                            colsFull.Add(colName.Replace(" ", "_"), "(SELECT COALESCE(CONVERT(DECIMAL(18,2), SUM([AMT])),0) FROM @EMPALW EMPALW  WHERE EMPALW.EMPCODE = TEMP.EMP_NO  AND EMPALW.ALLOW_CODE = '" + RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag) + "') AS [" + colName.Replace(" ", "_") + "]");
                                                        else
                                                            colsFull.Add(colName.Replace(" ", "_"), "COALESCE(CONVERT(DECIMAL(18,2), SUM([" + colName.Replace(" ", "_") + "])),0) AS [" + colName.Replace(" ", "_") + "]");

                                                        bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                        // The final SELECT applies the same WQuery mask as
                                                        // above, but over SUM.
                                                        bsql3 += " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM([" + colName.Replace(" ", "_") + "])),0) AS VARCHAR) END AS [" + colName.Replace(" ", "_") + "], ";
                                                        isSum.Add(colName.Replace(" ", "_"), true);
                                                        if (allowanceMode.ToUpper() != "RECURRING")
                                                            reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                                {
                                                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                    insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                    // This is the default for summed amounts:
                                                    // COALESCE(SUM), or the recurring @EMPALW subquery,
                                                    // which the final SELECT sums again across rows.
                                                    if (allowanceMode.ToUpper() == "RECURRING")
                                                        colsFull.Add(colName.Replace(" ", "_"), "(SELECT COALESCE(SUM([AMT]),0) FROM @EMPALW EMPALW  WHERE EMPALW.EMPCODE = TEMP.EMP_NO  AND EMPALW.ALLOW_CODE = '" + RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag) + "') AS [" + colName.Replace(" ", "_") + "]");
                                                    else
                                                        colsFull.Add(colName.Replace(" ", "_"), "COALESCE(SUM([" + colName.Replace(" ", "_") + "]),0) AS [" + colName.Replace(" ", "_") + "]");

                                                    bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                                    bsql3 += " \r\n SUM([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                                    isSum.Add(colName.Replace(" ", "_"), true);
                                                    if (allowanceMode.ToUpper() != "RECURRING")
                                                        reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This branch covers a report code row whose IS_SUM is
                                        // null. Numeric types become MAX measures tied to the pay
                                        // code, and other types pass through as plain columns.
                                        if (dtColumnTable.Rows[i]["FIELDTYPE"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[i]["FIELDTYPE"].ToString()) && (dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("INT") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("DOUBLE") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("FLOAT") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("DECIMAL") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().Contains("SINGLE")))
                                        {
                                            if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                            {
                                                declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                colsFull.Add(colName.Replace(" ", "_"), "COALESCE(MAX([" + colName.Replace(" ", "_") + "]),0) AS [" + colName.Replace(" ", "_") + "]");
                                                bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");

                                                if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                                    bsql3 += " \r\n MAX([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                                else
                                                    bsql3 += " \r\n SUM([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";

                                                isSum.Add(colName.Replace(" ", "_"), true);
                                                reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                            }
                                        }
                                        else
                                        {
                                            if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                            {
                                                declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                                insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                                colsFull.Add(colName.Replace(" ", "_"), "[" + colName.Replace(" ", "_") + "]");
                                                bsqlCol.Append(" \r\n [" + colName.Replace(" ", "_") + "], ");
                                                bsql3 += " \r\n [" + colName.Replace(" ", "_") + "], ";
                                                isSum.Add(colName.Replace(" ", "_"), false);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (dtColumnTable.Rows[i]["FIELDTYPE"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[i]["FIELDTYPE"].ToString()) && (dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("STRING")))
                            {
                                // With no report code row, character fields pass through as plain
                                // columns and get no pay code.
                                if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                {
                                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                    insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                    colsFull.Add(colName.Replace(" ", "_"), "[" + colName.Replace(" ", "_") + "]");
                                    bsqlCol.Append(" \r\n [" + colName.Replace(" ", "_") + "], ");
                                    bsql3 += " \r\n [" + colName.Replace(" ", "_") + "], ";
                                    isSum.Add(colName.Replace(" ", "_"), false);
                                }
                            }
                            else
                            {
                                // With no report code row and a non-character type, the column is
                                // a measure, handled like an empty IS_SUM with a pay code lookup.
                                if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                {
                                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                    insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                    colsFull.Add(colName.Replace(" ", "_"), "COALESCE(MAX([" + colName.Replace(" ", "_") + "]),0) AS [" + colName.Replace(" ", "_") + "]");
                                    bsqlCol.Append(" \r\n 0 AS [" + colName.Replace(" ", "_") + "], ");
                                    if (sMFlag != "BANKAMT" && sMFlag != "CASHAMT" && sMFlag != "CHEQAMT" && sMFlag != "CPFOWWAGE" && sMFlag != "CPFAWWAGE" && sMFlag != "OWCPFEMPEE" && sMFlag != "OWCPFEMPER" && sMFlag != "AWCPFEMPEE" && sMFlag != "AWCPFEMPER")
                                        bsql3 += " \r\n MAX([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";
                                    else
                                        bsql3 += " \r\n SUM([" + colName.Replace(" ", "_") + "]) AS [" + colName.Replace(" ", "_") + "], ";

                                    isSum.Add(colName.Replace(" ", "_"), true);
                                    reportCodes.Add(colName.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sMFlag));
                                }
                            }
                        }
                        else
                        {
                            // Columns from other tables are plain columns. With Q or Y, HideWage
                            // and ReplaceTemp2DeclarationColumnDataTypeForHideWage are called once
                            // per new column with ref arguments. So sqlCTable, WQuery and this
                            // method's declTemp2Cols reference can change, and later rows see the
                            // new values.
                            if (sHideWage == "Q" || sHideWage == "Y")
                            {
                                var fullColNameTesting = $"{colName}";
                                if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                {
                                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                    insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                    colsFull.Add(colName.Replace(" ", "_"), "[" + colName.Replace(" ", "_") + "]");
                                    bsqlCol.Append(" \r\n [" + colName.Replace(" ", "_") + "], ");
                                    bsql3 += " \r\n [" + colName.Replace(" ", "_") + "], ";
                                    isSum.Add(colName.Replace(" ", "_"), false);

                                    HideWage(ref sqlCTable, ref fullColNameTesting, ref WQuery);
                                    ReplaceTemp2DeclarationColumnDataTypeForHideWage(ref declTemp2Cols);
                                }
                            }
                            else
                            {
                                // FIELDTYPE exactly DATETIME turns 1900-01-01 into NULL in the
                                // rows the INSERTs write. The final SELECT then reads the stored
                                // value.
                                if (dtColumnTable.Rows[i]["FIELDTYPE"].ToString() == "DATETIME")
                                {
                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                    {
                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                        colsFull.Add(colName.Replace(" ", "_"), "CASE WHEN [" + colName.Replace(" ", "_") + "]='1900-01-01' THEN NULL ELSE [" + colName.Replace(" ", "_") + "] END AS [" + colName.Replace(" ", "_") + "]");
                                        bsqlCol.Append(" \r\n CASE WHEN [" + colName.Replace(" ", "_") + "]='1900-01-01' THEN NULL ELSE [" + colName.Replace(" ", "_") + "] END AS [" + colName.Replace(" ", "_") + "], ");
                                        bsql3 += " \r\n [" + colName.Replace(" ", "_") + "], ";
                                        isSum.Add(colName.Replace(" ", "_"), false);
                                    }
                                }
                                else
                                {
                                    if (!colsFull.ContainsKey(colName.Replace(" ", "_")))
                                    {
                                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[colName.Replace(" ", "_")] + ", ") : "");
                                        insertTempFieldsString += "\r\n [" + colName.Replace(" ", "_") + "], ";
                                        colsFull.Add(colName.Replace(" ", "_"), "[" + colName.Replace(" ", "_") + "]");
                                        bsqlCol.Append(" \r\n [" + colName.Replace(" ", "_") + "], ");
                                        bsql3 += " \r\n [" + colName.Replace(" ", "_") + "], ";
                                        isSum.Add(colName.Replace(" ", "_"), false);
                                    }
                                }
                            }

                            // Each non-P_HTRX, non-backpay row also adds a null-tolerant equality
                            // to bsql3a, even when its column was a duplicate. NUMERIC compares as
                            // DECIMAL(18,2) with null read as 0; other types compare as text with
                            // null read as empty. A non-empty bsql3a is also what turns on the
                            // GROUP BY below.
                            if (dtColumnTable.Rows[i]["FIELDTYPE"].ToString() == "NUMERIC")
                                bsql3a += " CAST(ISNULL([" + colName.Replace(" ", "_") + "],'0') as DECIMAL(18,2))=CAST(ISNULL(TEMP.[" + colName.Replace(" ", "_") + "],'0') as DECIMAL(18,2)) AND";
                            else
                                bsql3a += " ISNULL([" + colName.Replace(" ", "_") + "],'')=ISNULL(TEMP.[" + colName.Replace(" ", "_") + "],'') AND";
                        }
                    }
                    else
                    {
                        // For a backpay group, each BACKPAY pay code of the group with a non-empty
                        // EXCLUDEFROM becomes its own summed column named after the pay code. The
                        // group code has its quotes doubled. If OpenTable fails, its error text is
                        // kept in ErrMsg and thrown.
                        string paysql = "SELECT * FROM BACKPAY WHERE [GROUP] = '" + sMFlag.Replace("'", "''") + "' AND EXCLUDEFROM <> ''";
                        if (!DbConn.OpenTable(paysql, "temp1"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            throw new Exception(ErrMsg);
                        }
                        // Reads the rows that OpenTable loaded into the temp1 table of
                        // DbConn.dbDataSet.
                        for (int k = 0; k < DbConn.dbDataSet.Tables["temp1"].Rows.Count; k++)
                        {
                            string sPAYCODE = DbConn.dbDataSet.Tables["temp1"].Rows[k]["PAYCODE"].ToString().Trim();
                            if (!colsFull.ContainsKey(sPAYCODE.Replace(" ", "_")))
                            {
                                // Each pay code is a SUM measure filtered by its own report pay
                                // code.
                                declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols[sPAYCODE.Replace(" ", "_")] + ", ") : "");
                                insertTempFieldsString += "\r\n [" + sPAYCODE.Replace(" ", "_") + "], ";
                                colsFull.Add(sPAYCODE.Replace(" ", "_"), "COALESCE(SUM([" + sPAYCODE.Replace(" ", "_") + "]),0) AS [" + sPAYCODE.Replace(" ", "_") + "]");
                                bsqlCol.Append(" \r\n 0 AS [" + sPAYCODE.Replace(" ", "_") + "], ");
                                bsql3 += " \r\n SUM([" + sPAYCODE.Replace(" ", "_") + "]) AS [" + sPAYCODE.Replace(" ", "_") + "], ";
                                isSum.Add(sPAYCODE.Replace(" ", "_"), true);
                                reportCodes.Add(sPAYCODE.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, sPAYCODE));
                            }
                        }
                    }
                    // Attaches this row's period filter to the last key that colsFull enumerates.
                    // A row that added several keys, as the backpay branch can, gives the filter
                    // only to the last of them. A row that added none leaves the existing mapping
                    // as it was.
                    if (colsFull.Count > 0 && !tempPriors.ContainsKey(colsFull.Keys.Last()))
                        tempPriors.Add(colsFull.Keys.Last(), sPriorWhere);
                }

                // When isTOTAL_BONUS is false and no TOTAL_BONUS key exists yet, a summed
                // TOTAL_BONUS measure is added. It gets a filter built from the report-wide period
                // range and the mCycle list rather than a per-column one.
                if (!isTOTAL_BONUS)
                {
                    if (!colsFull.ContainsKey("TOTAL_BONUS"))
                    {
                        declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["TOTAL_BONUS"] + ", ") : "");
                        insertTempFieldsString += ("\r\n [TOTAL_BONUS], ");
                        colsFull.Add("TOTAL_BONUS", "COALESCE(SUM([TOTAL_BONUS]),0) AS [TOTAL_BONUS]");
                        bsqlCol.Append(" \r\n 0 AS [TOTAL_BONUS], ");
                        bsql3 += " \r\n SUM([TOTAL_BONUS]) AS [TOTAL_BONUS], ";
                        isSum.Add("TOTAL_BONUS", true);
                        reportCodes.Add("TOTAL_BONUS", RetrieveReportCodePaycode(dtREPORTCODE_M, "TOTAL_BONUS"));

                        // sCurrent is reused here to hold that report-wide filter text.
                        sCurrent = " AND TEMP.PERIOD >= '" + EscapeSqlLiteral(mPeriodFrom) + "' AND TEMP.PERIOD <= '" + EscapeSqlLiteral(mPeriodTo) + "' ";
                        sCurrent += "AND TEMP.CYCLE IN ('" + EscapeSqlLiteralList(mCycle) + "') ";

                        tempPriors.Add(colsFull.Keys.Last(), sCurrent);
                    }
                }

                // GroupBy Field
                if (sGroupBy1.Trim() != string.Empty && sGroupBy2.Trim() != string.Empty && sGroupBy3.Trim() != string.Empty && sGroupBy4.Trim() != string.Empty)
                {
                    // Adds grouping columns GB1 to GB4 as plain columns, counting levels only
                    // while they are set in order. All four set gives GB1 to GB4, the first three
                    // gives GB1 to GB3, and the first two gives GB1 and GB2. A gap drops every
                    // level after it, so GB1, GB2 and GB4 set gives only GB1 and GB2.
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB1"] + ", ") : "");
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB2"] + ", ") : "");
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB3"] + ", ") : "");
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB4"] + ", ") : "");
                    insertTempFieldsString += "\r\n [GB1], [GB2], [GB3], [GB4], ";
                    colsFull.Add("GB1", "[GB1]");
                    colsFull.Add("GB2", "[GB2]");
                    colsFull.Add("GB3", "[GB3]");
                    colsFull.Add("GB4", "[GB4]");
                    bsqlCol.Append(" \r\n [GB1], ");
                    bsql3 += " \r\n [GB1], ";
                    bsqlCol.Append(" \r\n [GB2], ");
                    bsql3 += " \r\n [GB2], ";
                    bsqlCol.Append(" \r\n [GB3], ");
                    bsql3 += " \r\n [GB3], ";
                    bsqlCol.Append(" \r\n [GB4], ");
                    bsql3 += " \r\n [GB4], ";
                    isSum.Add("GB1", false);
                    isSum.Add("GB2", false);
                    isSum.Add("GB3", false);
                    isSum.Add("GB4", false);
                }
                else if (sGroupBy1.Trim() != string.Empty && sGroupBy2.Trim() != string.Empty && sGroupBy3.Trim() != string.Empty)
                {
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB1"] + ", ") : "");
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB2"] + ", ") : "");
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB3"] + ", ") : "");
                    insertTempFieldsString += "\r\n [GB1], [GB2], [GB3], ";
                    colsFull.Add("GB1", "[GB1]");
                    colsFull.Add("GB2", "[GB2]");
                    colsFull.Add("GB3", "[GB3]");
                    bsqlCol.Append(" \r\n [GB1], ");
                    bsql3 += " \r\n [GB1], ";
                    bsqlCol.Append(" \r\n [GB2], ");
                    bsql3 += " \r\n [GB2], ";
                    bsqlCol.Append(" \r\n [GB3], ");
                    bsql3 += " \r\n [GB3], ";
                    isSum.Add("GB1", false);
                    isSum.Add("GB2", false);
                    isSum.Add("GB3", false);
                }
                else if (sGroupBy1.Trim() != string.Empty && sGroupBy2.Trim() != string.Empty)
                {
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB1"] + ", ") : "");
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB2"] + ", ") : "");
                    insertTempFieldsString += "\r\n [GB1], [GB2], ";
                    colsFull.Add("GB1", "[GB1]");
                    colsFull.Add("GB2", "[GB2]");
                    bsqlCol.Append(" \r\n [GB1], ");
                    bsql3 += " \r\n [GB1], ";
                    bsqlCol.Append(" \r\n [GB2], ");
                    bsql3 += " \r\n [GB2], ";
                    isSum.Add("GB1", false);
                    isSum.Add("GB2", false);
                }
                else if (sGroupBy1.Trim() != string.Empty && sGroupBy1.Trim() != "1ST" && sGroupBy1.Trim() != "2ND")
                {
                    // The three single-level branches for sGroupBy1 add the same GB1 column.
                    // Together they cover every non-blank sGroupBy1.
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB1"] + ", ") : "");
                    insertTempFieldsString += "\r\n [GB1], ";
                    colsFull.Add("GB1", "[GB1]");
                    bsqlCol.Append(" \r\n [GB1], ");
                    bsql3 += " \r\n [GB1], ";
                    isSum.Add("GB1", false);
                }
                else if (sGroupBy1.Trim() != string.Empty && sGroupBy1.Trim() == "1ST")
                {
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB1"] + ", ") : "");
                    insertTempFieldsString += "\r\n [GB1], ";
                    colsFull.Add("GB1", "[GB1]");
                    bsqlCol.Append(" \r\n [GB1], ");
                    bsql3 += " \r\n [GB1], ";
                    isSum.Add("GB1", false);
                }
                else if (sGroupBy1.Trim() != string.Empty && sGroupBy1.Trim() == "2ND")
                {
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB1"] + ", ") : "");
                    insertTempFieldsString += "\r\n [GB1], ";
                    colsFull.Add("GB1", "[GB1]");
                    bsqlCol.Append(" \r\n [GB1], ");
                    bsql3 += " \r\n [GB1], ";
                    isSum.Add("GB1", false);
                }
                else if (sGroupBy2.Trim() != string.Empty && sGroupBy1.Trim() != "2ND")
                {
                    // Reached only when sGroupBy1 is blank and sGroupBy2 is set; it adds GB2
                    // alone.
                    declTempFieldsString += (declTemp2Cols.Count > 0 ? ("\r\n " + declTemp2Cols["GB2"] + ", ") : "");
                    insertTempFieldsString += "\r\n [GB2], ";
                    colsFull.Add("GB2", "[GB2]");
                    bsqlCol.Append(" \r\n [GB2], ");
                    bsql3 += " \r\n [GB2], ";
                    isSum.Add("GB2", false);
                }
                // Finishes the WHERE shared by every INSERT by cutting the trailing AND, so "
                // ISNULL([DEPT],'')=ISNULL(TEMP.[DEPT],'') AND" ends at the closing parenthesis.
                // With no conditions the clause is WHERE 1=1, so filters that start with AND can
                // still follow.
                bsql2b = bsql2b + (!string.IsNullOrEmpty(bsql3a) ? bsql3a.Substring(0, bsql3a.Length - 3) : "1=1 ");
                // GROUP BY is written only when bsql3a is non-empty. The same text then closes
                // every INSERT and the final SELECT.
                if (!string.IsNullOrEmpty(bsql3a))
                {
                    bsql3b += "\r\n GROUP BY ";

                    // The grouping keys follow the same cascade as the GB columns above, so every
                    // GB column added to the select lists is also grouped.
                    if (sGroupBy1.Trim() != string.Empty && sGroupBy2.Trim() != string.Empty && sGroupBy3.Trim() != string.Empty && sGroupBy4.Trim() != string.Empty)
                    {
                        bsql3b += " GB1, GB2, GB3, GB4, ";
                    }
                    else if (sGroupBy1.Trim() != string.Empty && sGroupBy2.Trim() != string.Empty && sGroupBy3.Trim() != string.Empty)
                    {
                        bsql3b += " GB1, GB2, GB3, ";
                    }
                    else if (sGroupBy1.Trim() != string.Empty && sGroupBy2.Trim() != string.Empty)
                    {
                        bsql3b += " GB1, GB2, ";
                    }
                    else if (sGroupBy1.Trim() != string.Empty && sGroupBy1.Trim() != "1ST" && sGroupBy1.Trim() != "2ND")
                    {
                        bsql3b += " GB1, ";
                    }
                    else if (sGroupBy1.Trim() != string.Empty && sGroupBy1.Trim() == "1ST")
                    {
                        bsql3b += " GB1, ";
                    }
                    else if (sGroupBy1.Trim() != string.Empty && sGroupBy1.Trim() == "2ND")
                    {
                        bsql3b += " GB1, ";
                    }
                    else if (sGroupBy2.Trim() != string.Empty && sGroupBy1.Trim() != "2ND")
                    {
                        bsql3b += " GB2, ";
                    }

                    // A second pass over the rows adds the non-aggregated columns to the GROUP BY
                    // list.
                    for (int i = 0; i < dtColumnTable.Rows.Count; i++)
                    {
                        string colName = dtColumnTable.Rows[i]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                        sMFlag = dtColumnTable.Rows[i]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                        bool brace = false;

                        // DESC and FULL are T-SQL keywords, so they are bracketed to be usable as
                        // column names in the list.
                        if (dtColumnTable.Rows[i]["ColumnName"].ToString().Trim() == "DESC" || dtColumnTable.Rows[i]["ColumnName"].ToString().Trim() == "FULL")
                        {
                            colName = "[" + colName + "]";
                        }
                        else
                        {
                            brace = dtColumnTable.Rows[i]["ColumnName"].ToString().Trim().Contains("[");
                        }

                        // Derives the report code the same way as the first pass, so the same
                        // dtREPORTCODE_M rows are found.
                        if (dtColumnTable.Rows[i]["ColumnMFlag"].ToString().Trim() != "0")
                        {
                            int iIdx = Convert.ToInt32(dtColumnTable.Rows[i]["IDX"].ToString().Trim());
                            if (iIdx > 9)
                                sMFlag = (brace ? "[" + sMFlag.Substring(0, sMFlag.Length - 2) + "]" : sMFlag.Substring(0, sMFlag.Length - 2));
                            else
                                sMFlag = (brace ? "[" + sMFlag.Substring(0, sMFlag.Length - 1) + "]" : sMFlag.Substring(0, sMFlag.Length - 1));
                        }
                        else
                            sMFlag = (brace ? "[" + sMFlag + "]" : sMFlag);

                        // A P_HTRX column is grouped only when its report code row has a null
                        // IS_SUM, or when it has no report code row and a character type. Columns
                        // from every other table are always grouped.
                        if (dtColumnTable.Rows[i]["TableName"].ToString().Trim() == "P_HTRX")
                        {
                            DataRow[] reportCodesRows = (sMFlag.Trim().Replace("[", "").Replace("]", "") == "PH" ? dtREPORTCODE_M.Select("Code='" + sMFlag + "'") : dtREPORTCODE_M.Select("Code='" + sMFlag + "' OR Code='[" + sMFlag + "]'"));

                            if (reportCodesRows.Length != 0)
                            {
                                foreach (DataRow rccRow in reportCodesRows)
                                {
                                    if (rccRow["IS_SUM"] == null)
                                    {
                                        bsql3b += colName + ", ";
                                    }
                                }
                            }
                            else if (dtColumnTable.Rows[i]["FIELDTYPE"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[i]["FIELDTYPE"].ToString()) && (dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR") || dtColumnTable.Rows[i]["FIELDTYPE"].ToString().ToUpper().Contains("STRING")))
                            {
                                bsql3b += colName + ", ";
                            }
                        }
                        else
                        {
                            bsql3b += colName + ", ";
                        }
                    }
                }

                string[] s1 = null;
                string[] s2 = null;
                string[] s3 = null;
                string[] s4 = null;

                // Each session value is either a position token 1ST to 4TH, mapped to sFirstColumn
                // through sForthColumn, or a dotted name.
                string sqlSessionOrderby1 = HttpContext.Current.Session["sOrderby1"].ToString();
                string sqlSessionOrderby2 = HttpContext.Current.Session["sOrderby2"].ToString();
                string sqlSessionOrderby3 = HttpContext.Current.Session["sOrderby3"].ToString();
                string sqlSessionOrderby4 = HttpContext.Current.Session["sOrderby4"].ToString();

                if (sqlSessionOrderby1 != "1ST" && sqlSessionOrderby1 != "2ND" && sqlSessionOrderby1 != "3RD" && sqlSessionOrderby1 != "4TH")
                {
                    // A dotted value such as P_HTRX.BASIC splits into P_HTRX and BASIC, and only
                    // the part after the first dot is used. Position tokens are left unsplit.
                    s1 = sqlSessionOrderby1.Split(new char[] { '.' });
                }

                if (sqlSessionOrderby2 != "1ST" && sqlSessionOrderby2 != "2ND" && sqlSessionOrderby2 != "3RD" && sqlSessionOrderby2 != "4TH")
                {
                    s2 = sqlSessionOrderby2.Split(new char[] { '.' });
                }

                if (sqlSessionOrderby3 != "1ST" && sqlSessionOrderby3 != "2ND" && sqlSessionOrderby3 != "3RD" && sqlSessionOrderby3 != "4TH")
                {
                    s3 = sqlSessionOrderby3.Split(new char[] { '.' });
                }

                if (sqlSessionOrderby4 != "1ST" && sqlSessionOrderby4 != "2ND" && sqlSessionOrderby4 != "3RD" && sqlSessionOrderby4 != "4TH")
                {
                    s4 = sqlSessionOrderby4.Split(new char[] { '.' });
                }

                // The first usable key starts the ORDER BY, and each later usable key is appended.
                // A key is usable if it is a position token or a name that bsql3 contains, by
                // plain substring match. Example: with P_HTRX.BASIC, then 2ND, then two blanks,
                // and BASIC present, the clause is ORDER BY BASIC followed by sSecondColumn. In
                // this branch the later keys are split the same way.
                if (sqlSessionOrderby1 != "" && sqlSessionOrderby1 != "1ST" && sqlSessionOrderby1 != "2ND" && sqlSessionOrderby1 != "3RD" && sqlSessionOrderby1 != "4TH" && s1 != null && s1.Length >= 2 && bsql3.Contains(s1[1]))
                {
                    s += "\r\n ORDER BY " + s1[1];

                    if (sqlSessionOrderby2 != "" && s2 != null && s2.Length >= 2 && bsql3.Contains(s2[1]))
                        s += ", " + s2[1];
                    else if (sqlSessionOrderby2 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby2 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby2 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby2 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby3 != "" && s3 != null && s3.Length >= 2 && bsql3.Contains(s3[1]))
                        s += ", " + s3[1];
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && s4 != null && s4.Length >= 2 && bsql3.Contains(s4[1]))
                        s += ", " + s4[1];
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby1 != "" && sqlSessionOrderby1 == "1ST")
                {
                    // Key 1 is 1ST, so ordering starts with sFirstColumn. From here on, later keys
                    // are matched and written whole, not split on the dot. The next three branches
                    // do the same for 2ND, 3RD and 4TH.
                    s += "\r\n ORDER BY " + sFirstColumn;

                    if (sqlSessionOrderby2 != "" && bsql3.Contains(sqlSessionOrderby2))
                        s += ", " + sqlSessionOrderby2;
                    else if (sqlSessionOrderby2 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby2 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby2 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby2 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby1 != "" && sqlSessionOrderby1 == "2ND")
                {
                    s += "\r\n ORDER BY " + sSecondColumn;

                    if (sqlSessionOrderby2 != "" && bsql3.Contains(sqlSessionOrderby2))
                        s += ", " + sqlSessionOrderby2;
                    else if (sqlSessionOrderby2 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby2 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby2 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby2 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby1 != "" && sqlSessionOrderby1 == "3RD")
                {
                    s += "\r\n ORDER BY " + sThirdColumn;

                    if (sqlSessionOrderby2 != "" && bsql3.Contains(sqlSessionOrderby2))
                        s += ", " + sqlSessionOrderby2;
                    else if (sqlSessionOrderby2 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby2 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby2 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby2 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby1 != "" && sqlSessionOrderby1 == "4TH")
                {
                    s += "\r\n ORDER BY " + sForthColumn;

                    if (sqlSessionOrderby2 != "" && bsql3.Contains(sqlSessionOrderby2))
                        s += ", " + sqlSessionOrderby2;
                    else if (sqlSessionOrderby2 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby2 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby2 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby2 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby2 != "" && bsql3.Contains(sqlSessionOrderby2))
                {
                    // Key 1 was blank or unusable, so ordering starts with key 2 written whole,
                    // followed by keys 3 and 4. Key 1 is ignored.
                    s += "\r\n ORDER BY " + sqlSessionOrderby2;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby2 != "" && sqlSessionOrderby2 == "1ST")
                {
                    // The next four branches start from key 2's position token instead.
                    s += "\r\n ORDER BY " + sFirstColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby2 != "" && sqlSessionOrderby2 == "2ND")
                {
                    s += "\r\n ORDER BY " + sSecondColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby2 != "" && sqlSessionOrderby2 == "3RD")
                {
                    s += "\r\n ORDER BY " + sThirdColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby2 != "" && sqlSessionOrderby2 == "4TH")
                {
                    s += "\r\n ORDER BY " + sForthColumn;

                    if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                        s += ", " + sqlSessionOrderby3;
                    else if (sqlSessionOrderby3 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby3 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby3 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby3 == "4TH")
                        s += ", " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby3 != "" && bsql3.Contains(sqlSessionOrderby3))
                {
                    // Keys 1 and 2 gave nothing, so ordering starts from key 3, then key 4.
                    s += "\r\n ORDER BY " + sqlSessionOrderby3;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby3 != "" && sqlSessionOrderby3 == "1ST")
                {
                    s += "\r\n ORDER BY " + sFirstColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby3 != "" && sqlSessionOrderby3 == "2ND")
                {
                    s += "\r\n ORDER BY " + sSecondColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby3 != "" && sqlSessionOrderby3 == "3RD")
                {
                    s += "\r\n ORDER BY " + sThirdColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby3 != "" && sqlSessionOrderby3 == "4TH")
                {
                    s += "\r\n ORDER BY " + sForthColumn;

                    if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                        s += ", " + sqlSessionOrderby4;
                    else if (sqlSessionOrderby4 == "1ST")
                        s += ", " + sFirstColumn;
                    else if (sqlSessionOrderby4 == "2ND")
                        s += ", " + sSecondColumn;
                    else if (sqlSessionOrderby4 == "3RD")
                        s += ", " + sThirdColumn;
                    else if (sqlSessionOrderby4 == "4TH")
                        s += ", " + sForthColumn;
                }
                else if (sqlSessionOrderby4 != "" && bsql3.Contains(sqlSessionOrderby4))
                {
                    // Only key 4 is usable, and it becomes the sole sort key. If no key is usable,
                    // s stays empty and the SELECT has no ORDER BY.
                    s += "\r\n ORDER BY " + sqlSessionOrderby4;
                }
                else if (sqlSessionOrderby4 != "" && sqlSessionOrderby4 == "1ST")
                {
                    s += "\r\n ORDER BY " + sFirstColumn;
                }
                else if (sqlSessionOrderby4 != "" && sqlSessionOrderby4 == "2ND")
                {
                    s += "\r\n ORDER BY " + sSecondColumn;
                }
                else if (sqlSessionOrderby4 != "" && sqlSessionOrderby4 == "3RD")
                {
                    s += "\r\n ORDER BY " + sThirdColumn;
                }
                else if (sqlSessionOrderby4 != "" && sqlSessionOrderby4 == "4TH")
                {
                    s += "\r\n ORDER BY " + sForthColumn;
                }

                // Closes each list by cutting the trailing ", " and adding " \r\n )". With no
                // definitions added, the cut removes the opening "( " instead, which leaves
                // "Declare @TEMP2 as Table \r\n )".
                declTempFieldsString = (declTempFieldsString.Length > 2 ? declTempFieldsString.Substring(0, declTempFieldsString.Length - 2) + " \r\n )" : declTempFieldsString);
                insertTempFieldsString = (insertTempFieldsString.Length > 2 ? insertTempFieldsString.Substring(0, insertTempFieldsString.Length - 2) + " \r\n )" : insertTempFieldsString);
                // bsql3, bsqlCol and bsql3b lose their trailing ", " the same way. For example
                // "\r\n GROUP BY  GB1, DEPT, " ends at DEPT, and an empty bsql3b stays empty.
                bsql3 = (bsql3.Length > 2 ? bsql3.Substring(0, bsql3.Length - 2) + "\r\n " : bsql3);
                bsqlCol = new StringBuilder(bsqlCol.ToString().Length > 2 ? bsqlCol.ToString().Substring(0, bsqlCol.ToString().Length - 2) + "\r\n " : bsqlCol.ToString()); ;
                bsql3c = (bsql3b.Length > 2 ? bsql3b.Substring(0, bsql3b.Length - 2) : bsql3b);
                bsql3b = bsql3c;

                StringBuilder declTempSql = new StringBuilder("");
                declTempSql.Append(declTempFieldsString + "\r\n ");

                StringBuilder insTempSql = new StringBuilder();
                // Emits one INSERT per measure, in colsFull order. Only this measure's "0 AS
                // [key]" is swapped, so with DEPT, BASIC and OT, the BASIC insert selects [DEPT],
                // COALESCE(MAX([BASIC]),0) AS [BASIC], 0 AS [OT]. Each resulting @TEMP2 row
                // carries one measure and zeros elsewhere; the final SELECT merges them per group.
                foreach (KeyValuePair<string, string> pair in colsFull)
                {
                    if (isSum.ContainsKey(pair.Key) && isSum[pair.Key] == true)
                    {
                        insTempSql.Append(insertTempFieldsString + " \r\n ");
                        string replaceStr = "0 AS [" + pair.Key + "]";
                        insTempSql.Append(bsql2a + bsqlCol.ToString().Replace(replaceStr, pair.Value) + "\r\n ");
                        insTempSql.Append(bsql2aD + "\r\n ");
                        insTempSql.Append(bsql2b + "\r\n ");
                        // The pay code test keeps rows whose PAYCODE matches or is NULL. Keys
                        // without a recorded code skip it.
                        if (reportCodes.ContainsKey(pair.Key))
                            insTempSql.Append("AND (PAYCODE='" + reportCodes[pair.Key] + "' OR PAYCODE IS NULL)\r\n ");
                        // The period filter starts with AND, so it chains after the WHERE or the
                        // PAYCODE test. Recurring columns carry empty text here.
                        if (tempPriors.ContainsKey(pair.Key))
                            insTempSql.Append(tempPriors[pair.Key].ToString());
                        // Each INSERT ends with the same GROUP BY, which is empty when bsql3a was.
                        insTempSql.Append(bsql3b + "\r\n ");
                        insTempSql.Append("\r\n ");
                    }
                }

                // A last INSERT leaves every measure at 0 and has no pay code or period filter. It
                // writes each distinct combination of the plain columns into @TEMP2, so groups
                // with no matching measure rows still appear in the final SELECT.
                insTempSql.Append(insertTempFieldsString + " \r\n ");
                insTempSql.Append(bsql2a + bsqlCol + "\r\n ");
                insTempSql.Append(bsql2aD + "\r\n ");
                insTempSql.Append(bsql2b + "\r\n ");
                insTempSql.Append(bsql3b + "\r\n ");
                insTempSql.Append("\r\n ");

                // The batch is assembled in this order: the declaration, all the INSERTs, then the
                // final SELECT.
                declTempSql.Append(insTempSql.ToString() + "\r\n ");

                StringBuilder selTempSql = new StringBuilder("SELECT \r\n ");
                // The final SELECT applies bsql3 over @TEMP2 under the alias TEMP2, the name the
                // masking CASE terms use for EMP_NO. It then adds the shared GROUP BY and the
                // ORDER BY.
                if (!string.IsNullOrEmpty(insTempSql.ToString()))
                {
                    selTempSql.Append(bsql3 + "\r\n ");
                    bsql2aD = "FROM @TEMP2 TEMP2 ";
                    selTempSql.Append(bsql2aD + "\r\n ");
                    selTempSql.Append(bsql3b + "\r\n ");
                    selTempSql.Append(s + "\r\n ");
                    declTempSql.Append(selTempSql.ToString() + "\r\n ");
                    bsql1 += declTempSql.ToString();
                }
                else
                {
                    // This branch selects straight from @TEMP under the alias TEMP2 and returns
                    // only that SELECT, without declaring or filling @TEMP2.
                    selTempSql.Append(bsql3 + "\r\n ");
                    bsql2aD = "FROM @TEMP TEMP2 ";
                    selTempSql.Append(bsql2aD + "\r\n ");
                    selTempSql.Append(bsql3b + "\r\n ");
                    selTempSql.Append(s + "\r\n ");
                    bsql1 += selTempSql.ToString();
                }
                return bsql1;
            }
            
            // Nothing is built when isPHtrxColInclude is false.
            return "";
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a T-SQL string literal, so A'B
        /// becomes A''B. A null value is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Escapes a list that is already joined with "','": it splits on that separator, doubles
        /// the quotes inside each item and rejoins. So 01','0'2 becomes 01','0''2, and the caller's
        /// wrapping gives IN ('01','0''2'). A null value is returned as null.
        /// </summary>
        private static string EscapeSqlLiteralList(string values)
        {
            if (values == null)
                return values;
            return string.Join("','", values.Split(new[] { "','" }, StringSplitOptions.None).Select(v => v.Replace("'", "''")));
        }
    }
}
