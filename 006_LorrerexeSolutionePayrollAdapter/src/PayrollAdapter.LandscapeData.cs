/*
 * Builds SQL text and fills report tables for payroll reports by filling a parameter dictionary
 * from the report settings and the web session, then running stored procedures on a shared
 * DbConnect whose dbDataSet collects each result as a named table. The two Get_LandscapeData
 * overloads run the same sequence: detailed transactions, totals grouped by both groups and by the
 * first group, deduction totals, employee counts and payment tables, then company-wide totals with
 * the groupings blanked. They change one dictionary between calls, so the order of removals and
 * resets decides which parameters each procedure receives. The other helpers build a bank
 * transaction select and an employee sub-select, copy P_HTRX rows into a per-user temp table, and
 * list employees found in P_HTRX but missing from EMPSERV.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Runs one employee-count procedure grouped by GB1 and adds the result to DbConn.dbDataSet
        /// under sTableName; it returns true whatever the procedure reports.
        /// </summary>
        public bool OpenEmpCountbyGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // Reads the session token into instance fields before anything else; a missing
            // "EPayrollToken" session entry makes the cast yield null and the member access throw.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            
            string CAT1 = String.Empty;
            string CAT2 = String.Empty;

            // Maps the GB1 grouping to the same three-letter code for both CAT1 and CAT2; any
            // other value, including empty, leaves both empty.
            if (itemPayroll.GB1 == "COSTCENTER")
            {
                CAT1 = "CST"; CAT2 = "CST";
            }
            else if (itemPayroll.GB1 == "CATEGORY")
            {
                CAT1 = "CAT"; CAT2 = "CAT";
            }
            else if (itemPayroll.GB1 == "DEPARTMENT")
            {
                CAT1 = "DEP"; CAT2 = "DEP";
            }
            else if (itemPayroll.GB1 == "COMPANY")
            {
                CAT1 = "COM"; CAT2 = "COM";
            }
                        
            // The table is named so callers can find it in dbDataSet; adding a second table with
            // the same name to that DataSet throws a DuplicateNameException.
            DataTable dt = new DataTable(sTableName);
            
            Dictionary<string, object> SetParam = new Dictionary<string, object>();

            SetParam.Add("@LOGINPERIOD", itemPayroll.Period);
            SetParam.Add("@PERIODFROM", itemPayroll.Period);
            SetParam.Add("@PERIODTO", itemPayroll.Period);
            SetParam.Add("@EMPLOYEEFROM", itemPayroll.EmpNoFrom);
            SetParam.Add("@EMPLOYEETO", itemPayroll.EmpNoTo);
            // Strips single quotes from the cycle list, so M1','M2 is passed as M1,M2.
            SetParam.Add("@Cycle", itemPayroll.Cycle.Replace("'", ""));
            SetParam.Add("@DATETYPE", "");
            SetParam.Add("@CAT1", CAT1);
            SetParam.Add("@CAT2", CAT2);
            // An empty grouping stays empty; otherwise it is prefixed with EMPSERV. and COSTCENTER
            // becomes COST_CENTRE, e.g. COSTCENTER gives EMPSERV.COST_CENTRE and DEPARTMENT gives
            // EMPSERV.DEPARTMENT. A null GB1 or GB2 fails the comparison and throws on Replace.
            SetParam.Add("@GB1", (itemPayroll.GB1 == "" ? itemPayroll.GB1 : "EMPSERV." + itemPayroll.GB1.Replace("COSTCENTER", "COST_CENTRE")));
            SetParam.Add("@GB2", (itemPayroll.GB2 == "" ? itemPayroll.GB2 : "EMPSERV." + itemPayroll.GB2.Replace("COSTCENTER", "COST_CENTRE")));
            SetParam.Add("@ORDERBY", "");
            SetParam.Add("@HIDEWAGE", ReportEngine.HideWage());
            SetParam.Add("@XQUERY", ReportEngine.XQuery());
            SetParam.Add("@UQUERY", ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P.COMPANY" } }));
            SetParam.Add("@IsEncrypt", PayrollSession.IsEncrypt);
            SetParam.Add("@Department", itemPayroll.DepFromTo);
            // The session must hold ExcludeZeroStaff; any value other than "1" is sent as "0".
            SetParam.Add("@ExcludeZeroStaff", (HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1" ? "1" : "0"));
            SetParam.Add("@showOCU", "");
            SetParam.Add("@ReportType", "");
            // The same flag both adds the UserId parameter and picks the New_ procedure, so the
            // two stay in step.
            if (IsNewMethod)
                SetParam.Add("@UserId", PayrollSession.sUserId);

            if (IsNewMethod)
                DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", ref dt, SetParam);
            else
                DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", ref dt, SetParam);
            // Callers read the count table from the connection's dataset, not from a return value.
            DbConn.dbDataSet.Tables.Add(dt);

            return true;
        }

        /// <summary>
        /// Lowercases first because ToTitleCase leaves all-caps words unchanged, so "JOHN SMITH"
        /// becomes "John Smith"; casing rules follow the current thread culture.
        /// </summary>
        private string TitleCase(string txt)
        {
            return System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(txt.ToLower());
        }

        /// <summary>
        /// Removes every single quote by splitting on it and rejoining the pieces, so "O'Neil"
        /// becomes "ONeil"; text without quotes comes back unchanged.
        /// </summary>
        public string DeleteUnWantedText(string txt)
        {
            String[] UnWantedText = txt.Split('\'');
            txt = string.Empty;
            for (int i = 0; i < UnWantedText.Length; i++)
            {
                txt += UnWantedText[i].ToString();
            }
            return txt;
        }

        /// <summary>
        /// Returns SELECT, FROM and WHERE text ending in a space, joining EMPLOYEE, BANKTRX and
        /// EMPSERV on employee and period.
        /// </summary>
        private string Query1(PayrollProfileItem itemPayroll)
        {
            string str = string.Empty;
            str = "SELECT BANKTRX.EMP_NO,BANKTRX.PERIOD,";
            // Only CATEGORY is qualified with EMPSERV.; any other GB1 value is inserted into the
            // select list exactly as written.
            if (itemPayroll.GB1.Trim().ToUpper() == "CATEGORY")
                str += "EMPSERV." + itemPayroll.GB1 + " AS GB1" + ", SUM(" + Query.Decrypt("BANKTRX.TRAN_AMT", PayrollSession.IsEncrypt) + ") TRAN_AMT, BANKTRX.BANK_ID ";
            else
                str += itemPayroll.GB1 + " as GB1" + ", SUM(" + Query.Decrypt("BANKTRX.TRAN_AMT", PayrollSession.IsEncrypt) + ") TRAN_AMT,BANKTRX.BANK_ID ";

            str += "FROM EMPLOYEE,BANKTRX,EMPSERV ";

            str += "WHERE EMPLOYEE.EMP_NO=BANKTRX.EMP_NO and BANKTRX.EMP_NO=EMPSERV.EMP_NO and BANKTRX.PERIOD=EMPSERV.PERIOD ";
            // Query.Decrypt wraps the amount column according to IsEncrypt, and rows with a zero
            // amount are left out.
            str += "AND " + Query.Decrypt("BANKTRX.TRAN_AMT", PayrollSession.IsEncrypt) + " <> 0 and EMPSERV.PERIOD='" + itemPayroll.Period + "' ";
            // Cycle is placed inside one pair of quotes, so a value like M1','M2 produces IN
            // ('M1','M2').
            str += "AND CYCLE IN ('" + itemPayroll.Cycle + "') ";


            return str;
        }

        public DataSet Get_LandscapeData(ref DbConnect DbConn, ReportUtility reportUtil, Query query)
        {
            Dictionary<string, object> SetParam = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "LOGINPERIOD", LoginSession.Period },
                {DbConn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom },
                {DbConn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo },
                {DbConn.ParamSyntax + "EMPLOYEEFROM", reportUtil.EmpFrom },
                {DbConn.ParamSyntax + "EMPLOYEETO", reportUtil.EmpTo },
                {DbConn.ParamSyntax + "Cycle", reportUtil.Cycle },
                {DbConn.ParamSyntax + "DATETYPE", 103 },
                {DbConn.ParamSyntax + "CAT1", reportUtil.CAT1 },
                {DbConn.ParamSyntax + "CAT2", reportUtil.CAT2 },
                {DbConn.ParamSyntax + "GB1", reportUtil.GroupBy1 },
                {DbConn.ParamSyntax + "GB2", reportUtil.GroupBy2 },
                {DbConn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },
                {DbConn.ParamSyntax + "HIDEWAGE", query.WQuery },
                {DbConn.ParamSyntax + "XQUERY", query.XQuery },
                {DbConn.ParamSyntax + "UQUERY", query.UQuery },
                {DbConn.ParamSyntax + "Country", PayrollSession.Country },
                {DbConn.ParamSyntax + "IsEncrypt", PayrollSession.IsEncrypt },
                {DbConn.ParamSyntax + "IncludePayItem", reportUtil.IsNonPayItem },
                {DbConn.ParamSyntax + "Department", reportUtil.DEPFROMTO },
                {DbConn.ParamSyntax + "ExcludeZeroStaff", reportUtil.PrintZeroPayEmployee },
                {DbConn.ParamSyntax + "showOCU", reportUtil.PrintOccupation },
                {DbConn.ParamSyntax + "CustomTORMENEX", PayrollSession.Payroll_Custom_TORMENEX },
                {DbConn.ParamSyntax + "ReportType", "PAYROLL" }
            };

            // The timeout is set on the shared connection object and not restored, so later work
            // on the same DbConn keeps it.
            DbConn.Timeout = 0;
            // The second argument names the table each result gets in DbConn.dbDataSet, which is
            // what the method returns.
            bool ExcShell = DbConn.ExecuteStoredProcedure("YTD_Transaction", "TRXTABLE", SetParam);

            // Country and CustomTORMENEX are passed only to the detailed transaction procedure and
            // removed before the total procedures.
            SetParam.Remove(DbConn.ParamSyntax + "Country");
            SetParam.Remove(DbConn.ParamSyntax + "CustomTORMENEX");

            // The two-level total table is built only for report type 2 and has to run before GB2
            // is blanked below.
            if (reportUtil.Type == 2)
                ExcShell = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", "SUMTABLEGB2", SetParam);

            // With GB2 blanked, the next four tables are grouped by the first grouping only.
            SetParam[DbConn.ParamSyntax + "GB2"] = "";
            ExcShell = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", "SUMTABLE", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED", "ADTABLE", SetParam);
            // IncludePayItem is removed for the count and payment procedures; this removal is also
            // what lets the Add below succeed, since Dictionary.Add throws on an existing key.
            SetParam.Remove(DbConn.ParamSyntax + "IncludePayItem");
            ExcShell = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", "EMPCOUNTGB1", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("Payroll_BANK_CASH_CHEQ", "PAYTABLE", SetParam);

            // Blanking both groupings turns the following procedures into company-wide totals.
            SetParam[DbConn.ParamSyntax + "GB1"] = "";
            SetParam[DbConn.ParamSyntax + "GB2"] = "";
            SetParam.Add(DbConn.ParamSyntax + "IncludePayItem", reportUtil.IsNonPayItem);
            ExcShell = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total", "COMTOTAL", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED", "ADTOTAL", SetParam);

            // Removed again so the final count and payment procedures get the same parameter set
            // as their grouped runs above.
            SetParam.Remove(DbConn.ParamSyntax + "IncludePayItem");
            ExcShell = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount", "EMPCOUNT", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("Payroll_BANK_CASH_CHEQ", "CASHTYPE", SetParam);

            return DbConn.dbDataSet;
        }
        /// <summary>
        /// Runs the New_ procedures in the same order; it never sends IncludePayItem and sends
        /// UserId when either the instance flag or the argument is set.
        /// </summary>
        public DataSet Get_LandscapeData(ref DbConnect DbConn, ReportUtility reportUtil, Query query, bool isNewMethod)
        {
            Dictionary<string, object> SetParam = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "LOGINPERIOD", LoginSession.Period },
                {DbConn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom },
                {DbConn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo },
                {DbConn.ParamSyntax + "EMPLOYEEFROM", reportUtil.EmpFrom },
                {DbConn.ParamSyntax + "EMPLOYEETO", reportUtil.EmpTo },
                {DbConn.ParamSyntax + "Cycle", reportUtil.Cycle },
                {DbConn.ParamSyntax + "DATETYPE", 103 },
                {DbConn.ParamSyntax + "CAT1", reportUtil.CAT1 },
                {DbConn.ParamSyntax + "CAT2", reportUtil.CAT2 },
                {DbConn.ParamSyntax + "GB1", reportUtil.GroupBy1 },
                {DbConn.ParamSyntax + "GB2", reportUtil.GroupBy2 },
                {DbConn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },
                {DbConn.ParamSyntax + "HIDEWAGE", query.WQuery },
                {DbConn.ParamSyntax + "XQUERY", query.XQuery },
                {DbConn.ParamSyntax + "UQUERY", query.UQuery },
                {DbConn.ParamSyntax + "Country", PayrollSession.Country },
                {DbConn.ParamSyntax + "IsEncrypt", PayrollSession.IsEncrypt },
                {DbConn.ParamSyntax + "Department", reportUtil.DEPFROMTO },
                {DbConn.ParamSyntax + "ExcludeZeroStaff", reportUtil.PrintZeroPayEmployee },
                {DbConn.ParamSyntax + "showOCU", reportUtil.PrintOccupation },
                {DbConn.ParamSyntax + "CustomTORMENEX", PayrollSession.Payroll_Custom_TORMENEX },
                {DbConn.ParamSyntax + "ReportType", "PAYROLL" }
            };

            if (IsNewMethod || isNewMethod)
                SetParam.Add(DbConn.ParamSyntax + "UserId", PayrollSession.sUserId);

            DbConn.Timeout = 0;
            bool ExcShell = DbConn.ExecuteStoredProcedure("New_YTD_Transaction", "TRXTABLE", SetParam);

            SetParam.Remove(DbConn.ParamSyntax + "Country");
            SetParam.Remove(DbConn.ParamSyntax + "CustomTORMENEX");

            // Here the two-level totals depend on both groupings being non-empty rather than on
            // the report type.
            if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !string.IsNullOrEmpty(reportUtil.GroupBy2))
                ExcShell = DbConn.ExecuteStoredProcedure("New_YTD_Transaction_Total", "SUMTABLEGB2", SetParam);

            SetParam[DbConn.ParamSyntax + "GB2"] = "";
            ExcShell = DbConn.ExecuteStoredProcedure("New_YTD_Transaction_Total", "SUMTABLE", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("New_YTD_TRX_ALLDED", "ADTABLE", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", "EMPCOUNTGB1", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("New_Payroll_BANK_CASH_CHEQ", "PAYTABLE", SetParam);

            SetParam[DbConn.ParamSyntax + "GB1"] = "";
            SetParam[DbConn.ParamSyntax + "GB2"] = "";
            ExcShell = DbConn.ExecuteStoredProcedure("New_YTD_Transaction_Total", "COMTOTAL", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("New_YTD_TRX_ALLDED", "ADTOTAL", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("New_Payroll_EmployeeCount", "EMPCOUNT", SetParam);
            ExcShell = DbConn.ExecuteStoredProcedure("New_Payroll_BANK_CASH_CHEQ", "CASHTYPE", SetParam);

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// A wrapper method to group common SQL statements re-use by various processors,
        /// e.g. BankLetter, EMail/SMS.
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="period"></param>
        /// <param name="cycle"></param>
        /// <param name="userId"></param>
        public void PreparePayrollData(ref DbConnect DbConn, string period, string cycle, string userId)
        {
            // remove existing data for the same user.
            Dictionary<string, object> _params = new Dictionary<string, object>();
            // Parameter keys are given without the @ that the SQL text uses.
            _params.Add("USERID", userId);
            _params.Add("PERIOD", period);
            // Each cycle value gets its own parameter, e.g. M1','M2 splits into M1 and M2 and
            // yields IN (@CYCLE0, @CYCLE1).
            List<string> _cycles = SplitCycleList(cycle);
            string[] _cycleNames = new string[_cycles.Count];
            for (int i = 0; i < _cycles.Count; i++)
            {
                _cycleNames[i] = "@CYCLE" + i;
                _params.Add("CYCLE" + i, _cycles[i]);
            }
            // Delete and insert run as one batch, so this user's temp rows are replaced on every
            // call while other users' rows stay.
            string _sql = "DELETE FROM P_HTRX_TEMP WHERE USERID = @USERID ";
            // SELECT * plus USERID with no column list means P_HTRX_TEMP must have P_HTRX's
            // columns in the same order followed by USERID.
            _sql += $" \r\n INSERT INTO P_HTRX_TEMP SELECT *, @USERID AS USERID FROM P_HTRX WHERE PERIOD = @PERIOD AND CYCLE IN ({ string.Join(", ", _cycleNames) }) ";
            bool _isSqlSuccess = DbConn.ExecuteNonQuery(_sql, true, _params);
            // Failure is reported only through ErrMsg; nothing is thrown or returned, so callers
            // must check it.
            if (!_isSqlSuccess)
                ErrMsg = DbConn.ErrMsg;
        }

        /// <summary>
        /// Splits on single quotes and keeps the pieces at even positions, so M1','M2 gives ["M1",
        /// ",", "M2"] and then M1 and M2; null or empty input yields one empty value.
        /// </summary>
        private static List<string> SplitCycleList(string cycle)
        {
            string[] parts = (cycle ?? string.Empty).Split('\'');
            List<string> values = new List<string>();
            for (int i = 0; i < parts.Length; i += 2)
                values.Add(parts[i]);
            return values;
        }

        /// <summary>
        /// Employee sub/select query.
        /// </summary>
        /// <param name="period"></param>
        /// <param name="empFrom"></param>
        /// <param name="empTo"></param>
        /// <returns></returns>
        public string GetEmployeeInQuery(string period, string empFrom, string empTo)
        {
            Query query = new Query();
            // Maps employee company columns to EMPSERV.COMPANY so the user filter applies to the
            // service record.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = ReportEngine.HideWage();
            query.Period = period.Trim();

            string _emp = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO FROM EMPSERV \r\n INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO<>'' ";
            if (!string.IsNullOrEmpty(query.UQuery.Trim()))
                _emp += query.UQuery.Trim();
            // A non-empty PeriodIn list takes precedence; otherwise the single trimmed period is
            // used with its quotes doubled.
            if (!string.IsNullOrEmpty(query.PeriodIn.Trim()))
                _emp += " AND EMPSERV.PERIOD IN (" + query.PeriodIn.Trim() + ")";
            else
                _emp += "\r\n AND EMPSERV.PERIOD = '" + query.Period.Trim().Replace("'", "''") + "'";
            // Keeps employees with no last payment date, the 1900-01-01 date, or a last payment in
            // or after the period's year, taken from its first four characters; a period starting
            // 2024 keeps payments dated 2024 or later.
            _emp += query.XQuery + "\r\n AND (\r\n LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '1900-01-01' OR LEFT('" + query.Period.ToString().Trim().Replace("'", "''") + "',4) <=YEAR(LAST_PAYMENT_DATE)) ";
            _emp += query.WageQuery;
            //Employee Filter
            _emp += !string.IsNullOrEmpty(empFrom) && !string.IsNullOrEmpty(empTo) ? " AND EMPLOYEE.EMP_NO BETWEEN '" + empFrom.Replace("'", "''") + "' AND '" + empTo.Replace("'", "''") + "' "
                : !string.IsNullOrEmpty(empFrom) ? "AND EMPLOYEE.EMP_NO >= '" + empFrom.Replace("'", "''") + "' "
                : !string.IsNullOrEmpty(empTo) ? "AND EMPLOYEE.EMP_NO <= '" + empTo.Replace("'", "''") + "' " : "";

            return _emp;
        }

        /// <summary>
        /// Get Employee not in EMPSERV.
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public string GetEMPSERV(ref DbConnect DbConn, string period)
        {
            // Returns a comma-separated list of employees with non-trial P_HTRX rows for the
            // period but no EMPSERV row for it.
            string emp = string.Empty;
            DataTable Dt = new DataTable();
            DataTable ht = new DataTable();

            // Only rows whose TRIAL_RUN is not 'T', including nulls, are considered.
            string SqlQuery = "SELECT DISTINCT RTRIM(P_HTRX.EMPCODE)EMP_NO \r\n FROM P_HTRX \r\n WHERE P_HTRX.PERIOD='" + period.Trim().Replace("'", "''") + "' AND(" +
                                "P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n"; // Only for trans without trailrun flag

            // Both reads use DbConn.dbTrans, so they see the caller's open transaction.
            bool Exc1 = DbConn.FillTable(SqlQuery, DbConn.dbTrans, Dt);

            // Sorting does not affect which employees match; it only makes the returned list come
            // out in employee-number order.
            DataView dtBreakList = new DataView(Dt);
            dtBreakList.Sort = "EMP_NO";
            Dt = dtBreakList.ToTable();

            SqlQuery = "SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO \r\n FROM EMPSERV \r\n WHERE PERIOD='" + period.Trim().Replace("'", "''") + "' \r\n";
            bool Exc = DbConn.FillTable(SqlQuery, DbConn.dbTrans, ht);

            DataView dtBreakList1 = new DataView(ht);
            dtBreakList1.Sort = "EMP_NO";
            ht = dtBreakList1.ToTable();


            // Each P_HTRX employee is compared trimmed and case-insensitively against every
            // EMPSERV row.
            foreach (DataRow dr in Dt.Rows)
            {
                var result = ht.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim().ToUpper() == dr["EMP_NO"].ToString().Trim().ToUpper()).ToList();
                if (result.Count == 0)
                {
                    emp = emp + dr["EMP_NO"].ToString().Trim() + ",";
                }
            }

            // Drops the trailing comma, so E01 and E07 give "E01,E07"; if every employee is found
            // the result stays empty.
            if (emp != string.Empty)
            {
                emp = emp.Substring(0, emp.Length - 1);
            }


            return emp;
        }
    }

}
