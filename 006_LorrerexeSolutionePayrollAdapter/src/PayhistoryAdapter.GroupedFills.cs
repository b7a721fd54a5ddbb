/*
 * Adds grouped summary rows to a pay-history report table when grouping by company is on, and
 * loads sick-leave totals per group and month. Each Fill method reads a field table of per-group,
 * per-month values. In it, GB (and GB2 for employee-style groupings) names the group and AMOUNT
 * names the target month column, and DataTable.Select finds the matching dt2 rows. Values go into
 * the month column and are summed into TAMOUNT, either on an existing row with the same paycode or
 * on a new row cloned from the group's first row. When grouping is off, each method hands off to
 * its overload without the flag. Condition is shared state reset by every call, but Condition2 is
 * set only for employee-style groupings, so an earlier call's value can linger.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Printby picks the dt2 column that GB is matched against: "Y" company, "D" department,
        /// "C" cost center, and "E" employee number plus company through GB2. Here only "E" sets
        /// Condition2, and any other code leaves Condition empty.
        /// </summary>
        private void FillEmployeeCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            // Without company grouping, the overload lacking the isGrpByCompany flag does all the
            // work and nothing below runs.
            if (!isGrpByCompany)
                FillEmployeeCount(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                // Condition is a shared field, so it is cleared first. Condition2 is not cleared
                // and keeps whatever an earlier call left unless "E" is chosen.
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                // check and check2 hold the group key of drnew, the output row currently being
                // filled.
                string check = string.Empty;
                DataRow[] Draw = null;
                DataRow drnew = null;
                string check2 = string.Empty;
                // This loop only starts a new output row when GB (or GB2 for "E") changes, so rows for one group
                // must come in one after another. If they are interleaved, the same group ends up
                // split across several output rows.
                for (int i = 0; i < dtEmployeeCount.Rows.Count; i++)
                {
                    DataRow dr = dtEmployeeCount.Rows[i];
                    // Builds a DataTable filter such as COMPANY='A', or for "E" EMP_NO='x' AND
                    // COMPANY='y'. Single quotes in the keys are doubled so each value stays one
                    // literal. Draw gets every dt2 row of the group, whatever its paycode.
                    Draw = (itmPayhis.Printby.Trim() == "E") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "'");

                    // Seeds check from the first row. The i == 0 test below still forces a new row
                    // for that row.
                    if (i == 0)
                    {
                        check = dr["GB"].ToString().Trim();
                    }
                    // Groups with no row in dt2 are skipped, so counts only attach to groups the
                    // report already lists.
                    if (Draw.Length == 0)
                        continue;
                    else if (i == 0 || check != dr["GB"].ToString().Trim() || (itmPayhis.Printby.Trim() == "E" && check2 != dr["GB2"].ToString().Trim()))
                    {
                        // Starts a new Employee Count row. Only the first matching row, Draw[0],
                        // supplies the copied columns.
                        drnew = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            // Month columns are expected at index n + 4 under the name AMOUNTn,
                            // and they stay empty in the new row. Example: at j = 5 a column named
                            // AMOUNT1 is skipped, while a column at j = 5 with any other name is
                            // copied from Draw[0].
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                drnew[j] = Draw[0][j];
                            }
                        }
                        // dr["AMOUNT"] holds the name of the dt2 month column to write, so the
                        // count lands in that month's cell.
                        drnew[dr["AMOUNT"].ToString()] = dr["EMPCOUNT"];
                        drnew["PAYCODE"] = "Employee Count";
                        drnew["PAYCODE_SORT"] = "Employee Count";
                        // IDSORT takes the EmployeeCount argument as passed in, not the value
                        // counted here.
                        drnew["IDSORT"] = EmployeeCount;
                        // int.Parse throws a FormatException when EMPCOUNT is not integer text,
                        // including a DBNull, which reads as an empty string.
                        drnew["TAMOUNT"] = int.Parse(dr["EMPCOUNT"].ToString());
                        dt2.Rows.Add(drnew);
                        // Records the key of the row just started, so that following rows of the
                        // same group update it instead of starting another.
                        check = dr["GB"].ToString().Trim();
                        check2 = itmPayhis.Printby.Trim() == "E" ? dr["GB2"].ToString().Trim() : string.Empty;
                    }
                    else
                    {
                        // The row belongs to the same group as drnew, so its month cell is set and
                        // TAMOUNT grows. Example: counts of 12 in AMOUNT1 and 14 in AMOUNT2 give a
                        // TAMOUNT of 26. A repeated month overwrites its cell while TAMOUNT still
                        // adds the value.
                        drnew[dr["AMOUNT"].ToString()] = dr["EMPCOUNT"];
                        drnew["TAMOUNT"] = int.Parse(drnew["TAMOUNT"].ToString()) + int.Parse(dr["EMPCOUNT"].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Writes new salaries into FULL BASIC rows. The first pass fills a group's existing FULL
        /// BASIC row in dt2. The second pass builds FULL BASIC rows for groups that have rows in
        /// dt2 but none with that paycode. Here "E", "DD" and "CD" all match on EMP_NO and COMPANY.
        /// </summary>
        private void FillNew_Salary(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                FillNew_Salary(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string check = string.Empty, check2 = string.Empty;
                DataRow[] Draw = null;
                DataRow drnew = null;
                // Holds the rows updated in the first pass, and the second pass uses it to leave
                // those groups alone. Contains compares DataRow references.
                var filled = new System.Collections.Generic.List<DataRow>();
                foreach (DataRow dr in dtNew_Salary.Rows)
                {
                    // Adds PAYCODE='FULL BASIC' to the group filter, so only that paycode's row is
                    // updated.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='FULL BASIC'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='FULL BASIC'");

                    if (Draw.Length == 0)
                        continue;
                    else
                    {
                        // Only the first match is updated: Draw[0] gets the month value, and the
                        // amount is added to its TAMOUNT, which must already hold decimal text.
                        Draw[0][dr["AMOUNT"].ToString()] = dr["NEW_SALARY"];
                        Draw[0]["TAMOUNT"] = decimal.Parse(Draw[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["NEW_SALARY"].ToString());
                        filled.Add(Draw[0]);
                    }
                }
                // The second pass runs over the same input rows. It reads GB2 on every row, so
                // dtNew_Salary needs a GB2 column for every Printby code.
                for (int i = 0; i < dtNew_Salary.Rows.Count; i++)
                {
                    DataRow dr = dtNew_Salary.Rows[i];
                    // Uses the same group filter without the paycode, so Draw holds all of the
                    // group's rows and Draw[0] serves as the template.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "'");

                    if (i == 0)
                    {
                        check = dr["GB"].ToString().Trim();
                        check2 = dr["GB2"].ToString().Trim();
                    }
                    // A group whose FULL BASIC row was filled in the first pass has that row in
                    // Draw, so all of the group's input rows are skipped here.
                    if (Draw.Length == 0 || Draw.Any(r => filled.Contains(r)))
                        continue;
                    else if ((i == 0 || check != dr["GB"].ToString().Trim()) || check2 != dr["GB2"].ToString().Trim())
                    {
                        // A new row starts when GB or GB2 changes, for every Printby code, because
                        // check2 is always tracked in this method.
                        drnew = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                drnew[j] = Draw[0][j];
                            }
                        }
                        drnew[dr["AMOUNT"].ToString()] = dr["NEW_SALARY"];
                        drnew["PAYCODE"] = "FULL BASIC";
                        drnew["PAYCODE_SORT"] = "FULL BASIC";
                        drnew["IDSORT"] = EmployeeCount;
                        // TAMOUNT starts at this month's salary, and later rows of the group add
                        // to it in the branch below.
                        drnew["TAMOUNT"] = decimal.Parse(dr["NEW_SALARY"].ToString());
                        dt2.Rows.Add(drnew);
                        check = dr["GB"].ToString().Trim();
                        check2 = dr["GB2"].ToString().Trim();
                    }
                    else
                    {
                        // Adds to the FULL BASIC row started above for the same group.
                        drnew[dr["AMOUNT"].ToString()] = dr["NEW_SALARY"];
                        drnew["TAMOUNT"] = decimal.Parse(drnew["TAMOUNT"].ToString()) + decimal.Parse(dr["NEW_SALARY"].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Fills OWCPFEMPEE values from dtOWAWCPFEMPEEER in two passes. The first pass updates the
        /// group's existing OWCPFEMPEE row in dt2. The second starts a new OWCPFEMPEE row for each
        /// run of equal group keys in the input, cloned from the group's first dt2 row. "E", "DD"
        /// and "CD" group by EMP_NO and COMPANY.
        /// </summary>
        private void FillOWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                FillOWCPFEMPEE(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string check = string.Empty;
                DataRow[] Draw = null;
                DataRow drnew = null;

                // For each input row, updates the first dt2 row of its group that carries the
                // OWCPFEMPEE paycode, if there is one.
                foreach (DataRow dr in dtOWAWCPFEMPEEER.Rows)
                {
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPEE'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPEE'");
                    if (Draw.Length == 0)
                        continue;
                    else
                    {
                        // The month cell is overwritten while TAMOUNT accumulates. Two input rows
                        // with the same group and month therefore leave one value in the cell but
                        // both in the total.
                        Draw[0][dr["AMOUNT"].ToString()] = dr["OWCPFEMPEE"];
                        Draw[0]["TAMOUNT"] = decimal.Parse(Draw[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["OWCPFEMPEE"].ToString());
                    }
                }
                // Second pass: a new row is started when GB changes, or when GB2 changes for
                // employee groupings.
                string check2 = string.Empty;
                for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
                {
                    DataRow dr = dtOWAWCPFEMPEEER.Rows[i];
                    // Uses the filter without the paycode, so any dt2 row of the group can act as
                    // the template.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "'");

                    if (i == 0)
                    {
                        check = dr["GB"].ToString().Trim();
                    }
                    if (Draw.Length == 0)
                        continue;
                    else if (i == 0 || check != dr["GB"].ToString().Trim() || ((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && check2 != dr["GB2"].ToString().Trim()))
                    {
                        // For Y, D and C, check2 stays empty and is not compared, so GB alone
                        // decides when a new row starts.
                        drnew = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            // Columns named AMOUNTn at index n + 4 are left empty, and all other
                            // columns are copied from Draw[0].
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                drnew[j] = Draw[0][j];
                            }
                        }
                        drnew[dr["AMOUNT"].ToString()] = dr["OWCPFEMPEE"];
                        drnew["PAYCODE"] = "OWCPFEMPEE";
                        drnew["PAYCODE_SORT"] = "OWCPFEMPEE";
                        drnew["IDSORT"] = EmployeeCount;
                        // decimal.Parse throws when the OWCPFEMPEE value is not numeric text.
                        drnew["TAMOUNT"] = decimal.Parse(dr["OWCPFEMPEE"].ToString());
                        dt2.Rows.Add(drnew);
                        check = dr["GB"].ToString().Trim();
                        // check2 only matters for employee-style groupings; for the other codes it
                        // is kept empty.
                        check2 = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dr["GB2"].ToString().Trim() : string.Empty;
                    }
                    else
                    {
                        // Adds to drnew, the row started for this run of the group.
                        drnew[dr["AMOUNT"].ToString()] = dr["OWCPFEMPEE"];
                        drnew["TAMOUNT"] = decimal.Parse(drnew["TAMOUNT"].ToString()) + decimal.Parse(dr["OWCPFEMPEE"].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same two passes as FillOWCPFEMPEE, with the OWCPFEMPER column and paycode.
        /// </summary>
        private void FillOWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                FillOWCPFEMPER(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string check = string.Empty;
                DataRow[] Draw = null;
                DataRow drnew = null;

                foreach (DataRow dr in dtOWAWCPFEMPEEER.Rows)
                {
                    // The first pass is restricted to the group's row with the OWCPFEMPER paycode.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPER'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPER'");
                    if (Draw.Length == 0)
                        continue;
                    else
                    {
                        Draw[0][dr["AMOUNT"].ToString()] = dr["OWCPFEMPER"];
                        // TAMOUNT on the existing row must hold decimal text, or the parse throws.
                        Draw[0]["TAMOUNT"] = decimal.Parse(Draw[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["OWCPFEMPER"].ToString());
                    }
                }
                string check2 = string.Empty;
                // The second pass reads the same table again from the top, so group runs are
                // judged on input order.
                for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
                {
                    DataRow dr = dtOWAWCPFEMPEEER.Rows[i];
                    // Any dt2 row of the group serves as the template here.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "'");

                    if (i == 0)
                    {
                        check = dr["GB"].ToString().Trim();
                    }
                    if (Draw.Length == 0)
                        continue;
                    else if (i == 0 || check != dr["GB"].ToString().Trim() || ((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && check2 != dr["GB2"].ToString().Trim()))
                    {
                        drnew = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                drnew[j] = Draw[0][j];
                            }
                        }
                        // Writes the OWCPFEMPER value into the month column named by AMOUNT.
                        drnew[dr["AMOUNT"].ToString()] = dr["OWCPFEMPER"];
                        drnew["PAYCODE"] = "OWCPFEMPER";
                        drnew["PAYCODE_SORT"] = "OWCPFEMPER";
                        drnew["IDSORT"] = EmployeeCount;
                        drnew["TAMOUNT"] = decimal.Parse(dr["OWCPFEMPER"].ToString());
                        dt2.Rows.Add(drnew);
                        check = dr["GB"].ToString().Trim();
                        check2 = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dr["GB2"].ToString().Trim() : string.Empty;
                    }
                    else
                    {
                        drnew[dr["AMOUNT"].ToString()] = dr["OWCPFEMPER"];
                        drnew["TAMOUNT"] = decimal.Parse(drnew["TAMOUNT"].ToString()) + decimal.Parse(dr["OWCPFEMPER"].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same two passes over dtOWAWCPFEMPEEER, for the AWCPFEMPEE column and paycode.
        /// </summary>
        private void FillAWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                FillAWCPFEMPEE(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string check = string.Empty;
                DataRow[] Draw = null;
                DataRow drnew = null;

                foreach (DataRow dr in dtOWAWCPFEMPEEER.Rows)
                {
                    // The first pass only touches the group's row with the AWCPFEMPEE paycode.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPEE'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPEE'");
                    if (Draw.Length == 0)
                        continue;
                    else
                    {
                        Draw[0][dr["AMOUNT"].ToString()] = dr["AWCPFEMPEE"];
                        Draw[0]["TAMOUNT"] = decimal.Parse(Draw[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["AWCPFEMPEE"].ToString());
                    }
                }
                string check2 = string.Empty;
                for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
                {
                    DataRow dr = dtOWAWCPFEMPEEER.Rows[i];
                    // The filter without the paycode finds the template rows for new AWCPFEMPEE
                    // rows.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "'");

                    if (i == 0)
                    {
                        check = dr["GB"].ToString().Trim();
                    }
                    if (Draw.Length == 0)
                        continue;
                    else if (i == 0 || check != dr["GB"].ToString().Trim() || ((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && check2 != dr["GB2"].ToString().Trim()))
                    {
                        drnew = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                drnew[j] = Draw[0][j];
                            }
                        }
                        // The AWCPFEMPEE value goes into the month column named by AMOUNT.
                        drnew[dr["AMOUNT"].ToString()] = dr["AWCPFEMPEE"];
                        drnew["PAYCODE"] = "AWCPFEMPEE";
                        drnew["PAYCODE_SORT"] = "AWCPFEMPEE";
                        drnew["IDSORT"] = EmployeeCount;
                        drnew["TAMOUNT"] = decimal.Parse(dr["AWCPFEMPEE"].ToString());
                        dt2.Rows.Add(drnew);
                        check = dr["GB"].ToString().Trim();
                        check2 = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dr["GB2"].ToString().Trim() : string.Empty;
                    }
                    else
                    {
                        drnew[dr["AMOUNT"].ToString()] = dr["AWCPFEMPEE"];
                        // Input rows of the same group add into the row started for that run.
                        drnew["TAMOUNT"] = decimal.Parse(drnew["TAMOUNT"].ToString()) + decimal.Parse(dr["AWCPFEMPEE"].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same two passes again, for the AWCPFEMPER column and paycode.
        /// </summary>
        private void FillAWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
                FillAWCPFEMPER(ref dt2, EmployeeCount, itmPayhis);
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                    Condition = "COMPANY";
                else if (itmPayhis.Printby.Trim() == "D")
                    Condition = "DEPARTMENT";
                else if (itmPayhis.Printby.Trim() == "C")
                    Condition = "COSTCENTER";
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string check = string.Empty;
                DataRow[] Draw = null;
                DataRow drnew = null;

                foreach (DataRow dr in dtOWAWCPFEMPEEER.Rows)
                {
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPER'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='AWCPFEMPER'");
                    if (Draw.Length == 0)
                        continue;
                    else
                    {
                        // Sets the month cell of the group's existing AWCPFEMPER row and adds the
                        // value to its TAMOUNT.
                        Draw[0][dr["AMOUNT"].ToString()] = dr["AWCPFEMPER"];
                        Draw[0]["TAMOUNT"] = decimal.Parse(Draw[0]["TAMOUNT"].ToString()) + decimal.Parse(dr["AWCPFEMPER"].ToString());
                    }
                }
                string check2 = string.Empty;
                for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
                {
                    DataRow dr = dtOWAWCPFEMPEEER.Rows[i];
                    // The filter without the paycode picks the template for a new AWCPFEMPER row.
                    Draw = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + dr["GB"].ToString().Trim().Replace("'", "''") + "'");

                    if (i == 0)
                    {
                        check = dr["GB"].ToString().Trim();
                    }
                    if (Draw.Length == 0)
                        continue;
                    else if (i == 0 || check != dr["GB"].ToString().Trim() || ((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && check2 != dr["GB2"].ToString().Trim()))
                    {
                        drnew = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                drnew[j] = Draw[0][j];
                            }
                        }
                        // The new row takes this month's AWCPFEMPER value, and TAMOUNT starts from
                        // the same figure.
                        drnew[dr["AMOUNT"].ToString()] = dr["AWCPFEMPER"];
                        drnew["PAYCODE"] = "AWCPFEMPER";
                        drnew["PAYCODE_SORT"] = "AWCPFEMPER";
                        drnew["IDSORT"] = EmployeeCount;
                        drnew["TAMOUNT"] = decimal.Parse(dr["AWCPFEMPER"].ToString());
                        dt2.Rows.Add(drnew);
                        check = dr["GB"].ToString().Trim();
                        check2 = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dr["GB2"].ToString().Trim() : string.Empty;
                    }
                    else
                    {
                        drnew[dr["AMOUNT"].ToString()] = dr["AWCPFEMPER"];
                        // Later rows of the group add to the same total.
                        drnew["TAMOUNT"] = decimal.Parse(drnew["TAMOUNT"].ToString()) + decimal.Parse(dr["AWCPFEMPER"].ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Loads approved SICK leave days per group and calendar month into dtSickLeaveCount, with
        /// grouping chosen by Printby. Without company grouping it hands off to the overload
        /// without the flag. The employee set comes from the SQLForCount field, which is appended
        /// after a select list on P_HTRX columns.
        /// </summary>
        private void SickLeaveCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, bool isGrpByCompany, string sqlTempEmp = null)
        {
            if (!isGrpByCompany)
                SickLeaveCountByPeriod(DbConn, itmPayhis);
            else
            {
                string sqlSickLeave = string.Empty;
                // Period strings are read as four year characters followed by two month
                // characters. Substring throws when either string is shorter than six characters.
                string monthFrom = itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''");
                string monthTo = itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''");
                // Only the start period's year is used, so the query covers months monthFrom to
                // monthTo within that single year. Example: months 03 to 06 select leave dated in
                // months 3 through 6 of yearFrom.
                string yearFrom = itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''");
                // sqlTempEmp, when given, is sent in the same batch ahead of the select, separated
                // by a line break.
                if (!string.IsNullOrEmpty(sqlTempEmp))
                    sqlSickLeave = sqlSickLeave
                                + sqlTempEmp + "\r\n ";
                // The switch uses the trimmed Printby, and "DD" and "CD" share the employee query.
                switch (itmPayhis.Printby.Trim())
                {
                    // Each case builds AMOUNT as 'AMOUNT' plus the unpadded month number, so month
                    // 3 gives AMOUNT3, the same naming as the month columns the Fill methods
                    // write. ORDER BY AMOUNT sorts as text, so AMOUNT10 comes before AMOUNT2.
                    case "Y":
                        // The inner GROUP BY on day, date, group and employee collapses the repeated join
                        // rows that appear when an employee has several history periods. Each
                        // employee's leave entry then counts once per group before the outer SUM.
                        sqlSickLeave = sqlSickLeave
                        + "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COMPANY GB FROM LEAV_TRX "
                        + "LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + ")A "
                        + "ON LEAV_TRX.EMPCODE=A.EMPCODE WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + monthFrom + "' AND '" + monthTo + "' AND YEAR(LEAV_TRX.[DATE]) = '" + yearFrom + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND LEAV_TRX.APPROVED='Y' "
                        + "AND (A.COMPANY IS NOT NULL OR A.COMPANY <> '') GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COMPANY,LEAV_TRX.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                        break;
                    // The department variant is the same query with DEPARTMENT returned as GB.
                    case "D":
                        sqlSickLeave = sqlSickLeave
                        + "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.DEPARTMENT GB FROM LEAV_TRX "
                        + "LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT " + SQLForCount + ")A "
                        + "ON LEAV_TRX.EMPCODE=A.EMPCODE WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + monthFrom + "' AND '" + monthTo + "' AND YEAR(LEAV_TRX.[DATE]) = '" + yearFrom + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND LEAV_TRX.APPROVED='Y' "
                        + "AND (A.DEPARTMENT IS NOT NULL OR A.DEPARTMENT <> '') GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.DEPARTMENT,LEAV_TRX.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                        break;
                    // The cost center variant is the same query with COSTCENTER returned as GB.
                    case "C":
                        sqlSickLeave = sqlSickLeave
                        + "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COSTCENTER GB FROM LEAV_TRX "
                        + "LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER " + SQLForCount + ")A "
                        + "ON LEAV_TRX.EMPCODE=A.EMPCODE WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + monthFrom + "' AND '" + monthTo + "' AND YEAR(LEAV_TRX.[DATE]) = '" + yearFrom + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND LEAV_TRX.APPROVED='Y' "
                        + "AND (A.COSTCENTER IS NOT NULL OR A.COSTCENTER <> '') GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COSTCENTER,LEAV_TRX.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                        break;
                    // The employee-style variant returns the employee code as GB and the company
                    // as GB2. It joins on both employee and PERIOD, so a leave row only counts
                    // against the history period it is recorded in. The other variants join on
                    // employee alone.
                    case "DD":
                    case "CD":
                    case "E":
                        sqlSickLeave = sqlSickLeave
                        + "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB, X.GB2 FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM LEAV_TRX "
                        + "LEFT JOIN (select DISTINCT P_HTRX.EMPCODE, P_HTRX.COMPANY, P_HTRX.PERIOD " + SQLForCount + ")A "
                        + "ON LEAV_TRX.EMPCODE=A.EMPCODE AND LEAV_TRX.PERIOD=A.PERIOD WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + monthFrom + "' AND '" + monthTo + "' AND YEAR(LEAV_TRX.[DATE]) = '" + yearFrom + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND LEAV_TRX.APPROVED='Y' "
                        + "AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE, A.COMPANY)X GROUP BY X.GB, X.GB2, X.AMOUNT ORDER BY GB, GB2, AMOUNT";
                        break;
                }
                // If Printby matched no case, sqlSickLeave is just the prefix or empty and is
                // still passed to OpenTable. A failure surfaces only through ErrMsg, and nothing
                // is thrown here.
                if (!MultiCurrencyHelper.OpenTable(DbConn, sqlSickLeave, ref dtSickLeaveCount))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return;
                }
            }
        }
    }
}
