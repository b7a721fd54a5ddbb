/*
 * Rebuilds the BANKTRX payment rows of one employee for the current PERIOD and CYCLE by sharing
 * out the net wage over the employee's EMP_BNK accounts. LoadBankTRX first remembers an account
 * flagged for adjustment, or the global override. It then deletes the old rows and reads the net
 * wage and the account setup. One of four branches, chosen from _RELOADBASIC, _RECALC, _SALARYMODE
 * and a default-bank lookup, writes one row per account and adds CASH and CHEQ rows when the
 * employee has no such account. A running total of the amounts written is checked against NETWAGE,
 * and a known adjustment account then takes the whole net wage.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;

using DataLib = Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.Engine.Leave;
using Lorrerex.PayrollCore.DataAccess;
using System.Web.UI.WebControls.WebParts;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        /// <summary>
        /// Returns nothing. Its results are the BANKTRX rows saved through objbtrx, the
        /// BankAmountNotTally message when totals differ, and the adjustment updates at the end.
        /// All reads and writes run on CONNECTIONS and TRANSACTIONS, with EMPCODE, PERIOD and CYCLE
        /// as the keys.
        /// </summary>
        protected void LoadBankTRX()
        {
            // cnt ends up as the number of EMP_BNK rows for the employee. The split branch
            // compares it with rowcnt to tell when it has reached the last account, which then
            // takes the remainder of the wage.
            double cnt = 0;
            // cnta counts accounts whose BANK_ID is neither CASH nor CHEQ. The additional section
            // tests it to decide whether an extra row is needed.
            double cnta = 0;
            // cntb is the sum of the fixed AMOUNT values. Percentage shares are taken of the net
            // wage less this sum. For example, with a net wage of 1000 and fixed amounts of 200, a
            // 30 percent account gets 0.30 * 800 = 240.
            double cntb = 0;
            // nextcnt and nextcnta start from the BANKTRX lookups below and are raised when a CASH
            // or CHEQ row is seen or added. The additional section tests nextcnt.
            double nextcnt = 0;
            double nextcnta = 0;
            // TRANSACTIONID of the employee's CASH or CHEQ account, or 0 when there is none. The
            // later DataTable pass overwrites the query values when dt has rows.
            double cash_transid = 0;
            double cheq_transid = 0;
            // rowcnt is the 1-based position of the current account in the split loop. percentcnt
            // is the sum of the percentages already handed out before it.
            double rowcnt = 0;
            double percentcnt = 0;
            // Rate and amount applied to the adjustment account in the ADJ_INDICATOR region. Both
            // stay 0 unless a matching BANKTRX row is read there.
            double adj_exrate = 0;
            double adj_amt = 0;
            // adjBankId and bank identify the account (BANK_ID and BANK_AC_NO) that should receive
            // the whole net wage after the split. An empty adjBankId skips the adjustment.
            string bank = string.Empty;
            string adjBankId = string.Empty;
            // BANK_ID of a BANKTRX row marked IS_DEFAULT='T'. A non-blank value selects the
            // default-bank branch when neither reload nor recalc is set.
            string strDefBranch = string.Empty;
            // downcnt and downnext count the CHEQ and CASH accounts met in the loop. A count still
            // at 0 afterwards means the branch must add that row itself.
            double downcnt = 0;
            double downnext = 0;
            // tr_base is the running total of TRAN_AMT handed out in the split branch. The last or
            // completing account gets nettwage - tr_base, so rounding in earlier shares is
            // absorbed there.
            double tr_base = 0;
            // tempBank and intbankid hold the BANK_ID and TRANSACTIONID of the first account with
            // a null AMOUNT. They are set only when no account has a percentage, and the
            // additional section later uses them.
            int intbankid = 0;
            // Net wage for this employee, read from the wage table below. Every branch distributes
            // this value, not the NETWAGE field.
            double nettwage = 0;
            string tempBank = "";

            System.Data.DataTable dt = new System.Data.DataTable();
            // tkg runs the raw SQL below on the same connection and transaction that the entity
            // objects receive later.
            DbConnect tkg = new DbConnect();
            tkg.dbConn = CONNECTIONS;
            tkg.dbTrans = TRANSACTIONS;
            tkg.DbSource = 1;

            #region RT
            // Bound values for the queries. Each key matches the name written after
            // tkg.GetParamSyntax() in the SQL text.
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add("PERIOD", PERIOD);
            parameter.Add("CYCLE", CYCLE);
            parameter.Add("EMPCODE", EMPCODE);

            DataTable dtCheckPercent = new DataTable();
            // Looks for rows of a previous run of this method that were marked ADJ_INDICATOR='1'
            // by the final update. It must run before the delete below, which removes them.
            string emp_banktrxchk = "SELECT ADJ_INDICATOR, BANK_ID, BANK_AC_NO, EX_RATE," + DoEncryptDecrypt("TRAN_AMT", true) + " FROM BANKTRX WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE AND ADJ_INDICATOR='1' ";
            bool res_banktrxchk = tkg.FillTable(emp_banktrxchk, true, ref dtCheckPercent, parameter);
            if (res_banktrxchk)
            {
                // When several rows qualify, the last one read wins. If none does, adjBankId and
                // bank stay empty.
                for (int i = 0; i < dtCheckPercent.Rows.Count; i++)
                {
                    if (!String.IsNullOrEmpty(dtCheckPercent.Rows[i]["ADJ_INDICATOR"].ToString()) && dtCheckPercent.Rows[i]["ADJ_INDICATOR"].ToString().Trim() == "1")
                    {
                        adjBankId = !String.IsNullOrEmpty(dtCheckPercent.Rows[i]["BANK_ID"].ToString()) ? dtCheckPercent.Rows[i]["BANK_ID"].ToString().Trim() : string.Empty;
                        bank = !String.IsNullOrEmpty(dtCheckPercent.Rows[i]["BANK_AC_NO"].ToString()) ? dtCheckPercent.Rows[i]["BANK_AC_NO"].ToString().Trim() : string.Empty;
                    }
                }
            }
            // A non-empty global adjustment bank overrides whatever the earlier rows said,
            // together with its account number.
            if (!String.IsNullOrEmpty(GLOBAL_ADJ_INDICATOR_BANK_ID))
            {
                adjBankId = GLOBAL_ADJ_INDICATOR_BANK_ID;
                bank = GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
            }
            // Removes every BANKTRX row of this employee, period and cycle, so each branch
            // rebuilds them from EMP_BNK.
            tkg.ExecuteNonQuery("DELETE FROM BANKTRX WHERE EMP_NO = " + tkg.GetParamSyntax() + "EMPCODE" + " AND CYCLE = " + tkg.GetParamSyntax() + "CYCLE" + " AND PERIOD = " + tkg.GetParamSyntax() + "PERIOD ", true, parameter);

            try
            {
                // Sum of the fixed amounts, used as cntb when percentage shares are computed.
                tkg.ExecuteScalar("SELECT SUM(AMOUNT) AS TRANS_AMT FROM EMP_BNK WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE ", true, ref cntb, parameter);
                // TRIAL_RAN 'T' reads the net wage from trial-run rows. Otherwise it reads rows
                // whose TRIAL_RUN is not 'T' or is null, so the two kinds of run never mix.
                if (TRIAL_RAN == 'T')
                    tkg.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM " + tablename + " WHERE EMPCODE=" + tkg.GetParamSyntax() + "EMPCODE AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND TRIAL_RUN='T';", true, ref nettwage, parameter);
                else
                    tkg.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM " + tablename + " WHERE EMPCODE=" + tkg.GetParamSyntax() + "EMPCODE AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref nettwage, parameter);

                // These counts and ids are first taken by SQL. When dt below has rows, the
                // DataTable pass replaces cnt, cnta, cash_transid and cheq_transid.
                tkg.ExecuteScalar("SELECT COUNT(*) AS COUNTB FROM EMP_BNK WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE  ", true, ref cnt, parameter);
                tkg.ExecuteScalar("SELECT COUNT(*) AS COUNTB FROM EMP_BNK WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'", true, ref cnta, parameter);
                tkg.ExecuteScalar("SELECT TRANSACTIONID FROM EMP_BNK WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND BANK_ID='CASH'", true, ref cash_transid, parameter);
                tkg.ExecuteScalar("SELECT TRANSACTIONID FROM EMP_BNK WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND BANK_ID='CHEQ'", true, ref cheq_transid, parameter);
                tkg.ExecuteScalar("SELECT ID FROM BANKTRX WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND BANK_ID='CASH' AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE", true, ref nextcnt, parameter);
                tkg.ExecuteScalar("SELECT ID FROM BANKTRX WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND BANK_ID='CHEQ' AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE", true, ref nextcnta, parameter);
                // Reads the default bank that the third branch pays in full.
                tkg.ExecuteScalar("SELECT BANK_ID FROM BANKTRX WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND IS_DEFAULT='T' AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE ", true, ref strDefBranch, parameter);

                // Loads every account with its fixed amount, percentage, id and default flag for
                // the checks that follow.
                tkg.FillTable("SELECT BANK_ID,AMOUNT,PERCENT_ ,TRANSACTIONID, IS_DEFAULT FROM EMP_BNK  WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE ", true, ref dt, parameter);

            }
            catch (Exception ex)
            {
                // A failure in any read above skips the rest of the try block. Values not yet read
                // keep their initial zero or empty state, and the method goes on with them.
                string str = ex.Message.ToString();
            }

            // PERCENTTOTA is the sum of all account percentages. The split branch uses it to spot
            // the account that completes the total. For example, with 30 and 70, the account that
            // brings percentcnt to 100 takes the remainder.
            double PERCENTTOTA = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                PERCENTTOTA = Convert.ToDouble(dt.Compute("Sum(PERCENT_)", ""));
                // Only when no account has a percentage, the first account with a null AMOUNT is
                // remembered as tempBank together with its TRANSACTIONID.
                if (PERCENTTOTA == 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (PERCENTTOTA == 0)
                        {
                            object amt_ = dt.Rows[i]["AMOUNT"];

                            if (amt_ == DBNull.Value)
                            {
                                tempBank = dt.Rows[i]["BANK_ID"].ToString().Trim();
                                intbankid = Convert.ToInt32(dt.Rows[i]["TRANSACTIONID"]);
                                break;
                            }
                        }
                    }
                }

                // Recount from the loaded rows. For example, accounts BCA and CASH give cnt 2,
                // cnta 1 and cash_transid equal to the CASH row's TRANSACTIONID.
                cnt = dt.Rows.Count;
                cnta = dt.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'") != null && dt.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'").Length > 0 ? dt.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'").Count() : 0;
                // Takes the TRANSACTIONID of the first CASH row, or 0 when the filter finds none.
                // The CHEQ line below does the same for CHEQ.
                cash_transid = dt.Select("BANK_ID='CASH'") != null && dt.Select("BANK_ID='CASH'").Length > 0 ? Convert.ToDouble(dt.Select("BANK_ID='CASH'").CopyToDataTable().Rows[0]["TRANSACTIONID"]) : 0;
                cheq_transid = dt.Select("BANK_ID='CHEQ'") != null && dt.Select("BANK_ID='CHEQ'").Length > 0 ? Convert.ToDouble(dt.Select("BANK_ID='CHEQ'").CopyToDataTable().Rows[0]["TRANSACTIONID"]) : 0;
            }

            // Sum of the amounts written by whichever branch runs. It is compared with NETWAGE
            // after the branches.
            double tr_baselog = 0;

            #region PAYROLL
            // objbank walks the employee's EMP_BNK rows as a cursor. objbtrx is reused for every
            // BANKTRX row, and objex looks up exchange rates. The reused objects are cleared
            // before each load so that rows do not carry over.
            _EMP_BNK objbank = new _EMP_BNK(CONNECTIONS, TRANSACTIONS);
            _EXRATE objex = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            _BANKTRX objbtrx = new _BANKTRX(CONNECTIONS, TRANSACTIONS);
            if (objbank != null && objbank.RowCount > 0) objbank.ClearDataSet();
            // Rewind puts the cursor on the first account only when LoadByKey found rows for the
            // employee.
            if (objbank.LoadByKey(EMPCODE.Trim())) objbank.Rewind();

            // Cash salary mode on a reload: the CASH account gets the whole net wage and is marked
            // default, and every other account gets 0.
            if (_RELOADBASIC && !_RECALC && _SALARYMODE == "CASH")
            {
                for (int i = 0; i < objbank.RowCount; i++)
                {
                    if (objbank.BANK_ID.Trim().ToUpper() == "CHEQ") { downcnt += 1; }
                    if (objbank.BANK_ID.Trim().ToUpper() == "CASH") { downnext += 1; }
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    // Reuses the BANKTRX row keyed by the account's TRANSACTIONID when it exists,
                    // otherwise starts a new one.
                    if (!objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, objbank.TRANSACTIONID)) { objbtrx.AddNew(); } else { objbtrx.ID = objbtrx.ID; }
                    objbtrx.TRXID = objbank.TRANSACTIONID;
                    // An account flagged "T" for multi-currency is stored as "-1". Any other value
                    // is stored as "".
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = objbank.CURR_CODE.Trim();
                    objbtrx.BANK_ID = objbank.BANK_ID;
                    // The indicator is set to "1" only for accounts with a fixed amount. Otherwise
                    // it keeps the value already on the row.
                    if (objbank.AMOUNT != 0)
                        objbtrx.FIXED_AMT_INDICATOR = "1";

                    // CASH takes nettwage and IS_DEFAULT "T". Every other account is written with
                    // 0.
                    if (objbank.BANK_ID.Trim().ToUpper() == "CASH") { objbtrx.TRAN_AMT = nettwage; objbtrx.IS_DEFAULT = "T"; } else objbtrx.TRAN_AMT = 0;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                    objbtrx.BANK_ID = objbank.BANK_ID;
                    objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                    objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                    objbtrx.TRAN_AMT = objbtrx.TRAN_AMT;
                    // The tally only includes amounts from this loop. The CASH and CHEQ rows added
                    // after the loop are not counted.
                    tr_baselog = tr_baselog + objbtrx.TRAN_AMT;
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    // Rate rule: a blank currency or the home currency FCURR_CODE gets rate 1 and
                    // is normalised to FCURR_CODE. Otherwise, in MULTI mode, the rate for
                    // FCURR_CODE to the account currency in this period is used when found. In
                    // every other case the rate falls back to 1.
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;

                    // Bank amount is the transfer amount times the rate, rounded to 2 places. For
                    // example, 1000 at 0.5 gives 500.00.
                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();

                    // Advances the cursor. The loop runs RowCount times, so each account is
                    // visited once.
                    objbank.MoveNext();
                }

                // With no CASH account, a CASH row still carries the net wage, keyed by the
                // literal "CASH". An existing row keeps its ID, TRXID and name. A new row takes
                // them from objbank's current row.
                if (downnext == 0)
                {
                    downnext++;
                    nextcnt++;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH")) { objbtrx.ID = objbtrx.ID; objbtrx.TRXID = objbtrx.TRXID; objbtrx.BANK_NAME = objbtrx.BANK_NAME; }
                    else { objbtrx.AddNew(); objbtrx.TRXID = objbank.TRANSACTIONID; objbtrx.BANK_NAME = objbank.BEN_BANK_AC_NAME; }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CASH";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    objbtrx.TRAN_AMT = nettwage;

                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = DateTime.Now;
                    objbtrx.BANK_AC_NO = "CASH";
                    objbtrx.IS_DEFAULT = "F";
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;
                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                }

                // With no CHEQ account, a CHEQ row with amount 0 is added so that both CASH and
                // CHEQ rows always exist after this branch.
                if (downcnt == 0)
                {
                    nextcnta++;
                    downcnt++;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ")) { objbtrx.ID = objbtrx.ID; objbtrx.BANK_NAME = objbtrx.BANK_NAME; objbtrx.BANK_AC_NO = objbank.BANK_AC_NO; objbtrx.TRXID = objbtrx.TRXID; }
                    else { objbtrx.AddNew(); objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME; objbtrx.BANK_AC_NO = "CHEQ"; objbtrx.TRXID = objbank.TRANSACTIONID; }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CHEQ";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    objbtrx.TRAN_AMT = 0;

                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = DateTime.Now;
                    objbtrx.IS_DEFAULT = "F";
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;
                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                }
            }
            else if (_RELOADBASIC && _SALARYMODE == "CHEQ" && !_RECALC)
            {
                for (int i = 0; i < objbank.RowCount; i++)
                {
                    if (objbank.BANK_ID.Trim().ToUpper() == "CHEQ") { downcnt += 1; nextcnta += 1; }
                    if (objbank.BANK_ID.Trim().ToUpper() == "CASH") { downnext += 1; nextcnt += 1; }

                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (!objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, objbank.TRANSACTIONID)) { objbtrx.AddNew(); objbtrx.TRXID = objbank.TRANSACTIONID; } else { objbtrx.ID = objbtrx.ID; objbtrx.TRXID = objbtrx.TRXID; }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = objbank.CURR_CODE.Trim();
                    objbtrx.BANK_ID = objbank.BANK_ID;
                    if (objbank.AMOUNT != 0)
                        objbtrx.FIXED_AMT_INDICATOR = "1";

                    if (objbank.BANK_ID.Trim().ToUpper() == "CHEQ") { objbtrx.TRAN_AMT = nettwage; objbtrx.IS_DEFAULT = "T"; } else objbtrx.TRAN_AMT = 0;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;

                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                    objbtrx.BANK_ID = objbank.BANK_ID;
                    objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                    objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                    objbtrx.TRAN_AMT = objbtrx.TRAN_AMT;
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;
                    tr_baselog = tr_baselog + objbtrx.TRAN_AMT;
                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                    objbank.MoveNext();
                }
                // The missing CASH row is written with 0 here, because in cheque mode the wage
                // goes to CHEQ.
                if (downnext == 0)
                {
                    downnext += 1;
                    nextcnt += 1;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                        objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    }
                    else
                    {
                        objbtrx.AddNew();
                        objbtrx.BANK_NAME = "";
                        objbtrx.BANK_AC_NO = "CASH";
                    }
                    objbtrx.TRXID = objbtrx.TRXID;
                    objbtrx.MULTI_CURR_FLAG = objbtrx.MULTI_CURR_FLAG;
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CASH";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    objbtrx.TRAN_AMT = 0;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                    objbtrx.IS_DEFAULT = "F";
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;

                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                }
                // The missing CHEQ row takes the whole net wage, so the wage is not lost when the
                // employee has no cheque account.
                if (downcnt == 0)
                {
                    downcnt++;
                    nextcnta++;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                        objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                        objbtrx.TRXID = objbtrx.TRXID;
                    }
                    else
                    {
                        objbtrx.AddNew();
                        objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                        objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                        objbtrx.TRXID = objbtrx.TRXID;
                    }
                    objbtrx.MULTI_CURR_FLAG = objbtrx.MULTI_CURR_FLAG;
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CHEQ";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    objbtrx.TRAN_AMT = nettwage;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = DateTime.Now;
                    objbtrx.IS_DEFAULT = "F";
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;
                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                }
            }
            else if (!_RELOADBASIC && !_RECALC && strDefBranch != null && strDefBranch.Trim() != "")
            {
                for (int i = 0; i < objbank.RowCount; i++)
                {
                    if (objbank.BANK_ID.Trim().ToUpper() == "CHEQ") { downcnt += 1; nextcnta += 1; }
                    if (objbank.BANK_ID.Trim().ToUpper() == "CASH") { downnext += 1; nextcnt += 1; }

                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (!objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, objbank.TRANSACTIONID)) objbtrx.AddNew(); else objbtrx.ID = objbtrx.ID;

                    objbtrx.TRXID = objbank.TRANSACTIONID;
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = objbank.CURR_CODE.Trim();
                    objbtrx.BANK_ID = objbank.BANK_ID;
                    if (objbank.AMOUNT != 0)
                        objbtrx.FIXED_AMT_INDICATOR = "1";

                    // The match ignores case and surrounding spaces. For example, "bca " equals
                    // "BCA", so that account gets nettwage and every other account gets 0.
                    if (objbank.BANK_ID.Trim().ToUpper() == strDefBranch.Trim().ToUpper()) objbtrx.TRAN_AMT = nettwage; else objbtrx.TRAN_AMT = 0;

                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                    objbtrx.BANK_ID = objbank.BANK_ID;
                    objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                    objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                    objbtrx.TRAN_AMT = objbtrx.TRAN_AMT;
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;
                    tr_baselog = tr_baselog + objbtrx.TRAN_AMT;
                    // Copies the default flag from the account setup, which replaces any flag that
                    // was on the loaded row.
                    objbtrx.IS_DEFAULT = objbank.IS_DEFAULT;
                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                    objbank.MoveNext();
                }

                // The added CASH row gets the net wage only when CASH is itself the default bank.
                // Otherwise it gets 0.
                if (downnext == 0)
                {
                    downnext++;
                    nextcnt++;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.TRXID = objbtrx.TRXID;
                        objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                        objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    }
                    else
                    {
                        objbtrx.AddNew();
                        objbtrx.TRXID = objbank.TRANSACTIONID;
                        objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                        objbtrx.BANK_AC_NO = "CASH";
                    }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CASH";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    if (objbtrx.BANK_ID.Trim().ToUpper() == strDefBranch.Trim().ToUpper()) objbtrx.TRAN_AMT = nettwage; else objbtrx.TRAN_AMT = 0;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;

                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                }

                // The added CHEQ row follows the same rule, using CHEQ in place of CASH.
                if (downcnt == 0)
                {
                    downcnt++;
                    nextcnta++;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.TRXID = objbtrx.TRXID;
                        objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                        objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    }
                    else
                    {
                        objbtrx.AddNew();
                        objbtrx.TRXID = objbank.TRANSACTIONID;
                        objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                        objbtrx.BANK_AC_NO = "CHEQ";
                    }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CHEQ";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    if (objbtrx.BANK_ID.Trim().ToUpper() == strDefBranch.Trim().ToUpper()) objbtrx.TRAN_AMT = nettwage; else objbtrx.TRAN_AMT = 0;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = DateTime.Now;

                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;

                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                }
            }
            else
            {
                objbtrx.DeleteDirect1(PERIOD, CYCLE, EMPCODE);

                // Split branch: each account gets its fixed AMOUNT or its percentage share, and
                // the account that ends the list or completes the percentage takes what is left of
                // nettwage.
                for (int i = 0; i < objbank.RowCount; i++)
                {
                    // A default flag of "N" or blank is stored as "F".
                    if (objbank.IS_DEFAULT == "N") objbank.IS_DEFAULT = "F";
                    if (objbank.IS_DEFAULT == "") objbank.IS_DEFAULT = "F";
                    // rowcnt becomes 1 for the first account and equals cnt on the last one.
                    rowcnt++;
                    if (objbank.BANK_ID.Trim().ToUpper() == "CHEQ") { downcnt += 1; nextcnta += 1; }
                    if (objbank.BANK_ID.Trim().ToUpper() == "CASH") { downnext += 1; nextcnt += 1; }

                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    // New row: a fixed amount is paid as is, except that a CASH account in last
                    // place takes nettwage - tr_base. For example, with net 1000, fixed 300 on the
                    // first account and CASH last, CASH gets 700.
                    if (!objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, objbank.TRANSACTIONID))
                    {
                        objbtrx.AddNew();
                        objbtrx.TRXID = objbank.TRANSACTIONID;
                        objbtrx.EMP_NO = EMPCODE;
                        objbtrx.PERIOD = PERIOD;
                        objbtrx.CYCLE = CYCLE;
                        objbtrx.CURR_CODE = objbank.CURR_CODE.Trim();
                        if (objbank.AMOUNT != 0)
                        {
                            objbtrx.FIXED_AMT_INDICATOR = "1";
                            // This test reads BANK_ID from the EMP_BNK row, because on the new
                            // BANKTRX row the value is set only later at the BANK_ID assignment.
                            if (cnt == rowcnt && objbank.BANK_ID.Trim().ToUpper() == "CASH") objbtrx.TRAN_AMT = nettwage - tr_base; else objbtrx.TRAN_AMT = objbank.AMOUNT;
                        }
                    }
                    else
                    {
                        // Existing row: keys and currency stay as loaded, and the CASH test reads
                        // BANK_ID from the loaded row.
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.TRXID = objbtrx.TRXID;
                        objbtrx.EMP_NO = objbtrx.EMP_NO;
                        objbtrx.PERIOD = objbtrx.PERIOD;
                        objbtrx.CYCLE = objbtrx.CYCLE;
                        objbtrx.CURR_CODE = objbtrx.CURR_CODE;
                        if (objbank.AMOUNT != 0)
                        {
                            objbtrx.FIXED_AMT_INDICATOR = "1";
                            if (cnt == rowcnt && objbtrx.BANK_ID.Trim().ToUpper() == "CASH") objbtrx.TRAN_AMT = nettwage - tr_base; else objbtrx.TRAN_AMT = objbank.AMOUNT;
                        }
                    }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    // The default flag always comes from the account setup, already normalised
                    // above.
                    objbtrx.IS_DEFAULT = objbank.IS_DEFAULT;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = DateTime.Now;
                    // Account identity and name are taken from EMP_BNK after the amounts, so they
                    // overwrite what the loaded row held.
                    objbtrx.BANK_ID = objbank.BANK_ID;
                    objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                    objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                    objbtrx.TRAN_AMT = objbtrx.TRAN_AMT;
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                    {
                        objbtrx.EX_RATE = 1;
                    }
                    // Only accounts with no fixed amount and a positive percentage get a share. In
                    // order, the last account, a 50 percent account that completes the total after
                    // something was paid, and any later account that completes the total each take
                    // nettwage - tr_base. Other accounts take PERCENT_/100 of nettwage - cntb,
                    // rounded to 2 places. For example, with net 1000, A at 30 gets 300, then B at
                    // 70 (last) gets 700.
                    if (objbank.AMOUNT == 0 && objbank.PERCENT_ > 0)
                    {
                        if (rowcnt == cnt) objbtrx.TRAN_AMT = nettwage - tr_base;
                        else if (tr_base > 0 && objbank.PERCENT_ == 50 && percentcnt + objbank.PERCENT_ == PERCENTTOTA) objbtrx.TRAN_AMT = nettwage - tr_base;
                        else
                        {
                            if (percentcnt != 0 && percentcnt + objbank.PERCENT_ == PERCENTTOTA) objbtrx.TRAN_AMT = nettwage - tr_base;
                            else
                                objbtrx.TRAN_AMT = lib.FltRound(objbank.PERCENT_ / 100 * (nettwage - cntb), 2);

                        }
                        // Counted after the share is set, so the completion test above sees only
                        // the earlier accounts.
                        percentcnt += objbank.PERCENT_;
                    }

                    // Unlike the other branches, this bank amount is rounded to a whole number,
                    // with halves rounded away from zero. For example, 700.5 at rate 1 gives 701.
                    objbtrx.BANK_AMT = Math.Round((objbtrx.EX_RATE * objbtrx.TRAN_AMT), 0, MidpointRounding.AwayFromZero);
                    // tr_base grows with every row, fixed or percentage, so each remainder
                    // accounts for all amounts before it.
                    tr_base += objbtrx.TRAN_AMT;
                    // A zero net wage forces every row to 0 and resets tr_base. Fixed amounts are
                    // therefore not paid when there is no wage, and BANK_AMT is cleared with it.
                    if (nettwage == 0)
                    {
                        objbtrx.TRAN_AMT = 0;
                        objbtrx.BANK_AMT = 0;
                        tr_base = 0;
                    }
                    // The tally uses TRAN_AMT here but BANK_AMT for the added CASH and CHEQ rows
                    // below. Both are 0 there.
                    tr_baselog = tr_baselog + objbtrx.TRAN_AMT;
                    objbtrx.Save();

                    objbank.MoveNext();
                }
                // With no CASH account, a CASH row with 0 is added. An existing row keeps its ID,
                // TRXID and name.
                if (downnext == 0)
                {
                    if (objbank.IS_DEFAULT == "N") objbank.IS_DEFAULT = "F";
                    if (objbank.IS_DEFAULT == "") objbank.IS_DEFAULT = "F";
                    downnext++;
                    nextcnt++;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.TRXID = objbtrx.TRXID;
                        objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                        objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    }
                    else
                    {
                        objbtrx.AddNew();
                        objbtrx.TRXID = objbank.TRANSACTIONID;
                        objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                        objbtrx.BANK_AC_NO = objbtrx.BANK_AC_NO;
                    }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CASH";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    objbtrx.TRAN_AMT = 0;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = DateTime.Now;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;

                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                    tr_baselog = tr_baselog + objbtrx.BANK_AMT;
                }

                // Same for a missing CHEQ row, which is also added with 0.
                if (downcnt == 0)
                {
                    if (objbank.IS_DEFAULT == "N") objbank.IS_DEFAULT = "F";
                    if (objbank.IS_DEFAULT == "") objbank.IS_DEFAULT = "F";
                    downcnt++;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.TRXID = objbtrx.TRXID;
                        objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                        objbtrx.BANK_AC_NO = objbank.BANK_AC_NO;
                    }
                    else
                    {
                        objbtrx.AddNew();
                        objbtrx.TRXID = objbank.TRANSACTIONID;
                        objbtrx.BANK_NAME = objbank.RECEIVER_BANK_NAME;
                        objbtrx.BANK_AC_NO = objbtrx.BANK_AC_NO;
                    }
                    objbtrx.MULTI_CURR_FLAG = objbank.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.BANK_ID = "CHEQ";
                    objbtrx.FIXED_AMT_INDICATOR = "1";
                    objbtrx.TRAN_AMT = 0;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = DateTime.Now;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                    if (objex != null && objex.RowCount > 0) objex.ClearDataSet();
                    if (objbtrx.CURR_CODE.Trim() == "" || string.IsNullOrEmpty(objbtrx.CURR_CODE) || (FCURR_CODE == objbtrx.CURR_CODE.Trim().ToUpper()))
                    {
                        objbtrx.CURR_CODE = FCURR_CODE;
                        objbtrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && objex.LoadByKey(FCURR_CODE, objbtrx.CURR_CODE.Trim(), objbtrx.PERIOD))
                    {
                        objex.Rewind();
                        objbtrx.EX_RATE = objex.EX_RATE;
                    }
                    else
                        objbtrx.EX_RATE = 1;

                    objbtrx.BANK_AMT = lib.FltRound(objbtrx.EX_RATE * objbtrx.TRAN_AMT, 2);
                    objbtrx.Save();
                    tr_baselog = tr_baselog + objbtrx.BANK_AMT;
                }

                #region Additional SECTION
                // Additional rows: this first case requires no bank account other than CASH and
                // CHEQ, no CASH account, and nextcnt 0. It then adds a row for nettwage - tr_base
                // at rate 1, under tempBank or an empty BANK_ID.
                if (cnta == 0 && cash_transid == 0 && nextcnt == 0)
                {
                    if (objbank.IS_DEFAULT == "N") objbank.IS_DEFAULT = "F";
                    if (objbank.IS_DEFAULT == "") objbank.IS_DEFAULT = "F";
                    string strDefBranch2 = string.Empty;
                    if (tempBank != string.Empty)
                        strDefBranch2 = tempBank;
                    objbtrx.AddNew();
                    objbtrx.TRXID = objbtrx.TRXID;
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.BANK_AC_NO = objbtrx.BANK_AC_NO;
                    objbtrx.CURR_CODE = FCURR_CODE;
                    objbtrx.MULTI_CURR_FLAG = objbtrx.MULTI_CURR_FLAG;
                    // The remainder is the part of the net wage not yet handed out. For example,
                    // 1000 with 950 paid gives 50.
                    objbtrx.TRAN_AMT = nettwage - tr_base;
                    objbtrx.BANK_AMT = objbtrx.TRAN_AMT;
                    objbtrx.EX_RATE = 1;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                    objbtrx.BANK_ID = strDefBranch2;
                    objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                    objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                    objbtrx.Save();
                    tr_baselog = tr_baselog + objbtrx.TRAN_AMT;
                }
                else if (cnta > 0 && cash_transid > 0)
                {
                    if (objbank.IS_DEFAULT == "N") objbank.IS_DEFAULT = "F";
                    if (objbank.IS_DEFAULT == "") objbank.IS_DEFAULT = "F";
                    string strDefBranch2 = string.Empty;
                    if (objbtrx != null && objbtrx.RowCount > 0) objbtrx.ClearDataSet();
                    if (tempBank != string.Empty)
                        strDefBranch2 = tempBank;
                    if (tempBank != string.Empty)
                    {
                        if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, intbankid))
                        {
                            objbtrx.Rewind();
                            objbtrx.TRXID = objbtrx.TRXID;
                            objbtrx.MULTI_CURR_FLAG = objbtrx.MULTI_CURR_FLAG;
                            objbtrx.EMP_NO = EMPCODE;
                            objbtrx.PERIOD = PERIOD;
                            objbtrx.CYCLE = CYCLE;
                            objbtrx.BANK_AC_NO = objbtrx.BANK_AC_NO;
                            objbtrx.CURR_CODE = objbtrx.CURR_CODE;
                            // The amount is overwritten, not added to. A row that held 200 with
                            // 950 paid out of 1000 ends with 50.
                            objbtrx.TRAN_AMT = nettwage - tr_base;
                            objbtrx.BANK_AMT = objbtrx.TRAN_AMT * objbtrx.EX_RATE;
                            objbtrx.EX_RATE = objbtrx.EX_RATE;
                            objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                            objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                            objbtrx.BANK_ID = strDefBranch2;
                            objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                            objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                            objbtrx.ID = objbtrx.ID;
                            objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                            objbtrx.Save();
                            tr_baselog = tr_baselog + objbtrx.TRAN_AMT;
                        }
                    }
                    else if (objbtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, strDefBranch2))
                    {
                        objbtrx.Rewind();
                        objbtrx.TRXID = objbtrx.TRXID;
                        objbtrx.MULTI_CURR_FLAG = objbtrx.MULTI_CURR_FLAG;
                        objbtrx.EMP_NO = EMPCODE;
                        objbtrx.PERIOD = PERIOD;
                        objbtrx.CYCLE = CYCLE;
                        objbtrx.BANK_AC_NO = objbtrx.BANK_AC_NO;
                        objbtrx.CURR_CODE = objbtrx.CURR_CODE;
                        objbtrx.TRAN_AMT = nettwage - tr_base;
                        objbtrx.BANK_AMT = objbtrx.TRAN_AMT * objbtrx.EX_RATE;
                        objbtrx.EX_RATE = objbtrx.EX_RATE;
                        objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                        objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                        objbtrx.BANK_ID = strDefBranch2;
                        objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                        objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                        objbtrx.ID = objbtrx.ID;
                        objbtrx.IS_DEFAULT = objbank.IS_DEFAULT;
                        objbtrx.Save();
                        tr_baselog = tr_baselog + objbtrx.TRAN_AMT;
                    }
                }
                // Third case: there are bank accounts but no CASH account, and nextcnt is 0. It
                // adds a row with zero amounts and rate 0.
                if (cnta != 0 && cash_transid == 0 && nextcnt == 0)
                {
                    if (objbank.IS_DEFAULT == "N") objbank.IS_DEFAULT = "F";
                    if (objbank.IS_DEFAULT == "") objbank.IS_DEFAULT = "F";
                    string strDefBranch2 = string.Empty;
                    if (tempBank != string.Empty)
                        strDefBranch2 = tempBank;
                    objbtrx.AddNew();
                    objbtrx.TRXID = objbtrx.TRXID;
                    objbtrx.MULTI_CURR_FLAG = objbtrx.MULTI_CURR_FLAG;
                    objbtrx.EMP_NO = EMPCODE;
                    objbtrx.PERIOD = PERIOD;
                    objbtrx.CYCLE = CYCLE;
                    objbtrx.BANK_AC_NO = objbtrx.BANK_AC_NO;
                    objbtrx.CURR_CODE = objbtrx.CURR_CODE;
                    objbtrx.TRAN_AMT = 0;
                    objbtrx.BANK_AMT = 0;
                    objbtrx.EX_RATE = 0;
                    objbtrx.MODIFIED_BY = objbtrx.MODIFIED_BY;
                    objbtrx.MODIFIED_DATE = objbtrx.MODIFIED_DATE;
                    objbtrx.BANK_ID = strDefBranch2;
                    objbtrx.FIXED_AMT_INDICATOR = objbtrx.FIXED_AMT_INDICATOR;
                    objbtrx.IS_DEFAULT = objbtrx.IS_DEFAULT;
                    objbtrx.BANK_NAME = objbtrx.BANK_NAME;
                    objbtrx.Save();
                }
                #endregion
            }

            // Both sides are cut, not rounded, to 2 decimals before comparing. For example,
            // 999.999 becomes 999.99 against 1000.00 and counts as a mismatch.
            decimal TRANWAGE = Convert.ToDecimal(tr_baselog);
            decimal TTT = Convert.ToDecimal(lib.FltRound(NETWAGE, 2));
            if (Math.Floor(TRANWAGE * 100) / 100 != Math.Floor(TTT * 100) / 100)
            {
                // Only assigned on a mismatch. This method never clears a message left by an
                // earlier call.
                BankAmountNotTally = "Employee Code[" + EMPCODE + "]. Bank amount not tally with Nett Wage";
            }
            #endregion
            #endregion

            #region ADJ_INDICATOR
            // When an adjustment account is known, the whole net wage is moved onto it, replacing
            // the split written above.
            if (!String.IsNullOrEmpty(adjBankId))
            {

                Dictionary<string, object> parameter2 = new Dictionary<string, object>();
                parameter2.Add("PERIOD", PERIOD);
                parameter2.Add("CYCLE", CYCLE);
                parameter2.Add("EMPCODE", EMPCODE);
                parameter2.Add("BANK_ID", adjBankId);
                parameter2.Add("BANK_AC_NO", bank);

                DataTable dtCheckPercent2 = new DataTable();
                // Finds the rebuilt row for the adjustment bank and account. Its rate is reused
                // for the final amounts.
                string emp_banktrxchk2 = "SELECT EX_RATE, " + DoEncryptDecrypt("TRAN_AMT", true) + " FROM BANKTRX WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE AND BANK_ID=" + tkg.GetParamSyntax() + "BANK_ID AND BANK_AC_NO=" + tkg.GetParamSyntax() + "BANK_AC_NO";
                bool res_banktrxchk2 = tkg.FillTable(emp_banktrxchk2, true, ref dtCheckPercent2, parameter2);
                if (res_banktrxchk2)
                {
                    // When several rows match, the last one's EX_RATE is used. If none matches,
                    // no update is made and the split rows are kept as written.
                    for (int i = 0; i < dtCheckPercent2.Rows.Count; i++)
                    {
                        // A blank rate becomes 0, which also makes the bank amount 0.
                        adj_exrate = !String.IsNullOrEmpty(dtCheckPercent2.Rows[i]["EX_RATE"].ToString()) ? Convert.ToDouble(dtCheckPercent2.Rows[i]["EX_RATE"].ToString().Trim()) : 0;
                        adj_amt = nettwage;
                    }
                }

                // Both updates take their values from this one dictionary. The first uses only the
                // employee, period, cycle and rate keys.
                parameter = new Dictionary<string, object>();
                parameter.Add("PERIOD", PERIOD);
                parameter.Add("CYCLE", CYCLE);
                parameter.Add("EMPCODE", EMPCODE);
                parameter.Add("BANK_ID", adjBankId);
                parameter.Add("BANK_AC_NO", bank);
                parameter.Add("EX_RATE", adj_exrate);
                // Bank amount is net wage times the adjustment rate. For example, 1000 at 0.5
                // gives 500.
                parameter.Add("BANK_AMT", adj_amt * adj_exrate);

                // Zeroes TRAN_AMT and BANK_AMT on all of the employee's rows for the period and
                // cycle, and sets EX_RATE to the adjustment rate on all of them. Amounts are built
                // into the SQL text through DoEncryptDecrypt with false, while EX_RATE is bound as
                // a parameter.
                string emp_banktrx = "UPDATE BANKTRX SET TRAN_AMT = " + DoEncryptDecrypt("0", false) + ",EX_RATE=" + tkg.GetParamSyntax() + "EX_RATE, BANK_AMT = " + DoEncryptDecrypt("0", false) + " WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE ";


                // The zeroing must run first. The second update then puts the wage on the target
                // row, whereas the reverse order would wipe it. Both updates run only when the
                // target row was found.
                if (dtCheckPercent2.Rows.Count > 0) tkg.ExecuteNonQuery(emp_banktrx, true, parameter);

                // Writes the net wage and its bank amount onto the matching bank and account, and
                // marks the row ADJ_INDICATOR '1'. That mark is what the next run's first query
                // looks for.
                string emp_banktrxupd = "UPDATE BANKTRX SET TRAN_AMT= " + DoEncryptDecrypt(adj_amt + "", false) + ",EX_RATE=" + tkg.GetParamSyntax() + "EX_RATE, ADJ_INDICATOR='1', BANK_AMT=" + DoEncryptDecrypt(parameter["BANK_AMT"] + "", false) + "WHERE EMP_NO=" + tkg.GetParamSyntax() + "EMPCODE AND PERIOD=" + tkg.GetParamSyntax() + "PERIOD AND CYCLE=" + tkg.GetParamSyntax() + "CYCLE AND BANK_ID=" + tkg.GetParamSyntax() + "BANK_ID AND BANK_AC_NO=" + tkg.GetParamSyntax() + "BANK_AC_NO ";

                if (dtCheckPercent2.Rows.Count > 0) tkg.ExecuteNonQuery(emp_banktrxupd, true, parameter);

            }
            #endregion
        }
    }
}
