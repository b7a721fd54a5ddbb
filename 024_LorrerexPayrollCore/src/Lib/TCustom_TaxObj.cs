namespace Lorrerex.PayrollCore.Lib
{
    /// <summary>
    /// Holds per-code tax limit data: a code, its maximum limit, the amount accumulated so far and
    /// the current month's amounts. All values start at zero, false or empty.
    /// </summary>
    public class TCustom_TaxObj
    {
        private string _FCode = string.Empty;
        private bool _FIsGroupCode = false;
        /// <summary>
        /// Read as a cap in the limit calculation; zero is the default until one is set.
        /// </summary>
        private double _FMaxLimit = 0;
        private double _FAccumulateAmt = 0;
        private double _FCurrMth_Amt = 0;
        private double _FCurrMth_Amt_Allow = 0;
        private bool _isADDPAY = false;

        public TCustom_TaxObj()
        {
        }

        public string FCode
        {
            get { return _FCode; }
            set { _FCode = value; }
        }

        public bool FIsGroupCode
        {
            get { return _FIsGroupCode; }
            set { _FIsGroupCode = value; }
        }

        public double FMaxLimit
        {
            get { return _FMaxLimit; }
            set { _FMaxLimit = value; }
        }

        public double FAccumulateAmt
        {
            get { return _FAccumulateAmt; }
            set { _FAccumulateAmt = value; }
        }

        public double FCurrMth_Amt
        {
            get { return _FCurrMth_Amt; }
            set { _FCurrMth_Amt = value; }
        }

        public double FCurrMth_Amt_Allow
        {
            get { return _FCurrMth_Amt_Allow; }
            set { _FCurrMth_Amt_Allow = value; }
        }

        public bool isADDPAY
        {
            get { return _isADDPAY; }
            set { _isADDPAY = value; }
        }
    }
}
