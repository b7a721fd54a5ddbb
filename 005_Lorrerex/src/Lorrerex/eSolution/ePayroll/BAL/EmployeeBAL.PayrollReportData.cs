/*
 * Builds the tables of a pay report into the passed DataSet from rows returned by EmployeeDAL and
 * YTDEmployeeDAL. The period's transaction rows are read three times. The first pass turns them
 * into earning lines, which are then sorted. The second pass places deductions, net pay and the
 * employee CPF share beside those sorted lines, and a third walk sums them per group. Further
 * queries feed the YTD allowance and deduction tables, a one-row company total, a cash-type
 * summary and a head and department count. The count step and the final pruning of EMPTABLE read
 * ds.Tables["TRXTABLE"], so the transaction table must be added first, and ds must already hold
 * EMPTABLE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using System.Collections;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Adds tables to ds in this order: the sorted transaction table, SUMTABLE, ADTABLE,
        /// COMTOTAL, ADTOTAL, CASHTYPE (plus CASHTYPE1 in one case) and EMPCOUNT (plus EMPCOUNT1).
        /// It then deletes EMPTABLE rows that have no transaction line. company is passed only to
        /// the YTD query and deplst only to the bank procedure. GroupBy1, GroupBy2, ReportName and
        /// PrintZeroPayEmployee on reportUtil decide which columns exist and which lines are made.
        /// </summary>
        public void FillTrxBankTrxBankTrxGB1EmpCount(ref DataSet ds, Company company, Period period, Cycle cycle,
            ReportUtility reportUtil, List<Department> deplst, List<Employee> emplst, List<Period> periodlst, Query query, DbConnect dbconn)
        {
            // Reused for two separate distinct-value checks: first the employee numbers already
            // counted in a payment category, then the department codes for DepCount. Both checks
            // use Contains, which is a linear search on each lookup.
            ArrayList arrList;

            EmployeeDAL employeeDAL = new EmployeeDAL();
            // Source transaction rows. Columns read below are EMPCODE, DESC, PAYCODE, TRANSTYPE,
            // HOUR, AMT_EE, AMT_ER and PAYCODE_SORT, plus GB1 and GB2 when grouping is set. This
            // one table drives the earnings pass, the deductions pass and SUMTABLE.
            DataTable dtEmployeeTrxTable = employeeDAL.OpenTrxTableByFilter(period, cycle, reportUtil, emplst, periodlst, query, dbconn);

            // Reused to hold each query result in turn: YTD allowances, YTD allowance totals, bank
            // rows and the employee list.
            DataTable dtempl = new DataTable();
            // Receives the company-wide YTD rows that are summed into COMTOTAL.
            DataTable dtTrx3;

            // dtTrx is a working variable that is reassigned for each output table; here it
            // collects earning lines before sorting. DEDUCTION, AMOUNT2 and NETPAY stay empty in
            // the earnings pass and are filled by the deductions pass on the sorted copy.
            DataTable dtTrx = new DataTable("TRXTABLE");
            dtTrx.Rows.Clear();
            dtTrx.Columns.Add("EMPCODE", typeof(string));
            dtTrx.Columns.Add("PERIOD", typeof(string));
            dtTrx.Columns.Add("DAY", typeof(string));
            dtTrx.Columns.Add("HOURS", typeof(string));
            dtTrx.Columns.Add("EARNING", typeof(string));
            dtTrx.Columns.Add("AMOUNT1", typeof(double));
            dtTrx.Columns.Add("DEDUCTION", typeof(string));
            dtTrx.Columns.Add("AMOUNT2", typeof(double));
            dtTrx.Columns.Add("NETPAY", typeof(double));
            dtTrx.Columns.Add("DEPARTMENT", typeof(string));
            dtTrx.Columns.Add("COSTCENTER", typeof(string));
            dtTrx.Columns.Add("CATEGORY", typeof(string));
            dtTrx.Columns.Add("COMPANY", typeof(string));

            // Grouping columns exist only for the group settings in use. The Select filters and
            // row writes below depend on these columns being present.
            if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                dtTrx.Columns.Add("GB1", typeof(string));

            if (!string.IsNullOrEmpty(reportUtil.GroupBy1) && !string.IsNullOrEmpty(reportUtil.GroupBy2))
                dtTrx.Columns.Add("GB2", typeof(string));

            // Holds the line-kind code taken from the local constants below (basic, allow, gross
            // and so on). It is written on every earning line.
            dtTrx.Columns.Add("ID", typeof(int));

            DataTable dtfTrx = new DataTable();
            // The clone is taken before the four helper columns are added, so it lacks them. It
            // keeps the name TRXTABLE and is what goes into ds when there are no source rows;
            // otherwise it is replaced by the result of Sorting.
            dtfTrx = dtTrx.Clone();
            dtfTrx.Rows.Clear();

            // dr1 is the row being built or updated in each section. In SUMTABLE it also carries
            // the running row from one source row to the next.
            DataRow dr1 = null;

            //to sort table by earning wise
            dtTrx.Columns.Add("PAYCODE_SORT");
            // No type is given for these helper columns, so they are string columns. The float
            // amounts written to AMT_EE and AMT_ER are therefore stored as text.
            dtTrx.Columns.Add("TRANSTYPE");
            dtTrx.Columns.Add("AMT_EE");
            dtTrx.Columns.Add("AMT_ER");

            //create trxTable
            if (dtEmployeeTrxTable.Rows.Count > 0)
            {
                // Codes for the ID column, one per kind of line. Generic positive pay codes get
                // allow, and codes starting with OT or NPL get otamt or nplday. The YTD lines
                // added after this pass use the three ytd_ codes.
                int basic = 0;
                int allow = 1;
                int gross = 2;
                int cpfWage = 3;
                int cpf = 4;
                int sdf = 5;
                int ytd_cpf_ow = 6;
                int ytd_cpf_aw = 7;
                int ytd_cpf_aw_paid = 8;
                int otamt = 9;
                int nplday = 10;
                int mso = 11;
                int fwl = 12;

                int pid;
                DataRow dr;
                string empcode;
                string desc;
                string transtype;
                string hours;
                float amt_ee;
                float amt_er;
                string earning;
                string groupby1;
                string groupby2;
                string paycode_sort;

                // First pass: turns each source row into at most one earning line. Deductions are
                // handled in a second pass after sorting.
                for (pid = 0; pid < dtEmployeeTrxTable.Rows.Count; pid++)
                {
                    dr = dtEmployeeTrxTable.Rows[pid];
                    empcode = dr["EMPCODE"].ToString().Trim();
                    // Uses DESC when it is non-blank, else PAYCODE, and every name test below is
                    // on that value. A row with a blank DESC and PAYCODE BASIC is handled as
                    // BASIC. A row whose DESC holds some other label matches no special name,
                    // whatever its pay code.
                    desc = (dr["DESC"].ToString().Trim() == "") ? dr["PAYCODE"].ToString().Trim() : dr["DESC"].ToString().Trim();
                    transtype = dr["TRANSTYPE"].ToString().Trim();
                    // Stored on the earning line as the trimmed HOUR text, blank when the source
                    // is blank or null.
                    hours = ((dr["HOUR"].ToString().Trim()) == "") ? "" : dr["HOUR"].ToString().Trim();
                    // Blank text, which includes a DBNull value, counts as 0. Otherwise
                    // float.Parse reads the text with the current culture and throws on text that
                    // is not a number.
                    amt_ee = (dr["AMT_EE"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_EE"].ToString().Trim());
                    amt_er = (dr["AMT_ER"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_ER"].ToString().Trim());
                    // When GroupBy1 or GroupBy2 is the empty string, the matching group column is
                    // not read and the value stays blank.
                    groupby1 = (reportUtil.GroupBy1 == "") ? "" : dr["GB1"].ToString().Trim();
                    groupby2 = (reportUtil.GroupBy2 == "") ? "" : dr["GB2"].ToString().Trim();
                    earning = string.Empty;
                    int tempid = 0;

                    // Copied onto each earning line made from this row so that Sorting can order
                    // lines by pay code. The YTD lines added below get fixed values instead.
                    paycode_sort = dr["PAYCODE_SORT"].ToString().Trim();

                    //determine payroll category
                    if (!(
                        (desc == "VOLCPF") ||
                        (desc == "HOURLY_RATE") ||
                        (desc == "NPL_AMT") ||
                        (desc == "ABSENT_AMT") ||
                        (desc == "BASICNVC") ||
                        (desc == "TOTAL_ALLOWANCE") ||
                        (desc == "TOTAL_DEDUCTION") ||
                        (desc == "TOTAL_CPF") ||
                        (desc == "LATENESS_AMT") ||
                        (desc == "ANLV_YTD") ||
                        (desc == "TOTAL_NPL") ||
                        (desc == "DAILY_RATE") ||
                        (desc == "OTAMT") ||
                        (desc == "BANKAMT") ||
                        (desc == "CASHAMT") ||
                        (desc == "CHEQAMT") ||
                        (desc == "SHIFTAMT") ||
                        (desc == "SICKLV_YTD")
                        ) && !(desc == "ANLV_YTD"))
                    {
                        // Rows whose name is in the list above produce no line in this pass. Of
                        // the rest, the six names tested here stay out of the generic path and get
                        // their own blocks below. Any other name with a zero employee amount makes
                        // no line: OT1 with amt_ee 0 is dropped, while MEAL_ALLOW with 25 goes on.
                        if ((desc != "BASIC") && (desc != "SDF") && (desc != "CPFEMP") && (desc != "NETT_WAGE") && (desc != "FWL") && (desc != "MSO") && amt_ee != 0)
                        {
                            // Only a positive employee amount becomes an earning line here. A
                            // negative amount is picked up as a deduction in the second pass. The
                            // one exception is the Payroll report, which still lists a negative
                            // GROSS_WAGE or CPF_WAGE as an earning.
                            if (amt_ee > 0)
                            {
                                //Start determining earning description

                                if (desc == "GROSS_WAGE")
                                {
                                    earning = "Gross Salary";
                                    tempid = gross;
                                }
                                else if (desc == "CPF_WAGE")
                                {
                                    earning = "CPF Wage";
                                    tempid = cpfWage;
                                }
                                else if (desc.Length > 2 && desc.Substring(0, 2) == "OT")
                                {
                                    earning = desc;
                                    tempid = otamt;
                                }
                                else if (desc.Length > 3 && desc.Substring(0, 3) == "NPL")
                                {
                                    earning = desc;
                                    tempid = nplday;
                                }
                                else
                                {
                                    // Any name not matched above is shown as an allowance, with
                                    // underscores turned into spaces. The prefix tests need a name
                                    // longer than the prefix. OT1.5 keeps its name with ID otamt
                                    // and NPL_DAY keeps its name with ID nplday. A name of exactly
                                    // OT or NPL falls here and is listed as an allowance.
                                    earning = desc.Replace("_", " ");
                                    tempid = allow;
                                }
                                //End determining earning description
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_ee;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;
                                dtTrx.Rows.Add(dr1);
                            }
                            else if (reportUtil.ReportName == "Payroll")
                            {
                                // On the Payroll report only these two wage totals are listed when
                                // negative. For any other negative name, earning stays empty and
                                // the test below adds nothing.
                                if (desc == "GROSS_WAGE")
                                {
                                    earning = "Gross Salary";
                                    tempid = gross;
                                }

                                if (desc == "CPF_WAGE")
                                {
                                    earning = "CPF Wage";
                                    tempid = cpfWage;
                                }

                                // Negative GROSS_WAGE and CPF_WAGE lines keep their negative
                                // AMOUNT1. They are also kept out of the deductions pass only if
                                // they are positive, so the same negative row later becomes a
                                // deduction as well.
                                if (amt_ee != 0 && (desc == "GROSS_WAGE" || desc == "CPF_WAGE"))
                                {
                                    dr1 = dtTrx.NewRow();
                                    dr1["EMPCODE"] = empcode;
                                    dr1["HOURS"] = hours;
                                    dr1["EARNING"] = earning;
                                    dr1["AMOUNT1"] = amt_ee;

                                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                        dr1["GB1"] = groupby1;

                                    if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                        dr1["GB2"] = groupby2;

                                    dr1["ID"] = tempid;
                                    dr1["PAYCODE_SORT"] = paycode_sort;
                                    dr1["TRANSTYPE"] = transtype;
                                    dr1["AMT_EE"] = amt_ee;
                                    dr1["AMT_ER"] = amt_er;
                                    dtTrx.Rows.Add(dr1);
                                }
                            }
                        }
                        // BASIC is handled on its own, apart from the generic path. Only one of the
                        // two blocks below runs for a row.
                        if (desc == "BASIC")
                        {
                            // With Payroll and PrintZeroPayEmployee off, a Basic Salary line is
                            // added even at amount 0, and the next block then adds nothing for
                            // the same row.
                            if (reportUtil.ReportName == "Payroll" && !reportUtil.PrintZeroPayEmployee)
                            {
                                earning = "Basic Salary";
                                tempid = basic;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_ee;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;

                                dtTrx.Rows.Add(dr1);
                            }

                            // On other reports, a non-zero basic gives a Basic Salary line.
                            else if (amt_ee != 0)
                            {
                                // Unlike the generic path, a negative BASIC amount still gives an
                                // earning line here. BASIC is excluded from the deductions pass,
                                // so it never appears as a deduction.
                                earning = "Basic Salary";
                                tempid = basic;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_ee;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;

                                dtTrx.Rows.Add(dr1);
                            }
                        }

                        if (desc == "SDF")
                        {
                            // SDF follows the same Payroll and zero-pay rule as BASIC. The line's
                            // AMOUNT1 is the AMT_ER value, and the fallback branch tests AMT_ER
                            // rather than AMT_EE. Example: AMT_EE 0 and AMT_ER 4.5 on a
                            // non-Payroll report gives an SDF line of 4.5.
                            if (reportUtil.ReportName == "Payroll" && !reportUtil.PrintZeroPayEmployee)
                            {
                                earning = desc;
                                tempid = sdf;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;

                                //to catch value from amt_er..doesnt know why cant get from amt_ee??
                                dr1["AMOUNT1"] = amt_er;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;

                                dtTrx.Rows.Add(dr1);
                            }

                            else if (amt_er != 0)
                            {
                                earning = desc;
                                tempid = sdf;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_er;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;

                                dtTrx.Rows.Add(dr1);
                            }
                        }

                        if (desc == "MSO")
                        {
                            // MSO and FWL lines need a non-zero AMT_EE of either sign and have no
                            // Payroll or zero-pay case. A zero amount never shows for them, even
                            // on the Payroll report.
                            if (amt_ee != 0)
                            {
                                earning = desc;
                                tempid = mso;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_ee;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;

                                dtTrx.Rows.Add(dr1);
                            }
                        }

                        if (desc == "FWL")
                        {
                            if (amt_ee != 0)
                            {
                                earning = desc;
                                tempid = fwl;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_ee;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;

                                dtTrx.Rows.Add(dr1);
                            }
                        }

                        // The earning side shows the employer share from AMT_ER under Employer
                        // CPF. The employee share in AMT_EE of the same row becomes the Employee
                        // CPF deduction in the second pass.
                        if (desc == "CPFEMP")
                        {
                            if (reportUtil.ReportName == "Payroll" && !reportUtil.PrintZeroPayEmployee)
                            {
                                earning = "Employer CPF";
                                tempid = cpf;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_er;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;
                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;
                                dtTrx.Rows.Add(dr1);
                            }

                            // As with BASIC, this block runs only when the Payroll/zero-pay
                            // block did not add a line for the same row.
                            else if (amt_er != 0)
                            {
                                earning = "Employer CPF";
                                tempid = cpf;
                                dr1 = dtTrx.NewRow();
                                dr1["EMPCODE"] = empcode;
                                dr1["HOURS"] = hours;
                                dr1["EARNING"] = earning;
                                dr1["AMOUNT1"] = amt_er;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr1["GB1"] = groupby1;

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                    dr1["GB2"] = groupby2;

                                dr1["ID"] = tempid;

                                dr1["PAYCODE_SORT"] = paycode_sort;
                                dr1["TRANSTYPE"] = transtype;
                                dr1["AMT_EE"] = amt_ee;
                                dr1["AMT_ER"] = amt_er;

                                dtTrx.Rows.Add(dr1);
                            }
                        }
                    }
                }

                //CPF YTD
                //create tmp table to hold YTD CPF, EARNING,YTD AW, ACTUAL AW PAID amt_ee
                YTDEmployeeDAL ytdempDAL = new YTDEmployeeDAL();

                // YTD figures per employee, keyed by EMP_CODE rather than EMPCODE. Each of the
                // three values adds a line only when its text is not blank and not 0. These lines
                // carry no hours, no TRANSTYPE and no helper amounts, and they get a fixed
                // PAYCODE_SORT so they sort among the other earnings. When grouping is set, the
                // YTD rows must supply GB1 and GB2.
                DataTable dtCPF = ytdempDAL.YTDEMPL(cycle, company, reportUtil, periodlst, emplst, dbconn);//get YTD CPF
                for (int i = 0; i < dtCPF.Rows.Count; i++)
                {
                    dr = dtCPF.Rows[i];

                    if (dr["CPFOWWAGE"].ToString().Trim() != "" && dr["CPFOWWAGE"].ToString() != "0")
                    {
                        dr1 = dtTrx.NewRow();
                        dr1["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                        dr1["EARNING"] = "CPF Ordinary Wages";

                        // Read with float.Parse on the trimmed text, so a value that is not a
                        // number throws and stops the whole report.
                        dr1["AMOUNT1"] = float.Parse(dr["CPFOWWAGE"].ToString().Trim());

                        if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                            dr1["GB1"] = dr["GB1"].ToString().Trim();

                        if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                            dr1["GB2"] = dr["GB2"].ToString().Trim();

                        dr1["ID"] = ytd_cpf_ow;
                        dr1["PAYCODE_SORT"] = "CPFOWWAGE";
                        dtTrx.Rows.Add(dr1);
                    }

                    if (dr["CPFAWWAGE"].ToString().Trim() != "" && dr["CPFAWWAGE"].ToString() != "0")
                    {
                        dr1 = dtTrx.NewRow();
                        dr1["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                        dr1["EARNING"] = "CPF Additional Wages";
                        dr1["AMOUNT1"] = float.Parse(dr["CPFAWWAGE"].ToString().Trim());

                        if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                            dr1["GB1"] = dr["GB1"].ToString().Trim();

                        if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                            dr1["GB2"] = dr["GB2"].ToString().Trim();

                        dr1["ID"] = ytd_cpf_aw;
                        dr1["PAYCODE_SORT"] = "CPFAWWAGE";
                        dtTrx.Rows.Add(dr1);
                    }

                    if (dr["ACTUAL_AW_PAID"].ToString().Trim() != "" && dr["ACTUAL_AW_PAID"].ToString() != "0")
                    {
                        dr1 = dtTrx.NewRow();
                        dr1["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                        dr1["EARNING"] = "Additional Earned Wages";
                        dr1["AMOUNT1"] = float.Parse(dr["ACTUAL_AW_PAID"].ToString().Trim());

                        if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                            dr1["GB1"] = dr["GB1"].ToString().Trim();

                        if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                            dr1["GB2"] = dr["GB2"].ToString().Trim();

                        dr1["ID"] = ytd_cpf_aw_paid;
                        dr1["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                        dtTrx.Rows.Add(dr1);
                    }
                }

                //sort the data row
                dtfTrx = Sorting(dtTrx, "EMPCODE", "Earning");

                //create deduction in dtTrx
                for (int i = 0; i < dtEmployeeTrxTable.Rows.Count; i++)
                {
                    // Second pass over the same source rows. It writes into dtfTrx, the sorted
                    // table, so each employee's earning lines act as slots whose DEDUCTION,
                    // AMOUNT2 and NETPAY cells are filled in sorted order. Rows added in this pass
                    // go to the end of dtfTrx.
                    dr = dtEmployeeTrxTable.Rows[i];
                    empcode = dr["EMPCODE"].ToString().Trim();
                    desc = (dr["DESC"].ToString().Trim() == "") ? dr["PAYCODE"].ToString().Trim() : dr["DESC"].ToString().Trim();
                    transtype = dr["TRANSTYPE"].ToString().Trim();
                    amt_ee = (dr["AMT_EE"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_EE"].ToString().Trim());
                    amt_er = (dr["AMT_ER"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_ER"].ToString().Trim());
                    // Group values are reset for every row and read only for the settings in use.
                    // New deduction-only rows therefore get the same GB1 and GB2 as the earning
                    // lines they sit with.
                    groupby1 = string.Empty;
                    groupby2 = string.Empty;

                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                        groupby1 = dr["GB1"].ToString().Trim();

                    if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                        groupby2 = dr["GB2"].ToString().Trim();

                    // The list matches the first pass, plus any name longer than five characters
                    // that starts with SHIFT and any row whose TRANSTYPE is SHIFT. So a shift row
                    // can give an earning line in the first pass, but a negative shift amount
                    // never becomes a deduction here.
                    if (!(
                        (desc == "VOLCPF") ||
                        (desc == "HOURLY_RATE") ||
                        (desc == "NPL_AMT") ||
                        (desc == "ABSENT_AMT") ||
                        (desc == "BASICNVC") ||
                        (desc == "TOTAL_ALLOWANCE") ||
                        (desc == "TOTAL_DEDUCTION") ||
                        (desc == "TOTAL_CPF") ||
                        (desc == "LATENESS_AMT") ||
                        (desc == "ANLV_YTD") ||
                        (desc == "TOTAL_NPL") ||
                        (desc == "DAILY_RATE") ||
                        (desc == "OTAMT") ||
                        (desc == "BANKAMT") ||
                        (desc == "CASHAMT") ||
                        (desc == "CHEQAMT") ||
                        (desc == "SHIFTAMT") ||
                        ((desc.Length > 5) && (desc.Substring(0, 5) == "SHIFT")) ||
                        (transtype == "SHIFT") ||
                        (desc == "SICKLV_YTD") ||
                        (desc == "ANLV_YTD")
                        ))
                    {
                        if (desc != "BASIC" && desc != "SDF" && desc != "CPFEMP" && desc != "NETT_WAGE" && desc != "FWL" && desc != "MSO"
                            && amt_ee != 0)
                        {
                            // A negative employee amount is a deduction. Candidates are this
                            // employee's rows, narrowed by GB1 and GB2 when grouping is on. The
                            // first candidate with an empty DEDUCTION takes it, or a candidate
                            // already holding the same name adds to it, whichever comes first in
                            // the order Select returns. Amounts stay negative.
                            if (amt_ee < 0)
                            {
                                int flgDT = 0;
                                DataRow[] drDT = null;
                                if ((!string.IsNullOrEmpty(reportUtil.GroupBy1)) && (!string.IsNullOrEmpty(reportUtil.GroupBy2)))
                                    drDT = dtfTrx.Select("EMPCODE='" + empcode + "' and GB1='" + dr["GB1"].ToString() + "' and GB2='" + dr["GB2"].ToString() + "'");
                                else if (!string.IsNullOrEmpty(reportUtil.GroupBy1)) //groupby1
                                    drDT = dtfTrx.Select("EMPCODE='" + empcode + "' and GB1='" + dr["GB1"].ToString() + "'");
                                else //no groupby
                                    drDT = dtfTrx.Select("EMPCODE='" + empcode + "'");

                                foreach (DataRow drdt in drDT)
                                {
                                    if (drdt["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        drdt["DEDUCTION"] = desc;
                                        drdt["AMOUNT2"] = amt_ee;
                                        flgDT = 1;
                                        break;
                                    }
                                    else if (drdt["DEDUCTION"].ToString().Trim() == desc) //substract the value
                                    {
                                        // AMOUNT2 is read back as text, parsed as a double, and
                                        // the float amount is added to it.
                                        drdt["AMOUNT2"] = (double.Parse(drdt["AMOUNT2"].ToString()) + amt_ee);
                                        flgDT = 1;
                                        break;
                                    }
                                }

                                // With no free or matching slot, the deduction gets a row of its
                                // own with no earning. Later deductions of the same name find this
                                // row through the next Select and add to it.
                                if (flgDT == 0)//insert new desc into deduction
                                {
                                    dr1 = dtfTrx.NewRow();
                                    dr1["EMPCODE"] = empcode;
                                    dr1["DEDUCTION"] = desc;
                                    dr1["AMOUNT2"] = amt_ee;

                                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                        dr1["GB1"] = groupby1;

                                    if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                        dr1["GB2"] = groupby2;

                                    dtfTrx.Rows.Add(dr1);
                                }
                            }
                        }

                        // NETT_WAGE fills the first candidate whose NETPAY is empty, at any amount
                        // including 0. With one NETT_WAGE row per employee, that is the employee's
                        // first line; a second one goes on the next line. If the employee has no
                        // row in dtfTrx at all, the amount is not recorded.
                        if (desc == "NETT_WAGE")
                        {
                            DataRow[] drDT = null;
                            if ((!string.IsNullOrEmpty(reportUtil.GroupBy1)) && (!string.IsNullOrEmpty(reportUtil.GroupBy2)))
                                drDT = dtfTrx.Select("EMPCODE='" + empcode + "' and GB1='" + dr["GB1"].ToString() + "' and GB2='" + dr["GB2"].ToString() + "'");
                            else if (!string.IsNullOrEmpty(reportUtil.GroupBy1))//groupby1
                                drDT = dtfTrx.Select("EMPCODE='" + empcode + "' and GB1='" + dr["GB1"].ToString() + "'");
                            else //no groupby 
                                drDT = dtfTrx.Select("EMPCODE='" + empcode + "'");

                            foreach (DataRow drdt in drDT)
                            {
                                if (drdt["NETPAY"].ToString().Trim() == "") //every indivdual set of record is avail
                                {
                                    drdt["NETPAY"] = amt_ee;
                                    break;
                                }
                            }
                        }

                        // The employee CPF share takes only an empty deduction slot. If every
                        // earning row is already used, it gets a row of its own with no earning.
                        if (desc == "CPFEMP")
                        {
                            if (amt_ee != 0)
                            {
                                int flgCPF = 0;
                                DataRow[] drDT = null;
                                if ((!string.IsNullOrEmpty(reportUtil.GroupBy1)) && (!string.IsNullOrEmpty(reportUtil.GroupBy2)))
                                    drDT = dtfTrx.Select("EMPCODE='" + empcode + "' and GB1='" + dr["GB1"].ToString() + "' and GB2='" + dr["GB2"].ToString() + "'");
                                else if (!string.IsNullOrEmpty(reportUtil.GroupBy1))//groupby1
                                    drDT = dtfTrx.Select("EMPCODE='" + empcode + "' and GB1='" + dr["GB1"].ToString() + "'");
                                else //no groupby 
                                    drDT = dtfTrx.Select("EMPCODE='" + empcode + "'");

                                foreach (DataRow drdt in drDT)
                                {
                                    if (drdt["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        // The label is fixed. Unlike other deductions, a second
                                        // CPFEMP row does not add into an existing Employee CPF
                                        // cell; it takes the next empty slot or a new row.
                                        drdt["DEDUCTION"] = "Employee CPF";
                                        drdt["AMOUNT2"] = amt_ee;
                                        flgCPF = 1;
                                        break;
                                    }
                                }

                                if (flgCPF == 0)
                                {
                                    dr1 = dtfTrx.NewRow();
                                    dr1["EMPCODE"] = empcode;
                                    dr1["DEDUCTION"] = "Employee CPF";
                                    dr1["AMOUNT2"] = amt_ee;

                                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                        dr1["GB1"] = groupby1;

                                    if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                                        dr1["GB2"] = groupby2;

                                    dtfTrx.Rows.Add(dr1);
                                }
                            }
                        }
                    }
                }
            }

            // When there were no source rows, this is the empty clone named TRXTABLE, without the
            // helper columns.
            ds.Tables.Add(dtfTrx);

            // SUMTABLE holds sums of the same source rows: one row per GB1 value when GroupBy1 is
            // set, else one row in all. DefaultValue 0 means each new row starts with every sum at
            // 0, so the blank tests in the accumulating branch never fire for rows made here.
            dtTrx = new DataTable("SUMTABLE");
            dtTrx.Columns.Add("Basic", typeof(double));
            dtTrx.Columns["Basic"].DefaultValue = 0;
            dtTrx.Columns.Add("NPL", typeof(double));
            dtTrx.Columns["NPL"].DefaultValue = 0;
            dtTrx.Columns.Add("OT", typeof(double));
            dtTrx.Columns["OT"].DefaultValue = 0;
            dtTrx.Columns.Add("Shift", typeof(double));
            dtTrx.Columns["Shift"].DefaultValue = 0;
            dtTrx.Columns.Add("RestDay", typeof(double));
            dtTrx.Columns["RestDay"].DefaultValue = 0;
            dtTrx.Columns.Add("Bonus", typeof(double));
            dtTrx.Columns["Bonus"].DefaultValue = 0;
            dtTrx.Columns.Add("Allowances", typeof(double));
            dtTrx.Columns["Allowances"].DefaultValue = 0;
            dtTrx.Columns.Add("GrossWages", typeof(double));
            dtTrx.Columns["GrossWages"].DefaultValue = 0;
            dtTrx.Columns.Add("Deductions", typeof(double));
            dtTrx.Columns["Deductions"].DefaultValue = 0;
            dtTrx.Columns.Add("EeCPF", typeof(double));
            dtTrx.Columns["EeCPF"].DefaultValue = 0;
            dtTrx.Columns.Add("NettWages", typeof(double));
            dtTrx.Columns["NettWages"].DefaultValue = 0;
            dtTrx.Columns.Add("CPFWages", typeof(double));
            dtTrx.Columns["CPFWages"].DefaultValue = 0;
            dtTrx.Columns.Add("ErCPF", typeof(double));
            dtTrx.Columns["ErCPF"].DefaultValue = 0;
            dtTrx.Columns.Add("FWL", typeof(double));
            dtTrx.Columns["FWL"].DefaultValue = 0;
            dtTrx.Columns.Add("SDF", typeof(double));
            dtTrx.Columns["SDF"].DefaultValue = 0;
            dtTrx.Columns.Add("MSO", typeof(double));
            dtTrx.Columns["MSO"].DefaultValue = 0;

            if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
            {
                dtTrx.Columns.Add("GB1", typeof(string));
            }

            dtTrx.Rows.Clear();

            dr1 = null;

            if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
            {
                // With GB1 as the primary key, Rows.Find returns a group's running row in one
                // lookup. Adding a second row with the same GB1 would throw a constraint error,
                // and the find-first flow below avoids that.
                dtTrx.PrimaryKey = new System.Data.DataColumn[] { dtTrx.Columns["GB1"] };
            }

            for (int i = 0; i < dtEmployeeTrxTable.Rows.Count; i++)
            {
                DataRow dr = dtEmployeeTrxTable.Rows[i];
                // Unlike the earnings passes, this section matches on PAYCODE only and ignores
                // DESC. Names are tested together with TRANSTYPE.
                string desc = dr["PAYCODE"].ToString().Trim();
                string transtype = dr["TRANSTYPE"].ToString().Trim();
                float amt_ee = (dr["AMT_EE"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_EE"].ToString().Trim());
                float amt_er = (dr["AMT_ER"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_ER"].ToString().Trim());
                string groupby1 = string.Empty;

                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                    groupby1 = dr["GB1"].ToString().Trim();

                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                {
                    object[] findTheseVals = new object[1] { dr["GB1"].ToString().Trim() };
                    dr1 = dtTrx.Rows.Find(findTheseVals);
                }

                // Without GroupBy1 the Find step is skipped. dr1 is null only for the first source
                // row, which creates the single row. After that dr1 still points at that row, so
                // every later row accumulates into it. With GroupBy1, dr1 is the row Find
                // returned, or null for a new group.
                if (dr1 != null)
                {
                    // Checks run in this order and the first match wins. An ALLOW code starting
                    // with BONU in any case is a bonus. A positive ALLOW code with upper-case BONU
                    // inside it, but not at the start, adds to no column. Other positive ALLOW
                    // rows are allowances and negative ones are deductions, and rows matching
                    // nothing are ignored. NPL sums go through decimal and are rounded to 2 places
                    // each time: 10.10 plus -3.333 gives 6.77.
                    if (transtype == "WAGES" && desc == "BASIC")
                        dr1["Basic"] = (dr1["Basic"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Basic"].ToString().Trim()) + amt_ee;
                    else if (transtype == "WAGES" && desc == "ABSENT_AMT")
                        dr1["NPL"] = (dr1["NPL"].ToString().Trim() == "") ? 0 : double.Parse(Math.Round((Convert.ToDecimal(dr1["NPL"].ToString().Trim()) + Convert.ToDecimal(amt_ee)), 2).ToString());
                    else if (transtype == "NPL_DAY" || transtype == "NPL_HOUR")
                        dr1["NPL"] = (dr1["NPL"].ToString().Trim() == "") ? 0 : double.Parse(Math.Round((Convert.ToDecimal(dr1["NPL"].ToString().Trim()) + Convert.ToDecimal(amt_ee)), 2).ToString());
                    else if (transtype == "OVERTIME")
                        dr1["OT"] = (dr1["OT"].ToString().Trim() == "") ? 0 : double.Parse(dr1["OT"].ToString().Trim()) + amt_ee;
                    else if (transtype == "SHIFT")
                        dr1["Shift"] = (dr1["Shift"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Shift"].ToString().Trim()) + amt_ee;
                    else if (transtype == "RESTDAY")
                        dr1["RestDay"] = (dr1["RestDay"].ToString().Trim() == "") ? 0 : double.Parse(dr1["RestDay"].ToString().Trim()) + amt_ee;
                    else if (transtype == "ALLOW" && desc.Length >= 4 && desc.Substring(0, 4).ToUpper() == "BONU")
                        dr1["Bonus"] = (dr1["Bonus"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Bonus"].ToString().Trim()) + amt_ee;
                    else if (transtype == "ALLOW" && amt_ee > 0 && (!desc.Contains("BONU")))
                        dr1["Allowances"] = (dr1["Allowances"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Allowances"].ToString().Trim()) + amt_ee;
                    else if (transtype == "WAGES" && desc == "GROSS_WAGE")
                        dr1["GrossWages"] = (dr1["GrossWages"].ToString().Trim() == "") ? 0 : double.Parse(dr1["GrossWages"].ToString().Trim()) + amt_ee;
                    else if (transtype == "ALLOW" && amt_ee < 0)
                        dr1["Deductions"] = (dr1["Deductions"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Deductions"].ToString().Trim()) + amt_ee;
                    else if (transtype == "WAGES" && desc == "CPFEMP")
                    {
                        // Both shares come from the same CPFEMP row: AMT_EE goes into EeCPF and
                        // AMT_ER into ErCPF.
                        dr1["EeCPF"] = (dr1["EeCPF"].ToString().Trim() == "") ? 0 : double.Parse(dr1["EeCPF"].ToString().Trim()) + amt_ee;
                        dr1["ErCPF"] = (dr1["ErCPF"].ToString().Trim() == "") ? 0 : double.Parse(dr1["ErCPF"].ToString().Trim()) + amt_er;
                    }
                    else if (transtype == "WAGES" && desc == "NETT_WAGE")
                        dr1["NettWages"] = (dr1["NettWages"].ToString().Trim() == "") ? 0 : double.Parse(dr1["NettWages"].ToString().Trim()) + amt_ee;
                    else if (transtype == "WAGES" && desc == "CPF_WAGE")
                        dr1["CPFWages"] = (dr1["CPFWages"].ToString().Trim() == "") ? 0 : double.Parse(dr1["CPFWages"].ToString().Trim()) + amt_ee;
                    else if (transtype == "WAGES" && desc == "FWL")
                        dr1["FWL"] = (dr1["FWL"].ToString().Trim() == "") ? 0 : double.Parse(dr1["FWL"].ToString().Trim()) + amt_ee;
                    else if (transtype == "WAGES" && desc == "SDF")
                        dr1["SDF"] = (dr1["SDF"].ToString().Trim() == "") ? 0 : double.Parse(dr1["SDF"].ToString().Trim()) + amt_er;
                    else if (transtype == "WAGES" && desc == "MSO")
                        dr1["MSO"] = (dr1["MSO"].ToString().Trim() == "") ? 0 : double.Parse(dr1["MSO"].ToString().Trim()) + amt_ee;
                    else
                    { }
                }
                else
                {
                    // The first row of a group only sets the columns in this list. ABSENT_AMT and
                    // NPL_HOUR go to NPL here as they do in the branch above.
                    dr1 = dtTrx.NewRow();

                    // Plain assignment is enough here because every other column of the new row
                    // keeps its default of 0.
                    if (transtype == "WAGES" && desc == "BASIC")
                        dr1["Basic"] = amt_ee;
                    else if ((transtype == "WAGES" && desc == "ABSENT_AMT") || transtype == "NPL_DAY" || transtype == "NPL_HOUR")
                        dr1["NPL"] = amt_ee;
                    else if (transtype == "OVERTIME")
                        dr1["OT"] = amt_ee;
                    else if (transtype == "SHIFT")
                        dr1["Shift"] = amt_ee;
                    else if (transtype == "RESTDAY")
                        dr1["RestDay"] = amt_ee;
                    else if (transtype == "ALLOW" && desc.Length >= 4 && desc.Substring(0, 4).ToUpper() == "BONU")
                        dr1["Bonus"] = amt_ee;
                    else if (transtype == "ALLOW" && amt_ee > 0 && (!desc.Contains("BONU")))
                        dr1["Allowances"] = amt_ee;
                    else if (transtype == "WAGES" && desc == "GROSS_WAGE")
                        dr1["GrossWages"] = amt_ee;
                    else if (transtype == "ALLOW" && amt_ee < 0)
                        dr1["Deductions"] = amt_ee;
                    else if (transtype == "WAGES" && desc == "CPFEMP")
                    {
                        dr1["EeCPF"] = amt_ee;
                        dr1["ErCPF"] = amt_er;
                    }
                    else if (transtype == "WAGES" && desc == "NETT_WAGE")
                        dr1["NettWages"] = amt_ee;
                    else if (transtype == "WAGES" && desc == "CPF_WAGE")
                        dr1["CPFWages"] = amt_ee;
                    else if (transtype == "WAGES" && desc == "FWL")
                        dr1["FWL"] = amt_ee;
                    else if (transtype == "WAGES" && desc == "SDF")
                        dr1["SDF"] = amt_er;
                    else if (transtype == "WAGES" && desc == "MSO")
                        dr1["MSO"] = amt_ee;
                    else
                    { }

                    // Without GroupBy1 the row has no GB1 and the table has no key, so the row is
                    // simply appended and becomes the running row.
                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                        dr1["GB1"] = groupby1;

                    dtTrx.Rows.Add(dr1);
                }
            }

            ds.Tables.Add(dtTrx);

            // YTD allowance rows. Columns read below are DESC, AMT_EE and IS_FUND, plus GB1 when
            // grouping. AMT_EE is parsed with double.Parse without a blank check, so it must hold
            // a number.
            dtempl = employeeDAL.GetYTDAllowance(period, cycle, reportUtil, emplst, periodlst, query, dbconn);

            // ADTABLE puts positive amounts (Allowance, Amount1) and negative ones (Deduction,
            // Amount2) side by side on shared rows. Only GB1 is used for grouping; GroupBy2 plays
            // no part here.
            dtTrx = new DataTable("ADTABLE");

            if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                dtTrx.Columns.Add("GB1", typeof(string));

            dtTrx.Columns.Add("Allowance", typeof(string));
            dtTrx.Columns.Add("Amount1", typeof(double));
            dtTrx.Columns.Add("IsFund1", typeof(string));
            dtTrx.Columns.Add("Deduction", typeof(string));
            dtTrx.Columns.Add("Amount2", typeof(double));
            dtTrx.Columns.Add("IsFund2", typeof(string));
            dtTrx.Rows.Clear();

            if (dtempl.Rows.Count > 0)
            {
                int m = 0;
                int adCounter = 0;

                DataView dv = null;
                dv = new DataView(dtempl);
                // Sorting the view by DESC means both passes meet the rows in name order, so
                // allowances are added and deductions placed in that order.
                dv.Sort = "DESC";

                for (m = 0; m < dv.Count; m++)
                {
                    //determined the positive allowance
                    DataRow dr = dv[m].Row;
                    // Only positive amounts count here; zero rows add to neither side. With
                    // grouping, the candidates are all rows of the group and a row with the same
                    // allowance name takes the sum. Without grouping, the filter already matches
                    // on the name. Example: group A with MEAL 50, MEAL 20 and TRANSPORT 30 gives
                    // MEAL 70 and TRANSPORT 30 on two rows.
                    if (double.Parse(dr["AMT_EE"].ToString()) > 0)
                    {
                        DataRow[] drdt = null;
                        if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                            drdt = dtTrx.Select("GB1='" + dr["GB1"].ToString().Trim() + "'");
                        else
                            drdt = dtTrx.Select("Allowance='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (drdt.Length == 0)
                        {
                            DataRow dr2 = dtTrx.NewRow();

                            if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                dr2["GB1"] = dr["GB1"].ToString().Trim();

                            dr2["Allowance"] = dr["DESC"].ToString().Trim();
                            dr2["Amount1"] = dr["AMT_EE"].ToString().Trim();
                            dr2["IsFund1"] = dr["IS_FUND"].ToString().Trim();
                            dtTrx.Rows.Add(dr2);
                        }
                        else
                        {
                            foreach (DataRow drdt1 in drdt)
                            {
                                if (drdt1["Allowance"].ToString().Trim() == dr["DESC"].ToString().Trim()) //add into DataTable
                                {
                                    drdt1["Amount1"] = double.Parse(drdt1["Amount1"].ToString().Trim()) + double.Parse(dr["AMT_EE"].ToString());
                                    adCounter = 1;
                                    break;
                                }
                                else if (drdt1["Allowance"].ToString().Trim() == "") //add into DataTable
                                {
                                    drdt1["Amount1"] = dr["AMT_EE"].ToString();
                                    adCounter = 1;
                                    break;
                                }
                            }
                            // The group has rows but none holds this allowance, so a new row is
                            // added for it. adCounter is then reset for the next source row.
                            if (adCounter == 0) // no found then add into DataTable
                            {
                                DataRow dr2 = dtTrx.NewRow();

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr2["GB1"] = dr["GB1"].ToString().Trim();

                                dr2["Allowance"] = dr["DESC"].ToString().Trim();
                                dr2["Amount1"] = dr["AMT_EE"].ToString().Trim();
                                dr2["IsFund1"] = dr["IS_FUND"].ToString().Trim();
                                dtTrx.Rows.Add(dr2);
                            }
                            adCounter = 0;
                        }
                    }
                }

                int dupCounter = 0;
                adCounter = 0;

                //determined the negative deduction
                for (int j = 0; j < dv.Count; j++)
                {
                    DataRow dr = dv[j].Row;
                    // With grouping, the first row of the group with an empty Deduction takes the
                    // deduction, or a row already holding the same name adds to it, whichever
                    // comes first. A new row is made only when neither exists. Example: with group
                    // rows MEAL and TRANSPORT, LOAN -100 fills MEAL, LOAN -20 makes it -120, and
                    // ADV -5 fills TRANSPORT. Without grouping, the filter matches only rows
                    // already holding this name, so a new deduction always gets its own row.
                    if (double.Parse(dr["AMT_EE"].ToString()) < 0)
                    {
                        DataRow[] drdt = null;
                        if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                            drdt = dtTrx.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "'");
                        else
                            drdt = dtTrx.Select("Deduction='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (drdt.Length == 0)
                        {
                            DataRow dr2 = dtTrx.NewRow();

                            if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                dr2["GB1"] = dr["GB1"].ToString().Trim();

                            dr2["Deduction"] = dr["DESC"].ToString().Trim();
                            dr2["Amount2"] = dr["AMT_EE"].ToString().Trim();
                            dr2["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                            dtTrx.Rows.Add(dr2);
                        }
                        else
                        {
                            foreach (DataRow drdt1 in drdt)
                            {
                                if (drdt1["Deduction"].ToString().Trim() == "") // no found dus mean .. add it 
                                {
                                    drdt1["Deduction"] = dr["DESC"].ToString().Trim();
                                    drdt1["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                    drdt1["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                    dupCounter = 1;
                                    break;
                                }
                                else if (drdt1["Deduction"].ToString().Trim() == dr["DESC"].ToString().Trim()) //edit existing data
                                {
                                    drdt1["Amount2"] = double.Parse(drdt1["Amount2"].ToString()) + double.Parse(dr["AMT_EE"].ToString().Trim());
                                    dupCounter = 1;
                                    break;
                                }
                            }
                            // Every group row already holds some other deduction, so this one
                            // starts a new row in the group with no allowance beside it.
                            if (dupCounter == 0) // add new data
                            {
                                DataRow dr2 = dtTrx.NewRow();

                                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                                    dr2["GB1"] = dr["GB1"].ToString().Trim();

                                dr2["Deduction"] = dr["DESC"].ToString().Trim();
                                dr2["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                dr2["IsFund2"] = dr["IS_FUND"].ToString().Trim();

                                dtTrx.Rows.Add(dr2);
                            }
                            dupCounter = 0;
                        }
                    }
                }
            }
            ds.Tables.Add(dtTrx);

            // Company-wide YTD rows. Whatever their count, they are summed into the single
            // COMTOTAL row below, using the same PAYCODE and TRANSTYPE tests as SUMTABLE.
            dtTrx3 = employeeDAL.GetYTDCompanyTotal(cycle, query, emplst, periodlst, dbconn);

            //ytdempl has more than one row i.e using sum everything in ytdcompanytotal

            dtTrx = new DataTable("COMTOTAL");
            dtTrx.Columns.Add("Basic", typeof(double));
            dtTrx.Columns["Basic"].DefaultValue = 0;
            dtTrx.Columns.Add("NPL", typeof(double));
            dtTrx.Columns["NPL"].DefaultValue = 0;
            dtTrx.Columns.Add("OT", typeof(double));
            dtTrx.Columns["OT"].DefaultValue = 0;
            dtTrx.Columns.Add("Shift", typeof(double));
            dtTrx.Columns["Shift"].DefaultValue = 0;
            dtTrx.Columns.Add("RestDay", typeof(double));
            dtTrx.Columns["RestDay"].DefaultValue = 0;
            dtTrx.Columns.Add("Bonus", typeof(double));
            dtTrx.Columns["Bonus"].DefaultValue = 0;
            dtTrx.Columns.Add("Allowances", typeof(double));
            dtTrx.Columns["Allowances"].DefaultValue = 0;
            dtTrx.Columns.Add("GrossWages", typeof(double));
            dtTrx.Columns["GrossWages"].DefaultValue = 0;
            dtTrx.Columns.Add("Deductions", typeof(double));
            dtTrx.Columns["Deductions"].DefaultValue = 0;
            dtTrx.Columns.Add("EeCPF", typeof(double));
            dtTrx.Columns["EeCPF"].DefaultValue = 0;
            dtTrx.Columns.Add("NettWages", typeof(double));
            dtTrx.Columns["NettWages"].DefaultValue = 0;
            dtTrx.Columns.Add("CPFWages", typeof(double));
            dtTrx.Columns["CPFWages"].DefaultValue = 0;
            dtTrx.Columns.Add("ErCPF", typeof(double));
            dtTrx.Columns["ErCPF"].DefaultValue = 0;
            dtTrx.Columns.Add("FWL", typeof(double));
            dtTrx.Columns["FWL"].DefaultValue = 0;
            dtTrx.Columns.Add("SDF", typeof(double));
            dtTrx.Columns["SDF"].DefaultValue = 0;
            // SDFR accumulates the same AMT_ER as SDF, but at the end it is truncated to a whole
            // number rather than rounded.
            dtTrx.Columns.Add("SDFR", typeof(double));
            dtTrx.Columns["SDFR"].DefaultValue = 0;
            dtTrx.Columns.Add("MSO", typeof(double));
            dtTrx.Columns["MSO"].DefaultValue = 0;
            // NegativeWage sums only the negative NETT_WAGE amounts, which are also included in
            // NettWages. Nett rows of 1000 and -50 give NettWages 950 and NegativeWage -50.
            dtTrx.Columns.Add("NegativeWage", typeof(double));
            dtTrx.Columns["NegativeWage"].DefaultValue = 0;

            // Created once before the loop and added after it, so COMTOTAL always has exactly one
            // row, all zeros when the query returns nothing.
            dr1 = dtTrx.NewRow();

            for (int i = 0; i < dtTrx3.Rows.Count; i++)
            {
                DataRow dr = dtTrx3.Rows[i];
                string desc = dr["PAYCODE"].ToString().Trim();
                string transtype = dr["TRANSTYPE"].ToString().Trim();
                float amt_ee = (dr["AMT_EE"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_EE"].ToString().Trim());
                float amt_er = (dr["AMT_ER"].ToString().Trim() == "") ? 0 : float.Parse(dr["AMT_ER"].ToString().Trim());

                if (transtype == "WAGES" && desc == "BASIC")
                    dr1["Basic"] = (dr1["Basic"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Basic"].ToString().Trim()) + amt_ee;
                else if (transtype == "WAGES" && desc == "ABSENT_AMT")
                    dr1["NPL"] = (dr1["NPL"].ToString().Trim() == "") ? 0 : double.Parse(Math.Round((Convert.ToDecimal(dr1["NPL"].ToString().Trim()) + Convert.ToDecimal(amt_ee)), 2).ToString());
                else if (transtype == "NPL_DAY" || transtype == "NPL_HOUR")
                    dr1["NPL"] = (dr1["NPL"].ToString().Trim() == "") ? 0 : double.Parse(Math.Round((Convert.ToDecimal(dr1["NPL"].ToString().Trim()) + Convert.ToDecimal(amt_ee)), 2).ToString());
                else if (transtype == "OVERTIME")
                    dr1["OT"] = (dr1["OT"].ToString().Trim() == "") ? 0 : double.Parse(dr1["OT"].ToString().Trim()) + amt_ee;
                else if (transtype == "SHIFT")
                    dr1["Shift"] = (dr1["Shift"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Shift"].ToString().Trim()) + amt_ee;
                else if (transtype == "RESTDAY")
                    dr1["RestDay"] = (dr1["RestDay"].ToString().Trim() == "") ? 0 : double.Parse(dr1["RestDay"].ToString().Trim()) + amt_ee;
                else if (transtype == "ALLOW" && desc.Length >= 4 && desc.Substring(0, 4).ToUpper() == "BONU")
                    dr1["Bonus"] = (dr1["Bonus"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Bonus"].ToString().Trim()) + amt_ee;
                else if (transtype == "ALLOW" && amt_ee > 0 && (!desc.Contains("BONU")))
                    dr1["Allowances"] = (dr1["Allowances"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Allowances"].ToString().Trim()) + amt_ee;
                else if (transtype == "WAGES" && desc == "GROSS_WAGE")
                    dr1["GrossWages"] = (dr1["GrossWages"].ToString().Trim() == "") ? 0 : double.Parse(dr1["GrossWages"].ToString().Trim()) + amt_ee;
                else if (transtype == "ALLOW" && amt_ee < 0)
                    dr1["Deductions"] = (dr1["Deductions"].ToString().Trim() == "") ? 0 : double.Parse(dr1["Deductions"].ToString().Trim()) + amt_ee;
                else if (transtype == "WAGES" && desc == "CPFEMP")
                {
                    dr1["EeCPF"] = (dr1["EeCPF"].ToString().Trim() == "") ? 0 : double.Parse(dr1["EeCPF"].ToString().Trim()) + amt_ee;
                    dr1["ErCPF"] = (dr1["ErCPF"].ToString().Trim() == "") ? 0 : double.Parse(dr1["ErCPF"].ToString().Trim()) + amt_er;
                }
                else if (transtype == "WAGES" && desc == "NETT_WAGE")
                {
                    // NettWages takes every NETT_WAGE amount; the extra test below copies only the
                    // negative ones into NegativeWage.
                    dr1["NettWages"] = (dr1["NettWages"].ToString().Trim() == "") ? 0 : double.Parse(dr1["NettWages"].ToString().Trim()) + amt_ee;
                    if (amt_ee < 0)
                        dr1["NegativeWage"] = (dr1["NegativeWage"].ToString().Trim() == "") ? 0 : double.Parse(dr1["NegativeWage"].ToString().Trim()) + amt_ee;
                }
                else if (transtype == "WAGES" && desc == "CPF_WAGE")
                    dr1["CPFWages"] = (dr1["CPFWages"].ToString().Trim() == "") ? 0 : double.Parse(dr1["CPFWages"].ToString().Trim()) + amt_ee;
                else if (transtype == "WAGES" && desc == "FWL")
                    dr1["FWL"] = (dr1["FWL"].ToString().Trim() == "") ? 0 : double.Parse(dr1["FWL"].ToString().Trim()) + amt_ee;
                else if (transtype == "WAGES" && desc == "SDF")
                {
                    // Both SDF columns take the employer amount from AMT_ER, the same as SDF in
                    // SUMTABLE.
                    dr1["SDF"] = (dr1["SDF"].ToString().Trim() == "") ? 0 : double.Parse(dr1["SDF"].ToString().Trim()) + amt_er;
                    dr1["SDFR"] = (dr1["SDFR"].ToString().Trim() == "") ? 0 : double.Parse(dr1["SDFR"].ToString().Trim()) + amt_er;
                }
                else if (transtype == "WAGES" && desc == "MSO")
                    dr1["MSO"] = (dr1["MSO"].ToString().Trim() == "") ? 0 : double.Parse(dr1["MSO"].ToString().Trim()) + amt_ee;
                else
                { }
            }
            // Final rounding to 2 places uses banker's rounding, so a sum of 0.125 becomes 0.12
            // and 0.375 becomes 0.38. SDFR is truncated toward zero instead, so 12.75 becomes 12.
            dr1["Basic"] = Math.Round(double.Parse(dr1["Basic"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["NPL"] = Math.Round(double.Parse(dr1["NPL"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["OT"] = Math.Round(double.Parse(dr1["OT"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["Shift"] = Math.Round(double.Parse(dr1["Shift"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["RestDay"] = Math.Round(double.Parse(dr1["RestDay"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["Bonus"] = Math.Round(double.Parse(dr1["Bonus"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["Allowances"] = Math.Round(double.Parse(dr1["Allowances"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["GrossWages"] = Math.Round(double.Parse(dr1["GrossWages"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["Deductions"] = Math.Round(double.Parse(dr1["Deductions"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["EeCPF"] = Math.Round(double.Parse(dr1["EeCPF"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["ErCPF"] = Math.Round(double.Parse(dr1["ErCPF"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["NettWages"] = Math.Round(double.Parse(dr1["NettWages"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["CPFWages"] = Math.Round(double.Parse(dr1["CPFWages"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["FWL"] = Math.Round(double.Parse(dr1["FWL"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["SDF"] = Math.Round(double.Parse(dr1["SDF"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["MSO"] = Math.Round(double.Parse(dr1["MSO"].ToString().Trim()), 2, System.MidpointRounding.ToEven);
            dr1["SDFR"] = Math.Truncate(double.Parse(dr1["SDFR"].ToString().Trim()));
            dtTrx.Rows.Add(dr1);

            ds.Tables.Add(dtTrx);

            // ADTOTAL uses the ADTABLE layout for the company-wide YTD allowances, without GB1.
            dtTrx = new DataTable("ADTOTAL");
            dtTrx.Columns.Add("Allowance", typeof(string));
            dtTrx.Columns.Add("Amount1", typeof(double));
            dtTrx.Columns.Add("IsFund1", typeof(string));
            dtTrx.Columns.Add("Deduction", typeof(string));
            dtTrx.Columns.Add("Amount2", typeof(double));
            dtTrx.Columns.Add("IsFund2", typeof(string));

            dtempl = employeeDAL.GetYTDAllowanceTotal(period, cycle, query, periodlst, emplst, dbconn);
            if (dtempl.Rows.Count > 0)
            {
                int m = 0;
                DataView dv = null;
                dv = new DataView(dtempl);
                dv.Sort = "DESC";

                //determined the positive allowance
                for (m = 0; m < dv.Count; m++)
                {
                    DataRow dr = dv[m].Row;
                    // Same as the ungrouped ADTABLE positive pass: one row per allowance name,
                    // with amounts of the same name added together.
                    if (double.Parse(dr["AMT_EE"].ToString()) > 0)
                    {
                        DataRow[] drdt = dtTrx.Select("Allowance='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");
                        if (drdt.Length == 0)
                        {
                            DataRow dr2 = dtTrx.NewRow();
                            dr2["Allowance"] = dr["DESC"].ToString().Trim();
                            dr2["Amount1"] = dr["AMT_EE"].ToString().Trim();
                            dr2["IsFund1"] = dr["IS_FUND"].ToString().Trim();
                            dtTrx.Rows.Add(dr2);
                        }
                        else
                        {
                            foreach (DataRow drdt1 in drdt)
                            {
                                if (drdt1["Allowance"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    drdt1["Amount1"] = double.Parse(drdt1["Amount1"].ToString().Trim()) + double.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
                string dupStat = "0";
                //determined the negative deduction
                for (int j = 0; j < dv.Count; j++)
                {
                    DataRow dr = dv[j].Row;
                    if (double.Parse(dr["AMT_EE"].ToString()) < 0)
                    {
                        // A deduction name already in the table adds to that row. A new name takes
                        // the first row with an empty Deduction, often an allowance row, or a new
                        // row when every row is used or the table is empty. Example: rows MEAL and
                        // TRANSPORT, then in DESC order ADV -5, LOAN -100 and LOAN -20, give MEAL
                        // with ADV -5 and TRANSPORT with LOAN -120.
                        DataRow[] drdt = dtTrx.Select("Deduction='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");
                        if (drdt.Length == 0)
                        {
                            if (dtTrx.Rows.Count == 0)
                            {
                                DataRow dr2 = dtTrx.NewRow();
                                dr2["Deduction"] = dr["DESC"].ToString().Trim();
                                dr2["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                dr2["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                dtTrx.Rows.Add(dr2);
                            }
                            else
                            {
                                foreach (DataRow drdt1 in dtTrx.Rows)
                                {
                                    if (drdt1["Deduction"].ToString().Trim() == "") // no found dus mean .. add it 
                                    {
                                        drdt1["Deduction"] = dr["DESC"].ToString().Trim();
                                        drdt1["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                        drdt1["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                        dupStat = "1";
                                        break;
                                    }
                                }
                                // No row had a free Deduction slot, so the deduction gets a row of
                                // its own. dupStat is then reset for the next source row.
                                if (dupStat == "0") // add new data
                                {

                                    DataRow dr2 = dtTrx.NewRow();
                                    dr2["Deduction"] = dr["DESC"].ToString().Trim();
                                    dr2["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                    dr2["IsFund2"] = dr["IS_FUND"].ToString().Trim();

                                    dtTrx.Rows.Add(dr2);
                                }
                                dupStat = "0";
                            }
                        }
                        else
                        {
                            foreach (DataRow drdt1 in drdt)
                            {
                                if (drdt1["Deduction"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    drdt1["Amount2"] = double.Parse(drdt1["Amount2"].ToString().Trim()) + double.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            ds.Tables.Add(dtTrx);

            // A Payroll report with any grouping takes the bank table straight from the procedure
            // call and only renames it. Its columns are whatever that call returns, and no
            // CASHTYPE1 is added. Every other case builds the four-row summary below.
            if (reportUtil.ReportName == "Payroll" && (!string.IsNullOrEmpty(reportUtil.GroupBy1) || !string.IsNullOrEmpty(reportUtil.GroupBy2)))
            {
                dtTrx = employeeDAL.GetBankTrxTableWithProc(cycle, period, reportUtil, query, deplst, emplst, dbconn);
                dtTrx.TableName = "CASHTYPE";
                ds.Tables.Add(dtTrx);
            }
            else
            {
                // Each bank row must supply EMP_NO, BANK_ID and TRAN_AMT. TRAN_AMT is parsed
                // without a blank check.
                dtempl = employeeDAL.GetBankTrxTable(cycle, period, reportUtil, query, emplst, dbconn);
                dtTrx = new DataTable("CASHTYPE");
                dtTrx.Columns.Add("EMP_NO", typeof(string));
                dtTrx.Columns.Add("NAME", typeof(string));
                dtTrx.Columns.Add("AMOUNT", typeof(double));
                dtTrx.Columns.Add("COUNT", typeof(int));
                // Amounts are summed as decimal, and the counts are numbers of distinct employees
                // per category.
                decimal cashAmt = 0;
                decimal bankAmt = 0;
                decimal chequeAmt = 0;
                decimal otherAmt = 0;

                int cashCount = 0; int bankCount = 0; int chequeCount = 0; int otherCount = 0;
                int bankId;
                arrList = new ArrayList();

                if (dtempl.Rows.Count > 0)
                {
                    for (int i = 0; i < dtempl.Rows.Count; i++)
                    {
                        DataRow dr = dtempl.Rows[i];
                        string empno = dr["EMP_NO"].ToString().Trim();
                        string bank = dr["BANK_ID"].ToString().Trim().ToUpper();
                        // The float value is used only for the zero test. The sums add the same
                        // text parsed as decimal, so they carry no float rounding.
                        float tranamt = float.Parse(dr["TRAN_AMT"].ToString().Trim());

                        // BANK_ID is upper-cased before the checks. CASH and CHEQ are their own
                        // categories, any text that parses as an int counts as a bank, and
                        // everything else, including blank, is OTHER. A zero amount adds to
                        // neither the total nor the count.
                        if (bank == "CASH")
                        {
                            if (tranamt != 0)
                            {
                                cashAmt = cashAmt + decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                                // arrList is shared by all four categories, so an employee is
                                // counted only in the first category where a non-zero amount
                                // appears, though every amount is summed. Example: E1 paid 100 in
                                // cash and then 200 to a bank gives a CASH count of 1, a BANK
                                // count of 0 and a BANK amount of 200.
                                if (arrList.Contains(empno) == false)
                                {
                                    arrList.Add(empno);
                                    cashCount = cashCount + 1;
                                }
                            }
                        }
                        else if (bank == "CHEQ")
                        {
                            if (tranamt != 0)
                            {
                                chequeAmt = chequeAmt + decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                                if (arrList.Contains(empno) == false)
                                {
                                    arrList.Add(empno);
                                    chequeCount = chequeCount + 1;
                                }
                            }
                        }
                        else if (int.TryParse(bank, out bankId))
                        {
                            if (tranamt != 0)
                            {
                                bankAmt = bankAmt + decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                                if (arrList.Contains(empno) == false)
                                {
                                    arrList.Add(empno);
                                    bankCount = bankCount + 1;
                                }
                            }
                        }
                        else
                        {
                            if (tranamt != 0)
                            {
                                otherAmt = otherAmt + decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                                if (arrList.Contains(empno) == false)
                                {
                                    arrList.Add(empno);
                                    otherCount = otherCount + 1;
                                }
                            }
                        }
                    }
                }

                dr1 = null;

                // All four category rows are always added, even with no bank rows, so the summary
                // shows zeros rather than missing lines.
                dr1 = dtTrx.NewRow();
                dr1["NAME"] = "CASH";
                dr1["AMOUNT"] = Math.Round(cashAmt, 2);
                dr1["COUNT"] = cashCount;
                dtTrx.Rows.Add(dr1);

                dr1 = dtTrx.NewRow();
                dr1["NAME"] = "BANK";
                dr1["AMOUNT"] = Math.Round(bankAmt, 2);
                dr1["COUNT"] = bankCount;
                dtTrx.Rows.Add(dr1);

                dr1 = dtTrx.NewRow();
                dr1["NAME"] = "CHEQUE";
                dr1["AMOUNT"] = chequeAmt;
                dr1["COUNT"] = chequeCount;
                dtTrx.Rows.Add(dr1);

                dr1 = dtTrx.NewRow();
                dr1["NAME"] = "OTHER";
                dr1["AMOUNT"] = otherAmt;
                dr1["COUNT"] = otherCount;
                dtTrx.Rows.Add(dr1);

                // Sorting by NAME puts the rows in the order BANK, CASH, CHEQUE, OTHER, and
                // ToTable copies them in that order.
                DataView dv = new DataView(dtTrx);
                dv.Sort = "NAME";

                dtTrx = dv.ToTable();
                ds.Tables.Add(dtTrx);

                // The CASHTYPE1 copy is made only when no grouping is set at all. A Payroll report
                // with no grouping therefore gets both CASHTYPE and CASHTYPE1.
                if (string.IsNullOrEmpty(reportUtil.GroupBy1) && string.IsNullOrEmpty(reportUtil.GroupBy2))
                {
                    DataTable dt1 = dtTrx.Copy();
                    dt1.TableName = "CASHTYPE1";
                    ds.Tables.Add(dt1);
                }
            }

            // Employee list for the head count. Employees whose EMP_NO matches no EMPCODE in
            // TRXTABLE are dropped first. This match ignores grouping, and the EMP_NO value is
            // quote-escaped before it goes into the filter.
            dtempl = employeeDAL.GetEmpCountbyPeriod(query, emplst, dbconn);

            dtTrx = new DataTable("EMPCOUNT");
            dtTrx.Columns.Add("HeadCount", typeof(int));
            dtTrx.Columns.Add("DepCount", typeof(int));
            dtTrx.Columns["HeadCount"].DefaultValue = 0;
            dtTrx.Columns["DepCount"].DefaultValue = 0;

            //delete record in emptable that doesn't exist in trx table

            dr1 = dtTrx.NewRow();

            foreach (DataRow drEmp in dtempl.Rows)
            {
                DataRow[] dr = ds.Tables["TRXTABLE"].Select("EMPCODE='" + drEmp["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                if (dr.Length == 0)
                {
                    // Delete marks a row that is unchanged without removing it, so the foreach can
                    // go on. AcceptChanges then removes the marked rows, which is why Rows.Count
                    // is read after it. Example: 10 employees listed and 8 with transaction lines
                    // gives HeadCount 8.
                    drEmp.Delete();
                }
            }

            dtempl.AcceptChanges();
            dr1["HeadCount"] = dtempl.Rows.Count;


            // DepCount is the number of distinct trimmed DEPARTMENT_CODE values among the
            // remaining employees: codes D1, D1 and D2 give 2.
            arrList = new ArrayList();
            foreach (DataRow dr in dtempl.Rows)
            {
                if (!arrList.Contains(dr["DEPARTMENT_CODE"].ToString().Trim()))
                    arrList.Add(dr["DEPARTMENT_CODE"].ToString().Trim());
            }

            dr1["DepCount"] = arrList.Count;
            dtTrx.Rows.Add(dr1);

            ds.Tables.Add(dtTrx);

            //if payroll and no groupby then used emptable insted of trxtable for head icount
            if (reportUtil.ReportName == "Payroll" && (string.IsNullOrEmpty(reportUtil.GroupBy1) && string.IsNullOrEmpty(reportUtil.GroupBy2)))
            {
                DataTable dt1 = dtTrx.Copy();
                dt1.TableName = "EMPCOUNT1";
                ds.Tables.Add(dt1);
            }

            //delete rows that doesnt exist in transaction table(dtfTrx)
            foreach (DataRow drEmp in ds.Tables["EMPTABLE"].Rows)
            {
                // EMPTABLE must already exist in ds with EMP_NO, and with GB1 and GB2 when
                // grouping is set. Each row is matched to TRXTABLE on the employee and the same
                // group values. An employee row whose group has no transaction line is deleted
                // even if the employee has lines in another group.
                DataRow[] dr = null;

                if ((!string.IsNullOrEmpty(reportUtil.GroupBy1)) && (!string.IsNullOrEmpty(reportUtil.GroupBy2)))
                    dr = ds.Tables["TRXTABLE"].Select("EMPCODE='" + drEmp["EMP_NO"].ToString().Trim() + "' and GB1='" + drEmp["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2='" + drEmp["GB2"].ToString().Trim().Replace("'", "''") + "'");
                else if (!string.IsNullOrEmpty(reportUtil.GroupBy1)) //groupby1
                    dr = ds.Tables["TRXTABLE"].Select("EMPCODE='" + drEmp["EMP_NO"].ToString().Trim() + "' and GB1='" + drEmp["GB1"].ToString().Trim().Replace("'", "''") + "'");
                else //no groupby 
                    dr = ds.Tables["TRXTABLE"].Select("EMPCODE='" + drEmp["EMP_NO"].ToString().Trim().Replace("'", "''") + "' ");
                
                if (dr.Length == 0)
                {
                    drEmp.Delete();
                }

            }
            // Removes the rows marked above, leaving EMPTABLE with only the employees and groups
            // that have transaction lines.
            ds.Tables["EMPTABLE"].AcceptChanges();
        }
    }
}
