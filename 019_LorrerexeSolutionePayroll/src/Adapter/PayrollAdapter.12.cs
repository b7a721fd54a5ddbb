using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Fills sTableName in DbConn.dbDataSet from TotalSalaryReport and then appends a "Grand
        /// Total" row per employee and cost centre. Throws when the procedure fails or returns no
        /// rows.
        /// </summary>
        public bool openTotalSalary(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sPeriod)
        {
            // Both values are read from the session token, so this needs a live HTTP request with
            // "EPayrollToken" already stored in the session.
            string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // "Y" keeps only rows with an empty EMP_NO. "Q" removes employees matched by the
            // WQUERY filter. "N" adds no filter. Any other value is passed to the procedure as it
            // is.
            if (SIsWageHIde == "Y")
                SIsWageHIde = " and EMPLOYEE.EMP_NO='' ";
            else if (SIsWageHIde == "Q")
                SIsWageHIde = " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            else if (SIsWageHIde == "N")
                SIsWageHIde = "";

            Dictionary<string, object> paralist = new Dictionary<string, object>();
            paralist.Add("@PERIOD", sPeriod);
            paralist.Add("@XQUERY", ReportEngine.XQuery());
            paralist.Add("@UQUERY", ReportEngine.UQuery());
            paralist.Add("@HIDEWAGE", SIsWageHIde);

            bool bOK = DbConn.ExecuteStoredProcedure("TotalSalaryReport", sTableName, paralist);
            DataTable dt = DbConn.dbDataSet.Tables[sTableName];

            // Fetch logic here -----------
            DataTable dtAllowance = new DataTable();
            // The year for the allowance lookup is the first four characters of the period, so
            // "202403" gives "2024". A period shorter than four characters throws here.
            string periodYear = sPeriod.ToString().Trim().Substring(0, 4);
            string queryCustomInd = "SELECT CUSTOMIZED_INDICATOR, ALLOW_CODE FROM ALLOWNCE WHERE YEAR = @Year AND CUSTOMIZED_INDICATOR IS NOT NULL AND CUSTOMIZED_INDICATOR <> ''";
            Dictionary<string, object> custIndParams = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "Year", periodYear }
            };
            // If this read fails, only ErrMsg is set and the report goes on with an empty
            // allowance table, so no sign rules are applied.
            bool bCustInd = DbConn.FillTable(queryCustomInd, DbConn.dbTrans, ref dtAllowance, custIndParams);
            if (!bCustInd)
                ErrMsg = DbConn.ErrMsg;

            // There is one running total per employee and cost centre. The first non-MANHOUR row
            // for a key sets its period and company. The department is taken again from each later
            // row.
            var manhourLookup = new Dictionary<(string emp, string cc), (string period, string company, double total, string dept)>();

            foreach (DataRow row in dt.Rows)
            {
                string emp = row["EMP_NO"].ToString().Trim();
                string period = row["PERIOD"].ToString().Trim();
                string company = row["COMPANY"].ToString().Trim();
                string cc = row["COST_CENTRE"].ToString().Trim();
                string dept = row["DEPARTMENT"].ToString().Trim();
                string payitem = row["PAYITEM"].ToString().Trim();
                double amount = row["AMOUNT"] != DBNull.Value ? Convert.ToDouble(row["AMOUNT"]) : 0;
                double newAmount = 0;

                // MANHOUR rows are left out of the grand totals and are not touched.
                if (payitem != "MANHOUR")
                {
                    var key = (emp, cc);
                    if (!manhourLookup.ContainsKey(key))
                        manhourLookup[key] = (period, company, 0, dept);

                    foreach (DataRow rowCustInd in dtAllowance.Rows)
                    {
                        string customInd = rowCustInd["CUSTOMIZED_INDICATOR"].ToString().Trim();
                        string allowCode = rowCustInd["ALLOW_CODE"].ToString().Trim();
                        // For an allowance code with a customised indicator, the amount is taken
                        // away from the total, flipping its sign, when it breaks the rule.
                        // Otherwise the total is left unchanged. With "P", a total of 200 and an
                        // amount of -50, the total becomes 250 and the row shows 50. With "N", a
                        // total of 200 and an amount of 30, the total becomes 170 and the row
                        // shows -30.
                        if (payitem == allowCode)
                        {
                            // if payitem / allowance code == match custom indicator
                            if (customInd == "P" && amount < 0) //if Plus + if amount < 0 minus amount
                                newAmount = manhourLookup[key].total - amount;
                            else if (customInd == "N" && amount > 0) // If Negative - if amount > 0 minus amount
                                newAmount = manhourLookup[key].total - amount;
                            else newAmount = manhourLookup[key].total;
                            // The row shown in the report is forced to the indicator's sign
                            // whatever sign it had from the procedure. Indicators other than "P"
                            // or "N" leave the row as it is.
                            if (customInd == "N") //if negative, lock all value as negative
                                row["AMOUNT"] = -Math.Abs(amount);
                            else if (customInd == "P") // if positive, lock all alue as positive
                                row["AMOUNT"] = Math.Abs(amount);
                        }
                        else
                        {
                            // For a row that does not match this allowance code, the amount is
                            // added to the key's current total.
                            newAmount = manhourLookup[key].total + amount; // get total and add with amount
                        }
                    }
                    // The period and company stay as first recorded, while the department is
                    // replaced with the current row's value.
                    manhourLookup[key] = (manhourLookup[key].period, manhourLookup[key].company, newAmount, dept);
                }
            }

            // --- Add Grand Totals ---
            foreach (var e in manhourLookup)
            {
                // Values are given by position, so the procedure's result must have these seven
                // columns in this order: employee, period, company, cost centre, pay item, amount,
                // department.
                dt.Rows.Add(e.Key.emp, e.Value.period, e.Value.company, e.Key.cc, "Grand Total", e.Value.total, e.Value.dept);
            }
            // Fetch logic end ------------

            if (!bOK)
                throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, ""));
            // A result that is empty before the totals are added has no totals appended, so it
            // reaches this check still empty and raises "No data generated."
            if (dt == null || dt.Rows.Count <= 0)
                throw new Exception("No data generated.");

            return bOK;
        }

        /// <summary>
        /// Public method to manage employee hours and overtime data (INSERT/UPDATE)
        /// </summary>
        /// <param name="action">CRUD action type (INSERT or UPDATE)</param>
        /// <param name="dbconn">Database connection</param>
        /// <param name="period">Period in YYYYMM format</param>
        /// <param name="employeeOTList">List of employee OT data</param>
        /// <returns>Number of affected rows</returns>
        public int BulkManageOTPERIOD(CrudAction action, string period, List<EmployeeOTData> employeeOTList, DbConnect dbconn)
        {
            // Call the stored procedure for bulk operation
            string storedProc = "dbo.usp_BulkManageOTPERIOD";

            // Result is sent as an output slot starting at 0. The action name is upper-cased, so
            // CrudAction.Insert is sent as "INSERT".
            Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "Action", action.ToString().ToUpper() },
                        { dbconn.ParamSyntax + "Period", period },
                        { dbconn.ParamSyntax + "Result", 0 }
                    };

            // Add OT Data table-valued parameter to stored procedure
            DataTable dt = new DataTable();

            // The columns and their order must match the table type the procedure expects for
            // OTData. Numeric hours are stored as strings here.
            dt.Columns.Add("EmpNo", typeof(string));
            dt.Columns.Add("Hours", typeof(string));
            dt.Columns.Add("FixOT1", typeof(string));
            dt.Columns.Add("FixOT2", typeof(string));
            dt.Columns.Add("FixOT3", typeof(string));
            dt.Columns.Add("FixOT4", typeof(string));
            dt.Columns.Add("FixOT5", typeof(string));
            dt.Columns.Add("FixOT6", typeof(string));
            dt.Columns.Add("FixOT7", typeof(string));

            foreach (var item in employeeOTList)
            {
                dt.Rows.Add(
                    item.EmpNo,
                    item.Hours,
                    item.FixOT1,
                    item.FixOT2,
                    item.FixOT3,
                    item.FixOT4,
                    item.FixOT5,
                    item.FixOT6,
                    item.FixOT7
                );
            }

            parameters.Add(dbconn.ParamSyntax + "OTData", dt);

            try
            {
                // The call runs inside the connection's current transaction, so the caller still
                // decides whether to commit.
                bool success = dbconn.ExecuteStoredProcedure(storedProc, dbconn.dbTrans, parameters);
                // Returns 1 on success and -1 when the procedure reports failure, not a row count.
                return success ? 1 : -1;
            }
            catch (Exception ex)
            {
                // Any exception rolls back the whole shared transaction, including earlier work by
                // the caller, before it is thrown again.
                dbconn.TransRollback();
                throw ex;
            }
        }
        /// <summary>
        /// Gets all employees with OT data for a specific period using stored procedure
        /// Uses DataTable and converts to model for better reusability
        /// </summary>
        /// <param name="dbconn">Database connection</param>
        /// <param name="period">Period in YYYYMM format</param>
        /// <param name="queryString">Additional query conditions (optional)</param>
        /// <returns>List of EmployeeOTData models</returns>
        public List<EmployeeOTData> GetCombinedEmployeeOTData(DbConnect dbconn, string period, string queryString = "")
        {
            DataTable resultTable = new DataTable();
            List<EmployeeOTData> employeeOTList = new List<EmployeeOTData>();

            string storedProc = "dbo.usp_GetEmployeeOTData";
            // A null queryString is sent as an empty string.
            Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "@Period", period },
            { "@QueryString", queryString ?? string.Empty }
        };

            // Use the existing ExecuteStoredProcedure method which fills DataTables
            bool success = dbconn.ExecuteStoredProcedure(storedProc, ref resultTable, parameters);

            // Failure throws instead of returning an empty list, so an empty list means no
            // matching employees.
            if (!success)
            {
                throw new Exception("Failed to retrieve employee OT data: " + dbconn.ErrMsg);
            }
            foreach (DataRow row in resultTable.Rows)
            {
                // The columns are converted without a DBNull check, so the procedure must return a
                // value for every hour column and HasOTRecord.
                employeeOTList.Add(new EmployeeOTData
                {
                    EmpNo = row["EmpNo"].ToString(),
                    Emp_Name = row["EmpName"].ToString(),
                    Hours = Convert.ToDouble(row["Hours"]),
                    FixOT1 = Convert.ToDouble(row["FixOT1"]),
                    FixOT2 = Convert.ToDouble(row["FixOT2"]),
                    FixOT3 = Convert.ToDouble(row["FixOT3"]),
                    FixOT4 = Convert.ToDouble(row["FixOT4"]),
                    FixOT5 = Convert.ToDouble(row["FixOT5"]),
                    FixOT6 = Convert.ToDouble(row["FixOT6"]),
                    FixOT7 = Convert.ToDouble(row["FixOT7"]),
                    HasOTRecord = Convert.ToBoolean(row["HasOTRecord"])
                });
            }

            return employeeOTList;
        }
        /// <summary>
        /// Reads one employee's hours for a period. Unlike the combined list, EmpNo is not filled
        /// in, but department, section and name are trimmed.
        /// </summary>
        public List<EmployeeOTData> GetCombinedEmployeeOTDataByPeriodAndEmpNo(DbConnect dbconn, string period, string empno)
        {
            DataTable resultTable = new DataTable();
            List<EmployeeOTData> employeeOTList = new List<EmployeeOTData>();

            string storedProc = "dbo.usp_GetEmployeeOTDataByEmpNoAndPeriod";
            Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "@Period", period },
            { "@EmpNo", empno }
        };

            bool success = dbconn.ExecuteStoredProcedure(storedProc, ref resultTable, parameters);

            if (!success)
            {
                throw new Exception("Failed to retrieve employee OT data: " + dbconn.ErrMsg);
            }
            foreach (DataRow row in resultTable.Rows)
            {
                employeeOTList.Add(new EmployeeOTData
                {
                    Hours = Convert.ToDouble(row["Hours"]),
                    FixOT1 = Convert.ToDouble(row["FixOT1"]),
                    FixOT2 = Convert.ToDouble(row["FixOT2"]),
                    FixOT3 = Convert.ToDouble(row["FixOT3"]),
                    FixOT4 = Convert.ToDouble(row["FixOT4"]),
                    FixOT5 = Convert.ToDouble(row["FixOT5"]),
                    FixOT6 = Convert.ToDouble(row["FixOT6"]),
                    FixOT7 = Convert.ToDouble(row["FixOT7"]),
                    Dept = row["DEPT"].ToString().Trim(),
                    Sec = row["SEC"].ToString().Trim(),
                    Emp_Name = row["EMP_NAME"].ToString().Trim()
                });
            }

            return employeeOTList;
        }

        /// <summary>
        /// Replaces the target period's OTPERIOD rows with a copy of the source period's rows, all
        /// in the connection's transaction.
        /// </summary>
        public int CopyOTPeriodData(string sourcePeriod, string targetPeriod, DbConnect dbconn)
        {
            try
            {
                // Get the source data
                DataTable sourceData = new DataTable();
                // The source is read before the target is cleared. If both periods are the same,
                // the rows are still in memory when they are written back.
                string selectQuery = "SELECT * FROM OTPERIOD WHERE PERIOD = @Period";
                Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            {dbconn.ParamSyntax + "Period", sourcePeriod }
        };

                bool fillSuccess = dbconn.FillTable(selectQuery, dbconn.dbTrans, ref sourceData, parameters);
                if (!fillSuccess)
                {
                    // These -1 returns leave the transaction open and not rolled back. Only an
                    // exception triggers a rollback.
                    return -1;
                }

                // Delete existing data in target period if any
                string deleteQuery = "DELETE FROM OTPERIOD WHERE PERIOD = @Period";
                Dictionary<string, object> deleteParams = new Dictionary<string, object>()
        {
            {dbconn.ParamSyntax + "Period", targetPeriod }
        };

                // An empty source period still clears the target and then sends an empty batch
                // insert.
                bool deleteSuccess = dbconn.ExecuteNonQuery(deleteQuery, dbconn.dbTrans, deleteParams);
                if (!deleteSuccess)
                {
                    return -1;
                }

                // Insert data into target period
                List<EmployeeOTData> employeeOTDataList = new List<EmployeeOTData>();
                // Column names differ between tables: EMPCODE, NORMAL and OT1 to OT7 map onto
                // EmpNo, Hours and FixOT1 to FixOT7.
                foreach (DataRow row in sourceData.Rows)
                {
                    employeeOTDataList.Add(new EmployeeOTData
                    {
                        EmpNo = row["EMPCODE"].ToString(),
                        Hours = Convert.ToDouble(row["NORMAL"]),
                        FixOT1 = Convert.ToDouble(row["OT1"]),
                        FixOT2 = Convert.ToDouble(row["OT2"]),
                        FixOT3 = Convert.ToDouble(row["OT3"]),
                        FixOT4 = Convert.ToDouble(row["OT4"]),
                        FixOT5 = Convert.ToDouble(row["OT5"]),
                        FixOT6 = Convert.ToDouble(row["OT6"]),
                        FixOT7 = Convert.ToDouble(row["OT7"])
                    });
                }

                // Use BulkManageOTPERIOD for insert operation
                return BulkManageOTPERIOD(CrudAction.Insert, targetPeriod, employeeOTDataList, dbconn);
            }
            catch (Exception)
            {
                // Rolls back everything in the shared transaction, including the delete, and then
                // throws the original exception again.
                dbconn.TransRollback();
                throw;
            }
        }
        /// <summary>
        /// Inserts OT data using usp_OTDATA_CRUD stored procedure
        /// </summary>
        /// <param name="data">OTDATA model</param>
        /// <param name="_dbconn">Database connection</param>
        /// <returns>New ID if successful, -1 otherwise</returns>
        public int InsertOtData(OTDATA data, DbConnect _dbconn)
        {
            // Returns the NewID output written back into the parameter dictionary, or -1 when the
            // call reports failure.
            string storedProc = "dbo.usp_OTDATA_CRUD";

            // FIX1_FREQ is passed without a null fallback, while the other optional fields become
            // DBNull.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
    {
        { _dbconn.ParamSyntax + "Action", "INSERT" },
        { _dbconn.ParamSyntax + "EMP_NO", data.EMP_NO },
        { _dbconn.ParamSyntax + "PERIOD", data.PERIOD },
        { _dbconn.ParamSyntax + "CYCLE", (object)data.CYCLE ?? DBNull.Value },
        { _dbconn.ParamSyntax + "START_DATE", data.START_DATE ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "END_DATE", data.END_DATE ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "TIMEIN", data.TIMEIN ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "TIMEOUT", data.TIMEOUT ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "DEPT", (object)data.DEPT ?? DBNull.Value },
        { _dbconn.ParamSyntax + "SECTION", (object)data.SECTION ?? DBNull.Value },
        { _dbconn.ParamSyntax + "FIX1_FREQ", data.FIX1_FREQ },
        { _dbconn.ParamSyntax + "FIX2_FREQ", data.FIX2_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX3_FREQ", data.FIX3_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX4_FREQ", data.FIX4_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX5_FREQ", data.FIX5_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX6_FREQ", data.FIX6_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX7_FREQ", data.FIX7_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX8_FREQ", data.FIX8_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX9_FREQ", data.FIX9_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "FIX10_FREQ", data.FIX10_FREQ ?? (object)DBNull.Value },
        { _dbconn.ParamSyntax + "REMARK", (object)data.REMARK ?? DBNull.Value },
        { _dbconn.ParamSyntax + "BATCHNO", (object)data.BATCHNO ?? DBNull.Value },
        { _dbconn.ParamSyntax + "NewID", 0 }
    };

            try
            {
                bool success = _dbconn.ExecuteStoredProcedure(storedProc, _dbconn.dbTrans, parameters);
                if (success)
                {
                    return Convert.ToInt32(parameters[_dbconn.ParamSyntax + "NewID"]);
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                _dbconn.TransRollback();
                throw ex;
            }
        }

        /// <summary>
        /// Batch insert OT data using usp_OTDATA_CRUD stored procedure
        /// </summary>
        /// <param name="dataList">List of OTDATA models</param>
        /// <param name="_dbconn">Database connection</param>
        /// <returns>1 if successful</returns>
        public int BatchInsertOtData(List<OTDATA> dataList, DbConnect _dbconn)
        {
            // A null or empty list returns 0 without calling the database.
            if (dataList == null || dataList.Count == 0)
                return 0;

            // Create DataTable for the table-valued parameter
            DataTable dataTable = new DataTable();

            // Define columns for the table type
            dataTable.Columns.Add("ID", typeof(int));
            // The column order and types must match the table type behind OTDataTable. ID is
            // included even for inserts.
            dataTable.Columns.Add("EMP_NO", typeof(string));
            dataTable.Columns.Add("PERIOD", typeof(string));
            dataTable.Columns.Add("CYCLE", typeof(string));
            dataTable.Columns.Add("START_DATE", typeof(DateTime));
            dataTable.Columns.Add("END_DATE", typeof(DateTime));
            dataTable.Columns.Add("TIMEIN", typeof(TimeSpan));
            dataTable.Columns.Add("TIMEOUT", typeof(TimeSpan));
            dataTable.Columns.Add("DEPT", typeof(string));
            dataTable.Columns.Add("SECTION", typeof(string));
            dataTable.Columns.Add("FIX1_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX2_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX3_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX4_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX5_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX6_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX7_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX8_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX9_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX10_FREQ", typeof(decimal));
            dataTable.Columns.Add("REMARK", typeof(string));
            dataTable.Columns.Add("BATCHNO", typeof(string));

            // Add data to the DataTable
            foreach (OTDATA item in dataList)
            {
                // Null fields become DBNull so the typed DateTime, TimeSpan and decimal columns
                // accept them.
                dataTable.Rows.Add(
                    item.ID,
                    item.EMP_NO,
                    item.PERIOD,
                    item.CYCLE,
                    item.START_DATE ?? (object)DBNull.Value,
                    item.END_DATE ?? (object)DBNull.Value,
                    item.TIMEIN ?? (object)DBNull.Value,
                    item.TIMEOUT ?? (object)DBNull.Value,
                    item.DEPT ?? (object)DBNull.Value,
                    item.SECTION ?? (object)DBNull.Value,
                    item.FIX1_FREQ,
                    item.FIX2_FREQ ?? (object)DBNull.Value,
                    item.FIX3_FREQ ?? (object)DBNull.Value,
                    item.FIX4_FREQ ?? (object)DBNull.Value,
                    item.FIX5_FREQ ?? (object)DBNull.Value,
                    item.FIX6_FREQ ?? (object)DBNull.Value,
                    item.FIX7_FREQ ?? (object)DBNull.Value,
                    item.FIX8_FREQ ?? (object)DBNull.Value,
                    item.FIX9_FREQ ?? (object)DBNull.Value,
                    item.FIX10_FREQ ?? (object)DBNull.Value,
                    item.REMARK ?? (object)DBNull.Value,
                    item.BATCHNO ?? (object)DBNull.Value
                );
            }

            string storedProc = "dbo.usp_OTDATA_CRUD";

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { _dbconn.ParamSyntax + "Action", "BATCHINSERT" },
                { _dbconn.ParamSyntax + "OTDataTable", dataTable },
                { _dbconn.ParamSyntax + "RowsAffected", 0 }
            };

            try
            {
                bool success = _dbconn.ExecuteStoredProcedure(storedProc, _dbconn.dbTrans, parameters);
                if (success)
                {
                    // Returns 1 or 0 to show success, not the number of rows inserted.
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                // Rolls back the shared transaction and throws the original exception again with
                // its stack trace.
                _dbconn.TransRollback();
                throw;
            }
        }

        /// <summary>
        /// Batch update OT data using usp_OTDATA_CRUD stored procedure
        /// </summary>
        /// <param name="dataList">List of OTDATA models</param>
        /// <param name="_dbconn">Database connection</param>
        /// <returns>1 if successful</returns>
        public int BatchUpdateOTData(List<OTDATA> dataList, DbConnect _dbconn)
        {
            // A null or empty list returns 0 without calling the database.
            if (dataList == null || dataList.Count == 0)
                return 0;

            // Create DataTable for the table-valued parameter
            DataTable dataTable = new DataTable();

            // Define columns for the table type
            dataTable.Columns.Add("ID", typeof(int));
            // This must keep the same column layout as the insert batch, because both are sent as
            // OTDataTable to the same procedure.
            dataTable.Columns.Add("EMP_NO", typeof(string));
            dataTable.Columns.Add("PERIOD", typeof(string));
            dataTable.Columns.Add("CYCLE", typeof(string));
            dataTable.Columns.Add("START_DATE", typeof(DateTime));
            dataTable.Columns.Add("END_DATE", typeof(DateTime));
            dataTable.Columns.Add("TIMEIN", typeof(TimeSpan));
            dataTable.Columns.Add("TIMEOUT", typeof(TimeSpan));
            dataTable.Columns.Add("DEPT", typeof(string));
            dataTable.Columns.Add("SECTION", typeof(string));
            dataTable.Columns.Add("FIX1_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX2_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX3_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX4_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX5_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX6_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX7_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX8_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX9_FREQ", typeof(decimal));
            dataTable.Columns.Add("FIX10_FREQ", typeof(decimal));
            dataTable.Columns.Add("REMARK", typeof(string));
            dataTable.Columns.Add("BATCHNO", typeof(string));

            // Add data to the DataTable
            foreach (OTDATA item in dataList)
            {
                dataTable.Rows.Add(
                    item.ID,
                    item.EMP_NO,
                    item.PERIOD,
                    item.CYCLE,
                    item.START_DATE ?? (object)DBNull.Value,
                    item.END_DATE ?? (object)DBNull.Value,
                    item.TIMEIN ?? (object)DBNull.Value,
                    item.TIMEOUT ?? (object)DBNull.Value,
                    item.DEPT ?? (object)DBNull.Value,
                    item.SECTION ?? (object)DBNull.Value,
                    item.FIX1_FREQ,
                    item.FIX2_FREQ ?? (object)DBNull.Value,
                    item.FIX3_FREQ ?? (object)DBNull.Value,
                    item.FIX4_FREQ ?? (object)DBNull.Value,
                    item.FIX5_FREQ ?? (object)DBNull.Value,
                    item.FIX6_FREQ ?? (object)DBNull.Value,
                    item.FIX7_FREQ ?? (object)DBNull.Value,
                    item.FIX8_FREQ ?? (object)DBNull.Value,
                    item.FIX9_FREQ ?? (object)DBNull.Value,
                    item.FIX10_FREQ ?? (object)DBNull.Value,
                    item.REMARK ?? (object)DBNull.Value,
                    item.BATCHNO ?? (object)DBNull.Value
                );
            }

            string storedProc = "dbo.usp_OTDATA_CRUD";

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { _dbconn.ParamSyntax + "Action", "BATCHUPDATE" },
                { _dbconn.ParamSyntax + "OTDataTable", dataTable },
                { _dbconn.ParamSyntax + "RowsAffected", 0 }
            };

            try
            {
                bool success = _dbconn.ExecuteStoredProcedure(storedProc, _dbconn.dbTrans, parameters);
                if (success)
                {
                    // Returns 1 or 0 to show success, not the number of rows updated.
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                _dbconn.TransRollback();
                throw;
            }
        }
        /// <summary>
        /// Copies one batch, identified by number, period and cycle, to a new batch number, period
        /// and cycle. Returns 1 on success and 0 on failure.
        /// </summary>
        public int CopyBatchData(string existingBatchNo, string existingPeriod, string existingCycle,
                                             string newBatchNo, string newPeriod, string newCycle,
                                             DbConnect dbConn)
        {
            try
            {
                string storedProc = "dbo.usp_OTDATA_CopyBatch";

                Dictionary<string, object> parameters = new Dictionary<string, object>()
    {
        { dbConn.ParamSyntax + "ExistingBatchNo", existingBatchNo },
        { dbConn.ParamSyntax + "ExistingPeriod", existingPeriod },
        { dbConn.ParamSyntax + "ExistingCycle", existingCycle },
        { dbConn.ParamSyntax + "NewBatchNo", newBatchNo },
        { dbConn.ParamSyntax + "NewPeriod", newPeriod },
        { dbConn.ParamSyntax + "NewCycle", newCycle },
        { dbConn.ParamSyntax + "RowsCopied", 0 }
    };

                bool success = dbConn.ExecuteStoredProcedure(storedProc, dbConn.dbTrans, parameters);

                if (success)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Rolls back the shared transaction and wraps the error with the original as its
                // inner exception.
                dbConn.TransRollback();
                throw new Exception("Error copying batch data: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Renames a batch by updating all records with the existing batch number to the new batch number
        /// </summary>
        /// <param name="existingBatchNo">Current batch number</param>
        /// <param name="period">Period for the batch</param>
        /// <param name="cycle">Cycle for the batch</param>
        /// <param name="newBatchNo">New batch number</param>
        /// <param name="dbConn">Database connection</param>
        /// <returns>1 if successful, 0 if failed</returns>
        public int RenameBatchData(string existingBatchNo, string period, string cycle,
                                           string newBatchNo, DbConnect dbConn)
        {
            try
            {
                string storedProc = "dbo.usp_OTDATA_RenameBatch";

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { dbConn.ParamSyntax + "ExistingBatchNo", existingBatchNo },
                    { dbConn.ParamSyntax + "ExistingPeriod", period },
                    { dbConn.ParamSyntax + "ExistingCycle", cycle },
                    { dbConn.ParamSyntax + "NewBatchNo", newBatchNo },
                    { dbConn.ParamSyntax + "RowsAffected", 0 }
                };

                // Only the batch number changes. The period and cycle identify which rows are
                // renamed.
                bool success = dbConn.ExecuteStoredProcedure(storedProc, dbConn.dbTrans, parameters);

                if (success)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Rolls back the shared transaction and wraps the error with the original as its
                // inner exception.
                dbConn.TransRollback();
                throw new Exception("Error renaming batch: " + ex.Message, ex);
            }
        }
    }
}
