/*
 * Reads LEAVESET rows and re-seeds them each year. Each row holds leave rules for a PERIOD (a
 * year), bounded by START_DATE and END_DATE, with an optional COMPANY_CODE and LEAVE_SCHEME and a
 * LEAVE_CODE. Rows whose COMPANY_CODE and LEAVE_SCHEME are both empty or null act as the default
 * set: several lookups restrict to them, and the hire-date lookup falls back to them last. Each
 * method runs its SQL through the caller's DbConnect inside dbconn.dbTrans and raises any text
 * left in dbconn.ErrMsg as an exception. InitializeLeaveSet produces a new year's rows from the
 * previous year's, and the period and date lookups then read those rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class LeaveSetDAL
    {
        /// <summary>
        /// Shared parameter dictionary. Only InitializeLeaveSet clears it afterwards; the lookups
        /// leave their last dictionary in place until the next call replaces it.
        /// </summary>
        private Dictionary<string, object> param;

        #region Parameter
        public const string tablename = "LEAVESET";
        #endregion

        // Constructors 
        public LeaveSetDAL()
        {

        }

        #region Insert
        /// <summary>
        /// Copies the previous year's LEAVESET rows into period.IniYear and returns how many rows
        /// that year then holds.
        /// </summary>
        public int InitializeLeaveSet(Period period, DbConnect dbconn)
        {
            int retVal = 0;
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "Year", period.IniYear } };
            // For @YEAR = Y, existing Y rows are deleted first so a rerun replaces rather than
            // duplicates them. Every Y-1 row is then re-inserted with PERIOD Y and with START_DATE
            // and END_DATE moved forward one year. CUT_OFF_DATE is copied unchanged, and a null
            // LEAVE_SCHEME or COMPANY_CODE becomes an empty string. The closing SELECT COUNT(*)
            // feeds ExecuteScalar: if Y-1 had 4 rows, retVal becomes 4. If Y-1 had none, Y is left
            // empty and the count is 0.
            string sSQL = @"DECLARE @PERIOD_PREV VARCHAR(4);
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
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref retVal, param);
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

            return retVal;
        }
        #endregion

        //Select : Load PERIOD BY LEAVESET
        public DataTable LoadPeriodByLeaveSet(DbConnect dbconn)
        {
            DataTable dt = new System.Data.DataTable();
            // Lists the years that have a default leave set, in ascending PERIOD order; no
            // parameters are needed.
            string sSQL = @"select PERIOD from LEAVESET where (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        //Select : Load LEAVESET by PERIOD
        public DataTable LoadPeriodByLeaveSet(string Year, DbConnect dbconn)
        {
            DataTable dt = new System.Data.DataTable();
            // Returns every row of the year, both default and company- or scheme-specific.
            string sSQL = @"SELECT * FROM LEAVESET WHERE PERIOD=@PERIOD";
            try
            {
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "PERIOD", Year);
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Picks the leave rules whose date range covers HiredDate, trying the most specific filter
        /// first.
        /// </summary>
        public DataTable LoadPeriodByLeaveSet(string LeaveScheme, string LeaveCode, DateTime HiredDate, string CompanyCode, DbConnect dbconn)
        {
            DataTable dt = new System.Data.DataTable();
            // Six queries are tried in order, each requiring START_DATE <= HiredDate <= END_DATE.
            // They filter on company, scheme and code; then company and code; scheme and code;
            // scheme alone; code alone; and finally the default set with empty company and scheme.
            string sSQL_1 = @"SELECT * FROM LEAVESET WHERE COMPANY_CODE = @COMPANY_CODE AND LEAVE_SCHEME = @LEAVE_SCHEME AND LEAVE_CODE = @LEAVE_CODE AND START_DATE <= @HIRED_DATE  AND END_DATE >= @HIRED_DATE";
            string sSQL_2 = @"SELECT * FROM LEAVESET WHERE COMPANY_CODE = @COMPANY_CODE AND LEAVE_CODE = @LEAVE_CODE AND START_DATE <= @HIRED_DATE  AND END_DATE >= @HIRED_DATE";
            string sSQL_3 = @"SELECT * FROM LEAVESET WHERE LEAVE_SCHEME = @LEAVE_SCHEME AND LEAVE_CODE = @LEAVE_CODE AND START_DATE <= @HIRED_DATE  AND END_DATE >= @HIRED_DATE";
            string sSQL_4 = @"SELECT * FROM LEAVESET WHERE LEAVE_SCHEME = @LEAVE_SCHEME  AND START_DATE <= @HIRED_DATE  AND END_DATE >= @HIRED_DATE";
            string sSQL_5 = @"SELECT * FROM LEAVESET WHERE LEAVE_CODE = @LEAVE_CODE AND START_DATE <= @HIRED_DATE  AND END_DATE >= @HIRED_DATE";
            string sSQL_6 = @"SELECT * FROM LEAVESET WHERE (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND  START_DATE <= @HIRED_DATE  AND END_DATE >= @HIRED_DATE";

            try
            {
                sSQL_1 = sSQL_1.Replace("@", dbconn.ParamSyntax);
                // One dictionary holding all four values serves every query, including those that
                // reference only some of them.
                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "LEAVE_SCHEME", LeaveScheme);
                param.Add(dbconn.ParamSyntax + "LEAVE_CODE", LeaveCode);
                param.Add(dbconn.ParamSyntax + "HIRED_DATE", HiredDate);
                param.Add(dbconn.ParamSyntax + "COMPANY_CODE", CompanyCode);
                dbconn.FillTable(sSQL_1, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // Each later query runs only while dt is still empty, so the first filter that
                // matches wins. If no company, scheme and code row covers the hire date but a
                // company and code row does, that row is returned and the remaining queries are
                // skipped.
                if (dt == null || dt.Rows.Count == 0)
                {
                    dbconn.FillTable(sSQL_2, dbconn.dbTrans, dt, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                if (dt == null || dt.Rows.Count == 0)
                {
                    dbconn.FillTable(sSQL_3, dbconn.dbTrans, dt, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                if (dt == null || dt.Rows.Count == 0)
                {
                    dbconn.FillTable(sSQL_4, dbconn.dbTrans, dt, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                if (dt == null || dt.Rows.Count == 0)
                {
                    dbconn.FillTable(sSQL_5, dbconn.dbTrans, dt, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                // The default-set query is the last resort; if it also finds nothing, an empty
                // table is returned.
                if (dt == null || dt.Rows.Count == 0)
                {
                    dbconn.FillTable(sSQL_6, dbconn.dbTrans, dt, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public DataTable LoadPeriodByDefaultLeaveSet(string Year, DbConnect dbconn)
        {
            DataTable dt = new System.Data.DataTable();
            // Returns only the default-set rows of the year, leaving out company- and
            // scheme-specific ones.
            string sSQL = @"SELECT * FROM LEAVESET WHERE  (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  AND PERIOD=@PERIOD ORDER BY PERIOD";
            try
            {
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "PERIOD", Year);
                dbconn.FillTable(sSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Finds which year's default leave set spans queryDate.
        /// </summary>
        public string LoadDefaultLeaveSetYearByDate(DateTime queryDate, DbConnect dbconn)
        {
            string Year = string.Empty;
            // BETWEEN includes both ends, so a date equal to START_DATE or END_DATE counts as
            // inside.
            string sSQL = "SELECT PERIOD FROM LEAVESET WHERE " +
                " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) " +
                "AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) " +
                " AND @queryDate BETWEEN START_DATE AND END_DATE ";

            try
            {
                sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>();
                param.Add(dbconn.ParamSyntax + "queryDate", queryDate);
                // Year stays string.Empty unless ExecuteScalar writes a PERIOD back. If several
                // default rows cover the date, still only one value comes back.
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref Year, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Year;
        }
    }
}
