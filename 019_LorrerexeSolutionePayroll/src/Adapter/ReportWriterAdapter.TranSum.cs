/*
 * Builds the in-memory tables a report writer uses for sorting and totals: one method picks a SQL
 * column type for wage columns, one reorders rows by a key, and four add total tables to
 * DbConn.dbDataSet. Each total method reads the wage-hide flag from the session's EPayrollToken,
 * finds the numeric columns of the input table by looking them up by name and FieldType in the
 * dataset's ColumnTable, and adds a decimal <name>_SUM column for each. It then fills either a
 * single grand-total row or one row per group key (GB1, or GB1 with GB2). Cells holding **********
 * are left out of totals, empty or null cells count as zero, and any other text goes through
 * decimal.Parse. ColumnTable must already be in DbConn.dbDataSet before a total method runs, and a
 * table name already in that dataset makes the Add call throw.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Returns the SQL type text, with a leading space, for a column named value: "
        /// VARCHAR(max)" when the name is a wage column and the hide flag is set, otherwise "
        /// float". The wage names are substring matches, so NEW_SALARY_2 qualifies, but AMT and
        /// TAMT need an exact match, so TOTAL_AMT does not.
        /// </summary>
        public string HideWageCol(string value)
        {
            string sIsWageHIde = EPayrollSession.sIsWageHIde;
            string sColType = " float";
            // Both Y and Q count as hiding here, whereas the total methods below react only to Y.
            if ((value.Contains("NEW_SALARY") || value.Contains("INCREMENT_SALARY") || value.Contains("OLD_SALARY") || value.Contains("GROSS_PAY") || value.Contains("OLD_SALARY") || value.Contains("INCREMENT_AMT") || value.Contains("EXTRA_SALARY") || value.Contains("BASE_WAGE") || value == "AMT" || value == "TAMT") && (sIsWageHIde == "Y" || sIsWageHIde == "Q"))
                sColType = " VARCHAR(max)";

            return sColType;
        }

        /// <summary>
        /// Copies dtUnSorted into a new table with the same schema, ordered by the trimmed text of
        /// sUniqueSortField under AlphanumComparatorFast. Returns true on success; on an exception
        /// it stores the message in sErrMsg and returns false.
        /// </summary>
        public bool SortTable(string sUniqueSortField, DataTable dtUnSorted, ref DataTable dtSorted)
        {
            DataRow[] tempsortRows;
            string sNoSortList = String.Empty;
            bool bResult = true;
            // dtSorted is replaced before the try, so the caller's reference points at the new
            // empty clone even when sorting later fails.
            dtSorted = dtUnSorted.Clone();
            dtSorted.Clear();
            dtSorted.AcceptChanges();

            try
            {

                System.Collections.Generic.List<string> listSort = new System.Collections.Generic.List<string>();
                for (int j = 0; j < dtUnSorted.Rows.Count; j++)
                {
                    // Keys are converted to text and trimmed, so a numeric key is sorted by its
                    // string form.
                    listSort.Add(dtUnSorted.Rows[j][sUniqueSortField].ToString().Trim());
                }
                string[] listSortArray = listSort.ToArray();
                Array.Sort(listSortArray, new Lorrerex.PayrollCore.Lib.AlphanumComparatorFast());
                foreach (string sGroupby in listSortArray)
                {
                    // Sorting puts equal keys next to each other, so comparing with the last key
                    // handled copies each key's rows only once. Example: keys B, A, B sort to A,
                    // B, B, and the second B is skipped because the first B already copied both B
                    // rows.
                    if (sNoSortList != sGroupby)
                    {
                        // Select fetches every row with this key in table order, so rows that
                        // share a key keep their original relative order; single quotes in the key
                        // are doubled so the filter literal stays valid.
                        tempsortRows = dtUnSorted.Select(sUniqueSortField + "='" + sGroupby.Replace("'", "''") + "'");
                        foreach (DataRow dr in tempsortRows)
                            dtSorted.Rows.Add(dr.ItemArray);

                        // Records the key just handled so the duplicate check above can skip its
                        // repeats.
                        sNoSortList = sGroupby;
                    }
                }
            }
            catch (Exception ERR)
            {
                // Rows copied before the failure stay in dtSorted.
                bResult = false;
                sErrMsg = ERR.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Adds a table named sTableName to DbConn.dbDataSet holding one grand-total row, with a
        /// decimal &lt;column&gt;_SUM field for each numeric column of dt, summed over all of dt's
        /// rows. Returns true whenever it finishes; parse failures or a missing ColumnTable throw
        /// instead.
        /// </summary>
        public Boolean OpenTranSumTable(ref DbConnect DbConn, Boolean bWithTrans, String sTableName, DataTable dt)
        {
            // The flag comes from the EPayrollToken in the HTTP session; a missing token or an
            // empty flag gives "", which leaves totals visible.
            string sIsWageHIde = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null) && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            DataTable dtTranSumTable = new DataTable();
            dtTranSumTable.TableName = sTableName;
            // The table is added to the dataset before it is filled, so the rows added below
            // appear in the dataset under sTableName.
            DbConn.dbDataSet.Tables.Add(dtTranSumTable);
            ArrayList theColumnList = new ArrayList();

            DataRow[] foundRow = null;
            //For col not show , space to '_' Column Type '[' or ']' to ''
            DataTable dtColTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
            // Copy keeps the source's row order, so index k points at the same entry in both
            // tables. Example: "[Base Wage]" becomes Base_Wage, matching dt's column name.
            for (int k = 0; k < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; k++)
                dtColTable.Rows[k]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[k]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");

            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Only columns described in ColumnTable can be totalled; a dt column with no entry
                // gets no _SUM column, and when several entries match, the first one's FieldType
                // decides.
                foundRow = dtColTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "'");
                if (foundRow.Length != 0)
                {
                    // FieldType is matched by substring after upper-casing, so BIGINT, SMALLINT or
                    // DECIMAL(18,2) all qualify. INT is accepted only in this method; none of the
                    // grouped methods below include it.
                    if ((foundRow[0]["FieldType"].ToString().ToUpper().Contains("FLOAT")) ||
                    (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE")) ||
                    (foundRow[0]["FieldType"].ToString().ToUpper().Contains("SINGLE")) ||
                    (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL")) ||
                    (foundRow[0]["FieldType"].ToString().ToUpper().Contains("INT")) ||
                    (foundRow[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY")))
                        {
                        // The total column is named by appending _SUM to the source name and typed
                        // decimal. DefaultValue 0 makes each new row start every sum at zero.
                        dtTranSumTable.Columns.Add(dt.Columns[i].ColumnName + "_SUM", Type.GetType("System.Decimal"));//to exceed decimal(30,x) precision
                        dtTranSumTable.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                        theColumnList.Add(dt.Columns[i].ColumnName);
                    }
                }
            }

            // Only this one row is ever built, so the table always has exactly one row even when
            // dt is empty, and each sum is then 0, or DBNull under flag Y.
            DataRow drNewrow = dtTranSumTable.NewRow();
            foreach (object oj in theColumnList)
            {
                string sColumnName = oj.ToString();
                // The running total restarts at zero for each column.
                decimal dColumnValue = Decimal.Zero;

                for (int k = 0; k < dt.Rows.Count; k++)
                {

                    // Cells equal to ********** after trimming are skipped, DBNull and empty text
                    // count as zero, and any other text must parse as a decimal or the call
                    // throws. Example: 100.50, "", **********, 200 give 300.50.
                    if (dt.Rows[k][sColumnName].ToString().Trim() != "**********")
                        dColumnValue += dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                }
                // Only flag Y blanks the total; the sum is still computed, then replaced with
                // DBNull.
                if (sIsWageHIde == "Y")
                    drNewrow[sColumnName + "_SUM"] = DBNull.Value;
                else
                    drNewrow[sColumnName + "_SUM"] = dColumnValue;

            }

            dtTranSumTable.Rows.Add(drNewrow);
            return true;
        }

        /// <summary>
        /// Adds a table named sTableName with one row per distinct GB1 of dt, in order of first
        /// appearance, holding GB1, GRPBY1DESCR and a decimal _SUM per numeric column. dt must have
        /// GB1 and GRPBY1DESCR columns. With no rows in dt the table gets only the two key columns
        /// and no rows. Returns true whenever it finishes.
        /// </summary>
        public Boolean OpenTranSumTableByGroup1(ref DbConnect DbConn, Boolean bWithTrans, String sTableName, String sGroupby1, DataTable dt)
        {
            string sIsWageHIde = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null) && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            DataTable dtTranSumTable = new DataTable();
            dtTranSumTable.TableName = sTableName;
            // The key columns are added before any _SUM column, so they come first in the table.
            dtTranSumTable.Columns.Add("GB1", Type.GetType("System.String"));
            dtTranSumTable.Columns.Add("GRPBY1DESCR", Type.GetType("System.String"));
            DbConn.dbDataSet.Tables.Add(dtTranSumTable);


            ArrayList theColumnList = new ArrayList();

            // Numeric columns are looked for only when dt has rows; otherwise theColumnList stays
            // empty and no _SUM columns exist.
            if (dt.Rows.Count > 0)
            {
                DataRow[] foundRow = null;
                //For col not show , space to '_' Column Type '[' or ']' to ''
                DataTable dtColTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
                for (int k = 0; k < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; k++)
                    dtColTable.Rows[k]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[k]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    foundRow = dtColTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "'");
                    if (foundRow.Length != 0)
                    {
                        // INT is not in this list, so integer columns get no total here, while
                        // VARBINARY is still accepted.
                        if ((foundRow[0]["FieldType"].ToString().ToUpper().Contains("FLOAT")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("SINGLE")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY")))
                            {
                            dtTranSumTable.Columns.Add(dt.Columns[i].ColumnName + "_SUM", Type.GetType("System.Decimal"));//to exceed decimal(30,x) precision
                            dtTranSumTable.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            theColumnList.Add(dt.Columns[i].ColumnName);
                        }
                    }
                }
            }
            // The outer loop runs per column and the inner one per row, so during the first
            // column's pass each group's row gets created, and every later column's pass finds
            // that row already present and adds into its default 0.
            foreach (object oj in theColumnList)
            {
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    string sColumnName = oj.ToString();
                    decimal dColumnValue = Decimal.Zero;

                    #region find existing row and update, else new the row
                    // The lookup matches GB1 by its ToString text, with single quotes doubled to
                    // keep the filter literal valid.
                    DataRow[] foundRowSum = dtTranSumTable.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "'");
                    // A group's row is created from its first dt row: that row's value is stored
                    // as the starting sum, or DBNull when it is masked.
                    if (foundRowSum.Length == 0)
                    {
                        DataRow drNewrow = dtTranSumTable.NewRow();
                        drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                        drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                        if (dt.Rows[k][sColumnName].ToString().Trim() == "**********")
                        {
                            drNewrow[sColumnName + "_SUM"] = DBNull.Value;
                            dtTranSumTable.Rows.Add(drNewrow);
                        }
                        else
                        {
                            dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                            drNewrow[sColumnName + "_SUM"] = dColumnValue;
                            dtTranSumTable.Rows.Add(drNewrow);
                        }
                    }
                    else
                    {
                        // With flag Y, each later row of an existing group sets that sum to DBNull
                        // instead of adding to it.
                        if (sIsWageHIde == "Y")
                            foundRowSum[0][sColumnName + "_SUM"] = DBNull.Value;
                        else
                        {
                            if (dt.Rows[k][sColumnName].ToString().Trim() != "**********")
                            {
                                dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                // The stored sum is read back as text, so an empty or DBNull sum
                                // counts as zero. Example: a group with rows 10, **********, 2.5
                                // ends at 12.5; if its first row is masked, the sum starts as
                                // DBNull and the later rows add up from zero.
                                foundRowSum[0][sColumnName + "_SUM"] = dColumnValue + (foundRowSum[0][sColumnName + "_SUM"].ToString().Trim() == "" ? Decimal.Zero : decimal.Parse(foundRowSum[0][sColumnName + "_SUM"].ToString()));
                            }
                        }
                    }
                    #endregion
                }
            }
            //Create 0 grouped row if no any numeric columns to sum by.
            if (theColumnList.Count <= 0)
            {
                // Runs only when no numeric column was found, so each distinct GB1 still gets a
                // row holding just its key and description.
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    DataRow[] foundRowSum = dtTranSumTable.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "'");
                    if (foundRowSum.Length == 0)
                    {
                        DataRow drNewrow = dtTranSumTable.NewRow();
                        drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                        drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                        dtTranSumTable.Rows.Add(drNewrow);
                    }
                }
            }
            // Returns true whenever it finishes; parse errors and missing GB1 or GRPBY1DESCR
            // columns surface as exceptions.
            return true;
        }

        /// <summary>
        /// Builds two grouped total tables in DbConn.dbDataSet: sTableLevel2, keyed on GB1 and GB2,
        /// and sTableLevel1, keyed on GB1 when there are numeric columns. Both get GB1,
        /// GRPBY1DESCR, GB2, GRPBY2DESCR and the same _SUM columns, summed by the same rules as
        /// OpenTranSumTableByGroup1. dt must carry all four key columns.
        /// </summary>
        public Boolean OpenTranSumTableByGroup12(ref DbConnect DbConn, Boolean bWithTrans, String sTableLevel2, String sTableLevel1, String sGroupby1, String sGroupby2
            , DataTable dt)
        {
            string sIsWageHIde = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null) && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            DataTable dtTranSumTable = new DataTable();
            dtTranSumTable.TableName = sTableLevel2;
            dtTranSumTable.Columns.Add("GB1", Type.GetType("System.String"));
            dtTranSumTable.Columns.Add("GRPBY1DESCR", Type.GetType("System.String"));
            dtTranSumTable.Columns.Add("GB2", Type.GetType("System.String"));
            dtTranSumTable.Columns.Add("GRPBY2DESCR", Type.GetType("System.String"));
            DbConn.dbDataSet.Tables.Add(dtTranSumTable);

            // The level-1 table carries the GB2 columns too, although its summing pass below
            // matches on GB1 alone.
            DataTable dtTranSumTable1 = new DataTable();
            dtTranSumTable1.TableName = sTableLevel1;
            dtTranSumTable1.Columns.Add("GB1", Type.GetType("System.String"));
            dtTranSumTable1.Columns.Add("GRPBY1DESCR", Type.GetType("System.String"));
            dtTranSumTable1.Columns.Add("GB2", Type.GetType("System.String"));
            dtTranSumTable1.Columns.Add("GRPBY2DESCR", Type.GetType("System.String"));
            DbConn.dbDataSet.Tables.Add(dtTranSumTable1);

            ArrayList theColumnList = new ArrayList();
            ArrayList theColumnList1 = new ArrayList();
            //For col not show , space to '_' Column Type '[' or ']' to ''
            DataTable dtColTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();

            DataRow[] foundRow = null;
            // When dt has no rows, both tables are left with only their key columns and no rows.
            if (dt.Rows.Count > 0)
            {
                for (int k = 0; k < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; k++)
                    dtColTable.Rows[k]["ColumnName"] = DbConn.dbDataSet.Tables["ColumnTable"].Rows[k]["ColumnName"].ToString().Trim().Replace(" ", "_").Replace("[", "").Replace("]", "");

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    foundRow = dtColTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "'");
                    if (foundRow.Length != 0)
                    {
                        if ((foundRow[0]["FieldType"].ToString().ToUpper().Contains("FLOAT")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("SINGLE")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL")) ||
                            (foundRow[0]["FieldType"].ToString().ToUpper().Contains("VARBINARY")))
                            {
                            // Each numeric column gets a _SUM column in both tables, and both
                            // lists receive the same name, so the two passes below cover the same
                            // columns.
                            dtTranSumTable.Columns.Add(dt.Columns[i].ColumnName + "_SUM", Type.GetType("System.Decimal"));//to exceed decimal(30,x) precision
                            dtTranSumTable.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            theColumnList.Add(dt.Columns[i].ColumnName);

                            dtTranSumTable1.Columns.Add(dt.Columns[i].ColumnName + "_SUM", Type.GetType("System.Decimal"));//to exceed decimal(30,x) precision
                            dtTranSumTable1.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            theColumnList1.Add(dt.Columns[i].ColumnName);
                        }
                    }
                }

                foreach (object oj in theColumnList)
                {
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        string sColumnName = oj.ToString();
                        decimal dColumnValue = Decimal.Zero;

                        #region find existing row and update, else new the row
                        // Level-2 rows match on both keys. Example: rows (A,X), (A,Y), (A,X) give
                        // two rows, A/X summing the first and third and A/Y holding the second.
                        DataRow[] foundRowSum = dtTranSumTable.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[k]["GB2"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            drNewrow["GB2"] = dt.Rows[k]["GB2"].ToString();
                            drNewrow["GRPBY2DESCR"] = dt.Rows[k]["GRPBY2DESCR"].ToString();
                            if (dt.Rows[k][sColumnName].ToString().Trim() == "**********")
                            {
                                drNewrow[sColumnName + "_SUM"] = DBNull.Value;
                                dtTranSumTable.Rows.Add(drNewrow);
                            }
                            else
                            {

                                // Same parse rule as in the grand total: empty text is zero, other
                                // text must be a decimal.
                                dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                drNewrow[sColumnName + "_SUM"] = dColumnValue;
                                dtTranSumTable.Rows.Add(drNewrow);
                            }
                        }
                        else
                        {
                            if (sIsWageHIde == "Y")
                                foundRowSum[0][sColumnName + "_SUM"] = DBNull.Value;
                            else
                            {
                                if (dt.Rows[k][sColumnName].ToString().Trim() != "**********")
                                {
                                    dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                    // The existing sum is re-read as text and added to, so a
                                    // DBNull sum restarts from zero.
                                    foundRowSum[0][sColumnName + "_SUM"] = dColumnValue + (foundRowSum[0][sColumnName + "_SUM"].ToString().Trim() == "" ? Decimal.Zero : decimal.Parse(foundRowSum[0][sColumnName + "_SUM"].ToString()));
                                }
                            }
                        }
                        #endregion
                    }
                }

                foreach (object oj1 in theColumnList1)
                {
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        // Exceptions in this pass are caught per row and column and discarded, so
                        // the pass continues with the next row and that value is not added to the
                        // level-1 total.
                        try
                        {
                        string sColumnName = oj1.ToString();
                        decimal dColumnValue = Decimal.Zero;

                        #region find existing row and update, else new the row
                        // Only GB1 is matched here, so all GB2 values under one GB1 fold into a
                        // single level-1 row.
                        DataRow[] foundRowSum = dtTranSumTable1.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable1.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            // GB2 and its description come from the dt row that created this
                            // level-1 row, which is the first row seen for that GB1.
                            drNewrow["GB2"] = dt.Rows[k]["GB2"].ToString();
                            drNewrow["GRPBY2DESCR"] = dt.Rows[k]["GRPBY2DESCR"].ToString();
                            if (dt.Rows[k][sColumnName].ToString().Trim() == "**********")
                            {
                                drNewrow[sColumnName + "_SUM"] = DBNull.Value;
                                dtTranSumTable1.Rows.Add(drNewrow);
                            }
                            else
                            {

                                dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                drNewrow[sColumnName + "_SUM"] = dColumnValue;
                                dtTranSumTable1.Rows.Add(drNewrow);
                            }
                        }
                        else
                        {
                            // As in the level-2 pass, flag Y sets an existing group's sum to
                            // DBNull.
                            if (sIsWageHIde == "Y")
                                foundRowSum[0][sColumnName + "_SUM"] = DBNull.Value;
                            else
                            {
                                if (dt.Rows[k][sColumnName].ToString().Trim() != "**********")
                                {
                                    dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                    // Example: GB1 A with rows (A,X)=5 and (A,Y)=3 gives one
                                    // level-1 row with 8, while level 2 keeps 5 and 3 apart.
                                    foundRowSum[0][sColumnName + "_SUM"] = dColumnValue + (foundRowSum[0][sColumnName + "_SUM"].ToString().Trim() == "" ? Decimal.Zero : decimal.Parse(foundRowSum[0][sColumnName + "_SUM"].ToString()));
                                }
                            }
                        }
                        #endregion
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                //Create 0 grouped row if no any numeric columns to sum by.
                if (theColumnList.Count <= 0)
                {
                    // With no numeric columns, level 2 gets one row per GB1 and GB2 pair carrying
                    // only keys and descriptions.
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        DataRow[] foundRowSum = dtTranSumTable.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[k]["GB2"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            drNewrow["GB2"] = dt.Rows[k]["GB2"].ToString();
                            drNewrow["GRPBY2DESCR"] = dt.Rows[k]["GRPBY2DESCR"].ToString();
                            dtTranSumTable.Rows.Add(drNewrow);
                        }
                    }
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        // This lookup matches both GB1 and GB2, so in this branch the level-1
                        // table also gets one row per pair rather than one per GB1.
                        DataRow[] foundRowSum = dtTranSumTable1.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "' and GB2='" + dt.Rows[k]["GB2"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable1.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            drNewrow["GB2"] = dt.Rows[k]["GB2"].ToString();
                            drNewrow["GRPBY2DESCR"] = dt.Rows[k]["GRPBY2DESCR"].ToString();
                            dtTranSumTable1.Rows.Add(drNewrow);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Builds two grouped total tables, sTableLevel2 and sTableLevel1, each with GB1,
        /// GRPBY1DESCR and one _SUM per numeric column, and both keyed on GB1 alone. They are
        /// filled by the same steps from the same rows, so their contents match. dt must carry GB1
        /// and GRPBY1DESCR, and the method returns true whenever it finishes.
        /// </summary>
        public Boolean OpenTranSumTableByGroup11(ref DbConnect DbConn, Boolean bWithTrans, String sTableLevel2, String sTableLevel1, String sGroupby1
            , DataTable dt)
        {
            string sIsWageHIde = (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"] != null) && !string.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde)) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde : "";

            DataTable dtTranSumTable = new DataTable();
            dtTranSumTable.TableName = sTableLevel2;
            dtTranSumTable.Columns.Add("GB1", Type.GetType("System.String"));
            dtTranSumTable.Columns.Add("GRPBY1DESCR", Type.GetType("System.String"));
            DbConn.dbDataSet.Tables.Add(dtTranSumTable);

            DataTable dtTranSumTable1 = new DataTable();
            dtTranSumTable1.TableName = sTableLevel1;
            dtTranSumTable1.Columns.Add("GB1", Type.GetType("System.String"));
            dtTranSumTable1.Columns.Add("GRPBY1DESCR", Type.GetType("System.String"));
            DbConn.dbDataSet.Tables.Add(dtTranSumTable1);

            ArrayList theColumnList = new ArrayList();
            ArrayList theColumnList1 = new ArrayList();
            DataRow[] foundRow = null;
            // ColumnTable names are not normalised in this method; instead the lookup below
            // accepts the bare name or the name in square brackets.
            DataTable dtColTable = DbConn.dbDataSet.Tables["ColumnTable"].Copy();
            if (dt.Rows.Count > 0)
            {
                // Level1
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Matches an entry stored as NET_PAY or as [NET_PAY]. Entries are not trimmed
                    // and their spaces are not turned into underscores here, so an entry with
                    // surrounding spaces finds no column.
                    foundRow = dtColTable.Select("ColumnName='" + dt.Columns[i].ColumnName + "' OR ColumnName='[" + dt.Columns[i].ColumnName + "]'");
                    if (foundRow.Length != 0)
                    {
                        // Only FLOAT, DOUBLE, SINGLE and DECIMAL qualify here, so INT and
                        // VARBINARY columns get no total.
                        if ((foundRow[0]["FieldType"].ToString().ToUpper().Contains("FLOAT")) ||
                        (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DOUBLE")) ||
                        (foundRow[0]["FieldType"].ToString().ToUpper().Contains("SINGLE")) ||
                        (foundRow[0]["FieldType"].ToString().ToUpper().Contains("DECIMAL")))
                        {
                            dtTranSumTable.Columns.Add(dt.Columns[i].ColumnName + "_SUM", Type.GetType("System.Decimal"));//to exceed decimal(30,x) precision
                            dtTranSumTable.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            theColumnList.Add(dt.Columns[i].ColumnName);

                            dtTranSumTable1.Columns.Add(dt.Columns[i].ColumnName + "_SUM", Type.GetType("System.Decimal"));//to exceed decimal(30,x) precision
                            dtTranSumTable1.Columns[dt.Columns[i].ColumnName + "_SUM"].DefaultValue = 0;
                            theColumnList1.Add(dt.Columns[i].ColumnName);
                        }
                    }
                }

                // The first column's pass creates one row per GB1; later columns find those rows
                // and add into their default 0.
                foreach (object oj in theColumnList)
                {
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        string sColumnName = oj.ToString();
                        decimal dColumnValue = Decimal.Zero;

                        #region find existing row and update, else new the row
                        // This lookup filters on GB1 alone, so each GB1 gets one row in the
                        // sTableLevel2 table.
                        DataRow[] foundRowSum = dtTranSumTable.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            // A masked first value leaves the group's sum as DBNull, which later
                            // rows then treat as zero.
                            if (dt.Rows[k][sColumnName].ToString().Trim() == "**********")
                            {
                                drNewrow[sColumnName + "_SUM"] = DBNull.Value;
                                dtTranSumTable.Rows.Add(drNewrow);
                            }
                            else
                            {

                                dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                drNewrow[sColumnName + "_SUM"] = dColumnValue;
                                dtTranSumTable.Rows.Add(drNewrow);
                            }
                        }
                        else
                        {
                            // Flag Y sets an existing group's sum to DBNull instead of adding to
                            // it.
                            if (sIsWageHIde == "Y")
                                foundRowSum[0][sColumnName + "_SUM"] = DBNull.Value;
                            else
                            {
                                if (dt.Rows[k][sColumnName].ToString().Trim() != "**********")
                                {
                                    dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                    // Example: GB1 values A, B, A with 4, 6, 1 give A=5 and B=6.
                                    foundRowSum[0][sColumnName + "_SUM"] = dColumnValue + (foundRowSum[0][sColumnName + "_SUM"].ToString().Trim() == "" ? Decimal.Zero : decimal.Parse(foundRowSum[0][sColumnName + "_SUM"].ToString()));
                                }
                            }
                        }
                        #endregion
                    }
                }

                // Repeats the same pass for the level-1 table, so it ends with the same rows and
                // sums as the level-2 table.
                foreach (object oj in theColumnList1)
                {
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {

                        string sColumnName = oj.ToString();
                        decimal dColumnValue = Decimal.Zero;

                        #region find existing row and update, else new the row
                        // The sTableLevel1 table holds one row per GB1.
                        DataRow[] foundRowSum = dtTranSumTable1.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable1.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            if (dt.Rows[k][sColumnName].ToString().Trim() == "**********")
                            {
                                drNewrow[sColumnName + "_SUM"] = DBNull.Value;
                                dtTranSumTable1.Rows.Add(drNewrow);
                            }
                            else
                            {

                                // Empty text is zero; other text must parse as a decimal, or the
                                // call throws.
                                dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                drNewrow[sColumnName + "_SUM"] = dColumnValue;
                                dtTranSumTable1.Rows.Add(drNewrow);
                            }
                        }
                        else
                        {
                            if (sIsWageHIde == "Y")
                                foundRowSum[0][sColumnName + "_SUM"] = DBNull.Value;
                            else
                            {
                                if (dt.Rows[k][sColumnName].ToString().Trim() != "**********")
                                {
                                    // The stored sum is re-read as text, so an empty or DBNull
                                    // value counts as zero.
                                    dColumnValue = dt.Rows[k][sColumnName].ToString() == "" ? Decimal.Zero : decimal.Parse(dt.Rows[k][sColumnName].ToString());
                                    foundRowSum[0][sColumnName + "_SUM"] = dColumnValue + (foundRowSum[0][sColumnName + "_SUM"].ToString().Trim() == "" ? Decimal.Zero : decimal.Parse(foundRowSum[0][sColumnName + "_SUM"].ToString()));
                                }
                            }
                        }
                        #endregion

                    }
                }
                //Create 0 grouped row if no any numeric columns to sum by.
                if (theColumnList.Count <= 0)
                {
                    // With no numeric columns, each table gets one row per distinct GB1 carrying
                    // only the key and description.
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        DataRow[] foundRowSum = dtTranSumTable.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            dtTranSumTable.Rows.Add(drNewrow);
                        }
                    }
                    for (int k = 0; k < dt.Rows.Count; k++)
                    {
                        DataRow[] foundRowSum = dtTranSumTable1.Select("GB1='" + dt.Rows[k]["GB1"].ToString().Replace("'", "''") + "'");
                        if (foundRowSum.Length == 0)
                        {
                            DataRow drNewrow = dtTranSumTable1.NewRow();
                            drNewrow["GB1"] = dt.Rows[k]["GB1"].ToString();
                            drNewrow["GRPBY1DESCR"] = dt.Rows[k]["GRPBY1DESCR"].ToString();
                            dtTranSumTable1.Rows.Add(drNewrow);
                        }
                    }
                }
            }
            return true;
        }
    }
}
