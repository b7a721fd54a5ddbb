/*
 * Computes every "WAGES" paycode for one employee, period and cycle. GenerateScript builds a new
 * _SCRIPT_MAIN from the stored connection and transaction and loads that category's paycode rows.
 * It then evaluates each row's formula to a double and calls Update with the same paycode and
 * category. FORMULA is left holding the formula of the last row processed.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollScript.Core
{
    public class SCRIPT_BASIC
    {
        protected Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN _SM;
        private string _FORMULA;
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }
        public string FORMULA { get { return _FORMULA; } set { _FORMULA = value; } }
        public SCRIPT_BASIC()
        {
        }

        public SCRIPT_BASIC(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
        }

        public void GenerateScript(string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            DataTable dt = _SM.GetPaycodeList("WAGES", sEMPCODE, sPERIOD, sCYCLE);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The field is reset per row because GetFormulaCode takes it by ref and need not
                // assign it. A stale formula from an earlier paycode would otherwise be evaluated
                // again.
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[i]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    try
                    {
                        // If the result cannot be converted, or Update throws, the empty catch
                        // drops this paycode and moves on to the next row.
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[i]["PAYCODE"].ToString(), "WAGES", VALUE);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
