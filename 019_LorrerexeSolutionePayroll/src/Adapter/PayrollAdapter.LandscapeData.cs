/*
 * Gathers the tables behind a landscape payroll report and stages payroll history rows for one
 * user. Get_LandscapeData runs a chain of stored procedures, each filling a named table in
 * DbConn.dbDataSet, and reshapes one shared parameter dictionary between calls. UpdateTRXTable
 * then reads P_HTRX again to add day or hour counts to the transaction rows. PreparePayrollData
 * refreshes a user's rows in P_HTRX_TEMP, either with one DELETE plus INSERT...SELECT batch or,
 * through PreparePayrollDataNew, by reading the rows into memory and bulk copying them in blocks.
 * GetEmployeeInQuery and GetEMPSERV build employee-number filters, returned as SQL text and as a
 * comma-separated list. Most methods work through the caller's DbConnect, sharing its data set and
 * transaction, and copy DbConn.ErrMsg into ErrMsg on failure.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Fills DbConn.dbDataSet with TRXTABLE, SUMTABLE, ADTABLE, EMPCOUNTGB1, PAYTABLE,
        /// COMTOTAL, ADTOTAL, EMPCOUNT and CASHTYPE, plus SUMTABLEGB2 for report type 2, and
        /// returns that same data set. Each procedure receives the dictionary exactly as it stands
        /// at its call. The order of the Add, Remove and blanking steps below therefore decides
        /// each procedure's inputs, and moving a call changes what it is sent.
        /// </summary>
        public DataSet Get_LandscapeData(ref DbConnect DbConn, ReportUtility reportUtil, Query query)
        {            
            //      STORED PROCEDURE
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            // Keys are the connection's parameter prefix plus a name, so every later Remove or
            // overwrite must use the same DbConn.ParamSyntax + name form. MultiCurrency is sent as
            // the text "TRUE" or "FALSE", produced by bool.ToString().ToUpper().
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "LOGINPERIOD", LoginSession.Period },
                { DbConn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom },
                { DbConn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo },
                { DbConn.ParamSyntax + "EMPLOYEEFROM", reportUtil.EmpFrom },
                { DbConn.ParamSyntax + "EMPLOYEETO", reportUtil.EmpTo },
                { DbConn.ParamSyntax + "Cycle", reportUtil.Cycle },
                { DbConn.ParamSyntax + "DATETYPE", 103 },
                { DbConn.ParamSyntax + "CAT1", reportUtil.CAT1 },
                { DbConn.ParamSyntax + "CAT2", reportUtil.CAT2 },
                { DbConn.ParamSyntax + "GB1", reportUtil.GroupBy1 },
                { DbConn.ParamSyntax + "GB2", reportUtil.GroupBy2 },
                { DbConn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },                
                { DbConn.ParamSyntax + "HIDEWAGE", query.WQuery },                
                { DbConn.ParamSyntax + "XQUERY", query.XQuery },                
                { DbConn.ParamSyntax + "UQUERY", query.UQuery },
                { DbConn.ParamSyntax + "Country", EPayrollSession.Country },
                { DbConn.ParamSyntax + "IsEncrypt", EPayrollSession.IsEncrypt },
                { DbConn.ParamSyntax + "IncludePayItem", reportUtil.IsNonPayItem },
                { DbConn.ParamSyntax + "Department", reportUtil.DEPFROMTO },
                { DbConn.ParamSyntax + "ExcludeZeroStaff", reportUtil.PrintZeroPayEmployee },
                { DbConn.ParamSyntax + "showOCU", reportUtil.PrintOccupation },
                { DbConn.ParamSyntax + "CustomTORMENEX", EPayrollSession.Payroll_Custom_TORMENEX },
                { DbConn.ParamSyntax + "ReportType", "PAYROLL" },
                { DbConn.ParamSyntax + "MultiCurrency", isMultiCurrency.ToString().ToUpper() }
            };

            // Set before the first procedure so the same timeout applies to every call that
            // follows on this connection.
            DbConn.Timeout = 0;
            // TRXTABLE is the only table whose procedure receives Country and CustomTORMENEX. Both
            // keys are removed right after, so every later procedure is called without them.
            bool bres = DbConn.ExecuteStoredProcedure("YTD_Transaction", "TRXTABLE", parameters);
            parameters.Remove(DbConn.ParamSyntax + "Country");
            parameters.Remove(DbConn.ParamSyntax + "CustomTORMENEX");

            // Runs while GB2 still holds reportUtil.GroupBy2, which is why GB2 is blanked only
            // after this call.
            if (reportUtil.Type == 2) bres = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", "SUMTABLEGB2", parameters);
            // Blanking GB2 keeps the parameter in the list with an empty value, so SUMTABLE and
            // ADTABLE come back grouped by GB1 alone.
            parameters[DbConn.ParamSyntax + "GB2"] = ""; 
            bres = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", "SUMTABLE", parameters);
            bres = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED", "ADTABLE", parameters);

            // The employee count procedure is called without IncludePayItem. The key must be gone
            // here anyway, because it is added back before COMTOTAL and Dictionary.Add throws on a
            // duplicate key.
            parameters.Remove(DbConn.ParamSyntax + "IncludePayItem");
            bres = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", "EMPCOUNTGB1", parameters);
            // IsZeroPayStaff is present only for the bank/cash/cheque call and is removed straight
            // after, so the later Add before CASHTYPE does not meet an existing key.
            parameters.Add(DbConn.ParamSyntax + "IsZeroPayStaff", reportUtil.PrintZeroPayEmployee);
            bres = DbConn.ExecuteStoredProcedure("Payroll_BANK_CASH_CHEQ_GB1", "PAYTABLE",parameters);                          
            parameters.Remove(DbConn.ParamSyntax + "IsZeroPayStaff");

            // With both group keys blank, COMTOTAL, ADTOTAL, EMPCOUNT and CASHTYPE hold
            // whole-report figures rather than per-group ones.
            parameters[DbConn.ParamSyntax + "GB1"]="";
            parameters[DbConn.ParamSyntax + "GB2"] = "";
            parameters.Add(DbConn.ParamSyntax + "IncludePayItem", reportUtil.IsNonPayItem);
            bres =DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", "COMTOTAL", parameters);
            bres = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED", "ADTOTAL", parameters);

            parameters.Remove(DbConn.ParamSyntax + "IncludePayItem");
            bres = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", "EMPCOUNT", parameters);
            parameters.Add(DbConn.ParamSyntax + "IsZeroPayStaff", reportUtil.PrintZeroPayEmployee);
            bres = DbConn.ExecuteStoredProcedure("Payroll_BANK_CASH_CHEQ", "CASHTYPE", parameters);
            parameters.Remove(DbConn.ParamSyntax + "IsZeroPayStaff");
            
            // Must follow the procedure calls because it reads TRXTABLE. It may set DAY and append
            // day or hour counts to DEDUCTION.
            UpdateTRXTable(ref DbConn, reportUtil.PeriodFrom, reportUtil.Cycle);
            // Receives the first four characters of the login period, so LoginSession.Period must
            // be at least four characters long or Substring throws.
            UpdateSumTables(ref DbConn, parameters[DbConn.ParamSyntax + "LOGINPERIOD"].ToString().Substring(0, 4), reportUtil.Type); // E-Statutory in Payroll Landscape
            
            //--Stat EPF, SOCSO & EIS Table
            if (DbConn.dbDataSet.Tables["PAYTABLE"].Rows.Count > 0)
            {
                // The STAT columns are added only when PAYTABLE has rows. Both new columns start
                // as DBNull on every row.
                DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("STAT_NAME", typeof(string));
                DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("STAT_AMOUNT", typeof(decimal));

                DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("STAT_NAME", typeof(string));
                DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("STAT_AMOUNT", typeof(decimal));
                
                // Requires CASHTYPE to have at least three rows and COMTOTAL at least one. Rows 0,
                // 1 and 2 carry the report-wide EPF, EIS and SOCSO totals, in that order.
                DbConn.dbDataSet.Tables["CASHTYPE"].Rows[0]["STAT_NAME"] = "Total EPF:";
                DbConn.dbDataSet.Tables["CASHTYPE"].Rows[0]["STAT_AMOUNT"] = DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0]["TotalEPF"];
                DbConn.dbDataSet.Tables["CASHTYPE"].Rows[1]["STAT_NAME"] = "Total EIS:";
                DbConn.dbDataSet.Tables["CASHTYPE"].Rows[1]["STAT_AMOUNT"] = DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0]["TotalEIS"];
                DbConn.dbDataSet.Tables["CASHTYPE"].Rows[2]["STAT_NAME"] = "Total SOCSO:";
                DbConn.dbDataSet.Tables["CASHTYPE"].Rows[2]["STAT_AMOUNT"] = DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0]["TotalSOCSO"];
                                
                // Each SUMTABLE row holds one GB1 group's totals, and these are copied onto the
                // PAYTABLE rows that share its GB1 value.
                foreach (DataRow drr in DbConn.dbDataSet.Tables["SUMTABLE"].Rows)
                {
                    DataTable dt = DbConn.dbDataSet.Tables["PAYTABLE"].AsEnumerable().Where(row => row.Field<string>("GB1") == drr["GB1"].ToString()).CopyToDataTable();

                    dt.Rows[0]["STAT_NAME"] = "Total EPF:";
                    dt.Rows[1]["STAT_NAME"] = "Total EIS:";
                    dt.Rows[2]["STAT_NAME"] = "Total SOCSO:";
                    dt.Rows[0]["STAT_AMOUNT"] = drr["TotalEPF"];
                    dt.Rows[1]["STAT_AMOUNT"] = drr["TotalEIS"];
                    dt.Rows[2]["STAT_AMOUNT"] = drr["TotalSOCSO"];

                    // The query is evaluated when the foreach runs. Setting fields neither adds
                    // nor removes rows, so the enumeration over PAYTABLE stays valid while it
                    // edits them.
                    var vRows = DbConn.dbDataSet.Tables["PAYTABLE"].AsEnumerable().Where(row => row.Field<string>("GB1") == drr["GB1"].ToString());

                    foreach (DataRow row in vRows)
                    {
                        // OrderID 1, 2 and 3 receive the EPF, EIS and SOCSO totals. Rows with any
                        // other OrderID keep DBNull in both STAT columns. For example, a group
                        // with four rows ordered 1 to 4 labels the first three and leaves the
                        // fourth blank.
                        if (row["OrderID"].ToString() == "1")
                        {
                            row.SetField("STAT_NAME", "Total EPF:");
                            row.SetField("STAT_AMOUNT", drr["TotalEPF"]);
                        }
                        else if (row["OrderID"].ToString() == "2")
                        {
                            row.SetField("STAT_NAME", "Total EIS:");
                            row.SetField("STAT_AMOUNT", drr["TotalEIS"]);
                        }
                        else if (row["OrderID"].ToString() == "3")
                        {
                            row.SetField("STAT_NAME", "Total SOCSO:");
                            row.SetField("STAT_AMOUNT", drr["TotalSOCSO"]);
                        }
                    }

                    // Commits the edits so the PAYTABLE rows read as unchanged. Because this sits
                    // inside the loop, it runs once per group.
                    DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();
                }
            }

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Calls the New_ procedures whatever isNewMethod is; the flag only decides whether UserId
        /// is sent. Unlike the other overload, it never sends IncludePayItem, skips UpdateSumTables
        /// and adds no STAT columns. EMPLOYEEIN is passed to every procedure except the two
        /// employee counts.
        /// </summary>
        public DataSet Get_LandscapeData(ref DbConnect DbConn, ReportUtility reportUtil, Query query, bool isNewMethod)
        {
            //      STORED PROCEDURE
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "LOGINPERIOD", LoginSession.Period },
                { DbConn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom },
                { DbConn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo },
                { DbConn.ParamSyntax + "EMPLOYEEFROM", reportUtil.EmpFrom },
                { DbConn.ParamSyntax + "EMPLOYEETO", reportUtil.EmpTo },
                { DbConn.ParamSyntax + "Cycle", reportUtil.Cycle },
                { DbConn.ParamSyntax + "DATETYPE", 103 },
                { DbConn.ParamSyntax + "CAT1", reportUtil.CAT1 },
                { DbConn.ParamSyntax + "CAT2", reportUtil.CAT2 },
                { DbConn.ParamSyntax + "GB1", reportUtil.GroupBy1 },
                { DbConn.ParamSyntax + "GB2", reportUtil.GroupBy2 },
                { DbConn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },
                { DbConn.ParamSyntax + "HIDEWAGE", query.WQuery },
                { DbConn.ParamSyntax + "XQUERY", query.XQuery },
                { DbConn.ParamSyntax + "UQUERY", query.UQuery },
                { DbConn.ParamSyntax + "Country", EPayrollSession.Country },
                { DbConn.ParamSyntax + "IsEncrypt", EPayrollSession.IsEncrypt },
                { DbConn.ParamSyntax + "Department", reportUtil.DEPFROMTO },
                { DbConn.ParamSyntax + "ExcludeZeroStaff", reportUtil.PrintZeroPayEmployee },
                { DbConn.ParamSyntax + "showOCU", reportUtil.PrintOccupation },
                { DbConn.ParamSyntax + "CustomTORMENEX", EPayrollSession.Payroll_Custom_TORMENEX },
                { DbConn.ParamSyntax + "ReportType", "PAYROLL" },
                { DbConn.ParamSyntax + "MultiCurrency", isMultiCurrency.ToString().ToUpper() }
            };

            // Once added, UserId stays in the dictionary for every procedure call below.
            if (isNewMethod) parameters.Add(DbConn.ParamSyntax + "UserId", EPayrollSession.sUserId);
            DbConn.Timeout = 0;
            // Added after the dictionary is built so that it can be removed and re-added around
            // individual calls.
            parameters.Add(DbConn.ParamSyntax + "EMPLOYEEIN", reportUtil.EmpIn);
            bool bres = DbConn.ExecuteStoredProcedure("New_YTD_Transaction", "TRXTABLE", parameters);
            parameters.Remove(DbConn.ParamSyntax + "Country");
            parameters.Remove(DbConn.ParamSyntax + "CustomTORMENEX");

            // Here the second-level grouping table depends on both group names being non-empty,
            // not on the report type.
            if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !string.IsNullOrEmpty(reportUtil.GroupBy2)) 
            bres = DbConn.ExecuteStoredProcedure("New_YTD_Transaction_Total", "SUMTABLEGB2", parameters);
            parameters[DbConn.ParamSyntax + "GB2"] = "";
            bres = DbConn.ExecuteStoredProcedure("New_YTD_Transaction_Total", "SUMTABLE", parameters);
            bres = DbConn.ExecuteStoredProcedure("New_YTD_TRX_ALLDED", "ADTABLE", parameters);
            
            // Both employee count calls run without EMPLOYEEIN. Each removal here is what lets the
            // matching Add before the next call succeed.
            parameters.Remove(DbConn.ParamSyntax + "EMPLOYEEIN");
            bres = DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", "EMPCOUNTGB1", parameters);
            parameters.Add(DbConn.ParamSyntax+"IsZeroPayStaff",reportUtil.PrintZeroPayEmployee);
            parameters.Add(DbConn.ParamSyntax+"EMPLOYEEIN",reportUtil.EmpIn);
            // PAYTABLE and CASHTYPE are the only calls that get IsZeroPayStaff and EMPLOYEEIN
            // together, and both keys are removed straight after each of them.
            bres = DbConn.ExecuteStoredProcedure("New_Payroll_BANK_CASH_CHEQ_GB1", "PAYTABLE", parameters);
            parameters.Remove(DbConn.ParamSyntax + "IsZeroPayStaff");
            parameters.Remove(DbConn.ParamSyntax + "EMPLOYEEIN");

            // Both group keys are blanked so the remaining tables hold whole-report totals, as in
            // the other overload.
            parameters[DbConn.ParamSyntax + "GB1"] = "";
            parameters[DbConn.ParamSyntax + "GB2"] = "";
            parameters.Add(DbConn.ParamSyntax + "EMPLOYEEIN", reportUtil.EmpIn);
            bres = DbConn.ExecuteStoredProcedure("New_YTD_Transaction_Total", "COMTOTAL", parameters);
            bres = DbConn.ExecuteStoredProcedure("New_YTD_TRX_ALLDED", "ADTOTAL", parameters);

            parameters.Remove(DbConn.ParamSyntax + "EMPLOYEEIN");
            bres = DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", "EMPCOUNT", parameters);
            parameters.Add(DbConn.ParamSyntax + "IsZeroPayStaff", reportUtil.PrintZeroPayEmployee);
            parameters.Add(DbConn.ParamSyntax + "EMPLOYEEIN", reportUtil.EmpIn);
            bres = DbConn.ExecuteStoredProcedure("New_Payroll_BANK_CASH_CHEQ", "CASHTYPE", parameters);
            parameters.Remove(DbConn.ParamSyntax + "IsZeroPayStaff");
            parameters.Remove(DbConn.ParamSyntax + "EMPLOYEEIN");

            // Only the transaction rows are post-processed. Summary and cash tables are returned
            // exactly as the procedures produced them.
            UpdateTRXTable(ref DbConn, reportUtil.PeriodFrom, reportUtil.Cycle);

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Errors are reported only through ErrMsg; nothing is returned. The flag chooses between
        /// the bulk-copy path and a single command.
        /// </summary>
        public void PreparePayrollData(ref DbConnect DbConn, string period, string cycle,string userId, bool IsNewMethodeTempTable)
        {
            if (IsNewMethodeTempTable)
            {
                bool bResult = PreparePayrollDataNew(ref DbConn, period, cycle, userId);
                if (!bResult) ErrMsg = DbConn.ErrMsg;
            }
            else
            {           
            // The dictionary keys carry no @ prefix while the SQL text uses @USERID and @PERIOD.
            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("USERID", userId);
            parms.Add("PERIOD", period);

            string sSQL = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";
            // DELETE and INSERT go in one command text, so the user's old staging rows are
            // replaced by the period's rows for the listed cycles. Cycle values become @CYCLE0,
            // @CYCLE1, … parameters, so only period, user id and cycles vary and none of them is
            // spliced into the text.
            sSQL += " \r\n INSERT INTO P_HTRX_TEMP SELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD = @PERIOD AND CYCLE IN (" + AddCycleParameters(cycle, parms) + ") ";

            bool bResult = DbConn.ExecuteNonQuery(sSQL,true,parms);
            if (!bResult) ErrMsg = DbConn.ErrMsg;         
            }
        }

        /// <summary>
        /// Replaces the user's rows in P_HTRX_TEMP. It deletes them, loads the matching P_HTRX rows
        /// into memory and writes them back with SqlBulkCopy in blocks of up to 10,000. It returns
        /// false, with ErrMsg set, as soon as the delete fails.
        /// </summary>
        public bool PreparePayrollDataNew(ref DbConnect DbConn, string period, string cycle, string userId)
        {
            bool bResult = true;

            string sSQL = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";

            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("USERID", userId);
            parms.Add("PERIOD", period);

            bResult = DbConn.ExecuteNonQuery(sSQL, true, parms);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Selects the same row set as the single-command path, with a USERID column appended
            // to each row.
            sSQL = " \r\nSELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD = @PERIOD AND CYCLE IN (" + AddCycleParameters(cycle, parms) + ") ";
             
            DataTable dtTemp = new DataTable();
            bResult = DbConn.FillTable(sSQL, true, ref dtTemp, parms);

            DataTable dtTempHtrx = new DataTable();
            // WHERE 1=0 matches no row, so this fills dtTempHtrx with the destination's columns
            // and no data, giving an empty table in the exact shape to bulk copy.
            sSQL = "SELECT * FROM P_HTRX_TEMP WHERE 1=0";
            bResult = DbConn.FillTable(sSQL, true, ref dtTempHtrx);

            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                var iSum = 0;

                int intLimit = 10000; // divide into 10000 rows per time
                // Splits the row count into block sizes. For 25,000 rows, intCount is 2 and intMod
                // is 5,000, giving rowl 3.
                int intCount = (int)dtTemp.Rows.Count / intLimit;
                int intMod = (int)dtTemp.Rows.Count % intLimit;
                int rowl = (intMod == 0) ? intCount : intCount + 1;
                int[] intArry = new int[rowl];
                int intTwo = 0;

                // Every entry is 10,000 except the last, which gets intMod. 25,000 rows give
                // [10000, 10000, 5000]. 20,000 rows give [10000, 0]; a block size of 0 is never
                // matched because iSum is at least 1, so those last rows are left for the flush
                // after the loop.
                for (int i = 0; i < intArry.Length; i++)
                {
                    if (intArry.Length - 1 == i )
                        intArry[i] = intMod;
                    else
                        intArry[i] = intLimit;
                }
                 
                foreach (DataRow row in dtTemp.Rows)
                {
                    iSum++;
                    DataRow rowhtrx = dtTempHtrx.NewRow();

                    // Copies each destination column by name from the source row and leaves AUTOID
                    // unset. Every other P_HTRX_TEMP column must exist in dtTemp, or the row
                    // indexer throws.
                    foreach (DataColumn col in dtTempHtrx.Columns)
                    {
                        if (col.ColumnName == "AUTOID")
                            continue;
                        else
                            rowhtrx[col.ColumnName] = row[col.ColumnName];
                    }

                    dtTempHtrx.Rows.Add(rowhtrx);


                    // Writes a block once the number of buffered rows reaches the size planned for
                    // the current block.
                    if (iSum == intArry[intTwo])
                    {
                        // CheckConstraints and FireTriggers make the bulk insert enforce
                        // constraints and run insert triggers, which SqlBulkCopy skips by default.
                        // Passing DbConn.dbTrans puts the copy in the connection's current
                        // transaction, alongside the earlier DELETE.
                        SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                        bulkCopy.DestinationTableName = "P_HTRX_TEMP";

                        // Mapping by column name, not ordinal, keeps the copy independent of
                        // column order.
                        foreach (var col in dtTempHtrx.Columns)
                            bulkCopy.ColumnMappings.Add(col.ToString(), col.ToString());

                        bulkCopy.WriteToServer(dtTempHtrx);
                        bulkCopy.Close();

                        // Emptying the buffer after each write keeps at most one block in memory.
                        // Resetting iSum and advancing intTwo moves on to the next planned block
                        // size.
                        dtTempHtrx.Rows.Clear();
                        iSum = 0;
                        intTwo++;
                    }
                }

                // Writes whatever is left after the loop. This covers a last block smaller than
                // planned, and the case where it was planned as 0, such as exactly 10,000 rows
                // giving [0].
                if (iSum > 0 && dtTempHtrx != null && dtTempHtrx.Rows.Count > 0)
                {
                    SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                    bulkCopy.DestinationTableName = "P_HTRX_TEMP";

                    foreach (var col in dtTempHtrx.Columns)
                        bulkCopy.ColumnMappings.Add(col.ToString(), col.ToString());

                    bulkCopy.WriteToServer(dtTempHtrx);
                    bulkCopy.Close();

                    dtTempHtrx.Rows.Clear();
                    iSum = 0;
                    intTwo++;
                }
            }

            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }
        
        /// <summary>
        /// Builds and returns SQL text without running it. The query selects employee numbers from
        /// EMPSERV joined to EMPLOYEE, narrowed by the session's filters and the employee range,
        /// then filtered by pay-group dates. It reads EPayrollToken from
        /// HttpContext.Current.Session, so it needs a web request whose session holds that item.
        /// </summary>
        public string GetEmployeeInQuery(string period,string empFrom, string empTo)
        {
            Query query = new Query();
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = ReportEngine.HideWage();
           
            // Quotes are doubled before the period is embedded as a literal below.
            query.Period = SqlEscape(period.Trim());

            string sSQL = "SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV\r\n" +
                                     " INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO\r\n" +
                                     " WHERE EMPLOYEE.EMP_NO<>'' ";
            
            if (!string.IsNullOrEmpty(query.UQuery.Trim())) sSQL += query.UQuery.Trim() ;
            // A PeriodIn list goes inside IN (...) as given; a single period becomes a quoted
            // literal.
            if (!string.IsNullOrEmpty(query.PeriodIn.Trim())) sSQL += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")" ;
            else sSQL += "\r\n AND EMPSERV.PERIOD = '" + query.Period.Trim() + "'";
            sSQL += query.XQuery;
            sSQL += query.WageQuery;

            // Both bounds give BETWEEN, one bound gives >= or <=, and no bound adds nothing. For
            // example, from A01 and to A99 yield EMP_NO BETWEEN 'A01' AND 'A99'.
            sSQL +=!string.IsNullOrEmpty(empFrom) && !string.IsNullOrEmpty(empTo) ? " AND EMPLOYEE.EMP_NO BETWEEN '"+SqlEscape(empFrom)+"' AND '"+SqlEscape(empTo)+"' " 
                : !string.IsNullOrEmpty(empFrom) ? "AND EMPLOYEE.EMP_NO >= '"+SqlEscape(empFrom)+"' "
                : !string.IsNullOrEmpty(empTo) ? "AND EMPLOYEE.EMP_NO <= '"+SqlEscape(empTo)+"' " : "";

            // The pay-group window is taken from the first period in PeriodIn or, failing that,
            // from the single period.
            string gtp = (!string.IsNullOrEmpty(query.PeriodIn.Trim()) ? query.PeriodIn.Trim().Split(',').FirstOrDefault() : query.Period.Trim());
            // The window covers pay-group rows with WEEKNUMBER 1 whose period is either the first
            // four characters of gtp followed by '01', or gtp itself. Because of the LEFT JOIN, an
            // employee whose pay group has no such row gets a NULL START_DATE, so it is kept only
            // when LAST_PAYMENT_DATE is NULL or equals the literal default date.
            sSQL += ") A\r\n LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD IN (LEFT('"+gtp+"',4) + '01','"+gtp+"') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX \r\n"+
                                                  " ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP\r\n WHERE (LAST_PAYMENT_DATE IS NULL \r\n OR LAST_PAYMENT_DATE = '1900-01-01' \r\n OR START_DATE <= LAST_PAYMENT_DATE)";

            return sSQL;
        }


        /// <summary>
        /// Returns the employee numbers found in P_HTRX for the period but missing from EMPSERV for
        /// the same period, as a comma-separated list in EMP_NO order, or an empty string when
        /// there are none. For example, P_HTRX holding E1, E2, E3 and EMPSERV holding E1, E3 gives
        /// "E2".
        /// </summary>
        public string GetEMPSERV(ref DbConnect DbConn, string period, string empFrom, string empTo)
        {
            string sResult = string.Empty;

            string sEmpFrom;
            DataTable dtHTRX = new DataTable();
            DataTable dtEMPSERV = new DataTable();

            // The fragment opens with a closing quote and leaves its last value unclosed, because
            // it is spliced inside the period literal. With period P and bounds A and B the text
            // reads PERIOD='P' AND EMPLOYEE.EMP_NO BETWEEN 'A' AND 'B'; with no bounds it reads
            // PERIOD='P'.
            if (string.IsNullOrEmpty(empFrom))
            {
                if (string.IsNullOrEmpty(empTo)) sEmpFrom = string.Empty;
                else sEmpFrom = "' AND EMPLOYEE.EMP_NO <= '" + SqlEscape(empTo);
            }
            else
            {
                if (string.IsNullOrEmpty(empTo)) sEmpFrom = "' AND EMPLOYEE.EMP_NO >= '" + SqlEscape(empFrom);
                else sEmpFrom = "' AND EMPLOYEE.EMP_NO BETWEEN '" + SqlEscape(empFrom) + "' AND '" + SqlEscape(empTo);
            }

            // Rows with TRIAL_RUN 'T' are excluded, while NULL TRIAL_RUN rows are kept explicitly
            // because <> alone would drop them.
            string sSQL = "SELECT DISTINCT RTRIM(P_HTRX.EMPCODE)EMP_NO \r\n"+
                         " FROM P_HTRX INNER JOIN EMPLOYEE ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO \r\n" +  
                         " WHERE P_HTRX.PERIOD='" + SqlEscape(period.Trim()) +  sEmpFrom + "' AND(P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          (ReportEngine.HideWage()+ReportEngine.XQuery()+ReportEngine.UQuery()).Trim();

            bool bRes = DbConn.FillTable(sSQL, DbConn.dbTrans, dtHTRX);

            // Sorting through a DataView and ToTable fixes the order in which missing employees
            // are appended to the result.
            DataView dv = new DataView(dtHTRX);
            dv.Sort = "EMP_NO";
            dtHTRX = dv.ToTable();


            sSQL = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO \r\n" +
                   " FROM EMPSERV INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO \r\n" + 
                   " WHERE PERIOD='" + SqlEscape(period.Trim()) + sEmpFrom + "' \r\n"+ 
                   (ReportEngine.HideWage() + ReportEngine.XQuery() + ReportEngine.UQuery()).Trim();

            bRes = DbConn.FillTable(sSQL, DbConn.dbTrans, dtEMPSERV);

            DataView dv2 = new DataView(dtEMPSERV);
            dv2.Sort = "EMP_NO";
            dtEMPSERV = dv2.ToTable();


            foreach (DataRow dr in dtHTRX.Rows)
            {
                // Matching trims and upper-cases both sides, so case or trailing-space differences
                // between the two tables do not count as missing.
                var results2 = from myRow in dtEMPSERV.AsEnumerable()
                               where myRow["EMP_NO"].ToString().Trim().ToUpper() == dr["EMP_NO"].ToString().Trim().ToUpper()
                               select myRow;

                if (results2.AsDataView().Count == 0)
                {
                    sResult = sResult + dr["EMP_NO"].ToString().Trim() + ",";
                }
            }


            if (sResult != string.Empty)
            {
                // Drops the trailing comma left by the loop. An empty result stays empty.
                sResult = sResult.Substring(0, sResult.Length - 1);
            }



            return sResult;
        }

        /// <summary>
        /// Post-processes TRXTABLE rows in place. It may set DAY from the employee's BASIC
        /// frequency and append a day or hour count to DEDUCTION. Each lookup loads a temporary
        /// table into DbConn.dbDataSet and removes it again before the next row.
        /// </summary>
        private void UpdateTRXTable(ref DbConnect DbConn, string sPeriod, string sCycle)
        {
            string sSQL = string.Empty;

            sPeriod = SqlEscape(sPeriod);
            // Turns a comma-separated cycle list into the inside of a quoted IN list; "A,B"
            // becomes A','B, which renders as IN ('A','B').
            sCycle = sCycle.Replace("'", "''").Replace(",", "','");

            if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count; i++)
                {
                    // Only rows with ID "1" and LSORT "0" get the BASIC lookup. Both values are
                    // compared as trimmed text.
                    if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["ID"].ToString().Trim() == "1" && DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["LSORT"].ToString().Trim() == "0")
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i];

                        // This lookup always uses cycle 'E', whatever cycles the report covers.
                        sSQL = "SELECT * FROM P_HTRX WHERE PERIOD = '" + sPeriod + "' AND EMPCODE = '" + SqlEscape(dr["EMP_NO"].ToString().Trim()) + "' AND PAYCODE = 'BASIC' AND CYCLE = 'E'";

                        bool bRes = DbConn.OpenTable(sSQL, false, "BasicTable");
                        
                        if (!bRes)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["BasicTable"].Rows.Count != 0)
                        {
                            // DAY is overwritten only when a BASIC row exists and its FREQUENCY is
                            // non-blank; otherwise it keeps the procedure's value.
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["BasicTable"].Rows[0]["FREQUENCY"].ToString().Trim()))
                            {
                                dr.SetField("DAY", DbConn.dbDataSet.Tables["BasicTable"].Rows[0]["FREQUENCY"].ToString().Trim());
                            }
                        }

                        // Removing the table means each row starts without a BasicTable left over
                        // from an earlier row.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["BasicTable"]);
                    }

                    // Rows with RSORT "1" or "2" have the summed frequency of their DEDUCTION pay
                    // code appended as a count.
                    if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["RSORT"].ToString().Trim() == "1" || DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["RSORT"].ToString().Trim() == "2")
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i];

                        sSQL = "SELECT * FROM P_HTRX WHERE PERIOD = '" + sPeriod + "' AND EMPCODE = '" + SqlEscape(dr["EMP_NO"].ToString().Trim()) + "' AND PAYCODE = '" + SqlEscape(dr["DEDUCTION"].ToString().Trim()) + "' AND CYCLE IN ('" + sCycle + "')";

                        bool bRes = DbConn.OpenTable(sSQL, false, "NPLAbsentTable");
                        
                        if (!bRes)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }

                        if (DbConn.dbDataSet.Tables["NPLAbsentTable"].Rows.Count != 0)
                        {
                            // Query.Decrypt supplies the AMT_EE column expression that matches the
                            // session's encryption setting.
                            sSQL = "SELECT SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AS SUM_AMT, SUM(FREQUENCY) AS SUM_FREQ FROM P_HTRX WHERE PERIOD = '" + sPeriod + "' AND EMPCODE = '" + SqlEscape(dr["EMP_NO"].ToString().Trim()) + "' AND PAYCODE = '" + SqlEscape(dr["DEDUCTION"].ToString().Trim()) + "' AND CYCLE IN ('" + sCycle + "')";

                            bRes = DbConn.OpenTable(sSQL, false, "NPLAbsentSumTable");

                            if (!bRes)
                            {
                                ErrMsg = DbConn.ErrMsg;
                            }

                            if (DbConn.dbDataSet.Tables["NPLAbsentSumTable"].Rows.Count != 0)
                            {
                                string fq = DbConn.dbDataSet.Tables["NPLAbsentSumTable"].Rows[0]["SUM_FREQ"].ToString().Trim();
                                // Deduction names containing "Hr-" or "Hour" are counted in hours,
                                // all others in days. A sum of "1" gives " (1 hour)" or " (1
                                // day)", "0" or blank gives nothing, and any other text such as
                                // "3" gives " (3 hours)" or " (3 days)". Matching is on the text,
                                // so only an exact "1" takes the singular.
                                if (dr["DEDUCTION"].ToString().Trim().Contains("Hr-") || dr["DEDUCTION"].ToString().Trim().Contains("Hour"))
                                {
                                    if (fq == "1")
                                    {
                                        fq = " (1 hour)";
                                    }
                                    else if ((fq == "0" || fq == "") || string.IsNullOrEmpty(fq))
                                    {
                                        fq = "";
                                    }
                                    else
                                    {
                                        fq = " (" + fq + " hours)";
                                    }
                                }
                                else
                                {
                                    if (fq == "1")
                                    {
                                        fq = " (1 day)";
                                    }
                                    else if ((fq == "0" || fq == "") || string.IsNullOrEmpty(fq))
                                    {
                                        fq = "";
                                    }
                                    else
                                    {
                                        fq = " (" + fq + " days)";
                                    }
                                }

                                // The count is appended to the trimmed name, so "NPL" with a sum
                                // of 2 becomes "NPL (2 days)".
                                dr.SetField("DEDUCTION", dr["DEDUCTION"].ToString().Trim() + fq);
                            }

                            // The sum table exists only when the detail query found rows, so it is
                            // removed inside that branch, and the detail table after it.
                            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["NPLAbsentSumTable"]);
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["NPLAbsentTable"]);
                    }
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: a'b becomes a''b.
        /// Null passes through as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string AddCycleParameters(string cycle, Dictionary<string, object> parms)
        {
            string[] cycles = (cycle ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < cycles.Length; i++)
            {
                parms.Add("CYCLE" + i, cycles[i]);
                names.Add("@CYCLE" + i);
            }
            return string.Join(",", names);
        }
    }
}
