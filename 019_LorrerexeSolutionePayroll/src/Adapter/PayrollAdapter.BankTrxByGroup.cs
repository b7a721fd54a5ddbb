/*
 * Builds payment-method summaries of bank transactions for one payroll period and cycle, and adds
 * them as a table to the caller's DataSet. Each public method assembles a SQL string from the
 * payroll profile, session token filters and report-engine fragments, loads the result through
 * DbConn.OpenTable as "CASHTABLE", then folds the rows into CASH, BANK, CHEQUE/CHEQ and OTHER
 * buckets. OpenBankTrxTable produces one grand-total row per bucket. OpenBankTrxTablebyGB1
 * produces bucket rows per value of a chosen grouping column and then appends a looked-up
 * description to each group code. Both read the session's EPayrollToken, so they need a live
 * HttpContext with that session entry set.
 */
using System;
using System.Data;
using System.Web;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;

namespace  Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL or DataTable filter
        /// literal, e.g. O'Neil becomes O''Neil; null turns into an empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public bool OpenBankTrxTable(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // The period is quote-escaped, while the cycle has its quotes stripped and is expanded
            // by dbo.GetCycle into the set of cycles matched in the WHERE clause.
            string sql = "SELECT BANKTRX.EMP_NO,BANKTRX.PERIOD,CYCLE," + Query.Decrypt("BANKTRX.TRAN_AMT", EPayrollSession.IsEncrypt) + " TRAN_AMT,BANKTRX.BANK_ID " +
                         "FROM EMPLOYEE LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO and EMPSERV.PERIOD='" + EscapeSqlLiteral(itemPayroll.Period) + "' left join BANKTRX ON EMPLOYEE.EMP_NO = BANKTRX.EMP_NO and BANKTRX.PERIOD='" + EscapeSqlLiteral(itemPayroll.Period) + "' " +
                         "WHERE BANKTRX.CYCLE IN (SELECT * FROM dbo.GetCycle('" + itemPayroll.Cycle.Replace("'", "") + "')) ";

            // Both values are stored in instance fields before use, so later calls on the same
            // adapter see the token values from the latest call.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // With "Y" the query is restricted to employees whose EMP_NO is empty.
            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }

            // With "Q" every employee matched by the session's WQUERY fragment is excluded; the
            // fragment is appended verbatim after EMP_NO<>''.
            if (sHideWage == "Q")
            {
                sql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }



            // The user query, XQuery and QueryParamSRV fragments are appended verbatim, so each
            // must already be a complete condition beginning with its own AND.
            sql += ReportEngine.UQuery();

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV != "")
                sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV;


            // Empty bounds mean no limit; both bounds are inclusive string comparisons on EMP_NO.
            if (itemPayroll.EmpNoFrom != "") sql = sql + "AND EMPLOYEE.EMP_NO >= '" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sql = sql + "AND EMPLOYEE.EMP_NO <='" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "'";
            // DepFromTo and CstFromTo go into IN (...) unescaped, so they must already be
            // comma-separated quoted lists.
            if (itemPayroll.DepFromTo != "") sql = sql + "AND EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "") sql = sql + "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";


            // The result table takes the caller's name; EMP_NO is declared but never filled in
            // this method, only NAME, AMOUNT and COUNT.
            DataTable dt = new DataTable(sTableName);

            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("NAME", typeof(string));
            dt.Columns.Add("AMOUNT", typeof(decimal));
            dt.Columns.Add("COUNT", typeof(int));


            dt.Rows.Clear();




            // Running totals per bucket; amounts are summed at full precision and rounded only
            // when written out.
            decimal dCash, dBank, dCheque, dOther;
            dCash = 0;
            dBank = 0;
            dCheque = 0;
            dOther = 0;

            // Counters of distinct (EMP_NO, BANK_ID) pairs per bucket, not of transaction rows.
            int iCash = 0;
            int iBank = 0;
            int iCheque = 0;
            int iOther = 0;



            // The query result lands in DbConn.dbDataSet under "CASHTABLE"; a failed load surfaces
            // as an exception carrying DbConn.ErrMsg instead of a false return.
            bool ok = DbConn.OpenTable(sql, bWithTrans, "CASHTABLE");
            if (!ok) throw new Exception(DbConn.ErrMsg);

            // Set of pairs already counted, probed through its DefaultView filter so repeated
            // transactions of one employee and bank ID raise the count only once.
            DataTable emp = new DataTable();
            emp.Columns.Add("EMP_NO");
            emp.Columns.Add("BANK_ID");

            if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
            {
                for (int iCashCount = 0; iCashCount < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; iCashCount++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[iCashCount];
                    String empno = dr["EMP_NO"].ToString().Trim();
                    String bankid = dr["BANK_ID"].ToString().Trim().ToUpper();
                    // An empty or NULL amount makes decimal.Parse throw FormatException and aborts
                    // the whole summary.
                    decimal tramt = decimal.Parse(dr["TRAN_AMT"].ToString().Trim());

                    // The filter is set before branching so every branch can test whether this
                    // pair was seen.
                    emp.DefaultView.RowFilter = "EMP_NO = '" + empno + "' AND BANK_ID = '" + bankid + "'";

                    // CASH and CHEQ are tested before ConvertBankID, so those two IDs never reach
                    // the BANK bucket; zero amounts are skipped in every branch and neither add to
                    // totals nor to counts.
                    if (bankid == "CASH" && tramt != 0)
                    {
                        dCash += decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                        if (emp.DefaultView.Count == 0) { emp.Rows.Add(new object[] { empno, bankid }); iCash += 1; }
                    }
                    else if (bankid == "CHEQ" && tramt != 0)
                    {
                        dCheque += decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                        if (emp.DefaultView.Count == 0) { emp.Rows.Add(new object[] { empno, bankid }); iCheque += 1; }
                    }
                    else if (ConvertBankID(bankid) && tramt != 0)
                    {
                        dBank += decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                        if (emp.DefaultView.Count == 0) { emp.Rows.Add(new object[] { empno, bankid }); iBank += 1; }
                    }
                    else
                    {
                        if (tramt != 0)
                        {
                            dOther += decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                            if (emp.DefaultView.Count == 0) { emp.Rows.Add(new object[] { empno, bankid }); iOther += 1; }
                        }
                    }
                }
            }

            // Exactly four rows are always written, even when no transactions matched, with zero
            // amounts and counts in that case.
            DataRow drnew = null;
            drnew = dt.NewRow();
            drnew["NAME"] = "CASH";
            // For rows (E1,CASH,100), (E1,CASH,50), (E2,CASH,25) the CASH row becomes AMOUNT 175
            // and COUNT 2.
            drnew["AMOUNT"] = Math.Round(dCash, 2);
            drnew["COUNT"] = iCash;
            dt.Rows.Add(drnew);

            drnew = dt.NewRow();
            drnew["NAME"] = "BANK";
            drnew["AMOUNT"] = Math.Round(dBank, 2);
            drnew["COUNT"] = iBank;
            dt.Rows.Add(drnew);

            drnew = dt.NewRow();
            drnew["NAME"] = "CHEQUE";
            drnew["AMOUNT"] = dCheque;
            drnew["COUNT"] = iCheque;
            dt.Rows.Add(drnew);

            drnew = dt.NewRow();
            drnew["NAME"] = "OTHER";
            drnew["AMOUNT"] = dOther;
            drnew["COUNT"] = iOther;
            dt.Rows.Add(drnew);

            // Sorting by NAME orders the rows BANK, CASH, CHEQUE, OTHER; ToTable returns a new
            // table that keeps sTableName.
            DataView dvUS = new DataView(dt);
            dvUS.Sort = "NAME";
            dt = dvUS.ToTable();

            // The table is added to the caller's DataSet; adding a table whose name is already
            // there throws DuplicateNameException.
            DbConn.dbDataSet.Tables.Add(dt);
            return true;
        }
        /// <summary>
        /// Returns true on success and throws when the query fails; the grouping column in
        /// itemPayroll.GB1 is rewritten in place, so the caller sees the normalized value
        /// afterwards.
        /// </summary>
        public bool OpenBankTrxTablebyGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            // COSTCENTER is mapped to the column name COST_CENTRE, and any value outside the four
            // allowed names is cleared to an empty string.
            if (itemPayroll.GB1.Trim() == "COSTCENTER") itemPayroll.GB1 = "COST_CENTRE";
            if (!new[] { "DEPARTMENT", "COST_CENTRE", "CATEGORY", "COMPANY" }.Contains(itemPayroll.GB1.Trim())) itemPayroll.GB1 = "";

            // Query1 supplies the SELECT and FROM; the loop below reads EMP_NO, BANK_ID, TRAN_AMT
            // and GB1 from its result.
            string sql = Query1(itemPayroll);

            sql += ReportEngine.UQuery();
            sql += ReportEngine.XQuery();

            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y")
            {
                sql += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                sql = sql + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            // An empty or "ALL" company code adds no company filter.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sql = sql + "and EMPSERV.COMPANY='" + EscapeSqlLiteral(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";

            if (itemPayroll.EmpNoFrom != "") sql = sql + "and EMPSERV.EMP_NO >='" + EscapeSqlLiteral(itemPayroll.EmpNoFrom) + "' ";
            if (itemPayroll.EmpNoTo != "") sql = sql + "and EMPSERV.EMP_NO <='" + EscapeSqlLiteral(itemPayroll.EmpNoTo) + "'";
            if (itemPayroll.DepFromTo != "") sql = sql + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "") sql = sql + "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";


            // GROUP BY must come after every WHERE fragment, so it is appended last; it groups on
            // the normalized GB1 column of EMPSERV.
            sql = sql + " GROUP BY BANKTRX.EMP_NO, BANKTRX.PERIOD, EMPSERV." + itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + ", BANKTRX.BANK_ID ";

            DataTable dt = new DataTable(sTableName);

            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("NAME", typeof(string));
            dt.Columns.Add("AMOUNT", typeof(decimal));
            dt.Columns.Add("COUNT", typeof(int));
            // GB1 holds the group code while folding and is later rewritten to code plus
            // description.
            dt.Columns.Add("GB1", typeof(string));


            dt.Rows.Clear();


            bool ok = DbConn.OpenTable(sql, bWithTrans, "CASHTABLE");
            if (!ok) throw new Exception(DbConn.ErrMsg);


            // While ccount is 0, creating a bucket row also adds zero-valued rows for the other
            // three buckets with the same GB1; only this CASH/CHEQ branch sets ccount to 1.
            int ccount = 0;

            if (DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count > 0)
            {
                for (int iCashCount = 0; iCashCount < DbConn.dbDataSet.Tables["CASHTABLE"].Rows.Count; iCashCount++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["CASHTABLE"].Rows[iCashCount];
                    String empno = dr["EMP_NO"].ToString().Trim();
                    String bankid = dr["BANK_ID"].ToString().Trim().ToUpper();
                    decimal tramt = decimal.Parse(dr["TRAN_AMT"].ToString().Trim());
                    String GB1 = dr["GB1"].ToString().Trim();


                    // One output row is kept per (NAME, GB1) pair; Select finds it by both values.
                    if (bankid == "CASH" || bankid == "CHEQ")
                    {
                        // The GB1 value is escaped because DataTable.Select expressions use the
                        // same doubled-quote rule as SQL literals.
                        DataRow[] rows = dt.Select("NAME='" + bankid + "' and GB1='" + EscapeSqlLiteral(GB1) + "'");

                        if (rows.Length == 0)
                        {
                            DataRow drnew = dt.NewRow();
                            drnew["EMP_NO"] = empno;
                            drnew["NAME"] = bankid;
                            drnew["AMOUNT"] = tramt;
                            drnew["COUNT"] = 1;
                            drnew["GB1"] = GB1;
                            dt.Rows.Add(drnew);

                            // The companion names depend on which bucket opened first: CASH pads
                            // CHEQ, CHEQ pads CASH, and both pad BANK and OTHER.
                            if (ccount == 0)
                            {
                                DataRow drnew2 = null;

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "BANK";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                if (bankid == "CASH")
                                    drnew2["NAME"] = "CHEQ";
                                else if (bankid == "CHEQ")
                                    drnew2["NAME"] = "CASH";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "OTHER";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);

                                ccount = 1;
                            }
                        }
                        else
                        {
                            // Only the first match is updated, so a later transaction is added to
                            // whatever row, padded or not, Select returns first.
                            foreach (DataRow row in rows)
                            {
                                row["AMOUNT"] = decimal.Parse(row["AMOUNT"].ToString()) + tramt;
                                // COUNT rises whenever the employee differs from the EMP_NO stored
                                // when the row was created, so rows E1, E2, E2 in one bucket yield
                                // COUNT 3, not 2.
                                if (empno.Trim() != row["EMP_NO"].ToString().Trim()) row["COUNT"] = int.Parse(row["COUNT"].ToString()) + 1;
                                break;
                            }
                        }
                    }

                    // This test and the one below are mutually exclusive with the CASH/CHEQ
                    // branch, so each transaction lands in exactly one bucket.
                    if (bankid != "CASH" && bankid != "CHEQ" && ConvertBankID(bankid))
                    {
                        DataRow[] rows = dt.Select("GB1='" + EscapeSqlLiteral(GB1) + "' and NAME='BANK'");

                        if (rows.Length == 0)
                        {
                            DataRow drnew = dt.NewRow();
                            drnew["EMP_NO"] = empno;
                            drnew["NAME"] = "BANK";
                            drnew["AMOUNT"] = tramt;
                            drnew["COUNT"] = 1;
                            drnew["GB1"] = GB1;
                            dt.Rows.Add(drnew);

                            // Padding here is added while ccount is still 0; this branch does not
                            // change ccount.
                            if (ccount == 0)
                            {
                                DataRow drnew2 = null;

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "CASH";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "CHEQ";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "OTHER";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);
                            }
                        }
                        else
                        {
                            foreach (DataRow row in rows)
                            {
                                row["AMOUNT"] = decimal.Parse(row["AMOUNT"].ToString()) + tramt;
                                if (empno.Trim() != row["EMP_NO"].ToString().Trim()) row["COUNT"] = int.Parse(row["COUNT"].ToString()) + 1;
                                break;
                            }
                        }
                    }

                    // Bank IDs that are neither CASH nor CHEQ and for which ConvertBankID returns
                    // false are pooled as OTHER per group; zero amounts are not skipped here,
                    // unlike in OpenBankTrxTable.
                    if (bankid != "CASH" && bankid != "CHEQ" && !ConvertBankID(bankid))
                    {
                        DataRow[] rows = dt.Select("GB1='" + EscapeSqlLiteral(GB1) + "' and NAME='OTHER'");

                        if (rows.Length == 0)
                        {
                            DataRow drnew = dt.NewRow();
                            drnew["EMP_NO"] = empno;
                            drnew["NAME"] = "OTHER";
                            drnew["AMOUNT"] = tramt;
                            drnew["COUNT"] = 1;
                            drnew["GB1"] = GB1;
                            dt.Rows.Add(drnew);

                            if (ccount == 0)
                            {
                                DataRow drnew2 = null;

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "BANK";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "CASH";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);

                                drnew2 = dt.NewRow();
                                drnew2["EMP_NO"] = empno;
                                drnew2["NAME"] = "CHEQ";
                                drnew2["AMOUNT"] = 0;
                                drnew2["COUNT"] = 0;
                                drnew2["GB1"] = GB1;
                                dt.Rows.Add(drnew2);
                            }
                        }
                        else
                        {
                            foreach (DataRow row in rows)
                            {
                                row["AMOUNT"] = decimal.Parse(row["AMOUNT"].ToString()) + tramt;
                                if (empno.Trim() != row["EMP_NO"].ToString().Trim()) row["COUNT"] = int.Parse(row["COUNT"].ToString()) + 1;
                                break;
                            }
                        }
                    }
                }
            }


            // sCode keeps its value across loop iterations and is only reassigned when a lookup
            // table code is set.
            string sTableNameW = "";
            string sCode = "";


            // Maps the normalized grouping column to the code passed to the description lookups;
            // an empty GB1 leaves sTableNameW empty and skips all lookups.
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                sTableNameW = "DEP";
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COST_CENTRE")
            {
                sTableNameW = "CST";
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                sTableNameW = "CAT";
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                sTableNameW = "CPY";
            }


            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drTemp = dt.Rows[i];


                if (sTableNameW == "DEP" || sTableNameW == "CST" || sTableNameW == "CAT")
                {
                    // Department, cost centre and category share GetDescription, told apart by the
                    // table code; company uses GetCompanyName instead.
                    sCode = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drTemp["GB1"].ToString().Trim(), sTableNameW);
                }

                if (sTableNameW == "CPY")
                {
                    sCode = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drTemp["GB1"].ToString().Trim());
                }


                // With a grouping column set, each group code becomes "code(description)", e.g.
                // D01 with description Sales becomes "D01(Sales)".
                if (itemPayroll.GB1.Trim() != "")
                {
                    drTemp["GB1"] = drTemp["GB1"].ToString().Trim() + "(" + sCode + ")";
                }
            }


            // Unlike OpenBankTrxTable, the rows are added in the order they were created, not
            // sorted.
            DbConn.dbDataSet.Tables.Add(dt);

            return true;
        }


    }


}
