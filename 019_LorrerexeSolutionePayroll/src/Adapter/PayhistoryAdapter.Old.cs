/*
 * Adds summary rows to a payment-history pivot table in which each row has a PAYCODE, the grouping
 * column chosen by Printby, a set of AMOUNT columns, and a running total in TAMOUNT. Every method
 * maps Printby to a column name: Y gives COMPANY, D gives DEPARTMENT, C gives COSTCENTER, and E,
 * DD or CD give EMP_NO. It stores that name in the shared Condition member and finds dt2 rows by
 * the source row's GB value; the employee-level, company-grouped overloads also match GB2 against
 * COMPANY. The salary, OWCPFEMPEE/OWCPFEMPER/AWCPFEMPEE/AWCPFEMPER and employee-count fillers
 * start a new row for each run of equal GB values, copying a matching row as the template, so
 * their source tables must be ordered by group. The leave, average-wage and overtime fillers only
 * write into rows that FillRowsInAdvance has already added with the matching PAYCODE, so that call
 * has to come first. Each four-argument overload hands off to the three-argument form when
 * isGrpByCompany is false.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        #region Fill Profile-Work Related

        /// <summary>
        /// Builds FULL BASIC rows from dtNew_Salary, one per run of source rows that share a GB.
        /// Source rows must be ordered by GB: if rows for department A come, then B, then A again,
        /// A gets two separate FULL BASIC rows. A source row whose GB matches no dt2 row is skipped
        /// and does not end the current run, because GB is not updated for it.
        /// </summary>
        private void FillNew_Salary(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            // Condition is a shared member, so its value remains after this method returns and
            // later calls see it; any Printby other than the six handled codes leaves it empty.
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            // GB holds the key of the row being accumulated, and dr2 stays referenced across
            // iterations so that later source rows of the same group keep writing into that same
            // row.
            string GB = string.Empty;
            DataRow[] dr = null;
            DataRow dr2 = null;
            for (int i = 0; i < dtNew_Salary.Rows.Count; i++)
            {
                DataRow dr1 = dtNew_Salary.Rows[i];
                // Doubling single quotes keeps a key valid inside the DataTable filter literal, so
                // a key such as A'B becomes DEPARTMENT='A''B'.
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    GB = dr1["GB"].ToString().Trim();
                }
                // Only dr[0] serves as the template, so when several dt2 rows share the key, the
                // copied columns come from whichever row Select returns first.
                if (dr.Length.Equals(0))
                    continue;

                if (i.Equals(0) || GB != dr1["GB"].ToString().Trim())
                {
                    dr2 = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        // Skips a column whose name is AMOUNT followed by its index minus 4, so
                        // amount columns are expected from index 4 onward. A column at index 4
                        // named AMOUNT0, or at index 7 named AMOUNT3, is not copied and keeps the
                        // new row's default; a column at index 7 named AMOUNT2 would be copied.
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                        {
                            dr2[j] = dr[0][j];
                        }
                    }
                    // The source row's AMOUNT field holds the name of the dt2 column to write, for
                    // example AMOUNT2, which places NEW_SALARY under that column; a name that is
                    // not in dt2 makes the indexer throw.
                    dr2[dr1["AMOUNT"].ToString()] = dr1["NEW_SALARY"];
                    dr2["PAYCODE"] = "FULL BASIC";
                    // Each filler writes its own PAYCODE_SORT value, so these rows differ from the
                    // other fillers' rows by that column as well as by PAYCODE.
                    dr2["PAYCODE_SORT"] = "Employee Count1";
                    // IDSORT receives the caller's EmployeeCount unchanged on every row this
                    // method adds.
                    dr2["IDSORT"] = EmployeeCount;
                    // TAMOUNT starts at this row's amount and is parsed from text, so a DBNull
                    // NEW_SALARY, whose ToString is empty, makes decimal.Parse throw
                    // FormatException.
                    dr2["TAMOUNT"] = decimal.Parse(dr1["NEW_SALARY"].ToString());
                    // The row is added to dt2 before the rest of its group's amounts arrive; dr2
                    // still refers to the same object, so the else branch updates the row that is
                    // already in the table.
                    dt2.Rows.Add(dr2);

                    GB = dr1["GB"].ToString().Trim();
                }
                else
                {
                    dr2[dr1["AMOUNT"].ToString()] = dr1["NEW_SALARY"];
                    // Running total: two source rows for one group, with NEW_SALARY 1000 in
                    // AMOUNT0 and 1200 in AMOUNT1, leave AMOUNT0=1000, AMOUNT1=1200 and
                    // TAMOUNT=2200. If two source rows name the same AMOUNT column, the cell keeps
                    // only the later value while TAMOUNT adds both.
                    dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(dr1["NEW_SALARY"].ToString());
                }
            }
        }
        /// <summary>
        /// Uses the same run-based grouping as FillNew_Salary, reading the OWCPFEMPEE field of
        /// dtOWAWCPFEMPEEER and labelling the rows OWCPFEMPEE.
        /// </summary>
        private void FillOWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            string GB = string.Empty;
            DataRow[] dr = null;
            DataRow dr2 = null;
            // dtOWAWCPFEMPEEER feeds this method and the three that follow; each reads a different
            // column from the same rows, so all four produce rows with the same grouping and the
            // same AMOUNT placement.
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    GB = dr1["GB"].ToString().Trim();
                }
                if (dr.Length.Equals(0))
                    continue;

                if (i.Equals(0) || GB != dr1["GB"].ToString().Trim())
                {
                    dr2 = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                        {
                            dr2[j] = dr[0][j];
                        }
                    }
                    dr2[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPEE"];
                    dr2["PAYCODE"] = "OWCPFEMPEE";
                    dr2["PAYCODE_SORT"] = "Employee Count2";
                    dr2["IDSORT"] = EmployeeCount;
                    dr2["TAMOUNT"] = decimal.Parse(dr1["OWCPFEMPEE"].ToString());
                    dt2.Rows.Add(dr2);

                    GB = dr1["GB"].ToString().Trim();
                }
                else
                {
                    dr2[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPEE"];
                    dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(dr1["OWCPFEMPEE"].ToString());
                }
            }
        }
        /// <summary>
        /// Reads OWCPFEMPER from the same rows as FillOWCPFEMPEE and writes rows with PAYCODE
        /// OWCPFEMPER.
        /// </summary>
        private void FillOWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            string GB = string.Empty;
            DataRow[] dr = null;
            DataRow dr2 = null;
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    GB = dr1["GB"].ToString().Trim();
                }
                if (dr.Length.Equals(0))
                    continue;

                if (i.Equals(0) || GB != dr1["GB"].ToString().Trim())
                {
                    dr2 = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                        {
                            dr2[j] = dr[0][j];
                        }
                    }
                    dr2[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPER"];
                    dr2["PAYCODE"] = "OWCPFEMPER";
                    // This PAYCODE_SORT is the same text, Employee Count, that the company-grouped
                    // FillEmployeeCount gives its rows, so the two kinds of rows share that sort
                    // value and differ only in PAYCODE.
                    dr2["PAYCODE_SORT"] = "Employee Count";
                    dr2["IDSORT"] = EmployeeCount;
                    dr2["TAMOUNT"] = decimal.Parse(dr1["OWCPFEMPER"].ToString());
                    dt2.Rows.Add(dr2);

                    GB = dr1["GB"].ToString().Trim();
                }
                else
                {
                    dr2[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPER"];
                    dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(dr1["OWCPFEMPER"].ToString());
                }
            }
        }
        /// <summary>
        /// Reads AWCPFEMPEE into rows labelled AWCPFEMPEE with PAYCODE_SORT Employee Count4,
        /// grouped by runs of GB as above.
        /// </summary>
        private void FillAWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            string GB = string.Empty;
            DataRow[] dr = null;
            DataRow dr2 = null;
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    GB = dr1["GB"].ToString().Trim();
                }
                if (dr.Length.Equals(0))
                    continue;

                if (i.Equals(0) || GB != dr1["GB"].ToString().Trim())
                {
                    dr2 = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                        {
                            dr2[j] = dr[0][j];
                        }
                    }
                    dr2[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPEE"];
                    dr2["PAYCODE"] = "AWCPFEMPEE";
                    dr2["PAYCODE_SORT"] = "Employee Count4";
                    dr2["IDSORT"] = EmployeeCount;
                    dr2["TAMOUNT"] = decimal.Parse(dr1["AWCPFEMPEE"].ToString());
                    dt2.Rows.Add(dr2);

                    GB = dr1["GB"].ToString().Trim();
                }
                else
                {
                    dr2[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPEE"];
                    dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(dr1["AWCPFEMPEE"].ToString());
                }
            }
        }
        /// <summary>
        /// Reads AWCPFEMPER into rows labelled AWCPFEMPER with PAYCODE_SORT Employee Count5,
        /// grouped by runs of GB as above.
        /// </summary>
        private void FillAWCPFEMPER(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            string GB = string.Empty;
            DataRow[] dr = null;
            DataRow dr2 = null;
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (i == 0)
                {
                    GB = dr1["GB"].ToString().Trim();
                }
                if (dr.Length.Equals(0))
                    continue;

                if (i.Equals(0) || GB != dr1["GB"].ToString().Trim())
                {
                    dr2 = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                        {
                            dr2[j] = dr[0][j];
                        }
                    }
                    dr2[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPER"];
                    dr2["PAYCODE"] = "AWCPFEMPER";
                    dr2["PAYCODE_SORT"] = "Employee Count5";
                    dr2["IDSORT"] = EmployeeCount;
                    dr2["TAMOUNT"] = decimal.Parse(dr1["AWCPFEMPER"].ToString());
                    dt2.Rows.Add(dr2);

                    GB = dr1["GB"].ToString().Trim();
                }
                else
                {
                    dr2[dr1["AMOUNT"].ToString()] = dr1["AWCPFEMPER"];
                    dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(dr1["AWCPFEMPER"].ToString());
                }
            }
        }
        /// <summary>
        /// Unlike the fillers above, this adds no rows: it writes LeaveTaken into the Sick Leave
        /// row that FillRowsInAdvance created for the same key. Without that earlier call, every
        /// source row is skipped. Source order does not matter here, because each row is matched on
        /// its own.
        /// </summary>
        private void FillSickLeaveCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            string GB = string.Empty;
            DataRow[] dr = null;
            // Several source rows for one key add into the same row: LeaveTaken 1.5 in AMOUNT0 and
            // 2 in AMOUNT1 raise a TAMOUNT of 0 to 3.5.
            foreach (DataRow dr1 in dtSickLeaveCount.Rows)
            {
                // The PAYCODE test limits the match to the pre-created Sick Leave row, so salary
                // or CPF rows with the same key are never touched.
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Sick Leave'");
                if (dr.Length.Equals(0))
                    continue;
                // Only dr[0] is written; if several Sick Leave rows exist for the key, the others
                // keep their initial values.
                dr[0][dr1["AMOUNT"].ToString()] = dr1["LeaveTaken"];
                dr[0]["TAMOUNT"] = decimal.Parse(dr[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["LeaveTaken"].ToString());
            }
        }
        /// <summary>
        /// Same as FillSickLeaveCount but for the Annual Leave rows. When no such rows exist, for
        /// example after the company-grouped FillRowsInAdvance ran with ExcludeLeave set, every
        /// source row is skipped.
        /// </summary>
        private void FillAnnualLeaveCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            string GB = string.Empty;
            DataRow[] dr = null;
            foreach (DataRow dr1 in dtAnnualLeaveCount.Rows)
            {
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Annual Leave'");
                if (dr.Length.Equals(0))
                    continue;
                dr[0][dr1["AMOUNT"].ToString()] = dr1["LeaveTaken"];
                dr[0]["TAMOUNT"] = decimal.Parse(dr[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["LeaveTaken"].ToString());
            }
        }
        /// <summary>
        /// Writes AverageGrossWage into the Average Gross Wage rows and adds it into TAMOUNT, so
        /// TAMOUNT holds the sum of the column values, not an average: 2000 and 2400 give 4400.
        /// </summary>
        private void FillAverageGrossWage(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            DataRow[] dr = null;
            foreach (DataRow dr1 in dtAverageGrossWage.Rows)
            {
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='Average Gross Wage'");
                if (dr.Length.Equals(0))
                    continue;
                dr[0][dr1["AMOUNT"].ToString()] = dr1["AverageGrossWage"];
                dr[0]["TAMOUNT"] = decimal.Parse(dr[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["AverageGrossWage"].ToString());
            }
        }
        /// <summary>
        /// Writes TOTALOT into the pre-created overtime rows; the filter literal TOTAL OT must stay
        /// in step with the PAYCODE that FillRowsInAdvance writes, or no row is found.
        /// </summary>
        private void FillTotalOT(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                Condition = "EMP_NO";

            DataRow[] dr = null;
            foreach (DataRow dr1 in dtTotalOT.Rows)
            {
                dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='TOTAL OT'");
                if (dr.Length.Equals(0))
                    continue;
                dr[0][dr1["AMOUNT"].ToString()] = dr1["TOTALOT"];
                dr[0]["TAMOUNT"] = decimal.Parse(dr[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["TOTALOT"].ToString());
            }
        }

        /// <summary>
        /// Use for adding some rows based on Printby Column. 
        /// For example, if you group by Employee No, you may need to display Sick Leave, Annual Leave,
        /// Average Wage Rate on all same criteria you select -all FullBasic - which does not exist in database.
        /// </summary>
        /// <param name="dt2">Datatable from WebForm (Use it as reference).</param>
        /// <param name="EmployeeCount">Number of Employee in this selected criteria.</param>
        /// <param name="itmPayhis">ID Aggregation of criteria</param>
        private void FillRowsInAdvance(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            // When not grouping by company, the work passes to the three-argument overload and
            // none of the code below runs.
            if (!isGrpByCompany)
            {
                FillRowsInAdvance(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                // Every added row copies its columns from dt2.Rows[0], so an empty table has no
                // template and nothing is added.
                if (dt2.Rows.Count == 0)
                    return;

                DataTable dtDistinct = null;
                // Unlike the fillers, this does not clear Condition first, so an unrecognised
                // Printby leaves the value from the previous call in place.
                if (itmPayhis.Printby.Trim() == "Y")
                {
                    Condition = "COMPANY";
                }
                else if (itmPayhis.Printby.Trim() == "D")
                {
                    Condition = "DEPARTMENT";
                }
                else if (itmPayhis.Printby.Trim() == "C")
                {
                    Condition = "COSTCENTER";
                }
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    // Condition2 is set only on the employee-level branch; the other branches
                    // leave it as it was, which does not matter because it is read only under the
                    // same E, DD and CD test.
                    Condition2 = "COMPANY";
                }

                // Distinct the values which you won't add by creating; therefore, they already existed.
                if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    // The distinct list is taken before any row is added, so the new rows never
                    // feed back into it. At employee levels, one EMP_NO found under two companies
                    // gives two keys and so two sets of rows.
                    dtDistinct = dt2.DefaultView.ToTable(true, Condition, Condition2); // table, distinctField1, distinctField2      
                }
                else
                {
                    dtDistinct = dt2.DefaultView.ToTable(true, Condition); // table, distinctField
                }

                DataRow dr2 = null;
                // ExcludeLeave removes only the Sick Leave and Annual Leave rows; the Average
                // Gross Wage and TOTAL OT rows are added either way.
                if (!itmPayhis.ExcludeLeave) // If equal to false which is default value, the system includes leave records such as Sick Leave, Annual Leave and so on.
                {
                    // Sick Leave
                    foreach (DataRow dr1 in dtDistinct.Rows)
                    {
                        // One Sick Leave row is added per distinct key; with three departments and
                        // leave included, the method adds 3 × 4 = 12 rows in total.
                        dr2 = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            // This will copy the first rows values except for Amount Columns which do not exist in the criteria first rows. It will reset the value to zero. 
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                // The template is always dt2.Rows[0], not a row of the same group,
                                // so every column other than the grouping ones holds the first
                                // row's values.
                                dr2[j] = dt2.Rows[0][j];
                            }
                        }
                        // TAMOUNT starts at 0 because the leave, wage and overtime fillers add to
                        // it through decimal.Parse, which needs a number to be present.
                        dr2["TAMOUNT"] = 0;
                        dr2["IDSORT"] = EmployeeCount;
                        // Only the grouping columns are set per group, and that is what lets
                        // FillSickLeaveCount and the others find this row by Condition and
                        // PAYCODE.
                        dr2[Condition] = dr1[Condition];

                        if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                            dr2[Condition2] = dr1[Condition2];

                        dr2["PAYCODE"] = "Sick Leave";
                        dr2["PAYCODE_SORT"] = "Sick Leave";
                        dt2.Rows.Add(dr2);
                    }

                    // Annual Leave
                    foreach (DataRow dr1 in dtDistinct.Rows)
                    {
                        // Built the same way as the Sick Leave loop, differing only in PAYCODE and
                        // PAYCODE_SORT.
                        dr2 = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                dr2[j] = dt2.Rows[0][j];
                            }
                        }
                        dr2["TAMOUNT"] = 0;
                        dr2["IDSORT"] = EmployeeCount;
                        dr2[Condition] = dr1[Condition];

                        if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                            dr2[Condition2] = dr1[Condition2];

                        dr2["PAYCODE"] = "Annual Leave";
                        dr2["PAYCODE_SORT"] = "Annual Leave";
                        dt2.Rows.Add(dr2);
                    }
                }

                // Current Average Gross Wage
                foreach (DataRow dr1 in dtDistinct.Rows)
                {
                    // Added whether or not leave is excluded, one row per distinct key, for
                    // FillAverageGrossWage to fill.
                    dr2 = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                        {
                            dr2[j] = dt2.Rows[0][j];
                        }
                    }
                    dr2["TAMOUNT"] = 0;
                    dr2["IDSORT"] = EmployeeCount;
                    dr2[Condition] = dr1[Condition];

                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        dr2[Condition2] = dr1[Condition2];

                    dr2["PAYCODE"] = "Average Gross Wage";
                    dr2["PAYCODE_SORT"] = "Average Gross Wage";
                    dt2.Rows.Add(dr2);
                }

                // TOTAL OT
                foreach (DataRow dr1 in dtDistinct.Rows)
                {
                    dr2 = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                        {
                            dr2[j] = dt2.Rows[0][j];
                        }
                    }
                    dr2["TAMOUNT"] = 0;
                    dr2["IDSORT"] = EmployeeCount;
                    dr2[Condition] = dr1[Condition];

                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        dr2[Condition2] = dr1[Condition2];

                    // This PAYCODE is the literal that FillTotalOT searches for.
                    dr2["PAYCODE"] = "TOTAL OT";
                    dr2["PAYCODE_SORT"] = "TOTAL OT";
                    dt2.Rows.Add(dr2);
                }
            }
        }

        /// <summary>
        /// Use for resetting pay codes in Payment History. If the value is zero, the data record of Employee count will not be found.
        /// Because of that, System subsequently updates pay code and amount of it to zero.
        /// </summary>
        /// <param name="dt2">Datatable from WebForm (Use it as reference).</param>
        /// <param name="EmployeeCount">Number of Employee in this selected criteria.</param>
        /// <param name="itmPayhis">ID Aggregation of criteria</param>
        private void FillEmployeeCount(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            // Delegates to the three-argument overload when not grouping by company, as
            // FillRowsInAdvance does.
            if (!isGrpByCompany)
            {
                FillEmployeeCount(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                // Clears Condition and then maps Printby as the other fillers do; Condition2
                // changes only for E, DD and CD.
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                {
                    Condition = "COMPANY";
                }
                else if (itmPayhis.Printby.Trim() == "D")
                {
                    Condition = "DEPARTMENT";
                }
                else if (itmPayhis.Printby.Trim() == "C")
                {
                    Condition = "COSTCENTER";
                }
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string GB = string.Empty;
                DataRow[] dr = null;
                DataRow dr2 = null;
                // GB2 tracks the company of the open row at employee levels; it starts empty and
                // is set only when a row is opened, not at i == 0 as GB is.
                string GB2 = string.Empty;
                for (int i = 0; i < dtEmployeeCount.Rows.Count; i++)
                {
                    DataRow dr1 = dtEmployeeCount.Rows[i];
                    // Employee-level lookups match both EMP_NO and COMPANY, so an employee number
                    // present in two companies finds a template in the right company;
                    // dtEmployeeCount must then carry a GB2 column.
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "'");
                    else
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                    if (i == 0)
                    {
                        GB = dr1["GB"].ToString().Trim();
                    }
                    if (dr.Length.Equals(0))
                        continue;

                    // For employee-level reports GB2 is compared as well, so a change in company
                    // opens a new row.
                    if (i.Equals(0) || GB != dr1["GB"].ToString().Trim() || ((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && GB2 != dr1["GB2"].ToString().Trim()))
                    {
                        dr2 = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                dr2[j] = dr[0][j];
                            }
                        }
                        // The count goes under the column named by the source row's AMOUNT field,
                        // for example EMPCOUNT 12 under AMOUNT1.
                        dr2[dr1["AMOUNT"].ToString()] = dr1["EMPCOUNT"];
                        dr2["PAYCODE"] = "Employee Count";
                        dr2["PAYCODE_SORT"] = "Employee Count";
                        dr2["IDSORT"] = EmployeeCount;
                        // Counts are totalled with integer parsing, so EMPCOUNT must hold whole
                        // numbers: counts of 12 and 14 in two columns give TAMOUNT 26, and a
                        // stored value such as 12.5 makes int.Parse throw.
                        dr2["TAMOUNT"] = int.Parse(dr1["EMPCOUNT"].ToString());
                        dt2.Rows.Add(dr2);

                        GB = dr1["GB"].ToString().Trim();
                        if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                            GB2 = dr1["GB2"].ToString().Trim();
                    }
                    else
                    {
                        dr2[dr1["AMOUNT"].ToString()] = dr1["EMPCOUNT"];
                        dr2["TAMOUNT"] = Int32.Parse(dr2["TAMOUNT"].ToString()) + Int32.Parse(dr1["EMPCOUNT"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Company-grouped salary fill in two passes. The first pass adds NEW_SALARY into any FULL
        /// BASIC rows already present for the key. The second pass then opens FULL BASIC rows for
        /// each run of equal GB and GB2. The second pass reads GB2 for every Printby, so
        /// dtNew_Salary must carry a GB2 column even when grouping by department or cost centre.
        /// </summary>
        private void FillNew_Salary(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
            {
                FillNew_Salary(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                {
                    Condition = "COMPANY";
                }
                else if (itmPayhis.Printby.Trim() == "D")
                {
                    Condition = "DEPARTMENT";
                }
                else if (itmPayhis.Printby.Trim() == "C")
                {
                    Condition = "COSTCENTER";
                }
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string GB = string.Empty;
                string GB2 = string.Empty;
                DataRow[] dr = null;
                DataRow dr2 = null;
                // In the first pass each source row is matched on its own, so source order does
                // not matter here.
                foreach (DataRow dr1 in dtNew_Salary.Rows)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='FULL BASIC'");
                    else
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='FULL BASIC'");
                    if (dr.Length.Equals(0))
                        continue;

                    // Adds into an existing row: an existing TAMOUNT of 500 plus NEW_SALARY 1000
                    // gives 1500, while the AMOUNT cell is overwritten rather than added to.
                    dr[0][dr1["AMOUNT"].ToString()] = dr1["NEW_SALARY"];
                    dr[0]["TAMOUNT"] = decimal.Parse(dr[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["NEW_SALARY"].ToString());
                }


                for (int i = 0; i < dtNew_Salary.Rows.Count; i++)
                {
                    // first loop, create new row based on the Count rows
                    DataRow dr1 = dtNew_Salary.Rows[i];
                    // The second pass has no PAYCODE filter, so any dt2 row with the key,
                    // including a FULL BASIC row, can serve as the template.
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "'");
                    else
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                    // Here GB2 is seeded at i == 0 too and is compared below for every Printby, so
                    // outside employee levels a change in dtNew_Salary's GB2 value also starts a
                    // new row.
                    if (i == 0)
                    {
                        GB = dr1["GB"].ToString().Trim();
                        GB2 = dr1["GB2"].ToString().Trim();
                    }
                    if (dr.Length.Equals(0))
                        continue;

                    // this statement is for first sight in one department
                    if (i.Equals(0) || GB != dr1["GB"].ToString().Trim() || GB2 != dr1["GB2"].ToString().Trim())
                    {
                        dr2 = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                dr2[j] = dr[0][j];
                            }
                        }
                        dr2[dr1["AMOUNT"].ToString()] = dr1["NEW_SALARY"];
                        dr2["PAYCODE"] = "FULL BASIC";
                        // PAYCODE_SORT here is FULL BASIC, not the Employee Count1 written by the
                        // three-argument overload.
                        dr2["PAYCODE_SORT"] = "FULL BASIC";
                        dr2["IDSORT"] = EmployeeCount;
                        dr2["TAMOUNT"] = decimal.Parse(dr1["NEW_SALARY"].ToString());
                        dt2.Rows.Add(dr2);

                        GB = dr1["GB"].ToString().Trim();
                        GB2 = dr1["GB2"].ToString().Trim();
                    }
                    else
                    {
                        dr2[dr1["AMOUNT"].ToString()] = dr1["NEW_SALARY"];
                        dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(dr1["NEW_SALARY"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same two passes as the company-grouped FillNew_Salary, but for OWCPFEMPEE.
        /// Like FillEmployeeCount, it reads and compares GB2 only for E, DD and CD, and only then
        /// does dtOWAWCPFEMPEEER need a GB2 column.
        /// </summary>
        private void FillOWCPFEMPEE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            if (!isGrpByCompany)
            {
                FillOWCPFEMPEE(ref dt2, EmployeeCount, itmPayhis);
            }
            else
            {
                Condition = string.Empty;
                if (itmPayhis.Printby.Trim() == "Y")
                {
                    Condition = "COMPANY";
                }
                else if (itmPayhis.Printby.Trim() == "D")
                {
                    Condition = "DEPARTMENT";
                }
                else if (itmPayhis.Printby.Trim() == "C")
                {
                    Condition = "COSTCENTER";
                }
                else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    Condition = "EMP_NO";
                    Condition2 = "COMPANY";
                }

                string GB = string.Empty;
                DataRow[] dr = null;
                DataRow dr2 = null;
                string GB2 = string.Empty;
                foreach (DataRow dr1 in dtOWAWCPFEMPEEER.Rows)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPEE'");
                    else
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND PAYCODE='OWCPFEMPEE'");
                    if (dr.Length.Equals(0))
                        continue;

                    // OWCPFEMPEE rows left by an earlier call receive amounts here before the
                    // second pass opens new ones.
                    dr[0][dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPEE"];
                    dr[0]["TAMOUNT"] = decimal.Parse(dr[0]["TAMOUNT"].ToString()) + decimal.Parse(dr1["OWCPFEMPEE"].ToString());
                }

                // The second pass runs for every source row, whether or not the first pass found a
                // row for it.
                for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
                {
                    DataRow dr1 = dtOWAWCPFEMPEEER.Rows[i];
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + dr1["GB2"].ToString().Trim().Replace("'", "''") + "'");
                    else
                        dr = dt2.Select(Condition + "='" + dr1["GB"].ToString().Trim().Replace("'", "''") + "'");
                    if (i == 0)
                    {
                        GB = dr1["GB"].ToString().Trim();
                    }
                    if (dr.Length.Equals(0))
                        continue;

                    // For employee-level reports GB2 is compared as well, so a change in company
                    // opens a new row.
                    if (i.Equals(0) || GB != dr1["GB"].ToString().Trim() || ((itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") && GB2 != dr1["GB2"].ToString().Trim()))
                    {
                        dr2 = dt2.NewRow();
                        for (int j = 0; j < dt2.Columns.Count; j++)
                        {
                            if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                            {
                                dr2[j] = dr[0][j];
                            }
                        }
                        dr2[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPEE"];
                        dr2["PAYCODE"] = "OWCPFEMPEE";
                        // PAYCODE_SORT is OWCPFEMPEE here, while the three-argument overload
                        // writes Employee Count2.
                        dr2["PAYCODE_SORT"] = "OWCPFEMPEE";
                        dr2["IDSORT"] = EmployeeCount;
                        dr2["TAMOUNT"] = decimal.Parse(dr1["OWCPFEMPEE"].ToString());
                        dt2.Rows.Add(dr2);

                        GB = dr1["GB"].ToString().Trim();
                        if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                            GB2 = dr1["GB2"].ToString().Trim();
                    }
                    else
                    {
                        // Continues the open row: TAMOUNT grows by each amount, so 150 followed by
                        // 180 gives 330.
                        dr2[dr1["AMOUNT"].ToString()] = dr1["OWCPFEMPEE"];
                        dr2["TAMOUNT"] = decimal.Parse(dr2["TAMOUNT"].ToString()) + decimal.Parse(dr1["OWCPFEMPEE"].ToString());
                    }
                }
            }
        }
        #endregion

    }
}
