/*
 * Drives payroll calculation for one employee and also answers single-paycode value queries.
 * GenerateScript builds the six category scripts on the shared connection and transaction and runs
 * them in a fixed order. The GetValue methods each build a new _SCRIPT_MAIN and fetch a formula
 * for one paycode. They evaluate it and return 0 when there is no formula or evaluation throws.
 * ISENCRYPT_MyDB is copied into the new instance by most of them, and RateType is refreshed from
 * it by the two employee-value lookups.
 */
using System;
using System.Data;
using System.Globalization;

namespace Lorrerex.PayrollScript.Core
{
    public class SCRIPT_MAIN
    {
        protected Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN _SM;
        private SCRIPT_BASIC Basic;
        private SCRIPT_OT OT;
        private SCRIPT_SHIFT Shift;
        private SCRIPT_RESTDAY Restday;
        private SCRIPT_LEAVE Leave;
        private SCRIPT_ALLOWANCE Allowance;
        private string _FORMULA;
        private IDbConnection _CONNECTIONS;
        private IDbTransaction _TRANSACTIONS;
        public string FORMULA { get { return _FORMULA; } set { _FORMULA = value; } }
        public IDbConnection CONNECTIONS { get { return _CONNECTIONS; } set { _CONNECTIONS = value; } }
        public IDbTransaction TRANSACTIONS { get { return _TRANSACTIONS; } set { _TRANSACTIONS = value; } }

        /// <summary>
        /// Defaults to "F". Most methods copy it into each new _SCRIPT_MAIN before looking up
        /// formulas, so it must be set before those calls.
        /// </summary>
        public string ISENCRYPT_MyDB = "F";

        public double Frequency = 0;
        /// <summary>
        /// Refreshed only by the two employee-value lookups, so it reflects whichever of them ran
        /// last.
        /// </summary>
        public string RateType = string.Empty; 

        public SCRIPT_MAIN()
        {
        }

        public SCRIPT_MAIN(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            _CONNECTIONS = CONNECTIONS;
            _TRANSACTIONS = TRANSACTIONS;
        }

        /// <summary>
        /// The category scripts run in this order on one connection and transaction: basic,
        /// overtime, shift, rest day, leave, allowance. Later categories can see what earlier ones
        /// passed to Update within the same transaction.
        /// </summary>
        public void GenerateScript(string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            Basic = new SCRIPT_BASIC(_CONNECTIONS, _TRANSACTIONS);
            OT = new SCRIPT_OT(_CONNECTIONS, _TRANSACTIONS);
            Shift = new SCRIPT_SHIFT(_CONNECTIONS, _TRANSACTIONS);
            Restday = new SCRIPT_RESTDAY(_CONNECTIONS, _TRANSACTIONS);
            Leave = new SCRIPT_LEAVE(_CONNECTIONS, _TRANSACTIONS);
            Allowance = new SCRIPT_ALLOWANCE(_CONNECTIONS, _TRANSACTIONS);
            Basic.GenerateScript(sEMPCODE, sPERIOD, sCYCLE);
            OT.GenerateScript(sEMPCODE, sPERIOD, sCYCLE);
            Shift.GenerateScript(sEMPCODE, sPERIOD, sCYCLE);
            Restday.GenerateScript(sEMPCODE, sPERIOD, sCYCLE);
            Leave.GenerateScript(sEMPCODE, sPERIOD, sCYCLE);
            Allowance.GenerateScript(sEMPCODE, sPERIOD, sCYCLE);
        }

