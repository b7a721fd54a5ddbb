/*
 * Reads and pages time-card rows for one imported document, and lists the distinct working stores
 * and areas used for filtering. It also copies the document's overtime and holiday hours into
 * TABLE_REF for payroll. Every query runs through the caller's DbConnect: result sets land in its
 * dbDataSet under a fixed table name, and failures copy DbConn.ErrMsg into the adapter's ErrMsg.
 * ProcessTCToPayroll first snapshots the document's existing TABLE_REF rows and then inserts four
 * batches in a fixed order. If any batch fails, it logs the error and puts the snapshot back.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.ImportModule.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Linq.Expressions;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.ImportModule.Adapter
{
    public class TableTimeCardAdapter : BaseAdapter
    {
        /// <summary>
        /// Counts joined TIMECARD rows for the document so the caller can size its pages. The count
        /// always comes from TIMECARD, and sDbTable is not read here. item.SERCHPARAM is appended
        /// as raw SQL after the DOC_NAME test, so it must be empty or start with a connector such
        /// as AND. On failure iRowCount keeps its previous value.
        /// </summary>
        public bool GetTableTimeCardCount(ref DbConnect DbConn,TableTimeCardItems item,string sDbTable, ref int iRowCount)
        {
            // Holds the scalar result apart so iRowCount changes only after a successful query.
            int iTempRowCount = 0;

            sSQL = "SELECT COUNT(*) FROM TIMECARD TR "
                + " LEFT JOIN EMPLOYEE E "
                + " ON TR.EMP_NO=E.EMP_NO "
                + " LEFT JOIN CODE C "
                + " ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' "
                + " WHERE DOC_NAME =  '"+SqlText(item.DOC_NAME)+"' "
                + item.SERCHPARAM;

            // Passes false for the transaction flag, so the count runs outside any open
            // transaction.
            bool bResult = DbConn.ExecuteScalar(sSQL, false, ref iTempRowCount);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            iRowCount = iTempRowCount;
            return bResult;

        }

        /// <summary>
        /// Loads one page of the document's rows into dbDataSet table "sTempTimeCardTbl", ordered
        /// by employee, date and RUNSEQ. ROW_NUMBER starts at 1 and BETWEEN includes both ends. For
        /// example, pstart 11 and pend 20 return ranks 11 to 20, which is page 2 at 10 rows per
        /// page. The LEFT JOINs keep rows that have no matching employee or store code, leaving
        /// EMP_NAME and DESC null.
        /// </summary>
        public bool GetTablTimeCardByPageCount(ref DbConnect DbConn,bool bWithTrans, TableTimeCardItems item, string sDbTable, int pstart, int pend)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Only the document name is bound as a parameter. The table name, SERCHPARAM and page
            // bounds are pasted into the text.
            param.Add("DOCNAME", item.DOC_NAME);

            sSQL = "SELECT * FROM ("
                + "SELECT TR.RUNSEQ, TR.WORKING_STORE, C.[DESC], TR.TRANS_DATE,TR.EMP_NO,E.EMP_NAME,TR.AREA,TR.TOT_HR,TR.T10_HR,TR.T15_HR,TR.T20_HR,TR.TPH_HR,TR.TNO_GD_ATTD,TR.CYCLE,TR.TempID, "
                + " ROW_NUMBER() OVER (ORDER BY TR.EMP_NO,TR.TRANS_DATE,TR.RUNSEQ) AS RANK "
                + " FROM " + sDbTable + " TR " 
                + " LEFT JOIN EMPLOYEE E "
                + " ON TR.EMP_NO=E.EMP_NO "
                + " LEFT JOIN CODE C "
                + " ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' "
                + " WHERE DOC_NAME = " + DbConn.ParamSyntax + "DOCNAME "
                + item.SERCHPARAM + " ) AS IMPORTEMPLOYEE "
                + " WHERE RANK BETWEEN " + pstart.ToString() + " AND " + pend.ToString();

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempTimeCardTbl", param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
                   

            return bResult;

        }

        /// <summary>
        /// Does the same as the overload above, but ranks by the caller's orderby text. That text
        /// must be a valid ORDER BY list over the aliases TR, E and C, such as
        /// "E.EMP_NAME,TR.TRANS_DATE". The paging bounds work the same way: inclusive and 1-based.
        /// </summary>
        public bool GetTablTimeCardByPageCount(ref DbConnect DbConn, bool bWithTrans, TableTimeCardItems item, string sDbTable, int pstart, int pend, string orderby)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DOCNAME", item.DOC_NAME);

            sSQL = "SELECT * FROM ("
                + "SELECT TR.RUNSEQ, TR.WORKING_STORE, C.[DESC], TR.TRANS_DATE,TR.EMP_NO,E.EMP_NAME,TR.AREA,TR.TOT_HR,TR.T10_HR,TR.T15_HR,TR.T20_HR,TR.TPH_HR,TR.TNO_GD_ATTD,TR.CYCLE,TR.TempID, "
                + " ROW_NUMBER() OVER (ORDER BY " + orderby + ") AS RANK "
                + " FROM " + sDbTable + " TR "
                + " LEFT JOIN EMPLOYEE E "
                + " ON TR.EMP_NO=E.EMP_NO "
                + " LEFT JOIN CODE C "
                + " ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' "
                + " WHERE DOC_NAME = " + DbConn.ParamSyntax + "DOCNAME "
                + item.SERCHPARAM + " ) AS IMPORTEMPLOYEE "
                + " WHERE RANK BETWEEN " + pstart.ToString() + " AND " + pend.ToString();

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempTimeCardTbl", param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            return bResult;
        }

        //Working Store
        public bool OpenTableWorkingStore(ref DbConnect DbConn,bool bWithTrans,String sDocumentName,ref DataTable dtWorkingStore)
        {
            // Fills dtWorkingStore with the distinct stores used in the document, for a picker
            // list. DESC is built as the trimmed store description followed by the code in
            // brackets. For example, description "North  " and code "S01 " give "North [ S01 ]".
            // The inner join on CODE drops stores with no 'DEP' code entry.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DOCNAME", sDocumentName);

            string sSQL = "SELECT DISTINCT T.WORKING_STORE, RTRIM(C.[DESC])+' [ '+RTRIM(T.WORKING_STORE)+' ]' [DESC] "
                + "FROM TIMECARD T, CODE C "
                + "WHERE T.DOC_NAME = " + DbConn.ParamSyntax + "DOCNAME "
                + "AND T.WORKING_STORE = C.CODE "
                + "AND C.CATEGORY = 'DEP' "
                + "ORDER BY T.WORKING_STORE";

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "dtTempTsWs", param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // When the query returns no rows, dtWorkingStore is left as the caller passed it, so
            // callers must handle their own initial value. The returned table is the one held in
            // dbDataSet, and later queries under the same name can replace it.
            if(DbConn.dbDataSet.Tables["dtTempTsWs"] != null && DbConn.dbDataSet.Tables["dtTempTsWs"].Rows.Count > 0)
            {
                dtWorkingStore = DbConn.dbDataSet.Tables["dtTempTsWs"];
            }

            return bResult;
        }

        //Area
        public bool OpenTableArea(ref DbConnect DbConn, bool bWithTrans, String sDocumentName, ref DataTable dtWorkingStore)
        {
            // Lists the distinct non-null AREA values of the document, sorted, and hands them back
            // through the parameter named dtWorkingStore. As in OpenTableWorkingStore, that
            // parameter stays untouched when there are no rows.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DOCNAME", sDocumentName);

            string sSQL = "SELECT DISTINCT T.AREA " 
                + "FROM TIMECARD T "
                + "WHERE T.DOC_NAME = " + DbConn.ParamSyntax + "DOCNAME "
                + "AND T.AREA IS NOT NULL "
                + " ORDER BY T.AREA";

            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "dtTempA", param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["dtTempA"] != null && DbConn.dbDataSet.Tables["dtTempA"].Rows.Count > 0)
            {
                dtWorkingStore = DbConn.dbDataSet.Tables["dtTempA"];
            }

            return bResult;
        }

        /// <summary>
        /// Reads template and period settings from any one row of the given table for the document.
        /// TOP 1 has no ORDER BY, so the code assumes these four columns share the same value
        /// across all of the document's rows. The ref strings change only when a row exists. Null
        /// columns become empty strings through ToString.
        /// </summary>
        public bool OpenTableSelectTopOne(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, string sDocName, ref string sTempID, ref string sDynTempID, ref string sPeriod, ref string sCycle)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("DOC_NAME", sDocName);

            string sSQL = "SELECT TOP 1  TEMPID,DynTEMPID,PERIOD,CYCLE FROM " + sDbTblName + " "
            + "WHERE DOC_NAME = " + DbConn.ParamSyntax + "DOC_NAME";


            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "dtTempTopOneTc", param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["dtTempTopOneTc"] != null && DbConn.dbDataSet.Tables["dtTempTopOneTc"].Rows.Count > 0)
            {
                    sTempID = DbConn.dbDataSet.Tables["dtTempTopOneTc"].Rows[0]["TEMPID"].ToString();
                    sDynTempID = DbConn.dbDataSet.Tables["dtTempTopOneTc"].Rows[0]["DynTEMPID"].ToString();
                    sPeriod = DbConn.dbDataSet.Tables["dtTempTopOneTc"].Rows[0]["PERIOD"].ToString();
                    sCycle = DbConn.dbDataSet.Tables["dtTempTopOneTc"].Rows[0]["CYCLE"].ToString();
                }

            return bResult;
        }

        /// <summary>
        /// Returns the first TEMPID for the document, trimmed, or "" when no row matches. On a
        /// query failure the returned string is the error text itself, and errormsg holds the same
        /// text. Callers must therefore check errormsg before treating the result as an ID.
        /// </summary>
        public static string GetTempIDByDocument(ref DbConnect DBConn, string document, ref string errormsg)
        {
            DataTable dt = new DataTable();
            string result = "";
            errormsg = "";

            // SqlText doubles single quotes so the document name stays inside the string literal.
            string strQ = "SELECT DISTINCT TEMPID FROM TIMECARD WHERE DOC_NAME = '" + SqlText(document) + "'";
            bool success = DBConn.OpenTable(strQ, ref dt);

            if (!success)
            {
                return errormsg = DBConn.ErrMsg;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                result = dt.Rows[0]["TEMPID"].ToString().Trim();
            }

            return result;
        }

        /// <summary>
        /// Moves one document's T10, T15, T20 and TPH hours into TABLE_REF as P_HTRX rows, one row
        /// per TIMECARD row with non-zero hours in that column. Returns "PASSED", or the failure
        /// message of the first batch that failed. The user ID comes from the EPayrollToken in the
        /// current HTTP session, so the call needs a live web request.
        /// </summary>
        public string ProcessTCToPayroll(ref DbConnect dbConn, string docname, string tempid)
        {
            string result = "PASSED";
            string tablename = "IMPORTTRXDT";

            string userid = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // Builds a per-template, per-user error log table name by removing spaces, brackets,
            // dots, dashes and slashes. For example, tempid "T-01" and user "AB.C" give
            // "IMPERRLOGT01ABC".
            string sTableNameErrLog = " IMPERRLOG" + tempid + userid;

            sTableNameErrLog = sTableNameErrLog.Replace(" ", "");
            sTableNameErrLog = sTableNameErrLog.Replace(" ", "");
            sTableNameErrLog = sTableNameErrLog.Replace("  ", "");
            sTableNameErrLog = sTableNameErrLog.Replace("   ", "");
            sTableNameErrLog = sTableNameErrLog.Replace("-", "");
            sTableNameErrLog = sTableNameErrLog.Replace(".", "");
            sTableNameErrLog = sTableNameErrLog.Replace("(", "");
            sTableNameErrLog = sTableNameErrLog.Replace(")", "");
            sTableNameErrLog = sTableNameErrLog.Replace("]", "");
            sTableNameErrLog = sTableNameErrLog.Replace("[", "");
            sTableNameErrLog = sTableNameErrLog.Replace("/", "");
            sTableNameErrLog = sTableNameErrLog.Replace("\\", "");
            sTableNameErrLog = sTableNameErrLog.Trim();
            string tempIDFieldName = "TEMPID";

            ReportFlexAdapter report = new ReportFlexAdapter();

            string sDocName = SqlText(docname.ToString().TrimEnd());

            // A non-blank DYNTEMPID on the document's TIMECARD rows switches the mapping source to
            // IMPORTTRXDTDYN. The tempid and the TIMECARD key column used in the subqueries switch
            // with it.
            string DynTempID = report.DlookUpStr(ref dbConn, "DYNTEMPID", "TIMECARD", "RTRIM(DOC_NAME)=RTRIM('" + sDocName + "') ");
            if (DynTempID.ToString().TrimEnd() != "" || DynTempID.ToString().TrimEnd()!= string.Empty)
            {
                tablename = "IMPORTTRXDTDYN";
                tempid = DynTempID;
                tempIDFieldName = "DYNTEMPID";
            }

            string sTempId = SqlText(tempid);
            string sUserId = SqlText(userid);
            string sDocNameRaw = SqlText(docname);

            // Recreates the error log table as a fresh copy of IMPERRLOG. The DROP result is
            // overwritten straight away, so a failed drop, such as when the table does not exist
            // yet, does not stop the run.
            bool final = report.UpdateQuery2(ref dbConn, " DROP TABLE " + sTableNameErrLog + " ");
            final = report.UpdateQuery2(ref dbConn, " Select * into " + sTableNameErrLog + " from    IMPERRLOG ");

            final = false;
            // The timestamp suffix names a global temporary table (##), which other sessions can
            // also see, so two runs need different suffixes to avoid clashing.
            string tempMrf = DateTime.Now.ToString("yyyyMMddhhmmss");

            // Snapshots the document's TABLE_REF rows that this method is about to replace. The
            // snapshot keeps only the four temp types and the four TCMAP columns. Dropping ID lets
            // the rollback below reinsert the snapshot with Select *, which relies on the
            // remaining columns matching TABLE_REF's insert order.
            final = report.UpdateQuery2(ref dbConn, "Select * into ##TABLE_REF" + tempMrf + " from TABLE_REF where RTRIM(DOCNAME)=RTRIM('" + sDocName + "') " +
                "and RTRIM(temptype) in ('OT','RESTDAY','SHIFT','LEAVE') and RTRIM(TCMAP) in ('T10_HR','T15_HR','T20_HR','TPH_HR') ");
            final = report.UpdateQuery2(ref dbConn, "Alter table ##TABLE_REF" + tempMrf + "  drop column ID  ");
            // Deletes the snapshotted rows so the inserts below do not duplicate an earlier run
            // for the same document.
            final = report.UpdateQuery2(ref dbConn, "delete from TABLE_REF where RTRIM(DOCNAME)=RTRIM('" + sDocName + "') " +
                "and RTRIM(temptype) in ('OT','RESTDAY','SHIFT','LEAVE') and RTRIM(TCMAP) in ('T10_HR','T15_HR','T20_HR','TPH_HR') ");

            // Each mapped value comes from the first template row whose TIMECARDMAP is T10_HR. The
            // hours go to VALUE_EE when fieldCode is 'EMPLOYEE AMOUNT', or to FREQUENCY when it is
            // 'FREQUENCY', and the other column stays null. For example, 3.5 hours with fieldCode
            // 'FREQUENCY' give VALUE_EE null and FREQUENCY 3.5. RATE is fixed at 1 and CURR_CODE
            // at 'SGD'. isnull(...,0) <> 0 skips both null and zero hours.
            final = report.UpdateQuery2(ref dbConn, " Insert into TABLE_REF (USERID, TABLE_NAME, FIELD, VALUE_EE, EMP_NO, RATE, FREQUENCY, CURR_CODE, DOCNAME, temptype, ratetype, TCMAP, Period, Cycle )" +
                "  Select '" + sUserId + "', 'P_HTRX', (" +
                "Select top 1 PAYCODE from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T10_HR' and TEMPID='" + sTempId + "' )," +
                "  case when (Select top 1 fieldCode from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T10_HR' and TEMPID='" + sTempId + "' ) = 'EMPLOYEE AMOUNT' then T10_HR else null end , " +
                "  EMP_NO, 1, " +
                "  case when " +
                "(Select top 1 fieldCode from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + " ) and RTRIM(TIMECARDMAP)='T10_HR' and TEMPID='" + sTempId + "' ) = 'FREQUENCY' then T10_HR else null end , " +
                " 'SGD', '" + sDocName + "', " +
                "(Select top 1 TableType from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T10_HR' and TEMPID='" + sTempId + "' ) " +
                "  , " +
                "(Select top 1 RATETYPE from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T10_HR' and TEMPID='" + sTempId + "' ) ," +
                " 'T10_HR', Period, Cycle " +
                "  from TIMECARD where RTRIM(DOC_NAME)=RTRIM('" + sDocName + "') and isnull(T10_HR,0) <> 0 ");

            // Rollback path: writes the message to the per-user error log, then deletes the
            // document's TABLE_REF rows and restores the snapshot. The results of these cleanup
            // statements are not checked.
            if (!final)
            {
                result = "Failed to update OT 10 to Table Reference - " + dbConn.ErrMsg;
                final = report.UpdateQuery2(ref dbConn, " Insert into " + sTableNameErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                    " Select '" + sDocName + "','" + sDocNameRaw + "','" + sUserId + "','" + SqlText(result) + "' ");

                final = report.UpdateQuery2(ref dbConn, "delete from TABLE_REF where RTRIM(DOCNAME)=RTRIM('" + sDocName + "') ");
                final = report.UpdateQuery2(ref dbConn, "Insert into TABLE_REF  Select *  from  ##TABLE_REF" + tempMrf + "  ");
                return result;
            }

            // Second batch, with the same column mapping for the 1.5x hours. It runs only after
            // the T10 batch succeeded.
            final = report.UpdateQuery2(ref dbConn, " Insert into TABLE_REF (USERID, TABLE_NAME, FIELD, VALUE_EE, EMP_NO, RATE, FREQUENCY, CURR_CODE, DOCNAME, temptype, ratetype, TCMAP , Period, Cycle )" +
                "  Select '" + sUserId + "', 'P_HTRX', (" +
                "Select top 1 PAYCODE from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ")  and RTRIM(TIMECARDMAP)='T15_HR' and TEMPID='" + sTempId + "' )," +
                "  case when (Select top 1 fieldCode from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T15_HR' and TEMPID='" + sTempId + "' ) = 'EMPLOYEE AMOUNT' then T15_HR else null end , " +
                "  EMP_NO, 1, " +
                "  case when " +
                "(Select top 1 fieldCode from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T15_HR' and TEMPID='" + sTempId + "' ) = 'FREQUENCY' then T15_HR else null end , " +
                " 'SGD', '" + sDocName + "', " +
                "(Select top 1 TableType from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T15_HR' and TEMPID='" + sTempId + "' ) " +
                "  , " +
                "(Select top 1 RATETYPE from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T15_HR' and TEMPID='" + sTempId + "' ) ," +
                " 'T15_HR', Period, Cycle " +
                "  from TIMECARD where RTRIM(DOC_NAME)=RTRIM('" + sDocName + "') and isnull(T15_HR,0) <> 0 ");

            // Batches that already succeeded are undone here too, because the delete removes every
            // TABLE_REF row for the document before the restore.
            if (!final)
            {
                result = "Failed to update OT 15 to Table Reference - " + dbConn.ErrMsg;
                final = report.UpdateQuery2(ref dbConn, " Insert into " + sTableNameErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                    " Select '" + sDocName + "','" + sDocNameRaw + "','" + sUserId + "','" + SqlText(result) + "' ");

                final = report.UpdateQuery2(ref dbConn, "delete from TABLE_REF where RTRIM(DOCNAME)=RTRIM('" + sDocName + "') ");
                final = report.UpdateQuery2(ref dbConn, "Insert into TABLE_REF  Select *  from  ##TABLE_REF" + tempMrf + "  ");
                return result;
            }

            // Third batch, for T20_HR. Here PAYCODE, fieldCode and RATETYPE are read from
            // IMPORTTRXDT even when tablename is the dynamic table, and only TableType follows
            // tablename.
            final = report.UpdateQuery2(ref dbConn, " Insert into TABLE_REF (USERID, TABLE_NAME, FIELD, VALUE_EE, EMP_NO, RATE, FREQUENCY, CURR_CODE, DOCNAME, temptype, ratetype, TCMAP , Period, Cycle )" +
                "  Select '" + sUserId + "', 'P_HTRX', (" +
                "Select top 1 PAYCODE from IMPORTTRXDT AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T20_HR'  and TEMPID='" + sTempId + "' )," +
                "  case when (Select top 1 fieldCode from IMPORTTRXDT AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T20_HR'  and TEMPID='" + sTempId + "') = 'EMPLOYEE AMOUNT' then T20_HR else null end , " +
                "  EMP_NO, 1, " +
                "  case when " +
                "(Select top 1 fieldCode from IMPORTTRXDT AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T20_HR' and TEMPID='" + sTempId + "' ) = 'FREQUENCY' then T20_HR else null end , " +
                " 'SGD', '" + sDocName + "', " +
                "(Select top 1 TableType from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T20_HR' and TEMPID='" + sTempId + "' ), " +
                "(Select top 1 RATETYPE from IMPORTTRXDT AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='T20_HR' and TEMPID='" + sTempId + "' ), " +
                "'T20_HR', Period , Cycle " +
                "  from TIMECARD where RTRIM(DOC_NAME)=RTRIM('" + sDocName + "') and isnull(T20_HR,0) <> 0 ");

            // This message leaves out dbConn.ErrMsg, so the log records only the fixed text.
            if (!final)
            {
                result = "Failed to update OT 20 to Table Reference";

                final = report.UpdateQuery2(ref dbConn, " Insert into " + sTableNameErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                    " Select '" + sDocName + "','" + sDocNameRaw + "','" + sUserId + "','" + SqlText(result) + "' ");

                final = report.UpdateQuery2(ref dbConn, "delete from TABLE_REF where RTRIM(DOCNAME)=RTRIM('" + sDocName + "') ");
                final = report.UpdateQuery2(ref dbConn, "Insert into TABLE_REF  Select *  from  ##TABLE_REF" + tempMrf + "  ");
                return result;
            }

            // Last batch, for public-holiday hours. RATETYPE again comes from IMPORTTRXDT, while
            // the other lookups use tablename.
            final = report.UpdateQuery2(ref dbConn, " Insert into TABLE_REF (USERID, TABLE_NAME, FIELD, VALUE_EE, EMP_NO, RATE, FREQUENCY, CURR_CODE, DOCNAME, temptype, ratetype, TCMAP, Period, Cycle )" +
                 "  Select '" + sUserId + "', 'P_HTRX', (" +
                 "Select top 1 PAYCODE from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='TPH_HR' and TEMPID='" + sTempId + "' )," +
                 "  case when (Select top 1 fieldCode from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='TPH_HR' and TEMPID='" + sTempId + "' ) = 'EMPLOYEE AMOUNT' then TPH_HR else null end , " +
                 "  EMP_NO, 1, " +
                 "  case when " +
                 "(Select top 1 fieldCode from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='TPH_HR' and TEMPID='" + sTempId + "' ) = 'FREQUENCY' then TPH_HR else null end , " +
                 " 'SGD', '" + sDocName + "'," +
                 "(Select top 1 TableType from " + tablename + " AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='TPH_HR' and TEMPID='" + sTempId + "' ), " +
                 "(Select top 1 RATETYPE from IMPORTTRXDT AA Where RTRIM(AA.TempID)=RTRIM(TIMECARD." + tempIDFieldName + ") and RTRIM(TIMECARDMAP)='TPH_HR' and TEMPID='" + sTempId + "' ), " +
                 "'TPH_HR' , Period, Cycle " +
                 "  from TIMECARD where RTRIM(DOC_NAME)=RTRIM('" + sDocName + "') and isnull(TPH_HR,0) <> 0 ");

            if (!final)
            {
                result = "Failed to update OT PH to Table Reference";
                // Here the database error is appended to the logged message, but the returned
                // result stays the fixed text.
                final = report.UpdateQuery2(ref dbConn, " Insert into " + sTableNameErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG) " +
                    " Select '" + sDocName + "','" + sDocNameRaw + "','" + sUserId + "','" + SqlText(result + "-" + dbConn.ErrMsg) + "' ");

                final = report.UpdateQuery2(ref dbConn, "delete from TABLE_REF where RTRIM(DOCNAME)=RTRIM('" + sDocName + "') ");
                final = report.UpdateQuery2(ref dbConn, "Insert into TABLE_REF  Select *  from  ##TABLE_REF" + tempMrf + "  ");
                return result;
            }

            // Reaching here means all four batches succeeded. The ## snapshot is not dropped
            // explicitly and lasts as long as SQL Server keeps it alive.
            return result;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into "". For example, it's becomes it''s.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }
    }
}
