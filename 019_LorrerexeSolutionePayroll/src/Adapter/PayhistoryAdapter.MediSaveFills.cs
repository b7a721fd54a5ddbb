/*
 * Turns per-group month rows from class-level source tables into extra pay-code rows appended to
 * the report table dt2, and loads sick-leave days per group and month into dtSickLeaveCount. The
 * two fill methods set the shared Condition and Condition2 fields from Printby and use them to
 * find the existing dt2 rows of each group. Each new row copies that group's descriptive columns
 * from the first matching dt2 row. It then puts one value into the month column named by the
 * source row's AMOUNT field and keeps a running total in TAMOUNT. dt2 must therefore already hold
 * at least one row per group before either fill method runs, and a group with no match gets no
 * rows.
 */
using System;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Appends up to five rows per group to dt2, one for each of OWCPFEMPEE, OWCPFEMPER,
        /// AWCPFEMPEE, AWCPFEMPER and OTWAGE, taken from dtOWAWCPFEMPEEER. Each source row carries
        /// a group key (GB, plus GB2 for employee views), a month column name (AMOUNT) and the five
        /// values. For a group with source rows for AMOUNT1 = 100 and AMOUNT2 = 50 in OWCPFEMPEE,
        /// one OWCPFEMPEE row is added with AMOUNT1 = 100, AMOUNT2 = 50 and TAMOUNT = 150.
        /// </summary>
        private void FillOWAWCPFEMPEEER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            // Printby is trimmed before every comparison, so "E " matches "E". A code outside Y,
            // D, C, E, DD and CD leaves Condition empty. Condition2 is only assigned, and only
            // read, for the employee codes E, DD and CD, which match on EMP_NO and COMPANY
            // together.
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
            {
                Condition = "EMP_NO";
                Condition2 = "COMPANY";
            }

            // Emp and Cmp hold the key of the group whose rows are currently held in dr to dr4. A
            // source row with a different key starts fresh rows instead of adding to them.
            string Emp="", Cmp="";
            // dr to dr4 hold one row per pay code and live outside the loop. A later source row of
            // the same group writes into the row that has already been added to dt2, rather than
            // creating another.
            DataRow[] rows = null; DataRow dr = null, dr1 = null, dr2 = null, dr3 = null, dr4 = null;

            // A group's values collapse into one row per pay code only while its source rows sit
            // next to each other. If GB runs A, B, A, the second run of A starts a second set of
            // rows.
            for (int j = 0; j < dtOWAWCPFEMPEEER.Rows.Count; j++)
            {
                DataRow rws = dtOWAWCPFEMPEEER.Rows[j];
                // The key is inserted into a DataTable filter literal with single quotes doubled,
                // so a key such as O'Neil becomes 'O''Neil' and does not end the literal early.
                rows = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    ? dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}' AND {Condition2}='{rws["GB2"].ToString().Trim().Replace("'", "''")}'")
                    : dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}'");

                // Seeding the key from the first row makes the comparisons below see "same group"
                // for it. The explicit j == 0 test is what forces its rows to be created.
                if (j == 0)
                {
                    Emp = rws["GB"].ToString().Trim();
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        Cmp = rws["GB2"].ToString().Trim();
                }

                // When no dt2 row matches the group, nothing is added for this source row. The
                // closing block also skips it, so Emp and Cmp keep the previous group's key.
                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        // In employee views a row counts as a new group when either the employee
                        // or the company changes. The same employee code under two companies
                        // therefore gets two sets of rows.
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            dr = dt2.NewRow();
                            // Copies every column of the first matching dt2 row except a column
                            // whose name equals AMOUNT followed by its index minus four. For
                            // example, a column at index 7 named AMOUNT3 is left empty, so only
                            // the month being written here carries a value.
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr[mm] = rows[0][mm];
                                }
                            }
                            // The source AMOUNT field holds a column name such as AMOUNT3. This
                            // row's value is written into that month column of the new row.
                            dr[rws["AMOUNT"].ToString()] = rws["OWCPFEMPEE"];
                            dr["PAYCODE"] = "OWCPFEMPEE";
                            dr["PAYCODE_SORT"] = "OWCPFEMPEE";
                            // IDSORT takes the caller's EmployeeCount for all five pay codes added
                            // by this method.
                            dr["IDSORT"] = EmployeeCount;
                            // The value is parsed from its string form. A DBNull renders as an
                            // empty string, which decimal.Parse rejects with a FormatException.
                            dr["TAMOUNT"] = decimal.Parse(rws["OWCPFEMPEE"].ToString());
                            dt2.Rows.Add(dr);
                        }
                        else
                        {
                            // Same group as the previous source row: the month cell of the held
                            // row is set and TAMOUNT grows. If two source rows of one group name
                            // the same month, the cell shows the later value while TAMOUNT
                            // includes both.
                            dr[rws["AMOUNT"].ToString()] = rws["OWCPFEMPEE"];
                            dr["TAMOUNT"] = decimal.Parse(dr["TAMOUNT"].ToString()) + decimal.Parse(rws["OWCPFEMPEE"].ToString());
                        }
                    }
                    else
                    {
                        // Company, department and cost-center views compare only GB, because GB2
                        // is not part of their key.
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            dr = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr[mm] = rows[0][mm];
                                }
                            }
                            dr[rws["AMOUNT"].ToString()] = rws["OWCPFEMPEE"];
                            dr["PAYCODE"] = "OWCPFEMPEE";
                            dr["PAYCODE_SORT"] = "OWCPFEMPEE";
                            dr["IDSORT"] = EmployeeCount;
                            dr["TAMOUNT"] = decimal.Parse(rws["OWCPFEMPEE"].ToString());
                            dt2.Rows.Add(dr);
                        }
                        else
                        {
                            dr[rws["AMOUNT"].ToString()] = rws["OWCPFEMPEE"];
                            dr["TAMOUNT"] = decimal.Parse(dr["TAMOUNT"].ToString()) + decimal.Parse(rws["OWCPFEMPEE"].ToString());
                        }
                    }
                }
                // Second pay code, OWCPFEMPER. It follows the same new-group or accumulate rule,
                // but in its own held row dr1, so its totals stay apart from OWCPFEMPEE.
                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            dr1 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr1[mm] = rows[0][mm];
                                }
                            }
                            dr1[rws["AMOUNT"].ToString()] = rws["OWCPFEMPER"];
                            dr1["PAYCODE"] = "OWCPFEMPER";
                            dr1["PAYCODE_SORT"] = "OWCPFEMPER";
                            dr1["IDSORT"] = EmployeeCount;
                            dr1["TAMOUNT"] = decimal.Parse(rws["OWCPFEMPER"].ToString());
                            dt2.Rows.Add(dr1);
                        }
                        else
                        {
                            dr1[rws["AMOUNT"].ToString()] = rws["OWCPFEMPER"];
                            dr1["TAMOUNT"] = decimal.Parse(dr1["TAMOUNT"].ToString()) + decimal.Parse(rws["OWCPFEMPER"].ToString());
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            dr1 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr1[mm] = rows[0][mm];
                                }
                            }
                            dr1[rws["AMOUNT"].ToString()] = rws["OWCPFEMPER"];
                            dr1["PAYCODE"] = "OWCPFEMPER";
                            dr1["PAYCODE_SORT"] = "OWCPFEMPER";
                            dr1["IDSORT"] = EmployeeCount;
                            dr1["TAMOUNT"] = decimal.Parse(rws["OWCPFEMPER"].ToString());
                            dt2.Rows.Add(dr1);
                        }
                        else
                        {
                            dr1[rws["AMOUNT"].ToString()] = rws["OWCPFEMPER"];
                            dr1["TAMOUNT"] = decimal.Parse(dr1["TAMOUNT"].ToString()) + decimal.Parse(rws["OWCPFEMPER"].ToString());
                        }
                    }
                }
                // Third pay code, AWCPFEMPEE, held in dr2.
                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            dr2 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr2[mm] = rows[0][mm];
                                }
                            }
                            dr2[rws["AMOUNT"].ToString()] = rws["AWCPFEMPEE"];
                            dr2["PAYCODE"] = "AWCPFEMPEE";
                            dr2["PAYCODE_SORT"] = "AWCPFEMPEE";
                            dr2["IDSORT"] = EmployeeCount;
                            dr2["TAMOUNT"] = decimal.Parse(rws["AWCPFEMPEE"].ToString());
                            dt2.Rows.Add(dr2);
                        }
                        else
                        {
                            dr2[rws["AMOUNT"].ToString()] = rws["AWCPFEMPEE"];
                            dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(rws["AWCPFEMPEE"].ToString());
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            dr2 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr2[mm] = rows[0][mm];
                                }
                            }
                            dr2[rws["AMOUNT"].ToString()] = rws["AWCPFEMPEE"];
                            dr2["PAYCODE"] = "AWCPFEMPEE";
                            dr2["PAYCODE_SORT"] = "AWCPFEMPEE";
                            dr2["IDSORT"] = EmployeeCount;
                            dr2["TAMOUNT"] = decimal.Parse(rws["AWCPFEMPEE"].ToString());
                            dt2.Rows.Add(dr2);
                        }
                        else
                        {
                            dr2[rws["AMOUNT"].ToString()] = rws["AWCPFEMPEE"];
                            dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(rws["AWCPFEMPEE"].ToString());
                        }
                    }
                }
                // The filter is run again after up to three rows have been added for this group.
                // Those rows copied the group column from the template, so they match too and are
                // part of the array the remaining blocks test and copy from.
                rows = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    ? dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}' AND {Condition2}='{rws["GB2"].ToString().Trim().Replace("'", "''")}'")
                    : dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}'");

                // Fourth pay code, AWCPFEMPER, held in dr3.
                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            dr3 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr3[mm] = rows[0][mm];
                                }
                            }
                            dr3[rws["AMOUNT"].ToString()] = rws["AWCPFEMPER"];
                            dr3["PAYCODE"] = "AWCPFEMPER";
                            dr3["PAYCODE_SORT"] = "AWCPFEMPER";
                            dr3["IDSORT"] = EmployeeCount;
                            dr3["TAMOUNT"] = decimal.Parse(rws["AWCPFEMPER"].ToString());
                            dt2.Rows.Add(dr3);
                        }
                        else
                        {
                            dr3[rws["AMOUNT"].ToString()] = rws["AWCPFEMPER"];
                            dr3["TAMOUNT"] = decimal.Parse(dr3["TAMOUNT"].ToString()) + decimal.Parse(rws["AWCPFEMPER"].ToString());
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            dr3 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr3[mm] = rows[0][mm];
                                }
                            }
                            dr3[rws["AMOUNT"].ToString()] = rws["AWCPFEMPER"];
                            dr3["PAYCODE"] = "AWCPFEMPER";
                            dr3["PAYCODE_SORT"] = "AWCPFEMPER";
                            dr3["IDSORT"] = EmployeeCount;
                            dr3["TAMOUNT"] = decimal.Parse(rws["AWCPFEMPER"].ToString());
                            dt2.Rows.Add(dr3);
                        }
                        else
                        {
                            dr3[rws["AMOUNT"].ToString()] = rws["AWCPFEMPER"];
                            dr3["TAMOUNT"] = decimal.Parse(dr3["TAMOUNT"].ToString()) + decimal.Parse(rws["AWCPFEMPER"].ToString());
                        }
                    }
                }
                // Fifth pay code, OTWAGE, held in dr4. Its value comes from the source OTWAGE
                // column in the same way as the contribution codes.
                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            dr4 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr4[mm] = rows[0][mm];
                                }
                            }
                            dr4[rws["AMOUNT"].ToString()] = rws["OTWAGE"];
                            dr4["PAYCODE"] = "OTWAGE";
                            dr4["PAYCODE_SORT"] = "OTWAGE";
                            dr4["IDSORT"] = EmployeeCount;
                            dr4["TAMOUNT"] = decimal.Parse(rws["OTWAGE"].ToString());
                            dt2.Rows.Add(dr4);
                        }
                        else
                        {
                            dr4[rws["AMOUNT"].ToString()] = rws["OTWAGE"];
                            dr4["TAMOUNT"] = decimal.Parse(dr4["TAMOUNT"].ToString()) + decimal.Parse(rws["OTWAGE"].ToString());
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            dr4 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr4[mm] = rows[0][mm];
                                }
                            }
                            dr4[rws["AMOUNT"].ToString()] = rws["OTWAGE"];
                            dr4["PAYCODE"] = "OTWAGE";
                            dr4["PAYCODE_SORT"] = "OTWAGE";
                            dr4["IDSORT"] = EmployeeCount;
                            dr4["TAMOUNT"] = decimal.Parse(rws["OTWAGE"].ToString());
                            dt2.Rows.Add(dr4);
                        }
                        else
                        {
                            dr4[rws["AMOUNT"].ToString()] = rws["OTWAGE"];
                            dr4["TAMOUNT"] = decimal.Parse(dr4["TAMOUNT"].ToString()) + decimal.Parse(rws["OTWAGE"].ToString());
                        }
                    }
                }
                // The key is advanced only after all five pay-code blocks have run. If it were
                // updated earlier, the later blocks would see the new group as a continuation and
                // write its values into the previous group's rows.
                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            Emp = rws["GB"].ToString().Trim();
                            Cmp = rws["GB2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            Emp = rws["GB"].ToString().Trim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends two MediSave rows per group to dt2 from dtMSOANDMSOADD, using the same
        /// consecutive-group rule as FillOWAWCPFEMPEEER. The ordinary row carries MSO minus MSOADD
        /// and the additional row carries MSOADD alone, so the two rows together add back up to
        /// MSO.
        /// </summary>
        private void FillMSOANDMSOADD(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
            {
                Condition = "EMP_NO";
                Condition2 = "COMPANY";
            }

            // Emp and Cmp track the current group, and dr and dr1 hold its ordinary and additional
            // rows across iterations.
            string Emp="", Cmp="";
            DataRow[] rows = null; DataRow dr = null, dr1 = null;

            for (int j = 0; j < dtMSOANDMSOADD.Rows.Count; j++)
            {
                DataRow rws = dtMSOANDMSOADD.Rows[j];
                rows = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    ? dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}' AND {Condition2}='{rws["GB2"].ToString().Trim().Replace("'", "''")}'")
                    : dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}'");

                if (j == 0)
                {
                    Emp = rws["GB"].ToString().Trim();
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        Cmp = rws["GB2"].ToString().Trim();
                }

                // Repeats the lookup just made. The resulting array, not the first one, is what
                // the ordinary-row block below uses.
                rows = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    ? dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}' AND {Condition2}='{rws["GB2"].ToString().Trim().Replace("'", "''")}'")
                    : dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}'");

                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            dr = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr[mm] = rows[0][mm];
                                }
                            }
                            // The ordinary amount is MSO less MSOADD. For example, MSO 300 and
                            // MSOADD 80 give 220 here and 80 in the additional row.
                            dr[rws["AMOUNT"].ToString()] = decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString());
                            // For the customised company code STE the displayed pay code gets a
                            // TAL prefix. All other sessions get the plain label.
                            if (EPayrollSession.Customize_Company == "STE")
                                dr["PAYCODE"] = "TAL MediSave (ORD)";
                            else
                                dr["PAYCODE"] = "MediSave (ORD)";
                            // PAYCODE_SORT keeps the unprefixed label, so sorting by it is the
                            // same whichever display label was chosen.
                            dr["PAYCODE_SORT"] = "MediSave (ORD)";
                            // These rows use fixed sort ids, 25 here and 26 for the additional
                            // row, rather than the EmployeeCount passed in. The ordinary row
                            // therefore comes just before the additional one.
                            dr["IDSORT"] = 25;
                            dr["TAMOUNT"] = decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString());
                            dt2.Rows.Add(dr);
                        }
                        else
                        {
                            dr[rws["AMOUNT"].ToString()] = decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString());
                            // The difference is computed before it is added to the running total.
                            // Across months, TAMOUNT ends as the sum of MSO minus the sum of
                            // MSOADD.
                            dr["TAMOUNT"] = decimal.Parse(dr["TAMOUNT"].ToString()) + (decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString()));
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            dr = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr[mm] = rows[0][mm];
                                }
                            }
                            dr[rws["AMOUNT"].ToString()] = decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString());
                            if (EPayrollSession.Customize_Company == "STE")
                                dr["PAYCODE"] = "TAL MediSave (ORD)";
                            else
                                dr["PAYCODE"] = "MediSave (ORD)";
                            dr["PAYCODE_SORT"] = "MediSave (ORD)";
                            dr["IDSORT"] = 25;
                            dr["TAMOUNT"] = decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString());
                            dt2.Rows.Add(dr);
                        }
                        else
                        {
                            dr[rws["AMOUNT"].ToString()] = decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString());
                            dr["TAMOUNT"] = decimal.Parse(dr["TAMOUNT"].ToString()) + (decimal.Parse(rws["MSO"].ToString()) - decimal.Parse(rws["MSOADD"].ToString()));
                        }
                    }
                }
                // Looks up the group again after the ordinary row may have been added. The new row
                // matches the filter and is included in the array.
                rows = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    ? dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}' AND {Condition2}='{rws["GB2"].ToString().Trim().Replace("'", "''")}'")
                    : dt2.Select($"{Condition}='{rws["GB"].ToString().Trim().Replace("'", "''")}'");

                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            dr1 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr1[mm] = rows[0][mm];
                                }
                            }
                            // The additional row takes MSOADD unchanged in the month column, and
                            // that value also starts TAMOUNT.
                            dr1[rws["AMOUNT"].ToString()] = rws["MSOADD"];
                            if (EPayrollSession.Customize_Company == "STE")
                                dr1["PAYCODE"] = "TAL MediSave (AW)";
                            else
                                dr1["PAYCODE"] = "MediSave (AW)";
                            dr1["PAYCODE_SORT"] = "MediSave (AW)";
                            dr1["IDSORT"] = 26;
                            dr1["TAMOUNT"] = decimal.Parse(rws["MSOADD"].ToString());
                            dt2.Rows.Add(dr1);
                        }
                        else
                        {
                            dr1[rws["AMOUNT"].ToString()] = rws["MSOADD"];
                            dr1["TAMOUNT"] = decimal.Parse(dr1["TAMOUNT"].ToString()) + decimal.Parse(rws["MSOADD"].ToString());
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            dr1 = dt2.NewRow();
                            for (int mm = 0; mm < dt2.Columns.Count; mm++)
                            {
                                if (dt2.Columns[mm].ColumnName != "AMOUNT" + (mm - 4).ToString())
                                {
                                    dr1[mm] = rows[0][mm];
                                }
                            }
                            dr1[rws["AMOUNT"].ToString()] = rws["MSOADD"];
                            if (EPayrollSession.Customize_Company == "STE")
                                dr1["PAYCODE"] = "TAL MediSave (AW)";
                            else
                                dr1["PAYCODE"] = "MediSave (AW)";
                            dr1["PAYCODE_SORT"] = "MediSave (AW)";
                            dr1["IDSORT"] = 26;
                            dr1["TAMOUNT"] = decimal.Parse(rws["MSOADD"].ToString());
                            dt2.Rows.Add(dr1);
                        }
                        else
                        {
                            dr1[rws["AMOUNT"].ToString()] = rws["MSOADD"];
                            dr1["TAMOUNT"] = decimal.Parse(dr1["TAMOUNT"].ToString()) + decimal.Parse(rws["MSOADD"].ToString());
                        }
                    }
                }
                // The key moves to this source row's group only after both rows were handled, so
                // the additional-row block still saw the group change.
                if (rows.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim() || Cmp != rws["GB2"].ToString().Trim())
                        {
                            Emp = rws["GB"].ToString().Trim();
                            Cmp = rws["GB2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (j == 0 || Emp != rws["GB"].ToString().Trim())
                        {
                            Emp = rws["GB"].ToString().Trim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a per-group, per-month sum of SICK leave days and loads it into dtSickLeaveCount.
        /// If the load fails, the connection's error message is copied to ErrMsg. The result has
        /// LeaveTaken, AMOUNT and GB columns, with AMOUNT holding month column names in the same
        /// AMOUNTn form the fill methods read.
        /// </summary>
        private void SickLeaveCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string strSQL = string.Empty;

            // Printby is matched exactly here, without the Trim used by the fill methods. A value
            // with surrounding spaces matches no case and leaves strSQL empty.
            switch (itmPayhis.Printby)
            {
                case "Y":
                    // Each leave transaction is joined to the distinct employee, period and
                    // company rows built from the SQLForCount tail. Months are taken from
                    // characters 5 and 6 of PeriodFrom and PeriodTo, and the year only from
                    // PeriodFrom's first four characters. For example, 202401 to 202406 gives
                    // months 01 to 06 of 2024. The inner GROUP BY collapses the copies the join
                    // makes for each matching period. Both periods must be at least six characters
                    // or Substring throws.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB"
                        + " FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COMPANY GB"
                  + " FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + ")A ON LEAV_TRX.EMPCODE=A.EMPCODE"
                  + " WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "'"
                  + " AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.COMPANY IS NOT NULL OR A.COMPANY <> '') GROUP BY LEAV_TRX.EMPCODE, LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COMPANY)X"
                  + " GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;

                case "D":
                    // Department view: the same query with DEPARTMENT as GB. The OR'd filter drops
                    // only rows whose joined department is NULL, since an empty string passes IS
                    // NOT NULL. ORDER BY on the text label puts AMOUNT10 before AMOUNT2.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB"
                        + " FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.DEPARTMENT GB"
                  + " FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT " + SQLForCount + ")A ON LEAV_TRX.EMPCODE=A.EMPCODE"
                  + " WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "'"
                  + " AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.DEPARTMENT IS NOT NULL OR A.DEPARTMENT <> '') GROUP BY LEAV_TRX.EMPCODE, LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.DEPARTMENT)X"
                  + " GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;

                case "C":
                    // Cost-center view: the same query keyed on COSTCENTER.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB"
                        + " FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COSTCENTER GB"
                  + " FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER " + SQLForCount + ")A ON LEAV_TRX.EMPCODE=A.EMPCODE"
                  + " WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "'"
                  + " AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.COSTCENTER IS NOT NULL OR A.COSTCENTER <> '') GROUP BY LEAV_TRX.EMPCODE, LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COSTCENTER)X"
                  + " GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;

                case "E":
                    // Employee view: the joined EMPCODE itself is the GB key and no company column
                    // is returned. The inner grouping omits LEAV_TRX.EMPCODE because it equals
                    // A.EMPCODE whenever the join matched.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB"
                        + " FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.EMPCODE GB"
                  + " FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD " + SQLForCount + ")A ON LEAV_TRX.EMPCODE=A.EMPCODE"
                  + " WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "'"
                  + " AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE)X"
                  + " GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;

                case "DD":
                    // DD builds exactly the same SQL as E, so both give per-employee sick-leave
                    // totals.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB"
                        + " FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.EMPCODE GB"
                  + " FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD " + SQLForCount + ")A ON LEAV_TRX.EMPCODE=A.EMPCODE"
                  + " WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "'"
                  + " AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE)X"
                  + " GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;

                case "CD":
                    // CD builds exactly the same SQL as E and DD.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB"
                        + " FROM (SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.EMPCODE GB"
                  + " FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD " + SQLForCount + ")A ON LEAV_TRX.EMPCODE=A.EMPCODE"
                  + " WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "'"
                  + " AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE)X"
                  + " GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;
            }

            // OpenTable fills the dtSickLeaveCount field by reference. A false return leaves the
            // connection's error text in ErrMsg for the caller to check; nothing is thrown here.
            if (!MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtSickLeaveCount))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }
    }
}
