/*
 * Builds SQL text for a monthly employee report, runs it through the supplied idbms connection and
 * returns the rows as DataTables. Each loader picks its SQL by idbms.DBMSType, with one text for
 * RepositoryType.SIX and one for RepositoryType.FIVE. Period filters come from query.Year and
 * query.Month. Most FIVE queries also append the caller's uQuery, xQuery and wQuery fragments
 * unchanged. LoadEmpserv and LoadPhtrx can wrap their SQL in statements that open and close a
 * symmetric key, and use Decrypt to read encrypted amount columns. DeleteUncompletedOed is the
 * only method that changes data.
 */
using System;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interfaces;
using System.Data;

namespace IEpayroll.Helpers
{
    /// <summary>
    /// The class has no fields, so every method depends only on its arguments and one instance can
    /// serve any number of calls in any order.
    /// </summary>
    public class ADTReportHelper
    {
        /// <summary>
        /// Returns one row per employee still employed at the report month, with personal data,
        /// hire and termination dates, codes mapped through CODE lookups, and weekly working hours.
        /// The FIVE text also returns this month's worked days, leave taken and hours figures.
        /// </summary>
        public DataTable LoadEmployee(IDBMS idbms, IQueryModel query)
        {
            string xStr = string.Empty;
            DataTable DT = new DataTable();

            // Used only by the SIX query. There the termination filter needs
            // MONTH(TERMINATION_DATE) >= query.Month, so for July a 30 June termination would fail
            // the test. This extra OR clause adds those employees back. Example: Year "2024",
            // Month "07" adds TERMINATION_DATE = '06/30/2024'.
            string strC2 = string.Empty;
            if (query.Month == "07" || query.Month == "7")
                strC2 = " OR (TERMINATION_DATE = '06/30/" + query.Year + "')";

            try
            {
                // If DBMSType matches neither case, xStr stays empty and that empty text is what
                // OpenTable receives.
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SIX:
                        // FUND_LEVY becomes a residency label: CLASS1 gives 'Singapore Citizen',
                        // PR gives 'PR', anything else gives 'Foreigner'. ID_TYPE maps CLASS1, PR,
                        // NONE and SPASS to SC, PR, EP and SP, and anything else to WP. WORK_HOUR
                        // is days per week times hours per day from PGRP_HDR for that year.
                        xStr = "SELECT ROWNUM() RN, COM.CO_REG, COM.CPOSTAL_CODE, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.SEX, EMPLOYEE.DOB, CASE TRIM(EMPLOYEE.FUND_LEVY) WHEN 'CLASS1' THEN 'Singapore Citizen' WHEN 'PR' THEN 'PR' ELSE 'Foreigner' END FUND_LEVY, CASE TRIM(EMPLOYEE.FUND_LEVY) WHEN 'CLASS1' THEN 'SC' WHEN 'PR' THEN 'PR' WHEN 'NONE' THEN 'EP' WHEN 'SPASS' THEN 'SP' ELSE 'WP' END ID_TYPE, EMPLOYEE.NEW_IC, OCU.[DESC] OCU, DEP.[DESC] DEP, EMPLOYEE.HIRED_DATE,EMPLOYEE.TERMINATION_DATE, EDU.APY_MSG EDU, OCU.N3CLAIM OCUGROUP, TRIM(TER.APY_MSG) LEAVING, EMPLOYEE.PAY_TYPE, EMPLOYEE.BONUS_FACTOR, PG.DAY_WORKPERWEEK * PG.HOURWORK WORK_HOUR, CAT.MAPCODE CAT FROM EMPLOYEE LEFT JOIN CODE OCU ON OCU.CODE = EMPLOYEE.OCCUPATION_CODE AND OCU.CATEGORY = 'OCU' LEFT JOIN CODE DEP ON DEP.CODE = EMPLOYEE.DEPARTMENT_CODE AND DEP.CATEGORY = 'DEP' LEFT JOIN CODE EDU ON EDU.CODE = EMPLOYEE.EDUCATION_C0DE AND EDU.CATEGORY = 'EDU' LEFT JOIN CODE TER ON TER.CODE = EMPLOYEE.REASON_TERMINATE_CODE AND TER.CATEGORY = 'TER' LEFT JOIN CODE CAT ON CAT.CODE = EMPLOYEE.CATEGORY_CODE AND CAT.CATEGORY = 'CAT' LEFT JOIN PAYPARA2 COM ON COM.CODE = EMPLOYEE.COMPANY_CODE LEFT JOIN PGRP_HDR PG ON PG.PAY_GROUP = EMPLOYEE.PAY_GROUP AND YEAR = " + query.Year + " WHERE ((YEAR(TERMINATION_DATE) >= " + query.Year + " AND MONTH(TERMINATION_DATE) >= " + query.Month + ") OR TERMINATION_DATE IS NULL " + strC2 + ")";
                        break;
                    case RepositoryType.FIVE:
                        // ID_TYPE comes from FW_LEVY for the employee's class, the report year and
                        // PERIOD_PART 1, with both citizen and PR shown as 'Singapore Citizen/
                        // PR'. Dates are formatted with style 23 and the dashes are removed, so
                        // 2024-07-15 becomes 20240715. The period literal is Year followed by
                        // Month, so "2024" and "07" give 202407. Approved leave counts only for
                        // codes with no LEAVE_SCHEME. MAPCODE_DATAITEM 'U' sums as unpaid leave
                        // and 'P' as paid leave. WORK_HOUR is rounded to one decimal, so 5.5 days
                        // times 8 hours gives 44.0.
                        xStr = "SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO) RN, COM.RegistrationNumber CO_REG, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.SEX, EMPLOYEE.DOB, CASE RTRIM(EMPLOYEE.FUND_LEVY)" +
                                "WHEN 'CLASS1' THEN 'Singapore Citizen' WHEN 'PR' THEN 'PR' WHEN 'PR_ER' THEN 'PR' ELSE" +
                                "'Foreigner' END FUND_LEVY, CASE RTRIM(ISNULL(F.ID_TYPE,'')) WHEN 'Singapore Citizen' THEN 'Singapore Citizen/ PR'" +
                                " WHEN 'PR' THEN 'Singapore Citizen/ PR'  ELSE F.ID_TYPE" +
                                " END ID_TYPE" + ", EMPLOYEE.NEW_IC, REPLACE(CONVERT(CHAR(10), EMPLOYEE.HIRED_DATE, 23),'-','') HIRED_DATE," +
                                " REPLACE(CONVERT(CHAR(10), EMPLOYEE.TERMINATION_DATE, 23),'-','') TERMINATION_DATE, EDU.MAPCODE_DATAITEM EDU, RTRIM(TER.MAPCODE_DATAITEM) LEAVING," +
                                " PAT.MAPCODE_DATAITEM PAY_TYPE, EMPLOYEE.PAY_TYPE PAYT, EMPLOYEE.BONUS_FACTOR, ROUND(PG.DayWorkPerWeek * PG.WorkingHours,1)  WORK_HOUR," +
                                " (SELECT SUM(ISNULL(TOTAL,0)) FROM PGRP_TRX PT WHERE PT.PERIOD = " + query.Year + query.Month + " AND PT.PAY_GROUP = EMPLOYEE.PAY_GROUP) WORK_MONTH," +
                                " ISNULL((SELECT SUM(ISNULL(FREQUENCY,0)) FROM P_HTRX P WHERE P.PERIOD = " + query.Year + query.Month + " AND P.PAYCODE = 'BASIC' AND P.EMPCODE = EMPLOYEE.EMP_NO),0) ACTUAL_WORK, EMPLOYEE.PERFORMING_HR, EMPLOYEE.PRIMARY_HR, EMPLOYEE.SECONDARY_HR, EMPLOYEE.HR_HELD, " +
                                "ISNULL((SELECT SUM(ISNULL(EL.[DAY],0)) FROM LEAV_TRX EL LEFT JOIN CODE LEA ON LEA.CODE = EL.LEAVE_CODE" +
                                " AND LEA.CATEGORY = 'LEA' AND ISNULL(LEA.LEAVE_SCHEME,'') = '' WHERE EL.APPROVED = 'Y' AND [PERIOD] = " + query.Year + query.Month + " AND LEA.MAPCODE_DATAITEM = 'U' AND EL.EMPCODE = EMPLOYEE.EMP_NO),0) UNPAID_LEAVE, " +
                                "ISNULL((SELECT SUM(ISNULL(EL.[DAY],0)) FROM LEAV_TRX EL LEFT JOIN CODE LEA ON LEA.CODE = EL.LEAVE_CODE" +
                                " AND LEA.CATEGORY = 'LEA' AND ISNULL(LEA.LEAVE_SCHEME,'') = '' WHERE EL.APPROVED = 'Y' AND [PERIOD] = " + query.Year + query.Month + " AND LEA.MAPCODE_DATAITEM = 'P' AND EL.EMPCODE = EMPLOYEE.EMP_NO),0) PAID_LEAVE, " +
                                "ISNULL((SELECT SUM(ISNULL(EL.[HOUR],0)) FROM LEAV_TRX EL LEFT JOIN CODE LEA ON LEA.CODE = EL.LEAVE_CODE" +
                                " AND LEA.CATEGORY = 'LEA' AND ISNULL(LEA.LEAVE_SCHEME,'') = '' WHERE EL.APPROVED = 'Y' AND [YEAR] = " + query.Year + query.Month + " AND LEA.MAPCODE_DATAITEM IN ('P','U') AND EL.EMPCODE = EMPLOYEE.EMP_NO),0) LEAVE_HOUR_TAKEN, " +
                                "ISNULL((SELECT ISNULL(WorkingHours,0) FROM PayGroupMaster PGM WHERE PGM.YEAR = " + query.Year + " AND PGM.PAYGROUP = EMPLOYEE.PAY_GROUP),0) WHOUR," +
                                "OCU_MD.MAPCODE_EXTRA1 MAIN_JOB_DUTY" +
                                " FROM EMPLOYEE LEFT JOIN CODE OCU_MD ON OCU_MD.CODE = EMPLOYEE.OCCUPATION_CODE AND OCU_MD.CATEGORY = 'OCU' " +
                                "LEFT JOIN CODE EDU ON EDU.CODE = EMPLOYEE.EDUCATION_CODE" +
                                " AND EDU.CATEGORY = 'EDU' LEFT JOIN CODE TER ON TER.CODE = EMPLOYEE.REASON_TERMINATE_CODE" +
                                " AND TER.CATEGORY = 'TER' LEFT JOIN CODE PAT ON PAT.CODE = EMPLOYEE.PAY_TYPE" +
                                " AND PAT.CATEGORY = 'PAT' LEFT JOIN Companies COM ON COM.CompanyCode = EMPLOYEE.COMPANY_CODE LEFT JOIN FW_LEVY AS F ON RTRIM(EMPLOYEE.FUND_LEVY) = RTRIM(F.CLASS)" +
                                " AND F.[YEAR] = " + query.Year + " AND F.PERIOD_PART = 1" +
                                " LEFT JOIN PayGroupMaster PG ON PG.PayGroup = EMPLOYEE.PAY_GROUP AND PG.YEAR = " + query.Year +
                                " WHERE ((YEAR(TERMINATION_DATE) > " + query.Year + ") OR (YEAR(TERMINATION_DATE) = " + query.Year + " AND MONTH(TERMINATION_DATE) >= " + query.Month + ") OR TERMINATION_DATE IS NULL ) " +
                                query.uQuery +
                                query.xQuery +
                                query.wQuery;

                        break;
                }

                DT = idbms.OpenTable(xStr, null, null);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return DT;
        }

