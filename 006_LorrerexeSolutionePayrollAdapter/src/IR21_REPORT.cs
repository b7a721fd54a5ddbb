/*
 * Collects the data for a multi-section report and its appendices into named DataTables of the
 * DbConnect dataset passed in by reference, one table per section. Each public method runs a fixed
 * chain of SQL reads and stored-procedure calls and stores each result under a fixed table name.
 * At the first failure it copies the connection's error text into ErrMsg and returns false.
 * GetForm21Parameter builds the main form from company, employee, form, spouse, child, income,
 * GenerateIRAS and fund tables, and uses getSQL for the month-by-month fund query.
 * GetAppendixParameter first inserts placeholder IRDX8A rows where benefit amounts exist without
 * one, then reads the appendix tables and adds payroll benefit amounts into them by each paycode's
 * BFIELD. The fields sSQL and bResult are scratch state shared by every method, so helper calls
 * made partway through a method overwrite them.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters {
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.Misc;
    
    
    public partial class IR21_REPORT : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the text of the latest failure. Methods copy DbConnect.ErrMsg here just before
        /// returning false, or the exception's full ToString text in the GenerateIRAS block, and
        /// the ErrMsg property exposes it to callers.
        /// </summary>
        private string sErrMsg;
        
        /// <summary>
        /// Shared success flag of the most recent database call. Every method assigns it, and
        /// helpers called partway through a method overwrite it, such as
        /// InsertIRDX8ARecordForBenefitIndind inside GetAppendixParameter's loops. Its value
        /// therefore reflects only the last call made.
        /// </summary>
        private bool _bResult;
        
        /// <summary>
        /// Shared SQL text buffer, reassigned before each query. GetMedicalAmount and
        /// InsertIRDX8ARecordForBenefitIndind write it as well, so after calling either one a
        /// method must build its next statement afresh rather than reuse earlier text.
        /// </summary>
        private string _sSQL;
        
        /// <summary>
        /// Backs sCompanyCode. Both appendix-reading methods set it from their request item before
        /// running any query.
        /// </summary>
        private string _COMPANYCODE;
        
        /// <summary>
        /// Public read and write view of sErrMsg. CheckSpouseRecordMoreThanOne and GetMedicalAmount
        /// return tables rather than flags, so for those calls this text is the only sign that the
        /// underlying query failed.
        /// </summary>
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }
        
        protected bool bResult
        {
            get
            {
                return _bResult;
            }
            set
            {
                _bResult = value;
            }
        }
        
        protected string sSQL
        {
            get
            {
                return _sSQL;
            }
            set
            {
                _sSQL = value;
            }
        }
        
        /// <summary>
        /// Protected view of _COMPANYCODE, assigned from the request item at the start of
        /// GetAppendixParameter and GetAppendixParameter_OLD.
        /// </summary>
        protected string sCompanyCode
        {
            get
            {
                return _COMPANYCODE;
            }
            set
            {
                _COMPANYCODE = value;
            }
        }
        
        /// <summary>
        /// Loads every IR21PARAM row whose USERID equals sUserID into the dataset table named by
        /// sTblName and returns OpenTable's flag. A successful read may hold zero rows, so the
        /// caller must inspect the table and not only the flag. The bWithTrans argument is not
        /// forwarded, because OpenTable always receives the constant true.
        /// </summary>
        public bool GetAuthorizedData(ref DbConnect DbConn, bool bWithTrans, string sTblName, string sUserID)
        {
            // Doubling each single quote keeps the id inside the SQL string literal, so AB'C is
            // written as 'AB''C'. A null id becomes an empty string, which matches only rows whose
            // USERID is empty.
            sSQL = $@"SELECT * FROM IR21PARAM WHERE USERID='{(sUserID ?? string.Empty).Replace("'", "''")}'";
            bResult = DbConn.OpenTable(sSQL, true, sTblName);
            if (bResult == false)
            {
                // Copies the connection's error so the caller can read the reason through ErrMsg
                // once false comes back.
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
        }
        
        /// <summary>
        /// Looks up one employee's COMPANYCODE through ExecuteScalar and hands it back through
        /// refCompanyCode. The ref value changes only when the call succeeds. On failure the caller
        /// keeps whatever it passed in, and ErrMsg holds the reason.
        /// </summary>
        protected bool GetCompanyCodeByEmpNo(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, ref string refCompanyCode)
        {
            // Starts as string.Empty, so if a successful scalar call writes nothing, the caller
            // receives an empty company code rather than null.
            string sTemp = string.Empty;
            // Escapes quotes the same way as GetAuthorizedData. A null employee number becomes ''
            // and can match only an employee whose EMP_NO is empty.
            sSQL = "SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO='" + (sEmpNo ?? string.Empty).Replace("'", "''") + "'";
            // Unlike GetAuthorizedData, this call passes the caller's bWithTrans flag through to
            // DbConnect.
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref sTemp);
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Only the success branch copies the value out, so a failed lookup never clears a
                // code the caller already held.
                refCompanyCode = sTemp;
                return bResult;
            }
        }
        
        /// <summary>
        /// Fills DbConn's dataset with dt_IR21_B, dt_IR21_C, dt_IR21_D, dt_IR21_E, dt_IR21_Child,
        /// dt_ir8aParam, dt_IR21_INCOME, dtCPF_CPF, dtCPF_CPF_L (conditionally), dt_Deduct,
        /// dt_Deduct_L, dt_ValueInKind and dt_ValueInKind_LY, in that order, and returns false at
        /// the first failed read. It also changes item: an empty sBatchIndicator becomes "O" and
        /// bIsRound is forced to true. Most queries place item.sEmployeeList between single quotes,
        /// so the list must already be joined like A1','A2 to form IN ('A1','A2').
        /// </summary>
        public bool GetForm21Parameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Only an empty string is replaced. A null indicator stays null, and string
            // interpolation then writes nothing, giving BATCH_IND = ''. The change is made on the
            // caller's object, so it carries into later calls that use the same item.
            if (item.sBatchIndicator == "") item.sBatchIndicator = "O";
            // Reads the session entry Session_dtEMP_IR21 through the current HTTP context, so this
            // method needs a live request. A missing entry yields null, and a stored value of
            // another type throws InvalidCastException at this cast.
            DataTable dt_EmpList = (DataTable)HttpContext.Current.Session["Session_dtEMP_IR21"];
            //B----------------------------------------------------------------------

            sSQL = $@"SELECT RTRIM(C.COMPANYNAME)COMPANYNAME,RTRIM(C.REGISTRATIONNUMBER)REGISTRATIONNUMBER,RTRIM(A.ADDRESS1)ADDRESS1, RTRIM(A.ADDRESS2)ADDRESS2, RTRIM(A.ADDRESS3)ADDRESS3, RTRIM(A.POSTAL)POSTAL 
 FROM COMPANIES C, ADDRESSES A WHERE C.COMPANYCODE='{item.sCompanyCode}' AND A.ADDRESSTYPE='C' AND  A.COMPANYCODE = C.COMPANYCODE ";

            // Section B reads the company name, registration number and the company address with
            // ADDRESSTYPE 'C' into dt_IR21_B. The comma join acts as an inner join, so a company
            // with no 'C' address row gives zero rows rather than a row with blank address fields.
            // RTRIM strips trailing spaces from every text column.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_B");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                //C----------------------------------------------------------------------
                //D----------------------------------------------------------------------
                sSQL = $@" SELECT EMPLOYEE.EMP_NO, EMPLOYEE.SEX_TITLE, EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,
 'IC' = CASE
 WHEN SUBSTRING(EMPLOYEE.NEW_IC,1,1)  = 'S' THEN 'NRIC'
 WHEN SUBSTRING(EMPLOYEE.NEW_IC,1,1)  = 'T' THEN 'NRIC'
 ELSE 'FIN' END,
 EMPLOYEE.DOB, 
 'SEX' = CASE 
 WHEN SEX = 'F' THEN 'FEMALE'
 WHEN SEX = 'M' THEN 'MALE' ELSE '' END,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.MARITAL_STATUS AND CATEGORY= 'MAS')MARITAL_STATUS,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = EMPLOYEE.NATIONAL_CODE AND CATEGORY = 'NAT')NATIONAL_CODE,
 EMPLOYEE.TEL_NO,RTRIM(EMPLOYEE.EMAIL_AC_NO)EMAIL_AC_NO,
 RTRIM(EMPLOYEE.ADDR1)ADDR1,RTRIM(EMPLOYEE.ADDR2)ADDR2,RTRIM(EMPLOYEE.ADDR3)ADDR3,RTRIM(EMPLOYEE.POSTAL_CODE)POSTAL_CODE
 FROM EMPLOYEE WHERE EMP_NO IN ('{item.sEmployeeList}')";

                // Section C puts one row per listed employee into dt_IR21_C. IC is 'NRIC' when
                // NEW_IC starts with S or T, and 'FIN' otherwise, including a null or empty
                // NEW_IC, because the comparisons are then false. SEX maps F and M to words and
                // anything else to ''. Marital status and nationality are looked up in CODE under
                // categories MAS and NAT, and come back NULL when no code matches.
                bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_C");
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    //D----------------------------------------------------------------------
                    //E----------------------------------------------------------------------

                    sSQL = $@"SELECT E.EMP_NO,CONVERT(VARCHAR,E.HIRED_DATE,103)HIRED_DATE,
 F.COMM_PAYMENT,
  (SELECT TOP 1 TENDER_DATE FROM TERMINATION WHERE TERMINATION.EMP_NO = E.EMP_NO AND TERMINATION_DATE = (SELECT TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO = E.EMP_NO))DATE_REG_TENDERED,
 F.REASON_INDICATOR, F.REASON_ONE_MONTH,
 {Query.Decrypt("F.AMOUNT_TAX_CLEAR", PayrollSession.IsEncrypt)} AMOUNT_TAX_CLEAR, F.NAME_NEWEMYER,
 F.LAST_DATE_PAYMENT,{Query.Decrypt("F.LAST_SALARY", PayrollSession.IsEncrypt)} LAST_SALARY, F.LAST_PERIOD,F.REASON_NO_MONEY,F.MONEY_WITHHELD,F.REASONMONEYNOWITHHELD,F.REASONPARTIALLYBORNE,
 'DATE_DEPARTURE' = CASE WHEN (SELECT YEAR(F.DATE_DEPARTURE))>1900 THEN CONVERT(VARCHAR,F.DATE_DEPARTURE,103) END,
 'DATE_ARRIVAL' = CASE WHEN (SELECT YEAR(F.DATE_ARRIVAL))>1900 THEN CONVERT(VARCHAR,F.DATE_ARRIVAL,103) END,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE= E.OCCUPATION_CODE)OCCUPATION_CODE,
 (SELECT BANKNAME FROM BANKMASTER WHERE BANK_ID = E.BANK_ID AND BANK_BRANCH = E.BANK_BRANCH_CODE)BANK_ID,
 'TERMINATION_DATE' = CASE WHEN (SELECT YEAR(E.TERMINATION_DATE))='{item.sYear}' THEN CONVERT(VARCHAR,E.TERMINATION_DATE,103) ELSE NULL END,
 'NEW_EMPER_INFO' =  CASE
                     WHEN ((ISNULL(F.NAME_NEWEMYER,'') = '') AND (ISNULL(F.TEL_NEWEMYER,'') = '')) THEN 'NA'
                     WHEN F.NAME_NEWEMYER = '' THEN F.TEL_NEWEMYER
                     WHEN F.TEL_NEWEMYER = '' THEN F.NAME_NEWEMYER
                     WHEN (F.NAME_NEWEMYER <> '' AND  F.TEL_NEWEMYER<> '') THEN F.NAME_NEWEMYER + ', ' + F.TEL_NEWEMYER
                     END,
 'FULL_BORNE'= CASE WHEN F.FULLY_BORNE = 'F' THEN  'X' END,
 'PARTIAL_BORNE' = CASE WHEN F.FULLY_BORNE = 'P' THEN 'X' END,
 'NONE_BORNE' = CASE WHEN F.FULLY_BORNE = 'N' THEN 'X' WHEN ISNULL(F.FULLY_BORNE,'') = '' THEN 'X' END
 FROM  EMPLOYEE E LEFT JOIN FORMIR21 F ON E.EMP_NO = F.EMPCODE WHERE E.EMP_NO IN ('{item.sEmployeeList}')";
                    // Section D builds dt_IR21_D from EMPLOYEE left-joined to FORMIR21 on EMPCODE,
                    // so employees without a form row still appear with NULL form fields. Dates
                    // are text in style 103, dd/mm/yyyy. Departure and arrival show only when
                    // their year is after 1900, so a stored 1900 date comes out NULL. Termination
                    // date shows only when it falls in item.sYear. DATE_REG_TENDERED takes one
                    // TERMINATION row whose date equals the employee's current TERMINATION_DATE.
                    bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_D");
                    // In dt_IR21_D, NEW_EMPER_INFO is 'NA' when both the new-employer name and
                    // phone are empty or NULL. It is the present value when the other is an empty
                    // string, and "name, phone" when both are set; other NULL mixes give NULL.
                    // FULL_BORNE, PARTIAL_BORNE and NONE_BORNE get 'X' for FULLY_BORNE values F, P
                    // and N, and NONE_BORNE also gets 'X' for blank or NULL, including a missing
                    // form row.
                    if (bResult == false)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        //E----------------------------------------------------------------------
                        //F----------------------------------------------------------------------

                        sSQL = $@"SELECT E.EMP_NO,Y.SPOUSEINCOMEINDICATOR, 
 (SELECT F.NAME  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_NAME,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CODE = (SELECT F.CITIZENSHIP  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND')) AND CATEGORY = 'NAT')NATIONAL_CODE,
 (SELECT F.IC_PASSPORT_NUM  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_NEW_IC,
 (SELECT CONVERT(VARCHAR,F.MARRIED_DATE,103)  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_MARRIED_DATE,
 (SELECT F.EMPLOYER_NAME  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))EMPLOYER_NAME,
 (SELECT F.EMPLOYER  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SP_EMPER_ADDRESS,
 (SELECT F.ADDRESS  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))ADDRESS,
 (SELECT CONVERT(VARCHAR,F.BIRTH_DATE,103)  FROM FAMILY F WHERE F.EMP_CODE = E.EMP_NO AND F.RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND'))SPOUSE_DOB
 FROM EMPLOYEE E LEFT JOIN FORMIR21 Y on E.EMP_NO=Y.EMPCODE WHERE E.EMP_NO IN ('{item.sEmployeeList}')";
                        // Section E puts spouse details into dt_IR21_E, taken from FAMILY rows
                        // whose RELATIONSHIP is SPOUSE, WIFE or HUSBAND. Each detail is a scalar
                        // subquery, so an employee with two such rows makes SQL Server reject the
                        // whole statement and this method return false.
                        // CheckSpouseRecordMoreThanOne counts those rows per employee. Spouse
                        // nationality is resolved through CODE category NAT, and birth and
                        // marriage dates use style 103.
                        bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_E");
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            //F----------------------------------------------------------------------
                            //G----------------------------------------------------------------------
                            Dictionary<string, object> param;
                            // The child query is a stored procedure. Its single EMP_NO parameter
                            // takes item.sEmpAll_SP, a separate property from the quoted
                            // sEmployeeList used by the inline SQL.
                            param = new Dictionary<string, object>();
                            param.Add("EMP_NO", item.sEmpAll_SP);
                            // SP_GetEmp_Childs results land in dt_IR21_Child under the same
                            // dataset.
                            bResult = DbConn.ExecuteStoredProcedure("SP_GetEmp_Childs", "dt_IR21_Child", param);
                            if (bResult == false)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            else
                            {
                                // Set when the year after iLastYear carries the IR8APARA flag
                                // BONUS_PAID_1999 = 'T'. It decides which months feed the BONUSP%
                                // additions in the BONUS and BONUS_L columns.
                                bool HasBonus = false;
                                string sFromFundPeriod = "";
                                string sToFundPeriod = "";
                                // Periods are yyyymm strings. With iLastYear 2022 these start as
                                // 202303 and 202312, the window used for current-year BONUSP%
                                // amounts when the flag is set.
                                string sFPeriod = ((item.iLastYear + 1).ToString() + "03");
                                string sTPeriod = ((item.iLastYear + 1).ToString() + "12");


                                // Reads flag rows for iLastYear and the following year into
                                // dt_ir8aParam. Only the following year's row is consulted below.
                                sSQL = "SELECT BONUS_PAID_1999,YEAR from IR8APARA WHERE YEAR IN ( " + item.iLastYear + "," + (item.iLastYear + 1) + ")";
                                bResult = DbConn.OpenTable(sSQL, true, "dt_ir8aParam");
                                // Fetched before bResult is checked, so after a failed read the
                                // table can be absent. The null test below then skips the flag
                                // logic, and the failure itself is reported a few lines further
                                // down.
                                DataTable dt_ir8aParam = DbConn.dbDataSet.Tables["dt_ir8aParam"];
                                if (dt_ir8aParam != null && dt_ir8aParam.Rows.Count > 0)
                                {
                                    // For iLastYear 2022 the filter is YEAR='2023'. The first
                                    // matching row decides, and spaces around the T value are
                                    // trimmed before comparing.
                                    DataRow[] drs = dt_ir8aParam.Select("YEAR='" + (item.iLastYear + 1).ToString() + "'");
                                    if (drs != null && drs.Length > 0)
                                    {
                                        if (drs[0]["BONUS_PAID_1999"].ToString().Trim() == "T")
                                        {
                                            // Flag set: last-year BONUSP% amounts come from
                                            // January and February of the following year, e.g.
                                            // 202301 to 202302 for iLastYear 2022, while
                                            // current-year BONUSP% keeps 202303 to 202312.
                                            sFromFundPeriod = ((item.iLastYear + 1).ToString() + "01");
                                            sToFundPeriod = ((item.iLastYear + 1).ToString() + "02");
                                            HasBonus = true;
                                        }
                                    }
                                }

                                if (HasBonus == false)
                                {
                                    // Flag not set, or no row found: last-year BONUSP% amounts
                                    // come from the whole of iLastYear, 202201 to 202212.
                                    // Current-year BONUSP% widens to the whole following year,
                                    // 202301 to 202312.
                                    sFromFundPeriod = (item.iLastYear.ToString() + "01");
                                    sToFundPeriod = (item.iLastYear.ToString() + "12");

                                    sFPeriod = ((item.iLastYear + 1).ToString() + "01");
                                    sTPeriod = ((item.iLastYear + 1).ToString() + "12");
                                }

                                // Tests the IR8APARA read from above. Its failure is reported only
                                // here, after the period choice was made from whatever table was
                                // present.
                                if (bResult == false)
                                {
                                    sErrMsg = DbConn.ErrMsg;
                                    return bResult;
                                }
                                else
                                {
                                    // Forces floor rounding for all income columns whatever the
                                    // caller set, and writes it back into item. A later
                                    // GetAppendixParameter call with the same item therefore also
                                    // floors its benefit totals.
                                    item.bIsRound = true;

                                    //H----------------------------------------------------------------------
                                    string sRoundIndicator = "";
                                    // Fund totals from getSQL are wrapped in CEILING only when
                                    // item.bIsFundRound is set. Otherwise the empty name leaves
                                    // plain parentheses, e.g. (SUM(FUND1)). For a total of 9.25,
                                    // CEILING gives 10.
                                    string sRoundIndicatorFUND = "";
                                    if (item.bIsRound)
                                    {
                                        // Every income sum is wrapped as FLOOR(...), so 1234.56
                                        // becomes 1234. Because bIsRound was set just above, this
                                        // branch always runs in this method.
                                        sRoundIndicator = "FLOOR";
                                    }
                                    if (item.bIsFundRound)
                                    {
                                        sRoundIndicatorFUND = "CEILING";
                                    }
                                    // LIKE pattern that matches every paycode beginning with
                                    // BONUSP, e.g. BONUSP1 or BONUSP13. Its sums are added on top
                                    // of the configured bonus paycodes in BONUS and BONUS_L.
                                    string cBONUS_1_13 = "BONUSP%";
                                    // Builds dt_IR21_INCOME, one row per listed employee ordered
                                    // by EMP_NO. Most money columns repeat one pattern. Each sums
                                    // AMT_EE as DECIMAL(18,6) over P_HTRX rows for the employee in
                                    // a period range, skips trial runs (TRIAL_RUN 'T'), and is
                                    // limited to fixed TRANSTYPE and PAYCODE lists. The result is
                                    // then ISNULL'd to 0 and floored. Current columns use
                                    // sFromPeriod to sToPeriod with the plain paycode lists. The
                                    // _L columns use sFromLastPeriod to sToLastPeriod with the LY_
                                    // lists. DoSumDecryptBasePage supplies each summed expression.
                                    sSQL =
                                        $@"SELECT EMP_NO,EMP_NAME,NEW_IC,
 'HIRED_DATE' = CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='{item.sYear}' THEN HIRED_DATE ELSE '01/01/{item.sYear}' END,
 'TERMINATION_DATE' = CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))='{item.sYear}' THEN TERMINATION_DATE ELSE NULL END,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)GROSSWAGE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW','RESTDAY')
 AND P.PAYCODE IN ('{item.sPayCodeGrossWage}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE,
 (CONVERT(DECIMAL(18,2),({sRoundIndicator}(ISNULL(CONVERT(DECIMAL,(SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)BONUS
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeBonus}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0),0)))) + 
 CONVERT(DECIMAL(18,2),({sRoundIndicator}(ISNULL(CONVERT(DECIMAL,(SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{sFPeriod}' AND '{sTPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE LIKE '{cBONUS_1_13}'
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0),0)))))BONUS,
 'DIRECTORFEE' = CASE WHEN ISNULL((SELECT SUM(CONVERT(DECIMAL(18,6),{Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt)})) DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND EMPCODE =EMPLOYEE.EMP_NO AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),0) = 0 THEN
 ISNULL((SELECT {sRoundIndicator}(ISNULL(SUM({DoSumDecryptBasePage("P.AMT_EE")}),0)) DIRECTORFEE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeDirectorFees}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)
 ELSE {sRoundIndicator}(ISNULL((SELECT SUM(CONVERT(DECIMAL(18,6),{Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt)})) DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),0)) END,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)COMMISSIONAMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeGrossCommision}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)ALLWOANCE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('{item.sPayCodeTransPort}','{item.sPayCOdeEntertainment}','{item.sPayCodeOther}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ALLWOANCE,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)EX_GRATIA_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeExGratia}','{item.sPayCodeGratuity}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)NOTICEPAY_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeNoticePay}','{item.sPayCodeOtherLumpSum}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)COMPENSATION_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeCompensation}','{item.sPayCodePension}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)BENEFIT_IN_KIND
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeBenefitInKind}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND,
 'PROFIT' = (SELECT SUM(GROSS_SOG)PROFIT FROM APPD2X WHERE EMP_NO = EMPLOYEE.EMP_NO AND [YEAR]='{item.sYear}' AND 
 (SHARE_TYPE <> '' OR SHARE_TYPE IS NOT NULL)),
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)GROSSWAGE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW','RESTDAY')
 AND P.PAYCODE IN ('{item.LY_sPayCodeGrossWage}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))GROSSWAGE_L,
 'HIRED_DATE_L' = CASE WHEN (
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)GROSSWAGE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeGrossWage}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))=0 THEN ''
 ELSE '01/01/{item.iLastYear}' END,
 'TERMINATION_DATE_L' = CASE WHEN (
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)GROSSWAGE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('WAGES','SHIFT','OVERTIME','ALLOW')
 AND P.PAYCODE IN ('{item.sPayCodeGrossWage}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)))=0 THEN ''
 ELSE '31/12/{item.iLastYear}' END,
 (CONVERT(DECIMAL(18,2),({sRoundIndicator}(ISNULL(CONVERT(DECIMAL,(SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)BONUS
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.LY_sPayCodeBonus}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0),0)))) + 
 CONVERT(DECIMAL(18,2),({sRoundIndicator}(ISNULL(CONVERT(DECIMAL,(SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)BONUS
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{sFromFundPeriod}' AND '{sToFundPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE LIKE '{cBONUS_1_13}'
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0),0)))))BONUS_L,
 'DIRECTORFEE_L' = CASE WHEN ISNULL((SELECT SUM(CONVERT(DECIMAL(18,6),{Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt)})) DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND EMPCODE =EMPLOYEE.EMP_NO AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),0) = 0 THEN
 ISNULL((SELECT {sRoundIndicator}(ISNULL(SUM({DoSumDecryptBasePage("P.AMT_EE")}),0)) DIRECTORFEE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.LY_sPayCodeDirectorFees}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0)
 ELSE {sRoundIndicator}(ISNULL((SELECT SUM({Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt)}) DIRECTOR_FEE FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),0)) END,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)COMMISSIONAMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.LY_sPayCodeGrossCommision}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMMISSIONAMT_L,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)ALLWOANCE
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW','SHIFT','RESTDAY','OVERTIME')
 AND P.PAYCODE IN ('{item.LY_sPayCodeTransPort}','{item.LY_sPayCOdeEntertainment}','{item.LY_sPayCodeOther}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))ALLWOANCE_L,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)EX_GRATIA_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.LY_sPayCodeExGratia}','{item.LY_sPayCodeGratuity}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))EX_GRATIA_AMT_L,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)NOTICEPAY_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.LY_sPayCodeNoticePay}','{item.LY_sPayCodeOtherLumpSum}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))NOTICEPAY_AMT_L,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)COMPENSATION_AMT
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.LY_sPayCodeCompensation}','{item.LY_sPayCodePension}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))COMPENSATION_AMT_L,
 {sRoundIndicator}(ISNULL((SELECT ISNULL(SUM(CONVERT(DECIMAL(18,6),{DoSumDecryptBasePage("P.AMT_EE")})),0)BENEFIT_IN_KIND
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('{item.LY_sPayCodeBenefitInKind}')
 AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BENEFIT_IN_KIND_LY,
 'PROFIT_LY' = (SELECT SUM(GROSS_SOG)PROFIT FROM APPD8B WHERE EMP_NO = EMPLOYEE.EMP_NO AND [YEAR]='{item.iLastYear}' AND 
 (SHARE_TYPE <> '' OR SHARE_TYPE IS NOT NULL)),
 (SELECT CONVERT(VARCHAR,OVERSEA_FROM,103)OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND  BATCH_IND = '{item.sBatchIndicator}')OVERSEA_FROM,
 (SELECT CONVERT(VARCHAR,OVERSEA_FROM,103)OVERSEA_FROM FROM IRDX8A WHERE [YEAR]='{item.iLastYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'   AND BATCH_IND = '{item.sBatchIndicator}')OVERSEA_FROM_L,
 (SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}')FUND_DESC,
 (SELECT DATEPAYMENT FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}')DATEPAYMENT,
 {sRoundIndicator}(ISNULL((SELECT SUM(ACCRUED_2)ACCRUED_2 FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}'),0))ACCRUED_2,
 (SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O')DETAIL_SHARE,
 {sRoundIndicator}(ISNULL((SELECT SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}'),0))FUND_PAID_EMPLOYER,
 (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}')ID_NOS,
 (SELECT GRATUITY_REMARK FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')GRATUITY_REMARK,
  'S45' = CASE WHEN (ISNULL((SELECT S45 FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),''))='' THEN 'N' ELSE 
 (SELECT S45 FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND='O') END,
 (SELECT CONVERT(VARCHAR,OVERSEA_TO,103) FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}')OVERSEA_TO,
 (SELECT CONVERT(VARCHAR,OVERSEA_TO,103) FROM IRDX8A WHERE [YEAR]='{item.iLastYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}')OVERSEA_TO_L,
 {sRoundIndicator}(ISNULL((SELECT SUM(VALUE_OF_FURNITURE)VALUE_OF_FURNITURE FROM IRDX8A WHERE [YEAR]='{item.sYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}'),0))OTHER_CPFER,
 {sRoundIndicator}(ISNULL((SELECT SUM(TOTAL_OF_FURNITURE)TOTAL_OF_FURNITURE FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND EMPCODE =  EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}'),0)) OTHER_CPFEE,
 (SELECT FUND_DESC FROM IRDX8A WHERE [YEAR]='{item.iLastYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}')FUND_DESC_L,
 {sRoundIndicator}(ISNULL((SELECT SUM(ACCRUED_2)ACCRUED_2 FROM IRDX8A WHERE [YEAR]='{item.iLastYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}'),0))ACCRUED_2_L,
 (SELECT DETAIL_SHARE FROM IRDX8A WHERE [YEAR]='{item.iLastYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}')DETAIL_SHARE,
 {sRoundIndicator}(ISNULL((SELECT SUM(FUND_PAID_EMPLOYER)FUND_PAID_EMPLOYER FROM IRDX8A WHERE [YEAR]='{item.iLastYear}'AND EMPCODE = EMPLOYEE.EMP_NO AND REC_ID='O' AND BATCH_IND = '{item.sBatchIndicator}'),0))FUND_PAID_EMPLOYER_L
 FROM EMPLOYEE
 WHERE EMP_NO IN ('{item.sEmployeeList}') ORDER BY EMP_NO";
                                    // In multi-currency mode, every occurrence of the text
                                    // P.AMT_EE in the finished statement is switched to
                                    // P.CV_AMT_EE, including any inside DoSumDecryptBasePage
                                    // output. All payroll sums then read that column. The
                                    // replacement is purely textual and runs after the whole
                                    // statement is built.
                                    if (PayrollSession.sMultiCurrency == "MULTI")
                                    {
                                        sSQL = sSQL.Replace("P.AMT_EE", "P.CV_AMT_EE");
                                    }

                                    // BONUS adds two floored parts: the configured bonus paycodes
                                    // in the current range, plus the BONUSP% paycodes in sFPeriod
                                    // to sTPeriod. CONVERT(DECIMAL, …) has scale 0, so each part
                                    // becomes a whole number first; 1234.56 becomes 1235.
                                    // DIRECTORFEE uses the IRDX8A DIRECTOR_FEE total for the year
                                    // and batch when it is non-zero, and the payroll director-fee
                                    // paycodes otherwise. An IRDX8A total of 0 with payroll
                                    // 5000.70 gives 5000.
                                    bResult = DbConn.OpenTable(sSQL, true, "dt_IR21_INCOME");
                                    if (bResult == false)
                                    {
                                        sErrMsg = DbConn.ErrMsg;
                                        return bResult;
                                    }

                                    // HIRED_DATE is the real hire date inside item.sYear, else 1
                                    // January of that year. HIRED_DATE_L and TERMINATION_DATE_L
                                    // are '' when last-year gross (current gross paycodes, without
                                    // RESTDAY) is 0, else 01/01 and 31/12 of iLastYear. PROFIT and
                                    // PROFIT_LY sum GROSS_SOG from APPD2X and APPD8B. IRDX8A
                                    // fields come from the REC_ID 'O' row for the batch. S45 is
                                    // 'N' when blank, and S45's value and the first DETAIL_SHARE
                                    // read batch 'O' whatever sBatchIndicator holds.
                                    DataTable dt_IR21_INCOME = DbConn.dbDataSet.Tables["dt_IR21_INCOME"];

                                    // Floors every PROFIT value after the read, so 2500.80 becomes
                                    // 2500. DBNull values are left untouched.
                                    foreach (DataRow rw in dt_IR21_INCOME.Rows)
                                    {
                                        if (rw["PROFIT"] != System.DBNull.Value && rw["PROFIT"] != null && rw["PROFIT"] != "")
                                            rw["PROFIT"] = Math.Floor(Convert.ToDecimal(rw["PROFIT"]));
                                    }
                                    if (dt_IR21_INCOME != null && dt_IR21_INCOME.Rows.Count > 0)
                                    {
                                        for (int k = 0; k < dt_IR21_INCOME.Rows.Count; k++)
                                        {
                                            // Moves a negative allowance total into gross wage.
                                            // With GROSSWAGE 1000 and ALLWOANCE -50, the
                                            // expression gives 1000 - (-50 × -1) = 950, and
                                            // ALLWOANCE becomes 0. Convert.ToDecimal can read both
                                            // columns because the query ISNULLs them to 0.
                                            if (Convert.ToDecimal(dt_IR21_INCOME.Rows[k]["ALLWOANCE"]) < 0)
                                            {
                                                dt_IR21_INCOME.Rows[k]["GROSSWAGE"] = Convert.ToDecimal(dt_IR21_INCOME.Rows[k]["GROSSWAGE"]) - Convert.ToDecimal(dt_IR21_INCOME.Rows[k]["ALLWOANCE"]) * -1;
                                                dt_IR21_INCOME.Rows[k]["ALLWOANCE"] = 0;
                                            }

                                            // Applies the same adjustment to the last-year pair,
                                            // so a negative ALLWOANCE_L is taken out of
                                            // GROSSWAGE_L and then cleared to 0.
                                            if (Convert.ToDecimal(dt_IR21_INCOME.Rows[k]["ALLWOANCE_L"]) < 0)
                                            {
                                                dt_IR21_INCOME.Rows[k]["GROSSWAGE_L"] = Convert.ToDecimal(dt_IR21_INCOME.Rows[k]["GROSSWAGE_L"]) - Convert.ToDecimal(dt_IR21_INCOME.Rows[k]["ALLWOANCE_L"]) * -1;
                                                dt_IR21_INCOME.Rows[k]["ALLWOANCE_L"] = 0;
                                            }
                                        }
                                    }

                                    DataTable dtCPF = new DataTable();
                                    DataTable dtCPF_L = null;
                                    DataRow[] drCPF_L = null;
                                    // PayrollIRAdapter supplies the GenerateIRAS figures and the
                                    // IR8A parameters. Any exception from it, or from the table
                                    // edits inside this try block, is caught below and turned into
                                    // a false return with the exception text in ErrMsg.
                                    PayrollIRAdapter adapter = new PayrollIRAdapter();
                                    try
                                    {
                                        // Runs GenerateIRAS for item.sYear over the listed
                                        // employees, with the item's country, cycle and RCB
                                        // number; the constant arguments are passed as they stand.
                                        // The result is renamed dtCPF_CPF and added to DbConn's
                                        // dataset so the report can find it by name. A dataset
                                        // that already holds that name makes Tables.Add throw
                                        // DuplicateNameException, which the catch below reports.
                                        dtCPF = adapter.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, "", item.sYear, "", item.sCycle, true, item.sRCBNo, "", "O", false, false);
                                        dtCPF.TableName = "dtCPF_CPF";
                                        DbConn.dbDataSet.Tables.Add(dtCPF);
                                        // Adds four double columns to the GenerateIRAS table:
                                        // VOLEMPER_L, VALUE_IN_KIND, CPFEE_L and CPFEE_C. The
                                        // loops below write VOLEMPER_L, CPFEE_L and CPFEE_C.
                                        // VALUE_IN_KIND is left DBNull by this method.
                                        DataColumn cCPFEE = new DataColumn("VOLEMPER_L", typeof(double));
                                        DataColumn cFURNITURE = new DataColumn("VALUE_IN_KIND", typeof(double));
                                        DataColumn cCPFEE_L = new DataColumn("CPFEE_L", typeof(double));
                                        DataColumn cCPFEE_C = new DataColumn("CPFEE_C", typeof(double));
                                        dtCPF.Columns.Add(cCPFEE);
                                        dtCPF.Columns.Add(cFURNITURE);
                                        dtCPF.Columns.Add(cCPFEE_L);
                                        dtCPF.Columns.Add(cCPFEE_C);

                                        //============================================
                                        // IR8A %BONUS PARAMETER HANDLING
                                        //============================================
                                        if (adapter.DB.dbConn == null)
                                        {
                                            // When the adapter has no connection of its own, it
                                            // borrows DbConn's connection and transaction.
                                            // GetIR8APARA then reads through the same session and
                                            // sees rows written earlier in that transaction.
                                            adapter.DB.dbConn = DbConn.dbConn;
                                            adapter.DB.dbTrans = DbConn.dbTrans;
                                        }
                                        // The first argument tells GetIR8APARA whether a
                                        // transaction is active. It is derived from DbConn.dbTrans
                                        // rather than from bWithTrans. Parameters are requested
                                        // for iLastYear and the item's RCB number.
                                        DataTable dt_ir8aParametes = adapter.GetIR8APARA(DbConn.dbTrans != null ? true : false, item.iLastYear, item.sRCBNo);
                                        foreach (DataRow dr in dtCPF.Rows)
                                        {
                                            dr["VOLEMPER_L"] = 0;
                                            dr["CPFEE_L"] = 0;
                                            dr["CPFEE_C"] = Convert.ToDouble(dr["CPFEE"]);
                                        }
                                        // Last-year figures are computed only when IR8A parameters
                                        // for iLastYear exist. Otherwise VOLEMPER_L and CPFEE_L
                                        // keep the 0 set above.
                                        if (dt_ir8aParametes != null && dt_ir8aParametes.Rows.Count > 0)
                                        {
                                            dtCPF_L = new DataTable();
                                            // Makes the same GenerateIRAS call for iLastYear and
                                            // stores it as dtCPF_CPF_L. The empty table created on
                                            // the previous line is simply replaced by this result.
                                            dtCPF_L = adapter.GenerateIRAS(true, item.sCountryName, item.sEmployeeList, "", (item.iLastYear).ToString(), "", item.sCycle, true, item.sRCBNo, "", "O", false, false);
                                            dtCPF_L.TableName = "dtCPF_CPF_L";
                                            DbConn.dbDataSet.Tables.Add(dtCPF_L);
                                            foreach (DataRow dr in dtCPF.Rows)
                                            {
                                                dr["VOLEMPER_L"] = 0;
                                                dr["CPFEE_L"] = 0;
                                                // Matches last-year rows by EMP_NO. The first match
                                                // supplies VOLEMPER_L and CPFEE_L, and employees
                                                // with no last-year row keep the 0 just assigned.
                                                drCPF_L = dtCPF_L.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                                if (drCPF_L.Length > 0)
                                                {
                                                    dr["VOLEMPER_L"] = drCPF_L[0]["VOLEMPER"];
                                                    dr["CPFEE_L"] = Convert.ToDouble(drCPF_L[0]["CPFEE"]);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // The full exception text, including the stack trace,
                                        // becomes ErrMsg. bResult is left as it was on this path,
                                        // so the returned false is the only failure signal apart
                                        // from ErrMsg.
                                        sErrMsg = ex.ToString();
                                        return false;
                                    }
                                    //F----------------------------------------------------------------------
                                    //G----------------------------------------------------------------------
                                    //H----------------------------------------------------------------------
                                    param = new Dictionary<string, object>();
                                    // The five paycodes whose amounts feed the fund columns.
                                    // getSQL splices this string directly after P_HTRX.PAYCODE, so
                                    // it must be a complete SQL condition that starts with IN.
                                    string paycode = "IN ('MOSQ','CDAC','SINDA','EUCF','COMC')";
                                    // Both donor lists stay empty, so getSQL's NOT IN ('')
                                    // excludes only employees whose EMP_NO is an empty string.
                                    string s2DonorEmpNoSP = string.Empty;
                                    string s2DonorEmpNo = string.Empty;
                                    param = new Dictionary<string, object>();
                                    // getSQL reads only the YEAR entry of this dictionary when
                                    // building its text. That value becomes the four-digit prefix
                                    // of each month period, e.g. 2023 gives 202301 through 202312.
                                    param.Add("EMPALL", item.sEmpAll_SP);
                                    param.Add("EMPNOT", s2DonorEmpNo);
                                    param.Add("YEAR", item.sYear);
                                    param.Add("@ROUND", item.bIsFundRound);
                                    paycode = "IN ('MOSQ','CDAC','SINDA','EUCF','COMC')";
                                    // Builds the twelve-month fund batch for item.sYear, passing
                                    // the CEILING choice and the paycode condition. Running it
                                    // yields one row per listed employee with FUND1 and FUND2
                                    // totals, read into dt_Deduct.
                                    sSQL = getSQL(item, s2DonorEmpNo, param, s2DonorEmpNoSP, sRoundIndicatorFUND, paycode);
                                    bResult = DbConn.OpenTable(sSQL, true, "dt_Deduct");
                                    if (bResult == false)
                                    {
                                        sErrMsg = DbConn.ErrMsg;
                                        return bResult;
                                    }
                                    else
                                    {
                                        // dt_Deduct arrives with EMP_NO, FUND1 and FUND2. Merging
                                        // an empty table with the wider schema adds FUND, FUND1_L
                                        // and FUND2_L, because DataTable.Merge adds missing
                                        // columns by default. Existing rows hold DBNull in the new
                                        // columns until filled.
                                        DataTable dtD = DbConn.dbDataSet.Tables["dt_Deduct"];
                                        DataTable rtdtD = new DataTable();
                                        DataColumn RTEMP_NO = new DataColumn("EMP_NO", typeof(System.String));
                                        DataColumn RTFUND = new DataColumn("FUND", typeof(System.String));
                                        DataColumn RTFUND1 = new DataColumn("FUND1", typeof(System.Decimal));
                                        DataColumn RTFUND2 = new DataColumn("FUND2", typeof(System.Decimal));
                                        DataColumn RTFUND1_L = new DataColumn("FUND1_L", typeof(System.Decimal));
                                        DataColumn RTFUND2_L = new DataColumn("FUND2_L", typeof(System.Decimal));
                                        rtdtD.Columns.Add(RTEMP_NO);
                                        rtdtD.Columns.Add(RTFUND);
                                        rtdtD.Columns.Add(RTFUND1);
                                        rtdtD.Columns.Add(RTFUND2);
                                        rtdtD.Columns.Add(RTFUND1_L);
                                        rtdtD.Columns.Add(RTFUND2_L);
                                        dtD.Merge(rtdtD);

                                        // A fresh dictionary carries iLastYear, so the second
                                        // getSQL call builds the same batch for the previous
                                        // year's twelve months.
                                        param = new Dictionary<string, object>();
                                        param.Add("EMPALL", item.sEmpAll_SP);
                                        param.Add("EMPNOT", s2DonorEmpNo);
                                        param.Add("YEAR", item.iLastYear);
                                        param.Add("@ROUND", item.bIsFundRound);
                                        paycode = "IN ('MOSQ','CDAC','SINDA','EUCF','COMC')";

                                        sSQL = getSQL(item, s2DonorEmpNo, param, s2DonorEmpNoSP, sRoundIndicatorFUND, paycode);
                                        // The last-year fund totals go into dt_Deduct_L, with the
                                        // same row-per-employee shape as the current table.
                                        bResult = DbConn.OpenTable(sSQL, true, "dt_Deduct_L");
                                        if (bResult == false)
                                        {
                                            sErrMsg = DbConn.ErrMsg;
                                            return bResult;
                                        }
                                        else
                                        {
                                            DataTable dtD_L = DbConn.dbDataSet.Tables["dt_Deduct_L"];
                                            DataTable rtdtD_L = new DataTable();
                                            DataColumn rtEMP_NO = new DataColumn("EMP_NO", typeof(System.String));
                                            DataColumn rtFUND = new DataColumn("FUND", typeof(System.String));
                                            DataColumn rtFUND1 = new DataColumn("FUND1", typeof(System.Decimal));
                                            DataColumn rtFUND2 = new DataColumn("FUND2", typeof(System.Decimal));
                                            rtdtD_L.Columns.Add(rtEMP_NO);
                                            rtdtD_L.Columns.Add(rtFUND);
                                            rtdtD_L.Columns.Add(rtFUND1);
                                            rtdtD_L.Columns.Add(rtFUND2);
                                            // The merge adds only the FUND column to dt_Deduct_L.
                                            // The three others already exist from the query.
                                            dtD_L.Merge(rtdtD_L);

                                            DataRow[] drD_L;
                                            // Copies each employee's last-year FUND1 and FUND2
                                            // into FUND1_L and FUND2_L of the current row. getSQL
                                            // starts from EMPLOYEE filtered by the same list, so
                                            // both tables carry every listed employee that exists,
                                            // and each current row normally finds its match.
                                            for (int k = 0; k < dtD.Rows.Count; k++)
                                            {

                                                drD_L = dtD_L.Select("EMP_NO='" + dtD.Rows[k]["EMP_NO"].ToString() + "'");
                                                if (drD_L.Length > 0)
                                                {
                                                    dtD.Rows[k]["FUND1_L"] = drD_L[0]["FUND1"];
                                                    dtD.Rows[k]["FUND2_L"] = drD_L[0]["FUND2"];

                                                }


                                            }

                                            //ADD TO VALUE IN KIND
                                            DataTable dtValueInKind = new DataTable();
                                            DataTable dtValueInKindDonor = new DataTable();
                                            // AG is one employee's total over the IRDX8A REC_ID
                                            // 'O' and 'P' rows for item.sYear and the batch. It
                                            // adds the benefit columns, counts hotel as
                                            // HOTEL_ACCOMMODATION minus HOTEL_AMT, and subtracts
                                            // VALUE_OF_FURNITURE1. Missing values count as 0, so
                                            // RESIDENCE_VALUE 1200, TEL 300 and furniture 100 give
                                            // AG 1400. A value of 100000000 or more does not fit
                                            // decimal(10,2) and fails the read.
                                            sSQL = $@"SELECT EMP_NO,
 SUM(ISNULL(convert(decimal(10, 2), RESIDENCE_VALUE), 0)) +
 SUM(ISNULL(convert(decimal(10, 2),PUBLICUTILITIES),0))+
 SUM(ISNULL(convert(decimal(10, 2),TEL),0))+
 SUM(ISNULL(convert(decimal(10, 2),PAGER),0))+
 SUM(ISNULL(convert(decimal(10, 2),SUITCASE),0))+
 SUM(ISNULL(convert(decimal(10, 2),GOLFBAG),0))+
 SUM(ISNULL(convert(decimal(10, 2),CAMERA),0))+
 SUM(ISNULL(convert(decimal(10, 2),SERVANT),0))+
 SUM(ISNULL(convert(decimal(10, 2),DRIVER),0))+
 SUM(ISNULL(convert(decimal(10, 2),UPKEEP),0))+
 SUM(ISNULL(convert(decimal(10, 2),HOTEL_ACCOMMODATION),0)-ISNULL(convert(decimal(10, 2),HOTEL_AMT),0))+
 SUM(ISNULL(convert(decimal(10, 2),COST_OF_HOME),0))+
 SUM(ISNULL(convert(decimal(10, 2),INTEREST_PAYMENT),0))+
 SUM(ISNULL(convert(decimal(10, 2), LIFE_INSURANCE),0))+
 SUM(ISNULL(convert(decimal(10, 2),FREE_HOLIDAY),0))+
 SUM(ISNULL(convert(decimal(10, 2),EDUCATIOANL_EXPENSE),0))+
 SUM(ISNULL(convert(decimal(10, 2),NON_MONETORY_AWARD),0))+
 SUM(ISNULL(convert(decimal(10, 2),CLUD_FEE),0))+
 SUM(ISNULL(convert(decimal(10, 2),ASSET_GAIN),0))+
 SUM(ISNULL(convert(decimal(10, 2),VEHICLE_COST),0))+
 SUM(ISNULL(convert(decimal(10, 2),CAR_BENEFIT1),0))+
 SUM(ISNULL(convert(decimal(10, 2),OTHER_BENEFIT1),0))-
 SUM(ISNULL(convert(decimal(10, 2),VALUE_OF_FURNITURE1),0))
 AS AG
 FROM IRDX8A LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=IRDX8A.EMPCODE WHERE REC_ID IN ('O','P')AND YEAR='{item.sYear}'  AND BATCH_IND = '{item.sBatchIndicator}' 
 AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('{item.sEmployeeList}')
 GROUP BY EMP_NO";

                                            // Stores the current-year totals as dt_ValueInKind.
                                            // Employees with no IRDX8A row for the year and batch
                                            // get no row here.
                                            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind");
                                            if (!bResult)
                                            {
                                                sErrMsg = DbConn.ErrMsg;
                                                return bResult;
                                            }

                                            // Builds the same value-in-kind total for iLastYear,
                                            // with the same O and P rows and furniture
                                            // subtraction, for dt_ValueInKind_LY.
                                            sSQL = $@"SELECT EMP_NO,
 SUM(ISNULL(convert(decimal(10, 2), RESIDENCE_VALUE), 0)) +
 SUM(ISNULL(convert(decimal(10, 2),PUBLICUTILITIES),0))+
 SUM(ISNULL(convert(decimal(10, 2),TEL),0))+
 SUM(ISNULL(convert(decimal(10, 2),PAGER),0))+
 SUM(ISNULL(convert(decimal(10, 2),SUITCASE),0))+
 SUM(ISNULL(convert(decimal(10, 2),GOLFBAG),0))+
 SUM(ISNULL(convert(decimal(10, 2),CAMERA),0))+
 SUM(ISNULL(convert(decimal(10, 2),SERVANT),0))+
 SUM(ISNULL(convert(decimal(10, 2),DRIVER),0))+
 SUM(ISNULL(convert(decimal(10, 2),UPKEEP),0))+
 SUM(ISNULL(convert(decimal(10, 2),HOTEL_ACCOMMODATION),0)-ISNULL(convert(decimal(10, 2),HOTEL_AMT),0))+
 SUM(ISNULL(convert(decimal(10, 2),COST_OF_HOME),0))+
 SUM(ISNULL(convert(decimal(10, 2),INTEREST_PAYMENT),0))+
 SUM(ISNULL(convert(decimal(10, 2), LIFE_INSURANCE),0))+
 SUM(ISNULL(convert(decimal(10, 2),FREE_HOLIDAY),0))+
 SUM(ISNULL(convert(decimal(10, 2),EDUCATIOANL_EXPENSE),0))+
 SUM(ISNULL(convert(decimal(10, 2),NON_MONETORY_AWARD),0))+
 SUM(ISNULL(convert(decimal(10, 2),CLUD_FEE),0))+
 SUM(ISNULL(convert(decimal(10, 2),ASSET_GAIN),0))+
 SUM(ISNULL(convert(decimal(10, 2),VEHICLE_COST),0))+
 SUM(ISNULL(convert(decimal(10, 2),CAR_BENEFIT1),0))+
 SUM(ISNULL(convert(decimal(10, 2),OTHER_BENEFIT1),0))-
 SUM(ISNULL(convert(decimal(10, 2),VALUE_OF_FURNITURE1),0))
 AS AG
 FROM IRDX8A LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=IRDX8A.EMPCODE WHERE REC_ID IN ('O','P')AND YEAR='{item.iLastYear}'  AND BATCH_IND = '{item.sBatchIndicator}'
 AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('{item.sEmployeeList}')
 GROUP BY EMP_NO";
                                            bResult = DbConn.OpenTable(sSQL, true, "dt_ValueInKind_LY");
                                            if (!bResult)
                                            {
                                                sErrMsg = DbConn.ErrMsg;
                                                return bResult;
                                            }

                                            dtValueInKind = DbConn.dbDataSet.Tables["dt_ValueInKind"];
                                            // dtValueInKindDonor holds the last-year totals read
                                            // just above.
                                            dtValueInKindDonor = DbConn.dbDataSet.Tables["dt_ValueInKind_LY"];

                                            if (dtValueInKind.Rows.Count > 0)
                                            {
                                                // Adds each AG into BENEFIT_IN_KIND of the matching
                                                // dt_IR21_INCOME row, e.g. payroll benefit 500 plus
                                                // AG 1400 gives 1900. drVIK[0] relies on that income
                                                // row existing. Both tables are filtered by the same
                                                // sEmployeeList, and the income table starts from
                                                // EMPLOYEE.
                                                foreach (DataRow dr in dtValueInKind.Rows)
                                                {
                                                    DataRow[] drVIK = null;
                                                    drVIK = dt_IR21_INCOME.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                                    drVIK[0]["BENEFIT_IN_KIND"] = Convert.ToDouble(dr["AG"]) + Convert.ToDouble(drVIK[0]["BENEFIT_IN_KIND"]);
                                                }
                                            }

                                            if (dtValueInKindDonor.Rows.Count > 0)
                                            {
                                                // Does the same for last year, adding into
                                                // BENEFIT_IN_KIND_LY, which also comes from the
                                                // income query and is ISNULL'd to 0 there.
                                                foreach (DataRow dr in dtValueInKindDonor.Rows)
                                                {
                                                    DataRow[] drVIK = null;
                                                    drVIK = dt_IR21_INCOME.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                                                    drVIK[0]["BENEFIT_IN_KIND_LY"] = Convert.ToDouble(dr["AG"]) + Convert.ToDouble(drVIK[0]["BENEFIT_IN_KIND_LY"]);
                                                }
                                            }
                                            // Reaching this point means every read succeeded.
                                            // bResult holds the flag from the last-year
                                            // value-in-kind read, which is true.
                                            return bResult;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads appendix tables for item.YEAR and item.LAST_YEAR from an IR21ReportParameter.
        /// item.EMPLOYEE is spliced into IN ( ) without added quotes, so it must already be a
        /// quoted, comma-separated list such as 'A1','A2'. Appendix B rows come from stored
        /// procedures SP_GET_IR8AREC and SP_GET_IR8AREC_TOTAL. The other tables join EMPLOYEE to
        /// that year's IRDX8A rows.
        /// </summary>
        public bool GetAppendixParameter_OLD(ref DbConnect DbConn, bool bWithTrans, IR21ReportParameter item)
        {
            //B----------------------------------------------------------------------
            sCompanyCode = item.COMPANYCODE;
            // The left join matches every IRDX8A row of the year, so an employee with several
            // IRDX8A rows for that year appears once per row in dt_EmpMain.
            sSQL = "SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,I.ADDR1,I.ADDR2,I.ADDR3 FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";
            bResult = DbConn.OpenTable(sSQL, true, "dt_EmpMain");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                //B----------------------------------------------------------------------
                //C--------------------------------------------------------------
                sSQL = @"SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,I.NO_OF_EMP_SHARE,I.AV_RENT_EMPLOYEE,I.AV_RENT_EMPLOYER,I.RESIDENCE_VALUE FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";
                // Stores accommodation fields for the year as dt_Appendix_A. Fields are NULL for
                // employees without an IRDX8A row, since nothing here replaces them.
                bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A");
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    //C--------------------------------------------------------------
                    //E--------------------------------------------------------------

                    sSQL = @"SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,I.NO_OF_EMP_SHARE,I.AV_RENT_EMPLOYEE,I.AV_RENT_EMPLOYER,I.RESIDENCE_VALUE FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";
                    // Runs the same accommodation query for LAST_YEAR, stored as dt_Appendix_A_LY.
                    bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A_LY");
                    if (bResult == false)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        //E--------------------------------------------------------------
                        //F--------------------------------------------------------------
                        Dictionary<string, object> param;
                        param = new Dictionary<string, object>();
                        param.Add("EMPALL", item.EMPLOYEESP);
                        param.Add("YEAR", item.YEAR);
                        param.Add("RECID", "O");
                        // The procedures receive EMPALL from item.EMPLOYEESP, the year, and RECID
                        // 'O'. The totals call that follows reuses this same dictionary.
                        bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC", "dt_Appendix_B", param);
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC_TOTAL", "dt_Appendix_B_Total", param);
                            if (bResult == false)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            else
                            {
                                // A fresh dictionary switches the year to LAST_YEAR for the second
                                // pair of procedure calls.
                                param = new Dictionary<string, object>();
                                param.Add("EMPALL", item.EMPLOYEESP);
                                param.Add("YEAR", item.LAST_YEAR);
                                param.Add("RECID", "O");
                                bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC", "dt_Appendix_B_LY", param);
                                if (bResult == false)
                                {
                                    sErrMsg = DbConn.ErrMsg;
                                    return bResult;
                                }
                                else
                                {
                                    bResult = DbConn.ExecuteStoredProcedure("SP_GET_IR8AREC_TOTAL", "dt_Appendix_B_Total_LY", param);
                                    if (bResult == false)
                                    {
                                        sErrMsg = DbConn.ErrMsg;
                                        return bResult;
                                    }
                                    else
                                    {
                                        //F--------------------------------------------------------------
                                        //G--------------------------------------------------------------

                                        sSQL = @"SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10, ISNULL((I.DRIVER),0) B_11, ISNULL((I.UPKEEP),0) B_12 FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN(" + item.EMPLOYEE + ")";
                                        // B_10 adds seven columns with no per-column ISNULL. A
                                        // NULL in any one makes the sum NULL, which the outer
                                        // ISNULL turns into 0; PUBLICUTILITIES 100 with TEL NULL
                                        // gives B_10 = 0.
                                        bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER");
                                        if (bResult == false)
                                        {
                                            sErrMsg = DbConn.ErrMsg;
                                            return bResult;
                                        }
                                        else
                                        {
                                            sSQL = @"SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10, ISNULL((I.DRIVER),0) B_11, ISNULL((I.UPKEEP),0) B_12 FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN(" + item.EMPLOYEE + ")";
                                            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER_LY");
                                            if (bResult == false)
                                            {
                                                sErrMsg = DbConn.ErrMsg;
                                                return bResult;
                                            }
                                            else
                                            {
                                                //G--------------------------------------------------------------
                                                //J----------------------------------------------------------------------
                                                sSQL = @"SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD,I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD, I.VALUESELF,I.VALUE8TO20YEAROLD,I.VALUE3TO7YEAROLD,I.VALUEL3YEAROLD,I.SecPctBASE_SALARY, I.COST_OF_HOME,I.INTEREST_PAYMENT,I.LIFE_INSURANCE,I.FREE_HOLIDAY, I.EDUCATIOANL_EXPENSE,I.NON_MONETORY_AWARD,I.CLUD_FEE,I.ASSET_GAIN,I.VEHICLE_COST,I.CAR_BENEFIT,I.OTHER_BENEFIT FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";
                                                // Stores the year's benefit detail columns as
                                                // dt_Appendix_C, with values as stored and no NULL
                                                // replacement.
                                                bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C");
                                                if (bResult == false)
                                                {
                                                    sErrMsg = DbConn.ErrMsg;
                                                    return bResult;
                                                }
                                                else
                                                {
                                                    sSQL = @"SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD,I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD, I.VALUESELF,I.VALUE8TO20YEAROLD,I.VALUE3TO7YEAROLD,I.VALUEL3YEAROLD,I.SecPctBASE_SALARY, I.COST_OF_HOME,I.INTEREST_PAYMENT,I.LIFE_INSURANCE,I.FREE_HOLIDAY, I.EDUCATIOANL_EXPENSE,I.NON_MONETORY_AWARD,I.CLUD_FEE,I.ASSET_GAIN,I.VEHICLE_COST,I.CAR_BENEFIT,I.OTHER_BENEFIT FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN (" + item.EMPLOYEE + ")";
                                                    bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C_LY");
                                                    if (bResult == false)
                                                    {
                                                        sErrMsg = DbConn.ErrMsg;
                                                        return bResult;
                                                    }
                                                    else
                                                    {
                                                        //J----------------------------------------------------------------------
                                                        //K----------------------------------------------------------------------

                                                        sSQL = @"SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='O' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";
                                                        // WHERE I.REC_ID='O' is tested after the left join.
                                                        // Employees without a matching IRDX8A row get NULL
                                                        // there, which fails the test, so they drop out of
                                                        // dt_Appendix_D1.
                                                        bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D1");
                                                        if (bResult == false)
                                                        {
                                                            sErrMsg = DbConn.ErrMsg;
                                                            return bResult;
                                                        }
                                                        else
                                                        {
                                                            sSQL = @"SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='O' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";
                                                            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D1_LY");
                                                            if (bResult == false)
                                                            {
                                                                sErrMsg = DbConn.ErrMsg;
                                                                return bResult;
                                                            }
                                                            else
                                                            {
                                                                //K----------------------------------------------------------------------
                                                                //L----------------------------------------------------------------------

                                                                sSQL = @"SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='P' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";
                                                                // Repeats the same filter with REC_ID 'P' for
                                                                // dt_Appendix_D2, so only employees holding a 'P'
                                                                // row for the year appear.
                                                                bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D2");
                                                                if (bResult == false)
                                                                {
                                                                    sErrMsg = DbConn.ErrMsg;
                                                                    return bResult;
                                                                }
                                                                else
                                                                {
                                                                    sSQL = @"SELECT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,I.OCCP_FROM,I.OCCP_TO,I.NO_OF_DAY,I.AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR, I.FURNITURE_VALUE,I.FURNITURE_RENT FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='" + item.LAST_YEAR + "')I ON E.EMP_NO = I.EMPCODE WHERE I.REC_ID='P' AND E.EMP_NO IN (" + item.EMPLOYEE + ")";
                                                                    bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D2_LY");
                                                                    if (bResult == false)
                                                                    {
                                                                        sErrMsg = DbConn.ErrMsg;
                                                                        return bResult;
                                                                    }
                                                                    else
                                                                    {
                                                                        //L----------------------------------------------------------------------
                                                                        return bResult;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Fills dt_EmpMain, dt_Appendix_A and _LY, dt_Appendix_B, dt_Appendix_B_Total,
        /// dt_Appendix_B_OTHER and _LY, dt_Appendix_C and _LY, dt_Appendix_D1, dt_Appendix_D2,
        /// dt_Value_EMPEE, dt_Appendix_D3, dt_Appendix_E and dt_BIF_Payroll and _LY. Before
        /// reading, it may insert IRDX8A rows for employees with payroll or medical benefits. If no
        /// listed employee has an IRDX8A 'O' row, it returns true with sMsg set, so callers must
        /// check sMsg as well as the flag.
        /// </summary>
        public bool GetAppendixParameter(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sMsg)
        {
            // Applies the same default as GetForm21Parameter: an empty batch indicator becomes "O"
            // on the caller's item.
            if (item.sBatchIndicator == "") item.sBatchIndicator = "O";
            sCompanyCode = item.sCompanyCode;
            sMsg = "";
            string sRoundIndicator = "";
            // Receives COUNT(*) from each existence check below. Zero means no IRDX8A header row
            // yet.
            int Ret = 0;
            if (item.bIsRound)
            {
                // FLOOR is applied to the per-BFIELD payroll benefit totals just below when
                // item.bIsRound is set. GetForm21Parameter sets that flag on a shared item.
                sRoundIndicator = "FLOOR";
            }
            DataTable  dtPBenefitInKind = new DataTable();
            // Totals payroll benefit amounts per employee and BFIELD for the company, the period
            // range and the benefit paycodes. ALLOWNCE maps each paycode, for item.sYear, to a
            // BFIELD. An employee with paycodes in two BFIELDs gets two rows.
            sSQL = $@" SELECT P.EMPCODE EMP_NO, ISNULL({sRoundIndicator}(SUM({Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt)})),0)BENEFIT_IN_KIND,A.BFIELD 
 FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('{item.sEmployeeList}') 
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) 
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW') 
 AND P.PAYCODE IN ('{item.sPayCodeBenefitInKind}') 
 AND P.PAYCODE = A.ALLOW_CODE 
 AND P.COMPANY = '{item.sCompanyCode}'
 AND A.[YEAR]='{item.sYear}' GROUP BY EMPCODE,A.BFIELD ORDER BY EMP_NO";

            // Unlike most reads here, FillTable writes into a local table instead of the shared
            // dataset, and it passes the caller's bWithTrans.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtPBenefitInKind);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (dtPBenefitInKind != null && dtPBenefitInKind.Rows.Count > 0)
                {
                    for(int k=0; k<dtPBenefitInKind.Rows.Count; k++)
                    {
                        // The count is re-run for every row, so an employee with several BFIELD
                        // rows is inserted at most once, provided each insert is visible to the
                        // next count on this connection.
                        sSQL = "SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = '" + dtPBenefitInKind.Rows[k]["EMP_NO"].ToString().Trim() + "' AND [YEAR]='" + item.sYear + "' AND REC_ID = 'O'  AND BATCH_IND = '" + item.sBatchIndicator + "'";
                        bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref Ret);
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        // Only a missing header row with a non-zero benefit creates a placeholder.
                        // Later queries keep just employees that have an IRDX8A 'O' row, and this
                        // row lets such employees appear. If the insert fails, it leaves its error
                        // in ErrMsg and the loop moves on.
                        if (Ret == 0)
                        {
                            if (Convert.ToDecimal(dtPBenefitInKind.Rows[k]["BENEFIT_IN_KIND"]) != 0)
                                InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dtPBenefitInKind.Rows[k]["EMP_NO"].ToString().Trim());
                        }
                    }


                }
                //============================================
                // Start Benefit In Kind
                //============================================
                #region Medical 

                CommonAdapter cAdapter = new CommonAdapter();
                // GetMedicalAmount returns its table whether or not the query succeeded, setting
                // ErrMsg on failure, and this code goes on with whatever rows came back.
                DataTable dtAmount = GetMedicalAmount(DbConn, bWithTrans, item);
                // DistinctColumns is given EMP_NO as the key list and AMOUNT as the value list.
                // The loop below reads one EMP_NO and AMOUNT from each resulting row.
                DataTable dtResult = cAdapter.DistinctColumns(dtAmount, new List<string>() { "EMP_NO" }, new List<string>() { "AMOUNT" });
                if(dtResult !=null && dtResult.Rows.Count >0)
                {
                    for (int k = 0; k < dtResult.Rows.Count; k++)
                    {
                        // Medical amounts get the same existence check, so an employee with
                        // employer-paid medical costs but no IRDX8A row also gets a placeholder
                        // when the amount is non-zero.
                        sSQL = "SELECT COUNT(*) FROM IRDX8A WHERE EMPCODE = '" + dtResult.Rows[k]["EMP_NO"].ToString().Trim() + "' AND [YEAR]='" + item.sYear + "' AND REC_ID = 'O'  AND BATCH_IND = '" + item.sBatchIndicator + "'";
                        bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref Ret);
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        if (Ret == 0)
                        {
                            if (Convert.ToDecimal(dtResult.Rows[k]["AMOUNT"]) != 0)
                                InsertIRDX8ARecordForBenefitIndind(ref DbConn, bWithTrans, item, dtResult.Rows[k]["EMP_NO"].ToString().Trim());
                        }
                    }
                }
                dtResult = null;

                #endregion
                //============================================
                // End Benefit In Kind 
                //============================================
                sSQL = $@"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,I.OCCP_FROM,
 'ADDR1' = ISNULL((SELECT ADDR1 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
 'ADDR2' = ISNULL((SELECT ADDR2 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
 'ADDR3' = ISNULL((SELECT ADDR3 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
 'POSTAL' = ISNULL((SELECT POSTAL FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),'')
 FROM EMPLOYEE LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I ON EMPLOYEE.EMP_NO = I.EMPCODE
 WHERE EMPLOYEE.EMP_NO <> '' AND I.EMPCODE=EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO IN ('{item.sEmployeeList}')";

                // The condition I.EMPCODE = EMPLOYEE.EMP_NO turns the left join into a match-only
                // join. Only employees with an IRDX8A 'O' row for the year and batch appear, and
                // their address lines default to ''. The scalar address subqueries expect one such
                // row per employee.
                bResult = DbConn.OpenTable(sSQL, true, "dt_EmpMain");
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    DataTable dtEmp = new DataTable();
                    dtEmp = DbConn.dbDataSet.Tables["dt_EmpMain"];
                    // When no employee qualifies, sMsg is set and the true flag from the
                    // successful read is returned, so none of the appendix tables below are built.
                    if (dtEmp == null || dtEmp.Rows.Count == 0)
                    {
                        sMsg = "Appendix record not found!";
                        return bResult;
                    }
                    //B----------------------------------------------------------------------
                    sSQL = $@"SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,
 ISNULL(I.NO_OF_EMP_SHARE,0)NO_OF_EMP_SHARE,
 ISNULL(I.AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,
 ISNULL(I.AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,
 ISNULL(I.RESIDENCE_VALUE,0)RESIDENCE_VALUE FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='O'   AND BATCH_IND = '{item.sBatchIndicator}')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN ('{item.sEmployeeList}')";
                    // Every listed employee gets a row. Money fields are ISNULL'd to 0, which lets
                    // the benefit loop at the end add into AV_RENT_EMPLOYEE with
                    // Convert.ToDecimal.
                    bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A");
                    if (bResult == false)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        //B----------------------------------------------------------------------
                        //C--------------------------------------------------------------

                        sSQL =$@"SELECT E.EMP_NO, I.OCCP_FROM, I.OCCP_TO,I.NO_OF_DAY,
 ISNULL(I.NO_OF_EMP_SHARE,0)NO_OF_EMP_SHARE,
 ISNULL(I.AV_RENT_EMPLOYEE,0)AV_RENT_EMPLOYEE,
 ISNULL(I.AV_RENT_EMPLOYER,0)AV_RENT_EMPLOYER,
 ISNULL(I.RESIDENCE_VALUE,0)RESIDENCE_VALUE FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN ('{item.sEmployeeList}')";
                        // Runs the same query for iLastYear, stored as dt_Appendix_A_LY, which the
                        // last-year benefit loop updates.
                        bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_A_LY");
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            //C--------------------------------------------------------------
                            //F--------------------------------------------------------------

                            sSQL = $@" SELECT  EMPLOYEE.EMP_NO, I.[YEAR], I.REC_ID,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='A-1' AND [YEAR]={item.sYear}),0)A1,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-1' AND [YEAR]={item.sYear}),0)B1,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-2' AND [YEAR]={item.sYear}),0)B2,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-1' AND [YEAR]={item.sYear}),0)C1,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-2' AND [YEAR]={item.sYear}),0)C2,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-3' AND [YEAR]={item.sYear}),0)C3,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-1' AND [YEAR]={item.sYear}),0)D1,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-2' AND [YEAR]={item.sYear}),0)D2,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-3' AND [YEAR]={item.sYear}),0)D3,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-4' AND [YEAR]={item.sYear}),0)D4,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-1' AND [YEAR]={item.sYear}),0)E1,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-2' AND [YEAR]={item.sYear}),0)E2,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-3' AND [YEAR]={item.sYear}),0)E3,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-4' AND [YEAR]={item.sYear}),0)E4,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-5' AND [YEAR]={item.sYear}),0)E5,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-1' AND [YEAR]={item.sYear}),0)F1,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-2' AND [YEAR]={item.sYear}),0)F2,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='G-1' AND [YEAR]={item.sYear}),0)G1,
 ISNULL((SELECT SUM(UNIT) FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-5' AND [YEAR]={item.sYear}),0)D5
 FROM EMPLOYEE LEFT JOIN (SELECT EMPCODE,[YEAR],REC_ID FROM IR8AREC WHERE [YEAR]='{item.sYear}')I ON EMPLOYEE.EMP_NO = EMPCODE

 WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('{item.sEmployeeList}') GROUP BY EMPLOYEE.EMP_NO,I.EMPCODE, I.[YEAR], I.REC_ID";
                            // Sums UNIT per IR8AREC code for REC_ID 'O'. The GROUP BY includes
                            // I.REC_ID, so an employee gets one row per distinct REC_ID found in
                            // IR8AREC for the year. With none, the employee gets one row with NULL
                            // YEAR and REC_ID.
                            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B");
                            if (bResult == false)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            else
                            {
                                //F--------------------------------------------------------------
                                //G--------------------------------------------------------------

                                sSQL = $@"
 SELECT  EMPLOYEE.EMP_NO, I.[YEAR], I.REC_ID,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='A-1' AND [YEAR]={item.sYear}),0)A,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-1' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-2' AND [YEAR]={item.sYear}),0))B,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-1' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-2' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-3' AND [YEAR]={item.sYear}),0))C,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-1' AND [YEAR]={item.sYear}),0)D1,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-2' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-3' AND [YEAR]={item.sYear}),0))D2_3,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-4' AND [YEAR]={item.sYear}),0)D4,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-1' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-2' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-3' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-4' AND [YEAR]={item.sYear}),0))E,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-5' AND [YEAR]={item.sYear}),0)E5,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-1' AND [YEAR]={item.sYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-2' AND [YEAR]={item.sYear}),0))F,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='G-1' AND [YEAR]={item.sYear}),0)G1,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-5' AND [YEAR]={item.sYear}),0)D5,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='A-1' AND [YEAR]={item.iLastYear}),0)A_LY,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-1' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='B-2' AND [YEAR]={item.iLastYear}),0))B_LY,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-1' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-2' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='C-3' AND [YEAR]={item.iLastYear}),0))C_LY,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-1' AND [YEAR]={item.iLastYear}),0)D1_LY,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-2' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-3' AND [YEAR]={item.iLastYear}),0))D2_3_LY,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-4' AND [YEAR]={item.iLastYear}),0)D4_LY,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-1' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-2' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-3' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-4' AND [YEAR]={item.iLastYear}),0))E_LY,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='E-5' AND [YEAR]={item.iLastYear}),0)E5_LY,
 (ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-1' AND [YEAR]={item.iLastYear}),0)+
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='F-2' AND [YEAR]={item.iLastYear}),0))F_LY,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='G-1' AND [YEAR]={item.iLastYear}),0)G1_LY,
 ISNULL((SELECT TOTAL FROM IR8AREC WHERE EMPCODE=EMPLOYEE.EMP_NO AND REC_ID='O' AND CODE='D-5' AND [YEAR]={item.iLastYear}),0)D5_LY
 FROM EMPLOYEE LEFT JOIN (SELECT EMPCODE,[YEAR],REC_ID  FROM IR8AREC WHERE [YEAR]={item.sYear})I ON EMPLOYEE.EMP_NO = I.EMPCODE
 LEFT JOIN (SELECT EMPCODE,[YEAR],REC_ID FROM IR8AREC WHERE [YEAR]={item.iLastYear})J ON EMPLOYEE.EMP_NO = J.EMPCODE
 WHERE EMPLOYEE.EMP_NO <> '' AND EMPLOYEE.EMP_NO IN ('{item.sEmployeeList}') GROUP BY EMPLOYEE.EMP_NO,I.EMPCODE, I.[YEAR], I.REC_ID";
                                // Groups codes into letters, e.g. B is B-1 plus B-2, so totals 300
                                // and 200 give B 500. C adds C-1 to C-3, D2_3 adds D-2 and D-3, E
                                // adds E-1 to E-4, and F adds F-1 and F-2. The _LY columns repeat
                                // this for iLastYear. Each lookup is a scalar subquery on TOTAL,
                                // so it needs at most one IR8AREC row per employee, code, REC_ID
                                // 'O' and year.
                                bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_Total");
                                if (bResult == false)
                                {
                                    sErrMsg = DbConn.ErrMsg;
                                    return bResult;
                                }
                                else
                                {
                                    //G--------------------------------------------------------------
                                    //H-----------------------------------------------
                                    sSQL = $@"SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,
 ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10,
 ISNULL((I.DRIVER),0) B_11,
 ISNULL((I.UPKEEP),0) B_12
 FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN('{item.sEmployeeList}')";
                                    // Same B_10 rule as before: a NULL in any of the seven columns
                                    // zeroes the whole figure. B_11, which the DRIVER benefits
                                    // later add into, is ISNULL'd and readable by
                                    // Convert.ToDecimal.
                                    bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER");
                                    if (bResult == false)
                                    {
                                        sErrMsg = DbConn.ErrMsg;
                                        return bResult;
                                    }
                                    else
                                    {
                                        sSQL =
                                            $@"SELECT  E.EMP_NO,ISNULL((I.TOTAL_BENEFIT),0)B_8,
 ISNULL((I.PUBLICUTILITIES+I.TEL+I.PAGER+I.SUITCASE+I.GOLFBAG+I.CAMERA+I.SERVANT),0)B_10,
 ISNULL((I.DRIVER),0) B_11,
 ISNULL((I.UPKEEP),0) B_12
 FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I ON E.EMP_NO = I.EMPCODE WHERE E.EMP_NO IN('{item.sEmployeeList}')";
                                        // This check has no else branch. After a successful read,
                                        // control falls straight through to the Appendix C
                                        // queries.
                                        bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_B_OTHER_LY");
                                        if (bResult == false)
                                        {
                                            sErrMsg = DbConn.ErrMsg;
                                            return bResult;
                                        }

                                        //H-----------------------------------------------
                                        //J----------------------------------------------------------------------
                                        sSQL =
                                            $@"SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, 
 I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD,
 I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD,
 ISNULL(I.VALUESELF,0)VALUESELF,
 ISNULL(I.VALUE8TO20YEAROLD,0)VALUE8TO20YEAROLD,
 ISNULL(I.VALUE3TO7YEAROLD,0)VALUE3TO7YEAROLD,
 ISNULL(I.VALUEL3YEAROLD,0)VALUEL3YEAROLD,
 ISNULL(I.SecPctBASE_SALARY,0)SecPctBASE_SALARY,
 ISNULL(I.COST_OF_HOME,0)COST_OF_HOME,
 ISNULL(I.INTEREST_PAYMENT,0)INTEREST_PAYMENT,
 ISNULL(I.LIFE_INSURANCE,0)LIFE_INSURANCE,
 ISNULL(I.FREE_HOLIDAY,0)FREE_HOLIDAY,
 ISNULL(I.EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE,
 ISNULL(I.NON_MONETORY_AWARD,0)NON_MONETORY_AWARD,
 ISNULL(I.CLUD_FEE,0)CLUD_FEE,
 ISNULL(I.ASSET_GAIN,0)ASSET_GAIN,
 ISNULL(I.VEHICLE_COST,0)VEHICLE_COST,
 ISNULL(I.CAR_BENEFIT1,0)CAR_BENEFIT,
 ISNULL(I.OTHER_BENEFIT1,0)OTHER_BENEFIT,I.QHQ_STATUS 
 FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I
 ON E.EMP_NO = I.EMPCODE
 WHERE E.EMP_NO IN ('{item.sEmployeeList}')";
                                        // CAR_BENEFIT1 and OTHER_BENEFIT1 are aliased CAR_BENEFIT
                                        // and OTHER_BENEFIT, so the later benefit loop adds into
                                        // values that came from the *1 columns. All money fields
                                        // are ISNULL'd to 0, which the loop's Convert.ToDecimal
                                        // calls rely on.
                                        bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C");
                                        if (bResult == false)
                                        {
                                            sErrMsg = DbConn.ErrMsg;
                                            return bResult;
                                        }
                                        else
                                        {
                                            sSQL =
                                                $@"SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC, 
 I.PERSONSELF,I.PERSON8TO20YEAROLD,I.PERSON3TO7YEAROLD,I.PERSONL3YEAROLD,
 I.DAYSELF,I.DAY8TO20YEAROLD,I.DAY3TO7YEAROLD,I.DAYL3YEAROLD,
 ISNULL(I.VALUESELF,0)VALUESELF,
 ISNULL(I.VALUE8TO20YEAROLD,0)VALUE8TO20YEAROLD,
 ISNULL(I.VALUE3TO7YEAROLD,0)VALUE3TO7YEAROLD,
 ISNULL(I.VALUEL3YEAROLD,0)VALUEL3YEAROLD,
 ISNULL(I.SecPctBASE_SALARY,0)SecPctBASE_SALARY,
 ISNULL(I.COST_OF_HOME,0)COST_OF_HOME,
 ISNULL(I.INTEREST_PAYMENT,0)INTEREST_PAYMENT,
 ISNULL(I.LIFE_INSURANCE,0)LIFE_INSURANCE,
 ISNULL(I.FREE_HOLIDAY,0)FREE_HOLIDAY,
 ISNULL(I.EDUCATIOANL_EXPENSE,0)EDUCATIOANL_EXPENSE,
 ISNULL(I.NON_MONETORY_AWARD,0)NON_MONETORY_AWARD,
 ISNULL(I.CLUD_FEE,0)CLUD_FEE,
 ISNULL(I.ASSET_GAIN,0)ASSET_GAIN,
 ISNULL(I.VEHICLE_COST,0)VEHICLE_COST,
 ISNULL(I.CAR_BENEFIT1,0)CAR_BENEFIT,
 ISNULL(I.OTHER_BENEFIT1,0)OTHER_BENEFIT,I.QHQ_STATUS 
 FROM EMPLOYEE E LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I
 ON E.EMP_NO = I.EMPCODE
 WHERE E.EMP_NO IN ('{item.sEmployeeList}')";
                                            // Runs the same Appendix C query for iLastYear as
                                            // dt_Appendix_C_LY, with the same aliases and zero
                                            // defaults.
                                            bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_C_LY");
                                            if (bResult == false)
                                            {
                                                sErrMsg = DbConn.ErrMsg;
                                                return bResult;
                                            }
                                            else
                                            {
                                                //J----------------------------------------------------------------------
                                                //K----------------------------------------------------------------------
                                                sSQL = $@"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,I.VALUE_OF_FURNITURE1,J.VALUE_OF_FURNITURE1 AS VALUE_OF_FURNITURE1_LY,
 'ADDR1' = ISNULL((SELECT ADDR1 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
 'ADDR2' = ISNULL((SELECT ADDR2 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
 'ADDR3' = ISNULL((SELECT ADDR3 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
  ISNULL(I.NO_OF_DAY,0)AS NO_OF_DAY,ISNULL(I.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR,ISNULL(I.FURNITURE_VALUE,0)AS FURNITURE_VALUE,ISNULL(I.FURNITURE_RENT,0)AS FURNITURE_RENT,ISNULL(I.AV_RENT_EMPLOYEE,0)AS AV_RENT_EMPLOYEE,I.OCCP_FROM,I.OCCP_TO,
  ISNULL(J.NO_OF_DAY,0)AS NO_OF_DAY_LY,ISNULL(J.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER_LY,J.FURNITURE_INDICATOR AS FURNITURE_INDICATOR_LY,
  ISNULL(J.FURNITURE_VALUE,0) AS FURNITURE_VALUE_LY,ISNULL(J.FURNITURE_RENT,0) AS FURNITURE_RENT_LY,ISNULL(J.AV_RENT_EMPLOYEE,0) AS AV_RENT_EMPLOYEE_LY,J.OCCP_FROM AS OCCP_FROM_LY,J.OCCP_TO AS OCCP_TO_LY
 FROM EMPLOYEE LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I ON EMPLOYEE.EMP_NO = I.EMPCODE 
 LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')J ON EMPLOYEE.EMP_NO = J.EMPCODE
 WHERE EMPLOYEE.EMP_NO <> '' AND I.EMPCODE=EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO IN ('{item.sEmployeeList}')";

                                                // Places each employee's current-year REC_ID 'O' row
                                                // (I) beside last year's 'O' row (J). The I.EMPCODE
                                                // test keeps only employees with a current-year row.
                                                // J fields are NULL, or 0 where ISNULL'd, when last
                                                // year is missing.
                                                bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D1");
                                                if (bResult == false)
                                                {
                                                    sErrMsg = DbConn.ErrMsg;
                                                    return bResult;
                                                }
                                                else
                                                {
                                                    sSQL = $@"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.NEW_IC,I.VALUE_OF_FURNITURE1,J.VALUE_OF_FURNITURE1 AS VALUE_OF_FURNITURE1_LY,
 'ADDR1' = ISNULL((SELECT ADDR1 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='P'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
 'ADDR2' = ISNULL((SELECT ADDR2 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='P'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
 'ADDR3' = ISNULL((SELECT ADDR3 FROM IRDX8A WHERE IRDX8A.EMPCODE = EMPLOYEE.EMP_NO AND IRDX8A.[YEAR] = '{item.sYear}' AND REC_ID='P'  AND BATCH_IND = '{item.sBatchIndicator}'),''),
  ISNULL(I.NO_OF_DAY,0)AS NO_OF_DAY,ISNULL(I.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER,I.FURNITURE_INDICATOR,ISNULL(I.FURNITURE_VALUE,0)AS FURNITURE_VALUE,ISNULL(I.FURNITURE_RENT,0)AS FURNITURE_RENT,ISNULL(I.AV_RENT_EMPLOYEE,0)AS AV_RENT_EMPLOYEE,I.OCCP_FROM,I.OCCP_TO,
  ISNULL(J.NO_OF_DAY,0)AS NO_OF_DAY_LY,ISNULL(J.AV_RENT_EMPLOYER,0) AS AV_RENT_EMPLOYER_LY,J.FURNITURE_INDICATOR AS FURNITURE_INDICATOR_LY,
  ISNULL(J.FURNITURE_VALUE,0) AS FURNITURE_VALUE_LY,ISNULL(J.FURNITURE_RENT,0) AS FURNITURE_RENT_LY,ISNULL(J.AV_RENT_EMPLOYEE,0) AS AV_RENT_EMPLOYEE_LY,J.OCCP_FROM AS OCCP_FROM_LY,J.OCCP_TO AS OCCP_TO_LY
 FROM EMPLOYEE LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='P'  AND BATCH_IND = '{item.sBatchIndicator}')I ON EMPLOYEE.EMP_NO = I.EMPCODE 
 LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='P'  AND BATCH_IND = '{item.sBatchIndicator}')J ON EMPLOYEE.EMP_NO = J.EMPCODE
 WHERE EMPLOYEE.EMP_NO <> '' AND I.EMPCODE=EMPLOYEE.EMP_NO AND EMPLOYEE.EMP_NO IN ('{item.sEmployeeList}')";
                                                    // Does the same for REC_ID 'P' rows. The address
                                                    // lines here come from the 'P' row, not the 'O' row.
                                                    bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D2");
                                                    if (bResult == false)
                                                    {
                                                        sErrMsg = DbConn.ErrMsg;
                                                        return bResult;
                                                    }
                                                    else
                                                    {
                                                        //K----------------------------------------------------------------------
                                                        //add to dt_D2 an empty row for each dt_D1 employee it lacks
                                                        if (DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows.Count > 0)
                                                        {
                                                            // Every D1 employee missing from D2 gets a D2 row
                                                            // with only EMP_NO set. The merge below then finds a
                                                            // partner for each D1 row, and these padding rows
                                                            // stay in dt_Appendix_D2 for the report to read.
                                                            DataTable tabledt_D1 =
                                                                DbConn.dbDataSet.Tables["dt_Appendix_D1"];
                                                            DataTable tabledt_D2 =
                                                                DbConn.dbDataSet.Tables["dt_Appendix_D2"];
                                                            for (int D1 = 0; D1 < tabledt_D1.Rows.Count; D1++)
                                                            {
                                                                DataRow[] KRows = null;
                                                                KRows = tabledt_D2.Select("EMP_NO='" +
                                                                                          tabledt_D1.Rows[D1]["EMP_NO"]
                                                                                              .ToString().Trim() + "'");
                                                                if (KRows == null || KRows.Length == 0)
                                                                {
                                                                    DataRow dr_D1 = tabledt_D2.NewRow();
                                                                    dr_D1["EMP_NO"] =
                                                                        tabledt_D1.Rows[D1]["EMP_NO"];
                                                                    tabledt_D2.Rows.Add(dr_D1);
                                                                }
                                                            }
                                                        }

                                                        //merge dt_D1 and dt_D2
                                                        if (DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows.Count > 0)
                                                        {
                                                            // dt_Value_EMPEE copies D1's schema but fills only
                                                            // EMP_NO and three summed columns, leaving the rest
                                                            // DBNull. It is built only when D1 has rows, so
                                                            // without any 'O' row the table is absent from the
                                                            // dataset.
                                                            DataTable Result = new DataTable();
                                                            Result = DbConn.dbDataSet.Tables["dt_Appendix_D1"].Clone();
                                                            Result.TableName = "dt_Value_EMPEE";

                                                            for (int D1 = 0;
                                                                D1 < DbConn.dbDataSet.Tables["dt_Appendix_D1"].Rows.Count;
                                                                D1 += 1)
                                                            {
                                                                // Pairs rows by trimmed EMP_NO in a nested loop. An
                                                                // employee with two D2 rows would produce two result
                                                                // rows, and after padding every D1 row has at least
                                                                // one partner.
                                                                for (int D2 = 0;
                                                                    D2 < DbConn.dbDataSet.Tables["dt_Appendix_D2"].Rows.Count;
                                                                    D2 += 1)
                                                                {
                                                                    if (DbConn.dbDataSet.Tables["dt_Appendix_D1"]
                                                                        .Rows[D1]["EMP_NO"].ToString().Trim() ==
                                                                        DbConn.dbDataSet.Tables["dt_Appendix_D2"]
                                                                            .Rows[D2]["EMP_NO"].ToString().Trim())
                                                                    {
                                                                        DataRow dr = Result.NewRow();
                                                                        dr["EMP_NO"] =
                                                                            DbConn.dbDataSet.Tables["dt_Appendix_D1"]
                                                                                .Rows[D1]["EMP_NO"];
                                                                        // Adds the 'O' and 'P' values. A DBNull prints as an
                                                                        // empty string and counts as 0, so a padded D2 row
                                                                        // adds nothing: 800 from D1 plus a padded partner
                                                                        // gives 800.
                                                                        dr["VALUE_OF_FURNITURE1"] = Convert.ToDecimal(
                                                                                                        string.IsNullOrEmpty(
                                                                                                            DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    ["dt_Appendix_D1"]
                                                                                                                .Rows[D1]
                                                                                                                ["VALUE_OF_FURNITURE1"]
                                                                                                                .ToString())
                                                                                                            ? 0
                                                                                                            : DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    [
                                                                                                                        "dt_Appendix_D1"]
                                                                                                                .Rows[D1][
                                                                                                                    "VALUE_OF_FURNITURE1"]) +
                                                                                                    Convert.ToDecimal(
                                                                                                        string.IsNullOrEmpty(
                                                                                                            DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    ["dt_Appendix_D2"]
                                                                                                                .Rows[D2]
                                                                                                                ["VALUE_OF_FURNITURE1"]
                                                                                                                .ToString())
                                                                                                            ? 0
                                                                                                            : DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    [
                                                                                                                        "dt_Appendix_D2"]
                                                                                                                .Rows[D2][
                                                                                                                    "VALUE_OF_FURNITURE1"]);

                                                                        // Combines employee-paid rent the same way, so 1000
                                                                        // on the 'O' row plus 500 on the 'P' row gives 1500.
                                                                        dr["AV_RENT_EMPLOYEE"] = Convert.ToDecimal(
                                                                                                    string.IsNullOrEmpty(
                                                                                                        DbConn
                                                                                                            .dbDataSet
                                                                                                            .Tables
                                                                                                                ["dt_Appendix_D1"]
                                                                                                            .Rows[D1]
                                                                                                            [
                                                                                                                "AV_RENT_EMPLOYEE"]
                                                                                                            .ToString())
                                                                                                        ? 0
                                                                                                        : DbConn
                                                                                                            .dbDataSet
                                                                                                            .Tables
                                                                                                                [
                                                                                                                    "dt_Appendix_D1"]
                                                                                                            .Rows[D1][
                                                                                                                "AV_RENT_EMPLOYEE"]) +
                                                                                                Convert.ToDecimal(
                                                                                                    string.IsNullOrEmpty(
                                                                                                        DbConn
                                                                                                            .dbDataSet
                                                                                                            .Tables
                                                                                                                ["dt_Appendix_D2"]
                                                                                                            .Rows[D2]
                                                                                                            [
                                                                                                                "AV_RENT_EMPLOYEE"]
                                                                                                            .ToString())
                                                                                                        ? 0
                                                                                                        : DbConn
                                                                                                            .dbDataSet
                                                                                                            .Tables
                                                                                                                [
                                                                                                                    "dt_Appendix_D2"]
                                                                                                            .Rows[D2][
                                                                                                                "AV_RENT_EMPLOYEE"]);

                                                                        // The last-year rent comes from each table's J join,
                                                                        // so an employee with no previous-year row
                                                                        // contributes 0 from that side.
                                                                        dr["AV_RENT_EMPLOYEE_LY"] = Convert.ToDecimal(
                                                                                                        string.IsNullOrEmpty(
                                                                                                            DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    ["dt_Appendix_D1"]
                                                                                                                .Rows[D1]
                                                                                                                [
                                                                                                                    "AV_RENT_EMPLOYEE_LY"]
                                                                                                                .ToString())
                                                                                                            ? 0
                                                                                                            : DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    [
                                                                                                                        "dt_Appendix_D1"]
                                                                                                                .Rows[
                                                                                                                    D1][
                                                                                                                    "AV_RENT_EMPLOYEE_LY"]) +
                                                                                                    Convert.ToDecimal(
                                                                                                        string.IsNullOrEmpty(
                                                                                                            DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    ["dt_Appendix_D2"]
                                                                                                                .Rows[D2]
                                                                                                                [
                                                                                                                    "AV_RENT_EMPLOYEE_LY"]
                                                                                                                .ToString())
                                                                                                            ? 0
                                                                                                            : DbConn
                                                                                                                .dbDataSet
                                                                                                                .Tables
                                                                                                                    [
                                                                                                                        "dt_Appendix_D2"]
                                                                                                                .Rows[
                                                                                                                    D2][
                                                                                                                    "AV_RENT_EMPLOYEE_LY"]);
                                                                        Result.Rows.Add(dr);
                                                                    }
                                                                }
                                                            }

                                                            // Tables.Add throws DuplicateNameException if the
                                                            // dataset already holds dt_Value_EMPEE, e.g. on a
                                                            // second call with the same DbConn. Nothing in this
                                                            // method catches it.
                                                            DbConn.dbDataSet.Tables.Add(Result);
                                                        }


                                                        //L----------------------------------------------------------------------
                                                        sSQL =
                                                            $@"
  SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,
  ISNULL((ISNULL(I.PUBLICUTILITIES,0)+ISNULL(I.TEL,0)+ISNULL(I.PAGER,0)+ISNULL(I.SUITCASE,0)+ISNULL(I.GOLFBAG,0)+ISNULL(I.CAMERA,0)+ISNULL(I.SERVANT,0) +ISNULL(J.PUBLICUTILITIES,0)+ISNULL(J.TEL,0)+ISNULL(J.PAGER,0)+ISNULL(J.SUITCASE,0)+ISNULL(J.GOLFBAG,0)+ISNULL(J.CAMERA,0)+ISNULL(J.SERVANT,0)),0)PUB,
  ISNULL((ISNULL(I.DRIVER,0)+ISNULL(J.DRIVER,0)),0) DRIVER,
  ISNULL((ISNULL(I.UPKEEP,0)+ISNULL(J.UPKEEP,0)),0) SERVANT,
  ISNULL((ISNULL(K.PUBLICUTILITIES,0)+ISNULL(K.TEL,0)+ISNULL(K.PAGER,0)+ISNULL(K.SUITCASE,0)+ISNULL(K.GOLFBAG,0)+ISNULL(K.CAMERA,0)+ISNULL(K.SERVANT,0) +ISNULL(L.PUBLICUTILITIES,0)+ISNULL(L.TEL,0)+ISNULL(L.PAGER,0)+ISNULL(L.SUITCASE,0)+ISNULL(L.GOLFBAG,0)+ISNULL(L.CAMERA,0)+ISNULL(L.SERVANT,0)),0)PUB_LY,
  ISNULL((ISNULL(K.DRIVER,0)+ISNULL(L.DRIVER,0)),0) DRIVER_LY,
  ISNULL((ISNULL(K.UPKEEP,0)+ISNULL(L.UPKEEP,0)),0) SERVANT_LY
  FROM EMPLOYEE E
  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I ON E.EMP_NO = I.EMPCODE
  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='P'  AND BATCH_IND = '{item.sBatchIndicator}')J ON E.EMP_NO = J.EMPCODE
  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')K ON E.EMP_NO = K.EMPCODE
  LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='P'  AND BATCH_IND = '{item.sBatchIndicator}')L ON E.EMP_NO = L.EMPCODE
  WHERE E.EMP_NO IN('{item.sEmployeeList}')";

                                                // Each term is ISNULL'd separately, so a missing 'O'
                                                // or 'P' row counts as 0 instead of blanking the
                                                // sum; DRIVER 300 on 'O' with no 'P' row gives 300.
                                                // The seven utility columns form PUB, UPKEEP is
                                                // aliased SERVANT, and the _LY columns use last
                                                // year's 'O' (K) and 'P' (L) rows.
                                                bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_D3");
                                                if (bResult == false)
                                                {
                                                    sErrMsg = DbConn.ErrMsg;
                                                    return bResult;
                                                }
                                                else
                                                {
                                                    //L----------------------------------------------------------------------
                                                    //M----------------------------------------------------------------------
                                                    sSQL = $@"SELECT E.EMP_NO,E.EMP_NAME,E.NEW_IC,
 ISNULL(I.HOTEL_ACCOMMODATION,0)HOTEL_ACCOMMODATION, ISNULL(J.HOTEL_ACCOMMODATION,0) AS HOTEL_ACCOMMODATION_LY,
 SUM(ISNULL(I.HOTEL_ACCOMMODATION-I.HOTEL_AMT,0))AS SUM_E2,
 SUM(ISNULL(J.HOTEL_ACCOMMODATION-J.HOTEL_AMT,0))AS SUM_E2_LY FROM EMPLOYEE E
 LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.sYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')I ON E.EMP_NO = I.EMPCODE
 LEFT JOIN (SELECT * FROM IRDX8A WHERE [YEAR]='{item.iLastYear}' AND REC_ID='O'  AND BATCH_IND = '{item.sBatchIndicator}')J ON E.EMP_NO = J.EMPCODE
 WHERE E.EMP_NO IN ('{item.sEmployeeList}')
 GROUP BY E.EMP_NO,E.EMP_NAME,E.NEW_IC,I.HOTEL_ACCOMMODATION,J.HOTEL_ACCOMMODATION";
                                                    // SUM_E2 is HOTEL_ACCOMMODATION minus HOTEL_AMT, so
                                                    // 3000 minus 1000 gives 2000. If either value is
                                                    // NULL, the difference is NULL and counts as 0.
                                                    // Grouping by the raw hotel values keeps one row per
                                                    // employee while each year has at most one 'O' row.
                                                    bResult = DbConn.OpenTable(sSQL, true, "dt_Appendix_E");
                                                    if (bResult == false)
                                                    {
                                                        sErrMsg = DbConn.ErrMsg;
                                                        return bResult;
                                                    }
                                                    else
                                                    { 
                                                        // Sums payroll benefit amounts per employee, paycode
                                                        // and BFIELD for the current range, without
                                                        // rounding. The loops below use these rows to add
                                                        // amounts into the appendix tables.
                                                        sSQL = $@" SELECT P.EMPCODE EMP_NO, ISNULL(SUM({Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt)} ),0)BENEFIT_IN_KIND,P.PAYCODE,A.BFIELD 
 FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('{item.sEmployeeList}') 
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) 
 AND P.PERIOD BETWEEN '{item.sFromPeriod}' AND '{item.sToPeriod}'
 AND P.TRANSTYPE IN('ALLOW') 
 AND P.PAYCODE IN ('{item.sPayCodeBenefitInKind}') 
 AND P.PAYCODE = A.ALLOW_CODE 
 AND A.[YEAR]='{item.sYear}' GROUP BY P.PAYCODE,EMPCODE,A.BFIELD";
                                                        bResult = DbConn.OpenTable(sSQL, true, "dt_BIF_Payroll");
                                                        if (bResult == false)
                                                        {
                                                            sErrMsg = DbConn.ErrMsg;
                                                            return bResult;
                                                        }
                                                        else
                                                        {
                                                            // Builds the same breakdown for the last-year range
                                                            // with the LY_ benefit paycodes and ALLOWNCE
                                                            // mappings for iLastYear.
                                                            sSQL = $@" SELECT P.EMPCODE EMP_NO, ISNULL(SUM({Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt)} ),0)BENEFIT_IN_KIND,P.PAYCODE,A.BFIELD 
 FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('{item.sEmployeeList}') 
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) 
 AND P.PERIOD BETWEEN '{item.sFromLastPeriod}' AND '{item.sToLastPeriod}'
 AND P.TRANSTYPE IN('ALLOW') 
 AND P.PAYCODE IN ('{item.LY_sPayCodeBenefitInKind}') 
 AND P.PAYCODE = A.ALLOW_CODE 
 AND A.[YEAR]='{item.iLastYear}' GROUP BY P.PAYCODE,EMPCODE,A.BFIELD";
                                                            bResult = DbConn.OpenTable(sSQL, true, "dt_BIF_Payroll_LY");
                                                            if (bResult == false)
                                                            {
                                                                sErrMsg = DbConn.ErrMsg;
                                                                return bResult;
                                                            }
                                                            else
                                                            {
                                                                DataTable dt_BIF_Payroll = DbConn.dbDataSet.Tables["dt_BIF_Payroll"];
                                                                DataTable dt_BIF_Payroll_LY = DbConn.dbDataSet.Tables["dt_BIF_Payroll_LY"];
                                                                DataTable dt_A = DbConn.dbDataSet.Tables["dt_Appendix_A"];
                                                                DataTable dt_BOT = DbConn.dbDataSet.Tables["dt_Appendix_B_OTHER"];
                                                                DataTable dt_C = DbConn.dbDataSet.Tables["dt_Appendix_C"];
                                                                DataTable dt_ALY = DbConn.dbDataSet.Tables["dt_Appendix_A_LY"];
                                                                DataTable dt_BOT_LY = DbConn.dbDataSet.Tables["dt_Appendix_B_OTHER_LY"];
                                                                DataTable dt_C_LY = DbConn.dbDataSet.Tables["dt_Appendix_C_LY"];
                                                                DataRow[] drs = null;
                                                                DataRow[] dr_LYs = null;

                                                                // Adds each payroll row's amount into the appendix
                                                                // column named by its BFIELD, trimmed and
                                                                // upper-cased. AV_RENT_EMPLOYEE goes to
                                                                // dt_Appendix_A, DRIVER to B_11 of
                                                                // dt_Appendix_B_OTHER, and nine names to
                                                                // dt_Appendix_C. Other BFIELD values add nothing.
                                                                // The tables change in place, so LIFE_INSURANCE 200
                                                                // plus payroll 50 gives 250.
                                                                foreach (DataRow dr in dt_BIF_Payroll.Rows)
                                                                {
                                                                    if (dt_A != null && dt_A.Rows.Count > 0)
                                                                    {
                                                                        // Select runs for every payroll row, but drs[0] is
                                                                        // used only when BFIELD matches. These appendix
                                                                        // tables start from EMPLOYEE filtered by the same
                                                                        // list, so each listed employee has a row there.
                                                                        drs = dt_A.Select("EMP_NO='" +
                                                                                          dr["EMP_NO"].ToString() + "'");
                                                                        // The comparison is trimmed and upper-cased, so a
                                                                        // BFIELD stored as ' av_rent_employee ' still
                                                                        // matches.
                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "AV_RENT_EMPLOYEE")
                                                                            drs[0]["AV_RENT_EMPLOYEE"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["AV_RENT_EMPLOYEE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);
                                                                    }

                                                                    if (dt_BOT != null && dt_BOT.Rows.Count > 0)
                                                                    {
                                                                        drs = dt_BOT.Select("EMP_NO='" +
                                                                                           dr["EMP_NO"].ToString() + "'");
                                                                        // B_11 came from IRDX8A.DRIVER, so payroll DRIVER
                                                                        // benefits add to the stored driver value.
                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "DRIVER")
                                                                            drs[0]["B_11"] = Convert.ToDecimal(
                                                                                                 drs[0]["B_11"]) +
                                                                                             Convert.ToDecimal(dr[
                                                                                                 "BENEFIT_IN_KIND"]);
                                                                    }

                                                                    if (dt_C != null && dt_C.Rows.Count > 0)
                                                                    {
                                                                        drs = dt_C.Select("EMP_NO='" +
                                                                                          dr["EMP_NO"].ToString() + "'");
                                                                        // Each test checks one BFIELD name, so at most one
                                                                        // of the nine can match a given payroll row.
                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "INTEREST_PAYMENT")
                                                                            drs[0]["INTEREST_PAYMENT"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["INTEREST_PAYMENT"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "LIFE_INSURANCE")
                                                                            drs[0]["LIFE_INSURANCE"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["LIFE_INSURANCE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "FREE_HOLIDAY")
                                                                            drs[0]["FREE_HOLIDAY"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["FREE_HOLIDAY"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "EDUCATIOANL_EXPENSE")
                                                                            drs[0]["EDUCATIOANL_EXPENSE"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["EDUCATIOANL_EXPENSE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "NON_MONETORY_AWARD")
                                                                            drs[0]["NON_MONETORY_AWARD"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["NON_MONETORY_AWARD"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "CLUD_FEE")
                                                                            drs[0]["CLUD_FEE"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["CLUD_FEE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "ASSET_GAIN")
                                                                            drs[0]["ASSET_GAIN"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["ASSET_GAIN"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "VEHICLE_COST")
                                                                            drs[0]["VEHICLE_COST"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["VEHICLE_COST"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        // CAR_BENEFIT here is the alias of IRDX8A's
                                                                        // CAR_BENEFIT1 column from the Appendix C query.
                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "CAR_BENEFIT")
                                                                            drs[0]["CAR_BENEFIT"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["CAR_BENEFIT"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);

                                                                        if (dr["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "OTHER_BENEFIT")
                                                                            drs[0]["OTHER_BENEFIT"] =
                                                                                Convert.ToDecimal(
                                                                                    drs[0]["OTHER_BENEFIT"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr["BENEFIT_IN_KIND"]);
                                                                    }
                                                                }

                                                                // Applies the same BFIELD mapping to last-year
                                                                // payroll rows, adding into the _LY appendix tables.
                                                                foreach (DataRow dr_LY in dt_BIF_Payroll_LY.Rows)
                                                                {
                                                                    if (dt_ALY != null && dt_ALY.Rows.Count > 0)
                                                                    {
                                                                        dr_LYs = dt_ALY.Select("EMP_NO='" +
                                                                                               dr_LY["EMP_NO"]
                                                                                                   .ToString() + "'");
                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "AV_RENT_EMPLOYEE")
                                                                            dr_LYs[0]["AV_RENT_EMPLOYEE"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["AV_RENT_EMPLOYEE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);
                                                                    }

                                                                    if (dt_BOT_LY != null && dt_BOT_LY.Rows.Count > 0)
                                                                    {
                                                                        dr_LYs = dt_BOT_LY.Select("EMP_NO='" +
                                                                                                  dr_LY["EMP_NO"]
                                                                                                      .ToString() + "'");
                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "DRIVER")
                                                                            dr_LYs[0]["B_11"] = Convert.ToDecimal(
                                                                                                    dr_LYs[0]["B_11"]) +
                                                                                                Convert.ToDecimal(dr_LY[
                                                                                                    "BENEFIT_IN_KIND"]);
                                                                    }

                                                                    if (dt_C_LY != null && dt_C_LY.Rows.Count > 0)
                                                                    {
                                                                        dr_LYs = dt_C_LY.Select("EMP_NO='" +
                                                                                                dr_LY["EMP_NO"]
                                                                                                    .ToString() + "'");
                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "INTEREST_PAYMENT")
                                                                            dr_LYs[0]["INTEREST_PAYMENT"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["INTEREST_PAYMENT"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "LIFE_INSURANCE")
                                                                            dr_LYs[0]["LIFE_INSURANCE"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["LIFE_INSURANCE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "FREE_HOLIDAY")
                                                                            dr_LYs[0]["FREE_HOLIDAY"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["FREE_HOLIDAY"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "EDUCATIOANL_EXPENSE")
                                                                            dr_LYs[0]["EDUCATIOANL_EXPENSE"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["EDUCATIOANL_EXPENSE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "NON_MONETORY_AWARD")
                                                                            dr_LYs[0]["NON_MONETORY_AWARD"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["NON_MONETORY_AWARD"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "CLUD_FEE")
                                                                            dr_LYs[0]["CLUD_FEE"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["CLUD_FEE"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "ASSET_GAIN")
                                                                            dr_LYs[0]["ASSET_GAIN"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["ASSET_GAIN"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "VEHICLE_COST")
                                                                            dr_LYs[0]["VEHICLE_COST"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["VEHICLE_COST"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "CAR_BENEFIT")
                                                                            dr_LYs[0]["CAR_BENEFIT"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["CAR_BENEFIT"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);

                                                                        if (dr_LY["BFIELD"].ToString().Trim().ToUpper() ==
                                                                            "OTHER_BENEFIT")
                                                                            dr_LYs[0]["OTHER_BENEFIT"] =
                                                                                Convert.ToDecimal(
                                                                                    dr_LYs[0]["OTHER_BENEFIT"]) +
                                                                                Convert.ToDecimal(
                                                                                    dr_LY["BENEFIT_IN_KIND"]);
                                                                    }
                                                                }

                                                                // The additions above change only the dataset
                                                                // tables; nothing here writes them back to the
                                                                // database.
                                                                return bResult;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            }
            }
        }

        /// <summary>
        /// Returns a T-SQL batch and runs nothing itself. For each month 01 to 12 of param["YEAR"],
        /// the batch inserts a row per listed employee and fund paycode with FUND1 and FUND2, then
        /// sums them per employee. item supplies sEmployeeList. s2DonorEmpNo lists employees to
        /// exclude. ceiling names a rounding function or is empty. paycode is the condition spliced
        /// after P_HTRX.PAYCODE.
        /// </summary>
        public string getSQL(CommonClass item, string s2DonorEmpNoSP, Dictionary<string, Object> param, string s2DonorEmpNo, string ceiling, string paycode)
        {
            // Examples for MOSQ, months up to 201605: a total of 20 gives FUND1 9.25 and FUND2
            // 10.75, and 3 splits into 1.5 and 1.5. Later months: 20 gives FUND1 6.50 and FUND2
            // 13.50, and 4 gives 2.25 and 1.75. Other paycodes put the whole sum in FUND1 and 0 in
            // FUND2. ABS counts negative amounts as positive. A month with no fund row gives FUND
            // '0' with zero amounts.
            string sql =
                @"DECLARE @I		INT; 
  DECLARE @PERIOD VARCHAR(6); 
  DECLARE @FINAL TABLE ( 
      EMP_NO VARCHAR(12), 
      FUND   VARCHAR(12), 
      FUND1  DECIMAL(10,2), 
      FUND2  DECIMAL(10,2) 
  ); 
  BEGIN 
  SET @I = 1; 
  WHILE @I <= 12 
  BEGIN 
      IF (@I < 10) 
          SET @PERIOD = '" + param["YEAR"].ToString().Trim() + @"' + '0' + CONVERT(VARCHAR(1), @I); 
      ELSE 
          SET @PERIOD = '" + param["YEAR"].ToString().Trim() + @"' +	  + CONVERT(VARCHAR(2), @I); 
       INSERT INTO @FINAL (EMP_NO, FUND, FUND1, FUND2) 
       SELECT EMP_NO, 
       ISNULL(P_HTRX.PAYCODE,0) FUND,  
ISNULL((SELECT
CASE WHEN CONVERT(INT, @PERIOD) <= 201605
THEN
CASE
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 16 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 10.75)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 12.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 8)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 3.6)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 3.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 2.25)
WHEN P_HTRX.PAYCODE = 'MOSQ' THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @") / 2))
ELSE SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @"))
END
ELSE
CASE
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 26 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 17.50)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 24 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 16)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 22 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 14.50)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 19.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 13.50)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 15 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 11)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 6.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 5)
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 4.5 THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 3)
WHEN P_HTRX.PAYCODE = 'MOSQ' THEN(SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) - 1.75)
ELSE SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @"))
END
END
),0) FUND1, 
ISNULL((SELECT
CASE WHEN CONVERT(INT, @PERIOD) <= 201605
THEN
CASE WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 16 THEN  10.75
  WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 12.5 THEN  8
  WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 5 THEN  3.6
  WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 3.5 THEN  2.25
  WHEN P_HTRX.PAYCODE = 'MOSQ' THEN SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @") / 2)
  ELSE 0
  END
 ELSE
 CASE
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 26 THEN 17.50
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 24 THEN 16
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 22 THEN 14.50
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 19.5 THEN 13.50
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 15 THEN 11
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 6.5 THEN 5
WHEN P_HTRX.PAYCODE = 'MOSQ' AND SUM(ABS(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + @")) >= 4.5 THEN 3
WHEN P_HTRX.PAYCODE = 'MOSQ' THEN  1.75
ELSE 0 
END
END 
),0)FUND2
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD = @PERIOD 
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE " + paycode + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + @"') 
        AND  EMPLOYEE.EMP_NO NOT IN ('" + s2DonorEmpNo + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO 
        SET @I = @I + 1; 
    END 
    DECLARE @FINAL2 TABLE ( 
       RN INT, 
       EMP_CODE   VARCHAR(12), 
       COUNTER1 INT 
   ); 
    DECLARE @FINAL_EMP_NO VARCHAR(12); 
    DECLARE @FINAL_COUNT INT; 
    DECLARE @RN INT; 
    INSERT INTO @FINAL2 (RN,EMP_CODE,COUNTER1)  
    SELECT ROW_NUMBER() OVER(ORDER BY EMP_NO) 'RN', EMP_NO, COUNT(*) COUNTER1  
    FROM @FINAL GROUP BY EMP_NO, FUND ORDER BY 1 DESC 
    DECLARE CUR_FINAL CURSOR FOR SELECT COUNT(RN), EMP_CODE, 0 COUNTER1  
    FROM @FINAL2 GROUP BY EMP_CODE ORDER BY EMP_CODE DESC 
    OPEN CUR_FINAL; 
    FETCH NEXT FROM CUR_FINAL INTO @RN, @FINAL_EMP_NO, @FINAL_COUNT; 
    WHILE @@FETCH_STATUS = 0 
    BEGIN 
       IF (@RN > 1) 
       BEGIN 
           DELETE FROM @FINAL WHERE EMP_NO = @FINAL_EMP_NO AND LTRIM(RTRIM(FUND)) = '0'; 
       END 
       FETCH NEXT FROM CUR_FINAL INTO @RN, @FINAL_EMP_NO, @FINAL_COUNT; 
    END 
    CLOSE CUR_FINAL; 
    DEALLOCATE CUR_FINAL; 
   SELECT EMP_NO," +ceiling+ @"(SUM(FUND1)) FUND1, " +ceiling+ @"(SUM(FUND2)) FUND2  FROM @FINAL  
   GROUP BY EMP_NO 
   ORDER BY EMP_NO 
   END ";
            // @FINAL2 counts fund groups per employee, and the cursor deletes the '0' placeholder
            // rows for employees that have more than one group. Placeholder rows hold zero
            // amounts, so an employee with only placeholders still gets a final row of 0 and 0.
            // The result is ordered by EMP_NO.
            return sql;

        }
        
        /// <summary>
        /// Reads item.sYear's APPD2X rows for the listed employees into dt_Main and four share
        /// tables split by TYPE. Each read uses the caller's bWithTrans, and the first failure
        /// stops the chain with ErrMsg set.
        /// </summary>
        public bool GetAppendix2(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            #region SQL
            // DISTINCT applies to employee, name, IC and GRPID together, so an employee in two
            // groups appears twice. The inner join limits dt_Main to employees with APPD2X rows
            // for the year.
            sSQL = " SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,A.GRPID FROM EMPLOYEE E,APPD2X A  WHERE A.EMP_NO IN ('" + item.sEmployeeList + @"') AND E.EMP_NO = A.EMP_NO AND A.[YEAR]='" + item.sYear + @"'";
            // The query sorts by name only when IsSORTBY is set; otherwise it leaves row order
            // undefined.
            if (item.IsSORTBY) sSQL += "ORDER BY EMP_NAME";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                //==A_ESOP

                sSQL = @"
 SELECT A.*,
 'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'
 WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'
 ELSE '' END,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD2X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='A_ESOP'
 AND A.[YEAR]='" + item.sYear + @"'";
                // Adds three derived columns to every APPD2X field for TYPE 'A_ESOP'.
                // EXERCISE_TYPE_DESC turns '1' into Actual, '2' into Deemed and anything else into
                // ''. RCB_NO_DESC and COMPY_NAME_DESC are blank when NUM_SHARE_ACQ is 0. A NULL
                // NUM_SHARE_ACQ is not 0, so the real values show.
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    //==B_ESOP
                    sSQL = @"
 SELECT A.*,
 'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'
 WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'
 ELSE '' END,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD2X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='B_EESOP'
 AND A.[YEAR]='" + item.sYear + @"'";
                    // Repeats the same derived columns for TYPE 'B_EESOP' into dt_BEESOP.
                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_BEESOP");
                    if (bResult == false)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        //==C_ESOP
                        sSQL = @"
 SELECT A.*,
 'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'
 WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'
 ELSE '' END,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD2X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='C_CSOP'
 AND A.[YEAR]='" + item.sYear + @"'";
                        // Repeats them for TYPE 'C_CSOP' into dt_CCSOP.
                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_CCSOP");
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            //==D_ESOP
                            sSQL = @"
 SELECT A.*,
 'EXERCISE_TYPE_DESC' = CASE WHEN A.EXERCISE_TYPE = '1' THEN 'Actual'
 WHEN A.EXERCISE_TYPE = '2' THEN 'Deemed'
 ELSE '' END,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD2X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='D_ERIS'
 AND A.[YEAR]='" + item.sYear + @"'";
                            // Repeats them for TYPE 'D_ERIS' into dt_DERIS, the last table in this
                            // chain.
                            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_DERIS");
                            if (bResult == false)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            else
                            {
                                return bResult;
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Reads APPD3X the same way as GetAppendix2 reads APPD2X, into dt_Main and four share
        /// tables, but without an exercise-type column. It also adds dt_REMARK. Any failed read
        /// stops the chain with ErrMsg set.
        /// </summary>
        public bool GetAppendix3(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            sSQL = " SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,A.GRPID FROM EMPLOYEE E,APPD3X A  WHERE A.EMP_NO IN ('" + item.sEmployeeList + @"') AND E.EMP_NO = A.EMP_NO AND A.[YEAR]='" + item.sYear + @"'";
            if (item.IsSORTBY) sSQL += "ORDER BY EMP_NAME";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");
            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                //==A_ESOP
                sSQL = @"
 SELECT A.*,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD3X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='A_ESOP'
 AND A.[YEAR]='" + item.sYear + @"'";
                // Blanks RCB_NO_DESC and COMPY_NAME_DESC when NUM_SHARE_ACQ is 0, as in
                // GetAppendix2. The dataset table names match those GetAppendix2 uses.
                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");
                if (bResult == false)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    //==B_ESOP

                    sSQL = @"
 SELECT A.*,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD3X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='B_EESOP'
 AND A.[YEAR]='" + item.sYear + @"'";
                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_BEESOP");
                    if (bResult == false)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    else
                    {
                        //==C_ESOP
                        sSQL = @"
 SELECT A.*,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD3X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='C_CSOP'
 AND A.[YEAR]='" + item.sYear + @"'";
                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_CCSOP");
                        if (bResult == false)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        }
                        else
                        {
                            //==D_ESOP
                            sSQL = @"
 SELECT A.*,
 'RCB_NO_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END,
 'COMPY_NAME_DESC' = CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END
 FROM EMPLOYEE E,APPD3X A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='D_ERIS'
 AND A.[YEAR]='" + item.sYear + @"'";
                            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_DERIS");
                            if (bResult == false)
                            {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            }
                            else
                            {
                                //==REMARK
                                sSQL = @"
 SELECT TOP 1 E.EMP_NO,A.REMARK1,A.REMARK2,A.GRPID 
 FROM EMPLOYEE E, APPD3X A
 WHERE E.EMP_NO = A.EMP_NO AND E.EMP_NO IN ('" + item.sEmployeeList + @"') AND [TYPE]='REM' AND A.[YEAR]='" + item.sYear + @"'";
                                // TOP 1 without ORDER BY returns a single remark row for the whole
                                // employee list. When several match, the query defines no choice
                                // among them.
                                bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_REMARK");
                                if (bResult == false)
                                {
                                    sErrMsg = DbConn.ErrMsg;
                                    return bResult;
                                }
                                else
                                {
                                    return bResult;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// An auto-property holding a CommonClass value. The methods shown here take their
        /// CommonClass through parameters.
        /// </summary>
        public CommonClass Dictionary
        {
            get;
            set;
        }

        /// <summary>
        /// Returns COUNT(NAME) per EMP_CODE among spouse rows. Only employees with at least one
        /// spouse row appear, and counts of one are included, so callers must test SPOUSE &gt; 1
        /// themselves. COUNT(NAME) skips NULL names. On failure ErrMsg is set and the table is
        /// still returned.
        /// </summary>
        public DataTable CheckSpouseRecordMoreThanOne(ref DbConnect dbconn, CommonClass item , bool bWithTrans)
        {
            DataTable dt = new DataTable();
            string sql = @"SELECT COUNT(NAME)SPOUSE,EMP_CODE FROM FAMILY 
 WHERE RELATIONSHIP IN ('SPOUSE','WIFE','HUSBAND') 
 AND EMP_CODE IN ('" + item.sEmployeeList + @"') 
 GROUP BY EMP_CODE ";
            bResult = dbconn.FillTable(sql, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = dbconn.ErrMsg;
            }

            return dt;
        }
        /// <summary>
        /// Inserts a minimal IRDX8A header row (REC_ID 'O') for one employee, year and batch.
        /// Returns false with ErrMsg set when the insert fails, and true otherwise.
        /// </summary>
        protected bool InsertIRDX8ARecordForBenefitIndind(ref DbConnect Dbconn, bool bWithTrans, CommonClass item, string empno)
        {
            // Applies the same empty-to-"O" default, so the inserted BATCH_IND matches what the
            // existence check in GetAppendixParameter looked for.
            if (item.sBatchIndicator == "") item.sBatchIndicator = "O";
            // Writes 'NA' into six remark and description fields, '0' employee shares, an empty
            // ID_TYPE and INCOME_TAX 'N'. Columns not listed take whatever the table supplies for
            // them.
            sSQL = @"INSERT INTO IRDX8A 
 ([EMPCODE], 
 [YEAR], 
 [REC_ID], 
 [GRATUITY_REMARK], 
 [DETAIL_SHARE], 
 [BENEFIT_REMARK], 
 [LUMPSUM_DESC1], 
 [LUMPSUM_DESC2], 
 [TAX_REMARK], 
 [NO_OF_EMP_SHARE], 
 [ID_TYPE],
 [BATCH_IND],
 [INCOME_TAX]) 
 VALUES('" + empno + @"', 
 '" + item.sYear + @"', 
 'O', 
 'NA',
 'NA',
 'NA',
 'NA',
 'NA',
 'NA',
 '0',
 '',
 '" + item.sBatchIndicator + @"', 
 'N');";
            // Uses the caller's bWithTrans. The row therefore joins the same transaction as the
            // COUNT(*) checks that decided to insert it.
            bResult = Dbconn.ExecuteNonQuery(sSQL, bWithTrans);
            if (bResult == false)
            {
                sErrMsg = Dbconn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Totals employer-paid medical amounts per employee, month and IRAS_MAPCODE within item's
        /// date range. It returns the table whether or not the query succeeds and sets ErrMsg on
        /// failure.
        /// </summary>
        private DataTable GetMedicalAmount(DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            DataTable Result = new DataTable();
            // MED_PERIOD joins the year from style 120 with the month from style 101, so
            // 2023-07-15 becomes 202307. BETWEEN includes both end dates, written as MM-dd-yyyy.
            // Rows with an empty IRAS_MAPCODE are skipped, and the outer query regroups the
            // per-date sums by month.
            sSQL = @"SELECT A.EMPCODE EMP_NO,Sum(EMPLOYER_AMOUNT)AMOUNT,MED_PERIOD,IRAS_MAPCODE 
 FROM(SELECT EMPCODE, 
                SUM(ISNULL(EMPLOYER_AMOUNT,0))EMPLOYER_AMOUNT, 
                (CONVERT(CHAR(4), MEDICAL_DATE, 120) 
                  + CONVERT(CHAR(2), MEDICAL_DATE, 101))MED_PERIOD, 
                CODE.IRAS_MAPCODE 
         FROM   MEDICAL, 
                CODE 
         WHERE  CODE.CODE = MEDICAL.MEDICAL_CODE 
                AND CODE.CATEGORY = 'MED' 
                AND MEDICAL_DATE BETWEEN '" + item.dFromDate.ToString("MM-dd-yyyy") + @"' AND '" + item.dToDate.ToString("MM-dd-yyyy") + @"'
                AND IRAS_MAPCODE <> '' 
                AND EMPCODE IN ('" + item.sEmployeeList + @"') 
         GROUP  BY EMPCODE, 
                   MEDICAL_DATE, 
                   IRAS_MAPCODE)A 
 GROUP  BY EMPCODE,MED_PERIOD,IRAS_MAPCODE 
 ORDER BY EMPCODE,MED_PERIOD";
            // FillTable fills the local Result through the caller's bWithTrans flag. The table
            // reaches GetAppendixParameter even when this call fails.
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref Result);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            return Result;
        }
    }
}
