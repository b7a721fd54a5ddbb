/*
 * Reshapes payroll history tables for reporting. GenerateTransposedTable turns source rows into
 * one row per grouping key and period. Each source row holds one paycode with twelve monthly
 * AMOUNT columns, and each distinct PAYCODE/PAYCODE_SORT pair becomes a double column, with
 * optional YTD and remark columns. Descriptive fields come from the per-period employee
 * transaction details that GetEmpTrxDetail fetches. GetColumnNameByPeriod and
 * GetPeriodMonthyColumnName convert between a six-character period and its AMOUNTn column. The
 * company-grouped FillAverageGrossWage and FillTotalOT overloads copy precomputed figures into
 * matching summary rows, setting the shared Condition and Condition2 fields first; JoinTables
 * inner-joins two tables on a string key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using DbConnect = Lorrerex.DbUtil.DbConnect;

    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// When grouped by company, writes each precomputed average gross wage into the 'Average
        /// Gross Wage' row of dt2 that matches its group; otherwise the call goes to the overload
        /// without the flag.
        /// </summary>
        private void FillAverageGrossWage(ref DataTable dt2, int EmployeeCount, ePayroll.Class.PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
            {
                FillAverageGrossWage(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                // Printby picks the dt2 column matched against GB: Y company, D department, C cost
                // center. The employee-level codes E, DD and CD match EMP_NO and also COMPANY
                // against GB2, so an employee's row is pinned to its company as well. Any other
                // code leaves Condition empty, and Condition2 keeps whatever it held before.
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                DataRow[] drs = null;
                // dtAverageGrossWage is class state that must already be filled, with GB, GB2,
                // AMOUNT and AverageGrossWage columns.
                foreach (DataRow dr in dtAverageGrossWage.Rows)
                {
                    // Quotes are doubled so the group values form valid string literals in the
                    // DataTable.Select filter.
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        drs = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='" + "Average Gross Wage" + "'");
                    else
                        drs = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='" + "Average Gross Wage" + "'");

                    // Groups with no summary row in dt2 are skipped; when several rows match, only
                    // the first is updated.
                    if (drs.Length == 0) continue;

                    // The AMOUNT field holds the name of the dt2 column to write, not an amount.
                    // The value goes there and is also added to the row's running TAMOUNT, e.g.
                    // TAMOUNT 1200.50 plus 300 gives 1500.50. TAMOUNT must already hold text that
                    // decimal.Parse accepts.
                    drs[0][dr["AMOUNT"].ToString()] = dr["AverageGrossWage"];
                    drs[0]["TAMOUNT"] = (decimal.Parse(drs[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["AverageGrossWage"].ToString()));
                }

            }
        }

        /// <summary>
        /// Same flow as FillAverageGrossWage, but writes the TOTALOT figures into the 'TOTAL OT'
        /// row.
        /// </summary>
        private void FillTotalOT(ref DataTable dt2, int EmployeeCount, ePayroll.Class.PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
            {
                FillTotalOT(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                DataRow[] drs = null;
                // dtTotalOT is class state that must already be filled, with GB, GB2, AMOUNT and
                // TOTALOT columns.
                foreach (DataRow dr in dtTotalOT.Rows)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        drs = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='TOTAL OT'");
                    else
                        drs = dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='TOTAL OT'");

                    if (drs.Length == 0) continue;

                    // As above, AMOUNT names the target month column, and the overtime total is
                    // also accumulated into TAMOUNT.
                    drs[0][dr["AMOUNT"].ToString()] = dr["TOTALOT"];
                    drs[0]["TAMOUNT"] = (decimal.Parse(drs[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["TOTALOT"].ToString()));
                }

            }
        }

        /// <summary>
        /// Builds one output row per distinct uniqueField value per period in the range, pivoting
        /// the source's paycode rows into columns. srcTable needs PAYCODE, PAYCODE_SORT, the
        /// uniqueField column and AMOUNT1–AMOUNT12. dbConn is needed when uniqueField is EMP_NO or
        /// remarks are printed. Rows come out ordered by period, then by the order of the distinct
        /// keys in srcTable.
        /// </summary>
        public DataTable GenerateTransposedTable(DataTable srcTable, string transposedTblName, string uniqueField, List<string> colNotRequired, string periodFrom, string periodTo, bool isYTDIncluded = false, bool isPrintRemark = false, DbConnect dbConn = null, EO.Web.ProgressTaskEventArgs eo = null)
        {
            // Used only to read the rpt_status_polling setup value below.
            Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter bs = new Core.BaseAdapter();
            DateTime lastCall = DateTime.MinValue;

            DataTable transposedTable = new DataTable();
            transposedTable.TableName = transposedTblName;

            try
            {
                // Every period string feeds GetColumnNameByPeriod, so each must be six characters
                // ending in a 01–12 month. Otherwise the month lookup below uses an empty column
                // name, and the DataRow indexer throws for an unknown column.
                List<string> periods = ReportEngine.GetPeriods(periodFrom, periodTo);

                // Progress is reported only when a task event object is supplied.
                if (eo != null) eo.UpdateProgress(115);

                // Copies the descriptive source columns as string columns, since Columns.Add with
                // a name only creates string type. PAYCODE and the monthly AMOUNT1–AMOUNT12
                // columns are left out because their data becomes the pivoted paycode columns.
                foreach (DataColumn dc in srcTable.Columns)
                {
                    if (colNotRequired.Contains(dc.ColumnName))
                    {
                        continue;
                    }
                    else
                    {
                        if (dc.ColumnName == "PAYCODE")
                        {
                            continue;
                        }

                        string monthlyColumn = GetPeriodMonthyColumnName(dc.ColumnName);

                        if (string.IsNullOrEmpty(monthlyColumn))
                            transposedTable.Columns.Add(dc.ColumnName.ToString());
                    }
                }
                if (eo != null) eo.UpdateProgress(116);

                DataView dvPaycode = new DataView(srcTable);
                // The distinct PAYCODE/PAYCODE_SORT pairs define the paycode columns. The two-part
                // primary key lets the fallback path test a parsed column name with Rows.Contains.
                DataTable dtPaycode = dvPaycode.ToTable(true, new[] { "PAYCODE", "PAYCODE_SORT" });
                dtPaycode.PrimaryKey = new[] { dtPaycode.Columns["PAYCODE"], dtPaycode.Columns["PAYCODE_SORT"] };

                foreach (DataRow dr in dtPaycode.Rows)
                {
                    // The column name pairs code and sort, e.g. PAYCODE 'BASIC' with sort '010'
                    // gives 'BASIC_(010)'. The same code with two sort values yields two columns.
                    // Both paths below parse this pattern back out of the name, so it must stay in
                    // step with them.
                    transposedTable.Columns.Add(dr["PAYCODE"].ToString().Trim() + "_(" + dr["PAYCODE_SORT"].ToString().Trim() + ")", typeof(double));

                    // A remark column, named by the sort value plus _REMARK, is added only for
                    // employee rows. It is added only when the already loaded PAYROLL_REMARK table
                    // has a row whose PAYCODE equals that sort value, which is the value
                    // GetPayrollRemark later filters on.
                    if (isPrintRemark && uniqueField == "EMP_NO" && dbConn.dbDataSet.Tables["PAYROLL_REMARK"].Select("PAYCODE='" + dr["PAYCODE_SORT"].ToString().Trim() + "'").Count() > 0)
                    {
                        transposedTable.Columns.Add(dr["PAYCODE_SORT"].ToString().Trim() + "_REMARK", typeof(string));
                    }
                }

                if (eo != null) eo.UpdateProgress(117);

                // YTD columns come after all regular paycode columns and reuse their names with a
                // YTD_ prefix, e.g. 'YTD_BASIC_(010)'.
                if (isYTDIncluded)
                {
                    foreach (DataRow dr in dtPaycode.Rows)
                        transposedTable.Columns.Add("YTD_" + dr["PAYCODE"].ToString().Trim() + "_(" + dr["PAYCODE_SORT"].ToString().Trim() + ")", typeof(double));
                }

                // PERIOD is the last column and receives the period of each output row.
                transposedTable.Columns.Add("PERIOD");

                if (eo != null) eo.UpdateProgress(118);

                DataView dvEmployee = new DataView(srcTable);
                // One output row is made per distinct key value per period.
                DataTable dtEmployee = dvEmployee.ToTable(true, new[] { uniqueField });
                DataTable dtEmpTrxDet = new DataTable();
                lastCall = DateTime.MinValue;

                // When the setup parameter rpt_status_polling equals "1", the lookup-table path
                // below is used; otherwise the string-parsing path runs. Both apply the same order
                // of branches to every cell.
                bool usaf = bs.LoadSetupParam("rpt_status_polling", "ePayroll") == "1";

                foreach (string period in periods)
                {
                    if (eo != null)
                    {
                        // Progress is sent at most once every 20 seconds. lastCall starts at
                        // DateTime.MinValue, so the first period always reports.
                        var now = DateTime.Now;
                        if ((now - lastCall).TotalSeconds >= 20)
                        {
                            eo.UpdateProgress(119);
                            lastCall = now;
                        }
                    }

                    // Employee transaction details are queried once per period and only for EMP_NO
                    // grouping. For other keys dtEmpTrxDet stays an empty table, and descriptive
                    // columns come from the source row.
                    if (uniqueField == "EMP_NO")
                        dtEmpTrxDet = GetEmpTrxDetail(dbConn, period);

                    foreach (DataRow dr2 in dtEmployee.Rows)
                    {
                        DataRow dr = transposedTable.NewRow();

                        // v2 holds every source row for this key, and each one is merged into the
                        // same output row dr.
                        DataView v = new DataView(srcTable);
                        v.RowFilter = uniqueField + " = '" + dr2[uniqueField].ToString().Trim().Replace("'", "''") + "'";
                        DataTable v2 = v.ToTable();

                        if (usaf)
                        {
                            // Parses each column name into YTD flag, paycode and sort.
                            // 'YTD_BASIC_(010)' gives IsYTD true, Paycode 'BASIC' and PaycodeSort
                            // '010'. A name without '_(' keeps the whole name as Paycode with an
                            // empty sort. The map is rebuilt for every output row, not per cell.
                            var colMeta = transposedTable.Columns.Cast<DataColumn>().ToDictionary(                                                                                             dc => dc.ColumnName.Trim(), dc => {
                                                                                                                                                                                                    string colName = dc.ColumnName.Trim();
                                                                                                                                                                                                    bool isYtd = colName.StartsWith("YTD_", StringComparison.OrdinalIgnoreCase);
                                                                                                                                                                                                    string baseName = isYtd ? colName.Substring(4) : colName;
                                                                                                                                                                                                    int cut = baseName.IndexOf("_(");
                                                                                                                                                                                                    if (cut >= 0) baseName = baseName.Substring(0, cut);

                                                                                                                                                                                                    string sort = "";
                                                                                                                                                                                                    int openIdx = colName.IndexOf("_(");
                                                                                                                                                                                                    int closeIdx = colName.LastIndexOf(")");
                                                                                                                                                                                                    if (openIdx >= 0 && closeIdx > openIdx) sort = colName.Substring(openIdx + 2, closeIdx - openIdx - 2);
                                                                                                                                                                                                    return new { IsYTD = isYtd, Paycode = baseName.Trim(), PaycodeSort = sort.Trim() };
                                                                                                                                                                                                });
                            // Keys of the form 'PAYCODE|SORT' tell real paycode columns, YTD
                            // included, from descriptive ones.
                            var validKeys = new HashSet<string>(dtPaycode.AsEnumerable().Select(r => r["PAYCODE"].ToString().Trim() + "|" + r["PAYCODE_SORT"].ToString().Trim()));
                            var empMetaMap = new Dictionary<string, DataRow>();
                            if (uniqueField == "EMP_NO" && dtEmpTrxDet != null && dtEmpTrxDet.Rows.Count > 0)
                            {
                                // Only the first detail row per employee is kept, matching the
                                // fallback path's use of dt.Rows[0].
                                empMetaMap = dtEmpTrxDet.AsEnumerable().GroupBy(r => r[uniqueField].ToString().Trim()).ToDictionary(g => g.Key, g => g.First());
                            }

                            foreach (DataRow dr3 in v2.Rows)
                            {
                                foreach (DataColumn dc in transposedTable.Columns)
                                {
                                    // The first branch that fits handles the cell. So a paycode
                                    // column that matches this source row is never treated as a
                                    // descriptive or default-zero column. The last two branches
                                    // fill empty descriptive cells from empMetaMap or the source
                                    // row, and set unmatched paycode cells from DBNull to 0.
                                    var meta = colMeta[dc.ColumnName.Trim()];
                                    string paycodeKey = meta.Paycode + "|" + meta.PaycodeSort;
                                    bool isValid = validKeys.Contains(paycodeKey);
                                    string uniqueValue = dr2[uniqueField].ToString().Trim();

                                    // YTD column: sum paycode up to and including the period from the very first period
                                    if (meta.IsYTD && meta.Paycode == dr3["PAYCODE"].ToString().Trim() && meta.PaycodeSort == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        // If periods repeats a value, FindIndex returns its first
                                        // occurrence.
                                        int periodIndex = periods.FindIndex(x => x.Equals(period));

                                        if (periodIndex > -1)
                                        {
                                            double sum = 0;

                                            // Sums this paycode's month columns from the current
                                            // period back to the first period of the range,
                                            // counting DBNull as 0. For periods 202401, 202402,
                                            // 202403, the row for 202403 adds AMOUNT3, AMOUNT2 and
                                            // AMOUNT1 of the source row.
                                            for (int i = periodIndex; i >= 0; i--)
                                            {
                                                string columnForPeriod = GetColumnNameByPeriod(periods[i]);
                                                sum += Convert.ToDouble(dr3[columnForPeriod] is DBNull ? 0 : dr3[columnForPeriod]);
                                            }

                                            // An empty or zero cell always takes the sum. A filled
                                            // cell is replaced only by a nonzero sum, so a later
                                            // source row for the same paycode whose total is zero
                                            // does not clear it.
                                            if ((string.IsNullOrWhiteSpace(dr[dc.ColumnName.Trim()]?.ToString()) || dr[dc.ColumnName.Trim()]?.ToString() == "0") || sum != 0)
                                                dr[dc.ColumnName.Trim()] = sum;
                                        }
                                    }
                                    else if (meta.Paycode == dr3["PAYCODE"].ToString().Trim() && meta.PaycodeSort == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        // A regular paycode cell takes the source row's month
                                        // column for this period, e.g. period 202405 reads
                                        // AMOUNT5. It is filled only while empty or "0", so the
                                        // default-zero branch does not block a later matching
                                        // source row.
                                        if (string.IsNullOrWhiteSpace(dr[dc.ColumnName.Trim()]?.ToString()) || dr[dc.ColumnName.Trim()]?.ToString() == "0")
                                        {
                                            string monthToColumnForTransaction = GetColumnNameByPeriod(period);
                                            dr[dc.ColumnName.Trim()] = dr3[monthToColumnForTransaction];
                                        }
                                    }
                                    else if (isPrintRemark && uniqueField == "EMP_NO" && dc.ColumnName.Trim().Contains("_REMARK"))
                                    {
                                        string col = dc.ColumnName.Trim();
                                        string column = col.Replace("_REMARK", "");

                                        // Looks up the remark by employee, the sort value stripped
                                        // from the column name, and period; it is an empty string
                                        // when none exists.
                                        dr[dc.ColumnName.Trim()] = GetPayrollRemark(dbConn, uniqueValue, column, period);
                                    }
                                    else if (dc.ColumnName.Trim() == "PERIOD")
                                    {
                                        dr[dc.ColumnName.Trim()] = period;
                                    }
                                    else if (!isValid && string.IsNullOrWhiteSpace(dr[dc.ColumnName.Trim()]?.ToString()))
                                    {
                                        // Non-aggregate columns from employee/txn details.
                                        if (empMetaMap.TryGetValue(uniqueValue, out var empMetaRow))
                                            dr[dc.ColumnName.Trim()] = empMetaRow[dc.ColumnName.Trim()];
                                        else
                                            dr[dc.ColumnName.Trim()] = dr3[dc.ColumnName.Trim()];
                                    }
                                    else if (isValid && dc.DataType == typeof(double) && (dr[dc.ColumnName.Trim()] is DBNull || Convert.ToDouble(dr[dc.ColumnName.Trim()]) == 0))
                                    {
                                        // Valid aggregate paycodes must default to 0 for clean reporting.
                                        dr[dc.ColumnName.Trim()] = 0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Fallback path: parses each column name with string operations on
                            // every cell, then applies the same branches as above.
                            foreach (DataRow dr3 in v2.Rows)
                            {
                                foreach (DataColumn dc in transposedTable.Columns)
                                {
                                    bool ytd = dc.ColumnName.StartsWith("YTD_", StringComparison.OrdinalIgnoreCase);
                                    // For 'BASIC_(010)' paycode becomes 'BASIC'; for a YTD column
                                    // the YTD_ prefix is stripped first. A name without '_('
                                    // yields an empty paycode and sort.
                                    string paycode = dc.ColumnName.IndexOf("_(") >= 0 ? dc.ColumnName.Substring(0, dc.ColumnName.IndexOf("_(")) : "";
                                    if (dc.ColumnName.Contains("YTD_"))
                                    {
                                        paycode = dc.ColumnName.Substring(4);
                                        paycode = paycode.IndexOf("_(") >= 0 ? paycode.Substring(0, paycode.IndexOf("_(")) : "";
                                    }
                                    string sort = (dc.ColumnName.IndexOf("_(") >= 0 && dc.ColumnName.LastIndexOf(")") >= 0 && dc.ColumnName.LastIndexOf(")") > dc.ColumnName.IndexOf("_(")) ? dc.ColumnName.Substring(dc.ColumnName.IndexOf("_(") + 2, dc.ColumnName.LastIndexOf(")") - dc.ColumnName.IndexOf("_(") - 2) : "";
                                    if (dc.ColumnName.Contains("YTD_"))
                                    {
                                        sort = dc.ColumnName.Substring(4);
                                        sort = (sort.IndexOf("_(") >= 0 && sort.LastIndexOf(")") >= 0 && sort.LastIndexOf(")") > sort.IndexOf("_(")) ? sort.Substring(sort.IndexOf("_(") + 2, sort.LastIndexOf(")") - sort.IndexOf("_(") - 2) : "";
                                    }

                                    // isPaycode tells real paycode columns, YTD included, from
                                    // descriptive ones, using dtPaycode's two-part key.
                                    bool isPaycode = dtPaycode.Rows.Contains(new object[] { paycode.Trim(), sort.Trim() });

                                    if (ytd && paycode.Trim() == dr3["PAYCODE"].ToString().Trim() && sort.Trim() == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        // Same running total as the lookup path: month columns
                                        // from this period back to the range's first period.
                                        int currPeriodOrderNumber = periods.FindIndex(x => x.Equals(period));

                                        if (currPeriodOrderNumber > -1)
                                        {
                                            double pastAmount = 0;
                                            string col = string.Empty;

                                            for (int i = currPeriodOrderNumber; i >= 0; i--)
                                            {
                                                col = GetColumnNameByPeriod(periods[i]);
                                                // A DBNull month counts as 0 here, as in the other
                                                // branch.
                                                pastAmount = pastAmount + Convert.ToDouble(dr3[col] is DBNull ? 0 : dr3[col]);
                                            }

                                            // Empty or "0" cells take the total; otherwise only a
                                            // nonzero total replaces what an earlier source row
                                            // wrote.
                                            if (dr[dc.ColumnName.Trim()].ToString().Trim() == "" || dr[dc.ColumnName.Trim()].ToString().Trim() == "0")
                                                dr[dc.ColumnName.Trim()] = pastAmount;
                                            else
                                            {
                                                if(pastAmount != 0)
                                                    dr[dc.ColumnName.Trim()] = pastAmount;
                                            }

                                        }
                                    }
                                    else if (paycode.Trim() == dr3["PAYCODE"].ToString().Trim() && sort.Trim() == dr3["PAYCODE_SORT"].ToString().Trim())
                                    {
                                        if (dr[dc.ColumnName.Trim()].ToString().Trim() == "" || dr[dc.ColumnName.Trim()].ToString().Trim() == "0")
                                        {
                                            string monthToColumnForTransaction = GetColumnNameByPeriod(period);
                                            dr[dc.ColumnName.Trim()] = dr3[monthToColumnForTransaction];
                                        }
                                    }
                                    else if (isPrintRemark && uniqueField == "EMP_NO" && dc.ColumnName.Trim().Contains("_REMARK"))
                                    {
                                        string colName = dc.ColumnName.Trim();
                                        string columnName = colName.Replace("_REMARK", "");

                                        // The remark key is the employee number, the sort value
                                        // from the column name, and the period.
                                        dr[dc.ColumnName.Trim()] = GetPayrollRemark(dbConn, dr2["EMP_NO"].ToString().Trim(), columnName, period);
                                    }
                                    else if (dc.ColumnName.Trim() == "PERIOD")
                                        dr[dc.ColumnName.Trim()] = period;
                                    else if (!isPaycode && string.IsNullOrEmpty(dr[dc.ColumnName.Trim()].ToString().Trim()))
                                    {
                                        // A descriptive column still empty is taken, for EMP_NO
                                        // grouping, from this employee's first detail row for the
                                        // period. That row must have a column of the same name,
                                        // since the DataRow indexer throws for an unknown one.
                                        // Without a detail row the value comes from the source
                                        // row. The first value written stays, because later source
                                        // rows then see a non-empty cell.
                                        if (uniqueField == "EMP_NO" && dtEmpTrxDet != null && dtEmpTrxDet.Rows.Count > 0)
                                        {
                                            DataView dv = new DataView(dtEmpTrxDet);
                                            dv.RowFilter = uniqueField + " = '" + dr2[uniqueField].ToString().Trim().Replace("'", "''") + "'";
                                            DataTable dt = dv.ToTable();

                                            if (dt != null && dt.Rows.Count > 0)
                                                dr[dc.ColumnName.Trim()] = dt.Rows[0][dc.ColumnName.Trim()];
                                            else
                                                dr[dc.ColumnName.Trim()] = dr3[dc.ColumnName.Trim()];
                                        }
                                        else
                                            dr[dc.ColumnName.Trim()] = dr3[dc.ColumnName.Trim()];
                                    }
                                    else if (isPaycode && dc.DataType == typeof(double) && ((dr[dc.ColumnName.Trim()] is DBNull) || (double)dr[dc.ColumnName.Trim()] == 0))
                                    {
                                        // Paycode columns with no matching source row so far get 0
                                        // instead of DBNull. The (double) cast relies on the
                                        // column being typed double, which the check just before
                                        // it ensures.
                                        dr[dc.ColumnName.Trim()] = 0;
                                    }
                                }
                            }
                        }

                        // The row is added once all source rows for the key are merged, even if
                        // some cells got no value.
                        transposedTable.Rows.Add(dr);
                    }
                }


            }
            catch (Exception ele)
            {
                throw ele;
            }

            return transposedTable;
        }

        /// <summary>
        /// Reads employee numbers from the dataset's EMP_NO table, or from EMPTABLE when that table
        /// is absent. It queries each employee's distinct department, company, cost center,
        /// category, occupation, section and employer reference from payroll history, limited to
        /// one period when one is given.
        /// </summary>
        public DataTable GetEmpTrxDetail(DbConnect DbConn, string period = null)
        {
            DataTable dtEmployee = new DataTable();

            if (DbConn.dbDataSet.Tables.Contains("EMP_NO"))
                dtEmployee = DbConn.dbDataSet.Tables["EMP_NO"];
            else
                dtEmployee = DbConn.dbDataSet.Tables["EMPTABLE"];

            // Builds the body of the IN list: numbers are quote-escaped and joined with "','", so
            // the quotes around it in the SQL complete it. For example, A01 and A02 become
            // ('A01','A02').
            string sEmployee = string.Join("','", dtEmployee.AsEnumerable().Select(row => row["EMP_NO"].ToString().Trim().Replace("'", "''")));

            string sql = string.Empty;

            // Every code lookup is an INNER JOIN, so history rows whose department, company, cost
            // center, category, occupation or section lack a CODE entry of the right category are
            // dropped. DISTINCT can still return several rows per employee, and callers use the
            // first. For SINGAPORE, two percent columns are added: 0 for periods before
            // PR_APPROVE_DATE's year and two-digit month, otherwise the first EMPLOYEE_MAX or
            // EMPLOYER_MAX from GET_CPFPERCENT_EMPEEER.
            sql = @"SELECT DISTINCT RTRIM(P_HTRX.EMPCODE) AS EMP_NO, RTRIM(P_HTRX.DEPARTMENT)AS DEPARTMENT, RTRIM(P_HTRX.DEPARTMENT) AS DEPARTMENTCODE, RTRIM(DEPCODE.[DESC]) AS[DEPARTMENT DESC], RTRIM(DEPCODE.[DESC]) AS[DEPARTMENTDESC], RTRIM(P_HTRX.COMPANY) AS COMPANYCODE, RTRIM(COMCODE.[DESC]) AS[COMPANYNAME], RTRIM(COMCODE.[DESC]) AS[COMPANYDESC], RTRIM(P_HTRX.COSTCENTER) AS COSTCENTER, RTRIM(P_HTRX.COSTCENTER) AS COSTCENTERCODE, RTRIM(CSTCODE.[DESC]) AS[COSTCENTER DESC], RTRIM(CSTCODE.[DESC]) AS[COSTCENTERDESC], RTRIM(CSTCODE.[DESC]) AS[COSTCENTER DESC], RTRIM(CSTCODE.[DESC]) AS[COSTCENTERDESC], RTRIM(P_HTRX.CATEGORY) AS CATEGORY_CODE, RTRIM(CATCODE.[DESC]) AS[CATEGORY_DESCRIPTION], RTRIM(EMPSERV.OCCUPATION) AS OCCUPATION_CODE, RTRIM(OCCUCODE.[DESC]) AS[OCCUPATION_DESCRIPTION], RTRIM(EMPSERV.SECTION) AS SECTION, RTRIM(SECCODE.[DESC]) AS [SECTION_DESC], RTRIM(EMPLOYEE.EMPLOYER_CPF_REF) AS [EMPLOYER_CPF_AC]" + (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE" ?
                                    ",CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPEE_PERCENT \r\n" : "") +
                                        (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE" ?
                                    ",CASE WHEN P_HTRX.PERIOD < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (P_HTRX.EMPCODE, P_HTRX.PERIOD)),0) END AS CPFEMPER_PERCENT \r\n" : "") +
                                @"FROM EMPLOYEE,EMPSERV INNER JOIN P_HTRX on EMPSERV.EMP_NO = P_HTRX.EMPCODE " + (!string.IsNullOrEmpty(period) ? " AND P_HTRX.PERIOD IN ('" + period.Replace("'", "''") + "')" : "") +
                                @"INNER JOIN CODE DEPCODE on P_HTRX.DEPARTMENT = DEPCODE.CODE AND DEPCODE.CATEGORY = 'DEP' INNER JOIN CODE COMCODE on P_HTRX.COMPANY = COMCODE.CODE and COMCODE.CATEGORY = 'COM' INNER JOIN CODE CSTCODE on P_HTRX.COSTCENTER = CSTCODE.CODE and CSTCODE.CATEGORY = 'CST' INNER JOIN CODE CATCODE on P_HTRX.CATEGORY = CATCODE.CODE and CATCODE.CATEGORY = 'CAT' INNER JOIN CODE OCCUCODE on EMPSERV.OCCUPATION = OCCUCODE.CODE and OCCUCODE.CATEGORY = 'OCU' INNER JOIN CODE SECCODE on EMPSERV.SECTION = SECCODE.CODE AND SECCODE.CATEGORY = 'SEC' WHERE EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD=P_HTRX.PERIOD AND EMPLOYEE.EMP_NO IN ('" + sEmployee + "')";

            DataTable tblEmp = new DataTable();
            DbConn.FillTable(sql, false, ref tblEmp);

            // A non-empty ErrMsg after the fill is raised as an exception carrying that message.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
            {
                throw new Exception(DbConn.ErrMsg.Trim());
            }

            return tblEmp;
        }

        /// <summary>
        /// Maps a month column name to its two-digit month, ignoring case and surrounding spaces:
        /// 'amount3 ' gives '03'. Any other name gives an empty string, which
        /// GenerateTransposedTable reads as a column to keep.
        /// </summary>
        public string GetPeriodMonthyColumnName(string colName)
        {
            string clnName = colName.Trim().ToUpper();
            switch (clnName)
            {
                case "AMOUNT1":
                    return "01";

                case "AMOUNT2":
                    return "02";

                case "AMOUNT3":
                    return "03";

                case "AMOUNT4":
                    return "04";

                case "AMOUNT5":
                    return "05";

                case "AMOUNT6":
                    return "06";

                case "AMOUNT7":
                    return "07";

                case "AMOUNT8":
                    return "08";

                case "AMOUNT9":
                    return "09";

                case "AMOUNT10":
                    return "10";

                case "AMOUNT11":
                    return "11";

                case "AMOUNT12":
                    return "12";

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Inverse mapping for a six-character period whose last two characters are the month, e.g.
        /// '202411' gives 'AMOUNT11' and '202403' gives 'AMOUNT3'. Null, empty or wrong-length
        /// input, or a month outside 01–12, gives an empty string.
        /// </summary>
        public string GetColumnNameByPeriod(string period)
        {
            if (string.IsNullOrEmpty(period)) return string.Empty;
            else if (period.Length != 6) return string.Empty;
            else
            {
                string month = period.Substring(4).Trim();
                switch (month)
                {
                    case "01":
                        return "AMOUNT1";

                    case "02":
                        return "AMOUNT2";

                    case "03":
                        return "AMOUNT3";

                    case "04":
                        return "AMOUNT4";

                    case "05":
                        return "AMOUNT5";

                    case "06":
                        return "AMOUNT6";

                    case "07":
                        return "AMOUNT7";

                    case "08":
                        return "AMOUNT8";

                    case "09":
                        return "AMOUNT9";

                    case "10":
                        return "AMOUNT10";

                    case "11":
                        return "AMOUNT11";

                    case "12":
                        return "AMOUNT12";
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the trimmed REMARKS of the first matching row in PAYROLL_REMARK, or an empty
        /// string when none match. That table must already be loaded into dbDataSet.
        /// </summary>
        public string GetPayrollRemark(DbConnect DbConn, string EmpCode, string paycode, string period)
        {
            string remarks = "";
            DataRow[] dr = DbConn.dbDataSet.Tables["PAYROLL_REMARK"].Select("EMPCODE='" + EmpCode + "' AND PAYCODE='" + paycode + "' AND PERIOD='" + period + "'");
            if (dr.Length != 0)
                remarks = dr[0]["REMARKS"].ToString().Trim();

            return remarks;
        }

        /// <summary>
        /// Inner-joins the first two tables on primaryKeyColumn, read as a string, and then drops
        /// the colNotRequired columns. Only tables[0] and tables[1] are joined; any further tables
        /// are only checked for the key column.
        /// </summary>
        public DataTable JoinTables(IList<DataTable> tables, string primaryKeyColumn, List<string> colNotRequired, string outTableName)
        {
            if (!tables.Any()) throw new ArgumentException("Tables must not be empty", "tables");
            if (primaryKeyColumn != null)
                foreach (DataTable tbl in tables)
                    if (!tbl.Columns.Contains(primaryKeyColumn))
                        throw new ArgumentException("All tables must have the specified primarykey column " + primaryKeyColumn, "primaryKeyColumn");

            // A single table is returned as is: the same instance, not renamed and with no columns
            // removed.
            if (tables.Count == 1)
                return tables[0];

            // Clone copies the schema only, so the result starts empty with tables[0]'s columns in
            // their order.
            DataTable table = tables[0].Clone();
            table.TableName = outTableName;
            // Copies of tables[1]'s columns are appended in order, so each joined row can be added
            // by position as tables[0]'s values followed by tables[1]'s.
            List<DataColumn> DuplicateColumns = tables[1].Columns.OfType<DataColumn>().Select(dc => new DataColumn(dc.ColumnName, dc.DataType, dc.Expression, dc.ColumnMapping)).ToList();
            List<DataColumn> DuplicateColumnsTBD = new List<DataColumn>();

            if (DuplicateColumns != null && DuplicateColumns.Count > 0)
            {
                foreach (DataColumn dColumn in DuplicateColumns)
                {
                    bool columnExists = false;
                    foreach (DataColumn tp in table.Columns)
                    {
                        if (tp.ColumnName == dColumn.ColumnName)
                        {
                            columnExists = true;
                            break;
                        }
                    }

                    if (!columnExists)
                        table.Columns.Add(dColumn);
                    else
                    {
                        // A name clash, compared case-sensitively, gets a _TBD suffix so the
                        // column still holds its slot in the value array. The key column always
                        // clashes. These columns are removed after loading, so tables[0]'s value
                        // is the one kept.
                        dColumn.ColumnName += "_TBD";
                        table.Columns.Add(dColumn);
                        DuplicateColumnsTBD.Add(dColumn);
                    }
                }
            }


            // Yields one output row per matching pair, so a key that appears twice in each table
            // gives four rows. Keys found in only one table are dropped. Field<string> needs the
            // key column to hold strings.
            var rows = tables[0].AsEnumerable().Join(tables[1].AsEnumerable(), row1 => row1.Field<string>(primaryKeyColumn), row2 => row2.Field<string>(primaryKeyColumn),
                    (row1, row2) => row1.ItemArray.Concat(row2.ItemArray).ToArray()
                );
            foreach (object[] values in rows)
                table.Rows.Add(values);

            if (DuplicateColumnsTBD != null && DuplicateColumnsTBD.Count > 0)
            {
                foreach (DataColumn dColumn in DuplicateColumnsTBD)
                    table.Columns.Remove(dColumn);
            }

            // Columns are removed only after the rows are loaded, and names that are not present
            // are ignored.
            if (colNotRequired != null && colNotRequired.Count > 0)
            {
                foreach (string col in colNotRequired)
                    if (table.Columns.Contains(col))
                        table.Columns.Remove(col);
            }

            return table;
        }
    }
}