        /// <summary>
        /// Returns employment terms per employee: tenure text, employment type, a re-hire code,
        /// expiry date and effective date. RE_HIRED maps T, F, C and N to '1' to '4', and any other
        /// value to '5'.
        /// </summary>
        public DataTable LoadEmploymt(IDBMS idbms, IQueryModel query)
        {
            string xStr = string.Empty;
            DataTable DT = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SIX:
                        xStr = "SELECT EMP_NO, APY_MSG TEN, MAPCODE TYPE_EMP,CASE TRIM(EMPLOYMT.RE_HIRED) WHEN 'T' THEN '1' WHEN 'F' THEN '2' WHEN 'C' THEN '3' WHEN 'N' THEN '4' ELSE '5' END RE_HIRED, [EXPIRY_DATE], REEMPLOY_DATE EFFECTIVE_DATE FROM EMPLOYMT LEFT JOIN CODE ON CODE.CODE = EMPLOYMT.TENURE_SERV AND CODE.CATEGORY = 'TEN' ";
                        break;
                    case RepositoryType.FIVE:
                        // ROW_NUMBER is numbered per EMP_NO with the newest EFFECTIVE_DATE first,
                        // so RN <= 1 keeps only the latest EMPLOYMT record for each employee. For
                        // example, rows dated 2022 and 2024 keep only the 2024 row.
                        xStr = "SELECT EMPLOYMT.EMP_NO, TEN, TYPE_EMP, RE_HIRED, [EXPIRY_DATE], EFFECTIVE_DATE" +
                            " FROM EMPLOYEE LEFT JOIN ( SELECT EMP_NO, APY_MSG TEN," +
                            " MAPCODE_DATAITEM TYPE_EMP, CASE RTRIM(EMPLOYMT.RE_HIRED) WHEN 'T' THEN '1'" +
                            " WHEN 'F' THEN '2' WHEN 'C' THEN '3' WHEN 'N' THEN '4' ELSE '5' END RE_HIRED, [EXPIRY_DATE], EFFECTIVE_DATE," +
                            " ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY EFFECTIVE_DATE DESC) AS RN FROM EMPLOYMT" +
                            " LEFT JOIN CODE ON CODE.CODE = EMPLOYMT.TENURE_SERV AND CODE.CATEGORY = 'TEN' ) EMPLOYMT" +
                            " ON EMPLOYEE.EMP_NO = EMPLOYMT.EMP_NO WHERE RN <= 1 " +
                            query.uQuery + query.xQuery + query.wQuery;
                        break;
                }

