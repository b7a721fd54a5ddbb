/*
 * Reads, seeds and edits yearly rows of two contribution-rate tables, CPFNEW and CPFNEW2, which
 * share one column layout of salary bands and per-band rates. Every call goes through a DbConnect
 * supplied by the caller and passes dbconn.dbTrans with each statement, so the caller decides
 * whether several calls share a transaction. After each call the code checks dbconn.ErrMsg and
 * turns a non-empty message into an exception. The two Initialize methods copy the previous year's
 * rows forward. The Load methods return DataTables by year or by ID with a zero-based ROWNO, the
 * Update methods write edited rates back by ID, and both GetEmployerMax overloads read the
 * S5_OW_ER column of CPFNEW2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;

/// <summary>
/// CPF DAL
/// CPF New Data Access Layer deals with CPFNEW and CPFNEW2 database update to alter various rates.
/// It handles initializing CPFNEW from last year CPFNEW, loading of cpfnew based upon the period given
/// and looking up the employer maximum contribution
/// </summary>
namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Keeps no state between calls apart from the param dictionary, and each call receives its
    /// connection as an argument.
    /// </summary>
    public class CpfDAL
    {
        public const String tablename = "CPFNEW";
        public const String tablename2 = "CPFNEW2";
        /// <summary>
        /// Parameter map shared by every method. Each call replaces it with a fresh dictionary
        /// whose keys carry dbconn.ParamSyntax in front of the name. The Initialize and Update
        /// methods set it back to null in their finally blocks, while the Load and GetEmployerMax
        /// methods leave their last map in place. Because it is an instance field, calls on one
        /// instance must not overlap.
        /// </summary>
        private Dictionary<String, Object> param;

        public CpfDAL()
        {
        }

        /// <summary>
        /// This method initializes and insert cpfnew from the previous year upon entering the period link year
        /// If the period year link cpfnew does not exists, copies all elements from the previous period year cpf table.
        /// </summary>
        /// <param name="period">Period business object</param>
        /// <param name="dbconn">Database connection</param>
        /// <returns>Returns 1 if the year was initialized, otherwise 0</returns>
        public Int32 InitializeCPFNEW(Period period, DbConnect dbconn)
        {
            // Receives the batch's scalar result through the ref argument of ExecuteScalar.
            int count = 0;
            param = new Dictionary<string, object>();
            // Keyed on period.IniYear, not period.Year as the Load methods use, so the year being
            // seeded comes from IniYear.
            param.Add(dbconn.ParamSyntax + "Year", period.IniYear);
            // Seeds year N only if CPFNEW has no row for N: every row of year N-1 is copied with
            // [YEAR] raised by one, so the copies carry N. The INSERT has no column list, so the
            // selected columns map by position onto the table's columns and their order must
            // follow the table's. The batch returns 1 after inserting even when year N-1 had no
            // rows, so 1 means the copy ran, not that rows now exist. Existing rows for N are left
            // as they are and give 0.
            String sql = @"BEGIN 
 IF NOT EXISTS (SELECT * FROM CPFNEW WHERE [YEAR]=@YEAR)
 BEGIN 
 INSERT INTO  CPFNEW  
 SELECT 
 Convert(INT,[YEAR])+1 AS [YEAR], 
 CPF_CAT, 
 CPF_AGE_TYPE, 
 AGE_FROM, 
 AGE_TO, 
 AGE_CODE, 
 [DESCRIPTION], 
 SALARY_TO1, 
 SALARY_TO2, 
 SALARY_TO3, 
 SALARY_TO4, 
 SALARY_TO5, 
 S1_EE, 
 S1_ER, 
 S1_MINUS_EE, 
 S1_MINUS_ER, 
 S1_ADD_EE, 
 S1_ADD_ER, 
 S2_EE, 
 S2_ER, 
 S2_MINUS_EE, 
 S2_MINUS_ER, 
 S2_ADD_EE, 
 S2_ADD_ER, 
 S3_EE, 
 S3_ER, 
 S3_MINUS_EE, 
 S3_MINUS_ER, 
 S3_ADD_EE, 
 S3_ADD_ER, 
 S4_EE, 
 S4_ER, 
 S4_MINUS_EE, 
 S4_MINUS_ER, 
 S4_ADD_EE, 
 S4_ADD_ER, 
 S5_AW_EE, 
 S5_AW_ER, 
 S5_OW_EE, 
 S5_OW_ER, 
 S5_MAXWAGE_EE, 
 S5_MAXWAGE_ER, 
 EMP_R4, 
 EMP_E4 
 FROM  CPFNEW  
 WHERE [YEAR]=@YEAR-1 
 SELECT 1 END ELSE SELECT 0 END ";
            try
            {
                // This SQL text is not run through the '@' replacement that the other methods
                // apply, so its @YEAR marker reaches the driver as written.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref count, param);
                // DbConnect reports errors through ErrMsg, so a non-empty trimmed message is
                // raised here as an exception carrying that text.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs on success and on failure alike, so no later call sees this year's
                // parameter.
                param = null;
            }
            // 1 when the copy into the new year ran, 0 when the year already had rows.
            return count;
        }

        /// <summary>
        /// This method initializes and insert cpfnew2 from the previous year upon entering the period link year
        /// Deletes the period year rows and copies all elements from the previous period year cpf table.
        /// </summary>
        /// <param name="period">Period business object</param>
        /// <param name="dbconn">Database connection</param>
        /// <returns>Returns the number of rows for the period year</returns>
        public Int32 InitializeCPFNEW2(Period period, DbConnect dbconn)
        {
            int count = 0;
            param = new Dictionary<string, object>();
            // Uses the same IniYear key as InitializeCPFNEW, so both tables are seeded for the
            // same year.
            param.Add(dbconn.ParamSyntax + "Year", period.IniYear);
            // Unlike the CPFNEW seeding, this batch always deletes year N's rows first and then
            // copies year N-1's rows with [YEAR] plus one. Calling it again therefore replaces any
            // edits made to year N with last year's values, and if year N-1 has no rows, year N
            // ends up empty. The explicit column list leaves ID out. The closing COUNT(*) gives
            // the rows now held for N; for example, 12 rows in N-1 give 12.
            String sql = @"BEGIN 
 SET NOCOUNT ON; 
 BEGIN 
 DELETE FROM CPFNEW2 WHERE [YEAR]=@YEAR 
 INSERT INTO CPFNEW2([YEAR],CPF_CAT,CPF_AGE_TYPE,AGE_FROM,AGE_TO,AGE_CODE,[DESCRIPTION],SALARY_TO1,SALARY_TO2,SALARY_TO3, 
       SALARY_TO4,SALARY_TO5,S1_EE,S1_ER,S1_MINUS_EE,S1_MINUS_ER,S1_ADD_EE,S1_ADD_ER,S2_EE,S2_ER,S2_MINUS_EE,S2_MINUS_ER, 
       S2_ADD_EE,S2_ADD_ER,S3_EE,S3_ER,S3_MINUS_EE,S3_MINUS_ER,S3_ADD_EE,S3_ADD_ER,S4_EE,S4_ER,S4_MINUS_EE,S4_MINUS_ER, 
       S4_ADD_EE,S4_ADD_ER,S5_AW_EE,S5_AW_ER,S5_OW_EE,S5_OW_ER,S5_MAXWAGE_EE,S5_MAXWAGE_ER,EMP_R4,EMP_E4) 
 SELECT 
  Convert(INT,[YEAR])+1 AS [YEAR], 
  CPF_CAT, 
  CPF_AGE_TYPE, 
  AGE_FROM, 
  AGE_TO, 
  AGE_CODE, 
  [DESCRIPTION], 
  SALARY_TO1, 
  SALARY_TO2, 
  SALARY_TO3, 
  SALARY_TO4, 
  SALARY_TO5, 
  S1_EE, 
  S1_ER, 
  S1_MINUS_EE, 
  S1_MINUS_ER, 
  S1_ADD_EE, 
  S1_ADD_ER, 
  S2_EE, 
  S2_ER, 
  S2_MINUS_EE, 
  S2_MINUS_ER, 
  S2_ADD_EE, 
  S2_ADD_ER, 
  S3_EE,
  S3_ER,
  S3_MINUS_EE, 
  S3_MINUS_ER, 
  S3_ADD_EE, 
  S3_ADD_ER, 
  S4_EE, 
  S4_ER, 
  S4_MINUS_EE, 
  S4_MINUS_ER, 
  S4_ADD_EE, 
  S4_ADD_ER, 
  S5_AW_EE, 
  S5_AW_ER, 
  S5_OW_EE, 
  S5_OW_ER, 
  S5_MAXWAGE_EE, 
  S5_MAXWAGE_ER, 
  EMP_R4, 
  EMP_E4  
  FROM CPFNEW2  
  WHERE [Year] = @YEAR - 1  
  END 
  SELECT COUNT(*) AS[ROWCOUNT] FROM CPFNEW2 WHERE [YEAR]=@YEAR;      
 END ";
            try
            {
                // The text is again sent without the '@' replacement. With NOCOUNT on, the
                // COUNT(*) SELECT is the batch's only result set, and count receives it.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref count, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            // Zero means year N-1 had nothing to copy.
            return count;
        }

        /// <summary>
        /// This method to load cpfnew by year to fill cpfnew datagridview
        /// </summary>
        /// <param name="period">Period business object</param>
        /// <param name="dbconn">Database connection</param>
        /// <returns>Loaded cpfnew datatable selected filtered by year</returns>
        public DataTable LoadCPFNewByYear(Period period, DbConnect dbconn)
        {
            // ROW_NUMBER() ordered by CPF_CAT, minus 1, gives a zero-based ROWNO, so three rows
            // for the year get 0, 1 and 2. Rows sharing a CPF_CAT are numbered among themselves in
            // no set order. The * adds every table column after ROWNO.
            String sql = "SELECT ROW_NUMBER() OVER (ORDER BY CPF_CAT)-1 ROWNO, * FROM CPFNEW WHERE YEAR=@YEAR";
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            // Filters on period.Year, not the IniYear used by the Initialize methods.
            param.Add(dbconn.ParamSyntax + "YEAR", period.Year);
            // Rewrites each '@' marker to the connection's parameter prefix so the names match the
            // dictionary keys. With a prefix of ':' the filter becomes YEAR=:YEAR, and with '@'
            // the text is unchanged.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // FillTable loads the query result into dt. A year with no rows returns zero rows
                // rather than an error.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }

            // Returned whether or not it has rows, so callers must check Rows.Count before reading
            // a row.
            return dt;
        }

        /// <summary>
        /// This method to load cpfnew2 by year to fill cpfnew datagridview
        /// </summary>
        /// <param name="period">Period business object</param>
        /// <param name="dbconn">Database connection</param>
        /// <returns>Loaded cpfnew2 datatable selected filtered by year</returns>
        public DataTable LoadCPFNewByYear2(Period period, DbConnect dbconn)
        {
            // Same query shape as LoadCPFNewByYear but against CPFNEW2, so ROWNO is zero-based by
            // CPF_CAT here as well.
            String sql = "SELECT ROW_NUMBER() OVER (ORDER BY CPF_CAT)-1 ROWNO, * FROM CPFNEW2 WHERE YEAR=@YEAR";
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "YEAR", period.Year);
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }

            return dt;
        }

        /// <summary>
        /// This method to load selected cpfnew row details by CPF identity column ID
        /// </summary>
        /// <param name="obj">CPF NEW business object</param>
        /// <param name="dbconn">Database connection</param>
        /// <returns>Loaded selected cpfnew datatable filtered by ID</returns>
        public DataTable LoadCPFNewByID(Cpf obj, DbConnect dbconn)
        {
            // When ID is the identity column it matches at most one row, which then gets ROWNO 0.
            // Keeping ROWNO and * gives the same column set as the by-year load.
            String sql = "SELECT ROW_NUMBER() OVER (ORDER BY CPF_CAT)-1 ROWNO, * FROM CPFNEW WHERE ID=@ID";
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            // Only obj.ID is read from the business object; its other fields do not affect the
            // lookup.
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }

            return dt;
        }

        /// <summary>
        /// This method to load selected cpfnew2 row details by CPF identity column ID
        /// </summary>
        /// <param name="obj">CPF NEW business object</param>
        /// <param name="dbconn">Database connection</param>
        /// <returns>Loaded selected cpfnew2 datatable filtered by ID</returns>
        public DataTable LoadCPFNewByID2(Cpf obj, DbConnect dbconn)
        {
            // CPFNEW2 counterpart of LoadCPFNewByID; a matching ID gives the same single row with
            // ROWNO 0.
            String sql = "SELECT ROW_NUMBER() OVER (ORDER BY CPF_CAT)-1 ROWNO, * FROM CPFNEW2 WHERE ID=@ID";
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }

            return dt;
        }

        /// <summary>
        /// This method updates cpfnew2 by ID
        /// </summary>
        /// <param name="obj">CPF NEW business object</param>
        /// <param name="dbconn">Database connection</param>
        public void UpdateCPFNEW2(Cpf obj, DbConnect dbconn)
        {
            // Overwrites the five salary band limits and every rate column of one CPFNEW2 row.
            // YEAR, CPF_CAT, CPF_AGE_TYPE, AGE_FROM, AGE_TO, AGE_CODE, DESCRIPTION, EMP_R4 and
            // EMP_E4 stay unchanged. An ID that matches no row updates nothing.
            String sql = @"UPDATE CPFNEW2
 SET 
 SALARY_TO1 = @SALARY_TO1, 
 SALARY_TO2 = @SALARY_TO2, 
 SALARY_TO3 = @SALARY_TO3, 
 SALARY_TO4 = @SALARY_TO4, 
 SALARY_TO5 = @SALARY_TO5, 
 S1_EE = @S1_EE, 
 S1_ER = @S1_ER, 
 S1_MINUS_EE = @S1_MINUS_EE, 
 S1_MINUS_ER = @S1_MINUS_ER, 
 S1_ADD_EE = @S1_ADD_EE, 
 S1_ADD_ER = @S1_ADD_ER, 
 S2_EE = @S2_EE, 
 S2_ER = @S2_ER, 
 S2_MINUS_EE = @S2_MINUS_EE, 
 S2_MINUS_ER = @S2_MINUS_ER, 
 S2_ADD_EE = @S2_ADD_EE, 
 S2_ADD_ER = @S2_ADD_ER, 
 S3_EE = @S3_EE, 
 S3_ER = @S3_ER, 
 S3_MINUS_EE = @S3_MINUS_EE, 
 S3_MINUS_ER = @S3_MINUS_ER, 
 S3_ADD_EE = @S3_ADD_EE, 
 S3_ADD_ER = @S3_ADD_ER, 
 S4_EE = @S4_EE, 
 S4_ER = @S4_ER, 
 S4_MINUS_EE = @S4_MINUS_EE, 
 S4_MINUS_ER = @S4_MINUS_ER, 
 S4_ADD_EE = @S4_ADD_EE, 
 S4_ADD_ER = @S4_ADD_ER, 
 S5_AW_EE = @S5_AW_EE, 
 S5_AW_ER = @S5_AW_ER, 
 S5_OW_EE = @S5_OW_EE, 
 S5_OW_ER = @S5_OW_ER, 
 S5_MAXWAGE_EE = @S5_MAXWAGE_EE, 
 S5_MAXWAGE_ER = @S5_MAXWAGE_ER 
 WHERE 
 ID = @ID ";
            // Holds one entry per @ marker in the statement, each prefixed with ParamSyntax so the
            // keys match the names after the replacement below. A column added to the SET list
            // needs a matching entry here, and Dictionary.Add throws if the same name is added
            // twice.
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "SALARY_TO1", obj.SALARY_TO1);
            param.Add(dbconn.ParamSyntax + "SALARY_TO2", obj.SALARY_TO2);
            param.Add(dbconn.ParamSyntax + "SALARY_TO3", obj.SALARY_TO3);
            param.Add(dbconn.ParamSyntax + "SALARY_TO4", obj.SALARY_TO4);
            param.Add(dbconn.ParamSyntax + "SALARY_TO5", obj.SALARY_TO5);
            param.Add(dbconn.ParamSyntax + "S1_EE", obj.S1_EE);
            param.Add(dbconn.ParamSyntax + "S1_ER", obj.S1_ER);
            param.Add(dbconn.ParamSyntax + "S1_MINUS_EE", obj.S1_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S1_MINUS_ER", obj.S1_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S1_ADD_EE", obj.S1_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S1_ADD_ER", obj.S1_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S2_EE", obj.S2_EE);
            param.Add(dbconn.ParamSyntax + "S2_ER", obj.S2_ER);
            param.Add(dbconn.ParamSyntax + "S2_MINUS_EE", obj.S2_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S2_MINUS_ER", obj.S2_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S2_ADD_EE", obj.S2_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S2_ADD_ER", obj.S2_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S3_EE", obj.S3_EE);
            param.Add(dbconn.ParamSyntax + "S3_ER", obj.S3_ER);
            param.Add(dbconn.ParamSyntax + "S3_MINUS_EE", obj.S3_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S3_MINUS_ER", obj.S3_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S3_ADD_EE", obj.S3_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S3_ADD_ER", obj.S3_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S4_EE", obj.S4_EE);
            param.Add(dbconn.ParamSyntax + "S4_ER", obj.S4_ER);
            param.Add(dbconn.ParamSyntax + "S4_MINUS_EE", obj.S4_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S4_MINUS_ER", obj.S4_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S4_ADD_EE", obj.S4_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S4_ADD_ER", obj.S4_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S5_AW_EE", obj.S5_AW_EE);
            param.Add(dbconn.ParamSyntax + "S5_AW_ER", obj.S5_AW_ER);
            param.Add(dbconn.ParamSyntax + "S5_OW_EE", obj.S5_OW_EE);
            param.Add(dbconn.ParamSyntax + "S5_OW_ER", obj.S5_OW_ER);
            param.Add(dbconn.ParamSyntax + "S5_MAXWAGE_EE", obj.S5_MAXWAGE_EE);
            param.Add(dbconn.ParamSyntax + "S5_MAXWAGE_ER", obj.S5_MAXWAGE_ER);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            // The keys already carry the prefix, so only the SQL text needs rewriting.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // ExecuteNonQuery runs the UPDATE on dbconn.dbTrans. Its affected-row count is not
                // read and the method returns nothing, so callers cannot tell a matched ID from an
                // unmatched one.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Clears the shared map after the write, whether it succeeded or threw.
                param = null;
            }
        }

        /// <summary>
        /// This method updates cpfnew by ID
        /// </summary>
        /// <param name="obj">CPF NEW business object</param>
        /// <param name="dbconn">Database connection</param>
        public void UpdateCPFNEW(Cpf obj, DbConnect dbconn)
        {
            // Same SET list and WHERE clause as UpdateCPFNEW2 but against CPFNEW, so the same
            // columns stay untouched and the map below must match it name for name.
            String sql = @"UPDATE CPFNEW
 SET 
 SALARY_TO1 = @SALARY_TO1, 
 SALARY_TO2 = @SALARY_TO2, 
 SALARY_TO3 = @SALARY_TO3, 
 SALARY_TO4 = @SALARY_TO4, 
 SALARY_TO5 = @SALARY_TO5, 
 S1_EE = @S1_EE, 
 S1_ER = @S1_ER, 
 S1_MINUS_EE = @S1_MINUS_EE, 
 S1_MINUS_ER = @S1_MINUS_ER, 
 S1_ADD_EE = @S1_ADD_EE, 
 S1_ADD_ER = @S1_ADD_ER, 
 S2_EE = @S2_EE, 
 S2_ER = @S2_ER, 
 S2_MINUS_EE = @S2_MINUS_EE, 
 S2_MINUS_ER = @S2_MINUS_ER, 
 S2_ADD_EE = @S2_ADD_EE, 
 S2_ADD_ER = @S2_ADD_ER, 
 S3_EE = @S3_EE, 
 S3_ER = @S3_ER, 
 S3_MINUS_EE = @S3_MINUS_EE, 
 S3_MINUS_ER = @S3_MINUS_ER, 
 S3_ADD_EE = @S3_ADD_EE, 
 S3_ADD_ER = @S3_ADD_ER, 
 S4_EE = @S4_EE, 
 S4_ER = @S4_ER, 
 S4_MINUS_EE = @S4_MINUS_EE, 
 S4_MINUS_ER = @S4_MINUS_ER, 
 S4_ADD_EE = @S4_ADD_EE, 
 S4_ADD_ER = @S4_ADD_ER, 
 S5_AW_EE = @S5_AW_EE, 
 S5_AW_ER = @S5_AW_ER, 
 S5_OW_EE = @S5_OW_EE, 
 S5_OW_ER = @S5_OW_ER, 
 S5_MAXWAGE_EE = @S5_MAXWAGE_EE, 
 S5_MAXWAGE_ER = @S5_MAXWAGE_ER 
 WHERE 
 ID = @ID ";
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "SALARY_TO1", obj.SALARY_TO1);
            param.Add(dbconn.ParamSyntax + "SALARY_TO2", obj.SALARY_TO2);
            param.Add(dbconn.ParamSyntax + "SALARY_TO3", obj.SALARY_TO3);
            param.Add(dbconn.ParamSyntax + "SALARY_TO4", obj.SALARY_TO4);
            param.Add(dbconn.ParamSyntax + "SALARY_TO5", obj.SALARY_TO5);
            param.Add(dbconn.ParamSyntax + "S1_EE", obj.S1_EE);
            param.Add(dbconn.ParamSyntax + "S1_ER", obj.S1_ER);
            param.Add(dbconn.ParamSyntax + "S1_MINUS_EE", obj.S1_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S1_MINUS_ER", obj.S1_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S1_ADD_EE", obj.S1_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S1_ADD_ER", obj.S1_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S2_EE", obj.S2_EE);
            param.Add(dbconn.ParamSyntax + "S2_ER", obj.S2_ER);
            param.Add(dbconn.ParamSyntax + "S2_MINUS_EE", obj.S2_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S2_MINUS_ER", obj.S2_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S2_ADD_EE", obj.S2_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S2_ADD_ER", obj.S2_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S3_EE", obj.S3_EE);
            param.Add(dbconn.ParamSyntax + "S3_ER", obj.S3_ER);
            param.Add(dbconn.ParamSyntax + "S3_MINUS_EE", obj.S3_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S3_MINUS_ER", obj.S3_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S3_ADD_EE", obj.S3_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S3_ADD_ER", obj.S3_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S4_EE", obj.S4_EE);
            param.Add(dbconn.ParamSyntax + "S4_ER", obj.S4_ER);
            param.Add(dbconn.ParamSyntax + "S4_MINUS_EE", obj.S4_MINUS_EE);
            param.Add(dbconn.ParamSyntax + "S4_MINUS_ER", obj.S4_MINUS_ER);
            param.Add(dbconn.ParamSyntax + "S4_ADD_EE", obj.S4_ADD_EE);
            param.Add(dbconn.ParamSyntax + "S4_ADD_ER", obj.S4_ADD_ER);
            param.Add(dbconn.ParamSyntax + "S5_AW_EE", obj.S5_AW_EE);
            param.Add(dbconn.ParamSyntax + "S5_AW_ER", obj.S5_AW_ER);
            param.Add(dbconn.ParamSyntax + "S5_OW_EE", obj.S5_OW_EE);
            param.Add(dbconn.ParamSyntax + "S5_OW_ER", obj.S5_OW_ER);
            param.Add(dbconn.ParamSyntax + "S5_MAXWAGE_EE", obj.S5_MAXWAGE_EE);
            param.Add(dbconn.ParamSyntax + "S5_MAXWAGE_ER", obj.S5_MAXWAGE_ER);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Finds the CPFNEW2 band rows for one year and fund category whose age range holds Age,
        /// and returns their S5_OW_ER under the name EMPLOYER_MAX. Both ends of the range are
        /// inclusive, so Age 55 matches a band from 50 to 55 and also a band from 55 to 60 if both
        /// exist, which gives two rows. An age outside every band gives an empty table.
        /// </summary>
        public DataTable GetEmployerMax(String CpfYear, String Fund, Double Age, DbConnect dbconn)
        {
            String sql = @"SELECT S5_OW_ER EMPLOYER_MAX FROM CPFNEW2 WHERE [YEAR] = @CPFYEAR AND CPF_CAT = @CFUND AND AGE_FROM <= @AGE AND AGE_TO >= @AGE";
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CPFYEAR", CpfYear);
            param.Add(dbconn.ParamSyntax + "CFUND", Fund);
            // One AGE parameter serves both the lower-bound and upper-bound test. Being a Double,
            // a fractional age is compared against AGE_FROM and AGE_TO as given.
            param.Add(dbconn.ParamSyntax + "AGE", Age);

            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }

            // Callers read EMPLOYER_MAX from the returned rows and must allow for zero or several
            // of them.
            return dt;
        }

        /// <summary>
        /// Loads EMPLOYER_MAX with CPF_CAT, AGE_FROM and AGE_TO for every CPFNEW2 row of one year.
        /// The fund-and-age test done by the other overload's WHERE clause can then be applied to
        /// these rows without another query.
        /// </summary>
        public DataTable GetEmployerMax(String CpfYear, DbConnect dbconn)
        {
            String sql = @"SELECT S5_OW_ER EMPLOYER_MAX,CPF_CAT,AGE_FROM,AGE_TO FROM CPFNEW2 WHERE [YEAR] = @CPFYEAR";
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CPFYEAR", CpfYear);

            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e)
            {
                throw e;
            }

            // A year with no CPFNEW2 rows returns an empty table.
            return dt;
        }
    }
}
