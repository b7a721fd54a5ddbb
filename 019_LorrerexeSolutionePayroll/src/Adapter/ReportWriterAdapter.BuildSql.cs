/*
 * Generates a T-SQL script for a report. The script declares a table variable @TEMP2, fills it
 * from @TEMP with one INSERT ... SELECT pass per aggregated report column plus a closing pass, and
 * ends with a final SELECT from @TEMP2 that groups, can drop rows whose FLOAT columns are all
 * zero, and orders the result. BuildSql walks the rows of dtColumnTable once, in order. For each
 * row it appends text to several parallel builders: the declaration, the insert column list, a
 * zero-filled pass select list, the final select list, the join conditions and the GROUP BY. It
 * also records a per-column pass expression, pay code and period filter in dictionaries keyed by
 * column name. After the walk it adds fixed key and group-by columns, builds ORDER BY from session
 * values, trims trailing separators and joins the pieces. SqlLiteral and SqlCycleList double
 * single quotes in period and cycle values before they are placed inside quoted literals.
 */
using System;
using System.Collections.Generic;

using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data.SqlClient;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        public string BuildSql(bool isPHtrxColInclude, DbConnect DbConn, DataTable dtColumnTable, ReportWriterProfileItem itemReportWriter, DataTable dtREPORTCODE_M, Dictionary<string, string> declTemp2Cols, string sHideWage, string WQuery, bool isTOTAL_BONUS, string mPeriodFrom, string mPeriodTo, string mCycle, string sGroupBy1, string sGroupBy2, string sGroupBy3, string sGroupBy4, string sFirstTable, string sSecondTable, string sThirdTable, string sForthTable, string sFirstColumn, string sSecondColumn, string sThirdColumn, string sForthColumn, ref string sqlCTable)
        {
            // Set by exactly one of the two outer branches, so the caller gets either the
            // generated script or an empty string, never null.
            string functionResult = null;
            if (isPHtrxColInclude)
            {
                // Stays an empty table unless PrintRemark is "1". Every query against it sits
                // behind the same PrintRemark test. There, a pay code with an ALLOW_CODE match
                // adds a <column>_REMARKS column to the declaration, the insert list, both select
                // lists and GROUP BY.
                DataTable dtReportRemarks = new DataTable();
                if (itemReportWriter.PrintRemark == "1")
                    dtReportRemarks = AllowCodeTable(DbConn);

                // Receives the finished script at the end. That is either the declaration, the
                // INSERT passes, the closing pass and the final SELECT, or only the final SELECT
                // when no insert text was built.
                string temp2Declaration = string.Empty;
                // Declaration header. Each column definition appended to it ends in ", ". After
                // the loop the last two characters are cut and " )" closes the list. Definitions
                // are appended only when declTemp2Cols has entries; otherwise the header gets no
                // column definitions.
                string temp2DeclareHead = "Declare @TEMP2 as Table ( ";
                // Column list shared by every INSERT pass. INSERT ... SELECT matches columns by
                // position, so every column appended here is appended to temp2Part2ZeroColumns at
                // the same step and in the same order; otherwise values would land in the wrong
                // @TEMP2 columns.
                string temp2Part1 = "Insert Into @TEMP2 ( ";
                // Keyed by column name with spaces turned into underscores. The value is the SQL
                // that replaces that column's "0 AS [name]" placeholder in its own pass. The
                // dictionary is also the duplicate guard: a name already present is skipped.
                // Formula code later inspects these values for SUM or MAX to choose aggregates.
                Dictionary<string, string> temp2Cols = new Dictionary<string, string>();
                // Pay code text per column, turned into a PAYCODE filter in that column's pass.
                // The value can be a single code, several codes already joined with "','", an
                // allowance report group code, or the marker ALLPAYCODE. A column without an entry
                // gets no pay code filter.
                Dictionary<string, string> colPayCodes = new Dictionary<string, string>();
                // True marks a column whose temp2Cols entry gets its own INSERT pass. False marks
                // a pass-through column that is only copied through the shared template. Entries
                // are added with Add, so adding the same name twice throws ArgumentException.
                Dictionary<string, bool> colCAGG = new Dictionary<string, bool>();
                // Formula columns (ColumnDescr TWO_COLUMN_* or SUB_COLUMN_*), keyed by trimmed
                // ColumnName with brackets and spaces kept, mapped to the SQL built for them. A
                // later formula whose operand is one of these columns embeds this SQL instead of
                // the column name, which is how formulas nest. A formula can therefore only
                // reference formulas from earlier rows.
                Dictionary<string, string> colsTwotables = new Dictionary<string, string>();
                // Current row's column name without brackets. Spaces are kept here and turned into
                // underscores wherever the name is used as an identifier. The GROUP BY loop after
                // the main loop reuses this variable.
                string t2tcolumn1 = string.Empty;
                // First operand of a two-column formula: either a plain column name or the stored
                // SQL of an earlier formula column. It is declared outside the loop, so it keeps
                // the previous row's value until the next formula row reassigns it.
                string firstOperand = string.Empty;
                // Second operand of a two-column formula, resolved the same way as firstOperand.
                string t2tcolumn2 = string.Empty;
                // Each INSERT pass selects DISTINCT rows, so identical grouped rows read from
                // @TEMP become a single @TEMP2 row.
                string temp2SelectHead = "SELECT DISTINCT ";
                // Select list of the final query over @TEMP2. The masking CASE expressions here
                // refer to TEMP2.EMP_NO. That works because this list is used only in the final
                // SELECT, whose source is aliased TEMP2.
                string temp2Part2 = string.Empty;
                // Template select list for the INSERT passes. Aggregated columns appear as "0 AS
                // [name]" and pass-through columns by name. Each pass copies the template and
                // swaps one placeholder for the real expression, so each pass carries one real
                // amount and zeros for every other aggregated column.
                string temp2Part2ZeroColumns = string.Empty;
                // Source of every INSERT pass. Period filters (TEMP.PERIOD, TEMP.CYCLE) and the
                // recurring allowance subqueries (TEMP.EMP_NO) rely on the alias TEMP. For the
                // final SELECT this variable is replaced by an @TEMP2 source.
                string temp2Part3 = "FROM ( SELECT * FROM @TEMP ) AS TEMP ";
                // Completed after the loop with the conditions gathered in temp2GroupByCol, or
                // with "1=1 " when there are none. Either way, the pay code and period filters can
                // always be appended starting with AND.
                string temp2Part4 = "WHERE ";
                // temp2Part6 collects the GROUP BY clause shared by the passes and the final
                // SELECT. temp2Part7 collects the ORDER BY clause, which only the final SELECT
                // uses.
                string temp2Part6 = string.Empty;
                string temp2Part7 = string.Empty;
                // One ISNULL equality per column from a table other than P_HTRX and outside a
                // back-pay group. Each term ends in " AND", and the last three characters are cut
                // when the text becomes the WHERE condition. The GROUP BY clause is built only
                // when this text is not empty.
                string temp2GroupByCol = string.Empty;
                // Per-row period and cycle. Each row can override the report-level mPeriodFrom,
                // mPeriodTo and cycle with its own PeriodFrom, PeriodTo and Cycle cells.
                string t2tperiodFrom = string.Empty; string t2tperiodTo = string.Empty;
                string t2tcycle = string.Empty;
                // Despite the DataTable-like name, this is a dictionary. It maps a column key (the
                // same key as in temp2Cols) to the period and cycle filter text appended to that
                // column's pass; the text starts with AND or is empty.
                Dictionary<string, string> dtColumnTableCPeriod = new Dictionary<string, string>();

                // t2tperiod is rebuilt for every row. _rectypeag holds the row's ALLOWAMT_TYPE,
                // and a RECURRING value switches several branches to an @EMPALW subquery.
                string t2tperiod = string.Empty; string _rectypeag = string.Empty;
                // Lists allowance codes that carry a report group code. A column whose pay code
                // equals one of these RPTCODE values is later filtered on all allowance codes of
                // that group rather than on the group code itself.
                string by = "select Distinct ALLOW_CODE,RPTCODE from ALLOWNCE Where RPTCODE IS NOT NULL AND RPTCODE!=''";
                // Loads the result into DbConn.dbDataSet under the name dtAllowGroupCodeTable. The
                // INSERT-pass assembly at the end looks the table up there by that name.
                DbConn.OpenTable(by, false, "dtAllowGroupCodeTable");

                // Single pass over the report columns in table order. The order matters in two
                // ways: the insert list, template and final list grow in this order, and a formula
                // row can only embed a formula from an earlier row.
                for (int colCount = 0; colCount < dtColumnTable.Rows.Count; colCount++)
                {

                    // A DBNull cell is not a null reference, but its ToString is empty, so both
                    // DBNull and an empty PeriodFrom fall back to mPeriodFrom. Example: an empty
                    // cell with mPeriodFrom P1 gives P1. Formula rows reuse PeriodFrom for FieldId
                    // references, so for them this value is not a period.
                    t2tperiodFrom = (dtColumnTable.Rows[colCount]["PeriodFrom"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["PeriodFrom"].ToString())) ? dtColumnTable.Rows[colCount]["PeriodFrom"].ToString().Trim() : mPeriodFrom;
                    // Same fallback for the upper bound, using mPeriodTo.
                    t2tperiodTo = (dtColumnTable.Rows[colCount]["PeriodTo"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["PeriodTo"].ToString())) ? dtColumnTable.Rows[colCount]["PeriodTo"].ToString().Trim() : mPeriodTo;
                    // Falls back to the report's Cycle with every "','" turned into a comma, so
                    // A','B becomes A,B. When neither the row nor the report has a cycle, the
                    // result is an empty string and no cycle test is added below.
                    t2tcycle = (dtColumnTable.Rows[colCount]["Cycle"] != null && !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["Cycle"].ToString())) ? dtColumnTable.Rows[colCount]["Cycle"].ToString().Trim() : (itemReportWriter != null && !string.IsNullOrEmpty(itemReportWriter.Cycle)) ? itemReportWriter.Cycle.Replace("','", ",") : "";

                    // Read as text; the RECURRING test below upper-cases it, so recurring and
                    // Recurring count as well.
                    _rectypeag = dtColumnTable.Rows[colCount]["ALLOWAMT_TYPE"].ToString().Trim();

                    // Recurring allowance columns get no period or cycle filter. In the IS_SUM
                    // branches below, their amount is read per employee from @EMPALW instead of
                    // from @TEMP.
                    if (_rectypeag.ToUpper() == "RECURRING")
                        t2tperiod = string.Empty; 
                    else
                    {
                        // Builds an inclusive range test on TEMP.PERIOD. SqlLiteral doubles any
                        // single quote so that a value such as O'X stays inside its quoted
                        // literal.
                        t2tperiod = " AND TEMP.PERIOD >= '" + SqlLiteral(t2tperiodFrom) + "' AND TEMP.PERIOD <= '" + SqlLiteral(t2tperiodTo) + "' ";
                        // A cycle test is added only when the row or the report defines a cycle;
                        // otherwise rows of every cycle within the period pass.
                        if (!string.IsNullOrEmpty(t2tcycle))
                        {
                            // Report type F passes the comma list, for example A,B, to the
                            // table-valued function GetCycle and tests TEMP.CYCLE against its
                            // VALUE column.
                            if (itemReportWriter.ReportType == "F")
                                t2tperiod += " AND TEMP.CYCLE IN (SELECT VALUE FROM GetCycle('" + SqlLiteral(t2tcycle) + "')) ";
                            else
                            {
                                // For other report types the row's own cycle only decides whether
                                // a cycle test is added. The three bonus columns are pinned to
                                // cycle B, the three special columns to cycle S, and every other
                                // column uses mCycle. Example: mCycle 1','2 gives TEMP.CYCLE IN
                                // ('1','2').
                                if (dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim() == "BONUS_NETT_WAGE" || dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim() == "BONUSEMPLOYEECPF" || dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim() == "BONUSEMPLOYERCPF")
                                    t2tperiod += "AND TEMP.CYCLE IN ('B')";
                                else if (dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim() == "SPECIAL_NETT_WAGE" || dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim() == "SPECIALEMPLOYEECPF" || dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim() == "SPECIALEMPLOYERCPF")
                                    t2tperiod += "AND TEMP.CYCLE IN ('S')";
                                else
                                    t2tperiod += "AND TEMP.CYCLE IN ('" + SqlCycleList(mCycle) + "') ";
                            }
                                
                        }
                    }

                    // Brackets are removed so the name can be re-wrapped as [name] wherever it
                    // becomes an identifier in generated SQL.
                    t2tcolumn1 = dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                    string colCode = dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                    // Records whether the configured name was bracketed, so colCode can be
                    // bracketed again after its suffix is trimmed.
                    bool isColCodeWithDash = dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim().Contains("[") ? true : false;
                    // For a non-zero ColumnMFlag the name ends in its IDX, which is trimmed off to
                    // get the report code: one character when IDX is 9 or less, two when IDX is
                    // above 9. Example: ALW12 with IDX 12 gives ALW, and [ALW3] with IDX 3 gives
                    // [ALW]. IDX must parse as an integer, or Convert.ToInt32 throws.
                    if (dtColumnTable.Rows[colCount]["ColumnMFlag"].ToString().Trim() != "0")
                    {
                        int idx = Convert.ToInt32(dtColumnTable.Rows[colCount]["IDX"].ToString().Trim());
                        if (idx > 9) colCode = isColCodeWithDash ? "[" + colCode.Substring(0, colCode.Length - 2) + "]" : colCode.Substring(0, colCode.Length - 2); else colCode = isColCodeWithDash ? "[" + colCode.Substring(0, colCode.Length - 1) + "]" : colCode.Substring(0, colCode.Length - 1);
                    }
                    else
                    {
                        // No index suffix: the code is the name itself, bracketed again if the
                        // configured name was bracketed.
                        colCode = isColCodeWithDash ? "[" + colCode + "]" : colCode;
                    }

                    // Matches the code against the GROUP column of dtBACKPAYGROUP, which must
                    // already be loaded into DbConn.dbDataSet. If that table is absent, the Tables
                    // indexer returns null and Select throws NullReferenceException. A match sends
                    // the row to the group pay code branch at the end of the loop.
                    DataRow[] drBGRow = DbConn.dbDataSet.Tables["dtBACKPAYGROUP"].Select("[GROUP]='" + colCode + "'");

                    // Ordinary column: handled by source table and, for P_HTRX, by the IS_SUM
                    // setting of its report code.
                    if (drBGRow.Length == 0)
                    {
                        // P_HTRX columns are classified by report code and aggregated per pay
                        // code. Columns from all other tables pass through and also feed the
                        // grouping condition.
                        if (dtColumnTable.Rows[colCount]["TableName"].ToString().Trim() == "P_HTRX")
                        {
                            DataRow[] drAlwRows;
                            // SDF and PH must match Code exactly. Other codes also match a
                            // bracketed form, so OT finds a Code of OT or [OT].
                            if (colCode.Trim().Replace("[", "").Replace("]", "") == "SDF")
                                drAlwRows = dtREPORTCODE_M.Select("Code='" + colCode + "'");
                            else if (colCode.Trim().Replace("[", "").Replace("]", "") == "PH")
                                drAlwRows = dtREPORTCODE_M.Select("Code='" + colCode + "'");
                            else
                                drAlwRows = dtREPORTCODE_M.Select("Code='" + colCode + "' OR Code='[" + colCode + "]'");
                            // When the code has no entry in dtREPORTCODE_M, the column is
                            // classified by FIELDTYPE in the two branches that follow this block.
                            if (drAlwRows.Length != 0)
                            {
                                // Every matching report code row is visited, but the ContainsKey
                                // guards mean only the first one adds the column; later matches
                                // leave the builders unchanged.
                                foreach (DataRow alw in drAlwRows)
                                {
                                    // A DBNull IS_SUM is not a null reference, and its ToString is
                                    // empty, so it takes the empty-string branch below. The else
                                    // branch at the end of this block handles an IS_SUM that holds
                                    // a null reference.
                                    if (alw["IS_SUM"] != null)
                                    {
                                        // Empty IS_SUM: the column gets its own pass storing
                                        // COALESCE(MAX(col),0). The final SELECT combines the
                                        // passes with MAX, or with SUM for the fourteen codes
                                        // listed in the test below.
                                        if (alw["IS_SUM"].ToString() == string.Empty)
                                        {
                                            // Keys use underscores for spaces, so OT AMT and
                                            // OT_AMT count as the same column and only the first
                                            // row adds it.
                                            if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                            {
                                                // Looks up this column's declaration. When
                                                // declTemp2Cols has any entries, it must contain
                                                // this key or the indexer throws
                                                // KeyNotFoundException. When it is empty, nothing is
                                                // appended.
                                                temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                // Expression swapped into this column's placeholder
                                                // in its own pass. COALESCE turns a group with no
                                                // matching pay code rows into 0 instead of NULL.
                                                temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(MAX([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                // Placeholder that every other pass leaves as 0, so
                                                // each pass carries only the amount of the column it
                                                // belongs to.
                                                temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                // The final SELECT aggregates the rows of all passes
                                                // per group. Example: pass rows of 100 and 150 for
                                                // the same group give 150 under MAX and 250 under
                                                // SUM. The fourteen listed codes, BANKAMT through
                                                // EIS_WAGE, use SUM; every other code uses MAX.
                                                if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_EE"  && colCode != "EIS_ER" && colCode != "EIS_WAGE")
                                                    temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                else
                                                    temp2Part2 = temp2Part2 + " \r\n SUM([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                // True: the insert assembly gives this column its
                                                // own pass.
                                                colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                // RetrieveReportCodePaycode maps the report code,
                                                // with its index suffix removed, to the pay code
                                                // used in this column's PAYCODE filter.
                                                colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                            }
                                        }
                                        else if (alw["IS_SUM"].ToString() == "0")
                                        {
                                            // IS_SUM "0" with sHideWage Y: numeric columns are
                                            // replaced by a mask, and other columns pass through
                                            // unmasked.
                                            if (sHideWage == "Y")
                                            {
                                                // Tests FIELDTYPE as stored, without upper-casing,
                                                // so only upper-case type names such as INT or
                                                // DECIMAL count as numeric here. An empty or DBNull
                                                // FIELDTYPE counts as non-numeric.
                                                if ((dtColumnTable.Rows[colCount]["FIELDTYPE"] != null &&
                                                    !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString())) &&
                                                (
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("INT")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("DOUBLE")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("FLOAT")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("DECIMAL")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("SINGLE"))
                                                ))
                                                {
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        // The declaration, insert list, template and final
                                                        // list are each extended for the new column in the
                                                        // same step, which keeps their positions aligned.
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "[" + t2tcolumn1.Replace(" ", "_") + "]");
                                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        // The final SELECT shows a row of asterisks for
                                                        // every employee. Because colCAGG is false, no pass
                                                        // of its own is built; the column only gets 0 from
                                                        // the shared template.
                                                        temp2Part2 = temp2Part2 + " \r\n '**********' AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), false);
                                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    }
                                                }
                                                else
                                                {
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "[" + t2tcolumn1.Replace(" ", "_") + "]");

                                                        // These four columns are left out of the GROUP BY
                                                        // clause built later, so they are wrapped in MAX in
                                                        // both the template and the final list to stay valid
                                                        // next to the grouping.
                                                        if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                                        {
                                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        }
                                                        else
                                                        {
                                                            // Pass-through column: copied unchanged through
                                                            // every pass and into the final SELECT. The GROUP BY
                                                            // loop later adds it to the grouping.
                                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        }
                                                        // False: no pass of its own. The value comes from
                                                        // the rows of the shared passes.
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), false);
                                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    }
                                                }
                                            }
                                            else if (sHideWage == "Q")
                                            {
                                                // IS_SUM "0" with sHideWage Q: character columns
                                                // (type names upper-cased first) are aggregated with
                                                // MAX like unmasked data. Every other type goes to
                                                // the masked branch below.
                                                if ((dtColumnTable.Rows[colCount]["FIELDTYPE"] != null &&
                                                    !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString())) && (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("STRING")))
                                                {
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(MAX([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";


                                                        if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_EE" && colCode != "EIS_ER" && colCode != "EIS_WAGE")
                                                            temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        else
                                                            temp2Part2 = temp2Part2 + " \r\n SUM([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    }
                                                }
                                                else
                                                {
                                                    // Q mode, non-character column. The pass stores the
                                                    // group maximum rounded to DECIMAL(18,2). Every
                                                    // final-list expression is wrapped in a CASE that
                                                    // prints asterisks for employees matched by WQuery
                                                    // and the amount as text for everyone else.
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        // CONVERT to DECIMAL(18,2) rounds the group maximum
                                                        // to two decimals before COALESCE replaces a missing
                                                        // value with 0.
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(CONVERT(DECIMAL(18,2), MAX([" + t2tcolumn1.Replace(" ", "_") + "])),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                                        //For two column
                                                        if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_ADD" ||
                                                            dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MINUS" ||
                                                            dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MULTIPLY" ||
                                                            dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_DIVISION" ||
                                                             dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_ADD" ||
                                                            dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_MINUS")
                                                        {
                                                            // For formula rows, PeriodFrom and PeriodTo hold
                                                            // FieldId values of the operand rows, not periods.
                                                            // Example: 3 and 5 name the rows with FieldId 3 and
                                                            // 5 for TWO_COLUMN_*, or the whole range 3 to 5 for
                                                            // SUB_COLUMN_*.
                                                            string colFrom = dtColumnTable.Rows[colCount]["PeriodFrom"].ToString().Trim();
                                                            string colTo = dtColumnTable.Rows[colCount]["PeriodTo"].ToString().Trim();
                                                            // Null when the reference is empty; every later use
                                                            // is guarded by the empty check. A non-empty
                                                            // reference must match at least one row, or
                                                            // firstcol[0] throws IndexOutOfRangeException.
                                                            DataRow[] firstcol = colFrom == string.Empty ? null : dtColumnTable.Select("FieldId='" + colFrom + "'");
                                                            DataRow[] secondcol = colTo == string.Empty ? null : dtColumnTable.Select("FieldId='" + colTo + "'");

                                                            // TWO_COLUMN_ADD in masked mode: the result is
                                                            // SUM(first) + SUM(second), shown as asterisks for
                                                            // WQuery employees.
                                                            if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_ADD")
                                                            {
                                                                // With either operand reference empty, the column
                                                                // shows 0 or the mask. The same expression is
                                                                // stored, so later formulas that use this column
                                                                // embed it.
                                                                if (colFrom == string.Empty || colTo == string.Empty)
                                                                {
                                                                    // Stored only for the first row with this
                                                                    // ColumnName; a second row with the same name reuses
                                                                    // the text stored for the first.
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        " CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END ");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                                else
                                                                {
                                                                    // An operand that is itself an earlier formula
                                                                    // column is replaced by that formula's stored SQL,
                                                                    // so formulas nest. Any other operand stays a bare
                                                                    // column name.
                                                                    if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                        firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        firstOperand = firstcol[0]["ColumnName"].ToString().Trim();

                                                                    if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                        t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                    // Stored for nesting. Each operand is wrapped in SUM
                                                                    // unless its text already contains SUM. Example:
                                                                    // BASIC and OT give SUM(BASIC) + SUM(OT). If OT were
                                                                    // an earlier formula containing SUM, its SQL would
                                                                    // go in as (that SQL) with no second SUM.
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        "CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") + " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(" + t2tcolumn2 + "))),0)  END");
                                                                    // Final-list version: the rounded sum is CAST to
                                                                    // VARCHAR so both CASE branches are text, whereas
                                                                    // the stored version for nesting has no CAST.
                                                                    // Example: 1200.5 + 300 shows as 1500.50.
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") + " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(" + t2tcolumn2 + "))),0) AS VARCHAR)  END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                            }
                                                            else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MINUS")
                                                            {
                                                                // TWO_COLUMN_MINUS in masked mode: SUM(first) -
                                                                // SUM(second), with the same empty-reference and
                                                                // nesting rules as the addition above.
                                                                if (colFrom == string.Empty || colTo == string.Empty)
                                                                {
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        " CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END ");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                                else
                                                                {
                                                                    // Same operand resolution as for addition; an
                                                                    // operand that names an earlier formula column
                                                                    // contributes that formula's masked CASE text.
                                                                    if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                        firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        firstOperand = firstcol[0]["ColumnName"].ToString().Trim();
                                                                    if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                        t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                    // Example: a first operand totalling 500.00 and a
                                                                    // second totalling 120.25 for a group show 379.75;
                                                                    // an employee matched by WQuery sees the mask
                                                                    // instead.
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        "CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") - " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(" + t2tcolumn2 + "))),0)  END");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") - " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(" + t2tcolumn2 + "))),0) AS VARCHAR)  END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                                                }
                                                            }
                                                            else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MULTIPLY")
                                                            {
                                                                // TWO_COLUMN_MULTIPLY in masked mode: SUM(first) *
                                                                // SUM(second), rounded to two decimals.
                                                                if (colFrom == string.Empty || colTo == string.Empty)
                                                                {
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        " CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END ");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                                else
                                                                {
                                                                    if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                        firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        firstOperand = firstcol[0]["ColumnName"].ToString().Trim();
                                                                    if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                        t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                    // Both factors are group totals because each is
                                                                    // wrapped in SUM. Example: 8 and 12.345 multiply to
                                                                    // 98.76 after CONVERT to DECIMAL(18,2) rounds
                                                                    // 98.760.
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        "CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") * " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(" + t2tcolumn2 + "))),0)  END");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") * " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(" + t2tcolumn2 + "))),0) AS VARCHAR)   END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                                                }
                                                            }
                                                            else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_DIVISION")
                                                            {
                                                                // TWO_COLUMN_DIVISION in masked mode: SUM(first)
                                                                // divided by SUM(NULLIF(second,0)).
                                                                if (colFrom == string.Empty || colTo == string.Empty)
                                                                {
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        " CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END ");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                                else
                                                                {
                                                                    if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                        firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        firstOperand = firstcol[0]["ColumnName"].ToString().Trim();
                                                                    if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                        t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                    else
                                                                        t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                    // NULLIF turns each zero divisor value into NULL. If
                                                                    // every divisor value of the group is 0, the divisor
                                                                    // sum is NULL, the division yields NULL and COALESCE
                                                                    // reports 0. Example: 900 over 4 gives 225.00; 900
                                                                    // over an all-zero divisor gives 0 rather than a
                                                                    // divide-by-zero error.
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        "CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") / " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(NULLIF((" + t2tcolumn2 + "),0)))),0)  END");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2),( " + (firstOperand.Contains("SUM") ? "" : "SUM") + @"(" + firstOperand + ") / " + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + @"(NULLIF((" + t2tcolumn2 + "),0)))),0) AS VARCHAR)  END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                                                }
                                                            }
                                                            else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_ADD")
                                                            {
                                                                // SUB_COLUMN_ADD in masked mode: adds every column
                                                                // whose FieldId lies between the two references,
                                                                // both ends included.
                                                                if (colFrom == string.Empty || colTo == string.Empty)
                                                                {
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        " CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END ");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                                else
                                                                {
                                                                    string navColumnsAdd = string.Empty;
                                                                    // Convert.ToInt16 requires both references to be
                                                                    // integers in Int16 range, or it throws
                                                                    // FormatException or OverflowException. The
                                                                    // direction only changes the order of the terms.
                                                                    if (Convert.ToInt16(colFrom) > Convert.ToInt16(colTo))
                                                                    {
                                                                        // Descending walk from the larger FieldId down to
                                                                        // the smaller, inclusive. Example: 5 to 3 visits
                                                                        // FieldId 5, 4 and 3.
                                                                        for (int j = Convert.ToInt16(colFrom); j >= Convert.ToInt16(colTo); j--)
                                                                        {
                                                                            // Every FieldId in the range must exist in
                                                                            // dtColumnTable, or dr[0] throws
                                                                            // IndexOutOfRangeException.
                                                                            DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                            // An earlier formula column contributes its stored
                                                                            // SQL, wrapped in SUM unless that text already
                                                                            // contains SUM. Any other column contributes
                                                                            // SUM(name). Each term ends with " +".
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsAdd = navColumnsAdd + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") +";
                                                                            else
                                                                                navColumnsAdd = navColumnsAdd + " SUM(" + dr[0]["ColumnName"].ToString().Trim() + ") +";

                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Ascending walk, both ends included. Example: 2 to
                                                                        // 4 visits FieldId 2, 3 and 4.
                                                                        for (int j = Convert.ToInt16(colFrom); j <= Convert.ToInt16(colTo); j++)
                                                                        {
                                                                            DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsAdd = navColumnsAdd + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") +";
                                                                            else
                                                                                navColumnsAdd = navColumnsAdd + " SUM(" + dr[0]["ColumnName"].ToString().Trim() + ") +";
                                                                        }
                                                                    }

                                                                    // Drops the final plus sign. Example for FieldId 3
                                                                    // to 5 over A, B and C: " SUM(A) + SUM(B) + SUM(C)
                                                                    // +" becomes " SUM(A) + SUM(B) + SUM(C) ".
                                                                    navColumnsAdd = navColumnsAdd.Substring(0, navColumnsAdd.Length - 1);
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        "CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE COALESCE(CONVERT(DECIMAL(18,2),(" + navColumnsAdd + " )),0)  END ");
                                                                    // The range sum is used twice: without a cast in
                                                                    // colsTwotables for nesting, and cast to VARCHAR
                                                                    // inside the masking CASE for display.
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2),(" + navColumnsAdd + " )),0) AS VARCHAR)  END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                            }
                                                            else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_MINUS")
                                                            {
                                                                // SUB_COLUMN_MINUS in masked mode: the first column
                                                                // of the walk minus every later one. For FieldId 3
                                                                // to 5 over A, B and C the result is SUM(A) - SUM(B)
                                                                // - SUM(C); for 5 to 3 it is SUM(C) - SUM(B) -
                                                                // SUM(A).
                                                                if (colFrom == string.Empty || colTo == string.Empty)
                                                                {
                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        " CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END ");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE 0 END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                                else
                                                                {
                                                                    string navColumnsMinus = string.Empty;
                                                                    // The walk direction decides which column is the
                                                                    // minuend, so swapping PeriodFrom and PeriodTo
                                                                    // changes the result, not just the order of terms.
                                                                    if (Convert.ToInt16(colFrom) > Convert.ToInt16(colTo))
                                                                    {
                                                                        for (int j = Convert.ToInt16(colFrom); j >= Convert.ToInt16(colTo); j--)
                                                                        {
                                                                            DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsMinus = navColumnsMinus + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") -";
                                                                            else
                                                                                navColumnsMinus = navColumnsMinus + " SUM(" + dr[0]["ColumnName"].ToString().Trim() + ") -";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        for (int j = Convert.ToInt16(colFrom); j <= Convert.ToInt16(colTo); j++)
                                                                        {
                                                                            DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsMinus = navColumnsMinus + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") -";
                                                                            else
                                                                                navColumnsMinus = navColumnsMinus + " SUM(" + dr[0]["ColumnName"].ToString().Trim() + ") -";
                                                                        }
                                                                    }
                                                                    // Removes the trailing minus sign left by the last
                                                                    // term.
                                                                    navColumnsMinus = navColumnsMinus.Substring(0, navColumnsMinus.Length - 1);

                                                                    if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                        colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                        "CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE COALESCE(CONVERT(DECIMAL(18,2),(" + navColumnsMinus + " )),0)  END ");
                                                                    temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2),(" + navColumnsMinus + " )),0) AS VARCHAR)  END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                }
                                                            }
                                                        }
                                                        else if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_EE" && colCode != "EIS_ER" && colCode != "EIS_WAGE")
                                                            temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), MAX([" + t2tcolumn1.Replace(" ", "_") + "])),0) AS VARCHAR) END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        else
                                                            temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM([" + t2tcolumn1.Replace(" ", "_") + "])),0) AS VARCHAR) END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        // In Q mode every masked numeric column, formula or
                                                        // not, gets its own pass.
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                        // The fourteen listed codes get no pay code entry,
                                                        // so their pass reads every PAYCODE. Formula columns
                                                        // in this branch still receive the pay code of their
                                                        // own report code.
                                                        if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_ER" && colCode != "EIS_EE" && colCode != "EIS_WAGE")
                                                            colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // IS_SUM "0" without masking: every column is
                                                // aggregated and gets its own pass, and formula
                                                // columns are built without masking CASE
                                                // expressions.
                                                if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                {
                                                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                    temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    // TOTAL_EIS and TOTAL_SOCSO are summed within their
                                                    // own pass; every other column takes the group
                                                    // maximum.
                                                    if (t2tcolumn1.Replace(" ", "_") == "TOTAL_EIS" || t2tcolumn1.Replace(" ", "_") == "TOTAL_SOCSO")
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(SUM([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                    else
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(MAX([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                                    //For two column
                                                    if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_ADD" ||
                                                        dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MINUS" ||
                                                        dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MULTIPLY" ||
                                                        dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_DIVISION" ||
                                                        dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_ADD" ||
                                                        dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_MINUS")
                                                    {
                                                        // Operand references come from PeriodFrom and
                                                        // PeriodTo as FieldId values, as in the masked
                                                        // branch.
                                                        string colFrom = dtColumnTable.Rows[colCount]["PeriodFrom"].ToString().Trim();
                                                        string colTo = dtColumnTable.Rows[colCount]["PeriodTo"].ToString().Trim();
                                                        DataRow[] firstcol = colFrom == string.Empty ? null : dtColumnTable.Select("FieldId='" + colFrom + "'");
                                                        DataRow[] secondcol = colTo == string.Empty ? null : dtColumnTable.Select("FieldId='" + colTo + "'");

                                                        // TWO_COLUMN_ADD without masking. The stored formula
                                                        // and the final-list text are built separately, and
                                                        // each chooses SUM, MAX or no wrapper per operand.
                                                        if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_ADD")
                                                        {
                                                            // An empty reference stores " 0 " and shows 0, so
                                                            // later formulas that use this column embed 0.
                                                            if (colFrom == string.Empty || colTo == string.Empty)
                                                            {
                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    " 0 ");
                                                                temp2Part2 = temp2Part2 + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                            else
                                                            {
                                                                // Operand resolution as before: an earlier formula
                                                                // column contributes its stored SQL, anything else
                                                                // its bare name.
                                                                if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                    firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    firstOperand = firstcol[0]["ColumnName"].ToString().Trim();

                                                                if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                    t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                // originColName is the trimmed ColumnName with
                                                                // brackets and spaces kept, matching colsTwotables
                                                                // keys. tbclolumn1 and tbclolumn2 strip brackets so
                                                                // they can be compared with temp2Cols keys.
                                                                string originColName = dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim();
                                                                string tbclolumn1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumn2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablename = firstcol[0]["TableName"].ToString();
                                                                string tablename2 = secondcol[0]["TableName"].ToString();
                                                                // Matches any of + - * /. An operand text containing
                                                                // one is already an expression and gets no aggregate
                                                                // wrapper.
                                                                string checkSymbol = @"[+\-*/]";
                                                                string SUM = string.Empty;
                                                                string SUM2 = string.Empty;
                                                                // The formula is stored only for the first row with
                                                                // this name; a later row with the same ColumnName
                                                                // keeps the first row's formula.
                                                                if (!colsTwotables.ContainsKey(originColName))
                                                                {
                                                                    // check if 1 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn1))
                                                                    {
                                                                        // The operand is a key of temp2Cols, so the
                                                                        // aggregate is taken from its pass expression.
                                                                        // Example: OT with COALESCE(MAX([OT]),0) AS [OT]
                                                                        // gives MAX, TOTAL_EIS with a SUM expression gives
                                                                        // SUM, and a plain [col] expression gives no
                                                                        // wrapper.
                                                                        if (Regex.IsMatch(tbclolumn1, checkSymbol))
                                                                            SUM = "";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("SUM"))
                                                                            SUM = "SUM";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        // The operand is not a temp2Cols key (a formula text
                                                                        // or a name without an entry). A contained operator
                                                                        // gives no wrapper; SUM in the text or a P_HTRX
                                                                        // source table gives SUM; MAX in the text gives MAX;
                                                                        // anything else gives none.
                                                                        if (Regex.IsMatch(firstOperand, checkSymbol))
                                                                            SUM = "";
                                                                        else if (firstOperand.Contains("SUM") || tablename == "P_HTRX")
                                                                            SUM = "SUM";
                                                                        else if (firstOperand.Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }
                                                                        
                                                                    // check if 2 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn2))
                                                                    {
                                                                        // Same choice for the second operand, stored in
                                                                        // SUM2.
                                                                        if (Regex.IsMatch(tbclolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("SUM"))
                                                                            SUM2 = "SUM";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Regex.IsMatch(t2tcolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (t2tcolumn2.Contains("SUM") || tablename2 == "P_HTRX")
                                                                            SUM2 = "SUM";
                                                                        else if (t2tcolumn2.Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }

                                                                    // Example: a first operand BASIC whose pass
                                                                    // expression uses MAX, and a second operand OT from
                                                                    // a P_HTRX row without a temp2Cols entry, store
                                                                    // COALESCE(CONVERT(DECIMAL(18,2),MAX(BASIC) +
                                                                    // SUM(OT)),0).
                                                                    string sumAutoCal = "COALESCE(CONVERT(DECIMAL(18,2),"+ SUM + "(" + firstOperand + ") + " + SUM2 + "(" + t2tcolumn2 + ")),0)";
                                                                       

                                                                    colsTwotables.Add(originColName, sumAutoCal);

                                                                }


                                                                // The final-list text is built from the same
                                                                // operands but makes its own aggregate choice below,
                                                                // independent of the stored formula.
                                                                string tbclolumnC1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumnC2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablenameC1 = firstcol[0]["TableName"].ToString();
                                                                string tablenameC2 = secondcol[0]["TableName"].ToString();
                                                                // dictDt lists every raw ColumnName of the report,
                                                                // untrimmed and with brackets kept. It is used only
                                                                // in the closing-parenthesis test below.
                                                                List<string> dictDt = new List<string>();
                                                                foreach (DataRow temp in dtColumnTable.Rows) { dictDt.Add(temp["ColumnName"].ToString()); }


                                                                    // First operand in the final list. A temp2Cols key
                                                                    // opens COALESCE(CONVERT(DECIMAL(18,2), followed by
                                                                    // its pass aggregate. An operand equal to a stored
                                                                    // formula goes in bare, in parentheses. Any other
                                                                    // text picks SUM or MAX from its content, SUM for a
                                                                    // P_HTRX table, or no wrapper.
                                                                    if (temp2Cols.ContainsKey(tbclolumnC1))
                                                                {
                                                                    if (temp2Cols[tbclolumnC1].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + @") + ";
                                                                    else if (temp2Cols[tbclolumnC1].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + @") + ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + @") + ";
                                                                }
                                                                else if (colsTwotables.ContainsValue(firstOperand))
                                                                    temp2Part2 = temp2Part2 + "\r\n (" + firstOperand + @") + ";
                                                                else
                                                                {
                                                                    if (firstOperand.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + @") + ";
                                                                    else if (firstOperand.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + @") + ";
                                                                    else if (tablenameC1 == "P_HTRX")
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), " + (firstOperand.Contains("SUM") ? "" : "SUM") + "(" + firstOperand + @") + ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + @") + ";
                                                                }
                                                                // Second operand in the final list, tested in the
                                                                // same order; this half never opens a COALESCE.
                                                                if (temp2Cols.ContainsKey(tbclolumnC2))
                                                                {
                                                                    if (temp2Cols[tbclolumnC2].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (temp2Cols[tbclolumnC2].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @")";
                                                                }
                                                                else if (colsTwotables.ContainsValue(t2tcolumn2))
                                                                    temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @")";
                                                                else
                                                                {
                                                                    if (t2tcolumn2.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (t2tcolumn2.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else if (tablenameC2 == "P_HTRX")
                                                                        temp2Part2 = temp2Part2 + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + "(" + t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @")";
                                                                }

                                                                // Set when any stored formula's text contains the
                                                                // second operand. When this column's formula was
                                                                // stored just above, its own text contains the
                                                                // second operand, so the flag is set in that case.
                                                                bool hasCalMisUsedCol = false;
                                                                foreach (string val in colsTwotables.Values)
                                                                {
                                                                    if (val.Contains(t2tcolumn2))
                                                                    {
                                                                        hasCalMisUsedCol = true;
                                                                        break;
                                                                    }
                                                                }
                                                                
                                                                // Appends "),0)" to close COALESCE(CONVERT( when the
                                                                // first operand is a temp2Cols key or a raw
                                                                // ColumnName and the second operand is a stored
                                                                // formula or appears inside one. Otherwise only the
                                                                // alias is appended.
                                                                if ((temp2Cols.ContainsKey(tbclolumnC1) || dictDt.Contains(tbclolumnC1)) && (colsTwotables.ContainsValue(t2tcolumn2) || hasCalMisUsedCol))
                                                                    temp2Part2 = temp2Part2 + "),0) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                else
                                                                    temp2Part2 = temp2Part2 + " AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                        }
                                                        else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MINUS")
                                                        {
                                                            // TWO_COLUMN_MINUS without masking: the same
                                                            // structure as the addition above, with a minus
                                                            // between the operands.
                                                            if (colFrom == string.Empty || colTo == string.Empty)
                                                            {
                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    " 0 ");
                                                                temp2Part2 = temp2Part2 + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                            else
                                                            {
                                                                if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                    firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    firstOperand = firstcol[0]["ColumnName"].ToString().Trim();
                                                                if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                    t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                string originColName = dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim();
                                                                string tbclolumn1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumn2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablename = firstcol[0]["TableName"].ToString();
                                                                string tablename2 = secondcol[0]["TableName"].ToString();
                                                                string checkSymbol = @"[+\-*/]";
                                                                string SUM = string.Empty;
                                                                string SUM2 = string.Empty;
                                                                
                                                                if (!colsTwotables.ContainsKey(originColName))
                                                                {
                                                                    // check if 1 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn1))
                                                                    {
                                                                        if (Regex.IsMatch(tbclolumn1, checkSymbol))
                                                                            SUM = "";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("SUM"))
                                                                            SUM = "SUM";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        // For subtraction the first operand's fallback test
                                                                        // needs both conditions: it gets SUM only when its
                                                                        // text contains SUM and its table is P_HTRX. The
                                                                        // second operand keeps the either-or test used for
                                                                        // addition.
                                                                        if (Regex.IsMatch(firstOperand, checkSymbol))
                                                                            SUM = "";
                                                                        else if (firstOperand.Contains("SUM") && tablename == "P_HTRX")
                                                                            SUM = "SUM";
                                                                        else if (firstOperand.Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }

                                                                    // check if 2 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn2))
                                                                    {
                                                                        if (Regex.IsMatch(tbclolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("SUM"))
                                                                            SUM2 = "SUM";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Regex.IsMatch(t2tcolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (t2tcolumn2.Contains("SUM") || tablename2 == "P_HTRX")
                                                                            SUM2 = "SUM";
                                                                        else if (t2tcolumn2.Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }

                                                                    // Example: GROSS with a MAX pass expression minus
                                                                    // DEDUCT with a SUM pass expression stores
                                                                    // COALESCE(CONVERT(DECIMAL(18,2),MAX(GROSS) -
                                                                    // SUM(DEDUCT)),0).
                                                                    string sumAutoCal = @"COALESCE(CONVERT(DECIMAL(18,2)," + SUM + @"(" + firstOperand + @") - " + SUM2 + @"(" + t2tcolumn2 + @")),0)";
                                                                    colsTwotables.Add(originColName, sumAutoCal);
                                                                    
                                                                }

                                                               
                                                                string tbclolumnC1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumnC2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablenameC1 = firstcol[0]["TableName"].ToString();
                                                                string tablenameC2 = secondcol[0]["TableName"].ToString();
                                                                List<string> dictDt = new List<string>();
                                                                foreach (DataRow temp in dtColumnTable.Rows) { dictDt.Add(temp["ColumnName"].ToString()); }


                                                                if (temp2Cols.ContainsKey(tbclolumnC1))
                                                                {
                                                                    if (temp2Cols[tbclolumnC1].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + ") - ";
                                                                    else if (temp2Cols[tbclolumnC1].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + ") - ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + ") - ";
                                                                }
                                                                else if (colsTwotables.ContainsValue(firstOperand))
                                                                    temp2Part2 = temp2Part2 + "\r\n (" + firstOperand + ") - ";
                                                                else
                                                                {
                                                                    if (firstOperand.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + ") - ";
                                                                    else if (firstOperand.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + ") - ";
                                                                    else if (tablenameC1 == "P_HTRX")
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), " + (firstOperand.Contains("SUM") ? "" : "SUM") + "(" + firstOperand + ") - ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + ") - ";
                                                                }
                                                                // Second operand in the final list. A second operand
                                                                // equal to a stored formula is wrapped in ABS, so
                                                                // its magnitude is subtracted: a formula value of
                                                                // -40 taken from 100 gives 60.
                                                                if (temp2Cols.ContainsKey(tbclolumnC2))
                                                                {
                                                                    if (temp2Cols[tbclolumnC2].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (temp2Cols[tbclolumnC2].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @")";
                                                                }
                                                                else if (colsTwotables.ContainsValue(t2tcolumn2))
                                                                    temp2Part2 = temp2Part2 + "ABS(" + t2tcolumn2 + @")";
                                                                else
                                                                {
                                                                    if (t2tcolumn2.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (t2tcolumn2.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else if (tablenameC2 == "P_HTRX")
                                                                            temp2Part2 = temp2Part2 + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + "(" +t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "("+ t2tcolumn2 + @")";
                                                                }

                                                                
                                                                bool hasCalMisUsedCol = false;
                                                                foreach (string val in colsTwotables.Values)
                                                                {
                                                                    if (val.Contains(t2tcolumn2))
                                                                    { 
                                                                        hasCalMisUsedCol = true;
                                                                        break;
                                                                    }
                                                                }

                                                                // Same closing rule as for addition: "),0)" only
                                                                // when the first operand is a report column and the
                                                                // second operand is, or appears inside, a stored
                                                                // formula.
                                                                if ((temp2Cols.ContainsKey(tbclolumnC1) || dictDt.Contains(tbclolumnC1)) && (colsTwotables.ContainsValue(t2tcolumn2) || hasCalMisUsedCol))
                                                                    temp2Part2 = temp2Part2 + "),0) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                else
                                                                    temp2Part2 = temp2Part2 + " AS [" + t2tcolumn1.Replace(" ", "_") + "], ";


                                                            }
                                                        }
                                                        else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_MULTIPLY")
                                                        {
                                                            // TWO_COLUMN_MULTIPLY without masking: the same
                                                            // structure with * between the operands.
                                                            if (colFrom == string.Empty || colTo == string.Empty)
                                                            {
                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    " 0 ");
                                                                temp2Part2 = temp2Part2 + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                            else
                                                            {
                                                                if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                    firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    firstOperand = firstcol[0]["ColumnName"].ToString().Trim();
                                                                if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                    t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                string originColName = dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim();
                                                                string tbclolumn1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumn2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablename = firstcol[0]["TableName"].ToString();
                                                                string tablename2 = secondcol[0]["TableName"].ToString();
                                                                string checkSymbol = @"[+\-*/]";
                                                                string SUM = string.Empty;
                                                                string SUM2 = string.Empty;
                                                                
                                                                if (!colsTwotables.ContainsKey(originColName))
                                                                {
                                                                    // check if 1 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn1))
                                                                    {
                                                                        if (Regex.IsMatch(tbclolumn1, checkSymbol))
                                                                            SUM = "";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("SUM"))
                                                                            SUM = "SUM";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Regex.IsMatch(firstOperand, checkSymbol))
                                                                            SUM = "";
                                                                        else if (firstOperand.Contains("SUM") || tablename == "P_HTRX")
                                                                            SUM = "SUM";
                                                                        else if (firstOperand.Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }

                                                                    // check if 2 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn2))
                                                                    {
                                                                        if (Regex.IsMatch(tbclolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("SUM"))
                                                                            SUM2 = "SUM";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Regex.IsMatch(t2tcolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (t2tcolumn2.Contains("SUM") || tablename2 == "P_HTRX")
                                                                            SUM2 = "SUM";
                                                                        else if (t2tcolumn2.Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }
                                                                    // Example: HOURS with a MAX pass expression times
                                                                    // RATE, a P_HTRX operand without a temp2Cols entry,
                                                                    // stores COALESCE(CONVERT(DECIMAL(18,2),MAX(HOURS) *
                                                                    // SUM(RATE)),0); with 10 and 15.5 that is 155.00.
                                                                    string sumAutoCal = @"COALESCE(CONVERT(DECIMAL(18,2)," + SUM + @"(" + firstOperand + @") * " + SUM2 + @"(" + t2tcolumn2 + @")),0)";
                                                                    colsTwotables.Add(originColName, sumAutoCal);
                                                                    

                                                                }

                                                               
                                                                string tbclolumnC1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumnC2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablenameC1 = firstcol[0]["TableName"].ToString();
                                                                string tablenameC2 = secondcol[0]["TableName"].ToString();
                                                                // Rebuilt for each formula row; holds the raw
                                                                // ColumnName of every report row.
                                                                List<string> dictDt = new List<string>();
                                                                foreach (DataRow temp in dtColumnTable.Rows)
                                                                {
                                                                    dictDt.Add(temp["ColumnName"].ToString());
                                                                }


                                                                if (temp2Cols.ContainsKey(tbclolumnC1))
                                                                {
                                                                    if (temp2Cols[tbclolumnC1].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + @") * ";
                                                                    else if (temp2Cols[tbclolumnC1].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + @") * ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + @") * ";
                                                                }
                                                                else if (colsTwotables.ContainsValue(firstOperand))
                                                                    temp2Part2 = temp2Part2 + "\r\n (" + firstOperand + @") * ";
                                                                else
                                                                {
                                                                    if (firstOperand.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + ") * ";
                                                                    else if (firstOperand.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + ") * ";
                                                                    else if (tablenameC1 == "P_HTRX")
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), " + (firstOperand.Contains("SUM") ? "" : "SUM") + "(" + firstOperand + @") * ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + @") * ";
                                                                }
                                                                if (temp2Cols.ContainsKey(tbclolumnC2))
                                                                {
                                                                    if (temp2Cols[tbclolumnC2].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (temp2Cols[tbclolumnC2].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @")";
                                                                }
                                                                else if (colsTwotables.ContainsValue(t2tcolumn2))
                                                                    temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @") ";
                                                                else
                                                                {
                                                                    if (t2tcolumn2.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (t2tcolumn2.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else if (tablenameC2 == "P_HTRX")
                                                                        temp2Part2 = temp2Part2 + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + "(" + t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @")";
                                                                }

                                                                
                                                                bool hasCalMisUsedCol = false;
                                                                foreach (string val in colsTwotables.Values)
                                                                {
                                                                    if (val.Contains(t2tcolumn2))
                                                                    {
                                                                        hasCalMisUsedCol = true;
                                                                        break;
                                                                    }
                                                                }

                                                                if ((temp2Cols.ContainsKey(tbclolumnC1) || dictDt.Contains(tbclolumnC1)) && (colsTwotables.ContainsValue(t2tcolumn2) || hasCalMisUsedCol))
                                                                    temp2Part2 = temp2Part2 + "),0) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                else
                                                                    temp2Part2 = temp2Part2 + " AS [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                                            }
                                                        }
                                                        else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "TWO_COLUMN_DIVISION")
                                                        {
                                                            // TWO_COLUMN_DIVISION without masking: the same
                                                            // structure with / between the operands.
                                                            if (colFrom == string.Empty || colTo == string.Empty)
                                                            {
                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    " 0 ");
                                                                temp2Part2 = temp2Part2 + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                            else
                                                            {
                                                                if (colsTwotables.ContainsKey(firstcol[0]["ColumnName"].ToString().Trim()))
                                                                    firstOperand = colsTwotables[firstcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    firstOperand = firstcol[0]["ColumnName"].ToString().Trim();
                                                                if (colsTwotables.ContainsKey(secondcol[0]["ColumnName"].ToString().Trim()))
                                                                    t2tcolumn2 = colsTwotables[secondcol[0]["ColumnName"].ToString().Trim()];
                                                                else
                                                                    t2tcolumn2 = secondcol[0]["ColumnName"].ToString().Trim();

                                                                string originColName = dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim();
                                                                string tbclolumn1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumn2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablename = firstcol[0]["TableName"].ToString();
                                                                string tablename2 = secondcol[0]["TableName"].ToString();
                                                                string checkSymbol = @"[+\-*/]";
                                                                string SUM = string.Empty;
                                                                string SUM2 = string.Empty;
                                                                
                                                                if (!colsTwotables.ContainsKey(originColName))
                                                                {
                                                                    // check if 1 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn1))
                                                                    {
                                                                        if (Regex.IsMatch(tbclolumn1, checkSymbol))
                                                                            SUM = "";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("SUM"))
                                                                            SUM = "SUM";
                                                                        else if (temp2Cols[tbclolumn1].ToString().Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Regex.IsMatch(firstOperand, checkSymbol))
                                                                            SUM = "";
                                                                        else if (firstOperand.Contains("SUM") || tablename == "P_HTRX")
                                                                            SUM = "SUM";
                                                                        else if (firstOperand.Contains("MAX"))
                                                                            SUM = "MAX";
                                                                        else
                                                                            SUM = "";
                                                                    }

                                                                    // check if 2 subcolumn have SUM or agg cal
                                                                    if (temp2Cols.ContainsKey(tbclolumn2))
                                                                    {
                                                                        if (Regex.IsMatch(tbclolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("SUM"))
                                                                            SUM2 = "SUM";
                                                                        else if (temp2Cols[tbclolumn2].ToString().Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }
                                                                    else
                                                                    {
                                                                        if (Regex.IsMatch(t2tcolumn2, checkSymbol))
                                                                            SUM2 = "";
                                                                        else if (t2tcolumn2.Contains("SUM") || tablename2 == "P_HTRX")
                                                                            SUM2 = "SUM";
                                                                        else if (t2tcolumn2.Contains("MAX"))
                                                                            SUM2 = "MAX";
                                                                        else
                                                                            SUM2 = "";
                                                                    }


                                                                    // Example: TOTAL with a SUM pass expression, 1000,
                                                                    // divided by DAYS with a MAX pass expression, 8,
                                                                    // stores COALESCE(CONVERT(DECIMAL(18,2),SUM(TOTAL) /
                                                                    // MAX(DAYS)),0), shown as 125.00.
                                                                    string sumAutoCal = @"COALESCE(CONVERT(DECIMAL(18,2)," + SUM + @"(" + firstOperand + @") / " + SUM2 + @"(" + t2tcolumn2 + @")),0)";
                                                                    colsTwotables.Add(originColName, sumAutoCal);
                                                                    
                                                                }

                                                                
                                                                string tbclolumnC1 = firstOperand.Replace("[", "").Replace("]", "");
                                                                string tbclolumnC2 = t2tcolumn2.Replace("[", "").Replace("]", "");
                                                                string tablenameC1 = firstcol[0]["TableName"].ToString();
                                                                string tablenameC2 = secondcol[0]["TableName"].ToString();
                                                                List<string> dictDt = new List<string>();
                                                                foreach (DataRow temp in dtColumnTable.Rows)
                                                                {
                                                                    dictDt.Add(temp["ColumnName"].ToString());
                                                                }


                                                                if (temp2Cols.ContainsKey(tbclolumnC1))
                                                                {
                                                                    if (temp2Cols[tbclolumnC1].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + @") / ";
                                                                    else if (temp2Cols[tbclolumnC1].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + @") / ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + @") / ";
                                                                }
                                                                else if (colsTwotables.ContainsValue(firstOperand))
                                                                    temp2Part2 = temp2Part2 + "\r\n (" + firstOperand + @") / ";
                                                                else
                                                                {
                                                                    if (firstOperand.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), SUM(" + firstOperand + ") / ";
                                                                    else if (firstOperand.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), MAX(" + firstOperand + ") / ";
                                                                    else if (tablenameC1 == "P_HTRX")
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), " + (firstOperand.Contains("SUM") ? "" : "SUM") + "(" + firstOperand + @") / ";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "\r\n COALESCE(CONVERT(DECIMAL(18,2), (" + firstOperand + @") / ";
                                                                }
                                                                if (temp2Cols.ContainsKey(tbclolumnC2))
                                                                {
                                                                    if (temp2Cols[tbclolumnC2].ToString().Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (temp2Cols[tbclolumnC2].ToString().Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + ")";
                                                                }
                                                                else if (colsTwotables.ContainsValue(t2tcolumn2))
                                                                    temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + ") ";
                                                                else
                                                                {
                                                                    if (t2tcolumn2.Contains("SUM"))
                                                                        temp2Part2 = temp2Part2 + "SUM(" + t2tcolumn2 + @")";
                                                                    else if (t2tcolumn2.Contains("MAX"))
                                                                        temp2Part2 = temp2Part2 + "MAX(" + t2tcolumn2 + @")";
                                                                    else if (tablenameC2 == "P_HTRX")
                                                                        temp2Part2 = temp2Part2 + (t2tcolumn2.Contains("SUM") ? "" : "SUM") + "(" + t2tcolumn2 + @")";
                                                                    else
                                                                        temp2Part2 = temp2Part2 + "(" + t2tcolumn2 + @")";
                                                                }

                                                                
                                                                bool hasCalMisUsedCol = false;
                                                                foreach (string val in colsTwotables.Values)
                                                                {
                                                                    if (val.Contains(t2tcolumn2))
                                                                    {
                                                                        hasCalMisUsedCol = true;
                                                                        break;
                                                                    }
                                                                }

                                                                if ((temp2Cols.ContainsKey(tbclolumnC1) || dictDt.Contains(tbclolumnC1)) && (colsTwotables.ContainsValue(t2tcolumn2) || hasCalMisUsedCol))
                                                                    temp2Part2 = temp2Part2 + "),0) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                                else
                                                                    temp2Part2 = temp2Part2 + " AS [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                                            }
                                                        }
                                                        else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_ADD")
                                                        {
                                                            // SUB_COLUMN_ADD without masking: adds the FieldId
                                                            // range, choosing a wrapper for each column
                                                            // separately.
                                                            if (colFrom == string.Empty || colTo == string.Empty)
                                                            {
                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    " 0 ");
                                                                temp2Part2 = temp2Part2 + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                            else
                                                            {
                                                                string navColumnsAdd = string.Empty;
                                                                if (Convert.ToInt16(colFrom) > Convert.ToInt16(colTo))
                                                                {
                                                                    for (int j = Convert.ToInt16(colFrom); j >= Convert.ToInt16(colTo); j--)
                                                                    {
                                                                        DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                        // A name containing both ( and ) is bracketed so it
                                                                        // can stand as an identifier; any other name is used
                                                                        // as written.
                                                                        var tbclolumn = dr[0]["ColumnName"].ToString().Trim();
                                                                        if(tbclolumn.Contains("(") && tbclolumn.Contains(")"))
                                                                            tbclolumn = "[" + dr[0]["ColumnName"].ToString().Trim() + "]";

                                                                        // For the eight listed columns, an earlier formula
                                                                        // is wrapped in SUM unless it contains SUM. A
                                                                        // temp2Cols column gets SUM only if its pass
                                                                        // expression lacks SUM, and a name without an entry
                                                                        // gets SUM. Example: OWCPFEMPEE with
                                                                        // COALESCE(MAX([OWCPFEMPEE]),0) gives "
                                                                        // SUM(OWCPFEMPEE) +".
                                                                        if (tbclolumn == "OWCPFEMPEE" || tbclolumn == "AWCPFEMPEE" || tbclolumn == "OWCPFEMPER" || tbclolumn == "AWCPFEMPER" || tbclolumn == "CPFOWWAGE" || tbclolumn == "CPFAWWAGE" || tbclolumn == "ECPFOWWAGE" || tbclolumn == "ECPFAWWAGE")
                                                                        {
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsAdd = navColumnsAdd + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") +";
                                                                            else
                                                                                navColumnsAdd = navColumnsAdd + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + dr[0]["ColumnName"].ToString().Trim() + ") +";
                                                                              
                                                                        }
                                                                        else
                                                                        {

                                                                            // For other columns the pass-expression test is
                                                                            // inverted: a temp2Cols column whose expression
                                                                            // contains SUM gets SUM, and one without SUM gets no
                                                                            // wrapper. So BASIC with a MAX expression gives
                                                                            // "(BASIC) +", and a name without an entry gets SUM.
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsAdd = navColumnsAdd + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") +";
                                                                            else
                                                                            {
                                                                                // For a name with parentheses, both the temp2Cols
                                                                                // lookup and the term use the bracketed form.
                                                                                if(dr[0]["ColumnName"].ToString().Trim().Contains("(") && dr[0]["ColumnName"].ToString().Trim().Contains(")"))
                                                                                    navColumnsAdd = navColumnsAdd + (temp2Cols.ContainsKey(tbclolumn) ? ((!temp2Cols[tbclolumn].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + tbclolumn + ") +";
                                                                                else
                                                                                    navColumnsAdd = navColumnsAdd + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((!temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + dr[0]["ColumnName"].ToString().Trim() + ") +";
                                                                            }
                                                                                
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Ascending walk, with the same per-column rules as
                                                                    // the descending walk above.
                                                                    for (int j = Convert.ToInt16(colFrom); j <= Convert.ToInt16(colTo); j++)
                                                                    {
                                                                        DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                        var tbclolumn = dr[0]["ColumnName"].ToString().Trim();
                                                                        if (tbclolumn.Contains("(") && tbclolumn.Contains(")"))
                                                                            tbclolumn = "[" + dr[0]["ColumnName"].ToString().Trim() + "]";

                                                                        if (tbclolumn == "OWCPFEMPEE" || tbclolumn == "AWCPFEMPEE" || tbclolumn == "OWCPFEMPER" || tbclolumn == "AWCPFEMPER" || tbclolumn == "CPFOWWAGE" || tbclolumn == "CPFAWWAGE" || tbclolumn == "ECPFOWWAGE" || tbclolumn == "ECPFAWWAGE")
                                                                        {
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsAdd = navColumnsAdd + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") +";
                                                                            else
                                                                                navColumnsAdd = navColumnsAdd + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + dr[0]["ColumnName"].ToString().Trim() + ") +";
                                                                        }
                                                                        else
                                                                        {
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                            {
                                                                                navColumnsAdd = navColumnsAdd + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") +";
                                                                                
                                                                            }
                                                                            else
                                                                            {
                                                                                if (dr[0]["ColumnName"].ToString().Trim().Contains("(") && dr[0]["ColumnName"].ToString().Trim().Contains(")"))
                                                                                    navColumnsAdd = navColumnsAdd + (temp2Cols.ContainsKey(tbclolumn) ? ((!temp2Cols[tbclolumn].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + tbclolumn + ") +";
                                                                                else
                                                                                    navColumnsAdd = navColumnsAdd + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((!temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + dr[0]["ColumnName"].ToString().Trim() + ") +";
                                                                            }
                                                                                
                                                                        }
                                                                    }
                                                                }


                                                                // Drops the trailing plus sign before the sum is
                                                                // wrapped in COALESCE and CONVERT.
                                                                navColumnsAdd = navColumnsAdd.Substring(0, navColumnsAdd.Length - 1);
                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    "COALESCE(CONVERT(DECIMAL(18, 2)," + navColumnsAdd + "),0)");
                                                                // The same text is stored for nesting and shown as
                                                                // COALESCE(CONVERT(DECIMAL(18, 2), terms),0); no
                                                                // VARCHAR cast is needed because nothing is masked
                                                                // in this mode.
                                                                temp2Part2 = temp2Part2 + " \r\n COALESCE(CONVERT(DECIMAL(18, 2)," + navColumnsAdd + "),0) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                        }
                                                        else if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() == "SUB_COLUMN_MINUS")
                                                        {
                                                            // SUB_COLUMN_MINUS without masking: the first column
                                                            // of the walk minus the rest, with the same
                                                            // per-column wrapper rules as the addition.
                                                            if (colFrom == string.Empty || colTo == string.Empty)
                                                            {
                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    " 0 ");
                                                                temp2Part2 = temp2Part2 + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                            else
                                                            {
                                                                string navColumnsMinus = string.Empty;
                                                                if (Convert.ToInt16(colFrom) > Convert.ToInt16(colTo))
                                                                {
                                                                    for (int j = Convert.ToInt16(colFrom); j >= Convert.ToInt16(colTo); j--)
                                                                    {
                                                                        DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                        var tbclolumn = dr[0]["ColumnName"].ToString().Trim();
                                                                        if (tbclolumn.Contains("(") && tbclolumn.Contains(")"))
                                                                            tbclolumn = "[" + dr[0]["ColumnName"].ToString().Trim() + "]";

                                                                        if (tbclolumn == "OWCPFEMPEE" || tbclolumn == "AWCPFEMPEE" || tbclolumn == "OWCPFEMPER" || tbclolumn == "AWCPFEMPER" || tbclolumn == "CPFOWWAGE" || tbclolumn == "CPFAWWAGE" || tbclolumn == "ECPFOWWAGE" || tbclolumn == "ECPFAWWAGE")
                                                                        {
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsMinus = navColumnsMinus + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") -";
                                                                            else
                                                                                navColumnsMinus = navColumnsMinus + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + " (" + dr[0]["ColumnName"].ToString().Trim() + ") -";

                                                                        }
                                                                        else
                                                                        {

                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsMinus = navColumnsMinus + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") -";
                                                                            else
                                                                            {
                                                                                if(dr[0]["ColumnName"].ToString().Trim().Contains("(") && dr[0]["ColumnName"].ToString().Trim().Contains(")"))
                                                                                    navColumnsMinus = navColumnsMinus + (temp2Cols.ContainsKey(tbclolumn) ? ((!temp2Cols[tbclolumn].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + tbclolumn + ") -";
                                                                                else
                                                                                    navColumnsMinus = navColumnsMinus + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((!temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + dr[0]["ColumnName"].ToString().Trim() + ") -";
                                                                             }
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    for (int j = Convert.ToInt16(colFrom); j <= Convert.ToInt16(colTo); j++)
                                                                    {
                                                                        DataRow[] dr = dtColumnTable.Select("FieldId='" + j + "'");
                                                                        var tbclolumn = dr[0]["ColumnName"].ToString().Trim();
                                                                        if (tbclolumn.Contains("(") && tbclolumn.Contains(")"))
                                                                            tbclolumn = "[" + dr[0]["ColumnName"].ToString().Trim() + "]";

                                                                        if (tbclolumn == "OWCPFEMPEE" || tbclolumn == "AWCPFEMPEE" || tbclolumn == "OWCPFEMPER" || tbclolumn == "AWCPFEMPER" || tbclolumn == "CPFOWWAGE" || tbclolumn == "CPFAWWAGE" || tbclolumn == "ECPFOWWAGE" || tbclolumn == "ECPFAWWAGE")
                                                                        {
                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsMinus = navColumnsMinus + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") -";
                                                                            else
                                                                                navColumnsMinus = navColumnsMinus + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + dr[0]["ColumnName"].ToString().Trim() + ") -";
                                                                        }
                                                                        else
                                                                        {

                                                                            if (colsTwotables.ContainsKey(dr[0]["ColumnName"].ToString().Trim()))
                                                                                navColumnsMinus = navColumnsMinus + ((colsTwotables[dr[0]["ColumnName"].ToString().Trim()].Contains("SUM")) ? "" : @" SUM") + "(" + colsTwotables[dr[0]["ColumnName"].ToString().Trim()] + ") -";
                                                                            else
                                                                            {
                                                                                if (dr[0]["ColumnName"].ToString().Trim().Contains("(") && dr[0]["ColumnName"].ToString().Trim().Contains(")"))
                                                                                    navColumnsMinus = navColumnsMinus + (temp2Cols.ContainsKey(tbclolumn) ? ((!temp2Cols[tbclolumn].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + tbclolumn + ") -";
                                                                                else
                                                                                    navColumnsMinus = navColumnsMinus + (temp2Cols.ContainsKey(dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")) ? ((!temp2Cols[dr[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "")].ToString().Contains("SUM")) ? "" : @" SUM") : "SUM") + "(" + dr[0]["ColumnName"].ToString().Trim() + ") -";
                                                                          }
                                                                            
                                                                        }
                                                                    }
                                                                }

                                                                // Drops the trailing minus sign.
                                                                navColumnsMinus = navColumnsMinus.Substring(0, navColumnsMinus.Length - 1);

                                                                if (!colsTwotables.ContainsKey(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim()))
                                                                    colsTwotables.Add(dtColumnTable.Rows[colCount]["ColumnName"].ToString().Trim(),
                                                                    "COALESCE(CONVERT(DECIMAL(18, 2)," + navColumnsMinus + "),0)");
                                                                // Example for FieldId 1 to 3 over GROSS, CPF and
                                                                // LEVY, all with MAX pass expressions:
                                                                // COALESCE(CONVERT(DECIMAL(18, 2),(GROSS) -(CPF)
                                                                // -(LEVY) ),0).
                                                                temp2Part2 = temp2Part2 + " \r\n COALESCE(CONVERT(DECIMAL(18, 2)," + navColumnsMinus + "),0) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            }
                                                        }
                                                    }


                                                    else if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_EE" && colCode != "EIS_ER" && colCode != "EIS_WAGE")
                                                        temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    else
                                                        temp2Part2 = temp2Part2 + " \r\n SUM([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    // Every unmasked IS_SUM "0" column, formula or not,
                                                    // gets its own pass.
                                                    colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                    // Formula columns and the fourteen listed codes get
                                                    // no pay code entry, so their passes read rows of
                                                    // every PAYCODE.
                                                    if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_EE" && colCode != "EIS_ER" && colCode != "EIS_WAGE" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() != "TWO_COLUMN_ADD" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() != "TWO_COLUMN_MINUS" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() != "TWO_COLUMN_MULTIPLY" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() != "TWO_COLUMN_DIVISION" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() != "SUB_COLUMN_ADD" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().Trim() != "SUB_COLUMN_MINUS")
                                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                }
                                            }

                                        }
                                        else
                                        {
                                            // Any other IS_SUM value: the column is summed within
                                            // its pass, again split by the three sHideWage modes.
                                            if (sHideWage == "Y")
                                            {
                                                if ((dtColumnTable.Rows[colCount]["FIELDTYPE"] != null &&
                                                    !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString())) &&
                                                (
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("INT")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("DOUBLE")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("FLOAT")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("DECIMAL")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("SINGLE"))
                                                ))
                                                {
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        // A recurring allowance takes its amount from
                                                        // @EMPALW: the summed AMT for the current
                                                        // TEMP.EMP_NO and this column's pay code, evaluated
                                                        // for each output row of the pass. Any other column
                                                        // sums its own @TEMP values.
                                                        if (_rectypeag.ToUpper() == "RECURRING")
                                                            temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "(SELECT COALESCE(CONVERT(DECIMAL(18,2), SUM([AMT])),0) FROM @EMPALW EMPALW  WHERE EMPALW.EMPCODE = TEMP.EMP_NO  AND EMPALW.ALLOW_CODE = '" + RetrieveReportCodePaycode(dtREPORTCODE_M, colCode) + "') AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                        else
                                                            temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(CONVERT(DECIMAL(18,2), SUM([" + t2tcolumn1.Replace(" ", "_") + "])),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        // Masked for everyone in the final SELECT, although
                                                        // the pass still computes the sum.
                                                        temp2Part2 = temp2Part2 + " \r\n '**********' AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                        // Recurring columns get no PAYCODE filter because
                                                        // the subquery already selects by pay code; with
                                                        // their empty period filter, the pass reads every
                                                        // @TEMP row of the group.
                                                        if (_rectypeag.ToUpper() != "RECURRING")
                                                            colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    }
                                                }
                                                else
                                                {
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        // Non-numeric column with a pass of its own in Y
                                                        // mode. Its expression is the plain column and its
                                                        // template entry is not a "0 AS" placeholder, so the
                                                        // pass inserts the shared template restricted by
                                                        // this column's pay code filter.
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "[" + t2tcolumn1.Replace(" ", "_") + "]");

                                                        if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                                        {
                                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        }
                                                        else
                                                        {
                                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        }
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    }
                                                }
                                            }
                                            else if (sHideWage == "Q")
                                            {
                                                // Q mode, character column: summed in its pass and
                                                // in the final SELECT without masking; the four
                                                // service and age columns use MAX instead.
                                                if ((dtColumnTable.Rows[colCount]["FIELDTYPE"] != null &&
                                                    !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString())) && (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR") || dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("STRING")))
                                                {
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(SUM([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");

                                                        if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                                        {
                                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        }
                                                        else
                                                        {
                                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                            temp2Part2 = temp2Part2 + " \r\n SUM([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        }
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    }
                                                }
                                                else
                                                {
                                                    // Q mode, other types: the pass sums the amount
                                                    // rounded to two decimals, or reads @EMPALW for a
                                                    // recurring allowance, and the final SELECT masks it
                                                    // for employees matched by WQuery.
                                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                    {
                                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        if (_rectypeag.ToUpper() == "RECURRING")
                                                            temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "(SELECT COALESCE(CONVERT(DECIMAL(18,2), SUM([AMT])),0) FROM @EMPALW EMPALW  WHERE EMPALW.EMPCODE = TEMP.EMP_NO  AND EMPALW.ALLOW_CODE = '" + RetrieveReportCodePaycode(dtREPORTCODE_M, colCode) + "') AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                        else
                                                            temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(CONVERT(DECIMAL(18,2), SUM([" + t2tcolumn1.Replace(" ", "_") + "])),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        // Both CASE branches are text; an unmatched employee
                                                        // sees the rounded total, for example 1234.50.
                                                        temp2Part2 = temp2Part2 + " \r\n CASE WHEN TEMP2.EMP_NO <> '' AND TEMP2.EMP_NO IN(" + WQuery + ") THEN '**********' ELSE CAST(COALESCE(CONVERT(DECIMAL(18,2), SUM([" + t2tcolumn1.Replace(" ", "_") + "])),0) AS VARCHAR) END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                        if (_rectypeag.ToUpper() != "RECURRING")
                                                            colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // No masking: the column is summed in its pass and
                                                // in the final SELECT.
                                                if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                                {
                                                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                    temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    // Same @EMPALW lookup as in the masked modes,
                                                    // without rounding to two decimals.
                                                    if (_rectypeag.ToUpper() == "RECURRING")
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "(SELECT COALESCE(SUM([AMT]),0) FROM @EMPALW EMPALW  WHERE EMPALW.EMPCODE = TEMP.EMP_NO  AND EMPALW.ALLOW_CODE = '" + RetrieveReportCodePaycode(dtREPORTCODE_M, colCode) + "') AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                    else
                                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(SUM([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");

                                                    if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                                    {
                                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    }
                                                    else
                                                    {
                                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                        temp2Part2 = temp2Part2 + " \r\n SUM([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    }
                                                    colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);

                                                    // With remarks printed, a pay code that has an
                                                    // ALLOW_CODE row in the remarks table adds a
                                                    // <name>_REMARKS column. Its declaration comes from
                                                    // declTemp2Cols under that key, and it is passed
                                                    // through every pass and the final SELECT.
                                                    if (itemReportWriter.PrintRemark == "1")
                                                    {
                                                        if (dtReportRemarks.Select("ALLOW_CODE='" + RetrieveReportCodePaycode(dtREPORTCODE_M, colCode) + "'").Count() > 0)
                                                        {
                                                            temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_") + "_REMARKS"] + ", " : "";
                                                            temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "_REMARKS], ";
                                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n  [" + t2tcolumn1.Replace(" ", "_") + "_REMARKS], ";
                                                            temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "_REMARKS], ";
                                                            // True, but the remarks column has no temp2Cols
                                                            // entry, so it gets no pass of its own.
                                                            colCAGG.Add(t2tcolumn1.Replace(" ", "_") + "_REMARKS", true);
                                                        }
                                                    }

                                                    if (_rectypeag.ToUpper() != "RECURRING")
                                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // IS_SUM holds a null reference (a DBNull cell goes to the
                                        // empty-string branch instead). Numeric columns are
                                        // aggregated as in the empty case, and anything else
                                        // passes through.
                                        if ((dtColumnTable.Rows[colCount]["FIELDTYPE"] != null &&
                                                    !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString())) &&
                                                (
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("INT")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("DOUBLE")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("FLOAT")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("DECIMAL")) ||
                                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().Contains("SINGLE"))
                                                ))
                                        {
                                            if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                            {
                                                temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(MAX([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                                temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_ER" && colCode != "EIS_EE" && colCode != "EIS_WAGE")
                                                    temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                else
                                                    temp2Part2 = temp2Part2 + " \r\n SUM([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                                colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                            }
                                        }
                                        else
                                        {
                                            if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                            {
                                                temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                                temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "[" + t2tcolumn1.Replace(" ", "_") + "]");

                                                if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                                {
                                                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                }
                                                else
                                                {
                                                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                    temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                                }
                                                // Non-numeric: pass-through, with no pass of its own
                                                // and no pay code.
                                                colCAGG.Add(t2tcolumn1.Replace(" ", "_"), false);
                                            }
                                        }
                                    }
                                }

                            }



                            else if ((dtColumnTable.Rows[colCount]["FIELDTYPE"] != null &&
                                    !string.IsNullOrEmpty(dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString())) &&
                                    (
                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR")) ||
                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR")) ||                                    
                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR")) ||
                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR")) ||                                    
                                    (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString().ToUpper().Contains("STRING"))
                                    ))
                            {
                                // P_HTRX column with no report code entry and a character type:
                                // passed through and grouped on, with no pass of its own.
                                if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                {
                                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                    temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "[" + t2tcolumn1.Replace(" ", "_") + "]");

                                    if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                    {
                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    }
                                    else
                                    {
                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    }
                                    colCAGG.Add(t2tcolumn1.Replace(" ", "_"), false);
                                }
                            }
                            else
                            {
                                // P_HTRX column with no report code entry and a non-character
                                // type: aggregated in a pass of its own.
                                if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                {
                                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                    temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                    // Five ColumnDescr values, compared upper-cased, are summed in
                                    // both the pass and the final SELECT: RATE, FREQUENCY,
                                    // EXCHANGE RATE, BASE EXCHANGE RATE and OT FACTOR. Other
                                    // columns use MAX in the pass, and MAX in the final SELECT
                                    // except SUM for the fourteen listed codes.
                                    if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "RATE" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "FREQUENCY" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "EXCHANGE RATE" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "BASE EXCHANGE RATE" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "OT FACTOR")
                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(SUM([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                    else
                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "COALESCE(MAX([" + t2tcolumn1.Replace(" ", "_") + "]),0) AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    if (colCode != "BANKAMT" && colCode != "CASHAMT" && colCode != "CHEQAMT" && colCode != "CPFOWWAGE" && colCode != "ECPFOWWAGE" && colCode != "CPFAWWAGE" && colCode != "ECPFAWWAGE" && colCode != "OWCPFEMPEE" && colCode != "OWCPFEMPER" && colCode != "AWCPFEMPEE" && colCode != "AWCPFEMPER" && colCode != "EIS_EE" && colCode != "EIS_ER" && colCode != "EIS_WAGE" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() !="RATE" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() != "FREQUENCY" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() != "EXCHANGE RATE" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() != "BASE EXCHANGE RATE" && dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() != "OT FACTOR")
                                        temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    else
                                        temp2Part2 = temp2Part2 + " \r\n SUM([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    colCAGG.Add(t2tcolumn1.Replace(" ", "_"), true);
                                    // Those five take their pay codes from UserSQL rather than the
                                    // report code table. An empty UserSQL gives ALLPAYCODE,
                                    // meaning the pay codes of every other column. Otherwise
                                    // spaces become underscores and commas become "','", so A,B
                                    // becomes A','B.
                                    if (dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "RATE" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "FREQUENCY" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "EXCHANGE RATE" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "BASE EXCHANGE RATE" || dtColumnTable.Rows[colCount]["ColumnDescr"].ToString().ToUpper().Trim() == "OT FACTOR")
                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), dtColumnTable.Rows[colCount]["UserSQL"].ToString().Trim().Replace(" ", "_") == string.Empty ? "ALLPAYCODE" : dtColumnTable.Rows[colCount]["UserSQL"].ToString().Trim().Replace(" ", "_").Replace(",", "','"));
                                    else
                                        colPayCodes.Add(t2tcolumn1.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, colCode));
                                }
                            }
                        }


                        else
                        {
                            // Columns from other tables. In hide modes Y and Q each such column
                            // passes through unmasked, and allowance amount columns are handed to
                            // HideWage.
                            if (sHideWage == "Q" || sHideWage == "Y")
                            {
                                string hideCol = t2tcolumn1;
                                if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                {
                                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                    temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "[" + t2tcolumn1.Replace(" ", "_") + "]");

                                    if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                    {
                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    }
                                    else
                                    {
                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                    }
                                    colCAGG.Add(t2tcolumn1.Replace(" ", "_"), false);
                                    // For EMP_ALW columns whose name contains AMT, HideWage
                                    // receives sqlCTable, the column name and WQuery by reference.
                                    // A change to WQuery is used by every masking CASE built for
                                    // later rows, and a change to sqlCTable reaches the caller.
                                    if ((t2tcolumn1.Contains("AMT")) && dtColumnTable.Rows[colCount]["TableName"].ToString().Trim() == "EMP_ALW")
                                        HideWage(ref sqlCTable, ref hideCol, ref WQuery);
                                    // Runs after this column's definition has been appended, so
                                    // any change it makes to declTemp2Cols only affects columns
                                    // declared later.
                                    ReplaceTemp2DeclarationColumnDataTypeForHideWage(ref declTemp2Cols);
                                }
                            }
                            else
                            {
                                // Exact, case-sensitive match on DATETIME. The template and the
                                // pass expression map the value 1900-01-01 to NULL, while the
                                // final list passes the stored value through.
                                if (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString() == "DATETIME")
                                {
                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                    {
                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "CASE WHEN [" + t2tcolumn1.Replace(" ", "_") + "]='1900-01-01' THEN NULL ELSE [" + t2tcolumn1.Replace(" ", "_") + "] END AS [" + t2tcolumn1.Replace(" ", "_") + "]");
                                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n CASE WHEN [" + t2tcolumn1.Replace(" ", "_") + "]='1900-01-01' THEN NULL ELSE [" + t2tcolumn1.Replace(" ", "_") + "] END AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";

                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), false);
                                    }
                                }
                                else
                                {
                                    if (!temp2Cols.ContainsKey(t2tcolumn1.Replace(" ", "_")))
                                    {
                                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[t2tcolumn1.Replace(" ", "_")] + ", " : "";
                                        temp2Part1 = temp2Part1 + "\r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        temp2Cols.Add(t2tcolumn1.Replace(" ", "_"), "[" + t2tcolumn1.Replace(" ", "_") + "]");

                                        if (t2tcolumn1 == "Service_Year" || t2tcolumn1 == "AGE" || t2tcolumn1 == "LEN_OF_SVS_MTH" || t2tcolumn1 == "LEN_OF_SVS_YRS")
                                        {
                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                            temp2Part2 = temp2Part2 + " \r\n MAX([" + t2tcolumn1.Replace(" ", "_") + "]) AS [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        }
                                        else
                                        {
                                            temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                            temp2Part2 = temp2Part2 + " \r\n [" + t2tcolumn1.Replace(" ", "_") + "], ";
                                        }
                                        colCAGG.Add(t2tcolumn1.Replace(" ", "_"), false);
                                    }
                                }
                            }


                            // Adds a null-safe equality between the column and TEMP's copy of it:
                            // cast to DECIMAL(18,2) for NUMERIC, compared as text otherwise.
                            // ISNULL maps NULL to '0' or '' on both sides, so NULL rows still
                            // satisfy it. Each term ends in AND for trimming later.
                            if (dtColumnTable.Rows[colCount]["FIELDTYPE"].ToString() == "NUMERIC")
                                temp2GroupByCol = temp2GroupByCol + " CAST(ISNULL([" + t2tcolumn1.Replace(" ", "_") + "],'0') as DECIMAL(18,2))=CAST(ISNULL(TEMP.[" + t2tcolumn1.Replace(" ", "_") + "],'0') as DECIMAL(18,2)) AND";
                            else
                                temp2GroupByCol = temp2GroupByCol + " ISNULL([" + t2tcolumn1.Replace(" ", "_") + "],'')=ISNULL(TEMP.[" + t2tcolumn1.Replace(" ", "_") + "],'') AND";
                        }
                    }
                    else // GROUP PAYCODE
                    {
                        // Back-pay group: every BACKPAY row of the group with a non-empty
                        // EXCLUDEFROM becomes its own summed column, keyed by PAYCODE. Quotes in
                        // the group name are doubled for the literal.
                        string sqlBACKPAY = "SELECT * FROM BACKPAY WHERE [GROUP] = '" + t2tcolumn1.Replace("'", "''") + "' AND EXCLUDEFROM <> ''";

                        // A failed query copies the connection's error text into ErrMsg and aborts
                        // the whole build with an exception.
                        if (!DbConn.OpenTable(sqlBACKPAY, "temp1"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            throw new Exception(ErrMsg);
                        }
                        for (int bc = 0; bc < DbConn.dbDataSet.Tables["temp1"].Rows.Count; bc++)
                        {
                            string bpPaycode = DbConn.dbDataSet.Tables["temp1"].Rows[bc]["PAYCODE"].ToString().Trim();
                            // A PAYCODE already added by this group or an earlier one is not added
                            // again.
                            if (!temp2Cols.ContainsKey(bpPaycode.Replace(" ", "_")))
                            {
                                // When declTemp2Cols is not empty, it needs a declaration under
                                // each PAYCODE name, just as for report columns.
                                temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols[bpPaycode.Replace(" ", "_")] + ", " : "";
                                temp2Part1 = temp2Part1 + "\r\n [" + bpPaycode.Replace(" ", "_") + "], ";
                                temp2Cols.Add(bpPaycode.Replace(" ", "_"), "COALESCE(SUM([" + bpPaycode.Replace(" ", "_") + "]),0) AS [" + bpPaycode.Replace(" ", "_") + "]");
                                temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [" + bpPaycode.Replace(" ", "_") + "], ";
                                // Summed in the final SELECT; its pass filters PAYCODE on the code
                                // returned by RetrieveReportCodePaycode.
                                temp2Part2 = temp2Part2 + " \r\n SUM([" + bpPaycode.Replace(" ", "_") + "]) AS [" + bpPaycode.Replace(" ", "_") + "], ";
                                colCAGG.Add(bpPaycode.Replace(" ", "_"), true);
                                colPayCodes.Add(bpPaycode.Replace(" ", "_"), RetrieveReportCodePaycode(dtREPORTCODE_M, bpPaycode));
                            }
                        }
                    }
                    // Records this row's period filter for the column it added, read as
                    // temp2Cols.Keys.Last(). If the row added nothing because its name was a
                    // duplicate, Last() names an earlier column that already has an entry, and the
                    // check skips it. A group row that added several pay codes records the filter
                    // only for the last of them.
                    if (temp2Cols.Count > 0 && !dtColumnTableCPeriod.ContainsKey(temp2Cols.Keys.Last()))
                        dtColumnTableCPeriod.Add(temp2Cols.Keys.Last(), t2tperiod);
                }

                // Report columns from EDUCATE, EMP_ALW, BENEFIT or EMP_PROS each add an int key
                // column (SERIALNUM, ALLOWANCEID, DATE_SERIALNUM, CAREERID). The key is passed
                // through and grouped on, which keeps rows with different keys apart.
                DataRow[] drEduRow = dtColumnTable.Select("TABLENAME='EDUCATE'");
                if (drEduRow.Length != 0)
                {
                    // Declared directly as int, not through declTemp2Cols.
                    temp2DeclareHead += "\r\n [SERIALNUM] int ,";
                    temp2Part1 = temp2Part1 + "\r\n [SERIALNUM], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [SERIALNUM], ";
                    temp2Part2 = temp2Part2 + " \r\n [SERIALNUM], ";
                    // True, but without a temp2Cols entry the key column gets no pass of its own;
                    // its value flows through every pass.
                    colCAGG.Add("SERIALNUM", true);
                    colPayCodes.Add("SERIALNUM", RetrieveReportCodePaycode(dtREPORTCODE_M, "SERIALNUM"));
                }

                DataRow[] drAlwRow = dtColumnTable.Select("TABLENAME='EMP_ALW'");
                if (drAlwRow.Length != 0)
                {
                    temp2DeclareHead += "\r\n [ALLOWANCEID] int ,";
                    temp2Part1 = temp2Part1 + "\r\n [ALLOWANCEID], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [ALLOWANCEID], ";
                    temp2Part2 = temp2Part2 + " \r\n [ALLOWANCEID], ";
                    colCAGG.Add("ALLOWANCEID", true);
                    colPayCodes.Add("ALLOWANCEID", RetrieveReportCodePaycode(dtREPORTCODE_M, "ALLOWANCEID"));
                }

                DataRow[] drBenRow = dtColumnTable.Select("TABLENAME='BENEFIT'");
                if (drBenRow.Length != 0)
                {
                    temp2DeclareHead += "\r\n [DATE_SERIALNUM] int ,";
                    temp2Part1 = temp2Part1 + "\r\n [DATE_SERIALNUM], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [DATE_SERIALNUM], ";
                    temp2Part2 = temp2Part2 + " \r\n [DATE_SERIALNUM], ";
                    colCAGG.Add("DATE_SERIALNUM", true);
                    colPayCodes.Add("DATE_SERIALNUM", RetrieveReportCodePaycode(dtREPORTCODE_M, "DATE_SERIALNUM"));
                }

                DataRow[] drCarRow = dtColumnTable.Select("TABLENAME='EMP_PROS'");
                if (drCarRow.Length != 0)
                {
                    temp2DeclareHead += "\r\n [CAREERID] int ,";
                    temp2Part1 = temp2Part1 + "\r\n [CAREERID], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [CAREERID], ";
                    temp2Part2 = temp2Part2 + " \r\n [CAREERID], ";
                    colCAGG.Add("CAREERID", true);
                    colPayCodes.Add("CAREERID", RetrieveReportCodePaycode(dtREPORTCODE_M, "CAREERID"));
                }

                // When isTOTAL_BONUS is false and no report row added TOTAL_BONUS, the column is
                // added with a summed pass of its own. When declTemp2Cols is not empty, it must
                // contain TOTAL_BONUS.
                if (!isTOTAL_BONUS)
                {
                    if (!temp2Cols.ContainsKey("TOTAL_BONUS"))
                    {
                        temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["TOTAL_BONUS"] + ", " : "";
                        temp2Part1 = temp2Part1 + "\r\n [TOTAL_BONUS], ";
                        temp2Cols.Add("TOTAL_BONUS", "COALESCE(SUM([TOTAL_BONUS]),0) AS [TOTAL_BONUS]");
                        temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n 0 AS [TOTAL_BONUS], ";
                        temp2Part2 = temp2Part2 + " \r\n SUM([TOTAL_BONUS]) AS [TOTAL_BONUS], ";
                        colCAGG.Add("TOTAL_BONUS", true);
                        colPayCodes.Add("TOTAL_BONUS", RetrieveReportCodePaycode(dtREPORTCODE_M, "TOTAL_BONUS"));

                        // Uses the report-level period and mCycle, since no report row supplies an
                        // override for this column.
                        t2tperiod = " AND TEMP.PERIOD >= '" + SqlLiteral(mPeriodFrom) + "' AND TEMP.PERIOD <= '" + SqlLiteral(mPeriodTo) + "' ";
                        t2tperiod += "AND TEMP.CYCLE IN ('" + SqlCycleList(mCycle) + "') ";
                        // Add is used directly; the key is new because TOTAL_BONUS was only just
                        // added to temp2Cols.
                        dtColumnTableCPeriod.Add(temp2Cols.Keys.Last(), t2tperiod);
                    }
                }

                // Group-by columns GB1 to GB4 are added as pass-through columns, testing the
                // widest case first: all four set, then three, then two. A non-empty sGroupBy1
                // alone adds only GB1, whether it is a name, 1ST or 2ND. Example: sGroupBy1 DEPT,
                // sGroupBy2 empty and sGroupBy3 GRADE add only GB1.
                if (sGroupBy1.Trim() != "" && sGroupBy2.Trim() != "" && sGroupBy3.Trim() != "" && sGroupBy4.Trim() != "")
                {
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB1"] + ", " : "";
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB2"] + ", " : "";
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB3"] + ", " : "";
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB4"] + ", " : "";
                    temp2Part1 = temp2Part1 + "\r\n [GB1], [GB2], [GB3], [GB4], ";
                    // GB columns get temp2Cols entries, but colCAGG false keeps them out of the
                    // pass loop, so they only flow through the template.
                    temp2Cols.Add("GB1", "[GB1]");
                    temp2Cols.Add("GB2", "[GB2]");
                    temp2Cols.Add("GB3", "[GB3]");
                    temp2Cols.Add("GB4", "[GB4]");
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB1], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB1], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB2], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB2], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB3], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB3], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB4], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB4], ";
                    colCAGG.Add("GB1", false);
                    colCAGG.Add("GB2", false);
                    colCAGG.Add("GB3", false);
                    colCAGG.Add("GB4", false);
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy2.Trim() != "" && sGroupBy3.Trim() != "")
                {
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB1"] + ", " : "";
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB2"] + ", " : "";
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB3"] + ", " : "";
                    temp2Part1 = temp2Part1 + "\r\n [GB1], [GB2], [GB3], ";
                    temp2Cols.Add("GB1", "[GB1]");
                    temp2Cols.Add("GB2", "[GB2]");
                    temp2Cols.Add("GB3", "[GB3]");
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB1], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB1], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB2], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB2], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB3], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB3], ";
                    colCAGG.Add("GB1", false);
                    colCAGG.Add("GB2", false);
                    colCAGG.Add("GB3", false);
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy2.Trim() != "")
                {
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB1"] + ", " : "";
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB2"] + ", " : "";
                    temp2Part1 = temp2Part1 + "\r\n [GB1], [GB2], ";
                    temp2Cols.Add("GB1", "[GB1]");
                    temp2Cols.Add("GB2", "[GB2]");
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB1], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB1], ";
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB2], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB2], ";
                    colCAGG.Add("GB1", false);
                    colCAGG.Add("GB2", false);
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() != "1ST" && sGroupBy1.Trim() != "2ND")
                {
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB1"] + ", " : "";
                    temp2Part1 = temp2Part1 + "\r\n [GB1], ";
                    temp2Cols.Add("GB1", "[GB1]");
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB1], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB1], ";
                    colCAGG.Add("GB1", false);
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "1ST")
                {
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB1"] + ", " : "";
                    temp2Part1 = temp2Part1 + "\r\n [GB1], ";
                    temp2Cols.Add("GB1", "[GB1]");
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB1], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB1], ";
                    colCAGG.Add("GB1", false);
                }
                else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "2ND")
                {
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB1"] + ", " : "";
                    temp2Part1 = temp2Part1 + "\r\n [GB1], ";
                    temp2Cols.Add("GB1", "[GB1]");
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB1], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB1], ";
                    colCAGG.Add("GB1", false);
                }
                else if (sGroupBy2.Trim() != "" && sGroupBy1.Trim() != "2ND")
                {
                    // Reached only when sGroupBy1 is empty and sGroupBy2 is set; GB2 is then the
                    // only group-by column.
                    temp2DeclareHead += declTemp2Cols.Count > 0 ? "\r\n " + declTemp2Cols["GB2"] + ", " : "";
                    temp2Part1 = temp2Part1 + "\r\n [GB2], ";
                    temp2Cols.Add("GB2", "[GB2]");
                    temp2Part2ZeroColumns = temp2Part2ZeroColumns + " \r\n [GB2], ";
                    temp2Part2 = temp2Part2 + " \r\n [GB2], ";
                    colCAGG.Add("GB2", false);
                }


                // Example: two conditions " A AND B AND" lose their final AND, leaving WHERE A AND
                // B; with no conditions the clause reads WHERE 1=1.
                temp2Part4 = temp2Part4 + (!string.IsNullOrEmpty(temp2GroupByCol) ? temp2GroupByCol.Substring(0, temp2GroupByCol.Length - 3) : "1=1 ");
                // GROUP BY is emitted only when at least one column outside P_HTRX and outside a
                // back-pay group contributed a condition. Its GB entries mirror the branches
                // above, and each entry ends in ", " for trimming later.
                if (!string.IsNullOrEmpty(temp2GroupByCol))
                {
                    temp2Part6 = temp2Part6 + "\r\n GROUP BY ";
                    if (sGroupBy1.Trim() != "" && sGroupBy2.Trim() != "" && sGroupBy3.Trim() != "" && sGroupBy4.Trim() != "")
                    {
                        temp2Part6 = temp2Part6 + " GB1, GB2, GB3, GB4, ";
                    }
                    else if (sGroupBy1.Trim() != "" && sGroupBy2.Trim() != "" && sGroupBy3.Trim() != "")
                    {
                        temp2Part6 = temp2Part6 + " GB1, GB2, GB3, ";
                    }
                    else if (sGroupBy1.Trim() != "" && sGroupBy2.Trim() != "")
                    {
                        temp2Part6 = temp2Part6 + " GB1, GB2, ";
                    }
                    else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() != "1ST" && sGroupBy1.Trim() != "2ND")
                    {
                        temp2Part6 = temp2Part6 + " GB1, ";
                    }
                    else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "1ST")
                    {
                        temp2Part6 = temp2Part6 + " GB1, ";
                    }
                    else if (sGroupBy1.Trim() != "" && sGroupBy1.Trim() == "2ND")
                    {
                        temp2Part6 = temp2Part6 + " GB1, ";
                    }
                    else if (sGroupBy2.Trim() != "" && sGroupBy1.Trim() != "2ND")
                    {
                        temp2Part6 = temp2Part6 + " GB2, ";
                    }
                    // Second walk over the report columns to list the grouping columns, repeating
                    // the code derivation of the main loop.
                    for (int p = 0; p < dtColumnTable.Rows.Count; p++)
                    {
                        t2tcolumn1 = dtColumnTable.Rows[p]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                        string groupColCode = dtColumnTable.Rows[p]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                        bool isColCodeWithDash = false;
                        // DESC and FULL are reserved words in T-SQL, so these two names are
                        // bracketed before they go into GROUP BY; for them isColCodeWithDash stays
                        // false.
                        if (dtColumnTable.Rows[p]["ColumnName"].ToString().Trim() == "DESC" || dtColumnTable.Rows[p]["ColumnName"].ToString().Trim() == "FULL")
                        {
                            t2tcolumn1 = "[" + t2tcolumn1 + "]";
                        }
                        else
                        {
                           isColCodeWithDash = dtColumnTable.Rows[p]["ColumnName"].ToString().Trim().Contains("[") ? true : false;
                        }
                        if (dtColumnTable.Rows[p]["ColumnMFlag"].ToString().Trim() != "0")
                        {
                            int idx = Convert.ToInt32(dtColumnTable.Rows[p]["IDX"].ToString().Trim());
                            // Same suffix trimming as the main loop: one trailing character for
                            // IDX up to 9, two above 9.
                            if (idx > 9) groupColCode = isColCodeWithDash ? "[" + groupColCode.Substring(0, groupColCode.Length - 2) + "]" : groupColCode.Substring(0, groupColCode.Length - 2); else groupColCode = isColCodeWithDash ? "[" + groupColCode.Substring(0, groupColCode.Length - 1) + "]" : groupColCode.Substring(0, groupColCode.Length - 1);
                        }
                        else
                        {
                            groupColCode = isColCodeWithDash ? "[" + groupColCode + "]" : groupColCode;
                        }
                        if (dtColumnTable.Rows[p]["TableName"].ToString().Trim() == "P_HTRX")
                        {
                            DataRow[] drAlwRows;
                            // Same report code lookup as in the main loop, so the same IS_SUM rows
                            // decide the grouping.
                            if (groupColCode.Trim().Replace("[", "").Replace("]", "") == "SDF")
                                drAlwRows = dtREPORTCODE_M.Select("Code='" + groupColCode + "'");
                            else if (groupColCode.Trim().Replace("[", "").Replace("]", "") == "PH")
                                drAlwRows = dtREPORTCODE_M.Select("Code='" + groupColCode + "'");
                            else
                                drAlwRows = dtREPORTCODE_M.Select("Code='" + groupColCode + "' OR Code='[" + groupColCode + "]'");
                            if (drAlwRows.Length != 0)
                            {
                                foreach (DataRow alw in drAlwRows)
                                {
                                    // Only an IS_SUM holding a null reference puts the column
                                    // itself into GROUP BY. Independently of IS_SUM, the remarks
                                    // column is added when remarks are printed and the pay code
                                    // has a remark row.
                                    if (alw["IS_SUM"] == null)
                                    {
                                        temp2Part6 = temp2Part6 + t2tcolumn1 + ", ";
                                    }

                                    if (itemReportWriter.PrintRemark == "1")
                                    {
                                        // The remarks name is rebuilt from ColumnName with
                                        // brackets removed and spaces as underscores, matching the
                                        // name declared in the main loop.
                                        if (dtReportRemarks.Select("ALLOW_CODE='" + RetrieveReportCodePaycode(dtREPORTCODE_M, groupColCode) + "'").Count() > 0)
                                            temp2Part6 = temp2Part6 + "[" + dtColumnTable.Rows[p]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "").Replace(" ", "_") + "_REMARKS] , ";
                                    }

                                }
                            }
                            else if ((dtColumnTable.Rows[p]["FIELDTYPE"] != null &&
                            !string.IsNullOrEmpty(dtColumnTable.Rows[p]["FIELDTYPE"].ToString())) &&
                            (
                            (dtColumnTable.Rows[p]["FIELDTYPE"].ToString().ToUpper().Contains("CHAR")) ||
                            (dtColumnTable.Rows[p]["FIELDTYPE"].ToString().ToUpper().Contains("VARCHAR")) ||
                            (dtColumnTable.Rows[p]["FIELDTYPE"].ToString().ToUpper().Contains("NCHAR")) ||
                            (dtColumnTable.Rows[p]["FIELDTYPE"].ToString().ToUpper().Contains("NVARCHAR")) ||
                            (dtColumnTable.Rows[p]["FIELDTYPE"].ToString().ToUpper().Contains("STRING"))
                            ))
                            {
                                // P_HTRX column without a report code and with a character type:
                                // the same case that was added above as a pass-through column.
                                temp2Part6 = temp2Part6 + t2tcolumn1 + ", ";
                            }
                        }
                        else
                        {
                            // Columns from other tables are grouped on, except the four service
                            // and age columns, which are aggregated with MAX.
                            if (t2tcolumn1 != "Service_Year" && t2tcolumn1 != "AGE" && t2tcolumn1 != "LEN_OF_SVS_MTH" && t2tcolumn1 != "LEN_OF_SVS_YRS")
                                temp2Part6 = temp2Part6 + t2tcolumn1 + ", ";
                        }
                    }
                    DataRow[] drEdu = dtColumnTable.Select("TABLENAME='EDUCATE'");
                    // The four key columns added after the main loop are grouped on too, so rows
                    // with different keys are not merged.
                    if (drEduRow.Length != 0)
                    {
                        temp2Part6 += "[SERIALNUM] , ";
                    }

                    DataRow[] drAlw = dtColumnTable.Select("TABLENAME='EMP_ALW'");
                    if (drAlw.Length != 0)
                    {
                        temp2Part6 += "[ALLOWANCEID] , ";
                    }

                    DataRow[] drBen = dtColumnTable.Select("TABLENAME='BENEFIT'");
                    if (drBen.Length != 0)
                    {
                        temp2Part6 += "[DATE_SERIALNUM] , ";
                    }

                    DataRow[] drCar = dtColumnTable.Select("TABLENAME='EMP_PROS'");
                    if (drCar.Length != 0)
                    {
                        temp2Part6 += "[CAREERID] , ";
                    }
                }

                string[] arrFirstCol = null, arrSecondCol = null, arrThirdCol = null, arrForthCol = null;

                // Ordering choices come from the web session, and each of sOrderby1 to sOrderby4
                // must exist or ToString throws NullReferenceException. A value is either a
                // position token 1ST to 4TH, naming one of the four s*Column arguments, or a
                // dotted name such as EMP.EMP_NAME.
                String groupBy1 = !string.IsNullOrEmpty(HttpContext.Current.Session["sOrderby1"].ToString()) ? HttpContext.Current.Session["sOrderby1"].ToString() : string.Empty;
                String groupBy2 = !string.IsNullOrEmpty(HttpContext.Current.Session["sOrderby2"].ToString()) ? HttpContext.Current.Session["sOrderby2"].ToString() : string.Empty;
                String groupBy3 = !string.IsNullOrEmpty(HttpContext.Current.Session["sOrderby3"].ToString()) ? HttpContext.Current.Session["sOrderby3"].ToString() : string.Empty;
                String groupBy4 = !string.IsNullOrEmpty(HttpContext.Current.Session["sOrderby4"].ToString()) ? HttpContext.Current.Session["sOrderby4"].ToString() : string.Empty;

                // OrderbySeq is appended as raw text to ORDER BY terms. A non-blank value must
                // therefore be ASC or DESC (any case, surrounding spaces allowed), or
                // ArgumentException stops the build. A blank value leaves SQL Server's default
                // ascending order.
                if (!string.IsNullOrWhiteSpace(itemReportWriter.OrderbySeq))
                {
                    string seqCheck = itemReportWriter.OrderbySeq.Trim().ToUpperInvariant();
                    if (seqCheck != "ASC" && seqCheck != "DESC")
                        throw new ArgumentException("Invalid sort order.");
                }

                // Each positional column gets the sort direction appended here once, so the
                // branches below use sFirstColumn to sForthColumn as complete ORDER BY terms.
                sFirstColumn = sFirstColumn + " " + itemReportWriter.OrderbySeq;
                sSecondColumn = sSecondColumn + " " + itemReportWriter.OrderbySeq;
                sThirdColumn = sThirdColumn + " " + itemReportWriter.OrderbySeq;
                sForthColumn = sForthColumn + " " + itemReportWriter.OrderbySeq;

                // Dotted names are split on '.', and the part after the first dot is used as the
                // column; EMP.EMP_NAME gives EMP_NAME. An empty value yields one empty element,
                // which fails the length check below.
                if (groupBy1 != "1ST" && groupBy1 != "2ND" && groupBy1 != "3RD" && groupBy1 != "4TH")
                    arrFirstCol = groupBy1.Split('.');
                if (groupBy2 != "1ST" && groupBy2 != "2ND" && groupBy2 != "3RD" && groupBy2 != "4TH")
                    arrSecondCol = groupBy2.Split('.');
                if (groupBy3 != "1ST" && groupBy3 != "2ND" && groupBy3 != "3RD" && groupBy3 != "4TH")
                    arrThirdCol = groupBy3.Split('.');
                if (groupBy4 != "1ST" && groupBy4 != "2ND" && groupBy4 != "3RD" && groupBy4 != "4TH")
                    arrForthCol = groupBy4.Split('.');

                // A dotted first choice is used only when its column text occurs in temp2Part2,
                // which is a substring test on the select-list text. The other three choices are
                // then appended in order, each as its column part or its positional column.
                if (groupBy1 != "" && groupBy1 != "1ST" && groupBy1 != "2ND" && groupBy1 != "3RD" && groupBy1 != "4TH" && (arrFirstCol != null && arrFirstCol.Length >= 2 && temp2Part2.Contains(arrFirstCol[1])))
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + arrFirstCol[1] + " " + itemReportWriter.OrderbySeq;
                    // Second choice: a dotted name whose column part occurs in the select list,
                    // otherwise a position token. Any other value adds nothing.
                    if (groupBy2 != "" && (arrSecondCol != null && arrSecondCol.Length >= 2 && temp2Part2.Contains(arrSecondCol[1])))
                        temp2Part7 = temp2Part7 + ", " + arrSecondCol[1] + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy2 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy2 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy2 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy2 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy3 != "" && (arrThirdCol != null && arrThirdCol.Length >= 2 && temp2Part2.Contains(arrThirdCol[1])))
                        temp2Part7 = temp2Part7 + ", " + arrThirdCol[1] + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && (arrForthCol != null && arrForthCol.Length >= 2 && temp2Part2.Contains(arrForthCol[1])))
                        temp2Part7 = temp2Part7 + ", " + arrForthCol[1] + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy1 != "" && groupBy1 == "1ST")
                {
                    // First choice 1ST: order by sFirstColumn, then the later choices. From this
                    // branch on, a name choice is tested and appended as its whole text, without
                    // splitting at the dot.
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sFirstColumn;
                    if (groupBy2 != "" && temp2Part2.Contains(groupBy2))
                        temp2Part7 = temp2Part7 + ", " + groupBy2 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy2 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy2 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy2 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy2 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy1 != "" && groupBy1 == "2ND")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sSecondColumn;
                    if (groupBy2 != "" && temp2Part2.Contains(groupBy2))
                        temp2Part7 = temp2Part7 + ", " + groupBy2 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy2 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy2 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy2 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy2 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy1 != "" && groupBy1 == "3RD")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sThirdColumn;
                    if (groupBy2 != "" && temp2Part2.Contains(groupBy2))
                        temp2Part7 = temp2Part7 + ", " + groupBy2 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy2 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy2 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy2 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy2 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy1 != "" && groupBy1 == "4TH")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sForthColumn;
                    if (groupBy2 != "" && temp2Part2.Contains(groupBy2))
                        temp2Part7 = temp2Part7 + ", " + groupBy2 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy2 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy2 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy2 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy2 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy2 != "" && temp2Part2.Contains(groupBy2))
                {
                    // No usable first choice: the chain starts from the second choice, then from
                    // the third, then from the fourth, each followed by any later choices.
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + groupBy2 + " " + itemReportWriter.OrderbySeq;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy2 != "" && groupBy2 == "1ST")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sFirstColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy2 != "" && groupBy2 == "2ND")
                {
                    // Example: sOrderby1 is EMP.CODE but CODE does not occur in the select list,
                    // sOrderby2 is 2ND and the rest are empty. The result is ORDER BY
                    // sSecondColumn, which already carries the direction.
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sSecondColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy2 != "" && groupBy2 == "3RD")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sThirdColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy2 != "" && groupBy2 == "4TH")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sForthColumn;
                    if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                        temp2Part7 = temp2Part7 + ", " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy3 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy3 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy3 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy3 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy3 != "" && temp2Part2.Contains(groupBy3))
                {
                    // Only the third and fourth choices are usable here.
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + groupBy3 + " " + itemReportWriter.OrderbySeq;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy3 != "" && groupBy3 == "1ST")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sFirstColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy3 != "" && groupBy3 == "2ND")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sSecondColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy3 != "" && groupBy3 == "3RD")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sThirdColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy3 != "" && groupBy3 == "4TH")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sForthColumn;
                    if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                        temp2Part7 = temp2Part7 + ", " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                    else if (groupBy4 == "1ST")
                        temp2Part7 = temp2Part7 + ", " + sFirstColumn;
                    else if (groupBy4 == "2ND")
                        temp2Part7 = temp2Part7 + ", " + sSecondColumn;
                    else if (groupBy4 == "3RD")
                        temp2Part7 = temp2Part7 + ", " + sThirdColumn;
                    else if (groupBy4 == "4TH")
                        temp2Part7 = temp2Part7 + ", " + sForthColumn;
                }
                else if (groupBy4 != "" && temp2Part2.Contains(groupBy4))
                {
                    // Only the fourth choice is usable: a single ORDER BY term. When none of the
                    // four choices is usable, temp2Part7 stays empty and no ORDER BY is emitted.
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + groupBy4 + " " + itemReportWriter.OrderbySeq;
                }
                else if (groupBy4 != "" && groupBy4 == "1ST")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sFirstColumn;
                }
                else if (groupBy4 != "" && groupBy4 == "2ND")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sSecondColumn;
                }
                else if (groupBy4 != "" && groupBy4 == "3RD")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sThirdColumn;
                }
                else if (groupBy4 != "" && groupBy4 == "4TH")
                {
                    temp2Part7 = temp2Part7 + "\r\n ORDER BY " + sForthColumn;
                }

                // Each builder ends in a two-character separator, which is cut here. The
                // declaration and insert list are then closed with a parenthesis and the select
                // lists with a line break. Example: "... [BASIC], " becomes "... [BASIC] \r\n )".
                temp2DeclareHead = (temp2DeclareHead.Length > 2) ? temp2DeclareHead.Substring(0, temp2DeclareHead.Length - 2) + " \r\n )" : temp2DeclareHead;
                temp2Part1 = (temp2Part1.Length > 2) ? temp2Part1.Substring(0, temp2Part1.Length - 2) + " \r\n )" : temp2Part1;
                temp2Part2ZeroColumns = (temp2Part2ZeroColumns.Length > 2) ? temp2Part2ZeroColumns.Substring(0, temp2Part2ZeroColumns.Length - 2) + "\r\n " : temp2Part2ZeroColumns;
                temp2Part2 = (temp2Part2.Length > 2) ? temp2Part2.Substring(0, temp2Part2.Length - 2) + "\r\n " : temp2Part2;
                // The GROUP BY text loses its final ", ". When no GROUP BY was built it stays
                // empty, and every pass and the final SELECT run ungrouped.
                string tempGroup = (temp2Part6.Length > 2) ? temp2Part6.Substring(0, temp2Part6.Length - 2) : temp2Part6;
                temp2Part6 = tempGroup;
                string strExclude = string.Empty;
                // With ExcludeZeroValue "1", a row is kept only when at least one FLOAT column
                // holds a non-null value other than 0. For A and B the filter reads WHERE ([A] IS
                // NOT NULL AND [A] <> '0') OR ([B] IS NOT NULL AND [B] <> '0').
                if (itemReportWriter.ExcludeZeroValue == "1")
                {
                    strExclude = "WHERE";
                    foreach (DataRow dr in dtColumnTable.Rows)
                    {
                        // Brackets are stripped and re-added, so bracketed and plain names produce
                        // the same [name] test.
                        string excludeCol = dr["ColumnName"].ToString().Trim();
                        excludeCol = excludeCol.Replace("[", "").Replace("]", "");
                        if (dr["FieldType"].ToString().Trim() == "FLOAT")
                            strExclude = strExclude + " ([" + excludeCol + "] IS NOT NULL AND [" + excludeCol + "] <> '0') OR";
                    }
                    // Removes the trailing " OR". When no FLOAT column contributed a term, the
                    // bare WHERE is dropped and no filter is added.
                    strExclude = strExclude == "WHERE" ? string.Empty : strExclude.Substring(0, strExclude.Length - 3);
                }

                // sbs gathers the declaration and the insert script; sb gathers the INSERT passes.
                StringBuilder sbs = new StringBuilder();
                sbs.Append(temp2DeclareHead + "\r\n ");
                StringBuilder sb = new StringBuilder();
                // One INSERT pass per temp2Cols entry marked true in colCAGG, in the dictionary's
                // enumeration order. Each pass uses the template with only this column's
                // placeholder swapped for its expression, so it stores the real amount for this
                // column and 0 for every other aggregated column.
                foreach (KeyValuePair<string, string> col in temp2Cols)
                {

                    if (colCAGG.ContainsKey(col.Key) && colCAGG[col.Key])
                    {
                        sb.Append(temp2Part1 + " \r\n ");
                        // Placeholder text exactly as written into the template, for example 0 AS
                        // [OT]. String.Replace swaps every occurrence of it.
                        string replacedZero = "0 AS [" + col.Key + "]";

                        // The four bonus and special CPF columns are swapped for a COALESCE of the
                        // raw column instead of their pass expression. Below, they are also added
                        // to the GROUP BY of their own pass.
                        if (replacedZero == "0 AS [BONUSEMPLOYEECPF]")
                            sb.Append(temp2SelectHead + temp2Part2ZeroColumns.Replace(replacedZero, "COALESCE([BONUSEMPLOYEECPF],0) AS [BONUSEMPLOYEECPF] ") + "\r\n ");
                        else if (replacedZero == "0 AS [BONUSEMPLOYERCPF]")
                            sb.Append(temp2SelectHead + temp2Part2ZeroColumns.Replace(replacedZero, "COALESCE([BONUSEMPLOYERCPF],0) AS [BONUSEMPLOYERCPF] ") + "\r\n ");
                        else if (replacedZero == "0 AS [SPECIALEMPLOYEECPF]")
                            sb.Append(temp2SelectHead + temp2Part2ZeroColumns.Replace(replacedZero, "COALESCE([SPECIALEMPLOYEECPF],0) AS [SPECIALEMPLOYEECPF] ") + "\r\n ");
                        else if (replacedZero == "0 AS [SPECIALEMPLOYERCPF]")
                            sb.Append(temp2SelectHead + temp2Part2ZeroColumns.Replace(replacedZero, "COALESCE([SPECIALEMPLOYERCPF],0) AS [SPECIALEMPLOYERCPF] ") + "\r\n ");
                        else
                            sb.Append(temp2SelectHead + temp2Part2ZeroColumns.Replace(replacedZero, col.Value) + "\r\n ");

                        // Every pass reads all of @TEMP under the alias TEMP and starts its WHERE
                        // clause with the shared conditions.
                        sb.Append(temp2Part3 + "\r\n ");
                        sb.Append(temp2Part4 + "\r\n ");
                        // Adds the PAYCODE filter, and PAYCODE IS NULL keeps rows without a pay
                        // code. A value containing a comma is a list already joined with "','", so
                        // A','B gives IN ('A','B'). A column with no entry reads every pay code.
                        if (colPayCodes.ContainsKey(col.Key))
                        {
                            // ALLPAYCODE expands to the quoted list of every other column's pay
                            // code; pay codes BASIC and OT give PAYCODE IN ('BASIC','OT'). At
                            // least one other entry is needed: with none, Substring on the empty
                            // list throws ArgumentOutOfRangeException.
                            if (colPayCodes[col.Key] == "ALLPAYCODE")
                            {
                                string sPayCode = string.Empty;
                                foreach (string s in colPayCodes.Values)
                                {
                                    if (s != "ALLPAYCODE")
                                        sPayCode = sPayCode + "'" + s + "',";
                                }
                                sPayCode = sPayCode.Substring(0, sPayCode.Length - 1);
                                sb.Append("AND (PAYCODE IN (" + sPayCode + ") OR PAYCODE IS NULL)\r\n ");
                            }
                            else if (colPayCodes[col.Key].Contains(","))
                                sb.Append("AND (PAYCODE IN ('" + colPayCodes[col.Key] + "') OR PAYCODE IS NULL)\r\n ");
                            else if (DbConn.dbDataSet.Tables["dtAllowGroupCodeTable"].Select().ToList().Exists(row => row["RPTCODE"].ToString().ToUpper().Trim() == colPayCodes[col.Key].ToUpper().Trim()))
                            {
                                // A pay code equal to an allowance report group code expands to
                                // every ALLOW_CODE of that group in dtAllowGroupCodeTable. The
                                // Exists test above compares trimmed and upper-cased text.
                                string sPayCode = string.Empty;
                                foreach (DataRow drAllow in DbConn.dbDataSet.Tables["dtAllowGroupCodeTable"].Select("RPTCODE='" + colPayCodes[col.Key] + "'"))
                                {
                                    sPayCode = sPayCode + "'" + drAllow["ALLOW_CODE"].ToString().Trim() + "',";
                                }
                                sPayCode = sPayCode.Substring(0, sPayCode.Length - 1);
                                sb.Append("AND (PAYCODE IN (" + sPayCode + ") OR PAYCODE IS NULL)\r\n ");
                            }
                            else
                                sb.Append("AND (PAYCODE='" + colPayCodes[col.Key] + "' OR PAYCODE IS NULL)\r\n ");
                        }
                        // Appends the period and cycle filter recorded for this column; the text
                        // starts with AND or is empty.
                        if (dtColumnTableCPeriod.ContainsKey(col.Key))
                            sb.Append(dtColumnTableCPeriod[col.Key].ToString());

                        // For the bonus and special CPF columns, the raw column joins the grouping
                        // of their pass. The ", column" suffix expects temp2Part6 to hold a GROUP
                        // BY clause.
                        if (replacedZero == "0 AS [BONUSEMPLOYEECPF]")
                            sb.Append(temp2Part6 + ", BONUSEMPLOYEECPF \r\n ");
                        else if (replacedZero == "0 AS [BONUSEMPLOYERCPF]")
                            sb.Append(temp2Part6 + ", BONUSEMPLOYERCPF \r\n ");
                        else if (replacedZero == "0 AS [SPECIALEMPLOYEECPF]")
                            sb.Append(temp2Part6 + ", SPECIALEMPLOYEECPF \r\n ");
                        else if (replacedZero == "0 AS [SPECIALEMPLOYERCPF]")
                            sb.Append(temp2Part6 + ", SPECIALEMPLOYERCPF \r\n ");
                        else
                            sb.Append(temp2Part6 + "\r\n ");

                        sb.Append("\r\n ");
                    }
                }
                // for others col

                sb.Append(temp2Part1 + " \r\n ");
                // A closing pass inserts the template unchanged, with no pay code or period
                // filter. Every group of @TEMP therefore reaches @TEMP2 with its pass-through
                // values, even if no aggregated pass matched it.
                sb.Append(temp2SelectHead + temp2Part2ZeroColumns + "\r\n ");
                sb.Append(temp2Part3 + "\r\n ");
                sb.Append(temp2Part4 + "\r\n ");
                sb.Append(temp2Part6 + "\r\n ");
                sb.Append("\r\n ");

                sbs.Append(sb.ToString() + "\r\n ");

                // Final query: temp2Part2 from the source, then the zero-value filter, GROUP BY
                // and ORDER BY. Its GROUP BY merges the rows of all passes into one row per group.
                StringBuilder sbData = new StringBuilder("SELECT \r\n ");
                // When insert text exists, the final query reads @TEMP2 and the result is the
                // declaration, the passes and this query together.
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    sbData.Append(temp2Part2 + "\r\n ");
                    // The alias TEMP2 is the one the masking CASE expressions in temp2Part2 refer
                    // to.
                    temp2Part3 = "FROM @TEMP2 TEMP2 ";
                    sbData.Append(temp2Part3 + "\r\n ");
                    if (itemReportWriter.ExcludeZeroValue == "1")
                        sbData.Append(strExclude + "\r\n ");
                    sbData.Append(temp2Part6 + "\r\n ");
                    sbData.Append(temp2Part7 + "\r\n ");

                    sbs.Append(sbData.ToString() + "\r\n ");
                    temp2Declaration = temp2Declaration + sbs.ToString();
                }
                else
                {
                    // Without insert text, the final query reads @TEMP directly under the alias
                    // TEMP2, and the result is only this query.
                    sbData.Append(temp2Part2 + "\r\n ");
                    temp2Part3 = "FROM @TEMP TEMP2 ";
                    sbData.Append(temp2Part3 + "\r\n ");
                    if (itemReportWriter.ExcludeZeroValue == "1")
                        sbData.Append(strExclude + "\r\n ");
                    sbData.Append(temp2Part6 + "\r\n ");
                    sbData.Append(temp2Part7 + "\r\n ");

                    temp2Declaration = temp2Declaration + sbData.ToString();
                }


                functionResult = temp2Declaration;

            }
            else
                functionResult = "";
            return functionResult;
        }

        /// <summary>
        /// Doubles each single quote for use inside a quoted T-SQL literal, so O'X becomes O''X.
        /// Null is returned unchanged, and string concatenation then treats it as empty.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Escapes a cycle list whose items are separated by "','" one item at a time, so the
        /// separators stay intact. Example: A','B'C becomes A','B''C. A list without separators is
        /// escaped as a single item, and null is returned unchanged.
        /// </summary>
        private static string SqlCycleList(string cycles)
        {
            if (cycles == null)
                return cycles;
            return string.Join("','", cycles.Split(new[] { "','" }, StringSplitOptions.None).Select(c => c.Replace("'", "''")));
        }
    }
}
