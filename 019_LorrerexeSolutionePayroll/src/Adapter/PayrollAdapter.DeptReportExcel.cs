/*
 * Builds a payroll report grouped by department or cost centre as several DataTables, placed in
 * the connection's shared DataSet and returned to the caller. The method first works out the
 * report's column layout from the pay codes posted for the chosen period, cycle and employees. It
 * then fills one row per employee in detailed mode, or one row per department or cost centre in
 * summary mode, and finally adds group subtotals and grand totals. HeaderTable, PayrollTable,
 * TotalTable and GTotal share one column order: the n-th header row matches column Alw n and
 * GTotal row n+1. Temporary lookup tables are added to DbConn.dbDataSet and removed again as the
 * method goes, so the returned DataSet holds only the report tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {

        #region Payrollphil
        /// <summary>
        /// Keys read from param: Period is a six-character year-and-month string whose first four
        /// characters are the year and last two the month. Cycle is placed inside quotes in an IN
        /// list. Employee is an already-quoted, comma-separated list placed raw inside IN (...).
        /// Summary is "N" for the per-employee report and anything else for the summary. PrintBy is
        /// "D" for department or "C" for cost centre. The method writes the number of real data
        /// columns back into param["RowCount"].
        /// </summary>
        public DataSet Get_PayrollDeptRptExcel(ref DbConnect DbConn, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Dictionary<string, Object> param)
        {
            // These three fragments are appended to the employee queries below; each stays empty,
            // and so adds no filter, unless its session setting turns it on.
            string sXQuery = string.Empty;
            string sUserQuery = string.Empty;
            string sWQuery = string.Empty;
            // A session entry named EPayrollToken must exist, because the cast result is
            // dereferenced directly; a missing token throws before any query runs.
            if (!string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery))
            {
                sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }
            if (EPayrollSession.sIsQuery == "Y")
            {
                // The user-level restriction fragment is only fetched when the session flag is
                // "Y"; any other value leaves sUserQuery empty.
                sUserQuery = TSAuth.EMS.EMSGlobal.UserQuery();
            }
            if (EPayrollSession.sIsWageHIde == "Q")
            {
                // When wage hiding is set to "Q", the session's WQuery condition is combined with
                // EMP_NO <> '' and negated. Employees matched by that combined condition are then
                // dropped from every query that appends sWQuery.
                sWQuery = " AND NOT (EMPLOYEE.EMP_NO <> '' " + EPayrollSession.WQuery + ") ";
            }

            // Roles of the tables. DTfirst becomes HeaderTable and holds the display labels.
            // DTsecond1 holds the matching internal pay-code keys in the same order, plus the
            // TRANSTYPE of each key. DTsecond becomes PayrollTable, DTthird becomes TotalTable and
            // DTfourth becomes GTotal. DTPayCode is scratch space that is reused for three
            // different queries.
            DataTable DTfirst = new DataTable();
            DataTable DTsecond = new DataTable();
            DataTable DTsecond1 = new DataTable();
            DataTable DTthird = new DataTable();
            DataTable DTfourth = new DataTable();
            DataTable DTPayCode = new DataTable();

            DTfirst.Clear();

            DataRow dataRow = null;

            string sSQLComm = string.Empty;

            // Worked example: Period "202402" gives sYear "2024" and sMonth "02".
            // DaysInMonth(2024, 2) then returns 29, so the effective-date cutoff used later is
            // '2024-02-29'. A period that is not exactly six digits either fails to parse here or
            // produces a wrong split.
            string sYear = param["Period"].ToString().Substring(0, param["Period"].ToString().Length - 2);
            string sMonth = param["Period"].ToString().Remove(0, 4);
            int rows = DateTime.DaysInMonth(int.Parse(sYear), int.Parse(sMonth));

            DTfirst.Columns.Add("HEADER", typeof(string));
            // The clone is taken after HEADER is added and before TRANSTYPE, so DTsecond1 has
            // HEADER followed by TRANSTYPE and no rows.
            DTsecond1 = DTfirst.Clone();
            DTsecond1.Columns.Add("TRANSTYPE", typeof(string));

            // DEPTNO and DEPTNAME always hold the grouping key used by the later subtotal Select.
            // In cost-centre mode the employee code below swaps cost centre into these columns and
            // department into COSTNO and COSTNAME.
            DTsecond.Columns.Add("DEPTNO", typeof(string));
            DTsecond.Columns.Add("DEPTNAME", typeof(string));
            DTsecond.Columns.Add("COSTNO", typeof(string));
            DTsecond.Columns.Add("COSTNAME", typeof(string));
            DTsecond.Columns.Add("EMPNO", typeof(string));
            DTsecond.Columns.Add("EMPNAME", typeof(string));
            DTsecond.Columns.Add("SECTIONNO", typeof(string));
            DTsecond.Columns.Add("SECTIONNAME", typeof(string));
            DTsecond.Columns.Add("NRIC", typeof(string));
            DTsecond.Columns.Add("PAYFREQ", typeof(string));
            DTsecond.Columns.Add("HDATE", typeof(string));
            DTsecond.Columns.Add("TDATE", typeof(string));
            // BSALARY is the salary from the employee's latest EMP_PROS record up to the cutoff.
            // PSALARY is the BASIC amount actually paid in the period.
            DTsecond.Columns.Add("BSALARY", typeof(double));
            DTsecond.Columns.Add("PSALARY", typeof(double));

            // TotalTable carries one row per group, with summed salaries, a head count kept as a
            // string, and the same Alw columns added below.
            DTthird.Columns.Add("DEPTNO", typeof(string));
            DTthird.Columns.Add("BSALARY", typeof(double));
            DTthird.Columns.Add("PSALARY", typeof(double));
            DTthird.Columns.Add("Headcount", typeof(string));

            // With an empty Employee list no pay-code query runs. DTPayCode then stays empty,
            // which selects the fixed-only layout below and later the empty-report branch.
            if (!string.IsNullOrEmpty(param["Employee"].ToString()))
            {
                // The WAGES exclusion sits after the SQL line-comment marker, so it has no effect
                // and WAGES rows are returned too. Only the four TRANSTYPE groups picked out below
                // use this result. Rows from trial runs (TRIAL_RUN 'T') and rows with both amounts
                // zero are excluded.
                sSQLComm = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND EMPCODE IN (" + param["Employee"].ToString() + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) --AND TRANSTYPE != 'WAGES'";
                if (!DbConn.FillTable(sSQLComm, false, ref DTPayCode))
                {
                    throw new Exception(DbConn.ErrMsg);
                }
            }

            // fixAmt numbers the data columns from 1. Every header added must increment it and add
            // the matching AlwN column to both DTsecond and DTthird. That keeps row j of DTfirst
            // and DTsecond1 aligned with column Alw(j+1); adding a header without a column would
            // shift every later value into the wrong column.
            int fixAmt = 0;

            // This branch builds the column order. First come the absence, overtime, shift and
            // rest-day pay codes, then positive allowances, then fixed employee items, then
            // deductions, then net wage, employer contributions and the wage bases.
            if (DTPayCode.Rows.Count > 0)
            {
                DataRow[] foundRows;

                // The Select filter runs in memory on the table already fetched. Index 0 is
                // PAYCODE and index 1 is TRANSTYPE, following the order of the SELECT list above.
                foundRows = DTPayCode.Select("TRANSTYPE IN ('NPL_DAY','NPL_HOUR','ABSENT')");
                if (foundRows.Length != 0)
                {
                    for (int j = 0; j < foundRows.Length; j++)
                    {
                        dataRow = DTfirst.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        DTfirst.Rows.Add(dataRow);

                        dataRow = DTsecond1.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        // Storing TRANSTYPE marks the key as a transaction-type code. Later, such
                        // codes report AMT_EE with its sign kept, instead of clamping negatives to
                        // zero as plain allowances are.
                        dataRow["TRANSTYPE"] = foundRows[j][1].ToString().Trim();
                        DTsecond1.Rows.Add(dataRow);

                        fixAmt++;
                        DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                        DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                    }
                }
                // Overtime pay codes are placed after the absence group, using the same pattern of
                // header, key and column.
                foundRows = DTPayCode.Select("TRANSTYPE IN ('OVERTIME')");
                if (foundRows.Length != 0)
                {
                    for (int j = 0; j < foundRows.Length; j++)
                    {
                        dataRow = DTfirst.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        DTfirst.Rows.Add(dataRow);

                        dataRow = DTsecond1.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        dataRow["TRANSTYPE"] = foundRows[j][1].ToString().Trim();
                        DTsecond1.Rows.Add(dataRow);

                        fixAmt++;
                        DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                        DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                    }
                }
                // Shift pay codes follow overtime.
                foundRows = DTPayCode.Select("TRANSTYPE IN ('SHIFT')");
                if (foundRows.Length != 0)
                {
                    for (int j = 0; j < foundRows.Length; j++)
                    {
                        dataRow = DTfirst.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        DTfirst.Rows.Add(dataRow);

                        dataRow = DTsecond1.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        dataRow["TRANSTYPE"] = foundRows[j][1].ToString().Trim();
                        DTsecond1.Rows.Add(dataRow);

                        fixAmt++;
                        DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                        DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                    }
                }
                // Rest-day pay codes close the transaction-type group; every allowance and fixed
                // column comes after them.
                foundRows = DTPayCode.Select("TRANSTYPE IN ('RESTDAY')");
                if (foundRows.Length != 0)
                {
                    for (int j = 0; j < foundRows.Length; j++)
                    {
                        dataRow = DTfirst.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        DTfirst.Rows.Add(dataRow);

                        dataRow = DTsecond1.NewRow();
                        dataRow["HEADER"] = foundRows[j][0].ToString().Trim();
                        dataRow["TRANSTYPE"] = foundRows[j][1].ToString().Trim();
                        DTsecond1.Rows.Add(dataRow);

                        fixAmt++;
                        DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                        DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                    }
                }

                // Only ALLOW pay codes with a non-negative AMT_EE are selected, and PCB is
                // excluded. A code that has both non-negative and negative rows in the period is
                // returned here and also by the deduction query further down, under two different
                // keys.
                sSQLComm = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND(AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN('" + param["Cycle"].ToString() + "') AND EMPCODE IN (" + param["Employee"].ToString() + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' AND TRANSTYPE IN ('ALLOW') AND (AMT_EE >= 0) AND PAYCODE <> 'PCB'";
                if (!DbConn.OpenTable(sSQLComm, false, "FindAlwCode"))
                {
                    // A failed OpenTable only copies the error into ErrMsg and execution
                    // continues. Only the FillTable calls in this method throw on failure.
                    ErrMsg = DbConn.ErrMsg;
                }
                if (DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count > 0)
                {
                    for (int k = 0; k < DbConn.dbDataSet.Tables["FindAlwCode"].Rows.Count; k++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["FindAlwCode"].Rows[k];

                        string sAlwDesc = string.Empty;
                        // The description is looked up for the year formed by the first four
                        // characters of Period, so a code without a row for that year falls back
                        // to the raw code.
                        sSQLComm = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + dr["PAYCODE"].ToString().Trim() + "' AND YEAR = " + param["Period"].ToString().Substring(0, 4);
                        if (!DbConn.OpenTable(sSQLComm, false, "FindAlwDesc"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            // A blank description also falls back to the pay code, so the header
                            // cell is never empty for an allowance.
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                sAlwDesc = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                sAlwDesc = dr["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            sAlwDesc = dr["PAYCODE"].ToString().Trim();
                        }

                        // The header shows the readable description, while DTsecond1 keeps the raw
                        // pay code as the key used in every amount query. TRANSTYPE is left empty,
                        // which later makes negative amounts in this column show as zero.
                        dataRow = DTfirst.NewRow();
                        dataRow["HEADER"] = sAlwDesc;
                        DTfirst.Rows.Add(dataRow);

                        dataRow = DTsecond1.NewRow();
                        dataRow["HEADER"] = dr["PAYCODE"].ToString().Trim();
                        DTsecond1.Rows.Add(dataRow);

                        fixAmt++;
                        DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                        DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                        // The description table is removed on every pass, so the next code's
                        // lookup reads a table built for that code and the returned DataSet does
                        // not carry it.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }

                // The allowance-code list is no longer needed once its headers and columns exist.
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwCode"]);

                // From here on the display label and the internal key differ. Keys ending in _1
                // take the employee share (AMT_EE) and keys ending in _2 take the employer share
                // (AMT_ER) when amounts are read later.
                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "GROSS WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                // GROSS_WAGE has no TRANSTYPE, so it falls into the plain-allowance path later,
                // where a negative total is reported as zero.
                dataRow["HEADER"] = "GROSS_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE EPF";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                // EPF_EMP_1 is expanded later into both EPF_EMP and EPFVOL_EMP, so this column
                // includes voluntary contributions.
                dataRow["HEADER"] = "EPF_EMP_1";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE SOCSO";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "SOCSO_EMP_1";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE EIS";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EIS_EMP_1";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE PCB";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                // PCB is read as AMT_EE. It is also excluded from the allowance and deduction
                // queries, so it appears only in this column.
                dataRow["HEADER"] = "PCB";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                // This picks the ALLOW codes with a negative AMT_EE. Together with the query above
                // it splits each allowance code by the sign of its amounts.
                sSQLComm = "SELECT DISTINCT PAYCODE, TRANSTYPE FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND(AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN('" + param["Cycle"].ToString() + "') AND EMPCODE IN (" + param["Employee"].ToString() + ") AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND TRANSTYPE != 'WAGES' AND TRANSTYPE IN ('ALLOW') AND (AMT_EE < 0) AND PAYCODE <> 'PCB'";
                if (!DbConn.OpenTable(sSQLComm, false, "FindDedCode"))
                {
                    ErrMsg = DbConn.ErrMsg;
                }
                if (DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count > 0)
                {
                    for (int j = 0; j < DbConn.dbDataSet.Tables["FindDedCode"].Rows.Count; j++)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["FindDedCode"].Rows[j];

                        string sAlwDesc = string.Empty;
                        sSQLComm = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = '" + dr["PAYCODE"].ToString().Trim() + "' AND YEAR = " + param["Period"].ToString().Substring(0, 4);
                        if (!DbConn.OpenTable(sSQLComm, false, "FindAlwDesc"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindAlwDesc"].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim()))
                            {
                                sAlwDesc = DbConn.dbDataSet.Tables["FindAlwDesc"].Rows[0]["DESC"].ToString().Trim();
                            }
                            else
                            {
                                sAlwDesc = dr["PAYCODE"].ToString().Trim();
                            }
                        }
                        else
                        {
                            sAlwDesc = dr["PAYCODE"].ToString().Trim();
                        }

                        dataRow = DTfirst.NewRow();
                        dataRow["HEADER"] = sAlwDesc;
                        DTfirst.Rows.Add(dataRow);

                        dataRow = DTsecond1.NewRow();
                        // The _DEDC suffix keeps the deduction key distinct from the same code's
                        // allowance key. It is removed again whenever the pay code is needed for a
                        // query.
                        dataRow["HEADER"] = dr["PAYCODE"].ToString().Trim() + "_DEDC";
                        DTsecond1.Rows.Add(dataRow);

                        fixAmt++;
                        DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                        DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                        // This clears the per-code description table, as in the allowance loop.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindAlwDesc"]);
                    }
                }

                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindDedCode"]);


                dataRow = DTfirst.NewRow();
                // Net wage comes after all deduction columns.
                dataRow["HEADER"] = "Net Wage";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "NETT_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "ER EPF";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                // Employer EPF uses the same two pay codes as the employee column but reads
                // AMT_ER.
                dataRow["HEADER"] = "EPF_EMP_2";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "ER SOCSO";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "SOCSO_EMP_2";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "ER EIS";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EIS_EMP_2";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                // EMPLOYER HRD

                dataRow = DTfirst.NewRow();
                // HRD is read as AMT_ER, the employer side, in both the per-row and the
                // grand-total code.
                dataRow["HEADER"] = "HRD";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "HRD";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));


                dataRow = DTfirst.NewRow();
                // The four wage-base columns are read as AMT_EE. HRD_WAGE alone is taken from
                // YTDEMPL instead of P_HTRX.
                dataRow["HEADER"] = "EPF WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EPF_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "SOCSO WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "SOCSO_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EIS WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EIS_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));


                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "HRD WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "HRD_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
            }
            else
            {
                // When no pay codes were found, the layout holds just the same fixed columns
                // (GROSS WAGE to HRD WAGE), with no transaction-type, allowance or deduction
                // columns.
                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "GROSS WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "GROSS_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE EPF";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EPF_EMP_1";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE SOCSO";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "SOCSO_EMP_1";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE EIS";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EIS_EMP_1";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EE PCB";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "PCB";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "Net Wage";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "NETT_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "ER EPF";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EPF_EMP_2";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "ER SOCSO";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "SOCSO_EMP_2";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "ER EIS";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EIS_EMP_2";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                // EMPLOYER HRD

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "HRD";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "HRD";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EPF WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EPF_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "SOCSO WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "SOCSO_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "EIS WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "EIS_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));

                dataRow = DTfirst.NewRow();
                dataRow["HEADER"] = "HRD WAGE";
                DTfirst.Rows.Add(dataRow);

                dataRow = DTsecond1.NewRow();
                dataRow["HEADER"] = "HRD_WAGE";
                DTsecond1.Rows.Add(dataRow);

                fixAmt++;
                DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
            }



            // RowCount tells the caller how many AlwN columns carry real data, before the padding
            // below is added.
            param["RowCount"] = fixAmt;

            // Padding gives DTsecond and DTthird columns Alw1 to Alw150 whenever fewer than 150
            // were built. For example, fixAmt 20 adds Alw21 to Alw150, which is 130 more columns.
            // At 150 or more the loop adds nothing.
            if (fixAmt < 151)
            {
                for (int j = fixAmt; j < 150; j++)
                {
                    fixAmt++;
                    DTsecond.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                    DTthird.Columns.Add("Alw" + fixAmt.ToString(), typeof(double));
                }
            }



            // HeaderTable is added in every case, including the empty report.
            DTfirst.TableName = "HeaderTable";
            DbConn.dbDataSet.Tables.Add(DTfirst);

            // DTPayCode still holds the pay-code list from the layout step, so this test repeats
            // the branch choice made above.
            if (DTPayCode.Rows.Count > 0)
            {
                // DTPayCode is replaced so it can hold employees in detailed mode, or groups in
                // summary mode.
                DTPayCode = new DataTable();

                double dGTotalPSalary = 0.00;
                double dGTotalSub = 0.00;
                string sEmp = string.Empty;
                // The head count only gets a value in the grand-total section, where it is set to
                // zero before use.
                int dGTotalHeadCount;

                // FIND EMPLOYEE LIST OF SUMMARISE REPORT BY COST CENTRE OR DEPARTMENT
                if (param["Summary"].ToString() == "N")
                {
                    // The ordering keeps each group's employees together, sorted by employee
                    // number. With any PrintBy other than "D" or "C" no ordering is added.
                    string sOrderBy = string.Empty;
                    if (param["PrintBy"].ToString() == "D")
                    {
                        sOrderBy = "ORDER BY EMP_PROS.DEPARTMENT,EMPLOYEE.EMP_NO";
                    }
                    else if (param["PrintBy"].ToString() == "C")
                    {
                        sOrderBy = "ORDER BY EMP_PROS.COST_CENTRE,EMPLOYEE.EMP_NO";
                    }

                    // For each employee this picks the EMP_PROS record whose effective date is the
                    // latest on or before the month's last day, and whose CAREERID is the highest
                    // up to that date. NRIC falls back to the passport number when the new IC is
                    // empty. The session filters and the ordering are appended at the end.
                    sSQLComm = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CASE WHEN EMPLOYEE.NEW_IC<> NULL THEN EMPLOYEE.NEW_IC WHEN EMPLOYEE.NEW_IC <> '' THEN EMPLOYEE.NEW_IC ELSE EMPLOYEE.PASSPORT_NO END AS NRIC,EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.IS_SEMI_MTH, PAY_EFFECTIVE_DATE,EMP_PROS.DEPARTMENT, EMP_PROS.COST_CENTRE, EMP_PROS.SECTION,(SELECT[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMP_PROS.DEPARTMENT) AS DEPARTMENT_DESC, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMP_PROS.COST_CENTRE) AS COST_CENTRE_DESC,(SELECT[DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE = EMP_PROS.SECTION) AS SECTION_DESC,EMP_PROS.NEW_SALARY FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "') AND EMPLOYEE.EMP_NO IN (" + param["Employee"].ToString() + ") AND CAREERID = (SELECT MAX(CAREERID) FROM dbo.EMP_PROS WHERE EMP_NO = EMPLOYEE.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "')" + sXQuery + sUserQuery + sWQuery + sOrderBy;
                }
                else
                { 
                    // In summary mode the employee set is narrowed to those with any P_HTRX row in
                    // the period. That set is rebuilt as a quoted list because later queries need
                    // it in IN clauses.
                    sSQLComm = "SELECT DISTINCT EMPCODE FROM P_HTRX WHERE EMPCODE IN (" + param["Employee"].ToString() + ")  AND PERIOD = '" + param["Period"].ToString() + "' ORDER BY EMPCODE";
                    if (!DbConn.OpenTable(sSQLComm, false, "NewSummaryEmp"))
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }
                    if (DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count > 0)
                    {
                        for (int h = 0; h < DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count; h++)
                        {
                            // Builds a quoted list such as 'A' ,'B'. Each code is quoted and
                            // escaped, and every code except the last is followed by a separator.
                            sEmp += "'" + EscapeSqlLiteral(DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows[h]["EMPCODE"].ToString().Trim());
                            if (h != DbConn.dbDataSet.Tables["NewSummaryEmp"].Rows.Count - 1)
                            {
                                sEmp += "' ,";
                            }
                            else
                            {
                                sEmp += "'";
                            }
                        }

                        // The temporary employee list is removed only when it had rows.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["NewSummaryEmp"]);
                    }
                    if (param["PrintBy"].ToString() == "D")
                    {
                        // One row per department, with NEW_SALARY summed over the employees in
                        // sEmp using each one's latest effective record up to the cutoff.
                        sSQLComm = "SELECT DISTINCT EMP_PROS.DEPARTMENT AS DEPARTMENT_CODE, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = EMP_PROS.DEPARTMENT) AS DEPARTMENT_NAME, SUM(NEW_SALARY) AS NEW_SALARY FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "') AND EMPLOYEE.EMP_NO IN (" + sEmp + ") " + sXQuery + sUserQuery + sWQuery + " GROUP BY EMP_PROS.DEPARTMENT ORDER BY EMP_PROS.DEPARTMENT";
                    }
                    else if (param["PrintBy"].ToString() == "C")
                    {
                        // The cost-centre variant groups the same salary sum by
                        // EMP_PROS.COST_CENTRE.
                        sSQLComm = "SELECT DISTINCT EMP_PROS.COST_CENTRE AS COST_CENTRE_CODE, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMP_PROS.COST_CENTRE) AS COST_CENTRE_NAME, SUM(NEW_SALARY) AS NEW_SALARY FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "') AND EMPLOYEE.EMP_NO IN (" + sEmp + ") " + sXQuery + sUserQuery + sWQuery + " GROUP BY EMP_PROS.COST_CENTRE ORDER BY EMP_PROS.COST_CENTRE";
                    }

                }

                // Unlike OpenTable, a failure here stops the report with an exception.
                if(!DbConn.FillTable(sSQLComm, false, ref DTPayCode))
                {
                    throw new Exception(DbConn.ErrMsg);
                }

                // FIND BASIC PAID TO EACH EMPLOYEE AND PAYCODE
                for (int i = 0; i < DTPayCode.Rows.Count; i++)
                {

                    // In detailed mode, an employee with no P_HTRX row at all in the period is
                    // left out of PayrollTable entirely. That leaves the employee out of the head
                    // count and subtotals as well.
                    bool EmpEmptyRecord = false;
                    // SKIP EMPLOYEES WITHOUT ANY PAYROLL RECORD IN THE PERIOD
                    if (param["Summary"].ToString() == "N")
                    {
                        // The existence check ignores cycle and trial-run status, so any
                        // transaction row in the period keeps the employee.
                        sSQLComm = "SELECT * FROM P_HTRX WHERE EMPCODE = '" + EscapeSqlLiteral(DTPayCode.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PERIOD = '" + param["Period"].ToString() + "'";
                        if (!DbConn.OpenTable(sSQLComm, false, "FindEmptyRecord"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["FindEmptyRecord"].Rows.Count == 0)
                        {
                            EmpEmptyRecord = true;
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindEmptyRecord"]);
                    }
                    DateTime HiredDate = new DateTime();
                    DateTime TerminationDate = new DateTime();
                    // A row is created on every pass but added to DTsecond only when the employee
                    // was not skipped.
                    dataRow = DTsecond.NewRow();

                    if (!EmpEmptyRecord)
                    {
                        if (param["Summary"].ToString() == "N")
                        {
                            dataRow["EMPNO"] = DTPayCode.Rows[i]["EMP_NO"].ToString().Trim();
                            dataRow["EMPNAME"] = DTPayCode.Rows[i]["EMP_NAME"].ToString().Trim();
                            dataRow["NRIC"] = DTPayCode.Rows[i]["NRIC"].ToString().Trim();
                            if (param["PrintBy"].ToString() == "D")
                            {
                                dataRow["DEPTNO"] = DTPayCode.Rows[i]["DEPARTMENT"].ToString().Trim();
                                dataRow["DEPTNAME"] = DTPayCode.Rows[i]["DEPARTMENT_DESC"].ToString().Trim();
                                dataRow["COSTNO"] = DTPayCode.Rows[i]["COST_CENTRE"].ToString().Trim();
                                dataRow["COSTNAME"] = DTPayCode.Rows[i]["COST_CENTRE_DESC"].ToString().Trim();
                            }
                            else if (param["PrintBy"].ToString() == "C")
                            {
                                // In cost-centre mode the cost centre goes into DEPTNO and
                                // DEPTNAME, and the department into COSTNO and COSTNAME. This lets
                                // the subtotal step filter on DEPTNO in both modes.
                                dataRow["DEPTNO"] = DTPayCode.Rows[i]["COST_CENTRE"].ToString().Trim();
                                dataRow["DEPTNAME"] = DTPayCode.Rows[i]["COST_CENTRE_DESC"].ToString().Trim();
                                dataRow["COSTNO"] = DTPayCode.Rows[i]["DEPARTMENT"].ToString().Trim();
                                dataRow["COSTNAME"] = DTPayCode.Rows[i]["DEPARTMENT_DESC"].ToString().Trim();
                            }
                            dataRow["SECTIONNO"] = DTPayCode.Rows[i]["SECTION"].ToString().Trim();
                            dataRow["SECTIONNAME"] = DTPayCode.Rows[i]["SECTION_DESC"].ToString().Trim();
                            if (!string.IsNullOrEmpty(DTPayCode.Rows[i]["HIRED_DATE"].ToString().Trim()))
                            {
                                // Dates are re-parsed from their string form and written as
                                // dd/MM/yyyy. An empty value leaves the cell unset.
                                HiredDate = (DateTime)Convert.ToDateTime(DTPayCode.Rows[i]["HIRED_DATE"].ToString().Trim());
                                dataRow["HDATE"] = HiredDate.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(DTPayCode.Rows[i]["TERMINATION_DATE"].ToString().Trim()))
                            {
                                TerminationDate = (DateTime)Convert.ToDateTime(DTPayCode.Rows[i]["TERMINATION_DATE"].ToString().Trim());
                                dataRow["TDATE"] = TerminationDate.ToString("dd/MM/yyyy");
                            }
                            if (!string.IsNullOrEmpty(DTPayCode.Rows[i]["IS_SEMI_MTH"].ToString().Trim()))
                            {
                                // Only "T" means semi-monthly; any other value, or an empty one,
                                // is reported as Monthly.
                                if (DTPayCode.Rows[i]["IS_SEMI_MTH"].ToString().Trim() == "T")
                                {
                                    dataRow["PAYFREQ"] = "Semi Monthly";
                                }
                                else
                                {
                                    dataRow["PAYFREQ"] = "Monthly";
                                }
                            }
                            else
                            {
                                dataRow["PAYFREQ"] = "Monthly";
                            }
                        }
                        else
                        {
                            if (param["PrintBy"].ToString() == "D")
                            {
                                // Summary rows carry only the group code and name. Employee
                                // columns stay empty.
                                dataRow["DEPTNO"] = DTPayCode.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                                dataRow["DEPTNAME"] = DTPayCode.Rows[i]["DEPARTMENT_NAME"].ToString().Trim();
                            }
                            else if (param["PrintBy"].ToString() == "C")
                            {
                                dataRow["DEPTNO"] = DTPayCode.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                                dataRow["DEPTNAME"] = DTPayCode.Rows[i]["COST_CENTRE_NAME"].ToString().Trim();
                            }
                        }

                        if (!string.IsNullOrEmpty(DTPayCode.Rows[i]["NEW_SALARY"].ToString().Trim()))
                        {
                            // BSALARY is rounded to two decimals. It stays DBNull when NEW_SALARY
                            // is empty, which the subtotal and grand-total code treat as zero.
                            dataRow["BSALARY"] = Math.Round(Convert.ToDouble(DTPayCode.Rows[i]["NEW_SALARY"].ToString().Trim()), 2);
                        }

                        // NEW BASIC SALARY HERE
                        if (param["Summary"].ToString() == "N")
                        {
                            // Detailed mode sums this employee's BASIC AMT_EE for the period and
                            // cycle, excluding trial runs, into a single grouped row.
                            sSQLComm = "SELECT PAYCODE, SUM(AMT_EE) AMT_EE FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND EMPCODE = '" + EscapeSqlLiteral(DTPayCode.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC' GROUP BY PAYCODE";
                        }
                        else
                        {
                            if (param["PrintBy"].ToString() == "D")
                            {
                                // In summary mode this first finds which sEmp employees belong to
                                // this group on their latest effective record, so that BASIC is
                                // summed only over them.
                                sSQLComm = "SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sEmp + ") AND DEPARTMENT = '" + DTPayCode.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "')";
                            }
                            else if (param["PrintBy"].ToString() == "C")
                            {
                                sSQLComm = "SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sEmp + ") AND COST_CENTRE = '" + DTPayCode.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN (SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "')";
                            }
                            if (!DbConn.OpenTable(sSQLComm, false, "PSE"))
                            {
                                ErrMsg = DbConn.ErrMsg;
                            }
                            string sListEmployees = string.Empty;
                            if (DbConn.dbDataSet.Tables["PSE"].Rows.Count > 0)
                            {
                                for (int k = 0; k < DbConn.dbDataSet.Tables["PSE"].Rows.Count; k++)
                                {
                                    sListEmployees += "'" + EscapeSqlLiteral(DbConn.dbDataSet.Tables["PSE"].Rows[k]["EMP_NO"].ToString().Trim());
                                    if (k != DbConn.dbDataSet.Tables["PSE"].Rows.Count - 1)
                                    {
                                        sListEmployees += "' ,";
                                    }
                                    else
                                    {
                                        sListEmployees += "'";
                                    }
                                }
                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["PSE"]);
                            }
                            else
                            {
                                // With no matching employees the list becomes '', which keeps the
                                // IN clause valid and matches only an empty employee code.
                                sListEmployees = "''";
                            }
                            if (param["PrintBy"].ToString() == "D")
                            {
                                // When the session's encryption flag is on, BO.Query.Decrypt wraps
                                // AMT_EE so the amount column is returned in readable form.
                                // DISTINCT applies to each pair of employee and amount.
                                sSQLComm = "SELECT DISTINCT EMPCODE, " + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND EMPCODE IN (SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sListEmployees + ") AND DEPARTMENT = '" + DTPayCode.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "')) AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC'";
                            }
                            else if (param["PrintBy"].ToString() == "C")
                            {
                                sSQLComm = "SELECT DISTINCT EMPCODE, " + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND EMPCODE IN (SELECT EMP_PROS.EMP_NO FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + sListEmployees + ") AND COST_CENTRE = '" + DTPayCode.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND PAY_EFFECTIVE_DATE IN(SELECT MAX(PAY_EFFECTIVE_DATE) FROM EMP_PROS WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO AND PAY_EFFECTIVE_DATE <= '" + sYear + "-" + sMonth + "-" + rows + "')) AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'BASIC'";
                            }
                        }
                        // The result is read back by name from DbConn.dbDataSet as "PaidSalary".
                        if (!MultiCurrencyHelper.OpenTable(DbConn, sSQLComm, false, "PaidSalary"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        if (DbConn.dbDataSet.Tables["PaidSalary"].Rows.Count > 0)
                        {
                            if (param["Summary"].ToString() == "N")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    // Detailed mode reads only the first row, which is the single
                                    // BASIC group for this employee.
                                    dataRow["PSALARY"] = Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[0]["AMT_EE"].ToString().Trim()), 2);
                                }
                                else
                                {
                                    dataRow["PSALARY"] = 0.00;
                                }
                            }
                            else
                            {
                                // Each amount is rounded to two decimals before it is added. For
                                // example, 1200.456 and 800.333 become 1200.46 + 800.33 = 2000.79.
                                double dTotal = 0.00;
                                for (int i1 = 0; i1 < DbConn.dbDataSet.Tables["PaidSalary"].Rows.Count; i1++)
                                {
                                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["PaidSalary"].Rows[i1]["AMT_EE"].ToString().Trim()))
                                    {
                                        dTotal = dTotal + Math.Round(Convert.ToDouble(DbConn.dbDataSet.Tables["PaidSalary"].Rows[i1]["AMT_EE"].ToString().Trim()), 2);
                                    }
                                }
                                dataRow["PSALARY"] = Math.Round(Convert.ToDouble(dTotal), 2);
                                dGTotalPSalary = Math.Round(Convert.ToDouble(dTotal), 2);
                            }
                        }
                        else
                        {
                            // With no BASIC rows PSALARY is set to 0, so PSALARY is never DBNull
                            // on an added row.
                            dataRow["PSALARY"] = 0.00;
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["PaidSalary"]);

                        // Row j of DTsecond1 fills column Alw(j+1), so this loop depends on the
                        // order the layout section built.
                        if (DTsecond1.Rows.Count > 0)
                        {
                            for (int j = 0; j < DTsecond1.Rows.Count; j++)
                            {
                                string sPayCode = string.Empty;
                                if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2")
                                {
                                    // The value holds two codes with a quote-comma-quote between
                                    // them. Placed inside IN ('...') it becomes IN
                                    // ('EPF_EMP','EPFVOL_EMP'), so both are counted.
                                    sPayCode = "EPF_EMP','EPFVOL_EMP";
                                }
                                else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2")
                                {
                                    sPayCode = "SOCSO_EMP";
                                }
                                else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2")
                                {
                                    sPayCode = "EIS_EMP";
                                }
                                else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_WAGE")
                                {
                                    sPayCode = "EPF_WAGE";
                                }
                                else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_WAGE")
                                {
                                    sPayCode = "SOCSO_WAGE";
                                }
                                else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_WAGE")
                                {
                                    sPayCode = "EIS_WAGE";
                                }
                                else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD_WAGE")
                                {
                                    sPayCode = "HRD_WAGE";
                                }
                                else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length > 5 && DTsecond1.Rows[j]["HEADER"].ToString().Trim().Substring(DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length - 5) == "_DEDC")
                                {
                                    sPayCode = DTsecond1.Rows[j]["HEADER"].ToString().Trim().Substring(0, DTsecond1.Rows[j]["HEADER"].ToString().Trim().IndexOf("_DEDC"));
                                }
                                else
                                {
                                    // Every other key, such as GROSS_WAGE, PCB, NETT_WAGE, HRD or
                                    // an allowance code, is queried as a pay code exactly as
                                    // written.
                                    sPayCode = DTsecond1.Rows[j]["HEADER"].ToString().Trim();
                                }

                                if (param["Summary"].ToString() == "N")
                                {
                                    if (sPayCode == "HRD_WAGE")
                                    {
                                        // HRD_WAGE comes from YTDEMPL instead of P_HTRX,
                                        // restricted to this employee, period and cycle with a
                                        // non-zero HRD wage. ISNULL turns an empty sum into 0.
                                        sSQLComm = "SELECT 'HRD_WAGE' AS [PAYCODE],  ISNULL(SUM(HRD_WAGE),0) AS AMT_EE, SUM(0) AS AMT_ER FROM YTDEMPL WHERE PERIOD = " + param["Period"].ToString() + "AND EMP_CODE = '" + EscapeSqlLiteral(DTPayCode.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND (HRD_WAGE <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "')";
                                    }
                                    else if (sPayCode.Contains("EPF_EMP"))
                                    {
                                        // The inner query renames EPFVOL_EMP to EPF_EMP and the
                                        // outer query regroups, so both codes add up to one row.
                                        // Reading Rows[0] then gives their combined amount.
                                        sSQLComm = "SELECT A.PAYCODE, SUM(A.AMT_EE) [AMT_EE], SUM(A.AMT_ER) [AMT_ER] FROM (SELECT CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN 'EPF_EMP' ELSE LTRIM(RTRIM(PAYCODE)) END PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + "AND EMPCODE = '" + EscapeSqlLiteral(DTPayCode.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE IN ('" + sPayCode + "') GROUP BY PAYCODE) A GROUP BY A.PAYCODE";
                                    }
                                    else
                                    {
                                        // Returns at most one row, because it is grouped on a
                                        // single pay code.
                                        sSQLComm = "SELECT PAYCODE,  SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + "AND EMPCODE = '" + EscapeSqlLiteral(DTPayCode.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + sPayCode + "' GROUP BY PAYCODE";
                                    }
                                }
                                else
                                {
                                    if (param["PrintBy"].ToString() == "D")
                                    {
                                        if (sPayCode == "HRD_WAGE")
                                        {
                                            // The summary HRD wage joins YTDEMPL to P_HTRX. It
                                            // keeps only the department's employees who have a
                                            // non-zero employer HRD entry, then sums their HRD
                                            // wage.
                                            sSQLComm = @"SELECT 'HRD_WAGE' [PAYCODE], ISNULL(SUM(HRD_WAGE),0) [AMT_EE], SUM(0) [AMT_ER]
FROM dbo.YTDEMPL INNER JOIN dbo.P_HTRX ON P_HTRX.EMPCODE = YTDEMPL.EMP_CODE AND P_HTRX.PERIOD = YTDEMPL.PERIOD
WHERE YTDEMPL.PERIOD = " + param["Period"].ToString() + @"
AND DEPARTMENT = '" + DTPayCode.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + @"' AND (HRD_WAGE <> 0)
AND YTDEMPL.CYCLE IN ('" + param["Cycle"].ToString() + @"') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'HRD' AND P_HTRX.AMT_ER <> 0 
AND EMPCODE IN (" + sEmp + @") GROUP BY PAYCODE";
                                        }
                                        else if (sPayCode.Contains("EPF_EMP"))
                                        {
                                            // In summary mode the group filter uses P_HTRX's own
                                            // DEPARTMENT column, together with the sEmp employee
                                            // list.
                                            sSQLComm = "SELECT A.PAYCODE, SUM(A.AMT_EE) [AMT_EE], SUM(A.AMT_ER) [AMT_ER] FROM (SELECT CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN 'EPF_EMP' ELSE LTRIM(RTRIM(PAYCODE)) END PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + "AND EMPCODE IN (" + sEmp + ") AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND DEPARTMENT = '" + DTPayCode.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE IN ('" + sPayCode + "') GROUP BY PAYCODE) A GROUP BY A.PAYCODE";
                                        }
                                        else
                                        {
                                            // Both amount columns are wrapped by Decrypt here, as
                                            // in the paid-salary query.
                                            sSQLComm = "SELECT PAYCODE, SUM(" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AS AMT_EE, SUM(" + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ") AS AMT_ER FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND DEPARTMENT = '" + DTPayCode.Rows[i]["DEPARTMENT_CODE"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + sPayCode + "' AND EMPCODE IN (" + sEmp + ") GROUP BY PAYCODE";
                                        }
                                    }
                                    else if (param["PrintBy"].ToString() == "C")
                                    {
                                        // The cost-centre variants filter on P_HTRX.COSTCENTER in
                                        // the same way as the department queries.
                                        if (sPayCode == "HRD_WAGE")
                                        {
                                            sSQLComm = @"SELECT 'HRD_WAGE' [PAYCODE], ISNULL(SUM(HRD_WAGE),0) [AMT_EE], SUM(0) [AMT_ER]
FROM dbo.YTDEMPL INNER JOIN dbo.P_HTRX ON P_HTRX.EMPCODE = YTDEMPL.EMP_CODE AND P_HTRX.PERIOD = YTDEMPL.PERIOD
WHERE YTDEMPL.PERIOD = " + param["Period"].ToString() + @"
AND COSTCENTER = '" + DTPayCode.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + @"' AND (HRD_WAGE <> 0)
AND YTDEMPL.CYCLE IN ('" + param["Cycle"].ToString() + @"') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = 'HRD' AND P_HTRX.AMT_ER <> 0 
AND EMPCODE IN (" + sEmp + @") GROUP BY PAYCODE";
                                        }
                                        else if (sPayCode.Contains("EPF_EMP"))
                                        {
                                            sSQLComm = "SELECT A.PAYCODE, SUM(A.AMT_EE) [AMT_EE], SUM(A.AMT_ER) [AMT_ER] FROM (SELECT CASE WHEN PAYCODE = 'EPFVOL_EMP' THEN 'EPF_EMP' ELSE LTRIM(RTRIM(PAYCODE)) END PAYCODE, SUM(AMT_EE) AS AMT_EE, SUM(AMT_ER) AS AMT_ER FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + "AND EMPCODE IN (" + sEmp + ") AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND COSTCENTER = '" + DTPayCode.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE IN ('" + sPayCode + "') GROUP BY PAYCODE) A GROUP BY A.PAYCODE";
                                        }
                                        else
                                        {
                                            sSQLComm = "SELECT PAYCODE, SUM(" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AS AMT_EE, SUM(" + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ") AS AMT_ER FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND COSTCENTER = '" + DTPayCode.Rows[i]["COST_CENTRE_CODE"].ToString().Trim() + "' AND (AMT_EE <> 0 OR AMT_ER <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + sPayCode + "' AND EMPCODE IN (" + sEmp + ") GROUP BY PAYCODE";
                                        }
                                    }
                                }
                                // Every key is looked up into the same table name, and that table
                                // is removed at the end of each pass.
                                if (!MultiCurrencyHelper.OpenTable(DbConn, sSQLComm, false, "FindPayCode"))
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                }
                                if (DbConn.dbDataSet.Tables["FindPayCode"].Rows.Count > 0)
                                {
                                    // The employer keys (_2 and HRD) read AMT_ER. An empty value
                                    // leaves the cell DBNull.
                                    if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()))
                                        {
                                            // The code writes "ALW" while the columns were created
                                            // as "Alw". The lookup still succeeds because
                                            // DataColumnCollection falls back to a
                                            // case-insensitive name match when there is no exact
                                            // match.
                                            dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim());
                                        }
                                    }
                                    else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_1")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                    }
                                    else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length > 5 && DTsecond1.Rows[j]["HEADER"].ToString().Trim().Substring(DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length - 5) == "_DEDC")
                                    {
                                        // A deduction column shows only a negative AMT_EE; zero or
                                        // positive totals show 0. For example, -150 stays -150 and
                                        // 20 becomes 0.
                                        if (Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()) < 0)
                                        {
                                            dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                        else
                                        {
                                            dataRow["ALW" + (j + 1).ToString()] = 0.00;
                                        }
                                    }
                                    else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "PCB")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                    }
                                    else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "NETT_WAGE")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                    }
                                    else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_WAGE" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_WAGE" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_WAGE" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD_WAGE")
                                    {
                                        if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                        {
                                            dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                    }
                                    else
                                    {
                                        // Keys without TRANSTYPE that reach this point are
                                        // positive allowances and GROSS_WAGE. Their negative or
                                        // empty totals show as 0.
                                        if (string.IsNullOrEmpty(DTsecond1.Rows[j]["TRANSTYPE"].ToString().Trim()))
                                        {
                                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                            {
                                                if (Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()) >= 0)
                                                {
                                                    dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                                }
                                                else
                                                {
                                                    dataRow["ALW" + (j + 1).ToString()] = 0.00;
                                                }
                                            }
                                            else
                                            {
                                                dataRow["ALW" + (j + 1).ToString()] = 0.00;
                                            }
                                        }
                                        else
                                        {
                                            // Transaction-type codes keep the signed AMT_EE. An
                                            // empty value leaves the cell DBNull instead of 0.
                                            if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                            {
                                                dataRow["ALW" + (j + 1).ToString()] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // A key with no matching transactions shows 0 for this
                                    // employee or group.
                                    dataRow["ALW" + (j + 1).ToString()] = 0;
                                }

                                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindPayCode"]);
                            }
                        }

                        // Only rows that passed the empty-record check reach PayrollTable.
                        DTsecond.Rows.Add(dataRow);
                    }
                }
                DTsecond.TableName = "PayrollTable";
                DbConn.dbDataSet.Tables.Add(DTsecond);

                // Group subtotals are built only in detailed mode. Summary rows are already per
                // group.
                if (param["Summary"].ToString() == "N")
                {
                    string sSQLCommand = string.Empty;
                    string sSQLCommand1 = string.Empty;
                    if (param["PrintBy"].ToString() == "D")
                    {
                        // The group list comes from the employees' EMP_PROS records with no period
                        // or effective-date limit. A group with no PayrollTable rows still gets a
                        // TotalTable row, with head count 0 and zero totals.
                        sSQLComm = "SELECT DISTINCT DEPARTMENT FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + param["Employee"].ToString() + ") " + sXQuery + sUserQuery + sWQuery + "ORDER BY DEPARTMENT";
                    }
                    else if (param["PrintBy"].ToString() == "C")
                    {
                        sSQLComm = "SELECT DISTINCT COST_CENTRE FROM EMPLOYEE INNER JOIN EMP_PROS ON EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO WHERE EMP_PROS.EMP_NO IN (" + param["Employee"].ToString() + ") " + sXQuery + sUserQuery + sWQuery + "ORDER BY COST_CENTRE";
                    }

                    // DTPayCode is reused a third time. FillTable fills the table passed by
                    // reference.
                    if (!DbConn.FillTable(sSQLComm, false, ref DTPayCode))
                    {
                        throw new Exception(DbConn.ErrMsg);
                    }
                    if (DTPayCode.Rows.Count > 0)
                    {
                        for (int j = 0; j < DTPayCode.Rows.Count; j++)
                        {
                            dataRow = DTthird.NewRow();
                            string sDept = string.Empty;
                            if (param["PrintBy"].ToString() == "D")
                            {
                                sDept = DTPayCode.Rows[j]["DEPARTMENT"].ToString().Trim();
                            }
                            else if (param["PrintBy"].ToString() == "C")
                            {
                                sDept = DTPayCode.Rows[j]["COST_CENTRE"].ToString().Trim();
                            }
                            dataRow["DEPTNO"] = sDept;
                            DataRow[] foundRows;
                            // Matching on DEPTNO works in both modes because of the swap made when
                            // the employee rows were built.
                            foundRows = DbConn.dbDataSet.Tables["PayrollTable"].Select("DEPTNO = '" + sDept + "'");
                            // This test always passes here, since the layout step adds at least
                            // fourteen fixed keys in both branches.
                            if (DTsecond1.Rows.Count > 0)
                            {
                                for (int j2 = 0; j2 < DTsecond1.Rows.Count; j2++)
                                {
                                    double tempBS = 0.00;
                                    double tempPS = 0.00;
                                    double tempSubTotal = 0.00;

                                    dataRow["Headcount"] = foundRows.Length.ToString();

                                    // The salary sums are computed inside the column loop and
                                    // written again on each pass, with the same result every time.
                                    for (int k = 0; k < foundRows.Length; k++)
                                    {
                                        // A missing base salary counts as 0. PSALARY is converted
                                        // directly because every added row has it set.
                                        tempBS = tempBS + (foundRows[k]["BSALARY"] == DBNull.Value ? 0.00 : Convert.ToDouble(foundRows[k]["BSALARY"]));
                                        tempPS = tempPS + Convert.ToDouble(foundRows[k]["PSALARY"]);
                                    }
                                    dataRow["BSALARY"] = Math.Round(tempBS, 2);
                                    dataRow["PSALARY"] = Math.Round(tempPS, 2);
                                    dGTotalPSalary += Math.Round(tempBS, 2);
                                    dGTotalSub += Math.Round(tempBS, 2);

                                    if (foundRows.Length != 0)
                                    {
                                        for (int k1 = 0; k1 < foundRows.Length; k1++)
                                        {
                                            // Each group's AlwN total is the sum of its employees'
                                            // values in that column. The conversion expects each
                                            // cell to hold a number.
                                            tempSubTotal = tempSubTotal + Convert.ToDouble(foundRows[k1]["ALW" + (j2 + 1).ToString()]);
                                        }
                                    }

                                    dataRow["ALW" + (j2 + 1).ToString()] = tempSubTotal;
                                }
                            }
                            DTthird.Rows.Add(dataRow);
                        }
                    }

                    DTthird.TableName = "TotalTable";
                    // TotalTable is added only in detailed mode. In summary mode the returned
                    // DataSet has no table of that name.
                    DbConn.dbDataSet.Tables.Add(DTthird);
                }

                // GRAND TOTAL
                DTfourth.Columns.Add("TOTAL", typeof(double));
                // GTotal layout: row 0 is the total base salary (plus head count in detailed
                // mode), row 1 is the total paid basic, and each later row is one key's grand
                // total in column order.
                DTfourth.Columns.Add("gHeadcount", typeof(Int16));

                dGTotalHeadCount = 0;
                // This reset drops any amounts added to dGTotalSub in the subtotal loop, so row 0
                // is built only from the loops below.
                dGTotalSub = 0.00;
                if (param["Summary"].ToString() == "N")
                {
                    if (DTthird.Rows.Count > 0)
                    {
                        for (int n = 0; n < DTthird.Rows.Count; n++)
                        {
                            // Detailed mode totals the group rows. The head counts are parsed from
                            // their strings and summed as Int16.
                            dGTotalSub += Math.Round(Convert.ToDouble(DTthird.Rows[n]["BSALARY"].ToString().Trim()), 2);
                            dGTotalHeadCount += Convert.ToInt16(DTthird.Rows[n]["Headcount"].ToString().Trim());
                        }
                    }
                    dataRow = DTfourth.NewRow();
                    dataRow["TOTAL"] = dGTotalSub;
                    dataRow["gHeadcount"] = dGTotalHeadCount;
                    DTfourth.Rows.Add(dataRow);
                }
                else
                {
                    if (DTsecond.Rows.Count > 0)
                    {
                        for (int n = 0; n < DTsecond.Rows.Count; n++)
                        {
                            // Summary mode totals the group rows in PayrollTable, counting a
                            // missing base salary as 0. No head count is set there.
                            dGTotalSub += Math.Round(DTsecond.Rows[n]["BSALARY"] == DBNull.Value ? 0.00 : Convert.ToDouble(DTsecond.Rows[n]["BSALARY"].ToString().Trim()), 2);
                        }
                    }
                    dataRow = DTfourth.NewRow();
                    dataRow["TOTAL"] = dGTotalSub;
                    DTfourth.Rows.Add(dataRow);
                }


                double dTotal1 = 0.00;
                if (param["Summary"].ToString() == "N")
                {
                    if (DTthird.Rows.Count > 0)
                    {
                        for (int i = 0; i < DTthird.Rows.Count; i++)
                        {
                            // Row 1 sums the rounded paid-basic subtotals of all groups.
                            dTotal1 = dTotal1 + Math.Round(Convert.ToDouble(DTthird.Rows[i]["PSALARY"].ToString().Trim()), 2);
                        }
                    }
                    dataRow = DTfourth.NewRow();
                    dataRow["TOTAL"] = dTotal1;
                    DTfourth.Rows.Add(dataRow);
                }
                else
                {
                    if (DTsecond.Rows.Count > 0)
                    {
                        for (int i = 0; i < DTsecond.Rows.Count; i++)
                        {
                            dTotal1 = dTotal1 + Math.Round(Convert.ToDouble(DTsecond.Rows[i]["PSALARY"].ToString().Trim()), 2);
                        }
                    }
                    dataRow = DTfourth.NewRow();
                    dataRow["TOTAL"] = dTotal1;
                    DTfourth.Rows.Add(dataRow);
                }

                // GRAND PAYCODE TOTAL

                if (DTsecond1.Rows.Count > 0)
                {
                    // Grand totals per key are queried directly over the whole Employee list
                    // instead of summed from PayrollTable. Every query also requires the employee
                    // to pass the session filters through the EMPLOYEE subquery.
                    for (int j = 0; j < DTsecond1.Rows.Count; j++)
                    {
                        dataRow = DTfourth.NewRow();
                        string sPayCode = string.Empty;
                        string sColumn = string.Empty;
                        // Keys without TRANSTYPE go through the same mapping as the per-row code:
                        // EPF keys expand to two codes, wage bases map to themselves, and the
                        // _DEDC suffix is removed.
                        if (string.IsNullOrEmpty(DTsecond1.Rows[j]["TRANSTYPE"].ToString().Trim()))
                        {

                            if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2")
                            {
                                sPayCode = "EPF_EMP','EPFVOL_EMP";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2")
                            {
                                sPayCode = "SOCSO_EMP";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2")
                            {
                                sPayCode = "EIS_EMP";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_WAGE")
                            {
                                sPayCode = "EPF_WAGE";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_WAGE")
                            {
                                sPayCode = "SOCSO_WAGE";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_WAGE")
                            {
                                sPayCode = "EIS_WAGE";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD_WAGE")
                            {
                                sPayCode = "HRD_WAGE";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length > 5 && DTsecond1.Rows[j]["HEADER"].ToString().Trim().Substring(DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length - 5) == "_DEDC")
                            {
                                sPayCode = DTsecond1.Rows[j]["HEADER"].ToString().Trim().Substring(0, DTsecond1.Rows[j]["HEADER"].ToString().Trim().IndexOf("_DEDC"));
                            }
                            else
                            {
                                sPayCode = DTsecond1.Rows[j]["HEADER"].ToString().Trim();
                            }

                            // Employer keys sum AMT_ER and all others sum AMT_EE. The alias names
                            // the column the reading code looks up.
                            if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD")
                            {
                                sColumn = "SUM (AMT_ER) AS AMT_ER";
                            }
                            else
                            {
                                sColumn = "SUM (AMT_EE) AS AMT_EE";
                            }

                            if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "PCB")
                            {
                                sSQLComm = "SELECT " + sColumn + " FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND (" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 OR " + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + sPayCode + "' AND EMPCODE IN (" + param["Employee"].ToString() + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sXQuery + sUserQuery + sWQuery + ")";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2")
                            {
                                // The IN list sums EPF_EMP and EPFVOL_EMP into one value, so no
                                // regrouping is needed as in the per-row query.
                                sSQLComm = "SELECT " + sColumn + " FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND (" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 OR " + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE IN ('" + sPayCode + "') AND EMPCODE IN (" + param["Employee"].ToString() + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sXQuery + sUserQuery + sWQuery + ")";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length > 5 && DTsecond1.Rows[j]["HEADER"].ToString().Trim().Substring(DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length - 5) == "_DEDC")
                            {
                                sSQLComm = "SELECT " + sColumn + " FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND (" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 OR " + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + sPayCode + "' AND EMPCODE IN (" + param["Employee"].ToString() + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sXQuery + sUserQuery + sWQuery + ")";
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD_WAGE")
                            {
                                // The HRD wage total joins YTDEMPL to P_HTRX and keeps only
                                // employees with a non-zero employer HRD entry in the same cycle.
                                sSQLComm = "SELECT SUM(HRD_WAGE) AS AMT_EE FROM dbo.YTDEMPL INNER JOIN dbo.P_HTRX ON YTDEMPL.EMP_CODE = P_HTRX.EMPCODE AND P_HTRX.PERIOD = YTDEMPL.PERIOD\r\nWHERE YTDEMPL.PERIOD = " + param["Period"].ToString() + " AND (HRD_WAGE <> 0) AND YTDEMPL.CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND (PAYCODE ='HRD' AND P_HTRX.CYCLE IN ('" + param["Cycle"].ToString() + "') AND AMT_ER <> 0)AND EMPCODE IN (" + param["Employee"].ToString() + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sXQuery + sUserQuery + sWQuery + ")";
                            }

                            else
                            {
                                sSQLComm = "SELECT " + sColumn + " FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND (" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 OR " + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + sPayCode + "' AND EMPCODE IN (" + param["Employee"].ToString() + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sXQuery + sUserQuery + sWQuery + ")";
                            }
                        }
                        else
                        {
                            sPayCode = DTsecond1.Rows[j]["HEADER"].ToString().Trim();
                            sColumn = "SUM (AMT_EE) AS AMT_EE";
                            // Transaction-type keys are summed as AMT_EE for their own pay code.
                            sSQLComm = "SELECT " + sColumn + " FROM P_HTRX WHERE PERIOD = " + param["Period"].ToString() + " AND (" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 OR " + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0) AND CYCLE IN ('" + param["Cycle"].ToString() + "') AND (TRIAL_RUN<> 'T' OR TRIAL_RUN IS NULL) AND PAYCODE = '" + sPayCode + "' AND EMPCODE IN (" + param["Employee"].ToString() + ") AND EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sXQuery + sUserQuery + sWQuery + ")";
                        }
                        if (!MultiCurrencyHelper.OpenTable(DbConn, sSQLComm, false, "FindPayCode"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }
                        // A SUM without GROUP BY always returns one row, holding NULL when nothing
                        // matches. The empty-string checks below turn that NULL into 0 in most
                        // branches.
                        if (DbConn.dbDataSet.Tables["FindPayCode"].Rows.Count > 0)
                        {
                            if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_2" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim()))
                                {
                                    dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_ER"].ToString().Trim());
                                }
                                else
                                {
                                    dataRow["TOTAL"] = 0;
                                }
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_EMP_1" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_EMP_1")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                }
                                else
                                {
                                    dataRow["TOTAL"] = 0;
                                }
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length > 5 && DTsecond1.Rows[j]["HEADER"].ToString().Trim().Substring(DTsecond1.Rows[j]["HEADER"].ToString().Trim().Length - 5) == "_DEDC")
                            {
                                // As for each employee row, a deduction's grand total is shown
                                // only when it is negative; otherwise it is 0.
                                if (Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()) < 0)
                                {
                                    dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                }
                                else
                                {
                                    dataRow["TOTAL"] = 0;
                                }
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "PCB")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                }
                                else
                                {
                                    dataRow["TOTAL"] = 0;
                                }
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "NETT_WAGE")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                }
                                else
                                {
                                    dataRow["TOTAL"] = 0;
                                }
                            }
                            else if (DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EPF_WAGE" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "SOCSO_WAGE" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "EIS_WAGE" || DTsecond1.Rows[j]["HEADER"].ToString().Trim() == "HRD_WAGE")
                            {
                                if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                {
                                    dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                }
                                else
                                {
                                    dataRow["TOTAL"] = 0;
                                }
                            }
                            else
                            {
                                // Positive allowances and GROSS_WAGE show 0 when their total is
                                // negative or NULL.
                                if (string.IsNullOrEmpty(DTsecond1.Rows[j]["TRANSTYPE"].ToString().Trim()))
                                {
                                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                    {
                                        if (Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()) >= 0)
                                        {
                                            dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                        }
                                        else
                                        {
                                            dataRow["TOTAL"] = 0.00;
                                        }
                                    }
                                    else
                                    {
                                        dataRow["TOTAL"] = 0;
                                    }
                                }
                                else
                                {
                                    // A transaction-type total keeps its sign. A NULL total leaves
                                    // TOTAL DBNull.
                                    if (!string.IsNullOrEmpty(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim()))
                                    {
                                        dataRow["TOTAL"] = Convert.ToDouble(DbConn.dbDataSet.Tables["FindPayCode"].Rows[0]["AMT_EE"].ToString().Trim());
                                    }

                                }
                            }
                        }
                        else
                        {
                            dataRow["TOTAL"] = 0;
                        }

                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["FindPayCode"]);

                        // Rows are appended in key order, so the total for column Alw n sits in
                        // GTotal row n+1 after the two salary rows.
                        DTfourth.Rows.Add(dataRow);
                    }
                }

                DTfourth.TableName = "GTotal";
                DbConn.dbDataSet.Tables.Add(DTfourth);
            }
            else
            {
                // When no pay codes were found, the report tables are returned empty apart from
                // the padded columns.
                DTsecond.TableName = "PayrollTable";
                DbConn.dbDataSet.Tables.Add(DTsecond);

                DTthird.TableName = "TotalTable";
                DbConn.dbDataSet.Tables.Add(DTthird);

                // In this branch TOTAL is typed as string, not double as in the populated report.
                DTfourth.Columns.Add("TOTAL", typeof(string));
                DTfourth.Columns.Add("gHeadcount", typeof(Int16));

                // Twelve placeholder rows are added, each with TOTAL null and no head count.
                for (int j = 0; j < 12; j++)
                {
                    dataRow = DTfourth.NewRow();
                    dataRow["TOTAL"] = null;
                    DTfourth.Rows.Add(dataRow);
                }

                DTfourth.TableName = "GTotal";
                DbConn.dbDataSet.Tables.Add(DTfourth);
            }
            // The same DataSet held by the connection is returned, so it also carries any tables
            // the caller had already placed there.
            return DbConn.dbDataSet;
        }

        #endregion
    }
}
