/*
 * Adds bank, cash and cheque amounts to a payroll history result table as extra columns, and for
 * Printby "E" it also adds working days and an employee count. It also loads company statutory
 * numbers into the connection's dataset. LoadEmpBankCashCheqAmt first inserts any missing columns.
 * It then goes through each result row, runs SQL against BANKTRX and P_HTRX keyed on that row's
 * PERIOD and grouping value, and writes the sums back into the row. When YTD is requested it keeps
 * running totals per grouping value in a local keyed table, and at the end it drops amount columns
 * whose raw sums were zero on every row. GetStatutoryInfo pivots STATUTORY rows and adds the
 * result under a caller-chosen table name, while FillPAD trims and pads a string to a fixed width.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using app = System.Web;

using ObjectLayer;
using Lorrerex.DataUtil;
using Lorrerex.PayrollCore;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        #region Public General Method
        /// <summary>
        /// Fills bank, cash and cheque amounts into every row of results, in place. Printby selects
        /// how each row's key is matched: "E" matches BANKTRX.EMP_NO, while "D", "C" and "Y" match
        /// and group by EMPSERV DEPARTMENT, COST_CENTRE or COMPANY. XQuery and UQuery are SQL
        /// fragments appended to the WHERE clauses. Any other Printby value leaves the amount
        /// queries as empty strings. Nothing is changed when results is null or has no rows.
        /// </summary>
        public void LoadEmpBankCashCheqAmt(ref Lorrerex.DbUtil.DbConnect DbConn, PayhisProfileItem itemPayhis, ref System.Data.DataTable results, string XQuery, string UQuery, bool isYTDIncluded = false)
        {
            // Holds the running YTD totals for this call only, with one row per distinct key
            // value. Totals therefore build up across rows of results that share a key, but are
            // not kept between calls.
            DataTable YTDdt = new DataTable();
            // Insertion point for the new columns. With rows present it starts two columns from
            // the end, so with 10 columns the first new column goes to ordinal 8, ahead of the
            // last two existing columns.
            int columnindex = 0;

            if (results != null && results.Rows.Count > 0)
                columnindex = results.Columns.Count - 2;

            // With YTD on, new period columns are inserted at the first column whose name contains
            // "YTD". This keeps the period amounts ahead of the YTD block.
            if (isYTDIncluded)
            {
                YTDdt.Columns.Add(itemPayhis.fieldname, typeof(string));
                // Keying on fieldname lets Rows.Find further down locate the running total for a
                // row's key value.
                YTDdt.PrimaryKey = new DataColumn[] { YTDdt.Columns[itemPayhis.fieldname] };

                DataColumn YTDdataColumn = results.Columns.Cast<DataColumn>().Where(column => column.ColumnName.Contains("YTD")).FirstOrDefault();

                if (YTDdataColumn != null)
                    columnindex = YTDdataColumn.Ordinal;
            }

            if (results != null && results.Rows.Count > 0)
            {
                // Each amount column is only added when absent, and columnindex advances after
                // each one so the columns come out in the order bank, cash, cheque, then working
                // day and employee count.
                if (!results.Columns.Contains("BANK AMOUNT"))
                {
                    DataColumn dc = new DataColumn("BANK AMOUNT", typeof(double));
                    results.Columns.Add(dc);
                    results.Columns["BANK AMOUNT"].SetOrdinal(columnindex);
                    columnindex++;

                    if (isYTDIncluded)
                    {
                        dc = new DataColumn("YTD BANK AMOUNT", typeof(double));
                        results.Columns.Add(dc);
                        // A column added to a DataTable starts last at Count-1, so moving it to
                        // Count-2 places it just before the last existing column. The matching
                        // YTDdt column is created at the same time so the running total has
                        // somewhere to live.
                        results.Columns["YTD BANK AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        YTDdt.Columns.Add("YTD BANK AMOUNT", typeof(double));
                    }
                }

                if ((!results.Columns.Contains("CASH AMOUNT")))
                {
                    DataColumn dc = new DataColumn("CASH AMOUNT", typeof(double));
                    results.Columns.Add(dc);
                    results.Columns["CASH AMOUNT"].SetOrdinal(columnindex);
                    columnindex++;

                    if (isYTDIncluded)
                    {
                        dc = new DataColumn("YTD CASH AMOUNT", typeof(double));
                        results.Columns.Add(dc);
                        results.Columns["YTD CASH AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        YTDdt.Columns.Add("YTD CASH AMOUNT", typeof(double));
                    }
                }

                if ((!results.Columns.Contains("CHEQ AMOUNT")))
                {
                    DataColumn dc = new DataColumn("CHEQ AMOUNT", typeof(double));
                    results.Columns.Add(dc);
                    results.Columns["CHEQ AMOUNT"].SetOrdinal(columnindex);
                    columnindex++;

                    if (isYTDIncluded)
                    {
                        dc = new DataColumn("YTD CHEQ AMOUNT", typeof(double));
                        results.Columns.Add(dc);
                        results.Columns["YTD CHEQ AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        YTDdt.Columns.Add("YTD CHEQ AMOUNT", typeof(double));
                    }
                }

                // Working day and employee count columns exist only for Printby "E", and the
                // per-row code that fills them is guarded by the same test.
                if (itemPayhis.Printby == "E")
                {
                    if ((!results.Columns.Contains("WORKING DAY")))
                    {
                        DataColumn dc = new DataColumn("WORKING DAY", typeof(double));
                        results.Columns.Add(dc);
                        results.Columns["WORKING DAY"].SetOrdinal(columnindex);
                        columnindex++;

                        if (isYTDIncluded)
                        {
                            dc = new DataColumn("YTD WORKING DAY", typeof(double));
                            results.Columns.Add(dc);
                            results.Columns["YTD WORKING DAY"].SetOrdinal(results.Columns.Count - 2);
                            YTDdt.Columns.Add("YTD WORKING DAY", typeof(double));
                        }
                    }


                    if ((!results.Columns.Contains("Employee Count")))
                    {
                        DataColumn dc = new DataColumn("Employee Count", typeof(int));
                        results.Columns.Add(dc);
                        results.Columns["Employee Count"].SetOrdinal(columnindex);
                        columnindex++;

                        if (isYTDIncluded)
                        {
                            dc = new DataColumn("YTD Employee Count", typeof(int));
                            results.Columns.Add(dc);
                            results.Columns["YTD Employee Count"].SetOrdinal(results.Columns.Count - 2);
                            YTDdt.Columns.Add("YTD Employee Count", typeof(int));
                        }
                    }
                }

                // These flags stay true until some row returns a non-zero raw sum. After the loop,
                // any column whose flag is still true is removed together with its YTD partner.
                // Working day and employee count are never removed.
                bool BankAmtRemoved = true;
                bool CashAmtRemoved = true;
                bool ChequeAmtRemoved = true;
                // Raw sums are declared outside the loop and reset for every row by the query
                // blocks below. They are only read to clear the removal flags.
                double BANKAMT = 0, CASHAMT = 0, CHEQUEAMT = 0;
                foreach (DataRow row in results.Rows)
                {
                    string fielValue = string.Empty;
                    string empID = string.Empty;

                    // For "E" the key is taken from the fieldname column, or from EMPCODE when
                    // results has no such column.
                    if (itemPayhis.Printby == "E")
                        fielValue = results.Columns.Contains(itemPayhis.fieldname) ? row[itemPayhis.fieldname].ToString().Trim() : row["EMPCODE"].ToString().Trim();
                    else
                    {
                        fielValue = row[itemPayhis.fieldname].ToString().Trim();
                        // For grouped modes, builds a subquery of EMP_NO values from EMPSERV for
                        // the same PERIOD parameter, with the caller's XQuery rewritten onto
                        // EMPSERV. The specific EMPLOYEE column replacements must run before the
                        // bare "EMPLOYEE" replacement; otherwise "EMPLOYEE.DEPARTMENT_CODE" would
                        // first become "EMPSERV.DEPARTMENT_CODE" and never match.
                        empID =
                            @"SELECT DISTINCT EMP_NO FROM EMPSERV WHERE PERIOD=" + DbConn.ParamSyntax + @"PERIOD
 " + XQuery.Replace("EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT")
            .Replace("EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE")
            .Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY")
            .Replace("EMPLOYEE", "EMPSERV") + @"
 " + UQuery;
                    }

                    string PERIOD = row["PERIOD"].ToString().Trim();
                    // The escaped cycle list is placed directly inside IN ('...') in every query
                    // below, rather than passed as a parameter.
                    string CYCLE = EscapeSqlList(itemPayhis.Cycle);
                    // One parameter set, holding PERIOD and FIELDVALUE, is shared by every query
                    // for this row, including the EMP_NO subquery embedded in the grouped queries.
                    Dictionary<string, object> parameters = new Dictionary<string, object> { { DbConn.ParamSyntax + "PERIOD", PERIOD }, { DbConn.ParamSyntax + "FIELDVALUE", fielValue } };

                    string BankAmtQuery = String.Empty;
                    // The "E" query returns two sums. BANKAMT is clamped to 0 when negative and is
                    // the value shown, while ORIBANKAMT is the unclamped sum used for the removal
                    // decision. Bank rows are every BANK_ID other than CHEQ and CASH.
                    if (itemPayhis.Printby == "E")
                        BankAmtQuery = @"SELECT BANKTRX.EMP_NO,(CASE WHEN SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @")<0 THEN 0 ELSE  SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") END ) BANKAMT, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") ORIBANKAMT FROM BANKTRX INNER JOIN EMPSERV ON EMPSERV.EMP_NO=BANKTRX.EMP_NO AND EMPSERV.PERIOD = BANKTRX.PERIOD 
 INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO 
 WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD AND CYCLE IN ('" + CYCLE + @"') AND BANKTRX.EMP_NO = " + DbConn.ParamSyntax + @"FIELDVALUE
 " + XQuery + UQuery + @"
  AND BANKTRX.BANK_ID NOT IN ( 'CHEQ', 'CASH') GROUP BY BANKTRX.EMP_NO ";
                    else if (itemPayhis.Printby == "D")
                        BankAmtQuery = @"SELECT E.DEPARTMENT, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") BANKAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.DEPARTMENT = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID NOT IN ('CHEQ', 'CASH') GROUP BY E.DEPARTMENT";
                    else if (itemPayhis.Printby == "C")
                        BankAmtQuery = @"SELECT E.COST_CENTRE, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") BANKAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.COST_CENTRE = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID NOT IN ('CHEQ', 'CASH') GROUP BY E.COST_CENTRE";
                    else if (itemPayhis.Printby == "Y")
                        BankAmtQuery = @"SELECT E.COMPANY, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") BANKAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.COMPANY = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID NOT IN ('CHEQ', 'CASH') GROUP BY E.COMPANY";

                    // Same shape as the bank queries, restricted to BANK_ID 'CASH'.
                    string CashAmtQuery = string.Empty;
                    if (itemPayhis.Printby == "E")
                        CashAmtQuery = @"SELECT BANKTRX.EMP_NO,(CASE WHEN SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @")<0 THEN 0 ELSE  SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") END ) CASHAMT, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") ORICASHAMT FROM BANKTRX INNER JOIN EMPSERV ON EMPSERV.EMP_NO=BANKTRX.EMP_NO AND EMPSERV.PERIOD = BANKTRX.PERIOD 
 INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO 
 WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD AND CYCLE IN ('" + CYCLE + @"') AND BANKTRX.EMP_NO = " + DbConn.ParamSyntax + @"FIELDVALUE
 " + XQuery + UQuery + @"
  AND BANKTRX.BANK_ID = 'CASH' GROUP BY BANKTRX.EMP_NO ";
                    else if (itemPayhis.Printby == "D")
                        CashAmtQuery = @"SELECT E.DEPARTMENT, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") CASHAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.DEPARTMENT = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID = 'CASH' GROUP BY E.DEPARTMENT";
                    else if (itemPayhis.Printby == "C")
                        CashAmtQuery = @"SELECT E.COST_CENTRE, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") CASHAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.COST_CENTRE = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID = 'CASH' GROUP BY E.COST_CENTRE";
                    else if (itemPayhis.Printby == "Y")
                        CashAmtQuery = @"SELECT E.COMPANY, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") CASHAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.COMPANY = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID = 'CASH' GROUP BY E.COMPANY";

                    // Same shape as the bank queries, restricted to BANK_ID 'CHEQ'.
                    string CheqAmtQuery = string.Empty;
                    if (itemPayhis.Printby == "E")
                        CheqAmtQuery = @"SELECT BANKTRX.EMP_NO,(CASE WHEN SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @")<0 THEN 0 ELSE  SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") END ) CHEQAMT, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") ORICHEQAMT FROM BANKTRX INNER JOIN EMPSERV ON EMPSERV.EMP_NO=BANKTRX.EMP_NO AND EMPSERV.PERIOD = BANKTRX.PERIOD 
 INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO 
 WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD AND CYCLE IN ('" + CYCLE + @"') AND BANKTRX.EMP_NO = " + DbConn.ParamSyntax + @"FIELDVALUE
 " + XQuery + UQuery + @"
  AND BANKTRX.BANK_ID = 'CHEQ' GROUP BY BANKTRX.EMP_NO ";
                    else if (itemPayhis.Printby == "D")
                        CheqAmtQuery = @"SELECT E.DEPARTMENT, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") CHEQAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.DEPARTMENT = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID = 'CHEQ' GROUP BY E.DEPARTMENT";
                    else if (itemPayhis.Printby == "C")
                        CheqAmtQuery = @"SELECT E.COST_CENTRE, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") CHEQAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.COST_CENTRE = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID = 'CHEQ' GROUP BY E.COST_CENTRE";
                    else if (itemPayhis.Printby == "Y")
                        CheqAmtQuery = @"SELECT E.COMPANY, SUM(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("TRAN_AMT", PayrollSession.IsEncrypt) + @") CHEQAMT FROM BANKTRX 
 INNER JOIN EMPSERV E ON E.EMP_NO = BANKTRX.EMP_NO
 AND E.PERIOD = BANKTRX.PERIOD WHERE BANKTRX.PERIOD = " + DbConn.ParamSyntax + @"PERIOD
 AND CYCLE IN ('" + CYCLE + @"') AND E.COMPANY = " + DbConn.ParamSyntax + @"FIELDVALUE
 AND E.EMP_NO IN( " + empID + @" )
 AND BANK_ID = 'CHEQ' GROUP BY E.COMPANY";

                    // Working days are the summed FREQUENCY of the row's BASIC paycode entries in
                    // P_HTRX for the period and cycles.
                    string WorkDayQuery = string.Empty;
                    if (itemPayhis.Printby == "E")
                        WorkDayQuery = @"SELECT EMPCODE, SUM(FREQUENCY) WORKINGDAY FROM P_HTRX WHERE PERIOD = " + DbConn.ParamSyntax + @"PERIOD AND CYCLE IN ('" + CYCLE + @"') AND EMPCODE = " + DbConn.ParamSyntax + @"FIELDVALUE AND PAYCODE = 'BASIC' GROUP BY EMPCODE ";

                    DataTable dt = new DataTable();
                    // Unlike the cash and cheque queries, the bank query keeps TRAN_AMT even in
                    // multi-currency mode.
                    DbConn.FillTable(BankAmtQuery, false, ref dt, parameters);

                    // YTDRow is the existing running total for this key. YTDNewRow is created
                    // lazily by whichever block needs it first, so each results row adds at most
                    // one YTDdt row.
                    DataRow YTDRow = null, YTDNewRow = null;
                    if (isYTDIncluded)
                        YTDRow = YTDdt.Rows.Find(fielValue);

                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // Only the first returned row is read. A DBNull sum counts as 0.
                            row["BANK AMOUNT"] = (dt.Rows[0]["BANKAMT"] == System.DBNull.Value) ? 0 : Convert.ToDouble(dt.Rows[0]["BANKAMT"]);
                            // Grouped queries have no ORIBANKAMT column, so their removal test
                            // uses BANKAMT. For "E", a sum of -50 shows as 0 but still sets
                            // BANKAMT to -50, which keeps the column.
                            string oriBankCol = dt.Columns.Contains("ORIBANKAMT") ? "ORIBANKAMT" : "BANKAMT";
                            BANKAMT = (dt.Rows[0][oriBankCol] == System.DBNull.Value) ? 0 : Convert.ToDouble(dt.Rows[0][oriBankCol]);
                        }
                        else
                        {
                            row["BANK AMOUNT"] = 0;
                            BANKAMT = 0;
                        }

                        if (isYTDIncluded)
                        {
                            // On the first row for a key, YTD equals the period amount. For later
                            // rows the stored total is added to it: for example, 100 then 150 for
                            // the same key gives YTD values of 100 and 250.
                            if (YTDRow == null)
                            {
                                if (YTDNewRow == null)
                                {
                                    YTDNewRow = YTDdt.NewRow();
                                    YTDNewRow[itemPayhis.fieldname] = fielValue;
                                }
                                YTDNewRow["YTD BANK AMOUNT"] = row["BANK AMOUNT"];
                                row["YTD BANK AMOUNT"] = row["BANK AMOUNT"];
                            }
                            else
                            {
                                // A DBNull stored total counts as 0, so the YTD value is just this
                                // row's amount.
                                row["YTD BANK AMOUNT"] = (YTDRow["YTD BANK AMOUNT"] == System.DBNull.Value) ? 0 + (double)row["BANK AMOUNT"] : (double)YTDRow["YTD BANK AMOUNT"] + (double)(row["BANK AMOUNT"]);
                                YTDRow["YTD BANK AMOUNT"] = row["YTD BANK AMOUNT"];
                            }
                        }

                        // Once any row has a non-zero raw sum, the column is kept.
                        if (BANKAMT != 0 && BankAmtRemoved)
                            BankAmtRemoved = false;
                    }

                    dt = new DataTable();
                    // In multi-currency mode, every TRAN_AMT in the built SQL text, including text
                    // produced by Query.Decrypt, is switched to BANK_AMT for the cash query. The
                    // cheque query below does the same.
                    if (PayrollSession.sMultiCurrency.ToLower() == "multi")
                        CashAmtQuery = CashAmtQuery.Replace("TRAN_AMT", "BANK_AMT");

                    DbConn.FillTable(CashAmtQuery, false, ref dt, parameters);
                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            row["CASH AMOUNT"] = (dt.Rows[0]["CASHAMT"] == System.DBNull.Value) ? 0 : Convert.ToDouble(dt.Rows[0]["CASHAMT"]);
                            string oriCashCol = dt.Columns.Contains("ORICASHAMT") ? "ORICASHAMT" : "CASHAMT";
                            CASHAMT = (dt.Rows[0][oriCashCol] == System.DBNull.Value) ? 0 : Convert.ToDouble(dt.Rows[0][oriCashCol]);
                        }
                        else
                        {
                            row["CASH AMOUNT"] = 0;
                            CASHAMT = 0;
                        }

                        if (isYTDIncluded)
                        {
                            if (YTDRow == null)
                            {
                                if (YTDNewRow == null)
                                {
                                    YTDNewRow = YTDdt.NewRow();
                                    YTDNewRow[itemPayhis.fieldname] = fielValue;
                                }
                                YTDNewRow["YTD CASH AMOUNT"] = row["CASH AMOUNT"];
                                row["YTD CASH AMOUNT"] = row["CASH AMOUNT"];
                            }
                            else
                            {
                                row["YTD CASH AMOUNT"] = (YTDRow["YTD CASH AMOUNT"] == System.DBNull.Value) ? 0 + (double)row["CASH AMOUNT"] : (double)YTDRow["YTD CASH AMOUNT"] + (double)(row["CASH AMOUNT"]);
                                YTDRow["YTD CASH AMOUNT"] = row["YTD CASH AMOUNT"];
                            }
                        }

                        if (CASHAMT != 0 && CashAmtRemoved)
                            CashAmtRemoved = false;
                    }

                    dt = new DataTable();
                    if (PayrollSession.sMultiCurrency.ToLower() == "multi")
                        CheqAmtQuery = CheqAmtQuery.Replace("TRAN_AMT", "BANK_AMT");

                    DbConn.FillTable(CheqAmtQuery, false, ref dt, parameters);

                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            row["CHEQ AMOUNT"] = (dt.Rows[0]["CHEQAMT"] == System.DBNull.Value) ? 0 : Convert.ToDouble(dt.Rows[0]["CHEQAMT"]);
                            string oriCheqCol = dt.Columns.Contains("ORICHEQAMT") ? "ORICHEQAMT" : "CHEQAMT";
                            CHEQUEAMT = (dt.Rows[0][oriCheqCol] == System.DBNull.Value) ? 0 : Convert.ToDouble(dt.Rows[0][oriCheqCol]);
                        }
                        else
                        {
                            row["CHEQ AMOUNT"] = 0;
                            CHEQUEAMT = 0;
                        }

                        if (isYTDIncluded)
                        {
                            if (YTDRow == null)
                            {
                                if (YTDNewRow == null)
                                {
                                    YTDNewRow = YTDdt.NewRow();
                                    YTDNewRow[itemPayhis.fieldname] = fielValue;
                                }
                                YTDNewRow["YTD CHEQ AMOUNT"] = row["CHEQ AMOUNT"];
                                row["YTD CHEQ AMOUNT"] = row["CHEQ AMOUNT"];
                            }
                            else
                            {
                                row["YTD CHEQ AMOUNT"] = (YTDRow["YTD CHEQ AMOUNT"] == System.DBNull.Value) ? 0 + (double)row["CHEQ AMOUNT"] : (double)YTDRow["YTD CHEQ AMOUNT"] + (double)(row["CHEQ AMOUNT"]);
                                YTDRow["YTD CHEQ AMOUNT"] = row["YTD CHEQ AMOUNT"];
                            }
                        }

                        if ((CHEQUEAMT != 0) && ChequeAmtRemoved)
                            ChequeAmtRemoved = false;
                    }

                    // The working-day query runs only for "E", since only that mode builds it and
                    // has the column.
                    if (itemPayhis.Printby == "E")
                    {
                        dt = new DataTable();
                        DbConn.FillTable(WorkDayQuery, false, ref dt, parameters);

                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0)
                                row["WORKING DAY"] = (dt.Rows[0]["WORKINGDAY"] == System.DBNull.Value) ? 0 : Convert.ToDouble(dt.Rows[0]["WORKINGDAY"]);
                            else
                                row["WORKING DAY"] = 0;

                            if (isYTDIncluded)
                            {
                                if (YTDRow == null)
                                {
                                    if (YTDNewRow == null)
                                    {
                                        YTDNewRow = YTDdt.NewRow();
                                        YTDNewRow[itemPayhis.fieldname] = fielValue;
                                    }
                                    YTDNewRow["YTD WORKING DAY"] = row["WORKING DAY"];
                                    row["YTD WORKING DAY"] = row["WORKING DAY"];
                                }
                                else
                                {
                                    row["YTD WORKING DAY"] = (YTDRow["YTD WORKING DAY"] == System.DBNull.Value) ? 0 + (double)row["WORKING DAY"] : (double)YTDRow["YTD WORKING DAY"] + (double)(row["WORKING DAY"]);
                                    YTDRow["YTD WORKING DAY"] = row["YTD WORKING DAY"];
                                }
                            }
                        }

                        // The employee count is copied from an existing "Employee Count_(Employee
                        // Count)" column when results has one, otherwise it is set to "0". The
                        // int-typed column converts that string.
                        if (row.Table.Columns.Contains("Employee Count_(Employee Count)"))
                            row["Employee Count"] = row["Employee Count_(Employee Count)"];
                        else
                            row["Employee Count"] = "0";

                        if (isYTDIncluded)
                        {
                            if (YTDRow == null)
                            {
                                if (YTDNewRow == null)
                                {
                                    YTDNewRow = YTDdt.NewRow();
                                    YTDNewRow[itemPayhis.fieldname] = fielValue;
                                }
                                YTDNewRow["YTD Employee Count"] = row["Employee Count"];
                                row["YTD Employee Count"] = row["Employee Count"];
                            }
                            else
                            {
                                // The YTD count is unboxed as int, matching the int type given to
                                // the YTD Employee Count columns.
                                row["YTD Employee Count"] = (YTDRow["YTD Employee Count"] == System.DBNull.Value) ? 0 + (int)row["Employee Count"] : (int)YTDRow["YTD Employee Count"] + (int)(row["Employee Count"]);
                                YTDRow["YTD Employee Count"] = row["YTD Employee Count"];
                            }
                        }
                    }

                    // An existing total row has its edits committed, and a new row is added to
                    // YTDdt only after all blocks have filled it, so the next row with the same
                    // key finds it with Find.
                    if (YTDRow != null)
                        YTDRow.AcceptChanges();
                    else if (YTDNewRow != null)
                        YTDdt.Rows.Add(YTDNewRow);
                }

                // Removal tests only the flag, so a column is dropped even if it was present in
                // results before this call.
                if (BankAmtRemoved)
                {
                    results.Columns.Remove("BANK AMOUNT");

                    if (isYTDIncluded)
                        results.Columns.Remove("YTD BANK AMOUNT");
                }

                if (CashAmtRemoved)
                {
                    results.Columns.Remove("CASH AMOUNT");

                    if (isYTDIncluded)
                        results.Columns.Remove("YTD CASH AMOUNT");
                }

                if (ChequeAmtRemoved)
                {
                    results.Columns.Remove("CHEQ AMOUNT");

                    if (isYTDIncluded)
                        results.Columns.Remove("YTD CHEQ AMOUNT");
                }
            }
        }

        /// <summary>
        /// Pivots STATUTORY rows into named account-number columns and adds them to
        /// dbconn.dbDataSet as a table called tableName, optionally filtered to one companycode.
        /// </summary>
        public void GetStatutoryInfo(ref Lorrerex.DbUtil.DbConnect dbconn, string tableName, string companycode = null)
        {
            DataTable tmpstatutorytable = new DataTable();

            // The PIVOT groups by the remaining COUNTRY and COMPANYCODE columns, so a row is
            // returned per company and country pair. MAX picks one TRANSVALUE when a type repeats.
            string sqlstatutory = @"SELECT COMPANYCODE, PVT.[CPFACCNO] 'ERCPF_ACCNO',PVT.[CPFINCOMETAX] 'COM_REGNO', PVT.[CPFVOLACC] 'ERCPF_VOL_ACCNO', PVT.[MSOACCNO] 'MSO_ACCNO'
 FROM (SELECT TRANSTYPE, TRANSVALUE,COUNTRY,COMPANYCODE FROM STATUTORY) AS a 
 PIVOT  
 (MAX(TRANSVALUE) FOR TRANSTYPE IN  ([CPFACCNO],[CPFINCOMETAX],[CPFVOLACC],[MSOACCNO])) AS PVT  ";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                // The filter is only appended for a non-empty code. A null or empty code returns
                // every company.
                if (!string.IsNullOrEmpty(companycode))
                {
                    sqlstatutory += @"
 where pvt.COMPANYCODE = @COMPANYCODE";
                    dictionary.Add(dbconn.ParamSyntax + @"COMPANYCODE", companycode);
                }
                // The query text uses "@" as its placeholder, and it is rewritten to the
                // provider's ParamSyntax to match the dictionary key built above.
                sqlstatutory = sqlstatutory.Replace("@", dbconn.ParamSyntax);

                dbconn.FillTable(sqlstatutory, dbconn.dbTrans, tmpstatutorytable, dictionary);
                tmpstatutorytable.TableName = tableName;

                // FillTable reports failures through ErrMsg, which is turned into an exception
                // here. In that case no table is added to the dataset.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex) { throw ex; }
            finally
            {
                dictionary = null;
            }

            // On success a table named tableName is always added, so callers can look it up by
            // name. With no rows it is a fresh empty table without the pivot columns.
            if (tmpstatutorytable != null && tmpstatutorytable.Rows.Count > 0)
                dbconn.dbDataSet.Tables.Add(tmpstatutorytable);
            else
                dbconn.dbDataSet.Tables.Add(new DataTable(tableName));
        }

        /// <summary>
        /// Fits VALUE into the width COL_TO - COL_FROM + 1 after cutting it to MAXCHAR characters.
        /// An empty VALUE is returned unchanged.
        /// </summary>
        private string FillPAD(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            // For example, COL_FROM 5, COL_TO 9, MAXCHAR 3, PADTYPE "L", PADCHAR "0" and VALUE
            // "ABCDE" give "ABC", which is left-padded to "00ABC". Any PADTYPE other than "L"
            // calls PadRight with no character, so it pads with spaces and PADCHAR is ignored.
            if (VALUE != "")
                VALUE = (PADTYPE == "L") ?
                    VALUE.Substring(0, (VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length)).PadLeft((COL_TO - COL_FROM) + 1, Convert.ToChar(PADCHAR)) :
                    VALUE.Substring(0, (VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length)).PadRight((COL_TO - COL_FROM) + 1);
            return VALUE;
        }
        #endregion
    }
}
