// The members of ReportWriterAdapter that only the ePayroll web application's copy (019 src/Adapter/
// reportwriteradapter.ReportDetail.cs, ReportWriterAdapter.BackPayCrud.cs, .ZeroPayFilter.cs) held, joined here so that one ReportWriterAdapter serves the report writer pages.
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web;
using XQUERY = Lorrerex.eSolution.ePayroll.EPayrollToken;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Period must start with a four-digit year, e.g. "202403" gives 2024; a shorter or
        /// non-numeric value throws. Wage codes come from the latest P_HTRX period at or before the
        /// given one.
        /// </summary>
        public bool GetTranstype(ref DbConnect DbConn, ReportWriterProfileItem itemReportWriter)
        {
            string periodNew = itemReportWriter.Period;
            int calendarYear = int.Parse(periodNew.Substring(0, 4));
            string sql = "SELECT DISTINCT(ALLOW_CODE) PAYCODE, 'ALLOW' TRANSTYPE FROM ALLOWNCE WHERE YEAR = " + calendarYear + " UNION SELECT DISTINCT(PAYCODE), TRANSTYPE FROM P_HTRX WHERE TRANSTYPE = 'WAGES' AND PERIOD = (SELECT TOP 1 PERIOD FROM P_HTRX WHERE PERIOD <= '" + EscapeSqlLiteral(periodNew.Trim()) + "' ORDER BY PERIOD DESC) ORDER BY TRANSTYPE";
            // A failure here does not set ErrMsg, unlike the other methods.
            bool isResultPassed = DbConn.OpenTable(sql, false, "TempGetTranstype");
            return isResultPassed;
        }

    
        public string GetEmployeeInQuery(ref DbConnect DbConn)
        {
            var q = new Query();
            q.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
                { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            q.XQuery = ((XQUERY)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            q.Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            string sql = $@"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#EMPLOYEEIN')
)
DROP TABLE #EMPLOYEEIN;
CREATE TABLE #EMPLOYEEIN
(EMPCODE NVARCHAR(200))
INSERT INTO #EMPLOYEEIN
";
            sql += $@"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(q.UQuery.Trim()))
                sql += q.UQuery.Trim();

            if (!string.IsNullOrEmpty(q.PeriodIn.Trim()))
                sql += $@" AND EMPSERV.PERIOD IN ({q.PeriodIn.Trim()})";
            else
                sql += $@"
 AND EMPSERV.PERIOD = '{q.Period.Trim()}'";

            sql += q.XQuery;

            var period = !string.IsNullOrEmpty(q.PeriodIn.Trim()) ? q.PeriodIn.Trim().Split(',').FirstOrDefault() : q.Period.Trim();
            sql += $@") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD IN (LEFT('{period}',4) + '01','{period}') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
 OR LAST_PAYMENT_DATE > END_DATE)";

            var bResult = DbConn.ExecuteNonQuery(sql, false);

            if (bResult == false)
                throw new Exception(DbConn.ErrMsg);

            return $@"SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #EMPLOYEEIN";
        }

        public string GetEmployeeInQueryWithCurrentMonthResign(ref DbConnect DbConn)
        {
            var q = new Query();
            q.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
                { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            q.XQuery = ((XQUERY)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            q.Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            string sql = $@"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNCURRENTMONTHEMPLOYEE')
)
DROP TABLE #RESIGNCURRENTMONTHEMPLOYEE;
CREATE TABLE #RESIGNCURRENTMONTHEMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNCURRENTMONTHEMPLOYEE
";
            sql += $@"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(q.UQuery.Trim()))
                sql += q.UQuery.Trim();

            if (!string.IsNullOrEmpty(q.PeriodIn.Trim()))
                sql += $@" AND EMPSERV.PERIOD IN ({q.PeriodIn.Trim()})";
            else
                sql += $@"
 AND EMPSERV.PERIOD = '{q.Period.Trim()}'";

            sql += q.XQuery;

            var period = !string.IsNullOrEmpty(q.PeriodIn.Trim()) ? q.PeriodIn.Trim().Split(',').FirstOrDefault() : q.Period.Trim();
            sql += $@") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD IN ('{period}') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
 OR LAST_PAYMENT_DATE BETWEEN START_DATE AND END_DATE)";

            var bResult = DbConn.ExecuteNonQuery(sql, false);

            if (bResult == false)
                throw new Exception(DbConn.ErrMsg);

            return $@"SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNCURRENTMONTHEMPLOYEE";
        }

        public string GetEmployeeInQueryWithCurrentYearResign(ref DbConnect DbConn)
        {
            var q = new Query();
            q.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
                { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            q.XQuery = ((XQUERY)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            q.Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            string sql = $@"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNCURRENTYEAREMPLOYEE')
)
DROP TABLE #RESIGNCURRENTYEAREMPLOYEE;
CREATE TABLE #RESIGNCURRENTYEAREMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNCURRENTYEAREMPLOYEE
";
            sql += $@"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(q.UQuery.Trim()))
                sql += q.UQuery.Trim();

            if (!string.IsNullOrEmpty(q.PeriodIn.Trim()))
                sql += $@" AND EMPSERV.PERIOD IN ({q.PeriodIn.Trim()})";
            else
                sql += $@"
 AND EMPSERV.PERIOD = '{q.Period.Trim()}'";

            sql += q.XQuery;

            var period = !string.IsNullOrEmpty(q.PeriodIn.Trim()) ? q.PeriodIn.Trim().Split(',').FirstOrDefault() : q.Period.Substring(0, 4);
            sql += $@") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE [YEAR] IN ('{period}') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
 OR LAST_PAYMENT_DATE BETWEEN START_DATE AND END_DATE)";

            var bResult = DbConn.ExecuteNonQuery(sql, false);

            if (bResult == false)
                throw new Exception(DbConn.ErrMsg);

            return $@"SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNCURRENTYEAREMPLOYEE";
        }

        //E-KPI
        public string GetEmployeeInQueryWithPreviousMonthResign(ref DbConnect DbConn)
        {
            Query Query = new Query();
            Query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>{{"EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} });
            Query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            Query.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

            // The session period must be exactly six digits in yyyyMM form or ParseExact throws.
            // For example, 202401 gives a previous month of 202312.
            DateTime CurrentDate = DateTime.ParseExact(Query.Period, "yyyyMM", null);
            DateTime PreviousMonth = CurrentDate.AddMonths(-1);
            string PreviousMonthString = PreviousMonth.ToString("yyyyMM");

            // The temp table is dropped first if it already exists, so calling this twice on the
            // same connection rebuilds the list instead of failing on CREATE.
            string Comm = @"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNPREVIOUSMONTHEMPLOYEE')
)
DROP TABLE #RESIGNPREVIOUSMONTHEMPLOYEE;
CREATE TABLE #RESIGNPREVIOUSMONTHEMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNPREVIOUSMONTHEMPLOYEE
";

            // DISTINCT after RTRIM merges service rows that differ only by trailing spaces in
            // EMP_NO.
            Comm += @"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (string.IsNullOrEmpty(Query.UQuery.Trim()) == false)
                Comm += Query.UQuery.Trim();
            
            // A PeriodIn list takes the place of the single session period in the EMPSERV filter.
            if (!string.IsNullOrEmpty(Query.PeriodIn.Trim()))
                Comm += " AND EMPSERV.PERIOD IN (" + Query.PeriodIn.Trim() + ")";
            else
                Comm += @"
 AND EMPSERV.PERIOD = '" + Query.Period.Trim() + "'";

            Comm += Query.XQuery;

            var LastMonth = PreviousMonthString;
            // The pay group date window always comes from week 1 of the previous month, even when
            // PeriodIn is set.
            Comm += @") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD IN ('" + LastMonth + @"') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
  OR LAST_PAYMENT_DATE BETWEEN START_DATE AND END_DATE)";
            bool bResult;
            bResult = DbConn.ExecuteNonQuery(Comm, false);
            if (!bResult) throw new Exception(DbConn.ErrMsg);
            // The returned subquery reads the temp table, so it only works on this same
            // connection. COLLATE brings the temp table column to the database collation so joins
            // against it do not fail on a collation mismatch.
            return "SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNPREVIOUSMONTHEMPLOYEE";
        }

        public string GetEmployeeInQueryWithPevoiusYearResign(ref DbConnect DbConn)
        {
            Query Query = new Query();
            Query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>{{"EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY"}, {"EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY"} });
            Query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            Query.Period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;

            string Comm = @"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNPERVIOUSYEAREMPLOYEE')
)
DROP TABLE #RESIGNPERVIOUSYEAREMPLOYEE;
CREATE TABLE #RESIGNPERVIOUSYEAREMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNPERVIOUSYEAREMPLOYEE
";

            Comm += @"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (string.IsNullOrEmpty(Query.UQuery.Trim()) == false)
                Comm += Query.UQuery.Trim();
            if (!string.IsNullOrEmpty(Query.PeriodIn.Trim()))
                Comm += " AND EMPSERV.PERIOD IN (" + Query.PeriodIn.Trim() + ")";
            else
                Comm += @"
 AND EMPSERV.PERIOD < '" + Query.Period.Trim().Replace("'", "''")  + "'";

            Comm += Query.XQuery;
           
            // LastMonth is set here but the query below does not use it.
            var LastMonth = !string.IsNullOrEmpty(Query.PeriodIn.Trim()) ?
                Query.PeriodIn.Trim().Split(new[] { ',' }).FirstOrDefault() : Query.Period.Trim();
            Comm += @") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD < '" + Query.Period.Trim().Replace("'", "''") + @"' AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
  OR  LAST_PAYMENT_DATE<'"+DateTime.Now.ToString("yyyy-MM-dd") + "')";
            bool bResult;
            bResult = DbConn.ExecuteNonQuery(Comm, false);
            if (!bResult) throw new Exception(DbConn.ErrMsg);
            return "SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNPERVIOUSYEAREMPLOYEE";
        }
}
}
