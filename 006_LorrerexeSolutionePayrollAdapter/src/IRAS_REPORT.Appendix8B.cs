/*
 * Loads share-option data for a year and batch into named tables of DbConn.dbDataSet, and
 * separately loads each employee's tax-exemption indicator. GetAppendix8B works in three stages:
 * it rejects the run if any duplicate share record exists, then loads a main employee table, then
 * loads one table per share type (A_ESOP, B_EESOP, C_CSOP, D_ERIS). Each stage builds its SQL in
 * the shared sSQL field, runs it through DbConn.OpenTable, and stops at the first failure with
 * DbConn's error copied into sErrMsg. Values taken from item are placed inside quoted SQL literals
 * only after SqlText or SqlTextList has doubled their quotes.
 */
using System;
using System.Linq;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Splits the text on the quote-comma-quote separator, escapes each piece with SqlText and
        /// rejoins with the same separator, so the result fits between the outer quotes of IN
        /// ('...'). Example: "E01','E0'2" becomes "E01','E0''2". Null gives IN (''), which matches
        /// only a blank EMP_NO.
        /// </summary>
        private static string SqlTextList(object value)
        {
            return value == null ? "" : string.Join("','", value.ToString().Split(new[] { "','" }, StringSplitOptions.None).Select(s => SqlText(s)));
        }

        /* Get Share Option Report 
        bWithTrans - Transaction Flag
        DbConn - DbConnect */

        public bool GetAppendix8B(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Duplicate check: four UNIONed blocks, one per TYPE, each grouping on every reported
            // column and keeping only groups with more than one row. Any row returned means an
            // employee has two identical share records of that type.
            sSQL = "SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(EMP_NO) AS NOOFREC\r\n";
            sSQL += " FROM APPD8B\r\n";
            sSQL += " WHERE [TYPE] = 'A_ESOP'\r\n";
            sSQL += " AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n";
            sSQL += " AND NUM_SHARE_ACQ  <> 0\r\n";
            sSQL += " AND GRPID >=1  AND GRPID <=999\r\n";
            sSQL += " AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n";
            // The optional company filter stays on the same line as REC_ID, which is why the
            // following GROUP BY string begins with its own line break.
            sSQL += " AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + (item.IsMcoVersion ? "  AND COMPANYCODE = \'" + SqlText(item.sCompanyCode) + "\'" : "");
            sSQL += "\r\n GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ\r\n";
            // Because each block filters on a different TYPE, UNION can never merge rows from two
            // blocks.
            sSQL += " HAVING COUNT(*) > 1\r\n";
            sSQL += " UNION\r\n";
            sSQL += " SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(*) AS NOOFREC\r\n";
            sSQL += " FROM APPD8B\r\n";
            sSQL += " WHERE [TYPE] = 'B_EESOP'\r\n";
            sSQL += " AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n";
            sSQL += " AND NUM_SHARE_ACQ  <> 0\r\n";
            sSQL += " AND GRPID >=1  AND GRPID <=999\r\n";
            sSQL += " AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n";
            sSQL += " AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + (item.IsMcoVersion ? "  AND COMPANYCODE = \'" + SqlText(item.sCompanyCode) + "\'" : "");

            sSQL += "\r\n GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ\r\n";
            sSQL += " HAVING COUNT(*) > 1\r\n";
            sSQL += " UNION\r\n";
            sSQL += " SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(*) AS NOOFREC\r\n";
            sSQL += " FROM APPD8B\r\n";
            sSQL += " WHERE [TYPE] = 'C_CSOP'\r\n";
            sSQL += " AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n";
            sSQL += " AND NUM_SHARE_ACQ  <> 0\r\n";
            sSQL += " AND GRPID >=1  AND GRPID <=999\r\n";
            sSQL += " AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n";
            sSQL += " AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + (item.IsMcoVersion ? "  AND COMPANYCODE = \'" + SqlText(item.sCompanyCode) + "\'" : "");

            sSQL += "\r\n GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ\r\n";
            sSQL += " HAVING COUNT(*) > 1\r\n";
            sSQL += " UNION\r\n";
            sSQL += " SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(*) AS NOOFREC\r\n";
            sSQL += " FROM APPD8B\r\n";
            sSQL += " WHERE [TYPE] = 'D_ERIS'\r\n";
            sSQL += " AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n";
            sSQL += " AND NUM_SHARE_ACQ  <> 0\r\n";
            sSQL += " AND GRPID >=1  AND GRPID <=999\r\n";
            sSQL += " AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n";
            sSQL += " AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + (item.IsMcoVersion ? "  AND COMPANYCODE = \'" + SqlText(item.sCompanyCode) + "\'" : "");

            sSQL += "\r\n GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n";
            sSQL += " RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n";
            sSQL += " DATE_ESO, DATE_SOG, NUM_SHARE_ACQ\r\n";
            sSQL += " HAVING COUNT(*) > 1";

            //check for duplicate Share Transaction record and terminate when found
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dtStock_Duplicate_Record");
            // A failed query copies the connection's message into sErrMsg before returning false.
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else if (DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"] != null && DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"].Rows.Count > 0)
            {
                // Duplicates also return false, but sErrMsg is left unchanged, so a caller can
                // tell this case apart only by looking at the dtStock_Duplicate_Record table.
                return false;
            }


            //----------------------------- get Main Table - get emp share record ----------------------------------
            sSQL = " SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,PASSPORT_NO,CONVERT(VARCHAR,DOB,103) AS DOB, \r\n";
            // Nationality description comes from CODE rows in category NAT. TOP 1 keeps the
            // subquery to a single value if several rows match.
            sSQL += " (SELECT  TOP 1  RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND E.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,";

            // In e-submission mode the query adds the IRAS nationality code, raw gender, pass
            // number and occupation columns.
            if (item.IsESubmission)
            {
                // Both SPR and PR are looked up in IR8ACODE as 'SPR - ' followed by the citizen
                // code. Every other nationality is looked up unchanged.
                sSQL += "\r\n (SELECT CODE FROM IR8ACODE WHERE \r\n IR8ACODE.NATIONAL_CODE = CASE WHEN E.NATIONAL_CODE = 'SPR' THEN 'SPR - '+E.CITIZEN_CODE \r\n WHEN E.NATIONAL_CODE = 'PR' THEN  'SPR - '+E.CITIZEN_CODE \r\n ELSE E.NATIONAL_CODE END)IRAS_NAL_CODE,\r\n";

                sSQL += " SEX GENDER,EMP_PASS_AC_NO,\r\n";
                // Occupation is read from the EMPSERV row whose PERIOD is the year followed by 12.
                // For year 2023 that is '202312'.
                sSQL += " (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = E.EMP_NO AND PERIOD = '" + SqlText(item.sYear) + "12')= CODE.CODE)OCCUPATION,";
            }
            else if (!item.IsESubmission && !item.IsA8BPagingDisabled)
            {
                // In paged print mode GRPID is selected too, so DISTINCT keeps one row per
                // employee per group.
                sSQL = sSQL + "\r\n A.GRPID,";
            }

            // Maps M and F to MALE and FEMALE. Any other value gives an empty string.
            sSQL += "\r\n  CASE  WHEN E.SEX='M' THEN 'MALE' WHEN E.SEX = 'F' THEN 'FEMALE' ELSE '' END SEX\r\n ,RTRIM(E.E_PASS) E_PASS\r\n";
            // Joining with APPD8B yields one row per share record. DISTINCT collapses these into
            // rows per employee, or per employee and group when GRPID is selected.
            sSQL += " FROM EMPLOYEE E,APPD8B A \r\n";
            sSQL += " WHERE A.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n";
            sSQL += " AND E.EMP_NO = A.EMP_NO AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n";
            sSQL += " AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";
            if (!item.IsESubmission && !item.IsA8BPagingDisabled)
                sSQL += " AND (SHARE_TYPE <> '' OR GRPID = 1) ";
            sSQL += (item.IsMcoVersion ? "  AND A.COMPANYCODE = \'" + SqlText(item.sCompanyCode) + "\'" : "");
            // ORDER BY has to come last, after every filter has been appended.
            if (item.IsSORTBY) sSQL += " ORDER BY EMP_NAME";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            //------------------------- get A_ESOP -----------------------------

            //get emp share record
            sSQL = "\r\n SELECT A.*,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC\r\n FROM EMPLOYEE E,APPD8B A\r\n WHERE E.EMP_NO = A.EMP_NO\r\n AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='A_ESOP'" +
 "\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";

            if (item.IsMcoVersion)
                sSQL = sSQL + " AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";

            // Works out to IsESubmission or IsA8BPagingDisabled. Rows with zero shares acquired
            // are therefore kept only in paged print mode.
            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL = sSQL + " AND NUM_SHARE_ACQ <> 0";
            }

            // Stored as dt_AESOP. The B, C and D blocks below follow the same pattern into their
            // own tables.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");


            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            //------------------------- get B_EESOP -----------------------------

            //get emp share record
            sSQL = "\r\n SELECT A.*,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC\r\n FROM EMPLOYEE E,APPD8B A\r\n WHERE E.EMP_NO = A.EMP_NO\r\n AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='B_EESOP'" +
 "\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";
            // Same company filter as in the A_ESOP block.
            if (item.IsMcoVersion)
                sSQL = sSQL + " AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";

            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL = sSQL + " AND NUM_SHARE_ACQ <> 0";
            }

            // A failure here returns before the C_CSOP and D_ERIS tables are loaded.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_BEESOP");


            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            //------------------------- get C_CSOP -----------------------------

            //get emp share record
            sSQL = "\r\n SELECT A.*,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC\r\n FROM EMPLOYEE E,APPD8B A\r\n WHERE E.EMP_NO = A.EMP_NO\r\n AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='C_CSOP'" +
 "\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";
            if (item.IsMcoVersion)
                sSQL = sSQL + " AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";

            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL = sSQL + " AND NUM_SHARE_ACQ <> 0";
            }

            // Stored as dt_CCSOP.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_CCSOP");


            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            //------------------------- get D_ERIS -----------------------------

            //get emp share record
            sSQL = "\r\n SELECT A.*,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,\r\n CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC\r\n FROM EMPLOYEE E,APPD8B A\r\n WHERE E.EMP_NO = A.EMP_NO\r\n AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='D_ERIS'" +
 "\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'";
            if (item.IsMcoVersion)
                sSQL = sSQL + " AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";

            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL = sSQL + " AND NUM_SHARE_ACQ <> 0";
            }

            // Stored as dt_DERIS. D_ERIS is the last of the per-type tables.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_DERIS");


            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // Reaching this point means all five queries succeeded, so the method returns true.
            return bResult;

        }

        /// <summary>
        /// Lists every employee, because of the LEFT JOIN, with name parts, company code and the
        /// IRDX8A exemption indicator for the year and batch. An employee with no IRDX8A row gets
        /// NULL in both exemption columns, not 'N/A', because the CASE expressions apply only to
        /// rows that exist in the subquery.
        /// </summary>
        public bool GetOTHERS_XML(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            sSQL = "SELECT EMPLOYEE.EMP_NO,FIRSTNAME,MIDDLENAME,SURNAME,COMPANY_CODE,\r\n";
            // The batch description is computed from the literal batch value: 'O' gives ORIGINAL
            // and anything else gives AMENDMENT.
            sSQL += " ID.EXEMPT_IND,ID.EXEMPT_IND_DESC,CASE WHEN '" + SqlText(item.sBatchIndicator) + "'='O'  THEN 'ORIGINAL' ELSE 'AMENDMENT' END AS BATCH_IND_DESC FROM EMPLOYEE\r\n";
            sSQL += " LEFT JOIN(\r\n SELECT EMPCODE AS EMP_NO,\r\n CASE WHEN EXEMPT_IND IS NULL THEN 'N/A' ELSE EXEMPT_IND END AS EXEMPT_IND,\r\n CASE EXEMPT_IND\r\n";
            // Only codes 1 and 3 to 7 have descriptions. Any other code, including 2, falls
            // through to 'N/A'.
            sSQL += " WHEN '1' THEN 'Tax Remission on Overseas Cost of Living Allowance (OCLA) [1]'\r\n";
            sSQL += " WHEN '3' THEN 'Seaman [3]'\r\n";
            sSQL += " WHEN '4' THEN 'Exemption [4]'\r\n";
            sSQL += " WHEN '5' THEN 'Overseas Pension Fund with Tax Concession [5]'\r\n";
            sSQL += " WHEN '6' THEN 'Income from Overseas Employment [6]'\r\n";
            sSQL += " WHEN '7' THEN 'Income from Overseas Employment and Overseas Pension Fund with Tax Concession [7]'\r\n";
            sSQL += " else 'N/A' END AS EXEMPT_IND_DESC\r\n";
            sSQL += " FROM IRDX8A WHERE[YEAR] = '" + SqlText(item.sYear) + "' AND REC_ID = '" + SqlText(item.sBatchIndicator) + "') ID ON ID.EMP_NO = EMPLOYEE.EMP_NO";
            // The result goes to dt_XML_OTHERS. A failure copies the connection error into
            // sErrMsg, as in GetAppendix8B.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_XML_OTHERS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
    }
}
