/*
 * Computes every allowance paycode for one employee, period and cycle. GenerateScript builds a
 * fresh _SCRIPT_MAIN from the stored connection and transaction and asks it for the paycode rows
 * under "ALLOW". For each row it fetches the formula, evaluates it to a double and passes the
 * result to Update under the same category. The connection and transaction must therefore be set,
 * by constructor or property, before GenerateScript runs.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollScript.Core
{
    public class SCRIPT_ALLOWANCE
    {
        protected Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN _SM;
        private string _FORMULA;
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }
        public string FORMULA { get { return _FORMULA; } set { _FORMULA = value; } }
        public SCRIPT_ALLOWANCE()
        {
        }

        public SCRIPT_ALLOWANCE(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
        }

        public void GenerateScript(string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            DataTable dt = _SM.GetPaycodeList("ALLOW", sEMPCODE, sPERIOD, sCYCLE);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The field is cleared before each lookup because a ref argument need not be
                // assigned by the callee. Otherwise a paycode with no formula would reuse the
                // previous row's formula.
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[i]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    // Any exception from evaluation, conversion or Update is caught and ignored,
                    // so that paycode is skipped and the loop continues.
                    try
                    {
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[i]["PAYCODE"].ToString(), "ALLOW", VALUE);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
