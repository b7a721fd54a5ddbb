/*
 * Turns the rows returned by the YTD_Transaction_NEW stored procedure into the tables a payroll
 * listing report reads, and adds them all to DbConn.dbDataSet. Get_EmpPayrollList first loads
 * lists of rest, shift and OT descriptions through three helpers. Each helper opens a scratch
 * table on the shared DbConn, joins one column into a quoted IN-list fragment and removes the
 * table again. The method then walks every TRXTABLE row with ID = 1 and sums that employee's
 * earnings and deductions with DataTable.Select filters. It lays the figures out over several rows
 * of TRXTABLENEW, running extra SQL per employee and per allowance or deduction line to fetch
 * voluntary EPF amounts and allowance codes. Running totals become a one-row GTTABLE, and per-code
 * amounts gathered along the way become ALLOWANCE and a text summary in ALLOWANESUM; a failed
 * lookup only records DbConn.ErrMsg in ErrMsg and execution continues past it.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Web.UI;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// The shown methods keep no data between calls except ErrMsg; every table they build or read
    /// lives in the DbConnect passed in.
    /// </summary>
    public class EmpPayrollListingAdapter
    {
        protected string sErrMsg;
        public string sHideWage;
        CompanynameAdapter adpCompanyName = new CompanynameAdapter();
        /// <summary>
        /// Receives DbConn.ErrMsg whenever an OpenTable call in this class fails; each failure
        /// overwrites the previous text and nothing here resets it, so a message from an earlier
        /// call stays until another failure replaces it.
        /// </summary>
        public string ErrMsg
        {
            set { sErrMsg = value; }
            get { return sErrMsg; }
        }
        public string WQuery;
        protected bool _isNewMethod = false;
        public bool IsNewMethod
        {
            set { _isNewMethod = value; }
            get { return _isNewMethod; }
        }

        private string sPaycode_Wages = string.Empty;

        /// <summary>
        /// Needs a DbConn whose dataset does not yet hold TRXTABLENEW, GTTABLE, ALLOWANCE or
        /// ALLOWANESUM, since those names are added at the end with Tables.Add, which throws on a
        /// duplicate name. Returns DbConn.dbDataSet itself, which then holds TRXTABLE from the
        /// stored procedure plus the four built tables; scratch tables opened along the way are
        /// removed again. reportUtil.Cycle must not be null because it is split below.
        /// </summary>
        public DataSet Get_EmpPayrollList(ref DbConnect DbConn, ReportUtility reportUtil, Query query)
        {
            // Keys carry DbConn.ParamSyntax as prefix. Besides feeding the stored procedure, the
            // LOGINPERIOD, PERIODFROM, Department and CostCentre values are read back from this
            // dictionary and pasted as text into the per-employee SQL below.
            Dictionary<string, object> parms = new Dictionary<string, object>();

            parms.Add(DbConn.ParamSyntax + "LOGINPERIOD", LoginSession.Period);
            parms.Add(DbConn.ParamSyntax + "PERIODFROM", reportUtil.PeriodFrom);
            parms.Add(DbConn.ParamSyntax + "PERIODTO", reportUtil.PeriodTo);
            parms.Add(DbConn.ParamSyntax + "EMPLOYEEFROM", reportUtil.EmpFrom);
            parms.Add(DbConn.ParamSyntax + "EMPLOYEETO", reportUtil.EmpTo);
            parms.Add(DbConn.ParamSyntax + "Cycle", reportUtil.Cycle);
            parms.Add(DbConn.ParamSyntax + "DATETYPE", 103);
            parms.Add(DbConn.ParamSyntax + "CAT1", "EMP_NO");
            parms.Add(DbConn.ParamSyntax + "CAT2", "EMP_NO");
            parms.Add(DbConn.ParamSyntax + "GB1", "EMPSERV.EMP_NO");
            parms.Add(DbConn.ParamSyntax + "GB2", "EMPSERV.EMP_NO");
            parms.Add(DbConn.ParamSyntax + "ORDERBY", reportUtil.OrderBy);
            parms.Add(DbConn.ParamSyntax + "HIDEWAGE", query.WQuery);
            parms.Add(DbConn.ParamSyntax + "XQUERY", query.XQuery);
            parms.Add(DbConn.ParamSyntax + "UQUERY", query.UQuery);
            parms.Add(DbConn.ParamSyntax + "Country", EPayrollSession.Country);
            parms.Add(DbConn.ParamSyntax + "IsEncrypt", EPayrollSession.IsEncrypt);
            parms.Add(DbConn.ParamSyntax + "IncludePayItem", reportUtil.IsNonPayItem);
            // Department and CostCentre end up inside IN (...) with no quoting added, so their
            // values must already be valid SQL list text.
            parms.Add(DbConn.ParamSyntax + "Department", reportUtil.DEPFROMTO);
            parms.Add(DbConn.ParamSyntax + "CostCentre", reportUtil.CostcentreFrom);

            parms.Add(DbConn.ParamSyntax + "ExcludeZeroStaff", reportUtil.PrintZeroPayEmployee);
            parms.Add(DbConn.ParamSyntax + "showOCU", reportUtil.PrintOccupation);
            parms.Add(DbConn.ParamSyntax + "CustomTORMENEX", EPayrollSession.Payroll_Custom_TORMENEX);

            parms.Add(DbConn.ParamSyntax + "ReportType", "PAYROLL");

            DbConn.Timeout = 0;
            // The stored procedure's result is loaded into the dataset as TRXTABLE. Every Select
            // below reads it by column position, so its column order matters: 1 employee number, 2
            // name, 11 and 13 the earning and deduction text looked up in ALLOWNCE, 12 earning
            // amount, 14 deduction amount, 15 net pay.
            bool OK = DbConn.ExecuteStoredProcedure("YTD_Transaction_NEW", "TRXTABLE", parms);

            // Each helper returns its descriptions joined as A','B so the filters below can wrap
            // the result as IN ('A','B').
            string sRestCode = GetAllRestCode(ref DbConn);
            string sShiftCode = GetAllShiftCode(ref DbConn);
            string sOTCode = GetAllOTCode(ref DbConn);
            string SelectCmd = string.Empty;
            // Output tables are built locally and only attached to DbConn.dbDataSet, under their
            // report names, just before returning.
            DataTable dtTrxTemp = new DataTable();
            DataTable dtGrandTotal = new DataTable();
            DataTable dtAllowance = new DataTable();
            DataTable dtAlwSum = new DataTable();
            dtTrxTemp.Clear(); dtGrandTotal.Clear(); dtAllowance.Clear(); dtAlwSum.Clear();

            DataRow rowTrx = null;

            // Each employee becomes a block of rows. The first row, with ID_N set, carries the
            // summed figures. Continuation rows, with ID_N empty, carry the second name line, EIS
            // and voluntary EPF amounts, and one allowance or deduction code per row. A blank row
            // closes the block. Amount columns are typed double but are assigned "0.00"-formatted
            // strings, which DataRow converts on assignment.
            dtTrxTemp.Columns.Add("ID", typeof(int));
            dtTrxTemp.Columns.Add("ID_N", typeof(string));
            dtTrxTemp.Columns.Add("EMP_NO", typeof(string));
            dtTrxTemp.Columns.Add("EMP_NO_N", typeof(string));
            dtTrxTemp.Columns.Add("EMP_NAME", typeof(string));
            dtTrxTemp.Columns.Add("EMP_NAME_N", typeof(string));
            dtTrxTemp.Columns.Add("BASIC_SALARY", typeof(double));
            dtTrxTemp.Columns.Add("NPL", typeof(double));
            dtTrxTemp.Columns.Add("OT", typeof(double));
            dtTrxTemp.Columns.Add("REST", typeof(double));
            dtTrxTemp.Columns.Add("SHIFT", typeof(double));
            dtTrxTemp.Columns.Add("ALWCODE", typeof(string));
            dtTrxTemp.Columns.Add("ALWAMT", typeof(double));
            dtTrxTemp.Columns.Add("GROSS_SALARY", typeof(double));
            dtTrxTemp.Columns.Add("EeEPFVol", typeof(double));
            dtTrxTemp.Columns.Add("EeSOCSO", typeof(double));
            dtTrxTemp.Columns.Add("EeEIS", typeof(double));
            dtTrxTemp.Columns.Add("DEDUCTCODE", typeof(string));
            dtTrxTemp.Columns.Add("DEDUCTAMT", typeof(double));
            dtTrxTemp.Columns.Add("NETPAY", typeof(double));
            dtTrxTemp.Columns.Add("ErEPFVOL", typeof(double));
            dtTrxTemp.Columns.Add("ErSOCSO", typeof(double));
            dtTrxTemp.Columns.Add("ErEIS", typeof(double));
            dtTrxTemp.Columns.Add("HRD", typeof(double));

            // Gets at most one row, the grand total; GT_DEDUCTCODE is a string column and the GT_
            // amount columns are doubles.
            dtGrandTotal.Columns.Add("ID", typeof(int));
            dtGrandTotal.Columns.Add("GT_TITLE", typeof(string));
            dtGrandTotal.Columns.Add("GT_BASIC_SALARY", typeof(double));
            dtGrandTotal.Columns.Add("GT_NPL", typeof(double));
            dtGrandTotal.Columns.Add("GT_OT", typeof(double));
            dtGrandTotal.Columns.Add("GT_REST", typeof(double));
            dtGrandTotal.Columns.Add("GT_SHIFT", typeof(double));
            dtGrandTotal.Columns.Add("GT_ALWCODE", typeof(double));
            dtGrandTotal.Columns.Add("GT_ALWAMT", typeof(double));
            dtGrandTotal.Columns.Add("GT_GROSS_SALARY", typeof(double));
            dtGrandTotal.Columns.Add("GT_EeSOCSO", typeof(double));
            dtGrandTotal.Columns.Add("GT_EeEIS", typeof(double));
            dtGrandTotal.Columns.Add("GT_DEDUCTCODE", typeof(string));
            dtGrandTotal.Columns.Add("GT_DEDUCTAMT", typeof(double));
            dtGrandTotal.Columns.Add("GT_NETPAY", typeof(double));
            dtGrandTotal.Columns.Add("GT_ErSOCSO", typeof(double));
            dtGrandTotal.Columns.Add("GT_ErEIS", typeof(double));
            dtGrandTotal.Columns.Add("GT_EeEPF", typeof(double));
            dtGrandTotal.Columns.Add("GT_EeVol", typeof(double));
            dtGrandTotal.Columns.Add("GT_ErEPF", typeof(double));
            dtGrandTotal.Columns.Add("GT_ErVOL", typeof(double));
            dtGrandTotal.Columns.Add("GT_HRD", typeof(double));
            dtGrandTotal.Columns.Add("GT_TotalEPF", typeof(double));
            dtGrandTotal.Columns.Add("GT_TotalSOCSO", typeof(double));
            dtGrandTotal.Columns.Add("GT_TotalEIS", typeof(double));

            // Collects the amount per allowance code over all employees, with ALLWTYPE telling
            // earnings (EARNING) from deductions (DEDUCT).
            dtAllowance.Columns.Add("ALLWCODE", typeof(string));
            dtAllowance.Columns.Add("ALLWAMT", typeof(double));
            dtAllowance.Columns.Add("ALLWTYPE", typeof(string));

            // Text lines of the allowance summary, holding seven formatted code and amount pairs
            // per line.
            dtAlwSum.Columns.Add("ALLWSUM", typeof(string));

            // Turns a comma list into the inside of a quoted IN list. "A,B,C" splits into three
            // parts and becomes A','B','C, which the VolCode query wraps as IN ('A','B','C' ). A
            // value without commas is used unchanged. Parts are not trimmed, so spaces after
            // commas stay inside the quotes.
            string[] tmpCycleSplitted = reportUtil.Cycle.Split(',');
            string CycleWithEmbeddedComma = string.Empty;
            if (tmpCycleSplitted.Length > 1)
            {
                for (int j = 0; j < tmpCycleSplitted.Length; j++)
                {
                    if (j != (tmpCycleSplitted.Length - 1))
                    {
                        CycleWithEmbeddedComma += tmpCycleSplitted[j].ToString() + "','";
                    }
                    else
                    {
                        CycleWithEmbeddedComma += tmpCycleSplitted[j].ToString();
                    }
                }
            }
            else
            {
                CycleWithEmbeddedComma = reportUtil.Cycle;
            }

            // With no rows from the stored procedure, no employee or grand-total rows are made,
            // but the allowance summary below still runs and ALLOWANESUM gets one empty line.
            if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0)
            {
                // Report-wide running totals, each fed once per employee: conv21 basic, conv22
                // NPL, conv23 OT, conv24 rest, conv25 shift, conv10 bonus, conv11 other
                // allowances, conv12 gross, conv17 income tax, conv18 other deductions, conv19 net
                // pay, conv15 employee EPF, conv20 employee voluntary EPF, conv16 employee SOCSO,
                // conv26 employee EIS, conv13 employer EPF, conv29 employer voluntary EPF, conv14
                // employer SOCSO, conv27 employer EIS, conv28 HRD. conv1 and conv2 are scratch
                // values.
                decimal conv1 = 0, conv2 = 0,
                        conv10 = 0, conv11 = 0, conv12 = 0, conv13 = 0, conv14 = 0, conv15 = 0,
                        conv16 = 0, conv17 = 0, conv18 = 0, conv19 = 0, conv20 = 0,
                        conv21 = 0, conv22 = 0, conv23 = 0, conv24 = 0, conv25 = 0,
                        conv26 = 0, conv27 = 0, conv28 = 0, conv29 = 0;

                // Rows with ID = 1 drive the loop, one pass and one report block per such row.
                // Other TRXTABLE rows are only reached through the EMP_NO filters inside the loop.
                DataRow[] foundRows = DbConn.dbDataSet.Tables["TRXTABLE"].Select("ID = 1");

                if (foundRows.Length != 0)
                {
                    // Report sequence number, shared by every row of the same block so the rows of
                    // one employee can be grouped by ID.
                    int counts = 0;

                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        // Count the allowance and deduction lines handled so far for this
                        // employee. They decide whether a line fills an existing continuation row
                        // or adds a new one.
                        int loopAlw = 0;
                        int loopDed = 0;

                        counts++;
                        rowTrx = dtTrxTemp.NewRow();

                        rowTrx["ID"] = counts;

                        // Only the first row of each block gets ID_N. Later code treats an empty
                        // ID_N as the mark of a continuation row it may fill.
                        rowTrx["ID_N"] = counts.ToString() + ".";

                        rowTrx["EMP_NO"] = foundRows[i][1].ToString().Trim();
                        rowTrx["EMP_NAME"] = foundRows[i][2].ToString().Trim();
                        rowTrx["EMP_NO_N"] = foundRows[i][1].ToString().Trim();

                        //EMP_NAME_N
                        Dictionary<int, string> NameLine2 = stringWrap(foundRows[i][2].ToString().Trim(), 35);

                        rowTrx["EMP_NAME_N"] = NameLine2[0];

                        //BASIC_SALARY

                        DataRow[] row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO ='" + foundRows[i][1].ToString().Trim() + "' AND EARNING = 'BASIC'");
                        // Sums column 12, the earning amount, over this employee's BASIC rows;
                        // with no match the sum stays 0. The same sum, round and accumulate
                        // pattern repeats for each figure below, with column 14 used wherever a
                        // deduction amount is summed.
                        double dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }
                        // The sum is rounded to two places through decimal, and the running total
                        // adds the rounded value, so grand totals equal the sum of the printed
                        // figures. Example: lines of 10.004 and 5.003 sum to 15.007, which is
                        // stored as 15.01, and 15.01 is added to conv21.
                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["BASIC_SALARY"] = conv1.ToString("0.00");
                        conv21 = conv21 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // NPL comes from deduction lines whose description starts with NPL, so
                        // column 14 is summed here.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND DEDUCTION LIKE 'NPL%'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][14]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["NPL"] = conv1.ToString("0.00");
                        conv22 = conv22 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Matches the OT descriptions from PPARA_OT. If that table is empty, the
                        // filter becomes IN (''), which matches only blank earnings.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING IN ('" + sOTCode + "')");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["OT"] = conv1.ToString("0.00");
                        conv23 = conv23 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Same as the OT figure, but matched against the PPARA_RD descriptions.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING IN ('" + sRestCode + "')");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["REST"] = conv1.ToString("0.00");
                        conv24 = conv24 + Convert.ToDecimal(conv1.ToString("0.00"));

                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING IN ('" + sShiftCode + "')");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["SHIFT"] = conv1.ToString("0.00");
                        conv25 = conv25 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // The bonus is written to the ALWCODE column of the first row and totalled
                        // in conv10; on continuation rows the same column holds allowance codes.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING = 'BONUS'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["ALWCODE"] = conv1.ToString("0.00");
                        conv10 = conv10 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // All LSORT = 3 earnings other than OT and BONUS are summed into ALWAMT.
                        // The same filter in the allowance loop below lists them one by one on
                        // continuation rows.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("LSORT = 3 AND EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING NOT IN ('" + sOTCode + "','BONUS')");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["ALWAMT"] = conv1.ToString("0.00");
                        conv11 = conv11 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Gross salary is read from its own earning line; it is not added up from
                        // the figures above.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING = 'Gross Salary'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["GROSS_SALARY"] = conv1.ToString("0.00");
                        conv12 = conv12 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Income tax goes into the DEDUCTCODE column of the first row and is
                        // totalled in conv17.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND DEDUCTION = 'MONTHLY INCOME TAX DEDUCTION'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["DEDUCTCODE"] = conv1.ToString("0.00");
                        conv17 = conv17 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Other deductions are lines with a non-blank description, excluding
                        // Absent..., NPL..., income tax and the statutory employee lines. The
                        // deduction loop below uses the same filter.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND NOT DEDUCTION = '' AND DEDUCTION IS NOT NULL AND NOT DEDUCTION LIKE 'Absent%' AND NOT DEDUCTION LIKE 'NPL%' AND DEDUCTION NOT IN ('MONTHLY INCOME TAX DEDUCTION','Employee EPF','Employee SOCSO','Employee EIS','EPFVOL EMP')");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][14]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["DEDUCTAMT"] = conv1.ToString("0.00");
                        conv18 = conv18 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Net pay is taken from column 15 of the ID = 1 row itself and is not
                        // summed from other lines. A value there that cannot be parsed makes
                        // Convert.ToDecimal throw.
                        conv1 = Convert.ToDecimal(foundRows[i][15].ToString().Trim());
                        rowTrx["NETPAY"] = conv1.ToString("0.00");
                        conv19 = conv19 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Employee EPF goes into EeEPFVol on the first row; the continuation row
                        // later uses the same column for the voluntary part.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND DEDUCTION = 'EMPLOYEE EPF'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][14]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["EeEPFVol"] = conv1.ToString("0.00");
                        conv15 = conv15 + Convert.ToDecimal(conv1.ToString("0.00"));

                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND DEDUCTION = 'Employee SOCSO'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][14]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["EeSOCSO"] = conv1.ToString("0.00");
                        conv16 = conv16 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Employer EPF comes from an earning line and fills ErEPFVol on the first
                        // row.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING = 'Employer EPF'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["ErEPFVol"] = conv1.ToString("0.00");
                        conv13 = conv13 + Convert.ToDecimal(conv1.ToString("0.00"));

                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING = 'Employer SOCSO'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["ErSOCSO"] = conv1.ToString("0.00");
                        conv14 = conv14 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // HRD is read from an earning line and totalled in conv28.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING = 'HRD'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["HRD"] = conv1.ToString("0.00");
                        conv28 = conv28 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // The first row is complete at this point; everything after it fills
                        // continuation rows.
                        dtTrxTemp.Rows.Add(rowTrx);

                        // Second row of the block. It has the same ID and EMP_NO but no ID_N, and
                        // it holds the second name line, EIS in the SOCSO columns and voluntary
                        // EPF in the EPF columns.
                        rowTrx = dtTrxTemp.NewRow();

                        rowTrx["ID"] = counts;
                        rowTrx["EMP_NO"] = foundRows[i][1].ToString().Trim();
                        rowTrx["EMP_NAME"] = foundRows[i][2].ToString().Trim();

                        if (NameLine2.Count > 1)
                        {
                            rowTrx["EMP_NAME_N"] = NameLine2[1];
                        }
                        else
                        {
                            rowTrx["EMP_NAME_N"] = string.Empty;
                        }

                        // Sums employee and employer amounts of paycode EPFVOL_EMP from P_HTRX for
                        // this employee in the login period, the selected cycles, and the given
                        // departments and cost centres. The employee code has its apostrophes
                        // doubled for the SQL literal; the other values are pasted in as they are.
                        SelectCmd = "SELECT EMPLOYEE.EMP_NO, UPPER(EMPLOYEE.EMP_NO) EMP_NAME, PAYCODE, (CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN 'Employer Voluntary' WHEN PAYCODE = 'EPFVOL_EMP' THEN 'Employee Voluntary' WHEN PAYCODE = 'SOCSO_EMP' THEN 'Employee SOCSO' WHEN PAYCODE = 'EIS_EMP' THEN 'Employee EIS' ELSE '' END) AS EE_DESC, SUM(ISNULL(P_HTRX.AMT_EE, 0)) AMT_EE, SUM(ISNULL(P_HTRX.AMT_ER, 0)) AS AMT_ER FROM EMPLOYEE, P_HTRX WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND P_HTRX.PAYCODE IN ('EPFVOL_EMP') AND PERIOD = " + parms[DbConn.ParamSyntax + "LOGINPERIOD"].ToString() + " AND EMPCODE IN ('" + foundRows[i][1].ToString().Trim().Replace("'", "''") + "') AND CYCLE IN ('" + CycleWithEmbeddedComma + "' ) AND DEPARTMENT_CODE IN (" + parms[DbConn.ParamSyntax + "Department"].ToString() + ") AND COST_CENTRE_CODE IN (" + parms[DbConn.ParamSyntax + "CostCentre"].ToString() + ") GROUP BY EMPLOYEE.EMP_NO, EMP_NAME, PAYCODE";

                        // On failure, ErrMsg is set and the loop carries on.
                        OK = DbConn.OpenTable(SelectCmd, false, "VolCode", parms);
                        if (!OK)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }

                        // Employee EIS is written to the EeSOCSO column of the continuation row,
                        // so that column shows SOCSO on the first row and EIS on the second. Its
                        // total is kept apart in conv26.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND DEDUCTION = 'Employee EIS'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][14]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["EeSOCSO"] = conv1.ToString("0.00");
                        conv26 = conv26 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // Employer EIS likewise fills ErSOCSO on the continuation row and is
                        // totalled in conv27.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING = 'Employer EIS'");
                        dbval = 0;
                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                dbval += Convert.ToDouble(row[j][12]);
                            }
                        }

                        conv1 = Convert.ToDecimal(dbval.ToString().Trim());
                        rowTrx["ErSOCSO"] = conv1.ToString("0.00");
                        conv27 = conv27 + Convert.ToDecimal(conv1.ToString("0.00"));

                        // The grouped query yields one row per employee, name and paycode, so
                        // Rows[0] holds the voluntary totals. With no rows, both columns are set
                        // to 0 and nothing is added to conv20 or conv29.
                        if (DbConn.dbDataSet.Tables["VolCode"].Rows.Count > 0)
                        {
                            DataRow row1 = DbConn.dbDataSet.Tables["VolCode"].Rows[0];
                            rowTrx["EeEPFVol"] = row1["AMT_EE"].ToString().Trim();
                            rowTrx["ErEPFVol"] = row1["AMT_ER"].ToString().Trim();

                            conv1 = Convert.ToDecimal(row1["AMT_EE"].ToString().Trim());
                            conv20 = conv20 + Convert.ToDecimal(conv1.ToString("0.00"));
                            conv1 = Convert.ToDecimal(row1["AMT_ER"].ToString().Trim());
                            conv29 = conv29 + Convert.ToDecimal(conv1.ToString("0.00"));
                            dtTrxTemp.Rows.Add(rowTrx);
                        }
                        else
                        {
                            rowTrx["EeEPFVol"] = 0;
                            rowTrx["ErEPFVol"] = 0;
                            dtTrxTemp.Rows.Add(rowTrx);
                        }
                        

                        // VolCode is removed so the next employee's query loads a new table under
                        // the same name instead of meeting the old one.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["VolCode"]);

                        // Rows already in this block, normally the first row and the continuation
                        // row. The count sets how many allowance lines can go into existing rows
                        // before new rows are added.
                        DataRow[] rowFND = dtTrxTemp.Select("EMP_NO ='" + foundRows[i][1].ToString().Trim() + "'");

                        // The same allowance lines that were summed into ALWAMT, now handled one
                        // at a time.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("LSORT = 3 AND EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND EARNING NOT IN ('" + sOTCode + "','BONUS')");

                        for (int j = 0; j < row.Length; j++)
                        {
                            loopAlw++;

                            // Looks up the allowance code whose description matches column 11, for
                            // the year given by the first four characters of PERIODFROM. A
                            // PERIODFROM shorter than four characters makes Substring throw.
                            SelectCmd = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') AS [ALLOW_CODE], [DESC] FROM ALLOWNCE WHERE [YEAR] = " + parms[DbConn.ParamSyntax + "PERIODFROM"].ToString().Substring(0, 4) + " AND [DESC] = '" + row[j][11].ToString().Trim().Replace("'", "''") + "'";

                            // Reuses the scratch name AlwCode, which is removed at the end of each
                            // pass.
                            OK = DbConn.OpenTable(SelectCmd, false, "AlwCode");

                            if (!OK)
                            {
                                ErrMsg = DbConn.ErrMsg;
                            }

                            // The first allowance fills the existing continuation row and later
                            // ones get new rows. With rowFND holding two rows the bound is 1:
                            // loopAlw 1 is not above it and fills the continuation row, while
                            // loopAlw 2 and 3 are above it and each append a row.
                            if (loopAlw > rowFND.Length - 1)
                            {
                                // When a code is found, a new row carries the code and amount, and
                                // the amount is added to dtAllowance under type EARNING.
                                if (DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0)
                                {
                                    DataRow row1 = DbConn.dbDataSet.Tables["AlwCode"].Rows[0];

                                    rowTrx = dtTrxTemp.NewRow();

                                    rowTrx["ID"] = counts;
                                    rowTrx["EMP_NO"] = foundRows[i][1].ToString().Trim();
                                    rowTrx["EMP_NAME"] = foundRows[i][2].ToString().Trim();
                                    rowTrx["ALWCODE"] = row1["ALLOW_CODE"].ToString().Trim();

                                    // A blank amount is shown as 0 and left out of dtAllowance.
                                    if (!string.IsNullOrEmpty(row[j][12].ToString().Trim()))
                                    {
                                        rowTrx["ALWAMT"] = Convert.ToDouble(row[j][12]);
                                        if (dtAllowance.Rows.Count > 0)
                                        {
                                            DataRow[] rowALLOW = dtAllowance.Select("ALLWCODE = '" + row1["ALLOW_CODE"].ToString().Trim() + "' AND ALLWTYPE = 'EARNING'");
                                            if (rowALLOW.Length != 0)
                                            {
                                                // New total = stored amount + this line. For
                                                // example, 50.00 already stored plus 20.00 gives
                                                // 70.00, which is written to the first dtAllowance
                                                // row that has the same code.
                                                double alwSum = Convert.ToDouble(rowALLOW[0]["ALLWAMT"].ToString().Trim()) + Convert.ToDouble(row[j][12]);

                                                foreach (DataRow row2 in dtAllowance.Rows)
                                                {
                                                    if (row2["ALLWCODE"].ToString().Trim() == row1["ALLOW_CODE"].ToString().Trim())
                                                    {
                                                        row2["ALLWAMT"] = alwSum;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The first amount seen for this code starts its
                                                // EARNING row.
                                                DataRow rowAll = dtAllowance.NewRow();

                                                rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                                rowAll["ALLWAMT"] = Convert.ToDouble(row[j][12]);
                                                rowAll["ALLWTYPE"] = "EARNING";
                                                dtAllowance.Rows.Add(rowAll);
                                            }

                                        }
                                        else
                                        {
                                            // An empty dtAllowance gets its first row from this
                                            // line.
                                            DataRow rowAll = dtAllowance.NewRow();

                                            rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                            rowAll["ALLWAMT"] = Convert.ToDouble(row[j][12]);
                                            rowAll["ALLWTYPE"] = "EARNING";
                                            dtAllowance.Rows.Add(rowAll);
                                        }
                                    }
                                    else
                                    {
                                        rowTrx["ALWAMT"] = 0;
                                    }
                                }
                                else
                                {
                                    // When no code is found, a row is still added with a blank
                                    // code and zero amount, and nothing goes into dtAllowance.
                                    rowTrx = dtTrxTemp.NewRow();
                                    rowTrx["ID"] = counts;
                                    rowTrx["EMP_NO"] = foundRows[i][1].ToString().Trim();
                                    rowTrx["EMP_NAME"] = foundRows[i][2].ToString().Trim();                         
                                    rowTrx["ALWCODE"] = "";
                                    rowTrx["ALWAMT"] = 0;
                                }

                                dtTrxTemp.Rows.Add(rowTrx);
                            }
                            else
                            {
                                // Writes into the first row of this employee that has an empty
                                // ID_N, which is the continuation row made above.
                                foreach (DataRow row3 in dtTrxTemp.Rows)
                                {
                                    if (row3["EMP_NO"].ToString() == foundRows[i][1].ToString().Trim())
                                    {
                                        if (string.IsNullOrEmpty(row3["ID_N"].ToString()))
                                        {
                                            // When the lookup found nothing, a new unattached
                                            // AlwCode row is used so the ALLOW_CODE reads below
                                            // still have a row to read; ALWCODE is then set blank.
                                            DataRow row1 = DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["AlwCode"].Rows[0] : DbConn.dbDataSet.Tables["AlwCode"].NewRow();

                                            if (DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0)
                                            {
                                                row3.SetField<string>("ALWCODE", row1["ALLOW_CODE"].ToString().Trim());
                                            }
                                            else
                                                row3.SetField<string>("ALWCODE", "");

                                            // A blank amount becomes 0 on the row.
                                            if (!string.IsNullOrEmpty(row[j][12].ToString().Trim()))
                                            {
                                                row3.SetField<double>("ALWAMT", Convert.ToDouble(row[j][12]));
                                            }
                                            else
                                            {
                                                row3.SetField<double>("ALWAMT", 0);
                                            }

                                            // Adds the amount to dtAllowance the same way as for
                                            // appended rows, under type EARNING.
                                            if (dtAllowance.Rows.Count > 0)
                                            {
                                                DataRow[] rowALLOW = dtAllowance.Select("ALLWCODE = '" + row1["ALLOW_CODE"].ToString().Trim() + "' AND ALLWTYPE = 'EARNING'");
                                                if (rowALLOW.Length != 0)
                                                {
                                                    double alwSum = Convert.ToDouble(rowALLOW[0]["ALLWAMT"].ToString().Trim()) + Convert.ToDouble(row[j][12]);

                                                    foreach (DataRow row2 in dtAllowance.Rows)
                                                    {
                                                        if (row2["ALLWCODE"].ToString().Trim() == row1["ALLOW_CODE"].ToString().Trim())
                                                        {
                                                            row2["ALLWAMT"] = alwSum;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    DataRow rowAll = dtAllowance.NewRow();

                                                    rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                                    rowAll["ALLWAMT"] = Convert.ToDouble(row[j][12]);
                                                    rowAll["ALLWTYPE"] = "EARNING";
                                                    dtAllowance.Rows.Add(rowAll);
                                                }

                                            }
                                            else
                                            {
                                                DataRow rowAll = dtAllowance.NewRow();

                                                rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                                rowAll["ALLWAMT"] = Convert.ToDouble(row[j][12]);
                                                rowAll["ALLWTYPE"] = "EARNING";
                                                dtAllowance.Rows.Add(rowAll);
                                            }

                                            // Stops after one row, so each line fills at most one
                                            // continuation row.
                                            break;
                                        }
                                    }
                                }
                            }

                            // AlwCode is dropped after every line so the next OpenTable starts
                            // with no table of that name.
                            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["AlwCode"]);
                        }

                        // Recounted because allowance lines may have added rows; the deduction
                        // lines use this larger count.
                        rowFND = dtTrxTemp.Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "'");

                        // Same filter as DEDUCTAMT above; each matching line gets its own code and
                        // amount.
                        row = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + foundRows[i][1].ToString().Trim() + "' AND NOT DEDUCTION = '' AND DEDUCTION IS NOT NULL AND NOT DEDUCTION LIKE 'Absent%' AND NOT DEDUCTION LIKE 'NPL%' AND DEDUCTION NOT IN ('MONTHLY INCOME TAX DEDUCTION','Employee EPF','Employee SOCSO','Employee EIS','EPFVOL EMP')");

                        if (row.Length != 0)
                        {
                            for (int j = 0; j < row.Length; j++)
                            {
                                loopDed++;

                                // Looks up the code for the deduction description in column 13,
                                // with the same year rule as for allowances.
                                SelectCmd = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') AS [ALLOW_CODE], [DESC] FROM ALLOWNCE WHERE [YEAR] = " + parms[DbConn.ParamSyntax + "PERIODFROM"].ToString().Substring(0, 4) + " AND [DESC] = '" + row[j][13].ToString().Trim().Replace("'", "''") + "'";

                                OK = DbConn.OpenTable(SelectCmd, false, "AlwCode");

                                if (!OK)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                }

                                // Deductions first fill continuation rows, then append new ones.
                                // Example: a block with a first row, a continuation row and two
                                // appended allowance rows gives rowFND a length of 4. loopDed 1 to
                                // 3 then fill the three continuation rows, and loopDed 4 adds a
                                // new row.
                                if (loopDed > rowFND.Length - 1)
                                {
                                    // When a code is found, a new row gets DEDUCTCODE and
                                    // DEDUCTAMT, and the amount is added to dtAllowance under type
                                    // DEDUCT.
                                    if (DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0)
                                    {
                                        DataRow row1 = DbConn.dbDataSet.Tables["AlwCode"].Rows[0];
                                        rowTrx = dtTrxTemp.NewRow();
                                        rowTrx["ID"] = counts;
                                        rowTrx["EMP_NO"] = foundRows[i][1].ToString().Trim();
                                        rowTrx["EMP_NAME"] = foundRows[i][2].ToString().Trim();
                                        if (DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0)
                                        {
                                            rowTrx["DEDUCTCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                        }
                                        else
                                            rowTrx["DEDUCTCODE"] = "";

                                        if (!string.IsNullOrEmpty(row[j][14].ToString().Trim()))
                                        {
                                            rowTrx["DEDUCTAMT"] = Convert.ToDouble(row[j][14]);
                                            if (dtAllowance.Rows.Count > 0)
                                            {
                                                DataRow[] rowALLOW = dtAllowance.Select("ALLWCODE = '" + row1["ALLOW_CODE"].ToString().Trim() + "' AND ALLWTYPE = 'DEDUCT'");
                                                if (rowALLOW.Length != 0)
                                                {
                                                    double alwSum = Convert.ToDouble(rowALLOW[0]["ALLWAMT"].ToString().Trim()) + Convert.ToDouble(row[j][14]);

                                                    foreach (DataRow row2 in dtAllowance.Rows)
                                                    {
                                                        if (row2["ALLWCODE"].ToString().Trim() == row1["ALLOW_CODE"].ToString().Trim())
                                                        {
                                                            row2["ALLWAMT"] = alwSum;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    DataRow rowAll = dtAllowance.NewRow();

                                                    rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                                    rowAll["ALLWAMT"] = Convert.ToDouble(row[j][14]);
                                                    rowAll["ALLWTYPE"] = "DEDUCT";
                                                    dtAllowance.Rows.Add(rowAll);
                                                }

                                            }
                                            else
                                            {
                                                DataRow rowAll = dtAllowance.NewRow();

                                                rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                                rowAll["ALLWAMT"] = Convert.ToDouble(row[j][14]);
                                                rowAll["ALLWTYPE"] = "DEDUCT";
                                                dtAllowance.Rows.Add(rowAll);
                                            }
                                        }
                                        else
                                        {
                                            // A blank amount is shown as 0 and not totalled.
                                            rowTrx["DEDUCTAMT"] = 0;
                                        }
                                    }
                                    else
                                    {
                                        // When no code is found, a row with a blank code and zero
                                        // deduction amount is still added.
                                        rowTrx = dtTrxTemp.NewRow();
                                        rowTrx["ID"] = counts;
                                        rowTrx["EMP_NO"] = foundRows[i][1].ToString().Trim();
                                        rowTrx["EMP_NAME"] = foundRows[i][2].ToString().Trim();
                                        rowTrx["ALWCODE"] = "";
                                        rowTrx["DEDUCTAMT"] = 0;
                                    }

                                    dtTrxTemp.Rows.Add(rowTrx);
                                }
                                else
                                {
                                    foreach (DataRow row3 in dtTrxTemp.Rows)
                                    {
                                        if (row3["EMP_NO"].ToString() == foundRows[i][1].ToString().Trim())
                                        {
                                            // Only continuation rows are candidates; the first row
                                            // is skipped because its ID_N is set.
                                            if (string.IsNullOrEmpty(row3["ID_N"].ToString()))
                                            {
                                                // Picks the first continuation row of this employee
                                                // whose DEDUCTCODE is still empty, so deductions sit
                                                // beside earlier allowance codes in row order.
                                                if (string.IsNullOrEmpty(row3["DEDUCTCODE"].ToString()))
                                                {
                                                    // When the lookup found nothing, a new unattached
                                                    // AlwCode row is read instead, and DEDUCTCODE is set
                                                    // blank.
                                                    DataRow row1 = DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["AlwCode"].Rows[0] : DbConn.dbDataSet.Tables["AlwCode"].NewRow();

                                                    if (DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0)
                                                    {
                                                        row3.SetField<string>("DEDUCTCODE", row1["ALLOW_CODE"].ToString().Trim());
                                                    }
                                                    else
                                                        row3.SetField<string>("DEDUCTCODE", "");

                                                    if (!string.IsNullOrEmpty(row[j][14].ToString().Trim()))
                                                    {
                                                        row3.SetField<double>("DEDUCTAMT", Convert.ToDouble(row[j][14]));
                                                    }
                                                    else
                                                    {
                                                        row3.SetField<double>("DEDUCTAMT", 0);
                                                    }

                                                    // Totals the amount in dtAllowance under type
                                                    // DEDUCT.
                                                    if (dtAllowance.Rows.Count > 0)
                                                    {
                                                        DataRow[] rowALLOW = dtAllowance.Select("ALLWCODE = '" + row1["ALLOW_CODE"].ToString().Trim() + "' AND ALLWTYPE = 'DEDUCT'");
                                                        if (rowALLOW.Length != 0)
                                                        {
                                                            double alwSum = Convert.ToDouble(rowALLOW[0]["ALLWAMT"].ToString().Trim()) + Convert.ToDouble(row[j][14]);

                                                            foreach (DataRow row2 in dtAllowance.Rows)
                                                            {
                                                                if (row2["ALLWCODE"].ToString().Trim() == row1["ALLOW_CODE"].ToString().Trim())
                                                                {
                                                                    row2["ALLWAMT"] = alwSum;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            DataRow rowAll = dtAllowance.NewRow();

                                                            rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                                            rowAll["ALLWAMT"] = Convert.ToDouble(row[j][14]);
                                                            rowAll["ALLWTYPE"] = "DEDUCT";
                                                            dtAllowance.Rows.Add(rowAll);
                                                        }

                                                    }
                                                    else
                                                    {
                                                        DataRow rowAll = dtAllowance.NewRow();

                                                        rowAll["ALLWCODE"] = row1["ALLOW_CODE"].ToString().Trim();
                                                        rowAll["ALLWAMT"] = Convert.ToDouble(row[j][14]);
                                                        rowAll["ALLWTYPE"] = "DEDUCT";
                                                        dtAllowance.Rows.Add(rowAll);
                                                    }
                                                    // Stops after one row, so each deduction line fills
                                                    // at most one continuation row.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Drops AlwCode after each deduction line, for the same reason as
                                // in the allowance loop.
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["AlwCode"]);
                            }
                        }

                        // Empty closing row with only ID, EMP_NO and name, which separates this
                        // block from the next.
                        rowTrx = dtTrxTemp.NewRow();
                        rowTrx["ID"] = counts;
                        rowTrx["EMP_NO"] = foundRows[i][1].ToString().Trim();
                        rowTrx["EMP_NAME"] = foundRows[i][2].ToString().Trim();
                        dtTrxTemp.Rows.Add(rowTrx);

                    }
                }

                // Written only when at least one block was made. Each GT_ column takes the
                // matching running total, formatted with two decimals.
                if (dtTrxTemp.Rows.Count > 0)
                {
                    rowTrx = dtGrandTotal.NewRow();
                    rowTrx["ID"] = 1;
                    rowTrx["GT_TITLE"] = "Grand Total:";
                    conv2 = Convert.ToDecimal(conv21.ToString().Trim());
                    rowTrx["GT_BASIC_SALARY"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv22.ToString().Trim());
                    rowTrx["GT_NPL"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv23.ToString().Trim());
                    rowTrx["GT_OT"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv24.ToString().Trim());
                    rowTrx["GT_REST"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv25.ToString().Trim());
                    rowTrx["GT_SHIFT"] = conv2.ToString("0.00");
                    // GT_ALWCODE carries the bonus total and GT_DEDUCTCODE the income tax total,
                    // matching the first-row columns those amounts came from.
                    conv2 = Convert.ToDecimal(conv10.ToString().Trim());
                    rowTrx["GT_ALWCODE"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv11.ToString().Trim());
                    rowTrx["GT_ALWAMT"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv12.ToString().Trim());
                    rowTrx["GT_GROSS_SALARY"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv15.ToString().Trim());
                    rowTrx["GT_EeEPF"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv20.ToString().Trim());
                    rowTrx["GT_EeVol"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv16.ToString().Trim());
                    rowTrx["GT_EeSOCSO"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv26.ToString().Trim());
                    rowTrx["GT_EeEIS"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv17.ToString().Trim());
                    rowTrx["GT_DEDUCTCODE"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv18.ToString().Trim());
                    rowTrx["GT_DEDUCTAMT"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv19.ToString().Trim());
                    rowTrx["GT_NETPAY"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv13.ToString().Trim());
                    rowTrx["GT_ErEPF"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv29.ToString().Trim());
                    rowTrx["GT_ErVol"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv14.ToString().Trim());
                    rowTrx["GT_ErSOCSO"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv27.ToString().Trim());
                    rowTrx["GT_ErEIS"] = conv2.ToString("0.00");
                    conv2 = Convert.ToDecimal(conv28.ToString().Trim());
                    rowTrx["GT_HRD"] = conv2.ToString("0.00");
                    // Total EPF = |employee EPF + employee voluntary| + |employer EPF + employer
                    // voluntary|, so each side counts by size whatever sign it is stored with.
                    // Example: 110.00 + 10.00 and 130.00 + 10.00 give 120.00 + 140.00 = 260.00;
                    // with the employee side stored as -120.00 the result is still 260.00.
                    conv2 = Math.Abs(Convert.ToDecimal(conv15.ToString().Trim()) + Convert.ToDecimal(conv20.ToString().Trim()))
                          + Math.Abs(Convert.ToDecimal(conv13.ToString().Trim()) + Convert.ToDecimal(conv29.ToString().Trim()));
                    rowTrx["GT_TotalEPF"] = conv2.ToString("0.00");
                    // Total SOCSO and total EIS add the absolute employee and employer totals,
                    // e.g. |-25.00| + 35.00 = 60.00.
                    conv2 = Math.Abs(Convert.ToDecimal(conv16.ToString().Trim()))
                          + Math.Abs(Convert.ToDecimal(conv14.ToString().Trim()));
                    rowTrx["GT_TotalSOCSO"] = conv2.ToString("0.00");
                    conv2 = Math.Abs(Convert.ToDecimal(conv26.ToString().Trim()))
                          + Math.Abs(Convert.ToDecimal(conv27.ToString().Trim()));
                    rowTrx["GT_TotalEIS"] = conv2.ToString("0.00");
                    dtGrandTotal.Rows.Add(rowTrx);
                }
            }

            //codes for merge allowance	
            dtAllowance.DefaultView.Sort = "ALLWCODE ASC";
            // ToTable copies the rows in the sort order set on DefaultView, so the summary lists
            // codes in ascending ALLWCODE order.
            dtAllowance = dtAllowance.DefaultView.ToTable();
            // The line being built; it is flushed after every seventh entry.
            string sRow = "";
            for (int i = 0; i < dtAllowance.Rows.Count; i++)
            {
                string tmpCode = dtAllowance.Rows[i]["ALLWCODE"].ToString().Trim();
                double tmpAmt = Convert.ToDouble(dtAllowance.Rows[i]["ALLWAMT"].ToString().Trim());

                // Deductions are shown negative: a DEDUCT amount of 25.50 prints as -25.50.
                if (dtAllowance.Rows[i]["ALLWTYPE"].ToString().Trim() == "DEDUCT")
                {
                    tmpAmt = tmpAmt * -1;
                }

                // Entries 7, 14, 21 and so on close a line. With 9 entries, entries 1 to 7 form
                // the first line and entries 8 and 9 the second, which is written after the loop.
                if ((i + 1) % 7 == 0)
                {
                    // Each entry is the code padded with dots to 10 characters, then a space, then
                    // the N2 amount padded to 15. Code TRANS with 150 gives TRANS..... 150.00
                    // followed by spaces. Longer codes are not cut, and N2 follows the current
                    // culture.
                    sRow = sRow + tmpCode.PadRight(10, '.')
                       + " " + string.Format("{0:N2}", tmpAmt).PadRight(15, ' ');
                    DataRow row1 = dtAlwSum.NewRow();
                    row1["ALLWSUM"] = sRow;
                    dtAlwSum.Rows.Add(row1);
                    sRow = "";
                }
                else
                {
                    sRow = sRow + tmpCode.PadRight(10, '.')
                       + " " + string.Format("{0:N2}", tmpAmt).PadRight(15, ' ');
                }
            }
            // Always writes the leftover line, so the table ends with an empty line when the entry
            // count is a multiple of seven, zero included.
            DataRow row5 = dtAlwSum.NewRow();
            row5["ALLWSUM"] = sRow;
            dtAlwSum.Rows.Add(row5);

            // The report reads the built tables by these names. The ALLOWANCE table is the sorted
            // copy made above, not the table filled inside the loop.
            dtTrxTemp.TableName = "TRXTABLENEW";
            DbConn.dbDataSet.Tables.Add(dtTrxTemp);
            dtGrandTotal.TableName = "GTTABLE";
            DbConn.dbDataSet.Tables.Add(dtGrandTotal);
            dtAllowance.TableName = "ALLOWANCE";
            DbConn.dbDataSet.Tables.Add(dtAllowance);
            dtAlwSum.TableName = "ALLOWANESUM";
            DbConn.dbDataSet.Tables.Add(dtAlwSum);

            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Reads every RD_DESC from PPARA_RD and joins the values into the inside of a quoted IN
        /// list. Example: REST A and REST B give REST A','REST B; one row gives its value alone,
        /// and no rows give an empty string.
        /// </summary>
        private string GetAllRestCode(ref DbConnect DbConn)
        {
            string code = string.Empty;
            string SelectCmd = string.Empty;

            SelectCmd = "SELECT RD_DESC FROM PPARA_RD";

            // Loads into the shared dataset as RestCodeTable; on failure ErrMsg is set.
            bool OK = DbConn.OpenTable(SelectCmd, false, "RestCodeTable");

            if (!OK)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            if (DbConn.dbDataSet.Tables["RestCodeTable"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["RestCodeTable"].Rows.Count; i++)
                {
                    DataRow row = DbConn.dbDataSet.Tables["RestCodeTable"].Rows[i];

                    // The separator goes after every value except the last.
                    if (i != DbConn.dbDataSet.Tables["RestCodeTable"].Rows.Count - 1)
                    {
                        code += row["RD_DESC"].ToString().Trim() + "','";
                    }
                    else
                    {
                        code += row["RD_DESC"].ToString().Trim();
                    }
                }
            }

            // Removed so the name is free for the next call and the returned dataset does not
            // carry it.
            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["RestCodeTable"]);

            return code;
        }

        /// <summary>
        /// Same pattern for SHIFT_DESC in PPARA_SF; the result feeds the SHIFT filter.
        /// </summary>
        private string GetAllShiftCode(ref DbConnect DbConn)
        {
            string code = string.Empty;
            string SelectCmd = string.Empty;

            SelectCmd = "SELECT SHIFT_DESC FROM PPARA_SF";

            bool OK = DbConn.OpenTable(SelectCmd, false, "ShiftCodeTable");

            if (!OK)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            if (DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows.Count; i++)
                {
                    DataRow row = DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows[i];

                    if (i != DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows.Count - 1)
                    {
                        code += row["SHIFT_DESC"].ToString().Trim() + "','";
                    }
                    else
                    {
                        code += row["SHIFT_DESC"].ToString().Trim();
                    }
                }
            }

            // Removed for the same reason as RestCodeTable.
            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["ShiftCodeTable"]);

            return code;
        }

        /// <summary>
        /// Same pattern for OT_DESC in PPARA_OT. The result is used in the OT filter and in the NOT
        /// IN filters that keep OT out of the allowance lines.
        /// </summary>
        private string GetAllOTCode(ref DbConnect DbConn)
        {
            string code = string.Empty;
            string SelectCmd = string.Empty;

            SelectCmd = "SELECT OT_DESC FROM PPARA_OT";

            bool OK = DbConn.OpenTable(SelectCmd, false, "OTCodeTable");

            if (!OK)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            if (DbConn.dbDataSet.Tables["OTCodeTable"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["OTCodeTable"].Rows.Count; i++)
                {
                    DataRow row = DbConn.dbDataSet.Tables["OTCodeTable"].Rows[i];

                    if (i != DbConn.dbDataSet.Tables["OTCodeTable"].Rows.Count - 1)
                    {
                        code += row["OT_DESC"].ToString().Trim() + "','";
                    }
                    else
                    {
                        code += row["OT_DESC"].ToString().Trim();
                    }
                }
            }

            // Removed for the same reason as RestCodeTable.
            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["OTCodeTable"]);

            return code;
        }

        /// <summary>
        /// Splits text on single spaces and packs the words into lines keyed 0, 1, 2 in order. It
        /// always returns at least key 0, and an empty string gives key 0 holding an empty string.
        /// </summary>
        protected Dictionary<int, string> stringWrap(string passingString, int maxLength)
        {
            string[] passingStrings = passingString.Split(' ');

            Dictionary<int, string> List = new Dictionary<int, string>();

            string word = string.Empty;
            int cnt = 0;

            // Text with more than one word is packed greedily; a single word (no space) is instead
            // cut once at maxLength.
            if (passingStrings.Length > 1)
            {
                foreach (string str in passingStrings)
                {
                    if (word.Length + str.Length < maxLength)
                    {
                        word += String.IsNullOrEmpty(word) ? str : " " + str;
                    }
                    else
                    {
                        if (word == string.Empty)
                        {
                            word = str;
                        }

                        // Closes the current line and starts the next one with the word that did
                        // not fit.
                        List.Add(cnt, word);

                        word = str;
                        cnt += 1;
                    }
                }

                // The line still open when the loop ends is added here, so the last words always
                // get a key.
                List.Add(cnt, word);
            }
            else
            {
                // A single word longer than maxLength is cut into two pieces: with maxLength 35, a
                // 40-character word gives 35 characters at key 0 and 5 at key 1. The second piece
                // is not cut again.
                if (passingString.Length > maxLength)
                {
                    List.Add(0, passingString.Substring(0, maxLength));
                    List.Add(1, passingString.Substring(maxLength));
                }
                else
                {
                    List.Add(0, passingString);
                }
            }

            return List;
        }

    }
}
