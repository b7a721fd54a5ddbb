/*
 * Assembles per-employee IR8A report data for one company, year and batch, as named tables in
 * DbConn.dbDataSet, by running a chain of SQL queries and then adjusting the rows in memory.
 * GetIR8AParameter first reads the adjustment records, the IR8APARA settings that fix the bonus
 * and NSP pay-code windows, and the employee master and address rows (dt_IR8E_MAIN). It then sums
 * payroll transactions into dt_Income by income category. Fund contributions are built into
 * dt_Deduct from CPF figures and the MOSQ, CDAC, SINDA, EUCF and COMC pay codes, and benefits in
 * kind, refunds, merged employees and adjustment rows are folded in. Later steps find tables by
 * the names earlier steps gave them, so the order of queries matters; results also go back through
 * item, cout and ZerorizeList, and any failed query stops the run with false and the database
 * message in sErrMsg.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.Class;
using System.Web;
using System.Linq;

using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Returns true when every step succeeds and false on the first failed query or caught
        /// exception, with the reason in sErrMsg. DbConn is shared by every call, and its dbDataSet
        /// collects the named tables (dt_Param, dt_IR8E_MAIN, dt_IR8E_INCOME, dt_Deduct and others)
        /// that callers read afterwards. bWithTrans is passed through to most database calls. item
        /// is both input (year, periods, employee list, pay-code lists, flags) and output, because
        /// fields such as bIsFundRound, NSP_CODE1, sIR8A_Adj_EmpList, the MCO fields and Sb are
        /// written on it.
        /// </summary>
        public bool GetIR8AParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref TotalCount cout, ref string ZerorizeList)
        {
            // Copies the company code onto the instance, so other members of this partial class
            // that read sCompanyCode work on the same company as item.
            this.sCompanyCode = item.sCompanyCode;

            // BONUS_PAID_1999, bonusP_CurrY, bonusP_Next and bonusP together define a second bonus
            // window that is added to BONUS in the income query. They are filled from IR8APARA
            // below and stay empty if no parameter row is found.
            string BONUS_PAID_1999 = "";
            string bonusP_Next = "";
            string bonusP_CurrY = "";
            // bonusP starts as the pay code BONUSP. It is cleared when BONUS_PAID_1999 is F or
            // empty, and the second bonus subquery then searches PAYCODE IN ('') instead.
            string bonusP = "BONUSP";
            string BonusPeriod = "";
            // pflrod receives the PAID_1997_1998 flag. Only the value T shifts BonusPeriod forward
            // one month; any other value makes the first bonus window start at sFromPeriod.
            string pflrod = "";
            // Set from COPY_COMPANY_ADDRESS. When true, employees without a usable default address
            // get the company's address copied in before the address columns are filled.
            bool bIsCopyComAdd = false;


            // objPIRA produces the CPF fund tables through GenerateIRAS, and objCA supplies the
            // adjusted hired and resignation dates. Each is created once and reused for the whole
            // run.
            PayrollIRAdapter objPIRA = new PayrollIRAdapter();
            CommonAdapter objCA = new CommonAdapter();

            // These three tables start empty, so the later Rows.Count checks hold even when the
            // MCO query or the CPF calls do not run. dt_MCOPeriods is filled only when
            // item.IsMcoVersion is true, so the MCO contribution loop further down does nothing
            // otherwise.
            DataTable dt_MCOPeriods = new DataTable();
            DataTable dt_McoCPF_List = new DataTable();
            DataTable dt_EmpCPF_List = new DataTable();


            // roundType and roundTypeFund are pasted in front of a parenthesised SQL expression.
            // FLOOR or CEILING therefore turns into a function call, while an empty prefix leaves
            // plain parentheses and the value unchanged. roundTypeIncome is placed in front of the
            // income sums the same way and is not set to anything else in this method.
            string roundType = "";
            string roundTypeIncome = "";
            // NSP starts as the base pay code. It becomes a quoted list once NSP1 and NSP2 from
            // IR8APARA are appended.
            string NSP = "NSP";
            string roundTypeFund = "";
            // roundTypeFund is fixed from the caller's flag before e-submission forces
            // bIsFundRound on. A forced flag therefore does not add CEILING to the adjustment
            // query, but it does switch on the Math.Ceiling calls applied to the fund amounts
            // later.
            if (item.bIsFundRound)
                roundTypeFund = "CEILING";

            // The change to item.bIsFundRound is made on the caller's object, so it is still set
            // after this method returns.
            if (item.IsESubmission)
                item.bIsFundRound = true;

            // With bIsRound, the adjustment query wraps gross wage, bonus, NSP, director fee and
            // the profit columns in FLOOR, and the benefit query wraps its display columns the
            // same way.
            if (item.bIsRound)
                roundType = "FLOOR";


            #region Get Periods List for Mco Employees
            // Finds employees who, from sFromPeriod on, have service rows under more than one
            // company that is neither empty nor NONE, and returns their periods with this company
            // inside the report range. ORDER BY EMP_NO, PERIOD lets the MCO loop further down take
            // the first matching row as the earliest period and the last matching row as the
            // latest.
            if (item.IsMcoVersion)
            {
                sSQL = "SELECT EMP_NO,PERIOD,COMPANY FROM EMPSERV WHERE EMP_NO IN( \r\n " +
                        " SELECT EMP_NO FROM EMPSERV \r\n" +
                        " WHERE  \r\n" +
                        " PERIOD >= '" + item.sFromPeriod + "'\r\n" +
                        " AND ISNULL(COMPANY,'')<>''  \r\n" +
                        " AND COMPANY <> 'NONE'  \r\n" +
                        " GROUP BY EMP_NO  \r\n" +
                        " HAVING COUNT(DISTINCT COMPANY)>1)  \r\n" +
                        " AND COMPANY = '" + item.sCompanyCode + "'  \r\n" +
                        " AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'  \r\n" +
                        " GROUP BY EMP_NO,COMPANY,PERIOD ORDER BY EMP_NO,PERIOD";

                // FillTable loads into the local table, not into the shared dataset. On failure
                // the database message is kept in sErrMsg and the method stops.
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_MCOPeriods);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

            }
            #endregion


            #region Load Merged Employee

            // Loads the EMPMERGE rows that pair EMP_NO with EMP_NO2 for this company. They are
            // applied near the end, after every per-employee table exists, so that the EMP_NO2
            // rows can be combined or removed in each of them.
            sSQL = "SELECT * FROM EMPMERGE WHERE COMPANYCODE = '" + item.sCompanyCode + "'";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Merge");
            // The table reference is read before bResult is checked. On failure the method returns
            // right after, so a missing table here is never used.
            DataTable dt_Merged = DbConn.dbDataSet.Tables["dt_Merge"];
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            #endregion

            // Holds the adjustment employees found in IR8A_ADJ, not the report's full list in
            // item.sEmployeeList. The income and benefit queries leave these employees out with
            // NOT IN, because their figures come from the IR8A_ADJ rows merged in later. The
            // detail query near the end reads only these employees.
            string sEmployeeList = string.Empty;
            // Builds one row per adjustment employee from IR8A_ADJ, using the same column names
            // dt_Income will have, so that dt_IR8A_ADJ can later be merged into dt_Income.
            // Director fee, exempt income, accruals and the other details come from the IRDX8A row
            // of the same year, employee and company whose REC_ID equals the adjustment's
            // BATCH_IND. Query.Decrypt wraps the encrypted columns when EPayrollSession.IsEncrypt
            // is set.
            sSQL = "SELECT EMPCODE EMP_NO,(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO = EMPCODE)EMP_NAME, " + roundType + "(GROSSWAGE)GROSSWAGE," + roundType + "(BONUS)BONUS," + roundType + "(ISNULL(NSPAMT,0))NSP," + roundType + "(DIRECTORFEE)DIRECTORFEE,(COMMISSIONAMT)COMMISSIONAMT,\r\n" +
                    " (PENSIONAMT)PENSIONAMT,(TRANSAMT)TRANSAMT,(ENTERAMT)ENTERAMT,(OTHERAMT)OTHERAMT,\r\n" +
                    " (GRATUITY1)GRATUITY_AMT,(GRATUITY3)NOTICEPAY_AMT,(GRATUITY2)COMPENSATION_AMT,\r\n" +
                    " (GRATUITY4)EX_GRATIA_AMT,(GRATUITY5)OTHERS_AMT,\r\n" +
                    " " + roundTypeFund + "(ISNULL((CPFEE),0))EECONTRIBUTE,(ISNULL((VARIANCE),0))EREXCESSVOL,\r\n" +
                    " " + roundTypeFund + "(ISNULL((LIPD),0))LIPD,\r\n" +
                    " (ISNULL(PROFIT,0))PROFIT,\r\n" +
                    " (VALUEINKIND)AG,\r\n" +
                    " " + roundType + "(ISNULL((PROFIT_BEFORE_2003),0))PROFIT_BEFORE_2003,\r\n" +
                    " " + roundType + "(ISNULL((PROFIT_AFTER_2003),0))PROFIT_AFTER_2003,\r\n" +
                    " (SELECT S45 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "')S45,\r\n" +
                    " ISNULL((SELECT " + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + " DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "'),0)DIRECTOR_FEE,\r\n" +
                    " (SELECT DIRECTOR_APPROVAL FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "')DIRECTOR_APPROVAL,\r\n" +
                    " (SELECT OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "')OVERSEA_FROM,\r\n" +
                    " (SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "')FUND_DESC,\r\n" +
                    " (SELECT REMARK FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "')REMARK,\r\n" +
                    " ISNULL((SELECT ACCRUED_2 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "'),0)ACCRUED_2,\r\n" +
                    " ISNULL((SELECT ACCRUED_1 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "'),0)ACCRUED_1,\r\n" +
                    " (SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "')DETAIL_SHARE,\r\n" +
                    " ISNULL((SELECT FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "'),0)FUND_PAID_EMPLOYER,\r\n" +
                    " ISNULL((SELECT AV_RENT_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "'),0)AV_RENT_EMPLOYER,\r\n" +
                    " ISNULL((SELECT AV_RENT_EMPLOYEE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "'),0)AV_RENT_EMPLOYEE,\r\n" +
                    " ISNULL((SELECT  " + Query.Decrypt("EXEMPT_INCOME", EPayrollSession.IsEncrypt) + " EXEMPT_INCOME FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = IR8A_ADJ.EMPCODE " +
                    " AND REC_ID = BATCH_IND " +
                    " AND COMPANYCODE = '" + item.sCompanyCode + "'),0)EXEMPT_INCOME,\r\n" +
                    " " + roundTypeFund + "(ISNULL(MOSQ,0))FUND2," +
                    " " + roundTypeFund + "(ISNULL((FUNDAMT),0))FUND1,";

            // E-submission reads the income tax flag from INCOME_TAX_TAX and the printed report
            // reads it from INCOME_TAX, so the placeholder column is named to match the mode. It
            // is filled from dt_Emp further down.
            if (item.IsESubmission)
            {
                sSQL += "\r\n ''INCOME_TAX_TAX,";
            }
            else
            {
                sSQL += "\r\n ''INCOME_TAX,";
            }

            // These empty columns are placeholders that the copy loop after the dt_Emp query fills
            // from IRDX8A. Rows are limited to the report's employee list, the year, the batch
            // indicator and TYPE C.
            sSQL += "\r\n ''OVERSEA_FROM,\r\n" +
                  "''LUMPSUM_DESC1,\r\n" +
                  "''LUMPSUM_DESC2,\r\n" +
                  "''FUND_DESC,\r\n" +
                  "''REMARK,\r\n" +
                  "''DETAIL_SHARE,\r\n" +
                  "''TAX_REMARK,\r\n" +
                  "''RETRENCH_APPROVED,\r\n" +
                  "''ID_NOS,\r\n" +
                  "''EXEMPT_IND, \r\n" +
                  "''OVERSEAPOSTING\r\n" +
                  "FROM IR8A_ADJ WHERE EMPCODE IN ('" + item.sEmployeeList + "') " +
                  "AND IRYEAR='" + item.sYear + "' \r\n" +
                  "AND BATCH_IND='" + item.sBatchIndicator + "'\r\n" +
                  "AND [TYPE]='C'";

            // This company filter depends on the session-level string
            // EPayrollSession.IsMcoVersion, while the MCO period query above depends on
            // item.IsMcoVersion. The two flags are checked separately.
            if (EPayrollSession.IsMcoVersion == "1")
                sSQL = sSQL + " AND COMPANYCODE = '" + item.sCompanyCode + "'";

            // When item.IsLoadQuery is set, the query does not run and whatever dt_IR8A_ADJ table
            // is already in DbConn.dbDataSet is used as it is.
            if (!item.IsLoadQuery)
            {
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8A_ADJ");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            // The DataTableCollection indexer returns null when no table has that name. The null
            // check below covers the case where the query was skipped and nothing was loaded
            // earlier.
            DataTable dt_IR8A_ADJ = DbConn.dbDataSet.Tables["dt_IR8A_ADJ"];

            if (dt_IR8A_ADJ != null && dt_IR8A_ADJ.Rows.Count > 0)
            {
                #region Added for Editing Fields
                // These columns are added so that the copy from dt_Emp and the later Merge into
                // dt_Income carry the tax-borne amounts, the dates and the mandatory and charged
                // flags for adjustment rows.
                DataColumn dtEdit_IR8A_INC1 = new DataColumn("INC_BORNE_ER", typeof(Double));
                DataColumn dtEdit_IR8A_INC2 = new DataColumn("INC_BORNE_EE", typeof(Double));
                DataColumn dtEdit_IR8A_INC3 = new DataColumn("RETRENCH_APPR_DATE", typeof(DateTime));
                DataColumn dtEdit_IR8A_INC4 = new DataColumn("BONUS_APPROVAL", typeof(DateTime));
                DataColumn dtEdit_IR8A_INC5 = new DataColumn("CONTRIBUTE_AMOUNT", typeof(Double));
                DataColumn dtEdit_IR8A_INC6 = new DataColumn("IS_MANDATORY", typeof(String));
                DataColumn dtEdit_IR8A_INC7 = new DataColumn("IS_CHARGED", typeof(String));
                dt_IR8A_ADJ.Columns.Add(dtEdit_IR8A_INC1);
                dt_IR8A_ADJ.Columns.Add(dtEdit_IR8A_INC2);
                dt_IR8A_ADJ.Columns.Add(dtEdit_IR8A_INC3);
                dt_IR8A_ADJ.Columns.Add(dtEdit_IR8A_INC4);
                dt_IR8A_ADJ.Columns.Add(dtEdit_IR8A_INC5);
                dt_IR8A_ADJ.Columns.Add(dtEdit_IR8A_INC6);
                dt_IR8A_ADJ.Columns.Add(dtEdit_IR8A_INC7);


                #endregion

                // Builds a quoted list for SQL IN clauses. For employees E1 and E2 the loop gives
                // E1','E2',' and the Substring below drops the last three characters, leaving
                // E1','E2, which reads IN ('E1','E2') once the query wraps it in quotes.
                for (int i = 0; i < dt_IR8A_ADJ.Rows.Count; i++)
                {
                    sEmployeeList += dt_IR8A_ADJ.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                }
                if (sEmployeeList != string.Empty)
                    sEmployeeList = sEmployeeList.Substring(0, sEmployeeList.Length - 3);

                // Stored on item so that GenerateIRAS receives the adjustment employees along with
                // the full list.
                item.sIR8A_Adj_EmpList = sEmployeeList;

                // An original batch (O) records its count in TotalAdjustmentOriginal, and every
                // other batch records it in TotalAdjustment. The count is the number of adjustment
                // rows, not the number of distinct employees.
                if (item.sBatchIndicator == "O")
                    cout.TotalAdjustmentOriginal = dt_IR8A_ADJ.Rows.Count.ToString();
                else
                    cout.TotalAdjustment = dt_IR8A_ADJ.Rows.Count.ToString();
            }

            #region Set The BONUS_PAID

            // Reads a single IR8APARA row for the year. Because of TOP 1, only the first row
            // returned is used if several match.
            sSQL = " SELECT  TOP 1 [PAID_1997_1998],AUTO_COMPUTE_RESIDENCE,[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1, COMM_PERIOD2,1998_BONUS_DECLARED," +
            "AUTHORISED_PERSON,TELNO AS TEL,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,NSP1,NSP2,COPY_COMPANY_ADDRESS " +
            " FROM IR8APARA " +
            " WHERE [YEAR]='" + item.sYear + "'";

            // In MCO mode, years before the cutoff in the code match parameters by company code,
            // and later years match by the registration number in item.sRCBNo. The same choice is
            // repeated in every IR8APARA subquery below, so a change here must be copied to each
            // of them.
            if (EPayrollSession.IsMcoVersion == "1")
            {
                if (Convert.ToInt32(item.sYear) < 2017)
                    sSQL = sSQL + " AND COMPANY_CODE='" + item.sCompanyCode + "'";
                else
                    sSQL = sSQL + "AND CO_REG = '" + item.sRCBNo + "'";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Param");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // When no parameter row exists, nothing is read here. The bonus and NSP settings
                // stay empty, bIsCopyComAdd stays false, item.bAutoComputeResidentValue keeps the
                // caller's value, and both bonus windows fall back to the report periods below.
                if (DbConn.dbDataSet.Tables["dt_Param"] != null && DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
                {
                    // Only an exact T counts as true for AUTO_COMPUTE_RESIDENCE.
                    // COPY_COMPANY_ADDRESS and PAID_1997_1998 are trimmed before their comparison.
                    item.bAutoComputeResidentValue = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["AUTO_COMPUTE_RESIDENCE"].ToString() == "T" ? true : false;
                    item.NSP_CODE1 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP1"].ToString().Trim();
                    item.NSP_CODE2 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["NSP2"].ToString().Trim();
                    bIsCopyComAdd = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T" ? true : false;
                    BONUS_PAID_1999 = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PAID_1999"].ToString().Trim();
                    bonusP_CurrY = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD_NEXT"].ToString();
                    BonusPeriod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
                    pflrod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();
                    // With PAID_1997_1998 set to T, BONUS_PERIOD (yyyyMM) is parsed as the first
                    // day of that month and moved on one month. A period of YYYY12 becomes month
                    // 01 of the next year, and PadLeft keeps the month at two digits so the string
                    // still orders correctly in SQL BETWEEN.
                    if (pflrod == "T")
                    {
                        //add one month
                        DateTime iDtBP = DateTime.ParseExact(BonusPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1);
                        BonusPeriod = iDtBP.Year.ToString() + iDtBP.Month.ToString().PadLeft(2, '0');
                    }
                }

                // Without the T flag, the first bonus window starts at sFromPeriod like every
                // other income column. Either way it always runs to sToPeriod.
                if (pflrod != "T")
                {
                    BonusPeriod = item.sFromPeriod;
                }

                // BONUS_PAID_1999 set to T puts the end of the second bonus window at month 02 of
                // item.iIrasYear.
                if (BONUS_PAID_1999 == "T")
                {
                    bonusP_CurrY = (item.iIrasYear) + "02";
                }

                // F or empty ends the second window at sToPeriod and empties bonusP, so the second
                // bonus subquery matches only transactions with an empty pay code. Any other value
                // keeps BONUS_PERIOD_NEXT as the end.
                if (BONUS_PAID_1999 == "F" || BONUS_PAID_1999 == "")
                {
                    bonusP_CurrY = item.sToPeriod;
                    bonusP = "";
                }


                // The second window always starts at month 01 of the end period's year, so an end
                // of YYYY02 gives a window from YYYY01 to YYYY02. When bonusP_CurrY is empty,
                // bonusP_Next stays empty too.
                if (bonusP_CurrY != string.Empty)
                {
                    bonusP_Next = bonusP_CurrY.Substring(0, 4) + "01";
                }

                // Appends the configured NSP codes in the same quoted-list form. With NSP1 X and
                // NSP2 Y, NSP becomes NSP','X','Y, which gives IN ('NSP','X','Y') in the query.
                if (item.NSP_CODE1 != string.Empty)
                    NSP = NSP + "','" + item.NSP_CODE1;

                if (item.NSP_CODE2 != string.Empty)
                    NSP = NSP + "','" + item.NSP_CODE2;
            }
            #endregion


            // The two values of sFilterValue build nearly the same employee query. In this branch
            // SEX other than M or F becomes empty, FUNDCHECK is computed as CPF or DPF, and
            // BANK_NAME is added only outside e-submission. In the other branch SEX other than M
            // becomes FEMALE, FUNDCHECK is left empty, and BANK_NAME is also added when item.ISXML
            // is set.
            if (item.sFilterValue == "0")
            {
                // IC is NRIC when NEW_IC starts with S or T and FIN otherwise, and FUNDCHECK uses
                // the same test. EMPNO holds an Employee No label only when item.bIsPrintEmpNo is
                // set, done by comparing a literal T or F inside the SQL. COMMISSION_FROM and
                // COMMISSION_TO come from IR8APARA here; e-submission later overwrites them in
                // this table with the report periods.
                sSQL = " SELECT EMP_NO,EMP_NAME,NEW_IC,PASSPORT_NO,EMP_PASS_AC_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,DOB,HIRED_DATE,TERMINATION_DATE,"+
                    " CASE "+
                    "                WHEN EMPLOYEE.SEX='M' THEN 'MALE'" +
                    "               WHEN EMPLOYEE.SEX='F' THEN 'FEMALE'" +
                    "         ELSE '' END " +
                    "SEX, CASE WHEN '"+(item.bIsPrintEmpNo ? 'T' : 'F').ToString()+ "' = 'T' THEN 'Employee No: ' + EMP_NO" +
                    " ELSE '' END EMPNO," +
                    "\r\n CASE\r\n" +
                    " WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'\r\n" +
                    " WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'\r\n" +
                    " ELSE 'FIN' END IC,\r\n" +
                    " CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T') " +
                    " THEN 'CPF' ELSE 'DPF' END FUNDCHECK,\r\n" +
                    " (SELECT  TOP 1 COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ")[COMMISSION_FROM],\r\n" +
                    " (SELECT  TOP 1 COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ")[COMMISSION_TO],\r\n" +
                    " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,\r\n" +
                    " (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,\r\n" +
                    " RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,";

                // E-submission needs structured address fields, so ADDRESSTYPE through
                // IRAS_COUNTRY_CODE are added as empty placeholders for the address loop to fill
                // from dt_AddressIRAS. IRAS_NAL_CODE looks up IR8ACODE by nationality, turning SPR
                // and PR into SPR - followed by the citizen code. OCCUPATION uses the service row
                // for month 12 of the report year (sYear followed by 12).
                if (item.IsESubmission)
                {
                    sSQL = sSQL + "\r\n" +
                    " 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,\r\n" +
                    " (SELECT CODE FROM IR8ACODE WHERE \r\n" +
                    " IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
                    " WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
                    " ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, \r\n" +
                    " SEX GENDER,EMP_PASS_AC_NO,\r\n" +
                    " (SELECT  TOP 1 COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'"
                    + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "")
                    + ")COMM_PAYMENT,\r\n" +
                    " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + "12')= CODE.CODE)OCCUPATION,";
                    // FROMDATE and TODATE start as the hired and termination dates. The
                    // e-submission loop below replaces them with values clipped to the report
                    // year.
                    sSQL += "(SELECT EMPLOYEE.HIRED_DATE) FROMDATE,(SELECT EMPLOYEE.TERMINATION_DATE) TODATE,";
                    // ID_NOS comes from the IRDX8A row whose REC_ID and BATCH_IND both equal the
                    // batch indicator. BANK_ID is replaced by a single-character code through a
                    // fixed CASE list, and any bank ID not listed becomes 4.
                    sSQL = sSQL + "\r\n" +
                    " (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = EMPLOYEE.EMP_NO " +
                    " AND REC_ID = '" + item.sBatchIndicator + "' AND BATCH_IND='" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')ID_NOS, \r\n" +
                    " CASE BANK_ID \r\n" +
                    " WHEN '7047' THEN 'C' \r\n" +
                    " WHEN '7065' THEN 'D' \r\n" +
                    " WHEN '7083' THEN 'E' \r\n" +
                    " WHEN '7092' THEN 'F' \r\n" +
                    " WHEN '7108' THEN 'G' \r\n" +
                    " WHEN '7126' THEN 'H' \r\n" +
                    " WHEN '7418' THEN 'I' \r\n" +
                    " WHEN '7287' THEN 'K' \r\n" +
                    " WHEN '7241' THEN 'M' \r\n" +
                    " WHEN '7250' THEN 'N' \r\n" +
                    " WHEN '7153' THEN 'P' \r\n" +
                    " WHEN '7171' THEN '1' \r\n" +
                    " WHEN '9812' THEN '1' \r\n" +
                    " WHEN '7375' THEN '2' \r\n" +
                    " WHEN '7339' THEN '3' \r\n" +
                    " WHEN '7986' THEN '5' \r\n" +
                    " WHEN '7214' THEN '6' \r\n" +
                    " WHEN '7232' THEN '7' \r\n" +
                    " WHEN '7302' THEN '8' \r\n" +
                    " WHEN '7144' THEN '9' \r\n" +
                    " WHEN '7621' THEN 'Q' \r\n" +
                    " WHEN '7056' THEN 'R' \r\n" +
                    " WHEN '7366' THEN 'S' \r\n" +
                    " WHEN '9548' THEN '7' \r\n" +
                    " WHEN '9636' THEN '8' \r\n" +
                    " WHEN '9201' THEN '6' \r\n" +
                    " WHEN '9496' THEN '9' \r\n" +
                    " ELSE '4' \r\n" +
                    " END BANK_ID,";
                }

                // The printed report gets a text name from the same list of bank IDs instead of
                // the code, with OTHERS for any ID not listed.
                if (!item.IsESubmission)
                {
                    sSQL += "\r\n" +
                    " CASE BANK_ID \r\n" +
                    " WHEN '7047' THEN 'BANGKOK BANK' \r\n" +
                    " WHEN '7065' THEN 'BANK OF AMERICA' \r\n" +
                    " WHEN '7083' THEN 'BANK OF CHINA' \r\n" +
                    " WHEN '7092' THEN 'BANK OF EAST ASIA LTD' \r\n" +
                    " WHEN '7108' THEN 'BANK OF INDIA' \r\n" +
                    " WHEN '7126' THEN 'BANK OF TOKYO' \r\n" +
                    " WHEN '7418' THEN 'BNP PARIBAS' \r\n" +
                    " WHEN '7287' THEN 'HL BANK' \r\n" +
                    " WHEN '7241' THEN 'INDIAN BANK' \r\n" +
                    " WHEN '7250' THEN 'INDIAN OVERSEAS BANK' \r\n" +
                    " WHEN '7153' THEN 'JPMORGAN CHASE BANK' \r\n" +
                    " WHEN '7171' THEN 'DBS/POSB BANK' \r\n" +
                    " WHEN '9812' THEN 'POSB BANK' \r\n" +
                    " WHEN '7375' THEN 'UOB BANK' \r\n" +
                    " WHEN '7339' THEN 'OCBC BANK' \r\n" +
                    " WHEN '7986' THEN 'CIMB BANK BHD' \r\n" +
                    " WHEN '7214' THEN 'CITIBANK SINGAPORE LIMITED' \r\n" +
                    " WHEN '7232' THEN 'HSBC BANK' \r\n" +
                    " WHEN '7302' THEN 'MAYBANK SINGAPORE LIMITED' \r\n" +
                    " WHEN '7144' THEN 'STANDARD CHARTERED BANK' \r\n" +
                    " WHEN '7621' THEN 'MIZUHO BANK' \r\n" +
                    " WHEN '7056' THEN 'PT BANK' \r\n" +
                    " WHEN '7366' THEN 'RHB BANK BERHAD' \r\n" +
                    " WHEN '9548' THEN 'HSBC BANK' \r\n" +
                    " WHEN '9636' THEN 'MALAYAN BANKING BERHAD' \r\n" +
                    " WHEN '9201' THEN 'CITIBANK SINGAPORE LIMITED' \r\n" +
                    " WHEN '9496' THEN 'STANDARD CHARTERED BANK' \r\n" +
                    " ELSE 'OTHERS' \r\n" +
                    " END BANK_NAME,";
                }

                // The comma join to COMPANIES on the employee's COMPANY_CODE means an employee
                // without a matching company row is left out of dt_IR8E_MAIN entirely. ORDER BY
                // EMP_NO keeps the main table in employee order.
                sSQL = sSQL + "\r\n " +
                " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + "12')= CODE.CODE)OCCUPATION_CODE\r\n" +
                " ,RTRIM(E_PASS)E_PASS\r\n" +
                " FROM EMPLOYEE,COMPANIES C\r\n" +
                " WHERE EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')\r\n" +
                "AND COMPANY_CODE = C.CompanyCode \r\n" +
                "ORDER BY EMP_NO";
            }
            else
            {
                // Same shape as the branch above. The column lists must stay in step, because
                // later code reads columns such as FUNDCHECK, IC, the e-submission placeholders
                // and EMPLOYER_CPF_REF by name whichever branch ran.
                sSQL = " SELECT EMP_NO,NEW_IC,PASSPORT_NO,EMP_PASS_AC_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,EMP_NAME,DOB,HIRED_DATE,TERMINATION_DATE, \r\n" +
                    " CASE " +
                    "                 WHEN EMPLOYEE.SEX='M' THEN 'MALE'" +
                    "                ELSE 'FEMALE'" +
                    "          END " +
                    "SEX, CASE WHEN '" + (item.bIsPrintEmpNo ? 'T' : 'F').ToString() + "' = 'T' THEN 'Employee No: ' + EMP_NO" +
                    "          ELSE '' END EMPNO," +
                    "\r\n CASE\r\n" +
                    " WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'\r\n" +
                    " WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'\r\n" +
                    " ELSE 'FIN' END IC,\r\n" +
                    " ''FUNDCHECK,\r\n" +
                    " (SELECT  TOP 1 COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" +  (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ")[COMMISSION_FROM],\r\n" +
                    " (SELECT  TOP 1 COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" +  (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ")[COMMISSION_TO],\r\n" +
                    " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,\r\n" +
                    " (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,\r\n" +
                    " RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,";

                // The e-submission columns match the first branch, so the address and date loops
                // find the same placeholders whichever filter value was used.
                if (item.IsESubmission)
                {
                    sSQL = sSQL + "\r\n" +
                    " 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,\r\n" +
                    " (SELECT CODE FROM IR8ACODE WHERE \r\n" +
                    " IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
                    " WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE \r\n" +
                    " ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, \r\n" +
                    " SEX GENDER,EMP_PASS_AC_NO,\r\n" +
                    " (SELECT  TOP 1 COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'"
                    + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "")
                    + ")COMM_PAYMENT,\r\n" +
                    " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + "12')= CODE.CODE)OCCUPATION,";
                    sSQL += "(SELECT EMPLOYEE.HIRED_DATE) FROMDATE,(SELECT EMPLOYEE.TERMINATION_DATE) TODATE,";
                    sSQL = sSQL + "\r\n" +
                    " (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = EMPLOYEE.EMP_NO " +
                    " AND REC_ID = '" + item.sBatchIndicator + "' AND BATCH_IND='" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')ID_NOS, \r\n" +
                    " CASE BANK_ID \r\n" +
                    " WHEN '7047' THEN 'C' \r\n" +
                    " WHEN '7065' THEN 'D' \r\n" +
                    " WHEN '7083' THEN 'E' \r\n" +
                    " WHEN '7092' THEN 'F' \r\n" +
                    " WHEN '7108' THEN 'G' \r\n" +
                    " WHEN '7126' THEN 'H' \r\n" +
                    " WHEN '7418' THEN 'I' \r\n" +
                    " WHEN '7287' THEN 'K' \r\n" +
                    " WHEN '7241' THEN 'M' \r\n" +
                    " WHEN '7250' THEN 'N' \r\n" +
                    " WHEN '7153' THEN 'P' \r\n" +
                    " WHEN '7171' THEN '1' \r\n" +
                    " WHEN '9812' THEN '1' \r\n" +
                    " WHEN '7375' THEN '2' \r\n" +
                    " WHEN '7339' THEN '3' \r\n" +
                    " WHEN '7986' THEN '5' \r\n" +
                    " WHEN '7214' THEN '6' \r\n" +
                    " WHEN '7232' THEN '7' \r\n" +
                    " WHEN '7302' THEN '8' \r\n" +
                    " WHEN '7144' THEN '9' \r\n" +
                    " WHEN '7621' THEN 'Q' \r\n" +
                    " WHEN '7056' THEN 'R' \r\n" +
                    " WHEN '7366' THEN 'S' \r\n" +
                    " WHEN '9548' THEN '7' \r\n" +
                    " WHEN '9636' THEN '8' \r\n" +
                    " WHEN '9201' THEN '6' \r\n" +
                    " WHEN '9496' THEN '9' \r\n" +
                    " ELSE '4' \r\n" +
                    " END BANK_ID," ;
                }

                // Unlike the first branch, an XML e-submission run gets BANK_NAME as well as the
                // coded BANK_ID.
                if (!item.IsESubmission || item.ISXML)
                {
                    sSQL += "\r\n" +
                    " CASE BANK_ID \r\n" +
                    " WHEN '7047' THEN 'BANGKOK BANK' \r\n" +
                    " WHEN '7065' THEN 'BANK OF AMERICA' \r\n" +
                    " WHEN '7083' THEN 'BANK OF CHINA' \r\n" +
                    " WHEN '7092' THEN 'BANK OF EAST ASIA LTD' \r\n" +
                    " WHEN '7108' THEN 'BANK OF INDIA' \r\n" +
                    " WHEN '7126' THEN 'BANK OF TOKYO' \r\n" +
                    " WHEN '7418' THEN 'BNP PARIBAS' \r\n" +
                    " WHEN '7287' THEN 'HL BANK' \r\n" +
                    " WHEN '7241' THEN 'INDIAN BANK' \r\n" +
                    " WHEN '7250' THEN 'INDIAN OVERSEAS BANK' \r\n" +
                    " WHEN '7153' THEN 'JPMORGAN CHASE BANK' \r\n" +
                    " WHEN '7171' THEN 'DBS/POSB BANK' \r\n" +
                    " WHEN '9812' THEN 'POSB BANK' \r\n" +
                    " WHEN '7375' THEN 'UOB BANK' \r\n" +
                    " WHEN '7339' THEN 'OCBC BANK' \r\n" +
                    " WHEN '7986' THEN 'CIMB BANK BHD' \r\n" +
                    " WHEN '7214' THEN 'CITIBANK SINGAPORE LIMITED' \r\n" +
                    " WHEN '7232' THEN 'HSBC BANK' \r\n" +
                    " WHEN '7302' THEN 'MALAYAN BANKING BERHAD' \r\n" +
                    " WHEN '7144' THEN 'STANDARD CHARTERED BANK' \r\n" +
                    " WHEN '7621' THEN 'MIZUHO BANK' \r\n" +
                    " WHEN '7056' THEN 'PT BANK' \r\n" +
                    " WHEN '7366' THEN 'RHB BANK BERHAD' \r\n" +
                    " WHEN '9548' THEN 'HSBC BANK' \r\n" +
                    " WHEN '9636' THEN 'MALAYAN BANKING BERHAD' \r\n" +
                    " WHEN '9201' THEN 'CITIBANK SINGAPORE LIMITED' \r\n" +
                    " WHEN '9496' THEN 'STANDARD CHARTERED BANK' \r\n" +
                    " ELSE 'OTHERS' \r\n" +
                    " END BANK_NAME,";
                }

                sSQL = sSQL + "\r\n " +
                " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + "12')= CODE.CODE)OCCUPATION_CODE\r\n" +
                " ,RTRIM(E_PASS)E_PASS \r\n" +
                " FROM EMPLOYEE,COMPANIES C\r\n" +
                " WHERE EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')\r\n" +
               "AND COMPANY_CODE = C.CompanyCode \r\n" +
               "ORDER BY EMP_NO";
            }



            // Loads the employee master as dt_IR8E_MAIN. Later steps reach it both through
            // dtIR8E_Main and by name in DbConn.dbDataSet, and both refer to the same table, so
            // edits through either are seen by the other.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_MAIN");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                DataTable dtIR8E_Main = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];

                // Set hired date with auto-adjusted hired date
                var hiredDate = new DataTable();
                // GetIrasHiredDate returns per-employee HIRED_DATE and RESIGNATION_DATE for the
                // report. On failure, DbConn.ErrMsg becomes the message.
                if (!objCA.GetIrasHiredDate(ref DbConn, bWithTrans, item, ref hiredDate))
                {
                    sErrMsg = DbConn.ErrMsg;
                    return false;
                }
                if (hiredDate != null && hiredDate.Rows.Count > 0)
                {
                    foreach (DataRow irasDate in hiredDate.Rows)
                    {
                        // Only the first main row that matches the employee number is updated.
                        var ir8aInfo = dtIR8E_Main.Select("EMP_NO = '" + irasDate["EMP_NO"].ToString().Trim() + "'");
                        if (ir8aInfo != null && ir8aInfo.Length > 0)
                        {
                            // A hired date in the report year replaces the master value. Otherwise
                            // e-submission still copies the returned value, which may be empty,
                            // while the printed report clears it. Example for report year Y: a
                            // returned hire date in Y is used in both modes; a hire date in an
                            // earlier year is copied for e-submission and set to DBNull for print.
                            if (irasDate["HIRED_DATE"].ToString() != string.Empty && Convert.ToDateTime(irasDate["HIRED_DATE"]).Year == Convert.ToInt32(item.sYear))
                            {
                                ir8aInfo[0]["HIRED_DATE"] = irasDate["HIRED_DATE"];
                            }
                            else if (item.IsESubmission)
                                ir8aInfo[0]["HIRED_DATE"] = irasDate["HIRED_DATE"];
                            else
                                ir8aInfo[0]["HIRED_DATE"] = System.DBNull.Value;

                            // The resignation date follows the same rule and is written into
                            // TERMINATION_DATE, so every later step reads the adjusted value.
                            if (irasDate["RESIGNATION_DATE"].ToString() != string.Empty && Convert.ToDateTime(irasDate["RESIGNATION_DATE"]).Year == Convert.ToInt32(item.sYear))
                            {
                                ir8aInfo[0]["TERMINATION_DATE"] = irasDate["RESIGNATION_DATE"];
                            }
                            else if (item.IsESubmission)
                                ir8aInfo[0]["TERMINATION_DATE"] = irasDate["RESIGNATION_DATE"];
                            else
                                ir8aInfo[0]["TERMINATION_DATE"] = System.DBNull.Value;
                        }
                    }
                }
                // End Setting

                DataTable dtCompanyCopy = new DataTable();
                // Company addresses of type C are loaded only when copying is switched on. The
                // first row of dtCompanyCopy is the one copied.
                if (bIsCopyComAdd)
                {
                    sSQL = "SELECT * FROM ADDRESSES WHERE ADDRESSTYPE = 'C' AND COMPANYCODE = '" + item.sCompanyCode + "' ";
                    bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtCompanyCopy);
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                }

                // Loads the default addresses of the listed employees, joined to IRAS_NAT_2007 by
                // country name to get IRAS_COUNTRY_CODE. An address whose country has no match, or
                // whose code is 300, is not returned, so that employee counts as having no address
                // in the loops below.
                sSQL = " SELECT EMP_NO,ADDRESSTYPE,ADDRESSES.COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,\r\n " +
                    " LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE " +
                    " FROM ADDRESSES,IRAS_NAT_2007 " +
                    " WHERE EMP_NO IN ('" + item.sEmployeeList + "')" +
                    " AND ISDEFAULT = 'T' " +
                    " AND [IRAS_NAT_2007].IRAS_NAT_CODE <> '300' " +
                    " AND ADDRESSES.COUNTRY = IRAS_NAT_2007.COUNTRY";

                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    DataTable dt_Addresses = DbConn.dbDataSet.Tables["dt_AddressIRAS"];

                    // Copying needs both the flag and at least one company address row; otherwise
                    // the loaded addresses are used as they are.
                    if (bIsCopyComAdd && dtCompanyCopy.Rows.Count > 0)
                    {
                        if (dtIR8E_Main != null && dtIR8E_Main.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtIR8E_Main.Rows)
                            {
                                DataRow[] rowArray = dt_Addresses.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                                // An employee with no usable address row gets a new row built from
                                // the company address, marked type 6, with the country and country
                                // code fixed as in the code. It is then the only row the address
                                // steps below find for that employee.
                                if (rowArray == null || rowArray.Length == 0)
                                {
                                    //We don't have record, copy from Company Address
                                    DataRow Addr = dt_Addresses.NewRow();
                                    Addr["EMP_NO"] = dr["EMP_NO"];
                                    Addr["ADDRESS1"] = dtCompanyCopy.Rows[0]["ADDRESS1"];
                                    Addr["ADDRESS2"] = dtCompanyCopy.Rows[0]["ADDRESS2"];
                                    Addr["ADDRESS3"] = dtCompanyCopy.Rows[0]["ADDRESS3"];
                                    Addr["POSTAL"] = dtCompanyCopy.Rows[0]["POSTAL"];
                                    Addr["ADDRESSTYPE"] = "6";
                                    Addr["COUNTRY"] = "SINGAPORE";
                                    Addr["IRAS_COUNTRY_CODE"] = "301";
                                    dt_Addresses.Rows.Add(Addr);
                                }

                                else
                                {
                                    // An existing row is filled in only when both ADDRESS1 and
                                    // BLOCKNO are blank. Its type, country, street and unit fields
                                    // stay as loaded, so only the three address lines and the
                                    // postal code change.
                                    if (rowArray[0]["ADDRESS1"].ToString().Trim() == string.Empty && rowArray[0]["BLOCKNO"].ToString().Trim() == string.Empty)
                                    {
                                        rowArray[0]["ADDRESS1"] = dtCompanyCopy.Rows[0]["ADDRESS1"];
                                        rowArray[0]["ADDRESS2"] = dtCompanyCopy.Rows[0]["ADDRESS2"];
                                        rowArray[0]["ADDRESS3"] = dtCompanyCopy.Rows[0]["ADDRESS3"];
                                        rowArray[0]["POSTAL"] = dtCompanyCopy.Rows[0]["POSTAL"];
                                    }
                                }

                            }
                        }
                    }


                    // AcceptChanges commits the added and edited rows. Select below still returns
                    // them; they are just no longer marked as added or modified.
                    dt_Addresses.AcceptChanges();

                    // E-submission needs explicit start and end dates and a structured address for
                    // every employee, so this branch rewrites FROMDATE, TODATE and the placeholder
                    // address columns.
                    if (item.IsESubmission)
                    {
                        if (dtIR8E_Main != null && dtIR8E_Main.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtIR8E_Main.Rows)
                            {
                                // For report year Y, a termination date in Y becomes TODATE. A
                                // termination in any other year is cleared, and TODATE becomes the
                                // last day of Y, or of Y-1 when item.ISSUPP is set. With no
                                // termination date at all, TODATE gets the same year-end value.
                                if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                                {
                                    if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt32(item.sYear))
                                    {
                                        dr["TODATE"] = Convert.ToDateTime(dr["TERMINATION_DATE"]);
                                    }
                                    else
                                    {
                                        dr["TERMINATION_DATE"] = System.DBNull.Value;
                                        // Convert.ToInt16 parses sYear as a number so that one can
                                        // be subtracted before the year-end date string is built
                                        // and parsed.
                                        if (item.ISSUPP)
                                            dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31");
                                        else
                                            dr["TODATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31");
                                    }
                                }
                                else
                                {
                                    if (item.ISSUPP)
                                        dr["TODATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31");
                                    else
                                        dr["TODATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31");
                                }

                                // FROMDATE mirrors TODATE: a hired date in Y is kept, and
                                // otherwise the first day of Y, or of Y-1 for ISSUPP, is used.
                                // Unlike the termination date, the HIRED_DATE column itself is
                                // left as it is.
                                if (dr["HIRED_DATE"].ToString() != string.Empty)
                                {
                                    if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt32(item.sYear))
                                    {
                                        dr["FROMDATE"] = Convert.ToDateTime(dr["HIRED_DATE"]);
                                    }
                                    else
                                    {
                                        if (item.ISSUPP)
                                            dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-01-01");
                                        else
                                            dr["FROMDATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-01-01");
                                    }
                                }
                                else
                                {
                                    if (item.ISSUPP)
                                        dr["FROMDATE"] = Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-01-01");
                                    else
                                        dr["FROMDATE"] = Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-01-01");
                                }

                                // Picks the address to report. With one row it is used as it is.
                                // With several, the loop takes the first row in Select order whose
                                // ADDRESS1 is not blank and whose type is 6 or 2, and falls back
                                // to the first row when none qualifies. The first qualifying row
                                // wins, so a type 2 row placed ahead of a type 6 row is the one
                                // chosen.
                                DataRow[] RowsArray = dt_Addresses.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                if (RowsArray.Length > 0)
                                {
                                    int selectedAddress = 0;
                                    //you may change the coonditions as per your needs
                                    //Order by needed
                                    if (RowsArray.Length > 1)
                                    {
                                        for (int i = 0; i < RowsArray.Length; i++)
                                        {
                                            if (RowsArray[i]["ADDRESS1"].ToString().Trim() != string.Empty && RowsArray[i]["ADDRESSTYPE"].ToString().Trim() == "6")
                                            {
                                                selectedAddress = i;
                                                break;
                                            }
                                            else if (RowsArray[i]["ADDRESS1"].ToString().Trim() != string.Empty && RowsArray[i]["ADDRESSTYPE"].ToString().Trim() == "2")
                                            {
                                                selectedAddress = i;
                                                break;
                                            }
                                        }
                                    }
                                    // Copies the chosen address into the placeholder columns made
                                    // by the main query. Employees with no address row keep the
                                    // empty placeholders and ADDRESSTYPE 0.
                                    dr["ADDRESSTYPE"] = RowsArray[selectedAddress]["ADDRESSTYPE"];
                                    dr["ADDRESS_COUNTRY"] = RowsArray[selectedAddress]["COUNTRY"];
                                    dr["ADDRESS1"] = RowsArray[selectedAddress]["ADDRESS1"];
                                    dr["ADDRESS2"] = RowsArray[selectedAddress]["ADDRESS2"];
                                    dr["ADDRESS3"] = RowsArray[selectedAddress]["ADDRESS3"];
                                    dr["POSTAL"] = RowsArray[selectedAddress]["POSTAL"];
                                    dr["BLOCKNO"] = RowsArray[selectedAddress]["BLOCKNO"];
                                    dr["STREETNAME"] = RowsArray[selectedAddress]["STREETNAME"];
                                    dr["LEVEL"] = RowsArray[selectedAddress]["LEVEL"];
                                    dr["UNIT"] = RowsArray[selectedAddress]["UNIT"];
                                    dr["IRAS_COUNTRY_CODE"] = RowsArray[selectedAddress]["IRAS_COUNTRY_CODE"];
                                }
                                // In e-submission, every employee's commission period is the whole
                                // report range, whatever IR8APARA holds and whether or not any
                                // commission was paid.
                                dr["COMMISSION_FROM"] = item.sFromPeriod;
                                dr["COMMISSION_TO"] = item.sToPeriod;
                            }

                            // AcceptChanges makes these edited rows the table's baseline before
                            // later steps, such as the MCO reference update and the merge and
                            // zero-income removals, change dtIR8E_Main again.
                            dtIR8E_Main.AcceptChanges();
                        }
                    }
                    else
                    {

                        // Printed-report branch: clears dates outside the report year, fills a
                        // missing identity number, and folds the address into the ADDR1 to ADDR3
                        // and POSTAL_CODE columns the layout uses.
                        if (dtIR8E_Main != null && dtIR8E_Main.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtIR8E_Main.Rows)
                            {
                                // A termination date in another year is cleared. Unlike the
                                // e-submission branch, no end date is computed.
                                if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                                {
                                    if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year != Convert.ToInt32(item.sYear))
                                        dr["TERMINATION_DATE"] = System.DBNull.Value;
                                }

                                // IsESubmission is already false inside this branch, so this block
                                // runs for every row.
                                if (!item.IsESubmission)
                                {
                                    // Only hired dates before the report year are cleared; a hired
                                    // date after the report year is kept.
                                    if (dr["HIRED_DATE"] != null && dr["HIRED_DATE"].ToString() != string.Empty)
                                    {
                                        if (Convert.ToDateTime(dr["HIRED_DATE"]).Year < Convert.ToInt32(item.sYear))
                                            dr["HIRED_DATE"] = System.DBNull.Value;
                                    }

                                    // With no NEW_IC, the employee is reported as FIN, using the
                                    // employment pass account number when present and the passport
                                    // number otherwise.
                                    if (dr["NEW_IC"].ToString().Trim() == string.Empty)
                                    {
                                        dr["IC"] = "FIN";
                                        if (dr["EMP_PASS_AC_NO"].ToString() != string.Empty)
                                        {
                                            dr["NEW_IC"] = dr["EMP_PASS_AC_NO"];
                                        }
                                        else
                                        {
                                            dr["NEW_IC"] = dr["PASSPORT_NO"];
                                        }
                                    }
                                }


                                // The first address row for the employee is always used here,
                                // unlike the type-based choice in the e-submission branch.
                                DataRow[] RowsArray = dt_Addresses.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                if (RowsArray.Length > 0)
                                {
                                    dr["ADDR1"] = RowsArray[0]["ADDRESS1"].ToString().Trim();
                                    dr["ADDR2"] = RowsArray[0]["ADDRESS2"].ToString().Trim();
                                    // ADDR3 always ends with the country. An empty ADDRESS3 gives
                                    // the country alone, and so does an ADDRESS3 equal to the
                                    // country when case is ignored. Anything else becomes the two
                                    // joined by a comma, so ADDRESS3 X with country Z gives X, Z.
                                    if (RowsArray[0]["ADDRESS3"].ToString().Trim() == string.Empty)
                                        dr["ADDR3"] = RowsArray[0]["COUNTRY"].ToString().Trim();
                                    else if (RowsArray[0]["ADDRESS3"].ToString().Trim().ToUpper() == RowsArray[0]["COUNTRY"].ToString().Trim().ToUpper())
                                        dr["ADDR3"] = RowsArray[0]["COUNTRY"].ToString().Trim();
                                    else
                                        dr["ADDR3"] = RowsArray[0]["ADDRESS3"].ToString().Trim() + ", " + RowsArray[0]["COUNTRY"].ToString().Trim();
                                    // POSTAL_CODE takes the address row's POSTAL value as it is,
                                    // without the trimming applied to the other lines.
                                    dr["POSTAL_CODE"] = RowsArray[0]["POSTAL"];
                                }
                            }
                            dtIR8E_Main.AcceptChanges();
                        }
                    }


                    // Builds one dt_Income row per listed employee who is not an adjustment
                    // employee. Each income column is a correlated sum of P_HTRX.AMT_EE (decrypted
                    // when needed) that skips trial runs, filters by company in MCO mode and uses
                    // its own pay-code list from item. GROSSWAGE also takes WAGES transactions,
                    // BENEFIT_IN_KIND takes only ALLOW, and the rest take ALLOW, SHIFT, RESTDAY
                    // and OVERTIME. BONUS adds the first window (BonusPeriod to sToPeriod,
                    // sPayCodeBonus) to the second (bonusP_Next to bonusP_CurrY, bonusP). LIPD and
                    // OTHER_FUND sum absolute values, so -50 and -30 give 80.
                    sSQL = "SELECT EMP_NO,EMP_NAME,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)GROSSWAGE\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','RESTDAY','ALLOW')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE,\r\n" +
                           roundTypeIncome + "((ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)BONUS\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + BonusPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeBonus + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))+\r\n" +
                           " (ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)BONUS \r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO \r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n" +
                           " AND P.PERIOD BETWEEN '" + bonusP_Next + "' AND '" + bonusP_CurrY + "' \r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME') \r\n" +
                           " AND P.PAYCODE IN ('" + bonusP + "') \r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))BONUS, \r\n" +
                           "ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0) NSP\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + NSP + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)NSP,\r\n" +
                           "ISNULL((SELECT " + roundTypeIncome + "(ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)) DIRECTORFEE\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)DIRECTORFEE,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)COMMISSIONAMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)PENSIONAMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodePension + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))PENSIONAMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)TRANSAMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeTransPort + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))TRANSAMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)ENTERAMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCOdeEntertainment + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ENTERAMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)OTHERAMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeOther + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERAMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)GRATUITY_AMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeGratuity + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GRATUITY_AMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)NOTICEPAY_AMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)COMPENSATION_AMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeCompensation + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)EX_GRATIA_AMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeExGratia + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)OTHERS_AMT\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeOtherLumpSum + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHERS_AMT,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + "),0)BENEFIT_IN_KIND\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND,\r\n" +
                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + ")),0)LIPD\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sLifeInsuranceDeduction + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))LIPD,\r\n" +

                           roundTypeIncome + "(ISNULL((SELECT ISNULL(SUM(ABS(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + ")),0)OTHER_FUND\r\n" +
                           " FROM P_HTRX P \r\n" +
                           " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                           (item.IsMcoVersion ? " AND (P.COMPANY = '" + item.sCompanyCode + "')" : "") + "\r\n" +
                           " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
                           " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n" +
                           " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n" +
                           " AND P.PAYCODE IN ('" + item.sPayCodeOtherFundContribution + "')\r\n" +
                           " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))OTHER_FUND,\r\n"+
                           "I.S45, \r\n" +
                           " CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''\r\n" +
                           " THEN (SELECT  TOP 1 DIRECTOR_APPROVAL FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ")\r\n" +
                           " ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,\r\n" +
                           " (SELECT  TOP 1 [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ")[BONUS_APPROVAL],\r\n" +
                           " CASE WHEN ISNULL(I.INCOME_TAX,'')= ''\r\n" +
                           " THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ")\r\n" +
                           " WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES'\r\n" +
                           " WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX,\r\n" +
                           " CASE WHEN ISNULL(I.INCOME_TAX,'')='P'\r\n" +
                           " THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, \r\n" +
                           " CASE WHEN ISNULL(INCOME_TAX,'') ='H'\r\n" +
                           " THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,\r\n" +
                           " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                               (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                    : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                               ) : "") + ") = 'T' \r\n" +
                           " THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,\r\n" +
                           " I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,\r\n" +
                           " I.REMARK,\r\n" +
                           " I.IS_MANDATORY,I.IS_CHARGED,\r\n" +
                           " SUM(ISNULL(I.ACCRUED_2,0))ACCRUED_2,\r\n" +
                           " SUM(ISNULL(I.ACCRUED_1,0))ACCRUED_1,\r\n" +
                           " I.DETAIL_SHARE,\r\n" +
                           " SUM(ISNULL(I.FUND_PAID_EMPLOYER,0))FUND_PAID_EMPLOYER,\r\n" +
                           " SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", EPayrollSession.IsEncrypt) + ",0)) EXEMPT_INCOME,\r\n" +
                           " SUM(ISNULL(I.AV_RENT_EMPLOYER,0))AV_RENT_EMPLOYER,\r\n" +
                           " SUM(ISNULL(I.OTHER_CPFEE,0))OTHER_CPFEE,\r\n" +
                           " SUM(ISNULL(I.OTHER_CPFER,0))OTHER_CPFER,\r\n" +
                           " SUM(ISNULL(I.VARIANCE_ER,0))VARIANCE_ER,\r\n" +
                           " SUM(ISNULL(I.OVERSEA_CONT_EE,0))OVERSEA_CONT_EE,I.TAX_REMARK,\r\n" +
                           " ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,\r\n" +
                           " SUM(ISNULL(I.LIFE_INSURANCE,0))LIFE_INSURANCE,\r\n" +
                           " SUM(ISNULL(I.AV_RENT_EMPLOYEE,0))AV_RENT_EMPLOYEE,\r\n" +
                           " I.RETRENCH_APPR_DATE,\r\n" +
                           " SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ",0)) DIRECTOR_FEE_IRDX8A,\r\n" +
                           " SUM(ISNULL(" + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ",0)) DIRECTOR_FEE,\r\n" +
                           " ''FUNDCHECK,\r\n" +
                           " I.ID_NOS,\r\n" +
                           " CASE ISNULL(I.OVERSEAPOSTING,'') \r\n" +
                           " WHEN  '' THEN 'NA' \r\n" +
                           " WHEN 'F'  THEN 'Full Year' \r\n" +
                           " WHEN 'P' THEN 'Part of the Year' \r\n" +
                           " END OVERSEAPOSTING,\r\n" +
                           " I.ID_TYPE,\r\n" +
                           " EXEMPT_IND,\r\n" +
                           roundTypeIncome + "(SUM(ISNULL(" + Query.Decrypt("I.EXEMPT_INCOME", EPayrollSession.IsEncrypt) + ",0)))EXEMPT_INCOME";

                    // E-submission adds INCOME_TAX_TAX, which is the employee's own code when
                    // present. When it is empty, the result is F if IR8APARA's INCOME_TAX is T and
                    // the same empty value otherwise. [25_PARA] is F when IR8APARA's INCOME_TAX is
                    // T and N otherwise.
                    if (item.IsESubmission)
                    {
                        sSQL = sSQL + "\r\n ," +
                                " CASE WHEN ISNULL(I.INCOME_TAX,'') = '' \r\n" +
                                " THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX <> 'T' THEN I.INCOME_TAX ELSE 'F' END FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                                   (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                        : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                                   ) : "") + ") \r\n" +
                                " ELSE I.INCOME_TAX END \r\n" +
                                " INCOME_TAX_TAX,\r\n" +
                                " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                                   (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                        : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                                   ) : "") + ") = 'T' THEN 'F' ELSE 'N' END [25_PARA]";
                    }
                    // The LEFT JOIN keeps employees without an IRDX8A record; their detail columns
                    // are NULL and the ISNULL sums give 0. Only IRDX8A rows of this year, batch
                    // and company with REC_ID other than P are joined. Grouping by all the detail
                    // columns means an employee with several such rows of differing details gets
                    // one row per distinct combination. INCOME_TAX is YES or NO: an empty own
                    // value falls back to IR8APARA's flag, N gives NO, and any other value gives
                    // YES. INC_BORNE_ER and INC_BORNE_EE are filled only for the codes P and H.
                    sSQL = sSQL + "\r\n FROM EMPLOYEE\r\n" +
                        " LEFT JOIN (SELECT *\r\n" +
                        " FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'" +
                        "  AND IRDX8A.REC_ID != 'P' " +
                        "  AND BATCH_IND='" + item.sBatchIndicator + "' AND COMPANYCODE='" + item.sCompanyCode + "')I ON EMPLOYEE.EMP_NO = I.EMPCODE\r\n" +
                        " WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "') AND EMP_NO NOT IN ('" + sEmployeeList + "')\r\n" +
                        " GROUP BY EMP_NO,EMP_NAME,I.S45,I.DIRECTOR_APPROVAL,I.INCOME_TAX,I.INC_BORNE_ER,I.INC_BORNE_EE,I.OVERSEA_FROM,I.LUMPSUM_DESC1,\r\n" +
                        "I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK,I.IS_MANDATORY,I.IS_CHARGED,I.DETAIL_SHARE,I.TAX_REMARK,I.RETRENCH_APPROVED,RETRENCH_APPR_DATE,I.ID_NOS,I.OVERSEAPOSTING,I.ID_TYPE,EXEMPT_IND ORDER BY EMP_NO";
                    // In multi-currency mode the whole statement is rewritten, so every occurrence
                    // of the text P.AMT_EE, including those inside a Decrypt expression, reads the
                    // converted amount P.CV_AMT_EE instead.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
                    }

                    // The income table is kept in the dataset as dt_IR8E_INCOME, and dt_Income
                    // below is that same table, so callers see every later change made to it.
                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_INCOME");
                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        // Extra editable columns are added with a default of 0, so rows already
                        // loaded start with numbers rather than DBNull. SERVICE_LENGTH is a string
                        // column, so its default reads as 0 until the service-length step writes
                        // text. COMMISSION_FROM and COMMISSION_TO have no default and stay empty
                        // until the commission step.
                        DataTable dt_Income = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

                        DataColumn dtEdit_IR8E_INC1 = new DataColumn("PROFIT_BEFORE_2003", typeof(Double));
                        DataColumn dtEdit_IR8E_INC2 = new DataColumn("PROFIT_AFTER_2003", typeof(Double));
                        DataColumn dtEdit_IR8E_INC3 = new DataColumn("SERVICE_LENGTH", typeof(String));
                        DataColumn dtEdit_IR8E_INC4 = new DataColumn("CONTRIBUTE_AMOUNT", typeof(Double));
                        DataColumn dtEdit_IR8E_INC8 = new DataColumn("COMMISSION_FROM", typeof(String));
                        DataColumn dtEdit_IR8E_INC9 = new DataColumn("COMMISSION_TO", typeof(String));
                        DataColumn dtEdit_IR8E_INC10 = new DataColumn("REMISSION_AMT", typeof(decimal));
                        DataColumn dtEdit_IR8E_INC11 = new DataColumn("EXEMPT_AMT", typeof(decimal));
                        DataColumn dtEdit_IR8E_INC7 = new DataColumn("PROFIT", typeof(Double));
                        dtEdit_IR8E_INC1.DefaultValue = 0;
                        dtEdit_IR8E_INC2.DefaultValue = 0;
                        dtEdit_IR8E_INC3.DefaultValue = 0;
                        dtEdit_IR8E_INC4.DefaultValue = 0;
                        dtEdit_IR8E_INC10.DefaultValue = 0;
                        dtEdit_IR8E_INC11.DefaultValue = 0;
                        dtEdit_IR8E_INC7.DefaultValue = 0;
                        dt_Income.Columns.Add(dtEdit_IR8E_INC1);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC2);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC3);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC4);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC8);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC9);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC10);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC11);
                        dt_Income.Columns.Add(dtEdit_IR8E_INC7);

                        // Gets per-employee employer and employee refund totals for the year from
                        // IRREFUND. The employee filter is item.sSubQuery appended word for word
                        // after the WHERE condition, so it must begin with AND or another clause
                        // that fits there.
                        sSQL = " SELECT EMP_NO, (SELECT ISNULL(SUM(ER_REFUND),0)" +
                               "FROM IRREFUND WHERE YEAR1 = '" + item.sYear + "' AND EMPCODE = EMP_NO)ER_REFUND, " +
                               "(SELECT ISNULL(SUM(EE_REFUND),0) " +
                               "FROM IRREFUND WHERE YEAR1 = '" + item.sYear + "' AND EMPCODE = EMP_NO)EE_REFUND " +

                               "FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sSubQuery;

                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Refund");
                        DataTable dtRefund = DbConn.dbDataSet.Tables["dt_Refund"];

                        // The refund table is read before this check. On failure the method
                        // returns at once, so the reference is never used.
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }

                        // Stock option values are pulled into dt_Income only for these sPARAM
                        // values or for e-submission.
                        if (item.sPARAM == "IR8ACHECK" || item.IsESubmission || item.sPARAM == "IR8A" || item.sPARAM == "IR8AGRANDTOTAL" || item.sPARAM == "ADJ")
                        {
                            GetStockOptionValue(dt_Income, ref DbConn, bWithTrans, item);
                        }


                        #region FUND CONTRIBUTION
                        try
                        {
                            // d_fund1 to d_fund4 hold CPFEE, VOLEMPER, VOLEMPEE and VARIANCE_ER
                            // for the current employee. An employee without a CPF row keeps the
                            // column defaults of 0, because nothing is written for them.
                            decimal d_fund1 = 0;
                            decimal d_fund2 = 0;
                            decimal d_fund3 = 0;
                            decimal d_fund4 = 0;

                            // GenerateIRAS returns a CPF table whose rows are looked up by EMP_NO,
                            // built for the full list and the adjustment list. It is then added to
                            // the dataset as dtCPF_CPF for callers. DataSet.Tables.Add throws if a
                            // table of that name is already present, and the catch below turns
                            // that into a false return.
                            dt_EmpCPF_List = objPIRA.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, item.sIR8A_Adj_EmpList, item.sYear, item.sSubQuery, item.sCycle, false, item.sRCBNo);



                            dt_EmpCPF_List.TableName = "dtCPF_CPF";
                            DbConn.dbDataSet.Tables.Add(dt_EmpCPF_List);
                            // COMBINED WITH MAIN AMOUNT

                            DataColumn dtcEMPEE = new DataColumn("EECONTRIBUTE", typeof(Double));
                            // The fund columns get a default of 0, so every income row starts at
                            // zero and only employees found in the CPF table change. FUND1, FUND2
                            // and TOTAL_D are set later from dt_Deduct and the total step.
                            dtcEMPEE.DefaultValue = 0;
                            DataColumn dtcEMPER = new DataColumn("EREXCESSVOL", typeof(Double));
                            dtcEMPER.DefaultValue = 0;
                            DataColumn dtcAG = new DataColumn("AG", typeof(Double));
                            dtcAG.DefaultValue = 0;
                            DataColumn dtcEMPEECPF = new DataColumn("VOLEMPEE", typeof(Double));
                            dtcEMPEECPF.DefaultValue = 0;
                            DataColumn dtcMOS = new DataColumn("FUND1", typeof(Double));
                            dtcMOS.DefaultValue = 0;
                            DataColumn dtcOTF = new DataColumn("FUND2", typeof(Double));
                            dtcOTF.DefaultValue = 0;
                            DataColumn dtcTOTF = new DataColumn("TOTAL_D", typeof(Double));
                            dtcTOTF.DefaultValue = 0;

                            dt_Income.Columns.Add(dtcEMPEE);
                            dt_Income.Columns.Add(dtcEMPER);
                            dt_Income.Columns.Add(dtcAG);
                            dt_Income.Columns.Add(dtcEMPEECPF); // for new requirement August '11
                            dt_Income.Columns.Add(dtcMOS);
                            dt_Income.Columns.Add(dtcOTF);
                            dt_Income.Columns.Add(dtcTOTF);

                            // Each income row, including those of the adjustment employees once
                            // merged later, is matched here only if it is already in dt_Income;
                            // adjustment rows are not merged yet, so their CPF columns are not set
                            // by this loop.
                            foreach (DataRow drA in dt_Income.Rows)
                            {
                                if (dt_EmpCPF_List != null && dt_EmpCPF_List.Rows.Count > 0)
                                {
                                    var dr_CPF = dt_EmpCPF_List.Select("EMP_NO='" + drA["EMP_NO"].ToString() + "'");
                                    if (dr_CPF.Length > 0)
                                    {
                                        d_fund1 = Convert.ToDecimal(dr_CPF[0]["CPFEE"]);
                                        d_fund2 = Convert.ToDecimal(dr_CPF[0]["VOLEMPER"]);
                                        d_fund3 = Convert.ToDecimal(dr_CPF[0]["VOLEMPEE"]);
                                        d_fund4 = Convert.ToDecimal(dr_CPF[0]["VARIANCE_ER"]);

                                        // Fund rounding applies only when bIsRound is set.
                                        // RoundNumber is called with 1 when bIsFundRound is also
                                        // set and with 0 otherwise, and VARIANCE_ER (d_fund4) is
                                        // not rounded here.
                                        if (item.bIsRound)
                                        {
                                            if (item.bIsFundRound)
                                            {
                                                d_fund1 = CommonAdapter.RoundNumber(d_fund1, 1);
                                                d_fund2 = CommonAdapter.RoundNumber(d_fund2, 1);
                                                d_fund3 = CommonAdapter.RoundNumber(d_fund3, 1);
                                            }

                                            else
                                            {
                                                d_fund1 = CommonAdapter.RoundNumber(d_fund1, 0);
                                                d_fund2 = CommonAdapter.RoundNumber(d_fund2, 0);
                                                d_fund3 = CommonAdapter.RoundNumber(d_fund3, 0);
                                            }
                                        }
                                        // When CASUAL_EE_BORN_BY_ER is set, the employer voluntary
                                        // amount is replaced by the employee CPF amount, both in
                                        // the CPF table row and in d_fund2, so the employer excess
                                        // below starts from EECONTRIBUTE's value.
                                        if (item.CASUAL_EE_BORN_BY_ER)
                                        {
                                            dr_CPF[0]["VOLEMPER"] = d_fund1; d_fund2 = d_fund1;
                                        }

                                        // ID_TYPE T reports VOLEMPER alone; any other ID_TYPE adds
                                        // VARIANCE_ER. Example: VOLEMPER 100 and VARIANCE_ER 20
                                        // give 100 for T and 120 otherwise.
                                        drA["EREXCESSVOL"] = drA["ID_TYPE"].ToString().Trim() == "T" ? d_fund2 : d_fund2 + d_fund4;
                                        drA["EECONTRIBUTE"] = d_fund1;
                                        drA["VOLEMPEE"] = d_fund3;

                                    }
                                }
                            }



                        }
                        catch (Exception ex)
                        {
                            // Any exception in the CPF step, such as converting a non-numeric CPF
                            // value, ends the method with the exception text in sErrMsg.
                            sErrMsg = ex.ToString();
                            return false;
                        }
                        #endregion


                        // Runs only for multi-company employees found by the MCO period query. For
                        // each such main-table row, it recomputes the employee CPF contribution
                        // from this company's periods alone.
                        if (dt_MCOPeriods != null && dt_MCOPeriods.Rows.Count > 0)
                        {
                            for (int iX = 0; iX < dtIR8E_Main.Rows.Count; iX++)
                            {
                                // dr_EmpGross holds that employee's periods with this company in
                                // ascending order, so element 0 is the earliest period and the
                                // last element is the latest.
                                var dr_EmpGross = dt_MCOPeriods.Select("EMP_NO='" + dtIR8E_Main.Rows[iX]["EMP_NO"].ToString().Trim() + "'");
                                if (dr_EmpGross.Length > 0)
                                {
                                    // These MCO fields are written on item before the GenerateIRAS
                                    // overload that takes item is called. Each employee overwrites
                                    // the previous values, so after the loop they describe the
                                    // last MCO employee.
                                    item.FromPeriod_MCO = dr_EmpGross[0]["PERIOD"].ToString();
                                    item.ToPeriod_MCO = dr_EmpGross[dr_EmpGross.Length - 1]["PERIOD"].ToString();
                                    item.EmpNo_MCO = dr_EmpGross[0]["EMP_NO"].ToString().Trim();
                                    item.sCompany_MCO = dr_EmpGross[0]["COMPANY"].ToString().Trim();

                                    DataTable dt_EmpGross = dr_EmpGross.CopyToDataTable();

                                    string dateIn = "";

                                    // dateIn becomes a quoted list of this employee's periods in
                                    // the same form as the employee lists, for example P1','P2
                                    // after trimming.
                                    for (int j = 0; j < dt_EmpGross.Rows.Count; j++)
                                    {

                                        dateIn = dateIn + dt_EmpGross.Rows[j]["PERIOD"].ToString().Trim() + "','";
                                    }

                                    if (dateIn != string.Empty)
                                        dateIn = dateIn.Substring(0, dateIn.Length - 3);

                                    string CpfRef = string.Empty;
                                    // Looks up the employer CPF reference of the company on the
                                    // employee's first MCO row.
                                    sSQL = " SELECT RTRIM(REGISTRATIONNUMBER) AS EMPLOYER_CPF_REF\tFROM COMPANIES WHERE COMPANYCODE = '" + item.sCompany_MCO + "'";

                                    bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref CpfRef);
                                    if (!bResult)
                                    {
                                        sErrMsg = DbConn.ErrMsg;
                                        return bResult;
                                    }

                                    // This reference replaces the one joined from the employee's
                                    // own company in dt_IR8E_MAIN.
                                    dtIR8E_Main.Rows[iX]["EMPLOYER_CPF_REF"] = CpfRef;

                                    try
                                    {
                                        decimal d_fund1 = 0;
                                        // Builds a CPF table for the listed periods only. Its rows
                                        // are matched to every income row by EMP_NO, not only to
                                        // the current MCO employee.
                                        dt_McoCPF_List = objPIRA.GenerateIRAS(true, item, false, dateIn);

                                        // For each income row with a CPF row, EECONTRIBUTE is
                                        // replaced by the period-limited CPFEE. When the CPF table
                                        // comes back empty, the loop skips every row and nothing
                                        // changes for this employee.
                                        foreach (DataRow drA in dt_Income.Rows)
                                        {
                                            if (dt_McoCPF_List != null && dt_McoCPF_List.Rows.Count > 0)
                                            {
                                                var dr_CPF = dt_McoCPF_List.Select("EMP_NO='" + drA["EMP_NO"].ToString() + "'");
                                                if (dr_CPF.Length > 0)
                                                {
                                                    d_fund1 = Convert.ToDecimal(dr_CPF[0]["CPFEE"]);

                                                    // Rounded the same way as in the first CPF pass:
                                                    // RoundNumber with 1 under bIsFundRound and with 0
                                                    // otherwise, only when bIsRound is set.
                                                    if (item.bIsRound)
                                                    {

                                                        if (item.bIsFundRound)
                                                        {
                                                            d_fund1 = CommonAdapter.RoundNumber(d_fund1, 1);
                                                        }
                                                        else
                                                        {
                                                            d_fund1 = CommonAdapter.RoundNumber(d_fund1, 0);
                                                        }
                                                    }

                                                    // With CASUAL_EE_BORN_BY_ER, the CPF row's VOLEMPER
                                                    // again mirrors CPFEE, but EREXCESSVOL on the income
                                                    // row is not recomputed here.
                                                    if (item.CASUAL_EE_BORN_BY_ER)
                                                    {
                                                        dr_CPF[0]["VOLEMPER"] = d_fund1;
                                                    }

                                                    drA["EECONTRIBUTE"] = d_fund1;

                                                    // ToPeriod_MCO is this company's latest period for
                                                    // the employee. When it is earlier than the report
                                                    // end, the employer excess, the employee voluntary
                                                    // amount and the CPF row's VOLEMPER are all set to
                                                    // 0.
                                                    if (item.ToPeriod_MCO != item.sToPeriod)
                                                    {
                                                        drA["EREXCESSVOL"] = 0;
                                                        drA["VOLEMPEE"] = 0;
                                                        dr_CPF[0]["VOLEMPER"] = 0;
                                                    }
                                                }

                                            }
                                            else

                                                // if no record found fr CPF , then mvoe frwrd
                                                continue;
                                        }
                                    }


                                    catch (Exception ex)
                                    {
                                        sErrMsg = ex.ToString();
                                        return false;
                                    }


                                }
                            }
                        }



                        // dt_2Donate lists employees with two or more contribution pay codes, and
                        // dt_Donate receives their per-fund amounts. Employees with a single fund
                        // go straight into dt_Deduct.
                        DataTable dt_2Donate = new DataTable();

                        DataTable dt_Donate = new DataTable();

                        // The table variable holds each employee's distinct contribution pay codes
                        // from ALLOW transactions in the report range. The final SELECT keeps only
                        // employees with more than one code and numbers the codes alphabetically,
                        // returning the first two as RFUND_CODE1 and RFUND_CODE2. For CDAC and
                        // MOSQ, that is CDAC then MOSQ.
                        sSQL = " DECLARE @FUNDCONTRIBUE TABLE \r\n " +
                                "  ( \r\n" +
                                "     EMPCODE VARCHAR (12), \r\n" +
                                "     PAYCODE NVARCHAR(12) \r\n" +
                                "  ) \r\n" +
                                "INSERT INTO @FUNDCONTRIBUE \r\n" +
                                "            (EMPCODE, \r\n" +
                                "             PAYCODE) \r\n" +
                                "SELECT DISTINCT EMPCODE, \r\n" +
                                "                PAYCODE \r\n" +
                                "FROM   P_HTRX \r\n" +
                                "WHERE  ( P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL ) \r\n" +
                                "       AND PAYCODE IN ( 'MOSQ', 'CDAC', 'SINDA', 'EUCF', 'COMC' ) \r\n" +
                                "       AND TRANSTYPE = 'ALLOW' \r\n" +
                                "       AND PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "' \r\n" +
                                "       AND EMPCODE IN ( '" + item.sEmployeeList + "') \r\n" +
                                "       AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) \r\n" +
                                (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "") + "\r\n" +
                                "SELECT EMPCODE      AS EMP_NO, \r\n" +
                                "       Max(( CASE \r\n" +
                                "               WHEN ROWNUMBER = 1 THEN PAYCODE \r\n" +
                                "               ELSE '' \r\n" +
                                "             END )) AS RFUND_CODE1, \r\n" +
                                "       Max(( CASE \r\n" +
                                "               WHEN ROWNUMBER = 2 THEN PAYCODE \r\n" +
                                "               ELSE '' \r\n" +
                                "             END )) AS RFUND_CODE2 \r\n" +
                                "FROM   (SELECT EMPCODE, \r\n" +
                                "               PAYCODE, \r\n" +
                                "               Row_number() \r\n" +
                                "                 OVER( \r\n" +
                                "                   partition BY EMPCODE \r\n" +
                                "                   ORDER BY PAYCODE ASC) AS ROWNUMBER \r\n" +
                                "        FROM   @FUNDCONTRIBUE \r\n" +
                                "        WHERE  EMPCODE IN (SELECT EMPCODE \r\n" +
                                "                           FROM   @FUNDCONTRIBUE \r\n" +
                                "                           GROUP  BY EMPCODE \r\n" +
                                "                           HAVING Count(*) > 1) \r\n" +
                                "        GROUP  BY EMPCODE, \r\n" +
                                "                  PAYCODE)AS TBL \r\n" +
                                "GROUP  BY EMPCODE";

                        // Kept in the dataset as dt_2Donate, and the merged-employee step later
                        // removes EMP_NO2 rows from it.
                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_2Donate");
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }


                        // EmpCode becomes the quoted list of multi-fund employees. When there are
                        // none it stays empty, so NOT IN ('') below leaves out only blank employee
                        // numbers and IN ('') in the second pass matches nothing.
                        string EmpCode = string.Empty;

                        dt_2Donate = DbConn.dbDataSet.Tables["dt_2Donate"];
                        if (dt_2Donate != null && dt_2Donate.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt_2Donate.Rows.Count; i++)
                            {
                                EmpCode = EmpCode + dt_2Donate.Rows[i]["EMP_NO"].ToString().Trim() + "','";

                            }
                            if (EmpCode != string.Empty)
                                EmpCode = EmpCode.Substring(0, EmpCode.Length - 3);

                        }

                        DataTable dt_Deduct = new DataTable();
                        dt_Donate = new DataTable();
                        // Returns an empty result with the EMP_NO, FUND, FUND1 and FUND2 shape
                        // declared for @FINAL, so dt_Deduct exists in the dataset, ready for rows
                        // built in C#.
                        sSQL =
                                "\r\n " +
                                "  DECLARE @PERIOD VARCHAR(6); \r\n" +
                                "   DECLARE @FINAL TABLE ( \r\n" +
                                "       EMP_NO VARCHAR(12), \r\n" +
                                "       FUND   VARCHAR(12), \r\n" +
                                "       FUND1  DECIMAL(10,2), \r\n" +
                                "       FUND2  DECIMAL(10,2) \r\n" +
                                "   ); " +
                                "SELECT * FROM  @FINAL";

                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct");
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }

                        // These fund queries use AMT_EE in every currency mode, because the
                        // CV_AMT_EE swap was applied only to the income query string.
                        string fundPayCode = Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt);
                        DataTable dt_Donate2 = new DataTable();
                        // For single-fund employees, returns one row per employee, pay code and
                        // period, holding the absolute value of the summed amount. The LEFT JOIN
                        // keeps listed employees with no matching transaction as a row with NULL
                        // PAYCODE, which none of the pay-code filters below select.
                        sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + fundPayCode + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + @"') 
        AND  EMPLOYEE.EMP_NO NOT IN ('" + EmpCode + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";

                        bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_Donate2);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }


                        // dt_Deduct now points at the dataset table created by the shape query,
                        // replacing the empty local table made earlier.
                        dt_Deduct = DbConn.dbDataSet.Tables["dt_Deduct"];

                        #region Fund 1

                        // Fund 1 builds dt_Deduct rows for employees outside EmpCode, at most one
                        // row per employee and pay code. It walks the main table, so only
                        // employees in dt_IR8E_MAIN are considered.
                        if (dt_Donate2 != null && dt_Donate2.Rows.Count > 0)
                        {

                            double d_Mos_amt = 0;
                            double d_measure2 = 0;

                            for (int i = 0; i < dtIR8E_Main.Rows.Count; i++)
                            {
                                d_Mos_amt = 0; d_measure2 = 0;
                                // Each matched row is one period's MOSQ amount, ordered by period
                                // in the query. Every period is split separately into a FUND1 part
                                // and a FUND2 part, and those parts are summed across periods.
                                DataRow[] dr_Mos = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='MOSQ'");

                                if (dr_Mos.Length > 0)
                                {
                                    double d_Mos_otherAmt = 0;

                                    string d_MOsPeriod = "";

                                    foreach (DataRow dr in dr_Mos)
                                    {
                                        d_Mos_otherAmt = Convert.ToDouble(dr["AMT_EE"]);
                                        d_MOsPeriod = dr["PERIOD"].ToString();
                                        // Periods after the threshold in the code use the upper
                                        // table of bands, and earlier periods use the lower one.
                                        // The yyyyMM period string is parsed as an integer for the
                                        // comparison.
                                        if (Convert.ToInt32(d_MOsPeriod) > 201605)
                                        {
                                            // The first band the amount reaches puts a fixed
                                            // amount into FUND2 and keeps the rest in FUND1.
                                            // Example: 30 reaches 26, giving 12.50 and 17.50; 20
                                            // reaches 19.5, giving 6.50 and 13.50; 5 reaches 4.50,
                                            // giving 2.00 and 3.00.
                                            if (d_Mos_otherAmt >= 26)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 17.50); //Mnt
                                                d_measure2 = d_measure2 + 17.50; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 24)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 16.00); //Mnt
                                                d_measure2 = d_measure2 + 16.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 22)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 14.50); //Mnt
                                                d_measure2 = d_measure2 + 14.50; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 19.5)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 13.50); //Mnt
                                                d_measure2 = d_measure2 + 13.50; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 15)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 11.00); //Mnt
                                                d_measure2 = d_measure2 + 11.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 6.50)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 5.00); //Mnt
                                                d_measure2 = d_measure2 + 5.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 4.50)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 3.00); //Mnt
                                                d_measure2 = d_measure2 + 3.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 0)
                                            {
                                                // Amounts from 0 up to 4.50 all put 1.75 into FUND2,
                                                // so a period amount of 1 gives FUND1 -0.75 and
                                                // FUND2 1.75.
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 1.75); //Mnt
                                                d_measure2 = d_measure2 + 1.75; //Mmt
                                            }
                                            else
                                            {
                                                d_Mos_amt = 0;
                                                d_measure2 = 0;
                                            }
                                        }
                                        else
                                        {
                                            // Lower table for earlier periods. For example, 20
                                            // reaches 16, giving 9.25 and 10.75, and 4 reaches
                                            // 3.5, giving 1.75 and 2.25.
                                            if (d_Mos_otherAmt >= 16)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 10.75); //Mnt
                                                d_measure2 = d_measure2 + 10.75; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 12.5)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 8); //Mnt
                                                d_measure2 = d_measure2 + 8; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 5)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 3.60); //Mnt
                                                d_measure2 = d_measure2 + 3.60; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 3.5)
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 2.25); //Mnt
                                                d_measure2 = d_measure2 + 2.25; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 0)
                                            {
                                                // Below 3.5 the amount is halved between the two
                                                // parts, so 3 gives 1.50 and 1.50.
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - (d_Mos_otherAmt / 2)); //Mnt
                                                d_measure2 = d_measure2 + (d_Mos_otherAmt / 2); //Mmt
                                            }
                                            else
                                            {
                                                d_Mos_amt = d_Mos_amt + (d_Mos_otherAmt - 1.75); //Mnt
                                                d_measure2 = d_measure2 + 1.75; //Mmt
                                            }
                                        }
                                    }

                                    // One MOSQ row per employee carries the totals over all
                                    // periods. With bIsFundRound both parts are rounded up, so
                                    // 12.5 becomes 13 and 17.5 becomes 18.
                                    DataRow dr1 = dt_Deduct.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();

                                    dr1["FUND"] = "MOSQ";

                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt) : d_Mos_amt;
                                    dr1["FUND2"] = item.bIsFundRound ? Math.Ceiling(d_measure2) : d_measure2;
                                    dt_Deduct.Rows.Add(dr1);

                                }
                                // CDAC, SINDA, EUCF and COMC have no split: every period's amount
                                // is summed into FUND1 and FUND2 is 0, so periods of 2 and 3 give
                                // FUND1 5. Resetting both totals before each code keeps one fund's
                                // amounts out of the next.
                                d_Mos_amt = 0; d_measure2 = 0;
                                dr_Mos = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='CDAC'");
                                if (dr_Mos.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos)
                                    {
                                        d_Mos_amt = d_Mos_amt + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure2 = 0;
                                    }
                                    DataRow dr1 = dt_Deduct.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "CDAC"; //11/02/15 changed from SINGDAC TO CDAC
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt) : d_Mos_amt;
                                    dr1["FUND2"] = 0;

                                    dt_Deduct.Rows.Add(dr1);

                                }
                                d_Mos_amt = 0; d_measure2 = 0;
                                dr_Mos = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='SINDA'");
                                if (dr_Mos.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos)
                                    {
                                        d_Mos_amt = d_Mos_amt + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure2 = 0;
                                    }
                                    DataRow dr1 = dt_Deduct.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "SINDA";
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt) : d_Mos_amt;
                                    dr1["FUND2"] = 0;

                                    dt_Deduct.Rows.Add(dr1);

                                }
                                d_Mos_amt = 0; d_measure2 = 0;
                                dr_Mos = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='EUCF'");
                                if (dr_Mos.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos)
                                    {
                                        d_Mos_amt = d_Mos_amt + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure2 = 0;
                                    }
                                    DataRow dr1 = dt_Deduct.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "EUCF";
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt) : d_Mos_amt;
                                    dr1["FUND2"] = 0;

                                    dt_Deduct.Rows.Add(dr1);
                                }
                                d_Mos_amt = 0; d_measure2 = 0;
                                dr_Mos = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='COMC'");
                                if (dr_Mos.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos)
                                    {
                                        d_Mos_amt = d_Mos_amt + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure2 = 0;
                                    }

                                    DataRow dr1 = dt_Deduct.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "COMC";

                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt) : d_Mos_amt;
                                    dr1["FUND2"] = 0;
                                    dt_Deduct.Rows.Add(dr1);

                                }

                            }
                        }

                        #endregion
                        #region Fund 2
                        // Fund 2 repeats the same calculation for the multi-fund employees in
                        // EmpCode. It writes one row per fund into dt_Donate (named
                        // dt_Deduct_Fund1 in the dataset), so the funds can be combined per
                        // employee afterwards.
                        dt_Donate2 = new DataTable();

                        // Same query as Fund 1 but limited to EmpCode, so each employee is handled
                        // by exactly one of the two passes.
                        sSQL = @"SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + fundPayCode + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN '" + item.sFromPeriod + @"' AND '" + item.sToPeriod + @"'
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ','CDAC','SINDA','EUCF','COMC') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = '" + item.sCompanyCode + "'" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + EmpCode + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD 
        ORDER BY PERIOD,P_HTRX.EMPCODE ";

                        bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_Donate2);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }

                        sSQL =
                                "\r\n " +
                                "  DECLARE @PERIOD VARCHAR(6); \r\n" +
                                "   DECLARE @FINAL TABLE ( \r\n" +
                                "       EMP_NO VARCHAR(12), \r\n" +
                                "       FUND   VARCHAR(12), \r\n" +
                                "       FUND1  DECIMAL(10,2), \r\n" +
                                "       FUND2  DECIMAL(10,2) \r\n" +
                                "   ); " +
                                "SELECT * FROM  @FINAL";

                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Deduct_Fund1");

                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }

                        // dt_Donate now points at the dataset's empty dt_Deduct_Fund1 table,
                        // replacing the local table created earlier.
                        dt_Donate = DbConn.dbDataSet.Tables["dt_Deduct_Fund1"];
                        if (dt_Donate2 != null && dt_Donate2.Rows.Count > 0)
                        {
                            double d_Mos_amt1 = 0;

                            double d_measure21 = 0;

                            for (int i = 0; i < dtIR8E_Main.Rows.Count; i++)
                            {
                                d_Mos_amt1 = 0; d_measure21 = 0;
                                // The MOSQ bands match those in Fund 1, and the period amounts are
                                // split and summed the same way.
                                DataRow[] dr_Mos1 = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='MOSQ'");

                                if (dr_Mos1.Length > 0)
                                {
                                    double d_Mos_otherAmt = 0;

                                    string d_MOsPeriod = "";
                                    foreach (DataRow dr in dr_Mos1)
                                    {
                                        d_Mos_otherAmt = Convert.ToDouble(dr["AMT_EE"]);
                                        d_MOsPeriod = dr["PERIOD"].ToString();
                                        if (Convert.ToInt32(d_MOsPeriod) > 201605)
                                        {
                                            if (d_Mos_otherAmt >= 26)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 17.50); //Mnt
                                                d_measure21 = d_measure21 + 17.50; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 24)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 16.00); //Mnt
                                                d_measure21 = d_measure21 + 16.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 22)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 14.50); //Mnt
                                                d_measure21 = d_measure21 + 14.50; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 19.5)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 13.50); //Mnt
                                                d_measure21 = d_measure21 + 13.50; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 15)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 11.00); //Mnt
                                                d_measure21 = d_measure21 + 11.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 6.50)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 5.00); //Mnt
                                                d_measure21 = d_measure21 + 5.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 4.50)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 3.00); //Mnt
                                                d_measure21 = d_measure21 + 3.00; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 0)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 1.75); //Mnt
                                                d_measure21 = d_measure21 + 1.75; //Mmt
                                            }
                                            else
                                            {
                                                d_Mos_amt1 = 0;
                                                d_measure21 = 0;
                                            }
                                        }
                                        else
                                        {
                                            if (d_Mos_otherAmt >= 16)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 10.75); //Mnt
                                                d_measure21 = d_measure21 + 10.75; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 12.5)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 8); //Mnt
                                                d_measure21 = d_measure21 + 8; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 5)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 3.60); //Mnt
                                                d_measure21 = d_measure21 + 3.60; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 3.5)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - 2.25); //Mnt
                                                d_measure21 = d_measure21 + 2.25; //Mmt
                                            }
                                            else if (d_Mos_otherAmt >= 0)
                                            {
                                                d_Mos_amt1 = d_Mos_amt1 + (d_Mos_otherAmt - (d_Mos_otherAmt / 2)); //Mnt
                                                d_measure21 = d_measure21 + (d_Mos_otherAmt / 2); //Mmt
                                            }
                                            else
                                            {
                                                d_Mos_amt1 = 0;
                                                d_measure21 = 0;
                                            }

                                        }
                                    }

                                    // For each employee, rows are added in the order MOSQ, CDAC,
                                    // SINDA, EUCF, COMC. That order fixes how the combine step
                                    // below joins the fund names.
                                    DataRow dr1 = dt_Donate.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "MOSQ";
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt1) : d_Mos_amt1;
                                    dr1["FUND2"] = item.bIsFundRound ? Math.Ceiling(d_measure21) : d_measure21;
                                    dt_Donate.Rows.Add(dr1);

                                }
                                d_Mos_amt1 = 0; d_measure21 = 0;
                                dr_Mos1 = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='CDAC'");
                                if (dr_Mos1.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos1)
                                    {
                                        d_Mos_amt1 = d_Mos_amt1 + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure21 = 0;
                                    }

                                    DataRow dr1 = dt_Donate.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "CDAC"; //11/02/15 changed from SINGDAC tO CDAC
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt1) : d_Mos_amt1;
                                    dr1["FUND2"] = 0;

                                    dt_Donate.Rows.Add(dr1);

                                }
                                d_Mos_amt1 = 0; d_measure21 = 0;
                                dr_Mos1 = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='SINDA'");
                                if (dr_Mos1.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos1)
                                    {
                                        d_Mos_amt1 = d_Mos_amt1 + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure21 = 0;
                                    }

                                    DataRow dr1 = dt_Donate.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "SINDA";
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt1) : d_Mos_amt1;
                                    dr1["FUND2"] = 0;

                                    dt_Donate.Rows.Add(dr1);

                                }
                                d_Mos_amt1 = 0; d_measure21 = 0;
                                dr_Mos1 = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='EUCF'");
                                if (dr_Mos1.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos1)
                                    {
                                        d_Mos_amt1 = d_Mos_amt1 + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure21 = 0;
                                    }
                                    DataRow dr1 = dt_Donate.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "EUCF";
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt1) : d_Mos_amt1;
                                    dr1["FUND2"] = 0;

                                    dt_Donate.Rows.Add(dr1);
                                }
                                d_Mos_amt1 = 0; d_measure21 = 0;
                                dr_Mos1 = dt_Donate2.Select("EMPCODE='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "' AND PAYCODE='COMC'");
                                if (dr_Mos1.Length > 0)
                                {
                                    foreach (DataRow dr in dr_Mos1)
                                    {
                                        d_Mos_amt1 = d_Mos_amt1 + Convert.ToDouble(dr["AMT_EE"]); //Mnt
                                        d_measure21 = 0;
                                    }
                                    DataRow dr1 = dt_Donate.NewRow();
                                    dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                    dr1["FUND"] = "COMC";
                                    dr1["FUND1"] = item.bIsFundRound ? Math.Ceiling(d_Mos_amt1) : d_Mos_amt1;
                                    dr1["FUND2"] = 0;

                                    dt_Donate.Rows.Add(dr1);

                                }
                            }
                        }

                        // Combines each multi-fund employee's rows into a single dt_Deduct row:
                        // the fund names joined by hyphens in dt_Donate order, with FUND1 and
                        // FUND2 summed.
                        string donateEmpNo = string.Empty;
                        string fundI = string.Empty;
                        decimal fund = 0;
                        decimal fund2 = 0;
                        DataRow[] dr_1 = null;

                        foreach (DataRow dr in dt_2Donate.Rows)
                        {
                            donateEmpNo = "";
                            fundI = "";
                            fund = 0;
                            fund2 = 0;
                            dr_1 = null;
                            if (dt_Donate != null && dt_Donate.Rows.Count > 0)
                            {
                                // dr_1 holds that employee's rows from dt_Donate. If the employee
                                // had none, donateEmpNo stays empty and the added row has an empty
                                // EMP_NO.
                                dr_1 = dt_Donate.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                foreach (DataRow d_r1 in dr_1)
                                {
                                    donateEmpNo = d_r1["EMP_NO"].ToString().Trim();
                                    // Example: MOSQ with FUND1 10 and FUND2 5, plus CDAC with
                                    // FUND1 3, give fundI MOSQ-CDAC-, FUND1 13 and FUND2 5. The
                                    // trailing hyphen is removed below.
                                    fundI = fundI + d_r1["FUND"].ToString().Trim() + "-";
                                    fund = fund + Convert.ToDecimal(d_r1["FUND1"]);
                                    fund2 = fund2 + Convert.ToDecimal(d_r1["FUND2"]);
                                }

                                if (dt_Deduct != null)
                                {
                                    if (fundI != string.Empty)
                                        fundI = fundI.Substring(0, fundI.Length - 1);
                                    DataRow dr2 = dt_Deduct.NewRow();
                                    dr2["EMP_NO"] = donateEmpNo;
                                    if (fundI != string.Empty)
                                    {
                                        // Each pair maps to a two-letter code whichever order its
                                        // names appear in, so MOSQ-CDAC becomes CM. Listed groups
                                        // of three map to the digits 1 to 7 through Contains.
                                        // Because Contains also matches longer lists, four funds
                                        // that include CDAC, MOSQ and COMC give 1. A combination
                                        // no test matches keeps the hyphen-joined names.
                                        if (fundI == "CDAC-MOSQ" || fundI == "MOSQ-CDAC")
                                            fundI = "CM";
                                        else if (fundI == "CDAC-EUCF" || fundI == "EUCF-CDAC")
                                            fundI = "CE";
                                        else if (fundI == "CDAC-SINDA" || fundI == "SINDA-CDAC")
                                            fundI = "CS";
                                        else if (fundI == "CDAC-COMC" || fundI == "COMC-CDAC")
                                            fundI = "CC";
                                        else if (fundI == "MOSQ-SINDA" || fundI == "SINDA-MOSQ")
                                            fundI = "MS";
                                        else if (fundI == "MOSQ-EUCF" || fundI == "EUCF-MOSQ")
                                            fundI = "ME";
                                        else if (fundI == "SINDA-EUCF" || fundI == "EUCF-SINDA")
                                            fundI = "SE";
                                        else if (fundI == "MOSQ-COMC" || fundI == "COMC-MOSQ")
                                            fundI = "MC";
                                        else if (fundI == "SINDA-COMC" || fundI == "COMC-SINDA")
                                            fundI = "SC";
                                        else if (fundI == "EUCF-COMC" || fundI == "COMC-EUCF")
                                            fundI = "EC";
                                        else if (fundI.Contains("CDAC") && fundI.Contains("MOSQ") && fundI.Contains("COMC"))
                                            fundI = "1";
                                        else if (fundI.Contains("CDAC") && fundI.Contains("EUCF") && fundI.Contains("COMC"))
                                            fundI = "2";
                                        else if (fundI.Contains("CDAC") && fundI.Contains("SINDA") && fundI.Contains("COMC"))
                                            fundI = "3";
                                        else if (fundI.Contains("MOSQ") && fundI.Contains("EUCF") && fundI.Contains("COMC"))
                                            fundI = "4";
                                        else if (fundI.Contains("MOSQ") && fundI.Contains("SINDA") && fundI.Contains("COMC"))
                                            fundI = "5";
                                        else if (fundI.Contains("EUCF") && fundI.Contains("SINDA") && fundI.Contains("COMC"))
                                            fundI = "6";
                                        else if (fundI.Contains("MOSQ") && fundI.Contains("CDAC") && fundI.Contains("EUCF"))
                                            fundI = "7";

                                    }

                                    // The combined row is added to dt_Deduct next to the
                                    // single-fund rows. For a multi-fund employee it is the only
                                    // dt_Deduct row, because Fund 1 skipped them.
                                    dr2["FUND"] = fundI;
                                    dr2["FUND1"] = fund;
                                    dr2["FUND2"] = fund2;
                                    dt_Deduct.Rows.Add(dr2);
                                }

                            }
                        }

                        #endregion

                        // The loop below copies each employee's first dt_Deduct row into FUND1 and
                        // FUND2 of dt_Income. Both are reset to 0 first, so employees without a
                        // fund row report zero.
                        DataRow[] dr_Fund = null;

                        // add the other fund contribution to the first fund and mark the fund code
                        foreach (DataRow dr in dt_Income.Rows)
                        {
                            // OTHER_FUND comes from the income query; an empty value counts as 0.
                            decimal d_OtherFund = dr["OTHER_FUND"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["OTHER_FUND"]);
                            dr["FUND1"] = 0;
                            dr["FUND2"] = 0;
                            if (dt_Deduct != null && dt_Deduct.Rows.Count > 0)
                            {
                                dr_Fund = dt_Deduct.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                if (dr_Fund != null && dr_Fund.Length > 0)
                                {
                                    dr["FUND1"] = dr_Fund[0]["FUND1"];
                                    dr["FUND2"] = dr_Fund[0]["FUND2"];
                                }

                                // Other fund amounts are added to FUND1 both on the income row and
                                // on the dt_Deduct row, and the fund code gets an O variant: CM
                                // becomes CMO, MOSQ becomes MOO, the digit 1 becomes 11, and
                                // anything unlisted, including joined names, becomes OTHER. An
                                // employee with OTHER_FUND but no dt_Deduct row is left unchanged
                                // here and gets the zero record below.
                                if (d_OtherFund > 0 && dr_Fund != null && dr_Fund.Length > 0)
                                {
                                    fundI = dr_Fund[0]["FUND"].ToString().Trim().ToUpper();
                                    dr["FUND1"] = Convert.ToDecimal(dr["FUND1"]) + d_OtherFund;
                                    dr_Fund[0]["FUND1"] = dr["FUND1"];
                                    if (fundI != string.Empty)
                                    {
                                        if (fundI == "CM")
                                            fundI = "CMO";
                                        else if (fundI == "CE")
                                            fundI = "CEO";
                                        else if (fundI == "CS")
                                            fundI = "CSO";
                                        else if (fundI == "CC")
                                            fundI = "CCO";
                                        else if (fundI == "MS")
                                            fundI = "MSO";
                                        else if (fundI == "ME")
                                            fundI = "MEO";
                                        else if (fundI == "SE")
                                            fundI = "SEO";
                                        else if (fundI == "MC")
                                            fundI = "MCO";
                                        else if (fundI == "SC")
                                            fundI = "SCO";
                                        else if (fundI == "EC")
                                            fundI = "ECO";
                                        else if (fundI == "MOSQ")
                                            fundI = "MOO";
                                        else if (fundI == "COMC")
                                            fundI = "COO";
                                        else if (fundI == "SINDA")
                                            fundI = "SIO";
                                        else if (fundI == "CDAC")
                                            fundI = "CDO";
                                        else if (fundI == "EUCF")
                                            fundI = "EUO";
                                        else if (fundI == "1")
                                            fundI = "11";
                                        else if (fundI == "2")
                                            fundI = "22";
                                        else if (fundI == "3")
                                            fundI = "33";
                                        else if (fundI == "4")
                                            fundI = "44";
                                        else if (fundI == "5")
                                            fundI = "55";
                                        else if (fundI == "6")
                                            fundI = "66";
                                        else if (fundI == "7")
                                            fundI = "77";
                                        else
                                            fundI = "OTHER";
                                    }
                                    else
                                    {
                                        // An empty fund code is also reported as OTHER once other
                                        // fund amounts are present.
                                        fundI = "OTHER";
                                    }
                                    dr_Fund[0]["FUND"] = fundI;
                                }
                            }
                        }

                        // employees without any fund get an empty fund record
                        for (int i = 0; i < dtIR8E_Main.Rows.Count; i++)
                        {
                            // Every main-table employee ends with at least one dt_Deduct row.
                            // Those without a fund get FUND 0 and zero amounts, so later lookups
                            // by EMP_NO always find a row.
                            if (dt_Deduct.Select("EMP_NO='" + dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim() + "'").Length == 0)
                            {
                                DataRow dr1 = dt_Deduct.NewRow();
                                dr1["EMP_NO"] = dtIR8E_Main.Rows[i]["EMP_NO"].ToString().Trim();
                                dr1["FUND"] = "0";
                                dr1["FUND1"] = 0;
                                dr1["FUND2"] = 0;
                                dt_Deduct.Rows.Add(dr1);
                            }
                        }

                        // Adjustment employees take their fund amounts from IR8A_ADJ instead of
                        // payroll. FUND1 and FUND2 are copied into their dt_Deduct row, rounded up
                        // when bIsFundRound is set, and a positive FUND1 on a row marked 0 is
                        // marked -1.
                        if (dt_IR8A_ADJ != null && dt_IR8A_ADJ.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt_IR8A_ADJ.Rows)
                            {
                                if (dt_Deduct != null && dt_Deduct.Rows.Count > 0)
                                {
                                    dr_Fund = dt_Deduct.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                    if (dr_Fund != null && dr_Fund.Length > 0)
                                    {
                                        dr_Fund[0]["FUND1"] = item.bIsFundRound ? (object)Math.Ceiling(Convert.ToDecimal(dr["FUND1"])) : dr["FUND1"];
                                        dr_Fund[0]["FUND2"] = item.bIsFundRound ? (object)Math.Ceiling(Convert.ToDecimal(dr["FUND2"])) : dr["FUND2"];
                                        if (dr["FUND1"].ToString().Trim() == "")
                                            dr["FUND1"] = 0;
                                        if (Convert.ToDouble(dr["FUND1"]) > 0 && dr_Fund[0]["FUND"].ToString().Trim() == "0")
                                            dr_Fund[0]["FUND"] = "-1";
                                    }
                                }
                            }
                        }

                        // Reads the IRDX8A details for the adjustment employees only
                        // (sEmployeeList), so they can be copied into dt_IR8A_ADJ. Director
                        // approval and bonus approval fall back to IR8APARA when the employee's
                        // own value is empty.
                        sSQL = "SELECT EMP_NO," +
                            "\r\n CASE WHEN ISNULL(I.DIRECTOR_APPROVAL,'') = ''\r\n" +
                               " THEN (SELECT  TOP 1 DIRECTOR_APPROVAL FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                                   (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                        : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                                   ) : "") + ")\r\n" +
                               " ELSE ISNULL(I.DIRECTOR_APPROVAL,'') END DIRECTOR_APPROVAL,\r\n" +
                               " (SELECT  TOP 1 [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                                   (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                        : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                                   ) : "") + ")[BONUS_APPROVAL],";

                        // E-submission returns the raw INCOME_TAX as INCOME_TAX_TAX plus
                        // [25_PARA]. The printed report returns INCOME_TAX as YES or NO, with the
                        // same fallback rule as the income query.
                        if (item.IsESubmission)
                        {
                            sSQL = sSQL + "\r\n ISNULL(I.INCOME_TAX,'')INCOME_TAX_TAX,\r\n" +
                        " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                                   (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                        : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                                   ) : "") + ") = 'T' THEN 'F' ELSE 'N' END [25_PARA],";
                        }
                        else
                        {
                            sSQL = sSQL + "\r\n CASE WHEN ISNULL(I.INCOME_TAX,'')= '' \r\n" +
                            " THEN (SELECT  TOP 1 CASE WHEN INCOME_TAX='T' THEN 'YES' ELSE 'NO' END FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                                   (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                        : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                                   ) : "") + ") \r\n" +
                            " WHEN (ISNULL(I.INCOME_TAX,'') <> '' AND ISNULL(I.INCOME_TAX,'') <> 'N') THEN 'YES' \r\n" +
                            " WHEN ISNULL(INCOME_TAX,'') ='N' THEN 'NO' END INCOME_TAX, ";
                        }
                        // The IRDX8A rows joined here are chosen by year, batch and REC_ID other
                        // than P, and the result is ordered by EMP_NO.
                        sSQL = sSQL + "\r\n CASE WHEN ISNULL(I.INCOME_TAX,'')='P'\r\n" +
                            " THEN ISNULL(I.INC_BORNE_ER,0) ELSE '' END INC_BORNE_ER, \r\n" +
                            " CASE WHEN ISNULL(INCOME_TAX,'') ='H'\r\n" +
                                " THEN ISNULL(I.INC_BORNE_EE,0) ELSE '' END INC_BORNE_EE,\r\n" +
                            " CASE WHEN (SELECT  TOP 1 (INCOME_TAX) FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ?
                                                                                                   (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'"
                                                                                                                                                        : " AND CO_REG = '" + item.sRCBNo + "'"
                                                                                                   ) : "") + ") = 'T' \r\n" +
                            " THEN 'YES' ELSE 'NO' END INCOME_TAX_PARA,\r\n" +
                            " I.OVERSEA_FROM,I.LUMPSUM_DESC1,I.LUMPSUM_DESC2,I.FUND_DESC,I.REMARK," +
                            " I.IS_MANDATORY,I.IS_CHARGED,\r\n" +
                            " I.DETAIL_SHARE,\r\n" +
                            " I.TAX_REMARK,\r\n" +
                            " ISNULL(I.RETRENCH_APPROVED,'') RETRENCH_APPROVED,\r\n" +
                            " I.RETRENCH_APPR_DATE,I.ID_NOS,EXEMPT_IND,I.ACCRUED_2,I.ACCRUED_1," +
                            " CASE ISNULL(I.OVERSEAPOSTING,'') \r\n" +
                            " WHEN  '' THEN 'NA' \r\n" +
                            " WHEN 'F'  THEN 'Full Year' \r\n" +
                            " WHEN 'P' THEN 'Part of the Year' \r\n" +
                            " END OVERSEAPOSTING\r\n" +
                            " FROM EMPLOYEE\r\n" +
                            " LEFT JOIN (SELECT *\r\n" +
                            " FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'" +
                            "  AND IRDX8A.REC_ID != 'P' " +
                            "   AND BATCH_IND='" + item.sBatchIndicator + "')I ON EMPLOYEE.EMP_NO = I.EMPCODE\r\n" +
                            " WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('" + sEmployeeList + "')" +
                            "\r\n ORDER BY EMP_NO";
                        DataTable dt_Emp = new DataTable();

                        bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_Emp);
                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        // Fills the placeholder and added columns of each adjustment row from the
                        // first matching dt_Emp row. INCOME_TAX_TAX or INCOME_TAX is copied to
                        // match the column name chosen in the adjustment query.
                        if (dt_IR8A_ADJ != null && dt_IR8A_ADJ.Rows.Count > 0)
                        {
                            // pick up the details already added either by maintenance or import

                            for (int i = 0; i < dt_IR8A_ADJ.Rows.Count; i++)
                            {
                                DataRow[] rowArray = dt_Emp.Select("EMP_NO='" + dt_IR8A_ADJ.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                                if (rowArray != null)
                                {
                                    dt_IR8A_ADJ.Rows[i]["DIRECTOR_APPROVAL"] = rowArray[0]["DIRECTOR_APPROVAL"];
                                    dt_IR8A_ADJ.Rows[i]["BONUS_APPROVAL"] = rowArray[0]["BONUS_APPROVAL"];
                                    if (item.IsESubmission)
                                    {
                                        dt_IR8A_ADJ.Rows[i]["INCOME_TAX_TAX"] = rowArray[0]["INCOME_TAX_TAX"];
                                    }
                                    else
                                    {
                                        dt_IR8A_ADJ.Rows[i]["INCOME_TAX"] = rowArray[0]["INCOME_TAX"];
                                    }
                                    dt_IR8A_ADJ.Rows[i]["INC_BORNE_ER"] = rowArray[0]["INC_BORNE_ER"];
                                    dt_IR8A_ADJ.Rows[i]["INC_BORNE_EE"] = rowArray[0]["INC_BORNE_EE"];
                                    dt_IR8A_ADJ.Rows[i]["OVERSEA_FROM"] = rowArray[0]["OVERSEA_FROM"];
                                    dt_IR8A_ADJ.Rows[i]["LUMPSUM_DESC1"] = rowArray[0]["LUMPSUM_DESC1"];
                                    dt_IR8A_ADJ.Rows[i]["LUMPSUM_DESC2"] = rowArray[0]["LUMPSUM_DESC2"];
                                    dt_IR8A_ADJ.Rows[i]["FUND_DESC"] = rowArray[0]["FUND_DESC"];
                                    dt_IR8A_ADJ.Rows[i]["REMARK"] = rowArray[0]["REMARK"];
                                    dt_IR8A_ADJ.Rows[i]["DETAIL_SHARE"] = rowArray[0]["DETAIL_SHARE"];
                                    dt_IR8A_ADJ.Rows[i]["TAX_REMARK"] = rowArray[0]["TAX_REMARK"];
                                    dt_IR8A_ADJ.Rows[i]["RETRENCH_APPROVED"] = rowArray[0]["RETRENCH_APPROVED"];
                                    dt_IR8A_ADJ.Rows[i]["RETRENCH_APPR_DATE"] = rowArray[0]["RETRENCH_APPR_DATE"];
                                    dt_IR8A_ADJ.Rows[i]["ID_NOS"] = rowArray[0]["ID_NOS"];
                                    dt_IR8A_ADJ.Rows[i]["EXEMPT_IND"] = rowArray[0]["EXEMPT_IND"];
                                    dt_IR8A_ADJ.Rows[i]["IS_MANDATORY"] = rowArray[0]["IS_MANDATORY"];
                                    dt_IR8A_ADJ.Rows[i]["IS_CHARGED"] = rowArray[0]["IS_CHARGED"];
                                    dt_IR8A_ADJ.Rows[i]["ACCRUED_1"] = rowArray[0]["ACCRUED_1"];
                                    dt_IR8A_ADJ.Rows[i]["ACCRUED_2"] = rowArray[0]["ACCRUED_2"];
                                    dt_IR8A_ADJ.Rows[i]["OVERSEAPOSTING"] = rowArray[0]["OVERSEAPOSTING"];
                                }

                            }
                        }
                        if (dt_IR8A_ADJ != null && dt_IR8A_ADJ.Rows.Count > 0)
                        {
                            // DataTable.Merge adds the adjustment rows to dt_Income and adds any
                            // columns dt_Income lacks, so from here on adjustment and payroll
                            // employees are processed together. The DefaultView sort set next
                            // orders only views; loops over dt_Income.Rows keep the stored order.
                            dt_Income.Merge(dt_IR8A_ADJ);
                        }

                        //sort
                        dt_Income.DefaultView.Sort = "EMP_NO";

                        if (item.IsESubmission)
                        {
                            // E-submission reads each employee's own 1998_BONUS_DECLARED from the
                            // IRDX8A row whose REC_ID and BATCH_IND both equal the batch
                            // indicator, and uses it to replace the BONUS_APPROVAL value taken
                            // from IR8APARA.
                            sSQL = "SELECT RTRIM(EMPCODE)EMP_NO, [1998_BONUS_DECLARED] BONUS_APPROVAL FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'" +
                                   "\r\n AND EMPCODE IN ('" + item.sEmployeeList + "') AND REC_ID = '" + item.sBatchIndicator + "' AND BATCH_IND='" + item.sBatchIndicator + "'" +
                                   "\r\n AND COMPANYCODE='" + item.sCompanyCode + "'";

                            DataTable dt_Bonus_New = new DataTable();
                            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt_Bonus_New);
                            if (!bResult)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            if (dt_Bonus_New != null && dt_Bonus_New.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt_Bonus_New.Rows.Count; i++)
                                {
                                    DataRow[] rowArray = dt_Income.Select("EMP_NO='" + dt_Bonus_New.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                                    if (rowArray != null & rowArray.Length > 0)
                                    {
                                        // An empty declared date is stored as a far-future
                                        // sentinel date instead of being left blank, so every
                                        // matched employee has a BONUS_APPROVAL value.
                                        if (dt_Bonus_New.Rows[i]["BONUS_APPROVAL"].ToString() == string.Empty)
                                            rowArray[0]["BONUS_APPROVAL"] = Convert.ToDateTime("9999-12-31");
                                        else
                                            rowArray[0]["BONUS_APPROVAL"] = dt_Bonus_New.Rows[i]["BONUS_APPROVAL"];

                                    }
                                }
                                dt_Income.AcceptChanges();
                            }
                        }

                        // An amendment run can supply its own batch indicator. That value then
                        // drives the resident-value call, the benefit queries and the appendix
                        // lookup in place of sBatchIndicator.
                        string batchindicator = item.sBatchIndicator;

                        if (item.BatchIndicatorFrom8AAmendment != string.Empty)
                            batchindicator = item.BatchIndicatorFrom8AAmendment;

                        // When IR8APARA asks for automatic residence values, GetResidentValue runs
                        // over dt_IR8E_MAIN before the benefit totals are read from IRDX8A below.
                        if (item.bAutoComputeResidentValue)
                        {
                            bResult = GetResidentValue(DbConn, bWithTrans, DbConn.dbDataSet.Tables["dt_IR8E_MAIN"], item.sYear, item.sEmployeeList, sEmployeeList, batchindicator, true, item.sCompanyCode);
                        }

                        // Sums each benefit column of IRDX8A per employee for the batch and
                        // company, returning each twice: once through roundType (FLOOR when
                        // bIsRound is set) and once raw under a short alias such as RV or HA1.
                        // Adjustment employees are left out with NOT IN, and employees without
                        // IRDX8A rows get 0 through ISNULL.
                        sSQL = "SELECT EMPLOYEE.EMP_NO,\r\n" +
                            "ISNULL(" + roundType + "(RESIDENCE_VALUE),0)RESIDENCE_VALUE, ISNULL(RESIDENCE_VALUE,0)RV,\r\n" +
                            "ISNULL(" + roundType + "(HOTEL_ACCOMMODATION),0)HOTEL_ACCOMMODATION, ISNULL(HOTEL_ACCOMMODATION,0)HA1,\r\n" +
                            "ISNULL(" + roundType + "(HOTEL_AMT),0)HOTEL_AMT,ISNULL(HOTEL_AMT,0)HA2, \r\n" +
                            "ISNULL(FUND_PAID_EMPLOYER,0)FUND_PAID_EMPLOYER, \r\n" +
                            "ISNULL(ACCRUED_2,0)ACCRUED_2, \r\n" +
                            "ISNULL(DIRECTOR_FEE,0)DIRECTOR_FEE, \r\n" +
                            "ISNULL(OTHER_CPFER,0)OTHER_CPFER, \r\n" +
                            "ISNULL(OTHER_CPFEE,0)OTHER_CPFEE, \r\n" +
                            "ISNULL(" + roundType + "(COST_OF_HOME),0)COST_OF_HOME,ISNULL(COST_OF_HOME,0)COH, \r\n" +
                            "ISNULL(" + roundType + "(INTEREST_PAYMENT),0)INTEREST_PAYMENT,ISNULL(INTEREST_PAYMENT,0)IP, \r\n" +
                            "ISNULL(" + roundType + "(LIFE_INSURANCE),0)LIFE_INSURANCE,ISNULL(LIFE_INSURANCE,0)LI, \r\n" +
                            "ISNULL(" + roundType + "(FREE_HOLIDAY),0)FREE_HOLIDAY,ISNULL(FREE_HOLIDAY,0)FH, \r\n" +
                            "ISNULL(" + roundType + "(EDUCATIOANL_EXPENSE),0)EDUCATIOANL_EXPENSE,ISNULL(EDUCATIOANL_EXPENSE,0)EE, \r\n" +
                            "ISNULL(" + roundType + "(NON_MONETORY_AWARD),0)NON_MONETORY_AWARD,ISNULL(NON_MONETORY_AWARD,0)NMA, \r\n" +
                            "ISNULL(" + roundType + "(CLUD_FEE),0)CLUD_FEE, ISNULL(CLUD_FEE,0)FG,\r\n" +
                            "ISNULL(" + roundType + "(ASSET_GAIN),0)ASSET_GAIN,ISNULL(ASSET_GAIN,0)ASG, \r\n" +
                            "ISNULL(" + roundType + "(VEHICLE_COST),0)VEHICLE_COST, ISNULL(VEHICLE_COST,0)VS,\r\n" +
                            "ISNULL(" + roundType + "(CAR_BENEFIT1),0)CAR_BENEFIT1, ISNULL(CAR_BENEFIT1,0)CB,\r\n" +
                            "ISNULL(" + roundType + "(OTHER_BENEFIT1),0)OTHER_BENEFIT1, ISNULL(OTHER_BENEFIT1,0)OB,\r\n" +
                            "ISNULL(" + roundType + "(PUBLICUTILITIES),0)PUBLICUTILITIES,ISNULL(PUBLICUTILITIES,0)PUB,\r\n" +
                            "ISNULL(" + roundType + "(TEL),0)TEL, ISNULL(TEL,0)T,\r\n" +
                            "ISNULL(" + roundType + "(PAGER),0)PAGER, ISNULL(PAGER,0)P,\r\n" +
                            "ISNULL(" + roundType + "(SUITCASE),0)SUITCASE, ISNULL(SUITCASE,0)S,\r\n" +
                            "ISNULL(" + roundType + "(GOLFBAG),0)GOLFBAG,ISNULL(GOLFBAG,0)G, \r\n" +
                            "ISNULL(" + roundType + "(CAMERA),0)CAMERA,ISNULL(CAMERA,0)C, \r\n" +
                            "ISNULL(" + roundType + "(SERVANT),0)SERVANT,ISNULL(SERVANT,0)ST, \r\n" +
                            "ISNULL(" + roundType + "(DRIVER),0)DRIVER, ISNULL(DRIVER,0)D,\r\n" +
                            "ISNULL(" + roundType + "(UPKEEP),0)UPKEEP,ISNULL(UPKEEP,0)U, ISNULL(0,0)AG\r\n" +
                            "FROM EMPLOYEE  \r\n" +
                            "LEFT JOIN (SELECT SUM(RESIDENCE_VALUE)RESIDENCE_VALUE,\r\n" +
                            "SUM(HOTEL_ACCOMMODATION)HOTEL_ACCOMMODATION,\r\n" +
                            "SUM(HOTEL_AMT)HOTEL_AMT,\r\n" +
                            "SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER,\r\n" +
                            "SUM(ACCRUED_2)ACCRUED_2,\r\n" +
                            "SUM(" + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ")DIRECTOR_FEE,\r\n" +
                            "SUM(OTHER_CPFER)OTHER_CPFER,\r\n" +
                            "SUM(OTHER_CPFEE)OTHER_CPFEE,\r\n" +
                            "SUM(COST_OF_HOME)COST_OF_HOME,\r\n" +
                            "SUM(INTEREST_PAYMENT)INTEREST_PAYMENT,\r\n" +
                            "SUM(LIFE_INSURANCE)LIFE_INSURANCE,\r\n" +
                            "SUM(FREE_HOLIDAY)FREE_HOLIDAY,\r\n" +
                            "SUM(EDUCATIOANL_EXPENSE)EDUCATIOANL_EXPENSE,\r\n" +
                            "SUM(NON_MONETORY_AWARD)NON_MONETORY_AWARD,\r\n" +
                            "SUM(CLUD_FEE)CLUD_FEE,\r\n" +
                            "SUM(ASSET_GAIN)ASSET_GAIN,\r\n" +
                            "SUM(VEHICLE_COST)VEHICLE_COST,\r\n" +
                            "SUM(CAR_BENEFIT1)CAR_BENEFIT1,\r\n" +
                            "SUM(OTHER_BENEFIT1)OTHER_BENEFIT1,\r\n" +
                            "SUM(PUBLICUTILITIES)PUBLICUTILITIES,\r\n" +
                            "SUM(TEL)TEL,\r\n" +
                            "SUM(PAGER)PAGER,\r\n" +
                            "SUM(SUITCASE)SUITCASE,\r\n" +
                            "SUM(GOLFBAG)GOLFBAG,\r\n" +
                            "SUM(CAMERA)CAMERA,\r\n" +
                            "SUM(SERVANT)SERVANT,\r\n" +
                            "SUM(DRIVER)DRIVER,\r\n" +
                            "SUM(UPKEEP)UPKEEP,\r\n" +
                            "EMPCODE EMP_NO FROM IRDX8A WHERE [YEAR]= '" + item.sYear + "' " +
                            " AND BATCH_IND ='" + batchindicator + "'" +
                            "AND COMPANYCODE='" + item.sCompanyCode + "' GROUP BY EMPCODE)I \r\n" +
                            "ON EMPLOYEE.EMP_NO = I.EMP_NO \r\n" +
                            "WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "') AND EMPLOYEE.EMP_NO NOT IN ('" + sEmployeeList + "')";
                        DataTable dt_IR8E_FG = new DataTable();
                        bResult = DbConn.FillTable(sSQL, true, ref dt_IR8E_FG);

                        if (!bResult)
                        {

                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {


                            // dt_AppAll lists every listed employee with an IRDX8A record for this
                            // year, batch and company. Such employees are never dropped by the
                            // zero-income check near the end. It is added to the dataset as
                            // dtAppendix.
                            sSQL = " SELECT EMPCODE EMP_NO FROM IRDX8A,EMPLOYEE WHERE [YEAR]= '" + item.sYear + "' " +
                                   " AND BATCH_IND ='" + batchindicator + "' AND IRDX8A.COMPANYCODE='" + item.sCompanyCode + "'" +
                                   "AND EMPLOYEE.EMP_NO = IRDX8A.EMPCODE AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')";

                            DataTable dt_AppAll = new DataTable("dtAppendix");
                            bResult = DbConn.FillTable(sSQL, true, ref dt_AppAll);

                            if (!bResult)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }

                            DbConn.dbDataSet.Tables.Add(dt_AppAll);



                            #region VALUE IN KIND


                            // dt_ValueInKind holds one AG total per employee from the benefit
                            // query, with columns EMP_NO, AG and TOTAL_D.
                            DataTable dt_ValueInKind = new DataTable("dt_ValueInKind");
                            DataColumn ddt_ValueInKind1 = new DataColumn("EMP_NO", typeof(string));
                            DataColumn ddt_ValueInKind2 = new DataColumn("AG", typeof(Double));
                            DataColumn ddt_ValueInKind3 = new DataColumn("TOTAL_D", typeof(Double));
                            dt_ValueInKind.Columns.Add(ddt_ValueInKind1);
                            dt_ValueInKind.Columns.Add(ddt_ValueInKind2);
                            dt_ValueInKind.Columns.Add(ddt_ValueInKind3);

                            double d_IP = 0;

                            DataRow valK;
                            if (dt_IR8E_FG != null && dt_IR8E_FG.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt_IR8E_FG.Rows.Count; i++)
                                {
                                    d_IP = 0;
                                    // The Select finds the row the loop is already on, so
                                    // rowArray[0] holds the same data as dt_IR8E_FG.Rows[i].
                                    DataRow[] rowArray = dt_IR8E_FG.Select("EMP_NO='" + dt_IR8E_FG.Rows[i]["EMP_NO"].ToString().Trim() + "'");
                                    if (rowArray.Length > 0)
                                    {
                                        // AG is the sum of the raw, unrounded benefit columns, so
                                        // the FLOOR applied to the display columns does not reduce
                                        // it. Example: RV 1000.60 and HA1 200.50 with the rest at
                                        // 0 give 1201.10, even when bIsRound is set.
                                        d_IP = Convert.ToDouble(rowArray[0]["RV"]) +
                                            Convert.ToDouble(rowArray[0]["HA1"]) + Convert.ToDouble(rowArray[0]["HA2"])
                                            + Convert.ToDouble(rowArray[0]["COH"]) + Convert.ToDouble(rowArray[0]["IP"]) +
                                            Convert.ToDouble(rowArray[0]["LI"]) + Convert.ToDouble(rowArray[0]["FH"])
                                            + Convert.ToDouble(rowArray[0]["EE"]) + Convert.ToDouble(rowArray[0]["NMA"]) +
                                            Convert.ToDouble(rowArray[0]["FG"]) + Convert.ToDouble(rowArray[0]["ASG"])
                                            + Convert.ToDouble(rowArray[0]["VS"]) + Convert.ToDouble(rowArray[0]["CB"]) +
                                            Convert.ToDouble(rowArray[0]["OB"]) + Convert.ToDouble(rowArray[0]["PUB"])
                                            + Convert.ToDouble(rowArray[0]["T"]) + Convert.ToDouble(rowArray[0]["P"]) +
                                            Convert.ToDouble(rowArray[0]["S"]) + Convert.ToDouble(rowArray[0]["G"])
                                            + Convert.ToDouble(rowArray[0]["C"]) + Convert.ToDouble(rowArray[0]["ST"]) +
                                            Convert.ToDouble(rowArray[0]["D"]) + Convert.ToDouble(rowArray[0]["U"]);
                                    }
                                    valK = dt_ValueInKind.NewRow();
                                    valK["AG"] = d_IP;
                                    valK["EMP_NO"] = dt_IR8E_FG.Rows[i]["EMP_NO"].ToString();
                                    dt_ValueInKind.Rows.Add(valK);
                                }

                            }
                            #endregion


                            DataTable dt_Appendix = new DataTable();

                            // Amendment batch A loads appendix values through
                            // GetAdditionalRecordAmendment. They are used below to override
                            // accruals, remark, employer fund and exempt income.
                            if (batchindicator == "A")
                            {
                                dt_Appendix = GetAdditionalRecordAmendment(DbConn, item, batchindicator);

                            }

                            // item.Sb collects a fixed-width list of negative amounts moved into
                            // gross salary for original batches. bShowGreaterMsg records whether
                            // any line was added, so the list can be discarded when nothing was
                            // moved.
                            bool bShowGreaterMsg = false;
                            item.Sb = new StringBuilder();
                            item.Sb.Append("Following employee(s) has negative amount that was auto adjusted to Gross Salary in IR8A.");
                            item.Sb.Append("\r\n-----------------------------------------------------------------------------------------\r\n");
                            item.Sb.Append("\r\n" + "Employee No".PadRight(19, ' ') + "Employee Name".PadRight(57, ' ') + "Amount".PadRight(14, ' ') + "Tax Line");


                            // First pass over dt_Income: fills defaults and applies IRDX8A
                            // director fees, value in kind, refunds and the appendix overrides,
                            // all before merged employees are combined.
                            foreach (DataRow dr in dt_Income.Rows)
                            {
                                // default the income tax borne flag from the parameter when empty
                                if (string.IsNullOrEmpty(dr["INCOME_TAX"].ToString()))
                                {
                                    // An empty INCOME_TAX takes INCOME_TAX_PARA, the YES or NO
                                    // flag from IR8APARA.
                                    dr["INCOME_TAX"] = dr["INCOME_TAX_PARA"];
                                }


                                // A positive director fee recorded in IRDX8A replaces the payroll
                                // DIRECTORFEE sum; zero or empty keeps the payroll amount.
                                if (dr["DIRECTOR_FEE_IRDX8A"].ToString() != string.Empty && Convert.ToDouble(dr["DIRECTOR_FEE_IRDX8A"]) > 0)
                                {
                                    dr["DIRECTORFEE"] = dr["DIRECTOR_FEE_IRDX8A"];
                                }


                                // if BENEFIT_IN_KIND is null, then set default value 0.00
                                if (string.IsNullOrEmpty(dr["BENEFIT_IN_KIND"].ToString()))
                                {
                                    // Set to 0 here because the AG sum below converts
                                    // BENEFIT_IN_KIND to a number.
                                    dr["BENEFIT_IN_KIND"] = 0;
                                }


                                if (dt_ValueInKind != null && dt_ValueInKind.Rows.Count > 0)
                                {
                                    DataRow[] rowArray = dt_ValueInKind.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                    if (rowArray.Length > 0)
                                    {
                                        // AG becomes value in kind plus benefit in kind. Employees
                                        // missing from dt_ValueInKind, such as adjustment
                                        // employees, keep the AG they already had.
                                        dr["AG"] = Convert.ToDouble(rowArray[0]["AG"]) + Convert.ToDouble(dr["BENEFIT_IN_KIND"]);//adding value in benefit in kind and value in kind 01 dec 2010
                                    }
                                }

                                DataRow[] rowArrayRef = null;
                                rowArrayRef = dtRefund.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");

                                // Refunds: a positive EREXCESSVOL is reduced by ER_REFUND, and
                                // otherwise EREXCESSVOL becomes ER_REFUND. Example: 120 with a
                                // refund of 20 gives 100, and 0 with a refund of 20 gives 20.
                                if (rowArrayRef.Length > 0)
                                {
                                    if (Convert.ToDouble(dr["EREXCESSVOL"]) > 0)
                                    {
                                        dr["EREXCESSVOL"] = Convert.ToDouble(dr["EREXCESSVOL"]) - Convert.ToDouble(rowArrayRef[0]["ER_REFUND"]);
                                    }
                                    else
                                    {
                                        dr["EREXCESSVOL"] = rowArrayRef[0]["ER_REFUND"];
                                    }
                                }

                                // For amendment batch A, appendix values replace the accruals,
                                // remark, employer fund and exempt income. An empty exempt income
                                // on either side is set to 0 first, so the conversion succeeds.
                                if (batchindicator == "A" && dt_Appendix != null && dt_Appendix.Rows.Count > 0)
                                {
                                    DataRow[] apdx = null;
                                    apdx = dt_Appendix.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");

                                    if (apdx.Length > 0)
                                    {
                                        if (dr["EXEMPT_INCOME"].ToString() == string.Empty) dr["EXEMPT_INCOME"] = 0;
                                        if (apdx[0]["EXEMPT_INCOME"].ToString() == string.Empty) apdx[0]["EXEMPT_INCOME"] = 0;

                                        dr["ACCRUED_2"] = apdx[0]["ACCRUED_2"];
                                        dr["ACCRUED_1"] = apdx[0]["ACCRUED_1"];
                                        dr["REMARK"] = apdx[0]["REMARK"];
                                        dr["FUND_PAID_EMPLOYER"] = apdx[0]["FUND_PAID_EMPLOYER"];
                                        dr["EXEMPT_INCOME"] = Convert.ToDouble(apdx[0]["EXEMPT_INCOME"]);

                                    }
                                }

                            }


                            // Merged employee pairs. A row with a blank EMP_NO only moves its
                            // HIRED_DATE onto EMP_NO2's main row. Otherwise EMP_NO2 is the source:
                            // its income and deduction rows go to SumDataRowGross and
                            // SumDataDeduction together with EMP_NO's rows when EMP_NO has any,
                            // and its rows in each per-employee table are passed to RemoveDataRow.
                            // This must run after all those tables are built and before the totals
                            // and counts.
                            if (dt_Merged != null && dt_Merged.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dt_Merged.Rows)
                                {
                                    DataRow[] rowArray = null;
                                    DataRow[] rowArray2 = null;

                                    if (dr["EMP_NO"].ToString().Trim() == string.Empty && dr["EMP_NO2"].ToString().Trim() != string.Empty)
                                    {
                                        rowArray = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                        if (rowArray.Length > 0)
                                        {
                                            rowArray[0]["HIRED_DATE"] = dr["HIRED_DATE"];
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        // Income is combined only when EMP_NO2 has an income row.
                                        // EMP_NO may have none, in which case EMP_NO2's row is
                                        // passed to RemoveDataRow without being added to anything.
                                        rowArray = dt_Income.Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                        if (rowArray.Length > 0)
                                        {
                                            rowArray2 = dt_Income.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");

                                            //You may not have record in the default employee
                                            if (rowArray2.Length > 0)
                                            {
                                                SumDataRowGross(rowArray, rowArray2);
                                            }
                                            RemoveDataRow(dt_Income, rowArray);
                                        }
                                        rowArray = null;
                                        rowArray2 = null;

                                        // The main row of EMP_NO2 is passed to RemoveDataRow
                                        // whether or not it had income, so the counts near the end
                                        // no longer include it.
                                        rowArray = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                        if (rowArray.Length > 0)
                                        {
                                            RemoveDataRow(DbConn.dbDataSet.Tables["dt_IR8E_MAIN"], rowArray);
                                        }
                                        rowArray = null;
                                        rowArray2 = null;

                                        rowArray = dtRefund.Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                        if (rowArray.Length > 0)
                                        {
                                            RemoveDataRow(dtRefund, rowArray);
                                        }
                                        rowArray = null;
                                        rowArray2 = null;

                                        // dt_EmpCPF_List is the table added to the dataset as
                                        // dtCPF_CPF, so this also affects what callers read under
                                        // that name.
                                        rowArray = dt_EmpCPF_List.Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                        if (rowArray.Length > 0)
                                        {
                                            RemoveDataRow(dt_EmpCPF_List, rowArray);
                                        }
                                        rowArray = null;
                                        rowArray2 = null;

                                        if (dt_ValueInKind != null && dt_ValueInKind.Rows.Count > 0)
                                        {
                                            rowArray = dt_ValueInKind.Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                            if (rowArray.Length > 0)
                                            {
                                                RemoveDataRow(dt_ValueInKind, rowArray);
                                            }
                                        }
                                        rowArray = null;
                                        rowArray2 = null;

                                        rowArray = dt_2Donate.Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                        if (rowArray.Length > 0)
                                        {
                                            RemoveDataRow(dt_2Donate, rowArray);
                                        }
                                        rowArray = null;
                                        rowArray2 = null;

                                        // dt_Deduct is looked up by name in the dataset; it is the
                                        // same table the fund steps filled.
                                        rowArray = DbConn.dbDataSet.Tables["dt_Deduct"].Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                                        if (rowArray.Length > 0)
                                        {
                                            rowArray2 = DbConn.dbDataSet.Tables["dt_Deduct"].Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");

                                            //You may not have record in the default employee
                                            if (rowArray2.Length > 0)
                                            {
                                                SumDataDeduction(rowArray, rowArray2);
                                            }
                                            RemoveDataRow(DbConn.dbDataSet.Tables["dt_Deduct"], rowArray);
                                        }
                                    }
                                    rowArray = null;
                                    rowArray2 = null;

                                }
                            }

                            // Second pass: replaces empty amounts with 0 so the Convert calls
                            // below do not fail on DBNull, then applies the exemption splits,
                            // original-batch corrections, rounding, fund check, contribution
                            // flags, service length and TOTAL_D.
                            foreach (DataRow dr in dt_Income.Rows)
                            {
                                //Handling Nulls
                                if (dr["PROFIT"] == null || dr["PROFIT"].ToString() == string.Empty) dr["PROFIT"] = 0;
                                if (dr["BENEFIT_IN_KIND"] == null || dr["BENEFIT_IN_KIND"].ToString() == string.Empty) dr["BENEFIT_IN_KIND"] = 0;
                                if (dr["OTHERS_AMT"] == null || dr["OTHERS_AMT"].ToString() == string.Empty) dr["OTHERS_AMT"] = 0;
                                if (dr["EX_GRATIA_AMT"] == null || dr["EX_GRATIA_AMT"].ToString() == string.Empty) dr["EX_GRATIA_AMT"] = 0;
                                if (dr["COMPENSATION_AMT"] == null || dr["COMPENSATION_AMT"].ToString() == string.Empty) dr["COMPENSATION_AMT"] = 0;
                                if (dr["NOTICEPAY_AMT"] == null || dr["NOTICEPAY_AMT"].ToString() == string.Empty) dr["NOTICEPAY_AMT"] = 0;
                                if (dr["GRATUITY_AMT"] == null || dr["GRATUITY_AMT"].ToString() == string.Empty) dr["GRATUITY_AMT"] = 0;
                                if (dr["OTHERAMT"] == null || dr["OTHERAMT"].ToString() == string.Empty) dr["OTHERAMT"] = 0;
                                if (dr["ENTERAMT"] == null || dr["ENTERAMT"].ToString() == string.Empty) dr["ENTERAMT"] = 0;
                                if (dr["TRANSAMT"] == null || dr["TRANSAMT"].ToString() == string.Empty) dr["TRANSAMT"] = 0;
                                if (dr["PENSIONAMT"] == null || dr["PENSIONAMT"].ToString() == string.Empty) dr["PENSIONAMT"] = 0;
                                if (dr["COMMISSIONAMT"] == null || dr["COMMISSIONAMT"].ToString() == string.Empty) dr["COMMISSIONAMT"] = 0;
                                if (dr["DIRECTORFEE"] == null || dr["DIRECTORFEE"].ToString() == string.Empty) dr["DIRECTORFEE"] = 0;
                                if (dr["BONUS"] == null || dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;
                                if (dr["GROSSWAGE"] == null || dr["GROSSWAGE"].ToString() == string.Empty) dr["GROSSWAGE"] = 0;
                                if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty) dr["LIPD"] = 0;
                                if (dr["REMISSION_AMT"] == null || dr["REMISSION_AMT"].ToString() == string.Empty) dr["REMISSION_AMT"] = 0;
                                if (dr["EXEMPT_AMT"] == null || dr["EXEMPT_AMT"].ToString() == string.Empty) dr["EXEMPT_AMT"] = 0;
                                if (dr["EXEMPT_INCOME"] == null || dr["EXEMPT_INCOME"].ToString() == string.Empty) dr["EXEMPT_INCOME"] = 0;
                                if (dr["ACCRUED_1"] == null || dr["ACCRUED_1"].ToString() == string.Empty) dr["ACCRUED_1"] = 0;
                                if (dr["ACCRUED_2"] == null || dr["ACCRUED_2"].ToString() == string.Empty) dr["ACCRUED_2"] = 0;
                                if (dr["FUND_PAID_EMPLOYER"] == null || dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty) dr["FUND_PAID_EMPLOYER"] = 0;
                                if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty) dr["EECONTRIBUTE"] = 0;
                                if (dr["FUND1"] == null || dr["FUND1"].ToString() == string.Empty) dr["FUND1"] = 0;
                                if (dr["FUND2"] == null || dr["FUND2"].ToString() == string.Empty) dr["FUND2"] = 0;
                                if (!item.IsESubmission)
                                {
                                    // Printed report only: EXEMPT_IND 1 moves EXEMPT_INCOME into
                                    // REMISSION_AMT, 3 to 5 move it into EXEMPT_AMT, and 6 or 7
                                    // set it to 0. Any other value keeps it as exempt income.
                                    if (dr["EXEMPT_IND"].ToString().Trim() == "1")
                                    {
                                        dr["REMISSION_AMT"] = dr["EXEMPT_INCOME"];
                                        dr["EXEMPT_INCOME"] = 0;
                                    }
                                    if (dr["EXEMPT_IND"].ToString().Trim() == "3" || dr["EXEMPT_IND"].ToString().Trim() == "4" || dr["EXEMPT_IND"].ToString().Trim() == "5")
                                    {
                                        dr["EXEMPT_AMT"] = dr["EXEMPT_INCOME"];
                                        dr["EXEMPT_INCOME"] = 0;
                                    }
                                    if (dr["EXEMPT_IND"].ToString().Trim() == "6" || dr["EXEMPT_IND"].ToString().Trim() == "7")
                                    {
                                        dr["EXEMPT_INCOME"] = 0;
                                    }
                                }

                                DataTable drowServYrs;

                                decimal d_TG = 0;

                                #region Compute Type = Original
                                // For original batches, each negative component is added to
                                // GROSSWAGE and then set to 0, and a line with the employee, the
                                // rounded amount and the tax line number is logged. Example:
                                // GROSSWAGE 5000 and BONUS -200 give GROSSWAGE 4800, BONUS 0 and a
                                // log line ending in 2.
                                if (item.sBatchIndicator == "O")
                                {
                                    string empNo = "";
                                    string empName = "";
                                    double loss = 0;
                                    empNo = dr["EMP_NO"].ToString().Trim();
                                    empName = dr["EMP_NAME"].ToString().Trim();

                                    if (Convert.ToDouble(dr["BONUS"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["BONUS"]);
                                        loss = Math.Round(Convert.ToDouble(dr["BONUS"]), 2);
                                        // Padding widths are 30 minus the number's length and 70
                                        // minus the name's length, so longer values get narrower
                                        // padding: a 6-character number is padded to 24 characters
                                        // and a 10-character one to 20.
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "2");
                                        dr["BONUS"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["DIRECTORFEE"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["DIRECTORFEE"]);
                                        loss = Math.Round(Convert.ToDouble(dr["DIRECTORFEE"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "3");
                                        dr["DIRECTORFEE"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["COMMISSIONAMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["COMMISSIONAMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["COMMISSIONAMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "4");
                                        dr["COMMISSIONAMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["PENSIONAMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["PENSIONAMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["PENSIONAMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "5");
                                        dr["PENSIONAMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["TRANSAMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["TRANSAMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["TRANSAMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "61");
                                        dr["TRANSAMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["ENTERAMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["ENTERAMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["ENTERAMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "62");
                                        dr["ENTERAMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }

                                    if (Convert.ToDouble(dr["OTHERAMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["OTHERAMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["OTHERAMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "63");
                                        dr["OTHERAMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["GRATUITY_AMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["GRATUITY_AMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["GRATUITY_AMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "71");
                                        dr["GRATUITY_AMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["NOTICEPAY_AMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["NOTICEPAY_AMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["NOTICEPAY_AMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "73");
                                        dr["NOTICEPAY_AMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["COMPENSATION_AMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["COMPENSATION_AMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["COMPENSATION_AMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "72");
                                        dr["COMPENSATION_AMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["EX_GRATIA_AMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["EX_GRATIA_AMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["EX_GRATIA_AMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "74");
                                        dr["EX_GRATIA_AMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }
                                    if (Convert.ToDouble(dr["OTHERS_AMT"]) < 0)
                                    {
                                        dr["GROSSWAGE"] = Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["OTHERS_AMT"]);
                                        loss = Math.Round(Convert.ToDouble(dr["OTHERS_AMT"]), 2);
                                        item.Sb.Append("\r\n" + empNo.ToString().PadRight(30 - empNo.Length, ' ') + empName.ToString().PadRight(70 - empName.Length, ' ') + loss.ToString().PadRight(20 - loss.ToString().Length) + "75");
                                        dr["OTHERS_AMT"] = 0;
                                        bShowGreaterMsg = true;
                                    }

                                    // With bIsRound, gross wage is truncated after the negative
                                    // amounts are folded in. The rounding step below truncates it
                                    // again, which gives the same result.
                                    if (item.bIsRound)
                                    {
                                        dr["GROSSWAGE"] = Math.Truncate(Convert.ToDecimal(dr["GROSSWAGE"]));
                                    }

                                }
                                #endregion

                                #region Compute By Any Type
                                // fix the decimal places of the amount fields

                                dr["TRANSAMT"] = Math.Round(Convert.ToDecimal(dr["TRANSAMT"]) * 100 / 100, 2);
                                // Multiplying by 100 and then dividing by 100 cancels in decimal
                                // arithmetic, so each value is simply Math.Round to 2 places under
                                // the default round-to-even rule: 10.125 becomes 10.12 and 10.135
                                // becomes 10.14.
                                dr["ENTERAMT"] = Math.Round(Convert.ToDecimal(dr["ENTERAMT"]) * 100 / 100, 2);
                                dr["OTHERAMT"] = Math.Round(Convert.ToDecimal(dr["OTHERAMT"]) * 100 / 100, 2);
                                dr["COMMISSIONAMT"] = Math.Round(Convert.ToDecimal(dr["COMMISSIONAMT"]) * 100 / 100, 2);
                                dr["PENSIONAMT"] = Math.Round(Convert.ToDecimal(dr["PENSIONAMT"]) * 100 / 100, 2);
                                dr["GRATUITY_AMT"] = Math.Round(Convert.ToDecimal(dr["GRATUITY_AMT"]) * 100 / 100, 2);
                                dr["NOTICEPAY_AMT"] = Math.Round(Convert.ToDecimal(dr["NOTICEPAY_AMT"]) * 100 / 100, 2);
                                dr["EX_GRATIA_AMT"] = Math.Round(Convert.ToDecimal(dr["EX_GRATIA_AMT"]) * 100 / 100, 2);
                                dr["OTHERS_AMT"] = Math.Round(Convert.ToDecimal(dr["OTHERS_AMT"]) * 100 / 100, 2);
                                dr["COMPENSATION_AMT"] = Math.Round(Convert.ToDecimal(dr["COMPENSATION_AMT"]) * 100 / 100, 2);
                                dr["ACCRUED_1"] = Math.Round(Convert.ToDecimal(dr["ACCRUED_1"]) * 100 / 100, 2);
                                dr["ACCRUED_2"] = Math.Round(Convert.ToDecimal(dr["ACCRUED_2"]) * 100 / 100, 2);
                                dr["FUND_PAID_EMPLOYER"] = Math.Round(Convert.ToDecimal(dr["FUND_PAID_EMPLOYER"]) * 100 / 100, 2);
                                dr["PROFIT"] = Math.Round(Convert.ToDecimal(dr["PROFIT"]) * 100 / 100, 2);

                                // bIsRound drops the fraction toward zero, so 123.99 becomes 123
                                // and -5.5 becomes -5.
                                if (item.bIsRound)
                                {
                                    dr["BENEFIT_IN_KIND"] = Math.Truncate(Convert.ToDecimal(dr["BENEFIT_IN_KIND"]));
                                    dr["DIRECTORFEE"] = Math.Truncate(Convert.ToDecimal(dr["DIRECTORFEE"]));
                                    dr["BONUS"] = Math.Truncate(Convert.ToDecimal(dr["BONUS"]));
                                    dr["GROSSWAGE"] = Math.Truncate(Convert.ToDecimal(dr["GROSSWAGE"]));
                                }


                                //By default assume Current year
                                string td_period = item.sToPeriod;

                                // td_period chooses the service period used for the lump-sum
                                // service length. It is sToPeriod by default, or the termination
                                // month when the employee left in an earlier year.
                                if (DbConn.dbDataSet.Tables["dt_IR8E_MAIN"] != null && DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Rows.Count > 0)
                                {
                                    DataRow[] dr_Regu = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"].Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                                    if (dr_Regu.Length > 0)
                                    {
                                        // FUNDCHECK comes from the main row. An income row with no
                                        // main row gets CPF.
                                        dr["FUNDCHECK"] = dr_Regu[0]["FUNDCHECK"];

                                        //if the termination date does not exist, use the default payroll period to fetch the length of service
                                        if (dr_Regu[0]["TERMINATION_DATE"].ToString().Trim() != string.Empty)
                                        {
                                            // A termination year above 1900 and below
                                            // item.iIrasYear sets td_period to that year followed
                                            // by the two-digit month, so month 7 gives the year
                                            // followed by 07. Any other termination date is
                                            // cleared on the main row.
                                            if (Convert.ToDateTime(dr_Regu[0]["TERMINATION_DATE"]).Year > 1900 && Convert.ToDateTime(dr_Regu[0]["TERMINATION_DATE"]).Year < item.iIrasYear)
                                            {
                                                td_period = Convert.ToDateTime(dr_Regu[0]["TERMINATION_DATE"]).Year.ToString() + (Convert.ToDateTime(dr_Regu[0]["TERMINATION_DATE"]).Month.ToString()).PadLeft(2, '0');
                                            }
                                            else
                                            {
                                                dr_Regu[0]["TERMINATION_DATE"] = System.DBNull.Value;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        dr["FUNDCHECK"] = "CPF";
                                    }
                                }


                                // A fresh table per employee, so a lookup that finds no rows
                                // cannot reuse the previous employee's service length.
                                drowServYrs = new DataTable();

                                //if not contribute amount, set zero
                                if (dr["CONTRIBUTE_AMOUNT"].ToString() == string.Empty) dr["CONTRIBUTE_AMOUNT"] = 0;

                                // Mandatory but not charged: the employer fund amount is reported
                                // as CONTRIBUTE_AMOUNT and FUND_PAID_EMPLOYER is set to 0, which
                                // also keeps it out of TOTAL_D. Every other combination reports
                                // CONTRIBUTE_AMOUNT 0.
                                if (dr["IS_MANDATORY"].ToString() == "Y" && dr["IS_CHARGED"].ToString() == "N")
                                {
                                    dr["CONTRIBUTE_AMOUNT"] = dr["FUND_PAID_EMPLOYER"]; //08/08/2012
                                    dr["FUND_PAID_EMPLOYER"] = 0; //08/08/2012
                                }
                                else
                                {
                                    dr["CONTRIBUTE_AMOUNT"] = 0;
                                }
                                // Y and N are turned into Yes and No for display, with blank
                                // meaning No. This must come after the test above, which compares
                                // the raw Y and N.
                                if (dr["IS_MANDATORY"].ToString() == "Y")
                                    dr["IS_MANDATORY"] = "Yes";
                                else if (dr["IS_MANDATORY"].ToString() == "N" || dr["IS_MANDATORY"].ToString().Trim() == string.Empty)
                                    dr["IS_MANDATORY"] = "No";


                                if (dr["IS_CHARGED"].ToString() == "Y")
                                    dr["IS_CHARGED"] = "Yes";
                                else if (dr["IS_CHARGED"].ToString() == "N" || dr["IS_CHARGED"].ToString().Trim() == string.Empty)
                                    dr["IS_CHARGED"] = "No";

                                // A blank retrenchment flag is stored as 0.
                                if (dr["RETRENCH_APPROVED"].ToString().Trim() == string.Empty)
                                    dr["RETRENCH_APPROVED"] = "0";

                                //fetch the service length from EMPSERV only if the lump sum amount > 0, else NA
                                d_TG = Convert.ToDecimal(dr["GRATUITY_AMT"]) + Convert.ToDecimal(dr["COMPENSATION_AMT"]) + Convert.ToDecimal(dr["NOTICEPAY_AMT"]) + Convert.ToDecimal(dr["EX_GRATIA_AMT"]) + Convert.ToDecimal(dr["OTHERS_AMT"]);
                                // The service length is looked up only when the lump sums
                                // (gratuity, compensation, notice pay, ex gratia, others) are
                                // positive in total. With no EMPSERV row for td_period,
                                // SERVICE_LENGTH keeps its default 0; otherwise it reads like 5
                                // Year(s) and 3 Month(s).
                                if (d_TG > 0)
                                {
                                    sSQL = "SELECT LEN_OF_SVS_YRS, LEN_OF_SVS_MTH FROM EMPSERV WHERE EMP_NO = '" + dr["EMP_NO"]?.ToString() + "' AND PERIOD = '" + td_period + "'";
                                    bResult = DbConn.FillTable(sSQL, true, ref drowServYrs);

                                    if (!bResult)
                                    {
                                        sErrMsg = DbConn.ErrMsg;
                                        return bResult;
                                    }

                                    if (drowServYrs != null && drowServYrs.Rows.Count > 0)
                                    {
                                        dr["SERVICE_LENGTH"] = drowServYrs.Rows[0]["LEN_OF_SVS_YRS"].ToString() + " Year(s) and " + drowServYrs.Rows[0]["LEN_OF_SVS_MTH"].ToString() + " Month(s)";
                                    }

                                }
                                else
                                {
                                    // NA marks employees with no lump-sum payment.
                                    dr["SERVICE_LENGTH"] = "NA";
                                }



                                // d_tg_0 adds gratuity, notice pay, ex gratia and others, each
                                // passed through RoundNumber with 3, and feeds into TOTAL_D.
                                decimal d_tg_0 = CommonAdapter.RoundNumber(Convert.ToDecimal(dr["GRATUITY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["NOTICEPAY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["EX_GRATIA_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["OTHERS_AMT"]), 3);

                                // TOTAL_D sums commission, pension, transport, entertainment,
                                // other allowances, d_tg_0, ACCRUED_2, employer fund, employer
                                // excess, profit and AG, each passed through RoundNumber with 3.
                                // It does not include gross wage, bonus or director fee.
                                decimal d_tg_2 = CommonAdapter.RoundNumber(Convert.ToDecimal(dr["COMMISSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["PENSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["TRANSAMT"]), 3)
                                    + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["ENTERAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["OTHERAMT"]), 3) + d_tg_0 + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["ACCRUED_2"]), 3)
                                    + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["FUND_PAID_EMPLOYER"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(dr["EREXCESSVOL"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal((dr["PROFIT"].ToString() != string.Empty ? dr["PROFIT"].ToString().Trim() : "0")), 3)
                                    + CommonAdapter.RoundNumber(Convert.ToDecimal((dr["AG"].ToString() != string.Empty ? dr["AG"].ToString().Trim() : "0")), 3);

                                // Under bIsRound the total is passed through RoundNumber with 0
                                // before it is stored.
                                if (item.bIsRound) d_tg_2 = CommonAdapter.RoundNumber(d_tg_2, 0);

                                dr["TOTAL_D"] = d_tg_2;
                                #endregion

                            }

                            // Commits the edits; the rows are read again by the zero check and by
                            // callers.
                            if (dt_Income != null && dt_Income.Rows.Count > 0)
                                dt_Income.AcceptChanges();
                            // ZerorizeList returns the moved-amount list to the caller only when
                            // some amount was moved; otherwise both it and item.Sb are emptied.
                            ZerorizeList = item.Sb.ToString();
                            if (!bShowGreaterMsg)
                            {
                                ZerorizeList = String.Empty;
                                item.Sb.Clear();
                            }

                            // dtMerged becomes dt_IR8E_MAIN itself, and the new table is not used,
                            // so removing rows from dtMerged removes employees from the main
                            // table.
                            DataTable dtMerged = new DataTable();
                            dtMerged = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];

                            // Zero check: the income rows of employees without any IRDX8A record
                            // are totalled, and those whose total is exactly 0 have their main
                            // rows collected for removal.
                            List<DataRow> lstRowRemove3 = new List<DataRow>();

                            foreach (DataRow dr in dt_Income.Rows)
                            {
                                if (dt_AppAll != null && dt_AppAll.Rows.Count > 0)
                                {
                                    DataRow[] appAll = dt_AppAll.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                                    if (appAll != null && appAll.Length > 0)
                                    {
                                        continue;
                                    }
                                }

                                //Handle Nulls
                                if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;
                                if (dr["TOTAL_D"].ToString() == string.Empty) dr["TOTAL_D"] = 0;
                                if (dr["GRATUITY_AMT"].ToString() == string.Empty) dr["GRATUITY_AMT"] = 0;
                                if (dr["COMPENSATION_AMT"].ToString() == string.Empty) dr["COMPENSATION_AMT"] = 0;
                                if (dr["NOTICEPAY_AMT"].ToString() == string.Empty) dr["NOTICEPAY_AMT"] = 0;
                                if (dr["EX_GRATIA_AMT"].ToString() == string.Empty) dr["EX_GRATIA_AMT"] = 0;
                                if (dr["OTHERS_AMT"].ToString() == string.Empty) dr["OTHERS_AMT"] = 0;
                                if (dr["COMMISSIONAMT"].ToString() == string.Empty) dr["COMMISSIONAMT"] = 0;
                                if (dr["EREXCESSVOL"].ToString() == string.Empty) dr["EREXCESSVOL"] = 0;
                                if (dr["PENSIONAMT"].ToString() == string.Empty) dr["PENSIONAMT"] = 0;
                                if (dr["TRANSAMT"].ToString() == string.Empty) dr["TRANSAMT"] = 0;
                                if (dr["ENTERAMT"].ToString() == string.Empty) dr["ENTERAMT"] = 0;
                                if (dr["OTHERAMT"].ToString() == string.Empty) dr["OTHERAMT"] = 0;
                                if (dr["ACCRUED_2"].ToString() == string.Empty) dr["ACCRUED_2"] = 0;
                                if (dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty) dr["FUND_PAID_EMPLOYER"] = 0;
                                if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;
                                if (dr["TOTAL_D"].ToString() == string.Empty) dr["TOTAL_D"] = 0;
                                if (dr["GROSSWAGE"].ToString() == string.Empty) dr["GROSSWAGE"] = 0;
                                if (dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;
                                if (dr["DIRECTORFEE"].ToString() == string.Empty) dr["DIRECTORFEE"] = 0;
                                if (dr["PROFIT"].ToString() == string.Empty) dr["PROFIT"] = 0;
                                if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty) dr["LIPD"] = 0;
                                if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty) dr["EECONTRIBUTE"] = 0;
                                if (dr["FUND1"] == null || dr["FUND1"].ToString() == string.Empty) dr["FUND1"] = 0;
                                if (dr["FUND2"] == null || dr["FUND2"].ToString() == string.Empty) dr["FUND2"] = 0;
                                // dd_For1Check sums every income, benefit and fund column,
                                // including gross wage, bonus, exempt income, CPF and FUND1 and
                                // FUND2. Amounts that cancel out, such as 100 and -100, also give
                                // zero.
                                double dd_For1Check = Convert.ToDouble(dr["GRATUITY_AMT"]) + Convert.ToDouble(dr["COMPENSATION_AMT"]) + Convert.ToDouble(dr["NOTICEPAY_AMT"])
                            + Convert.ToDouble(dr["EX_GRATIA_AMT"]) + Convert.ToDouble(dr["OTHERS_AMT"]) + Convert.ToDouble(dr["COMMISSIONAMT"])
                            + Convert.ToDouble(dr["EREXCESSVOL"]) + Convert.ToDouble(dr["PENSIONAMT"]) + Convert.ToDouble(dr["TRANSAMT"])
                            + Convert.ToDouble(dr["ENTERAMT"]) + Convert.ToDouble(dr["OTHERAMT"]) + Convert.ToDouble(dr["ACCRUED_2"])
                            + Convert.ToDouble(dr["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dr["AG"])
                            + Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["BONUS"]) + Convert.ToDouble(dr["PROFIT"])
                            + Convert.ToDouble(dr["EXEMPT_INCOME"]) + Convert.ToDouble(dr["DIRECTORFEE"])
                            + Convert.ToDouble(dr["EECONTRIBUTE"]) + Convert.ToDouble(dr["LIPD"]) + Convert.ToDouble(dr["FUND1"]) + Convert.ToDouble(dr["FUND2"]);

                                if (dd_For1Check == 0)
                                {

                                    DataRow[] drR = dtMerged.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                                    if (drR.Length > 0)
                                    {

                                        for (int i = 0; i < drR.Length; i++)
                                        {
                                            lstRowRemove3.Add(drR[i]);
                                        }

                                    }

                                    // In MCO mode, a zero-income employee also has CPF amounts set
                                    // to 0, both in the CPF table and on the income row, whether
                                    // or not the main row is removed later.
                                    if (item.IsMcoVersion) //if multiple company with zero record, then clear all the value for this employee on the second company.
                                    {
                                        DataRow[] fundR = dt_EmpCPF_List.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                                        if (fundR.Length > 0)
                                        {
                                            fundR[0]["CPFEE"] = 0;
                                            fundR[0]["VOLEMPER"] = 0;
                                            fundR[0]["VOLEMPEE"] = 0;
                                            fundR[0]["VARIANCE_ER"] = 0;
                                        }
                                        dr["EREXCESSVOL"] = 0;
                                        dr["VOLEMPEE"] = 0;
                                        dr["EECONTRIBUTE"] = 0;
                                    }
                                }
                            }




                            // Rows are removed only outside e-submission and only when zero
                            // salaries are not shown. The collected list is applied after the
                            // loop.
                            if (!item.bShowZeroSalary && !item.IsESubmission)
                            {
                                if (lstRowRemove3.Count > 0)
                                {
                                    foreach (DataRow dr in lstRowRemove3)
                                    {
                                        dtMerged.Rows.Remove(dr);
                                    }
                                }
                            }

                            lstRowRemove3.Clear();

                            // Total8A counts the non-adjustment employees. It is the main table's
                            // row count after removal, or the income table's row count when
                            // nothing was removed, minus the adjustment rows: 50 rows with 5
                            // adjustments give 45. When the table is empty, Total8A keeps its
                            // earlier value.
                            if (!item.bShowZeroSalary && !item.IsESubmission)
                            {
                                if (dtMerged.Rows.Count > 0)
                                {
                                    if (dt_IR8A_ADJ != null && dt_IR8A_ADJ.Rows.Count > 0)
                                    {
                                        cout.Total8A = (dtMerged.Rows.Count - dt_IR8A_ADJ.Rows.Count).ToString();
                                    }
                                    else
                                    {
                                        cout.Total8A = dtMerged.Rows.Count.ToString();
                                    }
                                }
                            }
                            else
                            {
                                if (dt_Income.Rows.Count > 0)
                                {
                                    if (dt_IR8A_ADJ != null && dt_IR8A_ADJ.Rows.Count > 0)
                                    {
                                        cout.Total8A = (dt_Income.Rows.Count - dt_IR8A_ADJ.Rows.Count).ToString();
                                    }
                                    else
                                    {
                                        cout.Total8A = dt_Income.Rows.Count.ToString();
                                    }
                                }
                            }




                            // Printed report: commission from and to show the report period only
                            // for employees with a positive commission, and the others get empty
                            // strings.
                            if (!item.IsESubmission)
                            {
                                // commission period follows the report period when there is a commission amount
                                if (dt_Income != null && dt_Income.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dt_Income.Rows.Count; i++)
                                    {
                                        if (dt_Income.Rows[i]["COMMISSIONAMT"].ToString() == string.Empty) dt_Income.Rows[i]["COMMISSIONAMT"] = 0;
                                        if (Convert.ToDouble(dt_Income.Rows[i]["COMMISSIONAMT"]) > 0)
                                        {
                                            dt_Income.Rows[i]["COMMISSION_FROM"] = item.sFromPeriod;
                                            dt_Income.Rows[i]["COMMISSION_TO"] = item.sToPeriod;

                                        }
                                        else
                                        {
                                            dt_Income.Rows[i]["COMMISSION_FROM"] = "";
                                            dt_Income.Rows[i]["COMMISSION_TO"] = "";
                                        }
                                    }
                                }
                            }


                            // Every bResult value set since the last early return has been
                            // checked, so reaching this point returns true.
                            return bResult;

                        }
                    }
                }
            }
        }


    }
}