                DT = idbms.OpenTable(xStr, null, null);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return DT;
        }

        /// <summary>
        /// Returns each employee's salary for the period, with occupation and department
        /// descriptions and a mapped code from the CODE table. The CODE category for that mapping
        /// is chosen by a setting in E_SETUP0.
        /// </summary>
        public DataTable LoadEmpserv(IDBMS idbms, IQueryModel query)
        {
            string xStr = string.Empty;
            DataTable DT = new DataTable();
            string premiseCode = string.Empty;
            string xStr2 = string.Empty;
            try
            {
                // The setting picks which employee column is matched against CODE for the CST
                // output. When the setting is missing or NULL, the value "CST" is used. Otherwise
                // the value is trimmed and upper-cased before the comparisons below.
                string currentPremise = "SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'epayroll' AND PARAM = 'oed_premise_mapcode' ";
                object ocurrentPremise = idbms.ExecuteScalar(currentPremise, null);
                if (ocurrentPremise == DBNull.Value || ocurrentPremise == null)
                    premiseCode = "CST";
                else
                    premiseCode = ocurrentPremise.ToString().Trim().ToUpper();
                string tempStr = "";
                string tempStr2 = "";

                // Only the exact value "T" opens a key. Decrypt, however, wraps a column for any
                // value that is not blank or "F".
                if (query.isDBEncrypt == "T")
                {
                    string EncryptPhraseString = "";
                    string SymmetricKeyName = "SymmetricKey1";

                    // A blank or "1" level selects the first passphrase and "2" selects the
                    // second. Any other level throws before any SQL runs.
                    if (query.EncryptPhraseLevel.Trim() == "" || query.EncryptPhraseLevel.Trim() == "1")
                        EncryptPhraseString = "<symmetric-key-password-1>";
                    else if (query.EncryptPhraseLevel.Trim() == "2")
                        EncryptPhraseString = "<symmetric-key-password-2>";
                    else
                        throw new Exception("Encrypt Phrase Level is not found. Please contact your vendor 2.");

                    // The key is checked for existence before any text is built. A missing key
                    // raises an exception instead of sending an OPEN statement that would fail.
                    string checkKeyCount = "SELECT count(1) FROM sys.symmetric_keys WHERE [name] = '" + SymmetricKeyName + "'";
                    object oCheckKeyCount = idbms.ExecuteScalar(checkKeyCount, null);
                    // The OPEN statement is placed before the SELECT in the same batch, so
                    // DecryptByKey in the query can read the encrypted columns while the key is
                    // open.
                    if (Convert.ToInt32(oCheckKeyCount) > 0)
                        tempStr = "open symmetric key " + SymmetricKeyName + " decryption by password='" + EncryptPhraseString + "'\r\n";
                    else
                        throw new Exception("Your database is not encrypted. Please contact your vendor 2.");

                    // tempStr2 is appended after the query so the key is closed in the same batch
                    // that opened it.
                    tempStr2 = "CLOSE SYMMETRIC KEY SymmetricKey1;";
                }


                // In multi-currency mode the salary is converted with the period's exchange rate,
                // for example 1000 at EX_RATE 1.35 gives 1350. The inner joins to EXRATE and
                // paypara1 keep only employees whose currency has a rate into the local currency
                // code.
                if (query.MultiCurrencyCode == "MULTI")
                {
                    xStr = tempStr +
                            "SELECT " + Environment.NewLine +
                             "EMPLOYEE.EMP_NO, " + Environment.NewLine +
                            "(ISNULL(" + Decrypt("ES.NEW_SALARY", query.isDBEncrypt) + ",0) * EX.EX_RATE) AS NEW_SALARY, " + Environment.NewLine +
                            "OCU.[DESC] AS OCU, " + Environment.NewLine +
                            "OCU.N1CLAIM AS OCUGROUP, " + Environment.NewLine +
                            "OCU.MAPCODE_DATAITEM AS PWM," + Environment.NewLine +
                            "DEP.[DESC] AS DEP, " + Environment.NewLine +
                            "CD.MAPCODE_DATAITEM AS CST, " + Environment.NewLine +
                            "'' AS CST2," + Environment.NewLine +
                            "'' AS CST3 " + Environment.NewLine +
                            "FROM EMPLOYEE  " + Environment.NewLine +
                            "LEFT JOIN EMPSERV ES ON EMPLOYEE.EMP_NO = ES.EMP_NO " + Environment.NewLine +
                            "AND [PERIOD] =" + query.Year + query.Month + Environment.NewLine +
                            "INNER JOIN EXRATE AS EX ON EMPLOYEE.FCURR_CODE = EX.CURR" + Environment.NewLine +
                            "INNER JOIN paypara1 AS LC ON LC.LOCAL_CURR_CODE = EX.EXCODE" + Environment.NewLine +
                            "LEFT JOIN CODE OCU ON OCU.CODE = ES.OCCUPATION" + Environment.NewLine +
                            "AND OCU.CATEGORY = 'OCU' " + Environment.NewLine +
                            "LEFT JOIN CODE DEP ON DEP.CODE = ES.DEPARTMENT" + Environment.NewLine +
                            "AND DEP.CATEGORY = 'DEP' " + Environment.NewLine;
                    // Eight premise codes each map to the employee column matched against CODE.
                    // For example, "DEP" joins CD.CODE = ES.DEPARTMENT with CD.CATEGORY = 'DEP',
                    // and CD.MAPCODE_DATAITEM is returned as CST.
                    if (premiseCode == "CLS")
                        xStr2 = " EMPLOYEE.CLASSIFICATION_CODE ";
                    else if (premiseCode == "DEP")
                        xStr2 = " ES.DEPARTMENT ";
                    else if (premiseCode == "CAT")
                        xStr2 = " ES.CATEGORY ";
                    else if (premiseCode == "CST")
                        xStr2 = " ES.COST_CENTRE ";
                    else if (premiseCode == "SEC")
                        xStr2 = " ES.SECTION ";
                    else if (premiseCode == "JOB")
                        xStr2 = " ES.JOB_GRADE ";
                    else if (premiseCode == "OVL")
                        xStr2 = " ES.GRADE ";
                    else if (premiseCode == "DIV")
                        xStr2 = " ES.DIVISION ";
                    // Rows with a zero EX_RATE, or with a rate from a period other than the report
                    // period, are dropped. CST2 and CST3 are always empty strings.
                    xStr = xStr +
                            "LEFT JOIN CODE CD ON CD.CODE = " + xStr2 + " AND CD.CATEGORY = '" + premiseCode + "'  WHERE 1=1 " + Environment.NewLine +
                            "AND Ex.EX_RATE<>0 " + Environment.NewLine +
                            "AND Ex.[PERIOD]=" + query.Year + query.Month + Environment.NewLine +
                            query.uQuery + Environment.NewLine +
                            query.xQuery + Environment.NewLine +
                            query.wQuery;

                }
                else
                {
                    // Same columns as the multi-currency branch, but NEW_SALARY is returned
                    // unconverted and there are no EXRATE joins.
                    xStr = tempStr + "\r\n " +
                            "SELECT EMPLOYEE.EMP_NO, ISNULL(" + Decrypt("ES.NEW_SALARY", query.isDBEncrypt) + ",0) NEW_SALARY, OCU.[DESC] OCU, OCU.N1CLAIM OCUGROUP, OCU.MAPCODE_DATAITEM PWM, DEP.[DESC] DEP, CD.MAPCODE_DATAITEM CST, '' CST2, '' CST3 FROM EMPLOYEE LEFT JOIN EMPSERV ES ON EMPLOYEE.EMP_NO = ES.EMP_NO AND PERIOD = " + query.Year + query.Month +
                            "LEFT JOIN CODE OCU ON OCU.CODE = ES.OCCUPATION AND OCU.CATEGORY = 'OCU' LEFT JOIN CODE DEP ON DEP.CODE = ES.DEPARTMENT AND DEP.CATEGORY = 'DEP' ";
                    if (premiseCode == "CLS")
                        xStr2 = " EMPLOYEE.CLASSIFICATION_CODE ";
                    else if (premiseCode == "DEP")
                        xStr2 = " ES.DEPARTMENT ";
                    else if (premiseCode == "CAT")
                        xStr2 = " ES.CATEGORY ";
                    else if (premiseCode == "CST")
                        xStr2 = " ES.COST_CENTRE ";
                    else if (premiseCode == "SEC")
                        xStr2 = " ES.SECTION ";
                    else if (premiseCode == "JOB")
                        xStr2 = " ES.JOB_GRADE ";
                    else if (premiseCode == "OVL")
                        xStr2 = " ES.GRADE ";
                    else if (premiseCode == "DIV")
                        xStr2 = " ES.DIVISION ";
                    // WHERE 1=1 lets the caller's fragments start with AND even when all three are
                    // empty.
                    xStr = xStr +
                            "LEFT JOIN CODE CD ON CD.CODE = " + xStr2 + " AND CD.CATEGORY = '" + premiseCode + "'  WHERE 1=1 " + query.uQuery + query.xQuery + query.wQuery;
                    xStr = xStr + "\r\n " + tempStr2;
                }

                DT = idbms.OpenTable(xStr, null, null);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return DT;
        }

        /// <summary>
        /// Returns the period's pay totals per employee: gross wage and overtime, plus an
        /// allowance-based adjustment in the FIVE text. The encrypted-key setup follows the same
        /// rules as in LoadEmpserv.
        /// </summary>
        public DataTable LoadPhtrx(IDBMS idbms, IQueryModel query)
        {
            string xStr = string.Empty;
            DataTable DT = new DataTable();

            string strCycle = string.Empty;

            try
            {
                string tempStr = "";
                string tempStr2 = "";

                if (query.isDBEncrypt == "T")
                {
                    string EncryptPhraseString = "";
                    string SymmetricKeyName = "SymmetricKey1";

                    if (query.EncryptPhraseLevel.Trim() == "" || query.EncryptPhraseLevel.Trim() == "1")
                        EncryptPhraseString = "<symmetric-key-password-1>";
                    else if (query.EncryptPhraseLevel.Trim() == "2")
                        EncryptPhraseString = "<symmetric-key-password-2>";
                    else
                        throw new Exception("Encrypt Phrase Level is not found. Please contact your vendor 2.");

                    string checkKeyCount = "SELECT count(1) FROM sys.symmetric_keys WHERE [name] = '" + SymmetricKeyName + "'";
                    object oCheckKeyCount = idbms.ExecuteScalar(checkKeyCount, null);
                    if (Convert.ToInt32(oCheckKeyCount) > 0)
                        tempStr = "open symmetric key " + SymmetricKeyName + " decryption by password='" + EncryptPhraseString + "'\r\n";
                    else
                        throw new Exception("Your database is not encrypted. Please contact your vendor 2.");

                    tempStr2 = "CLOSE SYMMETRIC KEY SymmetricKey1;";
                }

                switch (idbms.DBMSType)
                {
                    case RepositoryType.SIX:
                        // For July, employees who ended on 30 June of the same year are removed
                        // from the July rows. Their June rows are then added by a UNION. With Year
                        // "2024" this reads period '202406' for those employees. The OT column in
                        // both parts sums OTHRS from P_DTRXOT for the same period, cycle and
                        // employee.
                        if (query.Month == "07" || query.Month == "7")
                            strCycle = "AND EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE TERMINATION_DATE = '06/30/" + query.Year + "') " +
                                "UNION SELECT EMPCODE EMP_NO, GROSS_WAGE, NVC, (SELECT SUM(OTHRS) FROM P_DTRXOT OT WHERE OT.PERIOD = P_HTRX.PERIOD AND OT.CYCLE = P_HTRX.CYCLE AND OT.EMPCODE = P_HTRX.EMPCODE) OT" +
                                " FROM P_HTRX WHERE PERIOD = '" + query.Year + "06' AND CYCLE IN ('" + query.Cycle + "') AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE TERMINATION_DATE = '06/30/" + query.Year + "') ";
                        xStr = "SELECT EMPCODE EMP_NO, GROSS_WAGE, NVC, (SELECT SUM(OTHRS) FROM P_DTRXOT OT WHERE OT.PERIOD = P_HTRX.PERIOD AND OT.CYCLE = P_HTRX.CYCLE AND OT.EMPCODE = P_HTRX.EMPCODE) OT" +
                                " FROM P_HTRX WHERE PERIOD = '" + query.Year + query.Month + "' AND CYCLE IN ('" + query.Cycle + "') " + strCycle;
                        break;
                    case RepositoryType.FIVE:
                        // MULTI reads the CV_AMT columns and other modes read the AMT columns.
                        // Either way, the period's rows are decrypted once into #TEMPTABLEDI so
                        // every later subquery works on plain numbers.
                        if (query.MultiCurrencyCode == "MULTI")
                        {
                            xStr = tempStr + "\r\n " +
                                "SELECT EMPCODE,PAYCODE,ISNULL(" + Decrypt("CV_AMT_EE", query.isDBEncrypt) + ", 0) AMT_EE,ISNULL(" + Decrypt("CV_AMT_ER", query.isDBEncrypt) + ", 0) AMT_ER,TRANSTYPE,FREQUENCY INTO #TEMPTABLEDI FROM P_HTRX WHERE PERIOD = '" + query.Year + query.Month + "'; ";
                        }
                        else
                        {
                            xStr = tempStr + "\r\n " +
                                "SELECT EMPCODE,PAYCODE,ISNULL(" + Decrypt("AMT_EE", query.isDBEncrypt) + ", 0) AMT_EE,ISNULL(" + Decrypt("AMT_ER", query.isDBEncrypt) + ", 0) AMT_ER,TRANSTYPE,FREQUENCY INTO #TEMPTABLEDI FROM P_HTRX WHERE PERIOD = '" + query.Year + query.Month + "'; ";
                        }
                        // NULL employee amounts in the temp table are set to 0 before any sums.
                        // GROSS_WAGE sums the GROSS_WAGE paycode. GROSS_WAGE_NEW adds allowance
                        // adjustments. For IS_GROSS '' or 'S', a negative amount flagged T is
                        // added and a positive amount flagged F is subtracted. For IS_GROSS 'A', F
                        // amounts are subtracted, and for 'D', T amounts are added. Example: 'S'
                        // with F and 200 gives -200, and 'D' with T and 50 gives +50, so the total
                        // is -150.
                        xStr = xStr +
                        "\nupdate #TEMPTABLEDI set AMT_EE = ISNULL(AMT_EE,0);\n" +
                        "SELECT EMPLOYEE.EMP_NO, GROSS_WAGE, GROSS_WAGE_NEW, OT FROM EMPLOYEE\n" +
                        "LEFT JOIN (SELECT DISTINCT EMPCODE EMP_NO,\n" +
                        "(SELECT SUM(ISNULL(AMT_EE, 0)) FROM #TEMPTABLEDI P WHERE P.EMPCODE = P_HTRX.EMPCODE AND P.PAYCODE = 'GROSS_WAGE') GROSS_WAGE, " + "\r\n" +
                        "	ISNULL((SELECT SUM( CASE WHEN AMT_EE < 0 AND A.IS_OED_GROSSWAGE = 'T' THEN AMT_EE		" + "\r\n" +
                        "	  WHEN AMT_EE > 0 AND A.IS_OED_GROSSWAGE = 'F' THEN AMT_EE * -1 	" + "\r\n" +
                        "	  ELSE 0 END )	" + "\r\n" +
                        "	FROM #TEMPTABLEDI P 	" + "\r\n" +
                        "	INNER JOIN ALLOWNCE A	" + "\r\n" +
                        "	ON P.PAYCODE = A.ALLOW_CODE	" + "\r\n" +
                        " AND P.TRANSTYPE = 'ALLOW'" + "\r\n" +
                        "	AND A.YEAR = " + query.Year + "\r\n" +
                        "	AND A.IS_GROSS IN ('','S')	" + "\r\n" +
                        "	WHERE P.EMPCODE = P_HTRX.EMPCODE ) ,0) 	" + "\r\n" +
                        "	+	" + "\r\n" +
                        "	ISNULL((SELECT SUM( CASE WHEN A.IS_OED_GROSSWAGE = 'F' THEN AMT_EE * -1 	" + "\r\n" +
                        "	  ELSE 0 END )	" + "\r\n" +
                        "	FROM #TEMPTABLEDI P 	" + "\r\n" +
                        "	INNER JOIN ALLOWNCE A	" + "\r\n" +
                        "	ON P.PAYCODE = A.ALLOW_CODE	" + "\r\n" +
                        " AND P.TRANSTYPE = 'ALLOW'" + "\r\n" +
                        "	AND A.YEAR = " + query.Year + "\r\n" +
                        "	AND A.IS_GROSS IN ('A')	" + "\r\n" +
                        "	WHERE P.EMPCODE = P_HTRX.EMPCODE ),0) 	" + "\r\n" +
                        "	+	" + "\r\n" +
                        "	ISNULL((SELECT SUM( CASE WHEN A.IS_OED_GROSSWAGE = 'T' THEN AMT_EE	" + "\r\n" +
                        "	  ELSE 0 END )	" + "\r\n" +
                        "	FROM #TEMPTABLEDI P 	" + "\r\n" +
                        "	INNER JOIN ALLOWNCE A	" + "\r\n" +
                        "	ON P.PAYCODE = A.ALLOW_CODE	" + "\r\n" +
                        " AND P.TRANSTYPE = 'ALLOW'" + "\r\n" +
                        "	AND A.YEAR = " + query.Year + "\r\n" +
                        "	AND A.IS_GROSS IN ('D')	" + "\r\n" +
                        "	WHERE P.EMPCODE = P_HTRX.EMPCODE ),0)	" + "\r\n" +
                        "	GROSS_WAGE_NEW,	" + "\r\n" +
                        " ISNULL((SELECT SUM(ISNULL(FREQUENCY, 0)) FROM #TEMPTABLEDI P WHERE P.EMPCODE = P_HTRX.EMPCODE AND P.TRANSTYPE = 'OVERTIME' AND AMT_EE <> 0),0) OT " +
                        " FROM #TEMPTABLEDI P_HTRX" +
                        " ) P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMP_NO" +
                        " WHERE ISNULL(GROSS_WAGE_NEW,0) + ISNULL(GROSS_WAGE,0) + ISNULL(OT,0) > 0 " + query.uQuery + query.xQuery + query.wQuery +
                        "\n DROP TABLE #TEMPTABLEDI " + "\r\n"
                        + tempStr2;
                        break;
                }

                DT = idbms.OpenTable(xStr, null, null);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return DT;
        }

        /// <summary>
        /// Returns each employee's full annual-leave entitlement (LEAVE_CODE 'ANNU') for the report
        /// year, which is used as FIN_PERIOD.
        /// </summary>
        public DataTable LoadEmpent(IDBMS idbms, IQueryModel query)
        {
            string xStr = string.Empty;
            DataTable DT = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SIX:
                        xStr = "SELECT EMPCODE EMP_NO, [FULL] FROM EMPENT WHERE FIN_PERIOD = '" + query.Year + "' AND LEAVE_CODE = 'ANNU' ";
                        break;
                    case RepositoryType.FIVE:
                        // Starting from EMPLOYEE with a left join keeps employees who have no
                        // entitlement row, and ISNULL reports their FULL as 0.
                        xStr = "SELECT EMP_NO, ISNULL([FULL], 0) [FULL] FROM EMPLOYEE LEFT JOIN EMPENT ON FIN_PERIOD = '" + query.Year + "' AND LEAVE_CODE = 'ANNU' AND EMP_NO = EMPCODE WHERE 1=1 " + query.uQuery + query.xQuery + query.wQuery;
                        break;
                }

                DT = idbms.OpenTable(xStr, null, null);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return DT;
        }

        /// <summary>
        /// Reads the two IRASAPI_SETUP rows whose codes are listed in the query, for FIVE only. SIX
        /// builds no query text, and the query parameter is not used.
        /// </summary>
        public DataTable LoadMOMParam(IDBMS idbms, IQueryModel query)
        {
            string xStr = string.Empty;
            DataTable DT = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SIX:
                        xStr = "";
                        break;
                    case RepositoryType.FIVE:
                        xStr = "SELECT * FROM IRASAPI_SETUP WHERE CODE IN ('APEX_MOM_REQ_NAME','APEX_MOM_REQ_EMAIL') ";
                        break;
                }

                DT = idbms.OpenTable(xStr, null, null);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return DT;
        }

