/*
 * Reads and writes leave-taken report export templates and looks up leave codes and descriptions,
 * all through a DbConnect passed in by reference. Master template rows live in EXPORT_RPT_TEMPLATE
 * and their field rows in EXPORT_RPT_TEMPLATE_ITEM, matched by ITEM_TEMPLATEID. Writes build their
 * statement and bound values from the same dictionaries through DbConn's Prepare helpers, while
 * reads concatenate SQL and pass text values through SqlText. Every method copies DbConn.ErrMsg
 * into ErrMsg on failure, and the shared fields hold whatever the most recent call left there.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	/// <summary> 
	/// The Adapter class for the leave taken report export templates. 
	/// </summary>
	public class LeaveTakenReportAdapter
    {
		#region LeaveTakenReportAdapter Method

        /// <summary>
        /// Set by the write methods and GetLeaveTrans; the lookup methods declare a local of the
        /// same name, so their results never reach this field.
        /// </summary>
        protected bool bResult = false;
        protected string sSQL = string.Empty;
        /// <summary>
        /// Written only on failure and never cleared, so after a later successful call it can still
        /// hold an earlier message.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Null becomes empty and each single quote is doubled, so the value stays inside a quoted
        /// SQL literal; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Runs SQL supplied by the caller into the DbConn dataset table "dtTempLeaveTrans" rather
        /// than into a fresh table, so a later call with the same name reuses that slot.
        /// </summary>
        public bool GetLeaveTrans(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string ssql, ref DataTable dtLeaveTrans)
        {
            sSQL = ssql;

            // The out table starts empty, so a successful query with no rows hands back this empty
            // table rather than null.
            dtLeaveTrans = new DataTable();
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "dtTempLeaveTrans");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // When this check passes, the result is the dataset's own table object, not a copy
                // of it.
                if (DbConn.dbDataSet.Tables["dtTempLeaveTrans"] != null && DbConn.dbDataSet.Tables["dtTempLeaveTrans"].Rows.Count > 0)
                {
                    dtLeaveTrans = DbConn.dbDataSet.Tables["dtTempLeaveTrans"];
                }
                return bResult;
            }
        }

        public bool InsertLeaveTakenReport(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // One dictionary drives both the column list of the INSERT and its bound parameter
            // values.
            string sql = DbConn.PrepareInsertStatement("EXPORT_RPT_TEMPLATE", param);
            Dictionary<string, object> spparam = DbConn.GetParamDictionary(param);
            bResult = DbConn.ExecuteNonQuery(sql, bWithTrans, spparam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }
        public bool UpdateLeaveTakenReport(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            // param supplies the SET values and condition the WHERE part of the same statement.
            string sql = DbConn.PrepareUpdateStatement("EXPORT_RPT_TEMPLATE", param, condition);
            // ConditionText is read from DbConn after the statement has been prepared and is
            // passed along with both dictionaries to build the bound values.
            Dictionary<string, object> spparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sql, bWithTrans, spparam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }
        public bool DeleteLeaveTakenReport(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Here param is the only dictionary given, so it serves as the delete filter.
            string sql = DbConn.PrepareDeleteStatement("EXPORT_RPT_TEMPLATE", param);
            Dictionary<string, object> spparam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sql, bWithTrans, spparam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        /// <summary>
        /// Returns every master template with no SECTION filter, unlike GetMasterTemplateFieldById,
        /// which keeps only 'TMSLVS' rows.
        /// </summary>
        public bool GetAllLeaveTakenReport(ref Lorrerex.DbUtil.DbConnect DbConn, ref DataTable dt)
        {
            dt = new DataTable();
            string sql = string.Empty;

            sql = "SELECT * FROM EXPORT_RPT_TEMPLATE";
            bool resultStatus = DbConn.OpenTable(sql, ref dt);

            if (!resultStatus)
            {
                ErrMsg = DbConn.ErrMsg;
                return resultStatus;
            }
            return resultStatus;
        }

        /// <summary>
        /// Item writes mirror the master writes but target EXPORT_RPT_TEMPLATE_ITEM.
        /// </summary>
        public bool InsertItemLeaveTakenReportTemplate(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sql = DbConn.PrepareInsertStatement("EXPORT_RPT_TEMPLATE_ITEM", param);
            Dictionary<string, object> spparam = DbConn.GetParamDictionary(param);
            bResult = DbConn.ExecuteNonQuery(sql, bWithTrans, spparam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        public bool UpdateItemLeaveTakenReportTemplate(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition)
        {
            string sql = DbConn.PrepareUpdateStatement("EXPORT_RPT_TEMPLATE_ITEM", param, condition);
            Dictionary<string, object> spparam = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sql, bWithTrans, spparam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        public bool DeleteItemLeaveTakenReportTemplate(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sql = DbConn.PrepareDeleteStatement("EXPORT_RPT_TEMPLATE_ITEM", param);
            Dictionary<string, object> spparam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(sql, bWithTrans, spparam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
                return bResult;
        }

        public bool GetAllItemLeaveTakenReportTemplate(ref Lorrerex.DbUtil.DbConnect DbConn, ref DataTable dt, String templateid)
        {
            dt = new DataTable();
            string sql = string.Empty;

            // A null templateid becomes '' through SqlText, so the query matches items with an
            // empty ITEM_TEMPLATEID.
            sql = "SELECT * FROM EXPORT_RPT_TEMPLATE_ITEM WHERE ITEM_TEMPLATEID = '"+ SqlText(templateid) + "'";
            bool resultStatus = DbConn.OpenTable(sql, ref dt);

            if (!resultStatus)
            {
                ErrMsg = DbConn.ErrMsg;
                return resultStatus;
            }
            return resultStatus;
        }

        public bool GetItemTemplateFieldById(ref Lorrerex.DbUtil.DbConnect DbConn, ref DataTable dt, String stemplateid)
        {
            dt = new DataTable();
            // Returns only the column layout per item (name, type, size), not the whole item row.
            sSQL = "SELECT FIELDNAME,DATATYPE,SIZE FROM EXPORT_RPT_TEMPLATE_ITEM WHERE ITEM_TEMPLATEID='"+SqlText(stemplateid)+"'";

            bool bResult = DbConn.OpenTable(sSQL, ref dt);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool GetMasterTemplateFieldById(ref Lorrerex.DbUtil.DbConnect DbConn, ref DataTable dt, String stemplateid)
        {
            dt = new DataTable();
            // A TEMPLATEID that exists only under another SECTION gives zero rows while still
            // returning true.
            sSQL = "SELECT EXTENSION,DELIMITER,WITHHEADER FROM EXPORT_RPT_TEMPLATE WHERE SECTION='TMSLVS' AND TEMPLATEID='"+SqlText(stemplateid)+"'";

            bool bResult = DbConn.OpenTable(sSQL, ref dt);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        public bool GetLeaveCode(ref Lorrerex.DbUtil.DbConnect DbConn, ref DataTable dt)
        {
            dt = new DataTable();
            // DISTINCT applies to the code and description pair, and rows are sorted by
            // description, not by code.
            sSQL = "SELECT DISTINCT [CODE],CODE.[DESC] FROM CODE WHERE CATEGORY = 'LEA' ORDER BY [DESC]";
            bool bResult = DbConn.OpenTable(sSQL, ref dt);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Finds the description of one leave code for one employee, and returns an empty string on
        /// failure or when no row matches.
        /// </summary>
        public string GetDescription(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sCode,string EMP_NO)
        {
            
            // The first branch pairs the code with employees whose LEAVE_SCHEME equals the code's
            // scheme; the second pairs a code with a null or empty scheme with every employee; the
            // outer filter then keeps the given EMP_NO, and TOP 1 caps the result at one row.
            string sSQL = @"
 SELECT TOP 1 EMP_NO,CODE,[DESC] FROM (
 --EMPLOYEE LEAVE_SCHEME FOUND IN CODE TABLE
 SELECT DISTINCT CODE,EMP_NO,[DESC]
 FROM CODE INNER JOIN EMPLOYEE ON EMPLOYEE.LEAVE_SCHEME = CODE.LEAVE_SCHEME
 AND CODE.ISACTIVE = 1 AND CODE.CATEGORY = 'LEA' AND CODE ='"+ SqlText(sCode)+@"'
 UNION
  -- EMPLOYEE LEAVE_SCHEME NOT FOUND IN CODE TABLE, TAKE NULL LEAVE_SCHEME
 SELECT DISTINCT CODE,E.EMP_NO,[DESC]
 FROM CODE, (SELECT EMP_NO FROM EMPLOYEE)E
 WHERE CODE.ISACTIVE = 1 AND CODE.CATEGORY = 'LEA' AND CODE ='"+ SqlText(sCode)+@"'
 AND(CODE.LEAVE_SCHEME IS NULL OR CODE.LEAVE_SCHEME= '') )TEMP WHERE TEMP.EMP_NO='" + SqlText(EMP_NO) + "'";
            // The result lands in the dataset table "DESCTEMP" rather than in a caller-supplied
            // DataTable.
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "DESCTEMP");



            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                // This matches the not-found result, so the return value alone cannot tell a
                // database failure from a missing code.
                return "";
            }

            // The lookup of "DESCTEMP" is reached only when OpenTable succeeded. Zero rows give an
            // empty string.
            if (DbConn.dbDataSet.Tables["DESCTEMP"].Rows.Count == 1)
            {
                DataRow drData = DbConn.dbDataSet.Tables["DESCTEMP"].Rows[0];
                // Trim strips padding around the stored description before it is returned.
                return drData["DESC"].ToString().Trim();
            }
            else
            {
                return "";
            }
        }
        #endregion
    }
}
