using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using TS;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
public partial class PayrollRunAdapter:Lorrerex.eSolution.Class.BasePage
    {

        public DataTable GetQueryExpertDtl(int iReportId)
        {

            DataTable oDt = new DataTable();
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add("REPORTID", iReportId);

            // Reads every ReportDtl row for the report, with no DELFLAG filter.
            DB.FillTable(string.Format("SELECT * FROM ReportDtl WHERE ReportId = {0}REPORTID "
                , DB.GetParamSyntax()), false, ref oDt, oParams);

            return oDt;
        }

        /// <summary>
        /// Get the next FIELDID from the QueryExpert Detail table.
        /// </summary>
        /// <param name="itemReportWriter">
        /// The item used in Report Writer.
        /// </param>
        /// <returns></returns>
        /// 
        public int GetQueryExpertDetailFieldID(eSolution.ePayroll.Class.ReportWriterProfileItem itemReportWriter)
        {
            // No DELFLAG filter: the highest FIELDID counts rows of every flag, so an id already
            // used by any row is not handed out again. Example: highest FIELDID 7 gives 8; a
            // report with no rows starts at 1.
            string strSQL = "SELECT * FROM REPORTDETAIL WHERE REPORTID='" + itemReportWriter.ReportId.ToString() + "' ORDER BY FIELDID DESC";

            if (DB.OpenTable(strSQL, false, "ReportDetail") && DB.dbDataSet.Tables["ReportDetail"].Rows.Count > 0)
            {
                DataRow drRD = DB.dbDataSet.Tables["ReportDetail"].Rows[0];
                return Convert.ToInt32(drRD["FIELDID"].ToString()) + 1;
            }
            else return 1;




        }



        /// <summary>
        /// Get Query Expert Detail.
        /// </summary>
        /// <param name="dt">
        /// Data Table for Query Expert to return.
        /// </param>
        /// <param name="itemReportWriter">
        /// The item of the Query Expert as object to retrieve from.
        /// </param>
        /// <returns></returns>
        public bool GetQueryExpertDetailReportID(ref DataTable dt, eSolution.ePayroll.Class.ReportWriterProfileItem itemReportWriter)
        {
            // Only rows with DELFLAG '0' are returned, ordered by FIELDID.
            string strSQL = "SELECT * FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " and DELFLAG='0' order by FIELDID";
            return DB.FillTable(strSQL, false, ref dt);
        }



        /// <summary>
        /// Get a ReportCodemaster
        /// </summary>
        /// <param name="iExpertId">
        /// The report id of the Master
        /// </param>
        /// <returns></returns>
        public DataRow GetQueryExpertReportCodeM(string iExpertId)
        {
            DataRow drReport = null;
            DataTable oDt = new DataTable();
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add("ID", iExpertId);

            // TABLENAME is EMPLOYEE for CODETYPE 'EMP' and EMPSERV for any other type. LENGTH is
            // the maximum character length of the column named by CODE in that table. It falls
            // back to 10 when no such column exists or it has no character length.
            DB.FillTable(string.Format("SELECT *, (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, " +
                "COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
                "(CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] " +
                "FROM REPORTCODE_M M WHERE ID = {0}ID ",
                DB.GetParamSyntax()), false, ref oDt, oParams);

            // Returns null when no REPORTCODE_M row has this ID, so callers must check before
            // reading fields.
            drReport = (oDt == null || oDt.Rows.Count <= 0) ? null : oDt.Rows[0];

            return drReport;
        }

        /// <summary>
        /// Same lookup as the overload above, but lets the caller run it inside the current
        /// transaction.
        /// </summary>
        public DataRow GetQueryExpertReportCodeM(string iExpertId, bool bWtihTrans)
        {
            DataRow drReport = null;
            DataTable oDt = new DataTable();
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add("ID", iExpertId);

            DB.FillTable(string.Format("SELECT *, (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, " +
                "COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
                "(CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] " +
                "FROM REPORTCODE_M M WHERE ID = {0}ID ", DB.GetParamSyntax()), 
                bWtihTrans, ref oDt, oParams);
            
            drReport = (oDt == null || oDt.Rows.Count <= 0) ? null : oDt.Rows[0];

            return drReport;
        }

        /// <summary>
        /// Count the number of the report main
        /// </summary>
        /// <param name="sReportName">
        /// The report name or Report ID of the report main table.
        /// </param>
        /// <returns></returns>
        public bool GetQueryReportMainCount(string sReportName)
        {
            bool bValue = false;
            int nCount = 0;
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add("REPORTNAME", sReportName);

            DB.ExecuteScalar(string.Format("SELECT COUNT(*) FROM REPORTMAIN WHERE REPORTMAIN.REPORTNAME={0}REPORTNAME " 
                ,DB.GetParamSyntax()), false, ref nCount, oParams);
            // Any matching REPORTMAIN row makes the name count as taken. A failed query leaves
            // nCount at 0 and returns false.
            if (nCount > 0) bValue = true;
            return bValue;

        }

        /// <summary>
        /// Get the main table for the query expert.
        /// </summary>
        /// <param name="DbConn">
        /// The data connection used to query.
        /// </param>
        /// <param name="bWithTrans">
        /// Whether to query in a transaction. True for in a transaction.
        /// </param>
        /// <param name="itemReportWriter">
        /// The report writer with the report type as the criteria.
        /// </param>
        /// <param name="sTblName">
        /// The name of the table for query.
        /// </param>
        /// <param name="sUserId">
        /// The user Id for restricting restriction.
        /// Additional criteria is used for the restricting the user id to view the report main.
        /// </param>
        /// <returns></returns>
        public bool GetQueryReportMainTable(ref  DbConnect DbConn,bool bWithTrans,ReportWriterProfileItem itemReportWriter,string sTblName,string sUserId)
        {
            string sSQL = string.Empty;
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add("USERID", sUserId);
            // A null ReportType is bound as an empty string so the parameter always has a value.
            oParams.Add("REPORTTYPE", itemReportWriter.ReportType ?? string.Empty);

            // XQUERY lists only XQUERY reports with REPORTID >= 0, ordered by name. Shared reports
            // are always included. Unshared ones must belong to sUserId or to the EMP_NO mapped
            // from it. The mapping subquery must return at most one row, or SQL Server rejects the
            // '=' comparison.
            if (itemReportWriter.Selection=="XQUERY") sSQL = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE in(" + DbConn.GetParamSyntax() + "REPORTTYPE) and SELECTION='XQUERY' AND REPORTID >= 0 AND (ISSHARED=1 OR (ISSHARED=0 AND (USERID=" + DbConn.GetParamSyntax() + "USERID OR USERID=(SELECT EMP_NO FROM USER_ACCESS_PROFILE U WHERE U.USERID=" + DbConn.GetParamSyntax() + "USERID)))) ORDER BY REPORTNAME;";
            else
            {
                oParams.Add("RWUSERID", itemReportWriter.UserId ?? string.Empty);
                // Other selections exclude XQUERY and order by REPORTID. Unshared reports match
                // the report writer's own UserId (RWUSERID) or the EMP_NO mapped from sUserId, not
                // sUserId itself.
                sSQL = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE IN(" + DbConn.GetParamSyntax() + "REPORTTYPE) AND (ISSHARED=1 OR ((USERID=" + DbConn.GetParamSyntax() + "RWUSERID OR USERID=(SELECT EMP_NO FROM USER_ACCESS_PROFILE U WHERE U.USERID="+ DbConn.GetParamSyntax() + "USERID)) AND ISSHARED=0)) AND SELECTION<>'XQUERY' ORDER BY REPORTID;";
            }

            return DbConn.OpenTable(sSQL,bWithTrans,sTblName,oParams);
        }




        /// <summary>
        /// Go to the table REPORTMAIN to get the latest report id.
        /// </summary>
        /// <returns></returns>
        public int GetReportMainIdByFilter()
        {
            string strSQL = "SELECT * FROM REPORTMAIN ORDER BY REPORTID DESC ";

            bool bOk = DB.OpenTable(strSQL, false, "ReportMain");

            // Rows are ordered by REPORTID descending, so the first row holds the highest id. The
            // next id is that value plus one, e.g. 1005 gives 1006. A negative highest id restarts
            // from 1000 and yields 1001; an empty table yields 1000.
            if (DB.dbDataSet.Tables["ReportMain"].Rows.Count > 0)
            {

                DataRow dr = DB.dbDataSet.Tables["ReportMain"].Rows[0];

                string sLatestReportId = dr["REPORTID"].ToString();
                int nLatestReportID = int.Parse(sLatestReportId);

                if (nLatestReportID<0)
                {
                    nLatestReportID = 1000;
                }
                nLatestReportID++;
                return nLatestReportID;
            }

            else return 1000;
        }


        public bool GetReportMainByFilter(ref DataTable dt, ReportWriterProfileItem itemReportWriter)
        {
            string strSQL;

            // For XQUERY the row must also have SELECTION 'XQUERY'; other selections match on
            // REPORTID alone.
            if (itemReportWriter.Selection=="XQUERY") strSQL = "SELECT * FROM REPORTMAIN WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND SELECTION='" + itemReportWriter.Selection + "';";
            else strSQL = "SELECT * FROM REPORTMAIN WHERE REPORTID=" + itemReportWriter.ReportId.ToString()+";";
            return DB.FillTable(strSQL, false, ref dt);

        }


        /// <summary>
        /// Get Script Result
        /// </summary>
        /// <param name="ht">
        /// Variable Hashtable
        /// </param>
        /// <param name="sFormula">
        /// Formula Script to Run
        /// </param>
        /// <returns></returns>
        public string GetScriptResult(Hashtable ht, string sFormula)
        {
            AScriptRunner sRunner = new AScriptRunner();

            string result = "";
            result = sFormula;
            // The formula is evaluated with the variables in ht, and the result is returned as its
            // string form.
            result = sRunner.CheckExp(ht, sFormula).ToString();

            return result;
        }

        /// <summary>
        /// Sort a table using a list by a specific field of the data table. The return is a data table which is sorted.
        /// The source data table is used as reference to create a sorted table for both string and numeric orders.
        /// </summary>
        /// <param name="sFieldName">
        /// The name of the field to sort the data table.
        /// This function is made for the </param>
        /// <param name="dtUnSorted">
        /// The Data table to be sorted based on a field of the table.
        /// </param>
        /// <param name="dtSorted">
        /// The sorted datatable based on the field.
        /// </param>
        /// <returns>Returns true if the function succeed to sort the table, false when encountering any exceptions.
        /// The message of the exception is stored in the message thread variable sErrMsg.
        /// </returns>
        public bool SortTableField(string sFieldName, DataTable dtUnSorted, ref DataTable dtSorted)
        {
            DataRow drSort;
            bool blnSort = true;
            // dtSorted gets a new clone with the same columns and no rows. The caller's table is
            // never returned in its place.
            dtSorted = dtUnSorted.Clone();

            try
            {
                List<string> liIDList = new List<string>();
                for (int x = 0; x < dtUnSorted.Rows.Count; x++)
                {
                    liIDList.Add(dtUnSorted.Rows[x][sFieldName].ToString().Trim());
                }
                string[] arrIDs = liIDList.ToArray();

                // AlphanumComparatorFast orders values in natural order, e.g. "EMP2" before
                // "EMP10", rather than character by character.
                System.Array.Sort(arrIDs, new AlphanumComparatorFast());

                foreach (string sortString in arrIDs)
                {
                    // Only the sort column is filled in each new row; other columns keep their
                    // defaults. SortTable returns whole rows instead.
                    drSort = dtSorted.NewRow();
                    // Values shorter than 12 characters get trailing spaces up to 12, e.g. "E7"
                    // becomes "E7" followed by 10 spaces. Longer values are kept as they are.
                    drSort[sFieldName] = sortString.PadRight(12, ' ');
                    dtSorted.Rows.Add(drSort);

                }
            }

            catch (Exception exErr)
            {
                blnSort = false;
                // Any failure, such as a missing column, leaves a partly filled dtSorted and
                // returns false with the message in sErrMsg.
                sErrMsg = exErr.Message.ToString();
            }

            return blnSort;
        }


        /// <summary>
        /// Splits the rows into tables of at most size rows each, in the original order. Example:
        /// 25 rows with size 10 give tables of 10, 10 and 5. Size must be positive. An empty source
        /// gives an empty list.
        /// </summary>
        private static List<DataTable> SplitDataTable(DataTable dt, int size)
        {
            List<DataTable> list = new List<DataTable>();
            DataTable listItem = dt.Clone();
            int total = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (listItem.Rows.Count < size)
                {
                    listItem.Rows.Add(dr.ItemArray);
                }
                if (listItem.Rows.Count == size)
                {
                    total += size;
                    list.Add(listItem);
                    listItem = dt.Clone();
                }
            }
            // Adds the last partial table only when rows are left over. With 20 rows and size 10,
            // total reaches 20 and no empty trailing table is added.
            if (total < dt.Rows.Count)
            {
                list.Add(listItem);
            }
            return list;
        }

        /// <summary>
        /// This function is to sort the table. It is a re-write of the SortTableField function.
        /// However, after sorting, the table including all fields will be returned.
        /// </summary>
        /// <param name="sUniqueSortField">
        /// The name of the field to sort the data table.
        /// </param>
        /// <param name="dtUnSorted">
        /// The Data table to be sorted based on a field of the table.
        /// </param>
        /// <param name="dtSorted">
        /// The sorted datatable based on the field.
        /// </param>
        /// <returns>Returns true if the function succeed to sort the table, false when encountering any exceptions.
        /// The message of the exception is stored in the message thread variable sErrMsg.
        /// </returns>
        public bool SortTable(string sUniqueSortField, DataTable dtUnSorted, ref DataTable dtSorted)
        {
            DataRow[] dr;
            string sID = string.Empty;
            bool blnSort = true;
            dtSorted = dtUnSorted.Clone();
            dtSorted.Clear();
            dtSorted.AcceptChanges();

            try
            {
                List<string> liIDList = new List<string>();
                for (int x = 0; x < dtUnSorted.Rows.Count; x++)
                {
                    // Values are trimmed before sorting, so leading or trailing spaces do not
                    // affect the order.
                    liIDList.Add(dtUnSorted.Rows[x][sUniqueSortField].ToString().Trim());
                }
                string[] arrIDs = liIDList.ToArray();

                System.Array.Sort(arrIDs, new AlphanumComparatorFast());

                foreach (string sField in arrIDs)
                {
                    // The sorted array holds equal values next to each other, so comparing with
                    // the previous value runs Select once per distinct value. Without it, rows
                    // sharing a value would be copied once for every duplicate.
                    if (sID != sField)
                    {
                        // Rows are matched on the trimmed value from the array. Every row with
                        // that value is copied with all its columns, in the order Select returns
                        // them.
                        dr = dtUnSorted.Select(sUniqueSortField + "='" + sField + "'");
                        foreach (DataRow dr1 in dr) dtSorted.Rows.Add(dr1.ItemArray);
                        sID = sField;
                    }
                }
            }

            catch (Exception exErr)
            {
                blnSort = false;
                sErrMsg = exErr.Message.ToString();
            }

            return blnSort;

        }

        public bool GetBonusTRXRecordTable(string sUserId, string sType, string sEmpNo, ref DataTable dt)
        {
            string sql = @"SELECT TOP 1 
  [BONUSID],
  [USERID],
  [TYPE],
  [CATEGORY],
  [EMP_NO],
  [EMP_NAME]," + DoEncryptDecrypt("FACTOR", true) + @","
  + DoEncryptDecrypt("FIXAMOUNT", true) + @","
  + DoEncryptDecrypt("VAR_AMT1", true) + @","
  + DoEncryptDecrypt("VAR_AMT2", true) + @","
  + DoEncryptDecrypt("HOURLY", true) + @",
  [GROUPCODE],
  [IS_PRORATE] FROM BONUSTRX WHERE USERID = " + DB.GetParamSyntax() + @"USERID
  AND TYPE = " + DB.GetParamSyntax() + @"TYPE AND EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ";

            Dictionary<string, object> oParams = new Dictionary<string, object>();
            // Inputs are trimmed before binding, so none of them may be null.
            oParams.Add(DB.GetParamSyntax() + "USERID", sUserId.Trim());
            oParams.Add(DB.GetParamSyntax() + "TYPE", sType.Trim());
            oParams.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo.Trim());

            return DB.FillTable(sql, false, ref dt, oParams);
        }

        public bool GetBonusTRXPageDataDesc(string sType, string USERID, int iPage, int iPageSize, ref DataTable dtResults)
        {
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add(DB.GetParamSyntax() + "PAGE", iPage);
            oParams.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            // The descending paging procedure always runs with an empty search on EMP_NO, and the
            // encryption flag comes from the session.
            oParams.Add(DB.GetParamSyntax() + "SEARCH", "");
            oParams.Add(DB.GetParamSyntax() + "SEARCHTYPE", "EMP_NO");
            oParams.Add(DB.GetParamSyntax() + "USERID", USERID);
            oParams.Add(DB.GetParamSyntax() + "ISENCRYPT", EPayrollSession.IsEncrypt);
            return DB.ExecuteStoredProcedure("BONUSTRXPAGINGDESC", ref dtResults, oParams);
        }

        public bool GetBonusTRXPageData(string sType, int iPage, string USERID, int iPageSize, ref DataTable dtResults)
        {
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add(DB.GetParamSyntax() + "TYPE", sType);
            oParams.Add(DB.GetParamSyntax() + "PAGE", iPage);
            oParams.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            // This overload always searches with an empty string on EMP_NO; the overload below
            // passes the caller's search text and type.
            oParams.Add(DB.GetParamSyntax() + "SEARCH", "");
            oParams.Add(DB.GetParamSyntax() + "SEARCHTYPE", "EMP_NO");
            oParams.Add(DB.GetParamSyntax() + "USERID", USERID);
            oParams.Add(DB.GetParamSyntax() + "ISENCRYPT", EPayrollSession.IsEncrypt);
            return DB.ExecuteStoredProcedure("BONUSTRXPAGING", ref dtResults, oParams);
        }

        public bool GetBonusTRXPageData(string sType, int iPage, string USERID, int iPageSize, string sSearch, string sSearchType, ref DataTable dtResults)
        {
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add(DB.GetParamSyntax() + "TYPE", sType);
            oParams.Add(DB.GetParamSyntax() + "PAGE", iPage);
            oParams.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            oParams.Add(DB.GetParamSyntax() + "SEARCH", sSearch);
            oParams.Add(DB.GetParamSyntax() + "SEARCHTYPE", sSearchType);
            oParams.Add(DB.GetParamSyntax() + "USERID", USERID);
            oParams.Add(DB.GetParamSyntax() + "ISENCRYPT", EPayrollSession.IsEncrypt);
            return DB.ExecuteStoredProcedure("BONUSTRXPAGING", ref dtResults, oParams);
        }

        public bool GetBonusTRXPageData(string sType, int iPageSize, string USERID, ref List<string> liResults, ref int iPageCount, ref int iTotalRecords)
        {
            iPageCount = 0;
            iTotalRecords = 0;

            bool bValue;
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add(DB.GetParamSyntax() + "TYPE", sType);
            oParams.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            oParams.Add(DB.GetParamSyntax() + "USERID", USERID);

            string sql = "SELECT COUNT(*) FROM BONUSTRX WHERE [TYPE] = " + DB.GetParamSyntax() + "TYPE AND USERID=" + DB.GetParamSyntax() + "USERID ";

            bValue = DB.ExecuteScalar(sql, false, ref iTotalRecords, oParams);
            // Ceiling division: 25 records with page size 10 give 2 full pages plus 1, so 3 pages
            // and the list "1", "2", "3". iPageSize must be greater than zero. With no records the
            // page count is 0 and nothing is added.
            iPageCount = iTotalRecords / iPageSize;
            if (iTotalRecords % iPageSize > 0) iPageCount = iPageCount + 1;


            // Page numbers are appended to liResults, which is not cleared first, so callers pass
            // an empty list. The return value reflects only the count query.
            for (int x = 1; x <= iPageCount; x++)
            {
                liResults.Add(x.ToString());
            }
            return bValue;
        }


        public bool GetBonusTRXPageData(string sType, int iPageSize, string USERID, ref List<string> liResults, string sSearch, string sSearchType,ref int iPageCount)
        {
            iPageCount = 0;
            int iTotalRecords = 0;

            bool bValue =false;
            string sql = string.Empty;
            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add(DB.GetParamSyntax() + "TYPE", sType);
            oParams.Add(DB.GetParamSyntax() + "PAGESIZE", iPageSize);
            oParams.Add(DB.GetParamSyntax() + "SEARCH", sSearch);
            oParams.Add(DB.GetParamSyntax() + "USERID", USERID);
            // The search text is wrapped in '%' for a contains match, so "12" matches "A120" as
            // well as "12".
            oParams.Add(DB.GetParamSyntax() + "SEARCHLIKE", "%" + sSearch + "%");
            

            if (sSearchType == "EMP NO") sql = "SELECT COUNT(*) FROM BONUSTRX WHERE [TYPE] = " + DB.GetParamSyntax() + "TYPE AND EMP_NO LIKE " + DB.GetParamSyntax() + "SEARCHLIKE AND USERID= " + DB.GetParamSyntax() + "USERID ";


            bValue = DB.ExecuteScalar(sql, false, ref iTotalRecords, oParams);
            // Same ceiling division as the overload above: 25 matches with page size 10 give 3
            // pages.
            iPageCount = iTotalRecords / iPageSize;
            if (iTotalRecords % iPageSize > 0) iPageCount = iPageCount + 1;


            for (int x = 1; x <= iPageCount; x++)
            {
                liResults.Add(x.ToString());
            }
            return bValue;
        }

        /// <summary>
        /// Get the Payroll Transaction Table. Unused Table dt for Trial Run anymore.
        /// </summary>
        /// <param name="sPeriod">
        /// The Current Period
        /// </param>
        /// <param name="sCycle">
        /// The Current Cycle
        /// </param>
        /// <param name="dtTRX">
        /// The payroll transaction data table to return the table upon success.
        /// </param>
        /// <returns>
        /// True if success.
        /// </returns>
        public bool GetTRXTableData(string sPeriod, string sCycle,  ref DataTable dtTRX)
        {

            Dictionary<string, object> oParams = new Dictionary<string, object>();

            oParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            oParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);

            // tablename is the transaction table, joined to EMPLOYEE on EMPCODE. DISTINCT over
            // employee columns only collapses each employee's many transaction rows into one row.
            string SQLSelect = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE,  EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.RENEWAL, EMPLOYEE.STOP_STDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND " +
            "FROM " + tablename + ", EMPLOYEE " +

            "WHERE " + tablename + ".CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
            "AND " + tablename + ".PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
            "AND EMPLOYEE.EMP_NO=" + tablename + ".EMPCODE ";

            bool bOk = DB.FillTable(SQLSelect, false, ref dtTRX, oParams);

            return bOk;
        }




        /// <summary>
        /// Get the Allowance Table to retrieve for the specific allowance's description.
        /// </summary>
        /// <param name="bWithTrans">
        /// Check for whether to get the table in transaction or not.
        /// </param>
        /// <param name="sAllowanceCode">
        /// The allowance code.
        /// </param>
        /// <param name="sYear">
        /// Year associated.
        /// </param>
        /// <param name="dtTRX">
        /// Returned data table.
        /// </param>
        /// <returns>
        /// True if successfully done operation.
        /// </returns>
        public bool GetTRXAllowanceData(bool bWithTrans, string sAllowanceCode, string sYear, ref DataTable dtTRX)
        {
            // DISTINCT keeps one row for each description and IS_FUND pair for the allowance code
            // and year.
            string sql = @"SELECT DISTINCT ALLOWNCE.[DESC], ALLOWNCE.IS_FUND FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = " + DB.GetParamSyntax() + @"ALLOW_CODE AND [YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            Dictionary<string, object> oParams = new Dictionary<string, object>();
            oParams.Add(DB.GetParamSyntax() + "ALLOW_CODE", sAllowanceCode);
            oParams.Add(DB.GetParamSyntax() + "YEAR", sYear);

            return DB.FillTable(sql, bWithTrans, ref dtTRX, oParams);

        }

        /// <summary>
        /// Get the Payroll Transaction Table. Unused Table dt for Trial Run anymore.
        /// </summary>
        /// <param name="sPeriod">
        /// The Current Period
        /// </param>
        /// <param name="sCycle">
        /// The Current Cycle
        /// </param>
        /// <param name="cTrial">
        /// The current mode:
        /// T for trial, vice versa for final run.
        /// </param>
        /// <param name="dtTRX">
        /// The payroll transaction data table to return the table upon success.
        /// </param>
        /// <returns>
        /// True if success.
        /// </returns>
        public bool GetTRXTableData(string sPeriod, string sCycle, char cTrial, ref DataTable dtTRX)
        {
            // Same employee columns and join as the overload without a mode; the trial/final
            // filter is appended below.
            string SQLSelect = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.FUND_LEVY, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.CLASSIFICATION_CODE,  EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.DAYRATE_FMLR_CODE, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.FUND_CLASS, EMPLOYEE.FCURR_CODE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.NK_NO, EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.POINT_AMT, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.SVS_PERCENT, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.CATEGORY, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.SECTION_CODE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.LOCAL_CURR_CODE, EMPLOYEE.FWLCHGDATE, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.RENEWAL, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND " +
            "FROM " + tablename + ", EMPLOYEE " +
            "WHERE " + tablename + ".CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
            "AND " + tablename + ".PERIOD=" + DB.GetParamSyntax() + "PERIOD " +
            "AND EMPLOYEE.EMP_NO=" + tablename + ".EMPCODE ";

            Dictionary<string, object> oParams = new Dictionary<string, object>();
            oParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            oParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);

            bool blnValue = false;

            // Any mode other than 'T' takes the final-run rows. The IS NULL branch is needed
            // because NULL<>'T' is not true in SQL, so rows with no TRIAL_RUN value would
            // otherwise be dropped. The filter ends in ';', so it must stay the last clause
            // appended.
            if (cTrial == 'T') SQLSelect += " AND TRIAL_RUN='T';";
            else SQLSelect += " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            blnValue = (DB.FillTable(SQLSelect, false, ref dtTRX, oParams));


            return blnValue;
        }

        public bool GetTRXTableHasData(string sPeriod, string sCycle, char cTrial)
        {
            bool blnValue = false;
            string sql = string.Empty;
            int count = 0;

            Dictionary<string, object> oParams = new Dictionary<string, object>();
            oParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            oParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);

            if (cTrial == 'T') sql = "SELECT COUNT(*) AS CNT FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE AND TRIAL_RUN='T';";
            else sql = "SELECT COUNT(*) AS CNT FROM " + tablename + " WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);";

            // True only when the query succeeds and at least one row matches; a failed query gives
            // false, the same as an empty period.
            if (DB.ExecuteScalar(sql,false, ref count, oParams) == true) if (count > 0) blnValue = true;
            return blnValue;
        }

        public bool GetTRXTableHasDataNew(string sPeriod, string sCycle)
        {
            bool blnValue = false;
            string sql = string.Empty;
            int count = 0;

            Dictionary<string, object> oParams = new Dictionary<string, object>();
            oParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            oParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);


            // Counts YTDEMPL rows for the period and cycle without any trial/final split.
            // COUNT(EMP_CODE) skips rows whose EMP_CODE is NULL.
            sql = "SELECT COUNT(EMP_CODE) AS CNT FROM YTDEMPL WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE";

            if (DB.ExecuteScalar(sql, false, ref count, oParams) == true) if (count > 0) blnValue = true;
            return blnValue;
        }



    }
}
