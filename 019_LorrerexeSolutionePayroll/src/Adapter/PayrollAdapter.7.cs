using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Linq;
using Lorrerex.DbUtil;
using System.Web;
using System.Web.UI;
using Lorrerex.eSolution.ePayroll.Class;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollScript;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Adds the contribution columns to SUMTABLE and COMTOTAL (and SUMTABLEGB2 for report type
        /// 2), then fills them from TRXTABLE. The columns are added on every call, so calling this
        /// twice on the same DataSet throws DuplicateNameException. Call it once per loaded
        /// DataSet.
        /// </summary>
        private void UpdateSumTables(ref DbConnect DbConn, string sYear, int iReportType)
        {
            ///7. [SUMTABLE]
            DataColumn c_ER_EIS = new DataColumn("ErEIS", typeof(double));
            // ErEIS and HRD are added before the totals columns. Anything that reads SUMTABLE by
            // column ordinal depends on this order.
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_ER_EIS);
            c_ER_EIS = new DataColumn("HRD", typeof(double));
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_ER_EIS);

            ///9. [COMTOTAL]
            DataColumn c_ER_EIS1 = new DataColumn("ErEIS", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_ER_EIS1);
            c_ER_EIS1 = new DataColumn("HRD", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_ER_EIS1);

            DataColumn c_TOTAL1 = new DataColumn("TotalEPF", typeof(double));
            DataColumn c_TOTAL2 = new DataColumn("TotalEIS", typeof(double));
            DataColumn c_TOTAL3 = new DataColumn("TotalSOCSO", typeof(double));
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_TOTAL1);
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_TOTAL2);
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(c_TOTAL3);

            DataColumn c_TOTAL11 = new DataColumn("TotalEPF", typeof(double));
            DataColumn c_TOTAL21 = new DataColumn("TotalEIS", typeof(double));
            DataColumn c_TOTAL31 = new DataColumn("TotalSOCSO", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_TOTAL11);
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_TOTAL21);
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(c_TOTAL31);

            // Not read anywhere in this method.
            string gb45 = string.Empty;

            // Only report type 2 has the second grouping table. Its rows are keyed on both GB1 and
            // GB2, and they get only ErEIS and HRD, not the EPF, EIS or SOCSO totals.
            if (iReportType == 2)
            {
                DataColumn c_ER_EIS2 = new DataColumn("ErEIS", typeof(double));
                DbConn.dbDataSet.Tables["SUMTABLEGB2"].Columns.Add(c_ER_EIS2);
                c_ER_EIS2 = new DataColumn("HRD", typeof(double));
                DbConn.dbDataSet.Tables["SUMTABLEGB2"].Columns.Add(c_ER_EIS2);

                // If either table is empty, the new columns on SUMTABLEGB2 stay DBNull instead of
                // zero.
                if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0 && DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows.Count > 0)
                {
                    for (int z = 0; z < DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows.Count; z++)
                    {
                        DataRow drz = DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z];

                        // Quotes in the group values are doubled so the DataTable.Select filter
                        // stays a valid string literal. Only the summary-side value is trimmed;
                        // TRXTABLE values must match it exactly.
                        DataRow[] drerEIS2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB1"].ToString().Trim().Replace("'", "''") + "' AND GB2 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB2"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EIS'");
                        if (drerEIS2.Length > 0)
                        {
                            double d3 = 0;

                            for (int k = 0; k < drerEIS2.Length; k++)
                            {
                                d3 = d3 + Convert.ToDouble(drerEIS2[k][12]);
                            }
                            System.Data.DataRowExtensions.SetField<double>(drz, "ErEIS", d3);
                        }
                        else
                        {
                            // The int zero is converted to double by the column. It marks the
                            // group as having no matching rows, where it would otherwise be
                            // DBNull.
                            System.Data.DataRowExtensions.SetField<int>(drz, "ErEIS", 0);
                        }

                        drerEIS2 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB1"].ToString().Trim().Replace("'", "''") + "' AND GB2 = '" + DbConn.dbDataSet.Tables["SUMTABLEGB2"].Rows[z]["GB2"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'HRD'");
                        if (drerEIS2.Length > 0)
                        {
                            double d3 = 0;

                            for (int k = 0; k < drerEIS2.Length; k++)
                            {
                                // HRD keeps only positive amounts, so refunds or reversals stored
                                // as zero or negative are dropped. For example, 40, -40 and 25
                                // give 25.
                                double a3 = Convert.ToDouble(drerEIS2[k][12]);
                                if (a3 <= 0)
                                {
                                    d3 = d3 + 0;
                                }
                                else
                                {
                                    d3 = d3 + Convert.ToDouble(drerEIS2[k][12]);
                                }
                            }
                            System.Data.DataRowExtensions.SetField<double>(drz, "HRD", d3);
                        }
                        else
                        {
                            System.Data.DataRowExtensions.SetField<int>(drz, "HRD", 0);
                        }
                    }
                }
            }

            // The per-group rows and the COMTOTAL grand total are written only when both tables
            // have rows. Otherwise every added column stays DBNull.
            if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0 && DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count > 0)
            {
                // Running grand totals across all SUMTABLE groups. They are written to COMTOTAL
                // once, after the loop.
                double totalc_ER_EIS = 0;
                double totalhrd = 0;
                double totalcolumn1 = 0;
                double totalcolumn3 = 0;
                double totalcolumn5 = 0;
                double totalcolumn9 = 0;
                double totalcolumn13 = 0;
                double totalEREIS = 0;
                double totalEISEC = 0;
                double totalhertSE = 0;
                double totalSOCSOEC = 0;
                double totalEPFEC = 0;
                double totalEPFEMP = 0;
                for (int i = 0; i < DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];

                    DataRow[] drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EIS'");
                    if (drerEIS.Length > 0)
                    {
                        double d3 = 0;

                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            // ErEIS sums every Employer EIS amount regardless of sign. The
                            // TotalEIS pass below sums only the positive ones, so the two can
                            // differ when negative entries exist.
                            d3 = d3 + Convert.ToDouble(drerEIS[k][12]);
                            totalc_ER_EIS = totalc_ER_EIS + Convert.ToDouble(drerEIS[k][12]);
                        }
                        System.Data.DataRowExtensions.SetField<double>(dr, "ErEIS", d3);
                    }
                    else
                    {
                        // This is the same row as dr, fetched again by index.
                        DataRow drnePNew = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];
                        System.Data.DataRowExtensions.SetField<int>(drnePNew, "ErEIS", 0);
                    }

                    //PDBC start
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'HRD'");
                    if (drerEIS.Length > 0)
                    {
                        double d3 = 0;

                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d3 = d3 + 0;
                                totalhrd = totalhrd + 0;
                            }
                            else
                            {
                                d3 = d3 + Convert.ToDouble(drerEIS[k][12]);
                                totalhrd = totalhrd + Convert.ToDouble(drerEIS[k][12]);
                            }

                        }
                        System.Data.DataRowExtensions.SetField<double>(dr, "HRD", d3);
                    }
                    else
                    {
                        DataRow drnePNew = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];
                        System.Data.DataRowExtensions.SetField<int>(drnePNew, "HRD", 0);
                        totalhrd = totalhrd + 0;
                    }
                    //PDBC end

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EIS'");
                    double d1 = 0;
                    double d2 = 0;
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d2 = d2 + 0;
                                totalEREIS = totalEREIS + 0;
                            }
                            else
                            {
                                d2 = d2 + Convert.ToDouble(drerEIS[k][12]);
                                totalEREIS = totalEREIS + Convert.ToDouble(drerEIS[k][12]);
                            }
                        }
                    }
                    else
                    {
                        totalEREIS = totalEREIS + 0;
                    }

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'Employee EIS'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            // Deduction amounts are taken as absolute values, so a deduction
                            // stored negative counts as a positive contribution. Zero rows add
                            // nothing.
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d1 = d1 + 0;
                                totalEISEC = totalEISEC + 0;
                            }
                            else
                            {
                                d1 = d1 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalEISEC = totalEISEC + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalEISEC = totalEISEC + 0;
                    }

                    // This is the group's employee share plus its employer share. For example, a
                    // deduction of -12.50 plus an employer earning of 15.00 gives TotalEIS 27.50.
                    DataRowExtensions.SetField<double>(dr, "TotalEIS", d1 + d2);
                    // This is assigned from the running totals, not accumulated. Its value after
                    // the last group is the grand total across all groups.
                    totalcolumn5 = totalEISEC + totalEREIS;

                    // SOCSO follows the same pattern as EIS: employer amounts come from EARNING at
                    // ordinal 12 and employee amounts from DEDUCTION at ordinal 14.
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer SOCSO'");

                    double d4 = 0;
                    double d5 = 0;


                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d5 = d5 + 0;
                                totalhertSE = totalhertSE + 0;
                            }
                            else
                            {
                                d5 = d5 + Convert.ToDouble(drerEIS[k][12]);
                                totalhertSE = totalhertSE + Convert.ToDouble(drerEIS[k][12]);
                            }

                        }

                    }
                    else
                    {
                        totalhertSE = totalhertSE + 0;
                    }

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'Employee SOCSO'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d4 = d4 + 0;
                                totalSOCSOEC = totalSOCSOEC + 0;
                            }
                            else
                            {
                                d4 = d4 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalSOCSOEC = totalSOCSOEC + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalSOCSOEC = totalSOCSOEC + 0;
                    }

                    DataRowExtensions.SetField<double>(dr, "TotalSOCSO", d4 + d5);
                    // This is reassigned each pass, so only the value after the final group
                    // reaches COMTOTAL.
                    totalcolumn9 = totalhertSE + totalSOCSOEC;

                    // EPF combines four sources: employer EPF, employee EPF, and voluntary EPF
                    // recorded as both an earning and a deduction under the same 'EPFVOL EMP'
                    // label.
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'Employer EPF'");

                    double d6 = 0;
                    double d7 = 0;
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d7 = d7 + 0;
                                totalEPFEC = totalEPFEC + 0;
                            }
                            else
                            {
                                d7 = d7 + Convert.ToDouble(drerEIS[k][12]);
                                totalEPFEC = totalEPFEC + Convert.ToDouble(drerEIS[k][12]);
                            }
                        }
                    }
                    else
                    {
                        totalEPFEC = totalEPFEC + 0;
                    }

                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'Employee EPF'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d6 = d6 + 0;
                                totalcolumn1 = totalcolumn1 + 0;
                            }
                            else
                            {
                                d6 = d6 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalcolumn1 = totalcolumn1 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalcolumn1 = totalcolumn1 + 0;
                    }

                    //EPF - EPF VOL employer
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING = 'EPFVOL EMP'");
                    double d8 = 0;
                    double d9 = 0;
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Convert.ToDouble(drerEIS[k][12]);
                            if (a3 <= 0)
                            {
                                d7 = d7 + 0;
                                totalEPFEMP = totalEPFEMP + 0;
                            }
                            else
                            {
                                d7 = d7 + Convert.ToDouble(drerEIS[k][12]);
                                totalEPFEMP = totalEPFEMP + Convert.ToDouble(drerEIS[k][12]);
                            }
                        }
                    }
                    else
                    {
                        totalEPFEMP = totalEPFEMP + 0;
                    }

                    // The voluntary EPF deduction uses the same label as the earning above. It is
                    // told apart only by the DEDUCTION column.
                    drerEIS = DbConn.dbDataSet.Tables["TRXTABLE"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "' AND DEDUCTION = 'EPFVOL EMP'");
                    if (drerEIS.Length > 0)
                    {
                        for (int k = 0; k < drerEIS.Length; k++)
                        {
                            double a3 = Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            if (a3 <= 0)
                            {
                                d8 = d8 + 0;
                                totalcolumn3 = totalcolumn3 + 0;
                            }
                            else
                            {
                                d8 = d8 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                                totalcolumn3 = totalcolumn3 + Math.Abs(Convert.ToDouble(drerEIS[k][14]));
                            }
                        }
                    }
                    else
                    {
                        totalcolumn3 = totalcolumn3 + 0;
                    }
                    // This is the group's EPF total from all four sources, counting positive
                    // values only. For example, employer 110, employee deduction -90, voluntary
                    // earning 20 and voluntary deduction -10 give 230.
                    DataRowExtensions.SetField<double>(dr, "TotalEPF", d6 + d7 + d8 + d9);
                    // The grand EPF total is rebuilt from the four running sums on every pass. Its
                    // final value covers all groups.
                    totalcolumn13 = totalcolumn1 + totalEPFEC + totalcolumn3 + totalEPFEMP;
                }

                // COMTOTAL must already hold at least one row. If it has none, Rows[0] throws
                // IndexOutOfRangeException. Only the first row receives the grand totals.
                DataRow drAnother = DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0];
                System.Data.DataRowExtensions.SetField<double>(drAnother, "ErEIS", totalc_ER_EIS);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "HRD", totalhrd);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "TotalEIS", totalcolumn5);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "TotalSOCSO", totalcolumn9);
                System.Data.DataRowExtensions.SetField<double>(drAnother, "TotalEPF", totalcolumn13);
            }
        }
    }
}
