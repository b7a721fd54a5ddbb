/*
 * Computes every "OVERTIME" paycode for one employee, period and cycle. GenerateScript builds a
 * new _SCRIPT_MAIN from the stored connection and transaction and loads that category's paycode
 * rows. It evaluates each row's formula to a double and passes it to Update under "OVERTIME". The
 * connection and transaction must be set before GenerateScript is called.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollScript.Core
{
    public class SCRIPT_OT
    {
        protected Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN _SM;
        private string _FORMULA;
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }
        public string FORMULA { get { return _FORMULA; } set { _FORMULA = value; } }
        public SCRIPT_OT()
        {
        }

        public SCRIPT_OT(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
        }

        public void GenerateScript(string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            DataTable dt = _SM.GetPaycodeList("OVERTIME", sEMPCODE, sPERIOD, sCYCLE);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Reset per row since the ref argument need not be assigned. A paycode with no
                // formula then skips evaluation rather than reusing the prior row's formula.
                _FORMULA = "";
                _SM.GetFormulaCode(dt.Rows[i]["PAYCODE"].ToString(), sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
                if (_FORMULA != null && _FORMULA.Trim() != "")
                {
                    // Any exception from evaluation, conversion or Update is ignored, leaving this
                    // paycode without an Update and continuing the loop.
                    try
                    {
                        VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                        _SM.Update(sPERIOD, sCYCLE, sEMPCODE, dt.Rows[i]["PAYCODE"].ToString(), "OVERTIME", VALUE);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
