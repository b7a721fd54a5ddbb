using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using System.Data.Common;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Stateless apart from sErrMsg, so one instance can serve many calls. Every database call goes
    /// through the DbConnect that the caller passes in, and the class never opens or closes that
    /// connection itself.
    /// </summary>
    public class UtilityPayRoll
    {

        /// <summary>
        /// Holds the last failure text recorded by the methods that report through this class. The
        /// SqlCommand-based methods write to DbConn.ErrMsg instead, so callers must read whichever
        /// one the method they called sets.
        /// </summary>
        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Runs s_Initialize_MasterPayGroup for the given year and puts the first value the
        /// procedure returns into sResult. Returns true when the call completes. Returns false,
        /// with the full exception text on DbConn.ErrMsg, when anything throws.
        /// </summary>
        public bool IniPayGroupMaster(ref DbConnect DbConn, int year, ref int sResult)
        {
            // Zeroed first so that a failed call leaves 0 in sResult rather than the caller's
            // earlier value.
            sResult = 0;

            try
            {
                // GetDbConnObj<SqlConnection>() asks DbConn for its connection as a SqlConnection,
                // so this and the other SqlCommand-based methods here only work when DbConnect is
                // backed by SQL Server.
                SqlCommand objCommand = new SqlCommand("s_Initialize_MasterPayGroup", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@YEAR", year);

                // In ADO.NET a CommandTimeout of 0 means no time limit, so a long-running rollover
                // procedure is never cut off by the client.
                objCommand.CommandTimeout = 0;

                // ExecuteScalar returns the first column of the first row. If the procedure
                // returns no row or a non-int value, the cast throws, the catch turns that into a
                // false result, and sResult keeps the 0 set above.
                sResult = (int)objCommand.ExecuteScalar();

                return true;

            }
            catch (Exception e)
            {
                // ToString records the exception type, message and stack trace, not just the
                // message, so this ErrMsg is longer than the err.Message text that checkYear
                // stores.
                DbConn.ErrMsg = e.ToString();
                return false;
            }

        }


        /// <summary>
        /// Runs s_Initialize_PaygroupDetails for the year. It follows the same contract as
        /// IniPayGroupMaster: sResult receives the procedure's first returned value, and any
        /// exception yields false with the text on DbConn.ErrMsg.
        /// </summary>
        public bool IniPayGroupDetails(ref DbConnect DbConn, int year, ref int sResult)
        {
            sResult = 0;

            try
            {
                SqlCommand objCommand = new SqlCommand("s_Initialize_PaygroupDetails", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@YEAR", year);

                objCommand.CommandTimeout = 0;

                sResult = (int)objCommand.ExecuteScalar();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }

        }

        /// <summary>
        /// Runs s_initialize_allowance for the year, with the same result and error contract as
        /// IniPayGroupMaster.
        /// </summary>
        public bool IniAllowance(ref DbConnect DbConn, int year, ref int sResult)
        {
            sResult = 0;

            try
            {
                SqlCommand objCommand = new SqlCommand("s_initialize_allowance", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@YEAR", year);

                objCommand.CommandTimeout = 0;

                sResult = (int)objCommand.ExecuteScalar();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }

        }
        /// <summary>
        /// Runs s_initialize_allowance_my for the year, with the same contract as IniAllowance.
        /// Only the procedure name differs.
        /// </summary>
        public bool IniAllowance_my(ref DbConnect DbConn, int year, ref int sResult)
        {
            sResult = 0;

            try
            {
                SqlCommand objCommand = new SqlCommand("s_initialize_allowance_my", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@YEAR", year);

                objCommand.CommandTimeout = 0;

                sResult = (int)objCommand.ExecuteScalar();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }

        }


        /// <summary>
        /// Picks the procedure by year. Years up to and including 2010 call s_initialize_cpfnew.
        /// The years 2013–2017, 2022 and 2023 succeed without touching the database. Every other
        /// year above 2010 calls s_initialize_cpfnew2. For example, 2009 runs cpfnew, 2015 returns
        /// true with sResult 0, and 2019 runs cpfnew2.
        /// </summary>
        public bool IniCPFNew(ref DbConnect DbConn, int year, ref int sResult)
        {
            sResult = 0;

            bool sV = false;

            // This test runs before the list of skipped years, so a year at or below 2010 always
            // reaches s_initialize_cpfnew, whatever the list holds.
            if (year <= 2010)
            {
                try
                {
                    SqlCommand objCommand = new SqlCommand("s_initialize_cpfnew", DbConn.GetDbConnObj<SqlConnection>());

                    objCommand.CommandType = CommandType.StoredProcedure;

                    objCommand.Parameters.AddWithValue("@YEAR", year);

                    objCommand.CommandTimeout = 0;

                    sResult = (int)objCommand.ExecuteScalar();

                    return true;

                }
                catch (Exception e)
                {
                    DbConn.ErrMsg = e.ToString();
                    return sV = false;
                }
            }
            else if (year == 2013 ||
                     year == 2014 ||
                     year == 2015 ||
                     year == 2016 ||
                     year == 2017 ||
                     year == 2022 ||
                     year == 2023
                )
            {
                // For these listed years the method reports success while running no procedure,
                // and sResult stays 0. Callers cannot tell this case from a procedure that
                // returned 0.
                return sV = true;
            }
            else if (year > 2010)
            {
                // Reached only by years above 2010 that are not in the list above, such as 2011,
                // 2012, 2018 to 2021, and 2024 onward.
                try
                {
                    SqlCommand objCommand = new SqlCommand("s_initialize_cpfnew2", DbConn.GetDbConnObj<SqlConnection>());

                    objCommand.CommandType = CommandType.StoredProcedure;

                    objCommand.Parameters.AddWithValue("@YEAR", year);

                    objCommand.CommandTimeout = 0;

                    sResult = (int)objCommand.ExecuteScalar();

                    return sV = true;

                }
                catch (Exception e)
                {
                    DbConn.ErrMsg = e.ToString();
                    return sV = false;
                }
            }

            return sV;

        }

        /// <summary>
        /// Copies the previous year's FW_LEVY rows into the target year, but only for classes that
        /// have no row in the target year yet. Rerunning it therefore adds nothing for classes
        /// already present instead of duplicating them.
        /// </summary>
        public bool IniFWLevy(ref DbConnect DbConn, int year, ref int sResult)
        {

            // These years return true before sResult is reset, so in that case sResult keeps
            // whatever value the caller passed in and no SQL runs.
            if (year == 2013 ||
                year == 2014 ||
                year == 2015 ||
                year == 2016 ||
                year == 2017 ||
                year == 2018
                )
            {
                return true;
            }

            sResult = 0;
            try
            {
                // Year values are spliced into the SQL text as quoted strings. For year 2025 the
                // batch selects rows with [YEAR] = '2024' whose CLASS does not appear under
                // '2025', sets their YEAR to '2025', and inserts them. INSERT ... SELECT * relies
                // on the temp table's remaining columns lining up in order with FW_LEVY's
                // insertable columns once ID is removed.
                string sSql = @"-- Create a temporary table with the desired records 
SELECT* INTO #TMPBIGTABLE  
FROM FW_LEVY 
WHERE[YEAR] = '" + (year - 1).ToString() + @"' 
AND CLASS NOT IN(SELECT CLASS FROM FW_LEVY WHERE[YEAR] = '" + year.ToString() + @"') 
--Drop the ID column to avoid duplicate ID issues 
ALTER TABLE #TMPBIGTABLE DROP COLUMN ID 
--Update the year in the temporary table 
UPDATE #TMPBIGTABLE  
SET[YEAR] =  '" + year.ToString() + @"' 
-- Insert the new records into the FW_LEVY table 
INSERT INTO FW_LEVY 
SELECT* FROM #TMPBIGTABLE 
--Clean up by dropping the temporary table 
DROP TABLE #TMPBIGTABLE ";

                // A false result from DbConn.ExecuteScalar is passed straight back. This method
                // adds no message of its own, so the explanation is whatever DbConn recorded.
                bool bRet = DbConn.ExecuteScalar(sSql, false, ref sResult);
                if (bRet == false)
                {
                    return false;
                }

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Replaces the target year's LEAVESET rows with the previous year's rows, moving
        /// START_DATE and END_DATE forward by one year. Unlike the SqlCommand-based methods, a
        /// failure is thrown as an exception carrying DbConn.ErrMsg, so a normal return is always
        /// true.
        /// </summary>
        public bool IniLeaveSet(ref DbConnect DbConn, int year, ref int sResult)
        {
            bool bRet = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            int sRowCount = 0;

            // The key is ParamSyntax plus "Year", which the batch below refers to as @YEAR.
            param = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "Year", year }
            };

            // For @YEAR = 2025, PERIOD_PREV becomes '2024' and PERIOD_NEXT '2025'. All 2025 rows
            // are deleted first, so a rerun replaces rather than duplicates. Each 2024 row is then
            // copied with PERIOD 2025 and with its dates shifted by DATEADD(YEAR, 1), which moves
            // 29 February to 28 February. COALESCE stores '' wherever LEAVE_SCHEME or COMPANY_CODE
            // is NULL. The final SELECT counts the 2025 rows.
            string sSql = @"DECLARE @PERIOD_PREV VARCHAR(4);
 DECLARE @PERIOD_NEXT VARCHAR(4); 
 BEGIN
 SET @PERIOD_PREV = @YEAR-1; 
 SET @PERIOD_NEXT = @YEAR; 
 DELETE FROM LEAVESET WHERE PERIOD=@YEAR; 
 INSERT INTO  LEAVESET (PERIOD,SCHEME,START_DATE,END_DATE,METHOD_C_A,CUT_OFF_DATE,LEAVE_ENTITLEMENT, 
 PRORATE_METHOD,CURRENT_METHOD,CATEGORY,ALTERNATE,INIT_CF,INIT_ADJU,INIT_DAY,INIT_ROUND,LEAVE_CODE,LEAVE_SCHEME,COMPANY_CODE,CUT_OFF_QUERY) 
 SELECT 
 CONVERT(INT, @PERIOD_NEXT), 
 SCHEME, 
 DATEADD (YEAR,1,START_DATE) AS [START_DATE], 
 DATEADD (YEAR,1,END_DATE)     AS [END_DATE], 
 METHOD_C_A, 
 CUT_OFF_DATE, 
 LEAVE_ENTITLEMENT, 
 PRORATE_METHOD, 
 CURRENT_METHOD, 
 CATEGORY, 
 ALTERNATE, 
 INIT_CF, 
 INIT_ADJU, 
 INIT_DAY, 
 INIT_ROUND, 
 LEAVE_CODE, 
 (SELECT COALESCE(LEAVE_SCHEME, '')), 
 (SELECT COALESCE(COMPANY_CODE, '')), 
 CUT_OFF_QUERY 
 FROM  LEAVESET  
 WHERE PERIOD=@PERIOD_PREV; 
 SELECT COUNT(*) AS [ROWCOUNT] FROM  LEAVESET  WHERE PERIOD=@YEAR; 
 END";

            try
            {

                // The row count from the batch's last SELECT lands in the local sRowCount.
                bRet = DbConn.ExecuteScalar(sSql, false, ref sRowCount, param);
                if (bRet == false)
                {
                    // DbConn.ErrMsg is trimmed, so it must not be null when ExecuteScalar fails.
                    throw new Exception(DbConn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;

            }

            return bRet;

        }

        /// <summary>
        /// Runs s_initialize_employeePayGroupDetails for the year. Unlike its siblings, it uses
        /// ExecuteNonQuery, so sResult gets the rows-affected figure the server reports rather than
        /// a value the procedure selects. ADO.NET reports -1 when no row count is available.
        /// </summary>
        public bool IniEmployeePaygroup(ref DbConnect DbConn, int year, ref int sResult)
        {
            sResult = 0;

            try
            {
                SqlCommand objCommand = new SqlCommand("s_initialize_employeePayGroupDetails", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@YEAR", year);

                objCommand.CommandTimeout = 0;

                sResult = (int)objCommand.ExecuteNonQuery();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Rebuilds EMPLOYEEPAYGROUPDETAILS for YEAR from the previous year's rows. Only employees
        /// who are still being paid are carried forward. Any error recorded on dbconn is thrown, so
        /// a normal return is always true, and count receives the number of rows now stored for
        /// YEAR.
        /// </summary>
        public bool InitializeEmpPayGroupDetails(string YEAR, ref DbConnect dbconn, ref int count)
        {
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "YEAR", YEAR }
            };
            // For YEAR '2025', STARTDATE becomes '01/01/2025', all 2025 rows are deleted, and each
            // 2024 row is copied with [Year]+1 for employees whose LAST_PAYMENT_DATE is on or
            // after that date, is NULL, or equals '01/01/1900'. The WHERE clause tests [Year] from
            // the joined table, so an employee with no 2024 row contributes nothing despite the
            // LEFT OUTER JOIN. SET NOCOUNT ON suppresses rows-affected messages from the DELETE
            // and INSERT.
            string query = " DECLARE @STARTDATE      VARCHAR(10), @ENDDATE  VARCHAR(10); \r\n BEGIN \r\n SET @STARTDATE                = '01/01/'+CONVERT(VARCHAR(4), @YEAR); \r\n SET @ENDDATE                  = '12/31/'+CONVERT(VARCHAR(4), @YEAR); \r\n SET NOCOUNT ON; \r\n BEGIN  \r\n DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE [YEAR]=@YEAR; \r\n INSERT INTO EMPLOYEEPAYGROUPDETAILS (PAYGROUP,[YEAR],[WeekNumber],[EMP_NO],[Day1],[Day2],[Day3],[Day4], \r\n [Day5],[Day6],[Day7],[Day8],[Day9],[Day10]) \r\n SELECT PAYGROUP \r\n ,[Year]+1 AS [YEAR] \r\n ,[WeekNumber] \r\n ,EMPLOYEE.[EMP_NO] \r\n ,[Day1] \r\n ,[Day2] \r\n ,[Day3] \r\n ,[Day4] \r\n ,[Day5] \r\n ,[Day6] \r\n ,[Day7] \r\n ,[Day8] \r\n ,[Day9] \r\n ,[Day10] \r\n FROM EMPLOYEE LEFT OUTER JOIN EMPLOYEEPAYGROUPDETAILS ON EMPLOYEEPAYGROUPDETAILS.EMP_NO=EMPLOYEE.EMP_NO \r\n WHERE [Year] = @YEAR - 1  \r\n       AND (EMPLOYEE.LAST_PAYMENT_DATE >= @STARTDATE \r\n       OR  (EMPLOYEE.LAST_PAYMENT_DATE IS NULL  \r\n       OR   EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900')) \r\n END  \r\n SELECT COUNT(*) AS[ROWCOUNT] FROM EMPLOYEEPAYGROUPDETAILS WHERE [YEAR]=@YEAR;  \r\n END ";
            try
            {
                // Runs inside whatever transaction setting the connection itself carries in
                // dbTrans. The boolean result is not read; failure is judged only by dbconn.ErrMsg
                // being non-empty after the call.
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref count, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }


        /// <summary>
        /// Same rollover as InitializeEmpPayGroupDetails but limited to one employee, and the
        /// caller chooses whether it runs in the transaction. It deletes and re-copies only that
        /// employee's rows for YEAR, and count receives that employee's row total for YEAR.
        /// </summary>
        public bool InitializeEmpPayGroupDetailsByQuery(string YEAR, string EmpNo, ref DbConnect dbconn, bool bWithTrans, ref int count)
        {
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "YEAR", YEAR },
                { dbconn.ParamSyntax + "EMP_NO", EmpNo }
            };

            // EMP_NO IN(@EMP_NO) with a single parameter acts as an equality test. A comma-joined
            // list of employee numbers would be matched as one literal value, not split into
            // several. Apart from that filter, the date rules and the Year+1 copy match the
            // whole-table version.
            string query = " DECLARE @STARTDATE      VARCHAR(10), @ENDDATE  VARCHAR(10); \r\n BEGIN \r\n SET @STARTDATE                = '01/01/'+CONVERT(VARCHAR(4), @YEAR); \r\n SET @ENDDATE                  = '12/31/'+CONVERT(VARCHAR(4), @YEAR); \r\n SET NOCOUNT ON; \r\n BEGIN  \r\n DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE  EMP_NO IN(@EMP_NO) AND  [YEAR]=@YEAR; \r\n INSERT INTO EMPLOYEEPAYGROUPDETAILS (PAYGROUP,[YEAR],[WeekNumber],[EMP_NO],[Day1],[Day2],[Day3],[Day4], \r\n [Day5],[Day6],[Day7],[Day8],[Day9],[Day10]) \r\n SELECT PAYGROUP \r\n ,[Year]+1 AS [YEAR] \r\n ,[WeekNumber] \r\n ,EMPLOYEE.[EMP_NO] \r\n ,[Day1] \r\n ,[Day2] \r\n ,[Day3] \r\n ,[Day4] \r\n ,[Day5] \r\n ,[Day6] \r\n ,[Day7] \r\n ,[Day8] \r\n ,[Day9] \r\n ,[Day10] \r\n FROM EMPLOYEE LEFT OUTER JOIN EMPLOYEEPAYGROUPDETAILS ON EMPLOYEEPAYGROUPDETAILS.EMP_NO=EMPLOYEE.EMP_NO \r\n WHERE [Year] = @YEAR - 1 AND  EMPLOYEE.EMP_NO IN(@EMP_NO) \r\n       AND (EMPLOYEE.LAST_PAYMENT_DATE >= @STARTDATE \r\n       OR  (EMPLOYEE.LAST_PAYMENT_DATE IS NULL  \r\n       OR   EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900')) \r\n END  \r\n SELECT COUNT(*) AS[ROWCOUNT] FROM EMPLOYEEPAYGROUPDETAILS WHERE EMP_NO IN(@EMP_NO) AND [YEAR]=@YEAR;  \r\n END ";
            try
            {
                // bWithTrans decides whether this runs in the connection's open transaction. The
                // ErrMsg check below still decides success.
                dbconn.ExecuteScalar(query, bWithTrans, ref count, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Aligns the 2014 FWL rates: every PERIOD_PART 1 row for 2014 takes DAILY_RATE and
        /// MAX_PER_MTH from the PERIOD_PART 2 row of the same CLASS. Returns false, with the text
        /// copied into ErrMsg, when dbconn records an error.
        /// </summary>
        public bool UpdateFWL2014Only(ref DbConnect dbconn)
        {
            // Each subquery is correlated on CLASS. A part-1 class with no matching part-2 row
            // gets NULL in both columns, and if a class had two part-2 rows the subquery would
            // raise an error. The year and category are fixed in the text, so the method takes no
            // parameters.
            string query = @"
 UPDATE FW_LEVY 
 SET    FW_LEVY.DAILY_RATE = (SELECT T1.DAILY_RATE 
                            FROM   FW_LEVY T1 
                            WHERE  T1.[YEAR] = '2014' 
                                   AND T1.CATEGORY = 'FWL' 
                                   AND T1.PERIOD_PART = 2 
                                   AND T1.CLASS = FW_LEVY.CLASS), 
      FW_LEVY.MAX_PER_MTH = (SELECT T1.MAX_PER_MTH 
                             FROM   FW_LEVY T1 
                             WHERE  T1.[YEAR] = '2014' 
                                    AND T1.CATEGORY = 'FWL' 
                                    AND T1.PERIOD_PART = 2 
                                    AND T1.CLASS = FW_LEVY.CLASS) 
 WHERE  FW_LEVY.PERIOD_PART = 1 
      AND [YEAR] = '2014' 
      AND CATEGORY = 'FWL' ";
            try
            {
                // false here means the statement runs outside any transaction. Success is judged
                // by dbconn.ErrMsg, not by the return value.
                dbconn.ExecuteNonQuery(query, false);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    sErrMsg = dbconn.ErrMsg;
                    return (false);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Calls s_initialize_costctr with FROMYEAR one less than year and TOYEAR equal to year.
        /// For example, year 2025 passes 2024 and 2025. sResult and error handling match
        /// IniPayGroupMaster.
        /// </summary>
        public bool IniEmployeeCostCentreAllocation(ref DbConnect DbConn, int year, ref int sResult)
        {
            // Both bounds come from the single year argument, so the procedure always spans
            // exactly one year.
            int iFromYear = year - 1;
            int iToYear = year;

            sResult = 0;


            try
            {
                SqlCommand objCommand = new SqlCommand("s_initialize_costctr", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@FROMYEAR", iFromYear);

                objCommand.Parameters.AddWithValue("@TOYEAR", iToYear);

                objCommand.CommandTimeout = 0;

                sResult = (int)objCommand.ExecuteScalar();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }

        }


        /// <summary>
        /// Same as IniEmployeeCostCentreAllocation, but it runs s_initialize_costctr_bonus_special
        /// with the same FROMYEAR/TOYEAR pair.
        /// </summary>
        public bool IniEmployeeCostCentreAllocationBonusSpecial(ref DbConnect DbConn, int year, ref int sResult)
        {
            int iFromYear = year - 1;
            int iToYear = year;

            sResult = 0;

            try
            {
                SqlCommand objCommand = new SqlCommand("s_initialize_costctr_bonus_special", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@FROMYEAR", iFromYear);

                objCommand.Parameters.AddWithValue("@TOYEAR", iToYear);

                objCommand.CommandTimeout = 0;

                sResult = (int)objCommand.ExecuteScalar();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }

        }


        /// <summary>
        /// Loads every PAYGROUPMASTER row for the year into a table named sTblname through
        /// DbConn.OpenTable. Returns that call's result and copies DbConn.ErrMsg into ErrMsg when
        /// it fails.
        /// </summary>
        public bool getPaygroupMaster(ref DbConnect DbConn, string sTblname, int year)
        {
            var param = new Dictionary<string, object>(); ;
            param.Add(DbConn.ParamSyntax + "YEAR", year);
            // ParamSyntax supplies the provider's parameter prefix, so the placeholder in the text
            // matches the dictionary key.
            string ssql = "SELECT * FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR";

            // sTblname is passed through as the name under which DbConn keeps the loaded rows.
            // This method keeps no reference to the data.
            var bresult = DbConn.OpenTable(ssql, sTblname, param);

            if (!bresult) ErrMsg = DbConn.ErrMsg;

            return bresult;
        }

        /// <summary>
        /// Same as the year-only overload, narrowed to one pay group by a second parameter.
        /// </summary>
        public bool getPaygroupMaster(ref DbConnect DbConn, string sTblname, int year, string PayGroup)
        {
            var param = new Dictionary<string, object>(); ;
            param.Add(DbConn.ParamSyntax + "YEAR", year);
            param.Add(DbConn.ParamSyntax + "PAYGROUP", PayGroup);
            string ssql = "SELECT * FROM PAYGROUPMASTER WHERE YEAR=" + DbConn.ParamSyntax + "YEAR AND  PAYGROUP=" + DbConn.ParamSyntax + "PAYGROUP";
            var bresult = DbConn.OpenTable(ssql, sTblname, param);

            if (!bresult) ErrMsg = DbConn.ErrMsg;

            return bresult;
        }


        /// <summary>
        /// Runs SP_REPOPULATE_BATCH for the year. Unlike the Ini methods above, it reports no
        /// count. Returns false, with the exception text on DbConn.ErrMsg, on any failure.
        /// </summary>
        public bool IniBatchQuery(ref DbConnect DbConn, int year)
        {
            try
            {
                SqlCommand objCommand = new SqlCommand("SP_REPOPULATE_BATCH", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@YEAR", year);

                objCommand.CommandTimeout = 0;

                objCommand.ExecuteNonQuery();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }

        }

        /// <summary>
        /// Runs SP_REPOPULATE_EXRATE for the year, with the same no-count, false-on-exception
        /// contract as IniBatchQuery.
        /// </summary>
        public bool IniExcahgeRate(ref DbConnect DbConn, int year)
        {
            try
            {
                SqlCommand objCommand = new SqlCommand("SP_REPOPULATE_EXRATE", DbConn.GetDbConnObj<SqlConnection>());

                objCommand.CommandType = CommandType.StoredProcedure;

                objCommand.Parameters.AddWithValue("@YEAR", year);

                objCommand.CommandTimeout = 0;

                objCommand.ExecuteNonQuery();

                return true;

            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }
        }

        public bool IniLockCompany(ref DbConnect DbConn, int year, string scountry)
        {
            try
            {
                SqlCommand objCommand = new SqlCommand("InsertLockPeriodsAllCompanies", DbConn.GetDbConnObj<SqlConnection>());
                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.Parameters.AddWithValue("@sYear", year);
                objCommand.Parameters.AddWithValue("@sCountry", scountry);
                objCommand.CommandTimeout = 0;
                objCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Runs s_initialize_SDF for the year, with the same contract as IniBatchQuery.
        /// </summary>
        public bool IniSDF(ref DbConnect DbConn, int year)
        {
            try
            {
                SqlCommand objCommand = new SqlCommand("s_initialize_SDF", DbConn.GetDbConnObj<SqlConnection>());
                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.Parameters.AddWithValue("@YEAR", year);
                objCommand.CommandTimeout = 0;
                objCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                DbConn.ErrMsg = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// Runs SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER with the caller's parameter dictionary passed
        /// through unchanged, so the keys must already carry the names the procedure expects. On
        /// failure DbConn's message is copied into ErrMsg; either way the procedure call's result
        /// is returned.
        /// </summary>
        public bool IniEmpServ(ref DbConnect DbConn, Dictionary<string, object> param)
        {
            var bresult = false;

            bresult = DbConn.ExecuteStoredProcedure("SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER", param);
            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Same as IniEmpServ but it calls the procedure whose name ends in _LORREVEX. The same
        /// dictionary rules apply.
        /// </summary>
        public bool IniEmpServLORREVEX(ref DbConnect DbConn, Dictionary<string, object> param)
        {
            var bresult = false;

            bresult = DbConn.ExecuteStoredProcedure("SP_INSERT_EMPLOYEES_EMPSERV_CONV_PER_LORREVEX", param);
            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Recomputes LEN_OF_SVS_YRS and LEN_OF_SVS_MTH on one employee's EMPSERV row for one
        /// PERIOD from HIRED_DATE. A recorded error is thrown rather than returned.
        /// </summary>
        public void UpdateServiceYearAndMonth(string EMPNO, string PERIOD, ref DbConnect DbConn)
        {
            // PERIOD+'01' forms the first day of the period, so PERIOD is expected in yyyymm form.
            // DATEDIFF(M, ...) counts month boundaries crossed. For a hire on 2020-04-15 and
            // PERIOD '202503' that count is 59; 59 % 12 is 11, so SER_YEAR becomes 59/12+1 = 5 and
            // SER_MONTH takes the '' branch. For a count of 30, SER_YEAR is 2 and SER_MONTH is
            // 30%12+1 = 7.
            string query = "UPDATE EMPSERV SET LEN_OF_SVS_YRS=A.SER_YEAR,LEN_OF_SVS_MTH=A.SER_MONTH \r\n" +
             "FROM \r\n" +
             "( \r\n" +
             "SELECT EMPLOYEE.EMP_NO,PERIOD, \r\n" +
             "(CASE WHEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)=11 THEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') / 12)+1 ELSE (DATEDIFF(M, HIRED_DATE, PERIOD+'01') / 12) END)SER_YEAR, \r\n" +
             "(CASE WHEN (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)=11 THEN '' ELSE (DATEDIFF(M, HIRED_DATE, PERIOD+'01') % 12)+1 END)SER_MONTH \r\n" +
             "FROM EMPSERV,EMPLOYEE \r\n" +
             "WHERE EMPSERV.EMP_NO=EMPLOYEE.EMP_NO \r\n" +
             "AND EMPLOYEE.EMP_NO=@EMP_NO \r\n" +
             "AND PERIOD = @PERIOD \r\n" +
             ")A \r\n" +
         "WHERE A.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD=A.PERIOD ";

            // EMP_NO and PERIOD are bound as parameters, so only the one employee's row for that
            // period is updated.
            Dictionary<string, object> parameter = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "EMP_NO", EMPNO },
                { DbConn.ParamSyntax + "PERIOD", PERIOD }
            };

            try
            {
                // Runs in the connection's current transaction setting. Failure is read from
                // DbConn.ErrMsg afterwards rather than from the return value.
                DbConn.ExecuteNonQuery(query, DbConn.dbTrans, parameter);
                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }

        }

        /// <summary>
        /// Rolls the INCOMETB tax bands forward for companies listed in COMPANIES_COUNTRIES under
        /// COUNTRY 'INDONESIA'. Year's rows for those companies are deleted, then the previous
        /// year's rows are copied with YEAR+1. Returns false with ErrMsg set when DbConn reports
        /// failure.
        /// </summary>
        public bool InitializeIncomeTax(ref Lorrerex.DbUtil.DbConnect DbConn, int Year, ref int i)
        {
            // Year is spliced in as a number. For Year 2025 the batch deletes 2025 rows and copies
            // 2024 rows. The closing COUNT has no company filter, so i receives the total of every
            // company's 2025 rows in INCOMETB, not just the rows copied here.
            string query = "BEGIN " +
                            " SET NOCOUNT ON " +
                            " BEGIN " +
                            " DELETE FROM INCOMETB WHERE [YEAR]= " + Year.ToString() + " AND COMPANY_CODE IN (SELECT COMPANYCODE FROM COMPANIES_COUNTRIES WHERE COUNTRY = 'INDONESIA')" +
                            @" INSERT INTO  INCOMETB ([YEAR],FM_AMOUNT,TO_AMOUNT,_PERCENT,FORWHAT,COMPANY_CODE) 
                            SELECT 
                            Convert(INT,[YEAR])+1 AS [YEAR], 
                            FM_AMOUNT,TO_AMOUNT,_PERCENT,FORWHAT,COMPANY_CODE 
                            FROM  INCOMETB 
                            WHERE [YEAR] = " + (Year - 1).ToString() + @"  AND COMPANY_CODE IN (SELECT COMPANYCODE FROM COMPANIES_COUNTRIES WHERE COUNTRY = 'INDONESIA')
                            END 
                            SELECT COUNT(*) AS[ROWCOUNT] FROM  INCOMETB WHERE [YEAR]= " + Year.ToString() +
                        " END ";
            try
            {
                // false means no transaction. i receives the count selected at the end of the
                // batch.
                bool bRet = DbConn.ExecuteScalar(query, false, ref i);
                if (bRet == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return (false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Rolls the PCB_F_MY rows forward: the target Year is cleared, then the previous year's
        /// rows are copied with YEAR+1 and every other column unchanged. i receives the row count
        /// for Year. This is the same delete-then-copy pattern as InitializeIncomeTax, without the
        /// company filter.
        /// </summary>
        public bool InitializePCB(ref Lorrerex.DbUtil.DbConnect DbConn, int Year, ref int i)
        {
            // Deleting first makes a rerun replace the year instead of stacking a second copy. For
            // Year 2025, rows stored under 2024 become 2025.
            string query = "BEGIN " +
                            " SET NOCOUNT ON " +
                            " BEGIN " +
                            " DELETE FROM PCB_F_MY WHERE [YEAR]= " + Year.ToString() +
                            @" INSERT INTO  PCB_F_MY ([YEAR],TAX_CATEGORY,TAXWAGES_FROM,TAXWAGES_TO,F_M,F_R,F_B,F_D,F_C,F_S,F_DU,F_SU) 
                              SELECT  
                              Convert(INT,[YEAR])+1 AS [YEAR], 
                              TAX_CATEGORY,TAXWAGES_FROM,TAXWAGES_TO,F_M,F_R,F_B,F_D,F_C,F_S,F_DU,F_SU 
                              FROM  PCB_F_MY  
                              WHERE [YEAR] = " + (Year - 1).ToString() + @" 
                              END  
                              SELECT COUNT(*) AS[ROWCOUNT] FROM  PCB_F_MY WHERE [YEAR]= " + Year.ToString() +
                        " END ";
            try
            {
                bool bRet = DbConn.ExecuteScalar(query, false, ref i);
                if (bRet == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return (false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Same delete-then-copy rollover for the EPF table. Unlike the other copies, this one
        /// carries the ID column across explicitly, so each new row reuses the ID of the row it
        /// came from.
        /// </summary>
        public bool InitializeEPF(ref Lorrerex.DbUtil.DbConnect DbConn, int Year, ref int i)
        {
            // For Year 2025, all 2025 EPF rows go, and every 2024 row is reinserted with YEAR 2025
            // and its original ID and EPF_CLASS. i receives the count of 2025 rows.
            string query = "BEGIN " +
                            " SET NOCOUNT ON " +
                            " BEGIN " +
                            " DELETE FROM EPF WHERE [YEAR]= " + Year.ToString() +
                            @" INSERT INTO EPF ([YEAR], [SALARY_FROM1], [SALARY_TO1], [EPF_AGE_TYPE], [AGE_CODE], [EPF_DESC], [AGE_FROM], [AGE_TO], [EMP_ER1], [EMP_EE1], [EMP_ER2], [EMP_EE2], [ID], [EPF_CLASS]) 
                              SELECT 
                              Convert(INT,[YEAR])+1 AS [YEAR], 
                              [SALARY_FROM1], [SALARY_TO1], [EPF_AGE_TYPE], [AGE_CODE], [EPF_DESC], [AGE_FROM], [AGE_TO], [EMP_ER1], [EMP_EE1], [EMP_ER2], [EMP_EE2], [ID],[EPF_CLASS] 
                              FROM  EPF 
                              WHERE [YEAR] = " + (Year - 1).ToString() + @" 
                              END  
                              SELECT COUNT(*) AS[ROWCOUNT] FROM EPF WHERE [YEAR]= " + Year.ToString() +
                        " END ";
            try
            {
                bool bRet = DbConn.ExecuteScalar(query, false, ref i);
                if (bRet == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return (false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Runs s_check_year on the caller's connection and transaction and returns the string it
        /// selects. On any exception it returns "" and puts the exception message, without a stack
        /// trace, into ErrMsg.
        /// </summary>
        public string checkYear(int year, IDbConnection con, IDbTransaction tran)
        {
            try
            {
                // The command is created as a SqlCommand behind the IDbCommand interface, which is
                // why the CreateParameter result can be cast to SqlParameter below.
                IDbCommand cmd = new SqlCommand("s_check_year");
                cmd.Connection = con;
                cmd.Transaction = tran;


                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter param1 = (SqlParameter)cmd.CreateParameter();
                param1.ParameterName = "@YEAR";
                param1.Value = year;
                cmd.Parameters.Add(param1);


                // A DBNull value from the procedure makes this cast throw, which lands in the
                // catch. If the procedure returns no row, ExecuteScalar gives null and the method
                // returns null.
                string checkResult = (string)cmd.ExecuteScalar();

                // This executes s_check_year again; its result is not used.
                cmd.ExecuteNonQuery();
                return checkResult;

            }
            catch (Exception err)
            {
                ErrMsg = err.Message;
                return "";
            }

        }

        /// <summary>
        /// Inserts one TPAYSLIP row whose columns and values come from param. DbConn builds both
        /// the statement text and its parameter set from that same dictionary. On failure the
        /// message is copied into ErrMsg and false is returned.
        /// </summary>
        public bool InsertTPaySlip(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareInsertStatement("TPAYSLIP", param);

            var sParam = DbConn.GetParamDictionary(param);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Deletes PayGroupMaster rows matching the conditions in param. PrepareDeleteStatement
        /// builds the statement and GetParamDictionary, given DbConn.ConditionText, builds the
        /// matching parameters, so both must come from the same dictionary. bWithTrans chooses
        /// whether it runs in the open transaction.
        /// </summary>
        public bool RollBackPayGroupMaster(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareDeleteStatement("PayGroupMaster", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Same condition-driven delete as RollBackPayGroupMaster, applied to PayGroupDetails.
        /// </summary>
        public bool RollBackPayGroupDetails(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareDeleteStatement("PayGroupDetails", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Same condition-driven delete, applied to PGRP_TRX.
        /// </summary>
        public bool RollBackPGRP_TRX(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareDeleteStatement("PGRP_TRX", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }



        /// <summary>
        /// Same condition-driven delete, applied to ALLOWNCE.
        /// </summary>
        public bool RollBackALLOWNCE(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareDeleteStatement("ALLOWNCE", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Same condition-driven delete, applied to CPFNEW2.
        /// </summary>
        public bool RollBackCPFNEW2(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareDeleteStatement("CPFNEW2", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Same condition-driven delete, applied to FW_LEVY.
        /// </summary>
        public bool RollBackFW_LEVY(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareDeleteStatement("FW_LEVY", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Same condition-driven delete, applied to EmployeePayGroupDetails.
        /// </summary>
        public bool RollBackEmployeePayGroupDetails(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            var sSQl = DbConn.PrepareDeleteStatement("EmployeePayGroupDetails", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Deletes a whole year of COSTCTR rows by period range. syear "2025" becomes '202501' to
        /// '202512', and BETWEEN includes both ends, so every yyyymm period from January to
        /// December 2025 is removed.
        /// </summary>
        public bool RollBackCostCentre(ref DbConnect DbConn, bool bWithTrans, string syear)
        {
            var sPeriodStart = syear + "01";
            var sPeriodEnd = syear + "12";
            // The bounds are strings, so the range works by text comparison. That holds only while
            // PERIOD values are stored as six-character yyyymm text.
            string sSQl = "DELETE FROM COSTCTR WHERE PERIOD BETWEEN " + DbConn.ParamSyntax + "PERIODSTART AND " + DbConn.ParamSyntax + "PERIODEND";
            var sParam = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIODSTART", sPeriodStart },
                { DbConn.ParamSyntax + "PERIODEND", sPeriodEnd }
            };

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Same condition-driven delete, applied to LEAVESET.
        /// </summary>
        public bool RollBackLeaveSet(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {

            var sSQl = DbConn.PrepareDeleteStatement("LEAVESET", param);
            var sParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Removes a year of BATCH rows by the same yyyy01–yyyy12 range as RollBackCostCentre.
        /// </summary>
        public bool RollBackBatchQuery(ref DbConnect DbConn, bool bWithTrans, string syear)
        {
            var sPeriodStart = syear + "01";
            var sPeriodEnd = syear + "12";
            string sSQl = "DELETE FROM BATCH WHERE PERIOD BETWEEN " + DbConn.ParamSyntax + "PERIODSTART AND " + DbConn.ParamSyntax + "PERIODEND";
            var sParam = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIODSTART", sPeriodStart },
                { DbConn.ParamSyntax + "PERIODEND", sPeriodEnd }
            };

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Removes a year of EXRATE rows by the same yyyy01–yyyy12 period range.
        /// </summary>
        public bool RollBackExchangeRate(ref DbConnect DbConn, bool bWithTrans, string syear)
        {
            var sPeriodStart = syear + "01";
            var sPeriodEnd = syear + "12";
            string sSQl = "DELETE FROM EXRATE WHERE PERIOD BETWEEN " + DbConn.ParamSyntax + "PERIODSTART AND " + DbConn.ParamSyntax + "PERIODEND";
            var sParam = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIODSTART", sPeriodStart },
                { DbConn.ParamSyntax + "PERIODEND", sPeriodEnd }
            };

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Removes a year of COMPANIES_COUNTRIES_LOCK rows, filtering on LOCKPERIOD with the same
        /// yyyy01–yyyy12 range.
        /// </summary>
        public bool RollBackLockPeriod(ref DbConnect DbConn, bool bWithTrans, string syear)
        {
            var sPeriodStart = syear + "01";
            var sPeriodEnd = syear + "12";
            string sSQl = "DELETE FROM COMPANIES_COUNTRIES_LOCK WHERE LOCKPERIOD BETWEEN " + DbConn.ParamSyntax + "PERIODSTART AND " + DbConn.ParamSyntax + "PERIODEND";
            var sParam = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIODSTART", sPeriodStart },
                { DbConn.ParamSyntax + "PERIODEND", sPeriodEnd }
            };

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Unlike the other year rollbacks, SDF is matched by equality: only rows whose PeriodStart
        /// is exactly yyyy01 and whose PeriodEnd is exactly yyyy12 are deleted. For "2025" that
        /// means PeriodStart '202501' and PeriodEnd '202512'.
        /// </summary>
        public bool RollBackSDF(ref DbConnect DbConn, bool bWithTrans, string syear)
        {
            var sPeriodStart = syear + "01";
            var sPeriodEnd = syear + "12";
            string sSQl = "DELETE FROM SDF WHERE PeriodStart =" + DbConn.ParamSyntax + "PERIODSTART AND PeriodEnd=" + DbConn.ParamSyntax + "PERIODEND";
            var sParam = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIODSTART", sPeriodStart },
                { DbConn.ParamSyntax + "PERIODEND", sPeriodEnd }
            };

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Removes a year of EMPSERV rows by the yyyy01–yyyy12 PERIOD range, the counterpart of the
        /// IniEmpServ procedures.
        /// </summary>
        public bool RollBackEmpServ(ref DbConnect DbConn, bool bWithTrans, string syear)
        {
            var sPeriodStart = syear + "01";
            var sPeriodEnd = syear + "12";
            string sSQl = "DELETE FROM EMPSERV WHERE PERIOD BETWEEN " + DbConn.ParamSyntax + "PERIODSTART AND " + DbConn.ParamSyntax + "PERIODEND";
            var sParam = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIODSTART", sPeriodStart },
                { DbConn.ParamSyntax + "PERIODEND", sPeriodEnd }
            };

            var bresult = DbConn.ExecuteNonQuery(sSQl, bWithTrans, sParam);

            if (!bresult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bresult;
            }

            return bresult;
        }

        /// <summary>
        /// Sets the new year's overtime start, mid and end dates for one pay group by taking each
        /// period of the previous year and moving its dates forward one year. Returns false with
        /// ErrMsg set when dbconn records an error; other exceptions are rethrown.
        /// </summary>
        public bool UpdateOtDateFromPGRPTRx(int NewYear, string PayGroup, ref DbConnect dbconn)
        {
            // For NewYear 2025 the CTE reads 2024 rows of the pay group. It rebuilds each PERIOD
            // as YEAR+1 followed by characters 5–6 of the old PERIOD, so '202403' becomes
            // '202503'. The UPDATE then matches the 2025 row with that PERIOD. DATEADD turns 29
            // February into 28 February. A 2025 period with no 2024 counterpart is left unchanged.
            string query = "WITH A AS ( " +
                    " SELECT  " +
                    " DATEADD(year, 1, OT_START_DATE) OT_START_DATE,  " +
                    " DATEADD(year, 1, OT_MID_DATE)OT_MID_DATE,  " +
                    " DATEADD(year, 1, OT_END_DATE) OT_END_DATE,  " +
                    " CONVERT(VARCHAR(10), [YEAR]+1) + SUBSTRING(PERIOD,5,2)PERIOD  " +
                    " FROM PGRP_TRX WHERE [YEAR]= '" + (NewYear - 1).ToString() + "' AND PAY_GROUP=" + dbconn.ParamSyntax + "PAY_GROUP)  " +
                    " UPDATE PGRP_TRX SET   " +
                    " OT_START_DATE = A.OT_START_DATE,  " +
                    " OT_MID_DATE = A.OT_MID_DATE,  " +
                    " OT_END_DATE = A.OT_END_DATE  " +
                    " FROM A  " +
                    " WHERE PGRP_TRX.PERIOD = A.PERIOD AND PAY_GROUP=" + dbconn.ParamSyntax + "PAY_GROUP AND [YEAR]='" + NewYear.ToString() + "';";
            Dictionary<string, object> parameter = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PAY_GROUP", PayGroup }
            };
            try
            {
                // The pay group is bound twice under one key, once inside the CTE and once in the
                // UPDATE filter.
                dbconn.ExecuteNonQuery(query, false, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    sErrMsg = dbconn.ErrMsg;
                    return (false);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }

        }
        /// <summary>
        /// Delete-then-copy rollover for EMPCHILDRATE: Year is cleared, then previous-year rows are
        /// copied with YEAR+1. i receives the row count for Year, and false with ErrMsg is returned
        /// on DbConn failure.
        /// </summary>
        public bool InitializeEmpChildRate(ref Lorrerex.DbUtil.DbConnect DbConn, int Year, ref int i)
        {
            // For Year 2025, CODE, DESCR, both rates, BASERATE and REMARK are copied unchanged
            // from 2024.
            string query = "BEGIN " +
                            " SET NOCOUNT ON " +
                            " BEGIN " +
                            " DELETE FROM EMPCHILDRATE WHERE [YEAR]= " + Year.ToString() +
                            @" INSERT INTO EMPCHILDRATE ([YEAR],[CODE],[DESCR],[RATE100],[RATE50],[BASERATE],REMARK) 
                              SELECT 
                              Convert(INT,[YEAR])+1 AS [YEAR], 
                              [CODE],[DESCR],[RATE100],[RATE50],[BASERATE],REMARK 
                              FROM  EMPCHILDRATE 
                              WHERE [YEAR] = " + (Year - 1).ToString() + @" 
                              END  
                              SELECT COUNT(*) AS[ROWCOUNT] FROM EMPCHILDRATE WHERE [YEAR]= " + Year.ToString() +
                        " END ";
            try
            {
                bool bRet = DbConn.ExecuteScalar(query, false, ref i);
                if (bRet == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return (false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Delete-then-copy rollover for PCBREF_TBL_MY. It follows the same contract as
        /// InitializeEmpChildRate, carrying every refund column forward unchanged.
        /// </summary>
        public bool InitializePcbRefTable(ref Lorrerex.DbUtil.DbConnect DbConn, int Year, ref int i)
        {
            string query = "BEGIN " +
                            " SET NOCOUNT ON " +
                            " BEGIN " +
                            " DELETE FROM PCBREF_TBL_MY WHERE [YEAR]= " + Year.ToString() +
                            @" INSERT INTO PCBREF_TBL_MY ([YEAR],[REFUND_CODE],[DESCRIPTION],[CATEGORY],[TYPE],[LINE_NO],[MAX_REFUND],[STATUS],[IS_GROUP],[GROUP_CODE]) 
                              SELECT 
                              Convert(INT,[YEAR])+1 AS [YEAR], 
                              [REFUND_CODE],[DESCRIPTION],[CATEGORY],[TYPE],[LINE_NO],[MAX_REFUND],[STATUS],[IS_GROUP],[GROUP_CODE] 
                              FROM  PCBREF_TBL_MY 
                              WHERE [YEAR] = " + (Year - 1).ToString() + @" 
                              END  
                              SELECT COUNT(*) AS[ROWCOUNT] FROM PCBREF_TBL_MY WHERE [YEAR]= " + Year.ToString() +
                        " END ";
            try
            {
                bool bRet = DbConn.ExecuteScalar(query, false, ref i);
                if (bRet == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return (false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Delete-then-copy rollover for TAXEXMP_TBL. It follows the same contract as
        /// InitializeEmpChildRate, carrying the exemption columns forward unchanged.
        /// </summary>
        public bool InitializeTaxExmp(ref Lorrerex.DbUtil.DbConnect DbConn, int Year, ref int i)
        {
            string query = "BEGIN " +
                            " SET NOCOUNT ON " +
                            " BEGIN " +
                            " DELETE FROM TAXEXMP_TBL WHERE [YEAR]= " + Year.ToString() +
                            @" INSERT INTO TAXEXMP_TBL ([YEAR],[TAX_EXEMPT_CODE],[DESCRIPTION],[CATEGORY],[TYPE],[LINE_NO],[MAX_EXEMPTION],[STATUS],[IS_GROUP],[GROUP_CODE]) 
                              SELECT 
                              Convert(INT,[YEAR])+1 AS [YEAR], 
                              [TAX_EXEMPT_CODE],[DESCRIPTION],[CATEGORY],[TYPE],[LINE_NO],[MAX_EXEMPTION],[STATUS],[IS_GROUP],[GROUP_CODE] 
                              FROM  TAXEXMP_TBL 
                              WHERE [YEAR] = " + (Year - 1).ToString() + @" 
                              END  
                              SELECT COUNT(*) AS[ROWCOUNT] FROM TAXEXMP_TBL WHERE [YEAR]= " + Year.ToString() +
                        " END ";
            try
            {
                bool bRet = DbConn.ExecuteScalar(query, false, ref i);
                if (bRet == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return (false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Returns one employee's weekly day pattern for a pay group and year from
        /// EMPLOYEEPAYGROUPDETAILS. An error recorded on dbconn is thrown.
        /// </summary>
        public DataTable GetPayGroupDeitalsByPayGroupAndYearAndEmpNo(ref Lorrerex.DbUtil.DbConnect dbconn, string PayGroup, string Year, string EmpNo, bool bWithTrans)
        {
            DataTable dt = new DataTable();
            string query = "SELECT DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,YEAR,PAYGROUP FROM EMPLOYEEPAYGROUPDETAILS WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR AND EMP_NO=@EMP_NO";
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "YEAR",Year},
                                        {dbconn.ParamSyntax + "PAYGROUP",PayGroup},
                                        {dbconn.ParamSyntax + "EMP_NO",EmpNo}
                                    };
            try
            {
                // FillTable writes into dt by reference; the table created above is what the
                // caller receives.
                dbconn.FillTable(query, bWithTrans, ref dt, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns the pay group's own weekly day pattern for a year from PAYGROUPDETAILS, the
        /// group-level counterpart of the per-employee query above.
        /// </summary>
        public DataTable GetPayGroupDeitalsPayGroupYear(ref Lorrerex.DbUtil.DbConnect dbconn, string PayGroup, string Year, bool bWithTrans)
        {
            DataTable dt = new DataTable();
            string query = "SELECT DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,YEAR,PAYGROUP FROM PAYGROUPDETAILS WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "YEAR",Year},
                                        {dbconn.ParamSyntax + "PAYGROUP",PayGroup}
                                    };
            try
            {
                dbconn.FillTable(query, bWithTrans, ref dt, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }
            return dt;
        }

        /// <summary>
        /// Inserts one EMPLOYEEPAYGROUPDETAILS row from a PayGroup object in the connection's
        /// transaction. Returns 0 when the insert completes; any failure surfaces as an exception.
        /// </summary>
        public int InsertEmployeePayGroupDetails(PayGroup paygroup, ref DbConnect dbconn)
        {
            int i = 0;
            string query = "INSERT INTO EMPLOYEEPAYGROUPDETAILS \r\n ([EMP_NO],[PAYGROUP],[YEAR],[WEEKNUMBER],[DAY1],[DAY2],[DAY3],[DAY4],[DAY5],[DAY6],[DAY7],[DAY8],[DAY9],[DAY10])\r\n Values(@EMP_NO,@PAYGROUP,@YEAR,@WEEKNUMBER,@DAY1,@DAY2,@DAY3,@DAY4,@DAY5,@DAY6,@DAY7,@DAY8,@DAY9,@DAY10)";
            // Every '@' in the text is swapped for the provider's parameter prefix so the
            // placeholders match the keys built with ParamSyntax below. The text must therefore
            // contain no other '@' characters.
            query = query.Replace("@", dbconn.ParamSyntax);
            // YEAR is taken from paygroup.Period.Year and the employee number from
            // paygroup.Employee.No, so both Period and Employee must be set on the object.
            Dictionary<string, object> parameter = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO", paygroup.Employee.No },
                { dbconn.ParamSyntax + "PAYGROUP", paygroup.Code },
                { dbconn.ParamSyntax + "YEAR", paygroup.Period.Year },
                { dbconn.ParamSyntax + "WEEKNUMBER", paygroup.Weeknumber },
                { dbconn.ParamSyntax + "DAY1", paygroup.Day1 },
                { dbconn.ParamSyntax + "DAY2", paygroup.Day2 },
                { dbconn.ParamSyntax + "DAY3", paygroup.Day3 },
                { dbconn.ParamSyntax + "DAY4", paygroup.Day4 },
                { dbconn.ParamSyntax + "DAY5", paygroup.Day5 },
                { dbconn.ParamSyntax + "DAY6", paygroup.Day6 },
                { dbconn.ParamSyntax + "DAY7", paygroup.Day7 },
                { dbconn.ParamSyntax + "DAY8", paygroup.Day8 },
                { dbconn.ParamSyntax + "DAY9", paygroup.Day9 },
                { dbconn.ParamSyntax + "DAY10", paygroup.Day10 }
            };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                i = 1;
                throw ex;
            }
            finally
            {
                parameter = null;
            }
            return i;
        }

        /// <summary>
        /// Reads the working-calendar rows (DATE, WORKCODE, ID) of a pay group between two dates
        /// from EMP_CLD_TEMP. BETWEEN includes both fromDate and toDate. An error recorded on
        /// dbconn is thrown.
        /// </summary>
        public DataTable LoadEmpCldByFromToTemp(string PayGroup, DateTime fromDate, DateTime toDate, ref DbConnect dbconn)
        {
            DataTable dtCalendar = new DataTable();
            string query = "SELECT DATE,WORKCODE,ID FROM EMP_CLD_TEMP WHERE PAY_GROUP = @PAY_GROUP AND [DATE] BETWEEN @DATE1 and @DATE2";
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "PAY_GROUP",PayGroup},
                                        {dbconn.ParamSyntax + "DATE1",fromDate},
                                        { dbconn.ParamSyntax + "DATE2", toDate}
                                    };
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, ref dtCalendar, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }
            return dtCalendar;
        }

        /// <summary>
        /// Deletes an employee's EMP_CLD rows from obj.StartDate through obj.EndDate inclusive, in
        /// the connection's transaction. Any recorded error is thrown.
        /// </summary>
        public void DeleteEmployeeCalendar(PayGroup obj, ref DbConnect dbconn)
        {
            string query = "DELETE FROM EMP_CLD WHERE [DATE] BETWEEN @STARTDATE AND @ENDDATE AND EMP_NO = @EMP_NO";
            query = query.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "EMP_NO",obj.Employee.No},
                                        {dbconn.ParamSyntax + "STARTDATE",obj.StartDate},
                                        {dbconn.ParamSyntax + "ENDDATE",obj.EndDate}
                                    };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }
        }

        /// <summary>
        /// Inserts one EMP_CLD row (employee, date, work code) in the connection's transaction.
        /// Returns 0 on success; failures surface as exceptions.
        /// </summary>
        public int InsertEmployeeCalendar(Calendar calendar, ref DbConnect dbconn)
        {
            int i = 0;
            string query = "INSERT INTO EMP_CLD \r\n(\r\n[EMP_NO],\r\n[DATE],\r\n[WORKCODE]\r\n)\r\nValues\r\n(\r\n@EMP_NO,\r\n@DATE,\r\n@WORKCODE\r\n)";
            query = query.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "EMP_NO",calendar.Employee.No},
                                        {dbconn.ParamSyntax + "DATE",calendar.Date},
                                        {dbconn.ParamSyntax + "WORKCODE",calendar.WorkCode}
                                    };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                i = 1;
                throw ex;
            }
            finally
            {
                parameter = null;
            }
            return i;
        }

        /// <summary>
        /// Replaces an employee's calendar in the range with the pay group's working calendar. It
        /// keeps the SHIFT and GROUP_CODE values the employee already had on each date. Runs as one
        /// batch in the connection's transaction and throws on any recorded error.
        /// </summary>
        public void UpdateEmployeeCalendarFromWorkingCalendar(PayGroup obj, ref DbConnect dbconn)
        {
            // The order matters. The existing rows are copied to #TEMP_EMP_CLD before the delete;
            // without that copy, SHIFT and GROUP_CODE would be lost. New rows then take DATE and
            // WORKCODE from EMP_CLD_TEMP for the pay group. The join restores SHIFT and GROUP_CODE
            // only where the same date existed before, so dates new to the employee keep the
            // column defaults.
            string query = @"
	SELECT * INTO #TEMP_EMP_CLD 	
	FROM EMP_CLD	
	WHERE EMP_NO = @EMP_NO	
	AND [DATE] BETWEEN @STARTDATE AND @ENDDATE 	
		
	DELETE FROM EMP_CLD	
	WHERE EMP_NO = @EMP_NO	
	AND [DATE] BETWEEN @STARTDATE AND @ENDDATE 	
		
	INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE)	
	SELECT @EMP_NO	, [DATE], WORKCODE	
	FROM EMP_CLD_TEMP	
	WHERE  [DATE] BETWEEN @STARTDATE AND @ENDDATE	
	AND PAY_GROUP = @PAYGROUP	
		
	UPDATE C	
	SET C.SHIFT = T.SHIFT, C.GROUP_CODE = T.GROUP_CODE	
	FROM EMP_CLD AS C 	
	INNER JOIN #TEMP_EMP_CLD AS T	
	ON C.EMP_NO = T.EMP_NO	
	AND C.[DATE] = T.[DATE]	
	WHERE  C.EMP_NO = @EMP_NO	
	AND C.[DATE] BETWEEN @STARTDATE AND @ENDDATE	
		
	DROP TABLE #TEMP_EMP_CLD;	";

            // Rewrites every '@' placeholder to the provider prefix. The temp-table name uses '#',
            // so it is untouched.
            query = query.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "EMP_NO",obj.Employee.No},
                                        {dbconn.ParamSyntax + "STARTDATE",obj.StartDate},
                                        {dbconn.ParamSyntax + "ENDDATE",obj.EndDate},
                                        {dbconn.ParamSyntax + "PAYGROUP",obj.Code}
                                    };
            try
            {
                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }

        }

        /// <summary>
        /// Counts the pay group's EMP_CLD_TEMP rows dated between fromDate and toDate inclusive.
        /// COUNT(ID) skips rows whose ID is NULL. Errors recorded on dbconn are thrown.
        /// </summary>
        public int GetCountByPayGroupAndFromToDate(string PayGroup, DateTime fromDate, DateTime toDate, ref DbConnect dbconn)
        {
            int iCt = 0;
            string query = "SELECT COUNT(ID) ID FROM EMP_CLD_TEMP WHERE PAY_GROUP = @PAY_GROUP AND [DATE] BETWEEN @DATE1 and @DATE2";
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "PAY_GROUP",PayGroup},
                                        {dbconn.ParamSyntax + "DATE1",fromDate},
                                        { dbconn.ParamSyntax + "DATE2", toDate}
                                    };
            try
            {
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref iCt, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameter = null;
            }
            return iCt;
        }

        /// <summary>
        /// Runs one of two income-tax procedures for a company and year, and never throws. Both a
        /// false result and any exception give false with ErrMsg set. The connection is passed by
        /// value here, unlike most methods in this class.
        /// </summary>
        public bool ExecuteIndonesiaIncomeTaxGenerate(bool IsDefault, string Year, string CompanyCode, DbConnect dbconn)
        {
            var parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "CompanyCode",CompanyCode},
                                        {dbconn.ParamSyntax + "Year",Year}
                                    };

            try
            {
                bool bRet;
                // IsDefault picks InsertIncomeTaxRates; otherwise UpsertIncomeTaxRates runs. Both
                // receive the same CompanyCode and Year parameters.
                if(IsDefault)
                bRet = dbconn.ExecuteStoredProcedure("InsertIncomeTaxRates", parameter);
                else
                bRet = dbconn.ExecuteStoredProcedure("UpsertIncomeTaxRates", parameter);
                if (!bRet)
                {
                    ErrMsg = dbconn.ErrMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Records a user and employee through usp_LogAudit_InsertExceed. Returns true unless the
        /// call throws. The boolean result of ExecuteStoredProcedure is not read, so it does not
        /// affect the return value.
        /// </summary>
        public bool ExecuteLogAuditExceedSubscription(string UserId, string EmpNo, DbConnect dbconn)
        {
            var parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "UserId",UserId},
                                        {dbconn.ParamSyntax + "EmpNo",EmpNo}
                                    };

            try
            {
                dbconn.ExecuteStoredProcedure("usp_LogAudit_InsertExceed", parameter);
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Upserts the subscription and head counts through usp_Upsert_Check_HeadCount, but only
        /// when a table named CHECK_HEADCOUNT exists. An error in the existence check is thrown,
        /// while an exception from the procedure call gives false with ErrMsg set.
        /// </summary>
        public bool ExecuteLogAuditExceedSubscription(int SubscribeCount, int CurrentHeadCount, DbConnect dbconn)
        {
            // sys.tables is the SQL Server catalog of user tables, so the count is 1 when the
            // table exists in the current database and 0 otherwise.
            var sqlTable = "SELECT COUNT(*) FROM sys.tables WHERE name = 'CHECK_HEADCOUNT'";
            int check = 0;
            dbconn.ExecuteScalar(sqlTable, dbconn.dbTrans, ref check);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            var parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "SubscribeCount",SubscribeCount},
                                        {dbconn.ParamSyntax + "CurrentHeadCount",CurrentHeadCount}
                                    };

            try
            {
                // With no CHECK_HEADCOUNT table the method skips the procedure and still returns
                // true.
                if (check == 1)
                    dbconn.ExecuteStoredProcedure("usp_Upsert_Check_HeadCount", parameter);
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one AUDITMAIN row in the connection's transaction. EMP_NO is included only when
        /// audit.Empno is non-empty. Any recorded error is thrown.
        /// </summary>
        public void InsertAuditMain(Audit audit, DbConnect dbconn)
        {
            // The EMP_NO column and its placeholder are added under the same condition, which
            // keeps the column list and VALUES list the same length. Old_Value and New_Value are
            // not parameters: the text returned by Query.Encrypt_Audit, with dbconn.IsEncrypt, is
            // placed directly in the VALUES list. OldValue and NewValue must be non-null because
            // ToString is called on them.
            string query = "INSERT INTO\r\nAUDITMAIN\r\n(\r\n[TableName],\r\n[FieldName],\r\n[Old_Value],\r\n[New_Value],\r\n[UserID],\r\n[Transtamp],\r\n[OP],\r\n[OP_DESC],\r\n[OTHER_DESC],\r\n[PERIOD],\r\n[CYCLE],\r\n[RowID]" + (!string.IsNullOrEmpty(audit.Empno) ? "\r\n,[EMP_NO]" : "") + "\r\n)\r\nValues\r\n(\r\n@TableName,\r\n@FieldName,\r\n" + Query.Encrypt_Audit(audit.OldValue.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt_Audit(audit.NewValue.ToString(), dbconn.IsEncrypt) + ",\r\n@UserID,\r\n@Transtamp,\r\n@OP,\r\n@OP_DESC,\r\n@OTHER_DESC,\r\n@PERIOD,\r\n@CYCLE,\r\n@ROWID" + (!string.IsNullOrEmpty(audit.Empno) ? "\r\n,@EMP_NO" : "") + "\r\n)";
            // This runs after the Encrypt_Audit text is spliced in, so it rewrites any '@' in that
            // text as well as the placeholders.
            query = query.Replace("@", dbconn.ParamSyntax);
            var param = new Dictionary<string, object>()
                                    {
                            { dbconn.ParamSyntax + "TableName", audit.TableName.ToUpper() },
                                        {dbconn.ParamSyntax + "UserID",audit.User.UserID},
                                        {dbconn.ParamSyntax + "Transtamp",audit.TranStamp},
                                        {dbconn.ParamSyntax + "OP",audit.Operation},
                                        {dbconn.ParamSyntax + "OP_DESC",audit.Description},
                                        {dbconn.ParamSyntax + "OTHER_DESC",audit.Otherdesciption},
                                        {dbconn.ParamSyntax + "PERIOD",audit.Period.Value},
                                        {dbconn.ParamSyntax + "CYCLE",audit.Cycle.Code},
                                        {dbconn.ParamSyntax + "ROWID",audit.RowID}
                                    };

            // Added under the same test as the column, so the parameter exists exactly when the
            // query names it.
            if (!string.IsNullOrEmpty(audit.Empno))
                param.Add(dbconn.ParamSyntax + "EMP_NO", audit.Empno);

            try
            {
                // The two setup marker strings are stored exactly as given. Every other field name
                // is upper-cased, as the table name is above.
                if (audit.FieldName == "--Audit User Setup End--" || audit.FieldName == "--Audit User Setup Start--")
                    param.Add(dbconn.ParamSyntax + "FieldName", audit.FieldName);
                else
                    param.Add(dbconn.ParamSyntax + "FieldName", audit.FieldName.ToUpper());

                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Reads the MSG of one message addressed to a user and then deletes it, so each message
        /// can be read only once. On failure ErrMsg gets the message and the original exception is
        /// rethrown with its stack intact.
        /// </summary>
        public string GetMessage(int messageId, string UserId, DbConnect dbconn)
        {
            // MSG_RECOMMEND is converted to nvarchar(max) before being compared with the UserId
            // parameter.
            string query = "SELECT MSG FROM MESSAGES WHERE MSG_ID = @MesageId and CONVERT(nvarchar(max), MSG_RECOMMEND) = @UserId";
            string Message = string.Empty;
            Dictionary<string, object> parameter = new Dictionary<string, object>()
                                    {
                                        {dbconn.ParamSyntax + "MesageId",messageId},
                                        {dbconn.ParamSyntax + "UserId",UserId}
                                    };
            try
            {
                dbconn.ExecuteScalar(query, dbconn.dbTrans, ref Message, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

                // The same parameter dictionary is reused, so the delete targets exactly the rows
                // the select just read. It runs after the read succeeds, so a failed read removes
                // nothing.
                query = "DELETE FROM MESSAGES WHERE MSG_ID = @MesageId and CONVERT(nvarchar(max), MSG_RECOMMEND) = @UserId";

                dbconn.ExecuteNonQuery(query, dbconn.dbTrans, parameter);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                // throw; rethrows the caught exception unchanged, unlike the throw ex used
                // elsewhere in this class.
                ErrMsg = ex.Message;
                throw;
            }

            return Message;
        }
    }
}
