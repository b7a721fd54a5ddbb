/*
 * Rebuilds one employee's BANKTRX salary-distribution rows for a PERIOD and CYCLE from the
 * employee's EMP_BNK bank setups and the net wage stored in P_HTRX. LoadBankTRX first remembers
 * which bank and account carried a manual adjustment. It then deletes the old BANKTRX rows and
 * reads the net wage and several EMP_BNK counts through a DbConnect bound to the instance's shared
 * connection and transaction. Next it picks one of four ways to spread the net wage, chosen by
 * _RELOADBASIC, _RECALC, _SALARYMODE and v_Mode. Each way writes one BANKTRX row per EMP_BNK row,
 * plus CASH and CHEQ rows when the setup has none, and converts each TRAN_AMT to BANK_AMT with a
 * rate from _EXRATE, or rate 1 for the payroll currency FCurr_Code. Last, if an adjusted account
 * was remembered and a rebuilt row matches it, the whole net wage is moved onto that row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        /// <summary>
        /// Writes the BANKTRX rows for EMPCODE, PERIOD and CYCLE in place of the ones it deletes,
        /// and returns nothing. All raw SQL and all table wrappers use the instance's CONNECTIONS
        /// and TRANSACTIONS. EMPCODE, PERIOD, CYCLE, FCurr_Code, TRIAL_RAN and the mode flags are
        /// read throughout, so the caller must have set them before the call.
        /// </summary>
        protected void LoadBankTRX()
        {
            // Running total of the TRAN_AMT saved by the fourth branch's loop. The last-row and
            // remainder CASH steps take the net wage minus this total, so each row's TRAN_AMT has
            // to be final before it is added here.
            double TotTransactionBankAmt = 0;
            // 1-based position of the EMP_BNK row being handled in the fourth branch's loop. It
            // equals _LocCountBankAmt on the last row, and that row then takes the remainder.
            double _LocCountBankAmtRow = 0;
            // Count of the employee's EMP_BNK rows, read by SQL below. The last-row test compares
            // it with the loop position, so it only finds the last row while this SQL count and
            // the rows LoadByKey returns agree.
            double _LocCountBankAmt = 0;
            // SUM(AMOUNT) over the employee's EMP_BNK rows. Percentage setups share the net wage
            // left after these fixed amounts.
            double _LocTranTotAmt = 0;
            // Number of EMP_BNK rows whose BANK_ID is neither CASH nor CHEQ, that is, real bank
            // accounts. A zero lets the synthetic CASH row take the remainder.
            double _LocCountBankID = 0;
            // TRANSACTIONID of the employee's EMP_BNK CASH setup, read as a number. A value above
            // zero is one of the tests that send the remainder to the CASH row in the fourth
            // branch.
            double AvailCASH = 0;
            double AvailCHEQ = 0;
            // Starts as the ID read from a BANKTRX CASH row and grows by one for every CASH row a
            // branch handles. The fourth branch adds a remainder CASH row only while it is still
            // zero.
            double _LocCountBankCASH = 0;
            double _LocCountBankCHEQ = 0;
            // The employee's net wage: AMT_EE of the WAGES / NETT_WAGE row in P_HTRX for this
            // period and cycle. Every branch distributes this amount.
            double _LocTotBankAmt = 0;
            // Count the CASH and CHEQ setups met in a branch's loop. A zero after the loop makes
            // the branch add a synthetic CASH or CHEQ row, and the count is then set to one.
            double _LocCountBankIDCash = 0;
            double _LocCountBankIDCHEQ = 0;
            // BANK_ID of the BANKTRX row marked IS_DEFAULT='T', read below. When it is non-empty
            // and neither reload nor recalc is set, rows with this BANK_ID get the whole net wage.
            string v_Mode = string.Empty;
            // Bank and account of the manually adjusted row. They are captured before the delete
            // so the adjustment can be re-applied at the end. An empty BankID skips that final
            // step.
            string BankID = string.Empty;
            string BankAc = string.Empty;
            // Net wage and exchange rate used by the two updates of the final adjustment.
            double ttx = 0;
            double EXR_RATE = 0;
            // Holds a BANK_ID despite its name. When it is non-empty, the fourth branch writes the
            // remainder to the CASH row even without an EMP_BNK CASH setup.
            string PayrollPeriod = "";
            DataTable dt_advice = new DataTable();
            // Gives the raw SQL the same connection and transaction that the table wrappers
            // created later receive.
            DbConnect db = new DbConnect();
            db.dbConn = this.CONNECTIONS;
            db.dbTrans = this.TRANSACTIONS;
            db.DbSource = enumDbSource.PayRoll;
            // Named parameters shared by every query up to the final adjustment. Each placeholder
            // is GetParamSyntax() followed by a key of this dictionary, so a renamed key must
            // change in both places.
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            keyValuePairs.Add("PERIOD", PERIOD);
            keyValuePairs.Add("CYCLE", CYCLE);
            keyValuePairs.Add("EMPCODE", EMPCODE);
            DataTable dt = new DataTable();
            // Reads the rows flagged ADJ_INDICATOR='1'. The final UPDATE of this method sets that
            // flag on the row it gives the whole net wage to, so a later run picks the same
            // account up here.
            string PaySyntaxDAA = "SELECT ADJ_INDICATOR, BANK_ID, BANK_AC_NO, EX_RATE,TRAN_AMT FROM BANKTRX " +
                                  "WHERE EMP_NO=" + db.GetParamSyntax() + "EMPCODE " +
                                  "AND PERIOD=" + db.GetParamSyntax() + "PERIOD " +
                                  "AND CYCLE=" + db.GetParamSyntax() + "CYCLE " +
                                  "AND ADJ_INDICATOR='1' ";
            // If FillTable reports failure, BankID and BankAc stay empty unless the global
            // override below supplies them.
            bool bl = db.FillTable(PaySyntaxDAA, true, ref dt, keyValuePairs);
            if (bl == true)
            {
                // The loop repeats the SQL's ADJ_INDICATOR test after trimming. When several rows
                // match, the last one read wins.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(dt.Rows[i]["ADJ_INDICATOR"].ToString()) && dt.Rows[i]["ADJ_INDICATOR"].ToString().Trim() == "1")
                    {
                        // An empty BANK_ID or BANK_AC_NO becomes an empty string. The final
                        // adjustment runs only for a non-empty BankID.
                        BankID = !string.IsNullOrEmpty(dt.Rows[i]["BANK_ID"].ToString()) ? dt.Rows[i]["BANK_ID"].ToString().Trim() : string.Empty;
                        BankAc = !string.IsNullOrEmpty(dt.Rows[i]["BANK_AC_NO"].ToString()) ? dt.Rows[i]["BANK_AC_NO"].ToString().Trim() : string.Empty;
                    }

                }
            }
            // A non-empty GLOBAL_ADJ_INDICATOR_BANK_ID replaces what was read. The account is then
            // taken from GLOBAL_ADJ_INDICATOR_BANK_AC_NO, even if that value is empty.
            if (!string.IsNullOrEmpty(GLOBAL_ADJ_INDICATOR_BANK_ID))
            {
                BankID = GLOBAL_ADJ_INDICATOR_BANK_ID;
                BankAc = GLOBAL_ADJ_INDICATOR_BANK_AC_NO;
            }


            // Removes all of this employee's BANKTRX rows for the period and cycle. The
            // adjusted-row read above has to come first, because afterwards there is no flagged
            // row left to read.
            db.ExecuteNonQuery("DELETE FROM BANKTRX WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE " +
                        "AND CYCLE = " + db.GetParamSyntax() + "CYCLE " +
                        "AND PERIOD = " + db.GetParamSyntax() + "PERIOD ", true, keyValuePairs);




            // These lookups run after the delete, so the two BANKTRX reads (the CASH row's ID and
            // the default BANK_ID) see the table as the delete left it.
            try
            {
                // Total of the fixed amounts. Percentage setups in the fourth branch share the net
                // wage minus this total. Example: net 5000 and fixed amounts 1000 and 0 leave 4000
                // for the percentages.
                db.ExecuteScalar("SELECT SUM(AMOUNT) AS TRANS_AMT " +
                                 "FROM EMP_BNK " +
                                 "WHERE EMP_NO=" + db.GetParamSyntax() + "EMPCODE ", true, ref _LocTranTotAmt,
                    keyValuePairs);

                // A trial run reads the NETT_WAGE row stored with TRIAL_RUN='T'. A final run reads
                // the row whose TRIAL_RUN is anything else or NULL, so trial and final results for
                // one period are kept apart.
                if (TRIAL_RAN == 'T')
                    db.ExecuteScalar("SELECT AMT_EE FROM P_HTRX " + "WHERE EMPCODE = " +
                                     db.GetParamSyntax() + "EMPCODE" + "   AND CYCLE = " +
                                     db.GetParamSyntax() + "CYCLE" + "   AND PERIOD = " +
                                     db.GetParamSyntax() + "PERIOD" + "   AND TRANSTYPE = 'WAGES'" +
                                     "   AND PAYCODE = 'NETT_WAGE'" + "   AND TRIAL_RUN = 'T';", true,
                        ref _LocTotBankAmt, keyValuePairs);
                else
                    db.ExecuteScalar("SELECT AMT_EE FROM P_HTRX " + "WHERE EMPCODE = " +
                                     db.GetParamSyntax() + "EMPCODE" + "   AND CYCLE = " +
                                     db.GetParamSyntax() + "CYCLE" + "   AND PERIOD = " +
                                     db.GetParamSyntax() + "PERIOD" + "   AND TRANSTYPE = 'WAGES'" +
                                     "   AND PAYCODE = 'NETT_WAGE'" +
                                     "   AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL);", true, ref _LocTotBankAmt,
                        keyValuePairs);


                // Total number of EMP_BNK rows; the fourth branch uses it as the position of the
                // last row.
                db.ExecuteScalar("SELECT COUNT(*) AS COUNTB " +
                                 "FROM EMP_BNK " +
                                 "WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE ", true, ref _LocCountBankAmt,
                                                    keyValuePairs);

                // Number of real bank accounts. CASH and CHEQ are excluded here by plain SQL
                // comparison, without the Trim and ToUpper the loops apply to BANK_ID.
                db.ExecuteScalar("SELECT COUNT(*) AS COUNTB " +
                                 "FROM EMP_BNK " +
                                 "WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE " +
                                 "  AND BANK_ID <> 'CASH'" +
                                 "  AND BANK_ID <> 'CHEQ'", true, ref _LocCountBankID,
                                                    keyValuePairs);

                // TRANSACTIONID of the CASH setup; a nonzero value tells the fourth branch that
                // the employee has a CASH setup.
                db.ExecuteScalar("SELECT TRANSACTIONID " +
                                 "FROM EMP_BNK " +
                                 "WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE " +
                                 "  AND BANK_ID = 'CASH'", true, ref AvailCASH,
                                                    keyValuePairs);
                db.ExecuteScalar("SELECT TRANSACTIONID " +
                                 "FROM EMP_BNK " +
                                 "WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE " +
                                 "  AND BANK_ID = 'CHEQ'", true, ref AvailCHEQ,
                                                    keyValuePairs);
                // ID of the BANKTRX CASH row for this period and cycle. It seeds _LocCountBankCASH
                // before the branches add to it.
                db.ExecuteScalar("SELECT ID " +
                                 "FROM BANKTRX " +
                                 "WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE " +
                                 "  AND BANK_ID = 'CASH'" +
                                 "  AND PERIOD = " + db.GetParamSyntax() + "PERIOD " +
                                 "  AND CYCLE = " + db.GetParamSyntax() + "CYCLE", true, ref _LocCountBankCASH,
                                                    keyValuePairs);
                db.ExecuteScalar("SELECT ID " +
                                 "FROM BANKTRX " +
                                 "WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE " +
                                 "  AND BANK_ID = 'CHEQ'" +
                                 "  AND PERIOD = " + db.GetParamSyntax() + "PERIOD " +
                                 "  AND CYCLE = " + db.GetParamSyntax() + "CYCLE", true, ref _LocCountBankCHEQ,
                                                    keyValuePairs);



                // The BANK_ID of the BANKTRX row marked default for this period and cycle becomes
                // v_Mode, which selects the third branch.
                db.ExecuteScalar("SELECT BANK_ID " +
                                 "FROM BANKTRX " +
                                 "WHERE EMP_NO = " + db.GetParamSyntax() + "EMPCODE " +
                                 "  AND IS_DEFAULT = 'T'" +
                                 "  AND PERIOD = " + db.GetParamSyntax() + "PERIOD " +
                                 "  AND CYCLE = " + db.GetParamSyntax() + "CYCLE ", true, ref v_Mode,
                                                    keyValuePairs);

            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message.ToString();
            }


            if (dt_advice != null && dt_advice.Rows.Count > 0)
            {
                Double distsum = Convert.ToDouble(dt_advice.Compute("Sum(PERCENT_)", ""));

                if (distsum == 0)
                {
                    for (int iB = 0; iB < dt_advice.Rows.Count; iB++)
                    {
                        if (distsum == 0)
                        {
                            Object b = dt_advice.Rows[iB]["AMOUNT"];
                            if (b == DBNull.Value)
                            {
                                PayrollPeriod = dt_advice.Rows[iB]["BANK_ID"].ToString().Trim();
                                break;
                            }
                        }

                    }
                }
            }




            // Table wrappers on the same connection and transaction. Each one holds the rows of
            // its last load and a current row that its fields read and write. The code empties a
            // wrapper with ClearDataSet before each new LoadByKey.
            var _EMP_BNK = new _EMP_BNK(CONNECTIONS, TRANSACTIONS);
            var _EXRATE = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            var _BANKTRX = new _BANKTRX(CONNECTIONS, TRANSACTIONS);



            if (_EMP_BNK != null && _EMP_BNK.RowCount > 0)
                _EMP_BNK.ClearDataSet();

            // Loads every EMP_BNK row for the trimmed EMPCODE and rewinds to the first one. Each
            // loop below reads the current row's fields and calls MoveNext at the end of each
            // pass, so RowCount passes visit each row once.
            if (_EMP_BNK.LoadByKey(EMPCODE.Trim()))
                _EMP_BNK.Rewind();

            // Branch one: basic pay reloaded, no recalculation, and salary mode CASH. _SALARYMODE
            // is compared exactly, without Trim or ToUpper, so a value such as "cash" falls
            // through to a later branch.
            if (_RELOADBASIC == true && _RECALC == false && _SALARYMODE == "CASH")
            {

                // Every CASH setup gets the full net wage and is made the default; all other
                // setups get 0. The two counters decide whether synthetic rows are needed after
                // the loop.
                for (int iA = 0; iA < _EMP_BNK.RowCount; iA++)
                {
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CHEQ")
                        _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CASH")
                        _LocCountBankIDCash = _LocCountBankIDCash + 1;

                    //Check for rows
                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();


                    //Row New/Update

                    if (!_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, _EMP_BNK.TRANSACTIONID))
                        _BANKTRX.AddNew();
                    else
                        _BANKTRX.TRXID = _BANKTRX.TRXID;


                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    // The BANKTRX row is keyed by PERIOD, CYCLE, EMPCODE and the setup's
                    // TRANSACTIONID, so each EMP_BNK row maps to one BANKTRX row, which is updated
                    // when found and added otherwise.
                    _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;
                    _BANKTRX.CURR_CODE = _EMP_BNK.CURR_CODE.Trim();
                    _BANKTRX.BANK_ID = _EMP_BNK.BANK_ID;



                    // A nonzero fixed AMOUNT marks the row as fixed. A zero AMOUNT leaves the flag
                    // as it was loaded or as AddNew set it.
                    if (_EMP_BNK.AMOUNT != 0)
                        _BANKTRX.FIXED_AMT_INDICATOR = "1";

                    // The match is made after Trim and ToUpper. Example: net wage 4200 with a CASH
                    // setup and one bank account gives the CASH row 4200 and the bank row 0.
                    if (_BANKTRX.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        _BANKTRX.TRAN_AMT = _LocTotBankAmt;
                        _BANKTRX.IS_DEFAULT = "T";
                    }
                    else
                    {
                        _BANKTRX.TRAN_AMT = 0;
                        _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;
                    }

                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;

                    _BANKTRX.BANK_ID = _EMP_BNK.BANK_ID;
                    _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                    _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;

                    _BANKTRX.FIXED_AMT_INDICATOR = _BANKTRX.FIXED_AMT_INDICATOR;
                    _BANKTRX.TRAN_AMT = _BANKTRX.TRAN_AMT;


                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    // Rate step, repeated for every row written. A blank currency, or one equal to
                    // FCurr_Code, gets the payroll currency and rate 1. Otherwise _EXRATE is
                    // looked up by (FCurr_Code, row currency, PERIOD) and its first row's EX_RATE
                    // is used. When no rate is found, EX_RATE becomes 0, which makes BANK_AMT 0.
                    // FCurr_Code is compared with the upper-cased row currency, so it matches only
                    // when it is itself upper case.
                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    // BANK_AMT is TRAN_AMT in the row's currency, rounded to two places. Example:
                    // TRAN_AMT 4200 at rate 0.21 gives 882.00.
                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    // Save comes before MoveNext and before the next pass clears _BANKTRX, so each
                    // row is written while it is still the current one.
                    _BANKTRX.Save();

                    _EMP_BNK.MoveNext();

                }

                // No CASH setup: adds or updates a CASH row holding the full net wage, so in CASH
                // mode the wage lands on a CASH row either way.
                if (_LocCountBankIDCash == 0)
                {
                    _LocCountBankIDCash = _LocCountBankIDCash + 1;
                    _LocCountBankCASH = _LocCountBankCASH + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    // The fourth key here is the literal CASH, in the slot the loop fills with
                    // TRANSACTIONID. A new row takes its TRXID and bank name from the EMP_BNK
                    // wrapper as it stands after the loop.
                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;


                    }
                    else
                    {
                        _BANKTRX.AddNew();
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                        _BANKTRX.BANK_NAME = _EMP_BNK.BEN_BANK_AC_NAME;
                    }




                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    // Synthetic rows use the payroll currency, so the rate step gives rate 1, and
                    // BANK_AMT equals TRAN_AMT, whenever FCurr_Code is trimmed and upper case.
                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CASH";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";
                    _BANKTRX.TRAN_AMT = _LocTotBankAmt;
                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = DateTime.Now;

                    _BANKTRX.BANK_AC_NO = "CASH";
                    _BANKTRX.IS_DEFAULT = "F";


                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();

                }


                // No CHEQ setup: adds or updates a CHEQ row with amount 0, so the period has a
                // CHEQ row even without a CHEQ setup.
                if (_LocCountBankIDCHEQ == 0)
                {
                    _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;
                    _LocCountBankCHEQ = _LocCountBankCHEQ + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;

                    }
                    else
                    {
                        // A new CHEQ row takes its bank name and TRXID from the EMP_BNK wrapper as
                        // it stands after the loop, and its account number is the literal CHEQ.
                        _BANKTRX.AddNew();
                        _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                        _BANKTRX.BANK_AC_NO = "CHEQ";
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;

                    }


                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CHEQ";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";
                    _BANKTRX.TRAN_AMT = 0;
                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = DateTime.Now;
                    _BANKTRX.IS_DEFAULT = "F";

                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();


                }
            }

            else if (_RELOADBASIC == true && _SALARYMODE == "CHEQ" && _RECALC == false)
            {

                // Branch two: reload, salary mode CHEQ exactly, no recalc. It mirrors branch one
                // with CASH and CHEQ swapped: CHEQ setups get the whole net wage and become
                // default, and every other setup gets 0.
                for (int iB = 0; iB < _EMP_BNK.RowCount; iB++)
                {
                    // Both counters go up for each CASH or CHEQ setup, using the same trimmed,
                    // upper-cased test as branch one.
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;
                        _LocCountBankCHEQ = _LocCountBankCHEQ + 1;
                    }
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        _LocCountBankIDCash = _LocCountBankIDCash + 1;
                        _LocCountBankCASH = _LocCountBankCASH + 1;

                    }


                    //Check for rows
                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();


                    //Row New/Update

                    if (!_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, _EMP_BNK.TRANSACTIONID))
                    {
                        // A new row takes the setup's TRANSACTIONID as TRXID; an existing row
                        // keeps its own.
                        _BANKTRX.AddNew();
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                    }

                    else
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                    }

                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;
                    _BANKTRX.CURR_CODE = _EMP_BNK.CURR_CODE.Trim();
                    _BANKTRX.BANK_ID = _EMP_BNK.BANK_ID;



                    if (_EMP_BNK.AMOUNT != 0)
                        _BANKTRX.FIXED_AMT_INDICATOR = "1";


                    // The CHEQ test reads EMP_BNK, which holds the same BANK_ID just copied to the
                    // row. Example: net wage 3000 with a CHEQ setup and one bank account gives
                    // CHEQ 3000 and the bank row 0.
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        _BANKTRX.TRAN_AMT = _LocTotBankAmt;
                        _BANKTRX.IS_DEFAULT = "T";
                    }
                    else
                    {
                        _BANKTRX.TRAN_AMT = 0;
                        _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;
                    }

                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;

                    _BANKTRX.BANK_ID = _EMP_BNK.BANK_ID;
                    _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                    _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;

                    _BANKTRX.FIXED_AMT_INDICATOR = _BANKTRX.FIXED_AMT_INDICATOR;
                    _BANKTRX.TRAN_AMT = _BANKTRX.TRAN_AMT;


                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();

                    _EMP_BNK.MoveNext();

                }

                // No CASH setup: adds or updates a CASH row with amount 0. A new one gets an empty
                // bank name and the account CASH.
                if (_LocCountBankIDCash == 0)
                {
                    _LocCountBankIDCash = _LocCountBankIDCash + 1;
                    _LocCountBankCASH = _LocCountBankCASH + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;
                    }

                    else
                    {
                        _BANKTRX.AddNew();
                        _BANKTRX.BANK_NAME = "";
                        _BANKTRX.BANK_AC_NO = "CASH";
                    }

                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.TRXID = _BANKTRX.TRXID;
                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CASH";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";
                    _BANKTRX.TRAN_AMT = 0;
                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;
                    _BANKTRX.IS_DEFAULT = "F";

                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();
                }


                // No CHEQ setup: adds a CHEQ row that takes the whole net wage, so in CHEQ mode
                // the wage lands on a CHEQ row either way. IS_DEFAULT is F here, whereas a CHEQ
                // setup in the loop is marked T.
                if (_LocCountBankIDCHEQ == 0)
                {
                    _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;
                    _LocCountBankCHEQ = _LocCountBankCHEQ + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                    }

                    else
                    {
                        // A new CHEQ row copies the bank name and account from the EMP_BNK wrapper
                        // as it stands after the loop.
                        _BANKTRX.AddNew();
                        _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                    }




                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CHEQ";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";
                    _BANKTRX.TRAN_AMT = _LocTotBankAmt;
                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = DateTime.Now;
                    _BANKTRX.IS_DEFAULT = "F";
                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();


                }

            }
            else if (_RELOADBASIC == false && _RECALC == false && v_Mode != null && v_Mode.Trim() != "")
            {
                // Branch three: no reload, no recalc, and a v_Mode was found. Each row whose
                // BANK_ID matches v_Mode after Trim and ToUpper gets the whole net wage, and every
                // other row gets 0. IS_DEFAULT comes from the setup.
                for (int iB = 0; iB < _EMP_BNK.RowCount; iB++)
                {
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;
                        _LocCountBankCHEQ = _LocCountBankCHEQ + 1;
                    }
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        _LocCountBankIDCash = _LocCountBankIDCash + 1;
                        _LocCountBankCASH = _LocCountBankCASH + 1;

                    }


                    //Check for rows
                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    //Row New/Update
                    if (!_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, _EMP_BNK.TRANSACTIONID))
                        _BANKTRX.AddNew();
                    else
                        _BANKTRX.ID = _BANKTRX.ID;


                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;
                    _BANKTRX.CURR_CODE = _EMP_BNK.CURR_CODE.Trim();

                    _BANKTRX.BANK_ID = _EMP_BNK.BANK_ID;

                    if (_EMP_BNK.AMOUNT != 0)
                        _BANKTRX.FIXED_AMT_INDICATOR = "1";

                    // Both sides are trimmed and upper-cased. Example: v_Mode "cheq " sends the
                    // wage to a CHEQ setup, and a bank row with BANK_ID "MBB" gets 0.
                    if (_BANKTRX.BANK_ID.Trim().ToUpper() == v_Mode.Trim().ToUpper())
                    {
                        _BANKTRX.TRAN_AMT = _LocTotBankAmt;
                    }
                    else
                    {
                        _BANKTRX.TRAN_AMT = 0;
                    }
                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;

                    _BANKTRX.BANK_ID = _EMP_BNK.BANK_ID;
                    _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                    _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;

                    _BANKTRX.FIXED_AMT_INDICATOR = _BANKTRX.FIXED_AMT_INDICATOR;
                    _BANKTRX.TRAN_AMT = _BANKTRX.TRAN_AMT;


                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                    {
                        _BANKTRX.EX_RATE = 0;
                    }


                    // IS_DEFAULT is set after the rate step but before Save, so it is still
                    // written with the row.
                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();

                    _EMP_BNK.MoveNext();

                }
                // No CASH setup: adds or updates a CASH row that carries the net wage only when
                // v_Mode is CASH.
                if (_LocCountBankIDCash == 0)
                {
                    _LocCountBankIDCash = _LocCountBankIDCash + 1;
                    _LocCountBankCASH = _LocCountBankCASH + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;

                    }
                    else
                    {
                        _BANKTRX.AddNew();
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                        _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                        _BANKTRX.BANK_AC_NO = "CASH";
                    }





                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CASH";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";
                    // BANK_ID was just set to CASH, so this gives the net wage exactly when v_Mode
                    // trims and upper-cases to CASH, and 0 otherwise.
                    if (_BANKTRX.BANK_ID.Trim().ToUpper() == v_Mode.Trim().ToUpper())
                    {
                        _BANKTRX.TRAN_AMT = _LocTotBankAmt;
                    }
                    else
                    {
                        _BANKTRX.TRAN_AMT = 0;
                    }
                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;
                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;

                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();
                }


                // No CHEQ setup: adds or updates a CHEQ row that carries the net wage only when
                // v_Mode is CHEQ.
                if (_LocCountBankIDCHEQ == 0)
                {
                    _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;
                    _LocCountBankCHEQ = _LocCountBankCHEQ + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;
                    }

                    else
                    {
                        _BANKTRX.AddNew();
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                        _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                        _BANKTRX.BANK_AC_NO = "CHEQ";
                    }





                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CHEQ";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";

                    // The same v_Mode test as for the CASH row, applied to the literal CHEQ.
                    if (_BANKTRX.BANK_ID.Trim().ToUpper() == v_Mode.Trim().ToUpper())
                    {
                        _BANKTRX.TRAN_AMT = _LocTotBankAmt;
                    }
                    else
                    {
                        _BANKTRX.TRAN_AMT = 0;
                    }
                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;

                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = DateTime.Now;

                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();


                }
            }

            else
            {
                // Branch four, taken for a recalculation and for every case the other three miss,
                // for example a reload with another salary mode, or no reload and no v_Mode. It
                // splits the net wage by each setup's fixed AMOUNT or PERCENT_. DeleteDirect1 is
                // called with the same period, cycle and employee before the rows are rebuilt.
                _BANKTRX.DeleteDirect1(PERIOD, CYCLE, EMPCODE);

                // Rows are visited in the order LoadByKey returned them. The last one takes the
                // remainder, so that order decides which setup absorbs the rounding.
                for (int iA = 0; iA < _EMP_BNK.RowCount; iA++)
                {

                    // A blank or N default is set to F on the setup before being copied to
                    // BANKTRX, so the BANKTRX row holds F in both cases.
                    if (_EMP_BNK.IS_DEFAULT == "N")
                        _EMP_BNK.IS_DEFAULT = "F";

                    if (_EMP_BNK.IS_DEFAULT == "")
                        _EMP_BNK.IS_DEFAULT = "F";

                    // Advances the 1-based position first, so on the last row it equals
                    // _LocCountBankAmt.
                    _LocCountBankAmtRow = _LocCountBankAmtRow + 1;
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;
                        _LocCountBankCHEQ = _LocCountBankCHEQ + 1;
                    }
                    if (_EMP_BNK.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        _LocCountBankIDCash = _LocCountBankIDCash + 1;
                        _LocCountBankCASH = _LocCountBankCASH + 1;

                    }

                    //Check for rows
                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    //Row New/Update
                    if (!_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, _EMP_BNK.TRANSACTIONID))
                    {
                        _BANKTRX.AddNew();
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                        _BANKTRX.EMP_NO = EMPCODE;
                        _BANKTRX.PERIOD = PERIOD;
                        _BANKTRX.CYCLE = CYCLE;

                        _BANKTRX.CURR_CODE = _EMP_BNK.CURR_CODE.Trim();
                        // Fixed amount: the setup's AMOUNT is used, except that a CASH setup in
                        // the last position takes the net wage minus the total so far. Example:
                        // net 3000 with a bank row fixed at 1000 then a CASH row fixed at 500
                        // gives bank 1000 and CASH 3000 − 1000 = 2000.
                        if (_EMP_BNK.AMOUNT != 0)
                        {
                            _BANKTRX.FIXED_AMT_INDICATOR = "1";
                            // BANK_ID is not yet set on a new row at this point, so the CASH test
                            // reads it from EMP_BNK.
                            if (_LocCountBankAmt == _LocCountBankAmtRow && _EMP_BNK.BANK_ID.Trim().ToUpper() == "CASH")
                            {
                                _BANKTRX.TRAN_AMT = _LocTotBankAmt - TotTransactionBankAmt;
                            }
                            else
                            {
                                _BANKTRX.TRAN_AMT = _EMP_BNK.AMOUNT;
                            }
                        }


                    }

                    else
                    {
                        // Existing row: keys and currency stay as loaded, and the CASH test reads
                        // the loaded row's BANK_ID before it is overwritten from EMP_BNK below.
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                        _BANKTRX.EMP_NO = _BANKTRX.EMP_NO;
                        _BANKTRX.PERIOD = _BANKTRX.PERIOD;
                        _BANKTRX.CYCLE = _BANKTRX.CYCLE;
                        _BANKTRX.CURR_CODE = _BANKTRX.CURR_CODE;
                        if (_EMP_BNK.AMOUNT != 0)
                        {
                            _BANKTRX.FIXED_AMT_INDICATOR = "1";
                            if (_LocCountBankAmt == _LocCountBankAmtRow && _BANKTRX.BANK_ID.Trim().ToUpper() == "CASH")
                            {
                                _BANKTRX.TRAN_AMT = _LocTotBankAmt - TotTransactionBankAmt;
                            }
                            else
                            {
                                _BANKTRX.TRAN_AMT = _EMP_BNK.AMOUNT;
                            }
                        }

                    }


                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;



                    // Setup data is copied onto the row only after the amount decisions. That is
                    // why the CASH test above used the values available before this point.
                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;

                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = DateTime.Now;

                    _BANKTRX.BANK_ID = _EMP_BNK.BANK_ID;
                    _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                    _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;

                    _BANKTRX.FIXED_AMT_INDICATOR = _BANKTRX.FIXED_AMT_INDICATOR;
                    _BANKTRX.TRAN_AMT = _BANKTRX.TRAN_AMT;


                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    // The rate is resolved here from the row's currency, which for an existing row
                    // is the loaded one and for a new row is the setup's trimmed currency.
                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                    {
                        _BANKTRX.EX_RATE = 0;
                    }

                    // Percentage setup: only used when AMOUNT is 0 and PERCENT_ is above 0. A row
                    // with neither keeps whatever TRAN_AMT it already had, which for a new row is
                    // what AddNew gave it.
                    if (_EMP_BNK.AMOUNT == 0 && _EMP_BNK.PERCENT_ > 0)
                    {
                        if (_LocCountBankAmtRow == _LocCountBankAmt)
                        {
                            _BANKTRX.TRAN_AMT = _LocTotBankAmt - TotTransactionBankAmt;
                        }
                        else
                        {
                            // Example: net 5000 and fixed total 1000, so 50 percent gives 0.5 ×
                            // 4000 = 2000.00. The last row takes the remainder instead of its own
                            // percentage, which absorbs any rounding left over.
                            _BANKTRX.TRAN_AMT = LibObj.FltRound(_EMP_BNK.PERCENT_ / 100 * (_LocTotBankAmt - _LocTranTotAmt), 2);
                        }
                    }


                    // BANK_AMT uses the final TRAN_AMT, so it must stay after the percentage step.
                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);

                    // The running total adds TRAN_AMT in payroll currency, not BANK_AMT, so every
                    // remainder is also in payroll currency.
                    TotTransactionBankAmt = TotTransactionBankAmt + _BANKTRX.TRAN_AMT;
                    _BANKTRX.Save();

                    _EMP_BNK.MoveNext();

                }


                // The synthetic CHEQ row here holds 0. The synthetic CASH row takes the remainder
                // when there is no real bank account, and 0 otherwise.
                if (_LocCountBankIDCash == 0)
                {
                    // Normalizes the wrapper's default flag the same way as the loop, before it is
                    // copied to the synthetic row.
                    if (_EMP_BNK.IS_DEFAULT == "N")
                        _EMP_BNK.IS_DEFAULT = "F";

                    if (_EMP_BNK.IS_DEFAULT == "")
                        _EMP_BNK.IS_DEFAULT = "F";
                    // Bumping _LocCountBankCASH here makes the later tests for a missing CASH row
                    // see this synthetic one.
                    _LocCountBankIDCash = _LocCountBankIDCash + 1;
                    _LocCountBankCASH = _LocCountBankCASH + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;

                    }
                    else
                    {
                        _BANKTRX.AddNew();
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                        _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _BANKTRX.BANK_AC_NO;
                    }




                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CASH";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";
                    // Example: net 3000 with only a CHEQ setup fixed at 1000 leaves 2000 here.
                    // With any real bank account the row holds 0.
                    _BANKTRX.TRAN_AMT = _LocCountBankID == 0 ? _LocTotBankAmt - TotTransactionBankAmt : 0;
                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = DateTime.Now;

                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;

                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();
                }


                if (_LocCountBankIDCHEQ == 0)
                {
                    if (_EMP_BNK.IS_DEFAULT == "N")
                        _EMP_BNK.IS_DEFAULT = "F";

                    if (_EMP_BNK.IS_DEFAULT == "")
                        _EMP_BNK.IS_DEFAULT = "F";
                    // Only the CHEQ flag counter is bumped here; the CASH block above also bumps
                    // _LocCountBankCASH.
                    _LocCountBankIDCHEQ = _LocCountBankIDCHEQ + 1;

                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();

                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _EMP_BNK.BANK_AC_NO;

                    }
                    else
                    {
                        _BANKTRX.AddNew();
                        _BANKTRX.TRXID = _EMP_BNK.TRANSACTIONID;
                        _BANKTRX.BANK_NAME = _EMP_BNK.RECEIVER_BANK_NAME;
                        _BANKTRX.BANK_AC_NO = _BANKTRX.BANK_AC_NO;
                    }





                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.CURR_CODE = FCurr_Code;
                    _BANKTRX.BANK_ID = "CHEQ";
                    _BANKTRX.FIXED_AMT_INDICATOR = "1";
                    _BANKTRX.TRAN_AMT = 0;
                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;


                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = DateTime.Now;

                    if (_EXRATE != null && _EXRATE.RowCount > 0)
                        _EXRATE.ClearDataSet();

                    if (_BANKTRX.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(_BANKTRX.CURR_CODE) && FCurr_Code == _BANKTRX.CURR_CODE.Trim().ToUpper()))
                    {
                        _BANKTRX.CURR_CODE = FCurr_Code;
                        _BANKTRX.EX_RATE = 1;
                    }
                    else if (_EXRATE.LoadByKey(FCurr_Code, _BANKTRX.CURR_CODE.Trim(), _BANKTRX.PERIOD))
                    {
                        _EXRATE.Rewind();
                        _BANKTRX.EX_RATE = _EXRATE.EX_RATE;
                    }
                    else
                        _BANKTRX.EX_RATE = 0;

                    _BANKTRX.BANK_AMT = LibObj.FltRound(_BANKTRX.EX_RATE * _BANKTRX.TRAN_AMT, 2);
                    _BANKTRX.Save();
                }

                // Remainder CASH row when there is no real bank account, no CASH setup and
                // _LocCountBankCASH is still zero. The new row has rate 1, and its TRAN_AMT and
                // BANK_AMT both equal the net wage minus the loop total.
                if (_LocCountBankID == 0 && AvailCASH == 0 && _LocCountBankCASH == 0)
                {
                    if (_EMP_BNK.IS_DEFAULT == "N")
                        _EMP_BNK.IS_DEFAULT = "F";

                    if (_EMP_BNK.IS_DEFAULT == "")
                        _EMP_BNK.IS_DEFAULT = "F";
                    string BankCASH = string.Empty;
                    // AddNew follows the else on the same line, so it runs whichever way BankCASH
                    // is chosen.
                    if (PayrollPeriod != string.Empty)
                        BankCASH = PayrollPeriod;
                    else BankCASH = "CASH"; _BANKTRX.AddNew();

                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.TRXID = _BANKTRX.TRXID;
                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.BANK_AC_NO = _BANKTRX.BANK_AC_NO;
                    _BANKTRX.CURR_CODE = FCurr_Code;
                    // Example: net 2500 and a loop total of 0 give TRAN_AMT and BANK_AMT 2500.
                    _BANKTRX.TRAN_AMT = _LocTotBankAmt - TotTransactionBankAmt;
                    _BANKTRX.BANK_AMT = _BANKTRX.TRAN_AMT;
                    _BANKTRX.EX_RATE = 1;

                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;

                    _BANKTRX.BANK_ID = "CASH";
                    _BANKTRX.FIXED_AMT_INDICATOR = _BANKTRX.FIXED_AMT_INDICATOR;
                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;
                    _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;

                    _BANKTRX.Save();
                }
                else if (_LocCountBankID > 0 && (AvailCASH > 0 || PayrollPeriod != string.Empty))
                {
                    // With real bank accounts and either a CASH setup or a PayrollPeriod bank ID,
                    // the CASH-keyed row is reloaded and given the remainder. Nothing is written
                    // when no such row is found.
                    if (_EMP_BNK.IS_DEFAULT == "N")
                        _EMP_BNK.IS_DEFAULT = "F";

                    if (_EMP_BNK.IS_DEFAULT == "")
                        _EMP_BNK.IS_DEFAULT = "F";
                    string BankCASH = string.Empty;
                    if (_BANKTRX != null && _BANKTRX.RowCount > 0)
                        _BANKTRX.ClearDataSet();
                    if (PayrollPeriod != string.Empty)
                        BankCASH = PayrollPeriod;
                    else
                        BankCASH = "CASH";
                    if (_BANKTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        _BANKTRX.Rewind();


                        _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                        _BANKTRX.TRXID = _BANKTRX.TRXID;
                        _BANKTRX.EMP_NO = EMPCODE;
                        _BANKTRX.PERIOD = PERIOD;
                        _BANKTRX.CYCLE = CYCLE;

                        _BANKTRX.BANK_AC_NO = _BANKTRX.BANK_AC_NO;
                        _BANKTRX.CURR_CODE = _BANKTRX.CURR_CODE;
                        _BANKTRX.TRAN_AMT = _LocTotBankAmt - TotTransactionBankAmt;
                        // BANK_AMT here is TRAN_AMT times the loaded row's EX_RATE, without
                        // FltRound. Example: net 5000 and a loop total of 3000 give a remainder of
                        // 2000, which at rate 1 is 2000.
                        _BANKTRX.BANK_AMT = _BANKTRX.TRAN_AMT * _BANKTRX.EX_RATE;
                        _BANKTRX.EX_RATE = _BANKTRX.EX_RATE;

                        _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                        _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;

                        _BANKTRX.BANK_ID = "CASH";
                        _BANKTRX.FIXED_AMT_INDICATOR = _BANKTRX.FIXED_AMT_INDICATOR;
                        _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;

                        _BANKTRX.ID = _BANKTRX.ID;
                        _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;
                        _BANKTRX.Save();
                    }
                }


                // Real bank accounts, but no CASH setup and a zero _LocCountBankCASH: adds a CASH
                // row whose TRAN_AMT, BANK_AMT and EX_RATE are all 0. AddNew again runs on both
                // paths of the BankCASH choice.
                if (_LocCountBankID != 0 && AvailCASH == 0 && _LocCountBankCASH == 0)
                {
                    if (_EMP_BNK.IS_DEFAULT == "N")
                        _EMP_BNK.IS_DEFAULT = "F";

                    if (_EMP_BNK.IS_DEFAULT == "")
                        _EMP_BNK.IS_DEFAULT = "F";
                    string BankCASH = string.Empty;
                    if (PayrollPeriod != string.Empty)
                        BankCASH = PayrollPeriod;
                    else BankCASH = "CASH"; _BANKTRX.AddNew();

                    _BANKTRX.MULTI_CURR_FLAG = _BANKTRX.MULTI_CURR_FLAG;

                    _BANKTRX.TRXID = _BANKTRX.TRXID;
                    _BANKTRX.EMP_NO = EMPCODE;
                    _BANKTRX.PERIOD = PERIOD;
                    _BANKTRX.CYCLE = CYCLE;

                    _BANKTRX.BANK_AC_NO = _BANKTRX.BANK_AC_NO;
                    _BANKTRX.CURR_CODE = _BANKTRX.CURR_CODE;
                    _BANKTRX.TRAN_AMT = 0;
                    _BANKTRX.BANK_AMT = 0;
                    _BANKTRX.EX_RATE = 0;

                    _BANKTRX.MODIFIED_BY = _BANKTRX.MODIFIED_BY;
                    _BANKTRX.MODIFIED_DATE = _BANKTRX.MODIFIED_DATE;

                    _BANKTRX.BANK_ID = "CASH";
                    _BANKTRX.FIXED_AMT_INDICATOR = _BANKTRX.FIXED_AMT_INDICATOR;
                    _BANKTRX.IS_DEFAULT = _EMP_BNK.IS_DEFAULT;
                    _BANKTRX.BANK_NAME = _BANKTRX.BANK_NAME;

                    _BANKTRX.Save();
                }
            }


            // Re-applies the manual adjustment. When a rebuilt row matches the adjusted bank and
            // account, every row is zeroed, and then the whole net wage is placed on that row.
            if (!string.IsNullOrEmpty(BankID))
            {
                string CURR_CODE = "";
                // Adds bank and account to the keys so the lookup matches only the rebuilt rows on
                // the adjusted account.
                Dictionary<string, object> keyValuePairs_A = new Dictionary<string, object>();
                keyValuePairs_A.Add("PERIOD", PERIOD);
                keyValuePairs_A.Add("CYCLE", CYCLE);
                keyValuePairs_A.Add("EMPCODE", EMPCODE);
                keyValuePairs_A.Add("BANK_ID", BankID);
                keyValuePairs_A.Add("BANK_AC_NO", BankAc);
                DataTable dtrate = new DataTable();
                string PaySyntaxsa = "SELECT EX_RATE, TRAN_AMT,CURR_CODE FROM BANKTRX " +
                                         "WHERE EMP_NO=" + db.GetParamSyntax() + "EMPCODE " +
                                         "AND PERIOD=" + db.GetParamSyntax() + "PERIOD " +
                                         "AND CYCLE=" + db.GetParamSyntax() + "CYCLE " +
                                         "AND BANK_ID=" + db.GetParamSyntax() + "BANK_ID " +
                                         "AND BANK_AC_NO=" + db.GetParamSyntax() + "BANK_AC_NO";

                // dd reports whether the read succeeded. Even on success, the table may be empty
                // when no rebuilt row uses that account.
                bool dd = db.FillTable(PaySyntaxsa, true, ref dtrate, keyValuePairs_A);

                if (dd == true)
                {
                    // If several rows match, the last one's rate and currency are used. ttx is the
                    // full net wage, not the matched row's own TRAN_AMT.
                    for (int iB = 0; iB < dtrate.Rows.Count; iB++)
                    {
                        EXR_RATE = !string.IsNullOrEmpty(dtrate.Rows[iB]["EX_RATE"].ToString()) ? Convert.ToDouble(dtrate.Rows[iB]["EX_RATE"].ToString().Trim()) : 0;
                        ttx = _LocTotBankAmt;


                        CURR_CODE = dtrate.Rows[iB]["CURR_CODE"].ToString().ToUpper().Trim();

                    }

                }

                // With no rebuilt row on the adjusted account, the rows keep the amounts set above.
                if (dd != true || dtrate.Rows.Count == 0)
                    return;




                // A new dictionary replaces the earlier one and carries bank, account, rate and
                // bank amount for the two updates.
                keyValuePairs = new Dictionary<string, object>();
                keyValuePairs.Add("PERIOD", PERIOD);
                keyValuePairs.Add("CYCLE", CYCLE);
                keyValuePairs.Add("EMPCODE", EMPCODE);
                keyValuePairs.Add("BANK_ID", BankID);
                keyValuePairs.Add("BANK_AC_NO", BankAc);

                keyValuePairs.Add("EX_RATE", EXR_RATE);
                // For currency IDR, BANK_AMT is rounded to whole units, away from zero. Example:
                // ttx 100.25 at rate 15 gives 1503.75, stored as 1504; any other currency stores
                // 1503.75 unrounded.
                if (CURR_CODE == "IDR")
                    keyValuePairs.Add("BANK_AMT", Math.Round(ttx * EXR_RATE, 0, MidpointRounding.AwayFromZero));
                else
                    keyValuePairs.Add("BANK_AMT", ttx * EXR_RATE);


                // First update: sets TRAN_AMT and BANK_AMT to 0 and EX_RATE to the adjusted row's
                // rate on every row of this employee, period and cycle, whatever its bank.
                string PaySql = "UPDATE BANKTRX " +
                           "SET TRAN_AMT = '0'," +
                           "EX_RATE=" + db.GetParamSyntax() + "EX_RATE, " +
                           "BANK_AMT = '0' " +
                           "WHERE EMP_NO=" + db.GetParamSyntax() + "EMPCODE " +
                           "AND PERIOD=" + db.GetParamSyntax() + "PERIOD " +
                           "AND CYCLE=" + db.GetParamSyntax() + "CYCLE ";
                db.ExecuteNonQuery(PaySql, true, keyValuePairs);
                // TRAN_AMT is added only now, because the zeroing update writes a literal 0
                // instead.
                keyValuePairs.Add("TRAN_AMT", ttx);
                // Second update: puts the whole net wage and its converted amount on the adjusted
                // bank and account, and sets ADJ_INDICATOR='1' so the next run restores it.
                // Example: net 5000 at rate 0.25 gives TRAN_AMT 5000 and BANK_AMT 1250, with every
                // other row at 0.
                string PaySqla = "UPDATE BANKTRX " +
                             "SET TRAN_AMT=" + db.GetParamSyntax() + "TRAN_AMT, " +
                             "EX_RATE=" + db.GetParamSyntax() + "EX_RATE, " +
                             "ADJ_INDICATOR='1', " +
                             "BANK_AMT=" + db.GetParamSyntax() + "BANK_AMT " +
                             "WHERE EMP_NO=" + db.GetParamSyntax() + "EMPCODE " +
                             "AND PERIOD=" + db.GetParamSyntax() + "PERIOD " +
                             "AND CYCLE=" + db.GetParamSyntax() + "CYCLE " +
                             "AND BANK_ID=" + db.GetParamSyntax() + "BANK_ID " +
                             "AND BANK_AC_NO=" + db.GetParamSyntax() + "BANK_AC_NO ";

                // Runs last, after the zeroing update, so the adjusted row ends up holding the net
                // wage while all other rows stay at 0.
                db.ExecuteNonQuery(PaySqla, true, keyValuePairs);
            }
        }

    }
}
