using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// AllowanceDAL members the BAL (EmployeeBAL, AllowanceBAL) uses.
    /// </summary>
    public partial class AllowanceDAL
    {
        /// <summary>
        /// The latest period (yyyyMM) of the employee service records, or "" when there are none.
        /// </summary>
        public string GetPeriodByEmpNo(DbConnect dbconn)
        {
            object result = null;
            dbconn.ExecuteScalar("SELECT MAX(PERIOD) FROM EMPSERV", dbconn.dbTrans, ref result);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }
        /// <summary>
        /// Runs sql with its @ names in the connection's parameter syntax; the error, if any, is thrown.
        /// </summary>
        private DataTable FillByParams(string strSQL, Dictionary<string, object> values, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            dbconn.FillTable(strSQL.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, dt, ToParams(values, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        private void ExecuteByParams(string strSQL, Dictionary<string, object> values, DbConnect dbconn)
        {
            dbconn.ExecuteNonQuery(strSQL.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, ToParams(values, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private static Dictionary<string, object> ToParams(Dictionary<string, object> values, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in values) param.Add(dbconn.ParamSyntax + kv.Key, kv.Value ?? DBNull.Value);
            return param;
        }

        #region Allocation (service bands and the allowance amount of each band: ALLO_SERVICE, ALLO_ALLOW)

        /// <summary>
        /// Every service band with the amount of the allowance in it (ALSID 0 and AMOUNT 0 where it has none).
        /// </summary>
        public DataTable GetAllocationSetting(string AllowCode, DbConnect dbconn)
        {
            return FillByParams("SELECT S.ID, S.SERVICE_FROM, S.SERVICE_TO, S.SERVICE_DESCR, ISNULL(A.ALS_ID, 0) AS ALSID, ISNULL(A.AMOUNT, 0) AS AMOUNT " +
                "FROM ALLO_SERVICE S LEFT JOIN ALLO_ALLOW A ON A.ALS_ID = S.ID AND A.ALLOW_CODE = @ALLOW_CODE ORDER BY S.SERVICE_FROM, S.ID",
                new Dictionary<string, object> { { "ALLOW_CODE", AllowCode } }, dbconn);
        }

        /// <summary>
        /// The service bands (years of service from/to), in order.
        /// </summary>
        public DataTable GetAllocationTable(DbConnect dbconn)
        {
            return FillByParams("SELECT ID, SERVICE_FROM, SERVICE_TO, SERVICE_DESCR FROM ALLO_SERVICE ORDER BY SERVICE_FROM, ID", new Dictionary<string, object>(), dbconn);
        }

        public DataTable GetAllocationTableByID(int ID, DbConnect dbconn)
        {
            return FillByParams("SELECT ID, SERVICE_FROM, SERVICE_TO, SERVICE_DESCR FROM ALLO_SERVICE WHERE ID = @ID",
                new Dictionary<string, object> { { "ID", ID } }, dbconn);
        }

        public void InsertAllocationService(decimal dFrom, decimal dTo, string Description, DbConnect dbconn)
        {
            ExecuteByParams("INSERT INTO ALLO_SERVICE (SERVICE_FROM, SERVICE_TO, SERVICE_DESCR) VALUES (@SERVICE_FROM, @SERVICE_TO, @SERVICE_DESCR)",
                new Dictionary<string, object> { { "SERVICE_FROM", dFrom }, { "SERVICE_TO", dTo }, { "SERVICE_DESCR", Description } }, dbconn);
        }

        public void UpdateAllocationService(decimal dFrom, decimal dTo, string Description, int ID, DbConnect dbconn)
        {
            ExecuteByParams("UPDATE ALLO_SERVICE SET SERVICE_FROM = @SERVICE_FROM, SERVICE_TO = @SERVICE_TO, SERVICE_DESCR = @SERVICE_DESCR WHERE ID = @ID",
                new Dictionary<string, object> { { "SERVICE_FROM", dFrom }, { "SERVICE_TO", dTo }, { "SERVICE_DESCR", Description }, { "ID", ID } }, dbconn);
        }

        public void DeleteAllocationService(int ID, DbConnect dbconn)
        {
            ExecuteByParams("DELETE FROM ALLO_SERVICE WHERE ID = @ID", new Dictionary<string, object> { { "ID", ID } }, dbconn);
        }

        /// <summary>
        /// The allowance amounts of the service band ALSID.
        /// </summary>
        public DataTable GetAllocationAllownaceByAlsID(int ALSID, DbConnect dbconn)
        {
            return FillByParams("SELECT ALS_ID, ALLOW_CODE, AMOUNT FROM ALLO_ALLOW WHERE ALS_ID = @ALS_ID ORDER BY ALLOW_CODE",
                new Dictionary<string, object> { { "ALS_ID", ALSID } }, dbconn);
        }

        public DataTable GetAllocationAllownce(string Code, int ALSID, DbConnect dbconn)
        {
            return FillByParams("SELECT ALS_ID, ALLOW_CODE, AMOUNT FROM ALLO_ALLOW WHERE ALLOW_CODE = @ALLOW_CODE AND ALS_ID = @ALS_ID",
                new Dictionary<string, object> { { "ALLOW_CODE", Code }, { "ALS_ID", ALSID } }, dbconn);
        }

        public void InsertAllocationAllowance(string Code, decimal Amount, int ALSID, DbConnect dbconn)
        {
            ExecuteByParams("INSERT INTO ALLO_ALLOW (ALS_ID, ALLOW_CODE, AMOUNT) VALUES (@ALS_ID, @ALLOW_CODE, @AMOUNT)",
                new Dictionary<string, object> { { "ALS_ID", ALSID }, { "ALLOW_CODE", Code }, { "AMOUNT", Amount } }, dbconn);
        }

        public void UpdateAllocationAllownace(decimal Amount, int ALSID, DbConnect dbconn)
        {
            ExecuteByParams("UPDATE ALLO_ALLOW SET AMOUNT = @AMOUNT WHERE ALS_ID = @ALS_ID",
                new Dictionary<string, object> { { "AMOUNT", Amount }, { "ALS_ID", ALSID } }, dbconn);
        }

        public void DeleteAllocationAllowanceByAlsID(int ALSID, DbConnect dbconn)
        {
            ExecuteByParams("DELETE FROM ALLO_ALLOW WHERE ALS_ID = @ALS_ID", new Dictionary<string, object> { { "ALS_ID", ALSID } }, dbconn);
        }

        /// <summary>
        /// The allowance codes an allocation (e.g. "Gross Salary" of the project costing) is made of.
        /// </summary>
        public void InsertAllocationMapping(string Allocation, string AllowCode, DbConnect dbconn)
        {
            ExecuteByParams("INSERT INTO ALLOCATION_MAPPING (ALLOCATION, ALLOW_CODE) VALUES (@ALLOCATION, @ALLOW_CODE)",
                new Dictionary<string, object> { { "ALLOCATION", Allocation }, { "ALLOW_CODE", AllowCode } }, dbconn);
        }

        public void DeleteAllocationMapping(string Allocation, string AllowCode, DbConnect dbconn)
        {
            ExecuteByParams("DELETE FROM ALLOCATION_MAPPING WHERE ALLOCATION = @ALLOCATION AND ALLOW_CODE = @ALLOW_CODE",
                new Dictionary<string, object> { { "ALLOCATION", Allocation }, { "ALLOW_CODE", AllowCode } }, dbconn);
        }

        #endregion

        #region Variable service point (SVSPERIOD: a percentage per company and period)

        public DataTable GetVariableServicePointByCompanyCode(string CompanyCode, int Year, DbConnect dbconn)
        {
            return FillByParams("SELECT ID, PERIOD, COMPANY_CODE, PERCENTS, USERID, MODIFIED_DATE FROM SVSPERIOD WHERE COMPANY_CODE = @COMPANY_CODE AND PERIOD LIKE @PERIOD ORDER BY PERIOD",
                new Dictionary<string, object> { { "COMPANY_CODE", CompanyCode }, { "PERIOD", Year.ToString() + "%" } }, dbconn);
        }

        public DataTable GetVariableServicePointByID(int ID, DbConnect dbconn)
        {
            return FillByParams("SELECT ID, PERIOD, COMPANY_CODE, PERCENTS, USERID, MODIFIED_DATE FROM SVSPERIOD WHERE ID = @ID",
                new Dictionary<string, object> { { "ID", ID } }, dbconn);
        }

        public void InserVariableServicePoint(VariableServicePoint obj, DbConnect dbconn)
        {
            ExecuteByParams("INSERT INTO SVSPERIOD (PERIOD, COMPANY_CODE, PERCENTS, USERID, MODIFIED_DATE) VALUES (@PERIOD, @COMPANY_CODE, @PERCENTS, @USERID, @MODIFIED_DATE)",
                new Dictionary<string, object> { { "PERIOD", obj.Period }, { "COMPANY_CODE", obj.CompanyCode }, { "PERCENTS", obj.Percents }, { "USERID", obj.UserID }, { "MODIFIED_DATE", obj.Modified_Date } }, dbconn);
        }

        public void UpdateVariableServicePoint(VariableServicePoint obj, DbConnect dbconn)
        {
            ExecuteByParams("UPDATE SVSPERIOD SET PERCENTS = @PERCENTS, USERID = @USERID, MODIFIED_DATE = @MODIFIED_DATE WHERE ID = @ID",
                new Dictionary<string, object> { { "PERCENTS", obj.Percents }, { "USERID", obj.UserID }, { "MODIFIED_DATE", obj.Modified_Date }, { "ID", obj.ID } }, dbconn);
        }

        #endregion

        /// <summary>
        /// The allowance setup rows of obj.YEAR (only the active ones when obj.IsOnlyActive), with
        /// CodeDesc "DESC [ALLOW_CODE]" for the drop-downs.
        /// </summary>
        public DataTable LoadDataForAllowanceSetupGrid(AllowanceSetup obj, string CustomizeCompany, DbConnect dbconn)
        {
            string strSQL = "SELECT ID, ALLOW_CODE, [YEAR], [DESC], [DESC] + ' [' + ALLOW_CODE + ']' AS CodeDesc, BMDESC, CUSTOMIZED_INDICATOR, FORMULA_CODE, IS_FORMULA, IS_PRORATE, IS_FUND, IS_TAX, " +
                "IS_OT, IS_RD, IS_NPL, IS_HRD, IS_ZAKAT, IS_BONUS, IS_GRP, IS_EPF, IS_SOCSO, IS_PCB, MAX_AMT, MIN_AMT, IS_DEDUCTION, IS_EIS, IS_VOL, IS_PCB_FREQ, IS_ACTIVE " +
                "FROM ALLOWNCE WHERE [YEAR] = @YEAR";
            if (obj.IsOnlyActive) strSQL += " AND ISNULL(IS_ACTIVE, 'T') <> 'F'";
            strSQL += " ORDER BY ALLOW_CODE";
            return FillByParams(strSQL, new Dictionary<string, object> { { "YEAR", obj.YEAR } }, dbconn);
        }

        /// <summary>
        /// The allowance list report: the allowances of the period's year among allowances (all
        /// when the list holds no code), without the inactive ones when reportutility.IncludeFlag.
        /// </summary>
        public DataTable LoadAllowanceDeductList(List<Allowance> allowances, ReportUtility reportutility, Period period, DbConnect dbconn)
        {
            Dictionary<string, object> values = new Dictionary<string, object> { { "YEAR", (period.Value ?? string.Empty).Length >= 4 ? period.Value.Substring(0, 4) : period.Year } };
            List<string> names = new List<string>();
            foreach (Allowance allowance in allowances ?? new List<Allowance>())
            {
                if (string.IsNullOrEmpty(allowance.Code)) continue;
                names.Add("@CODE" + names.Count);
                values.Add("CODE" + (names.Count - 1), allowance.Code);
            }
            string strSQL = "SELECT * FROM ALLOWNCE WHERE [YEAR] = @YEAR";
            if (names.Count > 0) strSQL += " AND ALLOW_CODE IN (" + string.Join(", ", names) + ")";
            if (reportutility.IncludeFlag) strSQL += " AND ISNULL(IS_ACTIVE, 'T') <> 'F'";
            strSQL += " ORDER BY ALLOW_CODE";
            return FillByParams(strSQL, values, dbconn);
        }

        /// <summary>
        /// Stores the ordering sequence (TRNNO) of the allowance in its year.
        /// </summary>
        public void UpdateOWS(Allowance obj, DbConnect dbconn)
        {
            ExecuteByParams("UPDATE ALLOWNCE SET TRNNO = @TRNNO WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR",
                new Dictionary<string, object> { { "TRNNO", obj.TRNNO }, { "ALLOW_CODE", obj.Code }, { "YEAR", GetYear(obj) } }, dbconn);
        }
        /// <summary>
        /// Marks the allowance obj.Code of its year as prorated or not (isProRate) with its cross
        /// rate, after its prorate setup (PPARA_PR) is written or removed.
        /// </summary>
        public void UpdateAllowanceFromProrateAllowance(Allowance obj, DbConnect dbconn)
        {
            ExecuteByParams("UPDATE ALLOWNCE SET IS_PRORATE = @IS_PRORATE, CROSS_RATE = @CROSS_RATE WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] = @YEAR",
                new Dictionary<string, object> { { "IS_PRORATE", obj.isProRate }, { "CROSS_RATE", obj.CrossRate.Value }, { "ALLOW_CODE", obj.Code }, { "YEAR", GetYear(obj) } }, dbconn);
        }

        /// <summary>
        /// The allowance row (ID, IS_TAX, DESC) of payCode in the latest year of the periods.
        /// </summary>
        public DataTable GetAllowancePivotTable(string payCode, List<Period> periodlst, DbConnect dbconn)
        {
            Dictionary<string, object> values = new Dictionary<string, object> { { "ALLOW_CODE", payCode } };
            List<string> names = new List<string>();
            foreach (Period period in periodlst ?? new List<Period>())
            {
                string year = !string.IsNullOrEmpty(period.Year) ? period.Year : ((period.Value ?? string.Empty).Length >= 4 ? period.Value.Substring(0, 4) : string.Empty);
                if (year == string.Empty || values.ContainsValue(year)) continue;
                names.Add("@YEAR" + names.Count);
                values.Add("YEAR" + (names.Count - 1), year);
            }
            if (names.Count == 0) return new DataTable();
            return FillByParams("SELECT TOP 1 ID, ISNULL(IS_TAX, 0) AS IS_TAX, [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = @ALLOW_CODE AND [YEAR] IN (" + string.Join(", ", names) + ") ORDER BY [YEAR] DESC", values, dbconn);
        }

        /// <summary>
        /// The description of payCode in the latest year of the periods, or payCode itself when it
        /// is no allowance.
        /// </summary>
        public string GetAllownceDescriptionPivotTable(string payCode, List<Period> periodlst, DbConnect dbconn)
        {
            DataTable dt = GetAllowancePivotTable(payCode, periodlst, dbconn);
            return dt.Rows.Count > 0 ? dt.Rows[0]["DESC"].ToString().Trim() : payCode;
        }

        #region NSP (National Service make-up pay report)

        /// <summary>
        /// The allowances of the year period.Year with their NSP and shift flags (ALLOW_CODE, DESCRIPTION, IS_SHIFT, IS_NSP).
        /// </summary>
        public DataTable LoadAllowanceByNSPReport(Period period, DbConnect dbconn)
        {
            return FillByParams("SELECT ALLOW_CODE, [DESC] AS DESCRIPTION, IS_SHIFT, IS_NSP FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE",
                new Dictionary<string, object> { { "YEAR", period.Year } }, dbconn);
        }

        /// <summary>
        /// The employee's NSP allowances paid in the six months of nspObj.PeriodArray (latest first), one row each:
        /// YTD01 to YTD06 the monthly amounts, oldest first, YTD07 their total, YTD09 to YTD11 nDay, NService and lnDay,
        /// DESC12 the allowance's shift flag.
        /// </summary>
        public DataTable GetAllowanceNSP(nsp nspObj, DbConnect dbconn)
        {
            string amt = "CONVERT(DECIMAL(18,2)," + Query.Decrypt("H.AMT_EE", dbconn.IsEncrypt) + ")";
            string strSQL = "SELECT H.EMPCODE, '1' AS ID, A.ALLOW_CODE, A.[DESC] AS ALLOW_DESC";
            for (int i = 1; i <= 6; i++)
                strSQL += ", SUM(CASE WHEN H.PERIOD = @P" + i + " THEN " + amt + " ELSE 0 END) AS YTD0" + i;
            strSQL += ", SUM(" + amt + ") AS YTD07, 0 AS YTD08, A.IS_SHIFT AS DESC12 FROM P_HTRX H INNER JOIN ALLOWNCE A ON A.ALLOW_CODE = H.PAYCODE AND A.[YEAR] = @YEAR"
                + " WHERE H.TRANSTYPE = 'ALLOW' AND H.TRIAL_RUN <> 'T' AND H.EMPCODE = @EMPCODE AND H.PERIOD BETWEEN @P1 AND @P6 AND A.IS_NSP = 'T'"
                + " GROUP BY H.EMPCODE, A.ALLOW_CODE, A.[DESC], A.IS_SHIFT ORDER BY A.ALLOW_CODE";
            Dictionary<string, object> values = new Dictionary<string, object> { { "EMPCODE", nspObj.EmpNo }, { "YEAR", nspObj.PeriodArray[0].Substring(0, 4) } };
            for (int i = 1; i <= 6; i++) values.Add("P" + i, nspObj.PeriodArray[6 - i]);
            DataTable dt = FillByParams(strSQL, values, dbconn);
            dt.Columns.Add("USER_ID");
            dt.Columns.Add("YTD09");
            dt.Columns.Add("YTD10");
            dt.Columns.Add("YTD11");
            foreach (DataRow dr in dt.Rows)
            {
                dr["USER_ID"] = nspObj.UserID;
                dr["YTD09"] = nspObj.nDay.ToString();
                dr["YTD10"] = nspObj.NService.ToString();
                dr["YTD11"] = nspObj.lnDay.ToString();
            }
            return dt;
        }

        #endregion
    }
}
