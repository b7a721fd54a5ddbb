/*
 * Collapses rows that share an employee number in the named tables of a report DataSet, then
 * returns that same DataSet after changing it in place. Some tables are passed through
 * RemoveDuplicateRows or reduced to distinct rows, and the result is swapped in by removing the
 * old table and adding the new one. The income, dtCPF_CPF, deduction and employee-info tables are
 * merged where they stand: the amount columns of rows sharing a trimmed EMP_NO are summed into the
 * first such row, and that row takes the group's place. The refund table instead keeps three
 * copies of the first row of any group larger than three. Each table is handled only if present,
 * in a fixed sequence, and missing tables are skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters
{

    public partial class IRAS_REPORT
    {
        /// <summary>
        /// The DataSet passed in is the one edited and returned, so a caller holding the original
        /// reference sees every change whether or not it uses the return value.
        /// </summary>
        public DataSet MergeDuplicateData(DataSet tempds)
        {
            // A null DataSet, or one holding no tables, goes straight to the return unchanged, so
            // null comes back as null.
            if (tempds != null && tempds.Tables.Count > 0)
            {
                // dt serves as a scratch reference for each table in turn, and every block below
                // assigns it before reading it.
                DataTable dt = new DataTable();
                // Each swap block removes the old table before adding the result. Add would throw
                // DuplicateNameException if a table of the same name were still in the set. Add
                // also appends, so every swapped table moves to the end of tempds.Tables, and code
                // that reads tables by index sees a new order.
                if (tempds.Tables.Contains("dt_IR8E_MAIN"))
                {
                    // EMP_NO is the key passed to RemoveDuplicateRows here, and the table it
                    // returns takes the place of the original in the set.
                    dt   = RemoveDuplicateRows(tempds.Tables["dt_IR8E_MAIN"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_IR8E_MAIN"]);
                    tempds.Tables.Add(dt);
                }
                // The address table follows the same swap sequence with the same EMP_NO key.
                if (tempds.Tables.Contains("dt_AddressIRAS"))
                {
                    dt = RemoveDuplicateRows(tempds.Tables["dt_AddressIRAS"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_AddressIRAS"]);
                    tempds.Tables.Add(dt);
                }
                if (tempds.Tables.Contains("dt_Param"))
                {
                    // dt_Param is keyed on DESIGNATION, unlike every other RemoveDuplicateRows
                    // call in this method.
                    dt = RemoveDuplicateRows(tempds.Tables["dt_Param"], "DESIGNATION");
                    tempds.Tables.Remove(tempds.Tables["dt_Param"]);
                    tempds.Tables.Add(dt);
                }
                // dt_mco_version is swapped using EMP_NO as the key.
                if (tempds.Tables.Contains("dt_mco_version"))
                {
                    dt = RemoveDuplicateRows(tempds.Tables["dt_mco_version"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_mco_version"]);
                    tempds.Tables.Add(dt);

                    // This check sits inside the dt_mco_version block, so dt_Main is deduplicated
                    // only when dt_mco_version is also present; otherwise it is left as it is.
                    if (tempds.Tables.Contains("dt_Main"))
                    {
                        dt = RemoveDuplicateRows(tempds.Tables["dt_Main"], "EMP_NO");
                        tempds.Tables.Remove(tempds.Tables["dt_Main"]);
                        tempds.Tables.Add(dt);
                    }
                }
                if (tempds.Tables.Contains("dt_IR8S_EmpNo"))
                {
                    // ToTable(true) with no column list builds a new table with one row for each
                    // distinct combination of all column values. Rows that differ in any column,
                    // even by padding in EMP_NO, all survive. Example: rows (E01,1), (E01,1),
                    // (E01,2) become (E01,1), (E01,2).
                    dt = (tempds.Tables["dt_IR8S_EmpNo"]).DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_IR8S_EmpNo"]);
                    tempds.Tables.Add(dt);
                }
                // dt_IR8S_MAIN is swapped through RemoveDuplicateRows with the EMP_NO key.
                if (tempds.Tables.Contains("dt_IR8S_MAIN"))
                {
                    dt = RemoveDuplicateRows(tempds.Tables["dt_IR8S_MAIN"], "EMP_NO");
                    tempds.Tables.Remove(tempds.Tables["dt_IR8S_MAIN"]);
                    tempds.Tables.Add(dt);
                }
                if (tempds.Tables.Contains("dt_CPF"))
                {
                    // The same full-row distinct is used for dt_CPF. Amounts are not summed, so
                    // two rows for one employee with different values both remain.
                    dt = (tempds.Tables["dt_CPF"]).DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_CPF"]);
                    tempds.Tables.Add(dt);
                }
                if (tempds.Tables.Contains("dt_additional_rec"))
                {
                    // Additional records get only the full-row distinct; rows that repeat every
                    // column collapse to one.
                    dt = (tempds.Tables["dt_additional_rec"]).DefaultView.ToTable(true);
                    tempds.Tables.Remove(tempds.Tables["dt_additional_rec"]);
                    tempds.Tables.Add(dt);
                }
                if (tempds.Tables.Contains("dt_IR8E_INCOME"))
                {
                    // From here on, tables are not replaced. dt points at the table inside tempds,
                    // every change below lands on it directly, and the table keeps its position in
                    // the collection.
                    dt = (tempds.Tables["dt_IR8E_INCOME"]);
                    // Groups on the trimmed EMP_NO, so 'E01' and 'E01 ' fall into one group. Every
                    // EMP_NO must be a non-null string: Field<string> casts the value, and Trim is
                    // then called on it. Only rows from groups of two or more are kept, so an
                    // employee with a single row is never touched.
                    List<DataRow> duplicatesToMerge = dt.AsEnumerable()
                                    .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                                    .Where(g => g.Count() > 1) // Select only duplicated rows
                                    .SelectMany(g => g) // Flatten into a single list
                                    .ToList();
                    // With no duplicated employee the table is left exactly as it came, row states
                    // included, because the AcceptChanges below runs only when there is something
                    // to merge.
                    if (duplicatesToMerge.Count > 0)
                    {


                        // CopyToDataTable copies the duplicate rows into a new table with dt's
                        // schema, so the SetField calls write into those copies and not into dt.
                        // GroupBy keeps the order in which each key first appears, so g.First() is
                        // the employee's earliest row in dt. Every column not summed keeps that
                        // row's value.
                        DataTable mergedData = (duplicatesToMerge.CopyToDataTable()).AsEnumerable()
                                           .GroupBy(r => new { r1 = r.Field<string>("EMP_NO").Trim() })
                                           .Select(g =>
                                           {
                                               // Each Sum runs over the whole group, firstRow
                                               // included, before SetField overwrites firstRow.
                                               // Each line reads only its own column, so reordering
                                               // these lines leaves the totals unchanged. Every
                                               // listed column must exist, or the row indexer
                                               // throws. Example: GROSSWAGE values '1000.50', ''
                                               // and '250' put 1250.50 into the first row.
                                               DataRow firstRow = g.First();
                                               // An empty string, which includes DBNull since it
                                               // prints as empty, counts as zero instead of failing
                                               // the parse, and parsing follows the current
                                               // culture's number format.
                                               firstRow.SetField("GROSSWAGE", g.Sum(r => r["GROSSWAGE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["GROSSWAGE"].ToString())));
                                               // Text that is neither empty nor a number makes
                                               // decimal.Parse throw FormatException, and a total
                                               // beyond decimal's range throws OverflowException.
                                               // Either one escapes this method while
                                               // CopyToDataTable enumerates the groups, which is
                                               // before any row of dt is deleted.
                                               firstRow.SetField("BONUS", g.Sum(r => r["BONUS"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["BONUS"].ToString())));
                                               firstRow.SetField("NSP", g.Sum(r => r["NSP"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["NSP"].ToString())));
                                               firstRow.SetField("DIRECTORFEE", g.Sum(r => r["DIRECTORFEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["DIRECTORFEE"].ToString())));
                                               firstRow.SetField("COMMISSIONAMT", g.Sum(r => r["COMMISSIONAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["COMMISSIONAMT"].ToString())));
                                               firstRow.SetField("PENSIONAMT", g.Sum(r => r["PENSIONAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PENSIONAMT"].ToString())));
                                               firstRow.SetField("TRANSAMT", g.Sum(r => r["TRANSAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["TRANSAMT"].ToString())));
                                               firstRow.SetField("ENTERAMT", g.Sum(r => r["ENTERAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["ENTERAMT"].ToString())));
                                               firstRow.SetField("OTHERAMT", g.Sum(r => r["OTHERAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OTHERAMT"].ToString())));
                                               firstRow.SetField("GRATUITY_AMT", g.Sum(r => r["GRATUITY_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["GRATUITY_AMT"].ToString())));
                                               firstRow.SetField("NOTICEPAY_AMT", g.Sum(r => r["NOTICEPAY_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["NOTICEPAY_AMT"].ToString())));
                                               firstRow.SetField("COMPENSATION_AMT", g.Sum(r => r["COMPENSATION_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["COMPENSATION_AMT"].ToString())));
                                               firstRow.SetField("EX_GRATIA_AMT", g.Sum(r => r["EX_GRATIA_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EX_GRATIA_AMT"].ToString())));
                                               firstRow.SetField("OTHERS_AMT", g.Sum(r => r["OTHERS_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OTHERS_AMT"].ToString())));
                                               firstRow.SetField("BENEFIT_IN_KIND", g.Sum(r => r["BENEFIT_IN_KIND"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["BENEFIT_IN_KIND"].ToString())));
                                               firstRow.SetField("LIPD", g.Sum(r => r["LIPD"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["LIPD"].ToString())));
                                               firstRow.SetField("OTHER_FUND", g.Sum(r => r["OTHER_FUND"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OTHER_FUND"].ToString())));
                                               firstRow.SetField("INC_BORNE_ER", g.Sum(r => r["INC_BORNE_ER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["INC_BORNE_ER"].ToString())));
                                               firstRow.SetField("INC_BORNE_EE", g.Sum(r => r["INC_BORNE_EE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["INC_BORNE_EE"].ToString())));
                                               firstRow.SetField("ACCRUED_2", g.Sum(r => r["ACCRUED_2"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["ACCRUED_2"].ToString())));
                                               firstRow.SetField("ACCRUED_1", g.Sum(r => r["ACCRUED_1"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["ACCRUED_1"].ToString())));
                                               firstRow.SetField("FUND_PAID_EMPLOYER", g.Sum(r => r["FUND_PAID_EMPLOYER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND_PAID_EMPLOYER"].ToString())));
                                               firstRow.SetField("AV_RENT_EMPLOYER", g.Sum(r => r["AV_RENT_EMPLOYER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["AV_RENT_EMPLOYER"].ToString())));
                                               firstRow.SetField("OTHER_CPFEE", g.Sum(r => r["OTHER_CPFEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OTHER_CPFEE"].ToString())));
                                               firstRow.SetField("OTHER_CPFER", g.Sum(r => r["OTHER_CPFER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OTHER_CPFER"].ToString())));
                                               firstRow.SetField("VARIANCE_ER", g.Sum(r => r["VARIANCE_ER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["VARIANCE_ER"].ToString())));
                                               firstRow.SetField("OVERSEA_CONT_EE", g.Sum(r => r["OVERSEA_CONT_EE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OVERSEA_CONT_EE"].ToString())));
                                               firstRow.SetField("EECONTRIBUTE", g.Sum(r => r["EECONTRIBUTE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EECONTRIBUTE"].ToString())));
                                               firstRow.SetField("EREXCESSVOL", g.Sum(r => r["EREXCESSVOL"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EREXCESSVOL"].ToString())));
                                               firstRow.SetField("AG", g.Sum(r => r["AG"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["AG"].ToString())));
                                               firstRow.SetField("FUND1", g.Sum(r => r["FUND1"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND1"].ToString())));
                                               firstRow.SetField("FUND2", g.Sum(r => r["FUND2"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND2"].ToString())));
                                               firstRow.SetField("TOTAL_D", g.Sum(r => r["TOTAL_D"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["TOTAL_D"].ToString())));
                                               firstRow.SetField("LIFE_INSURANCE", g.Sum(r => r["LIFE_INSURANCE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["LIFE_INSURANCE"].ToString())));
                                               firstRow.SetField("AV_RENT_EMPLOYEE", g.Sum(r => r["AV_RENT_EMPLOYEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["AV_RENT_EMPLOYEE"].ToString())));
                                               firstRow.SetField("DIRECTOR_FEE_IRDX8A", g.Sum(r => r["DIRECTOR_FEE_IRDX8A"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["DIRECTOR_FEE_IRDX8A"].ToString())));
                                               firstRow.SetField("DIRECTOR_FEE", g.Sum(r => r["DIRECTOR_FEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["DIRECTOR_FEE"].ToString())));
                                               firstRow.SetField("EXEMPT_INCOME", g.Sum(r => r["EXEMPT_INCOME"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EXEMPT_INCOME"].ToString())));
                                               firstRow.SetField("PROFIT_BEFORE_2003", g.Sum(r => r["PROFIT_BEFORE_2003"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PROFIT_BEFORE_2003"].ToString())));
                                               firstRow.SetField("PROFIT_AFTER_2003", g.Sum(r => r["PROFIT_AFTER_2003"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PROFIT_AFTER_2003"].ToString())));
                                               firstRow.SetField("CONTRIBUTE_AMOUNT", g.Sum(r => r["CONTRIBUTE_AMOUNT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CONTRIBUTE_AMOUNT"].ToString())));
                                               firstRow.SetField("REMISSION_AMT", g.Sum(r => r["REMISSION_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["REMISSION_AMT"].ToString())));
                                               firstRow.SetField("EXEMPT_AMT", g.Sum(r => r["EXEMPT_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EXEMPT_AMT"].ToString())));
                                               firstRow.SetField("PROFIT", g.Sum(r => r["PROFIT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PROFIT"].ToString())));
                                               firstRow.SetField("VOLEMPEE", g.Sum(r => r["VOLEMPEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["VOLEMPEE"].ToString())));

                                               // Returning the same row object lets CopyToDataTable
                                               // copy it, now carrying the totals, into mergedData,
                                               // giving exactly one row per duplicated employee.
                                               return firstRow;
                                           })
                                           .CopyToDataTable();



                        // Replaces each merged employee in dt: delete every row with the matching
                        // key, commit, then append the merged row. Example: rows E01(100),
                        // E02(50), E01(30) end as E02(50), E01(130), because ImportRow adds at the
                        // end of the table.
                        for (int r1 = 0; r1 < mergedData.Rows.Count; r1++)
                        {
                            // The scan runs from the last index down. Deleting a row still in the
                            // Added state removes it from the collection at once and shifts later
                            // indices, and going backwards keeps the indices still to visit valid.
                            // Rows in other states are only marked Deleted and stay where they
                            // are.
                            for (int r2 = dt.Rows.Count - 1; r2 >= 0; r2--)
                            {
                                DataRow dr = dt.Rows[r2];
                                // The key is compared with ToString().Trim(), which matches the
                                // Trim used for grouping, so padded and unpadded numbers count as
                                // the same employee.
                                if (dr["EMP_NO"].ToString().Trim() == mergedData.Rows[r1]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            // AcceptChanges purges the rows marked Deleted, so the next pass can
                            // read EMP_NO from every row; reading a field of a Deleted row throws
                            // DeletedRowInaccessibleException. It also commits every pending
                            // change in the table, so all remaining rows become Unchanged.
                            dt.AcceptChanges();
                            // ImportRow copies the merged row's values by column name, and the
                            // schemas match because mergedData was built from rows of this same
                            // table. Each merged key is unique, so later passes never delete a row
                            // imported here.
                            dt.ImportRow(mergedData.Rows[r1]);
                        }

                    }
                }
                if (tempds.Tables.Contains("dtCPF_CPF"))
                {
                    // dtCPF_CPF is merged in place like the income table, with its own list of
                    // summed columns.
                    dt = (tempds.Tables["dtCPF_CPF"]);
                    // Uses the same trimmed EMP_NO grouping and two-or-more rule as the income
                    // table.
                    List<DataRow> duplicatesToMerge = dt.AsEnumerable()
                                    .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                                    .Where(g => g.Count() > 1) // Select only duplicated rows
                                    .SelectMany(g => g) // Flatten into a single list
                                    .ToList();
                    // Merging also needs more than 20 columns in the table. With 20 or fewer,
                    // duplicate employees stay as separate rows and nothing below runs.
                    if (duplicatesToMerge.Count > 0 && dt.Columns.Count > 20)
                    {


                        DataTable mergedData = (duplicatesToMerge.CopyToDataTable()).AsEnumerable()
                                           .GroupBy(r => new { r1 = r.Field<string>("EMP_NO").Trim() })
                                           .Select(g =>
                                           {
                                               // Sums the listed CPF amount columns into the
                                               // employee's earliest row, with the same
                                               // empty-as-zero and parse rules as the income merge.
                                               // Columns not listed keep that row's value.
                                               DataRow firstRow = g.First();
                                               firstRow.SetField("VARIANCE", g.Sum(r => r["VARIANCE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["VARIANCE"].ToString())));
                                               firstRow.SetField("VARIANCE_EE", g.Sum(r => r["VARIANCE_EE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["VARIANCE_EE"].ToString())));
                                               firstRow.SetField("VARIANCE_ER", g.Sum(r => r["VARIANCE_ER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["VARIANCE_ER"].ToString())));
                                               firstRow.SetField("EMPEEVARIANCE", g.Sum(r => r["EMPEEVARIANCE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EMPEEVARIANCE"].ToString())));
                                               firstRow.SetField("EMPERVARIANCE", g.Sum(r => r["EMPERVARIANCE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EMPERVARIANCE"].ToString())));
                                               firstRow.SetField("CPFMAX", g.Sum(r => r["CPFMAX"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CPFMAX"].ToString())));
                                               firstRow.SetField("BONUS", g.Sum(r => r["BONUS"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["BONUS"].ToString())));
                                               firstRow.SetField("CEMPLOYEECPF", g.Sum(r => r["CEMPLOYEECPF"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CEMPLOYEECPF"].ToString())));
                                               firstRow.SetField("CEMPLOYERCPF", g.Sum(r => r["CEMPLOYERCPF"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CEMPLOYERCPF"].ToString())));
                                               firstRow.SetField("FUNDAMT", g.Sum(r => r["FUNDAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUNDAMT"].ToString())));
                                               firstRow.SetField("CPFEE", g.Sum(r => r["CPFEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CPFEE"].ToString())));
                                               firstRow.SetField("CPFER", g.Sum(r => r["CPFER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CPFER"].ToString())));
                                               firstRow.SetField("VOLEMPEE", g.Sum(r => r["VOLEMPEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["VOLEMPEE"].ToString())));
                                               firstRow.SetField("VOLEMPER", g.Sum(r => r["VOLEMPER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["VOLEMPER"].ToString())));
                                               firstRow.SetField("OVERSEA_CONT_EE", g.Sum(r => r["OVERSEA_CONT_EE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OVERSEA_CONT_EE"].ToString())));
                                               firstRow.SetField("CPFAWWAGE", g.Sum(r => r["CPFAWWAGE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CPFAWWAGE"].ToString())));
                                               firstRow.SetField("CPFOWWAGE", g.Sum(r => r["CPFOWWAGE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CPFOWWAGE"].ToString())));
                                               firstRow.SetField("SUMOFEMPLOYEECPF", g.Sum(r => r["SUMOFEMPLOYEECPF"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["SUMOFEMPLOYEECPF"].ToString())));
                                               firstRow.SetField("SUMOFEMPLOYERCPF", g.Sum(r => r["SUMOFEMPLOYERCPF"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["SUMOFEMPLOYERCPF"].ToString())));
                                               firstRow.SetField("PAID", g.Sum(r => r["PAID"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PAID"].ToString())));
                                               firstRow.SetField("CPFCAPPING", g.Sum(r => r["CPFCAPPING"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["CPFCAPPING"].ToString())));
                                               return firstRow;
                                           })
                                           .CopyToDataTable();



                        // Uses the same delete, commit and append sequence as the income table, so
                        // merged employees end up at the end of dtCPF_CPF.
                        for (int r1 = 0; r1 < mergedData.Rows.Count; r1++)
                        {
                            for (int r2 = dt.Rows.Count - 1; r2 >= 0; r2--)
                            {
                                DataRow dr = dt.Rows[r2];
                                if (dr["EMP_NO"].ToString().Trim() == mergedData.Rows[r1]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            dt.AcceptChanges();
                            dt.ImportRow(mergedData.Rows[r1]);
                        }

                    }
                }
                if (tempds.Tables.Contains("dt_Deduct"))
                {
                    // The deduction table is also merged in place inside tempds.
                    dt = (tempds.Tables["dt_Deduct"]);
                    // Uses the same grouping on trimmed EMP_NO; employees with one row pass
                    // through.
                    List<DataRow> duplicatesToMerge = dt.AsEnumerable()
                                    .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                                    .Where(g => g.Count() > 1) // Select only duplicated rows
                                    .SelectMany(g => g) // Flatten into a single list
                                    .ToList();
                    if (duplicatesToMerge.Count > 0)
                    {


                        DataTable mergedData = (duplicatesToMerge.CopyToDataTable()).AsEnumerable()
                                           .GroupBy(r => new { r1 = r.Field<string>("EMP_NO").Trim() })
                                           .Select(g =>
                                           {
                                               // Only FUND1 and FUND2 are summed, so every other
                                               // column of a merged deduction row comes from the
                                               // employee's first row.
                                               DataRow firstRow = g.First();
                                               firstRow.SetField("FUND1", g.Sum(r => r["FUND1"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND1"].ToString())));
                                               firstRow.SetField("FUND2", g.Sum(r => r["FUND2"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND2"].ToString())));
                                               return firstRow;
                                           })
                                           .CopyToDataTable();



                        // Uses the same replacement loop; each duplicated employee ends with a
                        // single row at the end of dt_Deduct.
                        for (int r1 = 0; r1 < mergedData.Rows.Count; r1++)
                        {
                            for (int r2 = dt.Rows.Count - 1; r2 >= 0; r2--)
                            {
                                DataRow dr = dt.Rows[r2];
                                if (dr["EMP_NO"].ToString().Trim() == mergedData.Rows[r1]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            dt.AcceptChanges();
                            dt.ImportRow(mergedData.Rows[r1]);
                        }

                    }
                }
                if (tempds.Tables.Contains("dt_Refund"))
                {
                    dt = (tempds.Tables["dt_Refund"]);
                    // The threshold here is more than three rows per employee, so groups of two or
                    // three rows pass through unchanged.
                    List<DataRow> duplicatesToMerge = dt.AsEnumerable()
                                    .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                                    .Where(g => g.Count() > 3) // Select only rows repeated more than three times
                                    .SelectMany(g => g) // Flatten into a single list
                                    .ToList();
                    if (duplicatesToMerge.Count > 0)
                    {


                        DataTable mergedData = (duplicatesToMerge.CopyToDataTable()).AsEnumerable()
                                           .GroupBy(r => new { r1 = r.Field<string>("EMP_NO").Trim() })
                                           .Select(g =>
                                           {
                                               // Nothing is summed for refunds: the earliest row of
                                               // each large group is taken as it stands.
                                               return g.First();
                                           })
                                           .CopyToDataTable();



                        for (int r1 = 0; r1 < mergedData.Rows.Count; r1++)
                        {
                            // All of the employee's rows are cleared, including the earliest one
                            // whose copy is about to be imported.
                            for (int r2 = dt.Rows.Count - 1; r2 >= 0; r2--)
                            {
                                DataRow dr = dt.Rows[r2];
                                if (dr["EMP_NO"].ToString().Trim() == mergedData.Rows[r1]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            dt.AcceptChanges();
                            // The first row is imported three times. Example: an employee with
                            // five rows ends with exactly three identical copies of the earliest
                            // one, placed at the end of the table.
                            dt.ImportRow(mergedData.Rows[r1]);
                            dt.ImportRow(mergedData.Rows[r1]);
                            dt.ImportRow(mergedData.Rows[r1]);
                        }

                    }
                }
                if (tempds.Tables.Contains("dt_EmpInfo"))
                {
                    dt = (tempds.Tables["dt_EmpInfo"]);
                    // The employee-info table uses the ordinary rule of two or more rows per
                    // trimmed EMP_NO.
                    List<DataRow> duplicatesToMerge = dt.AsEnumerable()
                                    .GroupBy(dr => dr.Field<string>("EMP_NO").Trim())
                                    .Where(g => g.Count() > 1) // Select only duplicated rows
                                    .SelectMany(g => g) // Flatten into a single list
                                    .ToList();
                    if (duplicatesToMerge.Count > 0)
                    {


                        DataTable mergedData = (duplicatesToMerge.CopyToDataTable()).AsEnumerable()
                                           .GroupBy(r => new { r1 = r.Field<string>("EMP_NO").Trim() })
                                           .Select(g =>
                                           {
                                               // This is the widest set of summed columns among
                                               // these merges. It treats GRATUITY_AMT and
                                               // GRATUITYAMT as separate columns and also sums
                                               // TOTAL. Every name must be a column of dt_EmpInfo,
                                               // or the indexer throws.
                                               DataRow firstRow = g.First();
                                               firstRow.SetField("GROSSWAGE", g.Sum(r => r["GROSSWAGE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["GROSSWAGE"].ToString())));
                                               firstRow.SetField("BONUS", g.Sum(r => r["BONUS"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["BONUS"].ToString())));
                                               firstRow.SetField("ENTERAMT", g.Sum(r => r["ENTERAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["ENTERAMT"].ToString())));
                                               firstRow.SetField("OTHERAMT", g.Sum(r => r["OTHERAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OTHERAMT"].ToString())));
                                               firstRow.SetField("TRANSAMT", g.Sum(r => r["TRANSAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["TRANSAMT"].ToString())));
                                               firstRow.SetField("PROFIT", g.Sum(r => r["PROFIT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PROFIT"].ToString())));
                                               firstRow.SetField("GRATUITY_AMT", g.Sum(r => r["GRATUITY_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["GRATUITY_AMT"].ToString())));
                                               firstRow.SetField("COMPENSATION_AMT", g.Sum(r => r["COMPENSATION_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["COMPENSATION_AMT"].ToString())));
                                               firstRow.SetField("NOTICEPAY_AMT", g.Sum(r => r["NOTICEPAY_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["NOTICEPAY_AMT"].ToString())));
                                               firstRow.SetField("EX_GRATIA_AMT", g.Sum(r => r["EX_GRATIA_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EX_GRATIA_AMT"].ToString())));
                                               firstRow.SetField("OTHERS_AMT", g.Sum(r => r["OTHERS_AMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["OTHERS_AMT"].ToString())));
                                               firstRow.SetField("PENSIONAMT", g.Sum(r => r["PENSIONAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PENSIONAMT"].ToString())));
                                               firstRow.SetField("COMMISSIONAMT", g.Sum(r => r["COMMISSIONAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["COMMISSIONAMT"].ToString())));
                                               firstRow.SetField("EREXCESSVOL", g.Sum(r => r["EREXCESSVOL"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EREXCESSVOL"].ToString())));
                                               firstRow.SetField("GRATUITYAMT", g.Sum(r => r["GRATUITYAMT"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["GRATUITYAMT"].ToString())));
                                               firstRow.SetField("FUND_PAID_EMPLOYER", g.Sum(r => r["FUND_PAID_EMPLOYER"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND_PAID_EMPLOYER"].ToString())));
                                               firstRow.SetField("ACCRUED_2", g.Sum(r => r["ACCRUED_2"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["ACCRUED_2"].ToString())));
                                               firstRow.SetField("TOTAL", g.Sum(r => r["TOTAL"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["TOTAL"].ToString())));
                                               firstRow.SetField("AG", g.Sum(r => r["AG"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["AG"].ToString())));
                                               firstRow.SetField("DIRECTORFEE", g.Sum(r => r["DIRECTORFEE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["DIRECTORFEE"].ToString())));
                                               firstRow.SetField("EECONTRIBUTE", g.Sum(r => r["EECONTRIBUTE"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EECONTRIBUTE"].ToString())));
                                               firstRow.SetField("FUND1", g.Sum(r => r["FUND1"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND1"].ToString())));
                                               firstRow.SetField("FUND2", g.Sum(r => r["FUND2"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["FUND2"].ToString())));
                                               firstRow.SetField("LIPD", g.Sum(r => r["LIPD"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["LIPD"].ToString())));
                                               firstRow.SetField("NSP", g.Sum(r => r["NSP"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["NSP"].ToString())));
                                               firstRow.SetField("PROFIT_BEFORE_2003", g.Sum(r => r["PROFIT_BEFORE_2003"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PROFIT_BEFORE_2003"].ToString())));
                                               firstRow.SetField("PROFIT_AFTER_2003", g.Sum(r => r["PROFIT_AFTER_2003"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["PROFIT_AFTER_2003"].ToString())));
                                               firstRow.SetField("EXEMPT_INCOME", g.Sum(r => r["EXEMPT_INCOME"].ToString() == string.Empty ? decimal.Zero : decimal.Parse(r["EXEMPT_INCOME"].ToString())));
                                               return firstRow;
                                           })
                                           .CopyToDataTable();



                        // After this loop every employee in dt_EmpInfo has exactly one row: merged
                        // ones at the end, single ones where they were.
                        for (int r1 = 0; r1 < mergedData.Rows.Count; r1++)
                        {
                            for (int r2 = dt.Rows.Count - 1; r2 >= 0; r2--)
                            {
                                DataRow dr = dt.Rows[r2];
                                if (dr["EMP_NO"].ToString().Trim() == mergedData.Rows[r1]["EMP_NO"].ToString().Trim())
                                    dr.Delete();
                            }
                            dt.AcceptChanges();
                            dt.ImportRow(mergedData.Rows[r1]);
                        }

                    }
                }

            }
            // Returns the DataSet that came in. If a parse above threw, the tables handled before
            // it would already be changed, because each step edits tempds directly.
            return tempds;
        }
    }
}
