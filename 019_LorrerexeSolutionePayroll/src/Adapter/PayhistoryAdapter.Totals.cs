/*
 * Builds subtotal, grand-total and allowance-frequency parts of report tables held in ADO.NET
 * DataTables. ComputeSubTotal rebuilds the result table one group at a time. It appends per-period
 * subtotal rows labelled in the column before the first numeric column. ComputeGrandTotal sums
 * again but, for DD and CD views, skips rows with an empty EMP_NO, which include those subtotal
 * and blank rows, so they are not counted twice. AddAllowanceFrequencyColumns reads ALLOW rows
 * from the TEMP table, totals Frequency by group and numeric period, inserts one double column per
 * allowance (plus YTD running totals) into the final table, fills them, and drops added columns
 * that end up all zero, with GetPeriodKey supplying the numeric period order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter {
    public partial class PayhistoryAdapter {
        #region Custom work

        /// <summary>
        /// Pass dtresult to proceed Sub Total depending on whether Department wise view or Costcenter wise view is requested
        /// </summary>
        public void ComputeSubTotal(ref DataTable dtResult, PayhisProfileItem itemPayhis, DataTable dtPeriods, List<string> lstCode) {
            DataTable dtNewResult = new DataTable();
            // Work from a copy and clear the original so dtResult is rebuilt only from rows whose
            // Department or COSTCENTER is in lstCode, in lstCode order; rows matching no code are
            // dropped.
            DataTable dt = dtResult.Copy();
            dtResult.Clear();

            foreach (string code in lstCode) {
                if (itemPayhis.Printby.Trim() == "DD") {
                    // Single quotes are doubled for DataTable filter syntax. CopyToDataTable
                    // throws InvalidOperationException when no row matches, so every code in
                    // lstCode must have at least one row.
                    dtNewResult = dt.Select("Department='" + code.Replace("'", "''") + "'").CopyToDataTable();
                } else if (itemPayhis.Printby.Trim() == "CD") {
                    dtNewResult = dt.Select("COSTCENTER='" + code.Replace("'", "''") + "'").CopyToDataTable();
                }

                // One subtotal row and one blank spacer row are built per period in dtPeriods and
                // appended after the group's detail rows; because the copy holds only this code's
                // rows, Compute sums just this group.
                foreach (DataRow dtRow in dtPeriods.Rows) {
                    // j tracks the current column ordinal so the label can go into the column
                    // before the first numeric one.
                    int j = 0;
                    bool isprint = false;
                    DataRow newRow = dtNewResult.NewRow();
                    DataRow blankRow = dtNewResult.NewRow();
                    string strPeriod = dtRow["PERIOD"].ToString();

                    // dTotal collects double sums and dblTotal decimal sums; int columns are
                    // written but never count toward the decision to emit the rows.
                    double dTotal = 0;
                    decimal dblTotal = 0;

                    foreach (DataColumn dc in dtNewResult.Columns) {
                        if ((dc.DataType == typeof(double)) || (dc.DataType == typeof(int)) || (dc.DataType == typeof(decimal))) {
                            string strColumnName = dc.ColumnName.ToString().Trim();

                            // Brackets are stripped because Compute wraps the name in [ ] and an
                            // inner bracket would break the expression; the original name is put
                            // back once the value is written.
                            if (dc.ColumnName.Contains("[")) dc.ColumnName = dc.ColumnName.Replace("[", "");
                            if (dc.ColumnName.Contains("]"))
                                dc.ColumnName = dc.ColumnName.Replace("]", "");

                            //TOTAL BY PERIOD
                            object ocolresult = dtNewResult.Compute("Sum([" + dc.ColumnName + "])", " PERIOD = '" + strPeriod + "'");
                            // Sum over no matching rows yields DBNull, whose ToString is empty, so
                            // such columns get 0.
                            if (string.IsNullOrEmpty(ocolresult.ToString()) == false) {
                                if (dc.DataType == typeof(double)) {
                                    newRow[dc.ColumnName] = Convert.ToDouble(ocolresult);
                                    dTotal += Convert.ToDouble(ocolresult);
                                } else if (dc.DataType == typeof(int)) {
                                    newRow[dc.ColumnName] = Convert.ToInt32(ocolresult);
                                } else if (dc.DataType == typeof(decimal)) {
                                    newRow[dc.ColumnName] = Convert.ToDecimal(ocolresult);
                                    dblTotal += Convert.ToDecimal(ocolresult);
                                }
                            } else newRow[dc.ColumnName] = 0;

                            if (!isprint) {
                                isprint = true;
                                // Runs for the first numeric column only. The label overwrites the
                                // column just before it, which must therefore exist, and if that
                                // column is PERIOD the period text is lost. Example: columns
                                // EMP_NO, NAME, BASIC put "SUB TOTAL(code):" into NAME.
                                newRow[j - 1] = "SUB TOTAL(" + code + "):";
                            }
                            // Restoring the name keeps the original header when the group is
                            // merged back into dtResult.
                            dc.ColumnName = strColumnName;
                        } else {
                            // Non-numeric cells are blanked, so a text EMP_NO column is empty on
                            // both new rows; ComputeGrandTotal relies on that to skip them.
                            if (dc.ColumnName == "PERIOD") {
                                newRow[dc.ColumnName] = strPeriod;
                                blankRow[dc.ColumnName] = strPeriod;
                            } else {
                                newRow[dc.ColumnName] = string.Empty;
                                blankRow[dc.ColumnName] = string.Empty;
                            }
                        }
                        j++;
                    }

                    // A period whose double and decimal sums are both zero or negative gets
                    // neither row; for example, a group with no amounts in a period emits nothing
                    // for it.
                    if (dTotal > 0 || dblTotal > 0) {
                        dtNewResult.Rows.Add(newRow);
                        dtNewResult.Rows.Add(blankRow);
                    }
                }

                // Merge copies the group's detail rows plus its new subtotal and blank rows into
                // dtResult.
                dtResult.Merge(dtNewResult);
            }
        }

        /// <summary>
        /// Returns the name of the right-most column satisfying predicate, or null when none does;
        /// callers use it as the anchor for placing frequency columns.
        /// </summary>
        private static string FindLastMatch(DataTable dt, Func<string, bool> predicate) {
            // Search from the last column backwards to prefer the most recent duplicate/pattern match
            for (int i = dt.Columns.Count - 1; i >= 0; i--) {
				string name = dt.Columns[i].ColumnName;
                if (predicate(name)) {
                    return name;
				}
            }
            return null;
        }

        // Helper method to check if strings contain a substring (case-insensitive)
        private static bool ContainsIgnoreCase(string source, string value) {
            // Null or empty input on either side counts as no match, so an empty search value
            // never matches every name.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(value))
                return false;

            return source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Requires a TEMP table in processingDataSet and, in finalTable, the group-by column
        /// chosen below (such as EMP NO, DEPARTMENT or GB1), since every final row is indexed by
        /// it.
        /// </summary>
        public void AddAllowanceFrequencyColumns(DataSet processingDataSet, ref DataTable finalTable, 
            bool printByDepartmentView, bool printByCostCentreView, bool isShowYTD, 
            bool printbyWholeCompany, bool printbyAll, string reportFormat, string summaryReportGroupByOne = "") {
            DataTable dtTemp = processingDataSet.Tables["TEMP"];
            // When TEMP has no DIVISION, it is copied from PAYTABLE2, which must then exist. Each
            // TEMP row scans every PAYTABLE2 row, and the last match wins.
            if (!dtTemp.Columns.Contains("DIVISION"))
            {
                if (processingDataSet.Tables["PAYTABLE2"].Columns.Contains("DIVISION"))
                {
                    dtTemp.Columns.Add("DIVISION", typeof(string));
                    foreach (DataRow rowtemp in dtTemp.Rows)
                    {
                        foreach (DataRow rowpay2 in processingDataSet.Tables["PAYTABLE2"].Rows)
                        {
                            string source = Convert.ToString(rowtemp["EMPCODE"]);
                            string value = Convert.ToString(rowpay2["EMP_NO"]);
                            // Only the EMPCODE side is upper-cased and trimmed; EMP_NO is compared
                            // as stored, so "e01 " matches "E01" but not " E01".
                            bool contains = source.ToUpper().Trim() == value;
                            if (contains)
                            {
                                rowtemp["DIVISION"] = rowpay2["DIVISION"];
                            }
                        }
                    }
                }
            }
            DataTable dtFinal = finalTable;
            #region Frequenecy Column 
            // By default rows are keyed by employee: groupByColumn names the dtFinal column and
            // matchingColumn the TEMP column holding the same value, while the lastColumnName pair
            // are anchors for where new columns go.
            string groupByColumn = "EMP NO";
            string matchingColumn = "EMPCODE";
            string lastColumnName = "WORKING DAY";
            string lastColumnNameYTD = "YTD WORKING DAY";
            if (dtTemp == null || dtFinal == null) return;
            // EF takes the grouping from the first true flag in department, cost centre, whole
            // company, all order; with none set it stays per employee, using EMP_NO when EMP NO is
            // absent.
            if (reportFormat == "EF")
            {
                if (printByDepartmentView)
                {
                    groupByColumn = "DEPARTMENT";
                    matchingColumn = "DEPARTMENT";
                    lastColumnName = "TOTAL OT (TOTAL OT)";
                    lastColumnNameYTD = "YTD TOTAL OT (TOTAL OT)";
                }
                else if (printByCostCentreView)
                {
                    groupByColumn = "COSTCENTER";
                    matchingColumn = "COSTCENTER";
                    lastColumnName = "TOTAL OT (TOTAL OT)";
                    lastColumnNameYTD = "YTD TOTAL OT (TOTAL OT)";
                }
                else if (printbyWholeCompany)
                {
                    groupByColumn = "COMPANY";
                    matchingColumn = "COMPANY";
                    lastColumnName = "TOTAL OT (TOTAL OT)";
                    lastColumnNameYTD = "YTD TOTAL OT (TOTAL OT)";
                }
                else if (printbyAll)
                {
                    groupByColumn = "COMPANY";
                    matchingColumn = "COMPANY";
                    // Print-all anchors on the total OT column without the (TOTAL OT) suffix; TEMP
                    // rows are all keyed "ALL" further down.
                    lastColumnName = "TOTAL OT";
                    lastColumnNameYTD = "YTD TOTAL OT";
                }
                else
                {
                    if (!dtFinal.Columns.Contains("EMP NO"))
                    {
                        groupByColumn = "EMP_NO";
                    }
                }
            }
            else if (reportFormat == "ES")
            {

                // ES reads the group value from the TEMP column named by summaryReportGroupByOne,
                // with the COSTCENTRE spelling mapped to COSTCENTER, and matches it against
                // dtFinal's GB1 column.
                if (summaryReportGroupByOne == "COSTCENTRE")
                {
                    summaryReportGroupByOne = "COSTCENTER";
                }

                matchingColumn = summaryReportGroupByOne;
                groupByColumn = "GB1";

            }

            // Check required columns exist
            if (!dtTemp.Columns.Contains("TRANSTYPE") ||
				 !dtTemp.Columns.Contains("Desc") ||
				 !dtTemp.Columns.Contains("EMPCODE") ||
				 !dtTemp.Columns.Contains("Frequency"))
                throw new InvalidOperationException("Adding allowance frequency columns - TEMP table must contain: TRANSTYPE, Desc, EMPCODE, Frequency.");

            // 1) Create a lookup: EMPCODE -> list of DataRows in dtFinal (avoid repeated scans)
            var empToDataRows = new Dictionary<object, List<DataRow>>();
            // Keys are the raw cell objects, so matching follows the boxed value's Equals; rows
            // with a null or DBNull group value are skipped and never receive frequency values.
            foreach (DataRow dr in dtFinal.Rows)
            {
                object key = dr[groupByColumn];
                if (key == null || key == DBNull.Value) continue;
                if (!empToDataRows.TryGetValue(key, out List<DataRow> list))
                {
                    list = new List<DataRow>();
                    empToDataRows[key] = list;
                }
                list.Add(dr);
            }

            // find the total column that precedes the first appended (Frequency) column
            int lastColumnIndex = -1;
            // The right-most non-YTD frequency column, if any, becomes the anchor so new columns
            // follow it.
            string found = FindLastMatch(dtFinal, name => ContainsIgnoreCase(name, "(Frequency)") && !ContainsIgnoreCase(name, "YTD"));
            if (!string.IsNullOrEmpty(found))
            {
                lastColumnName = found;
            }
            for (int i = 0; i < dtFinal.Columns.Count; i++)
            {
                if (string.Equals(dtFinal.Columns[i].ColumnName, lastColumnName, StringComparison.Ordinal))
                {
                    lastColumnIndex = i;
                    break;
                }
            }
            // When the anchor name is not found, the last column serves as the anchor.
            if (lastColumnIndex == -1)
            {
                lastColumnIndex = dtFinal.Columns.Count - 1;
            }
            // Pick period column name from the dtTemp. 
            // Based on the numeric portion when comparing periods
            string periodColFinal = dtFinal.Columns.Contains("PERIOD") ? "PERIOD" : (dtFinal.Columns.Contains("Period") ? "Period" : null);
            string periodColTemp = dtTemp.Columns.Contains("PERIOD") ? "PERIOD" : (dtTemp.Columns.Contains("Period") ? "Period" : null);
            // 2) Collect columns to add and aggregate rows from dtTemp
            var columnsToAdd = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // allowance columns to add, EMPCODE => List of key allowance Frequency Total Amount field, amount
            var empToKeyAlloDesc = new List<Tuple<object, string, double>>();
            // EMPCODE => PERIOD => KEY ALLOWANCE + FREQUENCY COL =  TOTAL AMOUNT (allow for multiple periods)
            // Example stored structure: empToPeriodFreq[ EMP001 ][ 6 ][ "ALLOWANCE X (Frequency)" ] = 6
            var empToPeriodFreq = new Dictionary<string, Dictionary<long, Dictionary<string, double>>>(StringComparer.Ordinal);
            foreach (DataRow drTemp in dtTemp.Rows)
            {
                // The as cast yields null for DBNull or a non-string value, and such rows are
                // kept; only a text TRANSTYPE other than ALLOW is skipped.
                var transType = drTemp["TRANSTYPE"] as string;
                if ((transType != null) && !string.Equals(transType.Trim(), "ALLOW", StringComparison.OrdinalIgnoreCase))
                    continue;
                string desc = Convert.ToString(drTemp["Desc"]);
                if (string.IsNullOrEmpty(desc)) continue;
                string freqColName = $"{desc} (Frequency)";
                columnsToAdd.Add(freqColName);
                // In print-all mode every TEMP row shares the key "ALL", so only dtFinal rows
                // whose trimmed group value reads ALL receive values.
                object emp = printbyAll ? "ALL" : drTemp[matchingColumn];
                double freq = 0;
                object freqObj = drTemp["Frequency"];
                // A missing Frequency counts as 0, but the allowance column is still registered.
                if (freqObj != null && freqObj != DBNull.Value) freq = Convert.ToDouble(freqObj);
                empToKeyAlloDesc.Add(Tuple.Create(emp, freqColName, freq));

                // Period-aware aggregate (ALLOW + Frequency only)
                if (periodColTemp != null && periodColFinal != null)
                {
                    string empKey = Convert.ToString(emp).Trim();
                    // Rows with the same group, numeric period and allowance are summed; for
                    // example, ALLOW rows of 2 and 3 for EMP001 in period 6 store 5.
                    long periodKey = GetPeriodKey(drTemp, periodColTemp);

                    if (!empToPeriodFreq.TryGetValue(empKey, out var byPeriod))
                    {
                        byPeriod = new Dictionary<long, Dictionary<string, double>>();
                        empToPeriodFreq[empKey] = byPeriod;
                    }
                    if (!byPeriod.TryGetValue(periodKey, out var freqTotals))
                    {
                        freqTotals = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
                        byPeriod[periodKey] = freqTotals;
                    }

                    if (freqTotals.TryGetValue(freqColName, out var existing))                    
                        freqTotals[freqColName] = existing + freq;                    
                    else
                        freqTotals[freqColName] =  freq;
                }
            }

            // 3) Add missing columns to dtFinal (one pass) and map their ordinals
            var toAdd = new List<DataColumn>();
            var columnToOrdinal = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase); // map column name -> ordinal in dtFinal

            // With an earlier frequency column, new ones go right after it. Otherwise they start
            // just before the column preceding the anchor: WORKING DAY at ordinal 10 gives
            // insertIndex 9, so the new columns take 9, 10 and onward and push the old ordinal-9
            // column and WORKING DAY right.
            int insertIndex = string.IsNullOrEmpty(found) ? lastColumnIndex - 1 : lastColumnIndex + 1; // e.g. total column

            foreach (string col in columnsToAdd)
            {
                DataColumn dc;
                // A column with the same name is reused rather than re-added, and only newly
                // created columns enter toAdd, so only they can be pruned later.
                if (!dtFinal.Columns.Contains(col))
                {
                    dc = new DataColumn(col, typeof(double));
                    dc.DefaultValue = 0.0;
                    dtFinal.Columns.Add(dc);
                    // New columns sit side by side from insertIndex in the set's enumeration
                    // order, and DefaultValue 0.0 fills existing rows.
                    dtFinal.Columns[col].SetOrdinal(insertIndex++);
                    toAdd.Add(dc);
                }
                else
                {
                    dc = dtFinal.Columns[col];
                }
                // Ordinals are recorded now and used by position in step 4, so they reflect the
                // column layout at this point.
                columnToOrdinal[col] = dc.Ordinal;
            }

            var toAddYTD = new List<DataColumn>();
            var columnToOrdinalYTD = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // YTD columns use the same anchor and insertion rule. The anchor is the last column
            // containing both (Frequency) and YTD, or lastColumnNameYTD when none does.
            if (isShowYTD)
            {

                int lastColumnIndexYTD = -1;
                // find the total column that precedes the first appended (Frequency) column
                found = FindLastMatch(dtFinal,
                    name => ContainsIgnoreCase(name, "(Frequency)") && ContainsIgnoreCase(name, "YTD"));
                if (!string.IsNullOrEmpty(found))
                {
                    lastColumnNameYTD = found;
                }
                for (int i = 0; i < dtFinal.Columns.Count; i++)
                {
                    if (string.Equals(dtFinal.Columns[i].ColumnName, lastColumnNameYTD, StringComparison.Ordinal))
                    {
                        lastColumnIndexYTD = i;
                        break;
                    }
                }
                if (lastColumnIndexYTD == -1)
                    lastColumnIndexYTD = dtFinal.Columns.Count - 1;
                int insertIndexYTD = string.IsNullOrEmpty(found)
                    ? lastColumnIndexYTD - 1
                    : lastColumnIndexYTD + 1;

                foreach (string col in columnsToAdd)
                {
                    var ytdCol = "YTD " + col;
                    DataColumn dc;
                    if (!dtFinal.Columns.Contains(ytdCol))
                    {
                        dc = new DataColumn(ytdCol, typeof(double)) { DefaultValue = 0.0 };
                        dtFinal.Columns.Add(dc);
                        dtFinal.Columns[ytdCol].SetOrdinal(insertIndexYTD++);
                        toAddYTD.Add(dc);
                    }
                    else
                    {
                        dc = dtFinal.Columns[ytdCol];
                    }
                    columnToOrdinalYTD[ytdCol] = dc.Ordinal;
                }
            }

            // 4) For each EMP row in dtFinal, set values by period & column
            dtFinal.BeginLoadData();
            try
            {
                foreach (var kv in empToDataRows)
                {
                    // Group keys are compared as trimmed strings, matching the trimmed TEMP keys,
                    // so " D1" and "D1" meet.
                    string empKey = Convert.ToString(kv.Key).Trim();
                    var listRows = kv.Value;
                    if (listRows == null || listRows.Count == 0) continue;

                    if (!empToPeriodFreq.TryGetValue(empKey, out var byPeriod))
                        continue; // no freq data for this emp

                    foreach (var drFinal in listRows)
                    {
                        // periodColFinal is non-null here because empToPeriodFreq is filled only
                        // when both period columns exist. A row whose period has no aggregate
                        // keeps its 0 default.
                        long periodKey = GetPeriodKey(drFinal, periodColFinal);
                        if (!byPeriod.TryGetValue(periodKey, out var totalsThisRow)) continue;

                        foreach (var kvTotal in totalsThisRow)
                        {
                            if (!columnToOrdinal.TryGetValue(kvTotal.Key, out int colIdx)) continue;
                            drFinal[colIdx] = kvTotal.Value;
                        }
                    }
                }

                #region Setting YTD Values
                //set frequncy ytd value
                /*
                 * 



                 Column: PERIOD     Values: FREQ A (FREQUENCY)    FREQ B (FREQUENCY)          YTD FREQ A (FREQUENCY)      YTD FREQ B (FREQUENCY)
                    P1                  10                          5                           10                          5
                    P2                  1                           2                           11                          7
                    P3                  5                           0                           16                          7
                    P4                  20                          50                          36                          57



                 */
                if (isShowYTD)
                {
                    string periodCol = periodColFinal;
                    foreach (var kv in empToDataRows)
                    {
                        var listRows = kv.Value;
                        if (listRows == null || listRows.Count == 0) continue;

                        // sort rows by the numeric part of the period value
                        if (periodCol != null)
                        {
                            // Sorting the group's list, not the table, orders the running total by
                            // numeric period; rows with empty or digit-free periods key to
                            // long.MaxValue and come last.
                            listRows.Sort((a, b) =>
                            {
                                long pa = GetPeriodKey(a, periodCol);
                                long pb = GetPeriodKey(b, periodCol);
                                if (pa == pb) return 0;
                                return pa < pb ? -1 : 1;
                            });
                        }

                        foreach (var fieldName in columnsToAdd)
                        {
                            string ytdFieldName = "YTD " + fieldName;
                            if (!columnToOrdinal.TryGetValue(fieldName, out int ordinal)) continue;
                            if (!columnToOrdinalYTD.TryGetValue(ytdFieldName, out int ordinalYTD)) continue;

                            double ytd = 0;
                            // Running sum over the group's sorted rows: each row gets the total up
                            // to and including itself, so two rows sharing a period each add in
                            // turn.
                            for (int i = 0; i < listRows.Count; i++)
                            {
                                object val = listRows[i][ordinal];
                                double v = (val != null && val != DBNull.Value) ? Convert.ToDouble(val) : 0.0;
                                ytd += v;
                                listRows[i][ordinalYTD] = ytd;
                            }
                        }
                    }
                }
                #endregion

            }
            finally
            {
                dtFinal.EndLoadData();
            }

            // Prune zero-sum added columns (final pass once)
            // This is to ensure we don't put a huge number of loop of allow that no long exists, it can be expensive if many zero cols.
            if ((toAdd.Count > 0 || toAddYTD.Count > 0) && dtFinal.Rows.Count > 0)
            {
                var colsToRemove = new List<DataColumn>();
                foreach (var dc in toAdd)
                {
                    double sum = 0.0;
                    foreach (DataRow r in dtFinal.Rows)
                    {
                        object val = r[dc];
                        if (val != DBNull.Value && val != null) sum += Convert.ToDouble(val);
                    }
                    // A column is dropped when its absolute sum is below 1e-7. Only columns
                    // created in this call are examined, so columns that already existed are never
                    // removed.
                    if (Math.Abs(sum) < 1e-7) colsToRemove.Add(dc);
                }
                foreach (DataColumn dc in toAddYTD)
                {
                    double sum = 0.0;
                    foreach (DataRow r in dtFinal.Rows)
                    {
                        object val = r[dc];
                        if (val != DBNull.Value && val != null) sum += Convert.ToDouble(val);
                    }
                    if (Math.Abs(sum) < 1e-7) colsToRemove.Add(dc);
                }

                foreach (var dc in colsToRemove) dtFinal.Columns.Remove(dc);
            }

            #endregion Frequency Column

        }

        /// <summary>
        /// Maps a period value to a sortable number by joining its digits, so "P06" gives 6 and
        /// "M1-12" gives 112. Null, DBNull, digit-free text or digits too long for long all give
        /// long.MaxValue, and distinct texts can share a key, as "1-12" and "11-2" both give 112.
        /// </summary>
        private long GetPeriodKey(DataRow row, string periodColName)
        {
            object v = row[periodColName];
            if (v == null || v == DBNull.Value) return long.MaxValue;

            string s = Convert.ToString(v).Trim();
            // Remove all non-digit characters:
            var digitsOnly = new System.Text.StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
                if (char.IsDigit(s[i])) digitsOnly.Append(s[i]);

            if (digitsOnly.Length > 0 && long.TryParse(digitsOnly.ToString(), out long lng))
                return lng;

            return long.MaxValue;
        }

        /// <summary>
        /// Pass dtresult to proceed Grand Total 
        /// </summary>
        public void ComputeGrandTotal(ref DataTable dtResult, DataTable dtPeriods, PayhisProfileItem itemPayhis) {
            // Sums are taken from a copy so the rows removed below stay in dtResult; the
            // grand-total rows themselves are appended to dtResult.
            DataTable dtResultToCompute = new DataTable();
            dtResultToCompute = dtResult.Copy();

            if (itemPayhis.Printby.Trim() == "DD" || itemPayhis.Printby.Trim() == "CD") {
                // ToList snapshots the rows because removing from Rows while enumerating it would
                // throw. For DD and CD, rows with an empty EMP_NO, including ComputeSubTotal's
                // subtotal and blank rows, are dropped so subtotals are not summed twice.
                foreach (DataRow rowtemp in dtResultToCompute.AsEnumerable().ToList()) {
                    if (rowtemp["EMP_NO"].ToString() == string.Empty) {
                        dtResultToCompute.Rows.Remove(rowtemp);
                    }
                }
            }

            // Every period gets a grand-total row, even when all its sums are zero, and no blank
            // spacer row follows it.
            foreach (DataRow dtRow in dtPeriods.Rows) {
                int j = 0;
                bool isprint = false;
                DataRow rowsum = dtResult.NewRow();
                string strPeriod = dtRow["PERIOD"].ToString();
                foreach (DataColumn dc in dtResultToCompute.Columns) {
                    if ((dc.DataType == typeof(double)) || (dc.DataType == typeof(int)) || (dc.DataType == typeof(decimal))) {
                        string strColumnName = dc.ColumnName;

                        // Here brackets become hyphens instead of being stripped; the rename
                        // affects only the copy.
                        if (dc.ColumnName.Contains("["))
                            dc.ColumnName = dc.ColumnName.Replace("[", "-").Replace("]", "-");
                        // No matching rows gives DBNull, which is written as 0 below.
                        object ocolresult = dtResultToCompute.Compute("Sum([" + dc.ColumnName + "])", "PERIOD = '" + strPeriod + "'");
                        if (strColumnName != dc.ColumnName)//restore it
                            dc.ColumnName = strColumnName;
                        if (string.IsNullOrEmpty(ocolresult.ToString()) == false) {
                            if (dc.DataType == typeof(double)) {
                                rowsum[dc.ColumnName] = Convert.ToDouble(ocolresult);
                            } else if (dc.DataType == typeof(int)) {
                                rowsum[dc.ColumnName] = Convert.ToInt32(ocolresult);
                            } else if (dc.DataType == typeof(decimal)) {
                                rowsum[dc.ColumnName] = Convert.ToDecimal(ocolresult);
                            }
                        } else rowsum[dc.ColumnName] = 0;

                        if (!isprint) {
                            isprint = true;
                            // As with subtotals, the label lands in the column before the first
                            // numeric column, which must exist.
                            rowsum[j - 1] = "GRAND TOTAL:";
                        }
                    } else {
                        if (dc.ColumnName == "PERIOD")
                            rowsum[dc.ColumnName] = strPeriod;
                        else rowsum[dc.ColumnName] = string.Empty;
                    }
                    j++;
                }
                // Grand-total rows follow all existing rows, subtotals included, one per period in
                // dtPeriods order.
                dtResult.Rows.Add(rowsum);
            }
        }
        #endregion
    }
}
