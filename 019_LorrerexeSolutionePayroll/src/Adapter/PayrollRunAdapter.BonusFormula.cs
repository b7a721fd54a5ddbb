/*
 * Reads and writes the payroll data used when bonuses are computed by formula: employee lists,
 * year-to-date lock rows, staff discounts, reference salaries, period earnings, no-pay leave,
 * per-employee free fields, and a per-user working table BONUTRX_FORMULA with its header row. Two
 * data-access styles sit side by side. The methods using the page's DB helper take a transaction
 * flag and report failure as a false result plus an error message. The methods taking a DbConnect
 * run on its dbTrans and turn a non-empty ErrMsg into an exception. Many queries append a
 * caller-built filter fragment right after EMP_NO<>'', so that fragment must begin with a
 * connective such as AND.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Constants;
using Lorrerex.Solution.Constants.Utils;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.Class;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
public partial class PayrollRunAdapter : BasePage
{
    /// <summary>
    /// Fills dtResult with two named tables. "EMP" holds the employees matching Filter, and "TRX"
    /// holds those of them that have a YTDEMPL row for the given period and cycle. The result
    /// starts as the first fill's success and is ANDed with the second, so it is true only if every
    /// fill that ran succeeded. With no employees, only the first fill counts. An exception is
    /// caught, and the value reached so far is returned.
    /// </summary>
    public bool LoadAllByEmployee(string Filter, string PERIOD, string CYCLE, Boolean bWithTrans, ref DataSet dtResult)
    {
        Boolean bResult = false;

        DataTable dtEMP = new DataTable("EMP");
        DataTable dtTRX = new DataTable("TRX");
        string qryWPayyee = "SELECT RTRIM(EMPLOYEE.EMP_NO)EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE,EMPLOYEE.OCCUPATION_CODE FROM EMPLOYEE " +
            "\r\n WHERE EMPLOYEE.EMP_NO <> '' " + Filter;
        string Exception;




        try
        {
            bResult = DB.FillTable(qryWPayyee, bWithTrans, ref dtEMP);
            if (dtEMP != null && dtEMP.Rows.Count > 0)
            {
                // Builds the inside of an IN list: EMP_NO values A01 and B02 yield A01','B02,
                // which the query wraps as ('A01','B02'). Trimming matches the RTRIM applied in
                // the employee query.
                var cEmp = string.Join("','", dtEMP.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim()).ToArray());
                Dictionary<string, object> pParameters = new Dictionary<string, object>();
                pParameters.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
                pParameters.Add(DB.GetParamSyntax() + "CYCLE", CYCLE);
                // Reuses the query variable. Period and cycle are bound as parameters, while the
                // employee codes are inlined. This line only runs when EMP has rows, so the IN
                // list is never empty.
                qryWPayyee = "SELECT DISTINCT RTRIM(EMP_CODE) EMP_NO FROM YTDEMPL WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE =" + DB.GetParamSyntax() + "CYCLE AND EMP_CODE IN ('" + cEmp + "')";
                bResult &= DB.FillTable(qryWPayyee, bWithTrans, ref dtTRX, pParameters);
            }
            // Both tables are added even when the YTDEMPL query was skipped, so callers can count
            // on a TRX table existing. Adding throws if dtResult already holds a table with the
            // same name, and the catch below absorbs that.
            dtResult.Tables.Add(dtEMP);
            dtResult.Tables.Add(dtTRX);
        }
        catch (Exception ex)
        {
            Exception = ex.Message.ToString();
        }
        return bResult;
    }
    /// <summary>
    /// Loads the STAFF_DIS rows for the given employees and discount period into dtStaffDiscount.
    /// When dtEmpNo is null or empty, it returns true without querying. When the fill fails, it
    /// copies DB.ErrMsg to ErrMsg and returns false.
    /// </summary>
    public Boolean GetStaffDiscountData(DataTable dtEmpNo, ref DataTable dtStaffDiscount, string PreviousDisPeriod, Boolean bTrans)
    {
        bool bResult = true;
        string pQuery = string.Empty;
        string sQuery = string.Empty;
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>();
        pInsParameters.Add(DB.GetParamSyntax() + "DIS_PERIOD", PreviousDisPeriod);
        if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
        {
            // Uses the same trimmed, quote-joined IN list as LoadAllByEmployee; the query's own
            // outer quotes close the list.
            var cEmp = string.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim()).ToArray());
            sQuery = "SELECT * FROM STAFF_DIS WHERE EMP_NO IN ('" + cEmp + "') AND DIS_PERIOD = " + DB.GetParamSyntax() + "DIS_PERIOD ";
            if (!DB.FillTable(sQuery, bTrans, ref dtStaffDiscount, pInsParameters))
            {
                ErrMsg = DB.ErrMsg;
                bResult = false;
            }
        }
        // The employee table passed in is disposed here, so the caller must not use it after this
        // call.
        dtEmpNo?.Dispose();
        return bResult;
    }

    /// <summary>
    /// Sets sBatchQuery to the QUERY_DATA stored for the batch group, period and cycle. It stays
    /// empty when the shared connection is not open or no batch row matches. The return value is
    /// always true, so callers can only detect "no batch" by the empty string.
    /// </summary>
    public bool GetBQueryByBatchID(ref string sBatchQuery, string BatchGroup, string Period, string Cycle)
    {
        bool bResult = true;
        sBatchQuery = "";
        if (CONNECTIONS != null && CONNECTIONS.State == ConnectionState.Open)
        {
            _BATCH batch = new _BATCH(CONNECTIONS, TRANSACTIONS);
            if (batch.LoadByKey(BatchGroup, Period, Cycle))
                sBatchQuery = batch.QUERY_DATA;
            batch = null;
        }
        return bResult;
    }

    /// <summary>
    /// Copies the P_HTRX rows matching a condition into P_HTRX_TRAX and returns the copied rows.
    /// The generated T-SQL EXECs INSERT INTO P_HTRX_TRAX (column list) OUTPUT Inserted.*, then
    /// Select, the same column list, FROM P_HTRX WHERE Conditon, and OrderBy. The OUTPUT clause is
    /// what puts the inserted rows into the filled DataTable. The three string arguments are placed
    /// inside single-quoted T-SQL literals, so any quotes in them must already be escaped for that.
    /// </summary>
    public DataTable SelectAndInsertDynamically(string Select, string Conditon, string OrderBy, DbConnect dbconn, IDbTransaction dbTrans)
    {
        DataTable dtResult = new DataTable();
        // The cursor lists the non-identity columns of P_HTRX, so P_HTRX_TRAX generates its own
        // identity values. A comma is appended only after a further fetch succeeds, so columns A,
        // B, C give [A], [B], [C] with no trailing comma. P_HTRX_TRAX must have a column for every
        // one of these names.
        string strQuery = $@"--From Input 
 DECLARE @Select VARCHAR(max) 
 DECLARE @TableName VARCHAR(50); 
 DECLARE @Condition VARCHAR(max); 
 DECLARE @OrderBy VARCHAR(max); 
 --Local Variable 
 DECLARE @COLUMN1 VARCHAR(50); 
 DECLARE @COLUMN2 VARCHAR(50); 
 DECLARE @COLUMN3 VARCHAR(50); 
 DECLARE @SQLSELECT VARCHAR(max); 
 DECLARE @SQLINSERT VARCHAR(max); 
 BEGIN 
     SET @SQLSELECT = ''; 
     SET @SQLINSERT = ''; 
     SET @Condition = '{Conditon}';
     SET @OrderBy = '{OrderBy}'; 
     SET @Select = '{Select}'; 
     DECLARE column_cursor CURSOR FOR 
       SELECT COLUMN_NAME, 
              Upper(DATA_TYPE)         DATA_TYPE, 
              CHARACTER_MAXIMUM_LENGTH [LENGTH] 
       FROM   information_schema.COLUMNS 
       WHERE  TABLE_NAME = 'P_HTRX' 
              AND Columnproperty(Object_id(TABLE_SCHEMA + '.' + TABLE_NAME), 
                  COLUMN_NAME, 
                      'ISIDENTITY') <> 1 
     OPEN column_cursor; 
     FETCH next FROM column_cursor INTO @COLUMN1, @COLUMN2, @COLUMN3; 
     WHILE @@FETCH_STATUS = 0 
       BEGIN 
           SET @SQLSELECT = @SQLSELECT + '[' + @COLUMN1 + ']'; 
           SET @SQLINSERT = @SQLINSERT + '[' + @COLUMN1 + ']'; 
           FETCH next FROM column_cursor INTO @COLUMN1, @COLUMN2, @COLUMN3; 
           IF ( @@FETCH_STATUS = 0 ) 
             BEGIN 
                 SET @SQLSELECT = @SQLSELECT + ', '; 
                 SET @SQLINSERT = @SQLINSERT + ', '; 
             END 
       END 
     CLOSE column_cursor; 
     DEALLOCATE column_cursor; 
     EXEC('INSERT INTO P_HTRX_TRAX ('+@SQLINSERT+')  OUTPUT Inserted.* '+ @Select + 
     @SQLSELECT + ' FROM P_HTRX  WHERE '+@Condition+@OrderBy+'') 
 END  ";
        try
        {
            // FillTable's outcome is read from ErrMsg, so a non-empty message is raised as an
            // exception, and the catch passes it on to the caller.
            dbconn.FillTable(strQuery, dbTrans, ref dtResult);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return dtResult;
    }

    /// <summary>
    /// Copies one employee's P_HTRX rows for one period into P_HTRX_TRAX, ordered by ID from
    /// highest to lowest.
    /// </summary>
    public void SetDataToP_HtrxTrax(string PERIOD, string EMPCODE, DbConnect dbconn, IDbTransaction dbTrans, bool IsBonus)
    {
        // Each quote becomes four because the value passes through two layers of T-SQL literals.
        // The SET @Condition literal turns four quotes into two, and the EXEC of the built
        // statement turns two into one.
        string safeEmpCode = (EMPCODE ?? string.Empty).Replace("'", "''''");
        string safePeriod = (PERIOD ?? string.Empty).Replace("'", "''''");
        // The doubled quotes around each value become single quotes once @Condition is set. For
        // EMPCODE A01 and PERIOD P1, @Condition holds EMPCODE='A01' AND PERIOD='P1'. Select is the
        // leading keyword of the INSERT's source query, and OrderBy is appended after the
        // condition.
        string Select = "SELECT ", Conditon = @"EMPCODE=''" + safeEmpCode + @"'' AND PERIOD=''" + safePeriod + @"''", OrderBy = " ORDER BY ID DESC";
        SelectAndInsertDynamically(Select, Conditon, OrderBy, dbconn, dbTrans);

    }

    /// <summary>
    /// Runs the caller's SQL text as given into dtEmpNo. On failure it copies DB.ErrMsg to ErrMsg
    /// and returns false.
    /// </summary>
    public Boolean GetLockedEmployee(ref DataTable dtEmpNo, string sSQL, Boolean bTrans)
    {
        Boolean bResult = true;
        if (!DB.FillTable(sSQL, bTrans, ref dtEmpNo))
        {
            ErrMsg = DB.ErrMsg;
            bResult = false;
        }
        return bResult;
    }

    /// <summary>
    /// Returns the BONUTRX_FORMULA rows saved under UserID, joined to the employees that pass
    /// cQuery, so each row also carries the trimmed name and FCURR_CODE. The employee set is
    /// collected into a table variable first. The user test sits in the inner join's ON clause,
    /// which filters the same way a WHERE clause would.
    /// </summary>
    public DataTable GetAllBonusByFormula(string cQuery, string UserID, DbConnect dbconn)
    {
        string sqlSQL = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12),EMP_NAME NVARCHAR(250),FCURR_CODE NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT RTRIM(EMP_NO),RTRIM(EMP_NAME),RTRIM(FCURR_CODE) FROM EMPLOYEE WHERE EMP_NO<>''" + cQuery +
@" SELECT BONUTRX_FORMULA.EMP_NO,BONUTRX_FORMULA.ID,E.EMP_NAME,ANNUAL_SALARY,E.FCURR_CODE, 
 TARGET_AMT,EXTRA_AMT,USERID,TARGET_PER,EXTRA_PER,IS_PROCESSED,IS_BY_PERCENT 
 FROM BONUTRX_FORMULA INNER JOIN @EMPTABLE E 
 ON E.EMP_NO = BONUTRX_FORMULA.EMP_NO 
 AND BONUTRX_FORMULA.USERID=@USERID";
        DataTable dtResult = new DataTable();
        // Every '@' in the text, including the table-variable name @EMPTABLE, is replaced by the
        // connection's parameter prefix. The parameter key is built with the same prefix, so it
        // matches USERID after the swap.
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "USERID"),UserID}
        };
        DataTable tab = new DataTable();

        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, dtResult, pInsParameters);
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
            pInsParameters = null;
        }
        return dtResult;
    }

    /// <summary>
    /// Returns, for each employee passing cQuery, the reference salary from that employee's newest
    /// EMP_PROS row. Rows are ranked by PAY_EFFECTIVE_DATE and then CAREERID, both descending, so
    /// on equal dates the higher CAREERID wins. The top row is kept only if its salary is non-zero
    /// and its date is on or before ToDate. Because these tests run after ranking, an employee
    /// whose newest row is dated after ToDate is left out rather than falling back to an earlier
    /// row.
    /// </summary>
    public DataTable GetReferenceSalaryByEffectiveDate(string cQuery, DateTime ToDate, DbConnect dbconn)
    {
        string sqlSQL = @"WITH CTE AS  
 (  
    SELECT EMP_NO,PAY_EFFECTIVE_DATE,REF_SALARY,
          ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC) AS RN  
    FROM EMP_PROS  
 )  
 SELECT CTE.EMP_NO,CTE.REF_SALARY,CTE.RN,CTE.PAY_EFFECTIVE_DATE  
 FROM CTE,EMPLOYEE  
 WHERE RN = 1  
 AND REF_SALARY<> 0 AND PAY_EFFECTIVE_DATE<= @PAY_EFFECTIVE_DATE
 AND EMPLOYEE.EMP_NO = CTE.EMP_NO AND EMPLOYEE.EMP_NO <>''" + cQuery;
        DataTable dtResult = new DataTable();
        // Uses the same prefix swap as the other DbConnect queries; the cut-off date is bound as a
        // DateTime parameter, not inlined as text.
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
             { (dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE"),ToDate}
        };
        DataTable tab = new DataTable();

        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, dtResult, pInsParameters);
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
            pInsParameters = null;
        }
        return dtResult;
    }

    /// <summary>
    /// For each employee passing cQuery, sums AMT_EE over P_HTRX rows with paycode BASIC, TOTAL_NPL
    /// or BACK and type WAGES or ALLOW, returned as ANNUAL_SALARY. FREQUENCY counts the rows
    /// summed. Zero amounts are excluded, so they neither add to the sum nor count. BETWEEN
    /// includes both end periods. For example, amounts of 1000, 1000 and -200 give FREQUENCY 3 and
    /// ANNUAL_SALARY 1800. Employees with no matching rows do not appear.
    /// </summary>
    public DataTable GetBasicByPeriod(string cQuery, string periodFrom, string periodTo, DbConnect dbconn)
    {
        string sqlSQL = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12),EMP_NAME VARCHAR(250))
 INSERT INTO @EMPTABLE SELECT RTRIM(EMP_NO),RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMP_NO<>''  " + cQuery +
@" SELECT COUNT(EMPCODE) AS FREQUENCY,SUM(ISNULL(AMT_EE,0))ANNUAL_SALARY,EMPCODE AS EMP_NO,E.EMP_NAME  FROM P_HTRX INNER JOIN @EMPTABLE E 
 ON E.EMP_NO = P_HTRX.EMPCODE 
 AND PAYCODE IN ('BASIC','TOTAL_NPL','BACK') AND AMT_EE<> 0 
 AND PERIOD BETWEEN @FromPeriod AND @ToPeriod 
 AND TRANSTYPE IN ('WAGES','ALLOW')
 GROUP BY P_HTRX.EMPCODE,E.EMP_NAME ";
        DataTable dtResult = new DataTable();
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "FromPeriod"), periodFrom},
            { (dbconn.ParamSyntax + "ToPeriod"), periodTo}
        };
        DataTable tab = new DataTable();

        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, dtResult, pInsParameters);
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
            pInsParameters = null;
        }
        return dtResult;
    }
    /// <summary>
    /// Sums the non-zero TOTAL_NPL amounts of type WAGES per employee over the inclusive period
    /// range, returning AMT_EE and EMPCODE. An employee with no such rows is absent from the result
    /// rather than returned with zero.
    /// </summary>
    public DataTable GetNoPayLeaveByPeriod(string cQuery, string periodFrom, string periodTo, DbConnect dbconn)
    {
        string sqlSQL = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''  " + cQuery +
@" SELECT SUM(ISNULL(AMT_EE,0))AMT_EE,EMPCODE FROM P_HTRX INNER JOIN @EMPTABLE E 
 ON E.EMP_NO = P_HTRX.EMPCODE 
 AND PAYCODE = 'TOTAL_NPL' AND AMT_EE<> 0 
 AND PERIOD BETWEEN @FromPeriod AND @ToPeriod 
 AND TRANSTYPE ='WAGES' 
 GROUP BY P_HTRX.EMPCODE ";
        DataTable dtResult = new DataTable();
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "FromPeriod"), periodFrom},
            { (dbconn.ParamSyntax + "ToPeriod"), periodTo}
        };
        DataTable tab = new DataTable();

        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, dtResult, pInsParameters);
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
            pInsParameters = null;
        }
        return dtResult;
    }
    /// <summary>
    /// Returns NUMERIC1, NUMERIC2 and BOOLEAN3 from EMPMISC for each employee passing cQuery;
    /// employees without an EMPMISC row are not returned. No parameters are bound, so the prefix
    /// swap only renames the table variable.
    /// </summary>
    public DataTable GetFreeFieldSetting(string cQuery, DbConnect dbconn)
    {
        string sqlSQL = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + cQuery +
@" SELECT EMPMISC.EMP_NO,EMPMISC.NUMERIC1,EMPMISC.NUMERIC2,EMPMISC.BOOLEAN3 FROM EMPMISC INNER JOIN @EMPTABLE E ON 
 E.EMP_NO = EMPMISC.EMP_NO ";
        DataTable dtResult = new DataTable();
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        DataTable tab = new DataTable();

        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, dtResult);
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

        }
        return dtResult;
    }

    /// <summary>
    /// Writes every row of dt into BONUTRX_FORMULA in one bulk copy on the DbConnect's connection
    /// and transaction. Each column maps to the destination column of the same name, so all of dt's
    /// column names must exist in that table. CheckConstraints and FireTriggers make the copy
    /// enforce constraints and run insert triggers. The casts require the DbConnect to hold SQL
    /// Server objects. Any failure is rethrown as a new exception that carries only the message.
    /// </summary>
    public bool InsertBulkCopy(DataTable dt, DbConnect DbConn)
    {
        bool bResult = false;
        try
        {
            SqlBulkCopy sqlBulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
            sqlBulkCopy.DestinationTableName = "BONUTRX_FORMULA";
            foreach (var column in dt.Columns)
                sqlBulkCopy.ColumnMappings.Add(column.ToString(), column.ToString());

            sqlBulkCopy.WriteToServer(dt);
            sqlBulkCopy.Close();
            bResult = true;
        }
        catch (Exception ex)
        {
            bResult = false;
            throw new Exception(ex.Message);
        }
        return bResult;
    }

    /// <summary>
    /// Deletes every BONUTRX_FORMULA row saved under UserID; a non-empty ErrMsg after the command
    /// is raised as an exception.
    /// </summary>
    public void DeleteBonusTraxFormula(string UserID, DbConnect dbconn)
    {
        string sqlSQL = @"DELETE FROM BONUTRX_FORMULA WHERE USERID=@USERID";
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "USERID"),UserID}
        };
        try
        {
            dbconn.ExecuteNonQuery(sqlSQL, dbconn.dbTrans, pInsParameters);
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
            pInsParameters = null;
        }

    }

    /// <summary>
    /// This overload removes only the rows for the given employee under that user and leaves the
    /// user's other rows in place.
    /// </summary>
    public void DeleteBonusTraxFormula(string UserID, string EmpNo, DbConnect dbconn)
    {
        string sqlSQL = @"DELETE FROM BONUTRX_FORMULA WHERE USERID=@USERID AND EMP_NO=@EMP_NO";
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "USERID"),UserID},
            { (dbconn.ParamSyntax + "EMP_NO"),EmpNo}
        };
        try
        {
            dbconn.ExecuteNonQuery(sqlSQL, dbconn.dbTrans, pInsParameters);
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
            pInsParameters = null;
        }

    }

    /// <summary>
    /// Inserts the user's header row with the two bonus codes, cut-off period range, bonus method
    /// and pay cycle. LASTUPDATEDATE is stamped with the local time of the machine running this
    /// code.
    /// </summary>
    public void InsertBonusFormulaHeader(string UserID, string BonuCode1, string BonusCode2, string CutOffPeriodFrom, string CutOffPeriodTo,
        string BonusMethod, string PayCycle, DbConnect dbconn)
    {
        Dictionary<string, object> pParameters = new Dictionary<string, object>();
        pParameters.Add("USERID", UserID);
        pParameters.Add("BONU_CODE1", BonuCode1);
        pParameters.Add("BONU_CODE2", BonusCode2);
        pParameters.Add("LASTUPDATEDATE", DateTime.Now);
        pParameters.Add("CUTOFF_PERIOD_FROM", CutOffPeriodFrom);
        pParameters.Add("CUTOFF_PERIOD_TO", CutOffPeriodTo);
        pParameters.Add("BONUS_METHOD", BonusMethod);
        pParameters.Add("PAY_CYCLE", PayCycle);
        string sqlSQL = @"INSERT INTO BONUTRX_FORMULA_HEADER (USERID,BONU_CODE1,BONU_CODE2,LASTUPDATEDATE,CUTOFF_PERIOD_FROM,CUTOFF_PERIOD_TO,BONUS_METHOD,PAY_CYCLE)
 VALUES(@USERID,@BONU_CODE1,@BONU_CODE2,@LASTUPDATEDATE,@CUTOFF_PERIOD_FROM,@CUTOFF_PERIOD_TO,@BONUS_METHOD,@PAY_CYCLE)";
        try
        {
            sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(sqlSQL, dbconn.dbTrans, pParameters);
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
            pParameters = null;
        }

    }

    /// <summary>
    /// Overwrites the header fields of the row keyed by UserID and refreshes LASTUPDATEDATE. If the
    /// user has no header yet, the statement matches no row, so the first save goes through
    /// InsertBonusFormulaHeader.
    /// </summary>
    public void UpdateBonusFormulaHeader(string UserID, string BonuCode1, string BonusCode2, string CutOffPeriodFrom, string CutOffPeriodTo,
        string BonusMethod, string PayCycle, DbConnect dbconn)
    {
        Dictionary<string, object> pParameters = new Dictionary<string, object>();
        pParameters.Add("USERID", UserID);
        pParameters.Add("BONU_CODE1", BonuCode1);
        pParameters.Add("BONU_CODE2", BonusCode2);
        pParameters.Add("LASTUPDATEDATE", DateTime.Now);
        pParameters.Add("CUTOFF_PERIOD_FROM", CutOffPeriodFrom);
        pParameters.Add("CUTOFF_PERIOD_TO", CutOffPeriodTo);
        pParameters.Add("BONUS_METHOD", BonusMethod);
        pParameters.Add("PAY_CYCLE", PayCycle);
        string sqlSQL = @"UPDATE BONUTRX_FORMULA_HEADER SET BONU_CODE1=@BONU_CODE1,BONU_CODE2=@BONU_CODE2,
 LASTUPDATEDATE=@LASTUPDATEDATE,CUTOFF_PERIOD_FROM=@CUTOFF_PERIOD_FROM,CUTOFF_PERIOD_TO=@CUTOFF_PERIOD_TO,BONUS_METHOD=@BONUS_METHOD,PAY_CYCLE=@PAY_CYCLE WHERE USERID=@USERID";
        try
        {
            sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(sqlSQL, dbconn.dbTrans, pParameters);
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
            pParameters = null;
        }

    }

    /// <summary>
    /// Returns all columns of the user's header rows; an empty table means nothing is saved for
    /// that user.
    /// </summary>
    public DataTable GetBonusFormulaHeader(string UserID, DbConnect dbconn)
    {
        string sqlSQL = @"SELECT * FROM BONUTRX_FORMULA_HEADER WHERE USERID=@USERID";
        DataTable dtResult = new DataTable();
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "USERID"),UserID}
        };
        DataTable tab = new DataTable();

        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, dtResult, pInsParameters);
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
            pInsParameters = null;
        }
        return dtResult;
    }

    /// <summary>
    /// Returns EMP_CODE and IS_LOCK from YTDEMPL for the given period and cycle, limited to
    /// employees passing QueryAll. An employee with no YTDEMPL row for that period and cycle is
    /// absent from the result.
    /// </summary>
    public DataTable GetAllYtdEmployee(string QueryAll, string Period, string Cycle, DbConnect dbconn)
    {
        string sqlSQL = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + QueryAll +
@" SELECT EMP_CODE,YTDEMPL.IS_LOCK FROM YTDEMPL INNER JOIN @EMPTABLE E ON 
 E.EMP_NO = YTDEMPL.EMP_CODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "PERIOD"),Period},
            { (dbconn.ParamSyntax + "CYCLE"),Cycle}
        };
        DataTable tab = new DataTable();

        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, tab, pInsParameters);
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
            pInsParameters = null;
        }
        return tab;
    }

    /// <summary>
    /// Removes the user's header row; together with the row delete, this clears the user's saved
    /// formula state.
    /// </summary>
    public void DeleteBonusTraxFormulaHeader(string UserID, DbConnect dbconn)
    {
        string sqlSQL = @"DELETE FROM BONUTRX_FORMULA_HEADER WHERE USERID=@USERID";
        sqlSQL = sqlSQL.Replace("@", dbconn.ParamSyntax);
        Dictionary<string, object> pInsParameters = new Dictionary<string, object>
        {
            { (dbconn.ParamSyntax + "USERID"),UserID}
        };
        try
        {
            dbconn.ExecuteNonQuery(sqlSQL, dbconn.dbTrans, pInsParameters);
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
            pInsParameters = null;
        }

    }

    /// <summary>
    /// Sets IS_PROCESSED on the BONUTRX_FORMULA rows with this ID through the page's DB helper. On
    /// failure, DB.ErrMsg goes to sErrMsg and false is returned.
    /// </summary>
    public Boolean UpdateIsProcess(int ID, string Status, Boolean bWithTrans)
    {
        DataTable dtTrx = new DataTable();
        Dictionary<string, object> pUpdParameters = new Dictionary<string, object>();
        pUpdParameters.Add("ID", ID);
        pUpdParameters.Add("IS_PROCESSED", Status);
        string sSQL = @"UPDATE BONUTRX_FORMULA SET IS_PROCESSED = @IS_PROCESSED WHERE ID=@ID";
        if (!DB.ExecuteNonQuery(sSQL, bWithTrans, pUpdParameters))
        {
            sErrMsg = DB.ErrMsg;
            return false;
        }
        dtTrx.Dispose();
        return true;
    }

    /// <summary>
    /// Performs the same update keyed by EMP_NO. It has no USERID condition, so it marks that
    /// employee's rows saved under every user.
    /// </summary>
    public Boolean UpdateIsProcess(string EmpNo, string Status, Boolean bWithTrans)
    {
        DataTable dtTrx = new DataTable();
        Dictionary<string, object> pUpdParameters = new Dictionary<string, object>();
        pUpdParameters.Add("EMP_NO", EmpNo);
        pUpdParameters.Add("IS_PROCESSED", Status);
        string sSQL = @"UPDATE BONUTRX_FORMULA SET IS_PROCESSED = @IS_PROCESSED WHERE EMP_NO=@EMP_NO";
        if (!DB.ExecuteNonQuery(sSQL, bWithTrans, pUpdParameters))
        {
            sErrMsg = DB.ErrMsg;
            return false;
        }
        dtTrx.Dispose();
        return true;
    }

    /// <summary>
    /// Returns the EMP_NO of every employee passing QueryAll. The filter is appended to the SQL as
    /// it stands, with no parameters and no prefix swap.
    /// </summary>
    public DataTable GetAllEmployee(string QueryAll, DbConnect dbconn)
    {
        string sqlSQL = @"SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''" + QueryAll;

        DataTable dtResult = new DataTable();
        try
        {
            dbconn.FillTable(sqlSQL, dbconn.dbTrans, dtResult);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }

        return dtResult;
    }
}
}
