/*
 * Reads and writes employee, setup, pay-group and employee-calendar rows through a DbConnect the
 * caller opens and passes by reference. Each method builds SQL text, names its parameters with the
 * connection's parameter prefix and binds values through a dictionary keyed by those same prefixed
 * names. The setup and employee methods report failure through a bool or string result and copy
 * the connection's error text into the adapter's own error field. The pay-group and calendar
 * methods instead check dbconn.ErrMsg after the call and throw when it holds text.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        // Inserts the EMP_Number, emp_name, company,subcompany into the setup table

        public bool InsertSetupTable(ref DbConnect dbConn, bool bWithTrans, System.Collections.Generic.Dictionary<string, object> dParams)
        {
            // dParams is built by the caller, so it must hold keys for EMP_NO, EMP_NAME, COMPANY
            // and EMAIL under the connection's prefix; both EMPCOM and SUBCOM are filled from the
            // same COMPANY value.
            string sQuery = @"INSERT INTO [SETUP] (EMPID, EMPNAME, EMPCOM, SUBCOM, REPEMAIL) VALUES (" +
                dbConn.GetParamSyntax() + "EMP_NO, " +
                dbConn.GetParamSyntax() + "EMP_NAME, " +
                dbConn.GetParamSyntax() + "COMPANY, " +
                dbConn.GetParamSyntax() + "COMPANY, " +
                dbConn.GetParamSyntax() + "EMAIL);";
            return dbConn.ExecuteNonQuery(sQuery, bWithTrans, dParams);
        }

        public bool UpdateSetupEmail(ref DbConnect dbConn, bool bWithTrans, System.Collections.Generic.Dictionary<string, object> dParams)
        {
            // Only rows whose EMPID matches are changed. If the employee has no SETUP row, nothing
            // is updated and no row is added, so InsertSetupTable is the path for new employees.
            string sQuery = @"UPDATE SETUP SET REPEMAIL=" +
                dbConn.GetParamSyntax() + "EMAIL WHERE EMPID=" +
                dbConn.GetParamSyntax() + "EMP_NO; ";
            return dbConn.ExecuteNonQuery(sQuery, bWithTrans, dParams);
        }

        public bool IsEmployeeInSetup(ref DbConnect dbConn, bool bWithTrans, System.Collections.Generic.Dictionary<string, object> dParams, ref Int32 iCount)
        {
            // iCount receives the number of SETUP rows for the employee, so 0 means absent; a
            // count above 1 is also passed back as it is.
            string sQuery = @"SELECT COUNT(*) FROM [SETUP] WHERE EMPID=" +
                dbConn.GetParamSyntax() + "EMP_NO; ";
            return dbConn.ExecuteScalar(sQuery, bWithTrans, ref iCount, dParams);
        }

        public bool IsEmployeeSuper(ref DbConnect dbConn, bool bWithTrans, System.Collections.Generic.Dictionary<string, object> dParams, ref string sSuper)
        {
            // sSuper receives the employee's IS_EPF_OLD column as a string, read from EMPLOYEE
            // rather than SETUP.
            string sQuery = @"SELECT IS_EPF_OLD FROM EMPLOYEE WHERE EMP_NO=" +
                dbConn.GetParamSyntax() + "EMP_NO; ";
            return dbConn.ExecuteScalar(sQuery, bWithTrans, ref sSuper, dParams);
        }

        public bool GetEmployeeSetupEmail(ref DbConnect dbConn, bool bWithTrans, System.Collections.Generic.Dictionary<string, object> dParams, ref string sEmail)
        {
            // sEmail receives REPEMAIL from the employee's SETUP row, the same column
            // UpdateSetupEmail writes.
            string sQuery = @"SELECT REPEMAIL FROM [SETUP] WHERE EMPID=" + dbConn.GetParamSyntax() + "EMP_NO; ";
            return dbConn.ExecuteScalar(sQuery, bWithTrans, ref sEmail, dParams);
        }

        #region Employee
        //Get all Active Employees for remainder

        public bool GetAllEmployee(ref DbConnect DbConn, bool bWithTrans, EmployeeDataBind item, ref DataTable dt)
        {
            // dt starts as an empty table, so a caller still gets an empty, non-null table when
            // the query returns no rows.
            dt = new DataTable();
            // item.XQUERY and item.UQUERY are spliced into the text as given, so together they
            // must leave the WHERE clause valid before the parenthesised last-payment test. ROWNO
            // is zero-based in EMP_NO order, so the first employee gets 0. An employee is kept
            // when LAST_PAYMENT_DATE is null, equals the 1900 placeholder, or falls in a year
            // earlier than item.YEAR.
            string sqlStr = @" SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO)-1 ROWNO, RTRIM(EMP_NO) EMP_NO, EMP_NAME
 FROM EMPLOYEE
 WHERE EMP_NO<>'' " + item.XQUERY + item.UQUERY + @"
 ( LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900' OR " + item.YEAR + @"<YEAR(LAST_PAYMENT_DATE))
 ORDER BY [EMP_NO]";

            // The result is loaded into the connection's shared DataSet under the name ucTempEmp
            // and read back from there below.
            bool bResult = DbConn.OpenTable(sqlStr, bWithTrans, "ucTempEmp");

            if (bResult == false)
            {
                // This method stores the error in sErrMsg, while the other methods here use
                // ErrMsg.
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["ucTempEmp"] != null && DbConn.dbDataSet.Tables["ucTempEmp"].Rows.Count > 0)
                {
                    // dt is set to the shared table itself, so it holds the rows now in the
                    // connection's DataSet.
                    dt = DbConn.dbDataSet.Tables["ucTempEmp"];
                }

                return bResult;
            }
        }

        //Get Employee Resignation Reason
        public string GetResignationReason(ref DbConnect DbConn, string empno)
        {
            string sReason = "";
            // Builds the text as description followed by the code in brackets; for example,
            // description "Moved" and code "M1" give "Moved [ M1 ]". The code must belong to the
            // TER category.
            string sql = "SELECT RTRIM([DESC]) +' [ ' + RTRIM([CODE]) +' ]'  FROM CODE WHERE CODE = (SELECT REASON_TERMINATE_CODE FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO) AND CATEGORY='TER'";
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { DbConn.ParamSyntax + "EMP_NO", empno }
            };

            bool bResult = DbConn.ExecuteScalar(sql, false, ref sReason, htParam);

            if (bResult == false)
            {
                // On failure the error text is both stored and returned, so the caller gets a
                // string either way and must check ErrMsg to tell the two apart.
                return ErrMsg = DbConn.ErrMsg;
            }
            else
                return sReason;
        }

        public DateTime GetTerminationDate(ref DbConnect DbConn, string EmpNo)
        {
            object result = null;
            string sql = "SELECT TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO= " + DbConn.ParamSyntax + "EMP_NO";
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { DbConn.ParamSyntax + "EMP_NO", EmpNo }
            };
            // Unlike the neighbouring lookups, this one passes true for the transaction flag. A
            // failed query only records the error and still goes on to the result check.
            var bResult = DbConn.ExecuteScalar(sql, true, ref result, htParam);
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            // When no value is read, the default DateTime (year 1) is returned instead of a
            // termination date.
            if (result == null)
                return new DateTime();
            else
                return Convert.ToDateTime(result);
        }

        public string GetIr21Indicator(ref DbConnect DbConn, string empno)
        {
            string irValue = "";

            // Reads the IR21 value from EMPMISC rather than EMPLOYEE. It follows the same rule as
            // GetResignationReason: on failure the error text is returned in place of the value.
            string sql = "SELECT IR21 FROM EMPMISC WHERE EMPMISC.EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { DbConn.ParamSyntax + "EMP_NO", empno }
            };

            bool bResult = DbConn.ExecuteScalar(sql, false, ref irValue, htParam);

            if (bResult == false)
            {
                return ErrMsg = DbConn.ErrMsg;
            }
            else
                return irValue;
        }

        public bool GetResignationInfo(ref DbConnect DbConn, string NRIC, ref DataTable dt)
        {
            // When several employee rows share the same NEW_IC, TOP 1 with ORDER BY ID DESC keeps
            // only the one with the highest ID. REASON is the termination code only when it exists
            // in the TER category, otherwise it is null.
            string sqlStr = @"SELECT TOP 1 EMP_NO,EMP_NAME,HIRED_DATE,TERMINATION_DATE,
 (SELECT CODE FROM CODE WHERE CODE =  REASON_TERMINATE_CODE AND CODE.CATEGORY='TER')REASON
 FROM EMPLOYEE 
 WHERE  NEW_IC = " + DbConn.ParamSyntax + "NEW_IC ORDER BY ID DESC";
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { DbConn.ParamSyntax + "NEW_IC", NRIC }
            };

            dt = new DataTable();
            bool bResult = DbConn.FillTable(sqlStr, false, ref dt, htParam);

            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else return true;
        }
        #endregion

        #region PayGroup Details
        public DataTable LOAD_PG_DETAIL(PAYGROUP_OBJ obj, ref DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PAYGROUP", obj.PAY_GROUP },
                { dbconn.ParamSyntax + "YEAR", obj.YEAR }
            };
            // Every "@" in the text is swapped for the connection's prefix on the next line, so
            // the query must contain no other "@" characters.
            string sADOCmd = "SELECT DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,YEAR,PAYGROUP FROM PAYGROUPDETAILS WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            sADOCmd = sADOCmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                // dbconn.dbTrans is passed as the transaction flag, so these methods join whatever
                // transaction state the connection already holds. Errors are detected through a
                // non-empty ErrMsg rather than the call's return value.
                dbconn.FillTable(sADOCmd, dbconn.dbTrans, ref dt, htParam);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                htParam = null;
            }
            return dt;
        }
        #endregion

        #region PAYGROUP MASTER
        public DataTable LOAD_MIN_MAX_DATE_PG_MASTER(PAYGROUP_OBJ obj, ref DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The 1900 placeholder is excluded in two date formats, and nulls are excluded too.
            // Because the query aggregates without GROUP BY, it returns one row even when nothing
            // matches, with both columns null in that case.
            string sADOCmd = "SELECT  MIN([START_DATE])START_DATE, MAX([END_DATE])END_DATE FROM PGRP_TRX " +
                "WHERE PAY_GROUP=@PAY_GROUP AND YEAR = @YEAR " +
                "AND ([START_DATE] <> '1900-01-01' AND [START_DATE] IS NOT NULL AND [START_DATE]<>'01/01/1900')";

            sADOCmd = sADOCmd.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PAY_GROUP", obj.PAY_GROUP },
                { dbconn.ParamSyntax + "YEAR", obj.YEAR }
            };

            try
            {
                // Here the table is passed without ref, unlike the other loads.
                dbconn.FillTable(sADOCmd, dbconn.dbTrans, dt, htParam);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                htParam = null;
            }
            return dt;
        }
        /// <summary>
        /// Returns every PAYGROUPMASTER column for one pay group and year.
        /// </summary>
        public DataTable LOAD_PG_MASTER(PAYGROUP_OBJ obj, ref DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PAYGROUP", obj.PAY_GROUP },
                { dbconn.ParamSyntax + "YEAR", obj.YEAR }
            };
            string sADOCmd = "SELECT * FROM PAYGROUPMASTER WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            sADOCmd = sADOCmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sADOCmd, dbconn.dbTrans, ref dt, htParam);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                htParam = null;
            }
            return dt;
        }
        /// <summary>
        /// This overload drops the pay-group filter and returns the master rows for every pay group
        /// in the given year.
        /// </summary>
        public DataTable LOAD_PG_MASTER(int Year, ref DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "YEAR", Year }
            };
            string sADOCmd = "SELECT * FROM PAYGROUPMASTER WHERE [YEAR]=@YEAR";
            sADOCmd = sADOCmd.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sADOCmd, dbconn.dbTrans, ref dt, htParam);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                htParam = null;
            }
            return dt;
        }
        #endregion

        #region EMPLOYEE CALENDAR
        public void DELETE_EMPCLD_BY_DATE_EMPNO(PAYGROUP_OBJ obj, ref DbConnect dbconn)
        {
            // BETWEEN includes both ends, so calendar rows dated on STARTDATE and on ENDDATE are
            // deleted as well.
            string strADOCmd = "DELETE FROM EMP_CLD WHERE [DATE] BETWEEN @STARTDATE AND @ENDDATE AND EMP_NO = @EMP_NO";
            strADOCmd = strADOCmd.Replace("@", dbconn.ParamSyntax);
                
            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                { dbconn.ParamSyntax + "STARTDATE", obj.STARTDATE },
                { dbconn.ParamSyntax + "ENDDATE", obj.ENDDATE }
            };

            try
            {
               dbconn.ExecuteNonQuery(strADOCmd, dbconn.dbTrans, htParam);
               if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
                htParam = null;
            }

        }

        /// <summary>
        /// The method returns only 0: iResult is set to 1 just before the exception is rethrown, so
        /// callers learn of a failed insert through the exception.
        /// </summary>
        public int INSERT_EMP_CLD(CALENDAR_OBJ obj, ref DbConnect dbconn)
        {
            int iResult = 0;
            string strADOCmd = @"INSERT INTO EMP_CLD 
(
[EMP_NO],
[DATE],
[WORKCODE]
)
Values
(
@EMP_NO,
@DATE,
@WORKCODE
)";
            strADOCmd = strADOCmd.Replace("@", dbconn.ParamSyntax);

            Dictionary<string, object> htParam = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                { dbconn.ParamSyntax + "DATE", obj.DATE },
                { dbconn.ParamSyntax + "WORKCODE", obj.WORKCODE }
            };

            try
            {
                dbconn.ExecuteNonQuery(strADOCmd, dbconn.dbTrans, htParam);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                } 
            }
            catch (Exception ex)
            {
                iResult = 1;
                throw ex;
            }
            finally
            {
                htParam = null;
            }

            return iResult;
        }
        #endregion
    }
}
