/*
 * Reads the data used to cost labour: timesheet and allowance rows from stored procedures,
 * overtime rates for a profile, the timesheet job-sheet layout rows, and one employee's pay inputs
 * for an hourly rate. Each method fills a new DataTable through the DbConnect passed in, then
 * checks dbConn.ErrMsg and throws an Exception with its trimmed text when it is not empty.
 * Otherwise it returns the table, which may have no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Runtime.InteropServices.WindowsRuntime;

namespace Lorrerex.eSolution.ePayroll.DAL {
    /// <summary>
    /// Holds no state, because the connection comes in on every call, so one instance can serve
    /// calls on different connections.
    /// </summary>
    public class GLProjectCostDAL {
        public GLProjectCostDAL() { }

        /// <summary>
        /// Runs SP_GET_LABOURS_TIMESHEET with eight fixed parameters taken from the report filter,
        /// period, cycle and query objects, plus any extra ones. Every key is prefixed with
        /// dbConn.ParamSyntax.
        /// </summary>
        public DataTable GetTimeSheetData(ReportUtility rptUtil, Period payPeriod, Cycle payCycle, Query adQuery, Dictionary<string, object> additionalParam, DbConnect dbConn) {
            DataTable dt = new DataTable();
             Dictionary<string, object> param = new Dictionary<string, object>() {
                 { dbConn.ParamSyntax + "FROMTOSQL", rptUtil.EmpNo },
                 { dbConn.ParamSyntax + "Period",  payPeriod.Value },
                 { dbConn.ParamSyntax + "Cycle",  payCycle.sCycle },
                 { dbConn.ParamSyntax + "XQUERY",  adQuery.XQuery },
                 { dbConn.ParamSyntax + "UQUERY",  adQuery.UQuery },
                 { dbConn.ParamSyntax + "COMPANY",  rptUtil.Company },
                 { dbConn.ParamSyntax + "DEPARTMENT",  rptUtil.DepFrom },
                 { dbConn.ParamSyntax + "IsEncrypt", dbConn.IsEncrypt },
            };
            // Extra entries are added with Dictionary.Add, so an extra key such as "Period"
            // collides with a built-in key and throws ArgumentException before the procedure runs.
            // A null or empty dictionary adds nothing.
            if (additionalParam != null && additionalParam.Count > 0) {
                foreach (var k in additionalParam) {
                    param.Add(dbConn.ParamSyntax + k.Key, k.Value);
                }
            }
            dbConn.ExecuteStoredProcedure("SP_GET_LABOURS_TIMESHEET", dt, param);

            // The call's outcome is read from ErrMsg after it returns, so a failure surfaces here
            // as an Exception rather than as an empty table.
            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) {
                throw new Exception(dbConn.ErrMsg.Trim());
            }

            return dt;
        }

        /// <summary>
        /// Takes the same parameters and handles extra keys the same way as GetTimeSheetData, but
        /// runs SP_GET_LABOURS_ALLOWANCES.
        /// </summary>
        public DataTable GetPayAllowanceData(ReportUtility rptUtil, Period payPeriod, Cycle payCycle, Query adQuery, Dictionary<string, object> additionalParam, DbConnect dbConn) {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>() {
                 { dbConn.ParamSyntax + "FROMTOSQL", rptUtil.EmpNo },
                 { dbConn.ParamSyntax + "Period",  payPeriod.Value },
                 { dbConn.ParamSyntax + "Cycle",  payCycle.sCycle },
                 { dbConn.ParamSyntax + "XQUERY",  adQuery.XQuery },
                 { dbConn.ParamSyntax + "UQUERY",  adQuery.UQuery },
                 { dbConn.ParamSyntax + "COMPANY",  rptUtil.Company },
                 { dbConn.ParamSyntax + "DEPARTMENT",  rptUtil.DepFrom },
                 { dbConn.ParamSyntax + "IsEncrypt", dbConn.IsEncrypt },
            };

            if (additionalParam != null && additionalParam.Count > 0) {
                foreach (var k in additionalParam) {
                    param.Add(dbConn.ParamSyntax + k.Key, k.Value);
                }
            }

            dbConn.ExecuteStoredProcedure("SP_GET_LABOURS_ALLOWANCES", dt, param);

            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) {
                throw new Exception(dbConn.ErrMsg.Trim());
            }

            return dt;
        }

        /// <summary>
        /// The caller builds the whole parameter dictionary and must include the PROFILECODE value.
        /// DISTINCT returns one row per different OT_RATE for that profile.
        /// </summary>
        public DataTable GetOTRate(Dictionary<string, object> param, DbConnect dbConn) {
            DataTable dt = new DataTable();
            string sql = "Select DIStinct OT_RATE from PPARA_OT where PROFILECODE = @PROFILECODE  ";
            dbConn.FillTable(sql, false, ref dt, param);

            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) {
                throw new Exception(dbConn.ErrMsg.Trim());
            }
            return dt;
        }
        public DataTable GetCFG_LAYOUT_TABLE(DbConnect dbConn) {
            DataTable dt = new DataTable();
            // Has a fixed filter and no parameters, so every call returns the same CFG_LAYOUT rows
            // for the Timesheet job sheet.
            string sql = "SELECT MODULE,TYPE,FIELD_NAME,DISPLAY_NAME,TABLE_NAME FROM CFG_LAYOUT where MODULE='Timesheet' and TYPE='jobsheet' ";
            dbConn.FillTable(sql, false, ref dt);

            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) {
                throw new Exception(dbConn.ErrMsg.Trim());
            }
            return dt;
        }

        public DataTable GetEmpInfoForHourlyRateComputation(string empNo, DateTime LastDateOfPayCycle, DbConnect dbConn) {
            //Single Call to database to Get the following parameters:
            //a.	CODE6 – Number of decimal places to show.
            //b.	PAY_TYPE – Employee Info.EMPLOYEE.PAY_TYPE, matched against PPARA_DR.DAY_DESC
            //c.	NEW_SALARY - Employee Info from the most recent EMP_PROS.NEW_SALARY based on param PAY_EFFECTIVE_DATE
            //d.	HRS_PER_DAY – Refer to PPARA_DR.DAILY_HOUR based on Employee Info.EMPLOYEE.PAY_TYPE
            //e.	HRS_WORK_PERYEAR – Employee Info from the most recent EMP_PROS.HRS_WORK_PERYEAR based on param PAY_EFFECTIVE_DATE

            DataTable dt = new DataTable();
            // The date is passed as a typed value with the time part dropped, so the comparison
            // on PAY_EFFECTIVE_DATE does not depend on any text date format.
            Dictionary<string, object> param = new Dictionary<string, object> {
                { dbConn.ParamSyntax + "EMP_NO", empNo },
                { dbConn.ParamSyntax + "PAY_EFFECTIVE_DATE", LastDateOfPayCycle.Date},
            };

            // The inner TOP 1 picks the employee's latest EMP_PROS row effective on or before the
            // cycle's last date. Ties on that date go to the higher CAREERID, so of two rows with
            // CAREERID 4 and 7, row 7 wins. The CASE rewrites pay types HRW, D1W and SNW to HR1,
            // D1 and SN before the join to PPARA_DR.DAY_DESC, and only the DEFAULT profile is
            // used.
            string sql = @"SELECT TOP 1 PAYPARA1.CODE6 AS DECIMALS, PPARA_DR.DAILY_HOUR AS HRS_WORK_PER_DAY, EMP.* 
FROM ( SELECT TOP 1 
		CASE EMPLOYEE.PAY_TYPE WHEN'HRW' THEN 'HR1' WHEN 'D1W' THEN 'D1' WHEN 'SNW' THEN 'SN' ELSE PAY_TYPE END AS PAY_TYPE, 
		NEW_SALARY, HRS_WORK_PERYEAR FROM EMPLOYEE 
		INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO 
		WHERE EMPLOYEE.EMP_NO = @EMP_NO AND PAY_EFFECTIVE_DATE <= @PAY_EFFECTIVE_DATE 
		ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC 
		)		EMP
		INNER JOIN PPARA_DR ON EMP.PAY_TYPE = PPARA_DR.DAY_DESC 
		INNER JOIN PAYPARA1 ON PPARA_DR.PROFILECODE = PAYPARA1.PROFILECODE WHERE PPARA_DR.PROFILECODE = 'DEFAULT' ";

            // The table has no rows when the employee has no EMP_PROS row by that date, or when
            // the mapped pay type has no DEFAULT PPARA_DR row.
            dbConn.FillTable(sql, false, ref dt, param);

            if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim())) {
                throw new Exception(dbConn.ErrMsg.Trim());
            }
            return dt;
        }

    }
}
