/*
 * Builds the data set for a year-to-date payroll report. It holds an employee table read through
 * the employee DAL, whatever a shared fill helper adds, and, when a first grouping is chosen, a
 * PAYTABLE that totals transactions by payment type within each group value. GetYTDReport opens
 * the shared zo through OpenDB only while it is still null, then passes that same zo to every DAL
 * call. PAYTABLE is built in one pass over the transaction rows. Each row lands in exactly one of
 * the CASH, CHEQ, BANK or OTHER branches, chosen by its trimmed, upper-cased BANK_ID.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, System.IDisposable
    {
        #region YTD Report


        /// <summary>
        /// Returns a DataSet whose first table is EMPTABLE; PAYTABLE is appended last, and only
        /// when reportUtil.GroupBy1 is non-empty. accesstoken supplies both the DbToken and the
        /// IsEncrypt flag.
        /// </summary>
        public DataSet GetYTDReport(BO.Company company, BO.Period period, BO.Cycle cycle, BO.ReportUtility reportUtil, BO.Query query, List<BO.Period> periodlst, List<BO.Employee> emplst, List<BO.CostCentre> cstlst, BO.AccessToken accesstoken)
        {
            DbToken dt = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.EmployeeDAL employeeDAL = new DAL.EmployeeDAL();
            DataSet DT = new DataSet();
            int num;
            try
            {
                // Once zo is set, later calls reuse it as it stands; IsEncrypt is copied from the
                // token only on the call that opens it.
                if (zo == null)
                {
                    OpenDB(dt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                DataTable PERIOD = employeeDAL.OpenEmployeeTableByFilter(period, cycle, reportUtil, null, emplst, cstlst, query, "", zo);
                // The table is named so report consumers can find it by name rather than by
                // position.
                PERIOD.TableName = "EMPTABLE";
                DT.Tables.Add(PERIOD);


                // DT is passed by ref, so the helper may add tables to it or replace it; PAYTABLE
                // below is added to whatever DT refers to after this call.
                FillTrxBankTrxBankTrxGB1EmpCount(ref DT, company, period, cycle, reportUtil, null, emplst, periodlst, query, zo);
                // Without a first grouping there is no PAYTABLE, and the data set holds only what
                // the lines above put there.
                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                {

                    DataTable PAYTABLE = new DataTable();
                    DataRow dr = null;
                    // Each row is read for EMP_NO, BANK_ID, TRAN_AMT and GB1, and the rows are
                    // walked in the order the DAL returns them; the COUNT logic below depends on
                    // that order.
                    DataTable pay = employeeDAL.GetBankTrxTableByGB1(cycle, period, reportUtil, query, emplst, zo);
                    PAYTABLE = new DataTable("PAYTABLE");
                    PAYTABLE.Columns.Add("EMP_NO", typeof(string));
                    PAYTABLE.Columns.Add("NAME", typeof(string));
                    PAYTABLE.Columns.Add("AMOUNT", typeof(double));
                    PAYTABLE.Columns.Add("COUNT", typeof(int));
                    PAYTABLE.Columns.Add("GB1", typeof(string));
                    // count gates the zero-amount placeholder rows: they are added only while
                    // count is 0, and only the cash/cheque branch sets it to 1.
                    int count = 0;
                    if (pay.Rows.Count > 0)
                    {
                        for (int i = 0; i < pay.Rows.Count; i++)
                        {
                            DataRow row = pay.Rows[i];
                            string empno = row["EMP_NO"].ToString().Trim();
                            string bankid = row["BANK_ID"].ToString().Trim().ToUpper();
                            // TRAN_AMT is parsed from its text form; a DBNull value becomes an
                            // empty string, which decimal.Parse rejects with a FormatException
                            // that ends the whole report.
                            decimal amt = decimal.Parse(row["TRAN_AMT"].ToString().Trim());
                            string gb1 = row["GB1"].ToString().Trim();
                            //Cash/Cheq
                            if (bankid == "CASH" || bankid == "CHEQ")
                            {
                                // Quotes are doubled so that a group value such as A'1 reads as
                                // the literal 'A''1' in the filter expression instead of ending it
                                // early.
                                DataRow[] drs = PAYTABLE.Select("NAME='" + bankid.Replace("'", "''") + "' and GB1='" + gb1.Replace("'", "''") + "'");
                                if (drs.Length == 0)
                                {
                                    // The first cash or cheque transaction for a group value
                                    // starts a row under its own bank id with COUNT 1.
                                    dr = PAYTABLE.NewRow();
                                    dr["EMP_NO"] = empno;
                                    dr["NAME"] = bankid;
                                    dr["AMOUNT"] = amt;
                                    dr["COUNT"] = 1;
                                    dr["GB1"] = gb1;
                                    PAYTABLE.Rows.Add(dr);
                                    // The placeholders give this group value a zero row for each
                                    // of BANK, the other of CASH/CHEQ, and OTHER. Later
                                    // transactions of those types for the same group value then
                                    // find a row to add to instead of creating one.
                                    if (count == 0)
                                    {
                                        DataRow drr = null;
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "BANK";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        // bankid here can only be CASH or CHEQ, so exactly one of
                                        // these branches sets NAME to the opposite type.
                                        if (bankid == "CASH") drr["NAME"] = "CHEQ";
                                        else if (bankid == "CHEQ") drr["NAME"] = "CASH";
                                        drr["AMOUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        drr["COUNT"] = 0;
                                        PAYTABLE.Rows.Add(drr);
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "OTHER";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);
                                        count = 1;
                                    }


                                }
                                else
                                    foreach (DataRow drrr in drs)
                                    {
                                        // AMOUNT is read back through its text form and reparsed
                                        // as decimal before the new amount is added. The break
                                        // means only the first matching row is updated, even if
                                        // the filter returns more.
                                        drrr["AMOUNT"] = decimal.Parse(drrr["AMOUNT"].ToString()) + amt;
                                        // COUNT rises only when this transaction's employee number
                                        // differs from the EMP_NO stored on the matched row. The
                                        // row then takes the new employee number.
                                        if (empno.Trim() != drrr["EMP_NO"].ToString().Trim()) drrr["COUNT"] = int.Parse(drrr["COUNT"].ToString()) + 1;
                                        drrr["EMP_NO"] = empno;
                                        break;
                                    }


                            }
                            //Bank
                            if (bankid != "CASH" && bankid != "CHEQ" && int.TryParse(bankid, out num))
                            {
                                // All numeric bank ids within a group value share one BANK row,
                                // whereas cash and cheque rows are keyed by their own name.
                                DataRow[] drs = PAYTABLE.Select("GB1='" + gb1.Replace("'", "''") + "' and NAME='BANK'");
                                if (drs.Length == 0)
                                {


                                    dr = PAYTABLE.NewRow();
                                    dr["EMP_NO"] = empno;
                                    dr["NAME"] = "BANK";
                                    dr["AMOUNT"] = amt;
                                    dr["COUNT"] = 1;
                                    dr["GB1"] = gb1;
                                    PAYTABLE.Rows.Add(dr);
                                    // This branch does not change count, so the check still holds
                                    // for the next new group value that reaches here.
                                    if (count == 0)
                                    {
                                        DataRow drr = null;
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "CASH";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "CHEQ";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);

                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "OTHER";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);

                                    }

                                }
                                else
                                    foreach (DataRow drrr in drs)
                                    {
                                        // For example, transactions for employees A, A, B in one
                                        // group value give an AMOUNT equal to their sum and a
                                        // COUNT of 2, since A's second row adds only its amount.
                                        // If the rows arrive as A, B, A, COUNT reaches 3.
                                        drrr["AMOUNT"] = decimal.Parse(drrr["AMOUNT"].ToString()) + amt;

                                        if (empno.Trim() != drrr["EMP_NO"].ToString().Trim()) drrr["COUNT"] = int.Parse(drrr["COUNT"].ToString()) + 1;
                                        drrr["EMP_NO"] = empno;
                                        break;
                                    }
                            }
                            //Other
                            if (bankid != "CASH" && bankid != "CHEQ" && !int.TryParse(bankid, out num))
                            {
                                // All such ids in a group value collect in one OTHER row.
                                DataRow[] drs = PAYTABLE.Select("GB1='" + gb1.Replace("'", "''") + "' and NAME='OTHER'");
                                if (drs.Length == 0)
                                {


                                    dr = PAYTABLE.NewRow();
                                    dr["EMP_NO"] = empno;
                                    dr["NAME"] = "OTHER";
                                    dr["AMOUNT"] = amt;
                                    dr["COUNT"] = 1;
                                    dr["GB1"] = gb1;
                                    PAYTABLE.Rows.Add(dr);
                                    // As in the bank branch, count is left unchanged here.
                                    if (count == 0)
                                    {
                                        DataRow drr = null;
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "BANK";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "CASH";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);
                                        drr = PAYTABLE.NewRow();
                                        drr["EMP_NO"] = empno;
                                        drr["NAME"] = "CHEQ";
                                        drr["AMOUNT"] = 0;
                                        drr["COUNT"] = 0;
                                        drr["GB1"] = gb1;
                                        PAYTABLE.Rows.Add(drr);

                                    }

                                }
                                else
                                    foreach (DataRow drrr in drs)
                                    {
                                        // The accumulation matches the other branches: sum the
                                        // amount, raise COUNT on a change of employee, then record
                                        // the current employee.
                                        drrr["AMOUNT"] = decimal.Parse(drrr["AMOUNT"].ToString()) + amt;
                                        if (empno.Trim() != drrr["EMP_NO"].ToString().Trim()) drrr["COUNT"] = int.Parse(drrr["COUNT"].ToString()) + 1;
                                        drrr["EMP_NO"] = empno;
                                        break;
                                    }
                            }

                        }
                    }

                    // PAYTABLE is added even when pay has no rows, so the table is present with
                    // its five columns and no data.
                    DT.Tables.Add(PAYTABLE);
                }
                return DT;
            }
            catch (System.Exception err)
            {
                // Any exception from the DAL calls or the parsing goes back to the caller, and no
                // partial data set is returned.
                throw err;
            }
        }
        #endregion
    }
}
