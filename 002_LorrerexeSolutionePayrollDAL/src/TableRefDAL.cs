/*
 * Reads and writes rows of the TABLE_REF table through a DbConnect passed in by the caller,
 * running every statement on that connection's transaction dbconn.dbTrans. Each method writes its
 * SQL with @ placeholders and swaps them for the connection's ParamSyntax. It builds a parameter
 * dictionary whose keys carry the same prefix, executes, and turns a non-empty dbconn.ErrMsg into
 * an exception, so callers only see thrown failures. Some methods paste caller-built filter text
 * straight into the SQL. DeleteDataByPeriodAndCycleAndQuery2 feeds the result of
 * GetEmpNoFromTenureService into a delete, and
 * ClearPayrollDataByPeriodAndCycleAndBatchAndQueryAndCountry sends one server-side batch that
 * recalculates CPFMAX rows before clearing other payroll tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Holds no state except the param field, so one instance can serve many calls as long as they
    /// run one after another.
    /// </summary>
    public class TableRefDAL
    {
        /// <summary>
        /// Parameter dictionary of the call in progress. Most methods assign it just before
        /// executing and set it back to null in their finally block, so between calls it normally
        /// holds nothing.
        /// </summary>
        private Dictionary<string, object> param;

        #region Table Name
        /// <summary>
        /// The SQL strings below spell TABLE_REF literally rather than reading this constant.
        /// </summary>
        public const string tablename = "TABLE_REF";
        #endregion

        /// <summary>
        /// Adds one row with eight columns. Rate, Curr_code, RateType, TempType and DOCNAME are
        /// left out here, unlike InsertDataFromCasualTable. tableref.Employee and tableref.Period
        /// must be non-null, because their No and Value are read while the dictionary is built.
        /// </summary>
        public void InsertEmployeeNumberandFieldandValueEEandFrequency(BO.TableRef tableref, DbConnect dbconn)
        {

            string sql = "INSERT INTO TABLE_REF ([USERID],[Field],[Value_EE],[Frequency],[Emp_No],[TABLE_NAME],[PERIOD],[CYCLE]) Values(@USERID,@Field,@Value_EE,@Frequency,@Emp_No,@TableName,@Period,@Cycle) ";
            // The placeholders are rewritten to the connection's parameter prefix, and the
            // dictionary keys below use the same prefix. With a prefix of ":", for example, both
            // the SQL and the key become ":Emp_No".
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Parameter names need not match column names: TableName feeds TABLE_NAME, Period
            // feeds PERIOD and Cycle feeds CYCLE.
            param = new Dictionary<string, object>
                {
					{dbconn.ParamSyntax+ "USERID", tableref.UserID},
					{dbconn.ParamSyntax+ "Field", tableref.Field},
					{dbconn.ParamSyntax+ "Value_EE", tableref.ValueEE},
					{dbconn.ParamSyntax+ "Frequency", tableref.Frequency},
					{dbconn.ParamSyntax+ "Emp_No", tableref.Employee.No},
					{dbconn.ParamSyntax+ "TableName", tableref.TableName},
					{dbconn.ParamSyntax+ "Period", tableref.Period.Value},
					{dbconn.ParamSyntax+ "Cycle", tableref.Cycle}
                };
            try
            {
                // Runs on the caller's open transaction, so this insert commits or rolls back
                // together with whatever else the caller did on that connection.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // The connection reports failure through ErrMsg rather than by throwing, so a
                // non-empty trimmed message is raised as an exception. ErrMsg must not be null
                // here, because Trim is called on it.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                // Any failure, including the ErrMsg one raised just above, is passed on to the
                // caller rather than swallowed.
                throw ex;
            }
            finally
            {
                // Drops the dictionary whether the statement succeeded or failed.
                param = null;
            }
        }
        /// <summary>
        /// Matches on Emp_No and Field only, so it removes that employee's rows for that Field
        /// across every user, period, cycle and document.
        /// </summary>
        public void DeletebyEmployeeNumberandField(BO.TableRef tableref, DbConnect dbconn)
        {

            string sql = "Delete From TABLE_REF where Emp_No=@Emp_No and Field=@Field";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
					{dbconn.ParamSyntax+ "Emp_No", tableref.Employee.No},
					{dbconn.ParamSyntax+ "Field", tableref.Field}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// Removes every row written under one USERID, whatever its employee, period or document.
        /// This is the same filter that Delete(string, DbConnect) uses.
        /// </summary>
        public void DeleteByUserID(string UserID, DbConnect dbconn)
        {
            string sql = "Delete From TABLE_REF where USERID=@USERID ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
					{dbconn.ParamSyntax+ "USERID", UserID}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Empties the whole table. The statement has no placeholders, so the Replace call leaves
        /// it as it is and no parameter dictionary is passed.
        /// </summary>
        public void Delete(DbConnect dbconn)
        {
            string sql = "Delete From TABLE_REF ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);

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
        /// ExecuteScalar fills count by reference. The variable starts at 0, so an empty table
        /// yields 0.
        /// </summary>
        public int RowCount(DbConnect dbconn)
        {
            int count = 0;
            string sql = "Select Count(*) From TABLE_REF";
            try
            {
                // Runs on the caller's transaction, so the count includes rows that transaction
                // has inserted but not yet committed.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref count);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return count;
        }
        public void DeleteDataByPeriodAndCycle(DbConnect dbconn)
        {
            string sql = "DELETE FROM TABLE_REF";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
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
        /// Deletes TABLE_REF rows whose employee appears in a filtered EMPLOYEE subquery. Query is
        /// appended after EMPLOYEE.EMP_NO &lt;&gt; '', so it has to continue that WHERE clause, for
        /// example " AND EMPLOYEE.COMPANYCODE='X'". With an empty Query, every row whose EMP_NO
        /// matches a non-empty EMPLOYEE.EMP_NO is removed.
        /// </summary>
        public void DeleteDataByPeriodAndCycleAndQuery(string Query, DbConnect dbconn)
        {
            string sql = "DELETE FROM TABLE_REF WHERE TABLE_REF.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + Query + ")";
            // The fixed text has no placeholder of its own, so this Replace changes only an @ that
            // Query itself brings in.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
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
        /// Adds one row with all thirteen columns. The column list says Table_Name, Curr_code and
        /// DOCNAME, while the placeholders and dictionary keys say TableName, CurrCode and DocName.
        /// obj.Employee and obj.Period must be non-null.
        /// </summary>
        public void InsertDataFromCasualTable(BO.TableRef obj, DbConnect dbconn)
        {
            string sql = "INSERT INTO TABLE_REF ([USERID],[Field],[Value_EE],[Frequency],[Emp_No],[Period],[Cycle],[Table_Name],[Rate],[Curr_code],[RateType],[TempType],[DOCNAME]) Values(@USERID,@Field,@Value_EE,@Frequency,@Emp_No,@Period,@Cycle,@TableName, @Rate, @CurrCode, @RateType, @TempType,@DocName) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // The trailing comma after the last entry is allowed in a C# collection initializer
            // and adds nothing.
            param = new Dictionary<string, object>
                {
					{dbconn.ParamSyntax+ "USERID", obj.UserID},
					{dbconn.ParamSyntax+ "Field", obj.Field},
					{dbconn.ParamSyntax+ "Value_EE", obj.ValueEE},
					{dbconn.ParamSyntax+ "Frequency", obj.Frequency},
					{dbconn.ParamSyntax+ "Emp_No", obj.Employee.No},
					{dbconn.ParamSyntax+ "Period", obj.Period.Value},
					{dbconn.ParamSyntax+ "Cycle", obj.Cycle},
					{dbconn.ParamSyntax+ "TableName", obj.TableName},
                    {dbconn.ParamSyntax+ "Rate", obj.Rate},
                    {dbconn.ParamSyntax+ "CurrCode", obj.CurrCode},
                    {dbconn.ParamSyntax+ "RateType", obj.RateType},
                    {dbconn.ParamSyntax+ "TempType", obj.TempType},
                    {dbconn.ParamSyntax+ "DocName", obj.DocName},
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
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
        /// Sends one T-SQL batch in a single ExecuteNonQuery, so all per-employee work happens on
        /// the server inside dbconn.dbTrans. For the employees chosen by batch.QUERY_DATA, it first
        /// adjusts their CPFMAX row for the year of batch.PERIOD. It then deletes their P_HTRX rows
        /// for the period, cycle and batch group, and their BANKTRX and YTDEMPL rows for the period
        /// and cycle. Finally it blanks the period and cycle on their matching LEAV_TRX and MEDICAL
        /// rows.
        /// </summary>
        public void ClearPayrollDataByPeriodAndCycleAndBatchAndQueryAndCountry(BO.Batch batch, BO.Country country, DbConnect dbconn)
        {
            // The cursor walks each selected employee. Only an employee with rows in P_HTRX and
            // YTDEMPL for the period and cycle, and a CPFMAX row for the year, is recalculated.
            // That row's OWWAGE and AWWAGE are reduced by the YTDEMPL CPFOWWAGE and CPFAWWAGE.
            // CPFMAX is then recomputed from three SP_GETCPFPARAMETER2 values and written back
            // with BASIC set to 0. Per-employee variables are reset after each FETCH so nothing
            // carries over. The deletes run only after the cursor closes, so the recalculation
            // still sees the YTDEMPL rows it reads.
            string SQL = @"DECLARE @EMPCODE        NVARCHAR(12); 
 DECLARE @PROFILECODE    NVARCHAR(20); 
 DECLARE @YEAR                 INT; 
 DECLARE @IPERIOD        INT; 
 DECLARE @IHTRX                INT; 
 DECLARE @IYTDEMPL       INT; 
 DECLARE @ICPFMAX        INT; 
 -- YTDEMPL VARS 
 DECLARE @CPFOWWAGE            FLOAT; 
 DECLARE @CPFAWWAGE            FLOAT; 
 -- CPFMAX VARS 
 DECLARE @OWWAGE               FLOAT; 
 DECLARE @AWWAGE               FLOAT; 
 DECLARE @CPFMAX               FLOAT; 
 DECLARE @CPFMAX_ID            INT; 
 DECLARE @CPFMAX_EMPCODE NVARCHAR(12); 
 DECLARE @CPFMAX_YEAR    NVARCHAR(4); 
 DECLARE @CPFMAX_NAME    NVARCHAR(50); 
 -- CPF PARAMETERS 
 DECLARE @CPFPARAM_OWAW  FLOAT; 
 DECLARE @CPFPARAM_PERC  FLOAT; 
 DECLARE @CPFPARAM_OW    FLOAT; 
 BEGIN 
       -- INITIALIZE VARIABLES 
SET @YEAR         = CONVERT(INT, SUBSTRING(@PERIOD, 1, 4)); 
       SET @IPERIOD      = CONVERT(INT, @PERIOD); 
       -- CREATE EMPLOYEE LIST FOR LOOPING 
       EXEC('DECLARE EMP_CURSOR CURSOR FOR SELECT EMPLOYEE.EMP_NO, (SELECT TOP 1 COMPANIES_COUNTRIES.PROFILECODE FROM COMPANIES_COUNTRIES WHERE COMPANIES_COUNTRIES.COMPANYCODE=EMPLOYEE.COMPANYCODE AND COMPANIES_COUNTRIES.COUNTRY=''' + @COUNTRY + ''') PROFILECODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL ' + @ALL_QUERY); 
       OPEN EMP_CURSOR; 
       FETCH NEXT FROM EMP_CURSOR INTO @EMPCODE, @PROFILECODE; 
       WHILE @@FETCH_STATUS = 0 
       BEGIN 
             -- CHECK IF EMPLOYEE GOT TRX IN P_HTRX, YTDEMPL AND CPFMAX 
SELECT @IHTRX           = COUNT(*) FROM P_HTRX WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMPCODE=@EMPCODE; 
             SELECT @IYTDEMPL  = COUNT(*) FROM YTDEMPL WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMP_CODE=@EMPCODE; 
             SELECT @ICPFMAX         = COUNT(*) FROM CPFMAX WHERE EMPCODE = @EMPCODE AND [YEAR] = SUBSTRING(@PERIOD, 1, 4); 
             -- PERFORM EMPLOYEE CPFMAX RECALCULATION IF FOUND IN THE TWO TABLES 
             IF (@IHTRX > 0 AND @IYTDEMPL > 0 AND @ICPFMAX > 0) 
             BEGIN 
                   SELECT @CPFOWWAGE=CPFOWWAGE, @CPFAWWAGE=CPFAWWAGE FROM YTDEMPL WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND EMP_CODE=@EMPCODE; 
                   SELECT @OWWAGE=OWWAGE, @AWWAGE=AWWAGE, @CPFMAX=CPFMAX, @CPFMAX_ID=ID, @CPFMAX_EMPCODE=EMPCODE, @CPFMAX_YEAR=[YEAR], @CPFMAX_NAME=EMP_NAME FROM CPFMAX WHERE EMPCODE = @EMPCODE AND [YEAR] = SUBSTRING(@PERIOD, 1, 4); 
                   --  
SET @OWWAGE = @OWWAGE - @CPFOWWAGE; 
                   SET @AWWAGE = @AWWAGE - @CPFAWWAGE; 
                   -- 
EXEC SP_GETCPFPARAMETER2 @PERIOD, 'OWAW', @EMPCODE,         @CPFPARAM_OWAW OUT; 
                   EXEC SP_GETCPFPARAMETER2 @PERIOD, 'PERCENT', @EMPCODE,      @CPFPARAM_PERC OUT; 
                   EXEC SP_GETCPFPARAMETER2 @PERIOD, 'OW', @EMPCODE,           @CPFPARAM_OW   OUT; 
                   -- PERFORM RECALCULATION OF DESIRED EMPLOYEE 
                   IF ((@AWWAGE+ @OWWAGE) < @CPFPARAM_OWAW AND (@AWWAGE+@OWWAGE >= 0)) 
                   BEGIN 
                         IF (CONVERT(INT, @PERIOD) >= CONVERT(INT, '200401')) 
                               SET @CPFMAX = @CPFPARAM_OWAW - @OWWAGE; 
                         ELSE IF (@OWWAGE > @CPFPARAM_OW) 
                               SET @CPFMAX = @CPFPARAM_PERC / 100 * @OWWAGE; 
                         ELSE 
                               SET @CPFMAX = @CPFPARAM_OWAW - @OWWAGE; 
                   END 
                   ELSE 
                         SET @CPFMAX = 0; 
                   -- UPDATE CPFMAX 
UPDATE      CPFMAX 
                   SET         EMP_NAME= @CPFMAX_NAME, 
                               OWWAGE      = @OWWAGE, 
                               AWWAGE      = @AWWAGE, 
                               CPFMAX      = @CPFMAX, 
                               [BASIC]     = 0 
                   WHERE EMPCODE     = @CPFMAX_EMPCODE 
                   AND         [YEAR]      = @CPFMAX_YEAR; 
             END 
             FETCH NEXT FROM EMP_CURSOR INTO @EMPCODE, @PROFILECODE; 
             SET @IHTRX              = 0; 
             SET @IYTDEMPL           = 0; 
             SET @ICPFMAX            = 0; 
             SET @CPFOWWAGE          = 0; 
             SET @CPFAWWAGE          = 0; 
             SET @OWWAGE             = 0; 
             SET @AWWAGE             = 0; 
             SET @CPFMAX             = 0; 
             SET @CPFMAX_ID          = 0; 
             SET @CPFMAX_EMPCODE = ''; 
             SET @CPFMAX_YEAR  = ''; 
             SET @CPFMAX_NAME  = ''; 
       END  
       CLOSE EMP_CURSOR; 
       DEALLOCATE EMP_CURSOR; 
       -- DELETE ALL DATA FROM P_HTRX, YTDEMPL AND BANKTRX 
EXEC('DELETE FROM P_HTRX  WHERE PERIOD='''+@PERIOD+''' AND CYCLE='''+@CYCLE+''' AND BATCH_GROUP='''+@BATCH_GROUP+ 
       ''' AND EMPCODE IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL ' + @ALL_QUERY+')'); 
EXEC('DELETE FROM BANKTRX WHERE PERIOD='''+@PERIOD+''' AND CYCLE='''+@CYCLE+ 
       ''' AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL ' + @ALL_QUERY+')'); 
EXEC('DELETE FROM YTDEMPL WHERE PERIOD='''+@PERIOD+''' AND CYCLE='''+@CYCLE+ 
       ''' AND EMP_CODE IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL ' + @ALL_QUERY+')'); 
       -- CLEAR LEAVE TRANSACTION'S PAYCYCLE AND PAYPERIOD 
EXEC('UPDATE LEAV_TRX SET PAY_CYCLE='''', PAY_PERIOD='''' WHERE PAY_PERIOD='''+@PERIOD+''' AND PAY_CYCLE='''+@CYCLE+''' AND EMPCODE IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL ' + @ALL_QUERY + ') '); 
       -- CLEAR MEDICAL CLAIM'S PERIOD_TO_TRANSFER, CYCLE 
EXEC('UPDATE MEDICAL SET CYCLE='''', PERIOD_TO_TRANSFER='''' WHERE PERIOD_TO_TRANSFER='''+@PERIOD+''' AND CYCLE='''+@CYCLE+''' AND EMPCODE IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL ' + @ALL_QUERY + ') '); 
 END";


            // Every @ in the batch is rewritten, including the DECLAREd variables and
            // @@FETCH_STATUS. The batch therefore keeps its T-SQL form only when ParamSyntax is
            // "@".
            SQL = SQL.Replace("@", dbconn.ParamSyntax);
            // PERIOD is text whose first four characters are the year, so '201905' matches the
            // CPFMAX [YEAR] '2019'. ALL_QUERY is filter text appended after EMPLOYEE.EMP_NO IS NOT
            // NULL in every employee subquery, and COUNTRY picks each company's profile code.
            // PERIOD, CYCLE, BATCH_GROUP, ALL_QUERY and COUNTRY are all pasted into EXEC strings
            // as literal text.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+ "PERIOD", batch.PERIOD.Value},
				{dbconn.ParamSyntax+ "CYCLE", batch.CYCLE.Code},
                {dbconn.ParamSyntax+ "BATCH_GROUP", batch.BATCH_GROUP},
                {dbconn.ParamSyntax+ "ALL_QUERY", batch.QUERY_DATA},
                { dbconn.ParamSyntax+ "COUNTRY", country.Code}
            };

            try
            {
                // A worked recalculation: OWWAGE 50000 less CPFOWWAGE 5000 gives 45000, and AWWAGE
                // 10000 less CPFAWWAGE 2000 gives 8000, for a sum of 53000. With an OWAW parameter
                // of 60000 the sum is below it and non-negative, so for period 201905 (at or after
                // 200401) CPFMAX becomes 60000 - 45000 = 15000. For an earlier period with OWWAGE
                // above the OW parameter and PERCENT 20, it becomes 20 / 100 * 45000 = 9000. A sum
                // of 60000 or more, or below zero, sets CPFMAX to 0.
                dbconn.ExecuteNonQuery(SQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Summarises the table per DOCNAME, PERIOD and CYCLE, with a row count and an employee
        /// count. Example: a document with employee E1 on 3 rows and E2 on 2 rows gives inner rows
        /// (E1, 3, 1) and (E2, 2, 1), then an outer ROW_COUNT of 5 and an EMP_COUNT of 2.
        /// </summary>
        public DataTable GetDocumentNameAndPeriodAndCycle(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The EMP_COUNT subquery groups by the single matched EMP_NO, so it yields 1 for each
            // non-null employee, and the outer SUM counts employees. A null EMP_NO gives a
            // ROW_COUNT of 0 and a null EMP_COUNT, which SUM skips.
            string sql = @"SELECT DOCNAME, PERIOD,CYCLE, SUM(ROW_COUNT)ROW_COUNT,SUM(EMP_COUNT)EMP_COUNT 
 FROM 
 ( 
 SELECT  DOCNAME, PERIOD,CYCLE, COUNT(EMP_NO)ROW_COUNT, 
 (SELECT COUNT(DISTINCT EMP_NO) FROM TABLE_REF T1 WHERE t1.EMP_NO= TABLE_REF.EMP_NO group by t1.EMP_NO)EMP_COUNT 
 FROM TABLE_REF 
 GROUP BY DOCNAME,PERIOD,CYCLE,EMP_NO 
 )A 
 GROUP BY DOCNAME,PERIOD,CYCLE ";



            try
            {
                // FillTable loads the result into dt in place. An empty table comes back with its
                // columns but no rows.
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {

            }
            return dt;
        }

        /// <summary>
        /// Writes the same thirteen columns and parameters as InsertDataFromCasualTable; only the
        /// DocName column spelling differs.
        /// </summary>
        public void InsertTableRefLORREVEX(BO.TableRef obj, DbConnect dbconn)
        {
            string sql = "INSERT INTO TABLE_REF ([USERID],[Field],[Value_EE],[Frequency],[Emp_No],[Period],[Cycle],[Table_Name],[Rate],[Curr_code],[RateType],[TempType],[DocName]) Values(@USERID,@Field,@Value_EE,@Frequency,@Emp_No,@Period,@Cycle,@TableName, @Rate, @CurrCode, @RateType, @TempType, @DocName) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
					{dbconn.ParamSyntax+ "USERID", obj.UserID},               
                    {dbconn.ParamSyntax+ "Field", obj.Field},       
                    {dbconn.ParamSyntax+ "Value_EE", obj.ValueEE},
                    {dbconn.ParamSyntax+ "Frequency", obj.Frequency},
                    {dbconn.ParamSyntax+ "Emp_No", obj.Employee.No},
                    {dbconn.ParamSyntax+ "Period", obj.Period.Value},
                    {dbconn.ParamSyntax+ "Cycle", obj.Cycle},
                    {dbconn.ParamSyntax+ "TableName", obj.TableName},
                    {dbconn.ParamSyntax+ "Rate", obj.Rate},
                    {dbconn.ParamSyntax+ "CurrCode", obj.CurrCode},
                    {dbconn.ParamSyntax+ "RateType", obj.RateType},
                    {dbconn.ParamSyntax+ "TempType", obj.TempType},
                    {dbconn.ParamSyntax+ "DocName", obj.DocName}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// Matches all five of document name, period, cycle, user and employee, so it removes one
        /// employee's rows within one document, period, cycle and user.
        /// </summary>
        public void DeleteTableRefLORREVEX(BO.TableRef obj, DbConnect dbconn)
        {
            string sql = "Delete From TABLE_REF where DocName = @DocName AND Period=@Period AND Cycle=@Cycle AND UserID=@UserID AND Emp_No=@Emp_No ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax+ "DocName", obj.DocName},
					{dbconn.ParamSyntax+ "Period", obj.Period.Value},
                    {dbconn.ParamSyntax+ "Cycle", obj.Cycle},
                    {dbconn.ParamSyntax+ "UserID", obj.UserID},
					{dbconn.ParamSyntax+ "Emp_No", obj.Employee.No}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// The same filter as DeleteTableRefLORREVEX without Emp_No, so every employee's rows for
        /// that document, period, cycle and user go. obj.Employee is not read here, but obj.Period
        /// must be non-null.
        /// </summary>
        public void DeleteTableRefByPeriodAndCycleAndDocNameLORREVEX(BO.TableRef obj, DbConnect dbconn)
        {
            string sql = "Delete From TABLE_REF where DocName = @DocName AND Period=@Period AND Cycle=@Cycle AND UserID=@UserID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax+ "DocName", obj.DocName},
					{dbconn.ParamSyntax+ "Period", obj.Period.Value},
                    {dbconn.ParamSyntax+ "Cycle", obj.Cycle},
                    {dbconn.ParamSyntax+ "UserID", obj.UserID}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// Same summary as the parameterless overload, limited to rows whose USERID equals UserID.
        /// The EMP_COUNT subquery still searches the whole table, but it yields 1 per non-null
        /// employee either way.
        /// </summary>
        public DataTable GetDocumentNameAndPeriodAndCycle(string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"SELECT DOCNAME, PERIOD,CYCLE, SUM(ROW_COUNT)ROW_COUNT,SUM(EMP_COUNT)EMP_COUNT 
 FROM 
 ( 
 SELECT  DOCNAME, PERIOD,CYCLE, COUNT(EMP_NO)ROW_COUNT, 
 (SELECT COUNT(DISTINCT EMP_NO) FROM TABLE_REF T1 WHERE t1.EMP_NO= TABLE_REF.EMP_NO group by t1.EMP_NO)EMP_COUNT 
 FROM TABLE_REF WHERE USERID = @USERID
 GROUP BY DOCNAME,PERIOD,CYCLE,EMP_NO 
 )A 
 GROUP BY DOCNAME,PERIOD,CYCLE ";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "USERID", UserID},   
      
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {

            }
            return dt;
        }

        /// <summary>
        /// Same filter as DeleteByUserID.
        /// </summary>
        public void Delete(string UserID, DbConnect dbconn)
        {
            string sql = "Delete From TABLE_REF Where UserID = @UserID ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
					{dbconn.ParamSyntax+ "UserID", UserID}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// Deletes the rows of DocName 'Transfer from Worker Payroll Import' for one period and
        /// cycle. An empty UserID drops the user filter and removes those rows for all users. A
        /// null UserID is not equal to "", so it takes the user-filtered branch.
        /// </summary>
        public void DeleteTableRefByWorkerPayroll(string UserID, string Period, string Cycle, DbConnect dbconn)
        {
            string sql = "";
            if (UserID != "")
                sql = "DELETE FROM TABLE_REF WHERE PERIOD=@Period And CYCLE=@Cycle AND USERID=@UserID AND DocName='Transfer from Worker Payroll Import'";
            else
                sql = "DELETE FROM TABLE_REF WHERE PERIOD=@Period And CYCLE=@Cycle AND DocName='Transfer from Worker Payroll Import'";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            // This local dictionary hides the param field, so the field is left untouched. UserID
            // is added even when the chosen SQL has no @UserID.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+ "Period", Period},
               { dbconn.ParamSyntax+ "Cycle", Cycle},
                             { dbconn.ParamSyntax+ "UserID", UserID }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Returns one EMP_NO column with each employee that has 'Transfer from Worker Payroll
        /// Import' rows in the period and cycle. UserID narrows the result the same way as in
        /// DeleteTableRefByWorkerPayroll.
        /// </summary>
        public DataTable GetEmpNo(string UserID, string Period, string Cycle, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";
            if (UserID != "")
                sql = "SELECT DISTINCT(EMP_NO)EMP_NO FROM TABLE_REF WHERE PERIOD=@Period And CYCLE=@Cycle AND USERID=@UserID AND DocName='Transfer from Worker Payroll Import'";
            else
                sql = "SELECT DISTINCT(EMP_NO)EMP_NO FROM TABLE_REF WHERE PERIOD=@Period And CYCLE=@Cycle AND DocName='Transfer from Worker Payroll Import'";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+ "Period", Period},
               { dbconn.ParamSyntax+ "Cycle", Cycle},
                             { dbconn.ParamSyntax+ "UserID", UserID }
            };

            try
            {
                // This FillTable overload takes dt by ref; the other reads pass it by value.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// EmpNo goes between single quotes, so a caller can pass several numbers already joined
        /// with "','". For example, E1','E2 gives IN ('E1','E2'). Any quote inside a number must
        /// arrive doubled, as DeleteDataByPeriodAndCycleAndQuery2 does for its list.
        /// </summary>
        public void DeleteTableRefByEmpNo(string EmpNo, string Period, string Cycle, DbConnect dbconn)
        {
            string sql = "DELETE FROM TABLE_REF WHERE EMP_NO IN ('" + EmpNo + "') AND PERIOD=@Period And CYCLE=@Cycle AND DOCNAME = 'Transfer from Worker Payroll Import'";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax+ "Period", Period},
               { dbconn.ParamSyntax+ "Cycle", Cycle}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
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
        /// Same summary as GetDocumentNameAndPeriodAndCycle, limited to one DOCNAME. UserID must be
        /// non-null because it is trimmed, and a blank or whitespace UserID covers all users.
        /// </summary>
        public DataTable GetDocumentNameAndPeriodAndCycleAndDocName(string UserID, string DocName, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";

            if (UserID.Trim() != string.Empty)
            {
                sql =
                @"SELECT DOCNAME, PERIOD,CYCLE, SUM(ROW_COUNT)ROW_COUNT,SUM(EMP_COUNT)EMP_COUNT 
 FROM 
 ( 
 SELECT  DOCNAME, PERIOD,CYCLE, COUNT(EMP_NO)ROW_COUNT, 
 (SELECT COUNT(DISTINCT EMP_NO) FROM TABLE_REF T1 WHERE t1.EMP_NO= TABLE_REF.EMP_NO group by t1.EMP_NO)EMP_COUNT 
 FROM TABLE_REF WHERE USERID = @USERID AND DOCNAME = @DocName
 GROUP BY DOCNAME,PERIOD,CYCLE,EMP_NO 
 )A 
 GROUP BY DOCNAME,PERIOD,CYCLE ";
            }
            else
            {
                sql =
                    @"SELECT DOCNAME, PERIOD,CYCLE, SUM(ROW_COUNT)ROW_COUNT,SUM(EMP_COUNT)EMP_COUNT 
 FROM 
 ( 
 SELECT  DOCNAME, PERIOD,CYCLE, COUNT(EMP_NO)ROW_COUNT, 
 (SELECT COUNT(DISTINCT EMP_NO) FROM TABLE_REF T1 WHERE t1.EMP_NO= TABLE_REF.EMP_NO group by t1.EMP_NO)EMP_COUNT 
 FROM TABLE_REF WHERE DOCNAME = @DocName
 GROUP BY DOCNAME,PERIOD,CYCLE,EMP_NO 
 )A 
 GROUP BY DOCNAME,PERIOD,CYCLE ";
            }

            // Both keys are supplied whichever SQL branch was taken.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "USERID", UserID},   
                { dbconn.ParamSyntax+ "DOCNAME", DocName}
            };

            try
            {
                // The result may hold several rows, one per period and cycle in which the document
                // appears.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {

            }
            return dt;
        }

        /// <summary>
        /// Selects employees whose most recent EMPLOYMT row has TENURE_SERV 'INT' and who have a
        /// CASUAL row for the given period and cycle. ROW_NUMBER, ordered by EFFECTIVE_DATE
        /// descending, gives rn = 1 to the latest row per EMP_NO. An employee whose older row is
        /// 'INT' but whose newest row holds another value is therefore left out. GROUP BY collapses
        /// several CASUAL rows into one result per employee.
        /// </summary>
        public DataTable GetEmpNoFromTenureService(string Query, string Period, string Cycle, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The leading semicolon ends any earlier statement, as T-SQL needs before WITH. Query
            // is appended after EMPLOYEE.EMP_NO <> '', so it must continue the WHERE clause, for
            // example starting with AND.
            string sql = @"; WITH cte AS 
 ( 
     SELECT EMP_NO, TENURE_SERV, 
           ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY EFFECTIVE_DATE DESC) AS rn 
     FROM EMPLOYMT 
  ) 
 SELECT EMPLOYEE.EMP_NO 
 FROM cte,EMPLOYEE,CASUAL 
 WHERE rn = 1 
 AND cte.TENURE_SERV = 'INT' 
 AND EMPLOYEE.EMP_NO <> '' " + Query + @"
 AND cte.EMP_NO = EMPLOYEE.EMP_NO 
 AND cte.EMP_NO = CASUAL.EMPCODE 
 AND CASUAL.PERIOD = @PERIOD and CASUAL.CYCLE = @CYCLE 
 GROUP BY CASUAL.EMPCODE,EMPLOYEE.EMP_NO ";

            // Also rewrites any @ that Query brings in, besides @PERIOD and @CYCLE.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax+ "PERIOD", Period}, { dbconn.ParamSyntax+ "CYCLE", Cycle} , };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Runs two steps on the same connection and transaction: it fetches the employee list,
        /// then deletes every TABLE_REF row of those employees. Period and Cycle only narrow which
        /// employees are picked through CASUAL; the delete itself matches on EMP_NO alone, across
        /// all periods, cycles, users and documents.
        /// </summary>
        public void DeleteDataByPeriodAndCycleAndQuery2(string Query, string Period, string Cycle, DbConnect dbconn)
        {
            DataTable dt = GetEmpNoFromTenureService(Query, Period, Cycle, dbconn);
            // Each EMP_NO is trimmed, its single quotes are doubled, and the values are joined
            // with "','". Once the outer quotes are added below, E1 and O'B become IN
            // ('E1','O''B').
            string EmpNo = string.Join("','", dt.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

            string sql = "DELETE FROM TABLE_REF WHERE TABLE_REF.EMP_NO IN ('" + EmpNo + "')";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // No parameters are passed, because the employee list is already written into the
                // SQL text.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The earlier call to GetEmpNoFromTenureService has already set the shared field
                // to null; this sets it again.
                param = null;
            }
        }
    }
}
