/*
 * Builds the SQL for several payroll reports and employee lookups, runs each through the DbConnect
 * passed in, and returns the rows as a DataTable. Each method follows the same order: compose the
 * statement text, replace every '@' with dbconn.ParamSyntax, fill the class-level param dictionary
 * with keys carrying that same prefix, then call FillTable under dbconn.dbTrans. The two CPF Max
 * methods return tables with the same column names; the detail one fills the computed columns with
 * 0.00. The other four methods turn a non-empty dbconn.ErrMsg into an exception and reset param to
 * null afterwards.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;

using Lorrerex.DbUtil;
using System.Data.SqlClient;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class EmployeeDAL
    {
        /// <summary>
        /// Purpose : The method is used to get CPF Max Suumary report data
        /// </summary>
        /// <param name="period"></param>
        /// <param name="query"></param>
        /// <param name="reportutil"></param>
        /// <param name="periodlst"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetCPFMaxSummaryReport(Period period, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, DbConnect dbconn)
        {
            // In the statement below, YTDOWLIMIT is chosen per row. A December row uses its own
            // CPFOWWAGE. When the company's SINGAPORE IS_MALAYSIA_PAYROLL flag is 'T', it adds a
            // year-to-date part and a projection. The year-to-date part is 5000 times the number
            // of distinct periods when the row's CPFOWWAGE exceeds 5000, or otherwise the sum of
            // CPFOWWAGE capped at 5000. The projection is the remaining months times NEW_SALARY
            // capped at 5000; for example, a June row with salary 6000 adds (12-6)*5000 = 30000.
            // When the flag is 'F' and the employee has no termination date, it takes the month-01
            // YTDEMPL row. Otherwise it uses CPFOWWAGE. CPFMAX is 85000 minus that expression.
            DataTable dtbl = new DataTable();

            // Style 103 renders dates as dd/mm/yyyy. ISNULL with '' turns a missing date into the
            // SQL Server base datetime, which the CASE tests compare against to mean no
            // termination. NEW_SALARY is the latest EMP_PROS record effective by the last day of
            // the row's month. PERIOD+'01' gives the first of the month; adding one month and
            // stepping back one day gives its end, so a February period checks against the 28th or
            // 29th. CAREERID DESC breaks ties on the same effective date. YTDOW, YTDAW and ACCUMAW
            // sum the employee's YTDEMPL rows from @Startperiod to @Toperiod.
            string sqlstmt = @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE,
SUM(YTDEMPL.CPFAWWAGE) AS CPFAWWAGE, SUM(YTDEMPL.CPFOWWAGE) AS CPFOWWAGE,SUM(YTDEMPL.EMPLOYEECPF) AS EMPLOYEECPF, 
SUM(YTDEMPL.EMPLOYERCPF) AS EMPLOYERCPF, SUM(YTDEMPL.ACTUAL_AW_PAID) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), 
ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
          WHERE C.COUNTRY=@Country AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL,
(SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <=dateadd(mm, datediff(mm, 0, PERIOD+'01') + 1, -1) 
 AND EMP_NO=EMPLOYEE.EMP_NO  ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC) NEW_SALARY,
(select sum(CPFOWWAGE) from (SELECT CPFOWWAGE FROM YTDEMPL WHERE EMP_CODE = EMPLOYEE.EMP_NO and PERIOD>=@Startperiod and PERIOD<=@Toperiod )a ) YTDOW,
(select sum(CPFAWWAGE) from (SELECT CPFAWWAGE FROM YTDEMPL WHERE EMP_CODE = EMPLOYEE.EMP_NO and PERIOD>=@Startperiod and PERIOD<=@Toperiod )a ) YTDAW, 
(select sum(ACTUAL_AW_PAID) from (SELECT ACTUAL_AW_PAID FROM YTDEMPL WHERE EMP_CODE = EMPLOYEE.EMP_NO and PERIOD>=@Startperiod and PERIOD<=@Toperiod  )a ) ACCUMAW, 
(SELECT CASE WHEN RIGHT(PERIOD,2)='12' THEN CPFOWWAGE 
             WHEN (COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
                             WHERE C.COUNTRY='SINGAPORE' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') 
                  )='T' 
             THEN ((SELECT CASE WHEN CPFOWWAGE> 5000 THEN (SELECT  MAX(row) * 5000 FROM(select ROW_NUMBER() OVER(order by (period))row FROM YTDEMPL WHERE EMP_CODE=EMPLOYEE.EMP_NO and PERIOD between @StartPeriod and @Toperiod group by PERIOD)a) 
             ELSE (SELECT SUM(CPFOWWAGE)  FROM (SELECT CASE WHEN CPFOWWAGE >5000 THEN 5000 ELSE CPFOWWAGE END CPFOWWAGE FROM YTDEMPL WHERE EMP_CODE=EMP_NO and PERIOD>=@Startperiod and PERIOD<=@Toperiod)A) END)+((12-RIGHT(PERIOD,2))* 
                   (SELECT CASE WHEN(SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <=dateadd(mm, datediff(mm, 0, PERIOD+'01') + 1, -1) AND EMP_NO=EMPLOYEE.EMP_NO  ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC) >5000 
                                THEN 5000 ELSE (SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <=dateadd(mm, datediff(mm, 0, PERIOD+'01') + 1, -1) AND EMP_NO=EMPLOYEE.EMP_NO  ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC) end) )) 
             WHEN (COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
                             WHERE C.COUNTRY='SINGAPORE' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') 
                  )='F' AND TERMINATION_DATE='1900-01-01'
            THEN (SELECT YTD1.CPFOWWAGE FROM YTDEMPL YTD1 WHERE YTD1.EMP_CODE=EMPLOYEE.EMP_NO AND  YTD1.PERIOD=LEFT(YTD1.PERIOD,4)+'01' ) 
            ELSE  CPFOWWAGE END) YTDOWLIMIT, (ADJCPFWAGE) ADVCPFWAGE, (ADJCPFWAGE+CPFAWWAGE+CPFOWWAGE) CPFWAGE, 
(85000-(SELECT CASE WHEN RIGHT(PERIOD,2)='12' THEN CPFOWWAGE 
             WHEN (COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
                             WHERE C.COUNTRY='SINGAPORE' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') 
                  )='T' 
             THEN ((SELECT CASE WHEN CPFOWWAGE> 5000 THEN (SELECT  MAX(row) * 5000 FROM(select ROW_NUMBER() OVER(order by (period))row FROM YTDEMPL WHERE EMP_CODE=EMPLOYEE.EMP_NO and PERIOD between @StartPeriod and @Toperiod group by PERIOD)a) 
             ELSE (SELECT SUM(CPFOWWAGE)  FROM (SELECT CASE WHEN CPFOWWAGE >5000 THEN 5000 ELSE CPFOWWAGE END CPFOWWAGE FROM YTDEMPL WHERE EMP_CODE=EMP_NO and PERIOD>=@Startperiod and PERIOD<=@Toperiod)A) END)+((12-RIGHT(PERIOD,2))* 
                   (SELECT CASE WHEN(SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <=dateadd(mm, datediff(mm, 0, PERIOD+'01') + 1, -1) AND EMP_NO=EMPLOYEE.EMP_NO  ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC) >5000 
                                THEN 5000 ELSE (SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <=dateadd(mm, datediff(mm, 0, PERIOD+'01') + 1, -1) AND EMP_NO=EMPLOYEE.EMP_NO  ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC) end) )) 
             WHEN (COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
                             WHERE C.COUNTRY='SINGAPORE' AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') 
                  )='F' AND TERMINATION_DATE='1900-01-01'
            THEN (SELECT YTD1.CPFOWWAGE FROM YTDEMPL YTD1 WHERE YTD1.EMP_CODE=EMPLOYEE.EMP_NO AND  YTD1.PERIOD=LEFT(YTD1.PERIOD,4)+'01' ) 
            ELSE  CPFOWWAGE END))CPFMAX, 
(SELECT CASE WHEN RIGHT(PERIOD,2)='12' AND TERMINATION_DATE='1900-01-01' THEN (SELECT CASE WHEN ACTUAL_AW_PAID <> CPFMAX THEN ACTUAL_AW_PAID-CPFMAX ELSE 0.00 END) 
        ELSE 0.00 END) VARIANCE 
FROM EMPLOYEE, YTDEMPL, CPFMAX 
WHERE EMPLOYEE.EMP_NO IN (" + emplst[0].Value + @") 
AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE AND YTDEMPL.PERIOD >= @Fromperiod AND YTDEMPL.PERIOD  <= @Toperiod 
AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO AND CPFMAX.[YEAR] = @Year 
";
            // With WageQuery "Q", employees matched by the caller's WQuery condition are dropped.
            // WQuery is appended verbatim after EMP_NO<>'', so it has to be empty or start with a
            // connective such as AND.
            if (query.WageQuery == "Q")
                sqlstmt = sqlstmt + @"AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + query.WQuery + @") 
";

            // Keeps only rows whose VARIANCE would be nonzero: December rows with no termination
            // date where ACTUAL_AW_PAID differs from CPFMAX. Here CPFMAX is a stored column (it is
            // also grouped on below), because a select-list alias cannot be referenced in WHERE.
            if (reportutil.IsOnlyCPFValriance)
                sqlstmt += @"AND (SELECT CASE WHEN RIGHT(PERIOD,2)='12' AND TERMINATION_DATE='1900-01-01' 
THEN (SELECT CASE WHEN ACTUAL_AW_PAID <> CPFMAX THEN ACTUAL_AW_PAID-CPFMAX ELSE 0.00 END) 
ELSE 0.00 END) <> 0
";
            // The wage columns and CPFMAX are grouped as well because the per-row CASE expressions
            // read them unaggregated.
            sqlstmt += @"GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE,CPFOWWAGE,CPFAWWAGE,ACTUAL_AW_PAID,ADJCPFWAGE,CPFMAX 
ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD;";
            // Every '@' character in the text is replaced, not only those that start parameter
            // markers.
            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);

            // Startperiod comes from periodlst[0], while both Fromperiod and Toperiod come from
            // periodlst[1]. The main rows therefore satisfy PERIOD >= end and PERIOD <= end,
            // covering only the closing period, while the YTD subqueries span the whole range.
            // periodlst needs at least two entries.
            param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax+"Country",reportutil.Country},
                        { dbconn.ParamSyntax+"Startperiod",periodlst[0].Value},
                        { dbconn.ParamSyntax+"Fromperiod",periodlst[1].Value},
                        { dbconn.ParamSyntax+"Toperiod",periodlst[1].Value},
                        { dbconn.ParamSyntax+"Year",period.Year}
                    };

            dbconn.FillTable(sqlstmt, dbconn.dbTrans, dtbl, param);

            return dtbl;
        }



        /// <summary>
        /// Purpose : The method is used to get CPF Max Detail report data
        /// </summary>
        /// <param name="period"></param>
        /// <param name="query"></param>
        /// <param name="reportutil"></param>
        /// <param name="periodlst"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetCPFMaxDetailReport(Period period, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, DbConnect dbconn)
        {
            // Returns the same column names as the summary, but every YTD, limit, max and variance
            // column is the constant 0.00. Only per-period wage sums, dates, the payroll flag and
            // NEW_SALARY come from the database.
            DataTable dtbl = new DataTable();

            // Rows span @Startperiod to @Toperiod. The GROUP BY lists only EMPLOYEE columns and
            // PERIOD, so all wage fields are summed per employee per period.
            string sqlstmt = @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
SUM(YTDEMPL.CPFAWWAGE) AS CPFAWWAGE, SUM(YTDEMPL.CPFOWWAGE) AS CPFOWWAGE, 
SUM(YTDEMPL.EMPLOYEECPF) AS EMPLOYEECPF, SUM(YTDEMPL.EMPLOYERCPF) AS EMPLOYERCPF, 
SUM(YTDEMPL.ACTUAL_AW_PAID) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
WHERE C.COUNTRY=@Country AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 
(SELECT TOP 1 NEW_SALARY FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE <=dateadd(mm, datediff(mm, 0, PERIOD+'01') + 1, -1) 
AND EMP_NO=EMPLOYEE.EMP_NO  ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC)  NEW_SALARY, 0.00 YTDOW, 
0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
FROM EMPLOYEE, YTDEMPL, CPFMAX 
WHERE EMPLOYEE.EMP_NO IN (" + emplst[0].Value + @") 
AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
AND YTDEMPL.PERIOD >= @Startperiod AND YTDEMPL.PERIOD  <= @Toperiod 
AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
AND CPFMAX.[YEAR] = @Year 
";
            if (query.WageQuery == "Q")
                sqlstmt = sqlstmt + @" AND YTDEMPL.EMP_CODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + query.WQuery + @") 
";

            // Applies the same December-variance filter as the summary, against the stored values
            // rather than the zeroed VARIANCE column.
            if (reportutil.IsOnlyCPFValriance)
                sqlstmt += @"AND (SELECT CASE WHEN RIGHT(PERIOD,2)='12' AND TERMINATION_DATE='1900-01-01' 
THEN (SELECT CASE WHEN ACTUAL_AW_PAID <> CPFMAX THEN ACTUAL_AW_PAID-CPFMAX ELSE 0.00 END) 
ELSE 0.00 END) <> 0 
";
            // COMPANYCODE is grouped so the IS_MALAYSIA_PAYROLL subquery can reference
            // EMPLOYEE.COMPANYCODE.
            sqlstmt += @"
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 

 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; 
";
            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);

            // Fromperiod is bound to periodlst[0] here, whereas the summary binds it to
            // periodlst[1].
            param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax+"Country",reportutil.Country},
                        { dbconn.ParamSyntax+"Startperiod",periodlst[0].Value},
                        { dbconn.ParamSyntax+"Fromperiod",periodlst[0].Value},
                        { dbconn.ParamSyntax+"Toperiod",periodlst[1].Value},
                        { dbconn.ParamSyntax+"Year",period.Year}
                    };

            dbconn.FillTable(sqlstmt, dbconn.dbTrans, dtbl, param);

            return dtbl;
        }


        /// <summary>
        /// Purpose : The method is used to get employee TERMINATION_DATE, HIRED_DATE, LAST_PAYMENT_DATE ,IS_SEMI_MTH , STOP_STDATE, STOP_ENDDATE PAY_GROUP
        /// </summary>
        /// <param name="employee"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetEmployeeDate(Employee employee, DbConnect dbconn)
        {
            // Selects the date and pay-schedule columns of the employee whose EMP_NO equals
            // employee.No; an unknown number yields an empty table.
            string sqlstmt = @" SELECT TERMINATION_DATE,HIRED_DATE,LAST_PAYMENT_DATE,IS_SEMI_MTH,STOP_IND,STOP_STDATE,STOP_ENDDATE,PAY_GROUP,IS_SEMI_MTH,PAY_GROUP 
 FROM EMPLOYEE WHERE EMP_NO=@EMP_NO";

            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
					{
						{dbconn.ParamSyntax+"EMP_NO",employee.No}
					};

            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, dtbl, param);

                // FillTable reports failures through ErrMsg, so a non-empty message is raised here
                // as an exception. ErrMsg must not be null, since Trim is called on it.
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
                // param is a field shared by every method of the class, so it is reset here
                // whether or not the query failed.
                param = null;
            }

            return dtbl;
        }

        /// <summary>
        /// Purpose: The method is used to get a datatable for initializing
        /// </summary>
        /// <param name="paygroup"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetEmployeeByPayGroup(PayGroup paygroup, DbConnect dbconn)
        {
            // Keeps pay-group employees still paid in or after the initialization year. A row
            // passes when YEAR(LAST_PAYMENT_DATE) is at least @YEAR, or when there is no last
            // payment date (NULL or the base-date placeholder). An employee whose last payment
            // year is before IniYear is excluded.
            string sqlstmt = "SELECT EMP_NO FROM EMPLOYEE WHERE PAY_GROUP=@PAY_GROUP  AND (@YEAR  <= YEAR(LAST_PAYMENT_DATE) OR (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);

            // @YEAR is read from paygroup.Period.IniYear, so paygroup.Period must be set.
            param = new Dictionary<string, object>()
                                {
                                        { dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code },
                                        { dbconn.ParamSyntax + "YEAR", paygroup.Period.IniYear }
                                };

            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, dtbl, param);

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

            return dtbl;
        }

        /// <summary>
        /// Purpose: The method is used to get a datatable for initializing
        /// </summary>
        /// <param name="period"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetInitializeEmployee(Period period, DbConnect dbconn)
        {
            // Each employee is LEFT JOINed to its pay group's week-1 PGRP_TRX row for @PERIOD. An
            // employee is kept if last paid after that row's END_DATE, or if there is no last
            // payment date. When the pay group has no such row, END_DATE is NULL and the
            // comparison is unknown, so only employees without a last payment date remain. Several
            // week-1 rows for one pay group would list its employees more than once.
            string sqlstmt = @"SELECT EMP_NO,EMPLOYEE.PAY_GROUP FROM EMPLOYEE
 LEFT JOIN (SELECT PAY_GROUP,END_DATE FROM PGRP_TRX PGRP_TRX WHERE PERIOD = @PERIOD AND WEEKNUMBER = 1) PGRP_TRX ON EMPLOYEE.PAY_GROUP = PGRP_TRX.PAY_GROUP 
 WHERE (LAST_PAYMENT_DATE > END_DATE 
 OR (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900'))";

            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
                                {
                                        {dbconn.ParamSyntax+"PERIOD",period.Value},
                                };

            DataTable dtbl = new DataTable();

            try
            {
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, dtbl, param);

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

            return dtbl;
        }


        /// <summary>
        /// Purpose : The method is used to get Employee for the Employee Basic Resignation report report data
        /// </summary>
        /// <param name="period"></param>
        /// <param name="query"></param>
        /// <param name="emplst"></param>
        /// <param name="reportUtil"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadData_EmployeeBasicResignation(Period period, Query query, List<Employee> emplst, ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dtbl = new DataTable();

            string sqlstmt = string.Empty;
            // Query.Decrypt gives the SQL expression used for NEW_SALARY, depending on
            // dbconn.IsEncrypt. That expression is spliced into the text rather than bound as a
            // parameter.
            string newsalary = Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt);

            // @WageQuery controls SALARY. 'Y' shows asterisks for everyone. 'Q' shows asterisks
            // for employees matched by WQuery and otherwise the EMPSERV salary for @period as a
            // two-decimal string. Any other value shows that salary with NULL as 0. Descriptions
            // are looked up in CODE by category (COM, DEP, OCU, NAT, MAS, RAC), and AGE comes from
            // EMPSERV for the same period; a missing row leaves the column NULL. The employee list
            // passes through BenefitDAL.QuoteEmpList before it is placed in the IN clause.
            sqlstmt = @"select EMP_NO,EMP_NAME,PHOTOGRAPH,ADDR1,ADDR2,ADDR3,POSTAL_CODE,MOBILE_PHONE,DOB,
(select AGE from EMPSERV where EMPSERV.EMP_NO=EMPLOYEE.EMP_NO and PERIOD=@period)AGE,
(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(EMPLOYEE.COMPANY_CODE) and CATEGORY='COM')COMPANY,
(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(DEPARTMENT_CODE) and CATEGORY='DEP')DEPARTMENT,
(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(OCCUPATION_CODE) and CATEGORY='OCU')OCCUPATION,
(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(NATIONAL_CODE) and CATEGORY='NAT')NATIONALITY,
(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(MARITAL_STATUS) and CATEGORY='MAS')MSTATUS,
(SELECT RTRIM([DESC]) from CODE WHERE CODE=RTRIM(RACE_CODE) and CATEGORY='RAC')RACE,
HIRED_DATE,TERMINATION_DATE,
(SELECT case @WageQuery WHEN 'Y' THEN '********' 
WHEN 'Q' THEN (SELECT CASE WHEN EMPLOYEE.EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + query.WQuery + ") THEN '********' " + @"
ELSE CAST(convert(decimal(18,2),"
+ newsalary + " ) as VARCHAR) END FROM EMPSERV WHERE PERIOD=@period AND EMPSERV.EMP_NO=EMPLOYEE.EMP_NO) " +
@"
ELSE CAST((SELECT ISNULL( " + newsalary + " ,0) FROM EMPSERV WHERE PERIOD=@period AND EMPSERV.EMP_NO=EMPLOYEE.EMP_NO) as VARCHAR) END) SALARY " +
@"
from EMPLOYEE 
WHERE EMPLOYEE.EMP_NO in (" + BenefitDAL.QuoteEmpList(emplst[0].Value) + ")";

            sqlstmt = sqlstmt.Replace("@", dbconn.ParamSyntax);

            // WageQuery is bound as a parameter for the CASE, while WQuery was concatenated into
            // the text above.
            param = new Dictionary<string, object>()
					{
						{dbconn.ParamSyntax+"period",period.Value},
						{dbconn.ParamSyntax+"WageQuery",query.WageQuery}
					};

            try
            {
                dbconn.FillTable(sqlstmt, dbconn.dbTrans, ref dtbl, param);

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

            return dtbl;
        }



    }
}
