/*
 * Builds a per-employee allowance adjustment for one payroll period, then reports on it and
 * transfers it. Process reads employees through AllowSFBKTHandler and narrows the period to each
 * employee's hire and termination dates. It counts working and leave days in that window, picks a
 * percentage band for the net days, scales the amount and replaces the stored SFBKT rows with the
 * results. GenerateReport and Transfer both read stored rows back through LoadTableRefSFBKT, using
 * the FIELD and VALUE columns that carry the allowance code and amount. GenerateReport lays them
 * out in a one-sheet workbook, and Transfer passes each amount to InsertTableRef under table name
 * P_DTRXAW. Each method builds its own handler, so the builder keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using IEpayroll.Interfaces;
using Lorrerex.Misc;
using IEpayroll.Interface;
using IEpayroll.Interface.AllowSFBKT.Builders;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.AllowSFBKT.Handlers;
using System.Data;
using IEpayroll.Handlers;
using IEpayroll.SearchDB;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Builders
{
    public class AllowSFBKTBuilder : IAllowSFBKTBuilder
    {
        /// <summary>
        /// Works in two passes: every employee row is first turned into a computed row in an
        /// in-memory table, and only then are stored rows deleted and rewritten, so an exception
        /// while computing leaves the earlier stored rows in place.
        /// </summary>
        public void Process(IDBMS idbms , IQueryModel query)
        {
            IAllowSFBKTHandler handler = new AllowSFBKTHandler();
            
            DataTable tempTable = CreateTempTable();
            DataTable employeeTable = handler.LoadEmployee(idbms, query);
            // With no employees nothing is computed and the stored rows for the query are left as
            // they were.
            if (employeeTable.Rows.Count > 0)
            {
                foreach (DataRow row in employeeTable.Rows)
                {
                    DataRow newRow = tempTable.NewRow();
                    DateTime hiredDate = Convert.ToDateTime(row["HIRED_DATE"]);
                    // The window starts as the whole query period, with query.Year + query.Month
                    // forming the period key; both ends are MM/dd/yyyy strings and are passed to
                    // the day-count loads in that form.
                    string fromDate = Converter.PeriodGetStartDate(query.Year + query.Month, "MM/dd/yyyy");
                    string toDate = Converter.PeriodGetEndDate(query.Year + query.Month, "MM/dd/yyyy");
                    // A hire in the query's own year and month moves the window start to the hire
                    // date; an earlier hire keeps the period start.
                    if (hiredDate.Year == query.Year.ToInt() && hiredDate.Month == query.Month.ToInt())
                        fromDate = hiredDate.ToString("MM/dd/yyyy");
                    // An empty TERMINATION_DATE keeps the period end; a termination in the query
                    // month pulls the end in to that date, and one in any other month is ignored.
                    if (!string.IsNullOrEmpty(row["TERMINATION_DATE"].ToString()))
                    {
                        DateTime terminationDate = Convert.ToDateTime(row["TERMINATION_DATE"]);
                        if (terminationDate.Year == query.Year.ToInt() && terminationDate.Month == query.Month.ToInt())
                            toDate = terminationDate.ToString("MM/dd/yyyy");
                    }
                    // Rate bands are loaded per trimmed allowance code, while working days and
                    // leave are counted only inside the fromDate to toDate window worked out
                    // above.
                    DataTable rateTable = handler.LoadCodeSetup(idbms, query, row["ALLOW_CODE"].ToString().Trim());
                    DataTable TotalWorkingDays = handler.LoadTotalWorkDays(idbms, query, row["EMP_NO"].ToString().Trim(),
                        fromDate, toDate);
                    DataTable totalLeaveTaken = handler.LoadTotalLeaveTaken(idbms, query, row["EMP_NO"].ToString().Trim(),
                        fromDate, toDate);
                    // A load that returns no rows counts as zero days.
                    double totalLeaveDays = totalLeaveTaken.Rows.Count > 0 ? totalLeaveTaken.Rows[0]["TLT"].ToDouble() : 0;
                    double totalWorkDays = TotalWorkingDays.Rows.Count > 0 ? TotalWorkingDays.Rows[0]["TWD"].ToDouble() : 0;
                    // The first band whose inclusive FROM_DAY..TO_DAY range holds the net days
                    // (working minus leave) sets PERCENT from VALUE; e.g. 22 working and 2 leave
                    // days give 20, which falls in a 15..25 band. If no band matches, PERCENT is
                    // not assigned on this row; bounds are integers, so a net of 19.5 lies outside
                    // both 0..19 and 20..25.
                    if (rateTable.Rows.Count > 0) 
                    {
                        foreach (DataRow rateRow in rateTable.Rows)
                        {
                            int fromDay = rateRow["FROM_DAY"].ToString().Trim().ToInt();
                            int toDay = rateRow["TO_DAY"].ToString().Trim().ToInt();
                            if (totalWorkDays - totalLeaveDays >= fromDay && totalWorkDays - totalLeaveDays <= toDay)
                            {
                                newRow["PERCENT"] = rateRow["VALUE"].ToString().Trim().ToInt();
                                break;
                            }
                        }
                    }

                    newRow["EMP_NO"] = row["EMP_NO"].ToString().Trim();
                    newRow["ALLOW_CODE"] = row["ALLOW_CODE"].ToString().Trim();
                    newRow["FROM_DATE"] = fromDate;
                    newRow["TO_DATE"] = toDate;
                    newRow["LEAVE_TAKEN"] = totalLeaveDays;
                    // WORKING_DAYS holds the net figure after leave, not the raw working-day
                    // count.
                    newRow["WORKING_DAYS"] = totalWorkDays - totalLeaveDays;
                    newRow["HIRED_DATE"] = hiredDate.ToString("MM/dd/yyyy");
                    newRow["TERMINATION_DATE"] = row["TERMINATION_DATE"].ToString().Trim();
                    newRow["AMT_BEFORE"] = row["AMT"].ToString().Trim();
                    // AMT_BEFORE keeps the full amount and AMT the scaled one: with AMT 500 and
                    // PERCENT 80 the stored AMT is 500 * 80 / 100 = 400.
                    newRow["AMT"] = newRow["AMT_BEFORE"].ToDouble() * newRow["PERCENT"].ToDouble() / 100;
                    tempTable.Rows.Add(newRow);
                }

                if (tempTable.Rows.Count > 0)
                {
                    // Deleting before inserting means a rerun for the same query replaces the
                    // earlier rows instead of adding to them.
                    handler.DeleteTableRefSFBKT(idbms, query);
                    foreach (DataRow row in tempTable.Rows)
                    {
                        // Every value except the user id is sent as a string, and the
                        // colon-prefixed keys are used as the parameter names.
                        Dictionary<string, object> parameter = new Dictionary<string, object>()
                        {
                            {":userid", query.cUserID},
                            {":table_name", "P_DTRXAW"},
                            {":field",row["ALLOW_CODE"].ToString()},
                            {":value", row["AMT"].ToString()},
                            {":emp_no", row["EMP_NO"].ToString()},
                            {":period", query.Year + query.Month},
                            {":from_date", row["FROM_DATE"].ToString()},
                            {":to_date", row["TO_DATE"].ToString()},
                            {":leave_taken", row["LEAVE_TAKEN"].ToString()},
                            {":total_working_days", row["WORKING_DAYS"].ToString()},
                            {":percent", row["PERCENT"].ToString()},
                            {":hired_date", row["HIRED_DATE"].ToString()},
                            {":termination_date", row["TERMINATION_DATE"].ToString()},
                            {":amt_before", row["AMT_BEFORE"].ToString()}
                        };
                        handler.InsertTableRefSFBKT(idbms, query, parameter);
                    }
                }

            }
        }

        /// <summary>
        /// The amount, day and percent columns are typed double, while hire, termination and window
        /// dates are kept as text.
        /// </summary>
        private DataTable CreateTempTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("EMP_NO", typeof(string));
            table.Columns.Add("ALLOW_CODE", typeof(string));
            table.Columns.Add("AMT", typeof(double));
            table.Columns.Add("FROM_DATE", typeof(string));
            table.Columns.Add("TO_DATE", typeof(string));
            table.Columns.Add("LEAVE_TAKEN", typeof(double));
            table.Columns.Add("WORKING_DAYS", typeof(double));
            table.Columns.Add("PERCENT", typeof(double));
            table.Columns.Add("HIRED_DATE", typeof(string));
            table.Columns.Add("TERMINATION_DATE", typeof(string));
            table.Columns.Add("AMT_BEFORE", typeof(double));
            return table;
        }

        /// <summary>
        /// Returns a one-sheet workbook; when no stored rows exist it comes back blank, without
        /// even a header row.
        /// </summary>
        public FlexCel.Core.ExcelFile GenerateReport(IDBMS idbms , IQueryModel query)
        {
            IAllowSFBKTHandler handler = new AllowSFBKTHandler();
            DataTable table = handler.LoadTableRefSFBKT(idbms, query);
            FlexCel.XlsAdapter.XlsFile xlsfile = new FlexCel.XlsAdapter.XlsFile(true);
            xlsfile.NewFile(1);

            if (table.Rows.Count > 0)
            {
                // Renaming turns the stored column names into the sheet headings; each named
                // column must be present in the loaded table, since a missing name gives null and
                // the rename then throws.
                table.Columns["EMP_NO"].ColumnName = "Emp No";
                table.Columns["FROM_DATE"].ColumnName = "From Date";
                table.Columns["TO_DATE"].ColumnName = "To Date";
                table.Columns["LEAVE_TAKEN"].ColumnName = "Leave Taken (Days)";
                table.Columns["TOTAL_WORKING_DAYS"].ColumnName = "Total Working Days";
                table.Columns["PERCENT"].ColumnName = "Percent (%)";
                table.Columns["FIELD"].ColumnName = "Recurring Allowance Code";
                table.Columns["VALUE"].ColumnName = "Amount (SGD)";

                for (int r = 0; r < table.Rows.Count; r++)
                {
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        // Headings are written during the first data row's pass on sheet row 1,
                        // and table row r goes to sheet row r + 2 because FlexCel rows and columns
                        // are 1-based, so table row 0 lands on row 2.
                        if (r == 0)
                        {                            
                            xlsfile.SetCellValue(r + 1, c + 1, table.Columns[c].ColumnName);
                        }

                        xlsfile.SetCellValue(r + 2, c + 1, table.Rows[r][c]);
                        FlexCel.Core.TFlxFormat format = xlsfile.GetCellVisibleFormatDef(r + 2, c + 1);

                        // Only the two date columns get the day-month-year format; every other
                        // column, Emp No and the allowance code included, gets the two-decimal
                        // number format.
                        if (table.Columns[c].ColumnName == "From Date" || table.Columns[c].ColumnName == "To Date")
                            format.Format = "dd-MMM-yyyy";
                        else
                            format.Format = "0.00";

                        xlsfile.SetCellFormat(r + 2, c + 1, xlsfile.AddFormat(format));

                        // Autofit runs inside the cell loop, so each column is refitted once per
                        // data row.
                        xlsfile.AutofitCol(c + 1, false, 1.2f);
                    }
                }

            }

            return xlsfile;

        }

        /// <summary>
        /// Copies every stored row to the reference table under the fixed user SYSUSER and the
        /// query's cycle, where Process used query.cUserID; nothing is deleted first.
        /// </summary>
        public void Transfer(IDBMS idbms, IQueryModel query)
        {
            IAllowSFBKTHandler handler = new AllowSFBKTHandler();
            DataTable table = handler.LoadTableRefSFBKT(idbms, query);
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    Dictionary<string, object> parameter = new Dictionary<string, object>()
                    {
                        {":USERID", "SYSUSER"},
                        {":TABLE_NAME", "P_DTRXAW"},
                        {":FIELD", row["FIELD"]},
                        {":VALUE", row["VALUE"]},
                        {":EMP_NO", row["EMP_NO"]},
                        {":PERIOD", query.Year + query.Month},
                        {":CYCLE", query.Cycle}
                    };
                    handler.InsertTableRef(idbms, query, parameter);
                }
            }
        }

    }
}
