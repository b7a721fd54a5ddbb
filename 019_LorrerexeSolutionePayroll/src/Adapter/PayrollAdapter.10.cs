using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter {
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayrollAdapter {

        #region Working Hour Report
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
        #endregion Working Hour Report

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

    }
}
