/*
 * Builds two tables for a yearly tax report from payroll history. The first is per-employee income
 * and contribution figures; the second splits the employee's donation fund amounts into FUND1 and
 * FUND2. Year parameters from IR8APARA set the bonus windows and NSP pay codes. One large query
 * then sums P_HTRX amounts into income columns, and CPFEE, VOLEMPER and VOLEMPEE are copied in
 * from PayrollIRAdapter.GenerateIRAS. Donation pay codes are summed per code for employees who
 * have one code, and merged into a combined-code row for employees who have several. Query results
 * pass through DbConn.dbDataSet by table name, and most failures after the parameter query only
 * record an error message and let the method go on.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Fills dtMain and dtSplitFund through the ref parameters, replacing whatever the caller
        /// passed in, and returns an error text. It returns DbConn.ErrMsg when the parameter query
        /// fails and an exception message when the contribution step throws. Otherwise it returns
        /// the sErrMsg field, which any later failed query overwrites without stopping the run.
        /// dtMCO may be null or empty; when it has rows it needs EMP_NO, PERIOD and COMPANY
        /// columns. bWithTrans is handed unchanged to every DbConn call.
        /// </summary>
        public string ProcessPayrollData(DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.Adapters.CommonClass item, DataTable dtMCO, ref DataTable dtMain, ref DataTable dtSplitFund)
        {
            // Fresh tables first, so an early return never hands back the caller's old tables.
            dtMain = new DataTable();
            dtSplitFund = new DataTable();
            // Results are read back from dbDataSet by the names given to OpenTable, so clearing it
            // keeps tables from an earlier call from being read as this call's results.
            DbConn.dbDataSet.Tables.Clear();
            // Sets the class field from the request before any query is built.
            sCompanyCode = item.sCompanyCode;
            // Flag from IR8APARA: "T" moves the second bonus window to February of the report
            // year. "F" or empty ends it at item.sToPeriod and blanks the bonus pattern.
            string sBonusPaid1999 = "";
            // End period, in yyyyMM form, of the second bonus window.
            string sBonusPeriodNext = "";
            // Start period of the second bonus window: January of sBonusPeriodNext's year.
            string sBonusPeriodNextBonus = "";
            // Start period of the first bonus window, in yyyyMM form.
            string sBonusPeriod = "";
            // Flag from IR8APARA: "T" starts the first bonus window one month after BONUS_PERIOD;
            // anything else starts it at item.sFromPeriod.
            string sPaid19971998 = "";
            string sBonusCode = "BONUSP%";
            PayrollIRAdapter PI = new PayrollIRAdapter();
            CommonAdapter CA = new CommonAdapter();
            DataTable dtCurrency = new DataTable();
            DataTable dtRate = new DataTable();
            DataTable dtData = new DataTable();
            DataTable dt_FundResult = new DataTable();
            DataRow[] drSelect;
            string sEncry = string.Empty;
            string sNSPCode = "NSP";
            string sSQL = string.Empty;
            // Takes the first IR8APARA row for the report year. Only AUTO_COMPUTE_RESIDENCE, NSP1,
            // NSP2, BONUS_PAID_1999, BONUS_PERIOD_NEXT, BONUS_PERIOD and PAID_1997_1998 are read
            // from it below.
            sSQL = " SELECT  TOP 1 [PAID_1997_1998],AUTO_COMPUTE_RESIDENCE,[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1,METHOD, COMM_PERIOD2,1998_BONUS_DECLARED,AUTHORISED_PERSON,TELNO AS TEL,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,NSP1,NSP2,COPY_COMPANY_ADDRESS  FROM IR8APARA  WHERE [YEAR]='" + item.sYear + "'";
            // This session-level string flag picks the parameter row's owner. The subqueries below
            // use the separate boolean item.IsMcoVersion instead.
            if (PayrollSession.IsMcoVersion == "1")
            {
                // Years before 2017 filter the row by company code, and later years by CO_REG
                // against item.sRCBNo. item.sYear must parse as an integer on this path or
                // Convert.ToInt32 throws.
                if (Convert.ToInt32(item.sYear) < 2017)
                    sSQL += " AND COMPANY_CODE='" + item.sCompanyCode + "'";
                else
                    sSQL += "AND CO_REG = '" + item.sRCBNo + "'";
            }
            // The result lands in dbDataSet as "dt_Param" and is read by that name below.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Param");
            if (!bResult)
            {
                // This is the only failure that ends the method before dtMain is filled, so both
                // ref tables come back empty.
                return DbConn.ErrMsg;
            }
            else
            {

                // When no parameter row exists, all of these stay at their defaults. The bonus
                // windows then fall back to item.sFromPeriod and item.sToPeriod, and sBonusCode is
                // blanked.
                if (DbConn.dbDataSet.Tables["dt_Param"] != null && DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
                {
                    // Only the exact value "T" turns on automatic residence computation; any other
                    // value, including NULL, turns it off.
                    item.bAutoComputeResidentValue = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T" ? true : false;
                    item.NSP_CODE1 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP1"].ToString().Trim();
                    item.NSP_CODE2 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP2"].ToString().Trim();
                    sBonusPaid1999 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PAID_1999"].ToString().Trim();
                    sBonusPeriodNext = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD_NEXT"].ToString();
                    sBonusPeriod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
                    sPaid19971998 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();
                    // BONUS_PERIOD must be a yyyyMM string here, or ParseExact throws and the
                    // method fails uncaught.
                    if (sPaid19971998 == "T")
                    {
                        // Appends day 01 to make a full date and adds one month. For example,
                        // BONUS_PERIOD "201712" parses as 1 December 2017 and becomes January
                        // 2018.
                        DateTime year = DateTime.ParseExact(sBonusPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1);
                        // Rebuilds yyyyMM with a zero-padded month, so the example gives "201801".
                        sBonusPeriod = year.Year.ToString() + year.Month.ToString().PadLeft(2, '0');
                    }
                }
                // Any value other than "T", including a missing parameter row, starts the first
                // bonus window at the report's own start period.
                if (sPaid19971998 != "T")
                {

                    sBonusPeriod = item.sFromPeriod;
                }
                if (sBonusPaid1999 == "T")
                {
                    sBonusPeriodNext = item.iIrasYear.ToString() + "02";
                }
                // The "T" and "F"/empty branches cannot both run. Any other value keeps
                // BONUS_PERIOD_NEXT from the table together with the BONUSP% pattern.
                if (sBonusPaid1999 == "F" || sBonusPaid1999 == "")
                {
                    sBonusPeriodNext = item.sToPeriod;
                    // An empty LIKE pattern replaces BONUSP%, so the second bonus sum no longer
                    // picks up pay codes starting with BONUSP.
                    sBonusCode = "";
                }
                // Guards Substring against an empty period; sBonusPeriodNext must have at least
                // four characters once it is non-empty.
                if (sBonusPeriodNext != string.Empty)
                {
                    // Keeps the year and forces month 01, so "201802" gives the window "201801" to
                    // "201802".
                    sBonusPeriodNextBonus = sBonusPeriodNext.Substring(0, 4) + "01";
                }
                // Builds text that sits inside IN ('...'). With NSP1 "A" and NSP2 "B" the result
                // is NSP','A','B, read as IN ('NSP','A','B').
                if (item.NSP_CODE1 != string.Empty)
                    sNSPCode += "','" + item.NSP_CODE1;
                if (item.NSP_CODE2 != string.Empty)
                    sNSPCode += "','" + item.NSP_CODE2;

                // Builds one SELECT over EMPLOYEE where each output column is a correlated
                // subquery summing decrypted P.AMT_EE for that employee. Each subquery skips
                // trial-run rows ('T') and, when item.IsMcoVersion is set, filters by company.
                // Most columns cover item.sFromPeriod to item.sToPeriod with a fixed TRANSTYPE set
                // and one configured pay-code list. The item.sPayCode... strings must already be
                // in a','b form, since they are wrapped in IN ('...'). ISNULL turns an employee
                // with no matching rows into 0.
                sSQL = "SELECT EMP_NO,EMP_NAME,"
                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)GROSSWAGE"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','RESTDAY','ALLOW')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE,"

                            + "\r\n ((ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)BONUS"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + sBonusPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeBonus + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))+"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)BONUS "
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO "
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) "
                            + "\r\n AND P.PERIOD BETWEEN '" + sBonusPeriodNextBonus + "' AND '" + sBonusPeriodNext + "' "
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME') "
                            + "\r\n AND P.PAYCODE LIKE '" + sBonusCode + "'"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))BONUS, "

                            + "\r\n ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0) NSP"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n AND P.PAYCODE IN ('" + sNSPCode + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)NSP,"

                            + "\r\n ISNULL((SELECT (ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)) DIRECTORFEE"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)DIRECTORFEE,"
                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)COMMISSIONAMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)PENSIONAMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodePension + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))PENSIONAMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)TRANSAMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeTransPort + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))TRANSAMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)ENTERAMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCOdeEntertainment + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ENTERAMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)OTHERAMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeOther + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERAMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)GRATUITY_AMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeGratuity + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GRATUITY_AMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)NOTICEPAY_AMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)COMPENSATION_AMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeCompensation + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)EX_GRATIA_AMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeExGratia + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)OTHERS_AMT"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeOtherLumpSum + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERS_AMT,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + "),0)BENEFIT_IN_KIND"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW')\r\n AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ")),0)LIPD"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sLifeInsuranceDeduction + "')\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))LIPD,"

                            + "\r\n (ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ")),0)OTHER_FUND"
                            + "\r\n FROM P_HTRX P "
                            + "\r\n WHERE  P.EMPCODE = EMPLOYEE.EMP_NO"
                            + "\r\n" + (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "")
                            + "\r\n AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)"
                            + "\r\n AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'"
                            + "\r\n AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')"
                            + "\r\n AND P.PAYCODE IN ('" + item.sPayCodeOtherFundContribution + "')"
                            + "\r\n AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHER_FUND";

                // Only employees in item.sEmployeeList with a non-empty EMP_NO are returned, and
                // that list also needs a','b form. The left join to IRDX8A rows of the same year,
                // batch and company (REC_ID not 'P') keeps employees with no IRDX8A row. Its
                // columns appear only in GROUP BY, so distinct IRDX8A values give separate rows
                // for one EMP_NO.
                sSQL += "\r\n FROM EMPLOYEE"
                    + "\r\n LEFT JOIN (SELECT *"
                    + "\r\n FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'  AND IRDX8A.REC_ID != 'P'  AND BATCH_IND='" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')I ON EMPLOYEE.EMP_NO = I.EMPCODE"
                    + "\r\n WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')"
                    + "\r\n GROUP BY EMP_NO,EMP_NAME,I.S45,I.DIRECTOR_APPROVAL,I.INCOME_TAX,I.INC_BORNE_ER,I.INC_BORNE_EE,I.OVERSEA_FROM,I.LUMPSUM_DESC1,"
                    + "\r\n I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,I.DETAIL_SHARE,I.TAX_REMARK,I.RETRENCH_APPROVED,RETRENCH_APPR_DATE,I.ID_NOS,I.OVERSEAPOSTING,I.ID_TYPE,EXEMPT_IND ORDER BY EMP_NO";


                // In multi-currency mode the converted amount column replaces every occurrence of
                // P.AMT_EE in the text Query.Decrypt produced. This applies only to this query;
                // the donation queries below use the unprefixed AMT_EE and are not changed.
                if (PayrollSession.sMultiCurrency == "MULTI")
                {
                    sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
                }
                // A failure here is only recorded in sErrMsg, and the code still reads
                // "dt_IR8E_INCOME" from the dataset on the next lines.
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }

                // dtMain is the dataset's own table object, so later changes to it also show in
                // DbConn.dbDataSet.
                dtMain = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                // Adds the contribution and fund columns as Double unless the query already
                // returned a CPFEE column. In that case the other four are assumed present too.
                if (!dtMain.Columns.Contains("CPFEE"))
                {
                    dtMain.Columns.Add(new DataColumn("CPFEE", typeof(Double)));
                    dtMain.Columns.Add(new DataColumn("VOLEMPER", typeof(Double)));
                    dtMain.Columns.Add(new DataColumn("VOLEMPEE", typeof(Double)));
                    dtMain.Columns.Add(new DataColumn("FUND1", typeof(Double)));
                    dtMain.Columns.Add(new DataColumn("FUND2", typeof(Double)));
                }


                bool iSMCO = false;
                try
                {

                    // The second bonus window goes to the adapter before either GenerateIRAS
                    // overload is called.
                    PI.BonuSPFromPeriod = sBonusPeriodNextBonus;
                    PI.BonuSPToPeriod = sBonusPeriodNext;
                    // Company-move path, taken only when the caller supplied rows.
                    if (dtMCO != null && dtMCO.Rows.Count > 0)
                    {
                        // Zeroes all five columns first, so employees with no dtMCO rows or no
                        // GenerateIRAS match end with 0 instead of DBNull.
                        foreach (DataRow drInit in dtMain.Rows)
                        {
                            drInit["CPFEE"] = 0;
                            drInit["VOLEMPER"] = 0;
                            drInit["VOLEMPEE"] = 0;
                            drInit["FUND1"] = 0;
                            drInit["FUND2"] = 0;
                        }
                        // For each dtMain employee with dtMCO rows, the adapter is called once
                        // with that employee's own periods.
                        for (int iEmp = 0; iEmp < dtMain.Rows.Count; iEmp++)
                        {
                            // Matches on the trimmed EMP_NO. The row order that Select returns
                            // decides the first and last periods taken below.
                            DataRow[] dr = dtMCO.Select("EMP_NO='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "'");
                            if (dr.Length != 0)
                            {
                                iSMCO = true;
                                // The first and last matching rows are taken as the period range.
                                // That assumes dtMCO lists each employee's periods in ascending
                                // order.
                                item.FromPeriod_MCO = dr[0]["PERIOD"].ToString();
                                item.ToPeriod_MCO = dr[dr.Length - 1]["PERIOD"].ToString();
                                item.EmpNo_MCO = dr[0]["EMP_NO"].ToString().Trim();
                                item.sCompany_MCO = dr[0]["COMPANY"].ToString().Trim();

                                // The matching rows are copied into a table so their periods can
                                // be joined below.
                                DataTable dtAllow = dr.CopyToDataTable();
                                string sPeroid = "";
                                for (int i = 0; i < dtAllow.Rows.Count; i++)
                                {
                                    // Each period is followed by "','", so periods 201701 and
                                    // 201702 give 201701','201702',' before trimming.
                                    sPeroid += dtAllow.Rows[i]["PERIOD"].ToString().Trim() + "','";
                                }
                                // Drops the last three characters, the trailing "','", giving
                                // 201701','201702 for an IN ('...') list.
                                if (sPeroid != string.Empty)
                                    sPeroid = sPeroid.Substring(0, sPeroid.Length - 3);

                                try
                                {
                                    // GenerateIRAS gets the item, whose MCO fields were just set,
                                    // and the quoted period list.
                                    dtData = PI.GenerateIRAS(true, item, false, sPeroid, false);
                                    // Copies results into every dtMain row found in the returned
                                    // table, not only the current employee's. A later employee's
                                    // call can therefore overwrite figures an earlier call wrote
                                    // for the same EMP_NO.
                                    foreach (DataRow drMain in dtMain.Rows)
                                    {
                                        if (dtData != null && dtData.Rows.Count > 0)
                                        {
                                            drSelect = dtData.Select("EMP_NO='" + drMain["EMP_NO"].ToString() + "'");
                                            if (drSelect.Length != 0)
                                            {
                                                // FUND1 and FUND2 are not copied and stay at the 0
                                                // set above.
                                                drMain["CPFEE"] = drSelect[0]["CPFEE"];
                                                drMain["VOLEMPER"] = drSelect[0]["VOLEMPER"];
                                                drMain["VOLEMPEE"] = drSelect[0]["VOLEMPEE"];
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure for one employee is recorded and the loop moves
                                    // on, so the rows it would have set keep their values.
                                    sErrMsg = ex.Message;
                                }
                            }
                        }
                    }
                    // Runs when dtMCO is null or empty, or when none of its rows matched a dtMain
                    // employee.
                    if (iSMCO == false)
                    { 
                        // A single call covers the whole employee list and year, using the
                        // country, adjustment list, cycle, registration number and batch from the
                        // item.
                        dtData = PI.GenerateIRAS(bWithTrans, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, "", item.sCycle, false, item.sRCBNo, "", item.sBatchIndicator, false, false);
                        foreach (DataRow drMain in dtMain.Rows)
                        {
                            // Each row is zeroed before its lookup, so employees missing from
                            // dtData end with 0. dtMain's FUND1 and FUND2 are only zeroed in this
                            // method; fund splits go to dtSplitFund instead.
                            drMain["CPFEE"] = 0;
                            drMain["VOLEMPER"] = 0;
                            drMain["VOLEMPEE"] = 0;
                            drMain["FUND1"] = 0;
                            drMain["FUND2"] = 0;
                            if (dtData != null && dtData.Rows.Count > 0)
                            {
                                drSelect = dtData.Select("EMP_NO='" + drMain["EMP_NO"].ToString() + "'");
                                if (drSelect.Length != 0)
                                {
                                    drMain["CPFEE"] = drSelect[0]["CPFEE"];
                                    drMain["VOLEMPER"] = drSelect[0]["VOLEMPER"];
                                    drMain["VOLEMPEE"] = drSelect[0]["VOLEMPEE"];
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }

                string empCode = string.Empty;

                string donate = string.Empty;


                // Collects distinct (EMPCODE, PAYCODE) pairs for the five donation codes into a
                // table variable, from non-trial ALLOW rows in the report period. Only employees
                // with more than one distinct code are kept. For those, the first two codes in
                // alphabetical order come back as RFUND_CODE1 and RFUND_CODE2: an employee with
                // MOSQ and CDAC gives CDAC and MOSQ. Only EMP_NO from this result is used in this
                // method.
                sSQL = " DECLARE @FUNDCONTRIBUE TABLE "
                                     + "\r\n   ( "
                                     + "\r\n      EMPCODE VARCHAR (12), "
                                     + "\r\n      PAYCODE NVARCHAR(12) "
                                     + "\r\n   ) "
                                     + "\r\n INSERT INTO @FUNDCONTRIBUE "
                                     + "\r\n             (EMPCODE, "
                                     + "\r\n              PAYCODE) "
                                     + "\r\n SELECT DISTINCT EMPCODE, "
                                     + "\r\n                 PAYCODE "
                                     + "\r\n FROM   P_HTRX "
                                     + "\r\n WHERE  ( P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ) "
                                     + "\r\n        AND PAYCODE IN ( 'MOSQ', 'CDAC', 'SINDA', 'EUCF', 'COMC' ) "
                                     + "\r\n        AND TRANSTYPE = 'ALLOW' "
                                     + "\r\n        AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' "
                                     + "\r\n        AND EMPCODE IN ( '" + item.sEmployeeList + "') "
                                     + "\r\n        AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) \r\n"
                        + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "") + ""
                                     + "\r\n SELECT EMPCODE      AS EMP_NO, "
                                     + "\r\n        Max(( CASE "
                                     + "\r\n                WHEN ROWNUMBER = 1 THEN PAYCODE "
                                     + "\r\n                ELSE '' "
                                     + "\r\n              END )) AS RFUND_CODE1, "
                                     + "\r\n        Max(( CASE "
                                     + "\r\n                WHEN ROWNUMBER = 2 THEN PAYCODE "
                                     + "\r\n                ELSE '' "
                                     + "\r\n              END )) AS RFUND_CODE2 "
                                     + "\r\n FROM   "
                                     + "(SELECT EMPCODE, "
                                     + "\r\n                PAYCODE, "
                                     + "\r\n                Row_number() "
                                     + "\r\n                  OVER( "
                                     + "\r\n                    partition BY EMPCODE "
                                     + "\r\n                    ORDER BY PAYCODE ASC) AS ROWNUMBER "
                                     + "\r\n         FROM   @FUNDCONTRIBUE "
                                     + "\r\n         WHERE  EMPCODE IN (SELECT EMPCODE "
                                     + "\r\n                            FROM   @FUNDCONTRIBUE "
                                     + "\r\n                            GROUP  BY EMPCODE "
                                     + "\r\n                            HAVING Count(*) > 1) "
                                     + "\r\n         GROUP  BY EMPCODE, "
                                     + "\r\n                   PAYCODE)AS TBL "
                                     + "\r\n GROUP  BY EMPCODE";
                // Read by name as "dt_2Donate"; a failure only sets sErrMsg.
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_2Donate");

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }
                DataTable dtAllowMain = DbConn.dbDataSet.Tables["dt_2Donate"];

                if (dtAllowMain != null && dtAllowMain.Rows.Count > 0)
                {
                    for (int iEmp = 0; iEmp < dtAllowMain.Rows.Count; iEmp++)
                    {
                        empCode += dtAllowMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "','";
                    }

                    if (empCode != string.Empty)
                        empCode = empCode.Substring(0, empCode.Length - 3);
                }


                DataTable dtDeDuctFund = new DataTable();


                // Returns no rows; it is used only to get an empty table with EMP_NO, FUND, FUND1,
                // FUND2 and IRYEAR columns to serve as dtSplitFund.
                sSQL = "\r\n  DECLARE @PERIOD VARCHAR(6); "
                        + "\r\n   DECLARE @FINAL TABLE ( "
                        + "\r\n       EMP_NO VARCHAR(12), "
                        + "\r\n       FUND   VARCHAR(12), "
                        + "\r\n       FUND1  DECIMAL(10,2), "
                        + "\r\n       FUND2  DECIMAL(10,2),IRYEAR NVARCHAR(4) "
                        + "\r\n   ); SELECT * FROM  @FINAL";
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct");

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }

                string sAMT_EE_SQL = Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt);
                DataTable dtAllow1 = new DataTable();
                // Per employee, pay code and period, takes the absolute value of the summed
                // donation amount. The list covers employees in item.sEmployeeList except the
                // multi-code ones, so each remaining employee has at most one donation code. The
                // left join keeps employees with no donation rows, with a NULL PAYCODE that the
                // later PAYCODE filters never match. When empCode is empty, NOT IN ('') removes
                // only a blank EMP_NO.
                sSQL = "SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + sAMT_EE_SQL + "))AMT_EE,PERIOD " +
                     "\r\n        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) " +
                     "\r\n        ON " +
                     "\r\n        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE " +
                     "\r\n        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                     "\r\n        AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'" +
                     "\r\n        AND P_HTRX.TRANSTYPE IN('ALLOW') " +
                     "\r\n        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') " +
                     "\r\n        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                     "\r\n" + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "") + "" +
                     "\r\n        WHERE  " +
                     "\r\n        EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "') " +
                     "\r\n        AND  EMPLOYEE.EMP_NO NOT IN ('" + empCode + "') " +
                     "\r\n        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD " +
                     "\r\n        ORDER BY PERIOD,P_HTRX.EMPCODE ";

                // FillTable writes into dtAllow1 by reference instead of into the named dataset
                // tables.
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtAllow1);

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }
                dtSplitFund = DbConn.dbDataSet.Tables["dt_Deduct"];
                dtSplitFund.Columns.Add(new DataColumn("COMPANYCODE", typeof(String)));

                // Nothing is added to dtSplitFund here if no employee in the list had any row.
                if (dtAllow1 != null && dtAllow1.Rows.Count > 0)
                {
                    Double TotalMosqDF1 = 0, TotalMosqDF2 = 0;
                    // Walks dtMain's employees so the split rows follow dtMain's EMP_NO order,
                    // with each code handled in the fixed order MOSQ, CDAC, SINDA, EUCF, COMC.
                    for (int iEmp = 0; iEmp < dtMain.Rows.Count; iEmp++)
                    {
                        // Both totals are reset per employee, so amounts never carry over between
                        // employees.
                        TotalMosqDF1 = 0;
                        TotalMosqDF2 = 0;
                        // MOSQ amounts are split period by period because the split table depends
                        // on the period.
                        DataRow[] drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='MOSQ'");
                        if (drRow.Length != 0)
                        {
                            Double dRow = 0;
                            String sPer = "";

                            // Each row is one period's absolute total. Since the query takes ABS,
                            // amounts arrive here as zero or more.
                            foreach (DataRow drDONATE in drRow)
                            {
                                dRow = Convert.ToDouble(drDONATE["AMT_EE"]);
                                sPer = drDONATE["PERIOD"].ToString();
                                // PERIOD is yyyyMM, compared as an integer: periods up to 201605
                                // use this first tier table and later periods use the second.
                                if ((Convert.ToInt32(sPer) <= 201605))
                                {
                                    // First-table tiers are checked from the highest threshold
                                    // down, and the first one met fixes the FUND2 amount. For
                                    // example, 13 meets 12.5, giving FUND1 5 and FUND2 8.
                                    if (dRow >= 16)
                                    {
                                        TotalMosqDF1 += dRow - 10.75;
                                        TotalMosqDF2 += 10.75;
                                    }
                                    else if (dRow >= 12.5)
                                    {
                                        TotalMosqDF1 += dRow - 8;
                                        TotalMosqDF2 += 8;
                                    }
                                    else if (dRow >= 5)
                                    {
                                        // For example, 6 meets the 5 tier, giving FUND1 2.4 and
                                        // FUND2 3.6.
                                        TotalMosqDF1 += dRow - 3.6;
                                        TotalMosqDF2 += 3.6;
                                    }
                                    else if (dRow >= 3.5)
                                    {
                                        TotalMosqDF1 += dRow - 2.25;
                                        TotalMosqDF2 += 2.25;
                                    }
                                    else if (dRow >= 0)
                                    {
                                        TotalMosqDF1 += dRow - (dRow / 2);
                                        TotalMosqDF2 += (dRow / 2);
                                    }
                                    else
                                    {
                                        TotalMosqDF1 += dRow - 1.75;
                                        TotalMosqDF2 += 1.75;
                                    }
                                }
                                else
                                {
                                    // Second-table tiers, again from the top down. For example, 20
                                    // meets 19.5, giving FUND1 6.5 and FUND2 13.5.
                                    if (dRow >= 26)
                                    {
                                        TotalMosqDF1 += dRow - 17.5;
                                        TotalMosqDF2 += 17.5;
                                    }
                                    else if (dRow >= 24)
                                    {
                                        TotalMosqDF1 += dRow - 16;
                                        TotalMosqDF2 += 16;
                                    }
                                    else if (dRow >= 22)
                                    {
                                        TotalMosqDF1 += dRow - 14.5;
                                        TotalMosqDF2 += 14.5;
                                    }
                                    else if (dRow >= 19.5)
                                    {
                                        TotalMosqDF1 += dRow - 13.5;
                                        TotalMosqDF2 += 13.5;
                                    }
                                    else if (dRow >= 15)
                                    {
                                        TotalMosqDF1 += dRow - 11;
                                        TotalMosqDF2 += 11;
                                    }
                                    else if (dRow >= 6.5)
                                    {
                                        // For example, 10 meets 6.5, giving FUND1 5 and FUND2 5.
                                        TotalMosqDF1 += dRow - 5;
                                        TotalMosqDF2 += 5;
                                    }
                                    else if (dRow >= 4.5)
                                    {
                                        TotalMosqDF1 += dRow - 3;
                                        TotalMosqDF2 += 3;
                                    }
                                    else if (dRow >= 0)
                                    {
                                        // For example, 3 gives FUND1 1.25 and FUND2 1.75.
                                        TotalMosqDF1 += dRow - 1.75;
                                        TotalMosqDF2 += 1.75;
                                    }
                                    else
                                    {
                                        // A below-zero amount here resets both totals and discards
                                        // earlier periods already added for this employee.
                                        TotalMosqDF1 = 0;
                                        TotalMosqDF2 = 0;
                                    }
                                }
                            }
                            DataRow dr1;
                            // One MOSQ row per employee holds the totals over all its periods.
                            dr1 = dtSplitFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "MOSQ";
                            // With fund rounding on, each total is rounded up after summing, so
                            // 6.5 becomes 7 and 13.5 becomes 14.
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF2) : TotalMosqDF2;
                            dr1["IRYEAR"] = item.sYear;
                            dr1["COMPANYCODE"] = item.sCompanyCode;
                            dtSplitFund.Rows.Add(dr1);


                        }

                        // TotalMosqDF1 is reused as the running total for each of the other four
                        // codes. They are not split, so FUND2 is written as 0.
                        TotalMosqDF1 = 0;
                        // CDAC amounts are summed over every period.
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='CDAC'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }

                            DataRow dr1;

                            // One CDAC row is added only if the employee has CDAC rows.
                            dr1 = dtSplitFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "CDAC";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dr1["IRYEAR"] = item.sYear;
                            dr1["COMPANYCODE"] = item.sCompanyCode;
                            dtSplitFund.Rows.Add(dr1);
                        }
                        TotalMosqDF1 = 0;
                        // SINDA is handled the same way: summed amounts go to FUND1, with FUND2 0.
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='SINDA'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }

                            DataRow dr1;
                            dr1 = dtSplitFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "SINDA";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dr1["IRYEAR"] = item.sYear;
                            dr1["COMPANYCODE"] = item.sCompanyCode;
                            dtSplitFund.Rows.Add(dr1);
                        }
                        TotalMosqDF1 = 0;
                        // EUCF is handled the same way.
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='EUCF'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }

                            DataRow dr1;
                            dr1 = dtSplitFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "EUCF";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dr1["IRYEAR"] = item.sYear;
                            dr1["COMPANYCODE"] = item.sCompanyCode;
                            dtSplitFund.Rows.Add(dr1);
                        }

                        TotalMosqDF1 = 0;
                        // COMC is handled the same way.
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='COMC'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }

                            DataRow dr1;
                            dr1 = dtSplitFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "COMC";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dr1["IRYEAR"] = item.sYear;
                            dr1["COMPANYCODE"] = item.sCompanyCode;
                            dtSplitFund.Rows.Add(dr1);
                        }

                    }
                }

                //2Donate
                dtAllow1 = new DataTable();
                // Same donation query, but only for the multi-code employees. If empCode is empty,
                // IN ('') matches only a blank EMP_NO, so dtAllow1 normally comes back empty.
                sSQL = "SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + sAMT_EE_SQL + "))AMT_EE,PERIOD " +
                     "\r\n        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) " +
                     "\r\n        ON " +
                     "\r\n        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE " +
                     "\r\n        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                     "\r\n        AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'" +
                     "\r\n        AND P_HTRX.TRANSTYPE IN('ALLOW') " +
                     "\r\n        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') " +
                     "\r\n        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                     "\r\n" + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "") + "" +
                     "\r\n        WHERE  " +
                     "\r\n        EMPLOYEE.EMP_NO IN ('" + empCode + "') " +
                     "\r\n        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD " +
                     "\r\n        ORDER BY PERIOD,P_HTRX.EMPCODE ";

                // Fills a fresh table, since dtAllow1 was reset on the line above.
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtAllow1);

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }
                sSQL = "\r\n  DECLARE @PERIOD VARCHAR(6); "
                      + "\r\n   DECLARE @FINAL TABLE ( "
                      + "\r\n       EMP_NO VARCHAR(12), "
                      + "\r\n       FUND   VARCHAR(12), "
                      + "\r\n       FUND1  DECIMAL(10,2), "
                      + "\r\n       FUND2  DECIMAL(10,2) "
                      + "\r\n   ); SELECT * FROM  @FINAL";
                // Read by name as "dt_Deduct_Fund1"; a failure only sets sErrMsg.
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct_Fund1");

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                }

                dtDeDuctFund = DbConn.dbDataSet.Tables["dt_Deduct_Fund1"];
                if (dtAllow1 != null && dtAllow1.Rows.Count > 0)
                {
                    Double TotalMosqDF1 = 0, TotalMosqDF2 = 0;
                    for (int iEmp = 0; iEmp < dtMain.Rows.Count; iEmp++)
                    {
                        TotalMosqDF1 = 0;
                        TotalMosqDF2 = 0;
                        // The MOSQ tier split is repeated here with the same thresholds as above.
                        DataRow[] drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='MOSQ'");
                        if (drRow.Length != 0)
                        {
                            Double dRow = 0;
                            String sPer = "";

                            foreach (DataRow drDONATE in drRow)
                            {
                                dRow = Convert.ToDouble(drDONATE["AMT_EE"]);
                                sPer = drDONATE["PERIOD"].ToString();
                                if ((Convert.ToInt32(sPer) <= 201605))
                                {
                                    if (dRow >= 16)
                                    {
                                        TotalMosqDF1 += dRow - 10.75;
                                        TotalMosqDF2 += 10.75;
                                    }
                                    else if (dRow >= 12.5)
                                    {
                                        TotalMosqDF1 += dRow - 8;
                                        TotalMosqDF2 += 8;
                                    }
                                    else if (dRow >= 5)
                                    {
                                        TotalMosqDF1 += dRow - 3.6;
                                        TotalMosqDF2 += 3.6;
                                    }
                                    else if (dRow >= 3.5)
                                    {
                                        TotalMosqDF1 += dRow - 2.25;
                                        TotalMosqDF2 += 2.25;
                                    }
                                    else if (dRow >= 0)
                                    {
                                        TotalMosqDF1 += dRow - (dRow / 2);
                                        TotalMosqDF2 += (dRow / 2);
                                    }
                                    else
                                    {
                                        TotalMosqDF1 = 0;
                                        TotalMosqDF2 = 0;
                                    }
                                }
                                else
                                {
                                    if (dRow >= 26)
                                    {
                                        TotalMosqDF1 += dRow - 17.5;
                                        TotalMosqDF2 += 17.5;
                                    }
                                    else if (dRow >= 24)
                                    {
                                        TotalMosqDF1 += dRow - 16;
                                        TotalMosqDF2 += 16;
                                    }
                                    else if (dRow >= 22)
                                    {
                                        TotalMosqDF1 += dRow - 14.5;
                                        TotalMosqDF2 += 14.5;
                                    }
                                    else if (dRow >= 19.5)
                                    {
                                        TotalMosqDF1 += dRow - 13.5;
                                        TotalMosqDF2 += 13.5;
                                    }
                                    else if (dRow >= 15)
                                    {
                                        TotalMosqDF1 += dRow - 11;
                                        TotalMosqDF2 += 11;
                                    }
                                    else if (dRow >= 6.5)
                                    {
                                        TotalMosqDF1 += dRow - 5;
                                        TotalMosqDF2 += 5;
                                    }
                                    else if (dRow >= 4.5)
                                    {
                                        TotalMosqDF1 += dRow - 3;
                                        TotalMosqDF2 += 3;
                                    }
                                    else if (dRow >= 0)
                                    {
                                        TotalMosqDF1 += dRow - 1.75;
                                        TotalMosqDF2 += 1.75;
                                    }
                                    else
                                    {
                                        TotalMosqDF1 = 0;
                                        TotalMosqDF2 = 0;
                                    }
                                }
                            }
                            DataRow dr1;

                            dr1 = dtDeDuctFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "MOSQ";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF2) : TotalMosqDF2;
                            dtDeDuctFund.Rows.Add(dr1);
                        }

                        TotalMosqDF1 = 0;
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='CDAC'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }

                            DataRow dr1;
                            dr1 = dtDeDuctFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "CDAC";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dtDeDuctFund.Rows.Add(dr1);
                        }
                        TotalMosqDF1 = 0;
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='SINDA'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }
                            DataRow dr1;
                            dr1 = dtDeDuctFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "SINDA";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dtDeDuctFund.Rows.Add(dr1);
                        }
                        TotalMosqDF1 = 0;
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='EUCF'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }
                            DataRow dr1;
                            dr1 = dtDeDuctFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "EUCF";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dtDeDuctFund.Rows.Add(dr1);
                        }

                        TotalMosqDF1 = 0;
                        drRow = dtAllow1.Select("EMPCODE='" + dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='COMC'");
                        if (drRow.Length != 0)
                        {
                            foreach (DataRow flDEduct in drRow)
                            {
                                TotalMosqDF1 += Convert.ToDouble(flDEduct["AMT_EE"]);
                                TotalMosqDF2 = 0;

                            }

                            DataRow dr1;
                            dr1 = dtDeDuctFund.NewRow();
                            dr1["EMP_NO"] = dtMain.Rows[iEmp]["EMP_NO"].ToString().Trim();
                            dr1["FUND"] = "COMC";
                            dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(TotalMosqDF1) : TotalMosqDF1;
                            dr1["FUND2"] = 0;
                            dtDeDuctFund.Rows.Add(dr1);
                        }
                    }
                }

                string sEMPCODE = string.Empty;
                string sdonate = string.Empty;
                decimal dD1 = 0;
                decimal dD2 = 0;
                DataRow[] drFund = null;

                // Runs once per multi-code employee from the dt_2Donate result, and writes at most
                // one combined row to dtSplitFund.
                foreach (DataRow drMain in dtAllowMain.Rows)
                {
                    // Everything is reset per employee so no codes or amounts leak from the
                    // previous one.
                    sEMPCODE = "";
                    sdonate = "";
                    dD1 = 0;
                    dD2 = 0;
                    drFund = null;
                    // If the working table has no rows, no combined row is written for anyone.
                    if (dtDeDuctFund != null && dtDeDuctFund.Rows.Count > 0)
                    {
                        // This employee's per-code rows come back in the order they were added.
                        drFund = dtDeDuctFund.Select("EMP_NO='" + drMain["EMP_NO"].ToString() + "'");
                        foreach (DataRow r in drFund)
                        {
                            sEMPCODE = r["EMP_NO"].ToString().Trim();
                            // Joins the codes with a trailing hyphen: MOSQ then CDAC gives
                            // "MOSQ-CDAC-".
                            sdonate += r["FUND"].ToString().Trim() + "-";
                            // Adds the fund amounts across codes. For example, MOSQ with FUND1 6.5
                            // and FUND2 13.5 plus CDAC with FUND1 3 gives 9.5 and 13.5.
                            dD1 += Convert.ToDecimal(r["FUND1"]);
                            dD2 += Convert.ToDecimal(r["FUND2"]);
                        }

                        if (dtSplitFund != null)
                        {
                            // Removes the trailing hyphen, so "MOSQ-CDAC-" becomes "MOSQ-CDAC".
                            if (sdonate != string.Empty)
                                sdonate = sdonate.Substring(0, sdonate.Length - 1);
                            DataRow dr1;

                            dr1 = dtSplitFund.NewRow();
                            // The employee number comes from the last matched row. It stays empty
                            // when the employee has no rows in dtDeDuctFund, and a row is still
                            // added.
                            dr1["EMP_NO"] = sEMPCODE;
                            if (sdonate != string.Empty)
                            {
                                // Two-code strings are checked in both orders and map to
                                // two-letter codes; for example, "MOSQ-CDAC" becomes "CM".
                                if (sdonate == "CDAC-MOSQ" || sdonate == "MOSQ-CDAC")
                                    sdonate = "CM";
                                else if (sdonate == "CDAC-EUCF" || sdonate == "EUCF-CDAC")
                                    sdonate = "CE";
                                else if (sdonate == "CDAC-SINDA" || sdonate == "SINDA-CDAC")
                                    sdonate = "CS";
                                else if (sdonate == "CDAC-COMC" || sdonate == "COMC-CDAC")
                                    sdonate = "CC";
                                else if (sdonate == "MOSQ-SINDA" || sdonate == "SINDA-MOSQ")
                                    sdonate = "MS";
                                else if (sdonate == "MOSQ-EUCF" || sdonate == "EUCF-MOSQ")
                                    sdonate = "ME";
                                else if (sdonate == "SINDA-EUCF" || sdonate == "EUCF-SINDA")
                                    sdonate = "SE";
                                else if (sdonate == "MOSQ-COMC" || sdonate == "COMC-MOSQ")
                                    sdonate = "MC";
                                else if (sdonate == "SINDA-COMC" || sdonate == "COMC-SINDA")
                                    sdonate = "SC";
                                else if (sdonate == "EUCF-COMC" || sdonate == "COMC-EUCF")
                                    sdonate = "EC";
                                else if (sdonate.Contains("CDAC") && sdonate.Contains("MOSQ") && sdonate.Contains("COMC"))
                                    sdonate = "1";
                                else if (sdonate.Contains("CDAC") && sdonate.Contains("EUCF") && sdonate.Contains("COMC"))
                                    sdonate = "2";
                                else if (sdonate.Contains("CDAC") && sdonate.Contains("SINDA") && sdonate.Contains("COMC"))
                                    sdonate = "3";
                                else if (sdonate.Contains("MOSQ") && sdonate.Contains("EUCF") && sdonate.Contains("COMC"))
                                    sdonate = "4";
                                else if (sdonate.Contains("MOSQ") && sdonate.Contains("SINDA") && sdonate.Contains("COMC"))
                                    sdonate = "5";
                                else if (sdonate.Contains("EUCF") && sdonate.Contains("SINDA") && sdonate.Contains("COMC"))
                                    sdonate = "6";
                                else if (sdonate.Contains("MOSQ") && sdonate.Contains("CDAC") && sdonate.Contains("EUCF"))
                                    sdonate = "7";
                            }
                            // The combined code replaces the per-code rows. Multi-code employees
                            // therefore get one row in dtSplitFund, while single-code employees
                            // get one row per code from the first pass.
                            dr1["FUND"] = sdonate;
                            dr1["FUND1"] = dD1;
                            dr1["FUND2"] = dD2;
                            // Year and company are set here because dtDeDuctFund rows have
                            // neither.
                            dr1["IRYEAR"] = item.sYear;
                            dr1["COMPANYCODE"] = item.sCompanyCode;
                            dtSplitFund.Rows.Add(dr1);
                        }
                    }

                }
                // On paths that reach here, this is the last error recorded by a failed query or a
                // failed per-employee adapter call. It is whatever sErrMsg held on entry if
                // nothing failed.
                return sErrMsg;
            }
        }
    }
}
