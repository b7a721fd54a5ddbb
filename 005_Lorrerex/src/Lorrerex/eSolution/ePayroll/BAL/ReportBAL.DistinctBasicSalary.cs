/*
 * Builds the line table for a per-employee pay report from dtMid, the employee's item rows, and
 * the BASIC pay code rows in P_HTRX for the given period. For each employee who has a SEQ 1 row in
 * dtMid, it writes one basic-wage row. Hours and rate come from P_HTRX and the amount comes from
 * dtMid, or the row is a zeroed placeholder when P_HTRX has no positive AMT_EE. It then pairs the
 * *2 item fields, grouped by consecutive DESC2, with the other items, grouped by consecutive DESC,
 * in shared rows, adding rows only when the existing ones run out. Finally it drops rows that have
 * neither description and pads each employee with numbered SEQ 99 rows up to reportUtil.noOfLine.
 * Each stage works on a copy of the previous stage's table, so the order of the stages matters.
 */
using System;
using System.Data;
using FlexCel.Core;
using FlexCel.Render;
using Lorrerex.Misc;
using Lorrerex.DbUtil;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// Returns a table with dtMid's columns. From period only Value is read. reportUtil
        /// supplies Country and noOfLine, and dbconn runs the P_HTRX queries. Any failed query
        /// throws an Exception carrying dbconn.ErrMsg, so nothing is returned partially.
        /// </summary>
        public DataTable DistinctBasicSalary(ReportUtility reportUtil, Period period, Cycle cycle, Query query, DbConnect dbconn, DataTable dtMid, DataTable dtEmployee)
        {
            DataTable dtNew = new DataTable();
            // Clone copies dtMid's columns but no rows, so dtNew starts empty and every row built
            // later has dtMid's column names, including the *2 columns read in the grouping stage.
            dtNew = dtMid.Clone();

            // drNew is reused as the row under construction in every stage: for dtNew, dtAddition,
            // dtBasicSalary, dtPnlNossmCnst and dtNossmReport alike.
            DataRow drNew = null;

            // First pass over dtEmployee: runs a P_HTRX lookup for each employee who has a basic
            // line in dtMid. A failed query throws here, before any output row is built.
            for (int a = 0; a < dtEmployee.Rows.Count; a++)
            {
                // A dtMid row with SEQ = 1 is the employee's basic wage line. Employees without
                // one get no row in dtNew in either pass, so they never reach the grouping or
                // padding stages.
                DataRow[] drBasic = dtMid.Select("EMPCODE = '" + dtEmployee.Rows[a]["EMPCODE"].ToString().Trim() + "' AND SEQ = 1 AND (AMT IS NOT NULL OR AMT > 0)");
                string queryTemp = string.Empty;

                if (drBasic.Length != 0)
                {
                    // The country check is an exact, case-sensitive string comparison, so any
                    // other spelling takes the cycle E branch. Malaysia reads cycles E and M and,
                    // in this first pass, also requires a nonzero AMT_EE.
                    if (reportUtil.Country == "MALAYSIA")
                    {
                        // Single quotes in the period and EMPCODE are doubled so that they stay
                        // inside the SQL string literals.
                        queryTemp = "SELECT * FROM P_HTRX " +
                                                    "WHERE PAYCODE = 'BASIC' " +
                                                    "AND PERIOD = '" + (period.Value + "").Replace("'", "''") + "' " +
                                                    "AND EMPCODE = '" + dtEmployee.Rows[a]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' " +
                                                    "AND CYCLE IN ('E','M') " +
                                                    "AND  AMT_EE <> 0";
                    }
                    else
                    {
                        queryTemp = "SELECT * FROM P_HTRX " +
                                                    "WHERE PAYCODE = 'BASIC' " +
                                                    "AND PERIOD = '" + (period.Value + "").Replace("'", "''") + "' " +
                                                    "AND EMPCODE = '" + dtEmployee.Rows[a]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' " +
                                                    "AND CYCLE = 'E'";
                    }

                    // OpenTable returns false on failure. The rows are read back from
                    // dbconn.dbDataSet under the table name given here, the same name the main
                    // pass uses.
                    bool b = dbconn.OpenTable(queryTemp, false, "dtBasicSalary");

                    // One failed lookup stops the whole report with the connection's error text.
                    if (!b) { throw new Exception(dbconn.ErrMsg); }

                    if (dbconn.dbDataSet.Tables["dtBasicSalary"].Rows.Count == 0)
                    {
                        DataRow[] drBasicAnotherCycle = dtMid.Select("EMPCODE = '" + dtEmployee.Rows[a]["EMPCODE"].ToString().Trim() + "'");

                        if (drBasicAnotherCycle.Length == 0)
                        {
                            for (int d = dtMid.Rows.Count - 1; d >= 0; d--)
                            {
                                DataRow dr2 = dtMid.Rows[d];
                                if (dr2["EMPCODE"] == (object)dtEmployee.Rows[a]["EMPCODE"].ToString().Trim()) dr2.Delete();
                            }
                            dtMid.AcceptChanges();

                            for (int e2 = dtEmployee.Rows.Count - 1; e2 >= 0; e2--)
                            {
                                DataRow dr3 = dtEmployee.Rows[e2];
                                if (dr3["EMPCODE"] == (object)dtEmployee.Rows[a]["EMPCODE"].ToString().Trim()) dr3.Delete();
                            }
                            dtEmployee.AcceptChanges();
                        }
                    }
                }
            }

            // Main pass: adds one row to dtNew for each employee, in dtEmployee order, who has a
            // basic line in dtMid.
            for (int e = 0; e < dtEmployee.Rows.Count; e++)
            {
                DataRow[] drBasic = dtMid.Select("EMPCODE = '" + dtEmployee.Rows[e]["EMPCODE"].ToString().Trim() + "' AND SEQ = 1 AND (AMT IS NOT NULL OR AMT > 0)");
                string queryTemp = string.Empty;

                if (drBasic.Length != 0)
                {
                    if (reportUtil.Country == "MALAYSIA")
                    {
                        // ORDER BY CYCLE puts an E row ahead of an M row, so when both exist
                        // Rows[0] below is the E row. Unlike the first pass, this query can return
                        // a zero AMT_EE row, which the check below sends to the placeholder
                        // branch.
                        queryTemp = "SELECT * FROM P_HTRX " +
                                               "WHERE PAYCODE = 'BASIC' " +
                                               "AND PERIOD = '" + (period.Value + "").Replace("'", "''") + "' " +
                                               "AND EMPCODE = '" + dtEmployee.Rows[e]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' " +
                                               "AND CYCLE IN ('E','M') ORDER BY CYCLE ";
                    }
                    else
                    {
                        // For other countries only cycle E is read, and a zero AMT_EE there also
                        // leads to the placeholder row.
                        queryTemp = "SELECT * FROM P_HTRX " +
                                                    "WHERE PAYCODE = 'BASIC' " +
                                                    "AND PERIOD = '" + (period.Value + "").Replace("'", "''") + "' " +
                                                    "AND EMPCODE = '" + dtEmployee.Rows[e]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' " +
                                                    "AND CYCLE = 'E'";
                    }

                    bool b = dbconn.OpenTable(queryTemp, false, "dtBasicSalary");

                    if (!b) { throw new Exception(dbconn.ErrMsg); }

                    // A basic row is built only when P_HTRX returned a row and that first row has
                    // a positive AMT_EE. A null AMT_EE becomes an empty string, which makes
                    // Convert.ToDecimal throw.
                    if (dbconn.dbDataSet.Tables["dtBasicSalary"].Rows.Count > 0 && Convert.ToDecimal(dbconn.dbDataSet.Tables["dtBasicSalary"].Rows[0]["AMT_EE"].ToString()) > 0)
                    {
                        // Only the first returned row is used; for Malaysia that is the E-cycle
                        // row when one exists.
                        DataRow drBasic2 = dbconn.dbDataSet.Tables["dtBasicSalary"].Rows[0];

                        drNew = dtNew.NewRow();

                        // drBasic was already checked to be nonempty above, so this condition
                        // always holds and drNew is always added below.
                        if (drBasic.Length != 0)
                        {
                            // get_days starts as the string "0.00" so that decimal addition keeps
                            // two decimal places: 0.00 + 26 gives 26.00, which prints as "26.00"
                            // and can match days.ToString("0.00") in the comparison below.
                            string get_days = "0.00";
                            string get_hours = string.Empty;
                            string get_rate = string.Empty;

                            // Every matching dtMid row rewrites all fields of the same drNew, so
                            // with several SEQ 1 rows the last row's AMT and ITEMTYPE remain.
                            // Meanwhile get_days is a running total of the DAYS values read so
                            // far, and any row whose DAYS is empty resets it to 0.00.
                            foreach (DataRow dr2 in drBasic)
                            {
                                if (!string.IsNullOrEmpty(dr2["DAYS"].ToString()))
                                {
                                    get_days = (Convert.ToDecimal(get_days) + Convert.ToDecimal(dr2["DAYS"].ToString())).ToString();
                                }
                                else
                                {
                                    get_days = "0.00";
                                }

                                // Unlike days, hours and rate are not summed and keep the current
                                // row's text as stored. For example, a HOURS value of "8" does not
                                // equal "8.00" and sends the row to the else branch.
                                if (!string.IsNullOrEmpty(dr2["HOURS"].ToString()))
                                {
                                    get_hours = dr2["HOURS"].ToString();
                                }
                                else
                                {
                                    get_hours = "0.00";
                                }

                                if (!string.IsNullOrEmpty(dr2["RATE"].ToString()))
                                {
                                    get_rate = dr2["RATE"].ToString();
                                }
                                else
                                {
                                    get_rate = "0.00";
                                }

                                string get_temp_days = dr2["DAYS"].ToString();

                                // FREQUENCY, HOUR and RATE come from the P_HTRX row. An empty or
                                // null value makes Convert.ToDecimal throw a FormatException and
                                // aborts the whole report.
                                decimal days = Convert.ToDecimal(drBasic2["FREQUENCY"].ToString().Trim());
                                decimal hours = Convert.ToDecimal(drBasic2["HOUR"].ToString().Trim());
                                decimal rate = Convert.ToDecimal(drBasic2["RATE"].ToString().Trim());
                                // The amount always comes from the dtMid row, never from AMT_EE.
                                decimal amt = Convert.ToDecimal(dr2["AMT"].ToString());

                                // Both branches write the same hours, rate and amount; they differ
                                // only in DAYS. When dtMid's days, hours and rate all match P_HTRX
                                // to two decimals, DAYS is P_HTRX's FREQUENCY; otherwise it is the
                                // summed dtMid days. Example: dtMid DAYS 13 against FREQUENCY 26
                                // compares "13.00" with "26.00", so DAYS becomes 13.00.
                                if (get_days == days.ToString("0.00") && get_hours == hours.ToString("0.00") && get_rate == rate.ToString("0.00"))
                                {
                                    // ID 1 and SEQ 1 mark this as the employee's basic row. The
                                    // second-column merge later finds it by ID = 1.
                                    drNew["ID"] = "1";
                                    drNew["EMPCODE"] = dtEmployee.Rows[e]["EMPCODE"].ToString().Trim();
                                    drNew["SEQ"] = "1";
                                    drNew["DESC"] = "BASIC WAGE";
                                    drNew["HOURS"] = hours.ToString("0.00");
                                    drNew["DAYS"] = days.ToString("0.00");
                                    drNew["RATE"] = rate.ToString("0.00");
                                    drNew["B_SALARY"] = amt.ToString("0.00");
                                    drNew["AMT"] = amt.ToString("0.00");
                                    drNew["ITEMTYPE"] = dr2["ITEMTYPE"].ToString();
                                }
                                else
                                {
                                    drNew["ID"] = "1";
                                    drNew["EMPCODE"] = dtEmployee.Rows[e]["EMPCODE"].ToString().Trim();
                                    drNew["SEQ"] = "1";
                                    drNew["DESC"] = "BASIC WAGE";
                                    drNew["HOURS"] = hours.ToString("0.00");
                                    drNew["DAYS"] = get_days;
                                    drNew["RATE"] = rate.ToString("0.00");
                                    drNew["B_SALARY"] = amt.ToString("0.00");
                                    drNew["AMT"] = amt.ToString("0.00");
                                    drNew["ITEMTYPE"] = dr2["ITEMTYPE"].ToString();
                                }
                            }
                        }
                        dtNew.Rows.Add(drNew);
                    }
                    else
                    {
                        // Placeholder row with empty DESC and ITEMTYPE and zero amounts. It keeps
                        // the employee in dtNew so that the later stages still run for them. The
                        // cleanup removes it unless a DESC2 group is merged into it.
                        drNew = dtNew.NewRow();

                        drNew["ID"] = "1";
                        drNew["EMPCODE"] = dtEmployee.Rows[e]["EMPCODE"].ToString().Trim();
                        drNew["SEQ"] = "1";
                        drNew["DESC"] = "";
                        drNew["HOURS"] = "0.00";
                        drNew["DAYS"] = "0.00";
                        drNew["RATE"] = "0.00";
                        drNew["B_SALARY"] = "0.00";
                        drNew["AMT"] = "0.00";
                        drNew["ITEMTYPE"] = "";
                        dtNew.Rows.Add(drNew);
                    }
                }
            }

            // dtBasicSalary is a separate copy because the loop below adds rows while a foreach
            // walks dtNew.Rows. Adding to the collection being enumerated would throw, and dtNew
            // must stay the plain employee list.
            DataTable dtBasicSalary = new DataTable();

            dtBasicSalary = dtNew.Copy();

            // Scratch table for one employee at a time. Each row holds one group of consecutive
            // dtMid rows that share a DESC2, with their *2 values summed.
            DataTable dtAddition = new DataTable();
            dtAddition.Columns.Add("EMPCODE", typeof(string));
            dtAddition.Columns.Add("HOURS2", typeof(string));
            dtAddition.Columns.Add("DAYS2", typeof(string));
            dtAddition.Columns.Add("RATE2", typeof(string));
            dtAddition.Columns.Add("AMT2", typeof(string));
            dtAddition.Columns.Add("DESC2", typeof(string));
            dtAddition.Columns.Add("ITEMTYPE2", typeof(string));
            dtAddition.Columns.Add("FACTOR_UNIT2", typeof(string));

            if (dtNew.Rows.Count > 0)
            {
                foreach (DataRow dr in dtNew.Rows)
                {
                    // Rows with SEQ 99 are left out; 99 is also the SEQ given to the padding rows
                    // created at the end.
                    DataRow[] drAddition = dtMid.Select("EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "' AND SEQ <> 99");

                    if (drAddition.Length != 0)
                    {
                        // Cleared for each employee so that only this employee's groups are merged
                        // below.
                        dtAddition.Rows.Clear();

                        string desc2 = string.Empty;
                        double days3 = 0;
                        double hours3 = 0;
                        double rate3 = 0;
                        double amt3 = 0;

                        for (int d = 0; d < drAddition.Length; d++)
                        {
                            // Only adjacent rows merge, because desc2 holds the previous group's
                            // DESC2. The sequence A, A, B, A yields three groups: A (two rows
                            // summed), B and A. Starting a new group resets the running totals to
                            // 0.
                            if (desc2 != drAddition[d]["DESC2"].ToString().Trim())
                            {
                                drNew = dtAddition.NewRow();

                                decimal days = Convert.ToDecimal("0.00");
                                decimal hours = Convert.ToDecimal("0.00");
                                decimal rate = Convert.ToDecimal("0.00");
                                decimal amt = Convert.ToDecimal("0.00");

                                days3 = 0;
                                hours3 = 0;
                                rate3 = 0;
                                amt3 = 0;

                                drNew["EMPCODE"] = drAddition[d]["EMPCODE"].ToString().Trim();

                                // A field that is empty in the group's first row is left unset in
                                // the group row, and its running total starts at 0.
                                if (!string.IsNullOrEmpty(drAddition[d]["HOURS2"].ToString().Trim()))
                                {
                                    hours = Convert.ToDecimal(drAddition[d]["HOURS2"].ToString().Trim());
                                    drNew["HOURS2"] = hours.ToString("0.00");
                                    hours3 = Convert.ToDouble(drAddition[d]["HOURS2"].ToString().Trim());
                                }

                                if (!string.IsNullOrEmpty(drAddition[d]["DAYS2"].ToString().Trim()))
                                {
                                    days = Convert.ToDecimal(drAddition[d]["DAYS2"].ToString().Trim());
                                    drNew["DAYS2"] = days.ToString("0.00");
                                    days3 = Convert.ToDouble(drAddition[d]["DAYS2"].ToString().Trim());
                                }

                                if (!string.IsNullOrEmpty(drAddition[d]["RATE2"].ToString().Trim()))
                                {
                                    rate = Convert.ToDecimal(drAddition[d]["RATE2"].ToString().Trim());
                                    drNew["RATE2"] = rate.ToString("0.00");
                                    rate3 = Convert.ToDouble(drAddition[d]["RATE2"].ToString().Trim());
                                }

                                if (!string.IsNullOrEmpty(drAddition[d]["AMT2"].ToString().Trim()))
                                {
                                    amt = Convert.ToDecimal(drAddition[d]["AMT2"].ToString().Trim());
                                    drNew["AMT2"] = amt.ToString("0.00");
                                    amt3 = Convert.ToDouble(drAddition[d]["AMT2"].ToString().Trim());
                                }
                                else
                                {
                                    amt3 = 0.00;
                                }

                                drNew["DESC2"] = drAddition[d]["DESC2"].ToString().Trim();
                                // ITEMTYPE2 and FACTOR_UNIT2 come from the employee's row in
                                // dtNew, not from the dtMid row being grouped, so every group of
                                // one employee carries the same values.
                                drNew["ITEMTYPE2"] = dr["ITEMTYPE2"].ToString();
                                drNew["FACTOR_UNIT2"] = dr["FACTOR_UNIT2"].ToString();

                                dtAddition.Rows.Add(drNew);

                                desc2 = drAddition[d]["DESC2"].ToString().Trim();
                            }
                            else
                            {

                                // The group being extended is the last row added to dtAddition,
                                // since this branch runs only when DESC2 equals the previous
                                // group's.
                                DataRow[] drAddition2 = dtAddition.Rows.Count > 0 ? new DataRow[] { dtAddition.Rows[dtAddition.Rows.Count - 1] } : new DataRow[0];

                                decimal days = Convert.ToDecimal("0.00");
                                decimal hours = Convert.ToDecimal("0.00");
                                decimal rate = Convert.ToDecimal("0.00");
                                decimal amt = Convert.ToDecimal("0.00");

                                double days2 = 0;
                                double hours2 = 0;
                                double rate2 = 0;
                                double amt2 = 0;

                                // Totals are kept as doubles across rows and written back as
                                // decimals, replacing the field's earlier text. Example: HOURS2 of
                                // 8 then 4 gives hours3 = 12, and the group row's HOURS2 is set to
                                // 12.
                                if (!string.IsNullOrEmpty(drAddition[d]["HOURS2"].ToString().Trim()))
                                {
                                    hours2 = Convert.ToDouble(drAddition[d]["HOURS2"].ToString().Trim());
                                    hours3 = hours3 + hours2;
                                    hours = Convert.ToDecimal(hours3);

                                    drAddition2[0].SetField("HOURS2", hours);
                                }

                                if (!string.IsNullOrEmpty(drAddition[d]["DAYS2"].ToString().Trim()))
                                {
                                    days2 = Convert.ToDouble(drAddition[d]["DAYS2"].ToString().Trim());
                                    days3 = days3 + days2;
                                    days = Convert.ToDecimal(days3);

                                    drAddition2[0].SetField("DAYS2", days);
                                }

                                if (!string.IsNullOrEmpty(drAddition[d]["RATE2"].ToString().Trim()))
                                {
                                    rate2 = Convert.ToDouble(drAddition[d]["RATE2"].ToString().Trim());
                                    rate3 = rate3 + rate2;
                                    rate = Convert.ToDecimal(rate3);

                                    drAddition2[0].SetField("RATE2", rate);
                                }

                                if (!string.IsNullOrEmpty(drAddition[d]["AMT2"].ToString().Trim()))
                                {
                                    amt2 = Convert.ToDouble(drAddition[d]["AMT2"].ToString().Trim());
                                    amt3 = amt3 + amt2;
                                    amt = Convert.ToDecimal(amt3);

                                    drAddition2[0].SetField("AMT2", amt);
                                }
                            }
                        }

                        // The first group is written into the employee's ID 1 row, so the basic
                        // line also carries the first second-column item. Each further group
                        // becomes a new row with only EMPCODE and the *2 fields, leaving ID, SEQ
                        // and DESC empty for the later stages to fill.
                        for (int d = 0; d < dtAddition.Rows.Count; d++)
                        {
                            if (d == 0)
                            {
                                // ID = 1 selects the row the main pass built for this employee,
                                // whether it is a basic row or a placeholder.
                                DataRow[] drBasicSalary = dtBasicSalary.Select("EMPCODE = '" + dtAddition.Rows[d]["EMPCODE"].ToString().Trim() + "' AND ID = 1");

                                decimal days = Convert.ToDecimal("0.00");
                                decimal hours = Convert.ToDecimal("0.00");
                                decimal rate = Convert.ToDecimal("0.00");
                                decimal amt = Convert.ToDecimal("0.00");

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["HOURS2"].ToString().Trim()))
                                {
                                    hours = Convert.ToDecimal(dtAddition.Rows[d]["HOURS2"].ToString().Trim());
                                    drBasicSalary[0].SetField("HOURS2", hours);
                                }

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["DAYS2"].ToString().Trim()))
                                {
                                    days = Convert.ToDecimal(dtAddition.Rows[d]["DAYS2"].ToString().Trim());
                                    drBasicSalary[0].SetField("DAYS2", days);
                                }

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["RATE2"].ToString().Trim()))
                                {
                                    rate = Convert.ToDecimal(dtAddition.Rows[d]["RATE2"].ToString().Trim());
                                    drBasicSalary[0].SetField("RATE2", rate);
                                }

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["AMT2"].ToString().Trim()))
                                {
                                    amt = Convert.ToDecimal(dtAddition.Rows[d]["AMT2"].ToString().Trim());
                                    drBasicSalary[0].SetField("AMT2", amt);
                                }

                                drBasicSalary[0].SetField("DESC2", dtAddition.Rows[d]["DESC2"].ToString().Trim());
                                drBasicSalary[0].SetField("ITEMTYPE2", dtAddition.Rows[d]["ITEMTYPE2"].ToString().Trim());
                                drBasicSalary[0].SetField("FACTOR_UNIT2", dtAddition.Rows[d]["FACTOR_UNIT2"].ToString().Trim());
                            }
                            else
                            {
                                // These rows get no SEQ. That null SEQ is how the next stage finds
                                // them as free slots for other items.
                                drNew = dtBasicSalary.NewRow();

                                decimal days = Convert.ToDecimal("0.00");
                                decimal hours = Convert.ToDecimal("0.00");
                                decimal rate = Convert.ToDecimal("0.00");
                                decimal amt = Convert.ToDecimal("0.00");

                                drNew["EMPCODE"] = dtAddition.Rows[d]["EMPCODE"].ToString().Trim();

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["HOURS2"].ToString().Trim()))
                                {
                                    hours = Convert.ToDecimal(dtAddition.Rows[d]["HOURS2"].ToString().Trim());
                                    drNew["HOURS2"] = hours.ToString("0.00");
                                }

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["DAYS2"].ToString().Trim()))
                                {
                                    days = Convert.ToDecimal(dtAddition.Rows[d]["DAYS2"].ToString().Trim());
                                    drNew["DAYS2"] = days.ToString("0.00");
                                }

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["RATE2"].ToString().Trim()))
                                {
                                    rate = Convert.ToDecimal(dtAddition.Rows[d]["RATE2"].ToString().Trim());
                                    drNew["RATE2"] = rate.ToString("0.00");
                                }

                                if (!string.IsNullOrEmpty(dtAddition.Rows[d]["AMT2"].ToString().Trim()))
                                {
                                    amt = Convert.ToDecimal(dtAddition.Rows[d]["AMT2"].ToString().Trim());
                                    drNew["AMT2"] = amt.ToString("0.00");
                                }

                                drNew["DESC2"] = dtAddition.Rows[d]["DESC2"].ToString().Trim();
                                // As above, taken from dr, the employee's row in dtNew.
                                drNew["ITEMTYPE2"] = dr["ITEMTYPE2"].ToString();
                                drNew["FACTOR_UNIT2"] = dr["FACTOR_UNIT2"].ToString();

                                dtBasicSalary.Rows.Add(drNew);
                            }
                        }
                    }
                }
                // Sorting by EMPCODE moves the appended rows next to their employee's ID 1 row.
                // ToTable returns a new table in that order, which replaces the reference.
                DataView dtView = dtBasicSalary.DefaultView;
                dtView.Sort = "EMPCODE";
                dtBasicSalary = dtView.ToTable();

                DataTable dtMid2 = new DataTable();

                dtMid2 = dtNew.Copy();
            }

            // Another copy, so that this stage can append to and edit dtNossmReport while the
            // foreach below walks dtNew unchanged.
            DataTable dtNossmReport = new DataTable();

            dtNossmReport = dtBasicSalary.Copy();

            // Scratch table for the first-column items of one employee, one row per group of
            // consecutive equal DESC values.
            DataTable dtPnlNossmCnst = new DataTable();
            dtPnlNossmCnst.Columns.Add("EMPCODE", typeof(string));
            dtPnlNossmCnst.Columns.Add("DESC", typeof(string));
            dtPnlNossmCnst.Columns.Add("SEQ", typeof(string));
            dtPnlNossmCnst.Columns.Add("HOURS", typeof(string));
            dtPnlNossmCnst.Columns.Add("DAYS", typeof(string));
            dtPnlNossmCnst.Columns.Add("RATE", typeof(string));
            dtPnlNossmCnst.Columns.Add("AMT", typeof(string));
            dtPnlNossmCnst.Columns.Add("ITEMTYPE", typeof(string));
            dtPnlNossmCnst.Columns.Add("FACTOR_UNIT", typeof(string));

            // Skipped when no employee produced a row; dtNossmReport is then returned empty after
            // the checks below.
            if (dtNossmReport.Rows.Count > 0)
            {
                foreach (DataRow dr in dtNew.Rows)
                {
                    //PNL & Construction
                    DataRow[] drOthers = dtMid.Select("EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "' AND SEQ NOT IN (1,99)");

                    //empty items
                    DataRow[] drOthers2 = dtNossmReport.Select("EMPCODE = '" + dr["EMPCODE"].ToString().Trim() + "' AND SEQ IS NULL");

                    // drOthers holds this employee's items other than the basic line (SEQ 1) and
                    // padding (SEQ 99). drOthers2 holds the employee's rows in dtNossmReport with
                    // a null SEQ. Those are exactly the extra second-column rows added in the
                    // previous stage, which serve as free slots here.
                    if (drOthers.Length != 0)
                    {
                        // Reset for each employee. Groups are formed by consecutive DESC in the
                        // same way as for DESC2.
                        dtPnlNossmCnst.Rows.Clear();

                        string desc = string.Empty;
                        double days2 = 0;
                        double hours2 = 0;
                        double rate2 = 0;
                        double amt2 = 0;

                        for (int d = 0; d < drOthers.Length; d++)
                        {
                            // As with DESC2, only adjacent rows with equal DESC merge, and the
                            // group keeps the SEQ of its first row.
                            if (desc != drOthers[d]["DESC"].ToString().Trim())
                            {
                                drNew = dtPnlNossmCnst.NewRow();

                                decimal days = Convert.ToDecimal("0.00");
                                decimal hours = Convert.ToDecimal("0.00");
                                decimal rate = Convert.ToDecimal("0.00");
                                decimal amt = Convert.ToDecimal("0.00");

                                days2 = 0;
                                hours2 = 0;
                                rate2 = 0;
                                amt2 = 0;

                                drNew["EMPCODE"] = drOthers[d]["EMPCODE"].ToString().Trim();
                                drNew["DESC"] = drOthers[d]["DESC"].ToString().Trim();
                                drNew["SEQ"] = drOthers[d]["SEQ"].ToString().Trim();
                                // ITEMTYPE and FACTOR_UNIT come from the employee's row dr, not
                                // from the grouped item.
                                drNew["ITEMTYPE"] = dr["ITEMTYPE"].ToString();
                                drNew["FACTOR_UNIT"] = dr["FACTOR_UNIT"].ToString();

                                if (!string.IsNullOrEmpty(drOthers[d]["HOURS"].ToString().Trim()))
                                {
                                    hours = Convert.ToDecimal(drOthers[d]["HOURS"].ToString().Trim());
                                    drNew["HOURS"] = hours.ToString("0.00");
                                    hours2 = Convert.ToDouble(drOthers[d]["HOURS"].ToString().Trim());
                                }

                                if (!string.IsNullOrEmpty(drOthers[d]["DAYS"].ToString().Trim()))
                                {
                                    days = Convert.ToDecimal(drOthers[d]["DAYS"].ToString().Trim());
                                    drNew["DAYS"] = days.ToString("0.00");
                                    days2 = Convert.ToDouble(drOthers[d]["DAYS"].ToString().Trim());
                                }

                                if (!string.IsNullOrEmpty(drOthers[d]["RATE"].ToString().Trim()))
                                {
                                    rate = Convert.ToDecimal(drOthers[d]["RATE"].ToString().Trim());
                                    drNew["RATE"] = rate.ToString("0.00");
                                    rate2 = Convert.ToDouble(drOthers[d]["RATE"].ToString().Trim());
                                }

                                if (!string.IsNullOrEmpty(drOthers[d]["AMT"].ToString().Trim()))
                                {
                                    amt = Convert.ToDecimal(drOthers[d]["AMT"].ToString());
                                    drNew["AMT"] = amt.ToString("0.00");
                                    amt2 = Convert.ToDouble(drOthers[d]["AMT"].ToString().Trim());
                                }

                                dtPnlNossmCnst.Rows.Add(drNew);

                                desc = drOthers[d]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                // Extends the last group added, which is the one whose DESC equals
                                // desc.
                                DataRow[] drPnlNossmCnst = dtPnlNossmCnst.Rows.Count > 0 ? new DataRow[] { dtPnlNossmCnst.Rows[dtPnlNossmCnst.Rows.Count - 1] } : new DataRow[0];

                                decimal days = Convert.ToDecimal("0.00");
                                decimal hours = Convert.ToDecimal("0.00");
                                decimal rate = Convert.ToDecimal("0.00");
                                decimal amt = Convert.ToDecimal("0.00");

                                double days1 = 0;
                                double hours1 = 0;
                                double rate1 = 0;
                                double amt1 = 0;

                                // Running totals as in the DESC2 stage. For example, two rows with
                                // AMT 50.5 and 20 set the group's AMT to 70.5.
                                if (!string.IsNullOrEmpty(drOthers[d]["HOURS"].ToString().Trim()))
                                {
                                    hours1 = Convert.ToDouble(drOthers[d]["HOURS"].ToString().Trim());
                                    hours2 = hours2 + hours1;
                                    hours = Convert.ToDecimal(hours2);

                                    drPnlNossmCnst[0].SetField("HOURS", hours);
                                }

                                if (!string.IsNullOrEmpty(drOthers[d]["DAYS"].ToString().Trim()))
                                {
                                    days1 = Convert.ToDouble(drOthers[d]["DAYS"].ToString().Trim());
                                    days2 = days2 + days1;
                                    days = Convert.ToDecimal(days2);

                                    drPnlNossmCnst[0].SetField("DAYS", days);
                                }

                                if (!string.IsNullOrEmpty(drOthers[d]["RATE"].ToString().Trim()))
                                {
                                    rate1 = Convert.ToDouble(drOthers[d]["RATE"].ToString().Trim());
                                    rate2 = rate2 + rate1;
                                    rate = Convert.ToDecimal(rate2);

                                    drPnlNossmCnst[0].SetField("RATE", rate);
                                }

                                if (!string.IsNullOrEmpty(drOthers[d]["AMT"].ToString().Trim()))
                                {
                                    amt1 = Convert.ToDouble(drOthers[d]["AMT"].ToString().Trim());
                                    amt2 = amt2 + amt1;
                                    amt = Convert.ToDecimal(amt2);

                                    drPnlNossmCnst[0].SetField("AMT", amt);
                                }
                            }
                        }

                        // row counts how many of the free slots in drOthers2 have been used so
                        // far.
                        int row = 0;

                        for (int d = 0; d < dtPnlNossmCnst.Rows.Count; d++)
                        {
                            // Groups fill the free slots in order and overflow into new rows only
                            // once the slots run out. Example: with two free slots and three
                            // groups, groups one and two go into the slots and group three is
                            // appended as a new row.
                            if (drOthers2.Length != 0)
                            {
                                if (drOthers2.Length > row)
                                {
                                    // Filling a slot gives it a DESC and SEQ, so the row carries
                                    // both columns of items.
                                    drOthers2[row].SetField("DESC", dtPnlNossmCnst.Rows[d]["DESC"].ToString().Trim());
                                    drOthers2[row].SetField("SEQ", dtPnlNossmCnst.Rows[d]["SEQ"].ToString().Trim());
                                    drOthers2[row].SetField("ITEMTYPE", dtPnlNossmCnst.Rows[d]["ITEMTYPE"].ToString().Trim());
                                    drOthers2[row].SetField("FACTOR_UNIT", dtPnlNossmCnst.Rows[d]["FACTOR_UNIT"].ToString().Trim());

                                    decimal days = Convert.ToDecimal("0.00");
                                    decimal hours = Convert.ToDecimal("0.00");
                                    decimal rate = Convert.ToDecimal("0.00");
                                    decimal amt = Convert.ToDecimal("0.00");

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["HOURS"].ToString().Trim()))
                                    {
                                        hours = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["HOURS"].ToString().Trim());
                                        drOthers2[row].SetField("HOURS", hours);
                                    }

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["DAYS"].ToString().Trim()))
                                    {
                                        days = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["DAYS"].ToString().Trim());
                                        drOthers2[row].SetField("DAYS", days);
                                    }

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["RATE"].ToString().Trim()))
                                    {
                                        rate = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["RATE"].ToString().Trim());
                                        drOthers2[row].SetField("RATE", rate);
                                    }

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["AMT"].ToString().Trim()))
                                    {
                                        amt = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["AMT"].ToString().Trim());
                                        drOthers2[row].SetField("AMT", amt);
                                    }

                                    // Advances to the next free slot only after this one has been
                                    // filled.
                                    row++;
                                }
                                else
                                {
                                    // The free slots are used up, so the group gets a row of its
                                    // own whose DESC2 fields stay empty.
                                    drNew = dtNossmReport.NewRow();

                                    decimal days = Convert.ToDecimal("0.00");
                                    decimal hours = Convert.ToDecimal("0.00");
                                    decimal rate = Convert.ToDecimal("0.00");
                                    decimal amt = Convert.ToDecimal("0.00");

                                    drNew["EMPCODE"] = dtPnlNossmCnst.Rows[d]["EMPCODE"].ToString().Trim();
                                    drNew["DESC"] = dtPnlNossmCnst.Rows[d]["DESC"].ToString().Trim();
                                    drNew["SEQ"] = dtPnlNossmCnst.Rows[d]["SEQ"].ToString().Trim();
                                    drNew["ITEMTYPE"] = dr["ITEMTYPE"].ToString();
                                    drNew["FACTOR_UNIT"] = dr["FACTOR_UNIT"].ToString();

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["HOURS"].ToString().Trim()))
                                    {
                                        days = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["HOURS"].ToString().Trim());
                                        drNew["HOURS"] = days.ToString("0.00");
                                    }

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["DAYS"].ToString().Trim()))
                                    {
                                        hours = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["DAYS"].ToString().Trim());
                                        drNew["DAYS"] = hours.ToString("0.00");
                                    }

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["RATE"].ToString().Trim()))
                                    {
                                        rate = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["RATE"].ToString().Trim());
                                        drNew["RATE"] = rate.ToString("0.00");
                                    }

                                    if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["AMT"].ToString().Trim()))
                                    {
                                        amt = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["AMT"].ToString());
                                        drNew["AMT"] = amt.ToString("0.00");
                                    }

                                    dtNossmReport.Rows.Add(drNew);
                                }
                            }
                            else
                            {
                                // This employee has no free slots, so every group becomes a new
                                // row.
                                drNew = dtNossmReport.NewRow();

                                decimal days = Convert.ToDecimal("0.00");
                                decimal hours = Convert.ToDecimal("0.00");
                                decimal rate = Convert.ToDecimal("0.00");
                                decimal amt = Convert.ToDecimal("0.00");

                                drNew["EMPCODE"] = dtPnlNossmCnst.Rows[d]["EMPCODE"].ToString().Trim();
                                drNew["DESC"] = dtPnlNossmCnst.Rows[d]["DESC"].ToString().Trim();
                                drNew["SEQ"] = dtPnlNossmCnst.Rows[d]["SEQ"].ToString().Trim();
                                drNew["ITEMTYPE"] = dr["ITEMTYPE"].ToString();
                                drNew["FACTOR_UNIT"] = dr["FACTOR_UNIT"].ToString();

                                if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["HOURS"].ToString().Trim()))
                                {
                                    days = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["HOURS"].ToString().Trim());
                                    drNew["HOURS"] = days.ToString("0.00");
                                }

                                if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["DAYS"].ToString().Trim()))
                                {
                                    hours = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["DAYS"].ToString().Trim());
                                    drNew["DAYS"] = hours.ToString("0.00");
                                }

                                if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["RATE"].ToString().Trim()))
                                {
                                    rate = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["RATE"].ToString().Trim());
                                    drNew["RATE"] = rate.ToString("0.00");
                                }

                                if (!string.IsNullOrEmpty(dtPnlNossmCnst.Rows[d]["AMT"].ToString().Trim()))
                                {
                                    amt = Convert.ToDecimal(dtPnlNossmCnst.Rows[d]["AMT"].ToString());
                                    drNew["AMT"] = amt.ToString("0.00");
                                }

                                dtNossmReport.Rows.Add(drNew);
                            }
                        }
                    }
                }
                // dtNossmReport is re-sorted to bring appended rows next to their employee. dtNew
                // is sorted too, so the padding loop walks employees by EMPCODE.
                DataView dtViewNossm = dtNossmReport.DefaultView;
                dtViewNossm.Sort = "EMPCODE";
                dtNossmReport = dtViewNossm.ToTable();

                dtViewNossm = dtNew.DefaultView;
                dtViewNossm.Sort = "EMPCODE";
                dtNew = dtViewNossm.ToTable();
            }

            // To delete row that have no DESC
            for (int d = dtNossmReport.Rows.Count - 1; d >= 0; d--)
            {
                // The loop runs from the end so that a delete does not shift any row still to be
                // visited.
                DataRow dr2 = dtNossmReport.Rows[d];
                // A row is dropped only when both descriptions are empty, such as a placeholder
                // basic row with nothing merged into it. A row that has only DESC2 is kept.
                if (string.IsNullOrEmpty(dr2["DESC"].ToString().Trim()) && string.IsNullOrEmpty(dr2["DESC2"].ToString().Trim()))
                {
                    dr2.Delete();
                }
                else if (!string.IsNullOrEmpty(dr2["DESC2"].ToString().Trim()) && string.IsNullOrEmpty(dr2["SEQ"].ToString().Trim()))
                {
                    // Rows that only carry DESC2 still need a SEQ to show in the report
                    dr2["SEQ"] = "4";
                }
            }

            // Padding runs only when some rows survive the cleanup. reportUtil.noOfLine must parse
            // as an int, or int.Parse throws.
            if (dtNossmReport.Rows.Count > 0)
            {
                // To make a fixed number of lines per employee
                int noOfLine = int.Parse(reportUtil.noOfLine);

                // Employees are taken from dtNew, so an employee whose rows were all deleted above
                // still receives a full block of filler rows.
                for (int e = 0; e < dtNew.Rows.Count; e++)
                {
                    DataRow[] drSort = dtNossmReport.Select("EMPCODE = '" + dtNew.Rows[e]["EMPCODE"].ToString().Trim() + "'");

                    // An employee who already has noOfLine or more rows is left as is, including
                    // any rows with an empty ID. Example: with noOfLine 8 and 3 rows, those rows
                    // take IDs 1 to 3 where their ID is empty, and five filler rows get IDs 4 to 8
                    // with SEQ 99.
                    if (noOfLine > drSort.Length)
                    {
                        for (int d = 0; d < noOfLine; d++)
                        {
                            if (drSort.Length > d)
                            {
                                DataRow drLine = drSort[d];
                                // Existing IDs, such as the basic row's 1, are kept; only empty
                                // IDs take the row's position.
                                if (string.IsNullOrEmpty(drLine["ID"].ToString().Trim()))
                                {
                                    drLine["ID"] = d + 1;
                                }
                            }
                            else
                            {
                                // Filler rows carry only ID, EMPCODE and SEQ 99, the value the
                                // grouping stages skip when reading dtMid.
                                drNew = dtNossmReport.NewRow();

                                drNew["ID"] = d + 1;
                                drNew["EMPCODE"] = dtNew.Rows[e]["EMPCODE"].ToString().Trim();
                                drNew["SEQ"] = "99";

                                dtNossmReport.Rows.Add(drNew);
                            }
                        }
                    }
                }
                // A final sort brings the appended filler rows next to their employee's rows.
                DataView dtView = dtNossmReport.DefaultView;
                dtView.Sort = "EMPCODE";
                dtNossmReport = dtView.ToTable();
            }

            // Returns the padded, sorted table with dtMid's columns; dtNew and the scratch tables
            // are discarded.
            return dtNossmReport;
        }
    }
}
