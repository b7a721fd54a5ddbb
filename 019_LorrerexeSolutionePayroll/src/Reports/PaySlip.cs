/*
 * Part of the payslip report class: it builds SQL filter fragments and leave figures from the
 * session's LoginToken and EPayrollToken and from gParam, which must be set before any method
 * reads it. getLeaveInfo reads the leave setup row covering the logged-in year and month. It then
 * turns that month into a month index counted from the leave period start, or from the hire
 * anniversary for prorate methods A, Z and B. It returns one figure from the employee's EMP_LVTX
 * row for that index. Anniversary picks the leave year, GetPeriodList builds a quoted IN-list of
 * periods, GetCompanyQuery and GetWQuery add WHERE conditions, and SwapRows reorders table rows by
 * a key list.
 */
using CrystalDecisions.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CrystalDecisions.ReportSource;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    partial class PaySlip : CReport
    {
        DbConnect DbConn;
        string XQuery, UQuery;
        System.Web.UI.Page _WebPage;
        public System.Web.UI.Page WebPage
        {
            get { return _WebPage; }
            set { _WebPage = value; }
        }
        GlobalParam _gParam;
        public GlobalParam gParam
        {
            get { return _gParam; }
            set { _gParam = value; }
        }
        private string GetWQuery()
        {
            string AddSHide = string.Empty;
            // Besides returning the clause, this stores the wage-hide flag and the WQUERY filter
            // into the class fields from the session token.
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // "Y" adds a condition that EMP_NO is null, "Q" keeps only rows failing the stored
            // WQuery filter, and any other flag adds nothing and returns an empty string.
            if (sHideWage == "Y")
                AddSHide += " AND EMPLOYEE.EMP_NO IS NULL ";
            else if (sHideWage == "Q")
                AddSHide += " AND NOT (EMPLOYEE.EMP_NO <> '' " + WQuery + ") ";
            return AddSHide;
            
        }

        private static string SqlText(string value)
        {
            // Doubles each apostrophe so the value can sit inside a single-quoted SQL literal, for
            // example O'Neil becomes O''Neil; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        #region ReportSource
        /// <summary>
        /// All queries here run through the DbConn field rather than the dbConn argument. If no
        /// leave setup row covers the first day of the logged-in month, the result is 0.
        /// </summary>
        private double getLeaveInfo(string cEmpCode, string cLeaveCode, string doType, DateTime cHiredDate, DbConnect dbConn)
        {
            string query = "";
            string dtpYear = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;
            string ddlPeriod = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Month;

            string sPeriod, dtpHiredDate, sProrate_Method, Y, M, SPERIOD, sYTD_para;
            double sYear, Entitle, TAKE, BALANCE;
            double result = 0;

            //Check period
            query = "SELECT PERIOD, START_DATE, PRORATE_METHOD,(select value from E_SETUP0 where [param]='dec_ytd' and category='eLeave') [YTD_PARA] FROM LEAVESET WHERE '" + SqlText(dtpYear) + "-" + SqlText(ddlPeriod) + "-01' BETWEEN START_DATE AND END_DATE";

            DbConn.OpenTable(query, "dtLeaveSet");
            if (DbConn.dbDataSet.Tables["dtLeaveSet"].Rows.Count == 0)
                return 0;
            else
            {
                sPeriod = DbConn.dbDataSet.Tables["dtLeaveSet"].Rows[0]["PERIOD"].ToString().Trim();
                dtpHiredDate = Convert.ToDateTime(DbConn.dbDataSet.Tables["dtLeaveSet"].Rows[0]["START_DATE"].ToString().Trim()).ToString();
                sProrate_Method = DbConn.dbDataSet.Tables["dtLeaveSet"].Rows[0]["PRORATE_METHOD"].ToString().Trim();
                sYTD_para = DbConn.dbDataSet.Tables["dtLeaveSet"].Rows[0]["YTD_PARA"].ToString().Trim();

                Y = Convert.ToDateTime(dtpHiredDate).Year.ToString();
                M = Convert.ToDateTime(dtpHiredDate).Month.ToString();
                // For prorate methods A, Z and B the count runs from the hire month, and the year
                // comes from Anniversary using the locking period. That year also replaces
                // sPeriod, so it is used as both FIN_PERIOD and YEAR below.
                if (sProrate_Method == "A" || sProrate_Method == "Z" || sProrate_Method == "B")
                {
                    M = cHiredDate.Month.ToString();
                    sPeriod = Anniversary(cHiredDate, gParam.sLockingPeriod, DateTime.Now, false);
                    Y = sPeriod;
                    SPERIOD = sPeriod;
                }

                // Month index counted inclusively from the start month, for example a login period
                // of 2024-03 against a start of 2023-07 gives 24291 - 24283 + 1 = 9, which is
                // padded to "09" to match the MONTH column.
                int count = (Convert.ToInt16(dtpYear) * 12 + Convert.ToInt16(ddlPeriod)) - (Convert.ToInt16(Y) * 12 + Convert.ToInt16(M)) + 1;
                string nCount;
                if (count > 9)
                {
                    nCount = count.ToString().Trim();
                }
                else
                {
                    nCount = "0" + count.ToString().Trim();
                }

                // When the YTD setting is "1" and the prorate method is not A, Z or B, balance and
                // YTD-taken lookups read the month "12" row instead of the current index.
                if ((doType == "B" || doType == "Y") && sYTD_para == "1" && (sProrate_Method != "A" && sProrate_Method != "Z" && sProrate_Method != "B"))
                    nCount = "12";
                SPERIOD = sPeriod;
                query = "SELECT TXTOTAL, TXENTITLE, TXTAKE, TXBALANCE FROM EMP_LVTX WHERE FIN_PERIOD='" + SqlText(sPeriod) + "' AND EMPCODE='" + SqlText(cEmpCode) + "' AND LEAVE_CODE='" + SqlText(cLeaveCode) + "' AND [YEAR]='" + SqlText(SPERIOD) + "' AND [MONTH]='" + nCount + "'";

                DbConn.OpenTable(query, "dtEmpLVTX");
                // A missing transaction row gives zero for all four figures rather than failing.
                if (DbConn.dbDataSet.Tables["dtEmpLVTX"].Rows.Count > 0)
                {
                    sYear = Convert.ToDouble(GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtEmpLVTX"].Rows[0]["TXTOTAL"].ToString().Trim()));
                    Entitle = Convert.ToDouble(GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtEmpLVTX"].Rows[0]["TXENTITLE"].ToString().Trim()));
                    TAKE = Convert.ToDouble(GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtEmpLVTX"].Rows[0]["TXTAKE"].ToString().Trim()));
                    BALANCE = Convert.ToDouble(GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtEmpLVTX"].Rows[0]["TXBALANCE"].ToString().Trim()));
                }
                else
                {
                    sYear = 0;
                    Entitle = 0;
                    TAKE = 0;
                    BALANCE = 0;
                }

                if (doType == "T")
                {
                    result = sYear;
                }
                else if (doType == "E")
                {
                    result = Entitle;
                }
                else if (doType == "X")
                {
                    result = TAKE;
                }
                else if (doType == "Y")
                {
                    result = TAKE;
                }
                else if (doType == "Z")
                {
                    result = BALANCE;
                }
                else if (doType == "B")
                {
                    result = BALANCE;
                }
                else if (doType == "C")//Total ytd
                {
                    // TXTAKE is cumulative, so this month's taken amount is the current row minus
                    // the previous month's row. For example, with index "05", TAKE 6 and month
                    // "04" holding 4, the result is 2; index 1 has no earlier row and returns TAKE
                    // itself.
                    if (Convert.ToInt16(nCount) != 1)
                    {
                        int num = Convert.ToInt16(nCount) - 1;
                        SPERIOD = sPeriod;

                        query = "SELECT TXTAKE FROM EMP_LVTX WHERE FIN_PERIOD='" + SqlText(sPeriod) + "' AND EMPCODE='" + SqlText(cEmpCode) + "' AND LEAVE_CODE='" + SqlText(cLeaveCode) + "' AND [YEAR]='" + SqlText(SPERIOD) + "' AND [MONTH]='" + (num > 9 ? num.ToString().Trim() : "0" + num.ToString().Trim()) + "'";

                        string lastYear = "";
                        DbConn.ExecuteScalar(query, false, ref lastYear);
                        result = TAKE - Convert.ToDouble(GlobalMethods.checkNullToZero(lastYear));
                    }
                    else
                    {
                        result = TAKE;
                    }
                }
                // Any doType not matched above leaves result at 0.
                return Math.Round(result, 2);
            }
        }
        /// <summary>
        /// Returns the leave year as a four-digit string. Without Apply, sLockingPeriod must start
        /// with yyyyMM; for example "202403" with a July 2019 hire gives month 3 &lt; 7, so the
        /// year is 2023.
        /// </summary>
        private string Anniversary(DateTime dtHired_Date, string sLockingPeriod, DateTime dtNow, bool Apply)
        {
            string HireY = dtHired_Date.Year.ToString();
            string HireM = dtHired_Date.Month.ToString();
            string HireD = dtHired_Date.Day.ToString();
            string NowY, NowM, NowD;
            if (Apply)
            {
                NowY = dtNow.Year.ToString();
                NowM = dtNow.Month.ToString();
                NowD = dtNow.Day.ToString();
                // With Apply, a current date past the hire day within the hire month is moved one
                // month forward before comparing.
                if (Convert.ToInt32(NowD) > Convert.ToInt32(HireD) && NowM == HireM)
                {
                    dtNow = dtNow.AddMonths(1);
                    NowY = dtNow.Year.ToString();
                    NowM = dtNow.Month.ToString();
                }
            }
            else
            {
                NowM = sLockingPeriod.Substring(4, 2);
                NowY = sLockingPeriod.Substring(0, 4);
            }

            // A hire in the same year as the compared year always returns that year unchanged.
            if (HireY != NowY)
            {
                if (Convert.ToInt32(NowM) < Convert.ToInt32(HireM))
                    return (Convert.ToInt32(NowY) - 1).ToString();
                else
                    return NowY;
            }
            else
            {
                return NowY;
            }
        }
        /// <summary>
        /// Builds a comma-separated list of quoted yyyyMM codes from January to the given month,
        /// for example "2024" and "3" give '202401','202402','202403'. A month of 0 leaves the
        /// string empty, and trimming the last comma then throws.
        /// </summary>
        private string GetPeriodList(string LPeriodYear, string LPeriodMonth)
        {
            string SPeriod = string.Empty;

            int LoopPay = Convert.ToInt16(LPeriodMonth);
            for (int a = 0; a < LoopPay; a++)
            {
                SPeriod += "'" + LPeriodYear + ((a + 1 < 10) ? "0" + (a + 1).ToString() : (a + 1).ToString()) + "',";
            }
            SPeriod = SPeriod.Substring(0, SPeriod.Length - 1);
            return SPeriod;
        }
        #endregion

        #region Global Functions
        //Method used to get Company Query
        public string GetCompanyQuery(string tableAlias)
        {
            string CompanyQuery = string.Empty;

            // "ALL" in any case, or a blank company, adds no filter.
            if (gParam.cCompany.ToUpper() == "ALL" || gParam.cCompany.Trim() == "")
                CompanyQuery = "";
            else
                CompanyQuery = "AND " + ((tableAlias.Trim() == "") ? "" : tableAlias.Trim() + ".") + "COMPANY='" + SqlText(gParam.cCompany.ToUpper()) + "' ";

            return CompanyQuery;
        }

        /// <summary>
        /// Returns a copy of dt's schema filled with the rows whose trimmed key matches each list
        /// entry in list order. Rows with a blank key, or a key not in the list, are dropped, and a
        /// row matched by several list entries is imported once per match.
        /// </summary>
        private System.Data.DataTable SwapRows(System.Data.DataTable dt, List<string> lst, string sColumnKey)
        {
            System.Data.DataTable dtNew = dt.Clone();
            for (int j = 0; j < lst.Count; j++)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string EmpCode = dt.Rows[i][sColumnKey] == null || string.IsNullOrEmpty(dt.Rows[i][sColumnKey].ToString()) ? string.Empty : dt.Rows[i][sColumnKey].ToString().Trim();
                    if (!string.IsNullOrEmpty(EmpCode))
                    {
                        if (lst[j].Trim() == EmpCode)
                        {
                            dtNew.ImportRow(dt.Rows[i]);
                        }
                    }
                }
            }
            return dtNew;
        }
        #endregion
    }
}
