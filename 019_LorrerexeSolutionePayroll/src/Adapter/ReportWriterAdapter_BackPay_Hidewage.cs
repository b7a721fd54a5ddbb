/*
 * Supplies helpers for the report writer's back-pay and hide-wage paths. They retype temp-table
 * column declarations, read the database column catalogue and allowance codes, and build SQL text
 * plus result tables for grouping back pay by employee. RetrieveTotalBackpayGroup puts the shared
 * sqlBackPAY text in front of its own query. GetTrxFlag leaves the report's field rows in
 * DbConn.dbDataSet under "ReportField" for later callers.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Switches the salary and amount entries of the declaration map to VARCHAR(max), so those
        /// temp columns can hold text rather than numbers. The indexer overwrites keys already
        /// present and adds any that are absent.
        /// </summary>
        private void ReplaceTemp2DeclarationColumnDataTypeForHideWage(ref Dictionary<string, string> declTemp2Cols)
        {
            declTemp2Cols["NEW_SALARY"] = "[NEW_SALARY] VARCHAR(max)";
            declTemp2Cols["INCREMENT_SALARY"] = "[INCREMENT_SALARY] VARCHAR(max)";
            declTemp2Cols["OLD_SALARY"] = "[OLD_SALARY] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY10"] = "[EXTRA_SALARY10] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY11"] = "[EXTRA_SALARY11] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY12"] = "[EXTRA_SALARY12] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY1"] = "[EXTRA_SALARY1] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY2"] = "[EXTRA_SALARY2] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY3"] = "[EXTRA_SALARY3] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY4"] = "[EXTRA_SALARY4] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY5"] = "[EXTRA_SALARY5] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY6"] = "[EXTRA_SALARY6] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY7"] = "[EXTRA_SALARY7] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY8"] = "[EXTRA_SALARY8] VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY9"] = "[EXTRA_SALARY9] VARCHAR(max)";
            declTemp2Cols["GROSS_PAY"] = "[GROSS_PAY] VARCHAR(max)";
            declTemp2Cols["INCREMENT_AMT"] = "[INCREMENT_AMT] VARCHAR(max)";
            declTemp2Cols["BASE_WAGE"] = "[BASE_WAGE] VARCHAR(max)";
            declTemp2Cols["AMT"] = "[AMT] VARCHAR(max)";
            declTemp2Cols["TAMT"] = "[TAMT] VARCHAR(max)";
        }

        #region ERRNO: 103
        private System.Data.DataTable TableLength(DbConnect dbconn)
        {
            DataTable dtTable = new System.Data.DataTable();
            // SQL Server reports -1 as the length of max-sized columns, so any negative length is
            // returned as 255.
            string sSQL = "SELECT table_name, column_name, data_type, CASE WHEN character_maximum_length <0 THEN 255 ELSE character_maximum_length END [length] \r\nFROM information_schema.columns \r\nORDER BY table_schema, table_name, ordinal_position";
            bool isOpenTable = dbconn.FillTable(sSQL, false, ref dtTable);

            return dtTable;
        }
        
        private System.Data.DataTable AllowCodeTable(DbConnect dbconn)
        {
            DataTable dtTable = new System.Data.DataTable();
            // Each allowance code appears once, with leading and trailing spaces removed.
            string sSQL = "SELECT DISTINCT RTRIM(LTRIM(ALLOW_CODE))ALLOW_CODE \r\nFROM ALLOWNCE";
            bool isOpenTable = dbconn.FillTable(sSQL, false, ref dtTable);
            return dtTable;
        }
        #endregion

        #region ERRNO: 104
        private DataTable CreateBackPayResultTable(System.Data.DataSet ds, string sTableName)
        {
            // create datatable
            // define datatable columns
            System.Data.DataTable dtBackPayResult = new System.Data.DataTable(sTableName);

            // Build columns
            for (int i = 0; (ds != null && i < ds.Tables.Count); i++)
            {
                // A table whose rows lack a GROUP column throws here.
                for (int j = 0; (ds.Tables[i] != null && j < ds.Tables[i].Rows.Count); j++)
                {
                    // Each distinct GROUP value across all tables becomes one decimal column, in
                    // first-seen order. Later repeats are skipped.
                    if (ds.Tables[i].Rows[j]["GROUP"] != null && !dtBackPayResult.Columns.Contains(ds.Tables[i].Rows[j]["GROUP"].ToString())) dtBackPayResult.Columns.Add(ds.Tables[i].Rows[j]["GROUP"].ToString(), typeof(decimal));
                }
            }
            // EMP_NO is added after all group columns, so it is always the last column.
            dtBackPayResult.Columns.Add("EMP_NO", typeof(string));

            return dtBackPayResult;
        }

        /// <summary>
        /// Joins the non-empty values of column sKey into a quoted, comma-separated list. For
        /// example, rows "A ", "" and "B" give "'A', 'B'". The separator is written only when a
        /// value already exists and the current one is non-empty.
        /// </summary>
        private string RetrieveBackPayKeys(System.Data.DataTable dt, string sKey)
        {
            string sRet = string.Empty;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (sRet.Length > 0 && dt.Rows[i][sKey] != null && !string.IsNullOrEmpty(dt.Rows[i][sKey].ToString())) sRet += ", ";
                if (dt.Rows[i][sKey] != null && !string.IsNullOrEmpty(dt.Rows[i][sKey].ToString())) sRet += "'" + dt.Rows[i][sKey].ToString().Trim() + "'";
            }
            return sRet;
        }

        private DataTable RetrieveTotalBackpayGroup(DbConnect dbConn, DataTable dt, string sGroupName)
        {
            DataTable dtBackPayResult = new DataTable();
            string sBackPayGrp = !string.IsNullOrEmpty(sGroupName) ? sGroupName : "";
            string sSQL2 = "SELECT EMPCODE EMP_NO, ";
            for (int i = 0; (dt != null && i < dt.Rows.Count); i++)
            {
                // Adds one subquery per PAYCODE row. Each subquery sums the column named by that
                // paycode over the current employee's @TEMP rows for that paycode. The subqueries
                // are joined with "+", so paycodes P1 and P2 give one column whose value is P1's
                // sum plus P2's sum.
                sSQL2 += "(SELECT COALESCE(SUM(" + dt.Rows[i]["PAYCODE"].ToString() + "),0) FROM @TEMP WHERE PAYCODE='" + dt.Rows[i]["PAYCODE"].ToString() + "' AND EMPCODE=T1.EMPCODE) ";
                if (i < (dt.Rows.Count - 1)) sSQL2 += "+ ";
            }
            // When no subquery was added, the text still ends in ", ", and both characters are
            // removed.
            if (sSQL2.Substring(sSQL2.Length - 2, 1) == ",") sSQL2 = sSQL2.Substring(0, sSQL2.Length - 2);
            // The group name, with its quotes doubled, becomes the alias of the summed expression,
            // giving one row per EMPCODE.
            sSQL2 += "'" + sBackPayGrp.Replace("'", "''") + "' FROM @TEMP T1 GROUP BY EMPCODE ";
            // @TEMP is not declared in this text, so sqlBackPAY must already hold statements that
            // define it in the same batch.
            sSQL2 = sqlBackPAY + "\r\n" + sSQL2;
            bool isOpenTable = dbConn.FillTable(sSQL2, false, ref dtBackPayResult);
            return dtBackPayResult;
        }
        
        /// <summary>
        /// Builds a select list with one entry per non-empty PAYCODE. Each entry is that paycode's
        /// sum over TEMP rows for the outer row's employee and paycode, defaulted to 0 and aliased
        /// with the paycode.
        /// </summary>
        private string RetrieveBackPaySelectFields(DataTable dt)
        {
            string sBackPayGrp = string.Empty;
            for (int c = 0; c < dt.Rows.Count; c++)
            {
                if (sBackPayGrp.Length > 0 && dt.Rows[c]["PAYCODE"] != null && !string.IsNullOrEmpty(dt.Rows[c]["PAYCODE"].ToString())) sBackPayGrp += ", ";
                if (dt.Rows[c]["PAYCODE"] != null && !string.IsNullOrEmpty(dt.Rows[c]["PAYCODE"].ToString())) sBackPayGrp += "COALESCE((SELECT SUM(" + dt.Rows[c]["PAYCODE"].ToString().Trim() + ") FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND TEMP.PAYCODE='" + dt.Rows[c]["PAYCODE"].ToString().Trim() + "'),0) '" + dt.Rows[c]["PAYCODE"].ToString().Trim() + "'";
            }
            return sBackPayGrp;
        }
       
        private string RetrieveReportCodePaycode(DataTable dtReportCode, string Key)
        {
            // Key is placed in the filter without escaping quotes.
            DataRow[] drReportCode = dtReportCode.Select("CODE='" + Key + "'");
            // An empty match array has an upper bound of -1. The row's trimmed PAYCODE is returned
            // only when a match exists and its PAYCODE is non-empty; otherwise Key comes back
            // unchanged.
            Key = (!(drReportCode == null || drReportCode.GetUpperBound(0) < 0 || drReportCode[0]["PAYCODE"] == null || string.IsNullOrEmpty(drReportCode[0]["PAYCODE"].ToString()))) ? drReportCode[0]["PAYCODE"].ToString().Trim() : Key;
            return Key;
        }
        #endregion

        /// <summary>
        /// Returns 1 if any field of the report comes from LEAV_TRX, P_HTRX or EMP_PROS, or is an
        /// EMPSERV salary column; otherwise returns 0.
        /// </summary>
        public int GetTrxFlag(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, int iReportId)
        {
            string sSql = "select * from REPORTDTL where REPORTID=" + iReportId.ToString() + " order by FIELDID";
            bool blnreportField = DbConn.OpenTable(sSql, bWithTrans, "ReportField");

            int iTrxFlag = 0;
            if (DbConn.dbDataSet.Tables["ReportField"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["ReportField"].Rows.Count; i++)
                {
                    DataRow drField = DbConn.dbDataSet.Tables["ReportField"].Rows[i];

                    // The loop does not stop at a match, but once the flag is set to 1 it stays 1.
                    if ((drField["TABLENAME"].ToString().Trim() == "LEAV_TRX")
                        || (drField["TABLENAME"].ToString().Trim() == "P_HTRX")
                        || (drField["TABLENAME"].ToString().Trim() == "EMP_PROS")
                        || (drField["TABLENAME"].ToString().Trim() == "EMPSERV" && (drField["ColumnName"].ToString().Trim().ToUpper().Contains("INCREMENT_SALARY")
                        || drField["ColumnName"].ToString().Trim().ToUpper().Contains("OLD_SALARY") || drField["ColumnName"].ToString().Trim().Contains("NEW_SALARY"))))
                    {
                        iTrxFlag = 1;
                    }
                    else
                    {
                    }                       
                }
            }
            else
            {
                iTrxFlag = 0;
            }
            return iTrxFlag;
        }

        /// <summary>
        /// For DATETIME columns, whatever the case of the type name, the expression is cut to a
        /// date and 1900-01-01 becomes NULL. For example, "E.DOB" becomes "CASE Convert(date,E.DOB)
        /// WHEN '1900-01-01' THEN NULL ELSE Convert(date,E.DOB) END". Other types return Col
        /// unchanged.
        /// </summary>
        public string DatetimeFormat(string Col, string datatype)
        {
            if (datatype.ToUpper() == "DATETIME")
            {
                Col = "CASE Convert(date," + Col + ") WHEN '1900-01-01' THEN NULL ELSE Convert(date," + Col + ") END";
            }
            return Col;
        }

    }
}