        public DataTable LoadCompanyReg(IDBMS idbms, IQueryModel query, IInputModel input)
        {
            string xStr = string.Empty;
            DataTable DT = new DataTable();

            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SIX:
                        xStr = "";
                        break;
                    case RepositoryType.FIVE:
                        // A null company name becomes an empty string. Single quotes are doubled
                        // so the value stays one SQL literal, for example O'Neil becomes O''Neil.
                        xStr = "SELECT RegistrationNumber FROM Companies WHERE COMPANYCODE = '" + (input.COMPANYNAME ?? "").Replace("'", "''") + "';";
                        break;
                }

                DT = idbms.OpenTable(xStr, null, null);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return DT;
        }

        /// <summary>
        /// Deletes the report period's APEXAPI rows with SUB_STATUS 'G' and returns the count that
        /// idbms.ExecuteNonQuery reports. Any exception is passed on to the caller.
        /// </summary>
        public int DeleteUncompletedOed(IDBMS idbms, IQueryModel query, IInputModel input)
        {
            string xStr = string.Empty;
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SIX:
                        xStr = "";
                        break;
                    case RepositoryType.FIVE:
                        xStr = "DELETE FROM APEXAPI WHERE PERIOD = '" + query.Year + query.Month + "' AND SUB_STATUS = 'G'; ";
                        break;
                }

                int i;
                i = idbms.ExecuteNonQuery(xStr, null);
                return i;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns SQL text, not a value. With KeyName "T", Decrypt("AMT_EE", "T") gives the column
        /// wrapped in DecryptByKey and converted to varchar and then float. With "F" or a blank,
        /// the field name comes back unchanged. A null KeyName throws on Trim.
        /// </summary>
        public static string Decrypt(string FieldName, string KeyName)
        {
            if (KeyName.Trim() != "" && KeyName.Trim() != "F")
                return "convert(float,CONVERT(varchar, DecryptByKey(" + FieldName.ToString() + "))) ";
            return FieldName;
        }
    }
}
