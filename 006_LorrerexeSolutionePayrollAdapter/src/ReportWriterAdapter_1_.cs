/*
 * Rewrites employee report data held in a DbConnect's dataset and keeps the ReportDetail flags
 * consistent. ChangeDescription2 walks the column definitions in EmpColumnTable and rewrites
 * matching cells of EMPTABLE in place: a cell becomes its description, or its code followed by the
 * description in brackets. ResetTrxTableColumn uses the first row of dtResetTable to pick one
 * ReportDetail row per column and set its ColumnMFlag to 0. The other members say which table and
 * column pairs go through BO.Query.Decrypt, count matching REPORTCODE_M rows, test DataColumn
 * types and escape quotes for SQL text. Every database member reads or writes the DbConnect passed
 * in by reference, and failures are reported through ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Report Handler
    /// </summary>
    public partial class ReportWriterAdapter
    {
        #region "Private Vars"

        private int iTrxFlag = 0;

        private bool IsP_HTRXInclude = false;

        private string sqlBackPAY = string.Empty;

        /// <summary>
        /// Starts as 1, the value of DbSourceType.MSSQL.
        /// </summary>
        private int iDbSource = (int)DbSourceType.MSSQL;

        private string sParamSyntax = string.Empty;

        #endregion

        /// <summary>
        /// Only MSSQL has an explicit value, so OLEDB and Advantage take 2 and 3 in turn.
        /// </summary>
        public enum DbSourceType
        {
            MSSQL = 1,
            OLEDB,
            Advantage
        }



        /// <summary>
        /// Needs both EmpColumnTable and EMPTABLE in DbConn.dbDataSet, and changes EMPTABLE in
        /// place. Each EMPTABLE column named in EmpColumnTable must exist under the same trimmed
        /// name, brackets included, or indexing the DataRow throws an ArgumentException.
        /// </summary>
        public void ChangeDescription2(ref DbConnect DbConn)
        {
            // The same model object is filled again for each matching cell before each lookup.
            // EmpNo is only overwritten when EMPTABLE has an EMP_NO column.
            ReportWriterProfileItem model = new ReportWriterProfileItem();
            int i = 2;
            if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("GB4"))
            {
                i = i + 6;
            }
            else if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("GB3"))
            {
                i = i + 4;
            }
            else if (DbConn.dbDataSet.Tables["EMPTABLE"].Columns.Contains("GB2"))
            {
                i = i + 2;
            }

            // With no column definitions, EMPTABLE is left as it is.
            if (DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count > 0)
            {
                for (int y = 0; y < DbConn.dbDataSet.Tables["EmpColumnTable"].Rows.Count; y++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EmpColumnTable"].Rows[y];

                    // Only definitions with CodeFlag 1 or 2, the FUND_LEVY column, or a sub code
                    // column for progression or termination go on. Any other definition is
                    // skipped.
                    if (dr["CodeFlag"].ToString() == "1" || dr["CodeFlag"].ToString() == "2" ||
                       dr["ColumnName"].ToString().Trim() == "FUND_LEVY" || dr["ColumnName"].ToString().Trim().Contains("SUB_PRO_CODE") ||
                       dr["ColumnName"].ToString().Trim().Contains("SUB_REASON_TERMINATE_CODE")
                        )
                    {
                        string columnName = string.Empty;
                        string columnshow = string.Empty;
                        try
                        {
                            // Builds the display name in columnshow, while columnName goes back to
                            // the raw trimmed text that indexes EMPTABLE.
                            columnName = dr["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");

                            bool bre = dr["ColumnName"].ToString().Trim().Contains("[") ? true : false;

                            // A nonzero ColumnMFlag marks a repeated column carrying its IDX as a
                            // suffix, which is cut off. With IDX 12, "ALLOW12" becomes "ALLOW".
                            // With IDX 3, "CODE3" becomes "CODE". Brackets from the original name
                            // are put back.
                            if (dr["ColumnMFlag"].ToString().Trim() != "0")
                            {
                                int idx = Convert.ToInt32(dr["IDX"].ToString().Trim());
                                if (idx > 9)
                                    columnName = bre ? "[" + columnName.Substring(0, columnName.Length - 2) + "]" : columnName.Substring(0, columnName.Length - 2);
                                else
                                    columnName = bre ? "[" + columnName.Substring(0, columnName.Length - 1) + "]" : columnName.Substring(0, columnName.Length - 1);
                            }
                            else
                            {
                                columnName = bre ? "[" + columnName + "]" : columnName;
                            }

                            columnshow = columnName;
                            // columnshow keeps the cut display name, but the cell is read and
                            // written through the raw name.
                            columnName = dr["ColumnName"].ToString().Trim();
                        }
                        catch
                        {
                            // If IDX is not a number or the name is shorter than the cut, both
                            // names fall back to the raw text, so the row is still handled.
                            columnshow = dr["ColumnName"].ToString().Trim();
                            columnName = dr["ColumnName"].ToString().Trim();
                        }

                        DataTable dt = DbConn.dbDataSet.Tables["EMPTABLE"];

                        for (int t = 0; t < dt.Rows.Count; t++)
                        {
                            DataRow drnew = dt.Rows[t];

                            // A FUND_LEVY definition without CodeFlag 1 or 2 changes only those
                            // cells whose value is "PR". Cells matching the other cases are all
                            // rewritten.
                            if (dr["CodeFlag"].ToString() == "1" || dr["CodeFlag"].ToString() == "2" ||
                            drnew[columnName].ToString().Trim() == "PR" ||
                           columnName.Contains("SUB_PRO_CODE") || columnName.Contains("SUB_REASON_TERMINATE_CODE"))
                            {
                                // A CODE column of EMP_PROS is looked up as PROGRESSION_CODE.
                                // Every other column uses its display name.
                                model.ColumnName = dr["TableName"].ToString() == "EMP_PROS" && columnshow == "CODE" ? "PROGRESSION_CODE" : columnshow;
                                model.FieldValue = drnew[columnName].ToString().Trim();
                                model.TableName = dr["TableName"].ToString().Trim();
                                if (drnew.Table.Columns.Contains("EMP_NO"))
                                    model.EmpNo = drnew["EMP_NO"].ToString().Trim();

                                string strSubDesc = string.Empty;
                                string strDesc = string.Empty;


                                if (columnName.Contains("SUB_PRO_CODE") || columnName.Contains("SUB_REASON_TERMINATE_CODE"))
                                {
                                    // Sub code lookups go against the "PRO" or "TER" set. CodeFlag
                                    // 0 or 2 fetches the sub code (S_CODE), and CodeFlag 1 or 2
                                    // fetches its description (S_DESC). With CodeFlag 0 only the
                                    // code is filled, so strDesc stays empty.
                                    string tableType = model.ColumnName.Trim().ToUpper().Contains("SUB_PRO_CODE") ? "PRO" : "TER";
                                    //Only Get Code
                                    if (dr["CodeFlag"].ToString().Trim() == "0" || dr["CodeFlag"].ToString().Trim() == "2")
                                        strSubDesc = GetColumnValueForSubCode(ref DbConn, false, model, "S_CODE", tableType);

                                    //Only Get Desc
                                    if (dr["CodeFlag"].ToString().Trim() == "1" || dr["CodeFlag"].ToString().Trim() == "2")
                                        strDesc = GetColumnValueForSubCode(ref DbConn, false, model, "S_DESC", tableType);

                                }
                                else
                                {
                                    // Plain code columns get only a description, so strSubDesc
                                    // stays empty for them.
                                    strDesc = GetEmpDescriptionByCode(ref DbConn, false, model);
                                }

                                // CodeFlag 1 means show only the description, so the cell is
                                // replaced even when the lookup returned an empty string.
                                if (dr["CodeFlag"].ToString().Trim() == "1")
                                {
                                    drnew[columnName] = strDesc;
                                }
                                else
                                {
                                   // With a description, a "PR" cell becomes the description
                                   // alone. A sub code cell becomes code plus description, such as
                                   // "123 (Tax)". Any other cell becomes its own value plus the
                                   // description, so "A01" with "Admin" gives "A01 (Admin)".
                                   if (strDesc != "")
                                   {
                                       if (drnew[columnName].ToString().Trim() == "PR") //If PROGRESSION is PR - Progression
                                           drnew[columnName] = strDesc;
                                       else if (columnName.Contains("SUB_PRO_CODE") || columnName.Contains("SUB_REASON_TERMINATE_CODE"))
                                           drnew[columnName] = strSubDesc + " (" + strDesc + ")"; //eg. 123 (Tax)
                                       else
                                       drnew[columnName] = drnew[columnName].ToString().Trim() + " (" + strDesc + ")";
                                   }
                                   else
                                   {
                                       // Without a description, a sub code cell takes the
                                       // looked-up sub code, which may be empty. Other cells are
                                       // only trimmed.
                                       if (columnName.Contains("SUB_PRO_CODE") || columnName.Contains("SUB_REASON_TERMINATE_CODE"))
                                           drnew[columnName] = strSubDesc; //eg. 123
                                       else
                                       drnew[columnName] = drnew[columnName].ToString().Trim();
                                   }
                                }
                                
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Reads only the first row of dtResetTable, and only when that table has rows.
        /// </summary>
        public void ResetTrxTableColumn(ref DbConnect DbConn)
        {
            string strSQL = string.Empty;

            if (DbConn.dbDataSet.Tables["dtResetTable"].Rows.Count > 0)
            {
                // Brackets are removed so that the SQL below can match both the bare name and the
                // bracketed name.
                string columnName = DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                // Plain P_HTRX columns take the two-pass path below. The listed organisation
                // columns, and columns of any other table, take the single ROW_NUMBER update
                // instead.
                if (DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["TableName"].ToString().Trim() == "P_HTRX" &&
                    columnName.ToUpper() != "CATEGORY"
                    && columnName.ToUpper() != "DEPARTMENT"
                    && columnName.ToUpper() != "COMPANY"
                    && columnName.ToUpper() != "COSTCENTER"
                    && columnName.ToUpper() != "DIVISION"
                    && columnName.ToUpper() != "SECTION"
                    && columnName.ToUpper() != "CLASSIFICATION_CODE"
                  )
                {
                    string columnMFlag = DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["ColumnMFlag"].ToString().Trim();
                    // The first pass flags every live row (DelFlag '0') holding this column in the
                    // report with ColumnMFlag=1, under either spelling of the name.
                    string strSql = "update ReportDetail set ColumnMFlag=1 where ReportId='" + SqlQuote(DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["ReportId"].ToString().Trim()) + "'  AND TableName='" + SqlQuote(DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["TableName"].ToString().Trim()) + "' AND (columnname='" + SqlQuote(columnName) + "' or columnname='[" + SqlQuote(columnName) + "]') and ReportDetail.DelFlag='0'";
                    DbConn.ExecuteNonQuery(strSql, false);


                    // The second pass then sets ColumnMFlag=0 only on the row whose FieldId is the
                    // lowest for the same report, table and DelFlag among the rows holding the
                    // bare or the bracketed column name. The two passes must run in this order, so
                    // that exactly one row per column stays unflagged.
                    strSql = "update ReportDetail set ColumnMFlag=0 where FieldId = (select MIN(R1.FieldID) from ReportDetail R1 where R1.ReportId =ReportDetail.ReportId AND R1.TableName=ReportDetail.TableName AND (R1.columnname='" + SqlQuote(columnName) + "' or R1.columnname='[" + SqlQuote(columnName) + "]') and R1.DelFlag=ReportDetail.DelFlag) AND ReportId='" + SqlQuote(DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["ReportId"].ToString().Trim()) + "'  AND TableName='" + SqlQuote(DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["TableName"].ToString().Trim()) + "' AND (columnname='" + SqlQuote(columnName) + "' or columnname='[" + SqlQuote(columnName) + "]') and ReportDetail.DelFlag='0'";
                    DbConn.ExecuteNonQuery(strSql, false);
                }
                else
                {
                    // Sets ColumnMFlag to 0 on the live row with the lowest ID for this report and
                    // column, and leaves the flags of the other rows as they are. The name is
                    // matched exactly as stored, brackets included, and the PARTITION BY has only
                    // that one name to group.
                    strSQL = @"UPDATE T SET T.COLUMNMFLAG = '0' 
 FROM ( 
     SELECT ID,COLUMNMFLAG, ROW_NUMBER() OVER(PARTITION BY COLUMNNAME ORDER BY (ID)) ROW_NUM   
     FROM REPORTDETAIL WHERE REPORTID='" + SqlQuote(DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["ReportId"].ToString().Trim()) + @"' 
     AND COLUMNNAME='" + SqlQuote(DbConn.dbDataSet.Tables["dtResetTable"].Rows[0]["ColumnName"].ToString().Trim()) + @"' AND DelFlag = 0 
 ) T  
 WHERE ROW_NUM = 1 ";

                    DbConn.ExecuteNonQuery(strSQL, false);
                }
            }
        }

        /// <summary>
        /// Table names are compared without case, but column names are matched case-sensitively as
        /// substrings. For a listed pair, the method returns what BO.Query.Decrypt gives for the
        /// column name and PayrollSession.IsEncrypt. For any other pair, it returns the name
        /// unchanged.
        /// </summary>
        public string DecryptColumn(string Column, string Table)
        {
            // "RATE" matches any P_HTRX column containing it, such as HOURLYRATE, so the longer
            // entries beside it add no matches.
            if ((Table.ToUpper() == "P_HTRX") && (Column.Contains("AMT_EE") || Column.Contains("AMT_ER")
                || Column.Contains("HOURLYRATE") || Column.Contains("DAILYRATE") || Column.Contains("RATE")
                || Column.Contains("RATE") || Column.Contains("FAMOUNT_EE") || Column.Contains("FAMOUNT_ER")
                || Column.Contains("BANKAMT") || Column.Contains("CHEQAMT") || Column.Contains("CASHAMT")
                || Column.Contains("TRAN_AMT") || Column.Contains("BANK_AMT") || Column.Contains("CPFOWWAGE")
                || Column.Contains("CPFAWWAGE") || Column.Contains("OWCPFEMPEE") || Column.Contains("OWCPFEMPER")
                || Column.Contains("AWCPFEMPEE") || Column.Contains("AWCPFEMPER") || Column.Contains("HOURLYAMT")
                || Column.Contains("DAILYAMT") || Column.Contains("CV_AMT_EE") || Column.Contains("CV_AMT_ER")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else if ((Table.ToUpper() == "EMPSERV") && (Column.Contains("NEW_SALARY") || Column.Contains("INCREMENT_SALARY")
                || Column.Contains("OLD_SALARY")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else if ((Table.ToUpper() == "EMP_PROS") && (Column.Contains("NEW_SALARY") || Column.Contains("EXTRA_SALARY10")
                || Column.Contains("EXTRA_SALARY11") || Column.Contains("EXTRA_SALARY12") || Column.Contains("EXTRA_SALARY1")
                || Column.Contains("EXTRA_SALARY2") || Column.Contains("EXTRA_SALARY3") || Column.Contains("EXTRA_SALARY4")
                || Column.Contains("EXTRA_SALARY5") || Column.Contains("EXTRA_SALARY6") || Column.Contains("EXTRA_SALARY7")
                || Column.Contains("EXTRA_SALARY8") || Column.Contains("EXTRA_SALARY9")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else if ((Table.ToUpper() == "EMP_PROS") && (Column.Contains("GROSS_PAY") || Column.Contains("OLD_SALARY")
                || Column.Contains("INCREMENT_AMT")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else if ((Table.ToUpper() == "EMP_PROS") && (Column.Contains("SALARY_SCALE") || Column.Contains("NVCPERCENT")
                || Column.Contains("NVCACCUM") || Column.Contains("AIPERCENT") || Column.Contains("NVCMAX")
                || Column.Contains("ANNUALINC") || Column.Contains("NVC")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else if ((Table.ToUpper() == "EMP_ALW") && (Column.Contains("TAMT") || Column.Contains("AMT")
                || Column.Contains("INCREMENTAL")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else if ((Table.ToUpper() == "BANKTRX") && (Column.Contains("BANK_AMT")
                || Column.Contains("TRAN_AMT")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else if ((Table.ToUpper() == "YTDEMPL") && (Column.Contains("CPFOWWAGE")
                || Column.Contains("CPFAWWAGE") || Column.Contains("OWCPFEMPEE") || Column.Contains("OWCPFEMPER")
                || Column.Contains("AWCPFEMPEE") || Column.Contains("AWCPFEMPER")))
            {
                return BO.Query.Decrypt(Column, PayrollSession.IsEncrypt);
            }
            else
            {
                return Column;
            }
        }

        public int GetReportCode_M_By_Code_Desc_Header_CodeType(ref DbConnect dbConn, string tableName, Dictionary<string, object> conditions)
        {
            string sql = "SELECT * FROM REPORTCODE_M WHERE CodeType IN (@CodeType) AND CODE = @Code AND [DESCRIPTION] = @CodeDesc AND HEADER = @Header ";
            if (!dbConn.OpenTable(sql, tableName, conditions))
            {
                // The DbConnect error is copied so that callers can read it from this adapter.
                this.ErrMsg = dbConn.ErrMsg;
                return -1;
            }
            return (dbConn.dbDataSet.Tables[tableName] != null && dbConn.dbDataSet.Tables[tableName].Rows.Count > 0) ? dbConn.dbDataSet.Tables[tableName].Rows.Count : 0;
        }

        /// <summary>
        /// The column's DataType must equal one of the eleven listed CLR numeric types. Null, and
        /// every other type, gives false.
        /// </summary>
        public static bool IsNumeric(DataColumn col)
        {
            if (col == null) return false;
            var numericTypes = new[] { typeof(Byte), typeof(Decimal), typeof(Double),
            typeof(Int16), typeof(Int32), typeof(Int64), typeof(SByte),
            typeof(Single), typeof(UInt16), typeof(UInt32), typeof(UInt64)};
            return Array.IndexOf(numericTypes, col.DataType) >= 0;
        }

        /// <summary>
        /// Only String and Char columns count as strings. Null gives false.
        /// </summary>
        public static bool IsString(DataColumn col)
        {
            if (col == null) return false;
            var stringTypes = new[] { typeof(String), typeof(Char) };
            return Array.IndexOf(stringTypes, col.DataType) >= 0;
        }

        /// <summary>
        /// Doubles each single quote so that the value can sit inside a quoted SQL literal, for
        /// example it's becomes it''s. Null gives an empty string.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }
}
