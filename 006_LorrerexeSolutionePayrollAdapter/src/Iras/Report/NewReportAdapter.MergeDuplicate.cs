/*
 * Collapses repeated per-employee rows in a payroll report DataSet, acting only on whichever of a
 * fixed set of named tables it holds. Some tables go to RemoveDuplicateRows with a key column, and
 * others are reduced to rows distinct over all columns through DefaultView.ToTable(true); either
 * way the result replaces the old table under its name, removed first and then added. Five tables
 * are merged in place: rows sharing a trimmed EMP_NO are copied out and grouped, each group
 * becomes its first row with chosen amount columns summed, then the originals are deleted and the
 * merged row imported back. The refund table instead keeps three copies of the first row for any
 * employee with more than three rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class.ePayroll.Iras.Report;


namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter : AbstractAdapter
    {
        /// <summary>
        /// Changes the given DataSet in place and returns that same instance; a null DataSet, or
        /// one with no tables, comes back as it was. Tables are found only by exact name, so a
        /// table that is absent just skips its step. Each block touches only its own table, except
        /// that dt_Main is handled only inside the dt_mco_version step.
        /// </summary>
        public DataSet MergeDuplicateData(DataSet tempds)
        {
            // The && short-circuits, so a null DataSet never reaches Tables and every lookup below
            // can assume a non-null collection.
            if (tempds != null && tempds.Tables.Count > 0)
            {
                DataTable dt = new DataTable();

                if (tempds.Tables.Contains("dt_IR8E_MAIN"))
                {
                    // The old table is removed before the result is added because
                    // DataTableCollection.Add rejects a second table whose name is already in the
                    // set. Add appends, so each swapped table moves to the end of the DataSet's
                    // table order.
                    dt = RemoveDuplicateRows(tempds.Tables["dt_IR8E_MAIN"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_IR8E_MAIN"]);
                    tempds.Tables.Add(dt);
                }

                if (tempds.Tables.Contains("dt_AddressIRAS"))
                {
                    // Same swap as above, with EMP_NO as the column passed to RemoveDuplicateRows.
                    dt = RemoveDuplicateRows(tempds.Tables["dt_AddressIRAS"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_AddressIRAS"]);
                    tempds.Tables.Add(dt);
                }

                if (tempds.Tables.Contains("dt_Param"))
                {
                    // dt_Param is the only RemoveDuplicateRows call here keyed on DESIGNATION
                    // rather than EMP_NO.
                    dt = RemoveDuplicateRows(tempds.Tables["dt_Param"], "DESIGNATION");
                    tempds.Tables.Remove(tempds.Tables["dt_Param"]);
                    tempds.Tables.Add(dt);
                }

                if (tempds.Tables.Contains("dt_mco_version"))
                {
                    dt = RemoveDuplicateRows(tempds.Tables["dt_mco_version"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_mco_version"]);
                    tempds.Tables.Add(dt);

                    // dt_Main is processed only when dt_mco_version is also present; a DataSet
                    // holding dt_Main alone leaves it untouched.
                    if (tempds.Tables.Contains("dt_Main"))
                    {
                        dt = RemoveDuplicateRows(tempds.Tables["dt_Main"], "EMP_NO");
                        tempds.Tables.Remove(tempds.Tables["dt_Main"]);
                        tempds.Tables.Add(dt);
                    }
                }

                if (tempds.Tables.Contains("dt_IR8S_EmpNo"))
                {
                    // ToTable(true) builds a new table of rows distinct across every column, so
                    // two rows that differ in any column, even by trailing spaces in EMP_NO, both
                    // stay. The copy takes the source's TableName, so after the swap the table is
                    // still found under the same name. It copies what the DefaultView currently
                    // shows, so any sort or row filter already set on that view shapes the result.
                    dt = tempds.Tables["dt_IR8S_EmpNo"].DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_IR8S_EmpNo"]);
                    tempds.Tables.Add(dt);
                }

                if (tempds.Tables.Contains("dt_IR8S_MAIN"))
                {
                    // Swapped through RemoveDuplicateRows keyed on EMP_NO, separately from the
                    // distinct pass on dt_IR8S_EmpNo above.
                    dt = RemoveDuplicateRows(tempds.Tables["dt_IR8S_MAIN"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_IR8S_MAIN"]);
                    tempds.Tables.Add(dt);
                }

                if (tempds.Tables.Contains("dt_CPF"))
                {
                    // dt_CPF is a different table from dtCPF_CPF below; this one only gets the
                    // all-column distinct pass, with no summing.
                    dt = tempds.Tables["dt_CPF"].DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_CPF"]);
                    tempds.Tables.Add(dt);
                }

                if (tempds.Tables.Contains("dt_additional_rec"))
                {
                    // Same distinct pass; rows repeated exactly are reduced to one, and
                    // near-duplicates all remain.
                    dt = tempds.Tables["dt_additional_rec"].DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_additional_rec"]);
                    tempds.Tables.Add(dt);
                }

                if (tempds.Tables.Contains("dt_IR8E_INCOME"))
                {
                    // From here on dt refers to the table inside the DataSet itself, so the merge
                    // edits it in place and no Remove/Add swap follows.
                    dt = tempds.Tables["dt_IR8E_INCOME"];
                    // Collects every row of each employee that appears more than once, trimming
                    // EMP_NO so that "E01" and "E01 " match. Field<string> needs EMP_NO to be a
                    // string column, and a DBNull EMP_NO gives null, on which Trim throws.
                    // Example: rows for A, B, A, C, A give the three A rows; B and C are never
                    // listed and never touched.
                    List<DataRow> duplicateRows = dt.AsEnumerable()
                        .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                        .Where(g => g.Count() > 1)
                        .SelectMany(g => g)
                        .ToList();
                    // When no employee repeats, the table is left exactly as it was, row order
                    // included.
                    if (duplicateRows.Count > 0)
                    {
                        // CopyToDataTable copies the duplicate rows into a new table with dt's
                        // columns, so the SetField calls below change those copies and dt's own
                        // rows keep their values until they are deleted. Grouping again on the
                        // trimmed EMP_NO gives one group per repeated employee, in order of first
                        // appearance.
                        DataTable distinctDataTable = duplicateRows.CopyToDataTable().AsEnumerable()
                            .GroupBy(r => new { EmpNo = r.Field<string>("EMP_NO").Trim() })
                            .Select(g =>
                            {
                                // The group's first row, in table order, becomes the merged row,
                                // so every column not summed below keeps that first row's value
                                // and later rows' values there are dropped. Each r["..."] lookup
                                // throws if the table lacks that column, so every listed column
                                // must exist in dt_IR8E_INCOME.
                                DataRow row = g.First();
                                // For example, GROSSWAGE values of 1000.50 and 200 merge to
                                // 1200.50. A DBNull or empty value (whose ToString is empty) counts
                                // as 0; a value that is non-empty but not numeric still throws.
                                // decimal.Parse uses the current culture, so the text must match its
                                // decimal separator.
                                row.SetField("GROSSWAGE", g.Sum(r => r["GROSSWAGE"].ToString() == string.Empty ? 0 : decimal.Parse(r["GROSSWAGE"].ToString())));
                                row.SetField("BONUS", g.Sum(r => r["BONUS"].ToString() == string.Empty ? 0 : decimal.Parse(r["BONUS"].ToString())));
                                row.SetField("NSP", g.Sum(r => r["NSP"].ToString() == string.Empty ? 0 : decimal.Parse(r["NSP"].ToString())));
                                row.SetField("DIRECTORFEE", g.Sum(r => r["DIRECTORFEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["DIRECTORFEE"].ToString())));
                                row.SetField("COMMISSIONAMT", g.Sum(r => r["COMMISSIONAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["COMMISSIONAMT"].ToString())));
                                row.SetField("PENSIONAMT", g.Sum(r => r["PENSIONAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["PENSIONAMT"].ToString())));
                                row.SetField("TRANSAMT", g.Sum(r => r["TRANSAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["TRANSAMT"].ToString())));
                                row.SetField("ENTERAMT", g.Sum(r => r["ENTERAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["ENTERAMT"].ToString())));
                                row.SetField("OTHERAMT", g.Sum(r => r["OTHERAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["OTHERAMT"].ToString())));
                                row.SetField("GRATUITY_AMT", g.Sum(r => r["GRATUITY_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["GRATUITY_AMT"].ToString())));
                                row.SetField("NOTICEPAY_AMT", g.Sum(r => r["NOTICEPAY_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["NOTICEPAY_AMT"].ToString())));
                                row.SetField("COMPENSATION_AMT", g.Sum(r => r["COMPENSATION_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["COMPENSATION_AMT"].ToString())));
                                row.SetField("EX_GRATIA_AMT", g.Sum(r => r["EX_GRATIA_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["EX_GRATIA_AMT"].ToString())));
                                row.SetField("OTHERS_AMT", g.Sum(r => r["OTHERS_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["OTHERS_AMT"].ToString())));                                
                                row.SetField("BENEFIT_IN_KIND", g.Sum(r => r["BENEFIT_IN_KIND"].ToString() == string.Empty ? 0 : decimal.Parse(r["BENEFIT_IN_KIND"].ToString())));
                                row.SetField("LIPD", g.Sum(r => r["LIPD"].ToString() == string.Empty ? 0 : decimal.Parse(r["LIPD"].ToString())));
                                row.SetField("OTHER_FUND", g.Sum(r => r["OTHER_FUND"].ToString() == string.Empty ? 0 : decimal.Parse(r["OTHER_FUND"].ToString())));
                                row.SetField("INC_BORNE_ER", g.Sum(r => r["INC_BORNE_ER"].ToString() == string.Empty ? 0 : decimal.Parse(r["INC_BORNE_ER"].ToString())));
                                row.SetField("INC_BORNE_EE", g.Sum(r => r["INC_BORNE_EE"].ToString() == string.Empty ? 0 : decimal.Parse(r["INC_BORNE_EE"].ToString())));
                                row.SetField("ACCRUED_2", g.Sum(r => r["ACCRUED_2"].ToString() == string.Empty ? 0 : decimal.Parse(r["ACCRUED_2"].ToString())));
                                row.SetField("ACCRUED_1", g.Sum(r => r["ACCRUED_1"].ToString() == string.Empty ? 0 : decimal.Parse(r["ACCRUED_1"].ToString())));                                
                                row.SetField("FUND_PAID_EMPLOYER", g.Sum(r => r["FUND_PAID_EMPLOYER"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND_PAID_EMPLOYER"].ToString())));
                                row.SetField("AV_RENT_EMPLOYER", g.Sum(r => r["AV_RENT_EMPLOYER"].ToString() == string.Empty ? 0 : decimal.Parse(r["AV_RENT_EMPLOYER"].ToString())));
                                row.SetField("OTHER_CPFEE", g.Sum(r => r["OTHER_CPFEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["OTHER_CPFEE"].ToString())));
                                row.SetField("OTHER_CPFER", g.Sum(r => r["OTHER_CPFER"].ToString() == string.Empty ? 0 : decimal.Parse(r["OTHER_CPFER"].ToString())));
                                row.SetField("VARIANCE_ER", g.Sum(r => r["VARIANCE_ER"].ToString() == string.Empty ? 0 : decimal.Parse(r["VARIANCE_ER"].ToString())));
                                row.SetField("OVERSEA_CONT_EE", g.Sum(r => r["OVERSEA_CONT_EE"].ToString() == string.Empty ? 0 : decimal.Parse(r["OVERSEA_CONT_EE"].ToString())));
                                row.SetField("EECONTRIBUTE", g.Sum(r => r["EECONTRIBUTE"].ToString() == string.Empty ? 0 : decimal.Parse(r["EECONTRIBUTE"].ToString())));
                                row.SetField("EREXCESSVOL", g.Sum(r => r["EREXCESSVOL"].ToString() == string.Empty ? 0 : decimal.Parse(r["EREXCESSVOL"].ToString())));
                                row.SetField("AG", g.Sum(r => r["AG"].ToString() == string.Empty ? 0 : decimal.Parse(r["AG"].ToString())));
                                row.SetField("FUND1", g.Sum(r => r["FUND1"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND1"].ToString())));
                                row.SetField("FUND2", g.Sum(r => r["FUND2"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND2"].ToString())));                                
                                row.SetField("TOTAL_D", g.Sum(r => r["TOTAL_D"].ToString() == string.Empty ? 0 : decimal.Parse(r["TOTAL_D"].ToString())));
                                row.SetField("LIFE_INSURANCE", g.Sum(r => r["LIFE_INSURANCE"].ToString() == string.Empty ? 0 : decimal.Parse(r["LIFE_INSURANCE"].ToString())));
                                row.SetField("AV_RENT_EMPLOYEE", g.Sum(r => r["AV_RENT_EMPLOYEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["AV_RENT_EMPLOYEE"].ToString())));
                                row.SetField("DIRECTOR_FEE_IRDX8A", g.Sum(r => r["DIRECTOR_FEE_IRDX8A"].ToString() == string.Empty ? 0 : decimal.Parse(r["DIRECTOR_FEE_IRDX8A"].ToString())));
                                row.SetField("DIRECTOR_FEE", g.Sum(r => r["DIRECTOR_FEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["DIRECTOR_FEE"].ToString())));
                                row.SetField("EXEMPT_INCOME", g.Sum(r => r["EXEMPT_INCOME"].ToString() == string.Empty ? 0 : decimal.Parse(r["EXEMPT_INCOME"].ToString())));
                                row.SetField("PROFIT_BEFORE_2003", g.Sum(r => r["PROFIT_BEFORE_2003"].ToString() == string.Empty ? 0 : decimal.Parse(r["PROFIT_BEFORE_2003"].ToString())));
                                row.SetField("PROFIT_AFTER_2003", g.Sum(r => r["PROFIT_AFTER_2003"].ToString() == string.Empty ? 0 : decimal.Parse(r["PROFIT_AFTER_2003"].ToString())));
                                row.SetField("CONTRIBUTE_AMOUNT", g.Sum(r => r["CONTRIBUTE_AMOUNT"].ToString() == string.Empty ? 0 : decimal.Parse(r["CONTRIBUTE_AMOUNT"].ToString())));
                                row.SetField("REMISSION_AMT", g.Sum(r => r["REMISSION_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["REMISSION_AMT"].ToString())));
                                row.SetField("EXEMPT_AMT", g.Sum(r => r["EXEMPT_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["EXEMPT_AMT"].ToString())));
                                row.SetField("PROFIT", g.Sum(r => r["PROFIT"].ToString() == string.Empty ? 0 : decimal.Parse(r["PROFIT"].ToString())));
                                row.SetField("VOLEMPEE", g.Sum(r => r["VOLEMPEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["VOLEMPEE"].ToString())));

                                // Returning the first row after mutation lets the second
                                // CopyToDataTable gather exactly one merged row per repeated
                                // employee into distinctDataTable.
                                return row;
                            }).CopyToDataTable();

                        // For each merged employee, every matching row in dt is deleted and the
                        // merged copy imported in their place, so afterwards each repeated EMP_NO
                        // has exactly one row, placed after the rows that were not merged. The
                        // inner scan covers all of dt for each employee, so the work grows with
                        // merged employees times rows.
                        for (int x = 0; x < distinctDataTable.Rows.Count; x++)
                        {
                            // The scan runs backwards because Delete on a row still in the Added
                            // state removes it from Rows at once, which would shift the indexes a
                            // forward loop still has to visit; rows in other states are only
                            // marked Deleted.
                            for (int y = dt.Rows.Count - 1; y >= 0; y--)
                            {
                                DataRow dr = dt.Rows[y];
                                // Both sides are trimmed, matching the grouping key, so rows that
                                // differ only by surrounding spaces in EMP_NO are all deleted
                                // together.
                                if (dr["EMP_NO"].ToString().Trim() == distinctDataTable.Rows[x]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            // AcceptChanges drops the rows marked Deleted; without it the next
                            // pass would read EMP_NO from a Deleted row, which throws. It also
                            // commits every other pending change in dt, so row states no longer
                            // show edits made before this method.
                            dt.AcceptChanges();
                            // ImportRow copies the merged row's values and row state into dt;
                            // distinctDataTable was built from dt's rows, so it has the same
                            // columns.
                            dt.ImportRow(distinctDataTable.Rows[x]);
                        }
                    }
                }

                if (tempds.Tables.Contains("dtCPF_CPF"))
                {
                    // dtCPF_CPF goes through the same find, merge, delete and import steps as
                    // dt_IR8E_INCOME, with its own list of summed columns.
                    dt = tempds.Tables["dtCPF_CPF"];
                    List<DataRow> duplicateRows = dt.AsEnumerable()
                        .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                        .Where(g => g.Count() > 1)
                        .SelectMany(g => g)
                        .ToList();
                    // The merge runs only when the table has more than 20 columns; with fewer,
                    // repeated employees stay as separate rows even when duplicates were found.
                    if (duplicateRows.Count > 0 && dt.Columns.Count > 20)
                    {
                        DataTable distinctDataTable = duplicateRows.CopyToDataTable().AsEnumerable()
                            .GroupBy(r => new { EmpNo = r.Field<string>("EMP_NO").Trim() })
                            .Select(g =>
                            {
                                DataRow row = g.First();
                                // Summing follows the rule described for GROSSWAGE above: empty or
                                // DBNull counts as 0, other text goes through decimal.Parse.
                                // Example: CPFEE values 120, empty and 80 for one employee give
                                // 200 on the merged row.
                                row.SetField("VARIANCE", g.Sum(r => r["VARIANCE"].ToString() == string.Empty ? 0 : decimal.Parse(r["VARIANCE"].ToString())));
                                row.SetField("VARIANCE_EE", g.Sum(r => r["VARIANCE_EE"].ToString() == string.Empty ? 0 : decimal.Parse(r["VARIANCE_EE"].ToString())));
                                row.SetField("VARIANCE_ER", g.Sum(r => r["VARIANCE_ER"].ToString() == string.Empty ? 0 : decimal.Parse(r["VARIANCE_ER"].ToString())));
                                row.SetField("EMPEEVARIANCE", g.Sum(r => r["EMPEEVARIANCE"].ToString() == string.Empty ? 0 : decimal.Parse(r["EMPEEVARIANCE"].ToString())));
                                row.SetField("EMPERVARIANCE", g.Sum(r => r["EMPERVARIANCE"].ToString() == string.Empty ? 0 : decimal.Parse(r["EMPERVARIANCE"].ToString())));
                                row.SetField("CPFMAX", g.Sum(r => r["CPFMAX"].ToString() == string.Empty ? 0 : decimal.Parse(r["CPFMAX"].ToString())));
                                row.SetField("BONUS", g.Sum(r => r["BONUS"].ToString() == string.Empty ? 0 : decimal.Parse(r["BONUS"].ToString())));
                                row.SetField("CEMPLOYEECPF", g.Sum(r => r["CEMPLOYEECPF"].ToString() == string.Empty ? 0 : decimal.Parse(r["CEMPLOYEECPF"].ToString())));
                                row.SetField("CEMPLOYERCPF", g.Sum(r => r["CEMPLOYERCPF"].ToString() == string.Empty ? 0 : decimal.Parse(r["CEMPLOYERCPF"].ToString())));
                                row.SetField("FUNDAMT", g.Sum(r => r["FUNDAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUNDAMT"].ToString())));
                                row.SetField("CPFEE", g.Sum(r => r["CPFEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["CPFEE"].ToString())));
                                row.SetField("CPFER", g.Sum(r => r["CPFER"].ToString() == string.Empty ? 0 : decimal.Parse(r["CPFER"].ToString())));
                                row.SetField("VOLEMPEE", g.Sum(r => r["VOLEMPEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["VOLEMPEE"].ToString())));
                                row.SetField("VOLEMPER", g.Sum(r => r["VOLEMPER"].ToString() == string.Empty ? 0 : decimal.Parse(r["VOLEMPER"].ToString())));
                                row.SetField("OVERSEA_CONT_EE", g.Sum(r => r["OVERSEA_CONT_EE"].ToString() == string.Empty ? 0 : decimal.Parse(r["OVERSEA_CONT_EE"].ToString())));
                                row.SetField("CPFAWWAGE", g.Sum(r => r["CPFAWWAGE"].ToString() == string.Empty ? 0 : decimal.Parse(r["CPFAWWAGE"].ToString())));
                                row.SetField("CPFOWWAGE", g.Sum(r => r["CPFOWWAGE"].ToString() == string.Empty ? 0 : decimal.Parse(r["CPFOWWAGE"].ToString())));
                                row.SetField("SUMOFEMPLOYEECPF", g.Sum(r => r["SUMOFEMPLOYEECPF"].ToString() == string.Empty ? 0 : decimal.Parse(r["SUMOFEMPLOYEECPF"].ToString())));
                                row.SetField("SUMOFEMPLOYERCPF", g.Sum(r => r["SUMOFEMPLOYERCPF"].ToString() == string.Empty ? 0 : decimal.Parse(r["SUMOFEMPLOYERCPF"].ToString())));
                                row.SetField("PAID", g.Sum(r => r["PAID"].ToString() == string.Empty ? 0 : decimal.Parse(r["PAID"].ToString())));
                                row.SetField("CPFCAPPING", g.Sum(r => r["CPFCAPPING"].ToString() == string.Empty ? 0 : decimal.Parse(r["CPFCAPPING"].ToString())));

                                return row;
                            }
                            ).CopyToDataTable();

                        // Same delete-then-import loop as for dt_IR8E_INCOME, leaving one merged
                        // row per repeated employee at the end of the table.
                        for (int x = 0; x < distinctDataTable.Rows.Count; x++)
                        {
                            for (int y = dt.Rows.Count - 1; y >= 0; y--)
                            {
                                DataRow dr = dt.Rows[y];
                                if (dr["EMP_NO"].ToString().Trim() == distinctDataTable.Rows[x]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            // Needed before the next employee's scan, since reading a row marked
                            // Deleted would throw.
                            dt.AcceptChanges();
                            dt.ImportRow(distinctDataTable.Rows[x]);
                        }
                    }
                }


                if (tempds.Tables.Contains("dt_Deduct"))
                {
                    // dt_Deduct merges only FUND1 and FUND2; every other column comes from the
                    // employee's first row. Example: two rows with FUND1 20 and 30 and FUND2 empty
                    // and 5 merge to FUND1 50 and FUND2 5.
                    dt = tempds.Tables["dt_Deduct"];
                    List<DataRow> duplicateRows = dt.AsEnumerable()
                        .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                        .Where(g => g.Count() > 1)
                        .SelectMany(g => g)
                        .ToList();
                    if (duplicateRows.Count > 0)
                    {
                        DataTable distinctDataTable = duplicateRows.CopyToDataTable().AsEnumerable()
                            .GroupBy(r => new { EmpNo = r.Field<string>("EMP_NO").Trim() })
                            .Select(g =>
                            {
                                DataRow row = g.First();
                                row.SetField("FUND1", g.Sum(r => r["FUND1"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND1"].ToString())));
                                row.SetField("FUND2", g.Sum(r => r["FUND2"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND2"].ToString())));

                                return row;
                            }).CopyToDataTable();

                        // Same delete-then-import loop, with the same one-row-per-employee result.
                        for (int x = 0; x < distinctDataTable.Rows.Count; x++)
                        {
                            for (int y = dt.Rows.Count - 1; y >= 0; y--)
                            {
                                DataRow dr = dt.Rows[y];
                                if (dr["EMP_NO"].ToString().Trim() == distinctDataTable.Rows[x]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            dt.AcceptChanges();
                            dt.ImportRow(distinctDataTable.Rows[x]);
                        }
                    }
                }

                if (tempds.Tables.Contains("dt_Refund"))
                {
                    dt = tempds.Tables["dt_Refund"];
                    // A group qualifies here only with more than three rows, so an employee with
                    // one, two or three refund rows is never changed. Example: four or more rows
                    // are selected; exactly three are not.
                    List<DataRow> duplicateRows = dt.AsEnumerable()
                        .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                        .Where(g => g.Count() > 3)
                        .SelectMany(g => g)
                        .ToList();
                    // When no employee has more than three rows, dt_Refund is left as it was.
                    if (duplicateRows.Count > 0)
                    {
                        DataTable distinctDataTable = duplicateRows.CopyToDataTable().AsEnumerable()
                            .GroupBy(r => new { EmpNo = r.Field<string>("EMP_NO").Trim() })
                            .Select(g =>
                            {
                                // Nothing is summed: each selected employee is reduced to their
                                // first row as it stands, and the values in their other rows are
                                // not carried over.
                                return g.First();
                            }).CopyToDataTable();

                        for (int x = 0; x < distinctDataTable.Rows.Count; x++)
                        {
                            for (int y = dt.Rows.Count - 1; y >= 0; y--)
                            {
                                DataRow dr = dt.Rows[y];
                                if (dr["EMP_NO"].ToString().Trim() == distinctDataTable.Rows[x]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            // Deleted rows must be committed before the next employee's scan, as
                            // in the loops above.
                            dt.AcceptChanges();
                            // The same first row is imported three times, so a selected employee
                            // ends with exactly three identical rows. Example: five rows for A
                            // with different amounts become three copies of A's first row, placed
                            // at the end of the table.
                            dt.ImportRow(distinctDataTable.Rows[x]);
                            dt.ImportRow(distinctDataTable.Rows[x]);
                            dt.ImportRow(distinctDataTable.Rows[x]);
                        }
                    }
                }
                
                if (tempds.Tables.Contains("dt_EmpInfo"))
                {
                    // dt_EmpInfo uses the same merge as dt_IR8E_INCOME, with its own list of
                    // summed columns, all of which must exist in the table.
                    dt = tempds.Tables["dt_EmpInfo"];
                    List<DataRow> duplicateRows = dt.AsEnumerable()
                        .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                        .Where(g => g.Count() > 1)
                        .SelectMany(g => g)
                        .ToList();
                    if (duplicateRows.Count > 0)
                    {
                        DataTable distinctDataTable = duplicateRows.CopyToDataTable().AsEnumerable()
                            .GroupBy(r => new { EmpNo = r.Field<string>("EMP_NO").Trim() })
                            .Select(g =>
                            {
                                DataRow row = g.First();
                                // Each sum follows the empty-as-0 rule given for GROSSWAGE in
                                // dt_IR8E_INCOME; a non-numeric, non-empty value stops the whole
                                // method with a parse error.
                                row.SetField("GROSSWAGE", g.Sum(r => r["GROSSWAGE"].ToString() == string.Empty ? 0 : decimal.Parse(r["GROSSWAGE"].ToString())));
                                row.SetField("BONUS", g.Sum(r => r["BONUS"].ToString() == string.Empty ? 0 : decimal.Parse(r["BONUS"].ToString())));
                                row.SetField("ENTERAMT", g.Sum(r => r["ENTERAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["ENTERAMT"].ToString())));
                                row.SetField("OTHERAMT", g.Sum(r => r["OTHERAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["OTHERAMT"].ToString())));
                                row.SetField("TRANSAMT", g.Sum(r => r["TRANSAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["TRANSAMT"].ToString())));
                                row.SetField("PROFIT", g.Sum(r => r["PROFIT"].ToString() == string.Empty ? 0 : decimal.Parse(r["PROFIT"].ToString())));
                                row.SetField("GRATUITY_AMT", g.Sum(r => r["GRATUITY_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["GRATUITY_AMT"].ToString())));
                                row.SetField("COMPENSATION_AMT", g.Sum(r => r["COMPENSATION_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["COMPENSATION_AMT"].ToString())));
                                row.SetField("NOTICEPAY_AMT", g.Sum(r => r["NOTICEPAY_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["NOTICEPAY_AMT"].ToString())));
                                row.SetField("EX_GRATIA_AMT", g.Sum(r => r["EX_GRATIA_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["EX_GRATIA_AMT"].ToString())));
                                row.SetField("OTHERS_AMT", g.Sum(r => r["OTHERS_AMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["OTHERS_AMT"].ToString())));
                                row.SetField("PENSIONAMT", g.Sum(r => r["PENSIONAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["PENSIONAMT"].ToString())));
                                row.SetField("COMMISSIONAMT", g.Sum(r => r["COMMISSIONAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["COMMISSIONAMT"].ToString())));
                                row.SetField("EREXCESSVOL", g.Sum(r => r["EREXCESSVOL"].ToString() == string.Empty ? 0 : decimal.Parse(r["EREXCESSVOL"].ToString())));
                                // GRATUITYAMT is listed apart from GRATUITY_AMT above; each is
                                // summed within its own column and neither changes the other.
                                row.SetField("GRATUITYAMT", g.Sum(r => r["GRATUITYAMT"].ToString() == string.Empty ? 0 : decimal.Parse(r["GRATUITYAMT"].ToString())));
                                row.SetField("FUND_PAID_EMPLOYER", g.Sum(r => r["FUND_PAID_EMPLOYER"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND_PAID_EMPLOYER"].ToString())));
                                row.SetField("ACCRUED_2", g.Sum(r => r["ACCRUED_2"].ToString() == string.Empty ? 0 : decimal.Parse(r["ACCRUED_2"].ToString())));
                                row.SetField("TOTAL", g.Sum(r => r["TOTAL"].ToString() == string.Empty ? 0 : decimal.Parse(r["TOTAL"].ToString())));
                                row.SetField("AG", g.Sum(r => r["AG"].ToString() == string.Empty ? 0 : decimal.Parse(r["AG"].ToString())));
                                row.SetField("DIRECTORFEE", g.Sum(r => r["DIRECTORFEE"].ToString() == string.Empty ? 0 : decimal.Parse(r["DIRECTORFEE"].ToString())));
                                row.SetField("EECONTRIBUTE", g.Sum(r => r["EECONTRIBUTE"].ToString() == string.Empty ? 0 : decimal.Parse(r["EECONTRIBUTE"].ToString())));
                                row.SetField("FUND1", g.Sum(r => r["FUND1"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND1"].ToString())));
                                row.SetField("FUND2", g.Sum(r => r["FUND2"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND2"].ToString())));
                                row.SetField("LIPD", g.Sum(r => r["LIPD"].ToString() == string.Empty ? 0 : decimal.Parse(r["LIPD"].ToString())));
                                row.SetField("NSP", g.Sum(r => r["NSP"].ToString() == string.Empty ? 0 : decimal.Parse(r["NSP"].ToString())));
                                row.SetField("PROFIT_BEFORE_2003", g.Sum(r => r["PROFIT_BEFORE_2003"].ToString() == string.Empty ? 0 : decimal.Parse(r["PROFIT_BEFORE_2003"].ToString())));
                                row.SetField("PROFIT_AFTER_2003", g.Sum(r => r["PROFIT_AFTER_2003"].ToString() == string.Empty ? 0 : decimal.Parse(r["PROFIT_AFTER_2003"].ToString())));
                                row.SetField("EXEMPT_INCOME", g.Sum(r => r["EXEMPT_INCOME"].ToString() == string.Empty ? 0 : decimal.Parse(r["EXEMPT_INCOME"].ToString())));

                                return row;
                            }).CopyToDataTable();

                        // Same delete-then-import loop as for the other merged tables.
                        for (int x = 0; x < distinctDataTable.Rows.Count; x++)
                        {
                            for (int y = dt.Rows.Count - 1; y >= 0; y--)
                            {
                                DataRow dr = dt.Rows[y];
                                if (dr["EMP_NO"].ToString().Trim() == distinctDataTable.Rows[x]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            // Commits the deletions so the next scan sees only live rows; this
                            // also commits any other pending change in dt_EmpInfo.
                            dt.AcceptChanges();
                            dt.ImportRow(distinctDataTable.Rows[x]);
                        }
                    }
                }
            }
            // The caller gets back the instance it passed in. Tables swapped through ToTable are
            // new objects, so a reference to, for example, dt_CPF taken before the call still
            // points to the old table, while the merged tables are the same objects, changed in
            // place.
            return tempds;
        }
    }
}
