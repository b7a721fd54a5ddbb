/*
 * Builds the tables for a supplementary year-end employee tax form in the connection's shared
 * DataSet. The tables are a main employee table and a bonus-income table, covering the employees
 * named in the request. The method first reads the year's parameter row and stops unless its paid
 * flag is "T". It then loads the employee merge map and runs one of two employee queries, shaped
 * by the filter value and the e-submission flag. Next it overlays default addresses, falling back
 * to the company address when configured, sums bonus pay per employee and folds each merged
 * employee into its target. The finished tables stay in DbConn.dbDataSet under fixed names for the
 * caller to read. Failures come back as false, with ErrMsg or CustomMessage set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Linq;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    /// <summary>
    /// Holds the last query text, the last result and the error text between the steps of
    /// GetIR8ASUPPParameter, so one instance serves one report run at a time.
    /// </summary>
    public class IRAS_REPORT
    {
        #region Variable
        /// <summary>
        /// Backing store for ErrMsg; it is filled from DbConn.ErrMsg whenever a database call
        /// returns false.
        /// </summary>
        private string sErrMsg = "";
        public string ErrMsg { get { return sErrMsg; } set { sErrMsg = value; } }
        /// <summary>
        /// Set instead of ErrMsg when the query succeeded but the year's parameter row is missing
        /// or not marked as paid, so callers must check both messages after a false return.
        /// </summary>
        public string CustomMessage { get; set; }
        /// <summary>
        /// Result of the most recent DbConn call; the method returns it, so it is true at the end
        /// of a run that reached the last query.
        /// </summary>
        protected bool bResult { get; set; }
        protected string sSQL { get; set; }
        protected string sCompanyCode { get; set; }
        #endregion
        #region SupplimentFormIR21

        /// <summary>
        /// Returns true when every query succeeds and the parameter row is marked paid. The caller
        /// then reads "dt_IR8E_MAIN_Supp" and "dt_IR8E_INCOME_Supp" from DbConn.dbDataSet.
        /// item.sEmployeeList and item.sPayCodeBonus are spliced between single quotes, so they
        /// must already be joined as A','B; for example "E001','E002" becomes IN ('E001','E002').
        /// bWithTrans is passed only to the employee and address queries; the parameter and income
        /// queries always pass true.
        /// </summary>
        public bool GetIR8ASUPPParameter(ref DbConnect DbConn, Boolean bWithTrans, CommonClass item)
        {
            sCompanyCode = item.sCompanyCode;
            string sPaid = "";
            String sBonusPeriod = "";
            DateTime tBonus = new DateTime();

            PayrollIRAdapter objIRAdapter = new PayrollIRAdapter();
            DataTable dtCombined = new DataTable();
            DataTable dt = new DataTable();
            bool IsForeign = false;
            string sFloor = "";
            // E-submission turns on fund rounding on the shared request object, so the change is
            // visible to whatever reads item after this call.
            if (item.IsESubmission)
            {
                item.bIsFundRound = true;
            }
            // When rounding is requested, the bonus sum below is wrapped in SQL FLOOR, e.g.
            // 1234.56 becomes 1234; otherwise the prefix is empty and the bare ISNULL expression
            // is used.
            if (item.bIsRound)
            {
                sFloor = "FLOOR";
            }

            // Marks the request as supplementary, which selects the previous-year date range in
            // the e-submission columns below; it is reset to false before the successful return.
            item.ISSUPP = true;

            // The company filter depends on the session mode. With IsMcoVersion "1", years before
            // 2017 match on COMPANY_CODE and later years on CO_REG; in any other mode, only the
            // year is matched. For example, sYear "2016" adds COMPANY_CODE and "2018" adds CO_REG,
            // and the same suffix is repeated in every IR8APARA subquery below.
            sSQL = " SELECT [PAID_1997_1998],[1997_BONUS_DECLARED],BONUS_PERIOD,COMM_PAYMENT,COMM_PERIOD1,COMM_PERIOD2,1998_BONUS_DECLARED,AUTHORISED_PERSON,DESIGNATION,BONUS_PERIOD_NEXT,BONUS_PAID_1999,COPY_COMPANY_ADDRESS   FROM IR8APARA  WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "");
            bResult = DbConn.OpenTable(sSQL, true, "dt_Param");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Only the first parameter row is read; with no row, sPaid stays empty and the check
            // below rejects the run.
            if (DbConn.dbDataSet.Tables["dt_Param"] != null && DbConn.dbDataSet.Tables["dt_Param"].Rows.Count > 0)
            {
                sPaid = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["PAID_1997_1998"].ToString().Trim();
                sBonusPeriod = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["BONUS_PERIOD"].ToString();
                tBonus = (DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["1997_BONUS_DECLARED"].ToString() == "") ? tBonus : Convert.ToDateTime(DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["1997_BONUS_DECLARED"]);
                // A "T" in COPY_COMPANY_ADDRESS enables the company-address fallback for employees
                // without a usable default address.
                IsForeign = DbConn.dbDataSet.Tables["dt_Param"].Rows[0]["COPY_COMPANY_ADDRESS"].ToString().Trim() == "T" ? true : false;
            }

            if (sPaid != "T")
            {
                CustomMessage = "IR8A Supplimentary Form parameter setting not found. Please go to IRAS Setting.";
                return false;
            }

            // The merge map is read before bResult is checked; on failure the method returns
            // before dtMerge is used.
            sSQL = " SELECT * FROM EMPMERGE WHERE COMPANYCODE = '" + item.sCompanyCode + "'";
            bResult = DbConn.OpenTable(sSQL, true, "dt_Merge");
            DataTable dtMerge = DbConn.dbDataSet.Tables["dt_Merge"];
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // A filter value of "0" selects a query that blanks unknown sexes and derives
            // FUNDCHECK. The other query maps every non-'M' sex to FEMALE, leaves FUNDCHECK empty
            // and also matches BATCH_IND when looking up ID_NOS.
            if (item.sFilterValue == "0")
            {
                // EMPNO compares the literal 'T' with the print flag, so the "Employee No: " text
                // appears only when bIsPrintEmpNo is set. An ID starting with S or T is labelled
                // NRIC with fund CPF; anything else is labelled FIN with fund DPF.
                sSQL = @" SELECT EMP_NO,EMP_NAME,NEW_IC,PASSPORT_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,DOB,HIRED_DATE,TERMINATION_DATE,  CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE'
               WHEN EMPLOYEE.SEX='F' THEN 'FEMALE'
         ELSE '' END SEX, CASE WHEN 'T'='" + ((item.bIsPrintEmpNo) ? 'T' : 'F') + @"' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO,
 CASE
WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'
WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'
ELSE 'FIN' END IC,
 CASE WHEN (SUBSTRING(NEW_IC,1,1)  = 'S' OR SUBSTRING(NEW_IC,1,1)  = 'T')  THEN 'CPF' ELSE 'DPF' END FUNDCHECK,
 (SELECT COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "") + @")[COMMISSION_FROM],
 (SELECT COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "") + @")[COMMISSION_TO],
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,
 (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,
 RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,
 (SELECT RTRIM(BANKNAME) FROM BANKMASTER WHERE BANKMASTER.BANK_ID = EMPLOYEE.BANK_ID AND BANKMASTER.BANK_BRANCH = EMPLOYEE.BANK_BRANCH_CODE)BANK_NAME,";
                // For e-submission, the address columns are selected as empty placeholders
                // (ADDRESSTYPE 0), which the address pass later overwrites from each employee's
                // default address.
                if (item.IsESubmission)
                {
                    // The nationality code lookup rewrites SPR and PR to "SPR - " plus the citizen
                    // code before matching IR8ACODE. Occupation is taken from the EMPSERV record
                    // for December of the report year.
                    sSQL = sSQL + @"
 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,
 (SELECT CODE FROM IR8ACODE WHERE 
 IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE 
 WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE 
 ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, 
 SEX GENDER,EMP_PASS_AC_NO,
 (SELECT COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "") + @")COMM_PAYMENT,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + "12')= CODE.CODE)OCCUPATION,";

                    // ISSUPP was set true above, so this branch applies here; the else branch
                    // keeps the whole report year as the range.
                    if (item.ISSUPP)//SUPP
                    {
                        // FROMDATE is the hire date for employees hired in the report year,
                        // otherwise 1 January of the previous year; for sYear "2020" the fallback
                        // is '20190101'.
                        sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + item.sYear + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + (Convert.ToInt16(item.sYear) - 1).ToString() + @"0101'  END FROMDATE,";
                        // In the EINCOMEPAT format, TODATE is the last payment date when it falls
                        // before the IRAS year, otherwise 31 December of the report year. Other
                        // formats use 31 December of the previous year.
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + item.sYear + @"1231' END TODATE,";
                        else
                            sSQL = sSQL + @"
 CONVERT(DATETIME, '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "1231',203) TODATE,";
                    }
                    else
                    {
                        // Non-supplementary range: the hire date if hired in the report year, else
                        // 1 January of that year, ending at its last payment date or 31 December
                        // by the same rules.
                        sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + item.sYear + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + item.sYear + @"0101'  END FROMDATE,";
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + item.sYear + @"1231' END TODATE,";
                        else
                            sSQL = sSQL + @"
CONVERT(DATETIME, '" + item.sYear + @"1231',203) TODATE,";
                    }
                    // ID_NOS comes from the IRDX8A row for this year, employee and batch. BANK_ID
                    // is remapped to a single-character code, and any bank not listed yields '4'.
                    sSQL = sSQL + @"
 (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + item.sYear + @"' AND EMPCODE = EMPLOYEE.EMP_NO  AND REC_ID = '" + item.sBatchIndicator + @"')ID_NOS, 
 CASE BANK_ID 
 WHEN '7047' THEN 'C' 
 WHEN '7065' THEN 'D' 
 WHEN '7083' THEN 'E' 
 WHEN '7092' THEN 'F' 
 WHEN '7108' THEN 'G' 
 WHEN '7126' THEN 'H' 
 WHEN '7418' THEN 'I' 
 WHEN '7287' THEN 'K' 
 WHEN '7241' THEN 'M' 
 WHEN '7250' THEN 'N' 
 WHEN '7153' THEN 'P' 
 WHEN '7171' THEN '1' 
 WHEN '9812' THEN '1' 
 WHEN '7375' THEN '2' 
 WHEN '7339' THEN '3' 
 WHEN '7986' THEN '5' 
 WHEN '7214' THEN '6' 
 WHEN '7232' THEN '7' 
 WHEN '7302' THEN '8' 
 WHEN '7144' THEN '9' 
 WHEN '7621' THEN 'Q' 
 WHEN '7056' THEN 'R' 
 WHEN '7366' THEN 'S' 
 WHEN '9548' THEN '7' 
 WHEN '9636' THEN '8' 
 WHEN '9201' THEN '6' 
 WHEN '9496' THEN '9' 
 ELSE '4' 
 END BANK_ID,";
                }

                // Both query variants end with the same columns. HIRED_DATE is kept only for hires
                // in the report year, and TERMINATION_DATE only when its year is before iIrasYear;
                // otherwise these columns are NULL. Rows are ordered by EMP_NO.
                sSQL = sSQL + @"
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + @"12')= CODE.CODE)OCCUPATION_CODE,
 CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='" + item.sYear + @"' THEN HIRED_DATE ELSE NULL END HIRED_DATE,
 CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<" + item.iIrasYear.ToString() + @" THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE
 , RTRIM(EMPLOYEE.E_PASS)E_PASS 
 FROM EMPLOYEE,COMPANIES C
 WHERE EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + @"')
 AND COMPANY_CODE = C.CompanyCode 
 ORDER BY EMP_NO";
            }
            else
            {

                // Same shape as the "0" query apart from the SEX, FUNDCHECK and ID_NOS differences
                // noted above, so edits to shared columns must be made in both.
                sSQL = @" SELECT EMP_NO,NEW_IC,PASSPORT_NO,C.REGISTRATIONNUMBER AS EMPLOYER_CPF_REF,EMP_NAME,DOB,HIRED_DATE,TERMINATION_DATE, 
 CASE  WHEN EMPLOYEE.SEX='M' THEN 'MALE' ELSE 'FEMALE' END SEX,
 CASE WHEN 'T'='" + ((item.bIsPrintEmpNo) ? 'T' : 'F') + @"' THEN 'Employee No: ' + EMP_NO ELSE '' END EMPNO,
 CASE
WHEN SUBSTRING(NEW_IC,1,1)  = 'S' THEN 'NRIC'
WHEN SUBSTRING(NEW_IC,1,1)  = 'T' THEN 'NRIC'
ELSE 'FIN' END IC,
 ''FUNDCHECK,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='MAS' AND EMPLOYEE.MARITAL_STATUS= CODE.CODE)MARITAL_STATUS,
 (SELECT DISTINCT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND EMPLOYEE.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,
 (SELECT COMM_PERIOD1 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "") + @")[COMMISSION_FROM],
 (SELECT COMM_PERIOD2 FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "") + @")[COMMISSION_TO],
 RTRIM(ADDR1)ADDR1,RTRIM(ADDR2)ADDR2,RTRIM(ADDR3)ADDR3,RTRIM(POSTAL_CODE)POSTAL_CODE,
 (SELECT RTRIM(BANKNAME) FROM BANKMASTER WHERE BANKMASTER.BANK_ID = EMPLOYEE.BANK_ID AND BANKMASTER.BANK_BRANCH = EMPLOYEE.BANK_BRANCH_CODE)BANK_NAME,";
                if (item.IsESubmission)
                {
                    sSQL = sSQL + @"
 0ADDRESSTYPE,''ADDRESS_COUNTRY,'',''ADDRESS1,''ADDRESS2,''ADDRESS3,''POSTAL,''BLOCKNO,''STREETNAME,''[LEVEL],''UNIT,''IRAS_COUNTRY_CODE,
 (SELECT CODE FROM IR8ACODE WHERE 
 IR8ACODE.NATIONAL_CODE = CASE WHEN EMPLOYEE.NATIONAL_CODE = 'SPR' THEN 'SPR - '+EMPLOYEE.CITIZEN_CODE 
 WHEN EMPLOYEE.NATIONAL_CODE = 'PR' THEN  'SPR - '+EMPLOYEE.CITIZEN_CODE 
 ELSE EMPLOYEE.NATIONAL_CODE END)IRAS_NAL_CODE, 
 SEX GENDER,EMP_PASS_AC_NO,
 (SELECT COMM_PAYMENT FROM IR8APARA WHERE [YEAR]='" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "") + @")COMM_PAYMENT,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + "12')= CODE.CODE)OCCUPATION,";

                    if (item.ISSUPP)//SUPP
                    {
                        sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + item.sYear + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + (Convert.ToInt16(item.sYear) - 1).ToString() + @"0101'  END FROMDATE,";
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + item.sYear + @"1231' END TODATE,";
                        else
                            sSQL = sSQL + @"
CONVERT(DATETIME, '" + (Convert.ToInt16(item.sYear) - 1).ToString() + "1231',203) TODATE,";
                    }
                    else
                    {
                        sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))= '" + item.sYear + "' THEN EMPLOYEE.HIRED_DATE ELSE '" + item.sYear + @"0101'  END FROMDATE,";
                        if (item.FORMAT.ToUpper() == "EINCOMEPAT")
                            sSQL = sSQL + @"
CASE WHEN (SELECT YEAR(EMPLOYEE.LAST_PAYMENT_DATE))<" + item.iIrasYear.ToString() + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE '" + item.sYear + @"1231' END TODATE,";
                        else
                            sSQL = sSQL + @"
CONVERT(DATETIME, '" + item.sYear + @"1231',203) TODATE,";
                    }
                    // Unlike the other variant, this ID_NOS lookup also requires BATCH_IND to
                    // equal the batch indicator.
                    sSQL = sSQL + @"
 (SELECT ID_NOS FROM IRDX8A WHERE [YEAR]='" + item.sYear + @"' AND EMPCODE = EMPLOYEE.EMP_NO  AND REC_ID = '" + item.sBatchIndicator + @"'  AND BATCH_IND ='" + item.sBatchIndicator + @"')ID_NOS, 
 CASE BANK_ID 
 WHEN '7047' THEN 'C' 
 WHEN '7065' THEN 'D' 
 WHEN '7083' THEN 'E' 
 WHEN '7092' THEN 'F' 
 WHEN '7108' THEN 'G' 
 WHEN '7126' THEN 'H' 
 WHEN '7418' THEN 'I' 
 WHEN '7287' THEN 'K' 
 WHEN '7241' THEN 'M' 
 WHEN '7250' THEN 'N' 
 WHEN '7153' THEN 'P' 
 WHEN '7171' THEN '1' 
 WHEN '9812' THEN '1' 
 WHEN '7375' THEN '2' 
 WHEN '7339' THEN '3' 
 WHEN '7986' THEN '5' 
 WHEN '7214' THEN '6' 
 WHEN '7232' THEN '7' 
 WHEN '7302' THEN '8' 
 WHEN '7144' THEN '9' 
 WHEN '7621' THEN 'Q' 
 WHEN '7056' THEN 'R' 
 WHEN '7366' THEN 'S' 
 WHEN '9548' THEN '7' 
 WHEN '9636' THEN '8' 
 WHEN '9201' THEN '6' 
 WHEN '9496' THEN '9' 
 ELSE '4' 
 END BANK_ID,";
                }

                sSQL = sSQL + @"
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMP_NO = EMPLOYEE.EMP_NO AND PERIOD = '" + item.sYear + @"12')= CODE.CODE)OCCUPATION_CODE,
 CASE WHEN (SELECT YEAR(EMPLOYEE.HIRED_DATE))='" + item.sYear + @"' THEN HIRED_DATE ELSE NULL END HIRED_DATE,
 CASE WHEN (SELECT YEAR(EMPLOYEE.TERMINATION_DATE))<" + item.iIrasYear.ToString() + @" THEN TERMINATION_DATE ELSE NULL END TERMINATION_DATE
 , RTRIM(EMPLOYEE.E_PASS)E_PASS 
 FROM EMPLOYEE,COMPANIES C
 WHERE EMPLOYEE.EMP_NO IN ('" + item.sEmployeeList + @"')
 AND COMPANY_CODE = C.CompanyCode 
 ORDER BY EMP_NO";
            }

            // The employee rows land in the shared DataSet as "dt_IR8E_MAIN_Supp"; every later
            // pass edits that table in place.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_IR8E_MAIN_Supp");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            DataTable dtMainAddress = new DataTable();
            // The company's type 'C' address is fetched only when the fallback is enabled;
            // otherwise dtMainAddress stays empty and the fallback pass is skipped.
            if (IsForeign)
            {
                sSQL = "SELECT * FROM ADDRESSES WHERE ADDRESSTYPE = 'C' AND COMPANYCODE = '" + item.sCompanyCode + "' ";
                bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtMainAddress);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
            }

            // This is an inner join on COUNTRY, so an employee whose default address country has
            // no IRAS_NAT_2007 entry, or maps to code '300', gets no address row.
            sSQL = @" SELECT EMP_NO,ADDRESSTYPE,ADDRESSES.COUNTRY,ADDRESS1,ADDRESS2,ADDRESS3,POSTAL,BLOCKNO,STREETNAME,
 LEVEL,UNIT,IRAS_NAT_CODE AS IRAS_COUNTRY_CODE 
 FROM ADDRESSES,IRAS_NAT_2007 
 WHERE EMP_NO IN ('" + item.sEmployeeList + @"') 
 AND ISDEFAULT = 'T' 
 AND [IRAS_NAT_2007].IRAS_NAT_CODE <> '300'
 AND ADDRESSES.COUNTRY = IRAS_NAT_2007.COUNTRY";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AddressIRAS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            DataTable dtAddress = DbConn.dbDataSet.Tables["dt_AddressIRAS"];
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];

            // The fallback uses only the first company address row, whichever row that is.
            if (IsForeign && dtMainAddress.Rows.Count > 0)
            {
                if (dtMain != null && dtMain.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtMain.Rows)
                    {
                        DataRow[] drSelectedes = dtAddress.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                        if (drSelectedes == null || drSelectedes.Length == 0)
                        {
                            // An employee with no qualifying address row gets a new row built from
                            // the company address, with ADDRESSTYPE "6", COUNTRY "SINGAPORE" and
                            // country code "301"; BLOCKNO and the other unset columns stay null.
                            DataRow drNew = dtAddress.NewRow();
                            drNew["EMP_NO"] = dr["EMP_NO"];
                            drNew["ADDRESS1"] = dtMainAddress.Rows[0]["ADDRESS1"];
                            drNew["ADDRESS2"] = dtMainAddress.Rows[0]["ADDRESS2"];
                            drNew["ADDRESS3"] = dtMainAddress.Rows[0]["ADDRESS3"];
                            drNew["POSTAL"] = dtMainAddress.Rows[0]["POSTAL"];
                            drNew["ADDRESSTYPE"] = "6";
                            drNew["COUNTRY"] = "SINGAPORE";
                            drNew["IRAS_COUNTRY_CODE"] = "301";
                            dtAddress.Rows.Add(drNew);
                        }
                        else
                        {
                            // An existing row is treated as empty only when both ADDRESS1 and
                            // BLOCKNO are blank; then its address lines and postal code are
                            // replaced, while its type and country are kept.
                            if (drSelectedes[0]["ADDRESS1"].ToString().Trim() == string.Empty &&
                                drSelectedes[0]["BLOCKNO"].ToString().Trim() == string.Empty)
                            {
                                drSelectedes[0]["ADDRESS1"] = dtMainAddress.Rows[0]["ADDRESS1"];
                                drSelectedes[0]["ADDRESS2"] = dtMainAddress.Rows[0]["ADDRESS2"];
                                drSelectedes[0]["ADDRESS3"] = dtMainAddress.Rows[0]["ADDRESS3"];
                                drSelectedes[0]["POSTAL"] = dtMainAddress.Rows[0]["POSTAL"];
                            }
                        }
                    }
                }
            }

            // Commits the added and edited address rows so the selects below read them as
            // unchanged rows.
            dtAddress.AcceptChanges();
            // E-submission copies the structured address fields of the first matching address row
            // into the placeholder columns; employees with no match keep the placeholders.
            if (item.IsESubmission)
            {

                if (dtMain != null && dtMain.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtMain.Rows)
                    {
                        DataRow[] drSelected = dtAddress.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                        if (drSelected.Length > 0)
                        {
                            dr["ADDRESSTYPE"] = drSelected[0]["ADDRESSTYPE"];
                            dr["ADDRESS_COUNTRY"] = drSelected[0]["COUNTRY"];
                            dr["ADDRESS1"] = drSelected[0]["ADDRESS1"];
                            dr["ADDRESS2"] = drSelected[0]["ADDRESS2"];
                            dr["ADDRESS3"] = drSelected[0]["ADDRESS3"];
                            dr["POSTAL"] = drSelected[0]["POSTAL"];
                            dr["BLOCKNO"] = drSelected[0]["BLOCKNO"];
                            dr["STREETNAME"] = drSelected[0]["STREETNAME"];
                            dr["LEVEL"] = drSelected[0]["LEVEL"];
                            dr["UNIT"] = drSelected[0]["UNIT"];
                            dr["IRAS_COUNTRY_CODE"] = drSelected[0]["IRAS_COUNTRY_CODE"];
                        }
                    }
                    dtMain.AcceptChanges();
                }
            }
            else
            {
                // For printed forms, the address is flattened into ADDR1 to ADDR3 and POSTAL_CODE,
                // and hire dates before the report year are cleared.
                if (dtMain != null && dtMain.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtMain.Rows)
                    {
                        if (!item.IsESubmission)
                        {
                            // A hire year earlier than sYear is set to DBNull, so only hires
                            // inside the report year appear on the form.
                            if (dr["HIRED_DATE"] != null && dr["HIRED_DATE"].ToString() != string.Empty)
                            {
                                if (Convert.ToDateTime(dr["HIRED_DATE"]).Year < Convert.ToInt32(item.sYear))
                                    dr["HIRED_DATE"] = DBNull.Value;
                            }
                        }
                        DataRow[] drSelected = dtAddress.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                        if (drSelected.Length > 0)
                        {
                            dr["ADDR1"] = drSelected[0]["ADDRESS1"].ToString().Trim();
                            dr["ADDR2"] = drSelected[0]["ADDRESS2"].ToString().Trim();
                            // ADDR3 ends with the country. A blank ADDRESS3 gives just the
                            // country, and an ADDRESS3 equal to the country (ignoring case) gives
                            // the country once. Otherwise both are joined, e.g. "Kuala Lumpur" and
                            // "MALAYSIA" give "Kuala Lumpur, MALAYSIA".
                            if (drSelected[0]["ADDRESS3"].ToString().Trim() == string.Empty)
                                dr["ADDR3"] = drSelected[0]["COUNTRY"].ToString().Trim();
                            else
                                if (drSelected[0]["ADDRESS3"].ToString().Trim().ToUpper() == drSelected[0]["COUNTRY"].ToString().Trim().ToUpper())
                                    dr["ADDR3"] = drSelected[0]["COUNTRY"].ToString().Trim();
                                else
                                    dr["ADDR3"] = drSelected[0]["ADDRESS3"].ToString().Trim() + ", " + drSelected[0]["COUNTRY"].ToString().Trim();
                            dr["POSTAL_CODE"] = drSelected[0]["POSTAL"];
                        }
                    }
                    dtMain.AcceptChanges();
                }
            }
            // Empties the address table while leaving it in the DataSet, because its contents have
            // been copied into the main rows.
            dtAddress.Clear();

            // BONUS sums the Query.Decrypt expression for AMT_EE over non-trial ALLOW transactions
            // with the bonus pay codes, from sFromPeriod through the parameter's bonus period.
            // ISNULL turns "no rows" into 0, and the optional FLOOR rounds down. BONUS_APPROVAL
            // repeats the year's declared bonus column on every row.
            sSQL = @"SELECT EMP_NO,EMP_NAME,
 " + sFloor + "(ISNULL((SELECT ISNULL(SUM(" + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + @"),0)BONUS
 FROM P_HTRX P 
 WHERE  P.EMPCODE = EMPLOYEE.EMP_NO
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)
 AND P.PERIOD BETWEEN '" + item.sFromPeriod + "' AND '" + sBonusPeriod + @"'
 AND P.TRANSTYPE IN('ALLOW')
 AND P.PAYCODE IN ('" + item.sPayCodeBonus + "')" +
                    @" AND EMPLOYEE.EMP_NO=P.EMPCODE GROUP BY P.EMPCODE),0))BONUS, 
 (SELECT [1998_BONUS_DECLARED] FROM IR8APARA WHERE [YEAR]= '" + item.sYear + "'" + (EPayrollSession.IsMcoVersion == "1" ? (Convert.ToInt32(item.sYear) < 2017 ? " AND COMPANY_CODE='" + item.sCompanyCode + "'" : " AND CO_REG = '" + item.sRCBNo + "'") : "") + @")[BONUS_APPROVAL]
 FROM EMPLOYEE
 WHERE EMP_NO IN ('" + item.sEmployeeList + "')";

            // A failure here leaves the main table built but returns false with ErrMsg set.
            bResult = DbConn.OpenTable(sSQL, true, "dt_IR8E_INCOME_Supp");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            DataTable dtIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];


            List<DataRow> lstMainRow = new List<DataRow>();
            // Each merge row folds EMP_NO2 into EMP_NO. If both have income, EMP_NO2's bonus is
            // added to EMP_NO's, e.g. 1000 plus 500 gives 1500. EMP_NO2's income and main rows are
            // then removed.
            if (dtMerge != null && dtMerge.Rows.Count > 0)
            {
                foreach (DataRow dr in dtMerge.Rows)
                {
                    DataRow[] aEmp_no = null;
                    DataRow[] aEmp_no2 = null;

                    // The income row of the employee being merged away is removed even when the
                    // target has no income row, so its bonus is then dropped rather than moved.
                    aEmp_no = dtIncome.Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                    if (aEmp_no.Length > 0)
                    {
                        aEmp_no2 = dtIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (aEmp_no2.Length > 0)
                        {
                            SumDataRowGrossSUPP(aEmp_no, aEmp_no2);
                        }
                        // Removal comes after the sum, because SumDataRowGrossSUPP reads the
                        // removed row's BONUS.
                        RemoveDataRowSUPP(dtIncome, aEmp_no);
                    }

                    aEmp_no = null;
                    aEmp_no2 = null;
                    // The main row of the merged-away employee is removed whether or not it had
                    // income.
                    aEmp_no = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"].Select("EMP_NO='" + dr["EMP_NO2"].ToString().Trim() + "'");
                    if (aEmp_no.Length > 0)
                    {
                        RemoveDataRowSUPP(DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"], aEmp_no);
                    }
                }
            }

            // Unless zero amounts are wanted, employees whose bonus sums to exactly 0 lose both
            // their income and main rows.
            if (!item.bShowZeroSalary)
            {

                DataTable dtMasterIR8E = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
                List<DataRow> lstMasterDelete = new List<DataRow>();
                List<DataRow> lstIncomeDelete = new List<DataRow>();

                // Rows are collected first and removed after the loop, because removing rows from
                // a DataRowCollection while it is being enumerated throws an exception.
                foreach (DataRow dr in dtIncome.Rows)
                {
                    if (Convert.ToDouble(dr["BONUS"]) == 0)
                    {
                        lstIncomeDelete.Add(dr);
                        DataRow[] aMaster = dtMasterIR8E.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (aMaster.Length > 0)
                        {
                            for (int iMaster = 0; iMaster < aMaster.Length; iMaster++)
                            {
                                lstMasterDelete.Add(aMaster[iMaster]);
                            }
                        }
                    }
                }

                if (lstIncomeDelete.Count > 0)
                {
                    foreach (DataRow dr in lstIncomeDelete)
                    {
                        dtIncome.Rows.Remove(dr);
                    }
                }
                if (lstMasterDelete.Count > 0)
                {
                    foreach (DataRow dr in lstMasterDelete)
                    {
                        dtMasterIR8E.Rows.Remove(dr);
                    }
                }
            }
            // Clears the flag set at the start so later use of the same request object is not
            // treated as supplementary.
            item.ISSUPP = false;
            return bResult;
        }

        /// <summary>
        /// Removes each given row from dt; an empty array leaves the table unchanged, and the rows
        /// must belong to dt.
        /// </summary>
        protected void RemoveDataRowSUPP(DataTable dt, DataRow[] dr)
        {
            if (dr.Length > 0)
            {
                foreach (DataRow dataRow in dr)
                {
                    dt.Rows.Remove(dataRow);
                }
            }
        }

        /// <summary>
        /// Adds the first old row's BONUS into the first new row's BONUS as decimals, ignoring any
        /// further rows. Both arrays must be non-empty, which the merge loop checks before calling.
        /// BONUS comes from ISNULL(...,0), so neither value is null there.
        /// </summary>
        protected void SumDataRowGrossSUPP(DataRow[] drold, DataRow[] drnew)
        {
            drnew[0]["BONUS"] = Convert.ToDecimal(drold[0]["BONUS"]) + Convert.ToDecimal(drnew[0]["BONUS"]);
        }
        #endregion
    }
}
