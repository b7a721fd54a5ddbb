/*
 * Serves the TABLE_REFPERM side of an import: it reads a document's rows, counts and pages them,
 * and sums their amount and frequency. It also lists the distinct working stores and pay codes the
 * rows use. ProcessToPayrollAllowance moves a document's rows into TABLE_REF: it first deletes
 * that document's TABLE_REF rows with a blank TCMAP, then copies all of its TABLE_REFPERM rows
 * across. Most readers leave their result in DbConn.dbDataSet under a fixed table name, and pass
 * it out through a ref DataTable only when it has rows. Each public method returns false on
 * failure and copies ErrMsg from the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.ImportModule.Adapter
{
    public class TableRefPermAdapter : Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter
    {
        #region Methods

        /// <summary>
        /// Selects the TABLE_REFPERM rows whose DOCNAME equals sDocumentId, through the inherited
        /// Open helper. dt is replaced only when at least one row comes back; otherwise the
        /// caller's table is left untouched.
        /// </summary>
        public bool GetTableRefParam(ref DbConnect DbConn, bool bWithTrans, string sDocumentId, ref DataTable dt)
        {
            bResult = Open(ref DbConn, bWithTrans, "dtTableRefparm", "TABLE_REFPERM", "DOCNAME", sDocumentId);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtTableRefparm"] != null && DbConn.dbDataSet.Tables["dtTableRefparm"].Rows.Count >0)
                {
                    dt = DbConn.dbDataSet.Tables["dtTableRefparm"];
                }
                return bResult;
            }
        }

        public bool GetTableRefParam(ref DbConnect DbConn, bool bWithTrans, string sPeriod, string sCycle, ref DataTable dt)
        {
            // CYCLE is compared after RTRIM, so a stored value padded with trailing spaces still
            // matches the caller's trimmed cycle. A separate result name, "dtTableRefparm2", keeps
            // this lookup from replacing the table filled by the DOCNAME overload.
            bResult = Open(ref DbConn, bWithTrans, "dtTableRefparm2", "TABLE_REFPERM", "PERIOD", sPeriod, "RTRIM(CYCLE)", sCycle);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtTableRefparm2"] != null && DbConn.dbDataSet.Tables["dtTableRefparm2"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["dtTableRefparm2"];
                }
                return bResult;
            }
        }

        public bool GetTableRefParam(ref DbConnect DbConn, string sPeriod, string sDocumentId, string sDbTable,ref DataTable dt)
        {
            // TOP 1000 caps the result. With no ORDER BY, which 1000 rows come back when more
            // match is left to the database. The rows are read from the caller-named table, not
            // from TABLE_REFPERM, and they fill dt directly rather than a named table in the data
            // set.
            sSQL = @" SELECT TOP 1000 TR.ID, TR.WORKING_STORE, C.[DESC], TR.TRANS_DATE,TR.EMP_NO,E.EMP_NAME,TR.FIELD,A.[DESC][DESCRIPTION], TR.VALUE_EE,TR.FREQUENCY, TR.RATETYPE,TR.CYCLE FROM " + sDbTable + @" TR 
            LEFT JOIN EMPLOYEE E 
            ON TR.EMP_NO=E.EMP_NO
            LEFT JOIN CODE C
            ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' 
            LEFT JOIN ALLOWNCE A
            ON TR.FIELD=A.ALLOW_CODE 
            AND A.YEAR=SUBSTRING('" + SqlText(sPeriod) + "',1,4) WHERE DOCNAME = '" + SqlText(sDocumentId) + @"'";

            bResult = DbConn.OpenTable(sSQL,  ref dt);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        public bool GetTableRefParamCount(ref DbConnect DbConn, Lorrerex.eSolution.ePayroll.ImportModule.Class.TableRefPermItem item, string sDbTable,ref int iRowCount)
        {
            int icount=0;
            // Uses the same joins and filter text as GetTablRefParamByPageCount, so the count
            // equals the number of rows those pages can number. SERCHPARAM must be empty or begin
            // with a connector such as AND.
            sSQL = @"SELECT COUNT(*) FROM " + sDbTable + @" TR LEFT JOIN EMPLOYEE E 
            ON TR.EMP_NO=E.EMP_NO
            LEFT JOIN CODE C
            ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' 
            LEFT JOIN ALLOWNCE A
            ON TR.FIELD=A.ALLOW_CODE 
            AND A.YEAR=SUBSTRING('" + SqlText(item.PERIOD_LOGIN) + "',1,4) WHERE DOCNAME = '" + SqlText(item.DOCNAME) + "' " + item.SERCHPARAM;


            bool bResult = DbConn.ExecuteScalar(sSQL, false, ref icount);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // iRowCount is changed only after a successful query.
                iRowCount = icount;
                return bResult;
            }
        }

        public bool GetTablRefParamByPageCount(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.ImportModule.Class.TableRefPermItem item, string sDbTable, int pstart, int pend)
        {
            // Page rows are numbered from 1 in EMP_NO, ID order, and both bounds are inclusive.
            // For example, pstart 1 and pend 50 give the first 50 rows. The page is read
            // afterwards from DbConn.dbDataSet under "sTempParamTbl".
            sSQL = @"SELECT * FROM (SELECT TR.ID, TR.WORKING_STORE, C.[DESC], TR.TRANS_DATE,TR.EMP_NO,E.EMP_NAME,TR.FIELD, 
                A.[DESC] [DESCRIPTION], TR.VALUE_EE,TR.FREQUENCY, TR.RATETYPE,TR.CYCLE,
                ROW_NUMBER() OVER (ORDER BY TR.EMP_NO,TR.ID) AS RANK  FROM " + sDbTable + @" TR 
                LEFT JOIN EMPLOYEE E 
                ON TR.EMP_NO=E.EMP_NO
                LEFT JOIN CODE C
                ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' 
                LEFT JOIN ALLOWNCE A
                ON TR.FIELD=A.ALLOW_CODE 
                AND A.YEAR=SUBSTRING('" + SqlText(item.PERIOD_LOGIN) + "',1,4) " +
                "WHERE DOCNAME = '" + SqlText(item.DOCNAME) + "' " + item.SERCHPARAM + " ) AS IMPORTEMPLOYEE" +
                " WHERE RANK BETWEEN " + pstart.ToString() + @" 
                AND " + pend.ToString(); 


            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempParamTbl");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else 
                return bResult;
        }

        public bool GetTablRefParamByPageCount(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.ImportModule.Class.TableRefPermItem item, string sDbTable, int pstart, int pend, string orderby)
        {
            // orderby goes straight into OVER(...) and must be a valid column list over the TR, E,
            // C or A aliases.
            sSQL = @"SELECT * FROM (SELECT TR.ID, TR.WORKING_STORE, C.[DESC], TR.TRANS_DATE,TR.EMP_NO,E.EMP_NAME,TR.FIELD, 
                A.[DESC] [DESCRIPTION], TR.VALUE_EE,TR.FREQUENCY, TR.RATETYPE,TR.CYCLE,
                ROW_NUMBER() OVER (ORDER BY " + orderby + @") AS RANK  FROM " + sDbTable + @" TR 
                LEFT JOIN EMPLOYEE E 
                ON TR.EMP_NO=E.EMP_NO
                LEFT JOIN CODE C
                ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' 
                LEFT JOIN ALLOWNCE A
                ON TR.FIELD=A.ALLOW_CODE 
                AND A.YEAR=SUBSTRING('" + SqlText(item.PERIOD_LOGIN) + "',1,4) " +
                "WHERE DOCNAME = '" + SqlText(item.DOCNAME) + "' " + item.SERCHPARAM + " ) AS IMPORTEMPLOYEE" +
                " WHERE RANK BETWEEN " + pstart.ToString() + @" 
                AND " + pend.ToString();


            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempParamTbl");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        public bool GetTotalValue(ref DbConnect DbConn, bool bWithTrans, string sdocname, ref double totalamt, ref double totoalfreq)
        {
            bool bResult = false;
            // Totals start at zero, so failure or no matching rows never leaves stale values in
            // the caller's variables.
            totalamt = 0;
            totoalfreq = 0;
            string strSQL = "SELECT SUM(VALUE_EE)AS TOTALAMOUNT,SUM(FREQUENCY)AS FREQUENCY FROM TABLE_REFPERM WHERE DOCNAME ='" + SqlText(sdocname) + "'";
            bResult = DbConn.OpenTable(strSQL, bWithTrans, "sTempTotalValue");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempTotalValue"] != null && DbConn.dbDataSet.Tables["sTempTotalValue"].Rows.Count > 0)
                {
                    // A NULL SUM reads back as an empty string and is skipped, so a document with
                    // no rows gives totals of 0.
                    if (!String.IsNullOrEmpty(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["TOTALAMOUNT"].ToString()))
                        totalamt = Convert.ToDouble(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["TOTALAMOUNT"].ToString());
                    if (!String.IsNullOrEmpty(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["FREQUENCY"].ToString()))
                        totoalfreq = Convert.ToDouble(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["FREQUENCY"].ToString());
                }
                return bResult;
            }
        }

        public bool ProcessToPayrollAllowance(ref DbConnect DbConn, bool bWithTrans, string docname)
        {
            bool bResult = false;
            string strSQL = "";
            // delete TABLE_REF rows of the document where TCMAP is blank
            strSQL = "DELETE FROM TABLE_REF WHERE DOCNAME='" + SqlText(docname) + "' AND RTRIM(ISNULL(TCMAP,SPACE(0))) = SPACE(0) ";
            // The ISNULL/RTRIM test removes rows whose TCMAP is NULL, empty or only spaces; rows
            // with a non-blank TCMAP are kept. Both statements pass true here whatever bWithTrans
            // says.
            bResult = DbConn.ExecuteNonQuery(strSQL , true );  
            if(!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Every TABLE_REFPERM row of the document is copied, so the rows kept by the
                // delete stay alongside the new copies. The insert runs only after the delete
                // succeeds, and a failure here returns without undoing the delete in this code.
                strSQL = @"INSERT INTO TABLE_REF(USERID,TABLE_NAME,FIELD,VALUE_EE,VALUE_ER,EMP_NO,RATE,FREQUENCY,CURR_CODE,EXRATE,
                    DOCNAME,WORKING_STORE,TEMPTYPE,RATETYPE,TCMAP,PERIOD,CYCLE) SELECT USERID,TABLE_NAME,FIELD,VALUE_EE,VALUE_ER,EMP_NO,RATE,FREQUENCY,CURR_CODE,EXRATE,
                    DOCNAME,WORKING_STORE,TEMPTYPE,RATETYPE,TCMAP,PERIOD,CYCLE FROM TABLE_REFPERM WHERE DOCNAME='" + SqlText(docname) + "'";
                bResult = DbConn.ExecuteNonQuery(strSQL, true);
                if (!bResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                    return bResult;
            }
        }

        /// <summary>
        /// Builds a pick list of the working stores a document uses. DOCNAME is passed as a query
        /// parameter, not pasted into the text.
        /// </summary>
        public bool OpenTableWorkingStore(ref DbConnect DbConn, bool bWithTrans, string sDocumentName, ref DataTable dtWorkingStore)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add("DOCNAME", sDocumentName);
            // The comma join only keeps stores that have a CODE row in category DEP, and DISTINCT
            // gives one row per store. A description 'Sales' with store 'S01' shows as 'Sales [
            // S01 ]'.
            string strSQL =
                "SELECT DISTINCT T.WORKING_STORE, RTRIM(C.[DESC])+' [ '+RTRIM(T.WORKING_STORE)+' ]' [DESC] " +
                "FROM TABLE_REFPERM T, CODE C WHERE T.DOCNAME = " + DbConn.ParamSyntax + "DOCNAME AND T.WORKING_STORE = C.CODE " +
                "AND C.CATEGORY = 'DEP' " +
                "ORDER BY T.WORKING_STORE";
            if (!DbConn.OpenTable(strSQL, bWithTrans, "dtTempWs", paramList))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {

                if (DbConn.dbDataSet.Tables["dtTempWs"] != null && DbConn.dbDataSet.Tables["dtTempWs"].Rows.Count > 0)
                {
                    // dtWorkingStore is set only when at least one store is found.
                    dtWorkingStore = DbConn.dbDataSet.Tables["dtTempWs"];
                }
                return true;
            }
        }

        public bool OpenTablePayCode(ref DbConnect DbConn, bool bWithTrans, string sYear, ref DataTable dt)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            // The parameter key here carries the ParamSyntax prefix, while the DOCNAME key in
            // OpenTableWorkingStore does not. A change to either must keep the form
            // DbConn.OpenTable expects.
            paramList.Add(DbConn.ParamSyntax + "YEAR", sYear);
            // Only allowance codes defined for sYear appear, once each. Allowance 'Meal' with
            // field 'M1' gives 'Meal [ M1 ]'; FIELD is trimmed in the label but DESC is not.
            string strSQL =
                "SELECT DISTINCT T.FIELD, A.[DESC]+' [ '+RTRIM(T.FIELD)+' ]' ALLOWDESC FROM TABLE_REFPERM T,ALLOWNCE A  " +
                "WHERE T.FIELD = A.ALLOW_CODE AND [YEAR]=" + DbConn.ParamSyntax + "YEAR";
            strSQL += " ORDER BY T.FIELD";
            if (!DbConn.OpenTable(strSQL, bWithTrans, "dtTemp", paramList))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtTemp"] != null && DbConn.dbDataSet.Tables["dtTemp"].Rows.Count > 0)
                {
                    dt = DbConn.dbDataSet.Tables["dtTemp"];
                }
                return true;
            }
        }

        private static string SqlText(string sValue)
        {
            // Null becomes an empty string, and single quotes are doubled so the value cannot end
            // its SQL literal early.
            return (sValue ?? String.Empty).Replace("'", "''");
        }

        #endregion    
    }
}
