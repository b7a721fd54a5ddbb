/*
 * Loads Appendix 8B share-scheme data and a per-employee exemption list into named tables of
 * DbConn.dbDataSet, building each query as text with input values spliced in through two
 * quote-doubling helpers. GetAppendix8B first looks for duplicated APPD8B groups and stops with
 * false if any exist. It then fills dt_Main with employee details and one table each for A_ESOP,
 * B_EESOP, C_CSOP and D_ERIS. Every step reuses the class members sSQL and bResult, and a failed
 * query copies DbConn.ErrMsg into sErrMsg and returns at once, so later tables are not loaded.
 * GetOTHERS_XML fills dt_XML_OTHERS on its own.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using RestSharp;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, which string concatenation then turns into empty text.
        /// </summary>
        private static string QuoteSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Expects items already joined by "','" (e.g. "E1','O'B"), splits on that separator,
        /// escapes each item and rejoins, giving "E1','O''B"; the caller supplies the outer quotes
        /// around the whole list.
        /// </summary>
        private static string QuoteSqlList(string value)
        {
            return value == null ? null : string.Join("','", value.Split(new[] { "','" }, StringSplitOptions.None).Select(QuoteSqlLiteral));
        }

        #region Appendix 8B
        /// <summary>
        /// Returns true only when no duplicate group is found and all five data queries succeed.
        /// </summary>
        public bool GetAppendix8B(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Each UNION branch groups one TYPE on every listed column and keeps groups with more
            // than one row, so two APPD8B rows with identical values are reported; only rows with
            // nonzero NUM_SHARE_ACQ and GRPID from 1 to 999 take part, and the company filter
            // applies only in the Mco version.
            sSQL = @"SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(EMP_NO) AS NOOFREC
 FROM APPD8B
 WHERE [TYPE] = 'A_ESOP'
 AND APPD8B.YEAR='" + QuoteSqlLiteral(item.sYear) + @"'
 AND NUM_SHARE_ACQ  <> 0
 AND GRPID >=1  AND GRPID <=999
 AND EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + @"')" + (item.IsMcoVersion ? @"  AND COMPANYCODE = '" + QuoteSqlLiteral(item.sCompanyCode) + @"'" : "") + @"
 GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ
 HAVING COUNT(*) > 1
 UNION
 SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(*) AS NOOFREC
 FROM APPD8B
 WHERE [TYPE] = 'B_EESOP'
 AND APPD8B.YEAR='" + QuoteSqlLiteral(item.sYear) + @"'
 AND NUM_SHARE_ACQ  <> 0
 AND GRPID >=1  AND GRPID <=999
 AND EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + @"')" + (item.IsMcoVersion ? @"  AND COMPANYCODE = '" + QuoteSqlLiteral(item.sCompanyCode) + @"'" : "") + @"
 GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ
 HAVING COUNT(*) > 1
 UNION
 SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(*) AS NOOFREC
 FROM APPD8B
 WHERE [TYPE] = 'C_CSOP'
 AND APPD8B.YEAR='" + QuoteSqlLiteral(item.sYear) + @"'
 AND NUM_SHARE_ACQ  <> 0
 AND GRPID >=1  AND GRPID <=999
 AND EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + @"')" + (item.IsMcoVersion ? @"  AND COMPANYCODE = '" + QuoteSqlLiteral(item.sCompanyCode) + @"'" : "") + @"
 GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ
 HAVING COUNT(*) > 1
 UNION
 SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(*) AS NOOFREC
 FROM APPD8B
 WHERE [TYPE] = 'D_ERIS'
 AND APPD8B.YEAR='" + QuoteSqlLiteral(item.sYear) + @"'
 AND NUM_SHARE_ACQ  <> 0
 AND GRPID >=1  AND GRPID <=999
 AND EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + @"')" + (item.IsMcoVersion ? @"  AND COMPANYCODE = '" + QuoteSqlLiteral(item.sCompanyCode) + @"'" : "") + @"
 GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ
 HAVING COUNT(*) > 1";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dtStock_Duplicate_Record");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // A duplicate makes the method return false without touching sErrMsg, so sErrMsg keeps
            // its earlier value and the offending groups remain in dtStock_Duplicate_Record.
            if ((DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"] != null) && (DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"].Rows.Count > 0))
            {
                return false;
            }

            // The join yields one row per APPD8B row, and DISTINCT folds these to one row per
            // employee, or per employee and group when GRPID is selected; NATIONAL_CODE is
            // returned as its CODE description, not the code.
            sSQL = @" SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,PASSPORT_NO,CONVERT(VARCHAR,DOB,103) AS DOB, 
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND E.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,";

            // SPR and PR both become "SPR - " plus the citizen code before the IR8ACODE lookup,
            // and occupation comes from the EMPSERV period made of the year plus "12", e.g. 2023
            // gives '202312'.
            if (item.IsESubmission)
            {
                sSQL += @"
 (SELECT CODE FROM IR8ACODE WHERE 
 IR8ACODE.NATIONAL_CODE = CASE WHEN E.NATIONAL_CODE = 'SPR' THEN 'SPR - '+E.CITIZEN_CODE 
 WHEN E.NATIONAL_CODE = 'PR' THEN  'SPR - '+E.CITIZEN_CODE 
 ELSE E.NATIONAL_CODE END)IRAS_NAL_CODE,
 SEX GENDER,EMP_PASS_AC_NO,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = E.EMP_NO AND PERIOD = '" + QuoteSqlLiteral(item.sYear) + @"12')= CODE.CODE)OCCUPATION,";
            }
            else if (!item.IsESubmission && !item.IsA8BPagingDisabled)
            {
                // Each branch ends with a comma so the SEX column below completes the select list
                // in all three cases.
                sSQL += @"
 A.GRPID,";
            }

            sSQL += @"
  CASE  WHEN E.SEX='M' THEN 'MALE' WHEN E.SEX = 'F' THEN 'FEMALE' ELSE '' END SEX
 ,RTRIM(E.E_PASS) E_PASS
 FROM EMPLOYEE E,APPD8B A 
 WHERE A.EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + @"')
 AND E.EMP_NO = A.EMP_NO AND A.[YEAR]='" + QuoteSqlLiteral(item.sYear) + @"'";

            // Same condition as the GRPID column above: in paged print mode an employee row is
            // kept if it has a share type or belongs to the first group.
            if (!item.IsESubmission && !item.IsA8BPagingDisabled)
                sSQL += " AND (SHARE_TYPE <> '' OR GRPID = 1) ";

            sSQL += (item.IsMcoVersion ? @"  AND A.COMPANYCODE = '" + QuoteSqlLiteral(item.sCompanyCode) + @"'" : "");

            // Without IsSORTBY there is no ORDER BY, so row order is whatever the server returns.
            if (item.IsSORTBY)
                sSQL += " ORDER BY EMP_NAME";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            //A_ESOP
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + "') AND [TYPE]='A_ESOP'\r\n AND A.[YEAR]='" + QuoteSqlLiteral(item.sYear) + "'";
            // The four per-type queries differ only in TYPE and target table; RCB_NO_DESC and
            // COMPY_NAME_DESC are blank for zero-share rows so those print empty.
            if (item.IsMcoVersion) sSQL += @" AND A.COMPANYCODE ='"+QuoteSqlLiteral(item.sCompanyCode)+"'";
            // Reduces to IsESubmission or IsA8BPagingDisabled: zero-share rows are kept only in
            // paged print mode.
            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            //B_EESOP
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + "') AND [TYPE]='B_EESOP'\r\n AND A.[YEAR]='" + QuoteSqlLiteral(item.sYear) + "'";
            if (item.IsMcoVersion) sSQL += @" AND A.COMPANYCODE ='" + QuoteSqlLiteral(item.sCompanyCode) + "'";
            // Same zero-share rule as for A_ESOP.
            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_BEESOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            //C_CSOP
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + "') AND [TYPE]='C_CSOP'\r\n AND A.[YEAR]='" + QuoteSqlLiteral(item.sYear) + "'";
            if (item.IsMcoVersion) sSQL += @" AND A.COMPANYCODE ='" + QuoteSqlLiteral(item.sCompanyCode) + "'";
            // Same zero-share rule as for A_ESOP.
            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_CCSOP");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            //D_ERIS
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + QuoteSqlList(item.sEmployeeList) + "') AND [TYPE]='D_ERIS'\r\n AND A.[YEAR]='" + QuoteSqlLiteral(item.sYear) + "'";
            if (item.IsMcoVersion) sSQL += @" AND A.COMPANYCODE ='" + QuoteSqlLiteral(item.sCompanyCode) + "'";
            // Same zero-share rule as for A_ESOP.
            if (item.IsESubmission || (!item.IsESubmission && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_DERIS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // Reached only after every query succeeded, so this is true.
            return bResult;
        }
        #endregion

        #region OTHERS
        /// <summary>
        /// Returns one row per employee of sCompanyCode; the LEFT JOIN keeps employees with no
        /// IRDX8A record for the year and batch, and ISNULL shows them as 'N/A'. A batch indicator
        /// of 'O' reads ORIGINAL, any other value AMENDMENT, and the same indicator selects IRDX8A
        /// rows by REC_ID. An EXEMPT_IND with no listed description, such as '2', keeps its code
        /// but gets 'N/A' as its description.
        /// </summary>
        public bool GetOTHERS_XML(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            sSQL = @"SELECT EMPLOYEE.EMP_NO,FIRSTNAME,MIDDLENAME,SURNAME,COMPANY_CODE,
 ISNULL(ID.EXEMPT_IND,'N/A') AS EXEMPT_IND,ISNULL(ID.EXEMPT_IND_DESC,'N/A') AS EXEMPT_IND_DESC,CASE WHEN '" + QuoteSqlLiteral(item.sBatchIndicator) + @"'='O'  THEN 'ORIGINAL' ELSE 'AMENDMENT' END AS BATCH_IND_DESC FROM EMPLOYEE
 LEFT JOIN(
 SELECT EMPCODE AS EMP_NO,
 CASE WHEN EXEMPT_IND IS NULL THEN 'N/A' ELSE EXEMPT_IND END AS EXEMPT_IND,
 CASE EXEMPT_IND
 WHEN '1' THEN 'Tax Remission on Overseas Cost of Living Allowance (OCLA) [1]'
 WHEN '3' THEN 'Seaman [3]'
 WHEN '4' THEN 'Exemption [4]'
 WHEN '5' THEN 'Overseas Pension Fund with Tax Concession [5]'
 WHEN '6' THEN 'Income from Overseas Employment [6]'
 WHEN '7' THEN 'Income from Overseas Employment and Overseas Pension Fund with Tax Concession [7]'
 else 'N/A' END AS EXEMPT_IND_DESC
 FROM IRDX8A WHERE[YEAR] = '" + item.iIrasYear + @"' AND REC_ID = '" + QuoteSqlLiteral(item.sBatchIndicator) + @"') ID ON ID.EMP_NO = EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.COMPANY_CODE = '" + QuoteSqlLiteral(item.sCompanyCode) + "'";

            // On failure sErrMsg takes the connection's message and false is returned.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_XML_OTHERS");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
        #endregion
    }

}
