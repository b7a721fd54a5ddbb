/*
 * Reads payroll history data from P_HTRX and related tables for reports. Each public method builds
 * either an inline SQL statement or a parameter set for a stored procedure, runs it through the
 * supplied DbConnect, and returns the rows as a DataTable. The three inactive-employee queries
 * write placeholders with '@' and rewrite them to dbconn.ParamSyntax, and they build their
 * dictionary keys from the same prefix so the two match. Every method from CheckESERV onward
 * stores its parameters in the shared instance member param and turns a non-blank dbconn.ErrMsg
 * into an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class PHtrxDAL
    {
        /// <summary>
        /// Returns one row with one column, EmployeeEPF: the total of the absolute employee amounts
        /// for pay code EPFVOL_EMP in the requested period. The caller's dictionary must hold the
        /// Period value and two text entries: CompanyIn, which is pasted between single quotes, and
        /// Query, which is appended after the WHERE clause.
        /// </summary>
        public DataTable GetEmployeeEPFVolByCompany(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // BO.Query.Decrypt is fully qualified because the local string being declared is also
            // named Query, so the short name would bind to the local. ABS runs before SUM, so a
            // row of -50 and a row of 30 add up to 80, not -20. ISNULL gives 0 when no rows match.
            // Because CompanyIn sits inside quotes, a value such as C1','C2 produces IN
            // ('C1','C2'). TRIAL_RUN != 'T' also drops rows whose TRIAL_RUN is NULL, because SQL
            // comparisons with NULL are not true.
            string Query = @"SELECT
    ISNULL(SUM(ABS(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", dbconn.IsEncrypt) + @")), 0) AS EmployeeEPF
FROM
    dbo.P_HTRX
    INNER JOIN dbo.EMPLOYEE ON dbo.P_HTRX.EMPCODE = dbo.EMPLOYEE.EMP_NO
WHERE
    PAYCODE = 'EPFVOL_EMP' AND
    PERIOD = @Period AND
    P_HTRX.TRIAL_RUN != 'T' AND 
   P_HTRX.COMPANY IN ('" + param["CompanyIn"].ToString() + @"') 
    " + param["Query"].ToString() + @";";
            
            // tableName, which may be null, becomes the DataTable's name. Callers that merge
            // several results into one DataSet can tell the tables apart by it.
            DataTable dtResult = new DataTable(tableName);
            dbconn.FillTable(Query, false, ref dtResult, param);
            return dtResult;
        }

        /// <summary>
        /// Lists each distinct CPFREFERENCE in the whole of P_HTRX, with no period or employee
        /// filter.
        /// </summary>
        public DataTable GetCpfReference(DbConnect dbconn, Dictionary<string, object> param, string tableName = null)
        {
            // SET NOCOUNT ON stops SQL Server from sending row-count messages, so only the
            // SELECT's result set comes back to the table fill.
            string Query = @"SET NOCOUNT ON;

SELECT DISTINCT CPFREFERENCE FROM dbo.P_HTRX;
SET NOCOUNT OFF;";
            DataTable dtResult = new DataTable(tableName);
            dbconn.FillTable(Query, false, ref dtResult, param);
            return dtResult;
        }

        /// <summary>
        /// Same lookup as GetCpfReference, limited to one employee and one period. The placeholders
        /// are used exactly as written, so param must hold EMPCODE and PERIOD under the names the
        /// FillTable call expects.
        /// </summary>
        public DataTable GetCpfReferenceByEmpCode(DbConnect dbconn, Dictionary<string, object> param)
        {
            string Query = @"SET NOCOUNT ON;

SELECT DISTINCT CPFREFERENCE FROM dbo.P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD;
SET NOCOUNT OFF;";
            DataTable dtResult = new DataTable();
            dbconn.FillTable(Query, false, ref dtResult, param);
            return dtResult;
        }

        /// <summary>
        /// Runs the CheckESERV stored procedure for one period, with the report condition and the
        /// X, U and W filter fragments passed through as parameters.
        /// </summary>
        public DataTable CheckESERV(Period period, ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // Replaces the shared param member. Unlike the inactive-employee methods, this method
            // does not clear it afterwards.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Period", period.Value},
                { dbconn.ParamSyntax + "Condition", reportUtil.Condition},
                { dbconn.ParamSyntax + "XQuery", query.XQuery},
                { dbconn.ParamSyntax + "UQuery", query.UQuery},
                { dbconn.ParamSyntax + "WQuery", query.WQuery},
            };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("CheckESERV", dt, param);
                // DbConnect reports database failures through ErrMsg rather than by throwing. A
                // message that is non-blank after trimming becomes an exception here, so callers
                // never get a partly filled table together with a hidden error.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                // A bare throw rethrows and keeps the original stack trace.
                throw;
            }
        }
        /// <summary>
        /// Finds periods in which one employee in one department had all four summary pay codes
        /// present and their amounts summed to zero. Each result row is one employee, period and
        /// cycle, with the department, nationality and race descriptions looked up from CODE.
        /// </summary>
        public DataTable GetInActiveEmplyeeByPeriodByDepartment(Query query, Inactive obj, string FromPeriod, string ToPeriod, DbConnect dbconn)
        {
            #region Sql Query

            // The inner query totals AMT_EE for each employee, period, cycle and pay code. The
            // outer query then groups those totals per employee, period and cycle. HIRED_DATE is
            // converted with style 103, which gives dd/mm/yyyy text. The description subqueries
            // return the upper-cased, right-trimmed DESC for the matching CODE category.
            string Query = @"
SELECT EMPCODE,PERIOD,CYCLE,SUM(AMTEE)AMTEE,A.EMP_NAME,A.DEPARTMENT,A.HIRED_DATE,A.GENDER,A.NATIONALITY,A.RACE   
	FROM 
 ( 
 	SELECT EMPCODE,P_HTRX.PERIOD,CYCLE,PAYCODE,SUM(AMT_EE ) AMTEE,EMP_NAME,CONVERT(varchar,HIRED_DATE,103)HIRED_DATE, 
 			(SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='DEP' AND CODE = DEPARTMENT_CODE)DEPARTMENT,  
      EMPLOYEE.SEX AS GENDER, 
 	(SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='NAT' AND CODE = NATIONAL_CODE)NATIONALITY, 
 	(SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='RAC' AND CODE = RACE_CODE)RACE 
 	FROM P_HTRX,EMPLOYEE  WHERE   
 	PAYCODE IN ('TOTAL_ALLOWANCE','TOTAL_DEDUCTION', 'GROSS_WAGE','NETT_WAGE')  
 	AND EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
     AND DEPARTMENT_CODE = @DEPARTMENT_CODE
     AND EMPLOYEE.EMP_NO=@EMP_NO";
            // When the inactive code is LOA, any employee who has an LOA row in EMP_PROS is
            // excluded. The correlated subquery returns that employee's own number whenever such a
            // row exists, so NOT IN removes the employee.
            if (obj.CODE == "LOA")
            {
                Query += @" AND EMPLOYEE.EMP_NO NOT IN (SELECT TOP 1 EMP_PROS.EMP_NO FROM EMP_PROS WHERE EMP_PROS.EMP_NO = EMPLOYEE.EMP_NO 
     AND CODE ='LOA'	ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC)";
            }
            // This is appended after the optional LOA clause, so the period range still belongs to
            // the inner WHERE. The HAVING clause needs exactly four distinct pay codes, and
            // SUM(AMTEE)=0 tests the net of all four codes. For example, GROSS_WAGE 100 with
            // TOTAL_DEDUCTION -100 and the other two at 0 still qualifies, while a period with
            // only three of the codes present is dropped.
            Query += @"
 AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD
 	GROUP BY EMPCODE,P_HTRX.PERIOD,CYCLE,PAYCODE,EMP_NAME,HIRED_DATE,DEPARTMENT_CODE,SEX,NATIONAL_CODE,RACE_CODE 
 )A 
 	GROUP BY EMPCODE,CYCLE,PERIOD,EMP_NAME,HIRED_DATE,A.DEPARTMENT,A.GENDER,A.NATIONALITY,A.RACE  
 	HAVING COUNT(DISTINCT PAYCODE)=4 AND SUM(AMTEE)=0 ";
            // Rewrites every '@' in the statement to the connection's placeholder prefix. The
            // dictionary keys below are built with the same prefix, so the names on both sides
            // agree.
            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "FROMPERIOD", FromPeriod},
                    { dbconn.ParamSyntax + "TOPERIOD", ToPeriod},
                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO},
                    { dbconn.ParamSyntax + "DEPARTMENT_CODE", obj.DEPARTMENT_CODE}
                };


            #endregion Sql Query

            DataTable dt = new DataTable();
            try
            {
                // Uses the FillTable overload that takes dbconn.dbTrans and fills dt in place
                // rather than by ref.
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Clears the shared param member on success and on failure, so a later call cannot
                // pick up this call's values.
                param = null;
            }
            return dt;
        }
        /// <summary>
        /// Same zero-net check as the department version, without the department filter, and sorted
        /// by PERIOD. Only FROMPERIOD, TOPERIOD and EMP_NO are bound.
        /// </summary>
        public DataTable GetInActiveEmplyeeByPeriodAll(Query query, Inactive obj, string FromPeriod, string ToPeriod, DbConnect dbconn)
        {
            #region Sql Query

            string Query = @"
 	SELECT EMPCODE,PERIOD,CYCLE,SUM(AMTEE)AMTEE,A.EMP_NAME,A.DEPARTMENT,A.HIRED_DATE,A.GENDER,A.NATIONALITY,A.RACE  
 	FROM 
 ( 
 	SELECT EMPCODE,P_HTRX.PERIOD,CYCLE,PAYCODE,SUM(AMT_EE ) AMTEE,EMP_NAME,CONVERT(varchar,HIRED_DATE,103)HIRED_DATE, 
 			(SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='DEP' AND CODE = DEPARTMENT_CODE)DEPARTMENT,  
     EMPLOYEE.SEX AS GENDER, 
 	(SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='NAT' AND CODE = NATIONAL_CODE)NATIONALITY, 
 	(SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='RAC' AND CODE = RACE_CODE)RACE 
 	FROM P_HTRX,EMPLOYEE  WHERE   
 	PAYCODE IN ('TOTAL_ALLOWANCE','TOTAL_DEDUCTION', 'GROSS_WAGE','NETT_WAGE')  
 	AND EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
     AND EMPLOYEE.EMP_NO=@EMP_NO";
            if (obj.CODE == "LOA")
            {
                Query += @" AND EMPLOYEE.EMP_NO NOT IN (SELECT TOP 1 EMP_PROS.EMP_NO FROM EMP_PROS WHERE EMP_PROS.EMP_NO = EMPLOYEE.EMP_NO 
     AND CODE ='LOA'	ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC)";
            }
            Query += @"
 AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD
 	GROUP BY EMPCODE,P_HTRX.PERIOD,CYCLE,PAYCODE,EMP_NAME,HIRED_DATE,DEPARTMENT_CODE,SEX,NATIONAL_CODE,RACE_CODE 
 )A 
 	GROUP BY EMPCODE,CYCLE,PERIOD,EMP_NAME,HIRED_DATE,A.DEPARTMENT,A.GENDER,A.NATIONALITY,A.RACE  
 	HAVING COUNT(DISTINCT PAYCODE)=4 AND SUM(AMTEE)=0  ORDER BY PERIOD";
            Query = Query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "FROMPERIOD", FromPeriod},
                    { dbconn.ParamSyntax + "TOPERIOD", ToPeriod},
                    { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
                };
            #endregion Sql Query

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
        
        /// <summary>
        /// Builds a multi-statement batch. It first copies the candidate employees into a table
        /// variable, then totals their four summary pay codes per period, and finally keeps only
        /// the employee, period and cycle groups where all four codes exist and net to zero. Rows
        /// are ordered by employee, then period.
        /// </summary>
        public DataTable GetAllInactiveEmployeeRecords(Query query, Inactive inactiveObj, string FromPeriod, string ToPeriod, DbConnect dbconn)
        {
            #region Sql Query

            // The table variable keeps the employee attributes the later steps need. The joins and
            // aggregates then work on the filtered set instead of the whole EMPLOYEE table.
            string Query = "DECLARE @TEMP_EMP AS TABLE " +
                                        "( EMP_NO NCHAR(12), EMP_NAME NCHAR(100), HIRED_DATE DATETIME, DEPARTMENT_CODE NVARCHAR(12), GENDER NCHAR(1), NATIONAL_CODE NCHAR(12), RACE_CODE NCHAR(12) ) ";

            // Only employees with a non-blank number in batch group DEFAULT are staged. The
            // department filter is added unless DEPARTMENT_CODE is ALL. The XQuery, UQuery and
            // WQuery fragments are appended as raw SQL, so they must start with their own AND or
            // OR and leave the WHERE clause open for the LOA clause.
            Query = Query + " INSERT INTO @TEMP_EMP SELECT DISTINCT EMP_NO, EMP_NAME, HIRED_DATE, DEPARTMENT_CODE, SEX AS GENDER, NATIONAL_CODE, RACE_CODE \n" +
                                                            "FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=@BATCH_GROUP " + (inactiveObj.DEPARTMENT_CODE != "ALL" ? " AND EMPLOYEE.DEPARTMENT_CODE=@DEPARTMENT " : "") + query.XQuery + query.UQuery + query.WQuery;

            // Unlike the two single-employee methods, this LOA exclusion counts only LOA records
            // whose PAY_EFFECTIVE_DATE falls within the inactive object's date range.
            if (inactiveObj.CODE == "LOA")
            {
                Query = Query + @" AND EMPLOYEE.EMP_NO NOT IN (
                                SELECT TOP 1 EMP_PROS.EMP_NO FROM EMP_PROS WHERE EMP_PROS.EMP_NO = EMPLOYEE.EMP_NO 
                                AND CODE ='LOA' AND PAY_EFFECTIVE_DATE BETWEEN @PAYEFFECTIVEDATEFROM AND @PAYEFFECTIVEDATETO ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC) ";
            }

            // The leading semicolon ends the INSERT statement. T-SQL requires the statement before
            // a WITH common table expression to be terminated.
            Query = Query + " ;WITH TEMP_EMP_TRX AS ( \n" +
                                "     SELECT EMPCODE,P_HTRX.PERIOD,CYCLE,PAYCODE,SUM(AMT_EE ) AMTEE,EMP_NAME, \n" +
                                "     CONVERT(varchar,HIRED_DATE,103)HIRED_DATE, DEPARTMENT_CODE,  GENDER, NATIONAL_CODE, RACE_CODE \n" +
                                "     FROM @TEMP_EMP EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE WHERE \n" +
                                "     PAYCODE IN ('TOTAL_ALLOWANCE','TOTAL_DEDUCTION', 'GROSS_WAGE','NETT_WAGE') \n" +
                                "     AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD \n" +
                                "     GROUP BY EMPCODE,P_HTRX.PERIOD,CYCLE,PAYCODE,EMP_NAME,HIRED_DATE,DEPARTMENT_CODE,GENDER,NATIONAL_CODE,RACE_CODE ) ";

            // Code descriptions are looked up after aggregation, so each CODE subquery runs once
            // per result group instead of once per transaction row.
            Query = Query + @"

   SELECT EMPCODE,PERIOD,CYCLE,SUM(AMTEE)AMTEE,EMP_NAME, 
 	(SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='DEP' AND CODE = DEPARTMENT_CODE)DEPARTMENT, 
     HIRED_DATE,GENDER, 
      (SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='NAT' AND CODE = NATIONAL_CODE)NATIONALITY, 
     (SELECT UPPER(RTRIM([DESC])) FROM CODE WHERE CATEGORY ='RAC' AND CODE = RACE_CODE)RACE 
 	FROM TEMP_EMP_TRX EMP_TRX 
 	GROUP BY EMPCODE,CYCLE,PERIOD,EMP_NAME,HIRED_DATE, DEPARTMENT_CODE, GENDER, NATIONAL_CODE, RACE_CODE 
 	HAVING COUNT(DISTINCT PAYCODE)=4 AND SUM(AMTEE)=0  ORDER BY EMPCODE, PERIOD";

            // Every '@' is replaced with ParamSyntax, which covers the table variable references
            // as well as the parameter placeholders.
            Query = Query.Replace("@", dbconn.ParamSyntax);
            // DEPARTMENT is always bound, even when the ALL branch leaves it out of the SQL. The
            // pay-effective dates are sent as yyyy-MM-dd strings, so the database converts them to
            // dates, and they are bound even when the LOA clause is absent.
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "FROMPERIOD", FromPeriod},
                    { dbconn.ParamSyntax + "TOPERIOD", ToPeriod},
                    { dbconn.ParamSyntax + "BATCH_GROUP", "DEFAULT"},
                    { dbconn.ParamSyntax + "DEPARTMENT", inactiveObj.DEPARTMENT_CODE},
                    { dbconn.ParamSyntax + "PAYEFFECTIVEDATEFROM", inactiveObj.PayEffectiveDateFrom.ToString("yyyy-MM-dd")},
                    { dbconn.ParamSyntax + "PAYEFFECTIVEDATETO", inactiveObj.PayEffectiveDateTo.ToString("yyyy-MM-dd")}
                };
            #endregion Sql Query

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(Query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Loads the demographic report from SP_Get_Demographic for a single period (PeriodFrom)
        /// and cycle, filtered by the report's range strings and company and sorted by OrderBy.
        /// </summary>
        public DataTable LoadDemographicReport(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            // XQuery and UQuery are trimmed so that leading or trailing whitespace does not reach
            // the procedure. The *FROMTO entries pass the department, cost centre, division,
            // section, category and occupation ranges through unchanged.
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "Period", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle},
                    { dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                    { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_Demographic", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads recurrent transactions from SP_Get_RecurrentTransaction over the range PeriodFrom
        /// to PeriodTo, using the same range and company filters as the other report loaders.
        /// </summary>
        public DataTable LoadRecurrentReport(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo},
                    { dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle},
                    { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_RecurrentTransaction", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads the WPR report from SP_Get_WPR. It adds TYPE and YEAR to the usual filters, and
        /// unlike the other loaders it passes Cycle as trimmed text.
        /// </summary>
        public DataTable LOADWPRReport(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PERIOD", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle.ToString().Trim()},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                    { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                    { dbconn.ParamSyntax + "TYPE", reportUtil.Type},
                    { dbconn.ParamSyntax + "YEAR", reportUtil.YEAR},
                };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_WPR", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads the exception report from SP_Get_Exception for one period (PeriodFrom) and cycle,
        /// with the standard range, company and order filters.
        /// </summary>
        public DataTable LOADExceptionReport(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PERIOD", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle},
                    { dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                    { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_Exception", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads crew accountability data from SP_Get_CrewAccountability for one period, with the
        /// standard range, company, order and cycle filters.
        /// </summary>
        public DataTable CrewAccountability(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PERIOD", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                    { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                    { dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle},
                };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_CrewAccountability", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads bonus-due data from SP_Get_BonusDue. It adds the two grouping choices, GB1 and
        /// GB2, and YEAR to the usual single-period filters.
        /// </summary>
        public DataTable LoadBonusDueReport(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "Period", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle},
                    { dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                    { dbconn.ParamSyntax + "GB1", reportUtil.GroupBy1},
                    { dbconn.ParamSyntax + "GB2", reportUtil.GroupBy2},
                    { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                    { dbconn.ParamSyntax + "YEAR", reportUtil.YEAR},
                };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_BonusDue", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads the pay journal from SP_Get_PayJournal. The Period parameter takes PeriodTo and
        /// PERIOD6 takes PeriodFrom, so the procedure receives both ends of the range under those
        /// names. SHOWENDCYCLEONLY passes the report's end-of-cycle flag.
        /// </summary>
        public DataTable LoadPayJournalReport(ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "Period", reportUtil.PeriodTo},
                    { dbconn.ParamSyntax + "CYCLE", reportUtil.Cycle},
                    { dbconn.ParamSyntax + "XQuery", query.XQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "UQuery", query.UQuery.ToString().Trim()},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                    { dbconn.ParamSyntax + "ORDERBY", reportUtil.OrderBy},
                    { dbconn.ParamSyntax + "PERIOD6", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "SHOWENDCYCLEONLY", reportUtil.ShowEndCycleOnly},
                };
            try
            {
                DataTable dt = new DataTable();
                dbconn.ExecuteStoredProcedure("SP_Get_PayJournal", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Loads the labour cost report from the LabourCostReport procedure over PeriodFrom to
        /// PeriodTo. It takes no Query fragments, but it adds an employee range, EMPFROMTO, to the
        /// organisational ranges and company.
        /// </summary>
        public DataTable LoadLabourCostReport(ReportUtility reportUtil, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "PeriodFrom", reportUtil.PeriodFrom},
                    { dbconn.ParamSyntax + "PeriodTo", reportUtil.PeriodTo},
                    { dbconn.ParamSyntax + "EMPFROMTO", reportUtil.EMPFROMTO},
                    { dbconn.ParamSyntax + "DEPFROMTO", reportUtil.DEPFROMTO},
                    { dbconn.ParamSyntax + "CSTFROMTO", reportUtil.CSTFROMTO},
                    { dbconn.ParamSyntax + "DIVFROMTO", reportUtil.DIVFROMTO},
                    { dbconn.ParamSyntax + "SECFROMTO", reportUtil.SECFROMTO},
                    { dbconn.ParamSyntax + "CATFROMTO", reportUtil.CATFROMTO},
                    { dbconn.ParamSyntax + "OCUFROMTO", reportUtil.OCUFROMTO},
                    { dbconn.ParamSyntax + "COMPANY", reportUtil.Company},
                };
            try
            {
                DataTable dt = new DataTable();
                // Like the other loaders, this fills dt through ExecuteStoredProcedure and then
                // relies on the ErrMsg check below to turn a reported failure into an exception.
                dbconn.ExecuteStoredProcedure("LabourCostReport", dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return dt;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
