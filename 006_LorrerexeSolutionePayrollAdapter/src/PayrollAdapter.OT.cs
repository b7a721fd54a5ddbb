// The overtime (OT) members of PayrollAdapter that only the ePayroll web application's copy (019 src/Adapter/
// PayrollAdapter.12.cs, .13.cs, .14.cs, .15.cs) held: OT data entry and batches, OT setup, the SolraLor OT data
// and the OT transfer to pay; joined here so that one PayrollAdapter serves the OT pages; that copy stays out of the 019 build.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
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

        public OTDATA GetOTDataByByID(int id, DbConnect _dbconn)
        {
            DataTable dt = new DataTable();
            string storedProcedure = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "GETBYID" },
                { $"{_dbconn.ParamSyntax}ID", id }
            };
            if (!_dbconn.ExecuteStoredProcedure(storedProcedure, ref dt, parameters))
            {
                throw new Exception("Failed to retrieve OTDATA: " + _dbconn.ErrMsg);
            }

            if (dt.Rows.Count == 0) return null;
            DataRow dr = dt.Rows[0];
            OTDATA obj = new OTDATA();
            {
                obj.ID = Convert.ToInt32(dr["ID"]);
                obj.EMP_NO = dr["EMP_NO"].ToString();
                obj.PERIOD = dr["PERIOD"].ToString();
                obj.CYCLE = dr["CYCLE"] as string;
                obj.START_DATE = dr["START_DATE"] as DateTime?;
                obj.END_DATE = dr["END_DATE"] as DateTime?;
                obj.TIMEIN = dr["TIMEIN"] as TimeSpan?;
                obj.TIMEOUT = dr["TIMEOUT"] as TimeSpan?;
                obj.DEPT = dr["DEPT"] as string;
                obj.SECTION = dr["SECTION"] as string;
                obj.FIX1_FREQ = Convert.ToDecimal(dr["FIX1_FREQ"]);
                obj.FIX2_FREQ = dr["FIX2_FREQ"] as decimal?;
                obj.FIX3_FREQ = dr["FIX3_FREQ"] as decimal?;
                obj.FIX4_FREQ = dr["FIX4_FREQ"] as decimal?;
                obj.FIX5_FREQ = dr["FIX5_FREQ"] as decimal?;
                obj.FIX6_FREQ = dr["FIX6_FREQ"] as decimal?;
                obj.FIX7_FREQ = dr["FIX7_FREQ"] as decimal?;
                obj.FIX8_FREQ = dr["FIX8_FREQ"] as decimal?;
                obj.FIX9_FREQ = dr["FIX9_FREQ"] as decimal?;
                obj.FIX10_FREQ = dr["FIX10_FREQ"] as decimal?;
                obj.REMARK = dr["REMARK"] as string;
            }
            return obj;
        }

        public List<OTDATA> GetOTDataByPeriod(DbConnect _dbconn, string BatchNo, string period, string Cycle, string queryString = "")
        {
            DataTable dt = new DataTable();
            string storedProcedure = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "GETBYPERIOD" },
                { $"{_dbconn.ParamSyntax}PERIOD", period },
                { $"{_dbconn.ParamSyntax}BatchNo", BatchNo },
                { $"{_dbconn.ParamSyntax}Cycle", Cycle },
                { "@QueryString", queryString ?? string.Empty }
            };
            if (!_dbconn.ExecuteStoredProcedure(storedProcedure, ref dt, parameters))
            {
                throw new Exception("Failed to retrieve OTDATA: " + _dbconn.ErrMsg);
            }
            return dt.AsEnumerable().Select(row => new OTDATA
            {
                ID = Convert.ToInt32(row["ID"]),
                EMP_NO = row["EMP_NO"].ToString().Trim(),
                EMP_NAME = row["EMP_NAME"].ToString().Trim(),
                PERIOD = row["PERIOD"].ToString(),
                CYCLE = row["CYCLE"] as string,
                START_DATE = row["START_DATE"] as DateTime?,
                END_DATE = row["END_DATE"] as DateTime?,
                TIMEIN = row["TIMEIN"] as TimeSpan?,
                TIMEOUT = row["TIMEOUT"] as TimeSpan?,
                DEPT = row["DEPT"] as string,
                SECTION = row["SECTION"] as string,
                TOTAL_FREQ = (row["FIX1_FREQ"] as decimal? ?? 0)
                    + (row["FIX2_FREQ"] as decimal? ?? 0)
                    + (row["FIX3_FREQ"] as decimal? ?? 0)
                    + (row["FIX4_FREQ"] as decimal? ?? 0)
                    + (row["FIX5_FREQ"] as decimal? ?? 0)
                    + (row["FIX6_FREQ"] as decimal? ?? 0)
                    + (row["FIX7_FREQ"] as decimal? ?? 0),

                TOTAL_RATE = (row["OT1"] as decimal? ?? 0)
                    + (row["OT2"] as decimal? ?? 0)
                    + (row["OT3"] as decimal? ?? 0)
                    + (row["OT4"] as decimal? ?? 0)
                    + (row["OT5"] as decimal? ?? 0)
                    + (row["OT6"] as decimal? ?? 0)
                    + (row["OT7"] as decimal? ?? 0)
                    + (row["NORMAL"] as decimal? ?? 0),
                REMARK = row["REMARK"] as string,
                OT_RATE_ALL = row["OT1"].ToString() + "|" +
                    row["OT2"].ToString() + "|" +
                    row["OT3"].ToString() + "|" +
                    row["OT4"].ToString() + "|" +
                    row["OT5"].ToString() + "|" +
                    row["OT6"].ToString() + "|" +
                    row["OT7"].ToString() + "|" +
                    row["NORMAL"].ToString(),
                OT_FREQ_ALL = row["FIX1_FREQ"].ToString() + "|" +
                    row["FIX2_FREQ"].ToString() + "|" +
                    row["FIX3_FREQ"].ToString() + "|" +
                    row["FIX4_FREQ"].ToString() + "|" +
                    row["FIX5_FREQ"].ToString() + "|" +
                    row["FIX6_FREQ"].ToString() + "|" +
                    row["FIX7_FREQ"].ToString()
            }).ToList();

        }

        public List<OTDATA> GetEmployeeHoursSummary(DbConnect _dbconn, string BatchNo, string period, string Cycle, string queryString = "")
        {
            DataTable dt = new DataTable();
            string storedProcedure = "dbo.usp_OTDATA_GetEmployeeHoursSummary";

            var parameters = new Dictionary<string, object>
            {
             
                { $"{_dbconn.ParamSyntax}Period", period },
                { $"{_dbconn.ParamSyntax}BatchNo", BatchNo },
                { $"{_dbconn.ParamSyntax}Cycle", Cycle },
                { "@QueryString", queryString ?? string.Empty }
            };

            if (!_dbconn.ExecuteStoredProcedure(storedProcedure, ref dt, parameters))
            {
                throw new Exception("Failed to retrieve OTDATA: " + _dbconn.ErrMsg);
            }
           

            return dt.AsEnumerable().Select(row => new OTDATA
            {
                EMP_NO = row["EMP_NO"].ToString().Trim(),
                EMP_NAME = row["EMP_NAME"].ToString().Trim(),
                FIX1_FREQ = Convert.ToDecimal(row["FIX1_FREQ"]),
                FIX2_FREQ = Convert.ToDecimal(row["FIX2_FREQ"]),
                FIX3_FREQ = Convert.ToDecimal(row["FIX3_FREQ"]),
                FIX4_FREQ = Convert.ToDecimal(row["FIX4_FREQ"]),
                FIX5_FREQ = Convert.ToDecimal(row["FIX5_FREQ"]),
                FIX6_FREQ = Convert.ToDecimal(row["FIX6_FREQ"]),
                FIX7_FREQ = Convert.ToDecimal(row["FIX7_FREQ"]),
                TOTAL_FREQ = row["TOTAL_FREQ"] as decimal? ?? 0,
            }).ToList();
        }

        public DataTable ProcessOTTransfer(DbConnect DbConn,System.Data.DataTable dt, string Period, string Cycle, string UserId, string QueryString)
        {
            string sqlcmd = "DELETE FROM TABLE_REF " +
                            " WHERE TABLE_REF.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + QueryString + ")";

            bool rtnCode = DbConn.ExecuteNonQuery(sqlcmd, false);
            if (rtnCode == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return null;
            }


            System.Data.DataTable dt_OTPeriod = new System.Data.DataTable();
            sqlcmd = " SELECT " +
            "     EMPLOYEE.EMP_NO AS EmpNo, " +
            "     EMPLOYEE.EMP_NAME AS EmpName, " +
            "     ISNULL(o.NORMAL, 0) AS Hours, " +
            "     ISNULL(o.OT1, 0) AS FixOT1, " +
            "     ISNULL(o.OT2, 0) AS FixOT2, " +
            "     ISNULL(o.OT3, 0) AS FixOT3, " +
            "     ISNULL(o.OT4, 0) AS FixOT4, " +
            "     ISNULL(o.OT5, 0) AS FixOT5, " +
            "     ISNULL(o.OT6, 0) AS FixOT6, " +
            "     ISNULL(o.OT7, 0) AS FixOT7 " +
            " FROM " +
            "     EMPLOYEE " +
            " INNER JOIN " +
            "     OTPERIOD o ON EMPLOYEE.EMP_NO = o.EMPCODE AND o.PERIOD = @Period " +
            " WHERE " +
            $"EMPLOYEE.EMP_NO <> ''{QueryString}";
            Dictionary<string, object> param = new Dictionary<string, object>() { { "@Period", Period } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt_OTPeriod, param))
            {
                throw new Exception("Failed to retrieve OTPERIOD: " + DbConn.ErrMsg);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow roww in dt.Rows)
                {
                    System.Data.DataTable dtOT = new System.Data.DataTable();
                    sqlcmd = "SELECT " +
                            "     EMPLOYEE.EMP_NO, " +
                            "     SUM(ISNULL(FIX1_FREQ, 0)) AS F1, " +
                            "     SUM(ISNULL(FIX2_FREQ, 0)) AS F2, " +
                            "     SUM(ISNULL(FIX3_FREQ, 0)) AS F3, " +
                            "     SUM(ISNULL(FIX4_FREQ, 0)) AS F4, " +
                            "     SUM(ISNULL(FIX5_FREQ, 0)) AS F5, " +
                            "     SUM(ISNULL(FIX6_FREQ, 0)) AS F6, " +
                            "     SUM(ISNULL(FIX7_FREQ, 0)) AS F7 " +
                            " FROM " +
                            "     OTDATA,EMPLOYEE " +
                            " WHERE " +
                            "     BATCHNO = @BatchNo " +
                            "     AND PERIOD = @PERIOD " +
                            "     AND CYCLE = @Cycle " +
                            "     AND OTDATA.EMP_NO=EMPLOYEE.EMP_NO\r\n     AND EMPLOYEE.EMP_NO<> '' " + QueryString + "\r\n GROUP BY \r\n     EMPLOYEE.EMP_NO ";

                    param = new Dictionary<string, object>() { { DbConn.ParamSyntax + "PERIOD", Period }, { DbConn.ParamSyntax + "BatchNo", roww["BATCHNO"].ToString().Trim() }, { DbConn.ParamSyntax + "Cycle", Cycle } };
                    if (!DbConn.FillTable(sqlcmd, false, ref dtOT, param))
                    {
                        throw new Exception("Failed to retrieve OTDATA: " + DbConn.ErrMsg);
                    }
                    if (dtOT != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtOT.Rows)
                        {
                            TableRef obj = new TableRef();
                            row["EMP_NO"] = row["EMP_NO"].ToString().Trim();
                            DataRow[] colFilter = dt_OTPeriod.Select("EMPNO='" + row["EMP_NO"].ToString().Trim() + "'");
                            if (colFilter != null && colFilter.Length > 0)
                            {
                                decimal nHrsWorked = Convert.ToDecimal(colFilter[0]["HOURS"]);
                                for (int i = 1; i <= 7; i++)
                                {
                                    
                                    decimal sfreq = Convert.ToDecimal(row["F" + i.ToString()]);
                                    if (i == 1 && nHrsWorked > 0)
                                    {
                                     
                                        sfreq = sfreq - nHrsWorked;
                                    }
                                    obj.Frequency = Convert.ToDouble(sfreq);
                                    obj.Field = "FIXOT" + i.ToString();
                                    obj.Rate = Convert.ToDouble(colFilter[0][obj.Field]);
                                    obj.ValueEE = (obj.Rate * obj.Frequency);
                                    if (obj.ValueEE == 0)
                                    {
                                        continue;
                                    }
                                    obj.UserID = UserId;
                                    obj.Employee.No = row["EMP_NO"].ToString();
                                    obj.Period.Value = Period;
                                    obj.Cycle = Cycle;
                                    obj.CurrCode = "SGD";
                                    obj.RateType = "";
                                    obj.TempType = "ALLOWANCE";
                                    obj.DocName = "OTTRANSFER";
                                    InsertTable(DbConn, obj, Convert.ToDouble(nHrsWorked));
                                }
                            }
                        }
                    }
                }
            }

            return dt;
        }

        public DataTable GetDataForOTEntryReport(DbConnect DbConn, string Period, string Cycle, string BatchNo, string QueryString)
        {
            DataTable dt = new DataTable();
            string sqlcmd = " SELECT " +
            "     EMPLOYEE.[EMP_NO],  " +
            "     EMPLOYEE.[EMP_NAME], " +
            " 	(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = o.DEPT) DEPARTMENT_CODE_DESC, " +
            " 	(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'SEC' AND CODE = o.SECTION) SECTION_CODE_DESC, " +
            "     o.[DEPT], " +
            "     o.[SECTION], " +
            "     p.[OT1] as FIXOT1,\r\n     p.[OT2] as FIXOT2,\r\n     p.[OT3] as FIXOT3,\r\n     p.[OT4] as FIXOT4,\r\n     p.[OT5] as FIXOT5,\r\n     p.[OT6] as FIXOT6,\r\n     p.[OT7] as FIXOT7,\r\n     p.[OT8] as FIXOT8,\r\n " +
            " \tp.[NORMAL] AS NORMAL_HOUR,\r\n     CASE \r\n     WHEN ISNULL(p.[NORMAL], 0) > 0 AND SUM(ISNULL(o.[FIX1_FREQ], 0))> ISNULL(p.[NORMAL], 0)\r\n     THEN SUM(ISNULL(o.[FIX1_FREQ], 0)) -ISNULL(p.[NORMAL], 0) \r\n     ELSE 0 \r\n     END AS CAL_FREQ1, \r\n " +
            "     SUM(ISNULL(o.[FIX1_FREQ], 0)) AS FREQ1,\r\n     SUM(ISNULL(o.[FIX2_FREQ], 0)) AS FREQ2,\r\n     SUM(ISNULL(o.[FIX3_FREQ], 0)) AS FREQ3,\r\n     SUM(ISNULL(o.[FIX4_FREQ], 0)) AS FREQ4,\r\n    SUM(ISNULL(o.[FIX5_FREQ], 0)) AS FREQ5,\r\n     SUM(ISNULL(o.[FIX6_FREQ], 0)) AS FREQ6,\r\n     SUM(ISNULL(o.[FIX7_FREQ], 0)) AS FREQ7,\r\n     SUM(ISNULL(o.[FIX8_FREQ], 0)) AS FREQ8\r\n " +
            " FROM " +
            "     EMPLOYEE " +
            " LEFT JOIN " +
            "     OTPERIOD p ON p.[EMPCODE] = EMPLOYEE.[EMP_NO] " +
            "     AND p.PERIOD = @Period " + "     AND EMPLOYEE.EMP_NO <> ''" + QueryString + "\r\n " +
            " INNER JOIN " +
            $"     OTDATA o ON o.[EMP_NO] = EMPLOYEE.[EMP_NO]{Environment.NewLine}     " +
            "     AND o.[PERIOD] = p.[PERIOD] " +
            "     AND o.BATCHNO = @BatchNo\r\n " + $"     AND o.CYCLE = @Cycle {Environment.NewLine} GROUP BY " +
            $"     EMPLOYEE.[EMP_NO], { Environment.NewLine}     EMPLOYEE.[EMP_NAME], " +
                $" {Environment.NewLine}     p.[NORMAL], " +
                $" {Environment.NewLine}     p.[OT1],\r\n     p.[OT2],\r\n     p.[OT3],\r\n     p.[OT4],\r\n     p.[OT5],\r\n     p.[OT6],\r\n     p.[OT7],\r\n     p.[OT8], { Environment.NewLine}     o.[DEPT]," +
                $" {Environment.NewLine}     o.[SECTION]";

            Dictionary<string, object> param1 = new Dictionary<string, object>() { { "@Period", Period }, { "@BatchNo", BatchNo }, { "@Cycle", Cycle } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param1))
            {
                throw new System.Exception("Failed : " + DbConn.ErrMsg);
            }
            return dt;
        }

        /// <summary>
        /// Returns the raw rows of the current setup for the given year, unlike GetCurrentOTSetup,
        /// which maps only the first row.
        /// </summary>
        public DataTable GetCurrentOTSetupDataTabe(DbConnect dbconn, int year)
        {

            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetCurrent]";
            var paramsOT = new Dictionary<string, object>
       {
            { dbconn.ParamSyntax + "Year", year }
        };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup: " + dbconn.ErrMsg);
            }

            return result;
        }

        /// <summary>
        /// Returns null when no setup exists for the year. Only the first row is used if the
        /// procedure returns several.
        /// </summary>
        public OTSetupData GetCurrentOTSetup(DbConnect dbconn, int year)
        {
            OTSetupData otSetup = null;
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetCurrent]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Year", year }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);


            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup: " + dbconn.ErrMsg);
            }

            if (result.Rows.Count > 0)
            {
                DataRow dr = result.Rows[0];
                otSetup = MapDataRowToOTSetup(dr);
            }

            return otSetup;
        }

        public OTSetupData GetOTSetupByID(int otSetupID, int year, DbConnect dbconn)
        {
            OTSetupData otSetup = null;
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetByID]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "OTSETUP_ID", otSetupID },
        { dbconn.ParamSyntax + "Year", year }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup: " + dbconn.ErrMsg);
            }

            if (result.Rows.Count > 0)
            {
                DataRow dr = result.Rows[0];
                otSetup = MapDataRowToOTSetup(dr);
            }

            return otSetup;
        }

        public List<OTSetupData> GetAllOTSetup(int year, DbConnect dbconn)
        {
            List<OTSetupData> otSetups = new List<OTSetupData>();
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetAll]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Year", year }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT,ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup list: " + dbconn.ErrMsg);
            }

            foreach (DataRow dr in result.Rows)
            {
                otSetups.Add(MapDataRowToOTSetup(dr));
            }

            return otSetups;
        }

        /// <summary>
        /// Returns 1 on success and -1 when the call reports failure; the new ID is not returned.
        /// It runs on the caller's transaction, and on an exception that transaction is rolled back
        /// before rethrowing, so the caller must not commit or roll it back again.
        /// </summary>
        public int UpsertOTSetup(OTSetupData otSetup, DbConnect dbconn)
        {
            const string sqlQuery = @"[dbo].[sp_OTSETUP_Upsert]";

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                  { dbconn.ParamSyntax + "OTSETUP_ID", otSetup.OTSETUP_ID > 0 ? (object)otSetup.OTSETUP_ID : DBNull.Value },
                { dbconn.ParamSyntax + "FIX1", !string.IsNullOrEmpty(otSetup.FIX1) ? otSetup.FIX1 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE1", otSetup.RATE1 },
                { dbconn.ParamSyntax + "FIX2", !string.IsNullOrEmpty(otSetup.FIX2) ? otSetup.FIX2 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE2", otSetup.RATE2 },
                { dbconn.ParamSyntax + "FIX3", !string.IsNullOrEmpty(otSetup.FIX3) ? otSetup.FIX3 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE3", otSetup.RATE3 },
                { dbconn.ParamSyntax + "FIX4", !string.IsNullOrEmpty(otSetup.FIX4) ? otSetup.FIX4 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE4", otSetup.RATE4 },
                { dbconn.ParamSyntax + "FIX5", !string.IsNullOrEmpty(otSetup.FIX5) ? otSetup.FIX5 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE5", otSetup.RATE5 },
                { dbconn.ParamSyntax + "SPLIT", otSetup.SPLIT },
                { dbconn.ParamSyntax + "CASH", otSetup.CASH },
                { dbconn.ParamSyntax + "MIDNIGHT", otSetup.MIDNIGHT },
                { dbconn.ParamSyntax + "FIX6", !string.IsNullOrEmpty(otSetup.FIX6) ? otSetup.FIX6 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE6", otSetup.RATE6 },
                { dbconn.ParamSyntax + "FIX7", !string.IsNullOrEmpty(otSetup.FIX7) ? otSetup.FIX7 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE7", otSetup.RATE7 },
                { dbconn.ParamSyntax + "FIX8", !string.IsNullOrEmpty(otSetup.FIX8) ? otSetup.FIX8 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE8", otSetup.RATE8 },
                { dbconn.ParamSyntax + "FIX9", !string.IsNullOrEmpty(otSetup.FIX9) ? otSetup.FIX9 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE9", otSetup.RATE9 },
                { dbconn.ParamSyntax + "FIX10", !string.IsNullOrEmpty(otSetup.FIX10) ? otSetup.FIX10 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE10", otSetup.RATE10 },
                { dbconn.ParamSyntax + "ModifiedBy", otSetup.ModifiedBy }
            };

            try
            {

                if (dbconn.ExecuteStoredProcedure((sqlQuery), dbconn.dbTrans,parameters))
                {
                    return 1;
                }

                return -1;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }

        /// <summary>
        /// NULL codes and descriptions map to empty strings and NULL numbers map to 0, so callers
        /// cannot tell a NULL from an empty or zero value. The audit and IsActive columns are
        /// converted without NULL checks and throw if they are NULL.
        /// </summary>
        private OTSetupData MapDataRowToOTSetup(DataRow dr)
        {
            return new OTSetupData
            {
                OTSETUP_ID = Convert.ToInt32(dr["OTSETUP_ID"]),
                FIX1 = dr["FIX1"] != DBNull.Value ? dr["FIX1"].ToString().Trim() : string.Empty,
                RATE1 = dr["RATE1"] != DBNull.Value ? Convert.ToDecimal(dr["RATE1"]) : 0,
                FIX1_DESC = dr["FIX1_DESC"] != DBNull.Value ? dr["FIX1_DESC"].ToString().Trim() : string.Empty,
                FIX2 = dr["FIX2"] != DBNull.Value ? dr["FIX2"].ToString().Trim() : string.Empty,
                RATE2 = dr["RATE2"] != DBNull.Value ? Convert.ToDecimal(dr["RATE2"]) : 0,
                FIX2_DESC = dr["FIX2_DESC"] != DBNull.Value ? dr["FIX2_DESC"].ToString().Trim() : string.Empty,
                FIX3 = dr["FIX3"] != DBNull.Value ? dr["FIX3"].ToString().Trim() : string.Empty,
                RATE3 = dr["RATE3"] != DBNull.Value ? Convert.ToDecimal(dr["RATE3"]) : 0,
                FIX3_DESC = dr["FIX3_DESC"] != DBNull.Value ? dr["FIX3_DESC"].ToString().Trim() : string.Empty,
                FIX4 = dr["FIX4"] != DBNull.Value ? dr["FIX4"].ToString().Trim() : string.Empty,
                RATE4 = dr["RATE4"] != DBNull.Value ? Convert.ToDecimal(dr["RATE4"]) : 0,
                FIX4_DESC = dr["FIX4_DESC"] != DBNull.Value ? dr["FIX4_DESC"].ToString().Trim() : string.Empty,
                FIX5 = dr["FIX5"] != DBNull.Value ? dr["FIX5"].ToString().Trim() : string.Empty,
                RATE5 = dr["RATE5"] != DBNull.Value ? Convert.ToDecimal(dr["RATE5"]) : 0,
                FIX5_DESC = dr["FIX5_DESC"] != DBNull.Value ? dr["FIX5_DESC"].ToString().Trim() : string.Empty,
                SPLIT = dr["SPLIT"] != DBNull.Value ? Convert.ToDecimal(dr["SPLIT"]) : 0,
                CASH = dr["CASH"] != DBNull.Value ? Convert.ToDecimal(dr["CASH"]) : 0,
                MIDNIGHT = dr["MIDNIGHT"] != DBNull.Value ? Convert.ToDecimal(dr["MIDNIGHT"]) : 0,
                FIX6 = dr["FIX6"] != DBNull.Value ? dr["FIX6"].ToString().Trim() : string.Empty,
                RATE6 = dr["RATE6"] != DBNull.Value ? Convert.ToDecimal(dr["RATE6"]) : 0,
                FIX6_DESC = dr["FIX6_DESC"] != DBNull.Value ? dr["FIX6_DESC"].ToString().Trim() : string.Empty,
                FIX7 = dr["FIX7"] != DBNull.Value ? dr["FIX7"].ToString().Trim() : string.Empty,
                RATE7 = dr["RATE7"] != DBNull.Value ? Convert.ToDecimal(dr["RATE7"]) : 0,
                FIX7_DESC = dr["FIX7_DESC"] != DBNull.Value ? dr["FIX7_DESC"].ToString().Trim() : string.Empty,
                FIX8 = dr["FIX8"] != DBNull.Value ? dr["FIX8"].ToString().Trim() : string.Empty,
                RATE8 = dr["RATE8"] != DBNull.Value ? Convert.ToDecimal(dr["RATE8"]) : 0,
                FIX8_DESC = dr["FIX8_DESC"] != DBNull.Value ? dr["FIX8_DESC"].ToString().Trim() : string.Empty,
                FIX9 = dr["FIX9"] != DBNull.Value ? dr["FIX9"].ToString().Trim() : string.Empty,
                RATE9 = dr["RATE9"] != DBNull.Value ? Convert.ToDecimal(dr["RATE9"]) : 0,
                FIX9_DESC = dr["FIX9_DESC"] != DBNull.Value ? dr["FIX9_DESC"].ToString().Trim() : string.Empty,
                FIX10 = dr["FIX10"] != DBNull.Value ? dr["FIX10"].ToString().Trim() : string.Empty,
                RATE10 = dr["RATE10"] != DBNull.Value ? Convert.ToDecimal(dr["RATE10"]) : 0,
                FIX10_DESC = dr["FIX10_DESC"] != DBNull.Value ? dr["FIX10_DESC"].ToString().Trim() : string.Empty,
                IsActive = Convert.ToBoolean(dr["IsActive"]),
                CreatedBy = dr["CreatedBy"].ToString().Trim(),
                CreatedDate = Convert.ToDateTime(dr["CreatedDate"]),
                ModifiedBy = dr["ModifiedBy"].ToString().Trim(),
                ModifiedDate = Convert.ToDateTime(dr["ModifiedDate"])
            };
        }

/// <summary>
/// Returns the NewID value read back from the parameters, or -1 on failure. The OTAMT amounts are
/// always sent as 0 from here. The user ID sent is ModifiedBy when updating and CreatedBy when
/// inserting.
/// </summary>
public int UpsertOTData(OTDataModel otData, DbConnect dbconn)
{
    const string sqlQuery = @"[dbo].[usp_OT_OTDATA_CRUD]";

    Dictionary<string, object> parameters = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "UPSERT" },
        { dbconn.ParamSyntax + "ID", (otData.ID > 0) ? otData.ID : (object)DBNull.Value },
        { dbconn.ParamSyntax + "EMP_NO", otData.EMP_NO },
        { dbconn.ParamSyntax + "PERIOD", otData.PERIOD },
        { dbconn.ParamSyntax + "DATE", otData.DATE.HasValue ? otData.DATE.Value : (object)DBNull.Value },
        { dbconn.ParamSyntax + "DEPT", !string.IsNullOrEmpty(otData.DEPT) ? otData.DEPT : (object)DBNull.Value },
        { dbconn.ParamSyntax + "SECT", !string.IsNullOrEmpty(otData.SECT) ? otData.SECT : (object)DBNull.Value },
        { dbconn.ParamSyntax + "OT10_O_C", otData.OT10_O_C },
        { dbconn.ParamSyntax + "OT10_O_L", otData.OT10_O_L },
        { dbconn.ParamSyntax + "OT15_O_C", otData.OT15_O_C },
        { dbconn.ParamSyntax + "OT15_O_L", otData.OT15_O_L },
        { dbconn.ParamSyntax + "OT20_O_C", otData.OT20_O_C },
        { dbconn.ParamSyntax + "OT20_O_L", otData.OT20_O_L },
        { dbconn.ParamSyntax + "OT10_A_C", otData.OT10_A_C },
        { dbconn.ParamSyntax + "OT10_A_L", otData.OT10_A_L },
        { dbconn.ParamSyntax + "OT15_A_C", otData.OT15_A_C },
        { dbconn.ParamSyntax + "OT15_A_L", otData.OT15_A_L },
        { dbconn.ParamSyntax + "OT20_A_C", otData.OT20_A_C },
        { dbconn.ParamSyntax + "OT20_A_L", otData.OT20_A_L },
        { dbconn.ParamSyntax + "OTAMT1", 0 },
        { dbconn.ParamSyntax + "OTAMT2", 0 },
        { dbconn.ParamSyntax + "OTAMT3", 0 },
        { dbconn.ParamSyntax + "OTAMT4", 0 },
        { dbconn.ParamSyntax + "OTAMT5", 0 },
        { dbconn.ParamSyntax + "OTAMT6", 0 },
        { dbconn.ParamSyntax + "OTAMT7", 0 },
        { dbconn.ParamSyntax + "OTAMT8", 0 },
        { dbconn.ParamSyntax + "FIX1", otData.FIX1_FREQ },
        { dbconn.ParamSyntax + "FIX2", otData.FIX2_FREQ },
        { dbconn.ParamSyntax + "FIX3", otData.FIX3_FREQ },
        { dbconn.ParamSyntax + "FIX4", otData.FIX4_FREQ },
        { dbconn.ParamSyntax + "FIX5", otData.FIX5_FREQ },
        { dbconn.ParamSyntax + "FIX6", otData.FIX6_FREQ },
        { dbconn.ParamSyntax + "FIX7", otData.FIX7_FREQ },
        { dbconn.ParamSyntax + "FIX8", otData.FIX8_FREQ },
        { dbconn.ParamSyntax + "FIX9", otData.FIX9_FREQ },
        { dbconn.ParamSyntax + "FIX10", otData.FIX10_FREQ },
        { dbconn.ParamSyntax + "NORAMT", otData.NORAMT },
        { dbconn.ParamSyntax + "UserID", otData.ID > 0 ? otData.ModifiedBy : otData.CreatedBy },
        { dbconn.ParamSyntax + "NewID", 0 },
        { dbconn.ParamSyntax + "RowsAffected", 0 }
    };

    try
    {
        if (dbconn.ExecuteStoredProcedure(sqlQuery, dbconn.dbTrans, parameters))
        {
            return Convert.ToInt32(parameters[dbconn.ParamSyntax + "NewID"]);
        }

        return -1;
    }
    catch (Exception ex)
    {
        dbconn.TransRollback();
        throw ex;
    }
}

        public OTDataModel GetOTDataByID(int id, DbConnect dbconn)
        {
            OTDataModel otData = null;
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[usp_OT_OTDATA_CRUD]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "GETBYID" },
        { dbconn.ParamSyntax + "ID", id }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Data: " + dbconn.ErrMsg);
            }

            if (result.Rows.Count > 0)
            {
                otData = MapDataRowToOTData(result.Rows[0]);
            }

            return otData;
        }

        public List<OTDataModel> GetOTDataByEmpNoPeriod(string empNo, string period, DbConnect dbconn)
        {
            List<OTDataModel> otDataList = new List<OTDataModel>();
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[usp_OT_OTDATA_CRUD]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "GETBYEMPNOPERIOD" },
        { dbconn.ParamSyntax + "EMP_NO", empNo },
        { dbconn.ParamSyntax + "PERIOD", period }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Data: " + dbconn.ErrMsg);
            }

            foreach (DataRow dr in result.Rows)
            {
                otDataList.Add(MapDataRowToOTData(dr));
            }

            return otDataList;
        }

/// <summary>
/// An empty queryString is sent as NULL, so the procedure receives no extra filter.
/// </summary>
public List<OTDataModel> GetOTDataByPeriodSolraLor(string period, string Cycle, string queryString, DbConnect dbconn)
{
    List<OTDataModel> otDataList = new List<OTDataModel>();
    DataTable result = new DataTable();

    string strSQLOT = "[dbo].[usp_OT_OTDATA_CRUD]";
    var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "GETBYPERIOD" },
        { dbconn.ParamSyntax + "PERIOD", period },
        { dbconn.ParamSyntax + "CYCLE", Cycle },
        { dbconn.ParamSyntax + "QueryString", !string.IsNullOrEmpty(queryString) ? queryString : (object)DBNull.Value }
    };

    var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

    if (!resultOT)
    {
        throw new Exception("Failed to retrieve OT Data: " + dbconn.ErrMsg);
    }

    foreach (DataRow dr in result.Rows)
    {
        otDataList.Add(MapDataRowToOTData(dr));
    }

    return otDataList;
}

        public int BatchInsertOTDataSolraLor(List<OTDataModel> otDataList, string userId, Lorrerex.DbUtil.DbConnect dbconn)
        {
            if (otDataList == null || otDataList.Count == 0)
                return 0;

            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("CYCLE", typeof(string));
            dt.Columns.Add("DATE", typeof(DateTime));
            dt.Columns.Add("DEPT", typeof(string));
            dt.Columns.Add("SECT", typeof(string));
            dt.Columns.Add("OT10_O_C", typeof(decimal));
            dt.Columns.Add("OT10_O_L", typeof(decimal));
            dt.Columns.Add("OT15_O_C", typeof(decimal));
            dt.Columns.Add("OT15_O_L", typeof(decimal));
            dt.Columns.Add("OT20_O_C", typeof(decimal));
            dt.Columns.Add("OT20_O_L", typeof(decimal));
            dt.Columns.Add("OT10_A_C", typeof(decimal));
            dt.Columns.Add("OT10_A_L", typeof(decimal));
            dt.Columns.Add("OT15_A_C", typeof(decimal));
            dt.Columns.Add("OT15_A_L", typeof(decimal));
            dt.Columns.Add("OT20_A_C", typeof(decimal));
            dt.Columns.Add("OT20_A_L", typeof(decimal));
            dt.Columns.Add("OTAMT1", typeof(decimal));
            dt.Columns.Add("OTAMT2", typeof(decimal));
            dt.Columns.Add("OTAMT3", typeof(decimal));
            dt.Columns.Add("OTAMT4", typeof(decimal));
            dt.Columns.Add("OTAMT5", typeof(decimal));
            dt.Columns.Add("OTAMT6", typeof(decimal));
            dt.Columns.Add("OTAMT7", typeof(decimal));
            dt.Columns.Add("OTAMT8", typeof(decimal));
            dt.Columns.Add("FIX1", typeof(decimal));
            dt.Columns.Add("FIX2", typeof(decimal));
            dt.Columns.Add("FIX3", typeof(decimal));
            dt.Columns.Add("FIX4", typeof(decimal));
            dt.Columns.Add("FIX5", typeof(decimal));
            dt.Columns.Add("FIX6", typeof(decimal));
            dt.Columns.Add("FIX7", typeof(decimal));
            dt.Columns.Add("FIX8", typeof(decimal));
            dt.Columns.Add("FIX9", typeof(decimal));
            dt.Columns.Add("FIX10", typeof(decimal));            
            dt.Columns.Add("NORAMT", typeof(decimal));
            dt.Columns.Add("REMARK", typeof(string));

            foreach (var ot in otDataList)
            {
                dt.Rows.Add(
                    DBNull.Value,
                    ot.EMP_NO,
                    ot.PERIOD,
                    ot.CYCLE,
                    ot.DATE.HasValue ? (object)ot.DATE.Value : DBNull.Value,
                    ot.DEPT ?? (object)DBNull.Value,
                    ot.SECT ?? (object)DBNull.Value,
                    ot.OT10_O_C,
                    ot.OT10_O_L,
                    ot.OT15_O_C,
                    ot.OT15_O_L,
                    ot.OT20_O_C,
                    ot.OT20_O_L,
                    ot.OT10_A_C,
                    ot.OT10_A_L,
                    ot.OT15_A_C,
                    ot.OT15_A_L,
                    ot.OT20_A_C,
                    ot.OT20_A_L,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    ot.FIX1_FREQ,
                    ot.FIX2_FREQ,
                    ot.FIX3_FREQ,
                    ot.FIX4_FREQ,
                    ot.FIX5_FREQ,
                    ot.FIX6_FREQ,
                    ot.FIX7_FREQ,
                    ot.FIX8_FREQ,
                    ot.FIX9_FREQ,
                    ot.FIX10_FREQ,
                    ot.NORAMT,
                    ot.REMARK
                );
            }

            string sSQLStmt = @"[dbo].[usp_OT_OTDATA_CRUD]";
            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add(dbconn.ParamSyntax + "Action", "BATCHINSERT");
            dcParams.Add(dbconn.ParamSyntax + "OTDataTable", dt);
            dcParams.Add(dbconn.ParamSyntax + "UserID", userId);

            try
            {
                string resultStr = string.Empty;
                string resultParam = "@RowsAffected";
                bool bRes = dbconn.ExecuteStoredProcedure(sSQLStmt, dcParams, dbconn.dbTrans, resultParam, ref  resultStr);
                if (bRes)
                    return Convert.ToInt32(resultStr);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }

        public int BatchUpdateOTDataSolraLor(List<OTDataModel> otDataList, string userId, Lorrerex.DbUtil.DbConnect dbconn)
        {
            if (otDataList == null || otDataList.Count == 0)
                return 0;

            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("CYCLE", typeof(string));
            dt.Columns.Add("DATE", typeof(DateTime));
            dt.Columns.Add("DEPT", typeof(string));
            dt.Columns.Add("SECT", typeof(string));
            dt.Columns.Add("OT10_O_C", typeof(decimal));
            dt.Columns.Add("OT10_O_L", typeof(decimal));
            dt.Columns.Add("OT15_O_C", typeof(decimal));
            dt.Columns.Add("OT15_O_L", typeof(decimal));
            dt.Columns.Add("OT20_O_C", typeof(decimal));
            dt.Columns.Add("OT20_O_L", typeof(decimal));
            dt.Columns.Add("OT10_A_C", typeof(decimal));
            dt.Columns.Add("OT10_A_L", typeof(decimal));
            dt.Columns.Add("OT15_A_C", typeof(decimal));
            dt.Columns.Add("OT15_A_L", typeof(decimal));
            dt.Columns.Add("OT20_A_C", typeof(decimal));
            dt.Columns.Add("OT20_A_L", typeof(decimal));
            dt.Columns.Add("OTAMT1", typeof(decimal));
            dt.Columns.Add("OTAMT2", typeof(decimal));
            dt.Columns.Add("OTAMT3", typeof(decimal));
            dt.Columns.Add("OTAMT4", typeof(decimal));
            dt.Columns.Add("OTAMT5", typeof(decimal));
            dt.Columns.Add("OTAMT6", typeof(decimal));
            dt.Columns.Add("OTAMT7", typeof(decimal));
            dt.Columns.Add("OTAMT8", typeof(decimal));
            dt.Columns.Add("FIX1", typeof(decimal));
            dt.Columns.Add("FIX2", typeof(decimal));
            dt.Columns.Add("FIX3", typeof(decimal));
            dt.Columns.Add("FIX4", typeof(decimal));
            dt.Columns.Add("FIX5", typeof(decimal));
            dt.Columns.Add("FIX6", typeof(decimal));
            dt.Columns.Add("FIX7", typeof(decimal));
            dt.Columns.Add("FIX8", typeof(decimal));
            dt.Columns.Add("FIX9", typeof(decimal));
            dt.Columns.Add("FIX10", typeof(decimal));
            dt.Columns.Add("NORAMT", typeof(decimal));
            dt.Columns.Add("REMARK", typeof(string));

            foreach (var ot in otDataList)
            {
                dt.Rows.Add(
                    ot.ID,
                    ot.EMP_NO,
                    ot.PERIOD,
                    ot.CYCLE,
                    ot.DATE.HasValue ? (object)ot.DATE.Value : DBNull.Value,
                    ot.DEPT ?? (object)DBNull.Value,
                    ot.SECT ?? (object)DBNull.Value,
                    ot.OT10_O_C,
                    ot.OT10_O_L,
                    ot.OT15_O_C,
                    ot.OT15_O_L,
                    ot.OT20_O_C,
                    ot.OT20_O_L,
                    ot.OT10_A_C,
                    ot.OT10_A_L,
                    ot.OT15_A_C,
                    ot.OT15_A_L,
                    ot.OT20_A_C,
                    ot.OT20_A_L,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    0m,
                    ot.FIX1_FREQ,
                    ot.FIX2_FREQ,
                    ot.FIX3_FREQ,
                    ot.FIX4_FREQ,
                    ot.FIX5_FREQ,
                    ot.FIX6_FREQ,
                    ot.FIX7_FREQ,
                    ot.FIX8_FREQ,
                    ot.FIX9_FREQ,
                    ot.FIX10_FREQ,                    
                    ot.NORAMT,
                    ot.REMARK
                );
            }

            string sSQLStmt = @"[dbo].[usp_OT_OTDATA_CRUD]";
            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add(dbconn.ParamSyntax + "Action", "BATCHUPDATE");
            dcParams.Add(dbconn.ParamSyntax + "OTDataTable", dt);
            dcParams.Add(dbconn.ParamSyntax + "UserID", userId);

            try
            {
                string resultStr = string.Empty;
                string resultParam = "@RowsAffected";
                bool bRes = dbconn.ExecuteStoredProcedure(sSQLStmt, dcParams, dbconn.dbTrans, resultParam, ref  resultStr);
                if (bRes)
                    return Convert.ToInt32(resultStr);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }

        public void ProcessOTDataSolraLorTransfer(Lorrerex.DbUtil.DbConnect DbConn,
           string AddOnMethod, double AddOnAmount, string Period, string Cycle, string UserId, string QueryString)
        {
            string sSQLStmt;
            bool bRes;
            sSQLStmt = "DELETE FROM TABLE_REF WHERE TABLE_REF.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + QueryString + ")";
            bRes = DbConn.ExecuteNonQuery(sSQLStmt, false);
            if (!bRes) { sErrMsg = DbConn.ErrMsg; return; }

            var otDataList = GetOTDataByPeriodSolraLor(Period, Cycle, QueryString, DbConn);

            if (otDataList != null && otDataList.Count > 0)
            {
                var otFieldMap = new Dictionary<string, string>
                {
                    { "OT10_O_C", "OT1.0C" }, { "OT10_O_L", "OT1.0L" },
                    { "OT15_O_C", "OT1.5C" }, { "OT15_O_L", "OT1.5L" },
                    { "OT20_O_C", "OT2.0C" }, { "OT20_O_L", "OT2.0L" },
                    { "OT10_A_C", "OT1.0C(A)" }, { "OT10_A_L", "OT1.0L(A)" }, { "OT15_A_C", "OT1.5C(A)" }, { "OT15_A_L", "OT1.5L(A)" }, { "OT20_A_C", "OT2.0C(A)" }, { "OT20_A_L", "OT2.0L(A)" }
                };

                var otProps = typeof(OTDataModel).GetProperties()
                    .Where(p => otFieldMap.ContainsKey(p.Name)).ToList();

                var allProps = typeof(OTDataModel).GetProperties().ToDictionary(p => p.Name);

                foreach (var ot in otDataList)
                {
                   
                    foreach (var prop in otProps)
                    {
                        decimal value = (decimal)prop.GetValue(ot);
                        if (value > 0)
                        {
                            var esTable = new Lorrerex.eSolution.ePayroll.BO.TableRef
                            {
                                #region TableRef
                                Frequency = Convert.ToDouble(value),
                                Field = otFieldMap[prop.Name],
                                Rate = 0,
                                ValueEE = Convert.ToDouble(value),
                                UserID = UserId,
                                Employee = { No = ot.EMP_NO },
                                Period = { Value = Period },
                                Cycle = Cycle,
                                CurrCode = "SGD",
                                TempType = "OVERTIME",
                                DocName = AddOnMethod + "$-OTTRANSFER"
                                #endregion
                            };
                            if (esTable.ValueEE > 0)
                                InsertTable(DbConn, esTable, 0.0);
                        }
                    }

                    // Fixed Allowances (FIX1 ~ FIX10)  
                    for (int i = 1; i <= 10; i++)
                    {
                        var freqProp = allProps[$"FIX{i}_FREQ"];
                        var codeProp = allProps[$"FIX{i}_CODE"];
                        var rateProp = allProps[$"FIX{i}_RATE"];
                        decimal freqValue = (decimal)freqProp.GetValue(ot);
                        string codeValue = (string)codeProp.GetValue(ot);
                        decimal rateValue = (decimal)rateProp.GetValue(ot);

                        if (freqValue * rateValue > 0 && !string.IsNullOrWhiteSpace(codeValue))
                        {
                            var esTable = new Lorrerex.eSolution.ePayroll.BO.TableRef
                            {
                                #region TableRef
                                Frequency = Convert.ToDouble(freqValue),
                                Field = codeValue,
                                Rate = Convert.ToDouble(rateValue),
                                ValueEE = Convert.ToDouble(freqValue * rateValue),
                                UserID = UserId,
                                Employee = { No = ot.EMP_NO },
                                Period = { Value = Period },
                                Cycle = Cycle,
                                CurrCode = "SGD",
                                TempType = "ALLOWANCE",
                                DocName = "OTTRANSFER"
                                #endregion
                            };
                            
                            if (esTable.ValueEE > 0)
                                InsertTable(DbConn, esTable, 0.0);
                        }
                    }
                }
            }
        }

        private OTDataModel MapDataRowToOTData(DataRow dr)
        {
            var otData = new OTDataModel
            {
                ID = Convert.ToInt32(dr["ID"]),
                EMP_NO = dr["EMP_NO"]?.ToString().Trim() ?? string.Empty,
                EMP_NAME = dr["EMP_NAME"]?.ToString().Trim() ?? string.Empty,
                PERIOD = dr["PERIOD"]?.ToString().Trim() ?? string.Empty,
                CYCLE = dr["CYCLE"]?.ToString().Trim() ?? string.Empty,
                DATE = dr["DATE"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(dr["DATE"]),
                DEPT = dr["DEPT"]?.ToString().Trim() ?? string.Empty,
                SECT = dr["SECT"]?.ToString().Trim() ?? string.Empty,

                OT10_O_C = dr["OT10_O_C"] != DBNull.Value ? Convert.ToDecimal(dr["OT10_O_C"]) : 0,
                OT10_O_L = dr["OT10_O_L"] != DBNull.Value ? Convert.ToDecimal(dr["OT10_O_L"]) : 0,
                OT15_O_C = dr["OT15_O_C"] != DBNull.Value ? Convert.ToDecimal(dr["OT15_O_C"]) : 0,
                OT15_O_L = dr["OT15_O_L"] != DBNull.Value ? Convert.ToDecimal(dr["OT15_O_L"]) : 0,
                OT20_O_C = dr["OT20_O_C"] != DBNull.Value ? Convert.ToDecimal(dr["OT20_O_C"]) : 0,
                OT20_O_L = dr["OT20_O_L"] != DBNull.Value ? Convert.ToDecimal(dr["OT20_O_L"]) : 0,

                OT10_A_C = dr["OT10_A_C"] != DBNull.Value ? Convert.ToDecimal(dr["OT10_A_C"]) : 0,
                OT10_A_L = dr["OT10_A_L"] != DBNull.Value ? Convert.ToDecimal(dr["OT10_A_L"]) : 0, 
                OT15_A_C = dr["OT15_A_C"] != DBNull.Value ? Convert.ToDecimal(dr["OT15_A_C"]) : 0,
                OT15_A_L = dr["OT15_A_L"] != DBNull.Value ? Convert.ToDecimal(dr["OT15_A_L"]) : 0,
                OT20_A_C = dr["OT20_A_C"] != DBNull.Value ? Convert.ToDecimal(dr["OT20_A_C"]) : 0,
                OT20_A_L = dr["OT20_A_L"] != DBNull.Value ? Convert.ToDecimal(dr["OT20_A_L"]) : 0,

                FIX1_CODE = dr["FIX1_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX2_CODE = dr["FIX2_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX3_CODE = dr["FIX3_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX4_CODE = dr["FIX4_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX5_CODE = dr["FIX5_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX6_CODE = dr["FIX6_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX7_CODE = dr["FIX7_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX8_CODE = dr["FIX8_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX9_CODE = dr["FIX9_CODE"]?.ToString().Trim() ?? string.Empty,
                FIX10_CODE = dr["FIX10_CODE"]?.ToString().Trim() ?? string.Empty,

                FIX1_RATE = dr["FIX1_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX1_RATE"]) : 0,
                FIX2_RATE = dr["FIX2_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX2_RATE"]) : 0,
                FIX3_RATE = dr["FIX3_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX3_RATE"]) : 0,
                FIX4_RATE = dr["FIX4_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX4_RATE"]) : 0,
                FIX5_RATE = dr["FIX5_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX5_RATE"]) : 0,
                FIX6_RATE = dr["FIX6_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX6_RATE"]) : 0,
                FIX7_RATE = dr["FIX7_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX7_RATE"]) : 0,
                FIX8_RATE = dr["FIX8_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX8_RATE"]) : 0,
                FIX9_RATE = dr["FIX9_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX9_RATE"]) : 0,
                FIX10_RATE = dr["FIX10_RATE"] != DBNull.Value ? Convert.ToDecimal(dr["FIX10_RATE"]) : 0,

                FIX1_FREQ = dr["FIX1"] != DBNull.Value ? Convert.ToDecimal(dr["FIX1"]) : 0,
                FIX2_FREQ = dr["FIX2"] != DBNull.Value ? Convert.ToDecimal(dr["FIX2"]) : 0,
                FIX3_FREQ = dr["FIX3"] != DBNull.Value ? Convert.ToDecimal(dr["FIX3"]) : 0,
                FIX4_FREQ = dr["FIX4"] != DBNull.Value ? Convert.ToDecimal(dr["FIX4"]) : 0,
                FIX5_FREQ = dr["FIX5"] != DBNull.Value ? Convert.ToDecimal(dr["FIX5"]) : 0,
                FIX6_FREQ = dr["FIX6"] != DBNull.Value ? Convert.ToDecimal(dr["FIX6"]) : 0,
                FIX7_FREQ = dr["FIX7"] != DBNull.Value ? Convert.ToDecimal(dr["FIX7"]) : 0,
                FIX8_FREQ = dr["FIX8"] != DBNull.Value ? Convert.ToDecimal(dr["FIX8"]) : 0,
                FIX9_FREQ = dr["FIX9"] != DBNull.Value ? Convert.ToDecimal(dr["FIX9"]) : 0,
                FIX10_FREQ = dr["FIX10"] != DBNull.Value ? Convert.ToDecimal(dr["FIX10"]) : 0,
                NORAMT = dr["NORAMT"] != DBNull.Value ? Convert.ToDecimal(dr["NORAMT"]) : 0,
                IsActive = dr["IsActive"] != DBNull.Value && Convert.ToBoolean(dr["IsActive"]),
                CreatedBy = dr["CreatedBy"]?.ToString().Trim() ?? string.Empty,
                CreatedDate = dr["CreatedDate"] != DBNull.Value ? Convert.ToDateTime(dr["CreatedDate"]) : DateTime.MinValue,
                ModifiedBy = dr["ModifiedBy"]?.ToString().Trim() ?? string.Empty,
                ModifiedDate = dr["ModifiedDate"] != DBNull.Value ? Convert.ToDateTime(dr["ModifiedDate"]) : DateTime.MinValue,
                REMARK = dr["REMARK"]?.ToString().Trim() ?? string.Empty,

            };

            // Manually assign TOTAL_RATE  
            decimal totalRate = 0;
            otData.TOTAL_RATE = totalRate;
            otData.OT_RATE_ALL = "0";
            otData.TOTAL_FREQ = otData.FIX1_FREQ + otData.FIX2_FREQ + otData.FIX3_FREQ + otData.FIX4_FREQ + otData.FIX5_FREQ + otData.FIX6_FREQ +
                                otData.FIX7_FREQ + otData.FIX8_FREQ + otData.FIX9_FREQ + otData.FIX10_FREQ +
                                otData.OT10_O_C + otData.OT10_O_L + otData.OT15_O_C + otData.OT15_O_L + otData.OT20_O_C + otData.OT20_O_L +
                                otData.OT10_A_C + otData.OT10_A_L + otData.OT15_A_C + otData.OT15_A_L + otData.OT20_A_C + otData.OT20_A_L;
            otData.OT_FREQ_ALL =
                string.Join("|", new[]
                {
                    otData.OT10_O_C, otData.OT15_O_C, otData.OT20_O_C,
                    otData.OT10_O_L, otData.OT15_O_L, otData.OT20_O_L,
                    otData.OT10_A_C, otData.OT15_A_C, otData.OT20_A_C,
                    otData.OT10_A_L, otData.OT15_A_L, otData.OT20_A_L,
                    otData.FIX1_FREQ, otData.FIX2_FREQ, otData.FIX3_FREQ, otData.FIX4_FREQ, otData.FIX5_FREQ,
                    otData.FIX6_FREQ, otData.FIX7_FREQ, otData.FIX8_FREQ, otData.FIX9_FREQ, otData.FIX10_FREQ
                }.Select(v => v.ToString()));

            // OT Rates  
            otData.OT_FIX_RATE_ALL =
                string.Join("|", new[]
                {
                    otData.FIX1_RATE,
                    otData.FIX2_RATE,
                    otData.FIX3_RATE,
                    otData.FIX4_RATE,
                    otData.FIX5_RATE,
                    otData.FIX6_RATE,
                    otData.FIX7_RATE,
                    otData.FIX8_RATE,
                    otData.FIX9_RATE,
                    otData.FIX10_RATE
                }.Select(v => v.ToString()));


            return otData;
        }
    }
}
