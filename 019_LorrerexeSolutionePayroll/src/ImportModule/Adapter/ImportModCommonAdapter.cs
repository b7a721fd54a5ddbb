/*
 * Runs the import module's database work through a caller-supplied DbConnect: inserts, updates and
 * deletes built from column dictionaries, lookups of distinct document names by period and
 * optional cycle, single-row value fetches, and a drop-down loader. Read queries go through
 * DbConn.OpenTable, which leaves rows in DbConn.dbDataSet under a given table name; the value
 * lookups then read that table back. Every method signals failure by returning false and copying
 * DbConn.ErrMsg into ErrMsg. A value lookup that finds no rows still returns true and, except for
 * the lock check, leaves its ref outputs as passed in, so callers should preset them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.ImportModule.Adapter
{
    public class ImportModCommonAdapter
    {
        /// <summary>
        /// Holds the latest failure text; a successful call does not clear it, so read it only
        /// after a false return.
        /// </summary>
        protected string sErrMsg = "";

        public string ErrMsg { set { sErrMsg = value; } get { return sErrMsg; } }

        #region "Behaviours"

        /// <summary>
        /// DbConnect builds both the SQL and its parameter dictionary from param, so param's keys
        /// must be columns of sDbTblName. bWithTrans goes straight to ExecuteNonQuery.
        /// </summary>
        public bool InsertTable(ref DbConnect DbConn, bool bWithTrans,
                                string sDbTblName, Dictionary<string, object> param)
        {
            string cstrSQL = DbConn.PrepareInsertStatement(sDbTblName, param);
            Dictionary<string, object> paramDict = DbConn.GetParamDictionary(param);
            bool rc = DbConn.ExecuteNonQuery(cstrSQL, bWithTrans, paramDict);

            if (!rc)
            { ErrMsg = DbConn.ErrMsg; return rc; }
            else return rc;
        }

        /// <summary>
        /// param supplies the new values and condition supplies the row filter.
        /// DbConn.ConditionText is read after PrepareUpdateStatement runs and is passed along with
        /// both dictionaries.
        /// </summary>
        public bool UpdateTable(ref DbConnect DbConn, bool bWithTrans,
                                string sDbTblName, Dictionary<string, object> param, 
                                Dictionary<string, object> condition)
        {
            string cstrSQL = DbConn.PrepareUpdateStatement(sDbTblName, param, condition);
            Dictionary<string, object> paramDict = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool rc = DbConn.ExecuteNonQuery(cstrSQL, bWithTrans, paramDict);

            if (!rc)
            { ErrMsg = DbConn.ErrMsg; return rc; }
            else return rc;
        }

        /// <summary>
        /// Here param serves as the delete condition and is turned into parameters together with
        /// DbConn.ConditionText.
        /// </summary>
        public bool DeleteTable(ref DbConnect DbConn, bool bWithTrans,
                                string sDbTblName, Dictionary<string, object> param)
        {
            string cstrSQL = DbConn.PrepareDeleteStatement(sDbTblName, param);
            Dictionary<string, object> paramDict = DbConn.GetParamDictionary(param, DbConn.ConditionText);  
            bool rc = DbConn.ExecuteNonQuery(cstrSQL, bWithTrans, paramDict);
            if (!rc)
            { ErrMsg = DbConn.ErrMsg; return rc; }
            else return rc;
        }
  
        /// <summary>
        /// Lists distinct document names for a period, upper-cased so that names differing only in
        /// case collapse into one row. A null or empty sCycle drops both the CYCLE filter and its
        /// parameter, so every cycle of the period is listed.
        /// </summary>
        public bool OpenTableRef(ref DbConnect DbConn, bool bWithTrans, string dtTblName, string sPeriod, string sCycle)
        {
            Dictionary<string, object> paramDict = new Dictionary<string, object>();
            // Keys here carry the ParamSyntax prefix, as the SQL placeholders do; from
            // OpenTableEmployeeNo on, the keys are bare column names.
            paramDict.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);

            string sSQL = "SELECT DISTINCT UPPER(DOCNAME)AS DOC_NAME FROM TABLE_REF " +
                         " WHERE PERIOD=" + DbConn.ParamSyntax + "PERIOD";

            if (!string.IsNullOrEmpty(sCycle))
            {
                sSQL += " AND CYCLE = " + DbConn.ParamSyntax + "CYCLE";
                paramDict.Add(DbConn.ParamSyntax + "CYCLE", sCycle);
            }

            sSQL = sSQL + " ORDER BY DOC_NAME";
            if (!DbConn.OpenTable(sSQL, bWithTrans, dtTblName, paramDict))
            { ErrMsg = DbConn.ErrMsg; return false; }
            else return true;
        }

        /// <summary>
        /// Same lookup against TIMECARD, whose column is DOC_NAME rather than DOCNAME.
        /// </summary>
        public bool OpenTableDocTimeCard(ref DbConnect DbConn, bool bWithTrans, string dtTblName, string sPeriod, string sCycle)
        {
            Dictionary<string, object> paramDict = new Dictionary<string, object>();
            paramDict.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);
            string sSQL = "SELECT DISTINCT UPPER(DOC_NAME)AS DOC_NAME FROM TIMECARD " +
                          " WHERE PERIOD=" + DbConn.ParamSyntax + "PERIOD";

            if (!string.IsNullOrEmpty(sCycle))
            {
                sSQL += " AND CYCLE = " + DbConn.ParamSyntax + "CYCLE";
                paramDict.Add(DbConn.ParamSyntax + "CYCLE", sCycle);
            }

            sSQL += " ORDER BY DOC_NAME";

            if (!DbConn.OpenTable(sSQL, bWithTrans, dtTblName, paramDict))
            { ErrMsg = DbConn.ErrMsg; return false; }
            else return true;

        }

        public bool OpenTableDocAllowance(ref DbConnect DbConn, bool bWithTrans, string dtTblName, string sPeriod, string sCycle)
        {
            Dictionary<string, object> paramDict = new Dictionary<string, object>();
            paramDict.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);
            string sSQL = "SELECT DISTINCT UPPER(DOCNAME)AS DOC_NAME FROM TABLE_REFPERM " +
                          " WHERE PERIOD=" + DbConn.ParamSyntax + "PERIOD";

            if (!string.IsNullOrEmpty(sCycle))
            {
                sSQL += " AND CYCLE = " + DbConn.ParamSyntax + "CYCLE";
                paramDict.Add(DbConn.ParamSyntax + "CYCLE", sCycle);
            }

            sSQL += " ORDER BY DOC_NAME";
            if (!DbConn.OpenTable(sSQL, bWithTrans, dtTblName, paramDict))
            { ErrMsg = DbConn.ErrMsg; return false; }
            else return true;
        }

        /// <summary>
        /// sDbTblName and sDbColumnName go into the SQL text as written, and the column name
        /// doubles as the parameter key.
        /// </summary>
        public bool OpenTableEmployeeNo(ref DbConnect DbConn, bool bWithTrans, string sDbTblName, string sDbColumnName, string sDocumentName, ref DataTable dtEmp)
        {
			Dictionary<string, object> paramDict = new Dictionary<string, object>();
			paramDict.Add(sDbColumnName, sDocumentName);
			string sSQL = "SELECT DISTINCT EMP_NO FROM " + sDbTblName + "  WHERE " + sDbColumnName + " = " + 
                DbConn.ParamSyntax + sDbColumnName + " ORDER BY EMP_NO";

            if (!DbConn.OpenTable(sSQL, bWithTrans, "dtTempEmpNo", paramDict))
			{ ErrMsg = DbConn.ErrMsg; return false; }

			// dtEmp is replaced only when rows came back, and it then refers to the dataset's own
			// table, not a copy. With no rows, the caller's table stays as it was.
			if (DbConn.dbDataSet.Tables["dtTempEmpNo"] != null
				&& DbConn.dbDataSet.Tables["dtTempEmpNo"].Rows.Count > 0)
			{
				dtEmp = DbConn.dbDataSet.Tables["dtTempEmpNo"];
			}

			return true;
        }

        /// <summary>
        /// Gives the first and last non-null TRANS_DATE for a document as strings, or leaves both
        /// ref values untouched when none exist.
        /// </summary>
        public bool OpenTableTransDate(ref DbConnect DbConn, bool bWithTrans,
                                                  string sDbName, string sDbColumn, string sDocumentName,
                                                  ref string sFromDate, ref string sToDate)
        {
			Dictionary<string, object> paramDict = new Dictionary<string, object>();
			paramDict.Add(sDbColumn, sDocumentName);
			string sSQL = "SELECT DISTINCT TRANS_DATE FROM " + sDbName + "  WHERE " + sDbColumn + "= " + 
                DbConn.ParamSyntax + sDbColumn + " AND TRANS_DATE IS NOT NULL ORDER BY TRANS_DATE";

            if (!DbConn.OpenTable(sSQL, bWithTrans, "dtTempTs", paramDict))
			{ ErrMsg = DbConn.ErrMsg; return false; }

			if (DbConn.dbDataSet.Tables["dtTempTs"] != null
				&& DbConn.dbDataSet.Tables["dtTempTs"].Rows.Count > 0)
			{
				// With the rows sorted, row 0 holds the lowest date and the last row the highest.
				// A single distinct date fills both outputs with the same value.
				sFromDate = DbConn.dbDataSet.Tables["dtTempTs"].Rows[0]["TRANS_DATE"].ToString();
				sToDate = DbConn.dbDataSet.Tables["dtTempTs"].Rows[DbConn.dbDataSet.Tables["dtTempTs"].Rows.Count - 1]["TRANS_DATE"].ToString();
			}

			return true;
        }

        /// <summary>
        /// Reads two columns from a row matching sColumnName = sValue. With no ORDER BY, which
        /// matching row comes back is up to the database.
        /// </summary>
        public bool OpenTableSelectTopOne(ref DbConnect DbConn, bool bWithTrans,
                                             string sDbTblName, string sColumnName, string sValue,
                                             string sGetColumn1, string sGetColum2,
                                             ref string sResultValue1, ref string sResultValue2)
        {
			Dictionary<string, object> paramDict = new Dictionary<string, object>();
			paramDict.Add(sColumnName, sValue);
			string sSQL = "SELECT TOP 1  " + sGetColumn1 + "," + sGetColum2 + " FROM " + sDbTblName +
                " WHERE " + sColumnName + " = " + DbConn.ParamSyntax + sColumnName;
			
            if (!DbConn.OpenTable(sSQL, bWithTrans, "dtTempGlobal", paramDict))
            { ErrMsg = DbConn.ErrMsg; return false; }

            if (DbConn.dbDataSet.Tables["dtTempGlobal"] != null
                && DbConn.dbDataSet.Tables["dtTempGlobal"].Rows.Count > 0)
            {
                // DBNull.ToString gives an empty string, so a null column yields "". No match at
                // all leaves both outputs as passed in.
                sResultValue1 = DbConn.dbDataSet.Tables["dtTempGlobal"].Rows[0][sGetColumn1].ToString();
                sResultValue2 = DbConn.dbDataSet.Tables["dtTempGlobal"].Rows[0][sGetColum2].ToString();
            }

            return true;
        }

        public bool OpenTableCheckLockCompany(ref DbConnect DbConn, bool bWithTrans,
                                             string sCountry, string sCompanyCode, string sPeriod,
                                             ref bool IsLock)
        {
            // Reset first, so that a missing lock row, and also a failed query, report unlocked.
            IsLock = false;
            Dictionary<string, object> paramDict = new Dictionary<string, object>();
            paramDict.Add("COMPANY_CODE", sCompanyCode);
            paramDict.Add("COUNTRY", sCountry);
            paramDict.Add("LOCKPERIOD", sPeriod);
            string sSQL = "SELECT TOP 1 LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE " +
                          " COMPANY_CODE=" + DbConn.ParamSyntax + "COMPANY_CODE AND " +
                          " COUNTRY=" + DbConn.ParamSyntax + "COUNTRY AND LOCKPERIOD=" + DbConn.ParamSyntax + "LOCKPERIOD";
            
            if (!DbConn.OpenTable(sSQL, bWithTrans, "dtTempIsLock", paramDict))
            { ErrMsg = DbConn.ErrMsg; return false; }

            if (DbConn.dbDataSet.Tables["dtTempIsLock"] != null
                && DbConn.dbDataSet.Tables["dtTempIsLock"].Rows.Count > 0)
            {
                // Boolean.Parse accepts only "True" or "False" in any case. Any other text,
                // including the "" that a null LOCK becomes, throws FormatException.
                string chkResult = DbConn.dbDataSet.Tables["dtTempIsLock"].Rows[0]["LOCK"].ToString();
                if (Boolean.Parse(chkResult)) { IsLock = true; }
                else { IsLock = false; }

            }

            return true;
        }

        /// <summary>
        /// sSQL must return CODE and DESCRIPTION columns. ddl2 may be null, and both lists get the
        /// same items.
        /// </summary>
        public bool CodeLookUp(ref DbConnect DbConn, string sSQL, bool bWithTrans, 
                              DropDownList ddl1, DropDownList ddl2)
        {
            bool chkResult = DbConn.OpenTable(sSQL, bWithTrans,"tempImport");

            if (!chkResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return chkResult;
            }
            
            // The lists are cleared only after the query succeeds, so a failed query leaves their
            // old items in place.
            ddl1.Items.Clear();
			if (ddl2 != null)
			{
				ddl2.Items.Clear();
			}

			List<CodeList> lstAllCodes = new List<CodeList>();
            foreach (DataRow row in DbConn.dbDataSet.Tables["tempImport"].Rows)
            {
                CodeList item = new CodeList();

                item.CODE = row["CODE"].ToString().Trim();
                item.DESCRIPTION = row["DESCRIPTION"].ToString().Trim();

                lstAllCodes.Add(item);
            }

            foreach (CodeList item in lstAllCodes)
            {
                // Codes are padded with non-breaking spaces, which HTML does not collapse, to at
                // least 12 characters so the "|" separators line up: "A1" gets ten padding
                // characters before "|". Longer codes are not cut, and PadRight(0) leaves the
                // description unchanged.
                string itemText = String.Format("{0}|{1}", item.CODE.PadRight(12, '\u00A0'),
                                              item.DESCRIPTION.PadRight(0,'\u00A0'));

                // The item value is the trimmed code without padding.
                ddl1.Items.Add(new ListItem(itemText, item.CODE.ToString()));
                if (ddl2 != null)
                {
                    ddl2.Items.Add(new ListItem(itemText, item.CODE.ToString()));
                }
            }

            return chkResult;
        }

        #endregion

        #region "Class CodeList"
        public class CodeList
        {
            private string _CODE;
            private string _DESCRIPTION;

            public string CODE
            {
                set { _CODE = value; }
            get { return _CODE; }
            }

            public string DESCRIPTION
            {
                set { _DESCRIPTION = value; }
                get { return _DESCRIPTION; }
            }
        }
        #endregion
    }
}
