/*
 * Rebuilds one employee's bank transaction rows (BANKTRX) for a period and cycle from that
 * employee's bank setup. It splits the nett wage across fixed amounts, percentages, cash, cheque
 * and a default bank. The caller sets the public fields (key, NETTWAGE, currency and encryption
 * settings, reload flags) and then calls LoadBankTRX, which creates every data object on the same
 * connection and transaction. LoadBankTRX records any adjusting bank, calls DeleteDirect1 for the
 * key and saves new rows. It then checks their total against the nett wage and, when an adjusting
 * row exists, rewrites amounts by SQL so that row carries the whole wage. DoEncryptDecrypt
 * prepares the literal amounts in that SQL when encryption is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// Holds the state for a single employee run; LoadBankTRX reads the public fields as they are
    /// at the time of the call, so they must be set first.
    /// </summary>
    public class BankTrx
    {
        /// <summary>
        /// Connection and transaction given to every _BANKTRX, _EMP_BNK and _EXRATE object and used
        /// for the raw UPDATE statements, so all writes of one run join the same transaction.
        /// </summary>
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        public IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }

        public IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
            set { _TRANSACTIONS = value; }
        }

        public string EmpNo = string.Empty;
        public string Period = string.Empty;
        public string Cycle = string.Empty;

        /// <summary>
        /// Key of the run: every row created, loaded, deleted or updated by LoadBankTRX is filtered
        /// by these three values.
        /// </summary>
        public string EMPCODE = string.Empty;
        public string CYCLE = string.Empty;
        public string PERIOD = string.Empty;
        /// <summary>
        /// Amount to distribute over the bank rows; when it is 0, the normal split writes zero on
        /// every row it creates.
        /// </summary>
        public double NETTWAGE = 0;
        /// <summary>
        /// Switch read by DoEncryptDecrypt: "T", or any non-blank value other than "F", turns
        /// encryption on.
        /// </summary>
        public string IsEncrypt = string.Empty;

        /// <summary>
        /// When set, this replaces the adjusting bank found on the existing rows, and the account
        /// is taken with it even if blank.
        /// </summary>
        public string GlobalAdjustBankID = string.Empty;
        public string GlobalAdjustBankAccount = string.Empty;

        /// <summary>
        /// Currencies (CODE column) whose bank amounts are rounded to whole units in MULTI mode,
        /// the same as IDR.
        /// </summary>
        public DataTable dtDropCent = new DataTable();

        /// <summary>
        /// With _RELOADBASIC true, _RECALC false and _SALARYMODE CASH or CHEQ, LoadBankTRX puts the
        /// whole wage on the matching CASH or CHEQ row instead of splitting it.
        /// </summary>
        public bool _RELOADBASIC = false;
        public bool _RECALC = false;
        public string _SALARYMODE = string.Empty;

        public string UserID = string.Empty;
        /// <summary>
        /// MultiCurrency "MULTI" enables rate lookup and whole-unit rounding; FCurrCode is the base
        /// currency, used for blank row currencies and as the key for loading rates.
        /// </summary>
        public string MultiCurrency = string.Empty;
        public string FCurrCode = string.Empty;

        /// <summary>
        /// LoadBankTRX only sets this, never clears it, when the saved total differs from the nett
        /// wage; the run still completes.
        /// </summary>
        public string BankAmountNotTally = string.Empty;

        public BankTrx()
        {
        }

        /// <summary>
        /// The caller supplies the key plus the open connection and transaction; the other fields
        /// keep their defaults until set.
        /// </summary>
        public BankTrx(string EMPCODE, string PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
            this.EMPCODE = EMPCODE;
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
        }

        /// <summary>
        /// Runs in a fixed order: find the adjusting bank, load rates, remove the old rows, load
        /// the bank setup, create rows, add the missing CASH/CHEQ/default rows, check the total,
        /// then apply the adjusting bank.
        /// </summary>
        public void LoadBankTRX()
        {
            // iAmount is the running sum of TRAN_AMT handed out in the normal split; every
            // remainder below is NETTWAGE minus it.
            double iAmount = 0;
            double iTotalEmp = 0;
            double iT = 0;
            double iEmp_IS_DEF = 0;

            double iLLoop = 0;
            double iNoCash = 0, iNoCheq = 0;
            double cash = 0;
            double cheq = 0;
            double FiCash = 0, FiCheq = 0;
            string AdjBank = string.Empty;
            string AdjBankAc = string.Empty;

            double dEX_RATE = 0;

            string vsAdjustBankName = string.Empty;
            double viTotalBANK_AMT = 0;

            int vMaxTransactionId = 0;
            double iPercentTotal = 0;
            double iRoundingBankTrx = 0;
            string iDefBank = "";
            string iDefBankAc = "";
            DataTable dtEmpBank = new DataTable();
            DataTable dt_CRR = new DataTable();
            Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
            _BANKTRX bBankTrx = new _BANKTRX(this.CONNECTIONS, this.TRANSACTIONS);
            _EMP_BNK bEmp_bnk = new _EMP_BNK(this.CONNECTIONS, this.TRANSACTIONS);
            _EXRATE bExrate = new _EXRATE(this.CONNECTIONS, this.TRANSACTIONS);

            // The adjusting bank must be read before DeleteDirect1 below, because it is only known
            // from the rows being replaced. The first row with ADJ_INDICATOR "1" wins.
            if (bBankTrx != null && bBankTrx.RowCount > 0) bBankTrx.ClearDataSet();            
            if(bBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE))
            {
                bBankTrx.Rewind();
                for (int j = 0; j < bBankTrx.RowCount; j++)
                {
                    if (bBankTrx.ADJ_INDICATOR.Trim() == "1")
                    {
                        AdjBank = bBankTrx.BANK_ID.Trim();
                        AdjBankAc = bBankTrx.BANK_AC_NO.Trim();
                        break;
                    }
                    bBankTrx.MoveNext();
                }
                bBankTrx.ClearDataSet();
            }

            if (GlobalAdjustBankID.Trim() != string.Empty)
            {
                AdjBank = GlobalAdjustBankID;
                AdjBankAc = GlobalAdjustBankAccount;
            }            

            // Rates for FCurrCode in this period; rows are later matched on EXCODE to get EX_RATE.
            // If none load, dt_CRR stays empty and foreign rows keep rate 1.
            if (bExrate != null && bExrate.RowCount > 0) bExrate.ClearDataSet();
            if (bExrate.LoadByKey(FCurrCode, PERIOD))
            {
                dt_CRR = bExrate.GetDataSet.Tables[0];
            }

            // A failure here stops the run with the data object's message before anything new is
            // written.
            if (!bBankTrx.DeleteDirect1(PERIOD, CYCLE, EMPCODE))
            {
                throw new Exception(bBankTrx.ErrMsg);
            }
            
            try
            {
                if (bEmp_bnk != null && bEmp_bnk.RowCount > 0) bEmp_bnk.ClearDataSet();
                if(bEmp_bnk.LoadByKey(EMPCODE))
                {
                    dtEmpBank = bEmp_bnk.GetDataSet.Tables[0];
                    // SUM(AMOUNT) over the setup rows. Compute yields DBNull when no AMOUNT is
                    // present, and its text is empty, so the total becomes 0. Percentages are
                    // later applied to NETTWAGE minus this fixed total.
                    iTotalEmp = (dtEmpBank.Compute("SUM(AMOUNT)", "").ToString() == string.Empty) ? 0 : Convert.ToDouble(dtEmpBank.Compute("SUM(AMOUNT)", ""));
                }
            }
            catch (Exception exc)
            {
                string vserr2 = exc.Message.ToString();
                throw;
            }            
            iRoundingBankTrx = 0;
            if (dtEmpBank != null && dtEmpBank.Rows.Count > 0)
            {
                // iRoundingBankTrx is the total of all percentages, e.g. 60 + 40 = 100. When that
                // total is 0, the first row with a null AMOUNT becomes the default bank, which the
                // split skips and which is added last with the remainder.
                iRoundingBankTrx = Convert.ToDouble(dtEmpBank.Compute("Sum(PERCENT_)", ""));
                if (iRoundingBankTrx == 0)
                {
                    for (int jj = 0; jj < dtEmpBank.Rows.Count; jj++)
                    {
                        if (iRoundingBankTrx == 0)
                        {
                            object obj = dtEmpBank.Rows[jj]["AMOUNT"];
                            if (obj == DBNull.Value)
                            {
                                iDefBank = dtEmpBank.Rows[jj]["BANK_ID"].ToString().Trim();
                                vMaxTransactionId = Convert.ToInt32(dtEmpBank.Rows[jj]["TRANSACTIONID"]);
                                iDefBankAc = dtEmpBank.Rows[jj]["BANK_AC_NO"].ToString().Trim();
                                break;
                            }
                        }

                    }
                }
                // iT is the number of setup rows; it is compared with the 1-based loop counter to
                // spot the last row.
                iT = dtEmpBank.Rows.Count;
                iEmp_IS_DEF = (dtEmpBank.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'") == null || dtEmpBank.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'").Length == 0) ? 0 : dtEmpBank.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'").Count();
                cash = (dtEmpBank.Select("BANK_ID='CASH'") == null || dtEmpBank.Select("BANK_ID='CASH'").Length == 0) ? 0 : Convert.ToDouble(dtEmpBank.Select("BANK_ID='CASH'").CopyToDataTable().Rows[0]["TRANSACTIONID"]);
                cheq = (dtEmpBank.Select("BANK_ID='CHEQ'") == null || dtEmpBank.Select("BANK_ID='CHEQ'").Length == 0) ? 0 : Convert.ToDouble(dtEmpBank.Select("BANK_ID='CHEQ'").CopyToDataTable().Rows[0]["TRANSACTIONID"]);
            }
            double iPercTotal = 0;
            bool checkDenomination = false;
            checkDenomination = false;
            // Reload path: every setup row gets a BANKTRX row with TRAN_AMT 0, except the CASH row
            // in CASH mode or the CHEQ row in CHEQ mode, which gets the whole NETTWAGE and
            // IS_DEFAULT "T". iAmount is not advanced on this path.
            if (_RELOADBASIC && !_RECALC && ((_SALARYMODE == "CHEQ" || _SALARYMODE == "CASH") || (vsAdjustBankName != null && vsAdjustBankName.Trim() != "")))
            {
                if (dtEmpBank != null && dtEmpBank.Rows.Count > 0)
                {
                    bEmp_bnk.Rewind();
                    for (int emp = 0; emp < bEmp_bnk.RowCount; emp++)
                    {
                        // Once one row's currency is found in dtDropCent, checkDenomination stays
                        // true for the rest of the call, including later rows in other currencies.
                        if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                        {
                            DataRow[] dr = dtDropCent.Select("CODE ='" + bEmp_bnk.CURR_CODE.ToUpper() + "'");
                            if (dr != null && dr.Length != 0)
                                checkDenomination = true;
                        }
                        if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CHEQ") iNoCheq++;
                        if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CASH") iNoCash++;

                        if ((vsAdjustBankName != null && vsAdjustBankName.Trim() != ""))
                        {
                            if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CHEQ") FiCheq++;
                            if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CASH") FiCash++;
                        }

                        bBankTrx.AddNew();
                        bBankTrx.TRXID = bEmp_bnk.TRANSACTIONID;
                        // MULTI_CURR_FLAG "T" in the setup is stored as "-1"; any other value is
                        // stored as blank.
                        bBankTrx.MULTI_CURR_FLAG = bEmp_bnk.MULTI_CURR_FLAG == "T" ? "-1" : "";
                        bBankTrx.EMP_NO = this.EMPCODE;
                        bBankTrx.PERIOD = this.PERIOD;
                        bBankTrx.CYCLE = this.CYCLE;
                        bBankTrx.CURR_CODE = bEmp_bnk.CURR_CODE.Trim();
                        bBankTrx.BANK_ID = bEmp_bnk.BANK_ID;
                        // FIXED_AMT_INDICATOR "1" marks a setup row that has its own AMOUNT.
                        if (bEmp_bnk.AMOUNT != 0)
                            bBankTrx.FIXED_AMT_INDICATOR = "1";
                        else
                            bBankTrx.FIXED_AMT_INDICATOR = "";
                        bBankTrx.TRAN_AMT = 0;
                        bBankTrx.IS_DEFAULT = bEmp_bnk.IS_DEFAULT;
                        if (_SALARYMODE == "CASH")
                        {
                            if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CASH")
                            {
                                bBankTrx.TRAN_AMT = NETTWAGE;
                                bBankTrx.IS_DEFAULT = "T";
                            }
                        }
                        else if (_RELOADBASIC && !_RECALC && _SALARYMODE == "CHEQ")
                        {
                            if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CHEQ")
                            {
                                bBankTrx.TRAN_AMT = NETTWAGE;
                                bBankTrx.IS_DEFAULT = "T";
                            }
                        }
                        else
                        {
                            if (bBankTrx.BANK_ID.Trim().ToUpper() == vsAdjustBankName.Trim().ToUpper())
                            {
                                bBankTrx.TRAN_AMT = NETTWAGE;
                                bBankTrx.IS_DEFAULT = bEmp_bnk.IS_DEFAULT;
                            }
                        }
                        bBankTrx.MODIFIED_BY = UserID;
                        bBankTrx.MODIFIED_DATE = System.DateTime.Now;
                        bBankTrx.BANK_ID = bEmp_bnk.BANK_ID;
                        bBankTrx.BANK_NAME = bEmp_bnk.RECEIVER_BANK_NAME;
                        bBankTrx.BANK_AC_NO = bEmp_bnk.BANK_AC_NO;
                        iPercTotal += bBankTrx.TRAN_AMT;
                        bBankTrx.EX_RATE = 1;

                        // Rate choice: a blank or base currency gives FCurrCode at rate 1. In
                        // MULTI mode a foreign code takes EX_RATE from the first dt_CRR row whose
                        // trimmed EXCODE matches, or 1 if that rate is blank. With no match, or
                        // outside MULTI mode, the rate stays 1.
                        if (bBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(bBankTrx.CURR_CODE) && FCurrCode == bBankTrx.CURR_CODE.Trim().ToUpper()))
                        {
                            bBankTrx.CURR_CODE = FCurrCode;
                            bBankTrx.EX_RATE = 1;
                        }
                        else if (MultiCurrency.Trim() == "MULTI")
                        {
                            if (dt_CRR != null && dt_CRR.Rows.Count > 0)
                            {
                                DataRow row = dt_CRR.AsEnumerable().Where(x => x.Field<string>("EXCODE").Trim() == bBankTrx.CURR_CODE.Trim()).FirstOrDefault();
                                if (row != null)
                                {
                                    bBankTrx.EX_RATE = row["EX_RATE"].ToString() == string.Empty ? 1 : Convert.ToDouble(row["EX_RATE"]);
                                }
                            }
                        }
                        // BANK_AMT is TRAN_AMT in the row's currency rounded to 2 places, e.g. 480
                        // at rate 1.5 gives 720.00. For IDR or a drop-cent currency in MULTI mode
                        // it is then rounded to whole units, with 0.5 going away from zero.
                        bBankTrx.BANK_AMT = lib.FltRound(bBankTrx.EX_RATE * bBankTrx.TRAN_AMT, 2);                        
                        if (MultiCurrency == "MULTI" && (bBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" || checkDenomination))
                            bBankTrx.BANK_AMT = Math.Round(bBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                        bBankTrx.Save();
                        bEmp_bnk.MoveNext();
                    }
                }
            }
            else
            {
                // Normal path: setup rows are taken in load order and split NETTWAGE one by one,
                // skipping the default bank, which gets the remainder later.
                if (dtEmpBank != null && dtEmpBank.Rows.Count > 0)
                {
                    bEmp_bnk.Rewind();

                    for (int emp = 0; emp < bEmp_bnk.RowCount; emp++)
                    {
                        // iLLoop counts every setup row, skipped or not, so iLLoop == iT marks the
                        // last row.
                        iLLoop++;
                        if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                        {
                            DataRow[] dr = dtDropCent.Select("CODE ='" + bEmp_bnk.CURR_CODE.ToUpper() + "'");
                            if (dr != null && dr.Length != 0)
                                checkDenomination = true;
                        }                        

                        if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CHEQ")
                        {
                            iNoCheq++;
                            FiCheq++;
                        }
                        if (bEmp_bnk.BANK_ID.Trim().ToUpper() == "CASH")
                        {
                            iNoCash++;
                            FiCash++;
                        }
                        
                        // Skips the default bank row; it is written after the loop with NETTWAGE
                        // minus iAmount.
                        if (bEmp_bnk.BANK_ID.Trim() == iDefBank && bEmp_bnk.BANK_AC_NO.Trim() == iDefBankAc)
                        {
                            //Continue
                        }
                        else
                        {
                            bBankTrx.AddNew();
                            bBankTrx.TRXID = bEmp_bnk.TRANSACTIONID;
                            bBankTrx.MULTI_CURR_FLAG = bEmp_bnk.MULTI_CURR_FLAG == "T" ? "-1" : "";
                            bBankTrx.EMP_NO = this.EMPCODE;
                            bBankTrx.PERIOD = this.PERIOD;
                            bBankTrx.CYCLE = this.CYCLE;
                            bBankTrx.CURR_CODE = bEmp_bnk.CURR_CODE.Trim();
                            bBankTrx.BANK_ID = bEmp_bnk.BANK_ID;
                            if (bEmp_bnk.AMOUNT != 0)
                            {
                                bBankTrx.FIXED_AMT_INDICATOR = "1";
                            }
                            else
                            {
                                bBankTrx.FIXED_AMT_INDICATOR = "";
                            }
                            bBankTrx.TRAN_AMT = 0;
                            bBankTrx.IS_DEFAULT = bEmp_bnk.IS_DEFAULT;
                            if (bEmp_bnk.BANK_ID.Trim().ToUpper() == vsAdjustBankName.Trim().ToUpper())
                            {
                                bBankTrx.TRAN_AMT = NETTWAGE;
                            }
                            else
                            {
                                // A fixed-amount row takes its AMOUNT, except a CASH row in last
                                // place, which takes what is left. The amount is then capped at a
                                // positive NETTWAGE, e.g. AMOUNT 500 with NETTWAGE 300 gives 300.
                                if (bEmp_bnk.AMOUNT != 0)
                                {
                                    if (iT == iLLoop && bBankTrx.BANK_ID.Trim().ToUpper() == "CASH")
                                    {
                                        bBankTrx.TRAN_AMT = NETTWAGE - iAmount;
                                    }
                                    else
                                    {
                                        bBankTrx.TRAN_AMT = bEmp_bnk.AMOUNT;
                                    }
                                }
                                if (NETTWAGE > 0 && NETTWAGE < bEmp_bnk.AMOUNT)
                                    bBankTrx.TRAN_AMT = NETTWAGE;
                            }
                            bBankTrx.MODIFIED_BY = UserID;
                            bBankTrx.MODIFIED_DATE = System.DateTime.Now;
                            bBankTrx.BANK_ID = bEmp_bnk.BANK_ID;
                            bBankTrx.BANK_NAME = bEmp_bnk.RECEIVER_BANK_NAME;
                            bBankTrx.BANK_AC_NO = bEmp_bnk.BANK_AC_NO;
                            bBankTrx.EX_RATE = 1;

                            if (bBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(bBankTrx.CURR_CODE) && FCurrCode == bBankTrx.CURR_CODE.Trim().ToUpper()))
                            {
                                bBankTrx.CURR_CODE = FCurrCode;
                                bBankTrx.EX_RATE = 1;
                            }
                            else if (MultiCurrency.Trim() == "MULTI")
                            {
                                if (dt_CRR != null && dt_CRR.Rows.Count > 0)
                                {
                                    DataRow row = dt_CRR.AsEnumerable().Where(x => x.Field<string>("EXCODE").Trim() == bBankTrx.CURR_CODE.Trim()).FirstOrDefault();
                                    if (row != null)
                                    {
                                        bBankTrx.EX_RATE = row["EX_RATE"].ToString() == string.Empty ? 1 : Convert.ToDouble(row["EX_RATE"]);
                                    }
                                }
                            }

                            // Percent rows (no fixed AMOUNT): the last setup row always takes the
                            // remainder, e.g. if the earlier rows took 680 of 1000, it gets 320.
                            if (bEmp_bnk.AMOUNT == 0 && bEmp_bnk.PERCENT_ > 0)
                            {
                                if (iLLoop == iT)
                                {//if this is the last record, just take NETTWAGE - iAmount
                                    bBankTrx.TRAN_AMT = NETTWAGE - iAmount;
                                }
                                else if (iAmount > 0 && bEmp_bnk.PERCENT_ == 50 && iPercentTotal + bEmp_bnk.PERCENT_ == iRoundingBankTrx)
                                {
                                    bBankTrx.TRAN_AMT = NETTWAGE - iAmount;
                                }
                                else
                                {
                                    // A row whose running percent total reaches iRoundingBankTrx,
                                    // with earlier percent rows present (e.g. 50 + 50 = 100),
                                    // takes the remainder, so rounding leftovers end on it.
                                    // Otherwise its share is PERCENT_/100 of NETTWAGE minus the
                                    // fixed total, rounded to 2 places.
                                    if (iPercentTotal != 0 && iPercentTotal + bEmp_bnk.PERCENT_ == iRoundingBankTrx)
                                        bBankTrx.TRAN_AMT = NETTWAGE - iAmount;
                                    else
                                        bBankTrx.TRAN_AMT = lib.FltRound((bEmp_bnk.PERCENT_ / 100) * (NETTWAGE - iTotalEmp), 2);
                                }
                                // For percent rows, both running totals advance only after the
                                // amount is final.
                                iPercentTotal += bEmp_bnk.PERCENT_;
                                iAmount += bBankTrx.TRAN_AMT;
                            }
                            else
                            {      
                                // Fixed or zero rows are clamped so the running total does not
                                // pass NETTWAGE: with 900 of 1000 handed out, a 300 row gets 100
                                // and iAmount becomes 1000.
                                if(iAmount + bBankTrx.TRAN_AMT >= NETTWAGE){
                                    bBankTrx.TRAN_AMT = NETTWAGE - iAmount;
                                    iAmount += bBankTrx.TRAN_AMT; 
                                }
                                else
                                    iAmount += bBankTrx.TRAN_AMT;
                            }
                            // If iAmount is past NETTWAGE, this row gives back the excess, or all
                            // of its amount when the excess is larger.
                            if (iAmount > NETTWAGE)
                            {
                                if (bBankTrx.TRAN_AMT > iAmount - NETTWAGE)
                                {
                                    bBankTrx.TRAN_AMT = bBankTrx.TRAN_AMT - (iAmount - NETTWAGE);
                                    iAmount -= (iAmount - NETTWAGE);
                                }
                                else
                                {
                                    iAmount -= bBankTrx.TRAN_AMT;
                                    bBankTrx.TRAN_AMT = 0;
                                }
                            }
                           

                            // BANK_AMT is computed here, before TRAN_AMT is rounded to 2 places
                            // below.
                            bBankTrx.BANK_AMT = lib.FltRound(bBankTrx.EX_RATE * bBankTrx.TRAN_AMT, 2);
                            if (MultiCurrency == "MULTI" && (bBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" || checkDenomination))
                                bBankTrx.BANK_AMT = Math.Round(bBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                            // A zero wage writes zero on the row and resets the running total.
                            if (NETTWAGE == 0)
                            {
                                bBankTrx.TRAN_AMT = 0;
                                bBankTrx.BANK_AMT = 0;
                                iAmount = 0;
                            }
                            bBankTrx.TRAN_AMT = lib.FltRound(bBankTrx.TRAN_AMT, 2);
                            // iPercTotal sums the amounts actually saved; the tally check compares
                            // it with NETTWAGE.
                            iPercTotal += bBankTrx.TRAN_AMT;
                            bBankTrx.Save();
                        }
                        bEmp_bnk.MoveNext();
                    }
                }
            }

            // Adds rows the setup lacks: a CASH row if none was seen, a CHEQ row if none was seen,
            // and the default bank row with NETTWAGE minus iAmount. Only the default row has
            // TRAN_AMT assigned in this loop.
            if ((iNoCash == 0 || iNoCheq == 0) || iDefBank != string.Empty)
            {
                // iAdd picks the row kind: 0 is CASH, 1 is CHEQ and 2 is the default bank. Each
                // kind is skipped when already present, and for 2 when no default bank was found.
                for (int iAdd = 0; iAdd < 3; iAdd++)
                {
                    if (iAdd == 0)
                    {
                        if (iNoCash > 0) continue;
                        iNoCash++;
                    }
                    if (iAdd == 1)
                    {
                        if (iNoCheq > 0) continue;
                        iNoCheq++;
                    }
                    if (iAdd == 2)
                    {
                        if (iDefBank == string.Empty) continue;
                    }

                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        DataRow[] dr = dtDropCent.Select("CODE ='" + bBankTrx.CURR_CODE.ToUpper() + "'");
                        if (dr != null && dr.Length != 0)
                            checkDenomination = true;
                    }
                    bBankTrx.AddNew();                    
                    bBankTrx.TRXID = bEmp_bnk.TRANSACTIONID;                    
                    bBankTrx.BANK_NAME = bEmp_bnk.RECEIVER_BANK_NAME;
                    if (iAdd == 0)
                    {
                        bBankTrx.BANK_AC_NO = "";
                        bBankTrx.BANK_ID = "CASH";
                    }

                    if (iAdd == 1)
                    {
                        bBankTrx.BANK_AC_NO = "";
                        bBankTrx.BANK_ID = "CHEQ";
                    }

                    if (iAdd == 2)
                    {
                        bBankTrx.BANK_ID = iDefBank.Trim();
                        bBankTrx.BANK_AC_NO = iDefBankAc;
                        bBankTrx.TRAN_AMT = NETTWAGE - iAmount;
                    }                    
                    bBankTrx.MULTI_CURR_FLAG = bEmp_bnk.MULTI_CURR_FLAG == "T" ? "-1" : "";
                    bBankTrx.EMP_NO = this.EMPCODE;
                    bBankTrx.PERIOD = this.PERIOD;
                    bBankTrx.CYCLE = this.CYCLE;
                    // These rows are written in the base currency FCurrCode.
                    bBankTrx.CURR_CODE = FCurrCode;
                    bBankTrx.FIXED_AMT_INDICATOR = "1";
                    bBankTrx.MODIFIED_BY = UserID;
                    // MODIFIED_DATE is today's date with no time of day, unlike the rows saved
                    // above, which use the current time.
                    bBankTrx.MODIFIED_DATE = System.Convert.ToDateTime((System.DateTime.Now.ToShortDateString()));
                    bBankTrx.EX_RATE = 1;
                    bBankTrx.CURR_CODE = FCurrCode;
                    if (bBankTrx.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(bBankTrx.CURR_CODE) && FCurrCode == bBankTrx.CURR_CODE.Trim().ToUpper()))
                    {
                        bBankTrx.CURR_CODE = FCurrCode;
                        bBankTrx.EX_RATE = 1;
                    }
                    else if (MultiCurrency.Trim() == "MULTI")
                    {
                        if (dt_CRR != null && dt_CRR.Rows.Count > 0)
                        {
                            DataRow row = dt_CRR.AsEnumerable().Where(x => x.Field<string>("EXCODE").Trim() == bBankTrx.CURR_CODE.Trim()).FirstOrDefault();
                            if (row != null)
                            {
                                bBankTrx.EX_RATE = row["EX_RATE"].ToString() == string.Empty ? 1 : Convert.ToDouble(row["EX_RATE"]);
                            }
                        }
                    }
                    
                    bBankTrx.BANK_AMT = lib.FltRound(bBankTrx.EX_RATE * bBankTrx.TRAN_AMT, 2);
                    if (MultiCurrency == "MULTI" && (bBankTrx.CURR_CODE.Trim().ToUpper() == "IDR" || checkDenomination))
                        bBankTrx.BANK_AMT = Math.Round(bBankTrx.BANK_AMT, 0, MidpointRounding.AwayFromZero);
                    bBankTrx.Save();
                    iPercTotal += bBankTrx.BANK_AMT;
                }
            }
            // Tally check: both sides are cut, not rounded, to 2 places, so a saved total of
            // 999.999 becomes 999.99 and fails against 1000.00. A mismatch only records a message.
            if(Math.Floor(Convert.ToDecimal(iPercTotal) * 100)/100 != Math.Floor(Convert.ToDecimal(lib.FltRound(NETTWAGE, 2)) * 100)/100)
            {
                this.BankAmountNotTally = "Employee Code[" + EMPCODE + "]. Bank amount not tally with Nett Wage";
            }          
            
            // When the adjusting bank has a row, every row is set to 0 and then the whole nett pay
            // is placed on the adjusting row. This overrides the split computed above.
            if (!string.IsNullOrEmpty(AdjBank))
            {
                // Reads EX_RATE and currency from the adjusting row, the last one if several
                // match; CASH and CHEQ are looked up with a blank account. With no such row the
                // method ends and the split above stands.
                string vsCurrCode = "";
                if (bBankTrx != null && bBankTrx.RowCount > 0) bBankTrx.ClearDataSet();
                if (bBankTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, AdjBank, ((AdjBank == "CASH" || AdjBank == "CHEQ") ? "" : AdjBankAc)))
                {
                    bBankTrx.Rewind();
                    for (int bnk = 0; bnk < bBankTrx.RowCount; bnk++)
                    {
                        dEX_RATE = (!string.IsNullOrEmpty(bBankTrx.EX_RATE.ToString().Trim())) ? Convert.ToDouble(bBankTrx.EX_RATE) : 0;
                        viTotalBANK_AMT = NETTWAGE;
                        vsCurrCode = bBankTrx.CURR_CODE.ToString().ToUpper().Trim();
                        bBankTrx.MoveNext();
                    }
                }
                else
                    return;
                // Named values shared by both UPDATEs; GetParamSyntax gives the text placed before
                // each parameter name. bankAcountAdjust keeps the real account, so the adjusting
                // row gets it even when it was matched by a blank one.
                Dictionary<string, object> pcolNameVal = new Dictionary<string, object>();
                pcolNameVal.Add("PERIOD", PERIOD);
                pcolNameVal.Add("CYCLE", CYCLE);
                pcolNameVal.Add("EMPCODE", EMPCODE);
                pcolNameVal.Add("BANK_ID", AdjBank);
                if (AdjBank == "CASH" || AdjBank == "CHEQ")
                    pcolNameVal.Add("BANK_AC_NO", "");
                else
                    pcolNameVal.Add("BANK_AC_NO", AdjBankAc);
                pcolNameVal.Add("bankAcountAdjust", AdjBankAc);
                pcolNameVal.Add("EX_RATE", dEX_RATE);
                if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                {
                    DataRow[] dr = dtDropCent.Select("CODE ='" + vsCurrCode + "'");
                    if (dr != null && dr.Length != 0)
                        checkDenomination = true;
                }

                // BANK_AMT for the adjusting row is NETTWAGE times its rate, rounded to whole
                // units in the same IDR or drop-cent case as above and otherwise not rounded.
                if (MultiCurrency == "MULTI" && (vsCurrCode == "IDR" || checkDenomination))
                {
                    pcolNameVal.Add("BANK_AMT", Math.Round(viTotalBANK_AMT * dEX_RATE, 0, MidpointRounding.AwayFromZero));
                }
                else
                {
                    pcolNameVal.Add("BANK_AMT", viTotalBANK_AMT * dEX_RATE);
                }
                
                // The first UPDATE zeroes TRAN_AMT and BANK_AMT on every row of the key and sets
                // their EX_RATE to the adjusting row's rate. The amounts go in as literals, passed
                // through DoEncryptDecrypt when encryption is on.
                string sqlDEF = "UPDATE BANKTRX SET TRAN_AMT = " + DoEncryptDecrypt("0", false) + ",EX_RATE=" + bBankTrx.GetParamSyntax() + "EX_RATE, BANK_AMT = " + DoEncryptDecrypt("0", false) + " WHERE EMP_NO=" + bBankTrx.GetParamSyntax() + "EMPCODE AND PERIOD=" + bBankTrx.GetParamSyntax() + "PERIOD AND CYCLE=" + bBankTrx.GetParamSyntax() + "CYCLE ";
                bBankTrx.ExecuteNonQuery(sqlDEF, TRANSACTIONS, pcolNameVal);
                //update whole period as amount = 0

                string sqlUpdateBanktrx = "UPDATE BANKTRX SET TRAN_AMT= " + DoEncryptDecrypt(viTotalBANK_AMT.ToString(), false) + ",EX_RATE=" + bBankTrx.GetParamSyntax() + "EX_RATE, ADJ_INDICATOR='1', BANK_AMT=" + DoEncryptDecrypt(pcolNameVal["BANK_AMT"].ToString(), false) + ",BANK_AC_NO=" + bBankTrx.GetParamSyntax() + "bankAcountAdjust WHERE EMP_NO=" + bBankTrx.GetParamSyntax() + "EMPCODE AND PERIOD=" + bBankTrx.GetParamSyntax() + "PERIOD AND CYCLE=" + bBankTrx.GetParamSyntax() + "CYCLE AND BANK_ID=" + bBankTrx.GetParamSyntax() + "BANK_ID AND BANK_AC_NO=" + bBankTrx.GetParamSyntax() + "BANK_AC_NO ";
                // The second UPDATE gives only the adjusting row the full wage and bank amount,
                // sets its account and marks it with ADJ_INDICATOR '1', which is how the start of
                // LoadBankTRX finds it on a later call. It must run after the first, or the
                // zeroing would wipe it.
                bBankTrx.ExecuteNonQuery(sqlUpdateBanktrx, TRANSACTIONS, pcolNameVal);
                //update adjust bank as amount = nett wage
            }
        }

        /// <summary>
        /// Returns the text to put into SQL for a value. The text is unchanged when IsEncrypt is
        /// blank or "F". Otherwise it is Query.Encrypt of the value, or, with IsSelect true,
        /// Query.Decrypt's result followed by the original text. LoadBankTRX only calls it with
        /// IsSelect false.
        /// </summary>
        private string DoEncryptDecrypt(string column, bool IsSelect)
        {
            if (IsEncrypt == "T" || ((IsEncrypt.Trim() != "F" && IsEncrypt.Trim() != "")))
            {
                string decryptColumn = ((IsSelect) ? Query.Decrypt(column, IsEncrypt) + column : Query.Encrypt(column, IsEncrypt));
                column = decryptColumn;
                return decryptColumn;
            }
            else
            {
                return column;
            }
        }
        
    }
}
