/*
 * Builds SQL text and in-memory tables for payroll reporting on a shared DbConnect: lookups of
 * non-payroll allowance codes and an employee's pay type, the current yyyyMM period, a T-SQL batch
 * for grouped earnings and deductions from P_HTRX, and a cash/bank/cheque/other summary of BANKTRX
 * payouts. Several members read the EPayrollToken and ExcludeZeroStaff entries of the current HTTP
 * session and append that token's filter fragments to the WHERE clause. The members that run
 * queries report failure by returning null, empty string or false and, in some cases, copy
 * DbConn.ErrMsg into ErrMsg. getGBTempSQL also writes the sHideWage and WQuery fields and
 * itemPayroll.Company as it runs, while OpenBankTrxTable adds its result table to
 * DbConn.dbDataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using FlexCel.Report;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Returns the ALLOWNCE rows flagged IS_NPITEM='T' for the year of itemPayroll.Period. A
        /// query that finds no rows gives an empty table, but a failed query gives null with ErrMsg
        /// set, so callers must check for null rather than Rows.Count alone.
        /// </summary>
        private DataTable GetAllowanceIsNonPayrollItem(ref DbConnect DbConn, PayrollProfileItem itemPayroll)
        {
            DataTable DT_ISNONPAYROLLITEM = new DataTable();
            // LEFT(...,4) runs in SQL on the escaped period string, keeping its first four
            // characters. With the six-character yyyyMM form from GetCurrentPeriod, that is the
            // year.
            string sql = @"  SELECT IS_NPITEM, ALLOW_CODE FROM ALLOWNCE WHERE [YEAR]=LEFT('" + (itemPayroll.Period ?? "").Replace("'", "''") + "',4) AND IS_NPITEM='T'";
            bool bRes = DbConn.FillTable(sql, false, ref DT_ISNONPAYROLLITEM);
            if (!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }

            return DT_ISNONPAYROLLITEM;

        } // End Function GetAllowanceIsNonPayrollItem


        /// <summary>
        /// Get employee pay type whether Daily, Hourly or Monthly
        /// </summary>
        /// <returns>string</returns>
        public string GetEmployeePayType(ref DbConnect DbConn, bool bWithTrans, string sEmpNO)
        {
            // Single quotes in the employee number are doubled so it stays inside the string
            // literal.
            string sql = "select PAY_TYPE from EMPLOYEE where EMP_NO='" + (sEmpNO ?? "").Replace("'", "''") + "'";

            // OpenTable stores the result under the name "EMPPAYTYPE" in DbConn.dbDataSet, and the
            // lines below read it back by that name.
            bool bRes = DbConn.OpenTable(sql, bWithTrans, "EMPPAYTYPE");
            if (!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return string.Empty;
            }

            DataTable dtPayType = DbConn.dbDataSet.Tables["EMPPAYTYPE"];
            // An unknown employee and a blank PAY_TYPE both return an empty string, the same value
            // returned on query failure. Only ErrMsg tells the cases apart.
            if (dtPayType == null || dtPayType.Rows.Count == 0)
                return string.Empty;

            DataRow dr = dtPayType.Rows[0];
            string sPayType = dr["PAY_TYPE"].ToString();
            if (sPayType.Length == 0)
                return string.Empty;

            // Only the first character is returned. For example, a PAY_TYPE of "HOURLY" yields
            // "H", the same letter the report SQL tests with PAY_TYPE LIKE 'H%'.
            return sPayType.Substring(0, 1);
        }

        /// <summary>
        /// Builds a yyyyMM period from the server's local clock, padding single-digit months. For
        /// example, year 2xxx and month 3 give "2xxx03".
        /// </summary>
        public string GetCurrentPeriod()
        {
            string year = DateTime.Now.Year.ToString();
            string month = DateTime.Now.Month.ToString();
            if (Int32.Parse(month) < 10)
                month = "0" + month.ToString();
            return year + month;
        }

        #region GBTemp
        /// <summary>
        /// Makes a value fit inside a '...' SQL literal by doubling single quotes. A null value
        /// becomes an empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Wraps a column name in brackets after trimming it and doubling any closing bracket. For
        /// example, "DEPT]X" becomes "[DEPT]]X]", and null becomes "[]".
        /// </summary>
        private static string SqlColumn(string name)
        {
            return "[" + (name ?? "").Trim().Replace("]", "]]") + "]";
        }

        private string getGBTempSQL(PayrollProfileItem itemPayroll, string ZeroEMP, string reportGB)
        {
            string sql = string.Empty;
            itemPayroll.Company = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

            // EmployeeIn is spliced in as the row source of INSERT INTO @TEMP, so it must be a
            // SELECT or VALUES clause yielding one column. The WHERE clause later compares
            // EMPLOYEE.EMP_NO with T.EMPCODE, so this LEFT JOIN acts as a filter to the listed
            // employees.
            if (!String.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sql = @"DECLARE @TEMP TABLE (EMPCODE VARCHAR(MAX))
 INSERT INTO @TEMP 
" + itemPayroll.EmployeeIn;
            }
            // The same session check guards the NOT IN on @ZEROPAYSTAFF in both branches, so that
            // table variable is declared whenever it is referenced.
            if (HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1") //Zero Pay Staff
                sql += @" 
 DECLARE @ZEROPAYSTAFF TABLE (EMPCODE VARCHAR(MAX)) 
 INSERT INTO @ZEROPAYSTAFF 
 " + ZeroEMP;

            // The column order here must match the outer SELECT below. The optional GB columns are
            // inserted at the same position in both places so the INSERT lines up.
            sql += @"
 DECLARE @RESULTS TABLE(EMPCODE varchar(MAX),[HOUR] FLOAT, [DAY] FLOAT,NPL_FREQ VARCHAR(MAX),PAYCODE VARCHAR(MAX),
 [DESC] VARCHAR(MAX),AMT_EE FLOAT, AMT_ER FLOAT,PAYCODE_SORT VARCHAR(MAX)";
            if (reportGB == "GB2")
                sql += ", GB1 VARCHAR(MAX), GB2 VARCHAR(MAX)";
            else if (reportGB == "GB1")
                sql += ", GB1 VARCHAR(MAX)";

            sql += @"
 ,EARNING_ID VARCHAR(MAX), TRANSTYPE VARCHAR(MAX), runningNo INT)
 INSERT INTO @RESULTS
 SELECT  A.EMPCODE,SUM(A.[HOUR])[HOUR],SUM(A.[DAY])[DAY],NPL_FREQ,RTRIM(PAYCODE)PAYCODE,A.[DESC],SUM(AMT_EE)AMT_EE,
 SUM(AMT_ER)AMT_ER,PAYCODE_SORT";
            if (reportGB == "GB2")
                sql += ",GB1,GB2";
            else if (reportGB == "GB1")
                sql += ",GB1";

            // runningNo counts 1, 2, ... within each combination of EMPCODE, PAYCODE and
            // EARNING_ID.
            sql += @"
 ,EARNING_ID,TRANSTYPE,ROW_NUMBER() OVER(PARTITION BY EMPCODE,PAYCODE,EARNING_ID ORDER BY PAYCODE,EMPCODE DESC) AS runningNo FROM(";

            // When Payroll_Custom_TORMENEX is "1", HOUR and DAY are 0 and NPL_Freq is an empty
            // string. Otherwise HOUR is filled for OVERTIME/SHIFT or hourly BASIC, DAY for RESTDAY
            // or daily BASIC with zero shown as null, and NPL_Freq looks like "(1.50 Day)". In
            // EARNING_ID the leading digit fixes the sort group, and A/D marks a non-negative or
            // negative amount. For example, OVERTIME code OT1 with description Normal and amount
            // 50 gives "1-OT1_Normal_A_OVERTIME". BASIC carries no A/D, and WAGES in the ELSE
            // branch always gets D.
            sql += @"
select P_HTRX.EMPCODE,
" + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : @"(case WHEN (TRANSTYPE in ('OVERTIME','SHIFT') OR (P_HTRX.PAYCODE='BASIC' AND PAY_TYPE LIKE 'H%')) then  Convert(decimal(18,2), SUM(FREQUENCY)) end)") + @"[HOUR] 
," + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : @"(case WHEN (TRANSTYPE in ('RESTDAY') OR (P_HTRX.PAYCODE='BASIC' AND PAY_TYPE LIKE 'D%')) then  
      case when Convert(decimal(18,2), SUM(FREQUENCY))=0.00 then null
      else Convert(decimal(18,2), SUM(FREQUENCY)) end 
end) ") + @" 
 [DAY]," + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "''" : @"case when 
(case WHEN TRANSTYPE in ('NPL_DAY','NPL_HOUR') then  
      Convert(decimal(18,2), SUM(FREQUENCY)) 
end) is not null 
then '('+ 
     (case when TRANSTYPE in ('NPL_DAY') then 
                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null 
                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end 
           WHEN TRANSTYPE in ('NPL_HOUR') then 
                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null 
                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Hour' end  
       end)
    +')'
end ") + @"
 [NPL_Freq],P_HTRX.PAYCODE,[DESC],SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")AMT_EE,
CASE
WHEN P_HTRX.PAYCODE = 'BASIC' THEN '0-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + TRANSTYPE
WHEN TRANSTYPE = 'OVERTIME' THEN '1-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE = 'RESTDAY' THEN '2-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE = 'ABSENT' THEN '3-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE LIKE 'NPL%' THEN '4-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN TRANSTYPE = 'ALLOW' THEN '5-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
WHEN P_HTRX.PAYCODE = 'CPFEMP' THEN '6-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @">= 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE
ELSE RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN " + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @">= 0 AND TRANSTYPE NOT IN('WAGES') THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE END
AS EARNING_ID, 
SUM(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + @")AMT_ER,TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT
 ";
            // GB1 and GB2 are column names, passed through SqlColumn, and must be non-null because
            // Trim is called on them.
            if (reportGB == "GB2")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += ",P_HTRX." + SqlColumn(itemPayroll.GB1) + " as GB1 ";
                if (itemPayroll.GB2.Trim() != "")
                    sql += ",P_HTRX." + SqlColumn(itemPayroll.GB2) + " as GB2 ";
            }
            else if (reportGB == "GB1")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += ",P_HTRX." + SqlColumn(itemPayroll.GB1) + " as GB1 ";
            }
            // EMPLOYEE and P_HTRX are joined through the WHERE clause. The ALLOWNCE left join is
            // restricted to the period's year, so pay codes with no allowance row still appear,
            // with IS_NPITEM null.
            sql += @"from EMPLOYEE,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + SqlText(itemPayroll.Period.Substring(0, 4)) + @"' ";
            if (!String.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sql += @"
 LEFT JOIN @TEMP T ON P_HTRX.EMPCODE=T.EMPCODE ";
            }

            sql += "\r\n where EMPLOYEE.EMP_NO=" + (!String.IsNullOrEmpty(itemPayroll.EmpNoFrom) ? "T." : "P_HTRX.") + "EMPCODE and P_HTRX.PERIOD='" + SqlText(itemPayroll.Period) + "' ";

            // With isNonPayrollItem "0", codes flagged as non-payroll items are dropped. Rows with
            // no matching allowance are kept by the IS NULL test.
            if (itemPayroll.isNonPayrollItem == "0")
            {
                sql += " AND(ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL) ";
            }
            // When IsNewMethod is set, only transaction rows stamped with the current session user
            // are read.
            if (IsNewMethod) sql += " AND P_HTRX.USERID = '" + SqlText(PayrollSession.sUserId) + "' ";
            sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n";
            // sPaycode_Wages is spliced in front of the fixed list, so it must be empty or a
            // quoted, comma-separated list ending in a comma. CPFEMP is excluded here and supplied
            // by the second UNION branch, while VOLCPF is kept only as an ALLOW row.
            sql += " AND ( P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE','CPFEMP','VOLCPF') OR (P_HTRX.PAYCODE='VOLCPF' AND TRANSTYPE='ALLOW') ) \r\n";
            // DepFromTo is inserted as written, so it must already be a quoted, comma-separated
            // list.
            if (itemPayroll.DepFromTo != "") sql += @"and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            sql += @"and P_HTRX.CYCLE in ('" + SqlText(itemPayroll.Cycle) + @"')";
            // sHideWage "Y" keeps only employees whose EMP_NO equals '', and "Q" removes employees
            // matched by the WQuery condition. "N" or any other value adds no filter.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            // ReportEngine.UQuery receives a map from EMPLOYEE company columns to P_HTRX.COMPANY,
            // and its returned fragment is appended as is.
            sql += ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            // XQuery and QueryParamTRX are appended raw after the existing conditions, so each
            // must begin with its own AND.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            if (HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                sql += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF  )";

            // AMT_EE and AMT_ER are grouped here because EARNING_ID in this branch tests the
            // unsummed amount. The outer query sums the split rows again, and PAY_TYPE is grouped
            // for the LIKE tests on it.
            sql += @" group by P_HTRX.EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE,AMT_EE,AMT_ER";
            if (reportGB == "GB2")
                sql += @",P_HTRX." + SqlColumn(itemPayroll.GB1) + @",P_HTRX." + SqlColumn(itemPayroll.GB2);
            else if (reportGB == "GB1")
                sql += @",P_HTRX." + SqlColumn(itemPayroll.GB1);
            sql += @", PAY_TYPE";
            // The second branch carries only CPFEMP rows of type WAGES. It always uses prefix 6-,
            // zero HOUR and DAY, and an A/D flag taken from the summed amount.
            sql += @"
 UNION ALL
 select P_HTRX.EMPCODE,
 0 [HOUR], 0 [DAY],NULL [NPL_Freq],
 P_HTRX.PAYCODE,[DESC],SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")AMT_EE,
 ('6-' + RTRIM(P_HTRX.PAYCODE) + '_' + RTRIM(ISNULL([DESC], ''))+'_' + (CASE WHEN SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @") > = 0 THEN 'A' ELSE 'D' END) +'_' + TRANSTYPE)
 AS EARNING_ID,
 SUM(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + @")AMT_ER,TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT
 ";
            if (reportGB == "GB2")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += ",P_HTRX." + SqlColumn(itemPayroll.GB1) + " as GB1 ";
                if (itemPayroll.GB2.Trim() != "")
                    sql += ",P_HTRX." + SqlColumn(itemPayroll.GB2) + " as GB2 ";
            }
            else if (reportGB == "GB1")
            {
                if (itemPayroll.GB1.Trim() != "")
                    sql += ",P_HTRX." + SqlColumn(itemPayroll.GB1) + " as GB1 ";
            }
            sql += @"from EMPLOYEE,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + SqlText(itemPayroll.Period.Substring(0, 4)) + @"' ";
            if (!String.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sql += @"
 LEFT JOIN @TEMP T ON P_HTRX.EMPCODE=T.EMPCODE ";
            }

            sql += "\r\n where EMPLOYEE.EMP_NO=" + (!String.IsNullOrEmpty(itemPayroll.EmpNoFrom) ? "T." : "P_HTRX.") + "EMPCODE and P_HTRX.PERIOD='" + SqlText(itemPayroll.Period) + "' ";

            if (IsNewMethod) sql += " AND P_HTRX.USERID = '" + SqlText(PayrollSession.sUserId) + "' ";
            sql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n";
            sql += " AND P_HTRX.PAYCODE IN('CPFEMP') AND P_HTRX.TRANSTYPE='WAGES' \r\n";

            if (itemPayroll.DepFromTo != "") sql += @"and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            sql += @"and P_HTRX.CYCLE in ('" + SqlText(itemPayroll.Cycle) + @"')";
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            sql += ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;


            if (HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                sql += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF  )";

            // Unlike the first branch, amounts are not part of this grouping, so each group yields
            // one summed row.
            sql += @" group by P_HTRX.EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE";
            if (reportGB == "GB2")
                sql += @",P_HTRX." + SqlColumn(itemPayroll.GB1) + @",P_HTRX." + SqlColumn(itemPayroll.GB2);
            else if (reportGB == "GB1")
                sql += @",P_HTRX." + SqlColumn(itemPayroll.GB1);

            sql += @", PAY_TYPE ";


            // The outer GROUP BY merges rows sharing the same key from both branches, summing
            // HOUR, DAY and both amounts.
            sql += @" )A GROUP BY EMPCODE,PAYCODE,[DESC],NPL_Freq,PAYCODE_SORT,TRANSTYPE,EARNING_ID ";
            if (reportGB == "GB2")
                sql += @",GB1,GB2";
            else if (reportGB == "GB1")
                sql += @",GB1";


            // For SINGAPORE, rest-day rows take RD_DESC from the company's PPARA_RD profile,
            // matched by PAYCODE = RESTDAY_TYPE. Rows then sort by SORTING: BASIC 0, OVERTIME 1,
            // RESTDAY 2 + RD_STATUS (so RD_STATUS 3 gives 5), then ABSENT, NPL, ALLOW, CPFEMP and
            // the rest at 995 to 999. Other countries sort by EARNING_ID, whose leading digit
            // gives the group order.
            if (PayrollSession.Country == "SINGAPORE")
            {
                sql += @"
 SELECT EMPCODE,[HOUR],[DAY],NPL_FREQ,PAYCODE,
 CASE WHEN TRANSTYPE = 'RESTDAY' THEN RD_DESC ELSE[DESC] END AS[DESC],
 AMT_EE, AMT_ER, PAYCODE_SORT";
                if (reportGB == "GB2")
                    sql += @",GB1,GB2";
                else if (reportGB == "GB1")
                    sql += @",GB1";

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
 (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + SqlText(itemPayroll.Company) + @"' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE )RD ON S.PAYCODE = RD.RESTDAY_TYPE
 ORDER BY EMPCODE, SORTING, EARNING_ID";
            }
            else
                sql += @"
  SELECT * FROM @RESULTS ORDER BY EMPCODE,EARNING_ID";


            // The batch's only result set is the final SELECT over @RESULTS.
            return sql;
        }

        /// <summary>
        /// Reports whether the ID parses as an unsigned 32-bit number. For example, "7171" gives
        /// true, while "CASH", "-1", "" or a value above 4294967295 give false.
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

        public bool OpenBankTrxTable_ELSAVEX(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            return true;
        }

        /// <summary>
        /// Reads BANKTRX payouts for the period and for the cycles from dbo.GetCycle, then applies
        /// the session and range filters. It adds a four-row summary table named sTableName to
        /// DbConn.dbDataSet, so the dataset must not already hold a table of that name. Returns
        /// false only when the query fails.
        /// </summary>
        public bool OpenBankTrxTable(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            string sql;

            // The WHERE test on BANKTRX.CYCLE drops employees with no matching BANKTRX row despite
            // the LEFT JOIN. Single quotes are removed from Cycle rather than doubled.
            sql = "SELECT BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE,"
                + Query.Decrypt("BANKTRX.TRAN_AMT", PayrollSession.IsEncrypt) + @" TRAN_AMT,BANKTRX.BANK_ID FROM EMPLOYEE LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and EMPSERV.PERIOD='" + SqlText(itemPayroll.Period) + @"' left join BANKTRX ON EMPLOYEE.EMP_NO = BANKTRX.EMP_NO and BANKTRX.PERIOD='" + SqlText(itemPayroll.Period) + @"' WHERE BANKTRX.CYCLE IN (SELECT * FROM dbo.GetCycle('" + itemPayroll.Cycle.Replace("'", "") + "')) ";

            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (sHideWage == "N")
            {
            }

            sql += ReportEngine.UQuery();



            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;


            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV;

            // The employee range is inclusive and compared as strings.
            if (itemPayroll.EmpNoFrom != "") sql += @"AND EMPLOYEE.EMP_NO >= '" + (itemPayroll.EmpNoFrom ?? "").Replace("'", "''") + @"' ";
            if (itemPayroll.EmpNoTo != "") sql += @"AND EMPLOYEE.EMP_NO <='" + (itemPayroll.EmpNoTo ?? "").Replace("'", "''") + @"'";
            if (itemPayroll.DepFromTo != "") sql += @"AND EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

            // EMP_NO is declared but left empty in the four summary rows.
            DataTable datatable = new DataTable(sTableName);

            // Create new DataColumn, set DataType, 
            // ColumnName and add to DataTable.
            datatable.Columns.Add("EMP_NO", typeof(string));
            datatable.Columns.Add("NAME", typeof(string));
            datatable.Columns.Add("AMOUNT", typeof(decimal));
            datatable.Columns.Add("COUNT", typeof(int));

            datatable.Rows.Clear();

            decimal sumCash;
            sumCash = 0;
            decimal sumBank;
            sumBank = 0;
            decimal sumCheq;
            sumCheq = 0;
            decimal sumOth;
            sumOth = 0;
            int countCash = 0;
            int countBank = 0;
            int countOth = 0;
            int countCheq = 0;

            // Raw rows land in the dataset under the name "CASHTABLE".
            bool bRes = DbConn.OpenTable(sql, bWithTrans, "CASHTABLE");
            if (!bRes)
                return false;
            else
            {
                // Records the EMP_NO/BANK_ID pairs already counted, so COUNT is the number of
                // distinct pairs while AMOUNT includes every row. For example, one employee with
                // two CASH rows of 100 and 50 gives CASH 150 with count 1.
                DataTable DistinctDataTable = new DataTable();
                DistinctDataTable.Columns.Add("EMP_NO");
                DistinctDataTable.Columns.Add("BANK_ID");

                DataRow dataRow;

                if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; i++)
                    {
                        DataRow drNew = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[i];
                        string EMP_NO = drNew["EMP_NO"].ToString().Trim();
                        string BANK_ID = drNew["BANK_ID"].ToString().Trim().ToUpper();
                        // TRAN_AMT must be a non-null number in text form, or decimal.Parse throws
                        // and ends the loop.
                        decimal TRAN_AMT = decimal.Parse(drNew["TRAN_AMT"].ToString().Trim());

                        // The filter is set before branching, so DefaultView.Count reflects only
                        // pairs added by earlier rows in this loop.
                        DistinctDataTable.DefaultView.RowFilter = "EMP_NO = '" + EMP_NO + "' AND BANK_ID = '" + BANK_ID + "'";

                        // BANK_ID has been upper-cased, so "cash" also matches. Rows with a zero
                        // amount are neither summed nor counted in any bucket.
                        if (BANK_ID == "CASH" && TRAN_AMT != 0)
                        {
                            sumCash += decimal.Parse(drNew["TRAN_AMT"].ToString().Trim());
                            if (DistinctDataTable.DefaultView.Count == 0)
                            {
                                DistinctDataTable.Rows.Add(EMP_NO, BANK_ID);
                                countCash++;
                            }
                        }
                        else if (BANK_ID == "CHEQ" && TRAN_AMT != 0)
                        {
                            sumCheq += decimal.Parse(drNew["TRAN_AMT"].ToString().Trim());

                            if (DistinctDataTable.DefaultView.Count == 0)
                            {
                                DistinctDataTable.Rows.Add(EMP_NO, BANK_ID);
                                countCheq++;
                            }
                        }
                        else if (ConvertBankID(BANK_ID) && TRAN_AMT != 0)
                        {
                            sumBank += decimal.Parse(drNew["TRAN_AMT"].ToString().Trim());

                            if (DistinctDataTable.DefaultView.Count == 0)
                            {
                                DistinctDataTable.Rows.Add(EMP_NO, BANK_ID);
                                countBank++;
                            }
                        }
                        else
                        {
                            if (TRAN_AMT != 0)
                            {
                                sumOth += decimal.Parse(drNew["TRAN_AMT"].ToString().Trim());

                                if (DistinctDataTable.DefaultView.Count == 0)
                                {
                                    DistinctDataTable.Rows.Add(EMP_NO, BANK_ID);
                                    countOth++;
                                }
                            }
                        }

                    }



                }

                dataRow = null;

                // CASH and BANK amounts are rounded to two decimals, while CHEQUE and OTHER keep
                // the full summed value.
                dataRow = datatable.NewRow();
                dataRow["NAME"] = "CASH";
                dataRow["AMOUNT"] = Math.Round(sumCash, 2);
                dataRow["COUNT"] = countCash;
                datatable.Rows.Add(dataRow);
                dataRow = datatable.NewRow();
                dataRow["NAME"] = "BANK";
                dataRow["AMOUNT"] = Math.Round(sumBank, 2);
                dataRow["COUNT"] = countBank;
                datatable.Rows.Add(dataRow);

                dataRow = datatable.NewRow();
                dataRow["NAME"] = "CHEQUE";
                dataRow["AMOUNT"] = sumCheq;
                dataRow["COUNT"] = countCheq;
                datatable.Rows.Add(dataRow);

                dataRow = datatable.NewRow();
                dataRow["NAME"] = "OTHER";
                dataRow["AMOUNT"] = sumOth;
                dataRow["COUNT"] = countOth;
                datatable.Rows.Add(dataRow);

                // Sorting by NAME yields the order BANK, CASH, CHEQUE, OTHER. ToTable keeps the
                // source table name sTableName.
                DataView dview = new DataView(datatable);
                dview.Sort = "NAME";

                datatable = dview.ToTable();
                DbConn.dbDataSet.Tables.Add(datatable);

                return true;
            }
        }




        #endregion



    }

}
