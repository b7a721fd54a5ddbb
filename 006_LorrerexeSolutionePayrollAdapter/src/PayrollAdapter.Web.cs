// The members of PayrollAdapter that only the ePayroll web application's copy (019 src/Adapter/
// PayrollAdapter*.cs, PayrollAdapter_PaymentSummaryGroupby.cs) held, joined here so that one PayrollAdapter serves the payroll report pages;
// that copy stays out of the 019 build.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.BO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
        private bool isMultiCurrency;

        public DataTable LoadEmpNoForWorkingHourReport(ReportUtility reportUtil, Query query, DbConnect dbconn) {
            var dt = new DataTable();

            var sqlstr = @"
 SELECT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV WITH(NOLOCK),EMPLOYEE WITH(NOLOCK) WHERE 
 EMPSERV.DEPARTMENT IN('" + reportUtil.DEPFROMTO + @"') 
 AND EMPSERV.COST_CENTRE IN('" + reportUtil.CSTFROMTO + @"') 
 AND EMPSERV.DIVISION IN('" + reportUtil.DIVFROMTO + @"') 
 AND EMPSERV.SECTION IN('" + reportUtil.SECFROMTO + @"') 
 AND EMPSERV.CATEGORY IN('" + reportUtil.CATFROMTO + @"') 
 AND EMPSERV.OCCUPATION IN('" + reportUtil.OCUFROMTO + @"') 
 AND PERIOD = @PERIOD
 AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO <> '' " + query.XQuery + query.UQuery +
 @"
 ORDER BY " + reportUtil.OrderBy;

            try {
                var param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "Period",reportUtil.PeriodFrom}
                };
                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception e) {
                throw e;
            }
            return dt;
        }

        public DataTable GetEmployeeInfoForWorkingHourReport(string EmpCodeAll, string Period, string TempTable, DbConnect dbconn) {
            var dt = new DataTable();
            var sqlstr = @" IF OBJECT_ID('tempdb.." + TempTable + @"') IS NOT NULL 
 DROP TABLE " + TempTable;
            sqlstr += @"
 SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE " +
 @" EMP_NO IN ('" + EmpCodeAll + @"') SELECT EMPLOYEE.EMP_NO, 
        EMPLOYEE.EMP_NAME, 
        EMPSERV.DIVISION AS DIVISION_CODE, 
        EMPSERV.SECTION AS SECTION_CODE, 
        EMPSERV.DEPARTMENT AS DEPARTMENT_CODE, 
        EMPSERV.COST_CENTRE AS COSTCENTRE_CODE, 
        EMPSERV.CATEGORY AS CATEGORY_CODE, 
        EMPSERV.EMPLOYMENT_TYPE AS EMPLOYMENT_TYPE_CODE, 
        EMPSERV.OCCUPATION AS OCCUPATION_CODE, 
        EMPLOYEE.PAY_TYPE, 
        EMPLOYEE.DAY_WORK_PERWEEK, 
        ISNULL(EMPLOYEE.HRS_WORK_PERYEAR,0) HRS_WORK_PERYEAR, 
        EMPLOYEE.BATCH_NO, 
        EMPLOYEE.WORKGROUP, 
        EMPSERV.NEW_SALARY
 FROM   EMPLOYEE WITH(NOLOCK), 
        EMPSERV WITH(NOLOCK), "
        + TempTable +
 @" T
 WHERE  EMPLOYEE.EMP_NO = EMPSERV.EMP_NO 
        AND EMPSERV.PERIOD = @PERIOD
        AND EMPLOYEE.EMP_NO = T.EMP_NO " +
  " DROP TABLE " + TempTable;
            try {
                var param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PERIOD",Period}
                };
                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception e) {
                throw e;
            }
            return dt;
        }

        public DataTable GetPhtxForWorkingHourReport(string EmpCodeAll, string startPeriod, string endPeriod, string TempTable, DbConnect dbconn) {
            var dt = new DataTable();
            var sqlstr = @" IF OBJECT_ID('tempdb.." + TempTable + @"') IS NOT NULL 
 DROP TABLE " + TempTable;
            sqlstr += @"
 SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE " +
 @" EMP_NO IN ('" + EmpCodeAll + @"')
 SELECT EMPCODE,AMT_EE,PERIOD, CYCLE FROM P_HTRX WITH(NOLOCK),"
+ TempTable + @" T WHERE 
 P_HTRX.PERIOD BETWEEN @STARTPERIOD AND @ENDPERIOD AND P_HTRX.EMPCODE=T.EMP_NO AND P_HTRX.CYCLE IN ('E','M') 
 AND P_HTRX.PAYCODE IN ('BASIC','20','LEAVEAMT','14','BACK')
 DROP TABLE " + TempTable;

            var param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "STARTPERIOD",startPeriod},
                { dbconn.ParamSyntax + "ENDPERIOD",endPeriod}
            };
            try {
                dbconn.FillTable(sqlstr, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception e) {
                throw e;
            }
            return dt;
        }

        private string GetEtsPeakIncentiveCol() {
            return  @"PK1_WKD_HRS,PK1_WKD_AMT,PK1_FRI_HRS,PK1_FRI_AMT,PK1_SAT_HRS,PK1_SAT_AMT,PK1_SUN_HRS,PK1_SUN_AMT,PK1_EVE_HRS,PK1_EVE_AMT,PK1_PH1_AMT,PK1_PH1_HRS,PK1_PH2_AMT,PK1_PH2_HRS,PK1_PH3_AMT,PK1_PH3_HRS,PK2_WKD_HRS,PK2_WKD_AMT,PK2_FRI_HRS,PK2_FRI_AMT,PK2_SAT_HRS,PK2_SAT_AMT,PK2_SUN_HRS,PK2_SUN_AMT,PK2_EVE_HRS,PK2_EVE_AMT,PK2_PH1_AMT,PK2_PH1_HRS,PK2_PH2_AMT,PK2_PH2_HRS,PK2_PH3_AMT,PK2_PH3_HRS,PK3_WKD_HRS,PK3_WKD_AMT,PK3_FRI_HRS,PK3_FRI_AMT,PK3_SAT_HRS,PK3_SAT_AMT,PK3_SUN_HRS,PK3_SUN_AMT,PK3_EVE_HRS,PK3_EVE_AMT,PK3_PH1_AMT,PK3_PH1_HRS,PK3_PH2_AMT,PK3_PH2_HRS,PK3_PH3_AMT,PK3_PH3_HRS,PK4_WKD_HRS,PK4_WKD_AMT,PK4_FRI_HRS,PK4_FRI_AMT,PK4_SAT_HRS,PK4_SAT_AMT,PK4_SUN_HRS,PK4_SUN_AMT,PK4_EVE_HRS,PK4_EVE_AMT,PK4_PH1_AMT,PK4_PH1_HRS,PK4_PH2_AMT,PK4_PH2_HRS,PK4_PH3_AMT,PK4_PH3_HRS,PK5_WKD_HRS,PK5_WKD_AMT,PK5_FRI_HRS,PK5_FRI_AMT,PK5_SAT_HRS,PK5_SAT_AMT,PK5_SUN_HRS,PK5_SUN_AMT,PK5_EVE_HRS,PK5_EVE_AMT,PK5_PH1_AMT,PK5_PH1_HRS,PK5_PH2_AMT,PK5_PH2_HRS,PK5_PH3_AMT,PK5_PH3_HRS,PK6_WKD_HRS,PK6_WKD_AMT,PK6_FRI_HRS,PK6_FRI_AMT,PK6_SAT_HRS,PK6_SAT_AMT,PK6_SUN_HRS,PK6_SUN_AMT,PK6_EVE_HRS,PK6_EVE_AMT,PK6_PH1_AMT,PK6_PH1_HRS,PK6_PH2_AMT,PK6_PH2_HRS,PK6_PH3_AMT,PK6_PH3_HRS,PK7_WKD_HRS,PK7_WKD_AMT,PK7_FRI_HRS,PK7_FRI_AMT,PK7_SAT_HRS,PK7_SAT_AMT,PK7_SUN_HRS,PK7_SUN_AMT,PK7_EVE_HRS,PK7_EVE_AMT,PK7_PH1_AMT,PK7_PH1_HRS,PK7_PH2_AMT,PK7_PH2_HRS,PK7_PH3_AMT,PK7_PH3_HRS";
        }

        public DataTable GetTmsTrxOrTmsTrxJobForWorkingHourReport(string tablename, string EmpCodeAll, string startDate, string endDate, string TempTable, DbConnect dbconn) {
            var dt = new DataTable();
            var sqlstr = @" IF OBJECT_ID('tempdb.." + TempTable + @"') IS NOT NULL 
 DROP TABLE " + TempTable;
            sqlstr += @"
 SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE " +
 @" EMP_NO IN ('" + EmpCodeAll + @"')
 SELECT T.EMP_NO,CONVERT(varchar,[DATE],103) AS [DATE], " + (tablename == "TMS_TRANS" ? @"
 WDAY" : "(SELECT LEFT(DATENAME(dw, [DATE]), 3)) WDAY") + @" ,ISNULL(NM_HRS,0) NOR_HR,ISNULL(OT15,0) OT15,ISNULL(PH_HRS1,0) PH_HRS1, 
 ISNULL(PH_DAY1,0)PH_DAY1,PH_IND,ISNULL(DP_HRS1,0) DP_HRS1,ISNULL(DP_DAY1,0) [DP_DAY1],ISNULL(DP_DAY2,0) [DP_DAY2],DP_IND, SUB1_AMT, SUB2_AMT," + (tablename == "TMS_TRANS" ? @"
 SHIFT [LON_STORE]," : "JOB_NO [LON_STORE],") + (tablename == "TMS_TRANS" ? @"
 'P' [LON_IDN]," : " '' [LON_IDN],") + GetEtsPeakIncentiveCol() + @"
 FROM " + tablename + @" T," + TempTable + @" E
 WHERE T.EMP_NO=E.EMP_NO AND [DATE] BETWEEN CONVERT(DATETIME,@STARTDATE,103) AND CONVERT(DATETIME,@ENDDATE,103)"
 + (tablename == "TMS_TRANS" ? @"
 AND TIMEIN IS NULL AND [TIMEOUT] IS NULL" : "") + @"
 GROUP BY T.EMP_NO," + (tablename == "TMS_TRANS" ? "SHIFT" : "JOB_NO") + @"
 ,[DATE]," + (tablename == "TMS_TRANS" ? @"
 WDAY," : "") + "NM_HRS,OT15,PH_HRS1,PH_DAY1,DP_HRS1,DP_DAY1,DP_DAY2,PH_IND,DP_IND, SUB1_AMT, SUB2_AMT, " + GetEtsPeakIncentiveCol() +
 @"
 DROP TABLE " + TempTable;

            var param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "STARTDATE",startDate},
                { dbconn.ParamSyntax + "ENDDATE",endDate}
            };
            try {
                dbconn.FillTable(sqlstr, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception e) {
                throw e;
            }
            return dt;
        }

        public DataTable GetRecurrentForWorkingHourReport(ReportUtility reportUtil, string TempTable, string EmpCodeAll, Query query, DbConnect dbconn) {
            var Cycle = reportUtil.Cycle;
            var PeriodFrom = reportUtil.PeriodFrom;
            var PeriodTo = reportUtil.PeriodTo;
            var dt = new DataTable();
            var sqlstr = @" IF OBJECT_ID('tempdb.." + TempTable + @"') IS NOT NULL 
 DROP TABLE " + TempTable;
            sqlstr += @"
 SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE " +
                @" EMP_NO IN ('" + EmpCodeAll + @"')
 ;WITH CTE AS (
 SELECT EA.EMP_NO, A.[DESC], EA.ALLOW_CODE, STARTDATE 'STARTDATE',EFFDATE 'EFFDATE', ENDDATE 'ENDDATE',ISNULL(EA.AMT, '0')'AMT',
 CASE(IS_PAY_MONTHLY) WHEN 'F' THEN 'MID' WHEN 'T' THEN 'END' WHEN 'W' THEN 'SEMI' ELSE NULL END 'CYCLE' 
 FROM EMP_ALW EA LEFT JOIN ALLOWNCE A ON YEAR = @PERIODTO AND A.ALLOW_CODE = EA.ALLOW_CODE
 WHERE EA.ALLOW_CODE IS NOT NULL "
 + " AND " + ((Cycle == "E" || Cycle == "F") ? @"
 (STARTDATE <= DATEADD(d, -1, DATEADD(m, DATEDIFF(m, 0, convert(datetime, @PERIODFROM + '01' , 103)) + 1, 0)) OR STARTDATE IS NULL) AND" : @"
 (STARTDATE <=convert(datetime,@PERIODFROM +'15',103) OR STARTDATE IS NULL) AND") +
                @"
 (ENDDATE >= convert(datetime, @PERIODFROM + '01', 103) OR ENDDATE IS NULL)  AND 
 IS_PAY_MONTHLY IN(" + (Cycle == "E" ? "'T','W'" : (Cycle == "M" ? "'F','W'" : "'F','W','T'")) + @")
 )
 SELECT CTE.EMP_NO, CTE.[DESC], CTE.ALLOW_CODE, CTE.STARTDATE, CTE.EFFDATE, CTE.ENDDATE, CTE.AMT, CTE.CYCLE FROM " + TempTable + @" E 
 LEFT JOIN CTE ON E.EMP_NO=CTE.EMP_NO WHERE CTE.EMP_NO <> ''''";

            var param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PERIODFROM",PeriodFrom},
                { dbconn.ParamSyntax + "PERIODTO",PeriodTo}
            };
            try {
                dbconn.FillTable(sqlstr, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception e) {
                throw e;
            }
            return dt;
        }

        public DataTable GetLeaveAmount(ReportUtility reportUtil, Query query, DbConnect dbconn) {
            var dt = new DataTable();
            var param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PERIOD",reportUtil.PERIODFROMTO},
                { dbconn.ParamSyntax + "XQuery",query.XQuery.ToString().Trim()},
                { dbconn.ParamSyntax + "DATEFROM",reportUtil.startDate.ToString("yyyyMMdd")},
                { dbconn.ParamSyntax + "DATETO",reportUtil.endDate.ToString("yyyyMMdd")}
            };

            try {
                dbconn.ExecuteStoredProcedure("SP_Get_LeaveAmount", dt, param);
            } catch (Exception e) {
                throw e;
            }
            return dt;
        }

        public DataTable GetPhEncashmentAndLocationAllowanceAmount(string TempTable, string EmpCodeAll, string period, string cycle, DbConnect dbconn) {
            var dt = new DataTable();
            var sqlstr = @" IF OBJECT_ID('tempdb.." + TempTable + @"') IS NOT NULL 
 DROP TABLE " + TempTable;
            sqlstr += @"
 SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE " +
 @" EMP_NO IN ('" + EmpCodeAll + @"')
 ;WITH CTE AS( 
 SELECT P_HTRX.EMPCODE, P_HTRX.PAYCODE, P_HTRX.AMT_EE FROM P_HTRX, " + TempTable + @" E
 WHERE P_HTRX.EMPCODE = E.EMP_NO AND P_HTRX.PAYCODE IN('PH_ENCAS_NFT', 'LOC_SUB_NFT') AND P_HTRX.PERIOD = @PERIOD AND P_HTRX.CYCLE = @CYCLE
 )
 SELECT SUM(AMT_EE) AS AMT, EMPCODE, PAYCODE FROM CTE
 GROUP BY EMPCODE, PAYCODE
 DROP TABLE " + TempTable;
            var param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "PERIOD",period},
                { dbconn.ParamSyntax + "CYCLE",cycle}
            };
            try {
                dbconn.FillTable(sqlstr, dbconn.dbTrans, dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception e) {
                throw e;
            }
            return dt;
        }

        public DataTable GetDepTableForWorkingHourReport(DbConnect dbconn) {
            var dt = new DataTable();
            string sqlstr = "SELECT CATEGORY, CODE, MAPCODE, N2CLAIM, [DESC] \r\n";
            sqlstr += " FROM CODE WITH(NOLOCK) \r\n";
            sqlstr += " WHERE CATEGORY ='DEP'";
            try {
                dbconn.FillTable(sqlstr, dbconn.dbTrans, ref dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            } catch (Exception e) {
                throw e;
            } finally {
            }
            return dt;
        }

        public DataTable dtApiEmployee(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Period", Period);
            string sqlstr = @"SELECT RTRIM(EMPLOYEE.EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,HIRED_DATE,TERMINATION_DATE,RTRIM(EMPSERV.COMPANY)COMPANY,RTRIM(EMPSERV.COST_CENTRE)COST_CENTRE,
RTRIM(EMPSERV.CATEGORY)CATEGORY,RTRIM(EMPSERV.OCCUPATION)OCCUPATION,RTRIM(EMPSERV.SECTION)SECTION,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'CAT' AND CODE = EMPSERV.CATEGORY)CAT_NAME,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'OCU' AND CODE = EMPSERV.OCCUPATION)OCU_NAME,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMPSERV.COST_CENTRE)COS_NAME,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'COM' AND CODE = EMPSERV.COMPANY)COM_NAME,
(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'SEC' AND CODE = EMPSERV.SECTION)SEC_NAME
FROM EMPLOYEE,EMPSERV
WHERE
EMPLOYEE.EMP_NO=EMPSERV.EMP_NO
AND EMPSERV.PERIOD = @Period";

            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;

            return dt;
        }

        public DataTable dtApiPhtrxAllowance(string Period, DbConnect db) {

            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = "SELECT EMPCODE as EMP_NO,PERIOD,CYCLE,AMT_EE,AMT_ER,FREQUENCY, RATE, PAYCODE FROM P_HTRX WHERE PERIOD = @Period AND TRANSTYPE = 'ALLOW'";

            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;

            return dt;
        }

        public DataTable dtApiPhtrxOverTime(string Period, DbConnect db) {

            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = @"SELECT PAYCODE, EMPCODE EMP_NO,AMT_EE,FREQUENCY,RATE,IS_FUND AS CPFTYPE,PERIOD, CYCLE  FROM P_HTRX,PPARA_OT
 WHERE PERIOD = @Period
 AND TRANSTYPE = 'OVERTIME'
 AND PPARA_OT.OT_DESC = PAYCODE AND PPARA_OT.PROFILECODE = 'DEFAULT'
 AND AMT_EE <> 0";
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;

            return dt;
        }

        public DataTable dtApiPhtrxRestDay(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = @"SELECT PAYCODE,PPARA_RD.RD_DESC AS PAYCODEDESC,  EMPCODE EMP_NO,AMT_EE,FREQUENCY,RATE,RESTDAY_FUND AS CPFTYPE,PERIOD,CYCLE FROM P_HTRX,PPARA_RD 
 WHERE PERIOD =  @Period 
 AND TRANSTYPE = 'RESTDAY' 
 AND PPARA_RD.RESTDAY_TYPE = PAYCODE AND PPARA_RD.PROFILECODE = 'DEFAULT' 
 AND AMT_EE <> 0 ";
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;

            return dt;
        }

        public DataTable dtApiPhtrxNplAbsent(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = @"SELECT PAYCODE, EMPCODE EMP_NO, AMT_EE, FREQUENCY, RATE, PPARA_LV.IS_FUND AS CPFTYPE,PERIOD,CYCLE FROM P_HTRX,PPARA_LV 
 WHERE PERIOD = @Period 
 AND TRANSTYPE IN('NPL_DAY', 'NPL_HOUR', 'ABSENT') 
 AND P_HTRX.PAYCODE = PPARA_LV.NPLCODE AND PPARA_LV.PROFILECODE = 'DEFAULT' 
 AND AMT_EE <> 0";
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;

            return dt;
        }

        public DataTable dtApiPhtrxShift(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = @"SELECT PAYCODE,EMPCODE EMP_NO,AMT_EE,FREQUENCY,P_HTRX.RATE,PPARA_SF.IS_FUND AS CPFTYPE,PERIOD, CYCLE FROM P_HTRX,PPARA_SF 
 WHERE PERIOD = @Period
 AND TRANSTYPE = 'SHIFT'
 AND PPARA_SF.SHIFT_DESC = PAYCODE AND PPARA_SF.PROFILECODE = 'DEFAULT'
 AND AMT_EE <> 0";
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;

            return dt;
        }

        public DataTable dtApiPhtrxWages(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = @"SELECT EMPCODE as EMP_NO,PERIOD,CYCLE,AMT_EE,AMT_ER,FREQUENCY, PAYCODE FROM P_HTRX WHERE  PERIOD = @Period AND TRANSTYPE = 'WAGES' 
 AND PAYCODE IN('BASIC', 'NETT_WAGE', 'OTAMT', 'CPFEMP', 'SDF', 'FWL', 'ANLV_BAL','GROSS_WAGE') ";
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;
            return dt;
        }

        public DataTable dtApiBankTrax(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = @"SELECT EMP_NO, PERIOD, CYCLE, BANK_AC_NO, TRAN_AMT, BANK_AC_NO,BANK_ID FROM BANKTRX WHERE PERIOD = @Period 
 AND TRAN_AMT <> 0 ";
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;
            return dt;
        }

        public DataTable dtApiYtdEmpl(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Period", Period);

            string sqlstr = "SELECT EMP_CODE as EMP_NO, PERIOD, CYCLE, AWCPFEMPER, OWCPFEMPER, AWCPFEMPEE, OWCPFEMPEE FROM YTDEMPL WHERE  PERIOD = @Period";
            // The session company's employees, unless the session is of company ALL.
            if (PayrollSession.sCompanyCode.ToUpper() != "ALL")
            {
                param.Add("Company", PayrollSession.sCompanyCode);
                sqlstr += " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE COMPANYCODE = @Company)";
            }
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;
            return dt;
        }

        public DataTable dtApiAllownace(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("Year", Period.Substring(0, 4));
            string sqlstr = "SELECT ALLOW_CODE,IS_FUND,[DESC] FROM ALLOWNCE WHERE [YEAR] = @Year";
            DataTable dt = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dt, param)) ErrMsg = db.ErrMsg;
            return dt;
        }

        public DataSet ApiGetPayHistoryData(string Period, DbConnect db) {
            var param = new Dictionary<string, object>();
            param.Add("PERIOD", Period);

            string sqlstr = "SELECT *,0 TOTALCOUNT FROM API_PAYHIS_HEADER WHERE PERIOD=@PERIOD";

            DataTable dtHeader = new DataTable();
            if (!db.FillTable(sqlstr, false, ref dtHeader, param)) ErrMsg = db.ErrMsg;

            DataTable dtDetails = new DataTable();
            if (dtHeader != null && dtHeader.Rows.Count > 0) {
                param = new Dictionary<string, object>();
                param.Add("JSONID", Convert.ToInt32(dtHeader.Rows[0]["ID"]));
                sqlstr = @"SELECT RTRIM(EMPLOYEE.EMP_NO)EMP_NO,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME, 
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMPLOYEE.DEPARTMENT_CODE)DEPARTMENT,CYCLE 
   FROM API_PAYHIS_DETAIL,EMPLOYEE 
   WHERE API_PAYHIS_DETAIL.JSON_ID = @JSONID AND 
 EMPLOYEE.EMP_NO = API_PAYHIS_DETAIL.EMP_NO";

                if (!db.FillTable(sqlstr, false, ref dtDetails, param)) ErrMsg = db.ErrMsg;

                if (dtDetails != null && dtDetails.Rows.Count > 0)
                    dtHeader.Rows[0]["TOTALCOUNT"] = dtDetails.AsEnumerable().GroupBy(p => p.Field<object>("EMP_NO")).ToDataTable("Result").Rows.Count;
                else
                    dtHeader.Rows[0]["TOTALCOUNT"] = 0;
            }

            var ds = new DataSet();
            ds.Tables.Add(dtHeader);
            ds.Tables.Add(dtDetails);
            return ds;
        }

        public DataTable ApiGetPayHistoryJsonData(string Period, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("PERIOD", Period);

            string sql = @"SELECT * FROM API_PAYHIS_HEADER WHERE PERIOD=@PERIOD";
            DataTable dt = new DataTable();
            if (!db.FillTable(sql, false, ref dt, parms))
                this.ErrMsg = db.ErrMsg;
            return dt;
        }

        public string GetApiKey(string ClientId, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();
            try
            {
                string ApiKey = string.Empty;

                string sql = "SELECT ApiKey FROM WEBAPIKEY WHERE ClientId = @ClientId AND IsActive = 1;";

                // Parameter names and the SQL placeholder both take db.ParamSyntax, so they match
                // whatever prefix the connection uses.
                parms = new Dictionary<string, object>() { { db.ParamSyntax + "ClientId", ClientId } };
                sql = sql.Replace("@", db.ParamSyntax);

                DataTable dt = new DataTable();

                db.FillTable(sql, false, ref dt, parms);

                // Errors are read from db.ErrMsg and not from FillTable's return value, so a stale
                // message from an earlier call also throws here.
                if (!string.IsNullOrEmpty(db.ErrMsg.Trim()))
                {
                    throw new Exception(db.ErrMsg.Trim());
                }

                // Returns an empty string when there is no active key for the client. The first
                // row wins if several are active.
                if (dt.Rows.Count > 0)
                    ApiKey = dt.Rows[0].Field<string>("ApiKey").ToString();

                return ApiKey;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parms = null;
            }
        }

        public DataTable ApiGetPayLog(int JsonID, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("JSON_ID", JsonID);

            string sql = @"SELECT API_PAYHISTORY_LOG.ID,API_SEND_DATE,API_STATUS, API_RETURN_MESSAGE, STATUS_CODE,API_PAYHIS_HEADER.[USER_ID]
 FROM API_PAYHISTORY_LOG, API_PAYHIS_HEADER 
 WHERE API_PAYHISTORY_LOG.JSON_ID = API_PAYHIS_HEADER.ID AND API_PAYHIS_HEADER.ID =@JSON_ID";
            DataTable dt = new DataTable();
            if (!db.FillTable(sql, false, ref dt, parms))
                this.ErrMsg = db.ErrMsg;
            return dt;
        }

        public void ApiInsertPayHistoryDetail(string EmpNo, string Cycle, int Jid, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("EMP_NO", EmpNo);
            parms.Add("CYCLE", Cycle);
            parms.Add("JSON_ID", Jid);

            string sql = "INSERT INTO API_PAYHIS_DETAIL(EMP_NO,CYCLE,JSON_ID)VALUES(@EMP_NO,@CYCLE,@JSON_ID)";

            if (!db.ExecuteNonQuery(sql, false, parms))
                this.ErrMsg = db.ErrMsg;
        }

        public void ApiInsertPayHistoryHeader(string UserID, string JsonData, string Period, ref int Jid, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("USERID", UserID);
            parms.Add("JSONDATA", JsonData);
            parms.Add("PERIOD", Period);
            parms.Add("LASTUPDATEDATE", DateTime.Now);

            // Only one header is kept per period. Any earlier header for that period is deleted
            // before the new insert, even if the delete fails; the error is only recorded.
            string sql = "DELETE FROM API_PAYHIS_HEADER WHERE PERIOD=@PERIOD";


            if (!db.ExecuteNonQuery(sql, false, parms))
                this.ErrMsg = db.ErrMsg;

            // SCOPE_IDENTITY returns the new header ID through Jid, which detail and log rows use
            // as JSON_ID.
            sql = "INSERT INTO API_PAYHIS_HEADER(USER_ID,JSON_DATA,PERIOD,LAST_UPDATE)VALUES(@USERID,@JSONDATA,@PERIOD,@LASTUPDATEDATE) Select SCOPE_IDENTITY();";
            if (!db.ExecuteScalar(sql, false, ref Jid, parms))
                this.ErrMsg = db.ErrMsg;
        }

        public bool ApiInsertLog(int JsonID, string ApiStatus, string ApiReturnMessage, string StatusCode, DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add("API_SEND_DATE", DateTime.Now);
            parms.Add("API_STATUS", ApiStatus);
            parms.Add("API_RETURN_MESSAGE", ApiReturnMessage);
            parms.Add("STATUS_CODE", StatusCode);
            parms.Add("JSON_ID", JsonID);

            string sql = @"INSERT INTO API_PAYHISTORY_LOG(API_SEND_DATE,API_STATUS,API_RETURN_MESSAGE,STATUS_CODE,JSON_ID) VALUES(@API_SEND_DATE,@API_STATUS,@API_RETURN_MESSAGE,@STATUS_CODE,@JSON_ID)";

            if (!db.ExecuteNonQuery(sql, false, parms))
            {
                this.ErrMsg = db.ErrMsg;
                return false;
            }
            return true;

        }

        public string GetPayHistoryApiMessage(int ID, DbConnect db)
        {
            string ApiMessage = string.Empty;
            Dictionary<string, object> parms = new Dictionary<string, object>() { { "ID", ID } };

            string sql = "SELECT API_RETURN_MESSAGE FROM API_PAYHISTORY_LOG WHERE ID=@ID";


            if (!db.ExecuteScalar(sql, false, ref ApiMessage, parms))
            {
                this.ErrMsg = db.ErrMsg;
                return "";
            }
            return ApiMessage;
        }

        public void ProcessSalary(string Period, DataTable dtMain, DataTable dtAllow, DataTable dtSalaryAllow, DataTable dtSalaryWages, DataRow ytdDataRow, DataTable dtSalaryBank, DataTable dtNpl, DataTable dtRD, DataTable dtOT, ref DataRow drFinal, DbConnect db)
        {
            ProcessPHtrxTable(dtMain, dtAllow, dtSalaryAllow, dtSalaryWages, ytdDataRow, dtSalaryBank, dtNpl, dtRD, dtOT, ref drFinal);
        }


        /// <summary>
        /// Fills drFinal for the single employee, period and cycle given by row. Each source table
        /// is filtered on the same three keys. A null or empty table simply adds nothing.
        /// </summary>
        private void ProcessPHtrxTable(DataTable Main, DataTable dtAllow, DataTable dtSalaryAllow, DataTable dtSalaryWages, DataRow row, DataTable dtSalaryBank, DataTable dtNpl, DataTable dtRD, DataTable dtOT, ref DataRow drFinal)
        {
            string TP = "";

            try
            {
                string Emp_No = row["EMP_NO"].ToString();
                string Period = row["PERIOD"].ToString();
                string Cycle = row["CYCLE"].ToString();

                DataRow[] rows = null;
                DataRow[] rowsWages = null;
                DataRow[] rowsBank = null;
                DataRow[] rowsNPl = null;
                DataRow[] rowsRd = null;
                DataRow[] rowsOt = null;

                if (dtSalaryAllow != null && dtSalaryAllow.Rows.Count > 0)
                    rows = dtSalaryAllow.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtSalaryWages != null && dtSalaryWages.Rows.Count > 0)
                    rowsWages = dtSalaryWages.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtSalaryBank != null && dtSalaryBank.Rows.Count > 0)
                    rowsBank = dtSalaryBank.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtNpl != null && dtNpl.Rows.Count > 0)
                    rowsNPl = dtNpl.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtRD != null && dtRD.Rows.Count > 0)
                    rowsRd = dtRD.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                if (dtOT != null && dtOT.Rows.Count > 0)
                    rowsOt = dtOT.Select(@"EMP_NO='" + Emp_No + "' AND PERIOD='" + Period + "' AND CYCLE='" + Cycle + "'");

                drFinal["EMP_NO"] = Emp_No;
                drFinal["PERIOD"] = Period;
                drFinal["CYCLE"] = Cycle;
                decimal dAlw_CPF = 0;
                decimal dDed_CPF = 0;
                decimal dAlw_nCPF = 0;
                decimal dDed_nCPF = 0;
                decimal FixedOT = 0;
                decimal NSP = 0;
                decimal dLevy = 0;

                DataRow[] foundRows;
                if (rows != null && rows.Length > 0)
                {
                    DataTable dt1 = rows.CopyToDataTable<DataRow>();
                    foreach (DataRow pr in dt1.Rows)
                    {
                        string cpfType = string.Empty;
                        // FIXEDOT1.5 and NSP amounts are collected into their own totals and never
                        // reach the CPF or non-CPF sums, even if they have an allowance entry.
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "FIXEDOT1.5"))
                        {
                            FixedOT = FixedOT + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                        else if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "NSP"))
                        {
                            NSP = NSP + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                        else
                        {
                            foundRows = dtAllow.Select(@"ALLOW_CODE='" + pr["PAYCODE"].ToString().Trim() + "'");
                            if (foundRows != null && foundRows.Length > 0)
                            {
                                cpfType = foundRows[0]["IS_FUND"].ToString().Trim();

                                // IS_FUND "N" counts as non-CPF, while "O" and "A" count as CPF.
                                // Positive amounts are allowances, and zero or negative amounts go
                                // to the deduction sum. For example, +100 and -30 of type O give
                                // ALW_CPF 100 and DED_CPF -30.
                                if (cpfType != string.Empty && cpfType == "N")
                                {
                                    if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                        dAlw_nCPF = dAlw_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                                    else
                                        dDed_nCPF = dDed_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                                }
                                if (cpfType != string.Empty && (cpfType == "O" || cpfType == "A"))
                                {
                                    if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                        dAlw_CPF = dAlw_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                                    else
                                        dDed_CPF = dDed_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                                }
                                // By operator precedence, the negative-amount test applies only to
                                // CDAC. SINDA, EUCF, MOSQ and COMC are added to dLevy at any sign.
                                // This only happens for codes found in dtAllow, and dLevy is not
                                // written to drFinal.
                                if ((Convert.ToDecimal(pr["AMT_EE"]) < 0 && pr["PAYCODE"].ToString().Trim() == "CDAC") || pr["PAYCODE"].ToString().Trim() == "SINDA" || pr["PAYCODE"].ToString().Trim() == "EUCF" || pr["PAYCODE"].ToString().Trim() == "MOSQ" || pr["PAYCODE"].ToString().Trim() == "COMC")
                                    dLevy = dLevy + Convert.ToDecimal(pr["AMT_EE"]);
                            }
                        }
                    }
                }
                if (rowsNPl != null && rowsNPl.Length > 0)
                {
                    DataTable dt1 = rowsNPl.CopyToDataTable<DataRow>();
                    foreach (DataRow pr in dt1.Rows)
                    {
                        if (pr["CPFTYPE"].ToString().Trim() == "N")
                        {
                            if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                dAlw_nCPF = dAlw_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                            else
                                dDed_nCPF = dDed_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                        if (pr["CPFTYPE"].ToString().Trim() == "A" || pr["CPFTYPE"].ToString().Trim() == "O")
                        {
                            if (Convert.ToDecimal(pr["AMT_EE"]) > 0)
                                dAlw_CPF = dAlw_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                            else if (pr["CPFTYPE"].ToString().Trim() == "A" && Convert.ToDecimal(pr["AMT_EE"]) < 0)
                                dDed_nCPF = dDed_nCPF + Convert.ToDecimal(pr["AMT_EE"]);
                            else
                                dDed_CPF = dDed_CPF + Convert.ToDecimal(pr["AMT_EE"]);
                        }
                    }
                }
                drFinal["ALW_CPF"] = dAlw_CPF;
                drFinal["DED_CPF"] = dDed_CPF;
                drFinal["ALW_NCPF"] = dAlw_nCPF;
                drFinal["DED_NCPF"] = dDed_nCPF;
                drFinal["FIXEDOT1_5"] = FixedOT;
                drFinal["NSP"] = NSP;
                if (rowsWages != null && rowsWages.Length > 0)
                {
                    DataTable dt1 = rowsWages.CopyToDataTable<DataRow>();
                    foreach (DataRow pr in dt1.Rows)
                    {
                        TP = pr["EMP_NO"].ToString().Trim() + " - " + pr["PAYCODE"].ToString().Trim() + " - Amount " + pr["AMT_EE"].ToString().Trim();
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "BASIC"))
                        {
                            drFinal["BASICSALARY"] = pr["AMT_EE"];
                            drFinal["WORK_DAY"] = pr["FREQUENCY"];
                        }
                        // Several wage paycodes can match in one row pass. Each matching row
                        // overwrites the drFinal column, so the last matching row per paycode
                        // wins.
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString().Trim(), "NETT_WAGE"))
                        {
                            drFinal["NETPAY"] = pr["AMT_EE"];
                            // NEG_AMT holds the net pay only when it is negative, and 0 otherwise.
                            if (Convert.ToDecimal(pr["AMT_EE"]) < 0)
                                drFinal["NEG_AMT"] = pr["AMT_EE"];
                            else
                                drFinal["NEG_AMT"] = 0;
                        }
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "OTAMT"))
                            drFinal["OT_AMT"] = pr["AMT_EE"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "CPFEMP"))
                            drFinal["CPFEE"] = pr["AMT_EE"];
                        // CPFEMP supplies both contributions: AMT_EE as the employee share and
                        // AMT_ER as the employer share.
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "CPFEMP"))
                            drFinal["CPFER"] = pr["AMT_ER"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "SDF"))
                            drFinal["SDF"] = pr["AMT_ER"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "FWL"))
                            drFinal["FAW"] = pr["AMT_EE"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "ANLV_BAL"))
                            drFinal["MSO"] = pr["AMT_EE"];
                        if (pr != null && this.IsPayCodeFound(pr["PAYCODE"].ToString(), "GROSS_WAGE"))
                            drFinal["GROSS"] = pr["AMT_EE"];
                    }

                }
                if (rowsRd != null && rowsRd.Length > 0)
                {
                    DataTable dt1 = rowsRd.CopyToDataTable<DataRow>();
                    // RD amounts are added on top of OTAMT. When no OTAMT wage row was set,
                    // a DBNull drFinal["OT_AMT"] counts as 0.
                    decimal Amt = drFinal["OT_AMT"] == System.DBNull.Value ? 0 : Convert.ToDecimal(drFinal["OT_AMT"]); ;
                    decimal RdAmt = 0;
                    foreach (DataRow pr in dt1.Rows)
                    {
                        RdAmt = RdAmt + Convert.ToDecimal(pr["AMT_EE"]);
                    }
                    drFinal["OT_AMT"] = RdAmt + Amt;
                }

                if (rowsBank != null && rowsBank.Length > 0)
                {
                    DataTable dt1 = rowsBank.CopyToDataTable<DataRow>();
                    decimal CashAmt = 0;
                    decimal ChqAmt = 0;
                    decimal BankAmt = 0;
                    foreach (DataRow pr in dt1.Rows)
                    {
                        // CASH and CHEQ are matched on BANK_ID without regard to case. Any other
                        // row counts as bank only when its account number is longer than 4
                        // characters. Shorter ones are dropped from all three totals.
                        if (pr != null && this.IsPayCodeFound(pr["BANK_ID"].ToString(), "CASH"))
                            CashAmt = CashAmt + Convert.ToDecimal(pr["TRAN_AMT"]);
                        else if (pr != null && this.IsPayCodeFound(pr["BANK_ID"].ToString(), "CHEQ"))
                            ChqAmt = ChqAmt + Convert.ToDecimal(pr["TRAN_AMT"]);
                        else if (pr != null && this.IsLenght(pr["BANK_AC_NO"].ToString(), 4))
                            BankAmt = BankAmt + Convert.ToDecimal(pr["TRAN_AMT"]);
                    }
                    drFinal["CASH_AMT"] = CashAmt;
                    drFinal["CHEQ_AMT"] = ChqAmt;
                    drFinal["BNK_AMT"] = BankAmt;
                }

                drFinal["AWCPFEMPER"] = row["AWCPFEMPER"];
                drFinal["OWCPFEMPER"] = row["OWCPFEMPER"];
                drFinal["AWCPFEMPEE"] = row["AWCPFEMPEE"];
                drFinal["OWCPFEMPEE"] = row["OWCPFEMPEE"];

                // Defaults of 0 are needed before the arithmetic below, because Convert.ToDecimal
                // throws on DBNull.
                if (drFinal["CPFEE"] == System.DBNull.Value)
                    drFinal["CPFEE"] = 0;
                if (drFinal["CPFER"] == System.DBNull.Value)
                    drFinal["CPFER"] = 0;
                if (drFinal["BASICSALARY"] == System.DBNull.Value)
                    drFinal["BASICSALARY"] = 0;
                if (drFinal["FIXEDOT1_5"] == System.DBNull.Value)
                    drFinal["FIXEDOT1_5"] = 0;



                // CPFEE is stored negative, as a deduction, so the sign is flipped before the
                // employer share is added. For example, CPFEE -200 and CPFER 340 give TOTALCPF
                // 540.
                drFinal["TOTALCPF"] = Convert.ToDecimal(drFinal["CPFEE"]) * -1 + Convert.ToDecimal(drFinal["CPFER"]);
                // BASIC equals basic salary plus fixed 1.5 overtime. For example, 3000 + 150 gives
                // 3150.
                drFinal["BASIC"] = Convert.ToDecimal(drFinal["BASICSALARY"]) + Convert.ToDecimal(drFinal["FIXEDOT1_5"]);
            }
            catch (Exception ex)
            {
                // TP names the last wage row read, as employee, paycode and amount, so a failure
                // can be traced. It stays empty if the error occurs before the wages loop.
                throw new Exception(TP + "\r\n" + ex.Message);
            }

        }

        /// <summary>
        /// Compares trimmed paycode to code ignoring case. A null paycode is never a match.
        /// </summary>
        private bool IsPayCodeFound(string Paycode, string code)
        {
            if (Paycode == null)
            {
                return false;
            }
            else if (code.Equals(Paycode.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the length is strictly greater than the limit, so exactly 4
        /// characters gives false.
        /// </summary>
        private bool IsLenght(string Value, int ValidateLenght)
        {
            if (Value == null)
            {
                return false;
            }
            else if (Value.Length > ValidateLenght)
            {
                return true;
            }
            return false;
        }

        public bool InsertApiTotalSalary(string company,string department, 
            double freq, double totalSalary,
            string period, string timestamp,
            DbConnect db)
        {
            Dictionary<string, object> parms = new Dictionary<string, object>() { { db.ParamSyntax + "COMPANY", company }, { db.ParamSyntax + "FREQ", freq }, { db.ParamSyntax + "TOTAL_SALARY", totalSalary }, { db.ParamSyntax + "PERIOD", period }, { db.ParamSyntax + "DEPARTMENT", department }, { db.ParamSyntax + "TIMESTAMP", timestamp } };

            string sql = "INSERT INTO API_TOTAL_SALARY(COMPANY,DEPARTMENT,FREQ,TOTAL_SALARY,PERIOD,TIMESTAMP)" +
                "VALUES(@COMPANY,@DEPARTMENT,@FREQ,@TOTAL_SALARY,@PERIOD,@TIMESTAMP)";

            if (!db.ExecuteNonQuery(sql, false, parms))
            {
                this.ErrMsg = db.ErrMsg;
                return false;
            }
            return true;
        }

        public DataSet LoadApiTotalSalaryByPeriod(string period, string departmentList,DbConnect db)
        {
            // A null list becomes one empty department. Each comma-separated entry gets its own
            // parameter, with single quotes and spaces trimmed. For example, "'A', 'B'" binds A
            // and B as @DEPARTMENT0 and @DEPARTMENT1.
            string[] departments = (departmentList ?? string.Empty).Split(',');
            List<string> departmentParams = new List<string>();
            for (int i = 0; i < departments.Length; i++)
                departmentParams.Add("@DEPARTMENT" + i);

            string sql = "SELECT * FROM API_TOTAL_SALARY WHERE PERIOD=@PERIOD AND DEPARTMENT IN (" + string.Join(",", departmentParams) + ")";

            // The replacement runs after the IN list is built, so every generated placeholder also
            // takes the provider prefix.
            sql = sql.Replace("@", db.ParamSyntax);

            Dictionary<string, object> parms = new Dictionary<string, object>() { { db.ParamSyntax + "PERIOD", period } };
            for (int i = 0; i < departments.Length; i++)
                parms.Add(db.ParamSyntax + "DEPARTMENT" + i, departments[i].Trim().Trim('\''));

            DataTable dt = new DataTable();
            if (!db.FillTable(sql, false, ref dt, parms))
                this.ErrMsg = db.ErrMsg;

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);

            return ds;            
        }

        /// <summary>
        /// Fills sTableName in DbConn.dbDataSet from TotalSalaryReport and then appends a "Grand
        /// Total" row per employee and cost centre. Throws when the procedure fails or returns no
        /// rows.
        /// </summary>
        public bool openTotalSalary(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sPeriod)
        {
            // Both values are read from the session token, so this needs a live HTTP request with
            // "EPayrollToken" already stored in the session.
            string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // "Y" keeps only rows with an empty EMP_NO. "Q" removes employees matched by the
            // WQUERY filter. "N" adds no filter. Any other value is passed to the procedure as it
            // is.
            if (SIsWageHIde == "Y")
                SIsWageHIde = " and EMPLOYEE.EMP_NO='' ";
            else if (SIsWageHIde == "Q")
                SIsWageHIde = " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            else if (SIsWageHIde == "N")
                SIsWageHIde = "";

            Dictionary<string, object> paralist = new Dictionary<string, object>();
            paralist.Add("@PERIOD", sPeriod);
            paralist.Add("@XQUERY", ReportEngine.XQuery());
            paralist.Add("@UQUERY", ReportEngine.UQuery());
            paralist.Add("@HIDEWAGE", SIsWageHIde);

            bool bOK = DbConn.ExecuteStoredProcedure("TotalSalaryReport", sTableName, paralist);
            DataTable dt = DbConn.dbDataSet.Tables[sTableName];

            // Fetch logic here -----------
            DataTable dtAllowance = new DataTable();
            // The year for the allowance lookup is the first four characters of the period, so
            // "202403" gives "2024". A period shorter than four characters throws here.
            string periodYear = sPeriod.ToString().Trim().Substring(0, 4);
            string queryCustomInd = "SELECT CUSTOMIZED_INDICATOR, ALLOW_CODE FROM ALLOWNCE WHERE YEAR = @Year AND CUSTOMIZED_INDICATOR IS NOT NULL AND CUSTOMIZED_INDICATOR <> ''";
            Dictionary<string, object> custIndParams = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "Year", periodYear }
            };
            // If this read fails, only ErrMsg is set and the report goes on with an empty
            // allowance table, so no sign rules are applied.
            bool bCustInd = DbConn.FillTable(queryCustomInd, DbConn.dbTrans, ref dtAllowance, custIndParams);
            if (!bCustInd)
                ErrMsg = DbConn.ErrMsg;

            // There is one running total per employee and cost centre. The first non-MANHOUR row
            // for a key sets its period and company. The department is taken again from each later
            // row.
            var manhourLookup = new Dictionary<(string emp, string cc), (string period, string company, double total, string dept)>();

            foreach (DataRow row in dt.Rows)
            {
                string emp = row["EMP_NO"].ToString().Trim();
                string period = row["PERIOD"].ToString().Trim();
                string company = row["COMPANY"].ToString().Trim();
                string cc = row["COST_CENTRE"].ToString().Trim();
                string dept = row["DEPARTMENT"].ToString().Trim();
                string payitem = row["PAYITEM"].ToString().Trim();
                double amount = row["AMOUNT"] != DBNull.Value ? Convert.ToDouble(row["AMOUNT"]) : 0;
                double newAmount = 0;

                // MANHOUR rows are left out of the grand totals and are not touched.
                if (payitem != "MANHOUR")
                {
                    var key = (emp, cc);
                    if (!manhourLookup.ContainsKey(key))
                        manhourLookup[key] = (period, company, 0, dept);

                    foreach (DataRow rowCustInd in dtAllowance.Rows)
                    {
                        string customInd = rowCustInd["CUSTOMIZED_INDICATOR"].ToString().Trim();
                        string allowCode = rowCustInd["ALLOW_CODE"].ToString().Trim();
                        // For an allowance code with a customised indicator, the amount is taken
                        // away from the total, flipping its sign, when it breaks the rule.
                        // Otherwise the total is left unchanged. With "P", a total of 200 and an
                        // amount of -50, the total becomes 250 and the row shows 50. With "N", a
                        // total of 200 and an amount of 30, the total becomes 170 and the row
                        // shows -30.
                        if (payitem == allowCode)
                        {
                            // if payitem / allowance code == match custom indicator
                            if (customInd == "P" && amount < 0) //if Plus + if amount < 0 minus amount
                                newAmount = manhourLookup[key].total - amount;
                            else if (customInd == "N" && amount > 0) // If Negative - if amount > 0 minus amount
                                newAmount = manhourLookup[key].total - amount;
                            else newAmount = manhourLookup[key].total;
                            // The row shown in the report is forced to the indicator's sign
                            // whatever sign it had from the procedure. Indicators other than "P"
                            // or "N" leave the row as it is.
                            if (customInd == "N") //if negative, lock all value as negative
                                row["AMOUNT"] = -Math.Abs(amount);
                            else if (customInd == "P") // if positive, lock all alue as positive
                                row["AMOUNT"] = Math.Abs(amount);
                        }
                        else
                        {
                            // For a row that does not match this allowance code, the amount is
                            // added to the key's current total.
                            newAmount = manhourLookup[key].total + amount; // get total and add with amount
                        }
                    }
                    // The period and company stay as first recorded, while the department is
                    // replaced with the current row's value.
                    manhourLookup[key] = (manhourLookup[key].period, manhourLookup[key].company, newAmount, dept);
                }
            }

            // --- Add Grand Totals ---
            foreach (var e in manhourLookup)
            {
                // Values are given by position, so the procedure's result must have these seven
                // columns in this order: employee, period, company, cost centre, pay item, amount,
                // department.
                dt.Rows.Add(e.Key.emp, e.Value.period, e.Value.company, e.Key.cc, "Grand Total", e.Value.total, e.Value.dept);
            }
            // Fetch logic end ------------

            if (!bOK)
                throw new Exception(ReportEngine.TrackErrMsg(DbConn.ErrMsg, ""));
            // A result that is empty before the totals are added has no totals appended, so it
            // reaches this check still empty and raises "No data generated."
            if (dt == null || dt.Rows.Count <= 0)
                throw new Exception("No data generated.");

            return bOK;
        }








        /// <summary>
        /// Copies one batch, identified by number, period and cycle, to a new batch number, period
        /// and cycle. Returns 1 on success and 0 on failure.
        /// </summary>
        public int CopyBatchData(string existingBatchNo, string existingPeriod, string existingCycle,
                                             string newBatchNo, string newPeriod, string newCycle,
                                             DbConnect dbConn)
        {
            try
            {
                string storedProc = "dbo.usp_OTDATA_CopyBatch";

                Dictionary<string, object> parameters = new Dictionary<string, object>()
    {
        { dbConn.ParamSyntax + "ExistingBatchNo", existingBatchNo },
        { dbConn.ParamSyntax + "ExistingPeriod", existingPeriod },
        { dbConn.ParamSyntax + "ExistingCycle", existingCycle },
        { dbConn.ParamSyntax + "NewBatchNo", newBatchNo },
        { dbConn.ParamSyntax + "NewPeriod", newPeriod },
        { dbConn.ParamSyntax + "NewCycle", newCycle },
        { dbConn.ParamSyntax + "RowsCopied", 0 }
    };

                bool success = dbConn.ExecuteStoredProcedure(storedProc, dbConn.dbTrans, parameters);

                if (success)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Rolls back the shared transaction and wraps the error with the original as its
                // inner exception.
                dbConn.TransRollback();
                throw new Exception("Error copying batch data: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Renames a batch by updating all records with the existing batch number to the new batch number
        /// </summary>
        /// <param name="existingBatchNo">Current batch number</param>
        /// <param name="period">Period for the batch</param>
        /// <param name="cycle">Cycle for the batch</param>
        /// <param name="newBatchNo">New batch number</param>
        /// <param name="dbConn">Database connection</param>
        /// <returns>1 if successful, 0 if failed</returns>
        public int RenameBatchData(string existingBatchNo, string period, string cycle,
                                           string newBatchNo, DbConnect dbConn)
        {
            try
            {
                string storedProc = "dbo.usp_OTDATA_RenameBatch";

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { dbConn.ParamSyntax + "ExistingBatchNo", existingBatchNo },
                    { dbConn.ParamSyntax + "ExistingPeriod", period },
                    { dbConn.ParamSyntax + "ExistingCycle", cycle },
                    { dbConn.ParamSyntax + "NewBatchNo", newBatchNo },
                    { dbConn.ParamSyntax + "RowsAffected", 0 }
                };

                // Only the batch number changes. The period and cycle identify which rows are
                // renamed.
                bool success = dbConn.ExecuteStoredProcedure(storedProc, dbConn.dbTrans, parameters);

                if (success)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Rolls back the shared transaction and wraps the error with the original as its
                // inner exception.
                dbConn.TransRollback();
                throw new Exception("Error renaming batch: " + ex.Message, ex);
            }
        }

        public bool DeleteOTData(int id, DbConnect _dbconn)
        {
            string procedureName = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "DELETE" },
                { $"{_dbconn.ParamSyntax}ID", id },
                { $"{_dbconn.ParamSyntax}RowsAffected", 0 }
            };
            try
            {
                if (_dbconn.ExecuteStoredProcedure(procedureName, _dbconn.dbTrans, parameters))
                {
                    return Convert.ToInt32(parameters[$"{_dbconn.ParamSyntax}RowsAffected"]) > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                _dbconn.TransRollback();
                throw;
            }
           
        }

        public bool DeleteOTDataByBatch(string BatchNo, DbConnect _dbconn)
        {
            string procedureName = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "DELETEBYBATCH" },
                { $"{_dbconn.ParamSyntax}BATCHNO", BatchNo },
                { $"{_dbconn.ParamSyntax}RowsAffected", 0 }
            };
            try
            {
                if (_dbconn.ExecuteStoredProcedure(procedureName, _dbconn.dbTrans, parameters))
                {
                    return Convert.ToInt32(parameters[$"{_dbconn.ParamSyntax}RowsAffected"]) > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _dbconn.TransRollback();
                throw e;
            }

        }





        private void InsertTable(DbConnect DbConn,TableRef obj, double ValueER)
        {
            string sqlinsert = "INSERT INTO TABLE_REF " +
            " ([USERID],[Field],[Value_EE],[Value_ER],[Frequency],[Emp_No],[Period],[Cycle],[Table_Name],[Rate],[Curr_code],[RateType],[TempType],[DOCNAME]) " +
            "Values" +
            "(@USERID,@Field,@Value_EE,@Value_ER,@Frequency,@Emp_No,@Period,@Cycle,@TableName, @Rate, @CurrCode, @RateType, @TempType,@DocName) ";
            sqlinsert = sqlinsert.Replace("@", DbConn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>() {
            { $"{DbConn.ParamSyntax}USERID", obj.UserID },
            { $"{DbConn.ParamSyntax}Field", obj.Field },
            { $"{DbConn.ParamSyntax}Value_EE", obj.ValueEE },
            { $"{DbConn.ParamSyntax}Value_ER", ValueER },
            { $"{DbConn.ParamSyntax}Frequency", obj.Frequency },
            { $"{DbConn.ParamSyntax}Emp_No", obj.Employee.No },
            { $"{DbConn.ParamSyntax}Period", obj.Period.Value },
            { $"{DbConn.ParamSyntax}Cycle", obj.Cycle },
            { $"{DbConn.ParamSyntax}TableName", obj.TableName },
            { $"{DbConn.ParamSyntax}Rate", obj.Rate },
            { $"{DbConn.ParamSyntax}CurrCode", obj.CurrCode },
            { $"{DbConn.ParamSyntax}RateType", obj.RateType },
            { $"{DbConn.ParamSyntax}TempType", obj.TempType },
            { $"{DbConn.ParamSyntax}DocName", obj.DocName } };
            try
            {
                DbConn.ExecuteNonQuery(sqlinsert, DbConn.dbTrans, param);
                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                    throw new System.Exception(DbConn.ErrMsg.Trim());
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }


        public List<string> IsExistEmployeeNumber(DbConnect DbConn,string EmpNo)
        {
            List<string> data = new List<string>();
         
            if (!string.IsNullOrEmpty(EmpNo))
            {
                string sqlcmd = "SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME)EMP_NAME,DEPARTMENT_CODE,SECTION_CODE FROM EMPLOYEE WHERE EMP_NO=@EMPNO";

                Dictionary<string, object> param = new Dictionary<string, object>() { { "@EMPNO", EmpNo } };
                System.Data.DataTable dt = new System.Data.DataTable();
                if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
                {
                    throw new System.Exception("Failed : " + DbConn.ErrMsg);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    data.Add(dt.Rows[0]["EMP_NO"].ToString());
                    data.Add(dt.Rows[0]["EMP_NAME"].ToString());
                    data.Add(dt.Rows[0]["DEPARTMENT_CODE"].ToString());
                    data.Add(dt.Rows[0]["SECTION_CODE"].ToString());
                }
            }
            return data;
        }

        public DataTable GetGrpDataByPeriod(DbConnect DbConn,string Period, string EmpNos, string HideWage)
        {
            System.Data.DataTable dt = new System.Data.DataTable("dt_Summary_Report");
            string sqlcmd = "SELECT \r\n     E.EMP_NO,  \r\n     Y.PERIOD, \r\n     E.EMP_NAME,  "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_BASIC ELSE 0 END) AS[BASIC], "
                          + "\r\n     SUM(Y.GRP_ALLOWANCE) AS ALLOWANCE, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_1_SHIFT ELSE 0 END) AS MONTH1, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_2_SHIFT ELSE 0 END) AS MONTH2, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_3_SHIFT ELSE 0 END) AS MONTH3, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_4_SHIFT ELSE 0 END) AS MONTH4, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_5_SHIFT ELSE 0 END) AS MONTH5, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_6_SHIFT ELSE 0 END) AS MONTH6, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_AVG_SHIFT ELSE 0 END) AS SHFAVG, "
                          + "\r\n     SUM(Y.GRP_TOTAL) -SUM(CASE WHEN Y.CYCLE <> 'E' THEN Y.GRP_BASIC ELSE 0 END) AS TOTAL, "
                          + "\r\n    AVG(Y.GRP_D_RATE) AS DRATE, "
                          + "\r\n    AVG(Y.GRP_H_RATE) AS HRATE,E.PAY_GROUP,E.DAYRATE_FMLR_CODE,E.PAY_TYPE,E.IS_CP22A_OLD,FUND_INITIAL "
                          + "\r\n FROM "
                          + "\r\n  YTDEMPL Y "
                          + "\r\n INNER JOIN "
                          + "\r\n  EMPLOYEE E ON E.EMP_NO = Y.EMP_CODE "
                          + "\r\n     AND Y.PERIOD =@Period "
                          + "\r\n GROUP BY "
                          + "\r\n     Y.PERIOD,  "
                          + "\r\n     E.EMP_NO,  "
                          + "\r\n     E.EMP_NAME,E.PAY_GROUP,E.DAYRATE_FMLR_CODE,E.PAY_TYPE,IS_CP22A_OLD,FUND_INITIAL "
                          + "\r\n ORDER BY "
                          + "\r\n     PERIOD, "
                          + "\r\n     EMP_NO";

            Dictionary<string, object> param = new Dictionary<string, object>() { { "@Period", Period } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
            {
                throw new System.Exception("Failed to retrieve YTDEMPL: " + DbConn.ErrMsg);
            }
            return dt;
        }

        public DataTable GetPayGroupMaster(DbConnect DbConn,string period)
        {
            string sqlcmd = @"	SELECT PM.*,TRX.TOTAL,TRX.START_DATE,TRX.END_DATE,TRX.WORK_DAY1,TRX.WORK_DAY2 FROM PAYGROUPMASTER PM,PGRP_TRX TRX WHERE PM.[Year] = TRX.YEAR 
             AND TRX.PERIOD=@Period AND PM.PayGroup = TRX.PAY_GROUP";
            System.Data.DataTable dt = new System.Data.DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { "@Period", period } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
            {
                throw new System.Exception("Failed to retrieve PAYGROUPMASTER: " + DbConn.ErrMsg);
            }
            return dt;
        }

        public DataTable GetYrCode(DbConnect DbConn,string Year)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string sqlcmd = "select * from YRCODE WHERE YRCODE=@Year";
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { "@Year", Year } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
            {
                throw new System.Exception("Failed to retrieve YRCODE: " + DbConn.ErrMsg);
            }
            return dt;
        }

        public DataTable GetPaparaDr(DbConnect DbConn)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string sqlcmd = "SELECT* FROM PPARA_DR WHERE PROFILECODE = 'DEFAULT'";
            if (!DbConn.FillTable(sqlcmd, false, ref dt))
            {
                throw new System.Exception("Failed to retrieve YRCODE: " + DbConn.ErrMsg);
            }
            return dt;
        }

        public DataTable LoadServicePointEmployee(string QueryAll, DbConnect db)
        {
            string sqlcmd = " SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,SERVICE_POINT,HIRED_DATE,TERMINATION_DATE FROM EMPLOYEE WHERE ISNULL(SERVICE_POINT,0)>0 AND EMP_NO <>'' " + QueryAll;
            System.Data.DataTable dtEmployee = new System.Data.DataTable();
            if (!db.FillTable(sqlcmd, false, ref dtEmployee))
                ErrMsg = db.ErrMsg;
            return dtEmployee;
        }

        public DataTable IsPayrollProcessed(string period, string cycle, DbConnect db)
        {
            string sqlcmd = "SELECT RTRIM(EMP_CODE)EMP_CODE FROM YTDEMPL WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE";
            sqlcmd = sqlcmd.Replace("@", db.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { db.ParamSyntax + "PERIOD", period },{ db.ParamSyntax + "CYCLE", cycle } };
            System.Data.DataTable dt = new System.Data.DataTable();
            if (!db.FillTable(sqlcmd, false, ref dt, param))
                ErrMsg = db.ErrMsg;
            return dt;
        }

        private System.Data.DataTable GetNplForServicePoint(string period, string cycle, string EmpNos, DbConnect db)
        {
            string sqlcmd = "SELECT EMPCODE,SUM(ISNULL([DAY],0)) DAYS  FROM P_HTRX WHERE " +
                " TRANSTYPE in ('NPL_DAY','NPL_HOUR') AND AMT_EE<> 0 AND CYCLE= @CYCLE AND PERIOD = @PERIOD AND EMPCODE IN (" + EmpNos + ") GROUP BY EMPCODE";
            sqlcmd = sqlcmd.Replace("@", db.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { db.ParamSyntax + "PERIOD", period }, { db.ParamSyntax + "CYCLE", cycle } };
            System.Data.DataTable dt = new System.Data.DataTable();
            if (!db.FillTable(sqlcmd, false, ref dt, param))
                ErrMsg = db.ErrMsg;
            return dt;

        }







        /// <summary>
        /// Returns the RowsAffected value read back from the parameters dictionary after the call,
        /// or -1 on failure. The initial 0 in the dictionary is what gets returned if the value is
        /// not written back.
        /// </summary>
        public int DeleteOTSetup(int otSetupID, string modifiedBy, DbConnect dbconn)
        {
            const string sqlQuery = @"[dbo].[sp_OTSETUP_Delete]";

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "OTSETUP_ID", otSetupID },
                { dbconn.ParamSyntax + "ModifiedBy", modifiedBy },
                { dbconn.ParamSyntax + "RowsAffected", 0 }
            };

            try
            {
                if (dbconn.ExecuteStoredProcedure((sqlQuery), dbconn.dbTrans, parameters))
                {
                    return Convert.ToInt32(parameters[dbconn.ParamSyntax + "RowsAffected"]);
                }

                return -1;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }






public int DeleteOTDataSolraLor(int id, string modifiedBy, DbConnect dbconn)
{
    const string sqlQuery = @"[dbo].[usp_OT_OTDATA_CRUD]";

    Dictionary<string, object> parameters = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "DELETE" },
        { dbconn.ParamSyntax + "ID", id },
        { dbconn.ParamSyntax + "UserID", modifiedBy }
    };

    try
    {
        string outputParamName = string.Empty;
        // The output name is hard-coded with "@" instead of using ParamSyntax, so it only matches
        // providers whose prefix is "@".
        string outputParamString = "@RowsAffected";
        if (dbconn.ExecuteStoredProcedure(sqlQuery, parameters, dbconn.dbTrans, outputParamString, ref outputParamName))
            return Convert.ToInt32(outputParamName);
        else
            return 0;
    }
    catch (Exception ex)
    {
        dbconn.TransRollback();
        throw ex;
    }
}

        /// <summary>
        /// Deletes every OT record of one employee in one period. Its return values and rollback
        /// behaviour are the same as DeleteOTDataSolraLor.
        /// </summary>
        public int DeleteOTDataByEmpNoPeriod(string empNo, string period, string modifiedBy, DbConnect dbconn)
        {
            const string sqlQuery = @"[dbo].[usp_OT_OTDATA_CRUD]";

            Dictionary<string, object> parameters = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "DELETEBYEMPNOPERIOD" },
        { dbconn.ParamSyntax + "EMP_NO", empNo },
        { dbconn.ParamSyntax + "PERIOD", period },
        { dbconn.ParamSyntax + "UserID", modifiedBy }
    };

            try
            {
                string outputParamName = string.Empty;
                string outputParamString = "@RowsAffected";
                if (dbconn.ExecuteStoredProcedure(sqlQuery, parameters, dbconn.dbTrans, outputParamString, ref outputParamName))
                    return Convert.ToInt32(outputParamName);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }





        public DataTable GetEmployeeNoAndNameSolraLor(Lorrerex.DbUtil.DbConnect db, string period, string cycle, string QueryString)
        {
            string sSQLStmt;
            sSQLStmt = "SELECT EMPLOYEE.EMP_NO,EMP_NAME FROM OT_OTDATA, " +
                "EMPLOYEE WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE " +
                "AND EMPLOYEE.EMP_NO=OT_OTDATA.EMP_NO " +
                "AND EMPLOYEE.EMP_NO <>''"+ QueryString+
                " GROUP BY EMPLOYEE.EMP_NO,EMP_NAME " +
                "ORDER BY EMPLOYEE.EMP_NO";
            sSQLStmt = sSQLStmt.Replace("@", db.ParamSyntax);
            Dictionary<string, object> parameters = new Dictionary<string, object>{
                    { db.ParamSyntax + "PERIOD", period },
                    { db.ParamSyntax + "CYCLE", cycle }
            };
            DataTable dt = new DataTable();
            if (!db.FillTable(sSQLStmt, false, ref dt, parameters))
                this.ErrMsg = db.ErrMsg;
            return dt;
        }

        public DataTable GetSummaryDataZalnomexHolte(DbConnect db, string period, string cycle, string deptIn, string QueryString)
        {
            string SQL =
                 "SELECT \r\n" +
                "     EMPLOYEE.DEPARTMENT_CODE, \r\n" +
                "     -- Sum FIX frequencies \r\n" +
                "     SUM(COALESCE(OT.FIX1, 0)) AS FIX1_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX2, 0)) AS FIX2_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX3, 0)) AS FIX3_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX4, 0)) AS FIX4_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX5, 0)) AS FIX5_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX6, 0)) AS FIX6_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX7, 0)) AS FIX7_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX8, 0)) AS FIX8_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX9, 0)) AS FIX9_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX10, 0)) AS FIX10_FREQ,\r\n" +
                "    SUM(COALESCE(OT.OT10_O_C, 0)) AS OT10_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_O_L, 0)) AS OT10_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_C, 0)) AS OT10_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_L, 0)) AS OT10_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_C, 0)) AS OT15_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_L, 0)) AS OT15_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_C, 0)) AS OT15_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_L, 0)) AS OT15_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_C, 0)) AS OT20_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_L, 0)) AS OT20_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_C, 0)) AS OT20_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_L, 0)) AS OT20_A_L,\r\n" +
                "     SUM(\r\n" +
                "         COALESCE(OT.FIX1, 0) + COALESCE(OT.FIX2, 0) + COALESCE(OT.FIX3, 0) + \r\n" +
                "         COALESCE(OT.FIX4, 0) + COALESCE(OT.FIX5, 0) + COALESCE(OT.FIX6, 0) + \r\n" +
                "         COALESCE(OT.FIX7, 0) + COALESCE(OT.FIX8, 0) + COALESCE(OT.FIX9, 0) + \r\n" +
                "         COALESCE(OT.FIX10, 0) +\r\n" +
                "         COALESCE(OT.OT10_O_C, 0) + COALESCE(OT.OT10_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT10_A_C, 0) + COALESCE(OT.OT10_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT15_O_C, 0) + COALESCE(OT.OT15_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT15_A_C, 0) + COALESCE(OT.OT15_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT20_O_C, 0) + COALESCE(OT.OT20_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT20_A_C, 0) + COALESCE(OT.OT20_A_L, 0)\r\n" +
                "     ) AS TOTAL_HOURS\r\n" +
                " FROM EMPLOYEE\r\n" +
                " INNER JOIN OT_OTDATA OT \r\n" +
                "     ON EMPLOYEE.EMP_NO = OT.EMP_NO\r\n" +
                "     AND OT.CYCLE = @CYCLE\r\n" +
                "     AND OT.[PERIOD] = @PERIOD\r\n" +
                "     AND OT.[IsActive] = 1\r\n" +
                " WHERE EMPLOYEE.EMP_NO <> ''" + QueryString + @" AND EMPLOYEE.DEPARTMENT_CODE IN (" + deptIn + ")\r\n" +
                " GROUP BY EMPLOYEE.DEPARTMENT_CODE\r\n" +
                " ORDER BY EMPLOYEE.DEPARTMENT_CODE";

            SQL = SQL.Replace("@", db.ParamSyntax);

            Dictionary<string, object> oPara = new Dictionary<string, object>
            {
                { db.ParamSyntax + "PERIOD", period },
                { db.ParamSyntax + "CYCLE", cycle },
            };

            DataTable dt = new DataTable();

            if (!db.FillTable(SQL, false, ref dt, oPara))
                ErrMsg = db.ErrMsg;
            return dt;
        }

        public DataTable GetDetailDataZalnomexHolte(DbConnect db, string period, string cycle, string deptIn, string empnoIn, string QueryString)
        {
            string SQL =
                 "SELECT \r\n" +
                "     EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.EMP_NO, OT.DATE as OTDATE,\r\n" +
                "     -- Sum FIX frequencies \r\n" +
                "     SUM(COALESCE(OT.FIX1, 0)) AS FIX1_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX2, 0)) AS FIX2_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX3, 0)) AS FIX3_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX4, 0)) AS FIX4_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX5, 0)) AS FIX5_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX6, 0)) AS FIX6_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX7, 0)) AS FIX7_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX8, 0)) AS FIX8_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX9, 0)) AS FIX9_FREQ,\r\n" +
                "     SUM(COALESCE(OT.FIX10, 0)) AS FIX10_FREQ,\r\n" +
                "    SUM(COALESCE(OT.OT10_O_C, 0)) AS OT10_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_O_L, 0)) AS OT10_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_C, 0)) AS OT10_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT10_A_L, 0)) AS OT10_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_C, 0)) AS OT15_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_O_L, 0)) AS OT15_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_C, 0)) AS OT15_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT15_A_L, 0)) AS OT15_A_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_C, 0)) AS OT20_O_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_O_L, 0)) AS OT20_O_L,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_C, 0)) AS OT20_A_C,\r\n" +
                "     SUM(COALESCE(OT.OT20_A_L, 0)) AS OT20_A_L,\r\n" +
                "     SUM(\r\n" +
                "         COALESCE(OT.FIX1, 0) + COALESCE(OT.FIX2, 0) + COALESCE(OT.FIX3, 0) + \r\n" +
                "         COALESCE(OT.FIX4, 0) + COALESCE(OT.FIX5, 0) + COALESCE(OT.FIX6, 0) + \r\n" +
                "         COALESCE(OT.FIX7, 0) + COALESCE(OT.FIX8, 0) + COALESCE(OT.FIX9, 0) + \r\n" +
                "         COALESCE(OT.FIX10, 0) +\r\n" +
                "         COALESCE(OT.OT10_O_C, 0) + COALESCE(OT.OT10_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT10_A_C, 0) + COALESCE(OT.OT10_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT15_O_C, 0) + COALESCE(OT.OT15_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT15_A_C, 0) + COALESCE(OT.OT15_A_L, 0) +\r\n" +
                "         COALESCE(OT.OT20_O_C, 0) + COALESCE(OT.OT20_O_L, 0) + \r\n" +
                "         COALESCE(OT.OT20_A_C, 0) + COALESCE(OT.OT20_A_L, 0)\r\n" +
                "     ) AS TOTAL_HOURS\r\n" +
                " FROM EMPLOYEE\r\n" +
                " INNER JOIN OT_OTDATA OT \r\n" +
                "     ON EMPLOYEE.EMP_NO = OT.EMP_NO\r\n" +
                "     AND OT.CYCLE = @CYCLE\r\n" +
                "     AND OT.[PERIOD] = @PERIOD\r\n" +
                "     AND OT.[IsActive] = 1\r\n" +
                " WHERE EMPLOYEE.EMP_NO <> ''" + QueryString + @" AND EMPLOYEE.DEPARTMENT_CODE IN (" + deptIn + @") AND EMPLOYEE.EMP_NO IN (" + empnoIn + ")\r\n" +
                " GROUP BY EMPLOYEE.DEPARTMENT_CODE,OT.DATE,EMPLOYEE.EMP_NO\r\n" +
                " ORDER BY EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_NO";

            SQL = SQL.Replace("@", db.ParamSyntax);

            Dictionary<string, object> oPara = new Dictionary<string, object>
            {
                { db.ParamSyntax + "PERIOD", period },
                { db.ParamSyntax + "CYCLE", cycle },
            };

            DataTable dt = new DataTable();

            if (!db.FillTable(SQL, false, ref dt, oPara))
                ErrMsg = db.ErrMsg;
            return dt;
        }

        private static string QuoteSqlText(string sValue)
        {
            return (sValue ?? string.Empty).Replace("'", "''");
        }

        private static string EmpServColumn(string sField)
        {
            return "EMPSERV.[" + (sField ?? string.Empty).Trim().Replace("COSTCENTER", "COST_CENTRE").Replace("]", "]]") + "]";
        }

        public bool OpenBankTrxTable_JEFF(ref DbConnect DbConn,
                                                 bool bWithTrans,
                                                 PayrollProfileItem itemPayroll,
                                                 string sTableName)
        {
            return true;
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public void PreparePayrollData(ref DbConnect DbConn, string period, string cycle,string userId, bool IsNewMethodeTempTable)
        {
            if (IsNewMethodeTempTable)
            {
                bool bResult = PreparePayrollDataNew(ref DbConn, period, cycle, userId);
                if (!bResult) ErrMsg = DbConn.ErrMsg;
            }
            else
            {           
            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("USERID", userId);
            parms.Add("PERIOD", period);

            string sSQL = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";
            sSQL += " \r\n INSERT INTO P_HTRX_TEMP SELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD = @PERIOD AND CYCLE IN (" + AddCycleParameters(cycle, parms) + ") ";

            bool bResult = DbConn.ExecuteNonQuery(sSQL,true,parms);
            if (!bResult) ErrMsg = DbConn.ErrMsg;         
            }
        }

        public bool PreparePayrollDataNew(ref DbConnect DbConn, string period, string cycle, string userId)
        {
            bool bResult = true;

            string sSQL = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";

            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("USERID", userId);
            parms.Add("PERIOD", period);

            bResult = DbConn.ExecuteNonQuery(sSQL, true, parms);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = " \r\nSELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD = @PERIOD AND CYCLE IN (" + AddCycleParameters(cycle, parms) + ") ";
             
            DataTable dtTemp = new DataTable();
            bResult = DbConn.FillTable(sSQL, true, ref dtTemp, parms);

            DataTable dtTempHtrx = new DataTable();
            sSQL = "SELECT * FROM P_HTRX_TEMP WHERE 1=0";
            bResult = DbConn.FillTable(sSQL, true, ref dtTempHtrx);

            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                var iSum = 0;

                int intLimit = 10000; // divide into 10000 rows per time
                int intCount = (int)dtTemp.Rows.Count / intLimit;
                int intMod = (int)dtTemp.Rows.Count % intLimit;
                int rowl = (intMod == 0) ? intCount : intCount + 1;
                int[] intArry = new int[rowl];
                int intTwo = 0;

                for (int i = 0; i < intArry.Length; i++)
                {
                    if (intArry.Length - 1 == i )
                        intArry[i] = intMod;
                    else
                        intArry[i] = intLimit;
                }
                 
                foreach (DataRow row in dtTemp.Rows)
                {
                    iSum++;
                    DataRow rowhtrx = dtTempHtrx.NewRow();

                    foreach (DataColumn col in dtTempHtrx.Columns)
                    {
                        if (col.ColumnName == "AUTOID")
                            continue;
                        else
                            rowhtrx[col.ColumnName] = row[col.ColumnName];
                    }

                    dtTempHtrx.Rows.Add(rowhtrx);


                    if (iSum == intArry[intTwo])
                    {
                        SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                        bulkCopy.DestinationTableName = "P_HTRX_TEMP";

                        foreach (var col in dtTempHtrx.Columns)
                            bulkCopy.ColumnMappings.Add(col.ToString(), col.ToString());

                        bulkCopy.WriteToServer(dtTempHtrx);
                        bulkCopy.Close();

                        dtTempHtrx.Rows.Clear();
                        iSum = 0;
                        intTwo++;
                    }
                }

                if (iSum > 0 && dtTempHtrx != null && dtTempHtrx.Rows.Count > 0)
                {
                    SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)DbConn.dbTrans);
                    bulkCopy.DestinationTableName = "P_HTRX_TEMP";

                    foreach (var col in dtTempHtrx.Columns)
                        bulkCopy.ColumnMappings.Add(col.ToString(), col.ToString());

                    bulkCopy.WriteToServer(dtTempHtrx);
                    bulkCopy.Close();

                    dtTempHtrx.Rows.Clear();
                    iSum = 0;
                    intTwo++;
                }
            }

            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        public string GetEMPSERV(ref DbConnect DbConn, string period, string empFrom, string empTo)
        {
            string sResult = string.Empty;

            string sEmpFrom;
            DataTable dtHTRX = new DataTable();
            DataTable dtEMPSERV = new DataTable();

            if (string.IsNullOrEmpty(empFrom))
            {
                if (string.IsNullOrEmpty(empTo)) sEmpFrom = string.Empty;
                else sEmpFrom = "' AND EMPLOYEE.EMP_NO <= '" + SqlEscape(empTo);
            }
            else
            {
                if (string.IsNullOrEmpty(empTo)) sEmpFrom = "' AND EMPLOYEE.EMP_NO >= '" + SqlEscape(empFrom);
                else sEmpFrom = "' AND EMPLOYEE.EMP_NO BETWEEN '" + SqlEscape(empFrom) + "' AND '" + SqlEscape(empTo);
            }

            string sSQL = "SELECT DISTINCT RTRIM(P_HTRX.EMPCODE)EMP_NO \r\n"+
                         " FROM P_HTRX INNER JOIN EMPLOYEE ON P_HTRX.EMPCODE = EMPLOYEE.EMP_NO \r\n" +  
                         " WHERE P_HTRX.PERIOD='" + SqlEscape(period.Trim()) +  sEmpFrom + "' AND(P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          (ReportEngine.HideWage()+ReportEngine.XQuery()+ReportEngine.UQuery()).Trim();

            bool bRes = DbConn.FillTable(sSQL, DbConn.dbTrans, dtHTRX);

            DataView dv = new DataView(dtHTRX);
            dv.Sort = "EMP_NO";
            dtHTRX = dv.ToTable();


            sSQL = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO \r\n" +
                   " FROM EMPSERV INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO \r\n" + 
                   " WHERE PERIOD='" + SqlEscape(period.Trim()) + sEmpFrom + "' \r\n"+ 
                   (ReportEngine.HideWage() + ReportEngine.XQuery() + ReportEngine.UQuery()).Trim();

            bRes = DbConn.FillTable(sSQL, DbConn.dbTrans, dtEMPSERV);

            DataView dv2 = new DataView(dtEMPSERV);
            dv2.Sort = "EMP_NO";
            dtEMPSERV = dv2.ToTable();


            foreach (DataRow dr in dtHTRX.Rows)
            {
                var results2 = from myRow in dtEMPSERV.AsEnumerable()
                               where myRow["EMP_NO"].ToString().Trim().ToUpper() == dr["EMP_NO"].ToString().Trim().ToUpper()
                               select myRow;

                if (results2.Count() == 0)
                {
                    sResult = sResult + dr["EMP_NO"].ToString().Trim() + ",";
                }
            }


            if (sResult != string.Empty)
            {
                sResult = sResult.Substring(0, sResult.Length - 1);
            }



            return sResult;
        }

        private void UpdateTRXTable(ref DbConnect DbConn, string sPeriod, string sCycle)
        {
            string sSQL = string.Empty;

            sPeriod = SqlEscape(sPeriod);
            sCycle = sCycle.Replace("'", "''").Replace(",", "','");

            if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count; i++)
                {
                    if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["ID"].ToString().Trim() == "1" && DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["LSORT"].ToString().Trim() == "0")
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i];

                        sSQL = "SELECT * FROM P_HTRX WHERE PERIOD = '" + sPeriod + "' AND EMPCODE = '" + SqlEscape(dr["EMP_NO"].ToString().Trim()) + "' AND PAYCODE = 'BASIC' AND CYCLE = 'E'";

                        bool bRes = DbConn.OpenTable(sSQL, false, "BasicTable");
                        
                        if (!bRes)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["BasicTable"].Rows.Count != 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["BasicTable"].Rows[0]["FREQUENCY"].ToString().Trim()))
                            {
                                dr.SetField("DAY", DbConn.dbDataSet.Tables["BasicTable"].Rows[0]["FREQUENCY"].ToString().Trim());
                            }
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["BasicTable"]);
                    }

                    if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["RSORT"].ToString().Trim() == "1" || DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i]["RSORT"].ToString().Trim() == "2")
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i];

                        sSQL = "SELECT * FROM P_HTRX WHERE PERIOD = '" + sPeriod + "' AND EMPCODE = '" + SqlEscape(dr["EMP_NO"].ToString().Trim()) + "' AND PAYCODE = '" + SqlEscape(dr["DEDUCTION"].ToString().Trim()) + "' AND CYCLE IN ('" + sCycle + "')";

                        bool bRes = DbConn.OpenTable(sSQL, false, "NPLAbsentTable");
                        
                        if (!bRes)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }

                        if (DbConn.dbDataSet.Tables["NPLAbsentTable"].Rows.Count != 0)
                        {
                            sSQL = "SELECT SUM(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ") AS SUM_AMT, SUM(FREQUENCY) AS SUM_FREQ FROM P_HTRX WHERE PERIOD = '" + sPeriod + "' AND EMPCODE = '" + SqlEscape(dr["EMP_NO"].ToString().Trim()) + "' AND PAYCODE = '" + SqlEscape(dr["DEDUCTION"].ToString().Trim()) + "' AND CYCLE IN ('" + sCycle + "')";

                            bRes = DbConn.OpenTable(sSQL, false, "NPLAbsentSumTable");

                            if (!bRes)
                            {
                                ErrMsg = DbConn.ErrMsg;
                            }

                            if (DbConn.dbDataSet.Tables["NPLAbsentSumTable"].Rows.Count != 0)
                            {
                                string fq = DbConn.dbDataSet.Tables["NPLAbsentSumTable"].Rows[0]["SUM_FREQ"].ToString().Trim();
                                if (dr["DEDUCTION"].ToString().Trim().Contains("Hr-") || dr["DEDUCTION"].ToString().Trim().Contains("Hour"))
                                {
                                    if (fq == "1")
                                    {
                                        fq = " (1 hour)";
                                    }
                                    else if ((fq == "0" || fq == "") || string.IsNullOrEmpty(fq))
                                    {
                                        fq = "";
                                    }
                                    else
                                    {
                                        fq = " (" + fq + " hours)";
                                    }
                                }
                                else
                                {
                                    if (fq == "1")
                                    {
                                        fq = " (1 day)";
                                    }
                                    else if ((fq == "0" || fq == "") || string.IsNullOrEmpty(fq))
                                    {
                                        fq = "";
                                    }
                                    else
                                    {
                                        fq = " (" + fq + " days)";
                                    }
                                }

                                dr.SetField("DEDUCTION", dr["DEDUCTION"].ToString().Trim() + fq);
                            }

                            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["NPLAbsentSumTable"]);
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["NPLAbsentTable"]);
                    }
                }
            }
        }

        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string AddCycleParameters(string cycle, Dictionary<string, object> parms)
        {
            string[] cycles = (cycle ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < cycles.Length; i++)
            {
                parms.Add("CYCLE" + i, cycles[i]);
                names.Add("@CYCLE" + i);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Adds the contribution columns to SUMTABLE and COMTOTAL (and SUMTABLEGB2 for report type
        /// 2), then fills them from TRXTABLE. The columns are added on every call, so calling this
        /// twice on the same DataSet throws DuplicateNameException. Call it once per loaded
        /// DataSet.
        /// </summary>
        private void UpdateSumTables(ref DbConnect DbConn, string sYear, int iReportType)
        {
            ///7. [SUMTABLE]
            DataColumn c_ER_EIS = new DataColumn("ErEIS", typeof(double));
            // ErEIS and HRD are added before the totals columns. Anything that reads SUMTABLE by
            // column ordinal depends on this order.
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_ER_EIS);
            c_ER_EIS = new DataColumn("HRD", typeof(double));
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_ER_EIS);

            ///9. [COMTOTAL]
            DataColumn c_ER_EIS1 = new DataColumn("ErEIS", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_ER_EIS1);
            c_ER_EIS1 = new DataColumn("HRD", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_ER_EIS1);

            DataColumn c_TOTAL1 = new DataColumn("TotalEPF", typeof(double));
            DataColumn c_TOTAL2 = new DataColumn("TotalEIS", typeof(double));
            DataColumn c_TOTAL3 = new DataColumn("TotalSOCSO", typeof(double));
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_TOTAL1);
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_TOTAL2);
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_TOTAL3);

            DataColumn c_TOTAL11 = new DataColumn("TotalEPF", typeof(double));
            DataColumn c_TOTAL21 = new DataColumn("TotalEIS", typeof(double));
            DataColumn c_TOTAL31 = new DataColumn("TotalSOCSO", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_TOTAL11);
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_TOTAL21);
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_TOTAL31);

            // Not read anywhere in this method.
            string gb45 = string.Empty;

            // Only report type 2 has the second grouping table. Its rows are keyed on both GB1 and
            // GB2, and they get only ErEIS and HRD, not the EPF, EIS or SOCSO totals.
            if (iReportType == 2)
            {
                DataColumn c_ER_EIS2 = new DataColumn("ErEIS", typeof(double));
                DbConn.dbDataSet.Tables["SUMTABLEGB2"].Columns.Add(c_ER_EIS2);
                c_ER_EIS2 = new DataColumn("HRD", typeof(double));
                DbConn.dbDataSet.Tables["SUMTABLEGB2"].Columns.Add(c_ER_EIS2);

                // If either table is empty, the new columns on SUMTABLEGB2 stay DBNull instead of
                // zero.
                if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0 && DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows.Count > 0)
                {
                    for (int z = 0; z < DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows.Count; z++)
                    {
                        DataRow drz = DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z];

                        // Quotes in the group values are doubled so the DataTable.Select filter
                        // stays a valid string literal. Only the summary-side value is trimmed;
                        // TRXTABLE values must match it exactly.
                        DataRow[] drerEIS2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB1"].ToString().Trim().Replace("'", "''") + "' AND GB2 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB2"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EIS'");
                        if (drerEIS2.Length > 0)
                        {
                            double d3 = 0;

                            for (int k = 0; k < drerEIS2.Length; k++)
                            {
                                d3 = d3 + Convert.ToDouble(drerEIS2[k][12]);
                            }
                            System.Data.DataRowExtensions.SetField<double>(drz, "ErEIS", d3);
                        }
                        else
                        {
                            // The int zero is converted to double by the column. It marks the
                            // group as having no matching rows, where it would otherwise be
                            // DBNull.
                            System.Data.DataRowExtensions.SetField<int>(drz, "ErEIS", 0);
                        }

                        drerEIS2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB1"].ToString().Trim().Replace("'", "''") + "' AND GB2 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB2"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'HRD'");
                        if (drerEIS2.Length > 0)
                        {
                            double d3 = 0;

                            for (int k = 0; k < drerEIS2.Length; k++)
                            {
                                // HRD keeps only positive amounts, so refunds or reversals stored
                                // as zero or negative are dropped. For example, 40, -40 and 25
                                // give 25.
                                double a3 = Convert.ToDouble(drerEIS2[k][12]);
                                if (a3 <= 0)
                                {
                                    d3 = d3 + 0;
                                }
                                else
                                {
                                    d3 = d3 + Convert.ToDouble(drerEIS2[k][12]);
                                }
                            }
                            System.Data.DataRowExtensions.SetField<double>(drz, "HRD", d3);
                        }
                        else
                        {
                            System.Data.DataRowExtensions.SetField<int>(drz, "HRD", 0);
                        }
                    }
                }
            }

            // The per-group rows and the COMTOTAL grand total are written only when both tables
            // have rows. Otherwise every added column stays DBNull.
            if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0 && DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count > 0)
            {
                // Running grand totals across all SUMTABLE groups. They are written to COMTOTAL
                // once, after the loop.
                double totalc_ER_EIS = 0;
                double totalhrd = 0;
                double totalcolumn1 = 0;
                double totalcolumn3 = 0;
                double totalcolumn5 = 0;
                double totalcolumn9 = 0;
                double totalcolumn13 = 0;
                double totalEREIS = 0;
                double totalEISEC = 0;
                double totalhertSE = 0;
                double totalSOCSOEC = 0;
                double totalEPFEC = 0;
                double totalEPFEMP = 0;
                for (int i = 0; i < DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];

                    DataRow[] drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EIS'");
                    if (drerEIS.Length > 0)
                    {
                        double d3 = 0;

                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            // ErEIS sums every Employer EIS amount regardless of sign. The
                            // TotalEIS pass below sums only the positive ones, so the two can
                            // differ when negative entries exist.
                            d3 = d3 + Convert.ToDouble(drerEIS[k][12]);
                            totalc_ER_EIS = totalc_ER_EIS + Convert.ToDouble(drerEIS[k][12]);
                        }
                        System.Data.DataRowExtensions.SetField<double>(dr, "ErEIS", d3);
                    }
                    else
                    {
                        // This is the same row as dr, fetched again by index.
                        DataRow drnePNew = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];
                        System.Data.DataRowExtensions.SetField<int>(drnePNew, "ErEIS", 0);
                    }

                    //PDBC start
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'HRD'");
                    if (drerEIS.Length > 0)
                    {
                        double d3 = 0;

                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d3 = d3 + 0;
                                totalhrd = totalhrd + 0;
                            }
                            else
                            {
                                d3 = d3 + Convert.ToDouble(drerEIS[k][12]);
                                totalhrd = totalhrd + Convert.ToDouble(drerEIS[k][12]);
                            }

                        }
                        System.Data.DataRowExtensions.SetField<double>(dr, "HRD", d3);
                    }
                    else
                    {
                        DataRow drnePNew = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];
                        System.Data.DataRowExtensions.SetField<int>(drnePNew, "HRD", 0);
                        totalhrd = totalhrd + 0;
                    }
                    //PDBC end

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EIS'");
                    double d1 = 0;
                    double d2 = 0;
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d2 = d2 + 0;
                                totalEREIS = totalEREIS + 0;
                            }
                            else
                            {
                                d2 = d2 + Convert.ToDouble(drerEIS[k][12]);
                                totalEREIS = totalEREIS + Convert.ToDouble(drerEIS[k][12]);
                            }
                        }
                    }
                    else
                    {
                        totalEREIS = totalEREIS + 0;
                    }

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'Employee EIS'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            // Deduction amounts are taken as absolute values, so a deduction
                            // stored negative counts as a positive contribution. Zero rows add
                            // nothing.
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d1 = d1 + 0;
                                totalEISEC = totalEISEC + 0;
                            }
                            else
                            {
                                d1 = d1 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalEISEC = totalEISEC + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalEISEC = totalEISEC + 0;
                    }

                    // This is the group's employee share plus its employer share. For example, a
                    // deduction of -12.50 plus an employer earning of 15.00 gives TotalEIS 27.50.
                    DataRowExtensions.SetField<double>(dr, "TotalEIS", d1 + d2);
                    // This is assigned from the running totals, not accumulated. Its value after
                    // the last group is the grand total across all groups.
                    totalcolumn5 = totalEISEC + totalEREIS;

                    // SOCSO follows the same pattern as EIS: employer amounts come from EARNING at
                    // ordinal 12 and employee amounts from DEDUCTION at ordinal 14.
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer SOCSO'");

                    double d4 = 0;
                    double d5 = 0;


                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d5 = d5 + 0;
                                totalhertSE = totalhertSE + 0;
                            }
                            else
                            {
                                d5 = d5 + Convert.ToDouble(drerEIS[k][12]);
                                totalhertSE = totalhertSE + Convert.ToDouble(drerEIS[k][12]);
                            }

                        }

                    }
                    else
                    {
                        totalhertSE = totalhertSE + 0;
                    }

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'Employee SOCSO'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d4 = d4 + 0;
                                totalSOCSOEC = totalSOCSOEC + 0;
                            }
                            else
                            {
                                d4 = d4 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalSOCSOEC = totalSOCSOEC + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalSOCSOEC = totalSOCSOEC + 0;
                    }

                    DataRowExtensions.SetField<double>(dr, "TotalSOCSO", d4 + d5);
                    // This is reassigned each pass, so only the value after the final group
                    // reaches COMTOTAL.
                    totalcolumn9 = totalhertSE + totalSOCSOEC;

                    // EPF combines four sources: employer EPF, employee EPF, and voluntary EPF
                    // recorded as both an earning and a deduction under the same 'EPFVOL EMP'
                    // label.
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EPF'");

                    double d6 = 0;
                    double d7 = 0;
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d7 = d7 + 0;
                                totalEPFEC = totalEPFEC + 0;
                            }
                            else
                            {
                                d7 = d7 + Convert.ToDouble(drerEIS[k][12]);
                                totalEPFEC = totalEPFEC + Convert.ToDouble(drerEIS[k][12]);
                            }
                        }
                    }
                    else
                    {
                        totalEPFEC = totalEPFEC + 0;
                    }

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'Employee EPF'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d6 = d6 + 0;
                                totalcolumn1 = totalcolumn1 + 0;
                            }
                            else
                            {
                                d6 = d6 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalcolumn1 = totalcolumn1 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalcolumn1 = totalcolumn1 + 0;
                    }

                    //EPF - EPF VOL employer
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'EPFVOL EMP'");
                    double d8 = 0;
                    double d9 = 0;
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d7 = d7 + 0;
                                totalEPFEMP = totalEPFEMP + 0;
                            }
                            else
                            {
                                d7 = d7 + Convert.ToDouble(drerEIS[k][12]);
                                totalEPFEMP = totalEPFEMP + Convert.ToDouble(drerEIS[k][12]);
                            }
                        }
                    }
                    else
                    {
                        totalEPFEMP = totalEPFEMP + 0;
                    }

                    // The voluntary EPF deduction uses the same label as the earning above. It is
                    // told apart only by the DEDUCTION column.
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'EPFVOL EMP'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d8 = d8 + 0;
                                totalcolumn3 = totalcolumn3 + 0;
                            }
                            else
                            {
                                d8 = d8 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalcolumn3 = totalcolumn3 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalcolumn3 = totalcolumn3 + 0;
                    }
                    // This is the group's EPF total from all four sources, counting positive
                    // values only. For example, employer 110, employee deduction -90, voluntary
                    // earning 20 and voluntary deduction -10 give 230.
                    DataRowExtensions.SetField<double>(dr, "TotalEPF", d6 + d7 + d8 + d9);
                    // The grand EPF total is rebuilt from the four running sums on every pass. Its
                    // final value covers all groups.
                    totalcolumn13 = totalcolumn1 + totalEPFEC + totalcolumn3 + totalEPFEMP;
                }

                // COMTOTAL must already hold at least one row. If it has none, Rows[0] throws
                // IndexOutOfRangeException. Only the first row receives the grand totals.
                DataRow drAnother = DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0];
                System.Data.DataRowExtensions.SetField<double>(drAnother, "ErEIS", totalc_ER_EIS);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "HRD", totalhrd);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "TotalEIS", totalcolumn5);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "TotalSOCSO", totalcolumn9);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "TotalEPF", totalcolumn13);
            }
        }


        private string CheckIsEmptyData(DbConnect DbConn, string TableName, string columnName, string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                var selectIds = DbConn.dbDataSet.Tables[TableName].AsEnumerable().Where(e => string.IsNullOrEmpty(e.Field<string>(columnName))).Select(e => e.Field<int>("ID")).ToList();
                DbConn.OpenTable("SELECT DISTINCT EMPCODE FROM P_HTRX WHERE ID IN (" + string.Join(",", selectIds) + ")", "dtInactiveEmployee");
                throw new Exception(String.Join(",", DbConn.dbDataSet.Tables["dtInactiveEmployee"].AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()).ToList<string>()) +
                                    "\n" + "Opps! Employee(s) above appear to have payroll data but not an active staff in selected period.\nPlease try to check if employee(s) above has last payment date earlier than period selected.\nYou can contact support if you need more help.");
            }
            return "";
        }

        public DataTable LoadEmpNoForDemographicReport(BO.ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            var output = new DataTable();

            DateTime periodFrom = DateTime.ParseExact(reportUtil.PeriodFrom + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime periodTo = periodFrom.AddMonths(1).AddDays(-1);


            string strSql = "\r\n SELECT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV WITH(NOLOCK),EMPLOYEE WITH(NOLOCK) WHERE \r\n" +
                            " EMPSERV.DEPARTMENT IN('" + reportUtil.DEPFROMTO + "') \r\n" +
                            " AND EMPSERV.COST_CENTRE IN('" + reportUtil.CSTFROMTO + "') \r\n" +
                            " AND EMPSERV.DIVISION IN('" + reportUtil.DIVFROMTO + "') \r\n" +
                            " AND EMPSERV.SECTION IN('" + reportUtil.SECFROMTO + "') \r\n" +
                            " AND EMPSERV.CATEGORY IN('" + reportUtil.CATFROMTO + "') \r\n" +
                            " AND EMPSERV.OCCUPATION IN('" + reportUtil.OCUFROMTO + "') \r\n" +
                            " AND PERIOD = @PERIOD\r\n" +
                            " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                            " AND EMPLOYEE.EMP_NO <> '' " + query.XQuery + query.UQuery;

            if (reportUtil.Cycle == "M")
                strSql = strSql + "\r\n UNION SELECT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV WITH(NOLOCK),EMPLOYEE WITH(NOLOCK) WHERE \r\n" +
                                  " EMPSERV.OLD_DEPARTMENT IN('" + reportUtil.DEPFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_COST_CENTRE IN('" + reportUtil.CSTFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_DIVISION IN('" + reportUtil.DIVFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_SECTION IN('" + reportUtil.SECFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_CATEGORY IN('" + reportUtil.CATFROMTO + "') \r\n" +
                                  " AND EMPSERV.OLD_OCCUPATION IN('" + reportUtil.OCUFROMTO + "') \r\n" +
                                  " AND PERIOD = @PERIOD\r\n" +
                                  " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                                  " AND EMPLOYEE.EMP_NO <> '' " + query.XQuery + query.UQuery;

            strSql = strSql + "\r\n ORDER BY " + reportUtil.OrderBy;


            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "Period", reportUtil.PeriodFrom },
                    { dbconn.ParamSyntax + "StartDate", periodFrom },
                    { dbconn.ParamSyntax + "EndDate", periodTo },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetEmployeeInfoForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            // get end date
            DateTime endDate;
            int periodYear = Convert.ToInt32(Period.Substring(0, 4));
            int periodMonth = Convert.ToInt32(Period.Substring(4, 2));

            if (Cycle == "M")
                endDate = new DateTime(periodYear, periodMonth, 15);
            else
            {
                DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                payDate = payDate.AddMonths(1);
                endDate = payDate.AddDays(-1);
            }

            var output = new DataTable();
            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "') " +
                     "SELECT EMPLOYEE.EMP_NO, \r\n        EMPLOYEE.EMP_NAME, \r\n        EMPLOYEE.NEW_IC, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_DIVISION ELSE EMPSERV.DIVISION END DIVISION, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_SECTION ELSE EMPSERV.SECTION END SECTION, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_DEPARTMENT ELSE EMPSERV.DEPARTMENT END DEPARTMENT, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_COST_CENTRE ELSE EMPSERV.COST_CENTRE END COSTCENTER, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_CATEGORY ELSE EMPSERV.CATEGORY END CATEGORY, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_OCCUPATION ELSE EMPSERV.OCCUPATION END OCCUPATION, \r\n        EMPLOYEE.HIRED_DATE, \r\n        EMPLOYEE.TERMINATION_DATE, \r\n        EMPLOYEE.DOB, \r\n        EMPSERV.AGE, \r\n        EMPLOYEE.SEX, \r\n        EMPLOYEE.NATIONAL_CODE, \r\n        EMPLOYEE.RACE_CODE, \r\n        EMPLOYEE.MARITAL_STATUS, \r\n        EMPLOYEE.EDUCATION_CODE, \r\n        EMPSERV.EFFECTIVE_DATE AS \r\n        INCRE_REVIEW_DATE, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_GRADE ELSE EMPSERV.GRADE END GRADE, \r\n        EMPSERV.PAYMENT_DATE, \r\n        (CONVERT(DECIMAL(10, 2), ((EMPSERV.LEN_OF_SVS_YRS * 12) + \r\n                                      EMPSERV.LEN_OF_SVS_MTH)) / 12) \r\n        [SVR_LENGTH], 0.0 AS POS_LENGTH,\r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_SALARY ELSE EMPSERV.NEW_SALARY END NEW_SALARY, \r\n        EMPLOYEE.CLASSIFICATION_CODE, \r\n        CASE WHEN EMPSERV.EFFECTIVE_DATE > @PayEffDate THEN EMPSERV.OLD_EMPLOYMENT_TYPE ELSE EMPSERV.EMPLOYMENT_TYPE END EMPLOYMENT_TYPE, \r\n        EMPLOYMENT_TYPE, \r\n        EMPLOYEE.WP_TYPE, \r\n        EMPLOYEE.EMP_PASS_AC_NO, \r\n        EMPLOYEE.EMP_PASS_ISSUE_DATE, \r\n        EMPLOYEE.EMP_PASS_EXPIRY, \r\n        ''                                                             PAYCODE, \r\n        0.0                                                            AMT_EE, \r\n        0.0                                                            AMT_ER, \r\n        0.0                                                            FREQUENCY, \r\n        0.0                                                            RATE, \r\n        ''                                                             TRANSTYPE, \r\n        EMPLOYEE.PAY_TYPE, EMPLOYEE.WORKGROUP \r\n FROM   EMPLOYEE WITH(NOLOCK), \r\n        EMPSERV WITH(NOLOCK), " + TempTable + " T\r\n WHERE  EMPLOYEE.EMP_NO = EMPSERV.EMP_NO \r\n        AND EMPSERV.PERIOD = @PERIOD\r\n        AND EMPLOYEE.EMP_NO = T.EMP_NO " +
                     " DROP TABLE " + TempTable;

            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "Period", Period },
                    { dbconn.ParamSyntax + "CYCLE", Cycle },
                    { dbconn.ParamSyntax + "PayEffDate", endDate },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetEmployeePOSLenNIncrReviewDateForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            DateTime endDate;
            int periodYear = Convert.ToInt32(Period.Substring(0, 4));
            int periodMonth = Convert.ToInt32(Period.Substring(4, 2));
            DateTime firstDayOfMonth = new DateTime(periodYear, periodMonth, 1);

           
            if (Cycle == "M")
                endDate = new DateTime(periodYear, periodMonth, 15);
            else
            {
                DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                payDate = payDate.AddMonths(1);
                endDate = payDate.AddDays(-1);
            }


            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')";
            strSql = strSql + "\r\n " +
                              "\tSELECT P.EMP_NO, P.PAY_EFFECTIVE_DATE AS INCRE_REVIEW_DATE, CONVERT(DECIMAL(10,2),(CONVERT(DECIMAL(10,2),DATEDIFF(M, P.PAY_EFFECTIVE_DATE, @FirstDayOfMonth))/12)) AS POS_LENGTH \r\n " +
                              "\tFROM (SELECT EMP_NO, PAY_EFFECTIVE_DATE, CAREERID, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) AS RN\t\r\n " +
                              "\tFROM EMP_PROS WITH(NOLOCK) \t\r\n " +
                              "\tWHERE CODE IN ('PROM', 'REDESIGN', 'DEMOTED') \t\r\n " +
                              "\tAND PAY_EFFECTIVE_DATE <= @PayEffDate\t\r\n " +
                              "\t) AS P\t\r\n " +
                              "\tINNER JOIN " + TempTable + " AS T \t\r\n " +
                              "\tON T.EMP_NO = P.EMP_NO \r\n " +
                              "\tLEFT JOIN (SELECT EMP_NO, PAY_EFFECTIVE_DATE,  CAREERID, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, ID DESC) AS RN\t\r\n " +
                              "\tFROM EMP_PROS WITH(NOLOCK) WHERE CODE IN ('REJOIN', 'REINSTATE') AND PAY_EFFECTIVE_DATE <=  @PayEffDate \t\r\n " +
                              "\t) AS R\t\r\n " +
                              "\tON P.EMP_NO = R.EMP_NO \t\r\n " +
                              "\tAND P.RN = R.RN\t\r\n " +
                              "\tWHERE (R.PAY_EFFECTIVE_DATE IS NULL  OR P.PAY_EFFECTIVE_DATE >= R.PAY_EFFECTIVE_DATE)\t\r\n " +
                              "\tAND (R.CAREERID IS NULL OR P.CAREERID >= R.CAREERID)\t\r\n " +
                              "\tAND P.RN = 1\t" +
                              "; DROP TABLE " + TempTable;


            var output = new DataTable();

            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "FirstDayOfMonth", firstDayOfMonth },
                    { dbconn.ParamSyntax + "PayEffDate", endDate },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }


            return output;
        }

        public DataTable GetCodeTableForDemographicReport(DbConnect dbconn)
        {
            var cl = new DataTable();
            try
            {
                string strSql = "SELECT CATEGORY, CODE, MAPCODE, N2CLAIM, [DESC] \r\n FROM CODE WITH(NOLOCK) \r\n WHERE CATEGORY IN('DEP', 'NAT', 'RAC', 'EDU','TER','HOL')";
                dbconn.FillTable(strSql, dbconn.dbTrans, ref cl);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {

            }

            return cl;
        }

        public DataTable GetEmpMiscForDemographicReport(string EmpCodeAll, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();

            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "') " +
                     "SELECT EMPMISC.EMP_NO, CODE1 AS SOURCE_OF_HIRE , CODE2 AS MUSLIM_REPRESETATIVE FROM EMPMISC WITH(NOLOCK) INNER JOIN \t" + TempTable + " AS T ON EMPMISC.EMP_NO = T.EMP_NO;";


            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, ref output);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }


            return output;
        }

        public DataTable GetEmpTerminationForDemographicReport(string EmpCodeAll, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                              "\r\n " +
                              "\tSELECT EMP_NO,REASON_TERMINATE_CODE, REMARK\t\r\n " +
                              "\tFROM (\t\r\n " +
                              "\tSELECT TERMINATION.EMP_NO,TERMINATION.REASON_TERMINATE_CODE,  TERMINATION.REMARK, ROW_NUMBER() OVER (PARTITION BY TERMINATION.EMP_NO ORDER BY TERMINATION.TERMINATION_DATE DESC) TRN \t\r\n " +
                              "\tFROM TERMINATION WITH(NOLOCK) , " + TempTable + " T\t\r\n " +
                              "\tWHERE TERMINATION.EMP_NO = T.EMP_NO\t\r\n " +
                              "\tAND IS_WITHDRAWN <> 'T' AND IS_REEMPLOYMENT <> 'T') AS A\t\r\n "+
                              "\tWHERE TRN = 1\t";

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, ref output);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }


            return output;
        }

        public DataTable GetSelectedEmployeeWeekHoursForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            DateTime startDate, endDate;
            int periodYear = Convert.ToInt32(Period.Substring(0, 4));
            int periodMonth = Convert.ToInt32(Period.Substring(4, 2));
            if (Cycle == "M")
            {
                startDate = new DateTime(periodYear, periodMonth, 1);
                endDate = new DateTime(periodYear, periodMonth, 15);
            }
            else
            {
                if (Cycle == "E','M")
                {
                    startDate = new DateTime(periodYear, periodMonth, 1);
                    DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                    payDate = payDate.AddMonths(1);
                    endDate = payDate.AddDays(-1);
                }
                else
                {
                    startDate = new DateTime(periodYear, periodMonth, 16);
                    DateTime payDate = new DateTime(periodYear, periodMonth, 1);
                    payDate = payDate.AddMonths(1);
                    endDate = payDate.AddDays(-1);
                }
            }
            var output = new DataTable();

            string strSql = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            // Create Table
            strSql = strSql + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')";
            strSql = strSql + "\r\n " +
                              "\tSELECT TMS.EMP_NO,SUM(NM_HRS) AS NM_HRS, SUM(CASE WHEN PH_DAY1 > 0 THEN NM_HRS ELSE 0 END) AS WK_HRS2 \t\r\n " +
                              "\tFROM TMS_TRANS AS TMS WITH(NOLOCK) INNER JOIN \t" + TempTable + " AS T\r\n " +
                              "\tON TMS.EMP_NO = T.EMP_NO \t\r\n " +
                              "\tWHERE TMS.DATE BETWEEN  @StartDate  AND @EndDate \r\n " +
                              "\tGROUP BY TMS.EMP_NO; " +
                              "DROP TABLE " + TempTable;
            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "StartDate", startDate },
                    { dbconn.ParamSyntax + "EndDate", endDate },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {

                throw e;
            }
            return output;
        }

        public DataTable GetSelectedDataForDemographicReport(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            string sqlCycle = Cycle;

            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                "\r\nSELECT EMPCODE,PAYCODE,CASE WHEN PAYCODE='CPFEMP' THEN ABS(AMT_EE) ELSE AMT_EE END AMT_EE,AMT_ER,FREQUENCY,RATE,TRANSTYPE,CYCLE FROM P_HTRX WITH(NOLOCK)," + TempTable + " T WHERE P_HTRX.PERIOD=@PERIOD AND P_HTRX.EMPCODE=T.EMP_NO AND P_HTRX.CYCLE IN ('" + sqlCycle + "')" +
                "\r\nDROP TABLE " + TempTable;

            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable LoadEmpNoForPayJournalReport(BO.ReportUtility reportUtil, Query query, DbConnect dbconn)
        {
            var output = new DataTable();

            DateTime periodStart = DateTime.ParseExact(reportUtil.PeriodTo + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime periodEnd = periodStart.AddMonths(1).AddDays(-1);

            string strSql = "\r\n SELECT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV WITH(NOLOCK),EMPLOYEE WITH(NOLOCK) WHERE \r\n" +
                            " EMPSERV.DEPARTMENT IN('" + reportUtil.DEPFROMTO + "') \r\n" +
                            " AND EMPSERV.COST_CENTRE IN('" + reportUtil.CSTFROMTO + "') \r\n" +
                            " AND EMPSERV.DIVISION IN('" + reportUtil.DIVFROMTO + "') \r\n" +
                            " AND EMPSERV.SECTION IN('" + reportUtil.SECFROMTO + "') \r\n" +
                            " AND EMPSERV.CATEGORY IN('" + reportUtil.CATFROMTO + "') \r\n" +
                            " AND EMPSERV.OCCUPATION IN('" + reportUtil.OCUFROMTO + "') \r\n" +
                            " AND PERIOD = @PERIOD\r\n" +
                            " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n" +
                            " AND EMPLOYEE.EMP_NO <> '' "+query.XQuery + query.UQuery +
                            "\r\n ORDER BY " + reportUtil.OrderBy;


            try
            {
                var parameters = new Dictionary<string, dynamic>()
                {
                    { dbconn.ParamSyntax + "Period", reportUtil.PeriodTo },
                    { dbconn.ParamSyntax + "StartDate", periodStart },
                    { dbconn.ParamSyntax + "EndDate", periodEnd },
                };

                dbconn.FillTable(strSql, dbconn.dbTrans, ref output, parameters);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetEmployeeInfoForPayJournalReport(string EmpCodeAll, string Period, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "') " +
                                    "SELECT EMPLOYEE.EMP_NO, \r\n        EMPLOYEE.EMP_NAME, \r\n        EMPLOYEE.NEW_IC, \r\n        EMPSERV.DIVISION, \r\n        EMPSERV.SECTION, \r\n        EMPSERV.DEPARTMENT, \r\n        EMPSERV.COST_CENTRE AS COSTCENTER, \r\n        EMPSERV.CATEGORY, \r\n        EMPSERV.OCCUPATION, \r\n        EMPLOYEE.TERMINATION_DATE, \r\n        EMPSERV.EMPLOYMENT_TYPE AS \r\n        EMPLOYMENT_TYPE, \r\n        HIRED_DATE, EMPLOYEE.PAY_TYPE, EMPSERV.NEW_SALARY, BANK_BRANCH_CODE, IS_SEMI_MTH, EMPLOYEE.WORKGROUP\r\n FROM   EMPLOYEE WITH(NOLOCK), \r\n        EMPSERV WITH(NOLOCK), " + TempTable + " T\r\n WHERE  EMPLOYEE.EMP_NO = EMPSERV.EMP_NO \r\n        AND EMPSERV.PERIOD = @PERIOD\r\n        AND EMPLOYEE.EMP_NO = T.EMP_NO " +
                                    " DROP TABLE " + TempTable;
            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return output;
        }

        public DataTable GetEmpBankForPayJournalReport(string EmpCodeAll, string Period, string Cycle, DbConnect dbconn)
        {
            var output = new DataTable();

            string sqlString =
                              "\r\n \tSELECT EMP_NO, BANK_ID, BANK_AC_NO, PERIOD, CYCLE \t\t\r\n " +
                              "\tFROM ( SELECT EMP_NO, BANK_ID, BANK_AC_NO, PERIOD, CYCLE, BANK_AMT, TRAN_AMT\t\t\r\n " +
                              "\t\t,  ROW_NUMBER () OVER (PARTITION BY EMP_NO,CYCLE ORDER BY abs(BANK_AMT) DESC, abs(TRAN_AMT) DESC) RN \t\r\n " +
                              "\t\tFROM BANKTRX \t\r\n " +
                              "\t\tWHERE PERIOD = @PERIOD AND EMP_NO IN ('" + EmpCodeAll + "') \r\n " +
                              "\t) BKTRX WHERE RN = 1";


            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };

            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, ref output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return output;
        }

        public DataTable GetPhtxForEmpNos_LORREVEX(string EmpCodeAll, string Period, string Cycle, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                                    "\r\nSELECT EMPCODE,PAYCODE,AMT_EE,AMT_ER,FREQUENCY,RATE,TRANSTYPE, CYCLE FROM P_HTRX WITH(NOLOCK)," + TempTable + " T WHERE P_HTRX.PERIOD=@PERIOD AND P_HTRX.EMPCODE=T.EMP_NO AND P_HTRX.CYCLE IN ('" + Cycle + "')" +
                                    "\r\nDROP TABLE " + TempTable;
            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

        public DataTable GetPhtxForEmpNosNPayCode_LORREVEX(string EmpCodeAll, string Period, string Cycle, string PayCodes, string TempTable, DbConnect dbconn)
        {
            var output = new DataTable();
            string sqlString = " IF OBJECT_ID('tempdb.." + TempTable + "') IS NOT NULL \r\n DROP TABLE " + TempTable;
            sqlString = sqlString + "\r\n SELECT EMP_NO INTO " + TempTable + " FROM EMPLOYEE WHERE  EMP_NO IN ('" + EmpCodeAll + "')" +
                                    "\r\nSELECT EMPCODE,PAYCODE,AMT_EE,AMT_ER,FREQUENCY,RATE,TRANSTYPE, CYCLE FROM P_HTRX WITH(NOLOCK)," + TempTable + " T WHERE P_HTRX.PERIOD=@PERIOD AND P_HTRX.EMPCODE=T.EMP_NO AND P_HTRX.CYCLE IN ('" + Cycle + "') AND P_HTRX.PAYCODE IN ('" + PayCodes + "')" +
                                    "\r\nDROP TABLE " + TempTable;
            var parameters = new Dictionary<string, dynamic>()
            {
                { dbconn.ParamSyntax + "PERIOD", Period },
            };
            try
            {
                dbconn.FillTable(sqlString, dbconn.dbTrans, output, parameters);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return output;
        }

    
        /// <summary>
        /// Two-level count. cat1 follows GB1 and cat2 follows GB2, each independently. This one
        /// always calls Payroll_EmployeeCountGB2 and never passes a user id.
        /// </summary>
        public bool OpenEmpCountbyGB2(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            isMultiCurrency = PayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            var param = new Dictionary<string, object>();

            string cat1 = string.Empty;
            string cat2 = string.Empty;

            if (itemPayroll.GB1 == "COSTCENTER")
            {
                cat1 = "CST";

            }
            else if (itemPayroll.GB1 == "CATEGORY")
            {
                cat1 = "CAT";

            }
            else if (itemPayroll.GB1 == "DEPARTMENT")
            {
                cat1 = "DEP";

            }
            else if (itemPayroll.GB1 == "COMPANY")
            {
                cat1 = "COM";
            }
            else if (itemPayroll.GB1 == "SECTION")
            {
                cat1 = "SEC";
            }
            else if (itemPayroll.GB1 == "DIVISION")
            {
                cat1 = "DIV";
            }
            else if (itemPayroll.GB1 == "OCCUPATION")
            {
                cat1 = "OCU";
            }

            // An unmatched GB2 leaves cat2 empty while cat1 may still be set.
            if (itemPayroll.GB2 == "COSTCENTER")
            {
                cat2 = "CST";
            }
            else if (itemPayroll.GB2 == "CATEGORY")
            {
                cat2 = "CAT";
            }
            else if (itemPayroll.GB2 == "DEPARTMENT")
            {
                cat2 = "DEP";
            }
            else if (itemPayroll.GB2 == "COMPANY")
            {
                cat2 = "COM";
            }
            else if (itemPayroll.GB2 == "SECTION")
            {
                cat2 = "SEC";
            }
            else if (itemPayroll.GB2 == "DIVISION")
            {
                cat2 = "DIV";
            }
            else if (itemPayroll.GB2 == "OCCUPATION")
            {
                cat2 = "OCU";
            }
            param.Add("@LOGINPERIOD", itemPayroll.Period);
            param.Add("@PERIODFROM", itemPayroll.Period);
            param.Add("@PERIODTO", itemPayroll.Period);
            param.Add("@EMPLOYEEFROM", itemPayroll.EmpNoFrom);
            param.Add("@EMPLOYEETO", itemPayroll.EmpNoTo);
            param.Add("@Cycle", itemPayroll.Cycle.Replace("'", ""));
            param.Add("@DATETYPE", "");
            param.Add("@CAT1", cat1);
            param.Add("@CAT2", cat2);
            param.Add("@GB1", itemPayroll.GB1 == "" ? itemPayroll.GB1 : "EMPSERV." + itemPayroll.GB1.Replace("COSTCENTER", "COST_CENTRE"));
            param.Add("@GB2", itemPayroll.GB2 == "" ? itemPayroll.GB2 : "EMPSERV." + itemPayroll.GB2.Replace("COSTCENTER", "COST_CENTRE"));
            param.Add("@ORDERBY", "");
            param.Add("@HIDEWAGE", ReportEngine.HideWage());
            param.Add("@XQUERY", ReportEngine.XQuery());
            param.Add("@UQUERY", ReportEngine.UQuery(new Dictionary<string, string>
                {
                    { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" },
                    { "EMPLOYEE.COMPANYCODE", "P.COMPANY" },
                }));
            param.Add("@IsEncrypt", PayrollSession.IsEncrypt);
            param.Add("@Department", itemPayroll.DepFromTo);
            param.Add("@CostCentre", itemPayroll.CstFromTo);
            param.Add("@ExcludeZeroStaff", HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1" ? "1" : "0");
            param.Add("@showOCU", "");
            param.Add("@ReportType", "");
            param.Add("@MultiCurrency", isMultiCurrency.ToString().ToUpper());


            DataTable dt = new DataTable(sTableName);
            bool load = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCountGB2", ref dt, param);
            if (!load)
                throw new Exception(DbConn.ErrMsg);
            DbConn.dbDataSet.Tables.Add(dt);

            return true;
        }
}
}
