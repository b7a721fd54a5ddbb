/*
 * Builds payroll transaction report SQL and provides a few small payroll lookups. getGBTempSQL
 * reads the session's EPayrollToken and its ExcludeZeroStaff flag, declares table variables, fills
 * @RESULTS from a UNION ALL of two grouped selects over P_HTRX, and ends with a country-dependent
 * final SELECT. It returns the batch as text and does not run it. QuoteSqlText and EmpServColumn
 * shape the values that are spliced into that text. getGBTempSQL also writes itemPayroll.Company
 * and the sHideWage and WQuery fields as side effects, so it needs HttpContext.Current with a live
 * session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Returns the ALLOWNCE rows flagged IS_NPITEM='T' for the year taken from the first four
        /// characters of Period, computed in SQL (Period "202403" gives LEFT(...,4) = '2024'). On a
        /// failed fill it copies the connection's ErrMsg and returns null, so callers must test for
        /// null and not just for an empty table.
        /// </summary>
        private DataTable GetAllowanceIsNonPayrollItem(ref DbConnect DbConn, PayrollProfileItem itemPayroll)
        {
            DataTable dt = new DataTable();

            string sNonPayrollItem = @"  SELECT IS_NPITEM, ALLOW_CODE FROM ALLOWNCE WHERE [YEAR]=LEFT('" + QuoteSqlText(itemPayroll.Period) + "',4) AND IS_NPITEM='T'";

            bool bSuccess = DbConn.FillTable(sNonPayrollItem, false, ref dt);
            if (!bSuccess)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return null;
            }

            return dt;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a '...' T-SQL literal: O'Neil
        /// becomes O''Neil. A null value becomes an empty string.
        /// </summary>
        private static string QuoteSqlText(string sValue)
        {
            return (sValue ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Trims the field name, replaces COSTCENTER with COST_CENTRE, doubles any ] and wraps the
        /// result in EMPSERV.[...]. For example " COSTCENTER_CODE " becomes
        /// EMPSERV.[COST_CENTRE_CODE]. The replacement is case-sensitive and also applies inside
        /// longer names.
        /// </summary>
        private static string EmpServColumn(string sField)
        {
            return "EMPSERV.[" + (sField ?? string.Empty).Trim().Replace("COSTCENTER", "COST_CENTRE").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns only the first character of the employee's PAY_TYPE, for example 'SE' gives "S".
        /// It returns an empty string on a query failure (with ErrMsg set), when no row is found,
        /// or when the value is empty.
        /// </summary>
        public string GetEmployeePayType(ref DbConnect DbConn, bool bWithTrans, string sEmpNO)
        {
            string sPaytype = "select PAY_TYPE from EMPLOYEE where EMP_NO='" + (sEmpNO ?? string.Empty).Replace("'", "''") + "'";
            bool bSuccess = DbConn.OpenTable(sPaytype, bWithTrans, "EMPPAYTYPE");
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return string.Empty;
            }
            // The table name must match the one passed to OpenTable, because the rows are read
            // back from the connection's shared dbDataSet.
            DataTable dtPayType = DbConn.dbDataSet.Tables["EMPPAYTYPE"];
            if (dtPayType == null || dtPayType.Rows.Count == 0)
                return string.Empty;
            DataRow dr = dtPayType.Rows[0];
            // A DBNull PAY_TYPE turns into an empty string through ToString, so it ends up in the
            // Length check below rather than failing.
            string sPay_Type = dr["PAY_TYPE"].ToString();
            if (sPay_Type.Length == 0)
                return string.Empty;
            return sPay_Type.Substring(0, 1);
        }
        /// <summary>
        /// Builds a yyyyMM period from the local clock, padding single-digit months: month 3
        /// becomes "03" and month 11 stays "11".
        /// </summary>
        public string GetCurrentPeriod()
        {
            String sYear = System.DateTime.Now.Year.ToString();
            String sMonth = System.DateTime.Now.Month.ToString();
            if (int.Parse(sMonth) < 10)
            {
                sMonth = "0" + sMonth.ToString();
            }
            String sPeriod = sYear + sMonth;

            return sPeriod;
        }
        private string getGBTempSQL(PayrollProfileItem itemPayroll, string ZeroEMP, string reportGB)
        {
            string sql = string.Empty;
            // Overwrites Company from the session token. The Singapore branch uses it later to
            // pick the company's rest-day parameters.
            itemPayroll.Company = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                // @TEMP is declared only when EmpNoFrom is set. The same test later adds LEFT JOIN
                // @TEMP T and makes the WHERE clause compare EMP_NO with T.EMPCODE, so the three
                // places must stay in step. Because that comparison drops rows whose T.EMPCODE is
                // null, only employees listed in @TEMP remain.
                sql = "DECLARE @TEMP TABLE (EMPCODE VARCHAR(MAX))\r\n INSERT INTO @TEMP \r\n" + itemPayroll.EmployeeIn;
            }

            // Session["ExcludeZeroStaff"] must exist, or ToString throws. When it is "1",
            // @ZEROPAYSTAFF is declared here, and the matching NOT IN filters are added in both
            // branches. Without this declaration those filters would refer to an undeclared
            // variable.
            if (HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1") sql += " \r\n DECLARE @ZEROPAYSTAFF TABLE (EMPCODE VARCHAR(MAX)) \r\n INSERT INTO @ZEROPAYSTAFF \r\n " + ZeroEMP;




            // INSERT INTO @RESULTS fills columns by position. The optional GB columns therefore
            // have to appear after PAYCODE_SORT and before EARNING_ID both here and in the SELECT
            // list below.
            sql += "\r\n DECLARE @RESULTS TABLE(ID INT, EMPCODE varchar(MAX),[HOUR] FLOAT, [DAY] FLOAT,[WorkingDay] FLOAT,[WorkingHour] FLOAT,NPL_FREQ VARCHAR(MAX),ALLOW_FREQ VARCHAR(MAX),DEDUCT_FREQ VARCHAR(MAX),PAYCODE VARCHAR(MAX),\r\n [DESC] NVARCHAR(MAX),AMT_EE FLOAT, AMT_ER FLOAT,PAYCODE_SORT VARCHAR(MAX)";
            if (reportGB == "GB2")
                sql += ", GB1 VARCHAR(MAX), GB2 VARCHAR(MAX)";
            else if (reportGB == "GB1")
                sql += ", GB1 VARCHAR(MAX)";
            sql += "\r\n ,EARNING_ID VARCHAR(MAX), TRANSTYPE VARCHAR(MAX), runningNo INT)\r\n INSERT INTO @RESULTS\r\n SELECT A.ID, A.EMPCODE,SUM(A.[HOUR])[HOUR],SUM(A.[DAY])[DAY],SUM(A.[WorkingDay])[WorkingDay],SUM(A.[WorkingHour])[WorkingHour],NPL_FREQ,ALLOW_FREQ,DEDUCT_FREQ,RTRIM(PAYCODE)PAYCODE,A.[DESC],SUM(AMT_EE)AMT_EE,\r\n SUM(AMT_ER)AMT_ER,PAYCODE_SORT";

            if (reportGB == "GB2")
                sql += ",GB1,GB2";
            else if (reportGB == "GB1")
                sql += ",GB1";

            // runningNo numbers the rows within each EMPCODE, PAYCODE and EARNING_ID group
            // starting from 1. Two transaction IDs that share a paycode and earning id get 1 and
            // 2.
            sql += "\r\n ,EARNING_ID,TRANSTYPE,ROW_NUMBER() OVER(PARTITION BY EMPCODE,PAYCODE,EARNING_ID ORDER BY PAYCODE,EMPCODE DESC) AS runningNo FROM(";
            // First branch of the union. When Payroll_Custom_TORMENEX is "1", HOUR and DAY are 0
            // and NPL_Freq is ''. Otherwise HOUR holds summed FREQUENCY for OVERTIME or SHIFT rows
            // and for BASIC with an H% pay type, and DAY does the same for RESTDAY or BASIC with a
            // D% pay type, turning 0.00 into null. NPL_Freq with FREQUENCY 1.5 on NPL_DAY gives
            // "(1.50 Day)". A zero gives null, because '(' + NULL is NULL under the default
            // concatenation setting. EARNING_ID joins a kind prefix to paycode_desc_A/D_transtype:
            // an OVERTIME row with paycode "OT1", DESC "Overtime" and a positive amount gives
            // "1-OT1_Overtime_A_OVERTIME". Period.Substring(0,4) throws if Period is null or
            // shorter than four characters.
            sql += @"
select P_HTRX.ID, P_HTRX.EMPCODE,
" + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1"
    ? "0" : @"(case WHEN (TRANSTYPE in ('OVERTIME','SHIFT') OR (P_HTRX.PAYCODE='BASIC' AND PAY_TYPE LIKE 'H%')) then  Convert(decimal(18,2), SUM(FREQUENCY)) end)") + @"[HOUR] 
," + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1"
    ? "0" : @"(case WHEN (TRANSTYPE in ('RESTDAY') OR (P_HTRX.PAYCODE='BASIC' AND PAY_TYPE LIKE 'D%')) then  
      case when Convert(decimal(18,2), SUM(FREQUENCY))=0.00 then null
      else Convert(decimal(18,2), SUM(FREQUENCY)) end 
end) ") + @" 
 [DAY],(case WHEN (P_HTRX.PAYCODE='BASIC' AND (PAY_TYPE LIKE 'D%' OR PAY_TYPE in ('SE','SN'))) then Convert(decimal(18,2), SUM(FREQUENCY)) end) WorkingDay,(case WHEN (P_HTRX.PAYCODE='BASIC' AND (PAY_TYPE LIKE 'H%')) then Convert(decimal(18,2), SUM(FREQUENCY)) end) WorkingHour," + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "''" : @"case when 
(case WHEN TRANSTYPE in ('NPL_DAY','NPL_HOUR','ABSENT','ALLOW') OR P_HTRX.PAYCODE LIKE '%INFANT%' then  
      Convert(decimal(18,2), SUM(FREQUENCY)) 
end) is not null 
then '('+ 
     (case when TRANSTYPE in ('NPL_DAY') then 
                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null 
                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end 
           WHEN TRANSTYPE in ('NPL_HOUR') then 
                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null 
                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Hour' end  
           WHEN TRANSTYPE in ('ABSENT') then 
                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null 
                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end  
           WHEN TRANSTYPE in ('ALLOW') AND P_HTRX.PAYCODE LIKE '%INFANT%' then 
                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null 
                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end  
       end)
    +')'
end ") + @"
 [NPL_Freq], 
CASE WHEN TRANSTYPE IN ('ALLOW') AND P_HTRX.PAYCODE LIKE '%&%' AND AMT_EE > 0 THEN '(' + CONVERT(VARCHAR,CONVERT(DECIMAL(18,2), SUM(FREQUENCY))) + (SELECT CASE WHEN RTRIM(FACTOR_UNIT) = 'H' THEN ' Hour)' ELSE ' Day)' END FROM ALLOWNCE WHERE YEAR = '" + QuoteSqlText(itemPayroll.Period.Substring(0, 4)) + "' AND ALLOW_CODE = P_HTRX.PAYCODE) ELSE NULL END AS [ALLOW_FREQ], \r\nCASE WHEN TRANSTYPE IN ('ALLOW') AND P_HTRX.PAYCODE LIKE '%&%' AND AMT_EE < 0 THEN '(' + CONVERT(VARCHAR,CONVERT(DECIMAL(18,2), SUM(FREQUENCY))) + (SELECT CASE WHEN RTRIM(FACTOR_UNIT) = 'H' THEN ' Hour)' ELSE ' Day)' END FROM ALLOWNCE WHERE YEAR = '" + QuoteSqlText(itemPayroll.Period.Substring(0, 4)) + "' AND ALLOW_CODE = P_HTRX.PAYCODE) ELSE NULL END AS [DEDUCT_FREQ], \r\nP_HTRX.PAYCODE,[DESC],SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @")AMT_EE,
CASE
WHEN P_HTRX.PAYCODE = 'BASIC' THEN '0-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + TRANSTYPE
WHEN TRANSTYPE = 'OVERTIME' THEN '1-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE = 'RESTDAY' THEN '2-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE = 'ABSENT' THEN '3-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE LIKE 'NPL%' THEN '4-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE = 'ALLOW' THEN '5-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN P_HTRX.PAYCODE = 'CPFEMP' THEN '6-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + TRANSTYPE
ELSE RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @">= 0 AND TRANSTYPE NOT IN('WAGES') THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE END
AS EARNING_ID, 
SUM(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @")AMT_ER,TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT
 ";
            // GB1 and GB2 fall back to NULL when blank. Trim is called on them directly, so they
            // must not be null.
            if (reportGB == "GB2")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += "," + EmpServColumn(itemPayroll.GB1) + " as GB1 ";
                else
                    sql += ",NULL as GB1 ";
                if (itemPayroll.GB2.Trim() != "")
                    sql += "," + EmpServColumn(itemPayroll.GB2) + " as GB2 ";
                else
                    sql += ",NULL as GB2 ";
            }
            else if (reportGB == "GB1")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += "," + EmpServColumn(itemPayroll.GB1) + " as GB1 ";
                else
                    sql += ",NULL as GB1 ";
            }

            // ALLOWNCE is joined by paycode and year as a left join, so paycodes without an
            // allowance row are kept with a null IS_NPITEM.
            sql += "from EMPLOYEE,EMPSERV,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + QuoteSqlText(itemPayroll.Period.Substring(0, 4)) + "' ";
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sql += "\r\n LEFT JOIN @TEMP T ON P_HTRX.EMPCODE=T.EMPCODE ";
            }

            sql += "\r\n where EMPLOYEE.EMP_NO=" + (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom) ? "T." : "P_HTRX.") + "EMPCODE and P_HTRX.PERIOD='" + QuoteSqlText(itemPayroll.Period) + "' ";

            sql += "\r\n and EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and EMPSERV.PERIOD='" + QuoteSqlText(itemPayroll.Period) + "' ";

            // Only "0" removes allowances flagged 'T'. Rows with a null flag are kept, and any
            // other value keeps every row.
            if (itemPayroll.isNonPayrollItem == "0")
            {
                sql += " AND(ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL) ";
            }

            // With IsNewMethod set, only rows written under the current session user id are read.
            if (IsNewMethod)
                sql += " AND P_HTRX.USERID = '" + EPayrollSession.sUserId + @"' ";

            // The IS NULL test keeps rows with no TRIAL_RUN value, because <> 'T' evaluates to
            // unknown on NULL.
            sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n";

            // sPaycode_Wages is spliced in just before the first quoted code, so it has to be
            // empty or end with a comma for the IN list to parse. VOLCPF passes only as an ALLOW
            // row. CPFEMP is excluded here and brought back only by the second branch.
            sql += " AND ( P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + @"'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE','CPFEMP','VOLCPF') OR (P_HTRX.PAYCODE='VOLCPF' AND TRANSTYPE='ALLOW') ) \r\n";

            // DepFromTo and CstFromTo are inserted as ready-made IN-list text without quoting
            // here. An empty string skips the filter.
            if (itemPayroll.DepFromTo != "")
                sql = sql + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "")
                sql = sql + "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";
            sql = sql + "and P_HTRX.CYCLE in ('" + QuoteSqlText(itemPayroll.Cycle) + "')";

            // These session values also update the instance fields. "Y" adds EMP_NO='', which
            // keeps only employees with a blank number. "Q" excludes the employees matched by
            // WQuery, which follows "EMP_NO<>''" and so must begin with its own connector.
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            // The text from ReportEngine.UQuery, then XQuery and QueryParamTRX, is appended as it
            // stands after the previous condition, so each must start with its own AND-style
            // connector.
            sql += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sql = sql + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sql = sql + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1") sql += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF  )";

            // AMT_EE, AMT_ER and PAY_TYPE are grouped because the CASE expressions above use them
            // outside an aggregate. As a result, rows that differ only in amount stay separate in
            // this branch.
            sql += " group by P_HTRX.ID,P_HTRX.EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE,AMT_EE,AMT_ER";
            if (reportGB == "GB2")
                sql = sql + (itemPayroll.GB1.Trim() != "" ? "," + EmpServColumn(itemPayroll.GB1) : "") + (itemPayroll.GB2.Trim() != "" ? "," + EmpServColumn(itemPayroll.GB2) : "");
            else if (reportGB == "GB1")
                sql = sql + (itemPayroll.GB1.Trim() != "" ? "," + EmpServColumn(itemPayroll.GB1) : "");

            sql += ", PAY_TYPE";

            // Second branch: brings back only the CPFEMP WAGES rows, with zero hours and days,
            // null frequency texts and a fixed '6-' EARNING_ID.
            sql += @"
 UNION ALL
 select P_HTRX.ID,P_HTRX.EMPCODE,
 0 [HOUR], 0 [DAY],
 0 [WorkingDay],
 0 [WorkingHour],
 NULL [NPL_Freq],
 NULL [ALLOW_FREQ],
 NULL [DEDUCT_FREQ],
 P_HTRX.PAYCODE,[DESC],SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @")AMT_EE,
 ('6-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + TRANSTYPE)
 AS EARNING_ID,
 SUM(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @")AMT_ER,TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT
 ";
            if (reportGB == "GB2")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += "," + EmpServColumn(itemPayroll.GB1) + " as GB1 ";
                else
                    sql += ",NULL as GB1 ";
                if (itemPayroll.GB2.Trim() != "")
                    sql += "," + EmpServColumn(itemPayroll.GB2) + " as GB2 ";
                else
                    sql += ",NULL as GB2 ";
            }
            else if (reportGB == "GB1")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += "," + EmpServColumn(itemPayroll.GB1) + " as GB1 ";
                else
                    sql += ",NULL as GB1 ";
            }

            // Same joins and filters as the first branch, except the non-payroll-item filter.
            sql += "from EMPLOYEE,EMPSERV,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + QuoteSqlText(itemPayroll.Period.Substring(0, 4)) + "' ";
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sql += "\r\n LEFT JOIN @TEMP T ON P_HTRX.EMPCODE=T.EMPCODE ";
            }

            sql += "\r\n where EMPLOYEE.EMP_NO=" + (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom) ? "T." : "P_HTRX.") + "EMPCODE and P_HTRX.PERIOD='" + QuoteSqlText(itemPayroll.Period) + "' ";

            sql = sql + " AND EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + QuoteSqlText(itemPayroll.Period) + "' ";

            if (IsNewMethod)
                sql = sql + " AND P_HTRX.USERID = '" + EPayrollSession.sUserId + @"' ";

            sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n";

            // Selects exactly the CPFEMP rows that the first branch's NOT IN list removed.
            sql += " AND P_HTRX.PAYCODE IN('CPFEMP') AND P_HTRX.TRANSTYPE='WAGES' \r\n";

            if (itemPayroll.DepFromTo != "")
                sql = sql + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "")
                sql = sql + "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";
            sql = sql + "and P_HTRX.CYCLE in ('" + QuoteSqlText(itemPayroll.Cycle) + "')";

            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }
            sql += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sql = sql + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sql = sql + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1") sql += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF  )";

            // AMT_EE is not grouped here, so each ID, paycode, description and transtype sums into
            // one row.
            sql += " group by P_HTRX.ID,P_HTRX.EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE";
            if (reportGB == "GB2")
                sql = sql + (itemPayroll.GB1.Trim() != "" ? "," + EmpServColumn(itemPayroll.GB1) : "") + (itemPayroll.GB2.Trim() != "" ? "," + EmpServColumn(itemPayroll.GB2) : "");
            else if (reportGB == "GB1")
                sql = sql + (itemPayroll.GB1.Trim() != "" ? "," + EmpServColumn(itemPayroll.GB1) : "");
            sql += ", PAY_TYPE ";

            // Closes the derived table A. The outer GROUP BY adds up HOUR, DAY and the amounts for
            // rows that agree on every listed key, including the GB columns.
            sql += " )A GROUP BY ID,EMPCODE,PAYCODE,[DESC],NPL_Freq,ALLOW_FREQ,DEDUCT_FREQ,PAYCODE_SORT,TRANSTYPE,EARNING_ID ";
            if (reportGB == "GB2")
                sql += ",GB1,GB2";
            else if (reportGB == "GB1")
                sql += ",GB1";

            // For Singapore, RESTDAY rows take RD_DESC from PPARA_RD for the session company, and
            // SORTING orders the kinds. With RD_STATUS 1, a rest-day row sorts at 3. When no
            // rest-day row matches, RD_STATUS is null, so SORTING is null, and SQL Server sorts
            // that before 0.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                sql += @"
 SELECT ID,EMPCODE,[HOUR],[DAY],[WorkingDay],[WorkingHour],NPL_FREQ,ALLOW_FREQ,DEDUCT_FREQ,PAYCODE,
 CASE WHEN TRANSTYPE = 'RESTDAY' THEN RD_DESC ELSE[DESC] END AS[DESC],
 AMT_EE, AMT_ER, PAYCODE_SORT";

                if (reportGB == "GB2")
                    sql += ",GB1,GB2";
                else if (reportGB == "GB1")
                    sql += ",GB1";

                sql += @"
 ,EARNING_ID, TRANSTYPE, runningNo,
 CASE WHEN PAYCODE = 'BASIC' THEN 0
 WHEN TRANSTYPE = 'OVERTIME' THEN 1
 WHEN TRANSTYPE = 'RESTDAY' THEN(2 + RD_STATUS)
 WHEN TRANSTYPE = 'ABSENT' THEN 995
 WHEN TRANSTYPE LIKE 'NPL%' THEN 996
 WHEN TRANSTYPE = 'ALLOW' THEN 997
 WHEN PAYCODE = 'CPFEMP' THEN 998
 ELSE 999  END AS SORTING
 FROM @RESULTS S LEFT JOIN
 (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + itemPayroll.Company + @"' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE )RD ON S.PAYCODE = RD.RESTDAY_TYPE
 ORDER BY EMPCODE, SORTING, EARNING_ID";
            }
            else
                sql += "\r\n  SELECT * FROM @RESULTS ORDER BY EMPCODE,EARNING_ID";

            // The caller must run the text as a single batch, because the table variables exist
            // only within it.
            return sql;
        }

        /// <summary>
        /// Returns whether Convert.ToUInt32 accepts the text; the converted value is discarded.
        /// "12345" gives true, while "-1", "abc" and "4294967296" throw and give false. A null
        /// string converts to 0, so it gives true.
        /// </summary>
        public bool ConvertBankID(string sBankID)
        {
            try
            {
                Convert.ToUInt32(sBankID);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool OpenBankTrxTable_JEFF(ref DbConnect DbConn,
                                                 bool bWithTrans,
                                                 PayrollProfileItem itemPayroll,
                                                 string sTableName)
        {
            return true;
        }
        #region WPS
        #endregion
    }
}
