/*
 * Rebuilds one employee's BANKTRX payment rows for a period and cycle from the EMP_BNK account
 * setup and the net wage stored in P_HTRX. The caller sets EMPCODE, PERIOD, CYCLE, ISENCRYPT and
 * IS_MULTI_CURRENCY, then calls LoadBankTRX. When rows already exist, it deletes them and walks
 * the accounts in load order, giving out fixed amounts, percentage shares and remainders. It adds
 * CASH and CHEQ placeholder rows and a default remainder row when needed, and saves each row. In
 * multi-currency mode it then calls ProcessSplitAmounts, which moves amounts between base-currency
 * and foreign-currency rows using the split lines loaded by _P_DTRXAW. Every database object
 * shares the connection and transaction opened in the constructor, and an AUDIT entry records the
 * outcome on success and on failure.
 */
using System;
using System.Data;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Holds the keys and options as public fields, so an instance is configured first and
    /// LoadBankTRX is called afterwards. FCURR_CODE and dtDropCent are set by LoadBankTRX and read
    /// later by ProcessSplitAmounts and by the rounding steps.
    /// </summary>
    public class BankTrxAdapter
    {
        /// <summary>
        /// Code-table rows whose CODE column lists the currencies whose BANK_AMT is rounded to
        /// whole units. It is filled only in LoadBankTRX, when IS_MULTI_CURRENCY is exactly "MULTI"
        /// and the "CUR"/"1" lookup succeeds. Until then it stays null.
        /// </summary>
        DataTable dtDropCent;
        #region Properties

        private string _FCURR_CODE;
        /// <summary>
        /// The employee's base currency code. LoadBankTRX replaces it with the employee record's
        /// FCURR_CODE when that record loads with a non-null PAY_GROUP; otherwise the caller's
        /// value stays. Exchange rates are looked up from this currency, and ProcessSplitAmounts
        /// reads the backing field directly.
        /// </summary>
        public string FCURR_CODE
        {
            get { return _FCURR_CODE; }
            set { _FCURR_CODE = value; }
        }
        #endregion
        /// <summary>
        /// Holds the connection opened in the constructor. The methods build their own DbConnect
        /// objects that borrow its dbConn and dbTrans.
        /// </summary>
        private Lorrerex.DbUtil.DbConnect dbconn;

        #region Constructor
        private Library lib = new Library();
        /// <summary>
        /// Payroll transaction table that LoadBankTRX queries for the NETT_WAGE amount.
        /// </summary>
        private string tablename = "P_HTRX";

        /// <summary>
        /// Captured once in the constructor and handed to every DbConnect and entity object
        /// (_EMPLOYEE, _EMP_BNK, _BANKTRX, _EXRATE, _P_DTRXAW, AUDIT). All reads, deletes and saves
        /// therefore go through this one connection and transaction object.
        /// </summary>
        System.Data.IDbConnection CONNECTIONS;
        System.Data.IDbTransaction TRANSACTIONS;

        /// <summary>
        /// Keys for every query in this class. They must be set before LoadBankTRX, which copies
        /// them into its parameter dictionary at the start.
        /// </summary>
        public string EMPCODE = string.Empty;
        public string CYCLE = string.Empty;
        public string PERIOD = string.Empty;
        /// <summary>
        /// Any non-blank value other than "F" turns on Query.Encrypt/Decrypt wrapping in
        /// DoEncryptDecrypt. The value itself is passed on to those calls.
        /// </summary>
        public string ISENCRYPT = string.Empty;
        /// <summary>
        /// Compared to the exact string "MULTI" for the code-table load, whole-unit rounding and
        /// the ProcessSplitAmounts call, but to its trimmed value in the exchange-rate branches.
        /// </summary>
        public string IS_MULTI_CURRENCY = string.Empty;
        /// <summary>
        /// Opens the connection at construction, so each instance holds an open connection from the
        /// start. A null token skips SetDbVar but OpenConnection is still called.
        /// </summary>
        public BankTrxAdapter(Lorrerex.DbUtil.DbToken dbToken)
        {
            dbconn = new Lorrerex.DbUtil.DbConnect();
            if (dbToken != null)
            {
                // SetDbVar is called on the DbConnect type, not on the dbconn instance, and it
                // runs before OpenConnection.
                Lorrerex.DbUtil.DbConnect.SetDbVar(dbToken.Server,
                    dbToken.Database,
                    dbToken.User,
                    dbToken.Id,
                    dbToken.DbSource,
                    dbToken.PromptDebugInfo,
                    dbToken.DebugFilePath);
            }
            dbconn.OpenConnection();


            // Read after OpenConnection. The methods reuse these two references rather than dbconn
            // itself.
            CONNECTIONS = dbconn.dbConn;
            TRANSACTIONS = dbconn.dbTrans;
        }

        /// <summary>
        /// Returns the SQL text to use for a column. For a select it returns Query.Decrypt's output
        /// followed by the column name; otherwise it returns Query.Encrypt's output. With ISENCRYPT
        /// set to "F", empty or all spaces, the name comes back unchanged, e.g. "AMT_EE" stays
        /// "AMT_EE".
        /// </summary>
        public string DoEncryptDecrypt(string column, bool IsSelect)
        {
            // True for "T" and for any other value that is neither "F" nor blank after trimming,
            // such as "Y". Because of the Trim, " F " counts as off.
            if (ISENCRYPT == "T" || ((ISENCRYPT.Trim() != "F") && (ISENCRYPT.Trim() != "")))
            {
                // Decrypt's output and the plain column name are joined into one string, which
                // LoadBankTRX puts straight into its SELECT list for AMT_EE.
                string Columns = IsSelect ? (Query.Decrypt(column, this.ISENCRYPT) + column) : Query.Encrypt(column, this.ISENCRYPT);
                column = Columns;
                return Columns;
            }
            else
            {
                return column;
            }
        }

        #endregion

        /// <summary>
        /// Needs LoadBankTRX to have saved the BANKTRX rows and set _FCURR_CODE first, because it
        /// finds rows by querying BANKTRX and edits them by ID. For each split line in another
        /// currency, it takes the line's AMT_EE out of the newest non-zero base-currency bank row
        /// and places it on the newest bank row in the line's currency.
        /// </summary>
        protected void ProcessSplitAmounts()
        {
            // Borrows the shared connection and transaction objects, so its updates go through the
            // same transaction object as the rows LoadBankTRX saved.
            DbConnect dbConn_1 = new DbConnect();
            dbConn_1.dbConn = CONNECTIONS;
            dbConn_1.dbTrans = TRANSACTIONS;
            dbConn_1.DbSource = 1;

            double dblFX_Rate = 0.00;
            int intID1 = 0;
            int intID2 = 0;
            double amt_ee = 0.00;
            double banktrx_amt = 0.00;
            // One dictionary is reused for every statement. CURR_CODE and ID are overwritten
            // before each query that needs them, and EX_RATE is added later through the indexer.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            _P_DTRXAW dtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _BANKTRX banktrx = new _BANKTRX(CONNECTIONS, TRANSACTIONS);
            _EXRATE exchrate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            Library lib = new Library();
            dicParam.Add("PERIOD", PERIOD);
            dicParam.Add("CYCLE", CYCLE);
            dicParam.Add("EMPCODE", EMPCODE);
            dicParam.Add("CURR_CODE", "");
            dicParam.Add("ID", 0);
            dicParam.Add("ORIG_AMT", 0);
            dicParam.Add("OTHE_AMT", 0);
            dicParam.Add("BANK_AMT", 0);
            // When LoadByKeyExFundSplit returns false, no BANKTRX row is touched.
            if (dtrx.LoadByKeyExFundSplit(PERIOD, CYCLE, EMPCODE, 'F'))
            {
                dtrx.Rewind();
                for (int i = 0; i < dtrx.RowCount; i++)
                {
                    intID1 = 0;
                    intID2 = 0;
                    // Only lines whose currency is set and differs from the base currency move
                    // money. Same-currency lines and blank codes are skipped, and surrounding
                    // spaces are ignored in the comparison.
                    if (!string.IsNullOrEmpty(dtrx.FCURR_CODE) && !string.IsNullOrEmpty(_FCURR_CODE) && dtrx.FCURR_CODE.Trim() != _FCURR_CODE.Trim())
                    {
                        //Update original currency
                        dicParam["CURR_CODE"] = dtrx.FCURR_CODE;
                        // intID1 is the highest ID among real bank rows in the line's currency.
                        // CASH, CHEQ and blank bank IDs are excluded, and a zero amount is allowed
                        // here.
                        dbConn_1.ExecuteScalar("SELECT MAX(ID) ID FROM BANKTRX WHERE PERIOD=" + dbConn_1.GetParamSyntax() + "PERIOD AND EMP_NO=" + dbConn_1.GetParamSyntax() + "EMPCODE AND CYCLE=" + dbConn_1.GetParamSyntax() + "CYCLE AND CURR_CODE=" + dbConn_1.GetParamSyntax() + "CURR_CODE AND BANK_ID<>'CASH' AND BANK_ID<>'CHEQ' AND BANK_ID <> '' AND BANK_ID IS NOT NULL ", true, ref intID1, dicParam);

                        //Update other currency    
                        dicParam["CURR_CODE"] = _FCURR_CODE;
                        // intID2 is the highest ID among real bank rows in the base currency that
                        // still have a non-zero TRAN_AMT. This is the row the line's amount is
                        // taken from.
                        dbConn_1.ExecuteScalar("SELECT MAX(ID) ID FROM BANKTRX WHERE PERIOD=" + dbConn_1.GetParamSyntax() + "PERIOD AND EMP_NO=" + dbConn_1.GetParamSyntax() + "EMPCODE AND CYCLE=" + dbConn_1.GetParamSyntax() + "CYCLE AND CURR_CODE=" + dbConn_1.GetParamSyntax() + "CURR_CODE AND BANK_ID<>'CASH' AND BANK_ID<>'CHEQ' AND BANK_ID <> '' AND BANK_ID IS NOT NULL AND TRAN_AMT <> 0 ", true, ref intID2, dicParam);
                        // Both rows must have been found. The two IDs are reset to 0 at the top of
                        // each pass before being queried again.
                        if (intID1 > 0 && intID2 > 0)
                        {
                            dicParam["ID"] = intID2;
                            // Reads the base row's current TRAN_AMT and EX_RATE in two separate
                            // queries, both keyed by intID2 in dicParam["ID"].
                            dbConn_1.ExecuteScalar("SELECT TRAN_AMT FROM BANKTRX WHERE ID = " + dbConn_1.GetParamSyntax() + "ID; ", true, ref amt_ee, dicParam);
                            dbConn_1.ExecuteScalar("SELECT EX_RATE FROM BANKTRX WHERE ID = " + dbConn_1.GetParamSyntax() + "ID; ", true, ref dblFX_Rate, dicParam);
                            // Worked example: a base row with TRAN_AMT 1000.00 at EX_RATE 1.5 and
                            // a split AMT_EE of 200.00 ends with TRAN_AMT 800.00 and BANK_AMT
                            // 1200.00.
                            amt_ee -= dtrx.AMT_EE;
                            dicParam["ORIG_AMT"] = lib.FltRound(amt_ee, 2);
                            dicParam["BANK_AMT"] = lib.FltRound(amt_ee * dblFX_Rate, 2);

                            dbConn_1.ExecuteNonQuery("UPDATE BANKTRX SET TRAN_AMT = " + dbConn_1.GetParamSyntax() + "ORIG_AMT, BANK_AMT = " + dbConn_1.GetParamSyntax() + "BANK_AMT WHERE ID = " + dbConn_1.GetParamSyntax() + "ID; ", true, dicParam);
                            // The foreign row's BANK_AMT is AMT_EE times the rate from the base
                            // currency to the line currency for the period. With no rate row it
                            // falls back to AMT_EE itself. For example, AMT_EE 200.00 at rate 3.2
                            // gives BANK_AMT 640.00.
                            if (exchrate.LoadByKey(_FCURR_CODE, dtrx.FCURR_CODE, PERIOD))
                                banktrx_amt = dtrx.AMT_EE * exchrate.EX_RATE;
                            else
                                banktrx_amt = dtrx.AMT_EE != 0.00 ? dtrx.AMT_EE : 0.00;
                            // The foreign row's TRAN_AMT is set to the split AMT_EE, replacing
                            // what LoadBankTRX stored there. EX_RATE is taken from exchrate.
                            dicParam["OTHE_AMT"] = lib.FltRound(dtrx.AMT_EE, 2);
                            dicParam["BANK_AMT"] = lib.FltRound(banktrx_amt, 2);
                            dicParam["EX_RATE"] = exchrate.EX_RATE;
                            dicParam["ID"] = intID1;
                            dbConn_1.ExecuteNonQuery("UPDATE BANKTRX SET TRAN_AMT = " + dbConn_1.GetParamSyntax() + "OTHE_AMT, EX_RATE=" + dbConn_1.GetParamSyntax() + "EX_RATE, BANK_AMT=" + dbConn_1.GetParamSyntax() + "BANK_AMT WHERE ID = " + dbConn_1.GetParamSyntax() + "ID; ", true, dicParam);
                        }
                    }
                    // MoveNext runs for every line, skipped ones included, so the loop visits each
                    // of the RowCount lines once.
                    dtrx.MoveNext();
                }
            }
            dtrx = null;
        }

        /// <summary>
        /// Returns "" when the employee has no BANKTRX rows for the period and cycle. It returns
        /// "Success" when the saved total matches the net wage to two decimals, and "Bank amt not
        /// tally with NettWage" otherwise. Any exception is audited and thrown again. The running
        /// total banktrx holds what has been given out so far, and every remainder is NettWage
        /// minus banktrx.
        /// </summary>
        public string LoadBankTRX()
        {
            // The iCount* values come from the EMP_BNK table copy and hold counts or transaction
            // ids. The iSum* values count CASH and CHEQ accounts seen in the account loop. All are
            // doubles, even where they hold counts.
            double iCountCash = 0.00;
            double iCountCheq = 0.00; ;
            double iCountDefault = 0.00; ;
            double iCountAmount = 0.00;
            double iCountCount = 0.00;
            double iSumCash = 0.00;
            double iSumDefault = 0.00;
            double iSumCheq = 0.00;
            double iCount = 0.00;
            double iNetPay = 0.00;
            double iSumCheqCASH = 0;
            double percentagedec1 = 0.00;
            string strCasAcc = string.Empty;
            string strChequeAcc = string.Empty;
            string strBankAcc = string.Empty;
            double percentageAMT_EE = 0.00;
            double percentagedec = 0.00;
            int defaultID = 0;
            double NettWage = 0.00;
            double banktrx = 0.00;
            string strMsg = string.Empty;

            try
            {
                string strDefault = "";

                System.Data.DataTable tblBue = new DataTable();

                Lorrerex.DbUtil.DbConnect dbConn = new Lorrerex.DbUtil.DbConnect();
                dbConn.dbConn = CONNECTIONS;
                dbConn.dbTrans = TRANSACTIONS;
                dbConn.DbSource = 1;
                // Values are bound as named parameters prefixed by GetParamSyntax rather than
                // concatenated into the SQL text of these statements.
                Dictionary<string, object> dicParam = new Dictionary<string, object>();
                dicParam.Add("PERIOD", PERIOD);
                dicParam.Add("CYCLE", CYCLE);
                dicParam.Add("EMPCODE", EMPCODE);

                // Only existing splits are rebuilt. When countTrx is 0, the method returns ""
                // without deleting, saving or auditing anything.
                int countTrx = 0;
                dbConn.ExecuteScalar("SELECT 1 FROM BANKTRX WHERE EMP_NO = " + dbConn.GetParamSyntax() + "EMPCODE AND CYCLE = " + dbConn.GetParamSyntax() + "CYCLE AND PERIOD = " + dbConn.GetParamSyntax() + "PERIOD ", true, ref countTrx, dicParam);
                if (countTrx == 0)
                    return "";

                _EMPLOYEE empChk = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
                // FCURR_CODE must be current before any row is built, since the exchange-rate
                // tests and the CASH/CHEQ rows use it.
                if (empChk.LoadByKey(EMPCODE))
                {
                    if (empChk.PAY_GROUP != null)
                    {
                        FCURR_CODE = empChk.FCURR_CODE;
                    }
                }

                #region get currency round to xxx
                // The CUR code-table rows become the list of currencies whose bank amounts are
                // rounded to whole units. This happens only in exact "MULTI" mode.
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    _CODETABLE codetab = new _CODETABLE(CONNECTIONS, TRANSACTIONS);
                    if (codetab.LoadByKey2("CUR", "1"))
                    {
                        dtDropCent = codetab.GetDataSet.Tables[0];
                    }
                }
                #endregion
                // All existing rows for the employee, cycle and period are removed before
                // rebuilding. As a result, the LoadByKey calls below normally find nothing and
                // each account gets a new row.
                dbConn.ExecuteNonQuery("DELETE FROM BANKTRX WHERE EMP_NO = " + dbConn.GetParamSyntax() + "EMPCODE AND CYCLE = " + dbConn.GetParamSyntax() + "CYCLE AND PERIOD = " + dbConn.GetParamSyntax() + "PERIOD ", true, dicParam);

                // Load failures are passed on to the outer handler, which audits and rethrows them.
                // This is the sum of fixed AMOUNT across all EMP_BNK rows. Percentage rows
                // split only the net pay that remains after it.
                if (!dbConn.ExecuteScalar("SELECT SUM(AMOUNT) AS TRANS_AMT FROM EMP_BNK WHERE EMP_NO=" + dbConn.GetParamSyntax() + "EMPCODE ", true, ref iSumCheqCASH, dicParam)) throw new Exception(dbConn.ErrMsg);
                // The net wage comes from the NETT_WAGE wages line of P_HTRX, excluding rows with
                // TRIAL_RUN 'T' but keeping those where it is null. When encryption is on,
                // DoEncryptDecrypt wraps AMT_EE in the SELECT list.
                if (!dbConn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM " + tablename + " WHERE EMPCODE=" + dbConn.GetParamSyntax() + "EMPCODE AND CYCLE=" + dbConn.GetParamSyntax() + "CYCLE AND PERIOD=" + dbConn.GetParamSyntax() + "PERIOD AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref NettWage, dicParam)) throw new Exception(dbConn.ErrMsg);
                // This DataTable copy of EMP_BNK is used only for the counts and the default-bank
                // lookup below. The rows actually written come from the _EMP_BNK entity loop.
                if (!dbConn.FillTable("SELECT BANK_ID,AMOUNT,PERCENT_ ,TRANSACTIONID, IS_DEFAULT FROM EMP_BNK  WHERE EMP_NO=" + dbConn.GetParamSyntax() + "EMPCODE ", true, ref tblBue, dicParam)) throw new Exception(dbConn.ErrMsg);
                percentageAMT_EE = 0;
                if (tblBue != null && tblBue.Rows.Count > 0)
                {
                    // Total of all PERCENT_ values. When it is 0 no account is percentage-based,
                    // and the first row with a null AMOUNT becomes the default bank (strDefault,
                    // defaultID) that later receives the remainder of the net wage.
                    percentageAMT_EE = Convert.ToDouble(tblBue.Compute("Sum(PERCENT_)", ""));

                    if (percentageAMT_EE == 0.00)
                    {
                        for (int j = 0; j < tblBue.Rows.Count; j++)
                        {
                            if (percentageAMT_EE == 0)
                            {
                                //If record amount is null then means above amount bank is 100% bank already
                                object iDefault1 = tblBue.Rows[j]["AMOUNT"];
                                if (iDefault1 == System.DBNull.Value)
                                {

                                    strDefault = tblBue.Rows[j]["BANK_ID"].ToString().Trim();
                                    //IF bank_id and id must keep i get again id in below
                                    defaultID = Convert.ToInt32(tblBue.Rows[j]["TRANSACTIONID"]);
                                    break;
                                }
                            }
                        }
                    }
                    //EMLOYEEE HAVE x RECORD BANK
                    iCount = tblBue.Rows.Count;
                    // iCountCount is the number of banks other than CHEQ and CASH
                    iCountCount = (tblBue.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'") == null || tblBue.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'").Length == 0) ? 0 : tblBue.Select("BANK_ID<>'CASH' AND BANK_ID <> 'CHEQ'").Count();
                    // iCountCash is the CASH transaction id
                    iCountCash = (tblBue.Select("BANK_ID='CASH'") == null || tblBue.Select("BANK_ID='CASH'").Length == 0) ? 0 : Convert.ToDouble(tblBue.Select("BANK_ID='CASH'").CopyToDataTable().Rows[0]["TRANSACTIONID"]);
                    // iCountCheq is the CHEQ transaction id
                    iCountCheq = (tblBue.Select("BANK_ID='CHEQ'") == null || tblBue.Select("BANK_ID='CHEQ'").Length == 0) ? 0 : Convert.ToDouble(tblBue.Select("BANK_ID='CHEQ'").CopyToDataTable().Rows[0]["TRANSACTIONID"]);
                }

                // banktrx_sum totals what was saved and is compared with NettWage at the end.
                // currencychk records whether the current row's currency appears in dtDropCent.
                double banktrx_sum = 0;
                bool currencychk = false;

                _EMP_BNK bnkaccount = new _EMP_BNK(CONNECTIONS, TRANSACTIONS);
                _EXRATE exchrate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
                _BANKTRX banktrx_1 = new _BANKTRX(CONNECTIONS, TRANSACTIONS);

                if (bnkaccount != null && bnkaccount.RowCount > 0)
                    bnkaccount.ClearDataSet();
                if (bnkaccount.LoadByKey(EMPCODE.Trim()))
                    bnkaccount.Rewind();

                currencychk = false;
                banktrx_1.DeleteDirect1(PERIOD, CYCLE, EMPCODE);
                for (int i = 0; i < bnkaccount.RowCount; i++)
                {
                    // A blank or "N" default flag is stored as "F" on the account before it is
                    // copied to the BANKTRX row.
                    if (bnkaccount.IS_DEFAULT == "N")
                        bnkaccount.IS_DEFAULT = "F";
                    if (bnkaccount.IS_DEFAULT == "")
                        bnkaccount.IS_DEFAULT = "F";
                    // iCountAmount is the 1-based position of the current account. When it equals
                    // iCount, the row count of the table copy, the account is treated as the last
                    // one and takes the remainder.
                    iCountAmount++;
                    // CHEQ and CASH accounts are counted here. A zero count after the loop
                    // triggers the placeholder rows further down.
                    if (bnkaccount.BANK_ID.Trim().ToUpper() == "CHEQ")
                    {
                        iSumDefault++;
                        iSumCheq++;
                    }
                    if (bnkaccount.BANK_ID.Trim().ToUpper() == "CASH")
                    {
                        iCountDefault++;
                        iSumCash++;
                    }
                    // Clearing first makes LoadByKey start from an empty set, so the previous
                    // account's row does not stay loaded.
                    if (banktrx_1 != null && banktrx_1.RowCount > 0)
                        banktrx_1.ClearDataSet();

                    if (!banktrx_1.LoadByKey(PERIOD, CYCLE, EMPCODE, bnkaccount.TRANSACTIONID))
                    {
                        banktrx_1.AddNew();
                        banktrx_1.TRXID = bnkaccount.TRANSACTIONID;
                        banktrx_1.EMP_NO = EMPCODE;
                        banktrx_1.PERIOD = PERIOD;
                        banktrx_1.CYCLE = CYCLE;
                        banktrx_1.CURR_CODE = bnkaccount.CURR_CODE.Trim();
                        // A non-zero AMOUNT marks a fixed-amount account. A CASH account in last
                        // position takes NettWage minus what is already allocated instead of its
                        // own amount; for example, NettWage 3000 with 2500 allocated gives 500.
                        if (bnkaccount.AMOUNT != 0)
                        {
                            banktrx_1.FIXED_AMT_INDICATOR = "1";
                            if (iCount == iCountAmount && bnkaccount.BANK_ID.Trim().ToUpper() == "CASH")
                                banktrx_1.TRAN_AMT = NettWage - banktrx;
                            else
                                banktrx_1.TRAN_AMT = bnkaccount.AMOUNT;
                        }
                        // A fixed amount larger than a positive net wage is cut to the net wage,
                        // e.g. AMOUNT 2000 with NettWage 1500 gives 1500. The running-total check
                        // further down trims it again if earlier rows already used part of the
                        // wage.
                        if (NettWage > 0 && NettWage < bnkaccount.AMOUNT)
                            banktrx_1.TRAN_AMT = NettWage;
                    }
                    else
                    {
                        banktrx_1.ID = banktrx_1.ID;
                        banktrx_1.TRXID = banktrx_1.TRXID;
                        banktrx_1.EMP_NO = banktrx_1.EMP_NO;
                        banktrx_1.PERIOD = banktrx_1.PERIOD;
                        banktrx_1.CYCLE = banktrx_1.CYCLE;
                        banktrx_1.CURR_CODE = banktrx_1.CURR_CODE;
                        if (bnkaccount.AMOUNT != 0)
                        {
                            banktrx_1.FIXED_AMT_INDICATOR = "1";
                            // In this branch the CASH test reads the loaded row's own BANK_ID. The
                            // net-wage cap applies only on the non-CASH path.
                            if (iCount == iCountAmount && banktrx_1.BANK_ID.Trim().ToUpper() == "CASH")
                                banktrx_1.TRAN_AMT = NettWage - banktrx;
                            else
                            {
                                banktrx_1.TRAN_AMT = bnkaccount.AMOUNT;
                                if (NettWage > 0 && NettWage < bnkaccount.AMOUNT)
                                    banktrx_1.TRAN_AMT = NettWage;
                            }
                        }
                    }

                    // Account fields are copied onto the row whether it is new or existing. A
                    // MULTI_CURR_FLAG of "T" on the account becomes "-1" on the row; anything else
                    // becomes empty.
                    banktrx_1.MULTI_CURR_FLAG = (bnkaccount.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    banktrx_1.IS_DEFAULT = bnkaccount.IS_DEFAULT;
                    banktrx_1.MODIFIED_BY = banktrx_1.MODIFIED_BY;
                    banktrx_1.MODIFIED_DATE = System.DateTime.Now;
                    banktrx_1.BANK_ID = bnkaccount.BANK_ID;
                    banktrx_1.BANK_NAME = bnkaccount.RECEIVER_BANK_NAME;
                    banktrx_1.BANK_AC_NO = bnkaccount.BANK_AC_NO;
                    banktrx_1.FIXED_AMT_INDICATOR = banktrx_1.FIXED_AMT_INDICATOR;
                    banktrx_1.TRAN_AMT = banktrx_1.TRAN_AMT;

                    #region round currency to 100 or 10000
                    // When dtDropCent is null or empty, currencychk keeps its earlier value, which
                    // is false because it is only ever set inside these lookups.
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        System.Data.DataRow[] newdr4 = dtDropCent.Select("CODE ='" + banktrx_1.CURR_CODE.ToUpper() + "'");
                        if (newdr4 != null && newdr4.Length > 0)
                            currencychk = true;
                        else
                            currencychk = false;
                    }
                    #endregion

                    if (exchrate != null && exchrate.RowCount > 0)
                        exchrate.ClearDataSet();
                    // Three cases decide the rate. A blank code or the base currency gives rate 1
                    // and the base code. Otherwise, in multi-currency mode, the rate from
                    // FCURR_CODE to the row's currency for the row's period is used. Rate 1
                    // applies when no rate row is found or the mode is off. The test upper-cases
                    // the row's code but not FCURR_CODE.
                    if (banktrx_1.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(banktrx_1.CURR_CODE) && FCURR_CODE == banktrx_1.CURR_CODE.Trim().ToUpper()))
                    {
                        banktrx_1.CURR_CODE = FCURR_CODE;
                        banktrx_1.EX_RATE = 1;
                    }
                    else if (this.IS_MULTI_CURRENCY.Trim() == "MULTI" && exchrate.LoadByKey(FCURR_CODE, banktrx_1.CURR_CODE.Trim(), banktrx_1.PERIOD))
                    {
                        exchrate.Rewind();
                        banktrx_1.EX_RATE = exchrate.EX_RATE;
                    }
                    else
                    {
                        banktrx_1.EX_RATE = 1;
                    }

                    // Percentage accounts take a share of NettWage minus the total of fixed
                    // AMOUNTs (iSumCheqCASH). Worked example: NettWage 5000 with a fixed account
                    // of 1000 first, then accounts of 60% and 40%. The 60% row gets 0.6 × 4000 =
                    // 2400. The 40% row is last and gets 5000 − 3400 = 1600, which also absorbs
                    // any rounding.
                    if (bnkaccount.AMOUNT == 0 && bnkaccount.PERCENT_ > 0)
                    {
                        // The last account takes the exact remainder instead of a computed share.
                        if (iCountAmount == iCount)
                            banktrx_1.TRAN_AMT = NettWage - banktrx;
                        else if (banktrx > 0 && bnkaccount.PERCENT_ == 50 && percentagedec + bnkaccount.PERCENT_ == percentageAMT_EE)
                            banktrx_1.TRAN_AMT = NettWage - banktrx;
                        else
                        {
                            // A later percentage account that completes percentageAMT_EE takes the
                            // remainder. The first percentage account always gets a computed
                            // share, because percentagedec is still 0 then.
                            if (percentagedec != 0 && percentagedec + bnkaccount.PERCENT_ == percentageAMT_EE)
                                banktrx_1.TRAN_AMT = NettWage - banktrx;
                            else
                                banktrx_1.TRAN_AMT = lib.FltRound((bnkaccount.PERCENT_ / 100) * (NettWage - iSumCheqCASH), 2);
                        }
                        // percentagedec accumulates the percentages handled so far and banktrx the
                        // amounts, so the next account sees both.
                        percentagedec += bnkaccount.PERCENT_;
                        banktrx += banktrx_1.TRAN_AMT;
                    }
                    else
                    {
                        // Fixed accounts add their amount to banktrx. If that would reach or pass
                        // the net wage, the row is cut to what is left, e.g. NettWage 1500 with
                        // 1000 allocated and AMOUNT 800 gives 500.
                        if (banktrx + banktrx_1.TRAN_AMT >= NettWage)
                        {
                            banktrx_1.TRAN_AMT = NettWage - banktrx;
                            banktrx += banktrx_1.TRAN_AMT;
                        }
                        else
                            banktrx += banktrx_1.TRAN_AMT;
                    }

                    //adjust trn amt less, if banktrx greater NettWage
                    if (banktrx > NettWage)
                    {
                        // Brings the running total back to NettWage. The current row loses the
                        // excess; for example, banktrx 5100 against NettWage 5000 takes 100 off
                        // this row. If the row holds no more than the excess, it is set to 0 and
                        // only its own amount is taken out of banktrx.
                        if (banktrx_1.TRAN_AMT > (banktrx - NettWage))
                        {
                            banktrx_1.TRAN_AMT = banktrx_1.TRAN_AMT - (banktrx - NettWage);
                            banktrx = banktrx - (banktrx - NettWage);
                        }
                        else
                        {
                            banktrx = banktrx - banktrx_1.TRAN_AMT;
                            banktrx_1.TRAN_AMT = 0;
                        }

                    }

                    // BANK_AMT is the amount in the account currency, EX_RATE × TRAN_AMT passed
                    // through FltRound with 2. Because | binds tighter than &&, whole-unit
                    // rounding applies in "MULTI" mode when the currency is IDR or is listed in
                    // dtDropCent; for example, 1234.50 becomes 1235 with AwayFromZero.
                    banktrx_1.BANK_AMT = lib.FltRound((banktrx_1.EX_RATE * banktrx_1.TRAN_AMT), 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && (banktrx_1.CURR_CODE.Trim().ToUpper() == "IDR") | currencychk)
                        banktrx_1.BANK_AMT = Math.Round(banktrx_1.BANK_AMT, 0, MidpointRounding.AwayFromZero);

                    // A zero net wage forces every row to 0 and resets banktrx, so later
                    // remainders are 0 as well.
                    if (NettWage == 0)
                    {
                        banktrx_1.TRAN_AMT = 0;
                        banktrx_1.BANK_AMT = 0;
                        banktrx = 0;
                    }
                    banktrx_1.TRAN_AMT = lib.FltRound(banktrx_1.TRAN_AMT, 2);
                    // For account rows, banktrx_sum adds TRAN_AMT, the base-currency amount, not
                    // BANK_AMT.
                    banktrx_sum += banktrx_1.TRAN_AMT;

                    // Each row is saved inside the loop, before the entity is cleared for the next
                    // account.
                    banktrx_1.Save();

                    bnkaccount.MoveNext();
                }

                // Snapshot of the CASH count from the loop, taken before the placeholder block
                // increments iCountDefault. The default-row test further down therefore still sees
                // whether the employee had a CASH account.
                double iCountDefaultCfg = iCountDefault;
                // Without a CASH account, a zero-amount CASH row in the base currency is added, or
                // an existing CASH row is updated, so the rebuilt set contains one.
                if (iSumCash == 0)
                {
                    if (bnkaccount.IS_DEFAULT == "N")
                        bnkaccount.IS_DEFAULT = "F";
                    if (bnkaccount.IS_DEFAULT == "")
                        bnkaccount.IS_DEFAULT = "F";
                    iCountDefault++;
                    iSumCash++;
                    if (banktrx_1 != null && banktrx_1.RowCount > 0)
                        banktrx_1.ClearDataSet();
                    // Passes "CASH" in the position where the loop passes a transaction id.
                    if (banktrx_1.LoadByKey(PERIOD, CYCLE, EMPCODE, "CASH"))
                    {
                        banktrx_1.ID = banktrx_1.ID;
                        banktrx_1.TRXID = banktrx_1.TRXID;
                        banktrx_1.BANK_NAME = banktrx_1.BANK_NAME;
                        banktrx_1.BANK_AC_NO = bnkaccount.BANK_AC_NO;
                    }
                    else
                    {
                        banktrx_1.AddNew();
                        banktrx_1.TRXID = bnkaccount.TRANSACTIONID;
                        banktrx_1.BANK_NAME = bnkaccount.RECEIVER_BANK_NAME;
                        banktrx_1.BANK_AC_NO = banktrx_1.BANK_AC_NO;
                    }

                    #region round currency to 100 or 10000
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        System.Data.DataRow[] newdr2 = dtDropCent.Select("CODE ='" + banktrx_1.CURR_CODE.ToUpper() + "'");
                        if (newdr2 != null && newdr2.Length > 0)
                            currencychk = true;
                        else
                            currencychk = false;
                    }
                    #endregion


                    banktrx_1.MULTI_CURR_FLAG = (bnkaccount.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    banktrx_1.EMP_NO = EMPCODE;
                    banktrx_1.PERIOD = PERIOD;
                    banktrx_1.CYCLE = CYCLE;
                    banktrx_1.CURR_CODE = FCURR_CODE;
                    banktrx_1.BANK_ID = "CASH";
                    banktrx_1.FIXED_AMT_INDICATOR = "1";
                    // The placeholder carries a zero TRAN_AMT, so its BANK_AMT comes from a rate
                    // applied to 0.
                    banktrx_1.TRAN_AMT = 0;
                    banktrx_1.MODIFIED_BY = banktrx_1.MODIFIED_BY;
                    banktrx_1.MODIFIED_DATE = System.DateTime.Now;
                    banktrx_1.IS_DEFAULT = bnkaccount.IS_DEFAULT;

                    if (exchrate != null && exchrate.RowCount > 0)
                        exchrate.ClearDataSet();

                    // An empty or base currency uses an exchange rate of 1
                    if (banktrx_1.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(banktrx_1.CURR_CODE) && FCURR_CODE == banktrx_1.CURR_CODE.Trim().ToUpper()))
                    {
                        banktrx_1.CURR_CODE = FCURR_CODE;
                        banktrx_1.EX_RATE = 1;
                    }
                    else if (this.IS_MULTI_CURRENCY.Trim() == "MULTI" && exchrate.LoadByKey(FCURR_CODE, banktrx_1.CURR_CODE.Trim(), banktrx_1.PERIOD))
                    {
                        exchrate.Rewind();
                        banktrx_1.EX_RATE = exchrate.EX_RATE;
                    }
                    else
                        banktrx_1.EX_RATE = 1;

                    banktrx_1.BANK_AMT = lib.FltRound((banktrx_1.EX_RATE * banktrx_1.TRAN_AMT), 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && (banktrx_1.CURR_CODE.Trim().ToUpper() == "IDR") | currencychk)
                        banktrx_1.BANK_AMT = Math.Round(banktrx_1.BANK_AMT, 0, MidpointRounding.AwayFromZero);

                    banktrx_1.Save();
                    banktrx_sum += banktrx_1.BANK_AMT;
                }

                // The same placeholder step for CHEQ when no CHEQ account was seen. It uses
                // iSumCheq and leaves iCountDefault alone.
                if (iSumCheq == 0)
                {
                    if (bnkaccount.IS_DEFAULT == "N")
                        bnkaccount.IS_DEFAULT = "F";
                    if (bnkaccount.IS_DEFAULT == "")
                        bnkaccount.IS_DEFAULT = "F";
                    iSumCheq++;
                    if (banktrx_1 != null && banktrx_1.RowCount > 0)
                        banktrx_1.ClearDataSet();
                    if (banktrx_1.LoadByKey(PERIOD, CYCLE, EMPCODE, "CHEQ"))
                    {
                        banktrx_1.ID = banktrx_1.ID;
                        banktrx_1.TRXID = banktrx_1.TRXID;
                        banktrx_1.BANK_NAME = banktrx_1.BANK_NAME;
                        banktrx_1.BANK_AC_NO = bnkaccount.BANK_AC_NO;
                    }
                    else
                    {
                        banktrx_1.AddNew();
                        banktrx_1.TRXID = bnkaccount.TRANSACTIONID;
                        banktrx_1.BANK_NAME = bnkaccount.RECEIVER_BANK_NAME;
                        banktrx_1.BANK_AC_NO = banktrx_1.BANK_AC_NO;
                    }

                    #region round currency to 100 or 10000
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        System.Data.DataRow[] newdr3 = dtDropCent.Select("CODE ='" + banktrx_1.CURR_CODE.ToUpper() + "'");
                        if (newdr3 != null && newdr3.Length > 0)
                            currencychk = true;
                        else
                            currencychk = false;
                    }
                    #endregion

                    banktrx_1.MULTI_CURR_FLAG = (bnkaccount.MULTI_CURR_FLAG == "T") ? "-1" : "";
                    banktrx_1.EMP_NO = EMPCODE;
                    banktrx_1.PERIOD = PERIOD;
                    banktrx_1.CYCLE = CYCLE;
                    banktrx_1.CURR_CODE = FCURR_CODE;
                    banktrx_1.BANK_ID = "CHEQ";
                    banktrx_1.FIXED_AMT_INDICATOR = "1";
                    banktrx_1.TRAN_AMT = 0;
                    banktrx_1.MODIFIED_BY = banktrx_1.MODIFIED_BY;
                    banktrx_1.MODIFIED_DATE = System.DateTime.Now;
                    banktrx_1.IS_DEFAULT = bnkaccount.IS_DEFAULT;


                    if (exchrate != null && exchrate.RowCount > 0)
                        exchrate.ClearDataSet();

                    // An empty or base currency uses an exchange rate of 1
                    if (banktrx_1.CURR_CODE.Trim() == "" || (!string.IsNullOrEmpty(banktrx_1.CURR_CODE) && FCURR_CODE == banktrx_1.CURR_CODE.Trim().ToUpper()))
                    {
                        banktrx_1.CURR_CODE = FCURR_CODE;
                        banktrx_1.EX_RATE = 1;
                    }
                    else if (this.IS_MULTI_CURRENCY.Trim() == "MULTI" && exchrate.LoadByKey(FCURR_CODE, banktrx_1.CURR_CODE.Trim(), banktrx_1.PERIOD))
                    {
                        exchrate.Rewind();
                        banktrx_1.EX_RATE = exchrate.EX_RATE;
                    }
                    else
                        banktrx_1.EX_RATE = 1;

                    banktrx_1.BANK_AMT = lib.FltRound((banktrx_1.EX_RATE * banktrx_1.TRAN_AMT), 2);
                    if (IS_MULTI_CURRENCY == "MULTI" && (banktrx_1.CURR_CODE.Trim().ToUpper() == "IDR") | currencychk)
                        banktrx_1.BANK_AMT = Math.Round(banktrx_1.BANK_AMT, 0, MidpointRounding.AwayFromZero);

                    banktrx_1.Save();
                    banktrx_sum += banktrx_1.BANK_AMT;
                }

                // Applies when there is no bank other than CASH/CHEQ, no CASH row in EMP_BNK and
                // no CASH account in the loop. A new row then gets the whole unallocated NettWage
                // − banktrx at rate 1 in the base currency, under the default bank ID or an empty
                // one. For example, NettWage 2000 with only a CHEQ account of 500 gives a 1500
                // row.
                if (iCountCount == 0 && iCountCash == 0 && iCountDefaultCfg == 0)
                {
                    if (bnkaccount.IS_DEFAULT == "N")
                        bnkaccount.IS_DEFAULT = "F";
                    if (bnkaccount.IS_DEFAULT == "")
                        bnkaccount.IS_DEFAULT = "F";
                    string strDefaultNew = string.Empty;
                    if (strDefault != string.Empty)
                        strDefaultNew = strDefault;

                    banktrx_1.AddNew();
                    banktrx_1.TRXID = banktrx_1.TRXID;
                    banktrx_1.EMP_NO = EMPCODE;
                    banktrx_1.PERIOD = PERIOD;
                    banktrx_1.CYCLE = CYCLE;
                    banktrx_1.BANK_AC_NO = banktrx_1.BANK_AC_NO;
                    banktrx_1.CURR_CODE = FCURR_CODE;
                    banktrx_1.MULTI_CURR_FLAG = banktrx_1.MULTI_CURR_FLAG;
                    banktrx_1.TRAN_AMT = NettWage - banktrx;
                    // BANK_AMT equals TRAN_AMT because the rate is 1. Only the whole-unit rounding
                    // below can change it.
                    banktrx_1.BANK_AMT = banktrx_1.TRAN_AMT;
                    banktrx_1.EX_RATE = 1;
                    banktrx_1.MODIFIED_BY = banktrx_1.MODIFIED_BY;
                    banktrx_1.MODIFIED_DATE = banktrx_1.MODIFIED_DATE;
                    banktrx_1.BANK_ID = strDefaultNew;
                    banktrx_1.FIXED_AMT_INDICATOR = banktrx_1.FIXED_AMT_INDICATOR;
                    banktrx_1.IS_DEFAULT = bnkaccount.IS_DEFAULT;

                    #region round currency to 100 or 10000
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        System.Data.DataRow[] newdr1 = dtDropCent.Select("CODE ='" + banktrx_1.CURR_CODE.ToUpper() + "'");
                        if (newdr1 != null && newdr1.Length > 0)
                            currencychk = true;
                        else
                            currencychk = false;
                    }
                    #endregion

                    banktrx_1.BANK_NAME = banktrx_1.BANK_NAME;
                    if (IS_MULTI_CURRENCY == "MULTI" && (banktrx_1.CURR_CODE.Trim().ToUpper() == "IDR") | currencychk)
                        banktrx_1.BANK_AMT = Math.Round(banktrx_1.BANK_AMT, 0, MidpointRounding.AwayFromZero);

                    banktrx_1.Save();
                    banktrx_sum += banktrx_1.TRAN_AMT;


                }
                else if (iCountCount > 0 && (iCountCash > 0 || !string.IsNullOrEmpty(strDefault)))
                {
                    // Reached when there is at least one regular bank plus either a CASH account
                    // or a default bank. The unallocated remainder goes onto an existing row: the
                    // default bank's row, found by defaultID, has its TRAN_AMT replaced, and
                    // otherwise the CASH row has the remainder added to its amount.
                    if (bnkaccount.IS_DEFAULT == "N")
                        bnkaccount.IS_DEFAULT = "F";
                    if (bnkaccount.IS_DEFAULT == "")
                        bnkaccount.IS_DEFAULT = "F";
                    string strDefaultNew = string.Empty;
                    if (banktrx_1 != null && banktrx_1.RowCount > 0)
                        banktrx_1.ClearDataSet();

                    if (strDefault != string.Empty)
                        strDefaultNew = strDefault;

                    if (strDefault != string.Empty)
                    {
                        // When no row exists for defaultID, nothing is saved here and banktrx_sum
                        // does not grow, which then leads to the not-tally result.
                        if (banktrx_1.LoadByKey(PERIOD, CYCLE, EMPCODE, defaultID))
                        {
                            banktrx_1.Rewind();

                            banktrx_1.TRXID = banktrx_1.TRXID;
                            banktrx_1.MULTI_CURR_FLAG = banktrx_1.MULTI_CURR_FLAG;
                            banktrx_1.EMP_NO = EMPCODE;
                            banktrx_1.PERIOD = PERIOD;
                            banktrx_1.CYCLE = CYCLE;
                            banktrx_1.BANK_AC_NO = banktrx_1.BANK_AC_NO;
                            banktrx_1.CURR_CODE = banktrx_1.CURR_CODE;
                            banktrx_1.TRAN_AMT = NettWage - banktrx;
                            // Here BANK_AMT is TRAN_AMT × the row's stored EX_RATE without
                            // FltRound. Only the whole-unit rounding below applies.
                            banktrx_1.BANK_AMT = banktrx_1.TRAN_AMT * banktrx_1.EX_RATE;
                            banktrx_1.EX_RATE = banktrx_1.EX_RATE;
                            banktrx_1.MODIFIED_BY = banktrx_1.MODIFIED_BY;
                            banktrx_1.MODIFIED_DATE = banktrx_1.MODIFIED_DATE;
                            banktrx_1.BANK_ID = strDefaultNew;
                            banktrx_1.FIXED_AMT_INDICATOR = banktrx_1.FIXED_AMT_INDICATOR;
                            banktrx_1.BANK_NAME = banktrx_1.BANK_NAME;
                            banktrx_1.ID = banktrx_1.ID;
                            banktrx_1.IS_DEFAULT = bnkaccount.IS_DEFAULT;

                            #region round currency to 100 or 10000
                            if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                            {
                                System.Data.DataRow[] newdr2 = dtDropCent.Select("CODE ='" + banktrx_1.CURR_CODE.ToUpper() + "'");
                                if (newdr2 != null && newdr2.Length > 0)
                                    currencychk = true;
                                else
                                    currencychk = false;
                            }
                            #endregion

                            if (IS_MULTI_CURRENCY == "MULTI" && (banktrx_1.CURR_CODE.Trim().ToUpper() == "IDR") | currencychk)
                                banktrx_1.BANK_AMT = Math.Round(banktrx_1.BANK_AMT, 0, MidpointRounding.AwayFromZero);

                            banktrx_1.Save();
                            banktrx_sum += banktrx_1.TRAN_AMT;
                        }
                    }
                    else
                    {
                        strDefaultNew = "CASH";
                        // Passes "CASH" in place of a transaction id, as in the placeholder step
                        // above.
                        if (banktrx_1.LoadByKey(PERIOD, CYCLE, EMPCODE, strDefaultNew))
                        {
                            banktrx_1.Rewind();

                            banktrx_1.TRXID = banktrx_1.TRXID;
                            banktrx_1.MULTI_CURR_FLAG = banktrx_1.MULTI_CURR_FLAG;
                            banktrx_1.EMP_NO = EMPCODE;
                            banktrx_1.PERIOD = PERIOD;
                            banktrx_1.CYCLE = CYCLE;
                            banktrx_1.BANK_AC_NO = banktrx_1.BANK_AC_NO;
                            banktrx_1.CURR_CODE = banktrx_1.CURR_CODE;
                            // Worked example: a CASH row already at 200, with NettWage 5000 and
                            // banktrx 4700, ends with TRAN_AMT 500. banktrx_sum gains only 300,
                            // because the 200 was counted in the loop.
                            banktrx_1.TRAN_AMT = banktrx_1.TRAN_AMT + NettWage - banktrx;
                            banktrx_1.BANK_AMT = banktrx_1.TRAN_AMT * banktrx_1.EX_RATE;
                            banktrx_1.EX_RATE = banktrx_1.EX_RATE;
                            banktrx_1.MODIFIED_BY = banktrx_1.MODIFIED_BY;
                            banktrx_1.MODIFIED_DATE = banktrx_1.MODIFIED_DATE;
                            banktrx_1.BANK_ID = strDefaultNew;
                            banktrx_1.FIXED_AMT_INDICATOR = banktrx_1.FIXED_AMT_INDICATOR;
                            banktrx_1.BANK_NAME = banktrx_1.BANK_NAME;
                            banktrx_1.ID = banktrx_1.ID;
                            banktrx_1.IS_DEFAULT = bnkaccount.IS_DEFAULT;

                            #region round currency to 100 or 10000
                            if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                            {
                                System.Data.DataRow[] newdr3 = dtDropCent.Select("CODE ='" + banktrx_1.CURR_CODE.ToUpper() + "'");
                                if (newdr3 != null && newdr3.Length > 0)
                                    currencychk = true;
                                else
                                    currencychk = false;
                            }
                            #endregion

                            if (IS_MULTI_CURRENCY == "MULTI" && (banktrx_1.CURR_CODE.Trim().ToUpper() == "IDR") | currencychk)
                                banktrx_1.BANK_AMT = Math.Round(banktrx_1.BANK_AMT, 0, MidpointRounding.AwayFromZero);

                            banktrx_1.Save();
                            banktrx_sum += NettWage - banktrx;
                        }
                    }
                }
                if (iCountCount != 0 && iCountCash == 0 && iCountDefault == 0)
                {
                    if (bnkaccount.IS_DEFAULT == "N")
                        bnkaccount.IS_DEFAULT = "F";
                    if (bnkaccount.IS_DEFAULT == "")
                        bnkaccount.IS_DEFAULT = "F";
                    string strDefaultNew = string.Empty;
                    if (strDefault != string.Empty)
                        strDefaultNew = strDefault;

                    banktrx_1.AddNew();
                    banktrx_1.TRXID = banktrx_1.TRXID;
                    banktrx_1.MULTI_CURR_FLAG = banktrx_1.MULTI_CURR_FLAG;
                    banktrx_1.EMP_NO = EMPCODE;
                    banktrx_1.PERIOD = PERIOD;
                    banktrx_1.CYCLE = CYCLE;
                    banktrx_1.BANK_AC_NO = banktrx_1.BANK_AC_NO;
                    banktrx_1.CURR_CODE = banktrx_1.CURR_CODE;
                    banktrx_1.TRAN_AMT = 0;
                    banktrx_1.BANK_AMT = 0;
                    banktrx_1.EX_RATE = 0;
                    banktrx_1.MODIFIED_BY = banktrx_1.MODIFIED_BY;
                    banktrx_1.MODIFIED_DATE = banktrx_1.MODIFIED_DATE;
                    banktrx_1.BANK_ID = strDefaultNew;
                    banktrx_1.FIXED_AMT_INDICATOR = banktrx_1.FIXED_AMT_INDICATOR;
                    banktrx_1.IS_DEFAULT = bnkaccount.IS_DEFAULT;

                    #region round currency to 100 or 10000
                    if (dtDropCent != null && dtDropCent.Rows.Count > 0)
                    {
                        System.Data.DataRow[] newdr = dtDropCent.Select("CODE ='" + banktrx_1.CURR_CODE.ToUpper() + "'");
                        if (newdr != null && newdr.Length > 0)
                            currencychk = true;
                        else
                            currencychk = false;
                    }
                    #endregion

                    banktrx_1.BANK_NAME = banktrx_1.BANK_NAME;

                    if (IS_MULTI_CURRENCY == "MULTI" && (banktrx_1.CURR_CODE.Trim().ToUpper() == "IDR") | currencychk)
                        banktrx_1.BANK_AMT = Math.Round(banktrx_1.BANK_AMT, 0, MidpointRounding.AwayFromZero);

                    banktrx_1.Save();

                }
                #region update full cured amt into banktrx
                // Runs only after every row above is saved, since ProcessSplitAmounts finds its
                // rows by querying BANKTRX. Its changes are not reflected in banktrx_sum.
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    ProcessSplitAmounts();
                }
                #endregion
                string strReturn = string.Empty;
                // Both totals are converted to decimal and truncated, not rounded, to two decimals
                // before comparing. For example, banktrx_sum 4999.996 becomes 4999.99 and does not
                // match a NettWage of 5000.00.
                if ((Math.Floor(Convert.ToDecimal(banktrx_sum) * 100) / 100) != (Math.Floor(Convert.ToDecimal(lib.FltRound(NettWage, 2)) * 100) / 100))
                {
                    strReturn = "Bank amt not tally with NettWage";
                }
                else
                {
                    strReturn = "Success";
                }

                // The audit entry records the result string for the employee, period and cycle
                // whether or not the totals tally, using the session user id from
                // EPayrollSession.sUserId.
                AUDIT audit_1 = new AUDIT(CONNECTIONS, TRANSACTIONS);
                audit_1.Generate("BANKTRX", "EDIT BANKTRX FROM EMS_BANK UI", "", strReturn, Lorrerex.eSolution.ePayroll.EPayrollSession.sUserId, System.DateTime.Now, EMPCODE, "UPDATE", "UPDATE BANKTRX FROM EMS DETAIL", "BANKTRX", PERIOD, CYCLE);
                audit_1 = null;
                return strReturn;
            }
            catch (Exception ex)
            {
                AUDIT audit_1 = new AUDIT(CONNECTIONS, TRANSACTIONS);
                // The exception message is cut to its first 200 characters before being appended
                // to the audit text, and the exception is then thrown on to the caller.
                string strEx = ex.Message.Substring(0, Math.Min(ex.Message.Length, 200));
                audit_1.Generate("BANKTRX", "EDIT BANKTRX FROM EMS_BANK UI", "", "Failed to update BANKTRX." + strEx, Lorrerex.eSolution.ePayroll.EPayrollSession.sUserId, System.DateTime.Now, EMPCODE, "UPDATE", "UPDATE BANKTRX FROM EMS DETAIL", "BANKTRX", PERIOD, CYCLE);
                audit_1 = null;
                throw ex;
            }
        }
    }
}
