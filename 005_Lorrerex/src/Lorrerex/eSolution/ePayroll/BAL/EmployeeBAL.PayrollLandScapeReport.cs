/*
 * Builds the data set for a landscape payroll report for one period. Employee rows are loaded by
 * the given filters. When the report format is "P", each row gets PAYMENT text for a termination,
 * last payment or new hire, plus a payment account note. After EMPTABLE goes into the set and a
 * helper fills more tables through the same set, bank transactions can be summed per group into
 * PAYTABLE as BANK, CASH, CHEQ and OTHER rows. Headcounts by category are merged per group into
 * EMPCOUNTGB1. All reads share the one dbo connection, which is opened here only if none is open
 * yet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using DataAccess;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns a set holding EMPTABLE, PAYTABLE (only when GroupBy1 is set), EMPCOUNTGB1, an
        /// empty EMPCOUNT, and any tables the fill call adds. period, cycle, reportUtil, query and
        /// the lists filter what each query reads. company and periodlst reach only the fill call.
        /// accesstoken supplies the connection token and the encryption flag.
        /// </summary>
        public DataSet GetPayrollLandScapeReport(Period period, Company company, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken)
        {
            // The token is built on every call, but it is used only when dbo is null and a
            // connection has to be opened.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL emplDAL = new EmployeeDAL();
            DataSet ds = new DataSet();
            int i;
            // An already open dbo is reused as it is, so its IsEncrypt flag is set only when the
            // connection is opened here.
            if (dbo == null)
            {
                this.OpenDB(token);
                dbo.IsEncrypt = accesstoken.IsEncrypt;
            }
            // Any exception inside is caught and thrown again, so a single bad row or value ends
            // the whole report rather than being skipped.
            try
            {
                //PAY_EFFECTIVE_DATE
                DataTable dtEmp = emplDAL.OpenEmployeeTableByFilter(period, cycle, reportUtil, deplst, emplst, cstlst, query, "", dbo);
                // Rows are edited in place, so the PAYMENT and PAYMENTACCOUNT values written here
                // are what EMPTABLE carries into the set.
                for (int j = 0; j < dtEmp.Rows.Count; j++)
                {
                    // The format check does not depend on the row. With any format other than "P",
                    // or none at all, every row stays exactly as it was loaded.
                    DataRow objempRow = dtEmp.Rows[j];
                    //if gt Payment thn regenerate report 3006 @ 160617
                    if (!string.IsNullOrEmpty(reportUtil.ReportFormat) && reportUtil.ReportFormat.ToString() == "P")
                    {
                        //payment detaiks by payeffect date for all changes @100617
                        DataTable dt = emplDAL.GetPayrollPayment1(objempRow["EMP_NO"].ToString().Trim(), period, dbo);
                        // Both payment queries look up the trimmed EMP_NO for the period, and only
                        // the first row of each result is read below.
                        DataTable dt1 = emplDAL.GetPayrollPayment2(objempRow["EMP_NO"].ToString().Trim(), period, dbo);

                        string perid = period.Value;
                        string pMonth = period.Month;
                        string pYear = period.Year;

                        // The Now defaults are placeholders. Each date is read below only when its
                        // table has a row, and that row's value then replaces it.
                        DateTime dteNdte, dtsDte, dtePayEffDt = DateTime.Now, dteProgDt = DateTime.Now, dtePayEffDt1 = DateTime.Now, dteProgDt1 = DateTime.Now;
                        dtsDte = period.StartDate;
                        dteNdte = period.EndDate;
                        // When neither query returns a row, PAYMENT keeps the value it was loaded
                        // with.
                        if (dt.Rows.Count > 0 || dt1.Rows.Count > 0)
                        {
                            if (dt.Rows.Count > 0)
                            {
                                // Convert.ToDateTime parses the column text with the current
                                // culture, so an empty or unreadable date throws and ends the
                                // report through the catch.
                                dtePayEffDt = Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                                dteProgDt = Convert.ToDateTime(dt.Rows[0]["PROGRESSION_DATE"].ToString());
                            }
                            if (dt1.Rows.Count > 0)
                            {
                                dtePayEffDt1 = Convert.ToDateTime(dt1.Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                                dteProgDt1 = Convert.ToDateTime(dt1.Rows[0]["PROGRESSION_DATE"].ToString());
                            }


                            if (dt.Rows.Count > 0)
                            {
                                // RESIGNED, TERMINATED and PURGE always write PAYMENT. FJOIN and
                                // FSTART write it only when the effective date lies in the period,
                                // with both ends included, so a date equal to the period end still
                                // counts. Any other code leaves PAYMENT untouched.
                                if (dt.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || dt.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || dt.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                {
                                    // Equal effective and progression dates are shown as a
                                    // termination. Any difference is shown as a last payment, and
                                    // the text carries the effective date in day/month/year form.
                                    if (DateTime.Compare(dtePayEffDt, dteProgDt) == 0)
                                        objempRow["PAYMENT"] = "**Terminated : " + dtePayEffDt.ToString("dd/MM/yyyy");
                                    else
                                        objempRow["PAYMENT"] = "**Last Payment : " + dtePayEffDt.ToString("dd/MM/yyyy");
                                }///FSTART :: Last pay NEW HIRED ,FJOIN
                                else if ((dt.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || dt.Rows[0]["CODE"].ToString().Trim() == "FSTART")
                                    && ((DateTime.Compare(dtePayEffDt, dtsDte) >= 0 && (DateTime.Compare(dtePayEffDt, dteNdte) <= 0))))
                                    objempRow["PAYMENT"] = "**New Hired :" + dtePayEffDt.ToString("dd/MM/yyyy");
                            }
                            // dt1 is checked after dt, so when both produce text the dt1 message
                            // overwrites the dt one. When dt1's code matches neither set, the dt
                            // text stays.
                            if (dt1.Rows.Count > 0)
                            {
                                if (dt1.Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || dt1.Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || dt1.Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                {
                                    if (DateTime.Compare(dtePayEffDt1, dteProgDt1) == 0)
                                        objempRow["PAYMENT"] = "**Terminated : " + dtePayEffDt1.ToString("dd/MM/yyyy");
                                    else
                                        objempRow["PAYMENT"] = "**Last Payment : " + dtePayEffDt1.ToString("dd/MM/yyyy");
                                }///FSTART :: Last pay NEW HIRED ,FJOIN
                                else if ((dt1.Rows[0]["CODE"].ToString().Trim() == "FJOIN" || dt1.Rows[0]["CODE"].ToString().Trim() == "FSTART")
                                    && ((DateTime.Compare(dtePayEffDt1, dtsDte) >= 0 && (DateTime.Compare(dtePayEffDt1, dteNdte) <= 0))))
                                    objempRow["PAYMENT"] = "**New Hired :" + dtePayEffDt1.ToString("dd/MM/yyyy");

                            }
                        }
                        //get the payment account @070820
                        DataTable dtres = emplDAL.GetPayrollReportPayment(objempRow["EMP_NO"].ToString().Trim(), dbo);
                        // The account note is added only to rows that now hold PAYMENT text,
                        // whether it was set above or loaded with the row. The note takes the
                        // first column of the first result row.
                        if (dtres.Rows.Count > 0 && !string.IsNullOrEmpty(objempRow["PAYMENT"].ToString()))
                        {
                            objempRow["PAYMENTACCOUNT"] = " **PYM : " + dtres.Rows[0][0].ToString();
                        }
                    }
                }
                // The table is named before it is added, and the fill call below receives the set
                // by reference once EMPTABLE is in it.
                dtEmp.TableName = "EMPTABLE";
                ds.Tables.Add(dtEmp);
                // The set is passed by ref, so this call can add or replace tables. It runs before
                // PAYTABLE and EMPCOUNTGB1 exist in the set.
                FillTrxBankTrxBankTrxGB1EmpCount(ref ds, company, period, cycle, reportUtil, deplst, emplst, periodlst, query, dbo);
                //.............................Table formation for BankPayment summary .......................................//
                if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                {
                    DataTable dtpay = new DataTable();
                    DataRow drpay = null;

                    // Each transaction row supplies EMP_NO, BANK_ID, TRAN_AMT and GB1 for the
                    // summary below.
                    DataTable dtTrxBank = emplDAL.GetBankTrxTableByGB1(cycle, period, reportUtil, query, emplst, dbo);
                    // Each GB1 group ends up with one row for each NAME of BANK, CASH, CHEQ and
                    // OTHER, all created together the first time the group is seen. EMP_NO holds
                    // the employee whose transaction created the row; it is not a per-employee
                    // key.
                    dtpay = new DataTable("PAYTABLE");
                    dtpay.Columns.Add("EMP_NO", typeof(System.String));
                    dtpay.Columns.Add("NAME", typeof(System.String));
                    // AMOUNT is a Double column, so decimal sums are stored as double and are read
                    // back through their string form with decimal.Parse.
                    dtpay.Columns.Add("AMOUNT", typeof(System.Double));
                    dtpay.Columns.Add("COUNT", typeof(System.Int32));
                    dtpay.Columns.Add("GB1", typeof(System.String));

                    // bStrip stays 0 throughout this method, so each group seen for the first time
                    // gets all four of its rows.
                    int bStrip = 0;

                    if (dtTrxBank.Rows.Count > 0)
                    {
                        for (int j = 0; j < dtTrxBank.Rows.Count; j++)
                        {
                            DataRow drTrxBank = dtTrxBank.Rows[j];
                            string sEmpNo = drTrxBank["EMP_NO"].ToString().Trim();
                            // BANK_ID is trimmed and upper-cased, so "cash" or "Cheq" reach the
                            // CASH and CHEQ branch. The value then selects exactly one of three
                            // branches: CASH or CHEQ, a whole number, or anything else.
                            string sStrip = drTrxBank["BANK_ID"].ToString().Trim().ToUpper();
                            // decimal.Parse throws on an empty or non-numeric TRAN_AMT, which ends
                            // the report through the catch.
                            decimal cTrxAmt = decimal.Parse(drTrxBank["TRAN_AMT"].ToString().Trim());
                            string sType = drTrxBank["GB1"].ToString().Trim();
                            decimal amt = decimal.Zero;
                            if (sStrip == "CASH" || sStrip == "CHEQ")
                            {

                                DataRow[] drar = null;
                                DataRow[] drar1 = dtpay.Select("EMP_NO ='" + sEmpNo + "' and NAME='" + sStrip + "' and GB1='" + sType + "'");
                                // amt is the running total after this amount, but only when the
                                // group's CASH or CHEQ row was created by this same EMP_NO.
                                // Otherwise amt is 0. Example: the CASH row, created by employee
                                // A, holds 30, and A now has -50, so amt is -20. The same -50 from
                                // employee B gives amt 0.
                                amt = drar1.Length > 0 ? decimal.Parse(drar1[0]["AMOUNT"].ToString()) + cTrxAmt : decimal.Zero;
                                // A negative amt sends this amount straight to the group's OTHER
                                // row and leaves CASH or CHEQ as it was. Continuing the example:
                                // for A, CASH stays at 30 with count 1, and OTHER gains -50 and a
                                // count of 1. For B, CASH first reaches -20 with count 2, and the
                                // check below then moves that to OTHER and leaves CASH at 0.
                                if (amt < decimal.Zero)
                                    drar = dtpay.Select("NAME='OTHER' and GB1='" + sType + "'");
                                else
                                    drar = dtpay.Select("NAME='" + sStrip + "' and GB1='" + sType + "'");
                                // An empty match means this group has not been seen yet, so its
                                // rows are seeded here instead of summed.
                                if (drar.Length == 0)
                                {
                                    // Only a positive amount is stored on its own row on first
                                    // sight. A negative or zero first amount is stored as 0 here,
                                    // and the amount appears on the OTHER row below instead.
                                    if (cTrxAmt > decimal.Zero)
                                    {
                                        drpay = dtpay.NewRow();
                                        drpay["EMP_NO"] = sEmpNo;
                                        drpay["NAME"] = sStrip;
                                        drpay["AMOUNT"] = cTrxAmt;
                                        drpay["COUNT"] = 1;
                                        drpay["GB1"] = sType;
                                        dtpay.Rows.Add(drpay);
                                    }
                                    else
                                    {
                                        drpay = dtpay.NewRow();
                                        drpay["EMP_NO"] = sEmpNo;
                                        drpay["NAME"] = sStrip;
                                        drpay["AMOUNT"] = 0;
                                        drpay["COUNT"] = 0;
                                        drpay["GB1"] = sType;
                                        dtpay.Rows.Add(drpay);
                                    }
                                    // Zero rows are added for BANK and for whichever of CASH and
                                    // CHEQ this transaction is not, so the group shows all four
                                    // names.
                                    if (bStrip == 0)
                                    {
                                        DataRow row = null;
                                        row = dtpay.NewRow();
                                        row["EMP_NO"] = sEmpNo;
                                        row["NAME"] = "BANK";
                                        row["AMOUNT"] = 0;
                                        row["COUNT"] = 0;
                                        row["GB1"] = sType;
                                        dtpay.Rows.Add(row);
                                        row = dtpay.NewRow();
                                        row["EMP_NO"] = sEmpNo;
                                        if (sStrip == "CASH")
                                            row["NAME"] = "CHEQ";
                                        else if (sStrip == "CHEQ")
                                            row["NAME"] = "CASH";
                                        row["AMOUNT"] = 0;
                                        row["COUNT"] = 0;
                                        row["GB1"] = sType;
                                        dtpay.Rows.Add(row);
                                        if (cTrxAmt > decimal.Zero)
                                        {
                                            row = dtpay.NewRow();
                                            row["EMP_NO"] = sEmpNo;
                                            row["NAME"] = "OTHER";
                                            row["AMOUNT"] = 0;
                                            row["COUNT"] = 0;
                                            row["GB1"] = sType;
                                            dtpay.Rows.Add(row);
                                        }
                                        else
                                        {
                                            row = dtpay.NewRow();
                                            row["EMP_NO"] = sEmpNo;
                                            row["NAME"] = "OTHER";
                                            row["AMOUNT"] = cTrxAmt;
                                            row["COUNT"] = 1;
                                            row["GB1"] = sType;
                                            dtpay.Rows.Add(row);
                                        }
                                    }
                                }
                                else
                                {
                                    // Only the first matched row is updated; the break ends the
                                    // loop after one pass.
                                    foreach (DataRow dr in drar)
                                    {
                                        dr["AMOUNT"] = decimal.Parse(dr["AMOUNT"].ToString()) + cTrxAmt;
                                        dr["COUNT"] = int.Parse(dr["COUNT"].ToString()) + 1;
                                        // When a CASH or CHEQ total turns negative, the whole
                                        // amount and count move to the group's "OTHER" row, and
                                        // this row goes back to zero. They are added to the OTHER
                                        // row's earlier values. Example: CASH at 50 with count 1
                                        // plus -80 becomes 0 and 0, and OTHER grows by -30 and a
                                        // count of 2.
                                        if (decimal.Parse(dr["AMOUNT"].ToString()) < decimal.Zero)
                                        {
                                            decimal amt1 = decimal.Zero;
                                            int cnt = 0;
                                            // drar is reused for the OTHER lookup. Every group is
                                            // seeded with an OTHER row, so drar[0] exists here.
                                            drar = dtpay.Select("NAME='OTHER' and GB1='" + sType + "'");
                                            amt1 = decimal.Parse(dr["AMOUNT"].ToString());
                                            cnt = Convert.ToInt32(dr["COUNT"].ToString());
                                            dr["AMOUNT"] = 0;
                                            dr["COUNT"] = 0;
                                            // If dr is itself the OTHER row, picked above because
                                            // amt was negative, it is zeroed and then given back
                                            // its own amount and count, so it keeps the summed
                                            // values.
                                            drar[0]["AMOUNT"] = decimal.Parse(drar[0]["AMOUNT"].ToString()) + amt1;
                                            drar[0]["COUNT"] = int.Parse(drar[0]["COUNT"].ToString()) + cnt;
                                        }
                                        break;
                                    }
                                }
                            }
                            // Whole-number BANK_IDs are summed on the group's BANK row. The same
                            // amt test as for CASH and CHEQ sends an amount that would take the
                            // creating employee's own BANK total below zero to OTHER instead.
                            if (sStrip != "CASH" && sStrip != "CHEQ" && int.TryParse(sStrip, out i))
                            {
                                DataRow[] drar = null;
                                DataRow[] drar1 = dtpay.Select("EMP_NO ='" + sEmpNo + "' and NAME='BANK' and GB1='" + sType + "'");
                                amt = drar1.Length > 0 ? decimal.Parse(drar1[0]["AMOUNT"].ToString()) + cTrxAmt : decimal.Zero;
                                if (amt < decimal.Zero)
                                    drar = dtpay.Select("NAME='OTHER' and GB1='" + sType + "'");
                                else
                                    drar = dtpay.Select("NAME='BANK' and GB1='" + sType + "'");
                                if (drar.Length == 0)
                                {
                                    // This branch is entered only after int.TryParse has
                                    // succeeded, so only the sign of cTrxAmt decides here. A
                                    // positive first amount goes on BANK. A zero or negative one
                                    // goes on OTHER, with BANK at 0.
                                    if ((sStrip == "BANK" || int.TryParse(sStrip, out i)) && cTrxAmt > decimal.Zero)
                                    {
                                        drpay = dtpay.NewRow();
                                        drpay["EMP_NO"] = sEmpNo;
                                        drpay["NAME"] = "BANK";
                                        drpay["AMOUNT"] = cTrxAmt;
                                        drpay["COUNT"] = 1;
                                        drpay["GB1"] = sType;
                                        dtpay.Rows.Add(drpay);
                                    }
                                    else
                                    {
                                        drpay = dtpay.NewRow();
                                        drpay["EMP_NO"] = sEmpNo;
                                        drpay["NAME"] = "BANK";
                                        drpay["AMOUNT"] = 0;
                                        drpay["COUNT"] = 0;
                                        drpay["GB1"] = sType;
                                        dtpay.Rows.Add(drpay);
                                    }
                                    if (bStrip == 0)
                                    {
                                        DataRow row = null;
                                        row = dtpay.NewRow();
                                        row["EMP_NO"] = sEmpNo;
                                        row["NAME"] = "CASH";
                                        row["AMOUNT"] = 0;
                                        row["COUNT"] = 0;
                                        row["GB1"] = sType;
                                        dtpay.Rows.Add(row);
                                        row = dtpay.NewRow();
                                        row["EMP_NO"] = sEmpNo;
                                        row["NAME"] = "CHEQ";
                                        row["AMOUNT"] = 0;
                                        row["COUNT"] = 0;
                                        row["GB1"] = sType;
                                        dtpay.Rows.Add(row);
                                        if ((sStrip == "BANK" || int.TryParse(sStrip, out i)) && cTrxAmt > decimal.Zero)
                                        {
                                            row = dtpay.NewRow();
                                            row["EMP_NO"] = sEmpNo;
                                            row["NAME"] = "OTHER";
                                            row["AMOUNT"] = 0;
                                            row["COUNT"] = 0;
                                            row["GB1"] = sType;
                                            dtpay.Rows.Add(row);
                                        }
                                        else
                                        {
                                            row = dtpay.NewRow();
                                            row["EMP_NO"] = sEmpNo;
                                            row["NAME"] = "OTHER";
                                            row["AMOUNT"] = cTrxAmt;
                                            row["COUNT"] = 1;
                                            row["GB1"] = sType;
                                            dtpay.Rows.Add(row);
                                        }
                                    }
                                }
                                else
                                {
                                    // Unlike the CASH and CHEQ branch, a BANK row whose sum turns
                                    // negative here keeps that negative value, and nothing moves
                                    // it to OTHER.
                                    foreach (DataRow dr in drar)
                                    {
                                        dr["AMOUNT"] = decimal.Parse(dr["AMOUNT"].ToString()) + cTrxAmt;
                                        dr["COUNT"] = int.Parse(dr["COUNT"].ToString()) + 1;
                                        break;
                                    }
                                }
                            }
                            // Any other BANK_ID, including an empty one or the word BANK, adds to
                            // the group's OTHER row directly, whatever the amount's sign.
                            if (sStrip != "CASH" && sStrip != "CHEQ" && !int.TryParse(sStrip, out i))
                            {
                                DataRow[] drpay1 = dtpay.Select("GB1='" + sType + "' and NAME='OTHER'");
                                if (drpay1.Length == 0)
                                {
                                    // A group first seen through this branch starts OTHER with the
                                    // full amount and a count of 1, and its other three rows at
                                    // zero.
                                    drpay = dtpay.NewRow();
                                    drpay["EMP_NO"] = sEmpNo;
                                    drpay["NAME"] = "OTHER";
                                    drpay["AMOUNT"] = cTrxAmt;
                                    drpay["COUNT"] = 1;
                                    drpay["GB1"] = sType;
                                    dtpay.Rows.Add(drpay);
                                    if (bStrip == 0)
                                    {
                                        DataRow row = null;
                                        row = dtpay.NewRow();
                                        row["EMP_NO"] = sEmpNo;
                                        row["NAME"] = "BANK";
                                        row["AMOUNT"] = 0;
                                        row["COUNT"] = 0;
                                        row["GB1"] = sType;
                                        dtpay.Rows.Add(row);
                                        row = dtpay.NewRow();
                                        row["EMP_NO"] = sEmpNo;
                                        row["NAME"] = "CASH";
                                        row["AMOUNT"] = 0;
                                        row["COUNT"] = 0;
                                        row["GB1"] = sType;
                                        dtpay.Rows.Add(row);
                                        row = dtpay.NewRow();
                                        row["EMP_NO"] = sEmpNo;
                                        row["NAME"] = "CHEQ";
                                        row["AMOUNT"] = 0;
                                        row["COUNT"] = 0;
                                        row["GB1"] = sType;
                                        dtpay.Rows.Add(row);
                                    }
                                }
                                else
                                {
                                    foreach (DataRow dr in drpay1)
                                    {
                                        dr["AMOUNT"] = decimal.Parse(dr["AMOUNT"].ToString()) + cTrxAmt;
                                        // COUNT grows only when this employee differs from the one
                                        // stored on the OTHER row. Example: A creates OTHER with
                                        // 10, then adds 10 again, then B adds 5. AMOUNT ends at 25
                                        // and COUNT goes from 1 to 2. Another 5 from B raises
                                        // COUNT to 3.
                                        if (sEmpNo.Trim() != dr["EMP_NO"].ToString().Trim())
                                            dr["COUNT"] = int.Parse(dr["COUNT"].ToString()) + 1;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // PAYTABLE is added only when GroupBy1 is set, so the set lacks it otherwise.
                    ds.Tables.Add(dtpay);
                }
                // Headcounts are fetched once per category, each returning GB1 and mycount rows,
                // and all of them are merged into one row per GB1.
                DataTable dtNew = emplDAL.GetEmpCountbyGB1("New", period, query, reportUtil, emplst, deplst, dbo);
                DataTable dtEmpCount = new DataTable("EMPCOUNTGB1");
                dtEmpCount.Columns.Add("ACTIVE", typeof(System.Int32));
                dtEmpCount.Columns.Add("NEW", typeof(System.Int32));
                dtEmpCount.Columns.Add("RESIGN", typeof(System.Int32));
                dtEmpCount.Columns.Add("LASTPAY", typeof(System.Int32));
                dtEmpCount.Columns.Add("NEWRESIGN", typeof(System.Int32));
                dtEmpCount.Columns.Add("GB1", typeof(System.String));
                // Zero defaults let a row created by one category be read with int.Parse in the
                // other categories, whose columns would otherwise hold DBNull and give empty text.
                dtEmpCount.Columns["ACTIVE"].DefaultValue = 0;
                dtEmpCount.Columns["NEW"].DefaultValue = 0;
                dtEmpCount.Columns["RESIGN"].DefaultValue = 0;
                dtEmpCount.Columns["LASTPAY"].DefaultValue = 0;
                dtEmpCount.Columns["NEWRESIGN"].DefaultValue = 0;
                for (int j = 0; j < dtNew.Rows.Count; j++)
                {
                    DataRow dr = dtNew.Rows[j];
                    // The group value is trimmed, and any single quote in it is doubled so it
                    // cannot end the filter's string literal.
                    DataRow[] drs = dtEmpCount.Select(string.Format("GB1 = '{0}'", dr["GB1"].ToString().Trim().Replace("'", "''")));
                    if (drs.Length == 0)
                    {
                        DataRow drAdd = dtEmpCount.NewRow();
                        // The mycount text is converted to an integer by the Int32 column when it
                        // is assigned.
                        drAdd["NEW"] = dr["mycount"].ToString();
                        drAdd["GB1"] = dr["GB1"].ToString();
                        dtEmpCount.Rows.Add(drAdd);
                    }
                    else
                    {
                        // A repeated GB1 in one result, or a group already created by an earlier
                        // category, is added to the existing count rather than given a second row.
                        foreach (DataRow d in drs)
                            d["NEW"] = int.Parse(d["NEW"].ToString().Trim()) + int.Parse(dr["mycount"].ToString().Trim());
                    }
                }
                // The same merge runs for ACTIVE, then for LASTPAY, RESIGN and NEWRESIGN. The
                // order of the five queries changes only which query creates each group row, not
                // the totals.
                dtNew = emplDAL.GetEmpCountbyGB1("Active", period, query, reportUtil, emplst, deplst, dbo);
                for (int j = 0; j < dtNew.Rows.Count; j++)
                {
                    DataRow dr = dtNew.Rows[j];
                    DataRow[] drs = dtEmpCount.Select(string.Format("GB1 = '{0}'", dr["GB1"].ToString().Trim().Replace("'", "''")));
                    if (drs.Length == 0)
                    {
                        DataRow drAdd = dtEmpCount.NewRow();
                        drAdd["ACTIVE"] = dr["mycount"].ToString();
                        drAdd["GB1"] = dr["GB1"].ToString();
                        dtEmpCount.Rows.Add(drAdd);
                    }
                    else
                    {
                        foreach (DataRow d in drs)
                            d["ACTIVE"] = int.Parse(d["ACTIVE"].ToString().Trim()) + int.Parse(dr["mycount"].ToString().Trim());
                    }
                }
                dtNew = emplDAL.GetEmpCountbyGB1("Lastpay", period, query, reportUtil, emplst, deplst, dbo);
                for (int j = 0; j < dtNew.Rows.Count; j++)
                {
                    DataRow dr = dtNew.Rows[j];
                    DataRow[] drs = dtEmpCount.Select(string.Format("GB1 = '{0}'", dr["GB1"].ToString().Trim().Replace("'", "''")));
                    if (drs.Length == 0)
                    {
                        DataRow drAdd = dtEmpCount.NewRow();
                        drAdd["LASTPAY"] = dr["mycount"].ToString();
                        drAdd["GB1"] = dr["GB1"].ToString();
                        dtEmpCount.Rows.Add(drAdd);
                    }
                    else
                    {
                        foreach (DataRow d in drs)
                            d["LASTPAY"] = int.Parse(d["LASTPAY"].ToString().Trim()) + int.Parse(dr["mycount"].ToString().Trim());
                    }
                }
                dtNew = emplDAL.GetEmpCountbyGB1("Resign", period, query, reportUtil, emplst, deplst, dbo);
                for (int j = 0; j < dtNew.Rows.Count; j++)
                {
                    DataRow dr = dtNew.Rows[j];
                    DataRow[] drs = dtEmpCount.Select(string.Format("GB1 = '{0}'", dr["GB1"].ToString().Trim().Replace("'", "''")));
                    if (drs.Length == 0)
                    {
                        DataRow drAdd = dtEmpCount.NewRow();
                        drAdd["RESIGN"] = dr["mycount"].ToString();
                        drAdd["GB1"] = dr["GB1"].ToString();
                        dtEmpCount.Rows.Add(drAdd);
                    }
                    else
                    {
                        foreach (DataRow d in drs)
                            d["RESIGN"] = int.Parse(d["RESIGN"].ToString().Trim()) + int.Parse(dr["mycount"].ToString().Trim());
                    }
                }
                dtNew = emplDAL.GetEmpCountbyGB1("NewResign", period, query, reportUtil, emplst, deplst, dbo);
                for (int j = 0; j < dtNew.Rows.Count; j++)
                {
                    DataRow dr = dtNew.Rows[j];
                    DataRow[] drs = dtEmpCount.Select(string.Format("GB1 = '{0}'", dr["GB1"].ToString().Trim().Replace("'", "''")));
                    if (drs.Length == 0)
                    {
                        DataRow drAdd = dtEmpCount.NewRow();
                        drAdd["NEWRESIGN"] = dr["mycount"].ToString();
                        drAdd["GB1"] = dr["GB1"].ToString();
                        dtEmpCount.Rows.Add(drAdd);
                    }
                    else
                    {
                        foreach (DataRow d in drs)
                            d["NEWRESIGN"] = int.Parse(d["NEWRESIGN"].ToString().Trim()) + int.Parse(dr["mycount"].ToString().Trim());
                    }
                }
                ds.Tables.Add(dtEmpCount);
                // Clone copies the columns but no rows, so EMPCOUNT ends up as an empty table with
                // EMPCOUNTGB1's columns.
                DataTable temp = dtEmpCount.Clone();
                temp.TableName = "EMPCOUNT";
                // Remove by name throws ArgumentException when the set holds no table of that
                // name. The tables added in this method are EMPTABLE, PAYTABLE and EMPCOUNTGB1, so
                // this line succeeds only if an EMPCOUNT table is already in the set. Removing it
                // first keeps the Add below from meeting a duplicate name.
                ds.Tables.Remove("EMPCOUNT");
                ds.Tables.Add(temp);
                return ds;
            }

            catch (Exception exc)
            { throw exc; }


        }       
    }
}
