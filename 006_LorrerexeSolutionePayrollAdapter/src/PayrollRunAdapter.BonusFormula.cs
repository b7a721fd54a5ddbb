/*
 * Reads and writes payroll data for bonus processing and for picking which employees a run may
 * touch. There are two ways of reaching the database here. Methods on the page's DB member return
 * a bool and leave the error text in sErrMsg or ErrMsg. Methods that take a DbConnect raise an
 * exception whenever the connection reports error text. Most queries start from an employee
 * predicate and append a caller-supplied SQL fragment, so that fragment must begin with AND or
 * similar. The bonus-formula methods keep BONUTRX_FORMULA detail rows and a BONUTRX_FORMULA_HEADER
 * row per USERID, which callers delete, bulk-insert and read back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Marks this period and cycle's BONUS_DUE rows for the selected employees by moving
        /// IS_PAYMENT from 'T' to 'P'. It then rolls each affected EMP_PROS career record's dates.
        /// It returns false at the first failing statement, with DB.ErrMsg copied to sErrMsg, and
        /// any earlier statements stay issued. bWithTrans is passed to every DB call.
        /// </summary>
        public bool ClearBonusDue(string AllQuery, string PERIOD, string CYCLE, bool bWithTrans)
        {
            DataTable dt_AwsDue = new DataTable();
            bool bResult;

            Dictionary<string, System.Object> dict_Aws_Due = new Dictionary<string, System.Object>();
            dict_Aws_Due.Add("PERIOD", PERIOD);
            dict_Aws_Due.Add("CYCLE", CYCLE);


            // OUTPUT INSERTED makes the UPDATE return one row per changed BONUS_DUE record, so
            // FillTable receives exactly the CAREERID and dates that were flipped. Rows already at
            // 'P' are not returned and are not rolled a second time.
            String AWS_Due_SQL = "UPDATE BONUS_DUE SET IS_PAYMENT = 'P' OUTPUT INSERTED.CAREERID,INSERTED.AWS_DATE,INSERTED.NEXT_AWS_DATE \r\n " +
                " WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE AND IS_PAYMENT='T'" + " AND EMP_NO IN " +
                "(SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IS NOT NULL " + AllQuery + ")";

            // Update BONUS_DUE to P 
            bResult = DB.FillTable(AWS_Due_SQL, bWithTrans, ref dt_AwsDue, dict_Aws_Due);
            if (!bResult) { sErrMsg = DB.ErrMsg; return bResult; }
            // If no BONUS_DUE row matched, the loop is skipped and the method still reports
            // success.
            if (dt_AwsDue != null && dt_AwsDue.Rows.Count > 0)
            {
                for (int i = 0; i < dt_AwsDue.Rows.Count; i++)
                {
                    // A new dictionary is built for each row, so the PERIOD and CYCLE keys from
                    // the first query are not sent with the EMP_PROS update.
                    dict_Aws_Due = new Dictionary<string, System.Object>();
                    dict_Aws_Due.Add("CAREERID", dt_AwsDue.Rows[i]["CAREERID"]);
                    dict_Aws_Due.Add("AWS_DATE", dt_AwsDue.Rows[i]["AWS_DATE"]);
                    dict_Aws_Due.Add("NEXT_AWS_DATE", dt_AwsDue.Rows[i]["NEXT_AWS_DATE"]);

                    // Copy date to EmpPros table 
                    AWS_Due_SQL = "UPDATE EMP_PROS SET LAST_AWS_DATE=NULL, AWS_DATE=LAST_AWS_DATE,NEXT_AWS_DATE=@AWS_DATE WHERE CAREERID=@CAREERID";
                    bResult = DB.ExecuteNonQuery(AWS_Due_SQL, bWithTrans, dict_Aws_Due);
                    if (!bResult) { sErrMsg = DB.ErrMsg; return bResult; }
                }

            }
            dt_AwsDue.Dispose();
            return true;
        }

        /// <summary>
        /// Finds the audit rows, for the given employees, whose STATUS is neither 'A' nor 'E'. It
        /// copies them into dtInvalid with the employee's name added. dtEmpNo must carry string
        /// EMP_NO and EMP_NAME columns. When dtEmpNo is null or empty, dtInvalid is left as passed
        /// and true is returned.
        /// </summary>
        public bool GetValidForProcessEmployeeFromAuditMain(DataTable dtEmpNo, ref DataTable dtInvalid, bool bTrans)
        {
            DataTable dtTemp = new DataTable();
            bool bResult = true;
            dtInvalid.TableName = "dt_audit_pending";

            if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
            {
                //Generate EMPNO String
                String sEmpNo = string.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

                string query = "SELECT EMP_NO,[STATUS],[REMARKS],[DATECREATED] FROM AUDITDTL_LORREVEX WHERE EMP_NO IN ('" + sEmpNo + "')  AND [STATUS] NOT IN ('A','E')";

                // A failed query only clears the result flag. The method still goes on and builds
                // dtInvalid from whatever dtTemp holds.
                if (!DB.FillTable(query, bTrans, ref dtTemp)) { ErrMsg = DB.ErrMsg; bResult = false; }
                // Clone copies the audit query's columns without its rows. EMP_NAME is added after
                // them so that each copied row can carry the name looked up in dtEmpNo.
                dtInvalid = dtTemp.Clone();
                DataColumn myDataColumn = new DataColumn("EMP_NAME", typeof(string));
                dtInvalid.Columns.Add(myDataColumn);

                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    // Numbers are matched after trimming both sides, so padded values in either
                    // table still pair up. An audit row with no match in dtEmpNo is dropped.
                    DataRow drEmp = dtEmpNo.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dtTemp.Rows[i]["EMP_NO"].ToString().Trim());
                    if (drEmp != null)
                    {
                        DataRow df = dtInvalid.NewRow();
                        df["EMP_NO"] = dtTemp.Rows[i]["EMP_NO"];
                        df["STATUS"] = dtTemp.Rows[i]["STATUS"];
                        df["REMARKS"] = dtTemp.Rows[i]["REMARKS"];
                        df["DATECREATED"] = dtTemp.Rows[i]["DATECREATED"];
                        df["EMP_NAME"] = drEmp["EMP_NAME"];
                        dtInvalid.Rows.Add(df);
                    }
                }
            }

            return bResult;
        }


        /// <summary>
        /// Returns each employee passing XQUERY who has no TABLE_REF row for the given period and
        /// cycle. Employees with an empty EMP_NO are left out. Failures, whether reported by
        /// FillTable or thrown, are turned into false with the message in sErrMsg.
        /// </summary>
        public bool LoadAllByEmployeesNotInTableRef(string XQUERY, string PERIOD, string CYCLE, bool bWithTrans, ref DataTable dtResult)
        {
            bool bResult = false;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Keys carry the same prefix that DB.GetParamSyntax() puts in front of the names in
            // the SQL text.
            dict.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            dict.Add(DB.GetParamSyntax() + "CYCLE", CYCLE);

            String QUERY = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE," +
                "EMPLOYEE.OCCUPATION_CODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO NOT IN (SELECT DISTINCT EMP_NO FROM TABLE_REF WHERE Period=" + DB.GetParamSyntax() + "Period AND CYCLE=" + DB.GetParamSyntax() + "CYCLE) \r\n" +
                " AND EMPLOYEE.EMP_NO <> '' " + XQUERY;

            try
            {
                bResult = DB.FillTable(QUERY, bWithTrans, ref dtResult, dict);
                if (!bResult) sErrMsg = DB.ErrMsg;
            }
            catch (Exception exp)
            {
                sErrMsg = exp.Message.ToString();
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Fills the caller's DataSet with two tables. EMP holds the employees matching Filter. TRX
        /// holds the distinct employee numbers that already have a YTDEMPL row for the given period
        /// and cycle. Because the tables are always named EMP and TRX, the DataSet must not already
        /// hold tables of those names, or Tables.Add throws.
        /// </summary>
        public bool LoadAllByEmployee(string Filter, string PERIOD, string CYCLE, bool bWithTrans, ref DataSet dtResult)
        {
            bool bResult = false;

            DataTable dtEMP = new DataTable("EMP");
            DataTable dtTRX = new DataTable("TRX");
            String QUERY = "SELECT RTRIM(EMPLOYEE.EMP_NO)EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_TYPE," +
            "EMPLOYEE.OCCUPATION_CODE FROM EMPLOYEE \r\n" +
            " WHERE EMPLOYEE.EMP_NO <> '' " + Filter;

            try
            {
                bResult = DB.FillTable(QUERY, bWithTrans, ref dtEMP);
                if (!bResult) { sErrMsg = DB.ErrMsg; return bResult; }
                // With no employees, the YTDEMPL query is skipped and TRX is added empty, so
                // callers can always read both tables.
                if (dtEMP != null && dtEMP.Rows.Count > 0)
                {
                    string sEmpNo = string.Join("','", dtEMP.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
                    Dictionary<string, object> dictTrx = new Dictionary<string, object>();
                    // A null PERIOD or CYCLE is sent as an empty string instead of a null
                    // parameter value.
                    dictTrx.Add(DB.GetParamSyntax() + "PERIOD", PERIOD ?? string.Empty);
                    dictTrx.Add(DB.GetParamSyntax() + "CYCLE", CYCLE ?? string.Empty);
                    String TRXQuery = "SELECT DISTINCT RTRIM(EMP_CODE) EMP_NO FROM YTDEMPL WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE =" 
                        + DB.GetParamSyntax() + "CYCLE AND EMP_CODE IN ('" + sEmpNo + "')";
                    bResult = DB.FillTable(TRXQuery, bWithTrans, ref dtTRX, dictTrx);
                    if (!bResult) { sErrMsg = DB.ErrMsg; return bResult; }
                }
                dtResult.Tables.Add(dtEMP);
                dtResult.Tables.Add(dtTRX);
                bResult = true;
            }
            catch (Exception exp)
            {
                string sErrMsg = exp.Message.ToString();
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Loads the STAFF_DIS rows for the given employees whose DIS_PERIOD equals
        /// PreviousDisPeriod, straight into dtStaffDiscount. With no employees, no query runs,
        /// dtStaffDiscount is untouched and true is returned.
        /// </summary>
        public bool GetStaffDiscountData(DataTable dtEmpNo, ref DataTable dtStaffDiscount, string PreviousDisPeriod, bool bTrans)
        {
            bool bResult = true;

            string StaffCond = string.Empty;
            string DISQuery = string.Empty;
            Dictionary<string, object> DictDis = new Dictionary<string, object>();
            DictDis.Add(DB.GetParamSyntax() + "DIS_PERIOD", PreviousDisPeriod);

            if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
            {

                //Generate EMPNO String
                String sEmpNo = string.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

                DISQuery = "SELECT * FROM STAFF_DIS WHERE EMP_NO IN ('" + sEmpNo + "') AND DIS_PERIOD = " +
                                   DB.GetParamSyntax() + "DIS_PERIOD ";

                if (!DB.FillTable(DISQuery, bTrans, ref dtStaffDiscount, DictDis)) { ErrMsg = DB.ErrMsg; bResult = false; }
            }

            return bResult;
        }

        /// <summary>
        /// Puts the QUERY_DATA of the _BATCH record keyed by batch group, period and cycle into
        /// sBatchQuery. It uses the page's CONNECTIONS and TRANSACTIONS. sBatchQuery is emptied
        /// first and stays empty when the connection is not open or LoadByKey fails. The method
        /// returns true in every case.
        /// </summary>
        public bool GetBQueryByBatchID(ref string sBatchQuery,string BatchGroup, string Period,string Cycle)
        {
            
            bool bResult = true;
            sBatchQuery = "";

            if (CONNECTIONS != null && CONNECTIONS.State == System.Data.ConnectionState.Open)
            {
                Lorrerex.PayrollCore.DataAccess._BATCH _BATCH = new Lorrerex.PayrollCore.DataAccess._BATCH(CONNECTIONS, TRANSACTIONS);
                if (_BATCH.LoadByKey(BatchGroup, Period, Cycle)) sBatchQuery = _BATCH.QUERY_DATA;
                _BATCH = null;
            }
            
            return bResult;
        }

        /// <summary>
        /// Copies the P_HTRX rows that match Conditon into P_HTRX_TRAX and returns the inserted
        /// rows. The script reads the column names of P_HTRX at run time, so columns added to both
        /// tables are carried along without code changes. Select, Conditon and OrderBy are pasted
        /// inside single-quoted T-SQL literals, so any quote within them must already be doubled,
        /// as SetDataToP_HtrxTrax does.
        /// </summary>
        public DataTable SelectAndInsertDynamically(string Select, string Conditon, string OrderBy, DbConnect dbconn, System.Data.IDbTransaction dbTrans)
        {
            DataTable dtXMonthsAddByDate = new DataTable();



            // The cursor walks the non-identity columns of P_HTRX and builds one bracketed list
            // used for both the INSERT and the SELECT. Identity columns are left out so that
            // P_HTRX_TRAX can generate its own. The comma is appended only after a further fetch
            // succeeds, so there is no trailing comma. For example, ID (identity), EMPCODE and
            // PERIOD give "[EMPCODE], [PERIOD]". EXEC then runs INSERT INTO P_HTRX_TRAX (list)
            // OUTPUT Inserted.* SELECT list FROM P_HTRX WHERE condition ORDER BY.
            string sqlCommand = @"--From Input 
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
     SET @Condition = '" + Conditon + @"';
     SET @OrderBy = '" + OrderBy + @"'; 
     SET @Select = '" + Select + @"'; 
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
                dbconn.FillTable(sqlCommand, dbTrans, ref dtXMonthsAddByDate);

                // Errors reported through dbconn.ErrMsg become exceptions, so callers of this
                // method receive failures only as thrown exceptions.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtXMonthsAddByDate;
        }

        /// <summary>
        /// Copies one employee's P_HTRX rows for one period into P_HTRX_TRAX, newest ID first.
        /// IsBonus does not change what is built here, and the inserted rows returned by
        /// SelectAndInsertDynamically are discarded.
        /// </summary>
        public void SetDataToP_HtrxTrax(string PERIOD, string EMPCODE, DbConnect dbconn, System.Data.IDbTransaction dbTrans, bool IsBonus)
        {
            string SelectQuery = "SELECT ";

            // The doubled quotes around each value survive two rounds of parsing. Inside the SET
            // literal, '' becomes ', giving EMPCODE='E1' in @Condition, which EXEC then runs as
            // normal SQL.
            string ConditionQuery = "EMPCODE=''" + QuoteForNestedLiteral(EMPCODE) + "'' AND PERIOD=''" + QuoteForNestedLiteral(PERIOD) + "''";
            string OrderByQuery = " ORDER BY ID DESC";
            SelectAndInsertDynamically(SelectQuery, ConditionQuery, OrderByQuery, dbconn, dbTrans);
        }

        // The condition is placed in a T-SQL string literal and then run again through EXEC,
        // so each quote in a value has to be doubled for both levels.
        private static string QuoteForNestedLiteral(string value)
        {
            // For example, O'Neil becomes O''''Neil in C#. The SET literal reduces it to O''Neil,
            // and EXEC reads that as the value O'Neil. Null is treated as an empty string.
            return (value ?? string.Empty).Replace("'", "''''");
        }

        /// <summary>
        /// Runs the caller's SQL exactly as given and fills dtEmpNo with the result. On failure it
        /// copies DB.ErrMsg to ErrMsg and returns false.
        /// </summary>
        public bool GetLockedEmployee(ref DataTable dtEmpNo, string sSQL, bool bTrans)
        {
            bool bResult = true;

            if (!DB.FillTable(sSQL, bTrans, ref dtEmpNo)) { ErrMsg = DB.ErrMsg; bResult = false; }

            return bResult;
        }

        /// <summary>
        /// Returns the BONUTRX_FORMULA rows stored under UserID for employees passing cQuery, each
        /// joined to the trimmed employee name and currency. The employees are first gathered into
        /// a table variable so that the caller's filter is applied once before the join. Employees
        /// with no formula row for this user do not appear.
        /// </summary>
        public DataTable GetAllBonusByFormula(string cQuery, string UserID, DbConnect dbconn)
        {
            string cSql = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12),EMP_NAME NVARCHAR(250),FCURR_CODE NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT RTRIM(EMP_NO),RTRIM(EMP_NAME),RTRIM(FCURR_CODE) FROM EMPLOYEE WHERE EMP_NO<>''" + cQuery + @"
 SELECT BONUTRX_FORMULA.EMP_NO,BONUTRX_FORMULA.ID,E.EMP_NAME,ANNUAL_SALARY,E.FCURR_CODE, 
 TARGET_AMT,EXTRA_AMT,USERID,TARGET_PER,EXTRA_PER,IS_PROCESSED,IS_BY_PERCENT 
 FROM BONUTRX_FORMULA INNER JOIN @EMPTABLE E 
 ON E.EMP_NO = BONUTRX_FORMULA.EMP_NO 
 AND BONUTRX_FORMULA.USERID=@USERID";

            DataTable dtResult = new DataTable();

            // Every '@' in the script is swapped for the connection's parameter prefix, including
            // the one in @EMPTABLE. The dictionary key is built with the same prefix so that the
            // parameter names line up.
            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"USERID",UserID }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(cSql, dbconn.dbTrans, dtResult, dict);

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
                dict = null;
            }

            return dtResult;
        }

        /// <summary>
        /// Returns each filtered employee's reference salary from their newest EMP_PROS record, as
        /// long as that record is dated on or before ToDate and its salary is not zero. ROW_NUMBER
        /// ranks each employee's records by PAY_EFFECTIVE_DATE and then CAREERID, both descending,
        /// so RN = 1 is the latest record, with the higher CAREERID winning a date tie.
        /// </summary>
        public DataTable GetReferenceSalaryByEffectiveDate(string cQuery, DateTime ToDate, DbConnect dbconn)
        {
            string cSql = @"WITH CTE AS  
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

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"PAY_EFFECTIVE_DATE",ToDate }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(cSql, dbconn.dbTrans, dtResult, dict);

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
                dict = null;
            }

            return dtResult;
        }

        /// <summary>
        /// Sums AMT_EE per employee over P_HTRX rows with PAYCODE BASIC, TOTAL_NPL or BACK and
        /// TRANSTYPE WAGES or ALLOW, within the period range inclusive at both ends. The result is
        /// returned as ANNUAL_SALARY. FREQUENCY counts the matching transaction rows, not distinct
        /// periods. Rows with a zero amount are excluded from both figures, and employees with no
        /// matching rows do not appear.
        /// </summary>
        public DataTable GetBasicByPeriod(string cQuery, string periodFrom, string periodTo, DbConnect dbconn)
        {
            string cSql = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12),EMP_NAME VARCHAR(250))
 INSERT INTO @EMPTABLE SELECT RTRIM(EMP_NO),RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMP_NO<>''  " + cQuery + @"
 SELECT COUNT(EMPCODE) AS FREQUENCY,SUM(ISNULL(AMT_EE,0))ANNUAL_SALARY,EMPCODE AS EMP_NO,E.EMP_NAME  FROM P_HTRX INNER JOIN @EMPTABLE E 
 ON E.EMP_NO = P_HTRX.EMPCODE 
 AND PAYCODE IN ('BASIC','TOTAL_NPL','BACK') AND AMT_EE<> 0 
 AND PERIOD BETWEEN @FromPeriod AND @ToPeriod 
 AND TRANSTYPE IN ('WAGES','ALLOW')
 GROUP BY P_HTRX.EMPCODE,E.EMP_NAME ";

            DataTable dtResult = new DataTable();

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"FromPeriod",periodFrom },
                {dbconn.ParamSyntax+"ToPeriod",periodTo }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(cSql, dbconn.dbTrans, dtResult, dict);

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
                dict = null;
            }

            return dtResult;
        }

        /// <summary>
        /// Sums each filtered employee's non-zero TOTAL_NPL amounts of type WAGES over the
        /// inclusive period range. Employees without such rows are left out of the result.
        /// </summary>
        public DataTable GetNoPayLeaveByPeriod(string cQuery, string periodFrom, string periodTo, DbConnect dbconn)
        {
            string cSql = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''  " + cQuery + @"
 SELECT SUM(ISNULL(AMT_EE,0))AMT_EE,EMPCODE FROM P_HTRX INNER JOIN @EMPTABLE E 
 ON E.EMP_NO = P_HTRX.EMPCODE 
 AND PAYCODE = 'TOTAL_NPL' AND AMT_EE<> 0 
 AND PERIOD BETWEEN @FromPeriod AND @ToPeriod 
 AND TRANSTYPE ='WAGES' 
 GROUP BY P_HTRX.EMPCODE ";

            DataTable dtResult = new DataTable();

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"FromPeriod",periodFrom },
                {dbconn.ParamSyntax+"ToPeriod",periodTo }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(cSql, dbconn.dbTrans, dtResult, dict);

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
                dict = null;
            }

            return dtResult;
        }

        /// <summary>
        /// Returns NUMERIC1, NUMERIC2 and BOOLEAN3 from EMPMISC for each employee passing cQuery.
        /// The script has no parameters, so only the '@' of the table variable is affected by the
        /// prefix replacement.
        /// </summary>
        public DataTable GetFreeFieldSetting(string cQuery, DbConnect dbconn)
        {
            string cSql = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + cQuery + @"
 SELECT EMPMISC.EMP_NO,EMPMISC.NUMERIC1,EMPMISC.NUMERIC2,EMPMISC.BOOLEAN3 FROM EMPMISC INNER JOIN @EMPTABLE E ON 
 E.EMP_NO = EMPMISC.EMP_NO ";

            DataTable dtResult = new DataTable();

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(cSql, dbconn.dbTrans, dtResult);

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

        #region Bonus Trax Formula

        /// <summary>
        /// Bulk-loads every row of dt into BONUTRX_FORMULA on the DbConnect's connection and
        /// transaction, with constraints checked and insert triggers fired. Each column of dt is
        /// mapped to the destination column with the same name, so every column name in dt must
        /// exist in that table. It returns true or throws; a failure is re-raised as a new
        /// exception carrying only the original message.
        /// </summary>
        public bool InsertBulkCopy(DataTable dt, DbConnect DbConn)
        {
            bool bResult = false;
            try
            {
                SqlBulkCopy bulkCopy = new SqlBulkCopy
                    (
                (SqlConnection)DbConn.dbConn,
                SqlBulkCopyOptions.CheckConstraints |
                SqlBulkCopyOptions.FireTriggers,
                (SqlTransaction)DbConn.dbTrans
                    );

                bulkCopy.DestinationTableName = "BONUTRX_FORMULA";
                foreach (var item in dt.Columns)
                    bulkCopy.ColumnMappings.Add(item.ToString(), item.ToString());

                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
                bResult = true;
            }
            catch (Exception exp)
            {
                bResult = false;
                throw new Exception(exp.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Removes every BONUTRX_FORMULA row stored under the user. Such a call comes before
        /// InsertBulkCopy when a user's formula rows are being rebuilt from scratch.
        /// </summary>
        public void DeleteBonusTraxFormula(string UserID, DbConnect dbconn)
        {
            string cSql = @"DELETE FROM BONUTRX_FORMULA WHERE USERID=@USERID";

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"USERID",UserID }
            };

            try
            {
                dbconn.ExecuteNonQuery(cSql, dbconn.dbTrans, dict);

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
                dict = null;
            }
        }

        /// <summary>
        /// Removes only the user's BONUTRX_FORMULA rows for one employee, leaving that user's other
        /// employees in place.
        /// </summary>
        public void DeleteBonusTraxFormula(string UserID, string EmpNo, DbConnect dbconn)
        {
            string cSql = @"DELETE FROM BONUTRX_FORMULA WHERE USERID=@USERID AND EMP_NO=@EMP_NO";

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"USERID",UserID },
                  {dbconn.ParamSyntax+"EMP_NO",EmpNo }
            };

            try
            {
                dbconn.ExecuteNonQuery(cSql, dbconn.dbTrans, dict);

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
                dict = null;
            }
        }

        /// <summary>
        /// Adds the user's BONUTRX_FORMULA_HEADER row, with the bonus codes, cut-off period range,
        /// method and pay cycle. LASTUPDATEDATE is set from the server process's local clock. The
        /// dictionary keys here are bare column names without the ParamSyntax prefix that other
        /// methods add.
        /// </summary>
        public void InsertBonusFormulaHeader(string UserID, string BonuCode1, string BonusCode2, string CutOffPeriodFrom,
            string CutOffPeriodTo, string BonusMethod, string PayCycle, DbConnect dbconn)
        {

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("USERID", UserID);
            dict.Add("BONU_CODE1", BonuCode1);
            dict.Add("BONU_CODE2", BonusCode2);
            dict.Add("LASTUPDATEDATE", DateTime.Now);
            dict.Add("CUTOFF_PERIOD_FROM", CutOffPeriodFrom);
            dict.Add("CUTOFF_PERIOD_TO", CutOffPeriodTo);
            dict.Add("BONUS_METHOD", BonusMethod);
            dict.Add("PAY_CYCLE", PayCycle);

            string cSql = @"INSERT INTO BONUTRX_FORMULA_HEADER (USERID,BONU_CODE1,BONU_CODE2,LASTUPDATEDATE,CUTOFF_PERIOD_FROM,CUTOFF_PERIOD_TO,BONUS_METHOD,PAY_CYCLE)
 VALUES(@USERID,@BONU_CODE1,@BONU_CODE2,@LASTUPDATEDATE,@CUTOFF_PERIOD_FROM,@CUTOFF_PERIOD_TO,@BONUS_METHOD,@PAY_CYCLE)";

            try
            {
                cSql = cSql.Replace("@", dbconn.ParamSyntax);

                dbconn.ExecuteNonQuery(cSql, dbconn.dbTrans, dict);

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
                dict = null;
            }
        }

        /// <summary>
        /// Overwrites every field of the user's BONUTRX_FORMULA_HEADER row except USERID, and
        /// resets LASTUPDATEDATE to the current local time. It matches on USERID alone, so every
        /// header row for that user receives the same values.
        /// </summary>
        public void UpdateBonusFormulaHeader(string UserID, string BonuCode1, string BonusCode2, string CutOffPeriodFrom,
            string CutOffPeriodTo, string BonusMethod, string PayCycle, DbConnect dbconn)
        {

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("USERID", UserID);
            dict.Add("BONU_CODE1", BonuCode1);
            dict.Add("BONU_CODE2", BonusCode2);
            dict.Add("LASTUPDATEDATE", DateTime.Now);
            dict.Add("CUTOFF_PERIOD_FROM", CutOffPeriodFrom);
            dict.Add("CUTOFF_PERIOD_TO", CutOffPeriodTo);
            dict.Add("BONUS_METHOD", BonusMethod);
            dict.Add("PAY_CYCLE", PayCycle);

            string cSql = @"UPDATE BONUTRX_FORMULA_HEADER SET BONU_CODE1=@BONU_CODE1,BONU_CODE2=@BONU_CODE2,
 LASTUPDATEDATE=@LASTUPDATEDATE,CUTOFF_PERIOD_FROM=@CUTOFF_PERIOD_FROM,CUTOFF_PERIOD_TO=@CUTOFF_PERIOD_TO,BONUS_METHOD=@BONUS_METHOD,PAY_CYCLE=@PAY_CYCLE WHERE USERID=@USERID";

            try
            {
                cSql = cSql.Replace("@", dbconn.ParamSyntax);

                dbconn.ExecuteNonQuery(cSql, dbconn.dbTrans, dict);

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
                dict = null;
            }
        }

        /// <summary>
        /// Returns all columns of the user's BONUTRX_FORMULA_HEADER rows. An empty table means no
        /// header has been saved for that user.
        /// </summary>
        public DataTable GetBonusFormulaHeader(string UserID, DbConnect dbconn)
        {
            string cSql = @"SELECT * FROM BONUTRX_FORMULA_HEADER WHERE USERID=@USERID";

            DataTable dtResult = new DataTable();

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"USERID",UserID }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(cSql, dbconn.dbTrans, dtResult, dict);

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
                dict = null;
            }

            return dtResult;
        }

        /// <summary>
        /// Returns EMP_CODE and IS_LOCK from YTDEMPL for the given period and cycle, limited to
        /// employees passing QueryAll. Employees without a YTDEMPL row for that period and cycle
        /// are absent from the result.
        /// </summary>
        public DataTable GetAllYtdEmployee(string QueryAll,string Period,string Cycle, DbConnect dbconn)
        {
            string cSql = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
 INSERT INTO @EMPTABLE SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + QueryAll + @"
 SELECT EMP_CODE,YTDEMPL.IS_LOCK FROM YTDEMPL INNER JOIN @EMPTABLE E ON 
 E.EMP_NO = YTDEMPL.EMP_CODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";

            cSql = cSql.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"PERIOD",Period },
                {dbconn.ParamSyntax+"CYCLE",Cycle }
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(cSql, dbconn.dbTrans, dt, dict);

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
                dict = null;
            }

            return dt;
        }
        #endregion Bonus Trax Formula End

    }
}