        /// <summary>
        /// Returns the employee value of one paycode via GetFormulaAllowCode, which is keyed by
        /// paycode and period only. The result is 0 if no formula is found or evaluation throws.
        /// </summary>
        public double GetValueFromFormulaCode(string sPAYCODE, string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            _SM.ISENCRYPT_MyDB = ISENCRYPT_MyDB;
            _FORMULA = "";
            _SM.GetFormulaAllowCode(sPAYCODE, sPERIOD, ref _FORMULA);

            // HSIP/SHIP
            if (sPAYCODE == "2104" || sPAYCODE == "2119")
            {
                decimal HSIP = 0;
                decimal SHIP = 0;
                // Fills HSIP and SHIP by ref from GetFreeField for this employee. They start at 0,
                // so an unassigned value leaves the formula unchanged.
                _SM.GetFreeField(sEMPCODE, true, ref HSIP, ref SHIP);
                // Scales the formula by a percentage. For example, formula "X" with HSIP 50
                // becomes "X * 0.5". InvariantCulture keeps the decimal point as "." whatever the
                // thread culture is.
                if (sPAYCODE == "2104" && HSIP != 0 && _FORMULA.Trim() != string.Empty)
                    _FORMULA = _FORMULA + " * " + ((HSIP / 100)).ToString(CultureInfo.InvariantCulture);
                if (sPAYCODE == "2119" && SHIP != 0 && _FORMULA.Trim() != string.Empty)
                    _FORMULA = _FORMULA + " * " + ((SHIP / 100)).ToString(CultureInfo.InvariantCulture);
            }


            if (_FORMULA != null && _FORMULA.Trim() != "")
            {
                try
                {
                    // A conversion or evaluation failure is swallowed and VALUE stays 0.
                    VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                }
                catch (Exception)
                {
                }
            }

            // Read even when no formula was evaluated, so it takes whatever the new instance
            // holds.
            RateType = _SM.RateType; 

            // For these paycodes the value is cut toward zero at three decimals. For example,
            // 12.34567 becomes 12345.67 after scaling, truncates to 12345, and yields 12.345.
            // Likewise -1.2345 gives -1.234.
            if(sPAYCODE == "ESPP" || sPAYCODE =="VEIP")
                VALUE = Math.Truncate(VALUE * 1000) / 1000;

            return VALUE;
        }

        /// <summary>
        /// Uses GetFormulaCode, which also takes the cycle and employee. ISENCRYPT_MyDB is not
        /// copied here, so the new instance keeps its own default.
        /// </summary>
        public double GetValueFromFormulaCodeWithEmpCode(string sPAYCODE, string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            _FORMULA = "";
            _SM.GetFormulaCode(sPAYCODE, sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
            if (_FORMULA != null && _FORMULA.Trim() != "")
            {
                try
                {
                    VALUE = Convert.ToDouble(_SM.GetEEValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                }
                catch
                {
                }
            }

            RateType = _SM.RateType;

            return VALUE;
        }

        /// <summary>
        /// Same lookup as the per-employee version, but evaluates through GetERValuesFromFormula.
        /// It does not update RateType.
        /// </summary>
        public double GetValueERFromFormulaCode(string sPAYCODE, string sEMPCODE, string sPERIOD, string sCYCLE)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            _SM.ISENCRYPT_MyDB = ISENCRYPT_MyDB;
            _FORMULA = "";
            _SM.GetFormulaCode(sPAYCODE, sPERIOD, sCYCLE, sEMPCODE, ref _FORMULA);
            if (_FORMULA != null && _FORMULA.Trim() != "")
            {
                try
                {
                    VALUE = Convert.ToDouble(_SM.GetERValuesFromFormula(_FORMULA, sPERIOD, sCYCLE, sEMPCODE));
                }
                catch
                { }
            }
            return VALUE;
        }

        /// <summary>
        /// Evaluates a formula passed in directly against a reference salary, with no paycode
        /// lookup. A null or blank formula, or any exception, returns 0.
        /// </summary>
        public double GetValueFromFormulaCode(string sFormula, double ReferenceSalary)
        {
            double VALUE = 0;
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            _SM.ISENCRYPT_MyDB = ISENCRYPT_MyDB;
            if (sFormula != null && sFormula.Trim() != "")
            {
                try
                {
                    VALUE = Convert.ToDouble(_SM.GetValueEEForCustomization(sFormula, ReferenceSalary));
                }
                catch
                {
                }
            }
            return VALUE;
        }

        /// <summary>
        /// Looks up the allowance formula for the paycode and period and returns it through Formula
        /// even when the result is false. The result comes from IsVA000 on that formula.
        /// </summary>
        public bool IsVa000(string sPAYCODE, string sPERIOD, ref string Formula) 
        {
            _SM = new Lorrerex.PayrollScript.Adapter._SCRIPT_MAIN(_CONNECTIONS, _TRANSACTIONS);
            _SM.ISENCRYPT_MyDB = ISENCRYPT_MyDB;
            Formula = "";
            _SM.GetFormulaAllowCode(sPAYCODE, sPERIOD, ref Formula);
            if (Formula != null && Formula.Trim() != "")
            {
                try
                {
                    // An exception from the check falls through to false.
                    return _SM.IsVA000(Formula);
                }
                catch
                { }
            }

            return false;        
        }

    }
}
