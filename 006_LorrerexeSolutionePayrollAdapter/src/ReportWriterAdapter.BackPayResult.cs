/*
 * Builds the SQL text and lookup tables used by back-pay reporting. Pay-code rows are turned into
 * quoted key lists, per-code sum subqueries, and per-employee group totals, and the totals query
 * runs through DbConnect.FillTable after the sqlBackPAY text. CreateBackPayResultTable shapes an
 * empty result table with one decimal column per distinct GROUP value, followed by EMP_NO. Smaller
 * helpers retype salary columns in a temp-table declaration map, read column metadata, map report
 * codes to pay codes, flag reports that read transaction tables, and blank out 1900-01-01 dates.
 */
#region

using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        #region Class level variables //

        /// <summary>
        /// Replaces the declaration of seventeen salary and pay columns with VARCHAR(max), so that
        /// they can hold text instead of numbers; the indexer adds any key that is missing rather
        /// than failing.
        /// </summary>
        private void ReplaceTemp2DeclarationColumnDataTypeForHideWage(ref Dictionary<string, string> declTemp2Cols)
        {
            declTemp2Cols["NEW_SALARY"] = "[NEW_SALARY] " + "VARCHAR(max)";
            declTemp2Cols["INCREMENT_SALARY"] = "[INCREMENT_SALARY] " + "VARCHAR(max)";
            declTemp2Cols["OLD_SALARY"] = "[OLD_SALARY] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY10"] = "[EXTRA_SALARY10] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY11"] = "[EXTRA_SALARY11] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY12"] = "[EXTRA_SALARY12] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY1"] = "[EXTRA_SALARY1] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY2"] = "[EXTRA_SALARY2] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY3"] = "[EXTRA_SALARY3] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY4"] = "[EXTRA_SALARY4] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY5"] = "[EXTRA_SALARY5] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY6"] = "[EXTRA_SALARY6] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY7"] = "[EXTRA_SALARY7] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY8"] = "[EXTRA_SALARY8] " + "VARCHAR(max)";
            declTemp2Cols["EXTRA_SALARY9"] = "[EXTRA_SALARY9] " + "VARCHAR(max)";
            declTemp2Cols["GROSS_PAY"] = "[GROSS_PAY] " + "VARCHAR(max)";
            declTemp2Cols["INCREMENT_AMT"] = "[INCREMENT_AMT] " + "VARCHAR(max)";
        }

        
        private DataTable TableLength(DbConnect dbconn)
        {
            DataTable table = new System.Data.DataTable();
            // A negative character_maximum_length, which information_schema reports for max-length
            // types, is shown as 255; non-character columns keep NULL.
            string sqlStatement = "SELECT table_name, column_name, data_type, CASE WHEN character_maximum_length <0 THEN 255 ELSE character_maximum_length END [length] \r\n" +
                                  "FROM information_schema.columns \r\n" +
                                  "ORDER BY table_schema, table_name, ordinal_position";
            bool myResult = dbconn.FillTable(sqlStatement, false, ref table);
            return table;
        }
        /// <summary>
        /// Rows whose GROUP values are A, B and A produce columns A and B only once, both decimal,
        /// and EMP_NO is always added last.
        /// </summary>
        private DataTable CreateBackPayResultTable(DataSet ds, string sTableName)
        {
            DataTable dtReturn = new DataTable(sTableName);
            for (int i = 0; ds != null && i < ds.Tables.Count; i++)
            {
                for (int j = 0; ds.Tables[i] != null && j < ds.Tables[i].Rows.Count; j++)
                {
                    if (ds.Tables[i].Rows[j]["GROUP"] != null && !dtReturn.Columns.Contains(ds.Tables[i].Rows[j]["GROUP"].ToString()))
                        dtReturn.Columns.Add(ds.Tables[i].Rows[j]["GROUP"].ToString(), typeof(decimal));
                }
            }
            dtReturn.Columns.Add("EMP_NO", typeof(string));

            return dtReturn;
        }
        /// <summary>
        /// Rows holding "A " and "B" give 'A', 'B'; values are trimmed before quoting, and an empty
        /// table gives an empty string.
        /// </summary>
        private string RetrieveBackPayKeys(DataTable dt, string sKey)
        {
            string sValue = string.Empty;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // An empty key is skipped along with its separator.
                if (dt.Rows[i][sKey] != null && !string.IsNullOrEmpty(dt.Rows[i][sKey].ToString()))
                {
                    if (sValue.Length > 0)
                        sValue = sValue + ", ";
                    sValue = sValue + "'" + dt.Rows[i][sKey].ToString().Trim() + "'";
                }
            }
            return sValue;
        }
        private DataTable RetrieveTotalBackpayGroup(DbConnect dbConn, DataTable dt, string sGroupName)
        {
            DataTable dtReturn = new DataTable();
            string sReturn = !string.IsNullOrEmpty(sGroupName) ? sGroupName : "";
            string sValue = "SELECT EMPCODE EMP_NO, ";

            for (int i = 0; dt != null && i < dt.Rows.Count; i++)
            {
                // With pay codes P1 and P2, the query becomes "SELECT EMPCODE EMP_NO, (sum of P1)
                // + (sum of P2) ", so each employee gets one combined total rather than one column
                // per code.
                sValue = sValue + "(SELECT COALESCE(SUM(" + dt.Rows[i]["PAYCODE"].ToString() + "),0) FROM @TEMP WHERE PAYCODE='" + dt.Rows[i]["PAYCODE"].ToString() + "' AND EMPCODE=T1.EMPCODE) ";
                if (i < dt.Rows.Count - 1)
                    sValue = sValue + "+ ";
            }
            // This only applies when no rows were added, so the text still ends in ", "; that
            // trailing comma is cut.
            if (sValue.Substring(sValue.Length - 2, 1) == ",") sValue = sValue.Substring(0, sValue.Length - 2);

            // The group name is placed after the sum as its quoted column alias, with embedded
            // quotes doubled; the result column is therefore named after the group.
            sValue = sValue + "'" + sReturn.Replace("'", "''") + "' FROM @TEMP T1 GROUP BY EMPCODE ";

            // @TEMP is a table variable, which is visible only in the batch that declares it, so
            // this query is appended to sqlBackPAY and sent as one batch.
            sValue = sqlBackPAY + "\r\n" + sValue;
            bool myResult = dbConn.FillTable(sValue, false, ref dtReturn);
            return dtReturn;
        }
        private string RetrieveBackPaySelectFields(DataTable dt)
        {
            string sReturn = string.Empty;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["PAYCODE"] != null && !string.IsNullOrEmpty(dt.Rows[i]["PAYCODE"].ToString()))
                {
                    if (sReturn.Length > 0)
                        sReturn = sReturn + ", ";
                    // Each pay code becomes its own column, aliased by the code, read from table
                    // TEMP; COALESCE turns the NULL that SUM returns for no matching rows into 0.
                    sReturn = sReturn + "COALESCE((SELECT SUM(" + dt.Rows[i]["PAYCODE"].ToString().Trim() + ") FROM TEMP T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND T1.PAYCODE='" + dt.Rows[i]["PAYCODE"].ToString().Trim() + "'),0) '" + dt.Rows[i]["PAYCODE"].ToString().Trim() + "'";
                }
            }
            return sReturn;
        }
        private string RetrieveReportCodePaycode(DataTable dtReportCode, string Key)
        {
            // Quotes are doubled so the Select filter parses, and a null key is matched as an
            // empty string.
            DataRow[] myRows = dtReportCode.Select("CODE='" + (Key ?? string.Empty).Replace("'", "''") + "'");
            // GetUpperBound(0) >= 0 means at least one row matched; otherwise, or when PAYCODE is
            // empty, the key passed in is returned unchanged.
            Key = myRows != null && myRows.GetUpperBound(0) >= 0 && myRows[0]["PAYCODE"] != null && !string.IsNullOrEmpty(myRows[0]["PAYCODE"].ToString()) ? myRows[0]["PAYCODE"].ToString().Trim() : Key;
            return Key;
        }


        public int GetTrxFlag(ref DbConnect DbConn, bool bWithTrans, int iReportId)
        {
            //declare variable
            string sqlFetchReportField;
            bool bResult;
            int iFlag;

            iFlag = 0;

            // Rows land in DbConn.dbDataSet under the name "ReportField", which the code below
            // reads back.
            sqlFetchReportField = "select * from REPORTDTL where REPORTID=" + iReportId.ToString() + " order by FIELDID";            
            bResult = DbConn.OpenTable(sqlFetchReportField, bWithTrans, "ReportField");

            if (DbConn.dbDataSet.Tables["ReportField"].Rows.Count > 0)
            {
                //loop thru the record set until EOF
                for (int i = 0; i < DbConn.dbDataSet.Tables["ReportField"].Rows.Count; i++)
                {
                    DataRow row = DbConn.dbDataSet.Tables["ReportField"].Rows[i];
                    //if the field is a transaction
                    if ((row["TABLENAME"].ToString().Trim() == "LEAV_TRX")
                        || (row["TABLENAME"].ToString().Trim() == "P_HTRX")
                        || (row["TABLENAME"].ToString().Trim() == "EMP_PROS")
                        || (row["TABLENAME"].ToString().Trim() == "EMPSERV" && (row["ColumnName"].ToString().Trim().ToUpper().Contains("INCREMENT_SALARY")
                                                                                || row["ColumnName"].ToString().Trim().ToUpper().Contains("OLD_SALARY")
                                                                                || row["ColumnName"].ToString().Trim().Contains("NEW_SALARY"))))
                    {
                        iFlag = 1;
                    }
                }
            }
            else
                iFlag = 0;

            return iFlag;
        }

        /// <summary>
        /// Only the type name DATETIME is matched, case-insensitively; other names, DATE and
        /// DATETIME2 included, return the column expression unchanged.
        /// </summary>
        public string DatetimeFormat(string Col, string datatype) 
        {
            if (datatype.ToUpper() == "DATETIME")
            {
                // The value is converted to date, dropping the time, and the 1900-01-01 value SQL
                // Server uses for a zero datetime becomes NULL; for example, "HIRE_DATE" becomes
                // "CASE Convert(date,HIRE_DATE) WHEN '1900-01-01' THEN NULL ELSE
                // Convert(date,HIRE_DATE) END".
                Col = "CASE Convert(date," + Col + ") WHEN '1900-01-01' THEN NULL ELSE Convert(date," + Col + ") END";
            }
            return Col;
        }

        #endregion Class level variables //
    }
}
