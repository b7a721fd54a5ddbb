/*
 * Builds in-memory group-summary tables for a report and provides row-level helpers for an
 * employee-keyed scratch DataTable. The two grouping methods read the "ColumnTable" schema already
 * loaded into DbConn.dbDataSet, pick out the numeric columns of the detail table they receive, and
 * write one row per distinct group key into two new tables added to that same DataSet, with each
 * numeric column totalled into a matching "_SUM" column. The other members find, insert or update
 * rows by EMPCODE, reload a DataSet table from SQL, and copy report field rows between
 * REPORTDETAIL and REPORTDTL. On failure, OpenTable, ImportToRptDtlTable and
 * GetReportMainIdByFilter record the error text in the class's ErrMsg member.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Groups the rows of dt by GB1, GB2 and GB3 and sums its numeric columns into two new
        /// tables named sTableLevel2 and sTableLevel1, both added to DbConn.dbDataSet. dt must have
        /// GB1..GB3 and GRPBY1DESCR..GRPBY3DESCR columns, and "ColumnTable" must already be in the
        /// DataSet. The two table names must differ from each other and from every existing table
        /// in the DataSet, or Tables.Add throws. Both tables are filled by identical loops, so they
        /// end with the same rows and sums.
        /// </summary>
        public bool OpenTranSumTableByGroup13(ref DbConnect DbConn, bool bWithTrans, string sTableLevel2, string sTableLevel1, string sGroupby1, string sGroupby2, string sGroupby3, DataTable dt)
        {
            // Reads the SIsWageHIde flag from the session token, or an empty string when the token
            // or the flag is missing. HttpContext.Current must be non-null, so this only works
            // inside a web request that has session state.
            string sSPayConvert = (System.Web.HttpContext.Current.Session["EPayrollToken"] as Lorrerex.eSolution.ePayroll.EPayrollToken) != null && !string.IsNullOrEmpty((System.Web.HttpContext.Current.Session["EPayrollToken"] as Lorrerex.eSolution.ePayroll.EPayrollToken).SIsWageHIde) ? (System.Web.HttpContext.Current.Session["EPayrollToken"] as Lorrerex.eSolution.ePayroll.EPayrollToken).SIsWageHIde : "";
            // The output tables start with only the three key/description column pairs; a decimal
            // "_SUM" column is added later for each numeric column found in dt.
            DataTable dtTranTableLv2 = new DataTable();
            dtTranTableLv2.TableName = sTableLevel2;
            dtTranTableLv2.Columns.Add("GB1", typeof(String));
            dtTranTableLv2.Columns.Add("GRPBY1DESCR", typeof(String));
            dtTranTableLv2.Columns.Add("GB2", typeof(String));
            dtTranTableLv2.Columns.Add("GRPBY2DESCR", typeof(String));
            dtTranTableLv2.Columns.Add("GB3", typeof(String));
            dtTranTableLv2.Columns.Add("GRPBY3DESCR", typeof(String));
            // The table is registered in the shared DataSet before any rows are added, so callers
            // find it by name even when dt is empty.
            DbConn.dbDataSet.Tables.Add(dtTranTableLv2);


            DataTable dtTranTableLv1 = new DataTable();
            dtTranTableLv1.TableName = sTableLevel1;
            dtTranTableLv1.Columns.Add("GB1", typeof(String));
            dtTranTableLv1.Columns.Add("GRPBY1DESCR", typeof(String));
            dtTranTableLv1.Columns.Add("GB2", typeof(String));
            dtTranTableLv1.Columns.Add("GRPBY2DESCR", typeof(String));
            dtTranTableLv1.Columns.Add("GB3", typeof(String));
            dtTranTableLv1.Columns.Add("GRPBY3DESCR", typeof(String));
            DbConn.dbDataSet.Tables.Add(dtTranTableLv1);

            ArrayList sColumnList = new ArrayList();
            ArrayList sColumnList2 = new ArrayList();
            DataRow[] columnRow = null;

            // Works on a copy so the normalised names do not alter the shared ColumnTable.
            DataTable dtColumnInfo = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
            for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
            {
                // Normalises each schema name so it matches a DataTable column name: trim, spaces
                // to underscores, brackets removed. For example "[Basic Pay]" becomes "Basic_Pay".
                dtColumnInfo.Rows[i]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
            }
            // With an empty dt the two tables stay empty apart from their key columns, and the
            // method still returns true.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Looks up the schema entry for each column of dt; columns with no entry, such
                    // as the GB and description columns, are left out of the sums.
                    columnRow = dtColumnInfo.Select("ColumnName='" + dt.Columns[i].ColumnName + "' OR ColumnName='[" + dt.Columns[i].ColumnName + "]'");
                    // Only the first matching schema row decides the column's type.
                    if (columnRow.Length != 0)
                    {
                        // The type test is a case-insensitive substring match, so for example
                        // "float(53)" or "decimal(18,2)" both qualify.
                        if (columnRow[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY"))
                        {
                            // The default of 0 means a group row created while another column is
                            // being processed starts every other sum at zero rather than null.
                            dtTranTableLv2.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtTranTableLv2.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            // sColumnList drives the level-2 pass and sColumnList2 the level-1
                            // pass; they always receive the same names in the same order.
                            sColumnList.Add(dt.Columns[i].ColumnName);

                            dtTranTableLv1.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtTranTableLv1.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            sColumnList2.Add(dt.Columns[i].ColumnName);
                        }
                    }
                }
                // Outer loop per numeric column, inner loop per source row. The first column's
                // pass creates all group rows; later passes find those rows and only add to their
                // own "_SUM" column.
                foreach (string str in sColumnList)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        string sCode = str.ToString();
                        decimal dCon = 0;
                        // Single quotes are doubled so a key such as O'Neil becomes 'O''Neil'
                        // inside the filter expression.
                        DataRow[] foundRows = dtTranTableLv2.Select("GB1='" + dt.Rows[j]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[j]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[j]["GB3"].ToString().Replace("'", "''") + "'");
                        // No row yet for this GB1/GB2/GB3 combination: a new group row is created
                        // from this source row's keys and descriptions.
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv2 = dtTranTableLv2.NewRow();
                            drTranLv2["GB1"] = dt.Rows[j]["GB1"].ToString();
                            drTranLv2["GRPBY1DESCR"] = dt.Rows[j]["GRPBY1DESCR"].ToString();
                            drTranLv2["GB2"] = dt.Rows[j]["GB2"].ToString();
                            drTranLv2["GRPBY2DESCR"] = dt.Rows[j]["GRPBY2DESCR"].ToString();
                            drTranLv2["GB3"] = dt.Rows[j]["GB3"].ToString();
                            drTranLv2["GRPBY3DESCR"] = dt.Rows[j]["GRPBY3DESCR"].ToString();
                            // A cell holding only the asterisk text is not a number: the new
                            // group's sum for this column is set to null instead of being parsed.
                            if (dt.Rows[j][sCode].ToString().Trim() == "**********")
                            {
                                drTranLv2[sCode + "_SUM"] = System.DBNull.Value;
                                dtTranTableLv2.Rows.Add(drTranLv2);
                            }
                            else
                            {

                                // An empty or null cell counts as zero (DBNull converts to "").
                                // Any other text goes through decimal.Parse with the current
                                // culture and throws FormatException if it is not a number.
                                dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                drTranLv2[sCode + "_SUM"] = dCon;
                                dtTranTableLv2.Rows.Add(drTranLv2);
                            }
                        }
                        else
                        {
                            // When the flag is "Y", a group's sum is nulled as soon as a second
                            // row reaches it. A single-row group keeps the value stored when it
                            // was created.
                            if (sSPayConvert == "Y")
                                foundRows[0][sCode + "_SUM"] = System.DBNull.Value;
                            else
                            {
                                // Masked cells are skipped, leaving the running total unchanged.
                                if (dt.Rows[j][sCode].ToString().Trim() != "**********")
                                {
                                    dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                    // Adds this row's value to the running total, treating a null
                                    // total as zero. Trace: a group whose rows hold masked, 50 and
                                    // "" first stores null, then 0 + 50 = 50, then 50 + 0 = 50.
                                    foundRows[0][sCode + "_SUM"] = dCon + (foundRows[0][sCode + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRows[0][sCode + "_SUM"].ToString()));
                                }
                            }
                        }
                    }
                }

                // Repeats the level-2 aggregation for the level-1 table with the same keys and
                // rules, so both tables end with the same rows and totals.
                foreach (string s in sColumnList2)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        string sCode = s.ToString();
                        decimal dCon = 0;
                        // Same three-key lookup as the level-2 pass, run against the level-1
                        // table.
                        DataRow[] foundRows = dtTranTableLv1.Select("GB1='" + dt.Rows[j]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[j]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[j]["GB3"].ToString().Replace("'", "''") + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv1 = dtTranTableLv1.NewRow();
                            drTranLv1["GB1"] = dt.Rows[j]["GB1"].ToString();
                            drTranLv1["GRPBY1DESCR"] = dt.Rows[j]["GRPBY1DESCR"].ToString();
                            drTranLv1["GB2"] = dt.Rows[j]["GB2"].ToString();
                            drTranLv1["GRPBY2DESCR"] = dt.Rows[j]["GRPBY2DESCR"].ToString();
                            drTranLv1["GB3"] = dt.Rows[j]["GB3"].ToString();
                            drTranLv1["GRPBY3DESCR"] = dt.Rows[j]["GRPBY3DESCR"].ToString();
                            if (dt.Rows[j][sCode].ToString().Trim() == "**********")
                            {
                                drTranLv1[sCode + "_SUM"] = System.DBNull.Value;
                                dtTranTableLv1.Rows.Add(drTranLv1);
                            }
                            else
                            {

                                dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                drTranLv1[sCode + "_SUM"] = dCon;
                                dtTranTableLv1.Rows.Add(drTranLv1);
                            }
                        }
                        else
                        {
                            if (sSPayConvert == "Y")
                                foundRows[0][sCode + "_SUM"] = System.DBNull.Value;
                            else
                            {
                                if (dt.Rows[j][sCode].ToString().Trim() != "**********")
                                {
                                    dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                    foundRows[0][sCode + "_SUM"] = dCon + (foundRows[0][sCode + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRows[0][sCode + "_SUM"].ToString()));
                                }
                            }
                        }
                    }
                }

                // When dt has no numeric columns, the loops above add nothing. This block fills
                // both tables with one key-only row per distinct GB1/GB2/GB3 combination.
                if (sColumnList.Count <= 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The lookup before each insert keeps repeated key combinations down to
                        // one row.
                        DataRow[] foundRows = dtTranTableLv2.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv2 = dtTranTableLv2.NewRow();
                            drTranLv2["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drTranLv2["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drTranLv2["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drTranLv2["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drTranLv2["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drTranLv2["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            dtTranTableLv2.Rows.Add(drTranLv2);
                        }
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] foundRows = dtTranTableLv1.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv1 = dtTranTableLv1.NewRow();
                            drTranLv1["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drTranLv1["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drTranLv1["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drTranLv1["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drTranLv1["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drTranLv1["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            dtTranTableLv1.Rows.Add(drTranLv1);
                        }
                    }
                }
            }
            // Always returns true; bad data surfaces as an exception from Parse or Select rather
            // than as false.
            return true;
        }

        /// <summary>
        /// Same grouping and summing as OpenTranSumTableByGroup13, but keyed on four columns. dt
        /// must also carry GB4 and GRPBY4DESCR, and the level tables get that extra column pair.
        /// </summary>
        public bool OpenTranSumTableByGroup14(ref DbConnect DbConn, bool bWithTrans, string sTableLevel2, string sTableLevel1, string sGroupby1, string sGroupby2, string sGroupby3, string sGroupby4, DataTable dt)
        {
            // Same session flag read as the three-key version; it needs a current HTTP request
            // with a session.
            string sSPayConvert = (System.Web.HttpContext.Current.Session["EPayrollToken"] as Lorrerex.eSolution.ePayroll.EPayrollToken) != null && !string.IsNullOrEmpty((System.Web.HttpContext.Current.Session["EPayrollToken"] as Lorrerex.eSolution.ePayroll.EPayrollToken).SIsWageHIde) ? (System.Web.HttpContext.Current.Session["EPayrollToken"] as Lorrerex.eSolution.ePayroll.EPayrollToken).SIsWageHIde : "";
            DataTable dtTranTableLv2 = new DataTable();
            dtTranTableLv2.TableName = sTableLevel2;
            dtTranTableLv2.Columns.Add("GB1", typeof(String));
            dtTranTableLv2.Columns.Add("GRPBY1DESCR", typeof(String));
            dtTranTableLv2.Columns.Add("GB2", typeof(String));
            dtTranTableLv2.Columns.Add("GRPBY2DESCR", typeof(String));
            dtTranTableLv2.Columns.Add("GB3", typeof(String));
            dtTranTableLv2.Columns.Add("GRPBY3DESCR", typeof(String));
            // The fourth key pair is part of the group identity, so rows that differ only in GB4
            // become separate group rows.
            dtTranTableLv2.Columns.Add("GB4", typeof(String));
            dtTranTableLv2.Columns.Add("GRPBY4DESCR", typeof(String));
            DbConn.dbDataSet.Tables.Add(dtTranTableLv2);


            DataTable dtTranTableLv1 = new DataTable();
            dtTranTableLv1.TableName = sTableLevel1;
            dtTranTableLv1.Columns.Add("GB1", typeof(String));
            dtTranTableLv1.Columns.Add("GRPBY1DESCR", typeof(String));
            dtTranTableLv1.Columns.Add("GB2", typeof(String));
            dtTranTableLv1.Columns.Add("GRPBY2DESCR", typeof(String));
            dtTranTableLv1.Columns.Add("GB3", typeof(String));
            dtTranTableLv1.Columns.Add("GRPBY3DESCR", typeof(String));
            dtTranTableLv1.Columns.Add("GB4", typeof(String));
            dtTranTableLv1.Columns.Add("GRPBY4DESCR", typeof(String));
            DbConn.dbDataSet.Tables.Add(dtTranTableLv1);

            ArrayList sColumnList = new ArrayList();
            ArrayList sColumnList2 = new ArrayList();
            DataRow[] columnRow = null;

            // Schema names are normalised on a copy exactly as in the three-key version.
            DataTable dtColumnInfo = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
            for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
            {
                dtColumnInfo.Rows[i]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
            }
            // An empty dt still leaves both four-key tables registered in the DataSet, with no
            // rows.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    columnRow = dtColumnInfo.Select("ColumnName='" + dt.Columns[i].ColumnName + "' OR ColumnName='[" + dt.Columns[i].ColumnName + "]'");
                    if (columnRow.Length != 0)
                    {
                        // Same substring type test; a matching column gets a decimal "_SUM" column
                        // defaulting to 0 in both tables.
                        if (columnRow[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL") ||
                           columnRow[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY"))
                        {
                            dtTranTableLv2.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtTranTableLv2.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            sColumnList.Add(dt.Columns[i].ColumnName);

                            dtTranTableLv1.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtTranTableLv1.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            sColumnList2.Add(dt.Columns[i].ColumnName);
                        }
                    }
                }
                foreach (string str in sColumnList)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        string sCode = str.ToString();
                        decimal dCon = 0;
                        // The filter adds GB4, so a group is identified by all four escaped keys.
                        DataRow[] foundRows = dtTranTableLv2.Select("GB1='" + dt.Rows[j]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[j]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[j]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[j]["GB4"].ToString().Replace("'", "''") + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv2 = dtTranTableLv2.NewRow();
                            drTranLv2["GB1"] = dt.Rows[j]["GB1"].ToString();
                            drTranLv2["GRPBY1DESCR"] = dt.Rows[j]["GRPBY1DESCR"].ToString();
                            drTranLv2["GB2"] = dt.Rows[j]["GB2"].ToString();
                            drTranLv2["GRPBY2DESCR"] = dt.Rows[j]["GRPBY2DESCR"].ToString();
                            drTranLv2["GB3"] = dt.Rows[j]["GB3"].ToString();
                            drTranLv2["GRPBY3DESCR"] = dt.Rows[j]["GRPBY3DESCR"].ToString();
                            drTranLv2["GB4"] = dt.Rows[j]["GB4"].ToString();
                            drTranLv2["GRPBY4DESCR"] = dt.Rows[j]["GRPBY4DESCR"].ToString();
                            // Masked text stores a null sum on a new group row, as in the
                            // three-key pass.
                            if (dt.Rows[j][sCode].ToString().Trim() == "**********")
                            {
                                drTranLv2[sCode + "_SUM"] = System.DBNull.Value;
                                dtTranTableLv2.Rows.Add(drTranLv2);
                            }
                            else
                            {

                                // Empty or null cells are zero; any other value must parse as a
                                // decimal.
                                dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                drTranLv2[sCode + "_SUM"] = dCon;
                                dtTranTableLv2.Rows.Add(drTranLv2);
                            }
                        }
                        else
                        {
                            // With the flag set to "Y", a second row in a group nulls that group's
                            // sum for this column.
                            if (sSPayConvert == "Y")
                                foundRows[0][sCode + "_SUM"] = System.DBNull.Value;
                            else
                            {
                                if (dt.Rows[j][sCode].ToString().Trim() != "**********")
                                {
                                    dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                    // Running total for this column: this row's value plus the
                                    // stored sum, with a null sum treated as zero.
                                    foundRows[0][sCode + "_SUM"] = dCon + (foundRows[0][sCode + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRows[0][sCode + "_SUM"].ToString()));
                                }
                            }
                        }
                    }
                }

                // Level-1 pass, identical to the level-2 pass above.
                foreach (string s in sColumnList2)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        string sCode = s.ToString();
                        decimal dCon = 0;
                        // Four-key lookup against the level-1 table.
                        DataRow[] foundRows = dtTranTableLv1.Select("GB1='" + dt.Rows[j]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[j]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[j]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[j]["GB4"].ToString().Replace("'", "''") + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv1 = dtTranTableLv1.NewRow();
                            drTranLv1["GB1"] = dt.Rows[j]["GB1"].ToString();
                            drTranLv1["GRPBY1DESCR"] = dt.Rows[j]["GRPBY1DESCR"].ToString();
                            drTranLv1["GB2"] = dt.Rows[j]["GB2"].ToString();
                            drTranLv1["GRPBY2DESCR"] = dt.Rows[j]["GRPBY2DESCR"].ToString();
                            drTranLv1["GB3"] = dt.Rows[j]["GB3"].ToString();
                            drTranLv1["GRPBY3DESCR"] = dt.Rows[j]["GRPBY3DESCR"].ToString();
                            drTranLv1["GB4"] = dt.Rows[j]["GB4"].ToString();
                            drTranLv1["GRPBY4DESCR"] = dt.Rows[j]["GRPBY4DESCR"].ToString();
                            if (dt.Rows[j][sCode].ToString().Trim() == "**********")
                            {
                                drTranLv1[sCode + "_SUM"] = System.DBNull.Value;
                                dtTranTableLv1.Rows.Add(drTranLv1);
                            }
                            else
                            {

                                dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                drTranLv1[sCode + "_SUM"] = dCon;
                                dtTranTableLv1.Rows.Add(drTranLv1);
                            }
                        }
                        else
                        {
                            if (sSPayConvert == "Y")
                                foundRows[0][sCode + "_SUM"] = System.DBNull.Value;
                            else
                            {
                                if (dt.Rows[j][sCode].ToString().Trim() != "**********")
                                {
                                    dCon = dt.Rows[j][sCode].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[j][sCode].ToString());
                                    // Same accumulation as the level-2 pass, so both four-key
                                    // tables hold equal sums.
                                    foundRows[0][sCode + "_SUM"] = dCon + (foundRows[0][sCode + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRows[0][sCode + "_SUM"].ToString()));
                                }
                            }
                        }
                    }
                }

                // With no numeric columns, only distinct four-key rows are written to each table.
                if (sColumnList.Count <= 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The lookup before each insert keeps one row per GB1..GB4 combination.
                        DataRow[] foundRows = dtTranTableLv2.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[i]["GB4"].ToString().Replace("'", "''") + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv2 = dtTranTableLv2.NewRow();
                            drTranLv2["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drTranLv2["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drTranLv2["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drTranLv2["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drTranLv2["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drTranLv2["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            drTranLv2["GB4"] = dt.Rows[i]["GB4"].ToString();
                            drTranLv2["GRPBY4DESCR"] = dt.Rows[i]["GRPBY4DESCR"].ToString();
                            dtTranTableLv2.Rows.Add(drTranLv2);
                        }
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] foundRows = dtTranTableLv1.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[i]["GB4"].ToString().Replace("'", "''") + "'");
                        if (foundRows.Length == 0)
                        {
                            DataRow drTranLv1 = dtTranTableLv1.NewRow();
                            drTranLv1["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drTranLv1["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drTranLv1["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drTranLv1["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drTranLv1["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drTranLv1["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            drTranLv1["GB4"] = dt.Rows[i]["GB4"].ToString();
                            drTranLv1["GRPBY4DESCR"] = dt.Rows[i]["GRPBY4DESCR"].ToString();
                            dtTranTableLv1.Rows.Add(drTranLv1);
                        }
                    }
                }
            }
            // Returns true on every path that does not throw.
            return true;
        }

        /// <summary>
        /// Returns true when dt has at least one row whose EMPCODE equals sEmpNo exactly; no
        /// trimming or case folding is applied to the value.
        /// </summary>
        public bool CheckTempTable(string sEmpNo, DataTable dt)
        {
            DataRow[] dr = dt.Select("EMPCODE='" + sEmpNo + "'");
            if (dr.Length != 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Runs SQL against DbConn.dbConn and loads the result into DbConn.dbDataSet under
        /// TableName, replacing any table already stored under that name. Returns true on success;
        /// on any exception it stores the message in ErrMsg and returns false.
        /// </summary>
        public bool OpenTable(ref DbConnect DbConn, string SQL, String TableName)
        {
            bool blnRet = false;
            IDbDataAdapter dbAdapter = null;
            IDbCommand dbCommand = null;


            try
            {
                // A SQL Server adapter and command are created directly, so DbConn.dbConn must be
                // a SqlConnection for the assignment below to work.
                dbAdapter = new SqlDataAdapter();
                dbCommand = new SqlCommand();

                dbCommand.CommandText = SQL;
                dbCommand.CommandType = CommandType.Text;
                // CommandTimeout is in seconds, so a query may run up to 1000 seconds before it
                // fails.
                dbCommand.CommandTimeout = 1000;
                dbCommand.Connection = DbConn.dbConn;
                // The old table is dropped first so Fill builds a fresh table from the new result
                // instead of merging rows into the previous one.
                if (DbConn.dbDataSet.Tables.Contains(TableName))
                    DbConn.dbDataSet.Tables.Remove(TableName);
                dbAdapter.SelectCommand = dbCommand;
                ((SqlDataAdapter)dbAdapter).Fill(DbConn.dbDataSet, TableName);

                blnRet = true;
            }
            catch (System.Exception e)
            {
                // The caller reads ErrMsg after a false return; the table may already have been
                // removed at this point.
                ErrMsg = e.Message;
            }
            finally
            {
                if (dbAdapter != null)
                {
                    dbAdapter = null;
                }
            }

            return (blnRet);
        }

        /// <summary>
        /// Same test as the two-argument overload: true when any row has EMPCODE equal to sEmpNo,
        /// whatever columnName holds.
        /// </summary>
        public Boolean CheckTempTable(string sEmpNo, string columnName, DataTable dt)
        {
            DataRow[] dr = dt.Select("EMPCODE='" + sEmpNo + "'");
            if (dr.Length != 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Adds fAmount to column sPaycode of the first row for sEmpNo; nothing changes when that
        /// employee has no row. An empty or null cell counts as 0, so 10.5 stored plus 2 gives
        /// 12.5.
        /// </summary>
        public void UpdateTempTable(string sPaycode, float fAmount, string sEmpNo, DataTable dt)
        {
            float dAmount = 0;
            DataRow[] dr = dt.Select("EMPCODE='" + sEmpNo + "'");
            if (dr.Length != 0)
            {
                // The cell text is trimmed before float.Parse; text that is not a number throws
                // FormatException.
                dAmount = dr[0][sPaycode].ToString().Trim() == "" ? 0 : float.Parse(dr[0][sPaycode].ToString().Trim());
                dr[0][sPaycode] = dAmount + fAmount;
            }
        }

        /// <summary>
        /// Same accumulation as UpdateTempTable, applied to two columns of the same employee row at
        /// once.
        /// </summary>
        public void UpdateTempTable2(string sPaycode1, float fAmount1, string sPaycode2, float fAmount2, string sEmpNo, DataTable dt)
        {
            float dAmount1 = 0;
            float dAmount2 = 0;
            DataRow[] dr = dt.Select("EMPCODE='" + sEmpNo + "'");
            if (dr.Length != 0)
            {
                // Blank or null cells count as zero; any other text is parsed as a float and
                // throws if it is not numeric.
                dAmount1 = dr[0][sPaycode1].ToString().Trim() == "" ? 0 : float.Parse(dr[0][sPaycode1].ToString());
                dAmount2 = dr[0][sPaycode2].ToString().Trim() == "" ? 0 : float.Parse(dr[0][sPaycode2].ToString());
                dr[0][sPaycode1] = dAmount1 + fAmount1;
                dr[0][sPaycode2] = dAmount2 + fAmount2;
            }
        }


        /// <summary>
        /// Appends a row for the employee in itemReportWriter with its four group keys and fAmount
        /// in column sPaycode. dt must have EMPCODE, GB1..GB4 and sPaycode columns or the
        /// assignments throw; other columns keep their defaults.
        /// </summary>
        public void InsertTempTable(string sPaycode, float fAmount, ReportWriterProfileItem itemReportWriter, DataTable dt)
        {
            DataRow dr = dt.NewRow();
            dr["EMPCODE"] = itemReportWriter.EmpNo;
            dr["GB1"] = itemReportWriter.Groupby1;
            dr["GB2"] = itemReportWriter.Groupby2;
            dr["GB3"] = itemReportWriter.Groupby3;
            dr["GB4"] = itemReportWriter.Groupby4;
            dr[sPaycode] = fAmount;
            dt.Rows.Add(dr);
        }
      
        /// <summary>
        /// Overload that stores the text fieldName, rather than an amount, in column sPaycode of
        /// the new row.
        /// </summary>
        public void InsertTempTable(string sPaycode, string fieldName, ReportWriterProfileItem itemReportWriter, DataTable dt)
        {
            DataRow dr = dt.NewRow();
            dr["EMPCODE"] = itemReportWriter.EmpNo;
            dr["GB1"] = itemReportWriter.Groupby1;
            dr["GB2"] = itemReportWriter.Groupby2;
            dr["GB3"] = itemReportWriter.Groupby3;
            dr["GB4"] = itemReportWriter.Groupby4; 
            dr[sPaycode] = fieldName;
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// Sets columnName to fieldName on the first row that matches both EMPCODE and PAYCODE;
        /// nothing happens when no row matches.
        /// </summary>
        public void UpdateTempTable(string columnName, string fieldName, string EMPCODE, string PAYCODE, ReportWriterProfileItem itemReportWriter, DataTable dt)
        {
            DataRow[] dr = dt.Select("EMPCODE='" + EMPCODE + "' AND PAYCODE='" + PAYCODE+"'");
            if (dr.Length != 0)
                dr[0][columnName] = fieldName;
        }

        /// <summary>
        /// Appends one employee row with two amount columns filled, in the same way as
        /// InsertTempTable.
        /// </summary>
        public void InsertTempTable2(string sPaycode1, float fAmount1, string sPaycode2, float fAmount2, ReportWriterProfileItem itemReportWriter, DataTable dt)
        {
            DataRow dr = dt.NewRow();
            dr["EMPCODE"] = itemReportWriter.EmpNo;
            dr[sPaycode1] = fAmount1;
            dr[sPaycode2] = fAmount2;
            dr["GB1"] = itemReportWriter.Groupby1;
            dr["GB2"] = itemReportWriter.Groupby2;
            dr["GB3"] = itemReportWriter.Groupby3;
            dr["GB4"] = itemReportWriter.Groupby4;
            dt.Rows.Add(dr);
        }
        /// <summary>
        /// Copies a report's field rows between REPORTDETAIL and REPORTDTL inside DbConn. With
        /// sType "IN", live rows (DELFLAG='0') go from REPORTDETAIL into REPORTDTL and the rows
        /// flagged '1' are then deleted from REPORTDETAIL. With any other value, live REPORTDTL
        /// rows are copied back into REPORTDETAIL. Both statements rely on the two tables sharing
        /// the same column list in the same order.
        /// </summary>
        public bool ImportToRptDtlTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, String sType)
        {
            string sSQL = "";
            bool bRet = false;
            if (sType == "IN")
            {
                // ReportId is appended without quotes, so it must be numeric text.
                sSQL = "INSERT INTO REPORTDTL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, UserSQL2, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE, DisplayHeader) SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, UserSQL2, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE, DisplayHeader FROM REPORTDETAIL WHERE DELFLAG='0' and REPORTID=" + itemReportWriter.ReportId;
                bRet = DbConn.ExecuteNonQuery(sSQL, bWithTrans);

                // The delete runs even if the insert failed. bRet and ErrMsg reflect only the
                // delete's outcome.
                sSQL = "DELETE FROM REPORTDETAIL WHERE DELFLAG='1' and REPORTID=" + itemReportWriter.ReportId;
                bRet = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
                if (!bRet) ErrMsg = DbConn.ErrMsg;
            }
            else
            {
                // The copy back does not remove the REPORTDTL rows, so they remain in place after
                // this call.
                sSQL = "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, UserSQL2, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE, DisplayHeader) SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, UserSQL2, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE, DisplayHeader FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId + " AND DELFLAG='0'";
                bRet = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
                if (!bRet) ErrMsg = DbConn.ErrMsg;
            }
            return bRet;

        }

        /// <summary>
        /// Returns the highest REPORTID in REPORTMAIN plus one, or 101 when the table is empty. For
        /// example, a highest id of 250 gives 251.
        /// </summary>
        public int GetReportMainIdByFilter(ref DbConnect DbConn, bool bWithTrans)
        {
            // Sorting by REPORTID descending puts the largest id in the first row read below.
            string sSQL = "SELECT * FROM REPORTMAIN order by REPORTID desc";
            bool bRet = DbConn.OpenTable(sSQL, bWithTrans, "ReportMain");
            // A failed query only records ErrMsg; the method still goes on to read the
            // "ReportMain" table.
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["ReportMain"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["ReportMain"].Rows[0];
                string sReportID = dr["REPORTID"].ToString();
                // REPORTID must be integer text or int.Parse throws.
                return int.Parse(sReportID) + 1;
            }
            return 101;
        }
    }
}
