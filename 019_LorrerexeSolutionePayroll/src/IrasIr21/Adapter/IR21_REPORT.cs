/*
 * Loads the data behind IR21 report pages. It works from a CommonClass item that carries a quoted
 * employee list, a report year, the year before it, payroll periods and paycode lists. Through a
 * DbConnect it runs SQL Server statements and stored procedures, and it leaves each result as a
 * named DataTable in DbConn.dbDataSet for the report to read. GetForm21Parameter builds the main
 * form tables, calling getSQL twice for monthly fund deductions and PayrollIRAdapter for
 * contribution figures. GetAppendix2, GetAppendix3 and GetAppendixParameter build the appendix
 * tables, and the last one may first insert default IRDX8A rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Web;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    /// <summary>
    /// The DoSumDecryptBasePage calls in the income query come from the EPayrollBasePage chain, not
    /// from this class. An instance keeps one sSQL, bResult and sErrMsg across calls. Success paths
    /// never clear sErrMsg, so after a later successful call it can still hold the text of an
    /// earlier failure.
    /// </summary>
    public class IR21_REPORT : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region ################ Declare Variable/Vars#########################
        /// <summary>
        /// Backing store for ErrMsg. Each method copies DbConn.ErrMsg here just before reporting a
        /// failure; GetForm21Parameter's catch stores the exception text instead.
        /// </summary>
        private string sErrMsg;
        /// <summary>
        /// Outcome of the latest DbConnect call. Most methods return it directly, so it is true on
        /// success and false on the first failed statement.
        /// </summary>
        private bool _bResult;
        /// <summary>
        /// Holds the statement built last. Each query overwrites it, so after a failure it contains
        /// the SQL whose error is in ErrMsg.
        /// </summary>
        private string _sSQL;
        /// <summary>
        /// Company code stored by GetAppendixParameter and GetAppendixParameter_OLD from the item
        /// they are given.
        /// </summary>
        private string _COMPANYCODE;

        /// <summary>
        /// Public read of the last failure text. Read it only after a false return, because a
        /// successful call leaves any earlier value in place.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        protected bool bResult
        {
            get { return _bResult; }
            set { _bResult = value; }
        }
        protected string sSQL
        {
            get { return _sSQL; }
            set { _sSQL = value; }
        }
        protected string sCompanyCode
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }

        #endregion
        #region Get User Authorize Data

        /// <summary>
        /// Loads every IR21PARAM row whose USERID equals sUserID into the dataset table named
        /// sTblName. It returns true when the query ran, even if no rows match, and false with
        /// ErrMsg set when OpenTable fails.
        /// </summary>
        public bool GetAuthorizedData(ref DbConnect DbConn, bool bWithTrans,
                                        string sTblName, string sUserID)
        {
            // Each single quote is doubled before the id is embedded, so ab'c becomes
            // USERID='ab''c'. A null id becomes an empty string and matches only rows whose USERID
            // is empty.
            sSQL = "SELECT * FROM IR21PARAM "
                    + "WHERE USERID='" + (sUserID ?? "").Replace("'", "''") + "'";

            bResult = DbConn.OpenTable(sSQL, true, sTblName);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
        }
        #endregion
        #region Get Details For IR21 Report

        /// <summary>
        /// Reads EMPLOYEE.COMPANYCODE for one employee number. refCompanyCode is written only when
        /// the scalar call succeeds; on failure it keeps what the caller passed in, and ErrMsg is
        /// set.
        /// </summary>
        protected bool GetCompanyCodeByEmpNo(ref DbConnect DbConn, bool bWithTrans
                                                , string sEmpNo, ref string refCompanyCode)
        {
                // This local hides the sCompanyCode property, so the method never changes the
                // stored company code. The value reaches the caller only through refCompanyCode.
                string sCompanyCode = string.Empty;

                // Quote doubling and null handling match GetAuthorizedData, so a null employee
                // number looks up EMP_NO=''.
                sSQL = "SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO='" + (sEmpNo ?? "").Replace("'", "''") + "'";
          
                // ExecuteScalar fills the local through its ref argument. If no employee matches,
                // the caller receives whatever the helper left in a local that started as
                // string.Empty.
                bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref sCompanyCode);

                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    refCompanyCode = sCompanyCode;
                    return bResult;
                }
        }

        /// <summary>
        /// Builds the IR21 form tables in a fixed order: dt_IR21_B, dt_IR21_C, dt_IR21_D,
        /// dt_IR21_E, dt_IR21_Child, dt_IR21_INCOME, dtCPF_CPF (plus dtCPF_CPF_L when last-year
        /// parameters exist), dt_Deduct, dt_Deduct_L, dt_ValueInKind and dt_ValueInKind_LY. It
        /// returns at the first failed statement, and tables loaded before that stay in the
        /// dataset. Later steps edit dt_IR21_INCOME in place, so their order matters.
        /// </summary>
        public bool GetForm21Parameter(ref DbConnect DbConn, bool bWithTrans,
                                        CommonClass item)
        {
            DataTable dt = (DataTable)HttpContext.Current.Session["Session_dtEMP_IR21"];

            // Employer block: COMPANIES joined to ADDRESSES on company code, keeping only address
            // type 'C'. A company with several type 'C' addresses yields several rows, and one
            // with none yields no row. item.sCompanyCode is placed between quotes as is.
            sSQL = "SELECT RTRIM(C.COMPANYNAME)COMPANYNAME,RTRIM(C.REGISTRATIONNUMBER)REGISTRATIONNUMBER,RTRIM(A.ADDRESS1)ADDRESS1, RTRIM(A.ADDRESS2)ADDRESS2, RTRIM(A.ADDRESS3)ADDRESS3, RTRIM(A.POSTAL)POSTAL \r\n"
                + " FROM COMPANIES C, ADDRESSES A WHERE C.COMPANYCODE='" + item.sCompanyCode + "' AND A.ADDRESSTYPE='C' AND "
                + " A.COMPANYCODE = C.COMPANYCODE ";

            // OpenTable stores the rows under the given name in DbConn.dbDataSet. The
            // check-and-return after every call keeps ErrMsg matched to the statement in sSQL.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_B");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Personal details per employee. An identity number starting with S or T is labelled
            // NRIC; any other, including null, is labelled FIN. SEX F or M becomes FEMALE or MALE,
            // anything else ''. Marital status and nationality are translated through CODE
            // categories MAS and NAT. item.sEmployeeList goes inside IN ('...'), so it must
            // already hold the inner quotes: E001','E002 becomes IN ('E001','E002').
            sSQL = " SELECT EMPLOYEE.EMP_NO, EMPLOYEE.SEX_TITLE, EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,\r\n"
                + " 'IC' = CASE\r\n"
                + " WHEN SUBSTRING(EMPLOYEE.NEW_IC,1,1)  = 'S' THEN 'NRIC'\r\n"
                + " WHEN SUBSTRING(EMPLOYEE.NEW_IC,1,1)  = 'T' THEN 'NRIC'\r\n"
                + " ELSE 'FIN' END,\r\n"
                + " EMPLOYEE.DOB, \r\n"
                + " 'SEX' = CASE \r\n"
                + " WHEN SEX = 'F' THEN 'FEMALE'\r\n"
                + " WHEN SEX = 'M' THEN 'MALE' ELSE '' END,\r\n"
                + " (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.MARITAL_STATUS AND CATEGORY= 'MAS')MARITAL_STATUS,\r\n"
                + " (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.NATIONAL_CODE AND CATEGORY = 'NAT')NATIONAL_CODE,\r\n"
                + " EMPLOYEE.TEL_NO,RTRIM(EMPLOYEE.EMAIL_AC_NO)EMAIL_AC_NO,\r\n"
                + " RTRIM(EMPLOYEE.ADDR1)ADDR1,RTRIM(EMPLOYEE.ADDR2)ADDR2,RTRIM(EMPLOYEE.ADDR3)ADDR3,RTRIM(EMPLOYEE.POSTAL_CODE)POSTAL_CODE\r\n FROM EMPLOYEE"
                + " WHERE EMP_NO IN ('" + item.sEmployeeList + "')";
            // dt_IR21_C has one row per listed number found in EMPLOYEE. Numbers with no employee
            // row are simply absent.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_C");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Employment and departure details, left-joined to FORMIR21 so employees without a
            // form row still appear with null form fields. Dates use style 103 (dd/mm/yyyy).
            // Departure and arrival dates in year 1900 or earlier come back NULL, and
            // TERMINATION_DATE shows only when it falls in item.sYear. DATE_REG_TENDERED takes one
            // TERMINATION row whose date equals the employee's own TERMINATION_DATE.
            // AMOUNT_TAX_CLEAR and LAST_SALARY pass through Query.Decrypt according to
            // EPayrollSession.IsEncrypt.
            sSQL = "SELECT E.EMP_NO,CONVERT(VARCHAR,E.HIRED_DATE,103)HIRED_DATE,\r\n"
                + "F.COMM_PAYMENT,\r\n"
                + " (SELECT TOP 1 TENDER_DATE FROM TERMINATION WHERE TERMINATION.EMP_NO = E.EMP_NO AND TERMINATION_DATE = (SELECT TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO = E.EMP_NO))DATE_REG_TENDERED,\r\n"
                + "F.REASON_INDICATOR, F.REASON_ONE_MONTH," +
                "\r\n" +
                Query.Decrypt("F.AMOUNT_TAX_CLEAR", EPayrollSession.IsEncrypt) + " AMOUNT_TAX_CLEAR, F.NAME_NEWEMYER,\r\n"
                + "F.LAST_DATE_PAYMENT," + Query.Decrypt("F.LAST_SALARY", EPayrollSession.IsEncrypt) + " LAST_SALARY, F.LAST_PERIOD,F.REASON_NO_MONEY,F.MONEY_WITHHELD,F.REASONMONEYNOWITHHELD,F.REASONPARTIALLYBORNE,\r\n"
                + "'DATE_DEPARTURE' = CASE WHEN (SELECT YEAR(F.DATE_DEPARTURE))>1900 THEN CONVERT(VARCHAR,F.DATE_DEPARTURE,103) END,\r\n"
                + "'DATE_ARRIVAL' = CASE WHEN (SELECT YEAR(F.DATE_ARRIVAL))>1900 THEN CONVERT(VARCHAR,F.DATE_ARRIVAL,103) END,\r\n"
                + "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE= E.OCCUPATION_CODE)OCCUPATION_CODE,\r\n"
                + "(SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = E.BANK_ID AND BANK_BRANCH = E.BANK_BRANCH_CODE)BANK_ID,\r\n"
                + "'TERMINATION_DATE' = CASE WHEN (SELECT YEAR(E.TERMINATION_DATE))='" + item.sYear + "' THEN CONVERT(VARCHAR,E.TERMINATION_DATE,103) ELSE NULL END,\r\n"
                + "'NEW_EMPER_INFO' =  CASE\r\n"
                + "                     WHEN ((ISNULL(F.NAME_NEWEMYER,'') = '') AND (ISNULL(F.TEL_NEWEMYER,'') = '')) THEN 'NA'\r\n"
                + "                     WHEN F.NAME_NEWEMYER = '' THEN F.TEL_NEWEMYER\r\n"
                + "                     WHEN F.TEL_NEWEMYER = '' THEN F.NAME_NEWEMYER\r\n"
                + "                     WHEN (F.NAME_NEWEMYER <> '' AND  F.TEL_NEWEMYER<> '') THEN F.NAME_NEWEMYER + ', ' + F.TEL_NEWEMYER\r\n"
                + "                     END,\r\n"
                + "'FULL_BORNE'= CASE WHEN F.FULLY_BORNE = 'F' THEN  'X' END,\r\n"
                + "'PARTIAL_BORNE' = CASE WHEN F.FULLY_BORNE = 'P' THEN 'X' END,\r\n"
                + "'NONE_BORNE' = CASE WHEN F.FULLY_BORNE = 'N' THEN 'X' WHEN ISNULL(F.FULLY_BORNE,'') = '' THEN 'X' END\r\n"
                + "FROM  EMPLOYEE E LEFT JOIN FORMIR21 F ON E.EMP_NO = F.EMPCODE "
                + "WHERE E.EMP_NO IN ('" + item.sEmployeeList + "')";

            // NEW_EMPER_INFO combines the form's name and telephone. Both null or empty gives
            // 'NA'. An empty-string name gives the telephone, an empty-string telephone gives the
            // name, and both filled gives 'name, tel'. FULLY_BORNE F, P or N puts 'X' in
            // FULL_BORNE, PARTIAL_BORNE or NONE_BORNE, and a null or empty value also marks
            // NONE_BORNE.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_D");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Spouse details: every column is a scalar subquery over FAMILY rows whose
            // RELATIONSHIP is SPOUSE, WIFE or HUSBAND. SQL Server rejects a scalar subquery that
            // returns more than one row, so an employee with two such rows makes this statement
            // fail. CheckSpouseRecordMoreThanOne returns per-employee counts that show such cases.
            sSQL = "SELECT E.EMP_NO,Y.SPOUSEINCOMEINDICATOR, \r\n"
                + " (SELECT F.NAME  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_NAME,\r\n"
                + " (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = (SELECT F.CITIZENSHIP  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND')) AND CATEGORY = 'NAT')NATIONAL_CODE,\r\n"
                + " (SELECT F.IC_PASSPORT_NUM  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_NEW_IC,\r\n"
                + " (SELECT CONVERT(VARCHAR,F.MARRIED_DATE,103)  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_MARRIED_DATE,\r\n"
                + " (SELECT F.EMPLOYER_NAME  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))EMPLOYER_NAME,\r\n"
                + " (SELECT F.EMPLOYER  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SP_EMPER_ADDRESS,\r\n"
                + " (SELECT F.ADDRESS  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))ADDRESS,\r\n"
                + " (SELECT CONVERT(VARCHAR,F.BIRTH_DATE,103)  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_DOB\r\n"                
                + "FROM EMPLOYEE E LEFT JOIN FORMIR21 Y on E.EMP_NO=Y.EMPCODE "
                + "WHERE E.EMP_NO IN ('" + item.sEmployeeList + "')";


            bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_E");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }



            // Children come from a stored procedure rather than inline SQL. It receives
            // item.sEmpAll_SP as EMP_NO, which is a different employee-list field from the quoted
            // sEmployeeList used elsewhere, and its result is stored as dt_IR21_Child.
            Dictionary<string, object> param;
            DataTable dtSP = new DataTable();

            param = new Dictionary<string, object>();
            param.Add("EMP_NO", item.sEmpAll_SP);

            bResult = DbConn.ExecuteStoredProcedure("SP_GetEmp_Childs", "dt_IR21_Child", param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Sets bIsRound on the caller's item before it is tested, so the income sums below are
            // wrapped in FLOOR on every call. The item keeps bIsRound true afterwards, which
            // GetAppendixParameter also reads if it is handed the same item.
            item.bIsRound = true;

            // ceiling and fundCeiling are SQL function names placed in front of parenthesised
            // sums. An empty string leaves plain parentheses, so no rounding happens.
            string ceiling = "";
            string fundCeiling = "";

            // With FLOOR, an income sum of 1234.56 is reported as 1234.
            if (item.bIsRound)
            {
                 ceiling = "FLOOR";
            }

            // Fund totals are rounded up instead. With CEILING, 12.10 becomes 13; with
            // bIsFundRound false the totals keep their two decimals.
            if (item.bIsFundRound)
            {
                fundCeiling = "CEILING";
            }

            // The income statement returns one row per listed employee, ordered by EMP_NO. Each
            // amount column is a correlated subquery summing decrypted P_HTRX.AMT_EE over
            // sFromPeriod..sToPeriod, or over sFromLastPeriod..sToLastPeriod for the _L columns.
            // Trial-run rows (TRIAL_RUN 'T') are skipped, and each sum is limited to listed
            // TRANSTYPE values and that category's paycode list. Amounts are converted to
            // DECIMAL(18,6), ISNULL gives 0 to employees without rows, and the sum then passes
            // through ceiling.
            DataTable info = new DataTable();
            // HIRED_DATE shows the real hire date only when it falls in item.sYear, otherwise
            // 01/01 of that year; TERMINATION_DATE likewise shows only in-year dates. DIRECTORFEE
            // prefers IRDX8A: if the year's REC_ID 'O' DIRECTOR_FEE sum is 0 or absent, the
            // payroll director-fee paycodes are used. So IRDX8A 0 with payroll 5000 gives 5000,
            // while IRDX8A 8000 gives 8000. HIRED_DATE_L and TERMINATION_DATE_L are '' when last
            // year's gross-wage sum is 0, else 01/01 and 31/12 of iLastYear.
            sSQL = "SELECT EMP_NO,EMP_NAME,NEW_IC,\r\n"
                    + "'HIRED_DATE' = CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='" + item.sYear + "' THEN HIRED_DATE ELSE '01/01/" + item.sYear + "' END,\r\n"
                    + "'TERMINATION_DATE' = CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))='" + item.sYear + "' THEN TERMINATION_DATE ELSE NULL END,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)GROSSWAGE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW','RESTDAY')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE,\r\n"
                    + " CONVERT(DECIMAL(18,2),(" + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)BONUS\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeBonus + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))))BONUS,\r\n"
                    + " 'DIRECTORFEE' = CASE WHEN ISNULL((SELECT SUM(CONVERT(DECIMAL(18,6)," + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ")) DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE =EMPLOYEE.EMP_NO AND REC_ID='O'),0) = 0 THEN\r\n"
                    + "ISNULL((SELECT " + ceiling + "(ISNULL(SUM(" + DoSumDecryptBasePage("P.AMT_EE") + "),0)) DIRECTORFEE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeDirectorFees + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)\r\n"
                    + "ELSE " + ceiling + "(ISNULL((SELECT SUM(CONVERT(DECIMAL(18,6)," + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ")) DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'),0)) END,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)COMMISSIONAMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeGrossCommision + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)ALLWOANCE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeTransPort + "','" + item.sPayCOdeEntertainment + "','" + item.sPayCodeOther + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ALLWOANCE,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)EX_GRATIA_AMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeExGratia + "','" + item.sPayCodeGratuity + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)NOTICEPAY_AMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeNoticePay + "','" + item.sPayCodeOtherLumpSum + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)COMPENSATION_AMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeCompensation + "','" + item.sPayCodePension + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)BENEFIT_IN_KIND\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND,\r\n"
                    + "'PROFIT' = (SELECT SUM(GROSS_SOG)PROFIT FROM APPD2X WHERE EMP_NO = EMPLOYEE.EMP_NO AND [YEAR]='" + item.sYear + "' AND \r\n"
                    + " (SHARE_TYPE <> '' OR SHARE_TYPE IS NOT NULL)),\r\n"


                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)GROSSWAGE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW','RESTDAY')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeGrossWage + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE_L,\r\n"
                    + " 'HIRED_DATE_L' = CASE WHEN (\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)GROSSWAGE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))=0 THEN ''\r\n"
                    + " ELSE '01/01/" + item.iLastYear.ToString() + "' END,\r\n"
                    + " 'TERMINATION_DATE_L' = CASE WHEN (\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)GROSSWAGE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeGrossWage + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))=0 THEN ''\r\n"
                    + " ELSE '31/12/" + item.iLastYear.ToString() + "' END,\r\n"
                    + "CONVERT(DECIMAL(18,2),(" + ceiling + "(ISNULL(CONVERT(DECIMAL,(SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)BONUS\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeBonus + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0),0))))BONUS_L,\r\n"
                    + " 'DIRECTORFEE_L' = CASE WHEN ISNULL((SELECT SUM(CONVERT(DECIMAL(18,6)," + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ")) DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND EMPCODE =EMPLOYEE.EMP_NO AND REC_ID='O'),0) = 0 THEN\r\n"
                    + "ISNULL((SELECT " + ceiling + "(ISNULL(SUM(" + DoSumDecryptBasePage("P.AMT_EE") + "),0)) DIRECTORFEE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeDirectorFees + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)\r\n"
                    + "ELSE " + ceiling + "(ISNULL((SELECT SUM(" + Query.Decrypt("DIRECTOR_FEE", EPayrollSession.IsEncrypt) + ") DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'),0)) END,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)COMMISSIONAMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeGrossCommision + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT_L,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)ALLWOANCE\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeTransPort + "','" + item.LY_sPayCOdeEntertainment + "','" + item.LY_sPayCodeOther + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ALLWOANCE_L,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)EX_GRATIA_AMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeExGratia + "','" + item.LY_sPayCodeGratuity + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT_L,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)NOTICEPAY_AMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeNoticePay + "','" + item.LY_sPayCodeOtherLumpSum + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT_L,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)COMPENSATION_AMT\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeCompensation + "','" + item.LY_sPayCodePension + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT_L,\r\n"
                    + ceiling + "(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6)," + DoSumDecryptBasePage("P.AMT_EE") + ")),0)BENEFIT_IN_KIND\r\n"
                    + " FROM P_HTRX P \r\n"
                    + " WHERE  P.EMPCODE = EMPLOYEE.EMP_NO\r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW')\r\n"
                    + " AND P.PAYCODE IN ('" + item.LY_sPayCodeBenefitInKind + "')\r\n"
                    + " AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND_LY,\r\n"
                    + "'PROFIT_LY' = (SELECT SUM(GROSS_SOG)PROFIT FROM APPD8B WHERE EMP_NO = EMPLOYEE.EMP_NO AND [YEAR]='" + item.iLastYear.ToString() + "' AND \r\n"
                    + " (SHARE_TYPE <> '' OR SHARE_TYPE IS NOT NULL)),\r\n"
                    + "(SELECT CONVERT(VARCHAR,OVERSEA_FROM,103)OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')OVERSEA_FROM,\r\n"
                    + "(SELECT CONVERT(VARCHAR,OVERSEA_FROM,103)OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')OVERSEA_FROM_L,\r\n"
                    + "(SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')FUND_DESC,\r\n"
                    + "(SELECT DATEPAYMENT FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')DATEPAYMENT,\r\n"
                    + ceiling + "(ISNULL((SELECT SUM(ACCRUED_2)ACCRUED_2 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'),0))ACCRUED_2,\r\n"
                    + "(SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')DETAIL_SHARE,\r\n"
                    + ceiling + "(ISNULL((SELECT SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'),0))FUND_PAID_EMPLOYER,\r\n"
                    + "(SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')ID_NOS,\r\n"
                    + "(SELECT GRATUITY_REMARK FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')GRATUITY_REMARK,\r\n"
                    + " 'S45' = CASE WHEN (ISNULL((SELECT S45 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O'),''))='' THEN 'N' ELSE \r\n"
                    + " (SELECT S45 FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O') END,\r\n"
                    + "(SELECT CONVERT(VARCHAR,OVERSEA_TO,103) FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')OVERSEA_TO,\r\n"
                    + "(SELECT CONVERT(VARCHAR,OVERSEA_TO,103) FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')OVERSEA_TO_L,\r\n"
                    + ceiling + "(ISNULL((SELECT SUM(VALUE_OF_FURNITURE)VALUE_OF_FURNITURE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'),0))OTHER_CPFER,\r\n"
                    + ceiling + "(ISNULL((SELECT SUM(TOTAL_OF_FURNITURE)TOTAL_OF_FURNITURE FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND EMPCODE =  EMPLOYEE.EMP_NO AND REC_ID='O'),0)) OTHER_CPFEE,\r\n"
                    + "(SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')FUND_DESC_L,\r\n"
                    + ceiling + "(ISNULL((SELECT SUM(ACCRUED_2)ACCRUED_2 FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'),0))ACCRUED_2_L,\r\n"
                    + "(SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')DETAIL_SHARE,\r\n"
                    + ceiling + "(ISNULL((SELECT SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'),0))FUND_PAID_EMPLOYER_L\r\n"
                    + " FROM EMPLOYEE\r\n"
                    + " WHERE EMP_NO IN ('" + item.sEmployeeList + "') ORDER BY EMP_NO";

            // In multi-currency mode, every occurrence of the literal text P.AMT_EE in the
            // finished statement becomes P.CV_AMT_EE, so those payroll sums read that column
            // instead.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
            }
           

            // Besides the payroll sums, each row carries IRDX8A values for REC_ID 'O'. The
            // single-value fields (OVERSEA_FROM/TO, FUND_DESC, DATEPAYMENT, DETAIL_SHARE, ID_NOS,
            // GRATUITY_REMARK) also require BATCH_IND 'O', while ACCRUED_2 and FUND_PAID_EMPLOYER
            // are summed across batches. S45 falls back to 'N' when blank or absent. PROFIT sums
            // APPD2X GROSS_SOG for the year, and PROFIT_LY sums APPD8B for iLastYear.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_INCOME");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The indexer returns the table object held in the dataset, so the edits below change
            // what the report reads without another query.
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR21_INCOME"];

            if (dtMain != null)
            {
                if (dtMain.Rows.Count > 0)
                {
                    for (int i = 0; i < dtMain.Rows.Count; i++)
                    {
                        // A negative allowance total is moved into gross wage: GROSSWAGE minus
                        // (ALLWOANCE × -1) adds the negative amount. For example, GROSSWAGE 5000
                        // with ALLWOANCE -200 becomes GROSSWAGE 4800 and ALLWOANCE 0. The
                        // allowance never shows below zero, and the combined total is unchanged.
                        if (Convert.ToDecimal(dtMain.Rows[i]["ALLWOANCE"]) < 0)
                        {
                            dtMain.Rows[i]["GROSSWAGE"] = Convert.ToDecimal(dtMain.Rows[i]["GROSSWAGE"]) - (Convert.ToDecimal(dtMain.Rows[i]["ALLWOANCE"]) * -1);
                            dtMain.Rows[i]["ALLWOANCE"] = 0;
                        }
                        // The same move for the previous-year columns. It is checked separately,
                        // so an employee can be adjusted in one year and not the other.
                        if (Convert.ToDecimal(dtMain.Rows[i]["ALLWOANCE_L"]) < 0)
                        {
                            dtMain.Rows[i]["GROSSWAGE_L"] = Convert.ToDecimal(dtMain.Rows[i]["GROSSWAGE_L"]) - (Convert.ToDecimal(dtMain.Rows[i]["ALLWOANCE_L"]) * -1);
                            dtMain.Rows[i]["ALLWOANCE_L"] = 0;
                        }
                    }
                }
            }
            // These contribution tables come from PayrollIRAdapter rather than SQL here. They are
            // added to the dataset as dtCPF_CPF and dtCPF_CPF_L and gain four columns that are
            // filled below.
            DataTable dtIr = new DataTable();
            DataTable dtIrL = null;
            DataRow[] dtrow = null;
            PayrollIRAdapter PayrollAdapter = new PayrollIRAdapter();
            // Anything thrown while generating, naming, adding or filling these tables is caught
            // below and turned into a false return. That includes DataSet refusing a second table
            // with an existing name.
            try
            {
                // Generates the current-year figures for the employee list, year, cycle and
                // item.sRCBNo. The literal arguments passed alongside are fixed here rather than
                // taken from item.
                dtIr = PayrollAdapter.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, "", item.sYear, "", item.sCycle, true,item.sRCBNo);

                // The name given here is what the report uses to find these figures in the
                // dataset.
                dtIr.TableName = "dtCPF_CPF";
                DbConn.dbDataSet.Tables.Add(dtIr);


                // VOLEMPER_L and CPFEE_L will hold last year's values, and CPFEE_C a copy of this
                // year's CPFEE. VALUE_IN_KIND is added as a Double column and is not assigned by
                // this method.
                System.Data.DataColumn dcVOEX_L = new System.Data.DataColumn("VOLEMPER_L", typeof(System.Double));
                System.Data.DataColumn dcVOEX = new System.Data.DataColumn("VALUE_IN_KIND", typeof(System.Double));
                System.Data.DataColumn dcCPFEE_L = new System.Data.DataColumn("CPFEE_L", typeof(System.Double));
                System.Data.DataColumn dcCPFEE_C = new System.Data.DataColumn("CPFEE_C", typeof(System.Double));
                dtIr.Columns.Add(dcVOEX_L);
                dtIr.Columns.Add(dcVOEX);
                dtIr.Columns.Add(dcCPFEE_L);
                dtIr.Columns.Add(dcCPFEE_C);

                // Last-year figures are generated only when this parameter lookup for iLastYear
                // returns at least one row. Otherwise the _L columns keep the zero defaults set
                // next.
                DataTable dt8A_Para = PayrollAdapter.GetIR8APARA(true, item.iLastYear, "");

                foreach(DataRow dr in dtIr.Rows)
                { 
                    dr["VOLEMPER_L"] = 0;
                    dr["CPFEE_L"] = 0;
                    dr["CPFEE_C"] = System.Convert.ToDouble(dr["CPFEE"]);
                }

                if (dt8A_Para != null && dt8A_Para.Rows.Count > 0)
                {
                    dtIrL = new DataTable();

                    // Runs the same generator for iLastYear. The result is kept in the dataset as
                    // dtCPF_CPF_L, in addition to the values copied into dtIr.
                    dtIrL = PayrollAdapter.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, "", item.iLastYear.ToString(), "", item.sCycle, true, item.sRCBNo);
                    dtIrL.TableName = "dtCPF_CPF_L";

                    DbConn.dbDataSet.Tables.Add(dtIrL);

                    foreach (DataRow dr in dtIr.Rows)
                    {
                        dr["VOLEMPER_L"] = 0;
                        dr["CPFEE_L"] = 0;
                        // Last-year rows are matched by EMP_NO and only the first match is used.
                        // Employees absent from last year's table keep 0 in both _L columns.
                        dtrow = dtIrL.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                        if (dtrow.Length > 0)
                        {
                            dr["VOLEMPER_L"] = dtrow[0]["VOLEMPER"];
                            dr["CPFEE_L"] = System.Convert.ToDouble(dtrow[0]["CPFEE"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() keeps the exception type and stack trace in ErrMsg, not just the
                // message.
                sErrMsg = ex.ToString();
                return false;
            }


            param = new Dictionary<string, object>();

          
            // Both strings stay empty. sMOSQ_ALL is passed to getSQL as the exclusion list and
            // becomes NOT IN (''), which leaves out only an empty employee number.
            string sMOSQ_ALL = string.Empty;
            string sMOSQ_NOT = string.Empty;



            // getSQL takes the year for its twelve periods from param["YEAR"], so this entry
            // decides which year's months are summed.
            param.Clear();
            param.Add("EMPALL", item.sEmpAll_SP);
            param.Add("EMPNOT", sMOSQ_NOT);
            param.Add("YEAR", item.sYear);
            param.Add("@ROUND", item.bIsFundRound);
            // pcode is the tail of an IN clause placed after P_HTRX.PAYCODE. It picks the five
            // fund paycodes that are summed month by month.
            string pcode = "IN ('MOSQ','CDAC','SINDA','EUCF','COMC')";
            // The generated batch returns EMP_NO, FUND1 and FUND2 per employee, with fundCeiling
            // applied to the yearly totals.
            sSQL = getSQL(item, sMOSQ_NOT, param, sMOSQ_ALL, fundCeiling, pcode);

            // OpenTable runs the whole multi-statement batch and stores its result as dt_Deduct.
            bResult = DbConn.OpenTable(sSQL, true, "dt_Deduct");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtDT1 = DbConn.dbDataSet.Tables["dt_Deduct"];
            DataTable dtDT2 = new DataTable();

            DataColumn dt2Col1 = new DataColumn("EMP_NO", typeof(System.String));
            DataColumn dt2Col2 = new DataColumn("FUND", typeof(System.String));
            DataColumn dt2Col3 = new DataColumn("FUND1", typeof(System.Decimal));
            DataColumn dt2Col4 = new DataColumn("FUND2", typeof(System.Decimal));
            DataColumn dt2Col5 = new DataColumn("FUND1_L", typeof(System.Decimal));
            DataColumn dt2Col6 = new DataColumn("FUND2_L", typeof(System.Decimal));

            dtDT2.Columns.Add(dt2Col1);
            dtDT2.Columns.Add(dt2Col2);
            dtDT2.Columns.Add(dt2Col3);
            dtDT2.Columns.Add(dt2Col4);
            dtDT2.Columns.Add(dt2Col5);
            dtDT2.Columns.Add(dt2Col6);

            // dtDT2 has no rows. Merging it into dt_Deduct only adds the columns the loaded table
            // lacks (FUND, FUND1_L, FUND2_L), so last year's values can be copied in below.
            dtDT1.Merge(dtDT2);

            param = new Dictionary<string, object>();

            param.Clear();
            param.Add("EMPALL", item.sEmpAll_SP);
            param.Add("EMPNOT", sMOSQ_NOT);
            // Same batch for iLastYear. getSQL formats the int year with ToString, so year 2022
            // with month 3 gives period 202203.
            param.Add("YEAR", item.iLastYear);
            param.Add("@ROUND", item.bIsFundRound);
            pcode = "IN ('MOSQ','CDAC','SINDA','EUCF','COMC')";
            sSQL = getSQL(item, sMOSQ_NOT, param, sMOSQ_ALL, fundCeiling, pcode);

            bResult = DbConn.OpenTable(sSQL, true, "dt_Deduct_L");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtDT1_L = DbConn.dbDataSet.Tables["dt_Deduct_L"];
            DataTable dtDT2_L = new DataTable();

            DataColumn dt2Col1_L = new DataColumn("EMP_NO", typeof(System.String));
            DataColumn dt2Col2_L = new DataColumn("FUND", typeof(System.String));
            DataColumn dt2Col3_L = new DataColumn("FUND1", typeof(System.Decimal));
            DataColumn dt2Col4_L = new DataColumn("FUND2", typeof(System.Decimal));

            dtDT2_L.Columns.Add(dt2Col1_L);
            dtDT2_L.Columns.Add(dt2Col2_L);
            dtDT2_L.Columns.Add(dt2Col3_L);
            dtDT2_L.Columns.Add(dt2Col4_L);

            // Adds the FUND column to dt_Deduct_L the same way. Only its FUND1 and FUND2 are
            // copied across.
            dtDT1_L.Merge(dtDT2_L);

            DataRow[] pdrMOSQ_EMP = null;
            // For each current-year employee, the first dt_Deduct_L row with the same EMP_NO
            // supplies FUND1_L and FUND2_L. Employees absent last year keep DBNull in those
            // columns.
            for (int z = 0; z < dtDT1.Rows.Count; z++)
            {
                pdrMOSQ_EMP = dtDT1_L.Select("EMP_NO='" + dtDT1.Rows[z]["EMP_NO"].ToString() + "'");
                if (pdrMOSQ_EMP != null && pdrMOSQ_EMP.Length > 0)
                {
                    dtDT1.Rows[z]["FUND1_L"] = pdrMOSQ_EMP[0]["FUND1"];
                    dtDT1.Rows[z]["FUND2_L"] = pdrMOSQ_EMP[0]["FUND2"];
                }
            }



            DataTable dtValue = new DataTable();
            DataTable dtValue_L = new DataTable();

            // Value-in-kind total per employee for item.sYear over both REC_ID 'O' and 'P' IRDX8A
            // rows. Each benefit field is converted to decimal(10,2) with nulls as 0 and summed.
            // Hotel counts as HOTEL_ACCOMMODATION minus HOTEL_AMT, and VALUE_OF_FURNITURE1 is
            // subtracted. For example, residence 12000, hotel 3000 less 500, furniture 1000 and
            // the rest 0 give 12000 + 2500 − 1000 = 13500. Employees without IRDX8A rows produce
            // no row.
            sSQL = "SELECT EMP_NO,\r\n SUM(ISNULL(convert(decimal(10, 2), RESIDENCE_VALUE), 0)) +\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),PUBLICUTILITIES),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),TEL),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),PAGER),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),SUITCASE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),GOLFBAG),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),CAMERA),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),SERVANT),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),DRIVER),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),UPKEEP),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),HOTEL_ACCOMMODATION),0)-ISNULL(convert(decimal(10, 2),HOTEL_AMT),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),COST_OF_HOME),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),INTEREST_PAYMENT),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),LIFE_INSURANCE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),FREE_HOLIDAY),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),EDUCATIOANL_EXPENSE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),NON_MONETORY_AWARD),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),CLUD_FEE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),ASSET_GAIN),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),VEHICLE_COST),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),CAR_BENEFIT1),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),OTHER_BENEFIT1),0))-\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),VALUE_OF_FURNITURE1),0))\r\n"
                        + " AS AG\r\n"
                        + " FROM IRDX8A LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=IRDX8A.EMPCODE WHERE REC_ID IN ('O','P')AND YEAR='" + item.sYear + "' \r\n "
                        + " AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')\r\n"
                        + " GROUP BY EMP_NO";

            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The same total for iLastYear, stored separately as dt_ValueInKind_LY.
            sSQL = "SELECT EMP_NO,\r\n SUM(ISNULL(convert(decimal(10, 2), RESIDENCE_VALUE), 0)) +\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),PUBLICUTILITIES),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),TEL),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),PAGER),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),SUITCASE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),GOLFBAG),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),CAMERA),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),SERVANT),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),DRIVER),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),UPKEEP),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),HOTEL_ACCOMMODATION),0)-ISNULL(convert(decimal(10, 2),HOTEL_AMT),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),COST_OF_HOME),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),INTEREST_PAYMENT),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),LIFE_INSURANCE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),FREE_HOLIDAY),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),EDUCATIOANL_EXPENSE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),NON_MONETORY_AWARD),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),CLUD_FEE),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),ASSET_GAIN),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),VEHICLE_COST),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),CAR_BENEFIT1),0))+\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),OTHER_BENEFIT1),0))-\r\n"
                        + " SUM(ISNULL(convert(decimal(10, 2),VALUE_OF_FURNITURE1),0))\r\n"
                        + " AS AG\r\n"
                    + " FROM IRDX8A LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=IRDX8A.EMPCODE WHERE REC_ID IN ('O','P')AND YEAR='" + item.iLastYear.ToString() + "' \r\n "
                    + " AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')\r\n"
                    + " GROUP BY EMP_NO";

            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // Both tables are read back by the names given to OpenTable above.
            dtValue = DbConn.dbDataSet.Tables["dt_ValueInKind"];
            dtValue_L = DbConn.dbDataSet.Tables["dt_ValueInKind_LY"];
            // Each AG total is added onto the matching dt_IR21_INCOME row, whose BENEFIT_IN_KIND
            // already holds the payroll sum; payroll 300 plus AG 13500 gives 13800. The first row
            // returned by Select is updated. This runs after the negative-allowance pass, which
            // does not touch these columns.
            if (dtValue.Rows.Count > 0)
            {
                foreach (DataRow dR in dtValue.Rows)
                {
                    DataRow[] dr3 = null;
                    dr3 = dtMain.Select("EMP_NO='" + dR["EMP_NO"].ToString() + "'");
                    dr3[0]["BENEFIT_IN_KIND"] = Convert.ToDouble(dR["AG"]) + Convert.ToDouble(dr3[0]["BENEFIT_IN_KIND"]);
                }
            }
            // Same addition into BENEFIT_IN_KIND_LY using last year's totals.
            if (dtValue_L.Rows.Count > 0)
            {
                foreach (DataRow dS in dtValue_L.Rows)
                {
                    DataRow[] dr4 = null;
                    dr4 = dtMain.Select("EMP_NO='" + dS["EMP_NO"].ToString() + "'");
                    dr4[0]["BENEFIT_IN_KIND_LY"] = Convert.ToDouble(dS["AG"]) + Convert.ToDouble(dr4[0]["BENEFIT_IN_KIND_LY"]);
                }
            }

            // Reaching here means every statement succeeded, because each failure returned
            // earlier, so this returns true.
            return bResult;
        }
        #endregion
        #region
        public string getSQL(CommonClass item,string s2DonorEmpNoSP, Dictionary<string, object> param, string s2DonorEmpNo, string ceiling, string paycode)
        {
            string strTempPeriod = "DECLARE @I\t\tINT; \r\n" +
                                    "   DECLARE @PERIOD VARCHAR(6); \r\n" +
                                    "   DECLARE @FINAL TABLE ( \r\n" +
                                    "       EMP_NO VARCHAR(12), \r\n" +
                                    "       FUND   VARCHAR(12), \r\n" +
                                    "       FUND1  DECIMAL(10,2), \r\n" +
                                    "       FUND2  DECIMAL(10,2) \r\n" +
                                    "   ); \r\n" +
                                    "   BEGIN \r\n" +
                                    "   SET @I = 1; \r\n" +
                                    "   WHILE @I <= 12 \r\n" +
                                    "   BEGIN \r\n" +
                                    "       IF (@I < 10) \r\n" +
                                    "           SET @PERIOD = '" + param["YEAR"].ToString().Trim() + "' + '0' + CONVERT(VARCHAR(1), @I); \r\n" +
                                    "       ELSE \r\n" +
                                    "           SET @PERIOD = '" + param["YEAR"].ToString().Trim() + "' +\t  + CONVERT(VARCHAR(2), @I); \r\n" +
                                    "        INSERT INTO @FINAL (EMP_NO, FUND, FUND1, FUND2) \r\n" +
                                    "        SELECT EMP_NO, \r\n" +
                                    "        ISNULL(P_HTRX.PAYCODE,0) FUND,  \r\n" +
                    " ISNULL((SELECT\r\n" +
                    " CASE WHEN CONVERT(INT, @PERIOD) <= 201605\r\n" +
                    " THEN\r\n" +
                    " CASE\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 16 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 10.75)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 12.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 8)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 3.6)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 3.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 2.25)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") / 2))\r\n" +
                    " ELSE SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + "))\r\n" +
                    " END\r\n" +
                    " ELSE\r\n" +
                    " CASE\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 26 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 17.50)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 24 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 16)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 22 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 14.50)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 19.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 13.50)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 15 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 11)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 6.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 5)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 4.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 3)\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) - 1.75)\r\n" +
                    " ELSE SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + "))\r\n" +
                    " END\r\n" +
                    " END\r\n" +
                    " ),0) FUND1, \r\n" +
                    " ISNULL((SELECT\r\n" +
                    " CASE WHEN CONVERT(INT, @PERIOD) <= 201605\r\n" +
                    " THEN\r\n" +
                    " CASE WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 16 THEN  10.75\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 12.5 THEN  8\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 5 THEN  3.6\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 3.5 THEN  2.25\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' THEN SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") / 2)\r\n" +
                    " ELSE 0\r\n" +
                    " END\r\n" +
                    " ELSE\r\n" +
                    " CASE\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 26 THEN 17.50\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 24 THEN 16\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 22 THEN 14.50\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 19.5 THEN 13.50\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 15 THEN 11\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 6.5 THEN 5\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")) >= 4.5 THEN 3\r\n" +
                    " WHEN P_HTRX.PAYCODE = 'MOSQ' THEN  1.75\r\n" +
                    " ELSE 0 \r\n" +
                    " END\r\n" +
                    " END\r\n" +
                    " ),0)FUND2\r\n" +
            "        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) \r\n" +
            "        ON \r\n" +
            "        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE \r\n" +
            "        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
            "        AND P_HTRX.PERIOD = @PERIOD \r\n" +
            "        AND P_HTRX.TRANSTYPE IN('ALLOW') \r\n" +
            "        AND P_HTRX.PAYCODE " + paycode + "\r\n" +
            "        WHERE  \r\n" +
            "        EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "') \r\n" +
            "        AND  EMPLOYEE.EMP_NO NOT IN ('"+s2DonorEmpNo +"') \r\n" +
            "        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO \r\n" +
            "        SET @I = @I + 1; \r\n" +
            "    END \r\n" +
            "    DECLARE @FINAL2 TABLE ( \r\n" +
            "       RN INT, \r\n" +
            "       EMP_CODE   VARCHAR(12), \r\n" +
            "       COUNTER1 INT \r\n" +
            "   ); \r\n" +
            "    DECLARE @FINAL_EMP_NO VARCHAR(12); \r\n" +
            "    DECLARE @FINAL_COUNT INT; \r\n" +
            "    DECLARE @RN INT; \r\n" +
            "    INSERT INTO @FINAL2 (RN,EMP_CODE,COUNTER1)  \r\n" +
            "    SELECT ROW_NUMBER() OVER(ORDER BY EMP_NO) 'RN', EMP_NO, COUNT(*) COUNTER1  \r\n" +
            "    FROM @FINAL GROUP BY EMP_NO, FUND ORDER BY 1 DESC \r\n" +
            "    DECLARE CUR_FINAL CURSOR FOR SELECT COUNT(RN), EMP_CODE, 0 COUNTER1  \r\n" +
            "    FROM @FINAL2 GROUP BY EMP_CODE ORDER BY EMP_CODE DESC \r\n" +
            "    OPEN CUR_FINAL; \r\n" +
            "    FETCH NEXT FROM CUR_FINAL INTO @RN, @FINAL_EMP_NO, @FINAL_COUNT; \r\n" +
            "    WHILE @@FETCH_STATUS = 0 \r\n" +
            "    BEGIN \r\n" +
            "       IF (@RN > 1) \r\n" +
            "       BEGIN \r\n" +
            "           DELETE FROM @FINAL WHERE EMP_NO = @FINAL_EMP_NO AND LTRIM(RTRIM(FUND)) = '0'; \r\n" +
            "       END \r\n" +
            "       FETCH NEXT FROM CUR_FINAL INTO @RN, @FINAL_EMP_NO, @FINAL_COUNT; \r\n" +
            "    END \r\n" +
            "    CLOSE CUR_FINAL; \r\n" +
            "    DEALLOCATE CUR_FINAL; \r\n" +
            "   SELECT EMP_NO," + ceiling + "(SUM(FUND1)) FUND1, " + ceiling + "(SUM(FUND2)) FUND2  FROM @FINAL  \r\n"+
            "   GROUP BY EMP_NO \r\n"+
            "   ORDER BY EMP_NO \r\n"+
            "   END ";

            // FUND1 and FUND2 split each month's absolute sum. For paycodes other than MOSQ, FUND1
            // is the whole sum and FUND2 is 0. MOSQ uses one step table up to period 201605 and
            // another after it. In 201603 a sum of 14 reaches the 12.5 step, so FUND2 is 8 and
            // FUND1 is 6. In 201607 a sum of 20 reaches 19.5, so FUND2 is 13.50 and FUND1 is 6.50.
            // Below the lowest step, early periods split in half (3 gives 1.5 each), and later
            // ones set FUND2 to 1.75 (4 gives FUND1 2.25).
            return strTempPeriod;
        }
        /// <summary>
        /// Loads share-plan appendix data from APPD2X for item.sYear. dt_Main lists the employees
        /// with rows that year. dt_AESOP, dt_BEESOP, dt_CCSOP and dt_DERIS hold the rows of TYPE
        /// A_ESOP, B_EESOP, C_CSOP and D_ERIS. bWithTrans is passed through to each OpenTable, and
        /// the method returns at the first failure.
        /// </summary>
        public bool GetAppendix2(ref DbConnect DbConn, bool bWithTrans,
                           CommonClass item)
        {
            sSQL = " SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,A.GRPID FROM EMPLOYEE E,APPD2X A "
                + " WHERE A.EMP_NO IN ('" + item.sEmployeeList + "') "
                + "AND E.EMP_NO = A.EMP_NO "
                + "AND A.[YEAR]='" + item.sYear + "'";

            // ORDER BY is appended straight after the closing quote of the year. Without IsSORTBY,
            // dt_Main comes back in no defined order.
            if (item.IsSORTBY)
                sSQL += "ORDER BY EMP_NAME";


            // dt_Main holds one row per distinct employee and GRPID, so an employee with rows in
            // two groups appears twice.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Each detail query returns all APPD2X columns plus display columns. EXERCISE_TYPE '1'
            // reads Actual, '2' Deemed, anything else ''. When NUM_SHARE_ACQ is 0, the RCB number
            // and company name descriptions are blanked, so a row with no acquired shares prints
            // without them.
            sSQL = "\r\n SELECT A.*,\r\n"
                + "'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'\r\n"
                + "WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'\r\n"
                + "ELSE '' END,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"

                + " FROM EMPLOYEE E,APPD2X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='A_ESOP'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Same shape as the A_ESOP query, filtered to TYPE B_EESOP.
            sSQL = "\r\n SELECT A.*,\r\n"
                + "'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'\r\n"
                + "WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'\r\n"
                + "ELSE '' END,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"
                                + " FROM EMPLOYEE E,APPD2X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='B_EESOP'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_BEESOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Same shape, filtered to TYPE C_CSOP.
            sSQL = "\r\n SELECT A.*,\r\n"
                + "'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'\r\n"
                + "WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'\r\n"
                + "ELSE '' END,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"
                + " FROM EMPLOYEE E,APPD2X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='C_CSOP'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_CCSOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Same shape, filtered to TYPE D_ERIS.
            sSQL = "\r\n SELECT A.*,\r\n"
                + "'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'\r\n"
                + "WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'\r\n"
                + "ELSE '' END,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"
                                + " FROM EMPLOYEE E,APPD2X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='D_ERIS'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_DERIS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Same pattern as GetAppendix2, but over APPD3X, with no exercise-type description and
        /// with an extra dt_REMARK table. The table names are the same as GetAppendix2's.
        /// </summary>
        public bool GetAppendix3(ref DbConnect DbConn, bool bWithTrans,
                          CommonClass item)
        {
            sSQL = " SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,A.GRPID FROM EMPLOYEE E,APPD3X A "
                + " WHERE A.EMP_NO IN ('" + item.sEmployeeList + "') "
                + "AND E.EMP_NO = A.EMP_NO "
                + "AND A.[YEAR]='" + item.sYear + "'";

            // As in GetAppendix2, ORDER BY EMP_NAME is added only when IsSORTBY is set.
            if (item.IsSORTBY)
                sSQL += "ORDER BY EMP_NAME";


            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = "\r\n SELECT A.*,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"
                + " FROM EMPLOYEE E,APPD3X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='A_ESOP'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = "\r\n SELECT A.*,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"
                + " FROM EMPLOYEE E,APPD3X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='B_EESOP'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_BEESOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = "\r\n SELECT A.*,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"
                + " FROM EMPLOYEE E,APPD3X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='C_CSOP'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_CCSOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = "\r\n SELECT A.*,\r\n"
                + " 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,\r\n"
                + "'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END\r\n"
                                + " FROM EMPLOYEE E,APPD3X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO\r\n"
                + "AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='D_ERIS'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_DERIS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Only one remark row is returned for the whole employee list, not one per employee.
            // With TOP 1 and no ORDER BY, the database chooses which matching row it is.
            sSQL = "\r\n SELECT TOP 1 E.EMP_NO,A.REMARK1,A.REMARK2,A.GRPID \r\n"
                                + " FROM EMPLOYEE E, APPD3X A\r\n"
                + " WHERE E.EMP_NO = A.EMP_NO AND E.EMP_NO IN ('" + item.sEmployeeList + "') AND [TYPE]='REM'\r\n"
                + "AND A.[YEAR]='" + item.sYear + "'";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_REMARK");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            return bResult;
        }


        #endregion
        public CommonClass Dictionary
        { get; set; }

        #region New Functions AFTER version 2.0.2.9



        /// <summary>
        /// Returns per-employee counts of FAMILY rows with relationship SPOUSE, WIFE or HUSBAND, in
        /// columns SPOUSE and EMP_CODE. Every listed employee with at least one such row appears,
        /// including those with exactly one, so a caller looking for duplicates must test SPOUSE
        /// &gt; 1. COUNT(NAME) skips rows whose NAME is null.
        /// </summary>
        public DataTable CheckSpouseRecordMoreThanOne(ref DbConnect dbconn, CommonClass item,bool bWithTrans)
        {
            DataTable dtNotifiedSpouse = new DataTable();

            string strSQL = "SELECT COUNT(NAME)SPOUSE,EMP_CODE FROM FAMILY \r\n" +
            " WHERE RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND') \r\n" +
            " AND EMP_CODE IN ('" + item.sEmployeeList + "') \r\n" +
            " GROUP BY EMP_CODE ";

            // There is no success flag. An empty table can mean either no spouse rows or a failed
            // query; only bResult and ErrMsg tell them apart.
            bResult = dbconn.FillTable(strSQL, bWithTrans, ref dtNotifiedSpouse);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
            }

            return dtNotifiedSpouse;
        }

        /// <summary>
        /// Inserts a default IRDX8A record for the employee in the report year.
        /// </summary>
        protected bool InsertIRDX8ARecordForBenefitIndind(ref DbConnect Dbconn, bool bWithTrans,
            CommonClass item, string empno)
        {
            // REC_ID 'O' is the record kind that the appendix and income queries read, so this row
            // makes the employee appear in dt_EmpMain and in the IRDX8A joins. Text fields get
            // 'NA', NO_OF_EMP_SHARE '0', ID_TYPE empty and INCOME_TAX 'N', with BATCH_IND from
            // item.sBatchIndicator. Columns not listed take the table's defaults or NULL.
            sSQL = "INSERT INTO IRDX8A \r\n" +
                " ([EMPCODE], \r\n" +
                " [YEAR], \r\n" +
                " [REC_ID], \r\n" +
                " [GRATUITY_REMARK], \r\n" +
                " [DETAIL_SHARE], \r\n" +
                " [BENEFIT_REMARK], \r\n" +
                " [LUMPSUM_DESC1], \r\n" +
                " [LUMPSUM_DESC2], \r\n" +
                " [TAX_REMARK], \r\n" +
                " [NO_OF_EMP_SHARE], \r\n" +
                " [ID_TYPE],\r\n" +
                " [BATCH_IND],\r\n" +
                " [INCOME_TAX]) \r\n" +
                " VALUES('" + empno + "', \r\n" +
                "'" + item.sYear + "', \r\n" +
                "'O', \r\n" +
                "'NA',\r\n" +
                "'NA',\r\n" +
                "'NA',\r\n" +
                "'NA',\r\n" +
                "'NA',\r\n" +
                "'NA',\r\n" +
                "'0',\r\n" +
                "'',\r\n" +
                "'" + item.sBatchIndicator + "', \r\n" +
                "'N');";

            // Returns false with ErrMsg set when the insert fails, and true otherwise.
            bResult = Dbconn.ExecuteNonQuery(sSQL, bWithTrans);

            if (!bResult)
            {
                sErrMsg = Dbconn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns employer medical amounts per employee and month between item.dFromDate and
        /// item.dToDate. Only MEDICAL rows whose CODE entry (category MED) has a non-empty APY_MSG
        /// count. On a failed query it sets ErrMsg and returns the table as it stands, which may be
        /// empty.
        /// </summary>
        private DataTable GetMedicalAmount(DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            DataTable dt = new DataTable();
            // MED_PERIOD is the year from style 120 plus the month from style 101, so 15 March
            // 2020 becomes '2020' + '03' = '202003'. The inner query groups by exact date, and the
            // outer one regroups those daily sums by month. The date bounds are written as
            // MM-dd-yyyy literals.
            sSQL = "SELECT A.EMPCODE EMP_NO,Sum(EMPLOYER_AMOUNT)AMOUNT,MED_PERIOD,APY_MSG \r\n" +
                    " FROM(SELECT EMPCODE, \r\n" +
                    "                SUM(ISNULL(EMPLOYER_AMOUNT,0))EMPLOYER_AMOUNT, \r\n" +
                    "                (CONVERT(CHAR(4), MEDICAL_DATE, 120) \r\n" +
                    "                  + CONVERT(CHAR(2), MEDICAL_DATE, 101))MED_PERIOD, \r\n" +
                    "                CODE.APY_MSG \r\n" +
                    "         FROM   MEDICAL, \r\n" +
                    "                CODE \r\n" +
                    "         WHERE  CODE.CODE = MEDICAL.MEDICAL_CODE \r\n" +
                    "                AND CODE.CATEGORY = 'MED' \r\n" +
                   "                AND MEDICAL_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + "' AND '" + item.dToDate.ToString("MM-dd-yyyy") + "'\r\n" +
                    "                AND APY_MSG <> '' \r\n" +
                    "                AND EMPCODE IN ('" + item.sEmployeeList + "') \r\n" +
                    "         GROUP  BY EMPCODE, \r\n" +
                    "                   MEDICAL_DATE, \r\n" +
                    "                   APY_MSG)A \r\n" +
                    " GROUP  BY EMPCODE,MED_PERIOD,APY_MSG \r\n" +
                    " ORDER BY EMPCODE,MED_PERIOD";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;

            }
            return dt;
        }

        #endregion


        /// <summary>
        /// Appendix loader driven by IR21ReportParameter. item.EMPLOYEE goes inside IN ( ... ) with
        /// no quotes added, so it must arrive already quoted, as in 'E001','E002'. It fills many of
        /// the same dt_ table names as GetAppendixParameter, partly through stored procedures.
        /// </summary>
        public bool GetAppendixParameter_OLD(ref DbConnect DbConn, bool bWithTrans,
                                          IR21ReportParameter item)
        {
            sCompanyCode = item.COMPANYCODE;

            // Joins EMPLOYEE to that year's IRDX8A rows of any REC_ID, so an employee with several
            // IRDX8A rows for the year appears once per row.
            sSQL = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,I.ADDR1,I.ADDR2,I.ADDR3 "
                + " FROM EMPLOYEE E "
                + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_EmpMain");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // Appendix A fields for YEAR and then for LAST_YEAR, with nulls left as they are.
            sSQL = "SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,I.NO_OF_EMP_SHARE,I.AV_RENT_EMPLOYEE,I.AV_RENT_EMPLOYER,I.RESIDENCE_VALUE "
                   + " FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = "SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,I.NO_OF_EMP_SHARE,I.AV_RENT_EMPLOYEE,I.AV_RENT_EMPLOYER,I.RESIDENCE_VALUE "
                   + " FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            Dictionary<string, object> param;

             // The same dictionary feeds both current-year procedures. A new one is built for last
             // year with only YEAR changed.
             param = new Dictionary<string, object>();
             param.Add("EMPALL", item.EMPLOYEESP);
             param.Add("YEAR", item.YEAR);
             param.Add("RECID", "O");
            bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC", "dt_Appendix_B", param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The totals procedure receives the same EMPALL, YEAR and RECID values as the detail
            // procedure.
            bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC_TOTAL", "dt_Appendix_B_Total", param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            param = new Dictionary<string, object>();
            param.Add("EMPALL", item.EMPLOYEESP);
            param.Add("YEAR", item.LAST_YEAR);
            param.Add("RECID", "O");
            bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC", "dt_Appendix_B_LY", param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC_TOTAL", "dt_Appendix_B_Total_LY", param);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // B_10 adds seven IRDX8A columns inside one ISNULL. In SQL a single NULL among them
            // makes the whole sum NULL, so B_10 is then 0. With no IRDX8A row at all, B_8, B_10,
            // B_11 and B_12 are all 0.
            sSQL = "SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10, ISNULL((I.DRIVER),0) B_11, ISNULL((I.UPKEEP),0) B_12 "
                   + "FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN(" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = "SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10, ISNULL((I.DRIVER),0) B_11, ISNULL((I.UPKEEP),0) B_12 "
                  + "FROM EMPLOYEE E "
                  + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN(" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            // Appendix C columns for the year and then for LAST_YEAR, read raw with nulls kept.
            sSQL = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, "
                +"I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD, "
                +"I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD, "
                +"I.VALUESELF,I.VALUE8TO20YEAROLD,I.VALUE3TO7YEAROLD,I.VALUEL3YEAROLD,I.SecPctBASE_SALARY, "
                +"I.COST_OF_HOME,I.INTEREST_PAYMENT,I.LIFE_INSURANCE,I.FREE_HOLIDAY, "
                +"I.EDUCATIOANL_EXPENSE,I.NON_MONETORY_AWARD,I.CLUD_FEE,I.ASSET_GAIN,I.VEHICLE_COST,I.CAR_BENEFIT,I.OTHER_BENEFIT "
                   + "FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            sSQL = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, "
                + "I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD, "
                + "I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD, "
                + "I.VALUESELF,I.VALUE8TO20YEAROLD,I.VALUE3TO7YEAROLD,I.VALUEL3YEAROLD,I.SecPctBASE_SALARY, "
                + "I.COST_OF_HOME,I.INTEREST_PAYMENT,I.LIFE_INSURANCE,I.FREE_HOLIDAY, "
                + "I.EDUCATIOANL_EXPENSE,I.NON_MONETORY_AWARD,I.CLUD_FEE,I.ASSET_GAIN,I.VEHICLE_COST,I.CAR_BENEFIT,I.OTHER_BENEFIT "
                   + "FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            
            // The I.REC_ID condition sits in the WHERE clause, so employees without a matching
            // IRDX8A row are dropped. D1 and D1_LY hold only employees with an 'O' row for that
            // year, and D2 and D2_LY only those with a 'P' row.
            sSQL = "SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, "
                +"I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E "
                   +"LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='O' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D1");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            sSQL = "SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, "
                + "I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='O' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D1_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            sSQL = "SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, "
                 +"I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E "
                    +"LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='P' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D2");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            sSQL = "SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, "
                 + "I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E "
                    + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR.ToString() + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='P' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D2_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }
        
        /// <summary>
        /// Ensures every employee with a non-zero payroll benefit-in-kind or medical amount has an
        /// IRDX8A 'O' row for item.sYear, inserting one where needed. It then reads dt_EmpMain;
        /// when no employee qualifies it returns true with sMsg set. Otherwise it loads the
        /// Appendix A–E tables for the year and last year and builds dt_Value_EMPEE. Finally it
        /// adds payroll benefit amounts into the in-memory A, B and C tables by BFIELD.
        /// </summary>
        public bool GetAppendixParameter(ref DbConnect DbConn, bool bWithTrans,
                                         CommonClass item, ref string sMsg)
        {
            sCompanyCode = item.sCompanyCode;
            sMsg = "";
            // sCeiling is FLOOR when item.bIsRound is set, otherwise empty, and only the first
            // benefit query uses it; 250.75 becomes 250.
            string sCeiling = "";
            int CountRecord = 0;
            if (item.bIsRound)
            {
                sCeiling = "FLOOR";
            }
            DataTable dtP = new DataTable();
            // Payroll benefit-in-kind per employee and ALLOWNCE.BFIELD for the report periods and
            // item.sCompanyCode, with ALLOWNCE rows matched by paycode and year. An employee paid
            // under paycodes with different BFIELD values yields one row per BFIELD.
            sSQL = " SELECT P.EMPCODE EMP_NO, ISNULL(" + sCeiling + "(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + ")),0)BENEFIT_IN_KIND,A.BFIELD \r\n"
                + " FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('" + item.sEmployeeList + "') "
                + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) "
                + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                + " AND P.TRANSTYPE IN('ALLOW') "
                + " AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "') "
                + " AND P.PAYCODE = A.ALLOW_CODE "
                + " AND P.COMPANY = '" + item.sCompanyCode + "'\r\n"
                + " AND A.[YEAR]='" + item.sYear + "' GROUP BY EMPCODE,A.BFIELD ORDER BY EMP_NO ";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtP);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            if (dtP != null && dtP.Rows.Count > 0)
            {
                for (int z = 0; z < dtP.Rows.Count; z++)
                {
                    // For each benefit row, the employee's IRDX8A 'O' rows for the year are
                    // counted. A default row is inserted only when there are none and the amount
                    // is non-zero, so an employee whose benefit is 0 gets no row.
                    sSQL = "SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = '" + dtP.Rows[z]["EMP_NO"].ToString().Trim() + "' AND [YEAR]='" + item.sYear + "' AND REC_ID = 'O'";
                    bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref CountRecord);

                    if (!bResult)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    if (CountRecord == 0)
                    {
                        if (System.Convert.ToDecimal(dtP.Rows[z]["BENEFIT_IN_KIND"]) != 0)
                            InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dtP.Rows[z]["EMP_NO"].ToString().Trim());
                    }
                }
            }

            CommonAdapter adpt = new CommonAdapter();

            // Medical amounts by employee and month go through CommonAdapter.DistinctColumns,
            // keyed on EMP_NO with AMOUNT as the value column. Each resulting row gets the same
            // count-then-insert check as the benefit rows.
            DataTable dtMedical = GetMedicalAmount(DbConn, bWithTrans, item);
            DataTable dtDisTemp = adpt.DistinctColumns(dtMedical, new List<string> { "EMP_NO" }, new List<string> { "AMOUNT" });
            if (dtDisTemp != null)
            {
                if (dtDisTemp.Rows.Count > 0)
                {
                    for (int a = 0; a < dtDisTemp.Rows.Count; a++)
                    {
                        sSQL = "SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = '" + dtDisTemp.Rows[a]["EMP_NO"].ToString().Trim() + "' AND [YEAR]='" + item.sYear + "' AND REC_ID = 'O'";
                        bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref CountRecord);

                        if (!bResult)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        if (CountRecord == 0)
                        {
                            if (Convert.ToDecimal(dtDisTemp.Rows[a]["AMOUNT"]) != 0)
                                InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dtDisTemp.Rows[a]["EMP_NO"].ToString().Trim());
                        }
                    }

                }
            }

            dtDisTemp = null;

            // dt_EmpMain lists the listed employees that have an IRDX8A 'O' row for the year, with
            // address lines and postal code from that row, or '' when null. The
            // I.EMPCODE=EMPLOYEE.EMP_NO condition in WHERE removes employees without such a row.
            sSQL = "\r\n SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,I.OCCP_FROM,\r\n"
                    + "'ADDR1' = ISNULL((SELECT ADDR1 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='O'),''),\r\n"
                    + "'ADDR2' = ISNULL((SELECT ADDR2 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='O'),''),\r\n"
                    + "'ADDR3' = ISNULL((SELECT ADDR3 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='O'),''),\r\n"
                    + "'POSTAL' = ISNULL((SELECT POSTAL FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='O'),'')\r\n"
                    + "FROM EMPLOYEE "
                    + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='O')I ON EMPLOYEE.EMP_NO = I.EMPCODE\r\n"
                    + "WHERE EMPLOYEE.EMP_NO <> '' AND I.EMPCODE=EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')";
            bResult = DbConn.OpenTable(sSQL, true, "dt_EmpMain");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtEmpMain = new DataTable();

            dtEmpMain = DbConn.dbDataSet.Tables["dt_EmpMain"];
            // When no employee qualifies, the method returns bResult, which is true from the last
            // query. Only sMsg tells the caller there is nothing to report, and no later appendix
            // table is loaded.
            if (dtEmpMain == null || dtEmpMain.Rows.Count == 0)
            {

                sMsg = "Appendix record not found!";
                return bResult;
            }


            // Appendix A for the year has one row per listed employee, with residence fields from
            // the 'O' row and nulls turned into 0 for the four amounts. Employees without a row
            // still appear, with zeros.
            sSQL = "SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,\r\n"
                    + "ISNULL(I.NO_OF_EMP_SHARE,0)NO_OF_EMP_SHARE,\r\n"
                    + "ISNULL(I.AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,\r\n"
                    + "ISNULL(I.AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,\r\n"
                    + "ISNULL(I.RESIDENCE_VALUE,0)RESIDENCE_VALUE FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='O')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN ('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The same Appendix A columns for iLastYear, stored as dt_Appendix_A_LY.
            sSQL = "SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,\r\n"
                   + "ISNULL(I.NO_OF_EMP_SHARE,0)NO_OF_EMP_SHARE,\r\n"
                   + "ISNULL(I.AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,\r\n"
                   + "ISNULL(I.AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,\r\n"
                   + "ISNULL(I.RESIDENCE_VALUE,0)RESIDENCE_VALUE FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='O')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN ('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A_LY");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // dt_Appendix_B sums UNIT per IR8AREC code for REC_ID 'O' and the year, with one
            // column per code (A1, B1, …, G1, D5), each 0 when absent. The year is compared
            // unquoted in the subqueries and quoted in the LEFT JOIN.
            sSQL = " SELECT  EMPLOYEE.EMP_NO, I.[YEAR], I.REC_ID,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='A-1' AND [YEAR]=" + item.sYear + "),0)A1,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-1' AND [YEAR]=" + item.sYear + "),0)B1,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-2' AND [YEAR]=" + item.sYear + "),0)B2,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-1' AND [YEAR]=" + item.sYear + "),0)C1,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-2' AND [YEAR]=" + item.sYear + "),0)C2,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-3' AND [YEAR]=" + item.sYear + "),0)C3,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-1' AND [YEAR]=" + item.sYear + "),0)D1,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-2' AND [YEAR]=" + item.sYear + "),0)D2,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-3' AND [YEAR]=" + item.sYear + "),0)D3,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-4' AND [YEAR]=" + item.sYear + "),0)D4,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-1' AND [YEAR]=" + item.sYear + "),0)E1,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-2' AND [YEAR]=" + item.sYear + "),0)E2,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-3' AND [YEAR]=" + item.sYear + "),0)E3,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-4' AND [YEAR]=" + item.sYear + "),0)E4,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-5' AND [YEAR]=" + item.sYear + "),0)E5,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-1' AND [YEAR]=" + item.sYear + "),0)F1,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-2' AND [YEAR]=" + item.sYear + "),0)F2,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='G-1' AND [YEAR]=" + item.sYear + "),0)G1,\r\n"
                        + "ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-5' AND [YEAR]=" + item.sYear + "),0)D5\r\n"
                        + "FROM EMPLOYEE "
                        + "LEFT JOIN (SELECT EMPCODE,[YEAR],REC_ID FROM IR8AREC WHERE [YEAR]='" + item.sYear + "')I ON EMPLOYEE.EMP_NO = EMPCODE\r\n"
                        + "WHERE EMPLOYEE.EMP_NO <> ''  AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "') GROUP BY EMPLOYEE.EMP_NO,I.EMPCODE, I.[YEAR], I.REC_ID";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }           

            // Totals group codes into report lines: B = B-1 + B-2, C = C-1 to C-3, D2_3 = D-2 +
            // D-3, E = E-1 to E-4, F = F-1 + F-2, and the other codes stand alone. For example,
            // B-1 300 and B-2 200 give B 500. The _LY columns repeat this for iLastYear. Each
            // TOTAL is read by a scalar subquery, so at most one row per employee, code, year and
            // REC_ID is expected.
            sSQL = "\r\n SELECT  EMPLOYEE.EMP_NO, I.[YEAR], I.REC_ID,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='A-1' AND [YEAR]=" + item.sYear + "),0)A,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-1' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-2' AND [YEAR]=" + item.sYear + "),0))B,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-1' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-2' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-3' AND [YEAR]=" + item.sYear + "),0))C,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-1' AND [YEAR]=" + item.sYear + "),0)D1,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-2' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-3' AND [YEAR]=" + item.sYear + "),0))D2_3,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-4' AND [YEAR]=" + item.sYear + "),0)D4,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-1' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-2' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-3' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-4' AND [YEAR]=" + item.sYear + "),0))E,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-5' AND [YEAR]=" + item.sYear + "),0)E5,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-1' AND [YEAR]=" + item.sYear + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-2' AND [YEAR]=" + item.sYear + "),0))F,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='G-1' AND [YEAR]=" + item.sYear + "),0)G1,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-5' AND [YEAR]=" + item.sYear + "),0)D5,\r\n"

                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='A-1' AND [YEAR]=" + item.iLastYear.ToString() + "),0)A_LY,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-1' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-2' AND [YEAR]=" + item.iLastYear.ToString() + "),0))B_LY,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-1' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-2' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-3' AND [YEAR]=" + item.iLastYear.ToString() + "),0))C_LY,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-1' AND [YEAR]=" + item.iLastYear.ToString() + "),0)D1_LY,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-2' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-3' AND [YEAR]=" + item.iLastYear.ToString() + "),0))D2_3_LY,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-4' AND [YEAR]=" + item.iLastYear.ToString() + "),0)D4_LY,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-1' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-2' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-3' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-4' AND [YEAR]=" + item.iLastYear.ToString() + "),0))E_LY,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-5' AND [YEAR]=" + item.iLastYear.ToString() + "),0)E5_LY,\r\n"
                        + "(ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-1' AND [YEAR]=" + item.iLastYear.ToString() + "),0)+\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-2' AND [YEAR]=" + item.iLastYear.ToString() + "),0))F_LY,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='G-1' AND [YEAR]=" + item.iLastYear.ToString() + "),0)G1_LY,\r\n"
                        + "ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-5' AND [YEAR]=" + item.iLastYear.ToString() + "),0)D5_LY\r\n"
                        + "FROM EMPLOYEE "
                        + "LEFT JOIN (SELECT EMPCODE,[YEAR],REC_ID  FROM IR8AREC WHERE [YEAR]=" + item.sYear + ")I ON EMPLOYEE.EMP_NO = I.EMPCODE\r\n"
                        + "LEFT JOIN (SELECT EMPCODE,[YEAR],REC_ID FROM IR8AREC WHERE [YEAR]=" + item.iLastYear.ToString() + ")J ON EMPLOYEE.EMP_NO = J.EMPCODE\r\n"
                        + "WHERE EMPLOYEE.EMP_NO <> ''  AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "') GROUP BY EMPLOYEE.EMP_NO,I.EMPCODE, I.[YEAR], I.REC_ID";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_Total");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Same B_8, B_10, B_11 and B_12 columns as in the older loader, limited to REC_ID 'O'
            // rows, so 'P' rows are not joined. The same NULL rule applies to B_10.
            sSQL = "SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,"
                   + "ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10,"
                   + "ISNULL((I.DRIVER),0) B_11,"
                   + "ISNULL((I.UPKEEP),0) B_12 "
                   + "FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='O')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            sSQL = "SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,"
                   + "ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10,"
                   + "ISNULL((I.DRIVER),0) B_11,"
                   + "ISNULL((I.UPKEEP),0) B_12 "
                   + "FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='O')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Appendix C reads the per-person counts, days, values and benefit fields of the 'O'
            // row, with amounts turned to 0 when null. CAR_BENEFIT1 and OTHER_BENEFIT1 are aliased
            // CAR_BENEFIT and OTHER_BENEFIT, the column names the BFIELD loop below updates.
            sSQL = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, \r\n"
                +"I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD,\r\n"
                +"I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD,\r\n"
                +"ISNULL(I.VALUESELF,0)VALUESELF,\r\n"
                +"ISNULL(I.VALUE8TO20YEAROLD,0)VALUE8TO20YEAROLD,\r\n"
                +"ISNULL(I.VALUE3TO7YEAROLD,0)VALUE3TO7YEAROLD,\r\n"
                +"ISNULL(I.VALUEL3YEAROLD,0)VALUEL3YEAROLD,\r\n"
                +"ISNULL(I.SecPctBASE_SALARY,0)SecPctBASE_SALARY,\r\n"
                +"ISNULL(I.COST_OF_HOME,0)COST_OF_HOME,\r\n"
                +"ISNULL(I.INTEREST_PAYMENT,0)INTEREST_PAYMENT,\r\n"
                +"ISNULL(I.LIFE_INSURANCE,0)LIFE_INSURANCE,\r\n"
                +"ISNULL(I.FREE_HOLIDAY,0)FREE_HOLIDAY,\r\n"
                +"ISNULL(I.EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE,\r\n"
                +"ISNULL(I.NON_MONETORY_AWARD,0)NON_MONETORY_AWARD,\r\n"
                +"ISNULL(I.CLUD_FEE,0)CLUD_FEE,\r\n"
                +"ISNULL(I.ASSET_GAIN,0)ASSET_GAIN,\r\n"
                +"ISNULL(I.VEHICLE_COST,0)VEHICLE_COST,\r\n"
                +"ISNULL(I.CAR_BENEFIT1,0)CAR_BENEFIT,\r\n"
                +"ISNULL(I.OTHER_BENEFIT1,0)OTHER_BENEFIT,I.QHQ_STATUS \r\n"
                   + "FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='O')I "
                   + "ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN ('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            sSQL = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, \r\n"
                +"I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD,\r\n"
                +"I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD,\r\n"
                +"ISNULL(I.VALUESELF,0)VALUESELF,\r\n"
                +"ISNULL(I.VALUE8TO20YEAROLD,0)VALUE8TO20YEAROLD,\r\n"
                +"ISNULL(I.VALUE3TO7YEAROLD,0)VALUE3TO7YEAROLD,\r\n"
                +"ISNULL(I.VALUEL3YEAROLD,0)VALUEL3YEAROLD,\r\n"
                +"ISNULL(I.SecPctBASE_SALARY,0)SecPctBASE_SALARY,\r\n"
                +"ISNULL(I.COST_OF_HOME,0)COST_OF_HOME,\r\n"
                +"ISNULL(I.INTEREST_PAYMENT,0)INTEREST_PAYMENT,\r\n"
                +"ISNULL(I.LIFE_INSURANCE,0)LIFE_INSURANCE,\r\n"
                +"ISNULL(I.FREE_HOLIDAY,0)FREE_HOLIDAY,\r\n"
                +"ISNULL(I.EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE,\r\n"
                +"ISNULL(I.NON_MONETORY_AWARD,0)NON_MONETORY_AWARD,\r\n"
                +"ISNULL(I.CLUD_FEE,0)CLUD_FEE,\r\n"
                +"ISNULL(I.ASSET_GAIN,0)ASSET_GAIN,\r\n"
                +"ISNULL(I.VEHICLE_COST,0)VEHICLE_COST,\r\n"
                +"ISNULL(I.CAR_BENEFIT1,0)CAR_BENEFIT,\r\n"
                +"ISNULL(I.OTHER_BENEFIT1,0)OTHER_BENEFIT,I.QHQ_STATUS \r\n"
                   + "FROM EMPLOYEE E "
                   + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='O')I "
                   + "ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN ('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C_LY");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            // D1 pairs each employee's 'O' row for the year (I) with last year's 'O' row (J), and
            // J's columns carry an _LY suffix. The condition on I.EMPCODE keeps only employees
            // with a current-year row. FURNITURE_RENT is taken from J, the last-year row.
            sSQL = "\r\n SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,I.VALUE_OF_FURNITURE1,J.VALUE_OF_FURNITURE1 AS VALUE_OF_FURNITURE1_LY, J.FURNITURE_RENT,\r\n"
                    + "'ADDR1' = ISNULL((SELECT ADDR1 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='O'),''),\r\n"
                    + "'ADDR2' = ISNULL((SELECT ADDR2 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='O'),''),\r\n"
                    + "'ADDR3' = ISNULL((SELECT ADDR3 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='O'),''),\r\n"
                    + " ISNULL(I.NO_OF_DAY,0)AS NO_OF_DAY,ISNULL(I.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR,ISNULL(I.FURNITURE_VALUE,0)AS FURNITURE_VALUE,ISNULL(I.AV_RENT_EMPLOYEE,0)AS AV_RENT_EMPLOYEE,I.OCCP_FROM,I.OCCP_TO,\r\n"
                    + " ISNULL(J.NO_OF_DAY,0)AS NO_OF_DAY_LY,ISNULL(J.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER_LY,J.FURNITURE_INDICATOR AS FURNITURE_INDICATOR_LY,\r\n"
                    + " ISNULL(J.FURNITURE_VALUE,0) AS FURNITURE_VALUE_LY,ISNULL(J.AV_RENT_EMPLOYEE,0) AS AV_RENT_EMPLOYEE_LY,J.OCCP_FROM AS OCCP_FROM_LY,J.OCCP_TO AS OCCP_TO_LY\r\n"
                    + "FROM EMPLOYEE LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='O')I ON EMPLOYEE.EMP_NO = I.EMPCODE \r\n"                    
                    + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='O')J ON EMPLOYEE.EMP_NO = J.EMPCODE\r\n"
                    + "WHERE EMPLOYEE.EMP_NO <> '' AND I.EMPCODE=EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')";                    

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D1");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            // D2 is the same query over REC_ID 'P' rows, including the address subqueries.
            sSQL = "\r\n SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,I.VALUE_OF_FURNITURE1,J.VALUE_OF_FURNITURE1 AS VALUE_OF_FURNITURE1_LY, J.FURNITURE_RENT,\r\n"
                    + "'ADDR1' = ISNULL((SELECT ADDR1 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='P'),''),\r\n"
                    + "'ADDR2' = ISNULL((SELECT ADDR2 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='P'),''),\r\n"
                    + "'ADDR3' = ISNULL((SELECT ADDR3 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '" + item.sYear + "' AND REC_ID='P'),''),\r\n"
                    + " ISNULL(I.NO_OF_DAY,0)AS NO_OF_DAY,ISNULL(I.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR,ISNULL(I.FURNITURE_VALUE,0)AS FURNITURE_VALUE,ISNULL(I.AV_RENT_EMPLOYEE,0)AS AV_RENT_EMPLOYEE,I.OCCP_FROM,I.OCCP_TO,\r\n"
                    + " ISNULL(J.NO_OF_DAY,0)AS NO_OF_DAY_LY,ISNULL(J.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER_LY,J.FURNITURE_INDICATOR AS FURNITURE_INDICATOR_LY,\r\n"
                    + " ISNULL(J.FURNITURE_VALUE,0) AS FURNITURE_VALUE_LY,ISNULL(J.AV_RENT_EMPLOYEE,0) AS AV_RENT_EMPLOYEE_LY,J.OCCP_FROM AS OCCP_FROM_LY,J.OCCP_TO AS OCCP_TO_LY\r\n"
                    + "FROM EMPLOYEE LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='P')I ON EMPLOYEE.EMP_NO = I.EMPCODE \r\n"
                    + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='P')J ON EMPLOYEE.EMP_NO = J.EMPCODE\r\n"
                    + "WHERE EMPLOYEE.EMP_NO <> '' AND I.EMPCODE=EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D2");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            // Adds to dt_Appendix_D2 a row holding only EMP_NO for each D1 employee absent there.
            // This way the loop below finds a partner for every D1 row, and the blank values of
            // the added rows count as 0.
            if (DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows.Count > 0)
            {
                DataTable dtD1 = DbConn.dbDataSet.Tables["dt_Appendix_D1"];
                DataTable dtD2 = DbConn.dbDataSet.Tables["dt_Appendix_D2"];
                for (int d = 0; d < dtD1.Rows.Count; d++)
                {
                    DataRow[] drD2 = null;
                    drD2 = dtD2.Select("EMP_NO='" + dtD1.Rows[d]["EMP_NO"].ToString().Trim() + "'");
                    if (drD2 == null || drD2.Length == 0)
                    {
                        DataRow dNewR = dtD2.NewRow();
                        dNewR["EMP_NO"] = dtD1.Rows[d]["EMP_NO"];
                        dtD2.Rows.Add(dNewR);
                    }
                }

            }

            // dt_Value_EMPEE has D1's columns but fills only EMP_NO, VALUE_OF_FURNITURE1 and
            // AV_RENT_EMPLOYEE_LY. Each filled value is the D1 value plus the D2 value for the
            // same employee. For example, D1 furniture 1200 with an added D2 row gives 1200 + 0 =
            // 1200. The table is added only when D1 has rows, so report code cannot count on it
            // existing.
            if (DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows.Count > 0)
            {
                DataTable dtMerged = new DataTable();
                dtMerged = DbConn.dbDataSet.Tables["dt_Appendix_D1"].Clone();
                dtMerged.TableName = "dt_Value_EMPEE";
                for (int g = 0; g < DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows.Count; g++)
                {
                    for (int h = 0; h < DbConn.dbDataSet.Tables["dt_Appendix_D2"].Rows.Count; h++)
                    {
                        if (DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows[g]["EMP_NO"].ToString().Trim() == DbConn.dbDataSet.Tables["dt_Appendix_D2"].Rows[h]["EMP_NO"].ToString().Trim())
                        {
                            DataRow drMerged = dtMerged.NewRow();
                            drMerged["EMP_NO"] = DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows[g]["EMP_NO"];
                            // IsNullOrEmpty on ToString catches DBNull, whose string form is
                            // empty, before Convert.ToDecimal runs.
                            drMerged["VALUE_OF_FURNITURE1"] = Convert.ToDecimal(string.IsNullOrEmpty(DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows[g]["VALUE_OF_FURNITURE1"].ToString()) ? 0 : DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows[g]["VALUE_OF_FURNITURE1"])
                                                                    + Convert.ToDecimal(string.IsNullOrEmpty(DbConn.dbDataSet.Tables["dt_Appendix_D2"].Rows[h]["VALUE_OF_FURNITURE1"].ToString()) ? 0 : DbConn.dbDataSet.Tables["dt_Appendix_D2"].Rows[h]["VALUE_OF_FURNITURE1"]);

                            drMerged["AV_RENT_EMPLOYEE_LY"] = Convert.ToDecimal(string.IsNullOrEmpty(DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows[g]["AV_RENT_EMPLOYEE_LY"].ToString()) ? 0 : DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows[g]["AV_RENT_EMPLOYEE_LY"])
                                                                    + Convert.ToDecimal(string.IsNullOrEmpty(DbConn.dbDataSet.Tables["dt_Appendix_D2"].Rows[h]["AV_RENT_EMPLOYEE_LY"].ToString()) ? 0 : DbConn.dbDataSet.Tables["dt_Appendix_D2"].Rows[h]["AV_RENT_EMPLOYEE_LY"]);
                            dtMerged.Rows.Add(drMerged);
                        }
                    }
                }
                DbConn.dbDataSet.Tables.Add(dtMerged);
            }


            // D3 adds together the 'O' and 'P' rows of each year, treating each null field as 0.
            // PUB is utilities, telephone, pager, suitcase, golf bag, camera and servant; DRIVER
            // is the driver fields; and the column named SERVANT carries the UPKEEP sums. The _LY
            // columns do the same for iLastYear. Every listed employee appears, with zeros when no
            // rows exist.
            sSQL = "\r\n"
                + "  SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,\r\n"
                + "  ISNULL((ISNULL(I.PUBLICUTILITIES,0)+ISNULL(I.TEL,0)+ISNULL(I.PAGER,0)+ISNULL(I.SUITCASE,0)+ISNULL(I.GOLFBAG,0)+ISNULL(I.CAMERA,0)+ISNULL(I.SERVANT,0) +ISNULL(J.PUBLICUTILITIES,0)+ISNULL(J.TEL,0)+ISNULL(J.PAGER,0)+ISNULL(J.SUITCASE,0)+ISNULL(J.GOLFBAG,0)+ISNULL(J.CAMERA,0)+ISNULL(J.SERVANT,0)),0)PUB,\r\n"
                + "  ISNULL((ISNULL(I.DRIVER,0)+ISNULL(J.DRIVER,0)),0) DRIVER,\r\n"
                + "  ISNULL((ISNULL(I.UPKEEP,0)+ISNULL(J.UPKEEP,0)),0) SERVANT,\r\n"
                + "  ISNULL((ISNULL(K.PUBLICUTILITIES,0)+ISNULL(K.TEL,0)+ISNULL(K.PAGER,0)+ISNULL(K.SUITCASE,0)+ISNULL(K.GOLFBAG,0)+ISNULL(K.CAMERA,0)+ISNULL(K.SERVANT,0) +ISNULL(L.PUBLICUTILITIES,0)+ISNULL(L.TEL,0)+ISNULL(L.PAGER,0)+ISNULL(L.SUITCASE,0)+ISNULL(L.GOLFBAG,0)+ISNULL(L.CAMERA,0)+ISNULL(L.SERVANT,0)),0)PUB_LY,\r\n"
                + "  ISNULL((ISNULL(K.DRIVER,0)+ISNULL(L.DRIVER,0)),0) DRIVER_LY,\r\n"
                + "  ISNULL((ISNULL(K.UPKEEP,0)+ISNULL(L.UPKEEP,0)),0) SERVANT_LY\r\n"
                + "  FROM EMPLOYEE E\r\n"
                + "  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='O')I ON E.EMP_NO = I.EMPCODE\r\n"
                + "  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='P')J ON E.EMP_NO = J.EMPCODE\r\n"
                + "  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='O')K ON E.EMP_NO = K.EMPCODE\r\n"
                + "  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='P')L ON E.EMP_NO = L.EMPCODE\r\n"
                + "  WHERE E.EMP_NO IN('" + item.sEmployeeList + "')";

            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D3");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }



            // Appendix E: SUM_E2 is HOTEL_ACCOMMODATION minus HOTEL_AMT of the 'O' row, so 3000 −
            // 500 gives 2500. When either value is null the difference is null and ISNULL makes it
            // 0.
            sSQL = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,"
                    + "ISNULL(I.HOTEL_ACCOMMODATION,0)HOTEL_ACCOMMODATION, ISNULL(J.HOTEL_ACCOMMODATION,0) AS HOTEL_ACCOMMODATION_LY,"
                    + "SUM(ISNULL(I.HOTEL_ACCOMMODATION-I.HOTEL_AMT,0))AS SUM_E2,"
                    + "SUM(ISNULL(J.HOTEL_ACCOMMODATION-J.HOTEL_AMT,0))AS SUM_E2_LY "
                    + "FROM EMPLOYEE E "
                    + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.sYear + "' AND REC_ID='O')I ON E.EMP_NO = I.EMPCODE "
                    + "LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.iLastYear.ToString() + "' AND REC_ID='O')J ON E.EMP_NO = J.EMPCODE "
                    + "WHERE E.EMP_NO IN ('" + item.sEmployeeList + "')"
                    + "GROUP BY E.EMP_NO,E.EMP_NAME,E.NEW_IC,I.HOTEL_ACCOMMODATION,J.HOTEL_ACCOMMODATION ";
            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_E");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

               // Payroll benefit amounts per employee, paycode and BFIELD, first for the year and
               // then for last year; these feed the loops below. This pair has no P.COMPANY filter
               // and no sCeiling rounding, unlike the query at the start of the method.
               sSQL = " SELECT P.EMPCODE EMP_NO, ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + " ),0)BENEFIT_IN_KIND,P.PAYCODE,A.BFIELD\r\n"
                    + " FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('" + item.sEmployeeList + "') \r\n"
                    + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n"
                    + " AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + item.sToPeriod + "'\r\n"
                    + " AND P.TRANSTYPE IN('ALLOW') \r\n"
                    + " AND P.PAYCODE IN ('" + item.sPayCodeBenefitInKind + "') \r\n"
                    + " AND P.PAYCODE = A.ALLOW_CODE \r\n"
                    + " AND A.[YEAR]='" + item.sYear + "' GROUP BY P.PAYCODE,EMPCODE,A.BFIELD";

                bResult = DbConn.OpenTable(sSQL, true, "dt_BIF_Payroll");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                sSQL = " SELECT P.EMPCODE EMP_NO, ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + " ),0)BENEFIT_IN_KIND,P.PAYCODE,A.BFIELD\r\n"
                   + " FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('" + item.sEmployeeList + "') \r\n"
                   + " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n"
                   + " AND P.PERIOD BETWEEN '" + item.sFromLastPeriod + "' AND '" + item.sToLastPeriod + "'\r\n"
                   + " AND P.TRANSTYPE IN('ALLOW') \r\n"
                   + " AND P.PAYCODE IN ('" + item.LY_sPayCodeBenefitInKind + "') \r\n"
                   + " AND P.PAYCODE = A.ALLOW_CODE \r\n"
                   + " AND A.[YEAR]='" + item.iLastYear.ToString() + "' GROUP BY P.PAYCODE,EMPCODE,A.BFIELD";

                bResult = DbConn.OpenTable(sSQL, true, "dt_BIF_Payroll_LY");
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }

                // The loops below edit the A, B_OTHER and C tables held in the dataset directly.
                // Nothing is written back to the database.
                DataTable dtBIPHTRX = DbConn.dbDataSet.Tables["dt_BIF_Payroll"];
                DataTable dtBIPHTRXLY = DbConn.dbDataSet.Tables["dt_BIF_Payroll_LY"];
                DataTable dtAPA = DbConn.dbDataSet.Tables["dt_Appendix_A"];
                DataTable dtAPB = DbConn.dbDataSet.Tables["dt_Appendix_B_OTHER"];
                DataTable dtAPC = DbConn.dbDataSet.Tables["dt_Appendix_C"];
                DataTable dtAPALY = DbConn.dbDataSet.Tables["dt_Appendix_A_LY"];
                DataTable dtAPBLY = DbConn.dbDataSet.Tables["dt_Appendix_B_OTHER_LY"];
                DataTable dtAPCLY = DbConn.dbDataSet.Tables["dt_Appendix_C_LY"];
                DataRow[] dr = null;
                DataRow[] drLY = null;
                // For each payroll row, BFIELD (trimmed and upper-cased, so ' driver' matches)
                // names the column that receives the amount: AV_RENT_EMPLOYEE in A, DRIVER into
                // B_11 of B_OTHER, and the C benefit fields by the same names. A BFIELD matching
                // none of these adds nothing. The first Select match is updated, so B_11 of 400
                // plus a DRIVER amount of 150 gives 550.
                foreach (DataRow drX in dtBIPHTRX.Rows)
                {
                    if (dtAPA.Rows.Count > 0)
                    {
                        dr = dtAPA.Select("EMP_NO='" + drX["EMP_NO"].ToString() + "'");

                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("AV_RENT_EMPLOYEE"))
                            dr[0]["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(dr[0]["AV_RENT_EMPLOYEE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                    }
                    if (dtAPB.Rows.Count > 0)
                    {
                        dr = dtAPB.Select("EMP_NO='" + drX["EMP_NO"].ToString() + "'");

                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("DRIVER"))
                            dr[0]["B_11"] = Convert.ToDecimal(dr[0]["B_11"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                    }
                    if (dtAPC.Rows.Count > 0)
                    {
                        dr = dtAPC.Select("EMP_NO='" + drX["EMP_NO"].ToString() + "'");

                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("INTEREST_PAYMENT"))
                            dr[0]["INTEREST_PAYMENT"] = Convert.ToDecimal(dr[0]["INTEREST_PAYMENT"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("LIFE_INSURANCE"))
                            dr[0]["LIFE_INSURANCE"] = Convert.ToDecimal(dr[0]["LIFE_INSURANCE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("FREE_HOLIDAY"))
                            dr[0]["FREE_HOLIDAY"] = Convert.ToDecimal(dr[0]["FREE_HOLIDAY"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("EDUCATIOANL_EXPENSE"))
                            dr[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDecimal(dr[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("NON_MONETORY_AWARD"))
                            dr[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(dr[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("CLUD_FEE"))
                            dr[0]["CLUD_FEE"] = Convert.ToDecimal(dr[0]["CLUD_FEE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("ASSET_GAIN"))
                            dr[0]["ASSET_GAIN"] = Convert.ToDecimal(dr[0]["ASSET_GAIN"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("VEHICLE_COST"))
                            dr[0]["VEHICLE_COST"] = Convert.ToDecimal(dr[0]["VEHICLE_COST"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("CAR_BENEFIT"))
                            dr[0]["CAR_BENEFIT"] = Convert.ToDecimal(dr[0]["CAR_BENEFIT"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("OTHER_BENEFIT"))
                            dr[0]["OTHER_BENEFIT"] = Convert.ToDecimal(dr[0]["OTHER_BENEFIT"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                    }
                }
                // Same mapping for last year's payroll rows into the _LY tables.
                foreach (DataRow drX in dtBIPHTRXLY.Rows)
                {
                    if (dtAPALY.Rows.Count > 0)
                    {
                        drLY = dtAPALY.Select("EMP_NO='" + drX["EMP_NO"].ToString() + "'");
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("AV_RENT_EMPLOYEE"))
                            drLY[0]["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(drLY[0]["AV_RENT_EMPLOYEE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                    }
                    if (dtAPBLY.Rows.Count > 0)
                    {
                        drLY = dtAPBLY.Select("EMP_NO='" + drX["EMP_NO"].ToString() + "'");

                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("DRIVER"))
                            drLY[0]["B_11"] = Convert.ToDecimal(drLY[0]["B_11"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                    }
                    if (dtAPCLY.Rows.Count > 0)
                    {
                        drLY = dtAPCLY.Select("EMP_NO='" + drX["EMP_NO"].ToString() + "'");

                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("INTEREST_PAYMENT"))
                            drLY[0]["INTEREST_PAYMENT"] = Convert.ToDecimal(drLY[0]["INTEREST_PAYMENT"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("LIFE_INSURANCE"))
                            drLY[0]["LIFE_INSURANCE"] = Convert.ToDecimal(drLY[0]["LIFE_INSURANCE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("FREE_HOLIDAY"))
                            drLY[0]["FREE_HOLIDAY"] = Convert.ToDecimal(drLY[0]["FREE_HOLIDAY"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("EDUCATIOANL_EXPENSE"))
                            drLY[0]["EDUCATIOANL_EXPENSE"] = Convert.ToDecimal(drLY[0]["EDUCATIOANL_EXPENSE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("NON_MONETORY_AWARD"))
                            drLY[0]["NON_MONETORY_AWARD"] = Convert.ToDecimal(drLY[0]["NON_MONETORY_AWARD"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("CLUD_FEE"))
                            drLY[0]["CLUD_FEE"] = Convert.ToDecimal(drLY[0]["CLUD_FEE"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("ASSET_GAIN"))
                            drLY[0]["ASSET_GAIN"] = Convert.ToDecimal(drLY[0]["ASSET_GAIN"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("VEHICLE_COST"))
                            drLY[0]["VEHICLE_COST"] = Convert.ToDecimal(drLY[0]["VEHICLE_COST"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("CAR_BENEFIT"))
                            drLY[0]["CAR_BENEFIT"] = Convert.ToDecimal(drLY[0]["CAR_BENEFIT"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);
                        if (drX["BFIELD"].ToString().Trim().ToUpper().Equals("OTHER_BENEFIT"))
                            drLY[0]["OTHER_BENEFIT"] = Convert.ToDecimal(drLY[0]["OTHER_BENEFIT"]) + Convert.ToDecimal(drX["BENEFIT_IN_KIND"]);

                    }
                }


            // Reached only when every query succeeded, so it returns true whether or not any
            // BFIELD amounts were added.
            return bResult;
        }




    }
}
