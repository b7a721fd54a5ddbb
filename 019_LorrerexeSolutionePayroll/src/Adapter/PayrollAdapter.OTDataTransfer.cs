/*
 * Moves overtime records between OT data rows and payroll TABLE_REF entries. The two batch methods
 * pack a list of OTDataModel into a DataTable with a fixed column order and pass it to
 * usp_OT_OTDATA_CRUD with the action BATCHINSERT or BATCHUPDATE, returning the row count the
 * procedure reports. The row mapper turns a query row into a model and fills derived totals and
 * pipe-joined strings. The transfer method first deletes TABLE_REF rows for the filtered
 * employees, then loads the period's OT data and writes one entry per positive overtime bucket and
 * one per fixed allowance with a positive amount. The batch methods and the transfer use the
 * caller's connection, and the batch methods also run inside its transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;
using System.Security.Cryptography;
using System.IO.Compression;

namespace Lorrerex.eSolution.ePayroll.Adapter {
    public partial class PayrollAdapter {

        #region Original Hotel OT
        /// <summary>
        /// Sends every model in one call, so all rows are written or rejected together by the
        /// procedure. It returns the affected-row count from the procedure's output parameter, or 0
        /// when the call reports failure.
        /// </summary>
        public int BatchInsertOTDataSolraLor(List<OTDataModel> otDataList, string userId, Lorrerex.DbUtil.DbConnect dbconn)
        {
            // An empty or null list returns 0 without touching the database.
            if (otDataList == null || otDataList.Count == 0)
                return 0;

            // Rows.Add fills columns by position, so this column list and the value list in the
            // loop below must stay in the same order and have the same count (41 columns).
            DataTable dt = new DataTable();
            // ID is left as DBNull for inserts; only the update method fills it from the model.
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
            // OTAMT1 to OTAMT8 are sent as zero by both batch methods; the model's values are not
            // used for them.
            dt.Columns.Add("OTAMT1", typeof(decimal));
            dt.Columns.Add("OTAMT2", typeof(decimal));
            dt.Columns.Add("OTAMT3", typeof(decimal));
            dt.Columns.Add("OTAMT4", typeof(decimal));
            dt.Columns.Add("OTAMT5", typeof(decimal));
            dt.Columns.Add("OTAMT6", typeof(decimal));
            dt.Columns.Add("OTAMT7", typeof(decimal));
            dt.Columns.Add("OTAMT8", typeof(decimal));
            // FIX1 to FIX10 carry the model's FIXn_FREQ values, not the codes or rates;
            // MapDataRowToOTData reads the FIXn columns back into FIXn_FREQ.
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

            // Each model becomes exactly one row, so the row count sent equals otDataList.Count.
            foreach (var ot in otDataList)
            {
                // A null DATE, DEPT or SECT is turned into DBNull explicitly. The other values are
                // passed as they are, so REMARK, EMP_NO, PERIOD and CYCLE must already be valid
                // for their string columns.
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

            // The same procedure serves insert and update; the Action parameter selects the
            // branch.
            string sSQLStmt = @"[dbo].[usp_OT_OTDATA_CRUD]";
            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            // Parameter names are prefixed with the connection's ParamSyntax so they match the
            // provider's parameter marker.
            dcParams.Add(dbconn.ParamSyntax + "Action", "BATCHINSERT");
            // The whole DataTable is passed as a single parameter value rather than row by row.
            dcParams.Add(dbconn.ParamSyntax + "OTDataTable", dt);
            dcParams.Add(dbconn.ParamSyntax + "UserID", userId);

            try
            {
                string resultStr = string.Empty;
                // The output parameter name is written with a literal "@" instead of ParamSyntax.
                string resultParam = "@RowsAffected";
                // Runs on dbconn.dbTrans, so the write joins whatever transaction the caller has
                // open; resultStr receives the output value.
                bool bRes = dbconn.ExecuteStoredProcedure(sSQLStmt, dcParams, dbconn.dbTrans, resultParam, ref  resultStr);
                // Convert.ToInt32 throws FormatException if resultStr is not a number, and the
                // catch then rolls back and rethrows.
                if (bRes)
                    return Convert.ToInt32(resultStr);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Rolls back the caller's whole transaction, not only this batch, before
                // rethrowing so the caller still sees the exception.
                dbconn.TransRollback();
                throw ex;
            }
        }

        /// <summary>
        /// Same shape as the insert, but each row carries the model's ID so the procedure can match
        /// existing records, and the action is BATCHUPDATE.
        /// </summary>
        public int BatchUpdateOTDataSolraLor(List<OTDataModel> otDataList, string userId, Lorrerex.DbUtil.DbConnect dbconn)
        {
            // An empty or null list returns 0 with no database call.
            if (otDataList == null || otDataList.Count == 0)
                return 0;

            // The column layout must match BatchInsertOTDataSolraLor exactly, since both feed the
            // same procedure parameter.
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
                // ot.ID is passed as is; a model that was never loaded from the database carries
                // whatever default ID it has.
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
            // Only the Action value differs from the insert call.
            dcParams.Add(dbconn.ParamSyntax + "Action", "BATCHUPDATE");
            dcParams.Add(dbconn.ParamSyntax + "OTDataTable", dt);
            dcParams.Add(dbconn.ParamSyntax + "UserID", userId);

            try
            {
                string resultStr = string.Empty;
                string resultParam = "@RowsAffected";
                // Uses the caller's transaction, the same as the insert.
                bool bRes = dbconn.ExecuteStoredProcedure(sSQLStmt, dcParams, dbconn.dbTrans, resultParam, ref  resultStr);
                if (bRes)
                    return Convert.ToInt32(resultStr);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Any failure rolls back the shared transaction and rethrows.
                dbconn.TransRollback();
                throw ex;
            }
        }

        /// <summary>
        /// Builds a model from one result row. The row must contain every column read here,
        /// including EMP_NAME, FIXn_CODE, FIXn_RATE, IsActive and the audit columns, or the indexer
        /// throws. A database NULL arrives as DBNull, whose ToString is empty, so null text becomes
        /// an empty string, null numbers become 0, a null IsActive becomes false, null audit dates
        /// become DateTime.MinValue and a null DATE stays null.
        /// </summary>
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
            // TOTAL_RATE is always 0 and OT_RATE_ALL is always "0"; no rate total is computed
            // here.
            otData.TOTAL_RATE = totalRate;
            otData.OT_RATE_ALL = "0";
            // Adds the 10 fixed-allowance frequencies and the 12 overtime buckets. For example,
            // OT15_O_C = 2, OT10_A_L = 0.5 and FIX1_FREQ = 1, with the rest 0, gives 3.5.
            otData.TOTAL_FREQ = otData.FIX1_FREQ + otData.FIX2_FREQ + otData.FIX3_FREQ + otData.FIX4_FREQ + otData.FIX5_FREQ + otData.FIX6_FREQ +
                                otData.FIX7_FREQ + otData.FIX8_FREQ + otData.FIX9_FREQ + otData.FIX10_FREQ +
                                otData.OT10_O_C + otData.OT10_O_L + otData.OT15_O_C + otData.OT15_O_L + otData.OT20_O_C + otData.OT20_O_L +
                                otData.OT10_A_C + otData.OT10_A_L + otData.OT15_A_C + otData.OT15_A_L + otData.OT20_A_C + otData.OT20_A_L;
            // Joins 22 values with "|": the C buckets for 10, 15 and 20, then the L buckets, first
            // the O set and then the A set, followed by FIX1_FREQ to FIX10_FREQ. Decimal ToString
            // keeps the stored scale and uses the current culture, so OT15_O_C = 2.50 with the
            // rest 0 gives "0|2.50|0|0|...". Readers that split this string depend on this order.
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


            // OT_FIX_RATE_ALL holds the ten FIXn_RATE values joined by "|" in FIX1 to FIX10 order.
            return otData;
        }

        /// <summary>
        /// Replaces the TABLE_REF entries of the filtered employees with entries built from their
        /// OT data for Period and Cycle. QueryString is appended to SQL WHERE clauses, so it must
        /// be empty or begin with a connector such as " AND ...". Errors from the delete are
        /// reported through sErrMsg instead of being thrown.
        /// </summary>
        public void ProcessOTDataSolraLorTransfer(Lorrerex.DbUtil.DbConnect DbConn,
           string AddOnMethod, double AddOnAmount, string Period, string Cycle, string UserId, string QueryString)
        {
            string sSQLStmt;
            bool bRes;
            // The delete has no period or cycle condition, so it removes every TABLE_REF row of
            // each matched employee before the new entries are inserted.
            sSQLStmt = "DELETE FROM TABLE_REF WHERE TABLE_REF.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + QueryString + ")";
            bRes = DbConn.ExecuteNonQuery(sSQLStmt, false);
            // If the delete fails, the error is stored and nothing is inserted.
            if (!bRes) { sErrMsg = DbConn.ErrMsg; return; }

            // The list is read after the delete; if it is null or empty the method ends with the
            // matched employees' TABLE_REF rows removed and no new ones added.
            var otDataList = GetOTDataByPeriodSolraLor(Period, Cycle, QueryString, DbConn);

            if (otDataList != null && otDataList.Count > 0)
            {
                // Maps each of the 12 overtime bucket properties to the Field label written into
                // TABLE_REF; a bucket that is not listed here is never transferred.
                var otFieldMap = new Dictionary<string, string>
                {
                    { "OT10_O_C", "OT1.0C" }, { "OT10_O_L", "OT1.0L" },
                    { "OT15_O_C", "OT1.5C" }, { "OT15_O_L", "OT1.5L" },
                    { "OT20_O_C", "OT2.0C" }, { "OT20_O_L", "OT2.0L" },
                    { "OT10_A_C", "OT1.0C(A)" }, { "OT10_A_L", "OT1.0L(A)" }, { "OT15_A_C", "OT1.5C(A)" }, { "OT15_A_L", "OT1.5L(A)" }, { "OT20_A_C", "OT2.0C(A)" }, { "OT20_A_L", "OT2.0L(A)" }
                };

                // Reflection picks the model properties whose names are keys of the map, so a
                // property rename silently drops that bucket from the transfer.
                var otProps = typeof(OTDataModel).GetProperties()
                    .Where(p => otFieldMap.ContainsKey(p.Name)).ToList();

                // Name lookup for the FIXn properties; a missing FIXn_FREQ, FIXn_CODE or FIXn_RATE
                // throws KeyNotFoundException for the first employee.
                var allProps = typeof(OTDataModel).GetProperties().ToDictionary(p => p.Name);

                foreach (var ot in otDataList)
                {
                   
                    // Property order comes from GetProperties, so the insert order of an
                    // employee's overtime entries follows the model's declaration order and not
                    // the map's order.
                    foreach (var prop in otProps)
                    {
                        // The unboxing cast requires these properties to be plain decimal; a
                        // nullable or other numeric type would throw InvalidCastException.
                        decimal value = (decimal)prop.GetValue(ot);
                        // Zero and negative hours are skipped, so only worked buckets create
                        // entries.
                        if (value > 0)
                        {
                            // An overtime entry stores the hours as both Frequency and ValueEE
                            // with Rate 0. DocName is AddOnMethod followed by "$-OTTRANSFER", so
                            // method "A" gives "A$-OTTRANSFER".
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
                            // InsertTable writes each entry separately on the same connection, one
                            // call per bucket.
                            if (esTable.ValueEE > 0)
                                InsertTable(DbConn, esTable, 0.0);
                        }
                    }

                    // Fixed Allowances (FIX1 ~ FIX10)  
                    for (int i = 1; i <= 10; i++)
                    {
                        // Property names are built from the loop index; for example, i = 3 reads
                        // FIX3_FREQ, FIX3_CODE and FIX3_RATE.
                        var freqProp = allProps[$"FIX{i}_FREQ"];
                        var codeProp = allProps[$"FIX{i}_CODE"];
                        var rateProp = allProps[$"FIX{i}_RATE"];
                        // The casts assume decimal frequency and rate and a string code; CODE was
                        // trimmed by the row mapper.
                        decimal freqValue = (decimal)freqProp.GetValue(ot);
                        string codeValue = (string)codeProp.GetValue(ot);
                        decimal rateValue = (decimal)rateProp.GetValue(ot);

                        // Requires a positive amount and a non-blank code. For example, frequency
                        // 2 and rate 15.5 give ValueEE 31. Because only the product is tested, a
                        // negative frequency with a negative rate also passes.
                        if (freqValue * rateValue > 0 && !string.IsNullOrWhiteSpace(codeValue))
                        {
                            // An allowance entry uses the FIXn code as Field and stores the
                            // frequency, the rate and their product. DocName is plain "OTTRANSFER"
                            // without the AddOnMethod prefix, unlike the overtime entries.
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
                            
                            // Inserted through the same InsertTable call as the overtime entries.
                            if (esTable.ValueEE > 0)
                                InsertTable(DbConn, esTable, 0.0);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Lists each employee that has OT_OTDATA rows for the given period and cycle once, through
        /// GROUP BY, ordered by EMP_NO. Failures set ErrMsg and return the table unfilled instead
        /// of throwing.
        /// </summary>
        public DataTable GetEmployeeNoAndNameSolraLor(Lorrerex.DbUtil.DbConnect db, string period, string cycle, string QueryString)
        {
            string sSQLStmt;
            // QueryString is concatenated directly after "<>''" with no space, so it must start
            // with its own leading space and connector.
            sSQLStmt = "SELECT EMPLOYEE.EMP_NO,EMP_NAME FROM OT_OTDATA, " +
                "EMPLOYEE WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE " +
                "AND EMPLOYEE.EMP_NO=OT_OTDATA.EMP_NO " +
                "AND EMPLOYEE.EMP_NO <>''"+ QueryString+
                " GROUP BY EMPLOYEE.EMP_NO,EMP_NAME " +
                "ORDER BY EMPLOYEE.EMP_NO";
            // Every "@" in the statement is replaced with the provider's marker, including any "@"
            // inside QueryString.
            sSQLStmt = sSQLStmt.Replace("@", db.ParamSyntax);
            // Keys use the same ParamSyntax prefix so they match the rewritten placeholders.
            Dictionary<string, object> parameters = new Dictionary<string, object>{
                    { db.ParamSyntax + "PERIOD", period },
                    { db.ParamSyntax + "CYCLE", cycle }
            };
            DataTable dt = new DataTable();
            // FillTable returns false on failure, and the error text is copied to ErrMsg for the
            // caller.
            if (!db.FillTable(sSQLStmt, false, ref dt, parameters))
                this.ErrMsg = db.ErrMsg;
            // On failure the returned table can be empty with no columns, so callers should check
            // ErrMsg.
            return dt;
        }
        #endregion
    }
}
