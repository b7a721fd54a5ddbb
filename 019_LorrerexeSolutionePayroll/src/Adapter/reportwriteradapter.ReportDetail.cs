/*
 * Reads and updates report-writer definitions stored in REPORTMAIN and in a detail table, either
 * REPORTDETAIL or REPORTDTL, through a DbConnect passed in by reference. Each method builds one or
 * more SQL statements and runs them through DbConn. OpenTable leaves its rows as a named DataTable
 * in DbConn.dbDataSet, and ExecuteNonQuery and ExecuteScalar run statements that return no rows.
 * When a call fails, DbConn.ErrMsg is copied into the class's ErrMsg. Several methods run queries
 * one after another and then read the named tables those queries just filled, so the order of the
 * calls inside them matters. Text placed directly in SQL goes through SqlLiteral, and parameter
 * values go through SqlText.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Works out which detail table holds live rows for the report by trying REPORTDETAIL first
        /// and REPORTDTL second, and returns that table's name. For example, if REPORTDETAIL has
        /// undeleted rows for the report, the method returns "REPORTDETAIL" and REPORTDTL is never
        /// queried. On return, isResultPassed holds the outcome of the last OpenTable call made.
        /// </summary>
        public string GetReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, ref bool isResultPassed)
        {

            // The two queries differ only in the table name. DELFLAG='0' leaves out soft-deleted
            // rows, which UpdateReportDetailFlagByFilter marks with '1'.
            string Sql1 = "SELECT * FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG='0' ORDER BY FIELDID";
            string Sql2 = "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG='0' ORDER BY FIELDID";

            isResultPassed = DbConn.OpenTable(Sql1, bWithTrans, "REPORTDETAIL");
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            // Looking up a table name that is not in the collection returns null. The Contains
            // check keeps a failed or empty load from throwing here and lets the method fall
            // through to REPORTDTL.
            if (DbConn.dbDataSet.Tables.Contains("REPORTDETAIL") && DbConn.dbDataSet.Tables["REPORTDETAIL"].Rows.Count > 0)
                return "REPORTDETAIL";
            else
            {
                isResultPassed = DbConn.OpenTable(Sql2, bWithTrans, "REPORTDTL");
                if (!isResultPassed)
                    ErrMsg = DbConn.ErrMsg;

                if (DbConn.dbDataSet.Tables.Contains("REPORTDTL") && DbConn.dbDataSet.Tables["REPORTDTL"].Rows.Count > 0)
                    return "REPORTDTL";
                else
                {
                    // An empty string means neither table has live rows for the report. ErrMsg may
                    // still hold the error from a query that failed.
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Loads every live row for one column of the report into resultTableName, sorted by
        /// FieldId. The brackets are removed first, and the query then matches both the bare and
        /// the bracketed stored forms. So "[BASIC]" and "BASIC" each find rows stored either way.
        /// </summary>
        public bool GetReportDetailColumn(ref DbConnect DbConn, bool bWithTrans, string columnName, int reportId, string reportDetailTableName, string resultTableName)
        {
            columnName = columnName.Replace("[", "").Replace("]", "");
            // reportDetailTableName is placed into the SQL exactly as given. Only columnName is
            // quote-escaped.
            string Sql = "SELECT * FROM " + reportDetailTableName + "  WHERE ReportId=" + reportId.ToString() + " and DelFlag='0' and (ColumnName = '" + SqlLiteral(columnName) + "' OR ColumnName = '[" + SqlLiteral(columnName) + "]'  ) ORDER BY FieldId";

            bool isResultPassed = DbConn.OpenTable(Sql, false, resultTableName);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;

        }

        /// <summary>
        /// Marks duplicate uses of a column in a report. Among the matching rows, in FieldId order,
        /// the first gets ColumnMFlag='0' and every later row gets '1'. For example, rows with IDs
        /// 12, 15 and 20 end up as 12→'0', 15→'1' and 20→'1'.
        /// </summary>
        public bool UpdateReportDetailColMFlag(ref DbConnect DbConn, bool bWithTrans, string columnName, int reportId, string reportDetailTableName)
        {
            GetReportDetailColumn(ref DbConn, bWithTrans, columnName, reportId, reportDetailTableName, "ReportDetailColumn");

            // Checks the table that the load above should have filled. A null table or a table
            // with no rows skips every update and the method returns true.
            if (DbConn.dbDataSet.Tables["ReportDetailColumn"] != null && DbConn.dbDataSet.Tables["ReportDetailColumn"].Rows.Count > 0)
            {
                // i counts rows starting at 1. Only the first row visited gets flag '0'.
                int i = 1;
                string Sql = string.Empty;
                foreach (DataRow dr in DbConn.dbDataSet.Tables["ReportDetailColumn"].Rows)
                {
                    if (i == 1)
                    {
                        Sql = "UPDATE REPORTDETAIL SET ColumnMFlag='0' WHERE REPORTID=" + reportId.ToString() + " AND ID = " + Convert.ToInt32(dr["ID"]).ToString();
                    }
                    else
                    {
                        Sql = "UPDATE REPORTDETAIL SET ColumnMFlag='1' WHERE REPORTID=" + reportId.ToString() + " AND ID = " + Convert.ToInt32(dr["ID"]).ToString();
                    }
                    // Each row is updated by its own statement. When one fails, the method returns
                    // false straight away, and updates already run stay in place unless the caller
                    // rolls back its transaction.
                    bool isResultPassed = DbConn.ExecuteNonQuery(Sql, bWithTrans);
                    if (!isResultPassed)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return isResultPassed;
                    }
                    i++;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the soft-delete flag from itemReportWriter.DelFlag. When DelFlag is "1", only the
        /// rows with this REPORTID and FIELDID are marked deleted. When it is "0", every row of the
        /// report is restored, not just this field. For any other value, Sql still holds the SELECT
        /// text built first, and that text is what ExecuteNonQuery runs.
        /// </summary>
        public bool UpdateReportDetailFlagByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string Sql = "";
            
            Sql = "Select ReportId,TableName,ColumnName,ColumnMFlag FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND FIELDID= " + itemReportWriter.FieldId.ToString();
            // Leaves the field's current ReportId, TableName, ColumnName and ColumnMFlag in
            // dtResetTable in DbConn.dbDataSet, where they are still available after the method
            // returns.
            bool isResultPassed = DbConn.OpenTable(Sql, "dtResetTable");



            if (itemReportWriter.DelFlag == "1") Sql = "update REPORTDETAIL set DELFLAG='1' where REPORTID=" + itemReportWriter.ReportId.ToString() + " and FIELDID=" + itemReportWriter.FieldId.ToString();


            if (itemReportWriter.DelFlag == "0")
            {
                Sql = "update REPORTDETAIL set DELFLAG='0' where REPORTID=" + itemReportWriter.ReportId.ToString();
            }
            isResultPassed = DbConn.ExecuteNonQuery(Sql, bWithTrans);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        /// <summary>
        /// Moves one field to a new FieldId in the given detail table, but only for rows whose
        /// USERID matches the item's UserId, which is sent as a parameter. For example, FieldId 3
        /// with updatedFieldId 5 renumbers those rows from 3 to 5. Other fields are not shifted, so
        /// if 5 is already in use, two fields share it.
        /// </summary>
        public bool UpdateReportDetailFieldId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, int updatedFieldId, string reportDetailTableName)
        {
            string Sql = "UPDATE " + reportDetailTableName + " set FIELDID=" + updatedFieldId.ToString() + " WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND FIELDID=" + itemReportWriter.FieldId.ToString() + " AND USERID=@UserId";

            Dictionary<string, object> sqlParamsDic = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "UserId", SqlText(itemReportWriter.UserId) }
            };

            bool isResultPassed = DbConn.ExecuteNonQuery(Sql, bWithTrans, sqlParamsDic);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        /// <summary>
        /// Counts date-ranged leave columns, meaning EMPLEAVE START_DATE or END_DATE, or LEAV_TRX
        /// DATE, with both DateFrom and DateTo filled in. It counts them once for this field and
        /// once across the whole report. Because COUNT(*) is never negative, the method returns
        /// true only when the report-wide count is zero. For example, a range set on any field of
        /// the report gives a report-wide count of 1, and the method returns false.
        /// </summary>
        public bool CheckDateFromToColumn(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            bool bCheckDateFromToColumn = false;

            // This is the count for this field alone. ReportId and FieldID are compared against
            // quoted text, so the database converts the values before comparing them.
            string sql = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldID='" + itemReportWriter.FieldId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
            bool bOkTable = DbConn.OpenTable(sql, bWithTrans, "ColumnCount");

            // This is the same condition without the FieldID filter, so it covers every row of the
            // report, this field included.
            string sql1 = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
            bool bOkTable1 = DbConn.OpenTable(sql1, bWithTrans, "ColumnCount1");

            if (!bOkTable)
                ErrMsg = DbConn.ErrMsg;

            if (!bOkTable1)
                ErrMsg = DbConn.ErrMsg;
            int iDateCount = 0;
            int iDateCount1 = 0;

            // COUNT(*) returns a single row, so the first cell holds the count, and int.Parse
            // turns its text form into a number.
            if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
                if (dr[0].ToString() == string.Empty)
                {
                    iDateCount = 0;
                }
                iDateCount = int.Parse(dr[0].ToString());
            }

            if (DbConn.dbDataSet.Tables["ColumnCount1"].Rows.Count > 0)
            {
                DataRow dr1 = DbConn.dbDataSet.Tables["ColumnCount1"].Rows[0];
                if (dr1[0].ToString() == string.Empty)
                {
                    iDateCount1 = 0;
                }
                iDateCount1 = int.Parse(dr1[0].ToString());
            }

            // Only the report-wide count decides the result. A count of 0 sends control to the
            // second branch, which sets the result to true.
            if (iDateCount1 > 0)
            {
                bCheckDateFromToColumn = false;
            }
            else if (iDateCount >= 0)
            {
                bCheckDateFromToColumn = true;
            }

            return bCheckDateFromToColumn;
        }

        /// <summary>
        /// Follows the same steps as CheckDateFromToColumn but looks only at EMPLEAVE. The field
        /// count matches START_DATE alone, while the report-wide count matches START_DATE or
        /// END_DATE. LEAV_TRX ranges do not affect the result. The method returns false once any
        /// EMPLEAVE start or end column in the report has both dates set.
        /// </summary>
        public bool CheckDateFromToLEAVTRX(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            bool bCheckDateFromToColumn = false;

            string sql = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldID='" + itemReportWriter.FieldId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) ) ";
            bool bOkTable = DbConn.OpenTable(sql, bWithTrans, "ColumnCount");

            string sql1 = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) ) ";
            bool bOkTable1 = DbConn.OpenTable(sql1, bWithTrans, "ColumnCount1");

            if (!bOkTable)
                ErrMsg = DbConn.ErrMsg;

            if (!bOkTable1)
                ErrMsg = DbConn.ErrMsg;
            int iDateCount = 0;
            int iDateCount1 = 0;

            if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
                if (dr[0].ToString() == string.Empty)
                {
                    iDateCount = 0;
                }
                iDateCount = int.Parse(dr[0].ToString());
            }

            if (DbConn.dbDataSet.Tables["ColumnCount1"].Rows.Count > 0)
            {
                DataRow dr1 = DbConn.dbDataSet.Tables["ColumnCount1"].Rows[0];
                if (dr1[0].ToString() == string.Empty)
                {
                    iDateCount1 = 0;
                }
                iDateCount1 = int.Parse(dr1[0].ToString());
            }

            if (iDateCount1 > 0)
            {
                bCheckDateFromToColumn = false;
            }
            else if (iDateCount >= 0)
            {
                bCheckDateFromToColumn = true;
            }

            return bCheckDateFromToColumn;
        }

    /// <summary>
    /// Returns the number of date-ranged leave columns for this one field, using the same condition
    /// as the field count in CheckDateFromToColumn. It returns 0 when the result has no rows or the
    /// cell is empty.
    /// </summary>
    public int CheckCurrColumnData(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sql = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldID='" + itemReportWriter.FieldId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
            bool bOkTable = DbConn.OpenTable(sql, bWithTrans, "ColumnCount");
            if (!bOkTable)
                ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
                if (dr[0].ToString() == string.Empty)
                {
                    return 0;
                }
                else
                {
                    return int.Parse(dr[0].ToString());
                }
            }else
                  return 0;
        }

        /// <summary>
        /// Returns the report-wide count of LEAV_TRX DATE columns that have both DateFrom and
        /// DateTo set, ignoring FieldID.
        /// </summary>
        public int CheckCurrColumnDataStartEnd(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sql = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) ";
            bool bOkTable = DbConn.OpenTable(sql, bWithTrans, "ColumnCount");
            if (!bOkTable)
                ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
                if (dr[0].ToString() == string.Empty)
                {
                    return 0;
                }
                else
                {
                    return int.Parse(dr[0].ToString());
                }
            }
            else
                return 0;
        }
        /// <summary>
        /// Returns the report-wide count of EMPLEAVE START_DATE or END_DATE columns that have both
        /// dates set, ignoring FieldID.
        /// </summary>
        public int CheckCurrColumnDataDate(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sql = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and (TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))  ";
            bool bOkTable = DbConn.OpenTable(sql, bWithTrans, "ColumnCount");
            if (!bOkTable)
                ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
                if (dr[0].ToString() == string.Empty)
                {
                    return 0;
                }
                else
                {
                    return int.Parse(dr[0].ToString());
                }
            }
            else
                return 0;
        }
        /// <summary>
        /// Returns the report-wide count of both kinds of date-ranged leave column. The two OR
        /// branches match different TableName values, so this count equals
        /// CheckCurrColumnDataStartEnd plus CheckCurrColumnDataDate. For example, 1 LEAV_TRX row
        /// and 2 EMPLEAVE rows give 3.
        /// </summary>
        public int CheckColumnData(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sql = "select Count(*) from ReportDetail where ReportId='" + itemReportWriter.ReportId.ToString() + "' and ((TableName = 'EMPLEAVE' and ColumnName in ('START_DATE', 'END_DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL)) OR (TableName = 'LEAV_TRX' and ColumnName in ('DATE') and(DateFrom IS NOT NULL and DateTo IS NOT NULL))) ";
            bool bOkTable = DbConn.OpenTable(sql, bWithTrans, "ColumnCount");
            if (!bOkTable)
                ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["ColumnCount"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ColumnCount"].Rows[0];
                if (dr[0].ToString() == string.Empty)
                {
                    return 0;
                }
                else
                {
                    return int.Parse(dr[0].ToString());
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Saves one column's layout and period settings. DateFrom/DateTo are written only when
        /// both are non-null: if both are empty they are cleared to NULL, if both are filled both are set.
        /// When either one is null, or only one is empty, the stored dates are left unchanged.
        /// </summary>
        public bool UpdateReportDetailTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            bool isResultPassed;
            Dictionary<string, object> sqlParamsDic;
            string sqlSecondPart = string.Empty;
            string sqlMain;

            // These twelve settings are written on every call. SqlText turns a null property into
            // an empty string rather than NULL. Parameter keys are built from DbConn.ParamSyntax
            // plus the name, while the SQL text refers to them as @Name.
            sqlMain = "UPDATE REPORTDETAIL set COLUMNNAME=@ColumnName,COLUMNDESCR=@ColumnDescr,HEADER=@Header,CODEFLAG=@CodeFlag,WIDTH=@Width, UserSQL=@UserSQL, UserSQL2=@UserSQL2, Cycle=@Cycle,PeriodFrom=@PeriodFrom,PeriodTo=@PeriodTo,ALLOWAMT_TYPE=@AllowAmtType,DisplayHeader=@DisplayHeader";

            sqlParamsDic = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "ColumnName", SqlText(itemReportWriter.ColumnName) },
                { DbConn.ParamSyntax + "ColumnDescr", SqlText(itemReportWriter.ColumnDescr) },
                { DbConn.ParamSyntax + "Header", SqlText(itemReportWriter.Header) },
                { DbConn.ParamSyntax + "CodeFlag", SqlText(itemReportWriter.CodeFlag) },
                { DbConn.ParamSyntax + "Width", itemReportWriter.Width },
                { DbConn.ParamSyntax + "UserSQL", SqlText(itemReportWriter.UserDefineField) },
                { DbConn.ParamSyntax + "UserSQL2", SqlText(itemReportWriter.UserDefineField2) },
                { DbConn.ParamSyntax + "Cycle", SqlText(itemReportWriter.Cycle) },
                { DbConn.ParamSyntax + "PeriodFrom", SqlText(itemReportWriter.PeriodFrom) },
                { DbConn.ParamSyntax + "PeriodTo", SqlText(itemReportWriter.PeriodTo) },
                { DbConn.ParamSyntax + "AllowAmtType", SqlText(itemReportWriter.AllowAmtType) },
                { DbConn.ParamSyntax + "DisplayHeader", SqlText(itemReportWriter.DisplayHeader) }
            };


            // For example, a filled DateFrom with an empty DateTo matches neither inner branch.
            // sqlSecondPart then stays empty and the stored dates keep their old values.
            if (itemReportWriter.DateFrom != null && itemReportWriter.DateTo != null)
            {
                if (itemReportWriter.DateFrom == string.Empty && itemReportWriter.DateTo == string.Empty)
                {
                    sqlSecondPart = ",DateFrom=NULL,DateTo=NULL";
                }
                else if (itemReportWriter.DateFrom != string.Empty && itemReportWriter.DateTo != string.Empty)
                {
                    sqlSecondPart = ",DateFrom=@DateFrom,DateTo=@DateTo";
                }
            }
            // The WHERE clause is added after the optional date part so that any date assignments
            // stay inside the SET list.
            sqlMain += sqlSecondPart + " where FIELDID=" + itemReportWriter.FieldId.ToString() + " and REPORTID=" + itemReportWriter.ReportId.ToString();

            // This is the same condition as the branch that writes @DateFrom and @DateTo. The two
            // date parameters are added exactly when the SQL refers to them.
            if (itemReportWriter.DateFrom != null && itemReportWriter.DateTo != null && itemReportWriter.DateFrom != string.Empty && itemReportWriter.DateTo != string.Empty)
            {
                // Convert.ToDateTime parses the text using the current culture and throws on text
                // it cannot read, which happens before any update is sent. The date then goes to
                // the database as month-day-year text.
                sqlParamsDic.Add(DbConn.ParamSyntax + "DateFrom", Convert.ToDateTime(itemReportWriter.DateFrom).ToString("MM-dd-yyyy"));
                sqlParamsDic.Add(DbConn.ParamSyntax + "DateTo", Convert.ToDateTime(itemReportWriter.DateTo).ToString("MM-dd-yyyy"));
            }

            isResultPassed = DbConn.ExecuteNonQuery(sqlMain, bWithTrans, sqlParamsDic);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        /// <summary>
        /// Stores the filter condition of one field: its brackets, operator, value, code flag,
        /// cycle, period range and relation type. All nine values are overwritten on every call,
        /// and a null property is stored as an empty string.
        /// </summary>
        public bool UpdateReportDetailByQueryFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string Sql = "update REPORTDETAIL set LeftFlag=@LeftFlag,OperateFlag=@OperateFlag,FieldValue=@FieldValue,RightFlag=@RightFlag,CodeFlag=@CodeFlag,Cycle=@Cycle,PeriodFrom=@PeriodFrom,PeriodTo=@PeriodTo,RelType=@RelType  where FIELDID=" + itemReportWriter.FieldId.ToString() + " and REPORTID=" + itemReportWriter.ReportId.ToString();             

            Dictionary<string, object> sqlParamsDic = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "LeftFlag", SqlText(itemReportWriter.LeftFlag) },
                { DbConn.ParamSyntax + "OperateFlag", SqlText(itemReportWriter.OperateFlag) },
                { DbConn.ParamSyntax + "FieldValue", SqlText(itemReportWriter.FieldValue) },
                { DbConn.ParamSyntax + "RightFlag", SqlText(itemReportWriter.RightFlag) },
                { DbConn.ParamSyntax + "CodeFlag", SqlText(itemReportWriter.CodeFlag) },
                { DbConn.ParamSyntax + "Cycle", SqlText(itemReportWriter.Cycle) },
                { DbConn.ParamSyntax + "PeriodFrom", SqlText(itemReportWriter.PeriodFrom) },
                { DbConn.ParamSyntax + "PeriodTo", SqlText(itemReportWriter.PeriodTo) },
                { DbConn.ParamSyntax + "RelType", SqlText(itemReportWriter.RelType) }
            };

            bool isResultPassed = DbConn.ExecuteNonQuery(Sql, bWithTrans, sqlParamsDic);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        /// <summary>
        /// Lists the reports of one type. For XQUERY, it returns every XQUERY report of that type
        /// with REPORTID &gt;= 0, whoever owns it. Otherwise, it returns reports of that type that
        /// are not XQUERY, sorted by name.
        /// </summary>
        public bool OpenReportMainTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string Sql;

            if (itemReportWriter.Selection == "XQUERY")
                Sql = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE IN('" + SqlLiteral(itemReportWriter.ReportType) + "') AND SELECTION='" + SqlLiteral(itemReportWriter.Selection) + "' AND REPORTID >= 0 ORDER BY REPORTNAME ";
            else
            {
                Sql = string.Empty;
                Sql = "SELECT * FROM REPORTMAIN WHERE REPORTTYPE IN('" + SqlLiteral(itemReportWriter.ReportType) + "') ";
                // A session user of "SUPPORT" sees every report of the type. Any other user sees
                // only reports owned by the item's UserId or marked ISSHARED='1'.
                if (EPayrollSession.sUserId != "SUPPORT")
                {
                    Sql = Sql + "AND (USERID='" + SqlLiteral(itemReportWriter.UserId) + "' OR ISSHARED='1') ";
                }
                Sql = Sql + "AND SELECTION<>'XQUERY' ORDER BY ReportName ";
            }

            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        public bool OpenReportListTableForPrint(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string Sql;

            if (itemReportWriter.Selection == "XQUERY")
                Sql = "select * from REPORTMAIN where REPORTTYPE in('" + SqlLiteral(itemReportWriter.ReportType) + "') and SELECTION='" + SqlLiteral(itemReportWriter.Selection) + "' and REPORTID >= 0 order by ReportName;";
            else
                Sql = string.Empty;

            // Builds the statement that is actually run. The ReportType value is escaped and
            // placed inside IN('...') as a single value.
            Sql = "select * from REPORTMAIN where (REPORTTYPE in('" + SqlLiteral(itemReportWriter.ReportType) + "') ";
            if (EPayrollSession.sUserId != "SUPPORT")
            {
                 // AND binds tighter than OR, so inside the parentheses the condition reads as
                 // (type matches AND owned by UserId) OR (type is T or F AND IsShared='1'). For
                 // example, a non-SUPPORT user sees their own reports of the type plus shared
                 // reports of type T or F.
                 Sql = Sql + " and USERID = '" + SqlLiteral(itemReportWriter.UserId) + "'  or REPORTTYPE in('T','F') and IsShared='1' ";
            }

            // The closing parenthesis makes the XQUERY exclusion apply to both alternatives above.
            // Results are sorted by REPORTID.
            Sql += " ) and SELECTION<>'XQUERY' order by REPORTID;";

            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        /// <summary>
        /// Loads one report's REPORTMAIN row. With Selection XQUERY, the query also checks
        /// SELECTION, so a report that is not XQUERY returns no rows.
        /// </summary>
        public bool OpenReportMainByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string Sql;

            if (itemReportWriter.Selection == "XQUERY")
                Sql = "select * from REPORTMAIN where REPORTID=" + itemReportWriter.ReportId.ToString() + " and SELECTION='" + SqlLiteral(itemReportWriter.Selection) + "';";
            else
                Sql = "select * from REPORTMAIN where REPORTID = '" + itemReportWriter.ReportId.ToString() + "';";


            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        /// <summary>
        /// Lists shared reports of a type, sorted by REPORTID. The XQUERY case returns only XQUERY
        /// reports, while any other Selection applies no SELECTION filter, so XQUERY reports can
        /// appear as well.
        /// </summary>
        public bool OpenSharedReportTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string Sql;

            if (itemReportWriter.Selection == "XQUERY")
                Sql = "select * from REPORTMAIN WHERE SELECTION='" + SqlLiteral(itemReportWriter.Selection) + "' and ISSHARED=1 and REPORTTYPE in('" + SqlLiteral(itemReportWriter.ReportType) + "') order by REPORTID";
            else
                Sql = "select * from REPORTMAIN WHERE ISSHARED=1 and REPORTTYPE in('" + SqlLiteral(itemReportWriter.ReportType) + "') order by REPORTID";

            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }

        /// <summary>
        /// Joins REPORTMAIN and REPORTDETAIL to give the live fields of one report, sorted by
        /// FIELDID, including the date and period columns. The same query is loaded under two table
        /// names.
        /// </summary>
        public bool OpenReportDetailTempTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string sDataTableNullCheck)
        {
            string Sql;

            if (itemReportWriter.Selection == "XQUERY")
                 Sql = "select b.ID, a.ReportId,b.FieldId,b.TableName,b.ColumnName,b.ColumnDescr,b.Header,b.Width,b.UserSQL,b.UserSQL2,b.CodeFlag,ColumnMFlag,Cycle,PeriodFrom,PeriodTo,ReportType,FieldType,b.ALLOWAMT_TYPE,b.DateFrom,b.DateTo,b.DisplayHeader from ReportMain a,ReportDetail b where a.ReportId=b.ReportId  and a.REPORTID=" + itemReportWriter.ReportId.ToString() + " and a.SELECTION='" + SqlLiteral(itemReportWriter.Selection) + "' and b.DELFLAG='0' order by FIELDID";
            else
                 Sql = "select b.ID, a.ReportId,b.FieldId,b.TableName,b.ColumnName,b.ColumnDescr,b.Header,b.Width,b.UserSQL,b.UserSQL2,b.CodeFlag,ColumnMFlag,Cycle,PERIODFROM,PERIODTO,ReportType,FieldType,b.ALLOWAMT_TYPE,b.DateFrom,b.DateTo,b.DisplayHeader from ReportMain a,ReportDetail b where a.ReportId=b.ReportId  and a.REPORTID=" + itemReportWriter.ReportId.ToString() + " and b.DELFLAG='0' order by FIELDID";

            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTableNullCheck);
            // The returned result and ErrMsg reflect only this second load, into sDataTable.
            isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);

            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;

            return isResultPassed;
        }


        /// <summary>
        /// Builds a list of pay codes with their transaction types in TempGetTranstype. The list
        /// combines the distinct ALLOWNCE codes for the year, tagged 'ALLOW', with the distinct
        /// WAGES pay codes from the latest P_HTRX period that is not after Period. ErrMsg is not
        /// set here, and the caller reads only the returned flag.
        /// </summary>
        public bool GetTranstype(ref DbConnect DbConn, ReportWriterProfileItem itemReportWriter)
        {
            string periodNew = itemReportWriter.Period;
            // The year is taken from the first four characters of Period. A null Period, one
            // shorter than four characters, or one whose first four characters are not digits
            // throws here.
            int calendarYear = int.Parse(periodNew.Substring(0, 4));
            // The period is matched with a text comparison (<= and ORDER BY ... DESC), and TOP 1
            // picks the nearest stored period at or before Period.
            string sql = "SELECT DISTINCT(ALLOW_CODE) PAYCODE, 'ALLOW' TRANSTYPE FROM ALLOWNCE WHERE YEAR = " + calendarYear + " UNION SELECT DISTINCT(PAYCODE), TRANSTYPE FROM P_HTRX WHERE TRANSTYPE = 'WAGES' AND PERIOD = (SELECT TOP 1 PERIOD FROM P_HTRX WHERE PERIOD <= '" + SqlLiteral(periodNew.Trim()) + "' ORDER BY PERIOD DESC) ORDER BY TRANSTYPE";
            return DbConn.OpenTable(sql, false, "TempGetTranstype");
        }

        /// <summary>
        /// Returns one row with the lowest PeriodFrom and the highest PeriodTo among the report's
        /// live fields that read from P_HTRX. Because the aggregate has no GROUP BY, a report with
        /// no such fields still gets one row, holding NULLs.
        /// </summary>
        public bool GetReportDetailPeriodFromTo(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable)
        {
            string Sql = "SELECT MIN(PeriodFrom) periodFrom,max(PeriodTo)periodTo \r\n" +
                "from ReportMain a,ReportDetail b \r\n" +
                "where a.ReportId=b.ReportId and b.TableName='P_HTRX' and a.REPORTID=" + itemReportWriter.ReportId.ToString() + " and b.DELFLAG='0' ";

            bool isResultPassed = DbConn.OpenTable(Sql, false, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;
            return isResultPassed;

        }
        /// <summary>
        /// Lists the fields whose UserSQL is filled in, matched on ReportId as escaped text. The
        /// query does not filter on DelFlag.
        /// </summary>
        public bool SelectUserDefineField(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string ReportId)
        {
            string Sql = "select TableName,ColumnName,UserSQL from ReportDetail where ReportId='" + SqlLiteral(ReportId) + "' and UserSQL IS NOT NULL AND UserSQL<>''";

            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;
            return isResultPassed;
        }

        /// <summary>
        /// Lists the fields that have both DateFrom and DateTo filled in (neither NULL nor empty
        /// text), with no DelFlag filter.
        /// </summary>
        public bool SelectDateFromAndDateTo(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string ReportId)
        {
            string Sql = "select TableName,ColumnName,DateFrom,DateTo from ReportDetail where ReportId='" + SqlLiteral(ReportId) + "' and DateFrom IS NOT NULL AND DateTo IS NOT NULL AND DateFrom <>'' AND DateTo <>''";
            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;
            return isResultPassed;

        }


        /// <summary>
        /// Lists the fields that have both PeriodFrom and PeriodTo filled in (neither NULL nor
        /// empty), with no DelFlag filter.
        /// </summary>
        public bool SelectPeriodFromTo(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sDataTable, string ReportId)
        {
            string Sql = "select TableName,ColumnName,PeriodFrom,PeriodTo from ReportDetail where ReportId='" + SqlLiteral(ReportId) + "' AND PeriodFrom IS NOT NULL AND PeriodFrom <> '' AND PeriodTo Is NOT NULL AND PeriodTo <> '' ";

            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;
            return isResultPassed;

        }

        /// <summary>
        /// Checks the database schema rather than report data. For each of REPORTDETAIL and
        /// REPORTDTL, it counts how many of the DateFrom and DateTo columns exist as non-identity
        /// columns, giving 0 to 2 per table. It returns true when either table has at least one.
        /// For example, counts of 2 and 0 return true, and counts of 0 and 0 return false.
        /// </summary>
        public bool CheckDateFromToColumn(ref DbConnect DbConn, bool bWithTrans)
        {
            string sql = "SELECT Count(distinct UPPER(COLUMN_NAME)) \r\n" +
                         "FROM INFORMATION_SCHEMA.COLUMNS \r\n" +
                         "WHERE TABLE_NAME = 'REPORTDETAIL' AND COLUMN_NAME IN('DateFrom', 'DateTo')\r\n" +
                         "AND columnproperty(object_id(TABLE_SCHEMA + '.' + TABLE_NAME), COLUMN_NAME, 'IsIdentity') <> 1 \r\n";

            string sql1 = "SELECT Count(distinct UPPER(COLUMN_NAME)) \r\n" +
                          "FROM INFORMATION_SCHEMA.COLUMNS \r\n" +
                          "WHERE TABLE_NAME = 'REPORTDTL' AND COLUMN_NAME IN('DateFrom', 'DateTo')\r\n" +
                          "AND columnproperty(object_id(TABLE_SCHEMA + '.' + TABLE_NAME), COLUMN_NAME, 'IsIdentity') <> 1 \r\n";
            int iDbConnection1 = 0;
            int iDbConnection2 = 0;
            // The counts come back through the ref integers. The Boolean results of the two
            // ExecuteScalar calls play no part in the return value.
            bool bDateFrom = DbConn.ExecuteScalar(sql, bWithTrans, ref iDbConnection1);
            bDateFrom = DbConn.ExecuteScalar(sql1, bWithTrans, ref iDbConnection2);

            if (iDbConnection1 == 0 && iDbConnection2 == 0)
                return false;
            else
                return true;

        }

        /// <summary>
        /// Saves the report's four group-by choices, four sort-by choices and the rdo setting on
        /// the ReportMain row for ReportId. Every value, ReportId included, is sent as a parameter.
        /// </summary>
        public bool SaveFilterSetting(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string ReportId)
        {
            #region 
            string Sql = "Update ReportMain SET " +
                         "FirstGroupBy=@FirstGroupBy," +
                         "SecondGroupBy =@SecondGroupBy," +
                         "ThirdGroupBy  =@ThirdGroupBy," +
                         "ForthGroupBy  =@ForthGroupBy," +
                         "FirstSortBy   =@FirstSortBy," +
                         "SecondSortBy  =@SecondSortBy," +
                         "ThirdSortBy   =@ThirdSortBy," +
                         "ForthSortBy   =@ForthSortBy," +
                         "rdo           =@Rdo " +
                "Where ReportId=@ReportId";
            #endregion

            Dictionary<string, object> sqlParamsDic = new Dictionary<string, object>()
            {
                { DbConn.ParamSyntax + "FirstGroupBy", itemReportWriter.GroupbyOne.ToString() },
                { DbConn.ParamSyntax + "SecondGroupBy", itemReportWriter.GroupbyTwo.ToString() },
                { DbConn.ParamSyntax + "ThirdGroupBy", itemReportWriter.GroupbyThree.ToString() },
                { DbConn.ParamSyntax + "ForthGroupBy", itemReportWriter.GroupbyFour.ToString() },
                { DbConn.ParamSyntax + "FirstSortBy", itemReportWriter.SortbyOne.ToString() },
                { DbConn.ParamSyntax + "SecondSortBy", itemReportWriter.SortbyTwo.ToString() },
                { DbConn.ParamSyntax + "ThirdSortBy", itemReportWriter.SortbyThree.ToString() },
                { DbConn.ParamSyntax + "ForthSortBy", itemReportWriter.SortbyFour.ToString() },
                { DbConn.ParamSyntax + "Rdo", SqlText(itemReportWriter.Rdo) },
                { DbConn.ParamSyntax + "ReportId", SqlText(ReportId) }
            };

            bool isResultPassed = DbConn.ExecuteNonQuery(Sql, bWithTrans, sqlParamsDic);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;
            return isResultPassed;
        }

        /// <summary>
        /// Reads back the same nine columns that SaveFilterSetting writes, for the report matched
        /// on ReportId as escaped text.
        /// </summary>
        public bool SelectFilterSetting(ref DbConnect DbConn, bool bWithTrans, string sDataTable, string ReportId)
        {
            string Sql;

            Sql = "Select FirstGroupBy,SecondGroupBy,ThirdGroupBy,ForthGroupBy,FirstSortBy,SecondSortBy,ThirdSortBy,ForthSortBy,rdo FROM ReportMain Where ReportId='" + SqlLiteral(ReportId) + "'";

            bool isResultPassed = DbConn.OpenTable(Sql, bWithTrans, sDataTable);
            if (!isResultPassed)
                ErrMsg = DbConn.ErrMsg;


            return isResultPassed;
        }

        /// <summary>
        /// Used for parameter values. null becomes an empty string, and any other value becomes its
        /// ToString() text.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Makes text fit inside a single-quoted SQL literal by doubling each quote, so "it's"
        /// becomes "it''s". null becomes an empty string first, through SqlText.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return SqlText(value).Replace("'", "''");
        }
    }

}
