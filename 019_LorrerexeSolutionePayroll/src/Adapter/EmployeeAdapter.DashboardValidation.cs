/*
 * Builds and runs SQL for the employee adapter. It composes employee-number filter queries and
 * runs the dashboard data checks driven by the profile's PAYPARA1 settings. It also fetches
 * employee lists and parameter tables through a DbConnect passed in by the caller. Each query
 * method fills or opens a table on that connection and, on failure, copies the connection's ErrMsg
 * into this adapter's ErrMsg while still returning its result. DataValidationInDashboar reads
 * RETIRE_AGE and LINK_LEAVE first, because LINK_LEAVE decides whether the employment check runs
 * and retiredAge goes back to the caller. The QueryAll and WQUERY strings are appended verbatim
 * after existing WHERE conditions, so they must be valid continuations of that clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class EmployeeAdapter
    {
        /// <summary>
        /// Created lazily by OpenDB; the query methods below use the DbConnect passed to them, not
        /// this field.
        /// </summary>
        protected DbConnect dbconn;

        /// <summary>
        /// Keeps any existing DbConnect and reopens it with the given token on every call.
        /// </summary>
        protected void OpenDB(DbToken dbToken)
        {
            if (dbconn == null) dbconn = new DbConnect();
            dbconn.OpenConnection(dbToken);
        }

        /// <summary>
        /// Returns SQL text without running it, and writes the trimmed period back into
        /// query.Period. Clauses are appended in a fixed order: role UQuery, period, XQuery,
        /// last-payment year, WQuery, then the employee range. Example: empFrom "A001" and empTo
        /// empty end the query with EMPLOYEE.EMP_NO &gt;= 'A001'.
        /// </summary>
        public string GetEmployeeInQuery(string period, string empFrom, string empTo, Query query)
        {
            // A null period throws here, and later clauses read query.Period, so it must be set
            // before anything else.
            query.Period = period.Trim();
            string sqlStr = @"SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV 
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";
            // append User Role UQUERY
            if (!string.IsNullOrEmpty(query.UQuery.Trim())) sqlStr += query.UQuery.Trim();
 
            // A non-empty PeriodIn replaces the single-period test; its text goes inside IN (...)
            // unchanged, so it must already be a quoted, comma-separated list.
            if (!string.IsNullOrEmpty(query.PeriodIn.Trim())) sqlStr = sqlStr + " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                sqlStr = sqlStr + @"
 AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";
            // append XQuery
            sqlStr += query.XQuery;

            // hide employees whose last payment was before the period's year
            sqlStr += @"
 AND (
 LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + "',4) <=YEAR(LAST_PAYMENT_DATE)) ";

            // append whereQuery
            sqlStr += query.WQuery;

            // Both bounds give an inclusive BETWEEN, only one bound gives >= or <=, and neither
            // adds nothing; single quotes in the bounds are doubled.
            sqlStr += (!(string.IsNullOrEmpty(empFrom) || string.IsNullOrEmpty(empTo)) ? " AND EMPLOYEE.EMP_NO BETWEEN '" + empFrom.Replace("'", "''") + "' AND '" + empTo.Replace("'", "''") + "' " : (!string.IsNullOrEmpty(empFrom) ? "AND EMPLOYEE.EMP_NO >= '" + empFrom.Replace("'", "''") + "' " : (!string.IsNullOrEmpty(empTo) ? "AND EMPLOYEE.EMP_NO <= '" + empTo.Replace("'", "''") + "' " : "")));

            return sqlStr;
        }

        /// <summary>
        /// In detail mode, returns one table per enabled check, including empty ones. With
        /// IsCountOnly it returns a single TableName/ColumnName/Count table holding rows only for
        /// checks that found records. ValidateType entries are matched case-sensitively against
        /// "employment" and "payroll".
        /// </summary>
        public DataSet DataValidationInDashboar(string QueryAll, string profileCode, string Period, List<string> ValidateType, bool IsCountOnly, ref int retiredAge, ref DbConnect DbConn)
        {
            DataSet ds = new DataSet();
            DataTable dtSetupsChecking = new DataTable();
            DataTable dtCountOnly = new DataTable();
            dtCountOnly.Columns.Add("TableName", typeof(string));
            dtCountOnly.Columns.Add("ColumnName", typeof(string));
            dtCountOnly.Columns.Add("Count", typeof(int));

            // Reset before the lookup so a missing profile row or a failed query yields 0.
            retiredAge = 0;
            bool IsLinkLeave = false;
            bool isSuccess = false;

            #region Need check Payparas
            string checkSetupSql = @"SELECT RETIRE_AGE,LINK_LEAVE FROM PAYPARA1 WHERE PROFILECODE = @ProfileCode";

            Dictionary<string, object> paramRecords = new Dictionary<string, object>();
            paramRecords.Add("ProfileCode", profileCode);
            // A failed lookup is recorded but does not stop the method; the defaults then leave
            // link leave off, which skips the employment check.
            isSuccess = DbConn.FillTable(checkSetupSql, false, ref dtSetupsChecking, paramRecords);
            if (!isSuccess)
            {
                ErrMsg = DbConn.ErrMsg;                
            }
            if (dtSetupsChecking != null && dtSetupsChecking.Rows.Count > 0)
            {
                // An empty or DBNull RETIRE_AGE becomes 0; otherwise the value is converted, so
                // "62" gives 62.
                retiredAge = dtSetupsChecking.Rows[0]["RETIRE_AGE"].ToString() == string.Empty ? 0 : Convert.ToInt32(dtSetupsChecking.Rows[0]["RETIRE_AGE"]);
                // Only "T" after trimming enables link leave; "t" or "Y" leave it off.
                IsLinkLeave = dtSetupsChecking.Rows[0]["LINK_LEAVE"].ToString().Trim() == "T";
            }
            #endregion

            #region Valid Employment confirmation
            if (IsLinkLeave && ValidateType != null && ValidateType.Count > 0 && ValidateType.Contains("employment"))
            {
                DataTable dt = ValidateEmployment(QueryAll, ref DbConn);
                // In count mode an empty or null result adds no count row; in detail mode the
                // table is added as returned.
                if (IsCountOnly)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        dtCountOnly.Rows.Add("Employment", "Confirmation Due Date", dt.Rows.Count);                        
                    }
                }
                else
                    ds.Tables.Add(dt);
            }
            #endregion

            #region Valid Pay Allowance
            if (ValidateType != null && ValidateType.Count > 0 && ValidateType.Contains("payroll"))
            {
                // Unlike the employment check, this runs regardless of profile settings.
                DataTable dt1 = ValidatePayAllowance(QueryAll, Period, ref DbConn);
                if (IsCountOnly)
                {
                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        dtCountOnly.Rows.Add("Pay Record", "Invalid Payroll Data", dt1.Rows.Count);
                    }
                }
                else
                    ds.Tables.Add(dt1);
            }
            #endregion

            // Added last, so in count mode this is the only table in the DataSet.
            if (IsCountOnly)
                ds.Tables.Add(dtCountOnly);

            return ds;
        }

        /// <summary>
        /// Ranks each employee's EMPLOYMT rows by latest EFFECTIVE_DATE, breaking ties by highest
        /// ID, and keeps rank 1. Lists employees whose latest employment row has a confirmation due
        /// date while the EMPLOYEE row has none. The WHERE test on er turns the LEFT JOIN into a
        /// required match.
        /// </summary>
        private DataTable ValidateEmployment(string QueryAll,ref DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            string sqlStr = @"WITH RankedEmployment AS( 
 SELECT 
    EMP_NO, 
    CONFIRM_DUE_DATE, 
    CONFIRM_ON_DATE, 
    ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC) AS RowNum 
 FROM 
    EMPLOYMT) 
 SELECT 
    Employee.EMP_NO, 
 	Employee.EMP_NAME, 
 	Employee.DEPARTMENT_CODE, 
    Employee.CONFIRM_DUE_DATE As Employee_Due, 
 	er.CONFIRM_DUE_DATE AS Employment_Due, 
    Employee.CONFIRM_ON_DATE AS Employee_On,  
    er.CONFIRM_ON_DATE AS Employment_On, 
    Employee.HIRED_DATE,
    Employee.TERMINATION_DATE,
 	er.RowNum 
 FROM 
     Employee 
 LEFT JOIN 
     RankedEmployment er ON Employee.EMP_NO = er.EMP_NO AND er.RowNum = 1 
 WHERE 
     ISNULL(er.CONFIRM_DUE_DATE, '') <> ''-- Employment table has date 
     AND ISNULL(EMPLOYEE.CONFIRM_DUE_DATE,'')= '' --Employee table has empty confirmation_on_date 
     AND EMPLOYEE.EMP_NO <>'' " + QueryAll;
            // On failure the possibly empty table is still returned, and ErrMsg tells the caller
            // why.
            bool isSuccess = DbConn.FillTable(sqlStr, false, ref dt);
            if (!isSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }

        /// <summary>
        /// Lists ALLOW transactions in the period that carry DESCR 'insert-allow-temp'. GROUP BY
        /// collapses repeated transactions to one row per employee, pay code and cycle.
        /// </summary>
        private DataTable ValidatePayAllowance(string QueryAll, string Period, ref DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            string sqlStr = @"SELECT EMPCODE AS EMP_NO,PAYCODE,CYCLE,EMP_NAME,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE FROM P_HTRX,EMPLOYEE WHERE TRANSTYPE='ALLOW' AND PERIOD=@Period
 AND DESCR = 'insert-allow-temp'
 AND P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO <>'' " + QueryAll + @"
 GROUP BY EMPCODE,PAYCODE,CYCLE,EMP_NAME,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE";
            Dictionary<string, object> paramRecords = new Dictionary<string, object>();
            paramRecords.Add("Period", Period);
            bool isSuccess = DbConn.FillTable(sqlStr, false, ref dt, paramRecords);
            if (!isSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }

        #region Sap IDOC


        /// <summary>
        /// Builds a query only when the session holds an EPayrollToken with a non-empty WQUERY;
        /// otherwise sqlStr stays empty and is still passed to FillTable. Reading the session
        /// requires a current HTTP request.
        /// </summary>
        public DataTable GetEmployeeNoListByWQuery(ref DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            string sqlStr = System.Web.HttpContext.Current.Session["EPayrollToken"] != null &&
                            !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY) ?
                            "SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY : "";

            bool isSuccess = DbConn.FillTable(sqlStr, false, ref dt);
            if (!isSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return dt;        
        }


        #endregion

        #region validate UEN data

        /// <summary>
        /// Returns the distinct employee codes with P_HTRX rows in the period for any company
        /// carrying the given registration number; IN allows several company codes to share one
        /// number.
        /// </summary>
        public DataTable GetPhtrxEmpListByUEN(ref DbConnect DbConn,string RegistrationNumber, string PERIOD)
        {
            DataTable dt = new DataTable();
            string sqlStr = "SELECT DISTINCT EMPCODE FROM P_HTRX WHERE PERIOD = @PERIOD AND COMPANY IN (SELECT CompanyCode FROM Companies WHERE RegistrationNumber = @RegistrationNumber)";
            Dictionary<string, object> paramRecords = new Dictionary<string, object>();
            paramRecords.Add("PERIOD", PERIOD);
            paramRecords.Add("RegistrationNumber", RegistrationNumber);
            bool isSuccess = DbConn.FillTable(sqlStr, false, ref dt, paramRecords);
            if (!isSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }


        #endregion


        #region PAY GROUP from Global Setup

        /// <summary>
        /// OpenTable loads the profile's PAYPARA1 rows into the connection under tableName. The
        /// caller reads them there; the return value reports only whether the query ran.
        /// </summary>
        public bool GetPayGroupSettingFromGlobalSetup(ref DbConnect DbConn, string tableName, string ProfileCode)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "ProfileCode", ProfileCode);
            string selectQuery = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = @PROFILECODE ";
            bool success = DbConn.OpenTable(selectQuery, tableName,param);
            if (!success)
            {
                ErrMsg = DbConn.ErrMsg;
                return success;
            }
            else
                return success;
        }

        // Compare resignation date with existing pay increments
        public bool IsResignEalierThanExistingCareerDate(ref DbConnect DbConn, string tableName, string empNo, DateTime resignDate)
        {
            // Success only means the query ran. The caller checks the tableName table: one row
            // means the latest pay change (latest PAY_EFFECTIVE_DATE, then highest CAREERID) falls
            // in the resignation's month number and after the resignation date. For example, a
            // change on the 20th matches a resignation on the 10th of the same month.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DbConn.ParamSyntax + "EMP_NO", empNo);
            param.Add(DbConn.ParamSyntax + "RESIGN_DATE", resignDate);
            string selectQuery = @"
                            ;WITH CTE AS
                            (
	                            SELECT TOP 1 PAY_EFFECTIVE_DATE
	                            FROM EMP_PROS
	                            WHERE EMP_NO = @EMP_NO
	                            ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC 
                            )
                            SELECT 1
                            FROM CTE
                            WHERE MONTH(PAY_EFFECTIVE_DATE) = MONTH(@RESIGN_DATE)
                            AND PAY_EFFECTIVE_DATE > @RESIGN_DATE ";
            bool success = DbConn.OpenTable(selectQuery, tableName, param);
            if (!success)
            {
                ErrMsg = DbConn.ErrMsg;
                return success;
            }
            else
                return success;
        }

        #endregion


    }
}
