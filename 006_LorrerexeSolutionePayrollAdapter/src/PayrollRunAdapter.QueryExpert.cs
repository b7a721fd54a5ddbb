/*
 * Data-access and table helpers for report definitions (REPORTMAIN, ReportDtl/ReportDetail,
 * REPORTCODE_M), bonus transactions (BONUSTRX), per-period company locks and allowance lookups,
 * plus in-memory sorting and splitting of DataTables. Most methods build SQL text and a
 * name-to-value dictionary, hand both to the shared DB object, and return its success flag or the
 * first row found. Some methods also leave results in shared state: OpenTable-based methods read
 * their rows back from named tables in DB.dbDataSet, and the sort helpers write sErrMsg when they
 * fail. The next-id helpers only read the current highest id and return the one after it; they
 * write nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution;
using Lorrerex.PayrollCore.Lib;
using System.Data.SqlClient;
using Lorrerex.PayrollCore;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Mail;
using DataAccess;
using ObjectLayer;
using System.Web.Security;
using System.Security.Cryptography;
using TS;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        #region properties and functions

        /// <summary>
        /// Looks up one detail row by report and field id, first in ReportDtl and, only when that
        /// yields nothing, in ReportDetail; returns null when neither table has a match. bWithTrans
        /// is passed straight to FillTable for both queries.
        /// </summary>
        public DataRow GetQueryExpertDtl(int iReportId, int iFieldId, bool bWithTrans)
        {
            DataRow drQueryExpertDtl = null;
            DataTable dtRexDtl = new DataTable();
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("REPORTID", iReportId);
            ht.Add("FIELDID", iFieldId);
            // Placeholders are built from DB.GetParamSyntax() followed by the names used as keys
            // in ht.
            string sSql = "SELECT * FROM ReportDtl WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ";
            DB.FillTable(sSql, bWithTrans, ref dtRexDtl, ht);
            // A null or empty result collapses to null, so the fallback test below only has to
            // check one value.
            drQueryExpertDtl = (dtRexDtl == null || dtRexDtl.Rows.Count <= 0) ? null : dtRexDtl.Rows[0];
            if (drQueryExpertDtl == null)
            {
                sSql = "SELECT * FROM ReportDetail WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ";
                // The same dtRexDtl table and ht dictionary are reused for the second query.
                DB.FillTable(sSql, bWithTrans, ref dtRexDtl, ht);
                drQueryExpertDtl = (dtRexDtl == null || dtRexDtl.Rows.Count <= 0) ? null : dtRexDtl.Rows[0];
            } // end if

            return drQueryExpertDtl;
        }

        /// <summary>
        /// Returns every ReportDtl row for the report, always outside a transaction; unlike the
        /// three-argument overload, there is no ReportDetail fallback.
        /// </summary>
        public DataTable GetQueryExpertDtl(int iReportId)
        {
            DataTable dtQueryExpertDtl = new DataTable();

            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("REPORTID", iReportId);

            string sSql = "SELECT * FROM ReportDtl WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID ";
            DB.FillTable(sSql, false, ref dtQueryExpertDtl, ht);
            return dtQueryExpertDtl;
        } // end method

        /// <summary>
        /// Next free field id for a report: reads its REPORTDETAIL rows ordered by FIELDID
        /// descending and adds 1 to the first one. For example, a highest FIELDID of 7 gives 8.
        /// Rows are not filtered by DELFLAG, so deleted fields still count. Returns 1 when there
        /// are no rows or OpenTable reports failure.
        /// </summary>
        public int GetQueryExpertDetailFieldID(ReportWriterProfileItem itemReportWriter)
        {
            string sql = "SELECT * FROM REPORTDETAIL WHERE REPORTID='" + itemReportWriter.ReportId.ToString() + "' ORDER BY FIELDID DESC";
            // OpenTable stores its result in DB.dbDataSet under the name "ReportDetail", and the
            // lines below read it back from there.
            if (DB.OpenTable(sql, false, "ReportDetail"))
            {
                if (DB.dbDataSet.Tables["ReportDetail"].Rows.Count > 0)
                {
                    DataRow drComp = DB.dbDataSet.Tables["ReportDetail"].Rows[0];
                    return Convert.ToInt32(drComp["FIELDID"].ToString()) + 1;
                }
                else return 1;
            }
            else return 1;
            
        }

        /// <summary>
        /// Fills dt with the report's detail rows whose DELFLAG is '0', in FIELDID order, and
        /// returns FillTable's flag.
        /// </summary>
        public bool GetQueryExpertDetailReportID(ref DataTable dt, ReportWriterProfileItem itemReportWriter)
        {
            string sql = "SELECT * FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";
            return DB.FillTable(sql, false, ref dt);
        }

        /// <summary>
        /// Fetches one REPORTCODE_M row by ID with two computed columns. TABLENAME is EMPLOYEE when
        /// CODETYPE is 'EMP' and EMPSERV otherwise. LENGTH is the INFORMATION_SCHEMA maximum
        /// character length of the column in that table whose name equals CODE, or 10 when there is
        /// no such column or the length is null. For example, CODETYPE 'EMP' with CODE 'EMP_NAME'
        /// takes its length from EMPLOYEE.EMP_NAME. Returns null when no row matches.
        /// </summary>
        public DataRow GetQueryExpertReportCodeM(string iExpertId)
        {
            DataRow drQueryExpertReportCodeM = null;
            DataTable dtRepCodeM = new DataTable();
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("ID", iExpertId);
            string sSql = "SELECT *, (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, "
                + "COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE "
                + "TABLE_NAME = (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] "
                + "FROM REPORTCODE_M M WHERE ID = " + DB.GetParamSyntax() + "ID ";
            DB.FillTable(sSql, false, ref dtRepCodeM, ht);
            drQueryExpertReportCodeM = (dtRepCodeM == null || dtRepCodeM.Rows.Count <= 0) ? null : dtRepCodeM.Rows[0];
            return drQueryExpertReportCodeM;
        }

        /// <summary>
        /// Runs the same query as the one-argument overload but forwards bWtihTrans to FillTable;
        /// the two SQL strings have to be kept identical by hand.
        /// </summary>
        public DataRow GetQueryExpertReportCodeM(string iExpertId, bool bWtihTrans)
        {
            DataRow drQueryExpertReportCodeM = null;
            DataTable dtRepCodeM = new DataTable();
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("ID", iExpertId);
            string sSql = "SELECT *, (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, "
                + "COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE "
                + "TABLE_NAME = (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] "
                + "FROM REPORTCODE_M M WHERE ID = " + DB.GetParamSyntax() + "ID ";
            DB.FillTable(sSql, bWtihTrans, ref dtRepCodeM, ht);
            drQueryExpertReportCodeM = (dtRepCodeM == null || dtRepCodeM.Rows.Count <= 0) ? null : dtRepCodeM.Rows[0];
            return drQueryExpertReportCodeM;
        }

 

        /// <summary>
        /// Returns true when at least one REPORTMAIN row has exactly this REPORTNAME. iCnt starts
        /// at 0, so a scalar call that fills nothing reads as "not existing".
        /// </summary>
        public bool GetQueryReportMainCount(string sReportName)
        {
            bool bExisted = false;
            int iCnt = 0;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("REPORTNAME", sReportName);
            DB.ExecuteScalar("SELECT COUNT(*) FROM REPORTMAIN WHERE REPORTMAIN.REPORTNAME=" + DB.GetParamSyntax() + "REPORTNAME " + "", false, ref iCnt, ht);
            if (iCnt > 0)
                bExisted = true;
            return bExisted;
        }

        /// <summary>
        /// Opens the REPORTMAIN rows a user may see into DbConn under sTblName, using the caller's
        /// connection and transaction flag. A row is visible when it is shared (ISSHARED=1), or
        /// when it is private and owned either by the user or by the EMP_NO mapped to that user in
        /// USER_ACCESS_PROFILE. The XQUERY branch returns only XQUERY rows with REPORTID &gt;= 0,
        /// sorted by name; the other branch excludes XQUERY rows and sorts by REPORTID.
        /// </summary>
        public bool GetQueryReportMainTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sTblName, string sUserId)
        {
            string sql = String.Empty;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("USERID", sUserId);
            ht.Add("REPORTTYPE", itemReportWriter.ReportType);
            if (itemReportWriter.Selection == "XQUERY")
            {
                ht.Add("SELECTION", itemReportWriter.Selection);
                // REPORTTYPE is bound as a single parameter inside IN(), so the list holds one
                // value: the whole ReportType string.
                sql = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE in(" + DbConn.GetParamSyntax() + "REPORTTYPE) and SELECTION=" + DbConn.GetParamSyntax() + "SELECTION" +
                    " AND REPORTID >= 0 " +
                    " AND (ISSHARED=1 OR (ISSHARED=0 AND (USERID=" + DbConn.GetParamSyntax() + "USERID OR USERID=(SELECT EMP_NO FROM USER_ACCESS_PROFILE U WHERE U.USERID=" + DbConn.GetParamSyntax() + "USERID)))) ORDER BY REPORTNAME;";
            }
            else
            {
                // In this branch, direct ownership is matched against itemReportWriter.UserId
                // (RPT_USERID), while the EMP_NO lookup still uses sUserId.
                ht.Add("RPT_USERID", itemReportWriter.UserId);
                sql = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE IN(" + DbConn.GetParamSyntax() + "REPORTTYPE)" +
                    " AND (ISSHARED=1 OR ((USERID=" + DbConn.GetParamSyntax() + "RPT_USERID OR USERID=(SELECT EMP_NO FROM USER_ACCESS_PROFILE U WHERE U.USERID=" + DbConn.GetParamSyntax() + "USERID)) AND ISSHARED=0))" +
                    " AND SELECTION<>'XQUERY' ORDER BY REPORTID;";
            }
            return DbConn.OpenTable(sql, bWithTrans, sTblName, ht);
        }

        /// <summary>
        /// Next report id: takes the highest REPORTID and adds 1, so a highest id of 1045 gives
        /// 1046. When the highest id is negative, meaning every id is negative, it is replaced by
        /// 1000 and the result is 1001. An empty table returns 1000. Nothing is written.
        /// </summary>
        public int GetReportMainIdByFilter()
        {
            string sql = "SELECT * FROM REPORTMAIN ORDER BY REPORTID DESC ";
            bool bSuccess = DB.OpenTable(sql, false, "ReportMain");
            // The rows come from the "ReportMain" table that OpenTable placed in DB.dbDataSet.
            if (DB.dbDataSet.Tables["ReportMain"].Rows.Count > 0)
            {
                DataRow drComp = DB.dbDataSet.Tables["ReportMain"].Rows[0];
                string iR = drComp["REPORTID"].ToString();
                int iReportID = Int32.Parse(iR);
                if (iReportID < 0)
                {
                    iReportID = 1000;
                }
                iReportID = iReportID + 1;
                return iReportID;
            }
            else return 1000;
        }

        /// <summary>
        /// Fills dt with the REPORTMAIN row for itemReportWriter.ReportId. For XQUERY, SELECTION
        /// must also equal 'XQUERY'; otherwise the row matches whatever its selection is, and ht
        /// stays empty.
        /// </summary>
        public bool GetReportMainByFilter(ref DataTable dt, ReportWriterProfileItem itemReportWriter)
        {
            string sql;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            if (itemReportWriter.Selection == "XQUERY")
            {
                ht.Add("SELECTION", itemReportWriter.Selection);
                sql = "SELECT * FROM REPORTMAIN WHERE REPORTID=" + itemReportWriter.ReportId.ToString() 
                    + " AND SELECTION=" + DB.GetParamSyntax() + "SELECTION;";
            }
            else 
                sql = "SELECT * FROM REPORTMAIN WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + ";";
            return DB.FillTable(sql, false, ref dt, ht);
        }

     

        /// <summary>
        /// Evaluates sFormula with TS.AScriptRunner.CheckExp, using ht as its variables, and
        /// returns the result's ToString.
        /// </summary>
        public string GetScriptResult(System.Collections.Hashtable ht, string sFormula)
        {
            TS.AScriptRunner runner = new TS.AScriptRunner();
            string result = "";

            result = sFormula;

            result = runner.CheckExp(ht, sFormula).ToString() ;
            return result;
        }



        /// <summary>
        /// Builds dtSorted with dtUnSorted's schema, but fills only the sFieldName column. Values
        /// are trimmed, ordered with AlphanumComparatorFast and right-padded to 12 characters;
        /// other columns keep their defaults. Duplicates are kept. For example, "A2" becomes "A2"
        /// followed by 10 spaces, while values longer than 12 characters are left unchanged. On any
        /// exception it sets sErrMsg and returns false, and dtSorted keeps whatever rows were added
        /// before the failure.
        /// </summary>
        public bool SortTableField(string sFieldName, DataTable dtUnSorted, ref DataTable dtSorted)
        {
            DataRow dr;
            bool bSuccess = true;
            // Clone copies the columns only, not the rows, so dtSorted starts empty.
            dtSorted = dtUnSorted.Clone();
            try
            {
                List<string> list = new List<string>();
                for (int i = 0; i < dtUnSorted.Rows.Count; i++)
                {
                    list.Add(dtUnSorted.Rows[i][sFieldName].ToString().Trim());
                }

                string[] tt = list.ToArray();
                Array.Sort(tt, new AlphanumComparatorFast());

                foreach (string t in tt)
                {
                    dr = dtSorted.NewRow();
                    dr[sFieldName] = t.PadRight(12, ' ');
                    dtSorted.Rows.Add(dr);
                }
            }
            catch (Exception e)
            {
                bSuccess = false;
                sErrMsg = e.Message.ToString();
            }
            return bSuccess;
        } // end method


        /// <summary>
        /// Splits dt's rows into consecutive tables of at most size rows each, and only the last
        /// one can be partial. For example, 25 rows with size 10 give tables of 10, 10 and 5 rows.
        /// An empty dt gives an empty list.
        /// </summary>
        private static List<DataTable> SplitDataTable(DataTable dt, int size)
        {
            List<DataTable> lstDT = new List<DataTable>();

            DataTable copyDt = dt.Clone();
            int TotalCount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (copyDt.Rows.Count < size)
                {
                    // The values are copied through ItemArray because a DataRow can belong to only
                    // one DataTable.
                    copyDt.Rows.Add(dr.ItemArray);
                }

                if (copyDt.Rows.Count == size)
                {
                    // TotalCount counts only the rows already placed in full chunks.
                    TotalCount += size;
                    lstDT.Add(copyDt);
                    copyDt = dt.Clone();
                }
            }

            // Adds the partial remainder only when one exists. With 20 rows and size 10,
            // TotalCount reaches 20, so no empty trailing table is added.
            if (TotalCount < dt.Rows.Count)
            {
                lstDT.Add(copyDt);
            }

            return lstDT;
        }

        /// <summary>
        /// Upsert of a lock flag: counts rows for this company, country and period, then updates
        /// LOCK if any row exists or inserts a new row if none does. Both statements run with the
        /// transaction flag false, and the result is the flag from whichever statement ran.
        /// </summary>
        public bool SetLockPeriod(string sCompanyCode, string sCountry, string sLockPeriod, int iLock)
        {
            int iCnt = 0; bool bResult = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add("LOCKPERIOD", sLockPeriod);
            ht.Add("LOCK", iLock);
            ht.Add("COMPANY_CODE", sCompanyCode);
            ht.Add("COUNTRY", sCountry);

            DB.ExecuteScalar("SELECT COUNT(*) FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, ref iCnt, ht);
            if (iCnt > 0)
                bResult = DB.ExecuteNonQuery("UPDATE COMPANIES_COUNTRIES_LOCK SET LOCK= " + DB.GetParamSyntax() + "LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, ht);
            else
                bResult = DB.ExecuteNonQuery("INSERT INTO COMPANIES_COUNTRIES_LOCK (COMPANY_CODE, COUNTRY, LOCKPERIOD, LOCK) VALUES (" + DB.GetParamSyntax() + "COMPANY_CODE, " + DB.GetParamSyntax() + "COUNTRY, " + DB.GetParamSyntax() + "LOCKPERIOD, " + DB.GetParamSyntax() + "LOCK);", false, ht);

            return bResult;
        }

        /// <summary>
        /// Reorders whole rows by sUniqueSortField. It collects the field's values with trailing
        /// spaces removed, sorts them with AlphanumComparatorFast, then copies in every row that
        /// matches each distinct value. Because the sorted list repeats duplicate keys, temp skips
        /// a key already handled. For example, keys B, A, B sort to A, B, B, so A's row is copied,
        /// then both B rows, and the second B is skipped. On an exception it sets sErrMsg and
        /// returns false.
        /// </summary>
        public bool SortTable(string sUniqueSortField, DataTable dtUnSorted, ref DataTable dtSorted)
        {
            DataRow[] dtRows;
            string temp = string.Empty;
            bool value = true;
            dtSorted = dtUnSorted.Clone();
            dtSorted.Clear();
            dtSorted.AcceptChanges();
            try
            {
                List<string> list = new List<string>();
                for (int i = 0; i < dtUnSorted.Rows.Count; i++)
                {
                    list.Add(dtUnSorted.Rows[i][sUniqueSortField].ToString().TrimEnd());
                }

                string[] tt = list.ToArray();
                Array.Sort(tt, new AlphanumComparatorFast());

                foreach (string t in tt)
                {
                    if (temp != t)
                    {
                        // Single quotes are doubled so that a value containing an apostrophe still
                        // forms a valid Select filter expression.
                        dtRows = dtUnSorted.Select(sUniqueSortField + "='" + t.Replace("'", "''") + "'");

                        foreach (DataRow dr in dtRows)
                            dtSorted.Rows.Add(dr.ItemArray);

                        temp = t;
                    }
                }
            }
            catch (Exception e)
            {
                value = false;
                sErrMsg = e.Message.ToString();
            }
            return value;
        }

        /// <summary>
        /// Reads one BONUSTRX row for a user, type and employee, with inputs trimmed. FACTOR,
        /// FIXAMOUNT, VAR_AMT1, VAR_AMT2 and HOURLY are each emitted through
        /// DoEncryptDecrypt(column, true) rather than selected directly. With TOP 1 and no ORDER
        /// BY, which matching row is returned is up to the database.
        /// </summary>
        public bool GetBonusTRXRecordTable(string sUserId, string sType, string sEmpNo, ref DataTable dt)
        {
            string sql = "SELECT TOP 1 \r\n" +
            "  [BONUSID],\r\n" +
            "  [USERID],\r\n" +
            "  [TYPE],\r\n" +
            "  [CATEGORY],\r\n" +
            "  [EMP_NO],\r\n" +
            "  [EMP_NAME],"+DoEncryptDecrypt("FACTOR", true) + "," + DoEncryptDecrypt("FIXAMOUNT", true) + "," + DoEncryptDecrypt("VAR_AMT1", true) + "," + DoEncryptDecrypt("VAR_AMT2", true) + "," + DoEncryptDecrypt("HOURLY", true) + ",\r\n" +
            "  [GROUPCODE],\r\n" + 
            "  [IS_PRORATE] " +
            "FROM BONUSTRX WHERE USERID = " + DB.GetParamSyntax() + "USERID\r\n" +
            "  AND TYPE = " + DB.GetParamSyntax() + "TYPE AND EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ";
           Dictionary<string, object> ht = new Dictionary<string, object>();
            // Here the dictionary keys include the GetParamSyntax prefix, unlike the report
            // queries above.
            ht.Add(DB.GetParamSyntax() + "USERID", sUserId.Trim());
            ht.Add(DB.GetParamSyntax() + "TYPE", sType.Trim());
           ht.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo.Trim());

           return DB.FillTable(sql, false, ref dt, ht);
        }

        public bool GetBonusTRXPageDataDesc(string sType, string USERID, int iPage,
           int iPageSize, ref DataTable dtResults)
        {
            // Calls the BONUSTRXPAGINGDESC procedure for one page of a user's rows, with an empty
            // search on EMP_NO and PayrollSession.IsEncrypt passed through.
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add(DB.GetParamSyntax() + "PAGE", iPage);
            ht.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            ht.Add(DB.GetParamSyntax() + "SEARCH", "");
            ht.Add(DB.GetParamSyntax() + "SEARCHTYPE", "EMP_NO");
            ht.Add(DB.GetParamSyntax() + "USERID", USERID);
            ht.Add(DB.GetParamSyntax() + "ISENCRYPT", PayrollSession.IsEncrypt);

            return DB.ExecuteStoredProcedure("BONUSTRXPAGINGDESC", ref dtResults, ht);
        }


        // BONUSTRX PAGING ALL
        public bool GetBonusTRXPageData(string sType, int iPage, string USERID,
            int iPageSize, ref DataTable dtResults)
        {
            // Calls BONUSTRXPAGING for one page of a type's rows, with an empty search on EMP_NO;
            // the seven-argument overload below passes the caller's search text and type instead.
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add(DB.GetParamSyntax() + "TYPE", sType);
            ht.Add(DB.GetParamSyntax() + "PAGE", iPage);
            ht.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            ht.Add(DB.GetParamSyntax() + "SEARCH", "");
            ht.Add(DB.GetParamSyntax() + "SEARCHTYPE", "EMP_NO");
            ht.Add(DB.GetParamSyntax() + "USERID", USERID);
            ht.Add(DB.GetParamSyntax() + "ISENCRYPT", PayrollSession.IsEncrypt);

            return DB.ExecuteStoredProcedure("BONUSTRXPAGING", ref dtResults, ht);
        }        
        
        // BONUSTRX PAGING SEARCHING
        public bool GetBonusTRXPageData(string sType, int iPage, string USERID,
            int iPageSize, string sSearch, string sSearchType, ref DataTable dtResults)
        {
            // Same BONUSTRXPAGING call, but the search text and search type come from the caller.
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add(DB.GetParamSyntax() + "TYPE", sType);
            ht.Add(DB.GetParamSyntax() + "PAGE", iPage);
            ht.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            ht.Add(DB.GetParamSyntax() + "SEARCH", sSearch);
            ht.Add(DB.GetParamSyntax() + "SEARCHTYPE", sSearchType);
            ht.Add(DB.GetParamSyntax() + "USERID", USERID);
            ht.Add(DB.GetParamSyntax() + "ISENCRYPT", PayrollSession.IsEncrypt);

            return DB.ExecuteStoredProcedure("BONUSTRXPAGING", ref dtResults, ht);
        }      


        // BONUSTRX PAGING ALL
        public bool GetBonusTRXPageData(string sType, int iPageSize, string USERID, ref List<string> liResults, ref int iPageCount, ref int iTotalRecords)
        {
            // Counts a user's BONUSTRX rows of one type and turns the count into page numbers by
            // ceiling division. For example, 23 records with page size 10 give 23 / 10 = 2, plus 1
            // for the remainder, so 3 pages, and "1", "2", "3" are appended to liResults. Zero
            // records give 0 pages and add nothing. liResults is appended to, not cleared.
            iPageCount = 0;
            iTotalRecords = 0;

            bool success = false;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add(DB.GetParamSyntax() + "TYPE", sType);
            ht.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            ht.Add(DB.GetParamSyntax() + "USERID", USERID);

            string sql = "SELECT COUNT(*) FROM BONUSTRX WHERE [TYPE] = " + DB.GetParamSyntax() + "TYPE AND USERID=" + DB.GetParamSyntax() + "USERID ";
            // iTotalRecords stays 0 when ExecuteScalar fills nothing, which gives zero pages.
            success = DB.ExecuteScalar(sql, false, ref iTotalRecords, ht);

            iPageCount = iTotalRecords / iPageSize;
            if ((iTotalRecords % iPageSize) > 0)
                iPageCount = iPageCount + 1;

            for (int i = 1; i <= iPageCount; i++)
            {
                liResults.Add(i.ToString());
            }
            return success;
        }

        // BONUSTRX PAGING SEARCH I MODE
        public bool GetBonusTRXPageData(string sType, int iPageSize, string USERID, ref List<string> liResults,
                                        string sSearch, string sSearchType, ref int iPageCount)
        {
            // Same page arithmetic as the overload above, but the count is narrowed by a search.
            // Only the "EMP NO" search type builds a count query, which matches EMP_NO values
            // containing sSearch.
            iPageCount = 0;
            int iTotalRecords = 0; bool success = false; string sql = string.Empty;
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add(DB.GetParamSyntax() + "TYPE", sType);
            ht.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            ht.Add(DB.GetParamSyntax() + "SEARCH", sSearch);
            ht.Add(DB.GetParamSyntax() + "USERID", USERID);

            if (sSearchType == "EMP NO")
                sql = "SELECT COUNT(*) FROM BONUSTRX WHERE [TYPE] = " + DB.GetParamSyntax() + "TYPE AND EMP_NO LIKE '%' + " + DB.GetParamSyntax() + "SEARCH + '%' AND USERID= " + DB.GetParamSyntax() + "USERID ";
            success = DB.ExecuteScalar(sql, false, ref iTotalRecords, ht);

            iPageCount = iTotalRecords / iPageSize;
            if ((iTotalRecords % iPageSize) > 0)
                iPageCount = iPageCount + 1;

            for (int i = 1; i <= iPageCount; i++)
            {
                liResults.Add(i.ToString());
            }
            return success;
        }

        #region Adapter

        /// <summary>
        /// Joins the table named by the tablename member with EMPLOYEE, matching EMPCODE to EMP_NO,
        /// for one cycle and period, and returns distinct employee columns. tablename is
        /// concatenated into the SQL, so it has to hold a valid table name before this is called.
        /// </summary>
        public bool GetTRXTableData(string sPeriod, string sCycle, ref DataTable dtTRX)
        {
            string sql = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, " +
                         "EMPLOYEE.CLASSIFICATION_CODE,  " +
                         "EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, " +
                         "EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, " +
                         "EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, " +
                         "EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, " +
                         "EMPLOYEE.BONUS_FACTOR, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.STOP_ENDDATE, " +
                         "EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.RENEWAL, EMPLOYEE.STOP_STDATE, " +
                         "EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND " +
                         "FROM " + tablename + ", EMPLOYEE WHERE " + tablename + ".CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                         "AND " + tablename + ".PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
                         "AND EMPLOYEE.EMP_NO=" + tablename + ".EMPCODE ";
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            ht.Add(DB.GetParamSyntax() + "CYCLE", sCycle);


            return DB.FillTable(sql, false, ref dtTRX, ht);
        }

        #endregion
               

        /// <summary>
        /// Returns the distinct DESC and IS_FUND values of ALLOWNCE for one allowance code and
        /// year. DESC and YEAR are bracketed because DESC is a reserved word and YEAR is a built-in
        /// function name.
        /// </summary>
        public bool GetTRXAllowanceData(bool bWithTrans, string sAllowanceCode, string sYear, ref DataTable dtTRX)
        {
            string sql = "SELECT DISTINCT ALLOWNCE.[DESC], ALLOWNCE.IS_FUND FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = " + DB.GetParamSyntax() + "ALLOW_CODE AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht.Add(DB.GetParamSyntax() + "ALLOW_CODE", sAllowanceCode);
            ht.Add(DB.GetParamSyntax() + "YEAR", sYear);
            return DB.FillTable(sql, bWithTrans, ref dtTRX, ht);
        }


        #endregion
    } // end class
} // end namespace
