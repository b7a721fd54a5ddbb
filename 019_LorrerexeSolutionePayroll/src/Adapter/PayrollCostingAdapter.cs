/*
 * Builds a per-job payroll costing table from the rows that the PayrollCostingReport stored
 * procedure returns. getData runs the steps in a fixed order. It sorts the rows by EMP_NO and
 * JOB_NO, gives each row a PERCENTAGE share of the employee's hours, then CalculateNewWage splits
 * wages by that share into NEW_GW and NEW_NW. CreateFinalDataTable then sums those amounts, hours
 * and days into one row per job, description and period. The last of an employee's rows takes the
 * rounding remainder, so the split shares and split wages add back to the totals. The result goes
 * into DbConn.dbDataSet under the caller's table name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class PayrollCostingAdapter
    {
        private DataTable dtPayrollCosting;
        private string _ErrMsg;

        public string ErrMsg
        {
            get => _ErrMsg;
            set => _ErrMsg = value;
        }

        public PayrollCostingAdapter()
        {
            dtPayrollCosting = new DataTable();
        }

        
        /// <summary>
        /// Returns false and adds nothing if the stored procedure fails. On success it adds one
        /// table named sTableName to DbConn.dbDataSet, and DataSet.Tables.Add throws if a table
        /// with that name is already there. param is passed to the procedure unchanged.
        /// </summary>
        public bool getData(ref DbConnect DbConn, bool p1, Dictionary<string, object> param, string sTableName)
        {
            bool bRes = DbConn.ExecuteStoredProcedure("PayrollCostingReport", "Temp", param);
            if (!bRes) return false;
            var dt = DbConn.dbDataSet.Tables["Temp"];
            // Taking the raw result out of the dataset leaves only the finished table behind for
            // the caller.
            DbConn.dbDataSet.Tables.Remove("Temp");
            dt.AcceptChanges();
            dt.TableName = "Temp";
            dt.DefaultView.Sort = "EMP_NO, JOB_NO";
            // ToTable copies the rows in view order. Both the group index below and the last-row
            // check in CalculateNewWage depend on this EMP_NO, JOB_NO order.
            dt = dt.DefaultView.ToTable();

            // A newly added column starts as DBNull until the query below fills it.
            if (!dt.Columns.Contains("PERCENTAGE"))
                dt.Columns.Add("PERCENTAGE", typeof(double));

            var query = from row in dt.AsEnumerable()
                        group row by row.Field<string>("EMP_NO") into empGroup
                        from rowData in empGroup.Select((row, index) =>
                        {
                            // Grouping keeps the sorted order, so index is the row's position
                            // among that employee's rows, and the last index is the employee's
                            // last JOB_NO.
                            int totalCount = empGroup.Count();
                            double calculatedPercentage = row["NM_HRS"] == DBNull.Value ? 0 : row.Field<double>("NM_HRS");
                            double overtime1 = row["_OT1"] == DBNull.Value ? 0 : row.Field<double>("_OT1");
                            double overtime2 = row["_OT2"] == DBNull.Value ? 0 : row.Field<double>("_OT2");
                            double overtime3 = row["_OT3"] == DBNull.Value ? 0 : row.Field<double>("_OT3");
                            double totalHours = row["TOTAL_HRS"] == DBNull.Value ? 0 : row.Field<double>("TOTAL_HRS");
                            // A share is this job's normal plus overtime hours over TOTAL_HRS, as
                            // a percentage to two places. For example, 6 + 2 hours out of 16 gives
                            // 50. If TOTAL_HRS is null or zero, the share is 0.
                            calculatedPercentage = totalHours == 0 ? 0 : Math.Round((calculatedPercentage + overtime1 + overtime2 + overtime3) / totalHours * 100, 2);

                            // For an employee with several rows, the last row gets 100 minus the
                            // sum of the earlier rounded shares, so the shares total exactly 100.
                            // For example, three jobs of 1 hour out of 3 give 33.33, 33.33 and 100
                            // - 66.66 = 33.34. A single-row employee keeps its own computed share,
                            // even when that share is not 100.
                            if (totalCount > 1 && index == totalCount - 1)
                            {
                                var adjustedPercentage = Math.Round(100 - empGroup.Take(totalCount - 1).Sum(r =>
                                {
                                    double rNMHrs = r["NM_HRS"] == DBNull.Value ? 0 : r.Field<double>("NM_HRS");
                                    double rOvertime1 = r["_OT1"] == DBNull.Value ? 0 : r.Field<double>("_OT1");
                                    double rOvertime2 = r["_OT2"] == DBNull.Value ? 0 : r.Field<double>("_OT2");
                                    double rOvertime3 = r["_OT3"] == DBNull.Value ? 0 : r.Field<double>("_OT3");
                                    double rTotalHours = r["TOTAL_HRS"] == DBNull.Value ? 0 : r.Field<double>("TOTAL_HRS");
                                    return rTotalHours == 0 ? 0 : Math.Round((rNMHrs + rOvertime1 + rOvertime2 + rOvertime3) / rTotalHours * 100, 2);
                                }), 2);
                                calculatedPercentage = adjustedPercentage;
                            }
                            
                            // The query runs lazily, so this write happens only when the loop
                            // below enumerates it.
                            row.SetField<double>("PERCENTAGE", calculatedPercentage);

                            return new
                            {
                                EMP_NO = row.Field<string>("EMP_NO"),
                                JOB_NO = row.Field<string>("JOB_NO"),
                                Percentage = calculatedPercentage,
                                Row = row
                            };
                        })
                        select new
                        {
                            EMP_NO = rowData.EMP_NO,
                            JOB_NO = rowData.JOB_NO,
                            Percentage = rowData.Percentage,
                            Row = rowData.Row
                        };

            // Writes each share back onto the row it was computed for. Each pass
            // scans the whole table, so the cost grows with item count times row count.
            foreach (var item in query)
            {
                var matchingRows = dt.AsEnumerable()
                    .Where(row => row == item.Row);

                foreach (var row in matchingRows)
                {
                    row.SetField("PERCENTAGE", item.Percentage);
                }
            }
            
            // Add Columns 'NEW_GW' and 'NEW_NW' with default DBNull value
            if (!dt.Columns.Contains("NEW_GW"))
                dt.Columns.Add("NEW_GW", typeof(double));
            
            if (!dt.Columns.Contains("NEW_NW"))
                dt.Columns.Add("NEW_NW", typeof(double));

            // Calculate Gross Wage and Nett Wage
            CalculateNewWage(dt);
            
            // Every row now has NEW_GW and NEW_NW filled in, which the sums in
            // CreateFinalDataTable read without a null check.
            DataTable finalData = CreateFinalDataTable(dt);
            finalData.TableName = sTableName;
            DbConn.dbDataSet.Tables.Add(finalData);
            
            // This is always true here, because a failed procedure call has already returned.
            return bRes;
        }
        
        /// <summary>
        /// Rows are visited in table order, and the running totals hold only the amounts given so
        /// far to the employee's earlier rows. The last row gets whatever is left, so the split
        /// adds back to the wage on that row. For example, a gross of 1000 with shares 33.33, 33.33
        /// and 33.34 gives 333.30, 333.30 and 1000 - 666.60 = 333.40. A single-row employee
        /// therefore gets the whole wage, whatever its percentage.
        /// </summary>
        static void CalculateNewWage(DataTable dataTable)
        {
            var totalGWByEmpNo = new Dictionary<string, double>();
            var totalNWByEmpNo = new Dictionary<string, double>();
            
            foreach (DataRow row in dataTable.Rows)
            {
                string empNo = row["EMP_NO"].ToString();
                // These casts unbox directly, so a DBNull or a non-double value in GROSS_WAGE,
                // NETT_WAGE_AMT or PERCENTAGE throws InvalidCastException.
                double grossWageAmt = (double)row["GROSS_WAGE"];
                double nettWageAmt = (double)row["NETT_WAGE_AMT"];
                double percentage = (double)row["PERCENTAGE"];

                double newGW = Math.Round(grossWageAmt * (percentage / 100), 2);
                double newNW = Math.Round(nettWageAmt * (percentage / 100), 2);

                if (!totalGWByEmpNo.ContainsKey(empNo))
                {
                    totalGWByEmpNo[empNo] = 0;
                }

                if (!totalNWByEmpNo.ContainsKey(empNo))
                {
                    totalNWByEmpNo[empNo] = 0;
                }

                // The last row ignores its own percentage and takes the remainder instead. Because
                // this check filters the whole table, the cost grows with the square of the row
                // count.
                if (IsLastRecordForEmpNo(dataTable, empNo, row))
                {
                    double remainingGW = grossWageAmt - totalGWByEmpNo[empNo];
                    double remainingNW = nettWageAmt - totalNWByEmpNo[empNo];
                    row["NEW_GW"] = remainingGW;
                    row["NEW_NW"] = remainingNW;
                }
                else
                {
                    row["NEW_GW"] = newGW;
                    row["NEW_NW"] = newNW;

                    totalGWByEmpNo[empNo] += newGW;
                    totalNWByEmpNo[empNo] += newNW;
                }
            }
        }
        
        static bool IsLastRecordForEmpNo(DataTable dataTable, string empNo, DataRow currentRow)
        {
            // Single quotes are doubled so that an EMP_NO containing an apostrophe still forms a
            // valid filter expression. The row counts as last when it is the final one that Select
            // returns for that employee.
            DataRow[] rowsForEmpNo = dataTable.Select($"EMP_NO = '{empNo.Replace("'", "''")}'");
            return rowsForEmpNo.Length > 0 && rowsForEmpNo[rowsForEmpNo.Length - 1] == currentRow;
        }
        
        /// <summary>
        /// Builds one output row per distinct JOB_NO, DESC and PERIOD. Each input row is then added
        /// to the output row with the same trimmed JOB_NO, DESC and PERIOD.
        /// </summary>
        static DataTable CreateFinalDataTable(DataTable dataTable)
        {
            var groupData = from row in dataTable.AsEnumerable()
                group row by new 
                { 
                    // The key uses the raw values, but the matching below trims JOB_NO, so an
                    // input row is added to every output row whose trimmed JOB_NO and exact DESC
                    // and PERIOD match.
                    JobNo = row.Field<string>("JOB_NO"), 
                    Desc = row.Field<string>("DESC"), 
                    Period =  row.Field<string>("PERIOD")
                } into grp
                select new
                {
                    JobNo = grp.Key.JobNo,
                    Desc = grp.Key.Desc,
                    Period = grp.Key.Period
                };

            // Create final DataTable structure
            DataTable finalData = new DataTable("FinalData");
            finalData.Columns.Add("JOB_NO", typeof(string));
            finalData.Columns.Add("DESC", typeof(string));
            finalData.Columns.Add("PERIOD", typeof(string));
            // A default of 0 means each new output row starts every sum at zero, so the
            // Field<double> reads below never meet DBNull.
            finalData.Columns.Add(new DataColumn("SUM_GW_PRC", typeof(double)) { DefaultValue = 0 });
            finalData.Columns.Add(new DataColumn("SUM_GW_NTS", typeof(double)) { DefaultValue = 0 });
            finalData.Columns.Add(new DataColumn("SUM_GW_SUP", typeof(double)) { DefaultValue = 0 });
            finalData.Columns.Add(new DataColumn("SUM_NW_PRC", typeof(double)) { DefaultValue = 0 });
            finalData.Columns.Add(new DataColumn("SUM_NW_NTS", typeof(double)) { DefaultValue = 0 });
            finalData.Columns.Add(new DataColumn("SUM_NW_SUP", typeof(double)) { DefaultValue = 0 });
            finalData.Columns.Add(new DataColumn("SUM_HOURS_PRC", typeof(double)) { DefaultValue = 0 });
            finalData.Columns.Add(new DataColumn("SUM_HOURS_NTS", typeof(double)) { DefaultValue = 0});
            finalData.Columns.Add(new DataColumn("SUM_HOURS_SUP", typeof(double)) { DefaultValue = 0});
            finalData.Columns.Add(new DataColumn("SUM_DAYS_PRC", typeof(double)) { DefaultValue = 0});
            finalData.Columns.Add(new DataColumn("SUM_DAYS_NTS", typeof(double)) { DefaultValue = 0});
            finalData.Columns.Add(new DataColumn("SUM_DAYS_SUP", typeof(double)) { DefaultValue = 0});
            finalData.Columns.Add(new DataColumn("TOTAL_DAYS_CAT1", typeof(double)) { DefaultValue = 0}); 
            
            
            foreach (var item in groupData)
            {
                // Only the three key columns are given, so the sum columns take their default of
                // 0.
                finalData.Rows.Add(item.JobNo, item.Desc, item.Period);
            }
            
            // Each input row is compared with every output row, so the cost grows with input rows
            // times output rows.
            foreach (DataRow row in dataTable.Rows)
            {
                string categoryId = row["CATEGORY"].ToString().Trim();
                string department = row["DEPARTMENT"].ToString().Trim();

                // CAT3 rows add money, hours and days to a department bucket: GWC to PRC, GWB to
                // NTS, and SUP, TRANSPORT or SAFETY to SUP. CAT3 rows from any other department
                // add nothing, and categories other than CAT3 and CAT1 are skipped.
                if (categoryId == "CAT3")
                {
                    foreach (DataRow finalRow in finalData.Rows)
                    {
                        if (row["JOB_NO"].ToString().Trim() == finalRow["JOB_NO"].ToString().Trim() && row["DESC"].ToString() == finalRow["DESC"].ToString() && row["PERIOD"].ToString() == finalRow["PERIOD"].ToString())
                        {
                            if (department == "GWC")
                            {
                                // Each step re-rounds the running total and the added amount to
                                // two places, so the sums match the two-decimal split amounts.
                                // Empty hour values count as zero.
                                finalRow["SUM_GW_PRC"] = Math.Round(finalRow.Field<double>("SUM_GW_PRC"), 2) + Math.Round(row.Field<double>("NEW_GW"), 2);
                                finalRow["SUM_NW_PRC"] = Math.Round(finalRow.Field<double>("SUM_NW_PRC"), 2) + Math.Round(row.Field<double>("NEW_NW"), 2);
                                finalRow["SUM_HOURS_PRC"] = Math.Round(finalRow.Field<double>("SUM_HOURS_PRC"), 2) + Math.Round((row.Field<double?>("NM_HRS") ?? 0) + (row.Field<double?>("_OT1") ?? 0) + (row.Field<double?>("_OT2") ?? 0) + (row.Field<double?>("_OT3") ?? 0), 2);
                                // DAYCOUNT is unboxed as int, so that column must hold integers.
                                finalRow["SUM_DAYS_PRC"] = Math.Round(finalRow.Field<double>("SUM_DAYS_PRC"), 2) + Math.Round((int)row["DAYCOUNT"] + 0.0, 2);
                            }
                            else if (department == "GWB")
                            {
                                finalRow["SUM_GW_NTS"] = Math.Round(finalRow.Field<double>("SUM_GW_NTS"), 2) + Math.Round(row.Field<double>("NEW_GW"), 2);
                                finalRow["SUM_NW_NTS"] = Math.Round(finalRow.Field<double>("SUM_NW_NTS"), 2) + Math.Round(row.Field<double>("NEW_NW"), 2);
                                finalRow["SUM_HOURS_NTS"] = Math.Round(finalRow.Field<double>("SUM_HOURS_NTS"), 2) + Math.Round((row.Field<double?>("NM_HRS") ?? 0) + (row.Field<double?>("_OT1") ?? 0) + (row.Field<double?>("_OT2") ?? 0) + (row.Field<double?>("_OT3") ?? 0), 2);
                                finalRow["SUM_DAYS_NTS"] = Math.Round(finalRow.Field<double>("SUM_DAYS_NTS"), 2) + Math.Round((int)row["DAYCOUNT"] + 0.0, 2);
                            }
                            else if (department == "SUP" || department == "TRANSPORT" || department == "SAFETY")
                            {
                                finalRow["SUM_GW_SUP"] = Math.Round(finalRow.Field<double>("SUM_GW_SUP"), 2) + Math.Round(row.Field<double>("NEW_GW"), 2);
                                finalRow["SUM_NW_SUP"] = Math.Round(finalRow.Field<double>("SUM_NW_SUP"), 2) + Math.Round(row.Field<double>("NEW_NW"), 2);
                                finalRow["SUM_HOURS_SUP"] = Math.Round(finalRow.Field<double>("SUM_HOURS_SUP"), 2) + Math.Round((row.Field<double?>("NM_HRS") ?? 0) + (row.Field<double?>("_OT1") ?? 0) + (row.Field<double?>("_OT2") ?? 0) + (row.Field<double?>("_OT3") ?? 0), 2);
                                finalRow["SUM_DAYS_SUP"] = Math.Round(finalRow.Field<double>("SUM_DAYS_SUP"), 2) + Math.Round((int)row["DAYCOUNT"] + 0.0, 2);
                            }
                        }
                    }
                }
                else if (categoryId == "CAT1")
                {
                    // CAT1 rows add only their DAYCOUNT to TOTAL_DAYS_CAT1 and leave the wage and
                    // hour sums untouched.
                    foreach (DataRow finalRow in finalData.Rows)
                    {
                        if (row["JOB_NO"].ToString().Trim() == finalRow["JOB_NO"].ToString().Trim() && row["DESC"].ToString() == finalRow["DESC"].ToString() && row["PERIOD"].ToString() == finalRow["PERIOD"].ToString())
                        {
                            finalRow["TOTAL_DAYS_CAT1"] = Math.Round(finalRow.Field<double>("TOTAL_DAYS_CAT1"), 2) + Math.Round((int)row["DAYCOUNT"] + 0.0, 2);
                        }
                    }
                }
            }
            
            return finalData;
        }

    }
}
