/*
 * Promotes an employee's trial bonus transactions to final ones for the instance's current PERIOD
 * and CYCLE. It also provides helpers that check whether an allowance is prorated, delete an
 * employee's bank transactions and return a pay summary, which is currently always an empty
 * DataSet. Every database call uses the shared CONNECTIONS and TRANSACTIONS, so all the work runs
 * inside whatever transaction the caller has opened.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using ObjectLayer;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        public double FREQUENCY { get; set; }

        /// <summary>
        /// Works in two passes. First it deletes the employee's _YTDEMPL rows for PERIOD and CYCLE.
        /// Then it reads the 'T' transactions and, for each one whose PAYCODE starts with "BONU",
        /// writes a matching 'F' row. It updates the 'F' row if one already exists and adds a new
        /// one otherwise. Any exception is caught and gives false, and rows saved before that
        /// exception are not undone here.
        /// </summary>
        public bool ConvertTrialBonus(string EMPCODE)
        {
            bool bReturn = false;
            try
            {
                _YTDEMPL tblYtdempl = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
                // If LoadByKey finds nothing, the delete pass is skipped entirely.
                if (tblYtdempl.LoadByKey(EMPCODE, PERIOD, CYCLE))
                {
                    tblYtdempl.Rewind();
                    int i = 0;

                    // The loop stops only when RowCount reaches zero, so every pass of delete plus
                    // Save must shrink the row count.
                    while (tblYtdempl.RowCount > 0)
                    {
                        tblYtdempl.ID = tblYtdempl.ID;

                        tblYtdempl.DeleteCurrentRow();
                        tblYtdempl.Save();
                        tblYtdempl.MoveNext();

                        i += 1;
                    }

                }

                tblYtdempl = null;

                _P_DTRXAW tblP_Dtrxaw_trans = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                _P_DTRXAW tblP_Dtrxaw_confirm = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

                if (tblP_Dtrxaw_trans.LoadByKey(PERIOD, CYCLE, EMPCODE, 'T'))
                {
                    tblP_Dtrxaw_trans.Rewind();
                    for (int i = 0; i < tblP_Dtrxaw_trans.RowCount; i++ )
                    {
                        // Substring(0, 4) throws for codes shorter than four characters, such as
                        // "BON", so they are skipped here before the prefix test.
                        if (tblP_Dtrxaw_trans.PAYCODE.Length >= 4)
                        {
                            if (tblP_Dtrxaw_trans.PAYCODE.Substring(0, 4) == "BONU")
                            {
                                // Clears the confirm table before each lookup so rows loaded for
                                // the previous bonus paycode don't carry over into this one.
                                if (tblP_Dtrxaw_confirm != null && tblP_Dtrxaw_confirm.RowCount > 0) tblP_Dtrxaw_confirm.ClearDataSet();
                                // Looks up an existing final row with the same paycode. If one is
                                // found, its fields are overwritten with the trial values.
                                // Otherwise a new row is built in the else branch.
                                if (tblP_Dtrxaw_confirm.LoadByKey(PERIOD, CYCLE, EMPCODE, tblP_Dtrxaw_trans.PAYCODE, 'F'))
                                {
                                    tblP_Dtrxaw_confirm.ID = tblP_Dtrxaw_confirm.ID;
                                    tblP_Dtrxaw_confirm.PERIOD = tblP_Dtrxaw_trans.PERIOD;
                                    tblP_Dtrxaw_confirm.CYCLE = tblP_Dtrxaw_trans.CYCLE;
                                    tblP_Dtrxaw_confirm.EMPCODE = tblP_Dtrxaw_trans.EMPCODE;
                                    tblP_Dtrxaw_confirm.PAYCODE = tblP_Dtrxaw_trans.PAYCODE;
                                    tblP_Dtrxaw_confirm.AMT_EE = tblP_Dtrxaw_trans.AMT_EE;
                                    tblP_Dtrxaw_confirm.RATE = tblP_Dtrxaw_trans.RATE;
                                    tblP_Dtrxaw_confirm.DESCR = tblP_Dtrxaw_trans.DESCR;
                                    tblP_Dtrxaw_confirm.NO = tblP_Dtrxaw_trans.NO;
                                    tblP_Dtrxaw_confirm.FREQUENCY = tblP_Dtrxaw_trans.FREQUENCY;
                                    tblP_Dtrxaw_confirm.BATCH_GROUP = tblP_Dtrxaw_trans.BATCH_GROUP;
                                    tblP_Dtrxaw_confirm.TRIAL_RUN = tblP_Dtrxaw_confirm.TRIAL_RUN;
                                    tblP_Dtrxaw_confirm.Save(1);
                                }
                                else
                                {
                                    tblP_Dtrxaw_confirm.AddNew();
                                    tblP_Dtrxaw_confirm.PERIOD = tblP_Dtrxaw_trans.PERIOD;
                                    tblP_Dtrxaw_confirm.CYCLE = tblP_Dtrxaw_trans.CYCLE;
                                    tblP_Dtrxaw_confirm.EMPCODE = tblP_Dtrxaw_trans.EMPCODE;
                                    tblP_Dtrxaw_confirm.PAYCODE = tblP_Dtrxaw_trans.PAYCODE;
                                    tblP_Dtrxaw_confirm.AMT_EE = tblP_Dtrxaw_trans.AMT_EE;
                                    tblP_Dtrxaw_confirm.RATE = tblP_Dtrxaw_trans.RATE;
                                    tblP_Dtrxaw_confirm.DESCR = tblP_Dtrxaw_trans.DESCR;
                                    tblP_Dtrxaw_confirm.NO = tblP_Dtrxaw_trans.NO;
                                    tblP_Dtrxaw_confirm.FREQUENCY = tblP_Dtrxaw_trans.FREQUENCY;
                                    tblP_Dtrxaw_confirm.BATCH_GROUP = tblP_Dtrxaw_trans.BATCH_GROUP;
                                    // Marks new rows "F", matching the key used in the lookup
                                    // above. A later run therefore finds and updates this row
                                    // instead of adding a second one.
                                    tblP_Dtrxaw_confirm.TRIAL_RUN = "F";
                                    tblP_Dtrxaw_confirm.Save(1);
                                }
                            }
                        }
                        // Advances the cursor on every pass, including non-bonus rows, so the for
                        // counter and the current row stay in step.
                        tblP_Dtrxaw_trans.MoveNext();
                    }
                }

                tblP_Dtrxaw_trans = null;
                tblP_Dtrxaw_confirm = null;
                bReturn = true;
            }
            catch (Exception ex)
            {
                string v_msg = ex.Message.ToString();
            }

            return bReturn;
        }

        /// <summary>
        /// Returns true only when an allowance record exists for the code and year and its
        /// IS_PRORATE value, trimmed and uppercased, is "T". For example, " t " gives true, while a
        /// missing record gives false.
        /// </summary>
        public bool IsProrated(string ALLOW_CODE, string YEAR)
        {
            bool bReturn = false;

            _ALLOWNCE tblAllowance = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (tblAllowance.LoadByKey(ALLOW_CODE, YEAR))
            {
                if (tblAllowance.IS_PRORATE.Trim().ToUpper() == "T") bReturn = true;
                else bReturn = false;
            }
            tblAllowance = null;

            return bReturn;
        }

        /// <summary>
        /// Deletes every BANKTRX row for the employee in the given period and cycle and returns
        /// ExecuteNonQuery's result. The PERIOD and CYCLE arguments here shadow the instance values
        /// used by ConvertTrialBonus.
        /// </summary>
        public bool ClearAllBankTrx(string EMPCODE, string PERIOD, string CYCLE)
        {
            bool bReturn = false;

            DbConnect _db = new DbConnect();
            _db.dbConn = CONNECTIONS;
            _db.dbTrans = TRANSACTIONS;

            //Delete
            Dictionary<string, object>_params = new Dictionary<string, object>();
            _params.Add("EMPCODE", EMPCODE);
            _params.Add("PERIOD", PERIOD);
            _params.Add("CYCLE", CYCLE);
            // Values are bound as named parameters, and GetParamSyntax supplies the marker that
            // goes before each name in the SQL text.
            bReturn = _db.ExecuteNonQuery("DELETE FROM BANKTRX WHERE PERIOD=" + _db.GetParamSyntax() + "PERIOD " +
                                                    "AND CYCLE=" + _db.GetParamSyntax() + "CYCLE " +
                                                    "AND EMPCODE=" + _db.GetParamSyntax() + "EMPCODE", true, _params);
            _db = null;

            return bReturn;
        }

        /// <summary>
        /// Ignores its arguments and returns a new, empty DataSet.
        /// </summary>
        public DataSet GetPaySummary(string EMPCODE, string PERIOD, string CYCLE)
        {
            return new DataSet();
        }

    }
}
