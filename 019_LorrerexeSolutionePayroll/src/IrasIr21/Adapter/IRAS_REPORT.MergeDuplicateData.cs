/*
 * Collapses repeated employee rows in an IRAS report DataSet and returns the same instance,
 * changed in place. Some tables are swapped out for a new table, built either by
 * RemoveDuplicateRows or by a DataView distinct copy. Those replacements are appended, so they
 * move to the end of tempds.Tables. Four tables are rewritten in place: for every EMP_NO (trimmed)
 * with extra rows, one merged row is built and the originals are replaced with it. dt_Refund does
 * not sum; it keeps copies of the first row. Blocks run in a fixed order; only dt_Main depends on
 * another table (dt_mco_version) being present.
 */
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Looks up every table by its exact name, so a missing table is skipped silently and the
        /// remaining blocks still run. Any table that is present must hold the columns its block
        /// names, or the indexer throws.
        /// </summary>
        public DataSet MergeDuplicateData(DataSet tempds)
        {
            // A null DataSet, or one with no tables, is returned as it came in. Nothing is created
            // for it.
            if (tempds != null && tempds.Tables.Count > 0)
            {
                DataTable data1 = new DataTable();

                if (tempds.Tables.Contains("dt_IR8E_MAIN"))
                {
                    // For each table replaced this way, the old table is removed before the new
                    // one is added. Adding a second table with the same name to the collection
                    // would throw DuplicateNameException.
                    data1 = RemoveDuplicateRows(tempds.Tables["dt_IR8E_MAIN"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_IR8E_MAIN"]);
                    tempds.Tables.Add(data1);
                }

                if (tempds.Tables.Contains("dt_AddressIRAS"))
                {
                    data1 = RemoveDuplicateRows(tempds.Tables["dt_AddressIRAS"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_AddressIRAS"]);
                    tempds.Tables.Add(data1);
                }

                if (tempds.Tables.Contains("dt_Param"))
                {
                    // Unlike the other RemoveDuplicateRows calls, dt_Param is keyed on DESIGNATION
                    // rather than EMP_NO.
                    data1 = RemoveDuplicateRows(tempds.Tables["dt_Param"], "DESIGNATION");
                    tempds.Tables.Remove(tempds.Tables["dt_Param"]);
                    tempds.Tables.Add(data1);
                }

                if (tempds.Tables.Contains("dt_mco_version"))
                {
                    // dt_Main is handled only inside this branch. If dt_mco_version is absent,
                    // dt_Main is left exactly as loaded, even when it is present.
                    data1 = RemoveDuplicateRows(tempds.Tables["dt_mco_version"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_mco_version"]);
                    tempds.Tables.Add(data1);

                    if (tempds.Tables.Contains("dt_Main"))
                    {
                        data1 = RemoveDuplicateRows(tempds.Tables["dt_Main"], "EMP_NO");
                        tempds.Tables.Remove(tempds.Tables["dt_Main"]);
                        tempds.Tables.Add(data1);
                    }
                }

                if (tempds.Tables.Contains("dt_IR8S_EmpNo"))
                {
                    // ToTable(true) keeps one row for each set of rows that are equal in every
                    // column. Two rows for the same employee that differ in any column, even by
                    // trailing spaces, both survive. The new table takes the source table's name,
                    // and it also follows any RowFilter or Sort already set on the DefaultView.
                    data1 = tempds.Tables["dt_IR8S_EmpNo"].DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_IR8S_EmpNo"]);
                    tempds.Tables.Add(data1);
                }

                if (tempds.Tables.Contains("dt_IR8S_MAIN"))
                {
                    data1 = RemoveDuplicateRows(tempds.Tables["dt_IR8S_MAIN"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_IR8S_MAIN"]);
                    tempds.Tables.Add(data1);
                }

                if (tempds.Tables.Contains("dt_CPF"))
                {
                    // Same full-row distinct copy as dt_IR8S_EmpNo. Nothing is summed, so exact
                    // repeats collapse and partial repeats stay.
                    data1 = tempds.Tables["dt_CPF"].DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_CPF"]);
                    tempds.Tables.Add(data1);
                }

                if (tempds.Tables.Contains("dt_additional_rec"))
                {
                    // Same full-row distinct copy. dt_additional_rec is replaced and moves to the
                    // end of the table collection.
                    data1 = tempds.Tables["dt_additional_rec"].DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_additional_rec"]);
                    tempds.Tables.Add(data1);
                }

                if (tempds.Tables.Contains("dt_IR8E_INCOME"))
                {
                    // From here on, tables are edited in place rather than replaced. They keep
                    // their object identity and position in tempds.Tables.
                    data1 = tempds.Tables["dt_IR8E_INCOME"];

                    // Gathers every row of each employee that has more than one row. Rows are
                    // grouped by EMP_NO with spaces trimmed, so "A01" and "A01 " count as one
                    // employee. Field<string> yields null for DBNull, so a row without EMP_NO
                    // makes Trim throw NullReferenceException. A non-string EMP_NO column makes
                    // Field throw InvalidCastException.
                    List<DataRow> DupEmpNos = data1.AsEnumerable().GroupBy(dr => dr.Field<string>("EMP_NO").Trim()).Where(g => g.Count() > 1).SelectMany(g => g).ToList();

                    // The guard matters because CopyToDataTable throws InvalidOperationException
                    // on an empty sequence.
                    if (DupEmpNos.Count > 0)
                    {
                        // CopyToDataTable copies the duplicate rows into a separate table, so the
                        // SetField calls below change copies and never rows of data1. GroupBy
                        // keeps the order in which each employee first appears, and Select is
                        // lazy. The outer CopyToDataTable is what runs the merge and collects one
                        // merged row per employee.
                        DataTable dt_DuplicatesCopy = DupEmpNos.CopyToDataTable().AsEnumerable().GroupBy(r => new { emp_no = r.Field<string>("EMP_NO").Trim() }).Select(g =>
                        {
                            // The first row of the group in table order becomes the merged row.
                            // Every column not summed below, including the untrimmed EMP_NO, keeps
                            // that row's value.
                            var row = g.First();
                            // Every summed column treats a DBNull or empty value as 0. ToString and
                            // decimal.Parse both use the current culture, so a value round-trips
                            // as long as the culture does not change in between.
                            row.SetField("GROSSWAGE", g.Sum(r => string.IsNullOrEmpty(r["GROSSWAGE"].ToString()) ? 0 : decimal.Parse(r["GROSSWAGE"].ToString())));
                            row.SetField("BONUS", g.Sum(r => string.IsNullOrEmpty(r["BONUS"].ToString()) ? 0 : decimal.Parse(r["BONUS"].ToString())));
                            row.SetField("NSP", g.Sum(r => string.IsNullOrEmpty(r["NSP"].ToString()) ? 0 : decimal.Parse(r["NSP"].ToString())));
                            row.SetField("DIRECTORFEE", g.Sum(r => string.IsNullOrEmpty(r["DIRECTORFEE"].ToString()) ? 0 : decimal.Parse(r["DIRECTORFEE"].ToString())));
                            row.SetField("COMMISSIONAMT", g.Sum(r => string.IsNullOrEmpty(r["COMMISSIONAMT"].ToString()) ? 0 : decimal.Parse(r["COMMISSIONAMT"].ToString())));
                            row.SetField("PENSIONAMT", g.Sum(r => string.IsNullOrEmpty(r["PENSIONAMT"].ToString()) ? 0 : decimal.Parse(r["PENSIONAMT"].ToString())));
                            row.SetField("TRANSAMT", g.Sum(r => string.IsNullOrEmpty(r["TRANSAMT"].ToString()) ? 0 : decimal.Parse(r["TRANSAMT"].ToString())));
                            row.SetField("ENTERAMT", g.Sum(r => string.IsNullOrEmpty(r["ENTERAMT"].ToString()) ? 0 : decimal.Parse(r["ENTERAMT"].ToString())));
                            row.SetField("OTHERAMT", g.Sum(r => string.IsNullOrEmpty(r["OTHERAMT"].ToString()) ? 0 : decimal.Parse(r["OTHERAMT"].ToString())));
                            row.SetField("GRATUITY_AMT", g.Sum(r => string.IsNullOrEmpty(r["GRATUITY_AMT"].ToString()) ? 0 : decimal.Parse(r["GRATUITY_AMT"].ToString())));
                            row.SetField("NOTICEPAY_AMT", g.Sum(r => string.IsNullOrEmpty(r["NOTICEPAY_AMT"].ToString()) ? 0 : decimal.Parse(r["NOTICEPAY_AMT"].ToString())));
                            row.SetField("COMPENSATION_AMT", g.Sum(r => string.IsNullOrEmpty(r["COMPENSATION_AMT"].ToString()) ? 0 : decimal.Parse(r["COMPENSATION_AMT"].ToString())));
                            row.SetField("EX_GRATIA_AMT", g.Sum(r => string.IsNullOrEmpty(r["EX_GRATIA_AMT"].ToString()) ? 0 : decimal.Parse(r["EX_GRATIA_AMT"].ToString())));
                            row.SetField("OTHERS_AMT", g.Sum(r => string.IsNullOrEmpty(r["OTHERS_AMT"].ToString()) ? 0 : decimal.Parse(r["OTHERS_AMT"].ToString())));
                            row.SetField("BENEFIT_IN_KIND", g.Sum(r => string.IsNullOrEmpty(r["BENEFIT_IN_KIND"].ToString()) ? 0 : decimal.Parse(r["BENEFIT_IN_KIND"].ToString())));
                            row.SetField("LIPD", g.Sum(r => string.IsNullOrEmpty(r["LIPD"].ToString()) ? 0 : decimal.Parse(r["LIPD"].ToString())));
                            row.SetField("OTHER_FUND", g.Sum(r => string.IsNullOrEmpty(r["OTHER_FUND"].ToString()) ? 0 : decimal.Parse(r["OTHER_FUND"].ToString())));
                            row.SetField("INC_BORNE_ER", g.Sum(r => string.IsNullOrEmpty(r["INC_BORNE_ER"].ToString()) ? 0 : decimal.Parse(r["INC_BORNE_ER"].ToString())));
                            row.SetField("INC_BORNE_EE", g.Sum(r => string.IsNullOrEmpty(r["INC_BORNE_EE"].ToString()) ? 0 : decimal.Parse(r["INC_BORNE_EE"].ToString())));
                            row.SetField("ACCRUED_2", g.Sum(r => string.IsNullOrEmpty(r["ACCRUED_2"].ToString()) ? 0 : decimal.Parse(r["ACCRUED_2"].ToString())));
                            row.SetField("ACCRUED_1", g.Sum(r => string.IsNullOrEmpty(r["ACCRUED_1"].ToString()) ? 0 : decimal.Parse(r["ACCRUED_1"].ToString())));
                            row.SetField("FUND_PAID_EMPLOYER", g.Sum(r => string.IsNullOrEmpty(r["FUND_PAID_EMPLOYER"].ToString()) ? 0 : decimal.Parse(r["FUND_PAID_EMPLOYER"].ToString())));
                            row.SetField("AV_RENT_EMPLOYER", g.Sum(r => string.IsNullOrEmpty(r["AV_RENT_EMPLOYER"].ToString()) ? 0 : decimal.Parse(r["AV_RENT_EMPLOYER"].ToString())));
                            row.SetField("OTHER_CPFEE", g.Sum(r => string.IsNullOrEmpty(r["OTHER_CPFEE"].ToString()) ? 0 : decimal.Parse(r["OTHER_CPFEE"].ToString())));
                            row.SetField("OTHER_CPFER", g.Sum(r => string.IsNullOrEmpty(r["OTHER_CPFER"].ToString()) ? 0 : decimal.Parse(r["OTHER_CPFER"].ToString())));
                            row.SetField("VARIANCE_ER", g.Sum(r => string.IsNullOrEmpty(r["VARIANCE_ER"].ToString()) ? 0 : decimal.Parse(r["VARIANCE_ER"].ToString())));
                            row.SetField("OVERSEA_CONT_EE", g.Sum(r => string.IsNullOrEmpty(r["OVERSEA_CONT_EE"].ToString()) ? 0 : decimal.Parse(r["OVERSEA_CONT_EE"].ToString())));
                            // The remaining columns test for string.Empty rather than
                            // IsNullOrEmpty. DBNull.ToString() returns an empty string, so DBNull
                            // still counts as 0. A whitespace-only or non-numeric value makes
                            // decimal.Parse throw FormatException.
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
                            // The returned row belongs to the intermediate copy. The outer
                            // CopyToDataTable copies it again into dt_DuplicatesCopy.
                            return row;
                        }).CopyToDataTable();

                        // Each pass handles one merged employee. All of that employee's original
                        // rows are removed, then the single merged row is appended.
                        for (int i = 0; i < dt_DuplicatesCopy.Rows.Count; i++)
                        {
                            // The scan runs backwards because Delete on a row in the Added state
                            // removes it from Rows at once. Going forward would then skip the row
                            // that slides into the freed index. The match uses the same trimmed
                            // comparison as the grouping, so every variant spelling of EMP_NO is
                            // removed.
                            for (int j = data1.Rows.Count - 1; j >= 0; j--)
                            {
                                DataRow dr2 = data1.Rows[j];
                                if (dr2["EMP_NO"].ToString().Trim() == dt_DuplicatesCopy.Rows[i]["EMP_NO"].ToString().Trim())
                                {
                                    // An Unchanged or Modified row is only marked Deleted here and
                                    // stays in Rows until AcceptChanges.
                                    dr2.Delete();
                                }
                            }
                            // This commit must happen before the next pass. That pass reads EMP_NO
                            // from every row, and reading a row still marked Deleted throws
                            // DeletedRowInaccessibleException. It also commits every other pending
                            // change in data1, so all remaining rows become Unchanged.
                            data1.AcceptChanges();
                            // ImportRow appends a copy of the merged row at the end. Merged
                            // employees therefore end up after the rows that had no duplicates.
                            data1.ImportRow(dt_DuplicatesCopy.Rows[i]); //new row
                        }
                    }
                }

                if (tempds.Tables.Contains("dtCPF_CPF"))
                {
                    // Same merge-and-replace scheme as dt_IR8E_INCOME, applied to the CPF table
                    // with its own set of summed columns.
                    data1 = tempds.Tables["dtCPF_CPF"];

                    List<DataRow> DupEmpNos = data1.AsEnumerable().GroupBy(dr => dr.Field<string>("EMP_NO").Trim()).Where(g => g.Count() > 1).SelectMany(g => g).ToList();

                    if (DupEmpNos.Count > 0)
                    {
                        // Non-summed columns again come from the first row per trimmed EMP_NO. The
                        // new values are written onto the copy, not onto data1.
                        DataTable dt_DuplicatesCopy = DupEmpNos.CopyToDataTable().AsEnumerable().GroupBy(r => new { emp_no = r.Field<string>("EMP_NO").Trim() }).Select(g =>
                        {
                            var row = g.First();
                            // Every column here uses the string.Empty test. DBNull or an empty
                            // string adds 0, and any other value must parse as a decimal under the
                            // current culture.
                            row.SetField("VARIANCE", g.Sum(r => r["VARIANCE"].ToString() == string.Empty ? 0 : decimal.Parse(r["VARIANCE"].ToString())));
                            row.SetField("VARIANCE_EE", g.Sum(r => r["VARIANCE_EE"].ToString() == string.Empty ? 0 : decimal.Parse(r["VARIANCE_EE"].ToString())));
                            row.SetField("VARIANCE_ER", g.Sum(r => r["VARIANCE_ER"].ToString() == string.Empty ? 0 : decimal.Parse(r["VARIANCE_ER"].ToString())));
                            row.SetField("EMPEEVARIANCE", g.Sum(r => r["EMPEEVARIANCE"].ToString() == string.Empty ? 0 : decimal.Parse(r["EMPEEVARIANCE"].ToString())));
                            row.SetField("EMPERVARIANCE", g.Sum(r => r["EMPERVARIANCE"].ToString() == string.Empty ? 0 : decimal.Parse(r["EMPERVARIANCE"].ToString())));
                            // CPFMAX and CPFCAPPING are summed across rows just like the others.
                            // No cap or maximum is applied here.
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
                        }).CopyToDataTable();

                        // The delete, commit and append sequence matches the first block.
                        // AcceptChanges before each ImportRow keeps the next pass from reading
                        // deleted rows.
                        for (int i = 0; i < dt_DuplicatesCopy.Rows.Count; i++)
                        {
                            for (int j = data1.Rows.Count - 1; j >= 0; j--)
                            {
                                DataRow dr2 = data1.Rows[j];
                                if (dr2["EMP_NO"].ToString().Trim() == dt_DuplicatesCopy.Rows[i]["EMP_NO"].ToString().Trim())
                                {
                                    dr2.Delete();
                                }
                            }
                            data1.AcceptChanges();
                            data1.ImportRow(dt_DuplicatesCopy.Rows[i]); //new row
                        }
                    }
                }

                if (tempds.Tables.Contains("dt_Deduct"))
                {
                    // Same scheme for dt_Deduct, but only FUND1 and FUND2 are summed. Every other
                    // column comes from the employee's first row.
                    data1 = tempds.Tables["dt_Deduct"];

                    List<DataRow> DupEmpNos = data1.AsEnumerable().GroupBy(dr => dr.Field<string>("EMP_NO").Trim()).Where(g => g.Count() > 1).SelectMany(g => g).ToList();

                    if (DupEmpNos.Count > 0)
                    {
                        // The first row per trimmed EMP_NO becomes the merged row. Its FUND1 and
                        // FUND2 are replaced by the group totals.
                        DataTable dt_DuplicatesCopy = DupEmpNos.CopyToDataTable().AsEnumerable().GroupBy(r => new { emp_no = r.Field<string>("EMP_NO").Trim() }).Select(g =>
                        {
                            var row = g.First();
                            row.SetField("FUND1", g.Sum(r => r["FUND1"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND1"].ToString())));
                            row.SetField("FUND2", g.Sum(r => r["FUND2"].ToString() == string.Empty ? 0 : decimal.Parse(r["FUND2"].ToString())));
                            return row;
                        }).CopyToDataTable();

                        // Every row of each merged employee is removed, then the single merged row
                        // is appended at the end of dt_Deduct.
                        for (int i = 0; i < dt_DuplicatesCopy.Rows.Count; i++)
                        {
                            for (int j = data1.Rows.Count - 1; j >= 0; j--)
                            {
                                DataRow dr2 = data1.Rows[j];
                                if (dr2["EMP_NO"].ToString().Trim() == dt_DuplicatesCopy.Rows[i]["EMP_NO"].ToString().Trim())
                                {
                                    dr2.Delete();
                                }
                            }
                            data1.AcceptChanges();
                            data1.ImportRow(dt_DuplicatesCopy.Rows[i]); //new row
                        }
                    }
                }

                if (tempds.Tables.Contains("dt_Refund"))
                {
                    // dt_Refund follows a different rule: nothing is summed, and the threshold is
                    // more than three rows instead of more than one.
                    data1 = tempds.Tables["dt_Refund"];

                    // Only employees with at least four rows are selected. An employee with two or
                    // three rows is left untouched.
                    List<DataRow> DupEmpNos = data1.AsEnumerable().GroupBy(dr => dr.Field<string>("EMP_NO").Trim()).Where(g => g.Count() > 3).SelectMany(g => g).ToList();

                    if (DupEmpNos.Count > 0)
                    {
                        // For each selected employee, only the first row in table order is kept.
                        // None of its columns are changed.
                        DataTable dt_DuplicatesCopy = DupEmpNos.CopyToDataTable().AsEnumerable().GroupBy(r => new { emp_no = r.Field<string>("EMP_NO").Trim() }).Select(g =>
                        {
                            var row = g.First();
                            return row;
                        }).CopyToDataTable();

                        // Example: an employee with 5 rows has all 5 deleted, and the three
                        // imports below add back 3 identical copies of the first row. Any employee
                        // with 4 or more rows therefore ends with exactly 3.
                        for (int i = 0; i < dt_DuplicatesCopy.Rows.Count; i++)
                        {
                            for (int j = data1.Rows.Count - 1; j >= 0; j--)
                            {
                                DataRow dr2 = data1.Rows[j];
                                if (dr2["EMP_NO"].ToString().Trim() == dt_DuplicatesCopy.Rows[i]["EMP_NO"].ToString().Trim())
                                {
                                    dr2.Delete();
                                }
                            }
                            data1.AcceptChanges();
                            // The three ImportRow calls each append an independent copy of the
                            // same kept row to the end of dt_Refund.
                            data1.ImportRow(dt_DuplicatesCopy.Rows[i]); //new row
                            data1.ImportRow(dt_DuplicatesCopy.Rows[i]); //new row
                            data1.ImportRow(dt_DuplicatesCopy.Rows[i]); //new row
                        }
                    }
                }

                if (tempds.Tables.Contains("dt_EmpInfo"))
                {
                    // Same merge-and-replace scheme as dt_IR8E_INCOME, applied to the employee
                    // info table.
                    data1 = tempds.Tables["dt_EmpInfo"];

                    // The trimmed EMP_NO grouping again requires a non-null string EMP_NO in every
                    // row of dt_EmpInfo.
                    List<DataRow> DupEmpNos = data1.AsEnumerable().GroupBy(dr => dr.Field<string>("EMP_NO").Trim()).Where(g => g.Count() > 1).SelectMany(g => g).ToList();

                    if (DupEmpNos.Count > 0)
                    {
                        // The group's first row supplies all non-summed columns, and the copy
                        // keeps data1's rows unchanged until they are deleted.
                        DataTable dt_DuplicatesCopy = DupEmpNos.CopyToDataTable().AsEnumerable().GroupBy(r => new { emp_no = r.Field<string>("EMP_NO").Trim() }).Select(g =>
                        {
                            var row = g.First();
                            // Every summed column here treats an empty value as 0.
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
                            // GRATUITYAMT and GRATUITY_AMT are separate columns, and each is
                            // summed on its own. Every column name must appear only once in this
                            // list, or its total is counted twice.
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

                        // Matching rows are deleted backwards, the deletions are committed, and
                        // the merged row is appended. The order is the same as in the other merge
                        // blocks.
                        for (int i = 0; i < dt_DuplicatesCopy.Rows.Count; i++)
                        {
                            for (int j = data1.Rows.Count - 1; j >= 0; j--)
                            {
                                DataRow dr2 = data1.Rows[j];
                                if (dr2["EMP_NO"].ToString().Trim() == dt_DuplicatesCopy.Rows[i]["EMP_NO"].ToString().Trim())
                                {
                                    dr2.Delete();
                                }
                            }
                            data1.AcceptChanges();
                            data1.ImportRow(dt_DuplicatesCopy.Rows[i]); //new row
                        }
                    }
                }

            }
            // The caller receives the same DataSet it passed in, so any other reference to tempds
            // already sees these changes. Tables replaced earlier are new objects, so references
            // to their old instances are stale.
            return tempds;
        }
    }
}
