/*
 * Reads and updates employee pay, bank, termination, cost-centre and tax-calculation rows for an
 * import process. Each method runs a statement or batch through the DbConnect it is given, inside
 * that connection's current transaction dbTrans. The SQL is written with '@' placeholders, and the
 * shared param field is filled with keys prefixed by dbconn.ParamSyntax. '@' is then swapped for
 * that prefix, the SQL runs, and param is reset to null in finally. All but one method turn a
 * non-empty dbconn.ErrMsg into an exception, so database errors reach the caller as throws while
 * the transaction is still open.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Contexts;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class ImportModuleDAL
    {
        /// <summary>
        /// Writes an EMP_PROS row's CODE and OLD_SALARY, matched by CAREERID. The salary is not a
        /// bound parameter: Query.Encrypt turns its text form into a SQL fragment, chosen by
        /// dbconn.IsEncrypt, that is pasted into the statement.
        /// </summary>
        public void UpdateOldSalary(EMPPROS_OBJ obj, DbConnect dbconn)
        {
            string sql = @" UPDATE EMP_PROS
 SET CODE=@Code,
 [OLD_SALARY] = " + Query.Encrypt(obj.OLD_SALARY.ToString(), dbconn.IsEncrypt) + @"
 WHERE CAREERID=@ID";
            // Keys carry the ParamSyntax prefix so they match the placeholders after the Replace
            // below. For example, with ParamSyntax ":" the key is ":ID" and "@ID" becomes ":ID".
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", obj.CAREERID }
                , { dbconn.ParamSyntax + "Code", obj.CODE } };
            // Replaces every '@' in the text, including any that might appear inside the encrypted
            // fragment, not only the placeholders.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                // DbConnect reports failures through ErrMsg rather than by throwing, so this check
                // is what turns a failed update into an exception for the caller.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                // param is shared by every method on this instance, so it is cleared here whether
                // the call succeeds or throws.
                param = null;
            }
        }

        /// <summary>
        /// Sets the termination fields of one EMPLOYEE row matched by EMP_NO. The two dates are
        /// bound after the dictionary is created, because each one may be replaced by a database
        /// NULL.
        /// </summary>
        public void UpdateEmployeeByEmpNoFromTermination(EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            string sql = @"UPDATE EMPLOYEE SET TERMINATION_DATE=@TERMINATION_DATE,LAST_PAYMENT_DATE=@LAST_PAYMENT_DATE,TERMINATION_STATUS=@TERMINATION_STATUS,REASON_TERMINATE_CODE=@REASON_TERMINATE_CODE WHERE EMP_NO=@EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
                , { dbconn.ParamSyntax + "TERMINATION_STATUS", obj.TERMINATION_STATUS }
                , { dbconn.ParamSyntax + "REASON_TERMINATE_CODE", obj.REASON_TERMINATE_CODE } };
            // DateTime.MinValue marks "no date": it is stored as NULL rather than as a real date,
            // and the same applies to LAST_PAYMENT_DATE below.
            if (obj.TERMINATION_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "TERMINATION_DATE", obj.TERMINATION_DATE);
            }
            if (obj.LAST_PAYMENT_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LAST_PAYMENT_DATE", obj.LAST_PAYMENT_DATE);
            }
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns the EMP_BNK rows whose employee, bank, branch and account number all match obj.
        /// The result is an empty table when nothing matches, so callers can test Rows.Count to see
        /// if the account is already on file.
        /// </summary>
        public DataTable LoadEmployeeBank(BANK_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"SELECT * FROM EMP_BNK WHERE EMP_NO = @EMP_NO AND BANK_ID=@BANK_ID AND BANK_BRANCH=@BANK_BRANCH AND BANK_AC_NO=@BANK_AC_NO";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
                , { dbconn.ParamSyntax + "BANK_ID", obj.BANK_ID }
                , { dbconn.ParamSyntax + "BANK_BRANCH", obj.BANK_BRANCH }, { dbconn.ParamSyntax + "BANK_AC_NO", obj.BANK_AC_NO } };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // FillTable fills dt through the ref argument; the same table is returned after
                // the error check.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Stores one bank account on the EMPLOYEE row itself. BankBranch is written to
        /// BANK_BRANCH_CODE, and an unknown EmpNO simply updates no rows without raising an error.
        /// </summary>
        public void UpDateEmployeeBank(string BankId, string BankBranch, string BankAcount, string EmpNO, DbConnect dbconn)
        {
            string sql = @"UPDATE EMPLOYEE SET BANK_ID=@BANK_ID, BANK_BRANCH_CODE = @BANK_BRANCH_CODE,BANK_AC_NO=@BANK_AC_NO WHERE EMP_NO=@EMP_NO";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", EmpNO }, { dbconn.ParamSyntax + "BANK_ID", BankId }, { dbconn.ParamSyntax + "BANK_BRANCH_CODE", BankBranch }, { dbconn.ParamSyntax + "BANK_AC_NO", BankAcount } };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns true when at least one EMPTP2 row has this employee, period and code together,
        /// and false when none does.
        /// </summary>
        public bool CheckEMPTP2Existing(string empNo, string Period, string code, DbConnect dbconn)
        {
            bool result = false;
            DataTable dt = new DataTable();
            string sql = @"SELECT * FROM EMPTP2 WHERE EMP_NO = @EMP_NO AND PERIOD=@PERIOD AND CODE=@CODE";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", empNo }
                , { dbconn.ParamSyntax + "PERIOD", Period}
                , { dbconn.ParamSyntax + "CODE", code } };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Only the row count matters here; the row contents are not read.
                if (dt.Rows.Count > 0)
                {
                    result = true;
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }
        /// <summary>
        /// Returns true when TAXCAL_F holds any row for this employee (column EMPCODE) in the given
        /// period.
        /// </summary>
        public bool CheckEMPTP3Existing(string empNo, string Period, string code, DbConnect dbconn)
        {
            bool result = false;
            DataTable dt = new DataTable();
            string sql = @"SELECT * FROM TAXCAL_F WHERE EMPCODE = @EMP_NO AND PERIOD=@PERIOD";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", empNo }
                , { dbconn.ParamSyntax + "PERIOD", Period}};
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                if (dt.Rows.Count > 0)
                {
                    result = true;
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }
        
        /// <summary>
        /// Fills NULL columns of this employee's TAXCAL_F rows for one period in two steps: the SQL
        /// batch first sets the NEGATIVE_KT and NEGATIVE_YT flags to 'N', then the stored procedure
        /// is called for the decimal columns with "0.00".
        /// </summary>
        public void UpdateNullValueToDefaultValueTP3(string empNo, string Period, string code, DbConnect dbconn)
        {
            string tableName = "TAXCAL_F";
            try
            {
                // IF EXISTS skips both updates when the employee has no row for the period. Each
                // update touches only rows where that flag is still NULL, so running the batch
                // again changes nothing.
                string sql = @"IF EXISTS (SELECT 1 FROM TAXCAL_F WHERE EMPCODE = @EMP_NO AND PERIOD = @PERIOD)
 BEGIN 
 UPDATE TAXCAL_F 
 SET NEGATIVE_KT = 'N'
 WHERE NEGATIVE_KT IS NULL
 AND PERIOD = @PERIOD AND EMPCODE = @EMP_NO
 UPDATE TAXCAL_F 
 SET NEGATIVE_YT = 'N'
 WHERE NEGATIVE_YT IS NULL
 AND PERIOD = @PERIOD AND EMPCODE = @EMP_NO
 END";
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", empNo }
                , { dbconn.ParamSyntax + "PERIOD", Period}};
                sql = sql.Replace("@", dbconn.ParamSyntax);
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // The stored procedure receives its filter as literal SQL text, so quotes are
                // doubled and null becomes an empty string. For example, Period A'B with empNo 7
                // gives AND PERIOD = 'A''B' AND EMPCODE = '7'.
                param2 = new Dictionary<string, object> { { dbconn.ParamSyntax + "tableName", tableName }, { dbconn.ParamSyntax + "dataType", "decimal" }, { dbconn.ParamSyntax + "dataValue", "0.00" }, { dbconn.ParamSyntax + "AdditionalWhereClause", "AND PERIOD = '" + (Period ?? "").Replace("'", "''") + "' AND EMPCODE = '" + (empNo ?? "").Replace("'", "''") + "'" } };
                // This call uses param2 rather than param, so it does not touch the dictionary
                // just used for the batch.
                dbconn.ExecuteStoredProcedure("UpdateNullValueToAnotherValue", dbconn.dbTrans, param2);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Copies EMP_NATIVE_NAME into EMP_NAME_ZH for one employee, but only when the EMPLOYEE
        /// table has an EMP_NAME_ZH column.
        /// </summary>
        public void UpdateEmployeeChineseName(string EmpNo, DbConnect dbconn)
        {
            // The UPDATE is run through sp_executesql so that it is compiled only when the IF
            // branch runs. A direct UPDATE naming a column that does not exist would fail when the
            // whole batch is compiled.
            string sql = @"IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE  TABLE_NAME = 'EMPLOYEE' AND COLUMN_NAME = 'EMP_NAME_ZH') 
 BEGIN 
 EXEC sp_executesql N'UPDATE EMPLOYEE SET EMP_NAME_ZH = EMP_NATIVE_NAME WHERE EMP_NO = @EMP_NO', N'@EMP_NO NVARCHAR(MAX)', @EMP_NO = @EMP_NO
 END ";
            // This Replace also rewrites the '@' signs inside the dynamic statement and its
            // declaration string, so the inner parameter name follows ParamSyntax as well.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", EmpNo } };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Reads the employee's highest COSTCTR period, then deletes every COSTCTR row for that
        /// employee from Period onward. The period read before the delete is returned. For example,
        /// with periods 01, 02 and 03 and Period 02, rows 02 and 03 are removed and 03 is returned.
        /// </summary>
        public string DeleteCostCenterByEmpNoAndPeriod(string EmpNo, string Period, DbConnect dbconn)
        {
            string returnValue = "";
            string getMaxPeriodSql = @"SELECT TOP 1 [PERIOD] FROM COSTCTR WHERE  EMPCODE = @EMPCODE ORDER BY [PERIOD] DESC";
            string sql = @"DELETE FROM COSTCTR WHERE EMPCODE =@EMPCODE AND PERIOD >=@PERIOD";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMPCODE", EmpNo }, { dbconn.ParamSyntax + "PERIOD", Period } };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // The latest period is read before the DELETE on purpose; afterwards the rows it
                // would report may already be gone.
                dbconn.ExecuteScalar(getMaxPeriodSql, dbconn.dbTrans, ref returnValue, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // PERIOD >= compares by the column's own ordering, so later periods are removed
                // along with the given one.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Only looks up and returns the highest COSTCTR period for the employee, as ordered by
        /// PERIOD DESC; nothing is deleted.
        /// </summary>
        public string DeleteCostCenterByEmpNoAndPeriod(string EmpNo, DbConnect dbconn)
        {
            string returnValue = "";
            string getMaxPeriodSql = @"SELECT TOP 1 [PERIOD] FROM COSTCTR WHERE  EMPCODE = @EMPCODE ORDER BY [PERIOD] DESC";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMPCODE", EmpNo } };
            getMaxPeriodSql = getMaxPeriodSql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteScalar(getMaxPeriodSql, dbconn.dbTrans, ref returnValue, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes only the employee's COSTCTR rows for exactly this period, leaving both earlier
        /// and later periods in place.
        /// </summary>
        public void DeleteCostCenterByEmpNoAndSamePeriod(string EmpNo, string Period, DbConnect dbconn)
        {
            string sql = @"DELETE FROM COSTCTR WHERE EMPCODE =@EMPCODE AND PERIOD =@PERIOD";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMPCODE", EmpNo }, { dbconn.ParamSyntax + "PERIOD", Period } };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns NEW_SALARY and SALARY_SCALE for one CAREERID, newest PAY_EFFECTIVE_DATE first.
        /// When several rows match, callers reading row 0 get the latest entry.
        /// </summary>
        public DataTable LoadNewSalary(int CareerID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Query.Decrypt wraps the column in a SQL fragment chosen by dbconn.IsEncrypt, and the
            // alias keeps the result column named NEW_SALARY in either case.
            string sql = @" SELECT 
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,SALARY_SCALE 
FROM EMP_PROS 
WHERE CAREERID=@CAREERID
ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "CAREERID", CareerID } };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Overwrites the new salary, old salary and increment amount of the EMP_PROS row whose
        /// CAREERID equals autoid. All three amounts are pasted in through Query.Encrypt, as
        /// UpdateOldSalary does.
        /// </summary>
        public void UpdateSalaryRecalculate(double newsalary, double oldsalary, double Increment, int autoid, DbConnect dbconn)
        {
            string sql = @"
 UPDATE EMP_PROS
 SET 
[NEW_SALARY] = " + Query.Encrypt(newsalary.ToString(), dbconn.IsEncrypt) + @"
,[OLD_SALARY] = " + Query.Encrypt(oldsalary.ToString(), dbconn.IsEncrypt) + @"
,[INCREMENT_AMT] = " + Query.Encrypt(Increment.ToString(), dbconn.IsEncrypt) + @"
 WHERE  CAREERID = @CAREERID ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            { 
                { dbconn.ParamSyntax + "CAREERID", autoid }
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Runs four updates in one batch, without parameters, to fill in termination reason codes
        /// across every employee.
        /// </summary>
        public void UpdateEmploymentStatus(DbConnect dbconn)
        {
            // Order matters. Statement 1 gives 'TD' employees with a date but no reason the code
            // 'RESIGN' and copies TERMINATION_DATE to LAST_PAYMENT_DATE. Statement 2 clears the
            // reason on 'AC' employees with no date. Statement 3 copies the employee's code, set
            // by statement 1, into empty TERMINATION rows. Statement 4 sets 'RESIGN' on any 'TD'
            // employee's TERMINATION rows still empty, including those whose employee has no date.
            string sql = @"UPDATE EMPLOYEE SET REASON_TERMINATE_CODE = 'RESIGN', LAST_PAYMENT_DATE = TERMINATION_DATE WHERE TERMINATION_STATUS = 'TD' AND TERMINATION_DATE IS NOT NULL AND (REASON_TERMINATE_CODE = '' OR REASON_TERMINATE_CODE IS NULL); 
 UPDATE EMPLOYEE SET REASON_TERMINATE_CODE = NULL WHERE TERMINATION_STATUS = 'AC' AND TERMINATION_DATE IS NULL AND REASON_TERMINATE_CODE IS NOT NULL; 
 UPDATE TERMINATION SET REASON_TERMINATE_CODE = E.REASON_TERMINATE_CODE FROM TERMINATION T 
 INNER JOIN EMPLOYEE E 
 ON T.EMP_NO = E.EMP_NO 
 WHERE E.TERMINATION_STATUS = 'TD' AND E.TERMINATION_DATE IS NOT NULL 
 AND (T.REASON_TERMINATE_CODE = '' OR T.REASON_TERMINATE_CODE IS NULL); 
 UPDATE TERMINATION SET REASON_TERMINATE_CODE = 'RESIGN' WHERE EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE TERMINATION_STATUS = 'TD') AND (REASON_TERMINATE_CODE = '' OR REASON_TERMINATE_CODE IS NULL); ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Sets EMPLOYEE.BASE_WAGE to the NEW_SALARY of the employee's latest EMP_PROS row. The
        /// value is copied as stored, without the Decrypt wrapper used in LoadNewSalary.
        /// </summary>
        public void UpdateBaseWageFromEmpProsLatestRecordByEmpNo(string EmpNo, DbConnect dbconn)
        {
            // ROW_NUMBER ranks rows by PAY_EFFECTIVE_DATE, with CAREERID breaking ties, and rn = 1
            // keeps the newest. For example, rows 10 and 12 on the same date give 12. With no
            // EMP_PROS rows the join is empty and BASE_WAGE stays unchanged.
            string sql = @";WITH CTE AS ( 
       SELECT 
           ep.EMP_NO, 
           ep.NEW_SALARY, 
           ROW_NUMBER() OVER(PARTITION BY ep.EMP_NO ORDER BY ep.PAY_EFFECTIVE_DATE DESC, ep.CAREERID DESC) as rn 
       FROM EMP_PROS ep where EMP_NO = @EmpNo 
   ) 
   UPDATE e 
   SET e.BASE_WAGE = cte.NEW_SALARY 
   FROM Employee e 
   INNER JOIN CTE cte ON e.EMP_NO = cte.EMP_NO 
   WHERE cte.rn = 1 ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EmpNo", EmpNo } };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }
    }

    
}
