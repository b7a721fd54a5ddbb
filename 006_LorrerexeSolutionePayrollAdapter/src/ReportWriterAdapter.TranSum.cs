/*
 * Builds helper tables for report output from a payroll result DataTable: a total row, per-group
 * totals over one or two grouping keys, and a copy of a table reordered by one key. The summing
 * methods read the dataset's "ColumnTable" to decide which result columns are numeric, create a
 * decimal "<column>_SUM" column for each, and add their new tables to DbConn.dbDataSet under the
 * names passed in. Each summing method reads the wage-hide flag from the session's EPayrollToken.
 * In the data, ten asterisks mark a hidden wage, which is left out of the totals. HideWageCol
 * picks a SQL column type from the PayrollSession hide flag, and SortTable reports failure through
 * sErrMsg and its return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using FlexCel.Core;
using FlexCel.Render;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Contains logic for report generation
    /// </summary>
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Returns a SQL column type text with a leading space: " VARCHAR(max)" when the given text
        /// contains one of the listed wage names and the hide flag is "Y" or "Q", otherwise "
        /// float".
        /// </summary>
        public string HideWageCol(string value)
        {
            string sdatatype = PayrollSession.sIsWageHIde;
            string sBetweendataType = " float";
            // Contains is a substring test, so a value such as "A.NEW_SALARY_2" also matches; any
            // flag value other than "Y" or "Q", including null, keeps the float type.
            if ((value.Contains("NEW_SALARY") || value.Contains("INCREMENT_SALARY") || value.Contains("OLD_SALARY") || value.Contains("GROSS_PAY") || value.Contains("OLD_SALARY") || value.Contains("INCREMENT_AMT") || value.Contains("EXTRA_SALARY")) && (sdatatype == "Y" || sdatatype == "Q"))
                sBetweendataType = " VARCHAR(max)";

            return sBetweendataType;
        }

        // create table for sorting
        public bool SortTable(string sUniqueSortField, DataTable dtUnSorted, ref DataTable dtSorted)
        {
            // Fills dtSorted with the rows of dtUnSorted ordered by sUniqueSortField under
            // AlphanumComparatorFast, and returns true on success or false with the message in
            // sErrMsg.
            DataRow[] drSortSelectRow;
            string sOldValue = string.Empty;
            bool bOkFlag = true;
            // Clone copies only the schema, so dtSorted starts with the same columns and no rows;
            // whatever the caller passed by ref is replaced.
            dtSorted = dtUnSorted.Clone();
            dtSorted.Clear();
            dtSorted.AcceptChanges();
            try
            {
                // Add the key values to a List<string>
                List<string> listSortKeyValues = new List<string>();
                // One key per row is collected, so a value shared by several rows appears several
                // times in the list.
                for (int i = 0; i < dtUnSorted.Rows.Count; i++)
                {
                    // Only trailing spaces are trimmed: Select ignores them, but matches leading
                    // spaces as stored.
                    listSortKeyValues.Add(dtUnSorted.Rows[i][sUniqueSortField].ToString().TrimEnd());
                }

                // Convert the List to a String[] to use with the Sort method.
                string[] arraySortKeyValues = listSortKeyValues.ToArray();

                // Sort the values in the String[] with a IComparer that we pass in
                // that can sort strings in a more user friendly order.
                Array.Sort(arraySortKeyValues, new AlphanumComparatorFast());

                // For example, keys "b", "a", "a" sort to "a", "a", "b"; the second "a" equals
                // sOldValue and is skipped, so the two "a" rows are copied once and then the "b"
                // row.
                foreach (string sortKey in arraySortKeyValues)
                {
                    if (sOldValue != sortKey)
                    {
                        // Single quotes are doubled because the key sits inside a quoted literal
                        // in the Select filter; Select returns every row holding that key, which
                        // is how rows that share a key stay together in the output.
                        drSortSelectRow = dtUnSorted.Select(sUniqueSortField + "=" + "'" + sortKey.Replace("'", "''") + "'");

                        // ItemArray gives the row's values, and Rows.Add builds a new row in
                        // dtSorted from them, because a DataRow can belong to only one table.
                        foreach (DataRow dr in drSortSelectRow)
                            dtSorted.Rows.Add(dr.ItemArray);
                        sOldValue = sortKey;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows copied before the exception stay in dtSorted, so on false the caller gets a
                // partly filled table.
                bOkFlag = false;
                sErrMsg = ex.Message.ToString();
            }

            return bOkFlag;
        }

        // create table for download Excel
        public bool OpenTranSumTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, DataTable dt)
        {
            // The flag is taken from the session token and falls back to an empty string when
            // there is no token or its value is empty; only "Y" changes the totals below.
            string sIsWageHideOrNotPaydate = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";
            DataTable dtTableSum = new DataTable();
            dtTableSum.TableName = sTableName;
            // The table joins the shared dataset at once; DataTableCollection.Add throws if a
            // table with sTableName is already there.
            DbConn.dbDataSet.Tables.Add(dtTableSum);

            ArrayList alist = new ArrayList();
            DataRow[] drTypeFind = null;

            // The column metadata is copied so that the name cleanup below does not alter the
            // shared "ColumnTable"; row i of the copy matches row i of the source because Copy
            // keeps row order.
            DataTable colTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
            // Names are trimmed, spaces become underscores and square brackets are dropped, so a
            // metadata name "[Gross Pay]" compares equal to a result column "Gross_Pay".
            for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
                colTable.Rows[i]["ColumnName"] = (DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"]).ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");


            // Only result columns with a metadata row are considered; a column whose name is
            // missing from "ColumnTable" gets no total.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                drTypeFind = colTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "'");

                if (drTypeFind.Length > 0)
                {
                    // The type check is a case-insensitive substring test on FieldType, so "float"
                    // and "DECIMAL(18,2)" both count as numeric.
                    if (drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY"))
                    {
                        // The default of 0 means a total that is never assigned reads 0, not
                        // DBNull.
                        dtTableSum.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                        dtTableSum.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                        alist.Add(dt.Columns[i].ColumnName);

                    }
                }
            }

            // Add Emp data
            DataRow dSumray = dtTableSum.NewRow();

            // Each numeric column is summed over all rows of dt into one decimal.
            foreach (object getCol in alist)
            {
                string ssum = getCol.ToString();
                decimal dbl;
                dbl = 0;

                // A masked cell is skipped and an empty cell (DBNull also prints as "") counts as
                // 0; other text goes through decimal.Parse with the current culture and throws if
                // it is not a number. For example, "100.5", "", "**********" and "20" give 120.5.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //if HIDE++++++++++
                    if (dt.Rows[i][ssum].ToString().Trim() == "**********")
                    {
                    }
                    else
                        dbl += (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                }

                //if HIDE++++++++++
                if (sIsWageHideOrNotPaydate == "Y")
                {
                    // With the hide flag "Y" the total is written as DBNull, whatever the sum came
                    // to.
                    dSumray[ssum + "_SUM"] = System.DBNull.Value;
                }
                else
                    dSumray[ssum + "_SUM"] = dbl;

            }
            // Exactly one row is added, even when dt has no rows, in which case every total is 0.
            dtTableSum.Rows.Add(dSumray);

            // The result is always true; any exception from parsing or from a missing table
            // propagates to the caller.
            return true;
        }


        // create table for download Excel
        public bool OpenTranSumTableByGroup1(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sGroupby1, DataTable dt)
        {
            // Builds one total row per distinct GB1 value of dt, with its GRPBY1DESCR and a
            // "<column>_SUM" for each numeric column, so dt must have GB1 and GRPBY1DESCR columns.
            string sIsWageHideOrNotPaydate = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            DataTable dtTableSum = new DataTable();
            dtTableSum.TableName = sTableName;
            // The group key and its description are the first two columns, before any sum columns
            // are added.
            dtTableSum.Columns.Add("GB1", typeof(string));
            dtTableSum.Columns.Add("GRPBY1DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(dtTableSum);

            ArrayList alist = new ArrayList();

            // With no rows in dt no sum columns are created, and the table is left with only the
            // two group columns and no rows.
            if (dt.Rows.Count > 0)
            {
                DataRow[] drTypeFind = null;
                DataTable colTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
                for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
                    colTable.Rows[i]["ColumnName"] = (DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"]).ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    drTypeFind = colTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "'");

                    if (drTypeFind.Length > 0)
                    {
                        if (drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY"))
                        {
                            dtTableSum.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtTableSum.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            alist.Add(dt.Columns[i].ColumnName);
                        }
                    }
                }
            }

            // add all numeric field
            foreach (object getCol in alist)
            {
                // The outer loop runs over columns and the inner one over rows, so the first
                // numeric column creates every group row and later columns only add into existing
                // rows.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string ssum = getCol.ToString();
                    decimal dbl;
                    dbl = 0;
                    // The existing group row is looked up by an exact match on GB1, with quotes
                    // doubled for the filter literal.
                    DataRow[] dr = dtTableSum.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                    if (dr.Length == 0)//nhap moi*****
                    {
                        // The new group row takes the description from the first dt row seen for
                        // that GB1; later rows of the group do not change it.
                        DataRow dSumray = dtTableSum.NewRow();
                        dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                        dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();

                        //if HIDE++++++++++
                        if (dt.Rows[i][ssum].ToString().Trim() == "**********")
                        {
                            // A masked first value leaves the total as DBNull; the add step below
                            // treats that DBNull as 0, so with rows "**********", 30 and 12 the
                            // group total becomes 42.
                            dSumray[ssum + "_SUM"] = System.DBNull.Value;
                            dtTableSum.Rows.Add(dSumray);
                        }
                        else
                        {
                            // On a new group row this value is stored without checking the hide
                            // flag; the flag is tested only when a later row of the same group is
                            // added.
                            dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                            dSumray[ssum + "_SUM"] = dbl;
                            dtTableSum.Rows.Add(dSumray);
                        }

                    }
                    else
                    {

                        //if HIDE++++++++++
                        if (sIsWageHideOrNotPaydate == "Y")
                            dr[0][ssum + "_SUM"] = System.DBNull.Value;
                        else
                        {
                            // Masked cells leave the running total unchanged.
                            if (dt.Rows[i][ssum].ToString().Trim() != "**********")
                            {
                                dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                // The stored total is read back as text and reparsed; an empty
                                // text (DBNull) counts as 0. Sum columns not yet written read 0
                                // from their default, so for the second and later columns the
                                // first row of each group also lands here and adds into 0, for
                                // example 10 then 5 gives 15.
                                dr[0][ssum + "_SUM"] = dbl + (dr[0][ssum + "_SUM"].ToString().Trim() == "" ? 0 : decimal.Parse(dr[0][ssum + "_SUM"].ToString()));
                            }
                        }

                    }
                }
            }
            // Add all wage code
            if (alist.Count <= 0)
            {
                // With no numeric columns, this still lists each distinct GB1 once with its
                // description so the group names appear without totals.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow[] dr = dtTableSum.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                    if (dr.Length == 0)//nhap moi******
                    {
                        DataRow dSumray = dtTableSum.NewRow();
                        dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                        dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                        dtTableSum.Rows.Add(dSumray);
                    }
                }
            }

            // Always returns true; parse errors and missing columns are thrown to the caller.
            return true;
        }

        // create table for download Excel
        public bool OpenTranSumTableByGroup12(ref DbConnect DbConn, bool bWithTrans, string sTableLevel2, string sTableLevel1, string sGroupby1, string sGroupby2, DataTable dt)
        {
            // Builds two grouped tables from dt: sTableLevel2 with one row per distinct GB1 and
            // GB2 pair, and sTableLevel1 with one row per distinct GB1, each with the same
            // "<column>_SUM" columns. dt must have GB1, GRPBY1DESCR, GB2 and GRPBY2DESCR.
            string sIsWageHideOrNotPaydate = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            // Both tables carry all four key and description columns, so rows of either table can
            // be bound with the same field names.
            DataTable dtLevel2 = new DataTable();
            dtLevel2.TableName = sTableLevel2;
            dtLevel2.Columns.Add("GB1", typeof(string));
            dtLevel2.Columns.Add("GRPBY1DESCR", typeof(string));
            dtLevel2.Columns.Add("GB2", typeof(string));
            dtLevel2.Columns.Add("GRPBY2DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(dtLevel2);

            // The level 1 table has GB2 columns too, but it is keyed by GB1 alone.
            DataTable dtLevel1 = new DataTable();
            dtLevel1.TableName = sTableLevel1;
            dtLevel1.Columns.Add("GB1", typeof(string));
            dtLevel1.Columns.Add("GRPBY1DESCR", typeof(string));
            dtLevel1.Columns.Add("GB2", typeof(string));
            dtLevel1.Columns.Add("GRPBY2DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(dtLevel1);

            ArrayList alist = new ArrayList();
            ArrayList alistIncludeField = new ArrayList();

            // The copy is made even for an empty dt, though it is only used when dt has rows.
            DataTable colTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();

            // With no rows in dt both tables keep only their four key columns and get no rows.
            if (dt.Rows.Count > 0)
            {
                DataRow[] drTypeFind = null;
                for (int i = 0; i < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; i++)
                    colTable.Rows[i]["ColumnName"] = (DbConn.dbDataSet.Tables["ColumnTable"].Rows[i]["ColumnName"]).ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    drTypeFind = colTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "'");

                    if (drTypeFind.Length > 0)
                    {
                        if (drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY"))
                        {
                            // Each numeric column gets a sum column of the same name in both
                            // tables, and it is listed once for each level, so the two loops below
                            // cover the same columns.
                            dtLevel2.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtLevel2.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            alist.Add(dt.Columns[i].ColumnName);


                            // The default of 0 lets later columns add into rows that were created
                            // while an earlier column was processed.
                            dtLevel1.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtLevel1.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            alistIncludeField.Add(dt.Columns[i].ColumnName);

                        }
                    }
                }


                // Add all numeric field
                // Add all Level 2
                foreach (object getCol in alist)
                {
                    // The pair loop works like the single-key grouping: the first numeric column
                    // creates the rows and the rest add into them.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        string ssum = getCol.ToString();
                        decimal dbl;
                        dbl = 0;

                        // The match needs both GB1 and GB2 to be equal; a row with the same GB1
                        // but another GB2 starts a new level 2 row.
                        DataRow[] dr = dtLevel2.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "' and GB2='" + (dt.Rows[i]["GB2"]).ToString().Replace("'", "''") + "'");
                        if (dr.Length == 0)//nhap moi*******
                        {
                            DataRow dSumray = dtLevel2.NewRow();
                            dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                            dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            dSumray["GB2"] = dt.Rows[i]["GB2"].ToString();
                            dSumray["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();

                            //if HIDE++++++++++
                            if (dt.Rows[i][ssum].ToString().Trim() == "**********")
                            {
                                dSumray[ssum + "_SUM"] = System.DBNull.Value;
                                dtLevel2.Rows.Add(dSumray);
                            }
                            else
                            {
                                dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                dSumray[ssum + "_SUM"] = dbl;
                                dtLevel2.Rows.Add(dSumray);
                            }
                        }
                        else
                        {

                            //if HIDE++++++++++
                            if (sIsWageHideOrNotPaydate == "Y")
                                dr[0][ssum + "_SUM"] = System.DBNull.Value;
                            else
                            {
                                if (dt.Rows[i][ssum].ToString().Trim() != "**********")
                                {
                                    dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                    dr[0][ssum + "_SUM"] = dbl + (dr[0][ssum + "_SUM"].ToString().Trim() == "" ? 0 : decimal.Parse(dr[0][ssum + "_SUM"].ToString()));
                                }
                            }

                        }

                    }
                }
                // Add all Level 1
                foreach (object getCol in alistIncludeField)
                {
                    // The same totals are built again keyed only by GB1, so each level 1 row adds
                    // up all of its level 2 rows.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        // An exception for one row and column is caught and that row is left out
                        // of that column's total, and the loop goes on; no error comes back to the
                        // caller.
                        try
                        {
                            string ssum = getCol.ToString();
                            decimal dbl;
                            dbl = 0;

                            // Only GB1 is matched here, so rows that differ in GB2 fall into the
                            // same level 1 row.
                            DataRow[] dr = dtLevel1.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                            if (dr.Length == 0)//nhap moi**
                            {
                                DataRow dSumray = dtLevel1.NewRow();
                                dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                                dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                                // GB2 and its description come from the first dt row seen for that
                                // GB1 and stay as they are while other GB2 values are added in.
                                dSumray["GB2"] = dt.Rows[i]["GB2"].ToString();
                                dSumray["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();

                                //if HIDE++++++++++
                                if (dt.Rows[i][ssum].ToString().Trim() == "**********")
                                {
                                    dSumray[ssum + "_SUM"] = System.DBNull.Value;
                                    dtLevel1.Rows.Add(dSumray);
                                }
                                else
                                {
                                    dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                    dSumray[ssum + "_SUM"] = dbl;
                                    dtLevel1.Rows.Add(dSumray);
                                }
                            }
                            else
                            {

                                //if HIDE++++++++++
                                if (sIsWageHideOrNotPaydate == "Y")
                                    dr[0][ssum + "_SUM"] = System.DBNull.Value;
                                else
                                {
                                    if (dt.Rows[i][ssum].ToString().Trim() != "**********")
                                    {
                                        dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                        // The running total is added as in the pair loop; for
                                        // example, pairs (A,X)=10, (A,Y)=5 and (B,X)=7 give level
                                        // 1 totals of 15 for A and 7 for B.
                                        dr[0][ssum + "_SUM"] = dbl + (dr[0][ssum + "_SUM"].ToString().Trim() == "" ? 0 : decimal.Parse(dr[0][ssum + "_SUM"].ToString()));
                                    }
                                }

                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Add all wage code
                if (alist.Count <= 0)
                {
                    // With no numeric columns, each distinct GB1 and GB2 pair is still listed once
                    // so the group headings exist.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr = dtLevel2.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "' and GB2='" + (dt.Rows[i]["GB2"]).ToString().Replace("'", "''") + "'");
                        if (dr.Length == 0)//nhap moi*****
                        {
                            DataRow dSumray = dtLevel2.NewRow();
                            dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                            dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            dSumray["GB2"] = dt.Rows[i]["GB2"].ToString();
                            dSumray["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            dtLevel2.Rows.Add(dSumray);
                        }
                    }

                    // The same listing for level 1, one row per GB1, with GB2 from the first dt
                    // row of that group.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr = dtLevel1.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                        if (dr.Length == 0)//nhap moi****
                        {
                            DataRow dSumray = dtLevel1.NewRow();
                            dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                            dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            dSumray["GB2"] = dt.Rows[i]["GB2"].ToString();
                            dSumray["GRPBY2DESCR"] = dt.Rows[i]["GRPBY2DESCR"].ToString();
                            dtLevel1.Rows.Add(dSumray);
                        }
                    }
                }

            }
            // Always returns true; exceptions other than those caught in the level 1 loop reach
            // the caller.
            return true;
        }

        /// <summary>
        /// Builds two tables that are both grouped by GB1 alone, each with a "&lt;column&gt;_SUM"
        /// per numeric column, so the two receive the same rows and totals. dt must have GB1 and
        /// GRPBY1DESCR columns.
        /// </summary>
        public bool OpenTranSumTableByGroup11(ref DbConnect DbConn, bool bWithTrans, string sTableLevel2, string sTableLevel1, string sGroupby1, DataTable dt)
        {
            // The flag is read from the session token as in the other summing methods; only "Y"
            // changes the totals.
            string sIsWageHideOrNotPaydate = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            DataTable dtLevel2 = new DataTable();
            dtLevel2.TableName = sTableLevel2;
            dtLevel2.Columns.Add("GB1", typeof(string));
            dtLevel2.Columns.Add("GRPBY1DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(dtLevel2);

            DataTable dtLevel1 = new DataTable();
            dtLevel1.TableName = sTableLevel1;
            dtLevel1.Columns.Add("GB1", typeof(string));
            dtLevel1.Columns.Add("GRPBY1DESCR", typeof(string));
            DbConn.dbDataSet.Tables.Add(dtLevel1);

            ArrayList alist = new ArrayList();
            ArrayList alistIncludeField = new ArrayList();

            DataRow[] drTypeFind = null;
            DataTable colTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();

            // With no rows in dt, both tables keep only their two key columns and get no rows.
            if (dt.Rows.Count > 0)
            {

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // The metadata names are not cleaned up here, so a column is matched either by
                    // its exact name or by the name wrapped in square brackets; a metadata name
                    // with spaces does not match.
                    drTypeFind = colTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "' OR ColumnName='[" + dt.Columns[i].ColumnName + "]'");

                    if (drTypeFind.Length > 0)
                    {
                        // The numeric test here covers FLOAT, DOUBLE, SINGLE and DECIMAL; a
                        // FieldType containing VARBINARY gets no sum column in this method.
                        if (drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("FLOAT") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("SINGLE") || drTypeFind[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL"))
                        {
                            dtLevel2.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtLevel2.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            alist.Add(dt.Columns[i].ColumnName);


                            dtLevel1.Columns.Add(dt.Columns[i].ColumnName + "_SUM", typeof(decimal));
                            dtLevel1.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            alistIncludeField.Add(dt.Columns[i].ColumnName);

                        }
                    }

                }


                // Add all numeric field
                // Add all Level 2
                foreach (object getCol in alist)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        string ssum = getCol.ToString();
                        decimal dbl;
                        dbl = 0;

                        // The first numeric column creates one level 2 row per distinct GB1, and
                        // later columns add into those rows.
                        DataRow[] dr = dtLevel2.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                        if (dr.Length == 0)//nhap moi*****
                        {
                            DataRow dSumray = dtLevel2.NewRow();
                            dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                            dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();

                            //if HIDE++++++++++
                            if (dt.Rows[i][ssum].ToString().Trim() == "**********")
                            {
                                dSumray[ssum + "_SUM"] = System.DBNull.Value;
                                dtLevel2.Rows.Add(dSumray);
                            }
                            else
                            {
                                dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                dSumray[ssum + "_SUM"] = dbl;
                                dtLevel2.Rows.Add(dSumray);
                            }
                        }
                        else
                        {

                            //if HIDE++++++++++
                            if (sIsWageHideOrNotPaydate == "Y")
                                dr[0][ssum + "_SUM"] = System.DBNull.Value;
                            else
                            {
                                if (dt.Rows[i][ssum].ToString().Trim() != "**********")
                                {
                                    dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                    dr[0][ssum + "_SUM"] = dbl + (dr[0][ssum + "_SUM"].ToString().Trim() == "" ? 0 : decimal.Parse(dr[0][ssum + "_SUM"].ToString()));
                                }
                            }

                        }

                    }
                }
                // Add all Level 1
                foreach (object getCol in alistIncludeField)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {

                        string ssum = getCol.ToString();
                        decimal dbl;
                        dbl = 0;

                        // The level 1 pass repeats the level 2 pass with the same key, so the
                        // values it finds and adds are the same.
                        DataRow[] dr = dtLevel1.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                        if (dr.Length == 0)//nhap moi*****
                        {
                            DataRow dSumray = dtLevel1.NewRow();
                            dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                            dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();

                            //if HIDE++++++++++
                            if (dt.Rows[i][ssum].ToString().Trim() == "**********")
                            {
                                dSumray[ssum + "_SUM"] = System.DBNull.Value;
                                dtLevel1.Rows.Add(dSumray);
                            }
                            else
                            {
                                dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                dSumray[ssum + "_SUM"] = dbl;
                                dtLevel1.Rows.Add(dSumray);
                            }
                        }
                        else
                        {

                            //if HIDE++++++++++
                            if (sIsWageHideOrNotPaydate == "Y")
                                dr[0][ssum + "_SUM"] = System.DBNull.Value;
                            else
                            {
                                if (dt.Rows[i][ssum].ToString().Trim() != "**********")
                                {
                                    dbl = (dt.Rows[i][ssum].ToString() == "") ? 0 : decimal.Parse(dt.Rows[i][ssum].ToString());
                                    dr[0][ssum + "_SUM"] = dbl + (dr[0][ssum + "_SUM"].ToString().Trim() == "" ? 0 : decimal.Parse(dr[0][ssum + "_SUM"].ToString()));
                                }
                            }

                        }

                    }
                }

                // Add all wage code
                if (alist.Count <= 0)
                {
                    // With no numeric columns, each distinct GB1 is listed once in both tables,
                    // without totals.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr = dtLevel2.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                        if (dr.Length == 0)//nhap moi
                        {
                            DataRow dSumray = dtLevel2.NewRow();
                            dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                            dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            dtLevel2.Rows.Add(dSumray);
                        }
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow[] dr = dtLevel1.Select("GB1='" + (dt.Rows[i]["GB1"]).ToString().Replace("'", "''") + "'");
                        if (dr.Length == 0)//nhap moi
                        {
                            DataRow dSumray = dtLevel1.NewRow();
                            dSumray["GB1"] = dt.Rows[i]["GB1"].ToString();
                            dSumray["GRPBY1DESCR"] = dt.Rows[i]["GRPBY1DESCR"].ToString();
                            dtLevel1.Rows.Add(dSumray);
                        }
                    }
                }


            }
            // Always returns true; any parse error or missing column is thrown to the caller.
            return true;
        }
    }
}
