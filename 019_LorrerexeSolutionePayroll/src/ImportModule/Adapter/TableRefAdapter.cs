/*
 * Reads the imported rows of one document from a staging table named by the caller, for display.
 * It returns a row count, one page of rows, or the summed amount and frequency from TABLE_REF.
 * Each row is joined to the employee name, the department description and the allowance
 * description. The count and page queries use the same joins and filter, so the count matches the
 * rows the pages cover. Page results are not returned but left in DbConn.dbDataSet under
 * "sTempRefTbl". Each public method returns false on failure and copies ErrMsg from the
 * connection.
 */
using System;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.ImportModule.Adapter
{
    public class TableRefAdapter : Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter
    {
        #region Methods

        /// <summary>
        /// Counts the rows a page query would number. iRowCount is written only on success, so on
        /// failure the caller keeps whatever value it passed in.
        /// </summary>
        public bool GetTableRefCount(ref DbConnect DbConn, Lorrerex.eSolution.ePayroll.ImportModule.Class.TableRefItem item, string sDbTable,ref int iRowCount)
        {
            int icont=0;
            // SUBSTRING takes the first four characters of PERIOD_LOGIN as the allowance year, so
            // '999901' matches A.YEAR '9999'. SERCHPARAM is appended as-is after the DOCNAME test,
            // so it must be empty or a fragment that starts with a connector such as AND.
            sSQL = @"SELECT COUNT(*) FROM " + sDbTable + @" TR LEFT JOIN EMPLOYEE E 
            ON TR.EMP_NO=E.EMP_NO
            LEFT JOIN CODE C
            ON TR.Working_Store=C.Code AND C.CATEGORY='DEP' 
            LEFT JOIN ALLOWNCE A
            ON TR.FIELD=A.ALLOW_CODE 
            AND A.YEAR=SUBSTRING('" + SqlText(item.PERIOD_LOGIN) + "',1,4) WHERE DOCNAME = '" + SqlText(item.DOCNAME) + "' " + item.SERCHPARAM;

            bool bResult=DbConn.ExecuteScalar(sSQL, false, ref icont);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                iRowCount = icont;
                return bResult;
            }
        }

        public bool GetTotalValue(ref DbConnect DbConn, bool bWithTrans, string sdocname, ref double totalamt, ref double totoalfreq)
        {
            bool bResult = false;
            // Both totals are reset before the query, so a failed query or a document with no rows
            // leaves them at zero, never at the caller's old values.
            totalamt = 0;
            totoalfreq = 0;
            string strSQL = "SELECT SUM(VALUE_EE)AS TOTALAMOUNT,SUM(FREQUENCY)AS FREQUENCY FROM TABLE_REF WHERE DOCNAME ='" + SqlText(sdocname) + "'";
             bResult=DbConn.OpenTable(strSQL, bWithTrans, "sTempTotalValue");
             if (!bResult)
             {
                 ErrMsg = DbConn.ErrMsg;
                 return bResult;
             }
             else
             {
                 if (DbConn.dbDataSet.Tables["sTempTotalValue"] != null && DbConn.dbDataSet.Tables["sTempTotalValue"].Rows.Count > 0)
                 {
                     if (!String.IsNullOrEmpty(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["TOTALAMOUNT"].ToString()))
                         totalamt = Convert.ToDouble(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["TOTALAMOUNT"].ToString());
                     if (!String.IsNullOrEmpty(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["FREQUENCY"].ToString()))
                         totoalfreq = Convert.ToDouble(DbConn.dbDataSet.Tables["sTempTotalValue"].Rows[0]["FREQUENCY"].ToString());
                 }
                 return bResult;
             }
        }

        public bool GetTablRefByPageCount(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.ImportModule.Class.TableRefItem item, string sDbTable, int pstart, int pend)
        {
            // ROW_NUMBER numbers the filtered rows from 1 in EMP_NO, ID order, and BETWEEN keeps
            // both ends. For example, pstart 21 and pend 40 return the 20 rows of the second page
            // of 20. Any earlier "sTempRefTbl" content in the data set is what the caller reads
            // afterwards, since this method hands back only the flag.
            sSQL = @"SELECT * FROM (SELECT TR.ID, TR.WORKING_STORE, C.[DESC], TR.TRANS_DATE,TR.EMP_NO,E.EMP_NAME,TR.FIELD, 
                A.[DESC] AS [DESCRIPTION], TR.VALUE_EE,TR.FREQUENCY, TR.RATETYPE,TR.CYCLE,
                ROW_NUMBER() OVER (ORDER BY TR.EMP_NO,TR.ID) AS RANK  FROM " + sDbTable +@" TR 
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


            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempRefTbl");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        public bool GetTablRefByPageCount(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.ImportModule.Class.TableRefItem item, string sDbTable, int pstart, int pend, string orderby)
        {
            // orderby is placed unchanged inside OVER(...), so it must be a valid column list
            // using the TR, E, C or A aliases. Rows with equal sort keys can change page between
            // calls unless the list ends in a unique column such as TR.ID.
            sSQL = @"SELECT * FROM (SELECT TR.ID, TR.WORKING_STORE, C.[DESC], TR.TRANS_DATE,TR.EMP_NO,E.EMP_NAME,TR.FIELD, 
                A.[DESC] AS [DESCRIPTION], TR.VALUE_EE,TR.FREQUENCY, TR.RATETYPE,TR.CYCLE,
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


            bResult = DbConn.OpenTable(sSQL, bWithTrans, "sTempRefTbl");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        private static string SqlText(string sValue)
        {
            // A null value becomes an empty literal, and each quote is doubled, so O'Neil is sent
            // as O''Neil and stays inside its quoted string.
            return (sValue ?? String.Empty).Replace("'", "''");
        }
        #endregion 
    }
}
