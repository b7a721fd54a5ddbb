/*
 * Writes an employee's leave, allowance, rest-day and overtime transaction rows for the current
 * period, cycle and trial flag, plus a per-user history row. The writing methods load an existing
 * row by key through a data-access object, then insert a new row or update the loaded one. All of
 * them share state held on the partial class: the employee, period and organisation fields,
 * tablename, the lib helper and the reload and trial flags. Each update builds its statement
 * before adding the where keys to the single parameter set passed to execution. DoMulitCurrency
 * supplies the amount and currency columns for DoInsertAllw, while OTRound and
 * Get_Increment_Period only compute values.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.Core
{
    public partial class LEAVES
    {
        #region Leave
        /// <summary>
        /// Encashes the lieu balance into the &amp;LIEU allowance row unless ENCASHMETHOD is "L",
        /// then records balance figures in the P_HIST1 row keyed by employee and user, choosing the
        /// columns by LC_CTYPE and ENCASHMETHOD.
        /// </summary>
        private void UpdatePayTRX_Lieu()
        {
            var TablePayTrxLeave = new Lorrerex.PayrollCore.DataAccess._P_DTRXLV(this.CONNECTIONS, this.TRANSACTIONS);
            var TablePayTrxAllowance = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            var TablePay_Hist1 = new Lorrerex.PayrollCore.DataAccess._P_HIST1(this.CONNECTIONS, this.TRANSACTIONS);

            Dictionary<string, object> dData = new Dictionary<string, object>();
            Dictionary<string, object> dWhere = new Dictionary<string, object>();
            Dictionary<string, object> paramData = new Dictionary<string, object>();
            Dictionary<string, object> paramWhere = new Dictionary<string, object>();

            // Creates the shared lib helper only when it is still null; every method below repeats
            // this guard so none depends on another having run first.
            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            string lc_statement = string.Empty;
            // Replaces the SM field with a new instance bound to the current connection and
            // transaction on every call.
            SM = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(this.CONNECTIONS, this.TRANSACTIONS);

            // AMT stays 0 when the encashment block is skipped, which is the value the DEDLV
            // history branch then writes to MAR.
            double AMT = 0;
            // With ENCASHMETHOD "L" the allowance row is left untouched; any other value, "TERM"
            // included, enters the block.
            if (ENCASHMETHOD != "L" || ENCASHMETHOD == "TERM")
            {
                // Empties any rows already held so the LoadByKey below starts from an empty set.
                if (TablePayTrxAllowance.RowCount > 0)
                    TablePayTrxAllowance.ClearDataSet();

                //' ................................... FOR TRAN C .........................................
                AMT = lib.FltRound(GetBaseRate("C") * EmpLieuBalance, 2);

                // The lieu amount above is the base rate for "C" times the lieu balance rounded to
                // two places, e.g. 150 × 2 = 300.00; a new row is inserted only when no &LIEU row
                // exists for the key and _RELOADBASIC is set.
                if (!TablePayTrxAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, "&LIEU", this.TRIAL_RAN) && _RELOADBASIC)
                {
                    paramData.Clear();
                    paramData.Add("PERIOD", PERIOD);
                    paramData.Add("CYCLE", CYCLE);
                    paramData.Add("EMPCODE", EMPCODE);
                    paramData.Add("PAYCODE", "&LIEU");
                    paramData.Add("TRIAL_RUN", TRIAL_RAN);
                    paramData.Add("TRANSTYPE", "ALLOW");
                    paramData.Add("NO", 0);
                    paramData.Add("OT_TYPE", "C");
                    paramData.Add("FREQUENCY", EmpLieuBalance);
                    paramData.Add("DAY", EmpLieuBalance);
                    paramData.Add("RATE", GetBaseRate("C"));
                    paramData.Add("AMT_EE", AMT);
                    paramData.Add("AMT_ER", 0);
                    paramData.Add("DEPARTMENT", DEPARTMENT);
                    paramData.Add("COSTCENTER", COSTCENTER);
                    paramData.Add("CATEGORY", CATEGORY);
                    paramData.Add("COMPANY", COMPANYCODE);
                    paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                    paramData.Add("BATCH_GROUP", BATCH_GROUP);
                    // The insert goes to the table named by the tablename field, whereas the
                    // history writes below name P_HIST1 directly.
                    lc_statement = TablePayTrxAllowance.PrepareInsertStatement(tablename, paramData);
                    TablePayTrxAllowance.ExecutePreparedStatement(lc_statement, paramData);
                }
                else
                {
                    // The update targets the loaded row by its ID and rewrites the key columns
                    // along with the day count and amount.
                    paramWhere.Clear();
                    paramWhere.Add("ID", TablePayTrxAllowance.ID);
                    paramData.Clear();
                    paramData.Add("PERIOD", PERIOD);
                    paramData.Add("CYCLE", CYCLE);
                    paramData.Add("EMPCODE", EMPCODE);
                    paramData.Add("PAYCODE", "&LIEU");
                    paramData.Add("TRIAL_RUN", TRIAL_RAN);
                    paramData.Add("TRANSTYPE", "ALLOW");
                    paramData.Add("NO", 0);
                    paramData.Add("OT_TYPE", "C");
                    paramData.Add("RATE", GetBaseRate("C"));

                    // Chooses days and amount three ways: with _RELOADBASIC the lieu balance and
                    // the computed amount are used, with a nonzero formula value on a script run
                    // the amount comes from that value and the days are derived from it, and
                    // otherwise the stored frequency is kept.
                    if (_RELOADBASIC)
                    {
                        paramData.Add("DAY", EmpLieuBalance);
                        paramData.Add("FREQUENCY", EmpLieuBalance);

                        // A nonzero GetValueFromFormulaCode result for &LIEU takes precedence over
                        // the computed AMT, but only when _SCRIPT_RUN is set; a result of exactly
                        // 0.0 falls back to AMT.
                        if ((_SCRIPT_RUN) && (SM.GetValueFromFormulaCode("&LIEU", EMPCODE, PERIOD, CYCLE) != 0.0))
                            paramData.Add("AMT_EE", SM.GetValueFromFormulaCode("&LIEU", EMPCODE, PERIOD, CYCLE));
                        else
                            paramData.Add("AMT_EE", AMT);
                    }
                    else if ((_SCRIPT_RUN) && (SM.GetValueFromFormulaCode("&LIEU", EMPCODE, PERIOD, CYCLE) != 0.0))
                    {
                        // Recovers days from the script amount by dividing by the base rate, e.g.
                        // 300 / 150 = 2.00 days; a base rate of zero keeps the stored frequency.
                        double scriptBaseRate = GetBaseRate("C");
                        paramData.Add("DAY", scriptBaseRate != 0d ? this.lib.FltRound(SM.GetValueFromFormulaCode("&LIEU", EMPCODE, PERIOD, CYCLE) / scriptBaseRate, 2) : TablePayTrxAllowance.FREQUENCY);
                        paramData.Add("FREQUENCY", scriptBaseRate != 0d ? this.lib.FltRound(SM.GetValueFromFormulaCode("&LIEU", EMPCODE, PERIOD, CYCLE) / scriptBaseRate, 2) : TablePayTrxAllowance.FREQUENCY);
                        paramData.Add("AMT_EE", SM.GetValueFromFormulaCode("&LIEU", EMPCODE, PERIOD, CYCLE));
                    }
                    else
                    {
                        // Keeps the stored frequency and reprices it at the current base rate
                        // without rounding, e.g. 150 × 1.5 = 225, unlike AMT which is rounded to
                        // two places.
                        paramData.Add("DAY", TablePayTrxAllowance.FREQUENCY);
                        paramData.Add("FREQUENCY", TablePayTrxAllowance.FREQUENCY);
                        paramData.Add("AMT_EE", GetBaseRate("C") * TablePayTrxAllowance.FREQUENCY);
                    }

                    paramData.Add("AMT_ER", 0);
                    paramData.Add("DEPARTMENT", DEPARTMENT);
                    paramData.Add("COSTCENTER", COSTCENTER);
                    paramData.Add("CATEGORY", CATEGORY);
                    paramData.Add("COMPANY", COMPANYCODE);
                    paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                    paramData.Add("BATCH_GROUP", BATCH_GROUP);
                    lc_statement = TablePayTrxAllowance.PrepareUpdateStatement(tablename, paramData, paramWhere);
                    // ID is added only after the statement is prepared, so it stays out of the
                    // column list built from paramData yet is still supplied as the where value at
                    // execution.
                    paramData.Add("ID", TablePayTrxAllowance.ID);
                    TablePayTrxAllowance.ExecutePreparedStatement(lc_statement, paramData);
                }
            }

            //' ................................... UPDATE History .........................................
            if (LC_CTYPE == "DEDLV")
            {
                // In the DEDLV case JAN is written as 0, FEB as NBALANCE and MAR as the encashed
                // AMT; a newly inserted row also takes ALW_DESC from the employee name.
                if (!TablePay_Hist1.LoadByKey(EMPCODE, USERID))
                {
                    //' ADD
                    paramData.Clear();
                    paramData.Add("USERID", _USERID);
                    paramData.Add("EMPCODE", _EMPCODE);
                    paramData.Add("ALW_DESC", _EMP_NAME);
                    paramData.Add("JAN", 0);
                    paramData.Add("FEB", NBALANCE);
                    paramData.Add("MAR", AMT);
                    lc_statement = TablePay_Hist1.PrepareInsertStatement("P_HIST1", paramData);
                    TablePay_Hist1.ExecutePreparedStatement(lc_statement, paramData);
                }
                else
                {
                    //' UPDATE
                    paramWhere.Clear();
                    // The update leaves ALW_DESC as stored and rewrites only the three month
                    // columns.
                    paramWhere.Add("USERID", _USERID);
                    paramWhere.Add("EMPCODE", _EMPCODE);
                    paramData.Clear();
                    paramData.Add("JAN", 0);
                    paramData.Add("FEB", NBALANCE);
                    paramData.Add("MAR", AMT);
                    lc_statement = TablePay_Hist1.PrepareUpdateStatement("P_HIST1", paramData, paramWhere);
                    paramData.Add("USERID", _USERID);
                    paramData.Add("EMPCODE", _EMPCODE);
                    TablePay_Hist1.ExecutePreparedStatement(lc_statement, paramData);
                }
            }
            else if (ENCASHMETHOD != "TERM")
            {
                // Outside DEDLV, history is written unless ENCASHMETHOD is "TERM": JAN takes
                // NORIGINAL, FEB takes NBALANCE and MAR is not touched.
                if (!TablePay_Hist1.LoadByKey(EMPCODE, USERID))
                {
                    //' ADD
                    paramData.Clear();
                    paramData.Add("USERID", _USERID);
                    paramData.Add("EMPCODE", _EMPCODE);
                    paramData.Add("ALW_DESC", _EMP_NAME);
                    paramData.Add("JAN", NORIGINAL);
                    paramData.Add("FEB", NBALANCE);
                    lc_statement = TablePay_Hist1.PrepareInsertStatement("P_HIST1", paramData);
                    TablePay_Hist1.ExecutePreparedStatement(lc_statement, paramData);
                }
                else
                {
                    //' UPDATE
                    paramWhere.Clear();
                    paramWhere.Add("USERID", _USERID);
                    paramWhere.Add("EMPCODE", _EMPCODE);
                    paramData.Clear();
                    paramData.Add("JAN", NORIGINAL);
                    paramData.Add("FEB", NBALANCE);
                    lc_statement = TablePay_Hist1.PrepareUpdateStatement("P_HIST1", paramData, paramWhere);
                    // USERID and EMPCODE join the parameters after preparation because they serve
                    // only as the where values.
                    paramData.Add("USERID", _USERID);
                    paramData.Add("EMPCODE", _EMPCODE);
                    TablePay_Hist1.ExecutePreparedStatement(lc_statement, paramData);
                }
            }
            //' Ended updating History
        }
        /// <summary>
        /// Adds _MED_NAMT to the allowance row for pay code _MED_COLDCODE, inserting a row tagged
        /// NO -88 when none exists for the key; each call adds the amount again, so two calls for
        /// the same key add it twice.
        /// </summary>
        protected void UpdateAllow()
        {
            var _P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);

            // An empty pay code means there is no allowance to post, so nothing is written.
            if (_MED_COLDCODE == "") return;

            Dictionary<string, object> paramData = new Dictionary<string, object>();
            Dictionary<string, object> paramWhere = new Dictionary<string, object>();
            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            string lc_statement = string.Empty;

            if (!_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, _MED_COLDCODE, TRIAL_RAN))
            {
                paramData.Clear();
                paramData.Add("PERIOD", PERIOD);
                paramData.Add("CYCLE", CYCLE);
                paramData.Add("EMPCODE", EMPCODE);
                paramData.Add("PAYCODE", _MED_COLDCODE);
                paramData.Add("TRIAL_RUN", TRIAL_RAN);
                paramData.Add("TRANSTYPE", "ALLOW");
                // The -88 marker lets DoDeleteRecord pick out the rows inserted here.
                paramData.Add("NO", -88);
                try
                {
                    // The decimal conversion of the stored AMT_EE can throw; the rethrown
                    // exception keeps the original message only as text, not as an inner
                    // exception.
                    paramData.Add("AMT_EE", Convert.ToDecimal(_P_DTRXAW.AMT_EE) + _MED_NAMT);
                }
                catch (Exception ex)
                {
                    throw new Exception("TablePayTrxAllowance.AMT_EE variable data error. Leaves.cs(ln:3035). " + ex.Message);
                }

                paramData.Add("AMT_ER", 0);
                paramData.Add("DEPARTMENT", DEPARTMENT);
                paramData.Add("COSTCENTER", COSTCENTER);
                paramData.Add("CATEGORY", CATEGORY);
                paramData.Add("COMPANY", COMPANYCODE);
                paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                paramData.Add("BATCH_GROUP", BATCH_GROUP);
                lc_statement = _P_DTRXAW.PrepareInsertStatement(tablename, paramData);
                _P_DTRXAW.ExecutePreparedStatement(lc_statement, paramData);
            }
            else
            {
                // The update adds onto the stored amount, e.g. 100.00 + 25.50 = 125.50, and
                // refreshes the organisation columns.
                paramWhere.Clear();
                paramWhere.Add("ID", _P_DTRXAW.ID);
                paramData.Clear();
                try
                {
                    // A failed conversion here is rethrown with its own message prefix so it can
                    // be told apart from the insert branch.
                    paramData.Add("AMT_EE", Convert.ToDecimal(_P_DTRXAW.AMT_EE) + _MED_NAMT);
                }
                catch (Exception ex)
                {
                    throw new Exception("TablePayTrxAllowance.AMT_EE variable data error. Leaves.cs(t:P_HTRX ln:3060). " + ex.Message);
                }
                paramData.Add("AMT_ER", 0);
                paramData.Add("DEPARTMENT", DEPARTMENT);
                paramData.Add("COSTCENTER", COSTCENTER);
                paramData.Add("CATEGORY", CATEGORY);
                paramData.Add("COMPANY", COMPANYCODE);
                paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                paramData.Add("BATCH_GROUP", BATCH_GROUP);
                lc_statement = _P_DTRXAW.PrepareUpdateStatement(tablename, paramData, paramWhere);
                paramData.Add("ID", _P_DTRXAW.ID);
                _P_DTRXAW.ExecutePreparedStatement(lc_statement, paramData);
            }
        }
        /// <summary>
        /// Posts _MED_NAMT as the allowance for _MED_COLDCODE under the sequence number _MED_ID,
        /// replacing rather than adding to any stored amount; in multi-currency mode new rows also
        /// get converted amounts and currency codes.
        /// </summary>
        protected void DoInsertAllw()
        {
            var _P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);

            Dictionary<string, object> paramData = new Dictionary<string, object>();
            Dictionary<string, object> paramWhere = new Dictionary<string, object>();
            Dictionary<string, object> currencyData = new Dictionary<string, object>();

            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            string lc_statement = string.Empty;
            // The key includes _MED_ID, so several claims under one pay code each keep their own
            // row.
            if (!_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, _MED_COLDCODE, _MED_ID, TRIAL_RAN))
            {
                paramData.Clear();
                paramData.Add("PERIOD", PERIOD);
                paramData.Add("CYCLE", CYCLE);
                paramData.Add("EMPCODE", EMPCODE);
                paramData.Add("PAYCODE", _MED_COLDCODE);
                paramData.Add("NO", _MED_ID);
                paramData.Add("TRIAL_RUN", TRIAL_RAN);
                paramData.Add("TRANSTYPE", "ALLOW");
                paramData.Add("AMT_ER", 0);
                paramData.Add("DEPARTMENT", DEPARTMENT);
                paramData.Add("COSTCENTER", COSTCENTER);
                paramData.Add("CATEGORY", CATEGORY);
                paramData.Add("COMPANY", COMPANYCODE);        //COMPANYCODE
                paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);  //EMPLOYER_CPF_REF
                paramData.Add("BATCH_GROUP", BATCH_GROUP);
                //'----------------------------- CURRENCY ----------------------------------------------------------
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    // AMT_EE is not yet in paramData on this path, which matters because
                    // DoMulitCurrency uses Add and would throw on a duplicate key.
                    paramData = DoMulitCurrency(_MED_COLDCODE, _MED_NAMT, _P_DTRXAW.AMT_EE, _P_DTRXAW.FAMOUNT_EE, _P_DTRXAW.CV_AMT_EE, _P_DTRXAW.EXCHANGE_RATE, _P_DTRXAW.FCURR_CODE, _P_DTRXAW.SCURR_CODE, paramData);
                    //' END OF CURRENCY PROCESSING (CV)------------------
                }
                else
                {
                    //'-------------------- LOCAL ------------------------
                    paramData.Add("AMT_EE", _MED_NAMT);
                }
                lc_statement = _P_DTRXAW.PrepareInsertStatement(tablename, paramData);
                _P_DTRXAW.ExecutePreparedStatement(lc_statement, paramData);
            }
            else
            {
                // An existing row gets AMT_EE set to _MED_NAMT outright, unlike UpdateAllow, which
                // adds to the stored amount.
                paramWhere.Clear();
                paramWhere.Add("ID", _P_DTRXAW.ID);
                paramData.Clear();
                paramData.Add("AMT_EE", _MED_NAMT);
                paramData.Add("AMT_ER", 0);
                paramData.Add("DEPARTMENT", DEPARTMENT);
                paramData.Add("COSTCENTER", COSTCENTER);
                paramData.Add("CATEGORY", CATEGORY);
                paramData.Add("NO", _MED_ID);
                paramData.Add("COMPANY", COMPANYCODE);       //COMPANYCODE
                paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);    //EMPLOYER_CPF_REF
                paramData.Add("BATCH_GROUP", BATCH_GROUP);
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    //'----------------------------- CURRENCY ----------------------------------------------------------
                    currencyData = DoMulitCurrency(_MED_COLDCODE, _MED_NAMT, _P_DTRXAW.AMT_EE, _P_DTRXAW.FAMOUNT_EE, _P_DTRXAW.CV_AMT_EE, _P_DTRXAW.EXCHANGE_RATE, _P_DTRXAW.FCURR_CODE, _P_DTRXAW.SCURR_CODE, currencyData);
                    //' END OF CURRENCY PROCESSING (CV)------------------
                }
                else
                {
                    currencyData.Add("AMT_EE", _MED_NAMT);
                }
                lc_statement = _P_DTRXAW.PrepareUpdateStatement(tablename, paramData, paramWhere);
                paramData.Add("ID", _P_DTRXAW.ID);
                _P_DTRXAW.ExecutePreparedStatement(lc_statement, paramData);
            }
        }
        /// <summary>
        /// Removes the allowance rows for _MED_COLDCODE marked NO -88 or -200, and for each -200
        /// row also removes the leave row loaded by the same key.
        /// </summary>
        protected void DoDeleteRecord()
        {
            var _P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            var _P_DTRXLV = new Lorrerex.PayrollCore.DataAccess._P_DTRXLV(this.CONNECTIONS, this.TRANSACTIONS);

            Dictionary<string, object> paramWhere = new Dictionary<string, object>();
            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            string lc_statement = string.Empty;

            // LoadByKey may return several rows for the pay code; the loop walks them in order and
            // reads NO and ID from the current row.
            if (_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, _MED_COLDCODE, TRIAL_RAN))
            {
                for (int lc = 0; lc < _P_DTRXAW.RowCount; lc++)
                {
                    // Rows with any other NO value, such as those written by DoInsertAllw under
                    // _MED_ID, are left in place.
                    if ((_P_DTRXAW.NO == -88) || (_P_DTRXAW.NO == -200))
                    {
                        paramWhere.Clear();
                        paramWhere.Add("ID", _P_DTRXAW.ID);
                        lc_statement = _P_DTRXAW.PrepareDeleteStatement(tablename, paramWhere);
                        _P_DTRXAW.ExecutePreparedStatement(lc_statement, paramWhere);
                    }
                    // The leave row is reloaded for each -200 allowance row, so it is deleted once
                    // per such row found.
                    if ((_P_DTRXAW.NO == -200) && (_P_DTRXLV.LoadByKey(PERIOD, CYCLE, EMPCODE, _MED_COLDCODE, TRIAL_RAN)))
                    {
                        paramWhere.Clear();
                        paramWhere.Add("ID", _P_DTRXLV.ID);
                        lc_statement = _P_DTRXLV.PrepareDeleteStatement(tablename, paramWhere);
                        _P_DTRXLV.ExecutePreparedStatement(lc_statement, paramWhere);
                    }
                    // Advancing the cursor is what moves NO and ID on to the next row; without it
                    // the same row would be checked RowCount times.
                    _P_DTRXAW.MoveNext();
                }
            }
        }
        /// <summary>
        /// Adds six entries to dic (AMT_EE, FAMOUNT_EE, CV_AMT_EE, SCURR_CODE, FCURR_CODE,
        /// EXCHANGE_RATE) and returns the same dictionary; when RELOADBASIC is false it also
        /// overwrites the CLAIM_CURR_CODE field with the stored TrxScurrCode, a change that
        /// outlasts the call.
        /// </summary>
        protected Dictionary<string, object> DoMulitCurrency(
            string AllowCode, decimal Amount, double TrxAmtEE, double TrxFamountEE, double TrxCVAmount, double TrxExRate,
            string TrxCurrCode, string TrxScurrCode, Dictionary<string, object> dic
            )
        {
            double DeExRate, DeAmount, DeFAmount, DeCVAmount;
            string DCurrCode;
            string DScurrCode;

            DeExRate = 0;
            DeAmount = 0;
            DeFAmount = 0;
            DeCVAmount = 0;
            DCurrCode = System.String.Empty;
            DScurrCode = System.String.Empty;

            // A rate is looked up by claim currency, employee currency and period only when the
            // employee currency is set and its trimmed upper-case form differs from
            // CLAIM_CURR_CODE; the result is stored in the NEXRATE field.
            if (this.FCURR_CODE.Trim() != System.String.Empty)
            {
                if (this.FCURR_CODE.Trim().ToUpper() != this.CLAIM_CURR_CODE)
                {
                    var TableEXRATE = new Lorrerex.PayrollCore.DataAccess._EXRATE(this.CONNECTIONS, this.TRANSACTIONS);
                    TableEXRATE.ClearDataSet();
                    TableEXRATE.LoadByKey(this.CLAIM_CURR_CODE, this.FCURR_CODE, this.PERIOD);
                    this.NEXRATE = TableEXRATE.EX_RATE;
                }
            }

            // The rate applies only when the claim, employee and local currency codes are all set;
            // otherwise the rate used is 1.
            if (CLAIM_CURR_CODE != System.String.Empty && FCURR_CODE.Trim() != System.String.Empty && LOCAL_CURR_CODE.Trim() != System.String.Empty)
            {
                //'LOCAL CURRENCY
                if (!RELOADBASIC)
                {
                    // Without a reload, the rate stored on the transaction row replaces the one
                    // just looked up.
                    NEXRATE = TrxExRate;    //'EXCHANGE_RATE IN P_DTRXAW
                }
                // Matching currencies need no conversion, so the rate is 1; a differing currency
                // uses NEXRATE.
                if (System.String.IsNullOrEmpty(this.FCURR_CODE))
                {
                    DeExRate = 1;

                }
                else if (CLAIM_CURR_CODE == this.FCURR_CODE.Trim())
                {
                    DeExRate = 1;
                }
                else
                {
                    DeExRate = NEXRATE;
                }
            }
            else
            {
                DeExRate = 1;
            }

            // Starts from the amount passed in; without a reload, the stored amount, foreign
            // currency code and claim currency code are taken from the transaction row instead.
            DeAmount = System.Convert.ToDouble(Amount);
            //' COPY THE VALUE FROM DB
            if (!RELOADBASIC)
            {
                DeAmount = TrxAmtEE;                         //'AMT_EE
                DeFAmount = TrxFamountEE;                  //'FAMOUNT_EE IN P_DTRXAW
                DCurrCode = TrxCurrCode;     //'FCURR_CODE IN P_DTRXAW
                CLAIM_CURR_CODE = TrxScurrCode;    //'SCURR_CODE IN P_DTRXAW
            }
            else
            {
                // On a reload the foreign currency code comes from the FCURR_CODE field.
                DCurrCode = FCURR_CODE; //'FROM EMPMAST
            }

            // SCURR_CODE takes CLAIM_CURR_CODE after any overwrite above, so without a reload it
            // is the stored TrxScurrCode.
            DScurrCode = CLAIM_CURR_CODE; //'COMPANY CURRENCY CODE
            // The foreign amount equals the amount when the foreign code is SGD and is otherwise
            // scaled by the rate, e.g. 100 × 1.35 = 135.
            if ("SGD" == DCurrCode.Trim())
            {
                DeFAmount = DeAmount;
            }
            else
            {
                DeFAmount = DeAmount * DeExRate;
            }

            // The converted amount equals the amount when the claim currency is SGD or matches the
            // foreign code; otherwise it is the foreign amount times NEXRATE_LOCAL, e.g. 135 ×
            // 0.74 = 99.90.
            if (CLAIM_CURR_CODE == "SGD")
            {
                DeCVAmount = DeAmount;
            }
            else if (DCurrCode != CLAIM_CURR_CODE)
            {
                DeCVAmount = DeFAmount * NEXRATE_LOCAL;
            }
            else
            {
                DeCVAmount = DeAmount;
            }
            //*******************************************************************************************
            dic.Add("AMT_EE", DeAmount);
            // Add throws ArgumentException if a caller passes a dictionary that already holds any
            // of these six keys.
            dic.Add("FAMOUNT_EE", DeFAmount);
            dic.Add("CV_AMT_EE", DeCVAmount);
            dic.Add("SCURR_CODE", DScurrCode);
            dic.Add("FCURR_CODE", DCurrCode);
            dic.Add("EXCHANGE_RATE", DeExRate);
            return dic;
        }
        /// <summary>
        /// Rounds hours to quarter steps by banding the fractional part, e.g. a fraction of 0.6
        /// falls in the over-0.5 band and adds 0.75 to FltRound(NVALUE, 0); fractions of 0.01 or
        /// less add nothing.
        /// </summary>
        protected double OTRound(double NVALUE)
        {
            double OTRoundRet = 0;
            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            // The bands use strict greater-than, so a fraction of exactly 0.75 adds 0.75 and one
            // of exactly 0.5 adds 0.5.
            if (lib.Frac(NVALUE) > Convert.ToDecimal(0.75))
                OTRoundRet = lib.FltRound(NVALUE, 0) + 1.0D;
            else if (lib.Frac(NVALUE) > Convert.ToDecimal(0.5))
                OTRoundRet = lib.FltRound(NVALUE, 0) + 0.75D;
            else if (lib.Frac(NVALUE) > Convert.ToDecimal(0.25))
                OTRoundRet = lib.FltRound(NVALUE, 0) + 0.5D;
            else if (lib.Frac(NVALUE) > Convert.ToDecimal(0.01))
                OTRoundRet = lib.FltRound(NVALUE, 0) + 0.25D;
            else
                OTRoundRet = lib.FltRound(NVALUE, 0);
            return OTRoundRet;
        }
        /// <summary>
        /// Reports whether the employee has a pay change effective within the period that carries a
        /// nonzero increment.
        /// </summary>
        protected bool Get_Increment_Period(DateTime PeriodStartDate, DateTime PeriodEndDate)
        {
            var _EMP_PROS = new Lorrerex.PayrollCore.DataAccess._EMP_PROS(this.CONNECTIONS, this.TRANSACTIONS);
            bool Incrementperiod = false;
            //'IF PAY_EFFECTIVE_DATE EXIST BETWEEN PERIOD
            if (_EMP_PROS.LoadByKeyPayEffective(EMPCODE, PeriodStartDate))
            {
                // Only the first row after rewinding is checked; later rows returned by the load
                // are not examined.
                _EMP_PROS.Rewind();
                // Both period bounds are inclusive, so a change effective on the start or end date
                // counts.
                if (EMPCODE == _EMP_PROS.EMP_NO &&
                    _EMP_PROS.PAY_EFFECTIVE_DATE <= PeriodEndDate &&
                    _EMP_PROS.PAY_EFFECTIVE_DATE >= PeriodStartDate)
                {
                    // A pay change with a zero increment amount does not count as an increment
                    // period.
                    if (!(_EMP_PROS.INCREMENT_AMT == 0))
                        Incrementperiod = true;
                }

            }
            return Incrementperiod;
        }
        #endregion

        #region Restday
        /// <summary>
        /// Adds NFREQ to the frequency of an existing rest-day row, e.g. a stored 2 plus 1.5 gives
        /// 3.5; if no row matches, nothing is inserted.
        /// </summary>
        protected void UpdateRestday(string DESC, double NFREQ)
        {
            var _P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(this.CONNECTIONS, this.TRANSACTIONS);

            Dictionary<string, object> paramData = new Dictionary<string, object>();
            Dictionary<string, object> paramWhere = new Dictionary<string, object>();

            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            string lc_statement = string.Empty;

            // DESC is reduced to one of two fixed keys: "C" in any case or with surrounding spaces
            // selects the first, and every other value selects the second.
            if (DESC.Trim().ToUpper() == "C")
                DESC = "1.0D Day";
            else
                DESC = "1.0LDay#";

            if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, DESC, TRIAL_RAN))
            {
                _P_DTRXRD.Rewind();
                paramWhere.Clear();
                paramWhere.Add("ID", _P_DTRXRD.ID);
                paramData.Clear();
                // Only frequency, AMT_ER and organisation columns change; AMT_EE on the row is
                // left as stored.
                paramData.Add("FREQUENCY", _P_DTRXRD.FREQUENCY + NFREQ);

                paramData.Add("AMT_ER", 0);
                paramData.Add("DEPARTMENT", DEPARTMENT);
                paramData.Add("COSTCENTER", COSTCENTER);
                paramData.Add("CATEGORY", CATEGORY);
                paramData.Add("COMPANY", COMPANYCODE);          //COMPANYCODE
                paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);       //EMPLOYER_CPF_REF
                paramData.Add("BATCH_GROUP", BATCH_GROUP);

                lc_statement = _P_DTRXRD.PrepareUpdateStatement(tablename, paramData, paramWhere);
                paramData.Add("ID", _P_DTRXRD.ID);
                _P_DTRXRD.ExecutePreparedStatement(lc_statement, paramData);
            }

        }
        /// <summary>
        /// Zeros the frequency and both amounts on every rest-day row for the employee, period,
        /// cycle and trial flag, while refreshing the organisation columns.
        /// </summary>
        protected void ClearRestdayRecord()
        {
            var _P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(this.CONNECTIONS, this.TRANSACTIONS);

            Dictionary<string, object> paramData = new Dictionary<string, object>();
            Dictionary<string, object> paramWhere = new Dictionary<string, object>();

            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            string lc_statement = string.Empty;

            if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                _P_DTRXRD.Rewind();
                // Each pass updates the current row by its ID and then advances, so every loaded
                // row is zeroed exactly once.
                for (int i = 0; i < _P_DTRXRD.RowCount; i++)
                {
                    paramWhere.Clear();
                    paramWhere.Add("ID", _P_DTRXRD.ID);
                    paramData.Clear();
                    paramData.Add("FREQUENCY", 0);
                    paramData.Add("AMT_ER", 0);
                    paramData.Add("AMT_EE", 0);
                    paramData.Add("DEPARTMENT", DEPARTMENT);
                    paramData.Add("COSTCENTER", COSTCENTER);
                    paramData.Add("CATEGORY", CATEGORY);
                    paramData.Add("COMPANY", COMPANYCODE);       //COMPANYCODE
                    paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);    //EMPLOYER_CPF_REF
                    paramData.Add("BATCH_GROUP", BATCH_GROUP);
                    lc_statement = _P_DTRXRD.PrepareUpdateStatement(tablename, paramData, paramWhere);
                    paramData.Add("ID", _P_DTRXRD.ID);
                    _P_DTRXRD.ExecutePreparedStatement(lc_statement, paramData);
                    _P_DTRXRD.MoveNext();
                }
            }

        }
        #endregion

        #region OT SETL
        /// <summary>
        /// Sets the frequency of every overtime row for the employee, period and cycle to OTHRS,
        /// overwriting rather than adding; the amount columns are not touched.
        /// </summary>
        protected void UpdateAllOTHours(double OTHRS)
        {
            var _P_DTRXOT = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(this.CONNECTIONS, this.TRANSACTIONS);

            // The trial flag is passed to the load as the character 'T' or 'F'.
            char tempch = this._TRIAL_RUN ? 'T' : 'F';

            Dictionary<string, object> paramData = new Dictionary<string, object>();
            Dictionary<string, object> paramWhere = new Dictionary<string, object>();
            Dictionary<string, object> dData = new Dictionary<string, object>();
            Dictionary<string, object> dWhere = new Dictionary<string, object>();

            this.lib = (lib == null) ? new Lorrerex.PayrollCore.Lib.Library() : this.lib;
            string lc_statement = string.Empty;

            // When no overtime rows exist for the key, nothing is written.
            if (_P_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, tempch))
            {
                _P_DTRXOT.Rewind();
                for (int i = 0; i < _P_DTRXOT.RowCount; i++)
                {
                    paramWhere.Clear();
                    paramWhere.Add("ID", _P_DTRXOT.ID);
                    paramData.Clear();
                    paramData.Add("FREQUENCY", OTHRS);
                    paramData.Add("DEPARTMENT", DEPARTMENT);
                    paramData.Add("COSTCENTER", COSTCENTER);
                    paramData.Add("CATEGORY", CATEGORY);
                    paramData.Add("COMPANY", COMPANYCODE);              //COMPANYCODE
                    paramData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);           //EMPLOYER_CPF_REF
                    paramData.Add("BATCH_GROUP", BATCH_GROUP);
                    lc_statement = _P_DTRXOT.PrepareUpdateStatement(tablename, paramData, paramWhere);
                    paramData.Add("ID", _P_DTRXOT.ID);
                    _P_DTRXOT.ExecutePreparedStatement(lc_statement, paramData);
                    _P_DTRXOT.MoveNext();
                }

            }
        }
        #endregion

    }
}
