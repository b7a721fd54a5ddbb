/*
 * Builds grouped totals for a report and keeps small per-employee working tables and report detail
 * rows in step. The OpenTranSumTableByGroup methods read a flat DataTable holding group keys,
 * their descriptions and value columns. They check each column's FieldType in the dataset's
 * ColumnTable and write per-group sums of the numeric columns into two new tables added to
 * DbConn.dbDataSet. The temp-table helpers use DataTable.Select to find rows by EMPCODE, then
 * either append a row carrying the four group keys or add amounts to an existing row. The
 * remaining methods fill dataset tables from SQL, copy report detail rows between REPORTDETAIL and
 * REPORTDTL, and derive the next report id, with failures reported through ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.PayrollCore;
using Lorrerex.DataUtil;
using System.Data.Common;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using ICSharpCode.SharpZipLib.Zip;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Returns true on every path that completes; bad input surfaces as an exception rather
        /// than false. For example, a table name already in the dataset makes Tables.Add throw
        /// DuplicateNameException, and a non-numeric value makes decimal.Parse throw
        /// FormatException. dt must contain GB1..GB3, GRPBY1DESCR..GRPBY3DESCR and every value
        /// column. When dt is empty, both tables are still added, holding only the six group
        /// columns.
        /// </summary>
        public bool OpenTranSumTableByGroup13(ref DbConnect DbConn, bool bWithTrans, string sTableLevel2, string sTableLevel1, string sGroupby1, string sGroupby2, string sGroupby3, DataTable dt)
        {
            // Reads the wage-hide setting from the session token. It is "" when there is no token
            // or the token's value is empty, and only the exact value "Y" changes the summing
            // below. HttpContext.Current and its Session must exist, so this only works inside a
            // web request.
            String SisWageHIde = (System.Web.HttpContext.Current.Session["EPayrollToken"] != null && (!string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "");

            // Level-2 output table, registered in the shared dataset before it is filled so
            // callers can fetch it by sTableLevel2. It ends up with the same columns and rows as
            // the level-1 table, since both get the same _SUM columns and the same summing.
            DataTable table2 = new DataTable();
            table2.TableName = sTableLevel2;
            table2.Columns.Add("GB1", typeof(string));
            table2.Columns.Add("GRPBY1DESCR", typeof(string));
            table2.Columns.Add("GB2", typeof(string));
            table2.Columns.Add("GRPBY2DESCR", typeof(string));
            table2.Columns.Add("GB3", typeof(string));
            table2.Columns.Add("GRPBY3DESCR", typeof(string));
            // Adding sTableLevel1 below with the same name as sTableLevel2 would throw, so the two
            // names must differ.
            DbConn.dbDataSet.Tables.Add(table2);

            DataTable table = new DataTable();
            table.TableName = sTableLevel1;
            table.Columns.Add("GB1", typeof(string));
            table.Columns.Add("GRPBY1DESCR", typeof(string));
            table.Columns.Add("GB2", typeof(string));
            table.Columns.Add("GRPBY2DESCR", typeof(string));
            table.Columns.Add("GB3", typeof(string));
            table.Columns.Add("GRPBY3DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(table);

            // Names of the dt columns chosen for summing. sSUM drives table2 and _sSUM drives
            // table, and both receive the same names in the same order.
            ArrayList sSUM = new ArrayList();
            ArrayList _sSUM = new ArrayList();

            DataRow[] dr = null;

            //Remove replace " " with '_', 
            //'[' and ']' in the column name
            DataTable dtnewcol = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
            // Copy() keeps row order, so index i addresses the same row in the source and the
            // copy. For example, " [Basic Pay] " is trimmed to "[Basic Pay]", becomes
            // "[Basic_Pay]", then "Basic_Pay". The source ColumnTable is left unchanged.
            for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
            {
                dtnewcol.Rows[i]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
            }

            // With no input rows nothing below runs: no _SUM columns are added and both tables
            // stay empty.
            if (dt.Rows.Count > 0)
            {
                // A dt column is summed when the first ColumnTable entry matching its name, bare
                // or in brackets, has a FieldType containing FLOAT, DOUBLE, SINGLE, DECIMAL or
                // VARBINARY in any letter case. Columns with no entry, such as the GB and
                // description columns, are never summed.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    //Check column is numeric or not in trandtl table
                    dr = dtnewcol.Select("ColumnName='" + dt.Columns[i].ColumnName + "' OR ColumnName='[" + dt.Columns[i].ColumnName + "]'");
                    if (dr.Length != 0)
                    {
                        if (dr[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") || dr[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") || dr[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") || dr[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL") || dr[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY"))
                        {
                            // The default of 0 matters: a row created while summing one column
                            // already holds 0 in every other _SUM column, so later column passes
                            // can add onto it.
                            table2.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(Decimal));
                            table2.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            sSUM.Add(dt.Columns[i].ColumnName);

                            table.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(Decimal));
                            table.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            _sSUM.Add(dt.Columns[i].ColumnName);


                        }

                    }

                }

                // Runs one pass per summed column over all input rows. The first pass creates the
                // group rows in table2; later passes find them already present and always take the
                // else branch. seenRows is reset per column and records which group rows have
                // taken a value in this pass.
                foreach (string strColName in sSUM)
                {
                    HashSet<DataRow> seenRows = new HashSet<DataRow>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        String _strColName = strColName;
                        Decimal cHold = 0;


                        DataRow[] dr2;
                        // Finds the group row by matching GB1, GB2 and GB3. Single quotes are
                        // doubled so a key such as O'Neil stays a valid filter literal. Select
                        // compares strings by the table's CaseSensitive setting, which defaults to
                        // false, so keys that differ only in case share a row.
                        dr2 = table2.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "'");

                        // New group: keys and descriptions come from this first input row, and
                        // later rows of the same group never change them.
                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow = table2.NewRow();
                            drNewRow["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            // Marking the new row as seen lets the wage-hide rule below spot a
                            // second input row for the same group in this pass.
                            seenRows.Add(drNewRow);

                            // A value of ten asterisks stores DBNull instead of a number, and the
                            // row is added in both branches. Otherwise an empty value counts as 0,
                            // and anything else must parse as a decimal under the current culture.
                            if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                            {
                                cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));

                                drNewRow[_strColName + "_SUM"] = cHold;

                                table2.Rows.Add(drNewRow);
                            }
                            else
                            {
                                drNewRow[_strColName + "_SUM"] = DBNull.Value; ;
                                table2.Rows.Add(drNewRow);
                            }


                        }
                        else
                        {

                            // Existing group row. With the hide flag "Y", the sum is set to DBNull
                            // when this is a second or later input row for the group in this pass
                            // (HashSet.Add returns false) or the value is masked. For example,
                            // rows of 100 and 200 in one group give DBNull, while a lone row of
                            // 100 keeps 100. The Add call runs only when the flag is "Y", because
                            // && short-circuits.
                            if (SisWageHIde == "Y" && (!seenRows.Add(dr2[0]) || dt.Rows[i][_strColName].ToString().Trim() == "**********"))
                            {
                                dr2[0][_strColName + "_SUM"] = DBNull.Value;
                            }
                            else
                            {

                                // Without the hide flag, masked values are skipped and the others
                                // accumulate. The stored sum is read back through ToString, so a
                                // DBNull sum reads as 0 and counting restarts: masked, then 5,
                                // then 7 ends at 12.
                                if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                                {
                                    cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));
                                    dr2[0][_strColName + "_SUM"] = cHold + (dr2[0][_strColName + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2[0][_strColName + "_SUM"].ToString()));
                                }
                            }

                        }

                    }

                }

                // Repeats the same summing for the level-1 table, using _sSUM and a fresh seenRows
                // per column, so table ends with the same rows and values as table2.
                foreach (string strColName in _sSUM)
                {
                    HashSet<DataRow> seenRows = new HashSet<DataRow>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        String _strColName = strColName;
                        Decimal cHold = 0;

                        DataRow[] dr2;
                        dr2 = table.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "'");

                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow = table.NewRow();
                            drNewRow["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            seenRows.Add(drNewRow);

                            if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                            {
                                cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));
                                drNewRow[_strColName + "_SUM"] = cHold;
                                table.Rows.Add(drNewRow);
                            }
                            else
                            {
                                drNewRow[_strColName + "_SUM"] = DBNull.Value;
                                table.Rows.Add(drNewRow);
                            }

                        }
                        else
                        {

                            if (SisWageHIde == "Y" && (!seenRows.Add(dr2[0]) || dt.Rows[i][_strColName].ToString().Trim() == "**********"))
                            {
                                dr2[0][_strColName + "_SUM"] = DBNull.Value;
                            }
                            else
                            {

                                if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                                {
                                    cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));
                                    dr2[0][_strColName + "_SUM"] = cHold + (dr2[0][_strColName + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2[0][_strColName + "_SUM"].ToString()));
                                }
                            }

                        }
                    }
                }

                // No numeric columns were found, so the loops above did nothing. Each table
                // instead gets one row per distinct group key, holding only keys and descriptions.
                if (sSUM.Count <= 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr2;
                        dr2 = table2.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "'");

                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow2 = table2.NewRow();
                            drNewRow2["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow2["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow2["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow2["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow2["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow2["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            table2.Rows.Add(drNewRow2);
                        }
                    }
                    // Same distinct-group fill for the level-1 table, so both tables hold the same
                    // groups.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr2;
                        dr2 = table.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "'");

                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow3 = table.NewRow();
                            drNewRow3["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow3["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow3["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow3["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow3["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow3["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            table.Rows.Add(drNewRow3);
                        }
                    }
                }
            }

            // Reached whenever no exception was thrown, including when dt has no rows.
            return true;
        }


        /// <summary>
        /// Same as OpenTranSumTableByGroup13 with a fourth group level. GB4 and GRPBY4DESCR are
        /// added to both tables, must exist in dt, and take part in every group match. The summing,
        /// masking and wage-hide rules are unchanged.
        /// </summary>
        public bool OpenTranSumTableByGroup14(ref DbConnect DbConn, bool bWithTrans, string sTableLevel2, string sTableLevel1, string sGroupby1, string sGroupby2, string sGroupby3, string sGroupby4, DataTable dt)
        {
            // Same session lookup as the three-level method; only "Y" enables blanking of repeated
            // or masked groups.
            String SisWageHIde = (System.Web.HttpContext.Current.Session["EPayrollToken"] != null && (!string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "");


            DataTable table2 = new DataTable();
            table2.TableName = sTableLevel2;
            table2.Columns.Add("GB1", typeof(string));
            table2.Columns.Add("GRPBY1DESCR", typeof(string));
            table2.Columns.Add("GB2", typeof(string));
            table2.Columns.Add("GRPBY2DESCR", typeof(string));
            table2.Columns.Add("GB3", typeof(string));
            table2.Columns.Add("GRPBY3DESCR", typeof(string));
            table2.Columns.Add("GB4", typeof(string));
            table2.Columns.Add("GRPBY4DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(table2);

            DataTable table = new DataTable();
            table.TableName = sTableLevel1;
            table.Columns.Add("GB1", typeof(string));
            table.Columns.Add("GRPBY1DESCR", typeof(string));
            table.Columns.Add("GB2", typeof(string));
            table.Columns.Add("GRPBY2DESCR", typeof(string));
            table.Columns.Add("GB3", typeof(string));
            table.Columns.Add("GRPBY3DESCR", typeof(string));
            table.Columns.Add("GB4", typeof(string));
            table.Columns.Add("GRPBY4DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(table);

            ArrayList sSUM = new ArrayList();
            ArrayList _sSUM = new ArrayList();

            DataRow[] dr = null;

            //Remove replace " " with '_', 
            //'[' and ']' in the column name
            DataTable dtnewcol = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
            // Same normalization as the three-level method; rows line up by index because Copy()
            // keeps row order.
            for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
            {
                dtnewcol.Rows[i]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");
            }

            // An empty dt leaves both eight-column tables empty and adds no _SUM columns.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    //Check column is numeric or not in trandtl table
                    dr = dtnewcol.Select("ColumnName='" + dt.Columns[i].ColumnName + "' OR ColumnName='[" + dt.Columns[i].ColumnName + "]'");
                    if (dr.Length != 0)
                    {
                        // The same type test as the three-level method; matching columns get a
                        // decimal _SUM column with default 0 in both tables.
                        if (dr[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") || dr[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") || dr[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") || dr[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL") || dr[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY"))
                        {
                            table2.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(Decimal));
                            table2.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            sSUM.Add(dt.Columns[i].ColumnName);

                            table.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(Decimal));
                            table.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            _sSUM.Add(dt.Columns[i].ColumnName);


                        }

                    }

                }

                // First pass creates the four-key group rows in table2; later passes only update
                // them.
                foreach (string strColName in sSUM)
                {
                    HashSet<DataRow> seenRows = new HashSet<DataRow>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        String _strColName = strColName;
                        Decimal cHold = 0;


                        DataRow[] dr2;
                        // The match also needs GB4, so rows that differ only in the fourth key
                        // form separate groups. For example, equal GB1..GB3 with GB4 'A' and 'B'
                        // give two rows.
                        dr2 = table2.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[i]["GB4"].ToString().Replace("'", "''") + "'");

                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow = table2.NewRow();
                            drNewRow["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            drNewRow["GB4"] = dt.Rows[i]["GB4"].ToString();
                            drNewRow["GRPBY4DESCR"] = dt.Rows[i]["GRPBY4DESCR"].ToString();
                            // Recorded so a repeat of this group in the current column pass is
                            // caught by the wage-hide rule.
                            seenRows.Add(drNewRow);

                            // A masked input stores DBNull; any other value is 0 when empty or a
                            // parsed decimal.
                            if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                            {
                                cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));

                                drNewRow[_strColName + "_SUM"] = cHold;

                                table2.Rows.Add(drNewRow);
                            }
                            else
                            {
                                drNewRow[_strColName + "_SUM"] = DBNull.Value;
                                table2.Rows.Add(drNewRow);
                            }


                        }
                        else
                        {
                            // As in the three-level method: under the hide flag "Y", a repeated
                            // group in this column pass or a masked value leaves the sum at
                            // DBNull.
                            if (SisWageHIde == "Y" && (!seenRows.Add(dr2[0]) || dt.Rows[i][_strColName].ToString().Trim() == "**********"))
                            {
                                dr2[0][_strColName + "_SUM"] = DBNull.Value;
                            }
                            else
                            {

                                // Without the hide flag, unmasked values add to the stored sum,
                                // and a DBNull sum counts as 0.
                                if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                                {
                                    cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));
                                    dr2[0][_strColName + "_SUM"] = cHold + (dr2[0][_strColName + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2[0][_strColName + "_SUM"].ToString()));
                                }
                            }
                        }

                    }

                }

                // Fills the level-1 table the same way, with its own seenRows for each column.
                foreach (string strColName in _sSUM)
                {
                    HashSet<DataRow> seenRows = new HashSet<DataRow>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        String _strColName = strColName;
                        Decimal cHold = 0;

                        DataRow[] dr2;
                        // Same four-key match as for table2, with single quotes doubled.
                        dr2 = table.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[i]["GB4"].ToString().Replace("'", "''") + "'");

                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow = table.NewRow();
                            drNewRow["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            drNewRow["GB4"] = dt.Rows[i]["GB4"].ToString();
                            drNewRow["GRPBY4DESCR"] = dt.Rows[i]["GRPBY4DESCR"].ToString();
                            seenRows.Add(drNewRow);

                            if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                            {
                                cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));
                                drNewRow[_strColName + "_SUM"] = cHold;
                                table.Rows.Add(drNewRow);
                            }
                            else
                            {
                                drNewRow[_strColName + "_SUM"] = DBNull.Value;
                                table.Rows.Add(drNewRow);
                            }


                        }
                        else
                        {
                            if (SisWageHIde == "Y" && (!seenRows.Add(dr2[0]) || dt.Rows[i][_strColName].ToString().Trim() == "**********"))
                            {
                                dr2[0][_strColName + "_SUM"] = DBNull.Value;
                            }
                            else
                            {

                                if (dt.Rows[i][_strColName].ToString().Trim() != "**********")
                                {
                                    cHold = (dt.Rows[i][_strColName].ToString() == "" ? decimal.Zero : decimal.Parse(dt.Rows[i][_strColName].ToString()));
                                    dr2[0][_strColName + "_SUM"] = cHold + (dr2[0][_strColName + "_SUM"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(dr2[0][_strColName + "_SUM"].ToString()));
                                }
                            }


                        }
                    }
                }

                // No summable columns: each table gets one row per distinct four-key group,
                // holding only keys and descriptions.
                if (sSUM.Count <= 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr2;
                        dr2 = table2.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[i]["GB4"].ToString().Replace("'", "''") + "'");

                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow2 = table2.NewRow();
                            drNewRow2["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow2["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow2["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow2["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow2["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow2["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            drNewRow2["GB4"] = dt.Rows[i]["GB4"].ToString();
                            drNewRow2["GRPBY4DESCR"] = dt.Rows[i]["GRPBY4DESCR"].ToString();
                            table2.Rows.Add(drNewRow2);
                        }
                    }
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr2;
                        dr2 = table.Select("GB1='" + dt.Rows[i]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[i]["GB2"].ToString().Replace("'", "''") + "' and GB3='" + dt.Rows[i]["GB3"].ToString().Replace("'", "''") + "' and GB4='" + dt.Rows[i]["GB4"].ToString().Replace("'", "''") + "'");

                        if (dr2.Length == 0)
                        {
                            DataRow drNewRow3 = table.NewRow();
                            drNewRow3["GB1"] = dt.Rows[i]["GB1"].ToString();
                            drNewRow3["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            drNewRow3["GB2"] = dt.Rows[i]["GB2"].ToString();
                            drNewRow3["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            drNewRow3["GB3"] = dt.Rows[i]["GB3"].ToString();
                            drNewRow3["GRPBY3DESCR"] = dt.Rows[i]["GRPBY3DESCR"].ToString();
                            drNewRow3["GB4"] = dt.Rows[i]["GB4"].ToString();
                            drNewRow3["GRPBY4DESCR"] = dt.Rows[i]["GRPBY4DESCR"].ToString();
                            table.Rows.Add(drNewRow3);
                        }
                    }
                }
            }

            // True whenever the method finishes without an exception.
            return true;
        }


        /// <summary>
        /// Returns true when at least one row of dt has EMPCODE equal to sEmpNo. dt must have an
        /// EMPCODE column, or Select throws.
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
        /// Runs SQL on DbConn.dbConn and loads the result into the dataset under TableName. Returns
        /// true on success, or false with ErrMsg set when any exception is thrown.
        /// </summary>
        public bool OpenTable(ref DbConnect DbConn, string SQL, string TableName)
        {
            bool flag = false;

            IDbDataAdapter iDbDataAdapter = null;
            IDbCommand iDbCommand = null;
            bool result;
            try
            {
                iDbDataAdapter = new SqlDataAdapter();
                iDbCommand = new SqlCommand();
                iDbCommand.CommandText = SQL;
                iDbCommand.CommandType = CommandType.Text;
                // CommandTimeout is in seconds, so a query may run about 16.7 minutes (1000 s)
                // before timing out.
                iDbCommand.CommandTimeout = 1000;
                iDbCommand.Connection = DbConn.dbConn;
                // Removing an existing table first makes Fill build a fresh table with this
                // query's columns instead of merging rows into the old one. The removal happens
                // before Fill, so if the query fails the old table is already gone.
                if (DbConn.dbDataSet.Tables.Contains(TableName))
                {
                    DbConn.dbDataSet.Tables.Remove(TableName);
                }
                // SqlDataAdapter.Fill opens the connection if it is closed and closes it again
                // afterwards; a connection that was already open stays open.
                iDbDataAdapter.SelectCommand = iDbCommand;
                ((SqlDataAdapter)iDbDataAdapter).Fill(DbConn.dbDataSet, TableName);
                flag = true;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the method then returns false.
                this.ErrMsg = ex.Message;
            }
            finally
            {
                bool flag3 = iDbDataAdapter != null;
                if (flag3)
                {
                    iDbDataAdapter = null;
                }
            }
            result = flag;
            return result;
        }


        /// <summary>
        /// Same EMPCODE lookup as the two-argument overload; the result depends only on sEmpNo and
        /// dt.
        /// </summary>
        public bool CheckTempTable(string sEmpNo, string columnName, DataTable dt)
        {
            DataRow[] dr = dt.Select("EMPCODE='" + sEmpNo + "'");
            if (dr.Length != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Adds fAmount to the sPaycode column of the first row whose EMPCODE matches; if no row
        /// matches, nothing changes.
        /// </summary>
        public void UpdateTempTable(string sPaycode, float fAmount, string sEmpNo, DataTable dt)
        {
            float cHold = 0; ;
            DataRow[] dr = dt.Select("EMPCODE='" + sEmpNo + "'");

            if (dr.Length != 0)
            {
                // An empty or null cell counts as 0, so '12.5' plus 3 stores 15.5. A non-numeric
                // cell makes float.Parse throw FormatException.
                cHold = (dr[0][sPaycode].ToString().Trim() == "" ? 0 : float.Parse(dr[0][sPaycode].ToString().Trim()));
                dr[0][sPaycode] = cHold + fAmount;
            }

        }


        /// <summary>
        /// Two-column form of UpdateTempTable: both columns of the same matched row are updated
        /// together, each starting from 0 when empty. For example, cells '' and '4' with amounts 2
        /// and 1 become 2 and 5.
        /// </summary>
        public void UpdateTempTable2(string sPaycode1, float fAmount1, string sPaycode2, float fAmount2, string sEmpNo, DataTable dt)
        {
            float cHold1 = 0;
            float cHold2 = 0;
            DataRow[] dr = dt.Select("EMPCODE='" + sEmpNo + "'");

            if (dr.Length != 0)
            {
                cHold1 = (dr[0][sPaycode1].ToString().Trim() == "" ? 0 : float.Parse(dr[0][sPaycode1].ToString()));
                cHold2 = (dr[0][sPaycode2].ToString().Trim() == "" ? 0 : float.Parse(dr[0][sPaycode2].ToString()));

                dr[0][sPaycode1] = cHold1 + fAmount1;
                dr[0][sPaycode2] = cHold2 + fAmount2;
            }
        }


        /// <summary>
        /// Appends a row for the employee carrying the four group keys from itemReportWriter, with
        /// fAmount in column sPaycode. Other columns keep their defaults, which UpdateTempTable
        /// later reads as 0 when empty. Nothing here checks for an existing EMPCODE row;
        /// CheckTempTable answers that.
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
        /// Same as the float overload, but stores the string fieldName in column sPaycode.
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
        /// Sets columnName on the first row matching both EMPCODE and PAYCODE, so dt also needs a
        /// PAYCODE column; no match means no change. itemReportWriter is not read.
        /// </summary>
        public void UpdateTempTable(string columnName, string fieldName, string EMPCODE, string PAYCODE, ReportWriterProfileItem itemReportWriter, DataTable dt)
        {
            DataRow[] dr = dt.Select("EMPCODE='" + EMPCODE + "' AND PAYCODE='" + PAYCODE + "'");
            if (dr.Length != 0)
                dr[0][columnName] = fieldName;
        }

        /// <summary>
        /// Two-amount form of InsertTempTable, filling sPaycode1 and sPaycode2 in a single new row
        /// along with EMPCODE and the group keys.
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
        /// Copies report detail rows for itemReportWriter.ReportId between REPORTDETAIL and
        /// REPORTDTL. sType "IN" copies one way and any other value copies back, and the method
        /// returns the last ExecuteNonQuery result.
        /// </summary>
        public bool ImportToRptDtlTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sType)
        {
            String sInsert;
            bool flag = false;

            // IN: copies REPORTDETAIL rows with DELFLAG '0' into REPORTDTL, then deletes the
            // REPORTDETAIL rows with DELFLAG '1' for the same report.
            if (sType == "IN")
            {
                sInsert = "INSERT INTO REPORTDTL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE) SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE FROM REPORTDETAIL WHERE DELFLAG='0' and REPORTID=" + itemReportWriter.ReportId.ToString() + "";
                flag = DbConn.ExecuteNonQuery(sInsert, bWithTrans);

                sInsert = "DELETE FROM REPORTDETAIL WHERE DELFLAG='1' and REPORTID=" + itemReportWriter.ReportId.ToString() + "";
                // This overwrites the INSERT's result, so the returned flag and ErrMsg reflect the
                // DELETE alone.
                flag = DbConn.ExecuteNonQuery(sInsert, bWithTrans);
                if (!flag)
                    ErrMsg = DbConn.ErrMsg;

            }
            else
            {
                // Any other sType copies REPORTDTL rows with DELFLAG '0' back into REPORTDETAIL
                // with the same column list; nothing is deleted in this direction.
                sInsert = "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE) SELECT REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, UserSQL, CYCLE, PERIODFROM, PERIODTO,DateFrom,DateTo, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG='0'";
                flag = DbConn.ExecuteNonQuery(sInsert, bWithTrans);

                if (!flag)
                    ErrMsg = DbConn.ErrMsg;

            }
            return (flag);
        }


        /// <summary>
        /// Derives the next report id as the highest REPORTID in REPORTMAIN plus one, so a top id
        /// of 250 gives 251; an empty table gives 101.
        /// </summary>
        public int GetReportMainIdByFilter(ref DbConnect DbConn, bool bWithTrans)
        {
            String SQL = "SELECT * FROM REPORTMAIN order by REPORTID desc";
            // A failed open only records ErrMsg; the method still goes on to read the ReportMain
            // table.
            bool flag = DbConn.OpenTable(SQL, bWithTrans, "ReportMain");
            if (!flag)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["ReportMain"].Rows.Count > 0)
            {
                // Row 0 holds the highest id because of the descending ORDER BY. int.Parse throws
                // if that REPORTID is empty or not an integer.
                DataRow _drMain = DbConn.dbDataSet.Tables["ReportMain"].Rows[0];
                String _ReportID = _drMain["REPORTID"].ToString();
                return int.Parse(_ReportID) + 1;
            }
            else
            {
                return 101;
            }


        }
    }
}
