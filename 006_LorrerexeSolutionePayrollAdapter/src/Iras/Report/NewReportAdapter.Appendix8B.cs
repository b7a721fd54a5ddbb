/*
 * Loads Appendix 8B share-plan data from the APPD8B and EMPLOYEE tables into named DataTables on
 * the DbConnect passed in, for one year, company, batch and revision, limited to the employees in
 * item.ShareOptionEmployee. Each method first runs a duplicate check and returns false if any
 * employee has repeated identical share rows. Only after that does it load an employee header
 * table, dt_Main, and then one detail table per plan type. The SQL is built in the shared sSQL
 * field, each step's outcome is held in bResult, and on a query failure the connection's ErrMsg is
 * copied to sErrMsg. GetAppendix8B covers the A_ESOP, B_EESOP, C_CSOP and D_ERIS types, while
 * GetAppendix8B2026 covers only A_ESOP.
 */
using System.Data.OleDb;
using Lorrerex.Misc;
using Lorrerex.Web.Util;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter:AbstractAdapter
    {
        /// <summary>
        /// Returns true only when the duplicate check finds nothing and all six queries succeed.
        /// The tables stay in DbConn.dbDataSet for the caller to read by name.
        /// </summary>
        public bool GetAppendix8B(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // The four UNION branches differ only in [TYPE], so the UNION cannot merge rows from
            // different branches. In each branch, rows with a non-zero NUM_SHARE_ACQ and a GRPID
            // from 1 to 999 are grouped on every listed column, and HAVING COUNT(*) > 1 keeps only
            // the exact repeats. For example, two identical A_ESOP rows for one employee give a
            // single output row with NOOFREC = 2.
            sSQL = "SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(EMP_NO) AS NOOFREC\r\n FROM APPD8B\r\n WHERE [TYPE] = 'A_ESOP'\r\n AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n AND NUM_SHARE_ACQ  <> 0\r\n AND GRPID >=1  AND GRPID <=999\r\n AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND COMPANYCODE = '" + SqlText(item.sCompanyCode) + @"'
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
 AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n AND NUM_SHARE_ACQ  <> 0\r\n AND GRPID >=1  AND GRPID <=999\r\n AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
  AND COMPANYCODE = '" + SqlText(item.sCompanyCode) + @"'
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
 AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n AND NUM_SHARE_ACQ  <> 0\r\n AND GRPID >=1  AND GRPID <=999\r\n AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
  AND COMPANYCODE = '" + SqlText(item.sCompanyCode) + @"'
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
 AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n AND NUM_SHARE_ACQ  <> 0\r\n AND GRPID >=1  AND GRPID <=999\r\n AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
  AND COMPANYCODE = '" + SqlText(item.sCompanyCode) + @"'
 GROUP BY EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],
 RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,
 DATE_ESO, DATE_SOG, NUM_SHARE_ACQ
 HAVING COUNT(*) > 1";
            // The check must run before the data loads, because any returned row stops the method.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dtStock_Duplicate_Record");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else if (DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"] != null && DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"].Rows.Count > 0)
            {
                // sErrMsg is not updated here, so a caller tells this case apart from a query
                // failure by the rows left in dtStock_Duplicate_Record.
                return false;
            }

            // DISTINCT collapses the join, which gives one row per APPD8B record, to one row per
            // employee. When GRPID is added below, the result is one row per employee and group
            // instead. Style 103 formats DOB as dd/mm/yyyy.
            sSQL = " SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,PASSPORT_NO,CONVERT(VARCHAR,DOB,103) AS DOB, \r\n (SELECT  TOP 1  RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND E.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,";
            if (item.IsESubmission)
            {
                // Used for e-submission only. Both 'SPR' and 'PR' map to the IR8ACODE key 'SPR - '
                // plus CITIZEN_CODE, so CITIZEN_CODE 'X' looks up 'SPR - X'. The occupation is
                // taken from the EMPSERV row whose PERIOD is the year followed by 12, for example
                // '202312' for year '2023'.
                sSQL += @"
 (SELECT CODE FROM IR8ACODE WHERE 
 IR8ACODE.NATIONAL_CODE = CASE WHEN E.NATIONAL_CODE = 'SPR' THEN 'SPR - '+E.CITIZEN_CODE 
 WHEN E.NATIONAL_CODE = 'PR' THEN  'SPR - '+E.CITIZEN_CODE 
 ELSE E.NATIONAL_CODE END)IRAS_NAL_CODE,
 SEX GENDER,EMP_PASS_AC_NO,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = E.EMP_NO AND PERIOD = '" + SqlText(item.sYear) + "12')= CODE.CODE)OCCUPATION,";
            }
            else if (!item.IsESubmission && !item.IsA8BPagingDisabled)
            {
                // For a paged printout, GRPID keeps one header row per group, so each group can
                // get its own page.
                sSQL += @"
 A.GRPID,";
            }
            // Each SQL fragment begins with a line break or space, which keeps the appended
            // conditions separate from the text before them.
            sSQL += @"
  CASE  WHEN E.SEX='M' THEN 'MALE' WHEN E.SEX = 'F' THEN 'FEMALE' ELSE '' END SEX
 ,RTRIM(E.E_PASS) E_PASS
 FROM EMPLOYEE E,APPD8B A 
 WHERE A.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n AND E.EMP_NO = A.EMP_NO AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision);
            // In paged mode, rows with an empty SHARE_TYPE are dropped unless they belong to group
            // 1, so every employee still keeps at least their first group.
            if (!item.IsESubmission && !item.IsA8BPagingDisabled) sSQL += " AND (SHARE_TYPE <> '' OR GRPID = 1) ";
            sSQL += @"
  AND A.COMPANYCODE = '" + SqlText(item.sCompanyCode) + @"'";
            // ORDER BY is allowed with DISTINCT here because EMP_NAME is in the select list.
            if (item.IsSORTBY) sSQL += " ORDER BY EMP_NAME";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");
            
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // RCB_NO_DESC and COMPY_NAME_DESC are blank for rows with zero shares acquired, so
            // such rows show no company details.
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='A_ESOP'\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";
            // The condition is the same as IsESubmission || IsA8BPagingDisabled. Only a paged,
            // non-e-submission report keeps the zero-share rows, which then show the blank
            // descriptions.
            if (item.IsESubmission || (!(item.IsESubmission) && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }
            // From this point on, each plan type fills its own table. A failure in any query stops
            // the loads that follow it, but the tables already filled remain.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");
            
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Same shape as the A_ESOP query, but for B_EESOP rows.
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='B_EESOP'\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";
            // The same zero-share filter rule applies as for A_ESOP.
            if (item.IsESubmission || (!(item.IsESubmission) && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_BEESOP");
            
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Same shape as the A_ESOP query, but for C_CSOP rows.
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='C_CSOP'\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";
            if (item.IsESubmission || (!(item.IsESubmission) && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_CCSOP");
            
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Same shape as the A_ESOP query, but for D_ERIS rows.
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='D_ERIS'\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";
            if (item.IsESubmission || (!(item.IsESubmission) && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }
            // Last load. Its result becomes the method's return value.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_DERIS");
            
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;

        }

        /// <summary>
        /// Follows the same sequence as GetAppendix8B, but handles only A_ESOP. It fills
        /// dtStock_Duplicate_Record, dt_Main and dt_AESOP.
        /// </summary>
        public bool GetAppendix8B2026(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            // Only the A_ESOP branch of the duplicate check is run, so repeated rows of the other
            // plan types do not block the load.
            sSQL = "SELECT EMP_NO, SHARE_TYPE, COMPY_NAME,[TYPE],\r\n RCB_NO, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG,\r\n DATE_ESO, DATE_SOG, NUM_SHARE_ACQ, COUNT(EMP_NO) AS NOOFREC\r\n FROM APPD8B\r\n WHERE [TYPE] = 'A_ESOP'\r\n AND APPD8B.YEAR='" + SqlText(item.sYear) + "'\r\n AND NUM_SHARE_ACQ  <> 0\r\n AND GRPID >=1  AND GRPID <=999\r\n AND EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND COMPANYCODE = '" + SqlText(item.sCompanyCode) + @"'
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
            else if (DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"] != null && DbConn.dbDataSet.Tables["dtStock_Duplicate_Record"].Rows.Count > 0)
            {
                // Returns false on duplicates without setting sErrMsg, the same as GetAppendix8B.
                return false;
            }

            // No GRPID column is added here, so dt_Main has one row per employee even when paging
            // is on.
            sSQL = " SELECT DISTINCT E.EMP_NO,E.EMP_NAME,E.NEW_IC,PASSPORT_NO,CONVERT(VARCHAR,DOB,103) AS DOB, \r\n (SELECT  TOP 1  RTRIM([DESC]) FROM CODE WHERE CATEGORY='NAT' AND E.NATIONAL_CODE= CODE.CODE)NATIONAL_CODE,";
            if (item.IsESubmission)
            {
                sSQL += @"
 (SELECT CODE FROM IR8ACODE WHERE 
 IR8ACODE.NATIONAL_CODE = CASE WHEN E.NATIONAL_CODE = 'SPR' THEN 'SPR - '+E.CITIZEN_CODE 
 WHEN E.NATIONAL_CODE = 'PR' THEN  'SPR - '+E.CITIZEN_CODE 
 ELSE E.NATIONAL_CODE END)IRAS_NAL_CODE,
 SEX GENDER,EMP_PASS_AC_NO,
 (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND (SELECT OCCUPATION FROM EMPSERV WHERE EMPSERV.EMP_NO = E.EMP_NO AND PERIOD = '" + SqlText(item.sYear) + "12')= CODE.CODE)OCCUPATION,";
            }
            sSQL += @"
  CASE  WHEN E.SEX='M' THEN 'MALE' WHEN E.SEX = 'F' THEN 'FEMALE' ELSE '' END SEX
 ,RTRIM(E.E_PASS) E_PASS
 FROM EMPLOYEE E,APPD8B A 
 WHERE A.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "')\r\n AND E.EMP_NO = A.EMP_NO AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision);
            // The paged-mode filter still applies, even though GRPID is not selected.
            if (!item.IsESubmission && !item.IsA8BPagingDisabled) sSQL += " AND (SHARE_TYPE <> '' OR GRPID = 1) ";
            sSQL += @"
  AND A.COMPANYCODE = '" + SqlText(item.sCompanyCode) + @"'";
            if (item.IsSORTBY) sSQL += " ORDER BY EMP_NAME";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_Main");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The same zero-share blanking applies as in GetAppendix8B's A_ESOP query.
            sSQL = @"
 SELECT A.*,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.RCB_NO END RCB_NO_DESC,
 CASE WHEN A.NUM_SHARE_ACQ = 0 THEN '' ELSE A.COMPY_NAME END COMPY_NAME_DESC
 FROM EMPLOYEE E,APPD8B A
 WHERE E.EMP_NO = A.EMP_NO
 AND E.EMP_NO IN ('" + SqlTextList(item.ShareOptionEmployee) + "') AND [TYPE]='A_ESOP'\r\n AND A.[YEAR]='" + SqlText(item.sYear) + "'\r\n AND REC_ID='" + SqlText(item.sBatchIndicator) + "'" + HaveRevisionQuery(item.sBatchIndicator, item.iRevision) + @"
 AND A.COMPANYCODE ='" + SqlText(item.sCompanyCode) + "'";
            // The zero-share rows are removed unless the report is a paged, non-e-submission one.
            if (item.IsESubmission || (!(item.IsESubmission) && item.IsA8BPagingDisabled))
            {
                sSQL += " AND NUM_SHARE_ACQ <> 0";
            }
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dt_AESOP");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // Here bResult is true, because every failure path has already returned.
            return bResult;

        }

    }
}
