/*
 * Computes every "SHIFT" paycode for one employee, period and cycle. GenerateScript builds a new
 * _SCRIPT_MAIN from the stored connection and transaction and loads that category's paycode rows.
 * It evaluates each row's formula to a double and passes the value to Update under "SHIFT". The
 * connection and transaction must be in place before GenerateScript runs.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollScript.Core
{
    public class SCRIPT_SHIFT
    {
        protected Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN _SM;

        private string _FORMULA;
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }
        public string FORMULA { get { return _FORMULA; } set { _FORMULA = value; } }
        public SCRIPT_SHIFT()
        {
        }

        public SCRIPT_SHIFT(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
        }

        public void GenerateScript(string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            DataTable dt = _SM.GetPaycodeList("SHIFT", sEMPCODE, sPERIOD, sCYCLE);
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // Reset for each row because the ref argument need not be assigned. Otherwise an
                // earlier paycode's formula would be evaluated for a paycode that has none.
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[i]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    // Exceptions here are caught and dropped, so a failing paycode gets no Update
                    // while the rest are still processed.
                    try
                    {
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[i]["PAYCODE"].ToString(), "SHIFT", VALUE);
                    }
                    catch
                    {
                    }
                }
            }

        }
    }
}
