/*
 * Runs four passes for one employee, period and cycle, in the order "ABSENT", "NPL_DAY",
 * "NPL_HOUR" and "LEAVE". Each pass builds a new _SCRIPT_MAIN from the same connection and
 * transaction and fetches that category's paycode rows. It then evaluates each row's formula and
 * calls Update with the pass's category. Because the passes share the transaction and run in
 * sequence, values written under an earlier category are already in place when a later pass
 * evaluates its formulas. All four loops follow the same steps and differ only in the category
 * string.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollScript.Core
{
    public class SCRIPT_LEAVE
    {
        protected Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN _SM;
        private string _FORMULA;
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }
        public string FORMULA { get { return _FORMULA; } set { _FORMULA = value; } }
        public SCRIPT_LEAVE()
        {
        }

        public SCRIPT_LEAVE(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
        }

        public void GenerateScript(string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            // Reused for every pass. Each pass replaces it with its own category's rows before
            // looping.
            DataTable dt = null;

            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            // First pass: "ABSENT" paycodes, whose values are passed to Update before any other
            // pass in this class runs.
            dt = _SM.GetPaycodeList("ABSENT", sEMPCODE, sPERIOD, sCYCLE);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each row starts from an empty formula because the ref argument need not be
                // assigned. A paycode without a formula then skips evaluation instead of reusing
                // the previous one.
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[i]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    // A failure here is swallowed, so that paycode gets no Update and the loop
                    // goes on.
                    try
                    {
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[i]["PAYCODE"].ToString(), "ABSENT", VALUE);
                    }
                    catch
                    {
                    }
                }

            }

            // A fresh instance is created for each pass. Apart from the category, every call in
            // this pass matches the first one.
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            dt = _SM.GetPaycodeList("NPL_DAY", sEMPCODE, sPERIOD, sCYCLE);
            // The loop index is j here and i in the other passes; the index name carries no
            // meaning.
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[j]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    try
                    {
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[j]["PAYCODE"].ToString(), "NPL_DAY", VALUE);
                    }
                    catch
                    {
                    }
                }

            }

            // Third pass: "NPL_HOUR" paycodes, run after both day-based passes.
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            dt = _SM.GetPaycodeList("NPL_HOUR", sEMPCODE, sPERIOD, sCYCLE);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[i]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    try
                    {
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[i]["PAYCODE"].ToString(), "NPL_HOUR", VALUE);
                    }
                    catch
                    {
                    }
                }
            }

            // Last pass: "LEAVE" paycodes. VALUE from earlier passes is always overwritten before
            // it is used.
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            dt = _SM.GetPaycodeList("LEAVE", sEMPCODE, sPERIOD, sCYCLE);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[i]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    try
                    {
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[i]["PAYCODE"].ToString(), "LEAVE", VALUE);
                    }
                    catch
                    {
                    }
                }

            }

        }
    }
}
