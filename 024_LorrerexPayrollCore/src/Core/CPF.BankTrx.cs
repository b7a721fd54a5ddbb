/*
 * Rebuilds the BANKTRX records that split one employee's net wage for a period and cycle across
 * the accounts listed in EMP_BNK. LoadBankTRX first saves what must outlast the rebuild: the bank
 * and account flagged as adjustment target, and the TRXID and REMARKS pairs. It then deletes the
 * employee's BANKTRX rows and reads the net wage and the account list. One of four branches,
 * picked by _RELOADBASIC, _RECALC, _SALARYMODE and strMode, writes a record per account through
 * one shared _BANKTRX object, converting amounts with _EXRATE rates, and adds CASH or CHEQ records
 * the list lacks. Finally the running total is checked against NETWAGE, the adjustment account
 * receives the whole net wage, and the saved remarks are written back.
 */
#region "DEFINITION"

#endregion

#region "NAMESPACE"

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;

#endregion

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Takes no arguments and returns nothing. It reads EMPCODE, PERIOD, CYCLE, the mode flags
        /// and dtDropCent from the instance, and it reports only through the database and
        /// BankAmountNotTally. This method sets BankAmountNotTally on a mismatch and never clears
        /// it.
        /// </summary>
        protected void LoadBankTRX()
        {
            // dblTotalFixAmt is filled with the number of EMP_BNK rows, not an amount. dblCount is
            // the one-based position of the account being written in the split branch, so the two
            // are equal on the last account and the remainder rules key off that.
            double dblTotalFixAmt = 0;
            double dblTotalTran = 0;
            double dblTotAmtPercent = 0;
            double dblTransAmt = 0;
            double dblCount = 0;
            double dblCountCash = 0;
            double dblCountCheq = 0;
            double dblTranAmtCash = 0;
            // dblCheqnum and dblCashnum first hold the TRANSACTIONID of the first CHEQ or CASH row
            // in the account list, or 0 when none exists. The branches then use them,
            // dblCountCash, dblCountCheq and dblCashCount as presence counters for CASH and CHEQ
            // records.
            double dblCheqnum = 0;
            double dblCashnum = 0;
            double dblCashCount = 0;
            double dblDefaultCash = 0;
            // dblArrAmt is the sum of the fixed AMOUNT values over the employee's accounts.
            // dblNetAmt is the net wage that every branch distributes.
            double dblArrAmt = 0;
            double dblNetAmt = 0;
            string strAdjIndicatorBankID = string.Empty;
            string strAdjIndicatorBankAcNo = string.Empty;
            // dblchequeNo counts accounts whose BANK_ID is neither CASH nor CHEQ. Zero means the
            // employee has only CASH or CHEQ entries, or no entries at all.
            double dblchequeNo = 0;
            string strMode = string.Empty;
            int intDefaultID = 0;
            double dblTotAmt = 0;
            string defaultbank = "";
            DataTable dtEmpBank = new DataTable();

            // The connection and transaction are the same objects handed to the _EMP_BNK, _EXRATE
            // and _BANKTRX accessors created further down. Direct SQL and accessor calls therefore
            // share them.
            DbConnect dbCon = new DbConnect();
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = 1;

            // The dictionary keys match the names written after dbCon.GetParamSyntax() in the SQL
            // text. A key missing from the dictionary leaves a placeholder without a value.
            Dictionary<string, object> param1 = new Dictionary<string, object>();
            param1.Add("PERIOD", PERIOD);
            param1.Add("CYCLE", CYCLE);
            param1.Add("EMPCODE", EMPCODE);

            DataTable dtAdjBank = new DataTable();
            // This read has to happen before the delete below. It captures the bank and account of
            // any record the employee already had flagged with ADJ_INDICATOR '1' for this period
            // and cycle, so the flag can be put back on the rebuilt record.
            string strSQLAdjBank = "SELECT ADJ_INDICATOR, BANK_ID, BANK_AC_NO, EX_RATE," + DoEncryptDecrypt("TRAN_AMT", true) + " FROM BANKTRX WHERE EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND ADJ_INDICATOR='1' ";
            bool bAdjBank = dbCon.FillTable(strSQLAdjBank, true, ref dtAdjBank, param1);
            if (bAdjBank)
            {
                // If several rows are flagged, each one overwrites the previous values, so the
                // last row read decides the adjustment bank and account.
                for (int i = 0; i <= dtAdjBank.Rows.Count - 1; i++)
                {
                    if (!string.IsNullOrEmpty(dtAdjBank.Rows[i]["ADJ_INDICATOR"].ToString()) && dtAdjBank.Rows[i]["ADJ_INDICATOR"].ToString().Trim() == "1")
                    {
                        strAdjIndicatorBankID = (!string.IsNullOrEmpty(dtAdjBank.Rows[i]["BANK_ID"].ToString()) ? dtAdjBank.Rows[i]["BANK_ID"].ToString().Trim() : string.Empty);
                        strAdjIndicatorBankAcNo = (!string.IsNullOrEmpty(dtAdjBank.Rows[i]["BANK_AC_NO"].ToString()) ? dtAdjBank.Rows[i]["BANK_AC_NO"].ToString().Trim() : string.Empty);
                    }
                }
            }

            // A non-empty GLOBAL_ADJ_INDICATOR_BANK_ID replaces the per-employee choice. The
            // account number then comes from GLOBAL_ADJ_INDICATOR_BANK_AC_NO, whatever that holds.
            if (!string.IsNullOrEmpty(GLOBAL_ADJ_INDICATOR_BANK_ID))
            {
                strAdjIndicatorBankID = GLOBAL_ADJ_INDICATOR_BANK_ID;
                strAdjIndicatorBankAcNo = GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
            }

            // Holds the TRXID and REMARKS pairs of the existing records, which the delete below
            // would otherwise lose. The update at the end of the method uses these pairs to write
            // the remarks back.
            List<KeyValuePair<string, object>> listArrTRXID = new List<KeyValuePair<string, object>>();

            // This fresh dictionary carries the same three keys. It is also the one passed to the
            // delete and to every read inside the try block.
            param1 = new Dictionary<string, object>();
            param1.Add("PERIOD", PERIOD);
            param1.Add("CYCLE", CYCLE);
            param1.Add("EMPCODE", EMPCODE);

            DataTable dtTRXID = new DataTable();
            string strSQLTRXID = "SELECT TRXID, REMARKS FROM BANKTRX WHERE EMP_NO = " + dbCon.GetParamSyntax() + "EMPCODE AND PERIOD = " + dbCon.GetParamSyntax() + "PERIOD AND CYCLE = " + dbCon.GetParamSyntax() + "CYCLE";
            bool bTRXID = dbCon.FillTable(strSQLTRXID, true, ref dtTRXID, param1);
            if (bTRXID)
            {
                for (int i = 0; i <= dtTRXID.Rows.Count - 1; i++)
                {
                    string strhTRXID = dtTRXID.Rows[i]["TRXID"].ToString().Trim();
                    string strRk = dtTRXID.Rows[i]["REMARKS"].ToString().Trim();

                    // Rows whose TRXID or remark is empty are skipped. Each kept row adds two
                    // entries, one keyed TRXID and one keyed REMARKS.
                    if (!string.IsNullOrEmpty(strhTRXID) && !string.IsNullOrEmpty(strRk))
                    {
                        listArrTRXID.Add(new KeyValuePair<string, object>("TRXID", strhTRXID));
                        listArrTRXID.Add(new KeyValuePair<string, object>("REMARKS", strRk));
                    }
                }
            }

            // Removes every BANKTRX record for this employee, period and cycle, so the records
            // below are written afresh. The adjustment target and the remarks read above are the
            // only data carried across.
            dbCon.ExecuteNonQuery("DELETE FROM BANKTRX WHERE EMP_NO = " + dbCon.GetParamSyntax() + "EMPCODE AND CYCLE = " + dbCon.GetParamSyntax() + "CYCLE AND PERIOD = " + dbCon.GetParamSyntax() + "PERIOD ", true, param1);
            // Any failure in these reads is passed on to the caller, so no split below is worked
            // out from a net wage that could not be read.
            try
            {
                // The percentage split later works on the net wage minus this total. With fixed
                // amounts of 1000 and 500, percentages apply to net − 1500.
                dbCon.ExecuteScalar("SELECT SUM(AMOUNT) AS TRANS_AMT FROM EMP_BNK WHERE EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE ", true, ref dblArrAmt, param1);
                // With TRIAL_RAN 'T', the net-wage row marked as a trial run is read. Otherwise
                // the row whose TRIAL_RUN is not 'T' or is null is read. Either way the value
                // lands in dblNetAmt.
                if (TRIAL_RAN == 'T')
                    dbCon.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM " + this.tablename + " WHERE EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND TRIAL_RUN='T';", true, ref dblNetAmt, param1);
                else
                    dbCon.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM " + this.tablename + " WHERE EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref dblNetAmt, param1);
                // This DataTable copy of the account list feeds only the counts and the
                // default-account choice below. The records written later are driven by the
                // _EMP_BNK accessor.
                dbCon.FillTable("SELECT BANK_ID,AMOUNT,PERCENT_ ,TRANSACTIONID, IS_DEFAULT FROM EMP_BNK  WHERE EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE ", true, ref dtEmpBank, param1);

            }
            catch (Exception ex)
            {
                string colMessage1;
                colMessage1 = ex.Message.ToString();
                throw;
            }

            dblTotAmt = 0;
            if (dtEmpBank != null && dtEmpBank.Rows.Count > 0)
            {
                // dblTotAmt is the total of all PERCENT_ values, for example 60 and 40 give 100.
                // The percentage rules compare running percentages against it.
                dblTotAmt = Convert.ToDouble(dtEmpBank.Compute("Sum(PERCENT_)", ""));
                // A default account is chosen only when no account has a percentage. It is the
                // first row whose AMOUNT is null, remembered by BANK_ID and by TRANSACTIONID. The
                // residual amount in the split branch is later routed to it.
                if (dblTotAmt == 0)
                {
                    for (int i = 0; i <= dtEmpBank.Rows.Count - 1; i++)
                    {
                        if (dblTotAmt == 0)
                        {
                            if (dtEmpBank.Rows[i]["AMOUNT"] == DBNull.Value)
                            {

                                defaultbank = dtEmpBank.Rows[i]["BANK_ID"].ToString().Trim();
                                intDefaultID = Convert.ToInt32(dtEmpBank.Rows[i]["TRANSACTIONID"]);
                                break;
                            }
                        }
                    }
                }


                // This is a row count, not an amount. With three accounts it is 3, and the third
                // account written in the split branch counts as the last one.
                dblTotalFixAmt = dtEmpBank.Rows.Count;
                // Counts the ordinary bank accounts, leaving out CASH and CHEQ. CASH plus two bank
                // accounts gives 2.
                dblchequeNo = Convert.ToInt32(dtEmpBank.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'") == null ? 0 : dtEmpBank.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'").Count());
                // Each takes the TRANSACTIONID of the first matching row through CopyToDataTable,
                // or 0 when no row matches. Later tests treat 0 as absent, so an account whose id
                // is 0 counts as missing.
                dblCashnum = (dtEmpBank.Select("BANK_ID='CASH'") == null || dtEmpBank.Select("BANK_ID='CASH'").Length == 0) ? 0 : Convert.ToDouble(dtEmpBank.Select("BANK_ID='CASH'").CopyToDataTable().Rows[0]["TRANSACTIONID"]);
                dblCheqnum = (dtEmpBank.Select("BANK_ID='CHEQ'") == null || dtEmpBank.Select("BANK_ID='CHEQ'").Length == 0) ? 0 : Convert.ToDouble(dtEmpBank.Select("BANK_ID='CHEQ'").CopyToDataTable().Rows[0]["TRANSACTIONID"]);
            }

            dblTranAmtCash = 0;
            // bDropCent is set as soon as any record's currency code appears in dtDropCent. It
            // stays set for the rest of the method, including the adjustment step, so later
            // records and the adjustment amount get the whole-unit rounding too.
            bool bDropCent = false;
            // All three accessors are built on the instance's connection and transaction. The
            // single _BANKTRX object is reused for every record this method writes, so it is
            // cleared before each lookup.
            _EMP_BNK tEmpBank = new _EMP_BNK(CONNECTIONS, TRANSACTIONS);
            _EXRATE tExRate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            _BANKTRX tBankTrx = new _BANKTRX(CONNECTIONS, TRANSACTIONS);

            if (tEmpBank != null && tEmpBank.RowCount > 0)
            {
                tEmpBank.ClearDataSet();
            }

            // Loads every EMP_BNK row for the trimmed EMPCODE and positions the accessor on the
            // first row. Each loop below reads the current row and calls MoveNext at its end, so
            // leaving out that call would write the same account repeatedly.
            if (tEmpBank.LoadByKey(EMPCODE.Trim()))
            {
                tEmpBank.Rewind();
            }

            bDropCent = false;
            // Reload with CASH as salary mode rewrites each listed account. The CASH account
            // receives the whole net wage and every other account receives 0.
            if (_RELOADBASIC == true && _RECALC == false && _SALARYMODE == ("CASH"))
            {

                for (int i = 0; i <= tEmpBank.RowCount - 1; i++)
                {

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    // Counting CASH and CHEQ accounts here lets the code after the loop add only
                    // the kind of record the employee lacks.
                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        dblCountCheq = dblCountCheq + 1;
                    }

                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        dblCountCash = dblCountCash + 1;
                    }

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    // Looks for a record carrying this account's TRANSACTIONID. When none is found
                    // a new row is started; otherwise the found record's fields are overwritten
                    // below.
                    if (!tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, tEmpBank.TRANSACTIONID))
                    {
                        tBankTrx.AddNew();
                    }
                    else
                    {
                        tBankTrx.ID = tBankTrx.ID;
                    }
                    tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                    // An EMP_BNK flag of 'T' is stored as '-1', and any other value is stored as
                    // empty.
                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = tEmpBank.CURR_CODE.Trim();
                    tBankTrx.BANK_ID = tEmpBank.BANK_ID;

                    // A fixed-amount account gets indicator '1'. With a zero amount the indicator
                    // keeps whatever the record already held.
                    if (tEmpBank.AMOUNT != 0)
                    {
                        tBankTrx.FIXED_AMT_INDICATOR = "1";
                    }

                    // In this mode only the CASH account is paid the net wage; a bank account with
                    // a fixed AMOUNT still gets 0.
                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        tBankTrx.TRAN_AMT = dblNetAmt;
                        tBankTrx.IS_DEFAULT = "T";
                    }
                    else
                    {
                        tBankTrx.TRAN_AMT = 0;

                    }

                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                    tBankTrx.BANK_ID = tEmpBank.BANK_ID;
                    tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                    tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                    tBankTrx.TRAN_AMT = tBankTrx.TRAN_AMT;

                    // dblTranAmtCash adds up the amounts written. The tally check against NETWAGE
                    // near the end of the method uses it.
                    dblTranAmtCash = dblTranAmtCash + tBankTrx.TRAN_AMT;

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    // An empty code, or one equal to FCURR_CODE, is stored as FCURR_CODE with rate
                    // 1. In MULTI mode, a rate found in _EXRATE for FCURR_CODE to this currency in
                    // the record's period is used. Every other case falls back to 1. Only the
                    // record's code is trimmed and uppercased before the comparison.
                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    // BANK_AMT is the amount in the account's currency. A TRAN_AMT of 1000 at rate
                    // 0.74 gives 740, passed through lib.FltRound with 2 digits.
                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);

                    // Because | binds tighter than &&, whole-unit rounding happens only in MULTI
                    // mode, and then when the currency is IDR or bDropCent is set. With
                    // MidpointRounding.AwayFromZero, 1234.5 becomes 1235.
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }

                    tBankTrx.Save();

                    // Moves to the next account. The loop runs RowCount times, so each listed
                    // account is written once.
                    tEmpBank.MoveNext();

                }

                // When EMP_BNK has no CASH account, a CASH record is added that carries the net
                // wage. In this mode the net is then placed even though the employee listed only
                // other accounts.
                if (dblCountCash == 0)
                {
                    dblCountCash = dblCountCash + 1;
                    dblCashCount = dblCashCount + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    // The CASH record is searched for by the text CASH rather than by a
                    // transaction id. A new one takes its TRANSACTIONID and its beneficiary
                    // account name from tEmpBank.
                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                        tBankTrx.BANK_NAME = tEmpBank.BEN_BANK_AC_NAME;
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    // The added record is put in FCURR_CODE, so the rate test below takes the
                    // rate-1 path whenever FCURR_CODE is already trimmed and uppercase.
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CASH";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";
                    // The whole net wage goes onto this added CASH record.
                    tBankTrx.TRAN_AMT = dblNetAmt;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = DateTime.Now;
                    tBankTrx.BANK_AC_NO = "CASH";
                    tBankTrx.IS_DEFAULT = "F";

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }

                    tBankTrx.Save();
                }

                // When no CHEQ account is listed, a CHEQ record with amount 0 is added. After this
                // block the mode has both a CASH and a CHEQ entry.
                if (dblCountCheq == 0)
                {
                    dblCheqnum = dblCheqnum + 1;
                    dblCountCheq = dblCountCheq + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    // A CHEQ record found by key keeps its name and id but takes its account
                    // number from tEmpBank. A new one gets the literal CHEQ as account number and
                    // its transaction id from tEmpBank.
                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                        tBankTrx.BANK_AC_NO = "CHEQ";
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CHEQ";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";
                    tBankTrx.TRAN_AMT = 0;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = DateTime.Now;
                    tBankTrx.IS_DEFAULT = "F";

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }
                    tBankTrx.Save();
                }
            }

            else if (_RELOADBASIC == true && _SALARYMODE == ("CHEQ") && _RECALC == false)
            {
                // Reload with CHEQ as salary mode mirrors the CASH branch. The CHEQ account
                // receives the net wage and every other account receives 0.
                for (int i = 0; i <= tEmpBank.RowCount - 1; i++)
                {

                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        dblCountCheq = dblCountCheq + 1;
                        // In this branch dblCheqnum and dblCashCount also grow as CHEQ and CASH
                        // accounts are met, on top of their starting ids.
                        dblCheqnum = dblCheqnum + 1;
                    }

                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        dblCountCash = dblCountCash + 1;
                        dblCashCount = dblCashCount + 1;
                    }

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    // A new record takes this account's TRANSACTIONID, while a record found by key
                    // keeps its own.
                    if (!tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, tEmpBank.TRANSACTIONID))
                    {
                        tBankTrx.AddNew();
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                    }
                    else
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                    }
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = tEmpBank.CURR_CODE.Trim();
                    tBankTrx.BANK_ID = tEmpBank.BANK_ID;

                    if (tEmpBank.AMOUNT != 0)
                    {
                        tBankTrx.FIXED_AMT_INDICATOR = "1";
                    }

                    // Only the CHEQ account is paid the net wage here; every other account,
                    // including CASH, gets 0.
                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        tBankTrx.TRAN_AMT = dblNetAmt;
                        tBankTrx.IS_DEFAULT = "T";
                    }
                    else
                    {
                        tBankTrx.TRAN_AMT = 0;
                    }

                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                    tBankTrx.BANK_ID = tEmpBank.BANK_ID;
                    tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                    tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                    tBankTrx.TRAN_AMT = tBankTrx.TRAN_AMT;

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    // The tally sum is taken from TRAN_AMT before BANK_AMT is worked out, so it
                    // stays in the base currency.
                    dblTranAmtCash = dblTranAmtCash + tBankTrx.TRAN_AMT;

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);

                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }
                    tBankTrx.Save();

                    tEmpBank.MoveNext();
                }

                // A missing CASH account is added with amount 0 in this mode. When newly created
                // it has an empty bank name and CASH as its account number.
                if (dblCountCash == 0)
                {
                    dblCountCash = dblCountCash + 1;
                    dblCashCount = dblCashCount + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.BANK_NAME = "";
                        tBankTrx.BANK_AC_NO = "CASH";
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    tBankTrx.TRXID = tBankTrx.TRXID;
                    tBankTrx.MULTI_CURR_FLAG = tBankTrx.MULTI_CURR_FLAG;
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CASH";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";
                    tBankTrx.TRAN_AMT = 0;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                    tBankTrx.IS_DEFAULT = "F";

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }

                    tBankTrx.Save();
                }

                // A missing CHEQ account is added with the net wage, so the pay still lands on a
                // CHEQ record when EMP_BNK lists none. The new record keeps its TRXID as the
                // accessor left it.
                if (dblCountCheq == 0)
                {
                    dblCheqnum = dblCheqnum + 1;
                    dblCountCheq = dblCountCheq + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }
                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }
                    tBankTrx.MULTI_CURR_FLAG = tBankTrx.MULTI_CURR_FLAG;
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CHEQ";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";
                    tBankTrx.TRAN_AMT = dblNetAmt;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = DateTime.Now;
                    tBankTrx.IS_DEFAULT = "F";

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }

                    tBankTrx.Save();

                }
            }
            else if (_RELOADBASIC == false && _RECALC == false && (strMode != null && strMode.Trim() != ""))
            {
                // Runs when neither reload nor recalc is set and strMode has text. The account
                // whose BANK_ID equals strMode receives the net wage and the others receive 0.
                for (int i = 0; i <= tEmpBank.RowCount - 1; i++)
                {

                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        dblCountCheq = dblCountCheq + 1;
                        dblCheqnum = dblCheqnum + 1;
                    }

                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        dblCountCash = dblCountCash + 1;
                        dblCashCount = dblCashCount + 1;
                    }

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    if (!tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, tEmpBank.TRANSACTIONID))
                    {
                        tBankTrx.AddNew();
                    }
                    else
                    {
                        tBankTrx.ID = tBankTrx.ID;
                    }
                    tBankTrx.TRXID = tEmpBank.TRANSACTIONID;

                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = tEmpBank.CURR_CODE.Trim();
                    tBankTrx.BANK_ID = tEmpBank.BANK_ID;

                    if (tEmpBank.AMOUNT != 0)
                    {
                        tBankTrx.FIXED_AMT_INDICATOR = "1";
                    }

                    // Both sides are trimmed and uppercased, so a strMode of 'cash ' matches a
                    // BANK_ID of 'CASH'.
                    if (tEmpBank.BANK_ID.Trim().ToUpper() == strMode.Trim().ToUpper())
                    {
                        tBankTrx.TRAN_AMT = dblNetAmt;
                    }
                    else
                    {
                        tBankTrx.TRAN_AMT = 0;
                    }

                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                    tBankTrx.BANK_ID = tEmpBank.BANK_ID;
                    tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                    tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                    tBankTrx.TRAN_AMT = tBankTrx.TRAN_AMT;

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }
                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    // The amount is added to the tally sum in the base currency. IS_DEFAULT is
                    // copied from EMP_BNK before BANK_AMT is worked out.
                    dblTranAmtCash = dblTranAmtCash + tBankTrx.TRAN_AMT;
                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }
                    tBankTrx.Save();

                    tEmpBank.MoveNext();

                }

                // A CASH record is added when none is listed. It is paid the net wage only if
                // strMode names CASH; otherwise it holds 0.
                if (dblCountCash == 0)
                {
                    dblCountCash = dblCountCash + 1;
                    dblCashCount = dblCashCount + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                        tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                        tBankTrx.BANK_AC_NO = "CASH";
                    }

                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CASH";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";
                    // The added record's BANK_ID was just set to CASH, so this test only checks
                    // whether strMode is CASH.
                    if (tBankTrx.BANK_ID.Trim().ToUpper() == strMode.Trim().ToUpper())
                    {
                        tBankTrx.TRAN_AMT = dblNetAmt;
                    }
                    else
                    {
                        tBankTrx.TRAN_AMT = 0;
                    }
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }

                    tBankTrx.Save();

                }

                // In the same way, a CHEQ record is added when none is listed and is paid the net
                // wage only when strMode names CHEQ.
                if (dblCountCheq == 0)
                {
                    dblCountCheq = dblCountCheq + 1;
                    dblCheqnum = dblCheqnum + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }
                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                        tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                        tBankTrx.BANK_AC_NO = "CHEQ";
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CHEQ";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";

                    if (tBankTrx.BANK_ID.Trim().ToUpper() == strMode.Trim().ToUpper())
                    {
                        tBankTrx.TRAN_AMT = dblNetAmt;
                    }
                    else
                    {
                        tBankTrx.TRAN_AMT = 0;
                    }

                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = DateTime.Now;

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }

                    tBankTrx.Save();

                }
            }
            else
            {
                // The default branch, taken for recalc and every other flag combination, first
                // clears the employee's records for the period and cycle through DeleteDirect1. It
                // then splits the net wage across the accounts by fixed amounts and percentages.
                tBankTrx.DeleteDirect1(PERIOD, CYCLE, EMPCODE);

                for (int i = 0; i <= tEmpBank.RowCount - 1; i++)
                {

                    // IS_DEFAULT values of 'N' or empty are turned into 'F' on the EMP_BNK row
                    // before being copied onto the record.
                    if (tEmpBank.IS_DEFAULT == ("N"))
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    if (tEmpBank.IS_DEFAULT == "")
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    // One-based position of the current account. It equals dblTotalFixAmt on the
                    // last account, which triggers the remainder rules.
                    dblCount = dblCount + 1;

                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        dblCountCheq = dblCountCheq + 1;
                        dblCheqnum = dblCheqnum + 1;
                    }

                    if (tEmpBank.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        dblCountCash = dblCountCash + 1;
                        dblCashCount = dblCashCount + 1;
                    }

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    // For a new record the amount comes from EMP_BNK: a fixed AMOUNT is used as it
                    // stands. A CASH account in last position takes the net minus what is already
                    // placed.
                    if (!tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, tEmpBank.TRANSACTIONID))
                    {
                        tBankTrx.AddNew();
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;

                        tBankTrx.EMP_NO = EMPCODE;
                        tBankTrx.PERIOD = PERIOD;
                        tBankTrx.CYCLE = CYCLE;
                        tBankTrx.CURR_CODE = tEmpBank.CURR_CODE.Trim();

                        if (tEmpBank.AMOUNT != 0)
                        {
                            tBankTrx.FIXED_AMT_INDICATOR = "1";

                            // Example: net 3000, 2200 already placed, and a last CASH account with
                            // a fixed 500. The account gets 3000 − 2200 = 800.
                            if ((dblTotalFixAmt == dblCount) && (tEmpBank.BANK_ID.Trim().ToUpper() == "CASH"))
                            {
                                tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;
                            }
                            else
                            {
                                tBankTrx.TRAN_AMT = tEmpBank.AMOUNT;
                            }
                        }

                        // When the net wage is positive but smaller than the fixed AMOUNT, the
                        // record gets the whole net instead: a net of 400 against a fixed 1000
                        // gives 400.
                        if (dblNetAmt > 0 && dblNetAmt < tEmpBank.AMOUNT)
                        {
                            tBankTrx.TRAN_AMT = dblNetAmt;
                        }
                    }
                    else
                    {
                        // A record found by key keeps its own keys and currency. Only the
                        // fixed-amount rules below change its amount, with the last-CASH test made
                        // on the record's own BANK_ID.
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                        tBankTrx.EMP_NO = tBankTrx.EMP_NO;
                        tBankTrx.PERIOD = tBankTrx.PERIOD;
                        tBankTrx.CYCLE = tBankTrx.CYCLE;
                        tBankTrx.CURR_CODE = tBankTrx.CURR_CODE;

                        if (tEmpBank.AMOUNT != 0)
                        {
                            tBankTrx.FIXED_AMT_INDICATOR = "1";

                            if ((dblTotalFixAmt == dblCount) && (tBankTrx.BANK_ID.Trim().ToUpper() == "CASH"))
                            {
                                tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;
                            }
                            else
                            {
                                tBankTrx.TRAN_AMT = tEmpBank.AMOUNT;
                                if (dblNetAmt > 0 && dblNetAmt < tEmpBank.AMOUNT)
                                {
                                    tBankTrx.TRAN_AMT = dblNetAmt;
                                }
                            }
                        }
                    }

                    // These fields are copied from EMP_BNK for new and found records alike.
                    // BANK_ID, bank name and account number therefore follow the account list.
                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = DateTime.Now;
                    tBankTrx.BANK_ID = tEmpBank.BANK_ID;
                    tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                    tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                    tBankTrx.TRAN_AMT = tBankTrx.TRAN_AMT;

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }



                    // Percentage accounts are handled here. The last account, a 50% account that
                    // comes after earlier allocations and completes the percentages, or the account that brings the running
                    // percentage up to the total percentage all take the exact remainder. This
                    // avoids a cent left over from rounding.
                    if (tEmpBank.AMOUNT == 0 && tEmpBank.PERCENT_ > 0)
                    {
                        // Example, where the fixed account has PERCENT_ 0: net 3000 with a fixed
                        // 1000 account, then 60% and 40% accounts. The 60% row gets 0.6 × (3000 −
                        // 1000) = 1200, making the running total 2200. The 40% row is third of
                        // three, so it takes 3000 − 2200 = 800.
                        if (dblCount == dblTotalFixAmt)
                        {
                            tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;

                        }
                        else if (dblTotalTran > 0 && tEmpBank.PERCENT_ == 50 && (tEmpBank.PERCENT_ + dblTotAmtPercent) == dblTotAmt)
                        {
                            // Example: 50% and 50% accounts followed by a third account. After the
                            // first places 500 of a 1000 net, the second finds 50 + 50 = 100 and
                            // takes 1000 − 500 = 500.
                            tBankTrx.TRAN_AMT = (dblNetAmt - dblTotalTran);

                        }
                        else
                        {
                            // Reached for an account that is not last. If the earlier percentages
                            // plus this one reach dblTotAmt, it takes the remainder, for example
                            // 30% then 70% of a total of 100, followed by a fixed account.
                            if (dblTotAmtPercent != 0
                                && (tEmpBank.PERCENT_ + dblTotAmtPercent) == dblTotAmt)
                            {
                                tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;
                            }
                            else
                            {
                                // Otherwise the share is PERCENT_ of the net less all fixed
                                // amounts. For example, 25% of (3000 − 1000) gives 500, passed
                                // through lib.FltRound with 2 digits.
                                tBankTrx.TRAN_AMT = lib.FltRound((tEmpBank.PERCENT_ / 100) * (dblNetAmt - dblArrAmt), 2);
                            }
                        }

                        // The running percentage and running amount are updated after each
                        // percentage account, so the remainder tests of later accounts see them.
                        dblTotAmtPercent = dblTotAmtPercent + tEmpBank.PERCENT_;
                        dblTotalTran = dblTotalTran + tBankTrx.TRAN_AMT;
                    }
                    else
                    {
                        // For fixed accounts and accounts with neither amount nor percentage: if
                        // this amount would reach or pass the net, the record is cut to what is
                        // left. A net of 1500 with a fixed 1000 and then a fixed 800 gives 1000
                        // and 500.
                        if (((dblTotalTran + tBankTrx.TRAN_AMT) >= dblNetAmt))
                        {
                            tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;
                            dblTotalTran = dblTotalTran + tBankTrx.TRAN_AMT;
                        }
                        else
                        {
                            dblTotalTran = tBankTrx.TRAN_AMT + dblTotalTran;
                        }
                    }

                    // When the running total passes the net, the excess comes off the current
                    // record if the record is large enough; otherwise the record drops to 0. A
                    // total of 1050 over a net of 1000, with a current 200, leaves the record at
                    // 150 and the total at 1000.
                    if (dblTotalTran > dblNetAmt)
                    {
                        if (tBankTrx.TRAN_AMT > (dblTotalTran - dblNetAmt))
                        {
                            tBankTrx.TRAN_AMT = tBankTrx.TRAN_AMT - (dblTotalTran - dblNetAmt);
                            dblTotalTran = dblTotalTran - (dblTotalTran - dblNetAmt);
                        }
                        else
                        {
                            dblTotalTran = dblTotalTran - tBankTrx.TRAN_AMT;
                            tBankTrx.TRAN_AMT = 0;
                        }
                    }

                    // The base-currency amount is converted with the rate chosen above, and may
                    // then be rounded to whole units under the same MULTI rule.
                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }
                    // A zero net wage sets both amounts on the record to 0 and resets the running
                    // total, so each account ends at 0.
                    if (dblNetAmt == 0)
                    {
                        tBankTrx.TRAN_AMT = 0;
                        tBankTrx.BANK_AMT = 0;
                        dblTotalTran = 0;
                    }

                    // TRAN_AMT is rounded only after BANK_AMT has been worked out, and the rounded
                    // value is what goes into the tally sum.
                    tBankTrx.TRAN_AMT = lib.FltRound(tBankTrx.TRAN_AMT, 2);
                    dblTranAmtCash = dblTranAmtCash + tBankTrx.TRAN_AMT;
                    tBankTrx.Save();

                    tEmpBank.MoveNext();
                }

                // Missing CASH or CHEQ records are added with amount 0 in this branch, because the
                // net has already been split across the listed accounts.
                if (dblCountCash == 0)
                {
                    if (tEmpBank.IS_DEFAULT == ("N"))
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    if (tEmpBank.IS_DEFAULT == "")
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    dblCountCash = dblCountCash + 1;
                    dblCashCount = dblCashCount + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                        tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                        tBankTrx.BANK_AC_NO = tBankTrx.BANK_AC_NO;
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }
                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CASH";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";

                    tBankTrx.TRAN_AMT = 0;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = DateTime.Now;
                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }
                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }

                    tBankTrx.Save();

                    // Here the added record's BANK_AMT, which is 0, goes into the tally sum.
                    dblTranAmtCash = dblTranAmtCash + tBankTrx.BANK_AMT;

                }

                // The CHEQ record is searched for by the text CHEQ. A new one takes its
                // TRANSACTIONID and receiver bank name from tEmpBank.
                if (dblCountCheq == 0)
                {
                    if (tEmpBank.IS_DEFAULT == ("N"))
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    if (tEmpBank.IS_DEFAULT == "")
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    dblCountCheq = dblCountCheq + 1;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }
                    if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.TRXID = tBankTrx.TRXID;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.BANK_AC_NO = tEmpBank.BANK_AC_NO;
                    }
                    else
                    {
                        tBankTrx.AddNew();
                        tBankTrx.TRXID = tEmpBank.TRANSACTIONID;
                        tBankTrx.BANK_NAME = tEmpBank.RECEIVER_BANK_NAME;
                        tBankTrx.BANK_AC_NO = tBankTrx.BANK_AC_NO;
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }
                    tBankTrx.MULTI_CURR_FLAG = (tEmpBank.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.BANK_ID = "CHEQ";
                    tBankTrx.FIXED_AMT_INDICATOR = "1";
                    tBankTrx.TRAN_AMT = 0;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = DateTime.Now;
                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;

                    if (tExRate != null && tExRate.RowCount > 0)
                    {
                        tExRate.ClearDataSet();
                    }

                    if (tBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(tBankTrx.CURR_CODE) && FCURR_CODE == tBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        tBankTrx.CURR_CODE = FCURR_CODE;
                        tBankTrx.EX_RATE = 1;
                    }
                    else if (IS_MULTI_CURRENCY.Trim() == "MULTI" && tExRate.LoadByKey(FCURR_CODE, tBankTrx.CURR_CODE.Trim(), tBankTrx.PERIOD))
                    {
                        tExRate.Rewind();
                        tBankTrx.EX_RATE = tExRate.EX_RATE;
                    }
                    else
                    {
                        tBankTrx.EX_RATE = 1;
                    }

                    tBankTrx.BANK_AMT = lib.FltRound(tBankTrx.EX_RATE * tBankTrx.TRAN_AMT, 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }
                    tBankTrx.Save();

                    dblTranAmtCash = dblTranAmtCash + tBankTrx.BANK_AMT;
                }

                // With no ordinary bank account and no CASH row in EMP_BNK, whatever the split
                // left unplaced goes onto a new record. For example, a net of 3000 with 2500
                // placed adds 500.
                if (dblchequeNo == 0 && dblCashnum == 0)
                {
                    if (tEmpBank.IS_DEFAULT == ("N"))
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    if (tEmpBank.IS_DEFAULT == "")
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    string strDefaultbnnk = string.Empty;
                    // defaultbank was filled only when no account had a percentage, and it becomes
                    // the BANK_ID of the residual record.
                    if (defaultbank != string.Empty)
                    {
                        strDefaultbnnk = defaultbank;
                    }

                    tBankTrx.AddNew();
                    tBankTrx.TRXID = tBankTrx.TRXID;
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;

                    tBankTrx.BANK_AC_NO = tBankTrx.BANK_AC_NO;
                    tBankTrx.CURR_CODE = FCURR_CODE;
                    tBankTrx.MULTI_CURR_FLAG = tBankTrx.MULTI_CURR_FLAG;
                    // The remainder is stored in FCURR_CODE with rate 1 and BANK_AMT equal to
                    // TRAN_AMT, so no _EXRATE lookup is made for it.
                    tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;
                    tBankTrx.BANK_AMT = tBankTrx.TRAN_AMT;
                    tBankTrx.EX_RATE = 1;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                    tBankTrx.BANK_ID = strDefaultbnnk;
                    tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                    tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }
                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }
                    tBankTrx.Save();

                    dblTranAmtCash = dblTranAmtCash + tBankTrx.TRAN_AMT;
                }
                else if (dblchequeNo > 0 && (dblCashnum > 0 || defaultbank != string.Empty))
                {

                    // With ordinary bank accounts and either a CASH row or a chosen default
                    // account, the remainder is written onto an existing record rather than a new
                    // one.
                    if (tEmpBank.IS_DEFAULT == ("N"))
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    if (tEmpBank.IS_DEFAULT == "")
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    string strDefaultbnnk = string.Empty;

                    if (tBankTrx != null && tBankTrx.RowCount > 0)
                    {
                        tBankTrx.ClearDataSet();
                    }

                    if (defaultbank != string.Empty)
                    {
                        strDefaultbnnk = defaultbank;
                    }

                    if (strDefaultbnnk != string.Empty)
                    {
                        // The default account's record is found by the TRANSACTIONID remembered
                        // earlier. If no record is found, nothing is written in this case.
                        if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, intDefaultID))
                        {
                            tBankTrx.Rewind();

                            tBankTrx.TRXID = tBankTrx.TRXID;
                            tBankTrx.MULTI_CURR_FLAG = tBankTrx.MULTI_CURR_FLAG;
                            tBankTrx.EMP_NO = EMPCODE;
                            tBankTrx.PERIOD = PERIOD;
                            tBankTrx.CYCLE = CYCLE;

                            tBankTrx.BANK_AC_NO = tBankTrx.BANK_AC_NO;
                            tBankTrx.CURR_CODE = tBankTrx.CURR_CODE;
                            // The amount is set, not increased, to the net minus the running
                            // total. If the split placed 2500 of 3000, the record shows 500.
                            tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;

                            // BANK_AMT here uses the record's stored rate without the two-digit
                            // lib.FltRound used elsewhere, and the whole-unit rule below may still
                            // round it.
                            tBankTrx.BANK_AMT = tBankTrx.TRAN_AMT * tBankTrx.EX_RATE;
                            tBankTrx.EX_RATE = tBankTrx.EX_RATE;

                            tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                            tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                            tBankTrx.BANK_ID = strDefaultbnnk;
                            tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                            tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                            tBankTrx.ID = tBankTrx.ID;
                            tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                            if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                            {
                                DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                                if (selectRow != null && selectRow.Length > 0)
                                {
                                    bDropCent = true;
                                }
                            }
                            if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                            {
                                tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                            }

                            tBankTrx.Save();
                            dblTranAmtCash = dblTranAmtCash + tBankTrx.TRAN_AMT;
                        }
                    }
                    else if (tBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, strDefaultbnnk))
                    {
                        // Taken when no default account was chosen. The record is looked up
                        // through the string-keyed LoadByKey with strDefaultbnnk and is given the
                        // remainder in the same way.
                        tBankTrx.Rewind();

                        tBankTrx.TRXID = tBankTrx.TRXID;
                        tBankTrx.MULTI_CURR_FLAG = tBankTrx.MULTI_CURR_FLAG;
                        tBankTrx.EMP_NO = EMPCODE;
                        tBankTrx.PERIOD = PERIOD;
                        tBankTrx.CYCLE = CYCLE;

                        tBankTrx.BANK_AC_NO = tBankTrx.BANK_AC_NO;
                        tBankTrx.CURR_CODE = tBankTrx.CURR_CODE;
                        tBankTrx.TRAN_AMT = dblNetAmt - dblTotalTran;

                        tBankTrx.BANK_AMT = tBankTrx.TRAN_AMT * tBankTrx.EX_RATE;
                        tBankTrx.EX_RATE = tBankTrx.EX_RATE;

                        tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                        tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                        tBankTrx.BANK_ID = strDefaultbnnk;
                        tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                        tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                        tBankTrx.ID = tBankTrx.ID;
                        tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                        if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                        {
                            DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                            if (selectRow != null && selectRow.Length > 0)
                            {
                                bDropCent = true;
                            }
                        }
                        if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                        {
                            tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                        }
                        tBankTrx.Save();
                        dblTranAmtCash = dblTranAmtCash + tBankTrx.TRAN_AMT;
                    }

                }

                // Adds a zero record with rate 0 under defaultbank. This happens when there are
                // ordinary bank accounts but no CASH row in EMP_BNK and dblCashCount is still 0.
                if (dblchequeNo != 0 && dblCashnum == 0 && dblCashCount == 0)
                {
                    if (tEmpBank.IS_DEFAULT == ("N"))
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    if (tEmpBank.IS_DEFAULT == "")
                    {
                        tEmpBank.IS_DEFAULT = "F";
                    }

                    string strDefaultbnnk = string.Empty;

                    if (defaultbank != string.Empty)
                    {
                        strDefaultbnnk = defaultbank;
                    }


                    tBankTrx.AddNew();
                    tBankTrx.TRXID = tBankTrx.TRXID;
                    tBankTrx.MULTI_CURR_FLAG = tBankTrx.MULTI_CURR_FLAG;
                    tBankTrx.EMP_NO = EMPCODE;
                    tBankTrx.PERIOD = PERIOD;
                    tBankTrx.CYCLE = CYCLE;

                    tBankTrx.BANK_AC_NO = tBankTrx.BANK_AC_NO;
                    tBankTrx.CURR_CODE = tBankTrx.CURR_CODE;
                    tBankTrx.TRAN_AMT = 0;
                    tBankTrx.BANK_AMT = 0;
                    tBankTrx.EX_RATE = 0;
                    tBankTrx.MODIFIED_BY = tBankTrx.MODIFIED_BY;
                    tBankTrx.MODIFIED_DATE = tBankTrx.MODIFIED_DATE;
                    tBankTrx.BANK_ID = strDefaultbnnk;
                    tBankTrx.FIXED_AMT_INDICATOR = tBankTrx.FIXED_AMT_INDICATOR;
                    tBankTrx.IS_DEFAULT = tEmpBank.IS_DEFAULT;
                    tBankTrx.BANK_NAME = tBankTrx.BANK_NAME;
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] selectRow = dtDropCent.Select("CODE ='" + tBankTrx.CURR_CODE.ToUpper() + "'");
                        if (selectRow != null && selectRow.Length > 0)
                        {
                            bDropCent = true;
                        }
                    }

                    if (IS_MULTI_CURRENCY == "MULTI" && tBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" | bDropCent == true)
                    {
                        tBankTrx.BANK_AMT = Math.Round(tBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    }
                    tBankTrx.Save();

                }
            }

            // Both values are truncated, not rounded, to whole cents before they are compared. A
            // sum of 2999.999 becomes 2999.99, which fails against 3000.00 and sets
            // BankAmountNotTally.
            if ((Math.Floor(Convert.ToDecimal(dblTranAmtCash) * 100) / 100) != (Math.Floor(Convert.ToDecimal(lib.FltRound(NETWAGE, 2)) * 100) / 100))
            {
                this.BankAmountNotTally = "Employee Code[" + EMPCODE + "]. Bank amount not tally with Nett Wage";
            }

            // Moves the whole net wage onto the adjustment account found before the delete, or
            // onto the global one. The employee's amounts are zeroed first, then that account's
            // record gets the net.
            if (!string.IsNullOrEmpty(strAdjIndicatorBankID))
            {
                string trxCurrCodeAdjust = "";
                Dictionary<string, object> paramAdj = new Dictionary<string, object>();
                paramAdj.Add("PERIOD", PERIOD);
                paramAdj.Add("CYCLE", CYCLE);
                paramAdj.Add("EMPCODE", EMPCODE);
                paramAdj.Add("BANK_ID", strAdjIndicatorBankID);
                // CASH and CHEQ are matched with an empty account number. Any other bank is
                // matched with the saved account number.
                if (strAdjIndicatorBankID == "CASH" || strAdjIndicatorBankID == "CHEQ")
                {
                    paramAdj.Add("BANK_AC_NO", "");
                }
                else
                {
                    paramAdj.Add("BANK_AC_NO", strAdjIndicatorBankAcNo);
                }

                DataTable dtTrxCurr = new DataTable();
                // Reads the rebuilt record of the adjustment account to get its rate and currency.
                // If several records match, the last row read wins.
                string strTrxCurr = "SELECT EX_RATE, " + DoEncryptDecrypt("TRAN_AMT", true) + ",CURR_CODE FROM BANKTRX WHERE EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND BANK_ID=" + dbCon.GetParamSyntax() + "BANK_ID AND BANK_AC_NO=" + dbCon.GetParamSyntax() + "BANK_AC_NO";
                bool bAdjTrxCurr = dbCon.FillTable(strTrxCurr, true, ref dtTrxCurr, paramAdj);

                if (bAdjTrxCurr)
                {
                    for (int i = 0; i <= dtTrxCurr.Rows.Count - 1; i++)
                    {
                        // dblTransAmt takes the record's EX_RATE, not an amount, and an empty rate
                        // reads as 0. dblDefaultCash is the net wage that will be placed.
                        dblTransAmt = !string.IsNullOrEmpty(dtTrxCurr.Rows[i]["EX_RATE"].ToString()) ? Convert.ToDouble(dtTrxCurr.Rows[i]["EX_RATE"].ToString().Trim()) : 0;
                        dblDefaultCash = dblNetAmt;
                        trxCurrCodeAdjust = dtTrxCurr.Rows[i]["CURR_CODE"].ToString().ToUpper().Trim();
                    }
                }

                Dictionary<string, object> paramAdj1 = new Dictionary<string, object>();
                paramAdj1.Add("PERIOD", PERIOD);
                paramAdj1.Add("CYCLE", CYCLE);
                paramAdj1.Add("EMPCODE", EMPCODE);
                paramAdj1.Add("BANK_ID", strAdjIndicatorBankID);
                if (strAdjIndicatorBankID == "CASH" || strAdjIndicatorBankID == "CHEQ")
                {
                    paramAdj1.Add("BANK_AC_NO", "");
                }
                else
                {
                    paramAdj1.Add("BANK_AC_NO", strAdjIndicatorBankAcNo);
                }
                // bankAcountAdjust carries the saved account number, which the second update
                // writes back even when CASH or CHEQ were matched with an empty one.
                paramAdj1.Add("bankAcountAdjust", strAdjIndicatorBankAcNo);
                paramAdj1.Add("EX_RATE", dblTransAmt);

                // The drop-cent test here looks up the uppercased currency of the adjustment
                // record.
                if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                {
                    DataRow[] selectRow = dtDropCent.Select("CODE ='" + trxCurrCodeAdjust + "'");
                    if (selectRow != null && selectRow.Length > 0)
                    {
                        bDropCent = true;
                    }
                }

                // The operator precedence is the same as elsewhere, so whole-unit rounding happens
                // only in MULTI mode. A net of 3000 at rate 1.35 gives a BANK_AMT of 4050.
                if (IS_MULTI_CURRENCY == "MULTI" && (trxCurrCodeAdjust == "IDR") | bDropCent == true)
                {
                    paramAdj1.Add("BANK_AMT", Math.Round(dblDefaultCash * dblTransAmt, 0, MidpointRounding.AwayFromZero));
                }
                else
                {
                    paramAdj1.Add("BANK_AMT", (dblDefaultCash * dblTransAmt));
                }

                // Zeroes TRAN_AMT and BANK_AMT on every one of the employee's records for the
                // period and cycle, and sets each record's EX_RATE to the adjustment rate. If no
                // adjustment record was read, that rate is 0.
                string strSQLAdjBankAmt = "UPDATE BANKTRX SET TRAN_AMT = " + DoEncryptDecrypt("0", false) + ",EX_RATE=" + dbCon.GetParamSyntax() + "EX_RATE, BANK_AMT = " + DoEncryptDecrypt("0", false) + " WHERE EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE ";
                dbCon.ExecuteNonQuery(strSQLAdjBankAmt, true, paramAdj1);

                // Only the adjustment record then receives the net wage, the BANK_AMT worked out
                // above, ADJ_INDICATOR '1' and the saved account number. The flagged record is
                // what the read at the top of the method picks up on the next rebuild.
                string strSQLAdjBankAmt1 = "UPDATE BANKTRX SET TRAN_AMT= " + DoEncryptDecrypt(dblDefaultCash.ToString(), false) + ",EX_RATE=" + dbCon.GetParamSyntax() + "EX_RATE, ADJ_INDICATOR='1', BANK_AMT=" + DoEncryptDecrypt(paramAdj1["BANK_AMT"].ToString(), false) + ",BANK_AC_NO=" + dbCon.GetParamSyntax() + "bankAcountAdjust WHERE EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND BANK_ID=" + dbCon.GetParamSyntax() + "BANK_ID AND BANK_AC_NO=" + dbCon.GetParamSyntax() + "BANK_AC_NO ";
                dbCon.ExecuteNonQuery(strSQLAdjBankAmt1, true, paramAdj1);

            }

            #region "UPDATE TRXID REMAKRS TO BANK TRX"
            // Writes the remarks saved before the delete back onto the rebuilt records that share
            // a TRXID with them.
            Dictionary<string, object> param2 = new Dictionary<string, object>();
            param2.Add("PERIOD", PERIOD);
            param2.Add("CYCLE", CYCLE);
            param2.Add("EMPCODE", EMPCODE);

            // Each saved entry becomes a parameter named by its key, TRXID or REMARKS, with the
            // trimmed text as its value.
            foreach (KeyValuePair<string, object> x in listArrTRXID)
            {
                string strListArrTRXID = x.Key.ToString().Trim();
                string strListArrRemarks = x.Value.ToString().Trim();

                param2.Add(strListArrTRXID, strListArrRemarks);
            }

            // Only this employee's records for the period and cycle whose TRXID equals the saved
            // TRXID parameter are updated.
            string strUpdateBanktrx = "UPDATE BANKTRX SET REMARKS = " + dbCon.GetParamSyntax() + "REMARKS WHERE PERIOD = " + dbCon.GetParamSyntax() + "PERIOD AND CYCLE = " + dbCon.GetParamSyntax() + "CYCLE AND EMP_NO = " + dbCon.GetParamSyntax() + "EMPCODE AND TRXID = " + dbCon.GetParamSyntax() + "TRXID";
            dbCon.ExecuteNonQuery(strUpdateBanktrx, true, param2);
            #endregion
        }
    }
}
