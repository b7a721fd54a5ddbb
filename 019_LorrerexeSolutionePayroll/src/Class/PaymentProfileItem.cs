/// <summary>
/// Summary description for PaymentProfileItem
/// </summary>
namespace Lorrerex.eSolution.ePayroll.Class
{
    /// <summary>
    /// Plain holder for payment report criteria and row values: cycle, period range and month,
    /// pay-code and employee-number From/To ranges plus separate Script strings, amounts, ordering,
    /// two grouping levels, an include flag, a remark and a multi-currency setting. Every property
    /// only stores and returns its field, so strings start null, numbers 0 and SSumAllow false, and
    /// nothing rejects a From value above its To value.
    /// </summary>
    public class PaymentProfileItem
    {

        private bool sSumAllow;
        private string strCycle;
        private string strPeriodFrom;
        private string strPeriodTo;
        private string strMonth;
        private string strPayCodeFrom;
        private string strPayCodeTo;
        /// <summary>
        /// PayCodeScript is stored apart from PayCodeFrom and PayCodeTo; nothing here derives one
        /// from the other, so a caller that fills only the script leaves the range null.
        /// </summary>
        private string strPayCodeScript;
        private string strPayCodeDescr;
        private string strEmpNoFrom;
        private string strEmpNoTo;
        /// <summary>
        /// EmpNoScript is likewise independent of EmpNoFrom and EmpNoTo; setting either side never
        /// changes the other.
        /// </summary>
        private string strEmpNoScript;
        private string strEmpName;
        /// <summary>
        /// AmtEE and AmtER are float, while PayrollProfileItem holds its amounts as decimal, so
        /// copying between them needs an explicit cast and whole units are lost above 16,777,216;
        /// for example 16777217 is stored as 16777216.
        /// </summary>
        private float fAmtEE;
        private float fAmtER;

        private string strOrderby;
        /// <summary>
        /// Grouping keys and their descriptions are separate fields; setting GroupBy1 leaves
        /// GroupDescr1 as it was, so both have to be set together.
        /// </summary>
        private string strGroupBy1;
        private string strGroupBy2;
        private string strGroupDescr1;
        private string strGroupDescr2;
        /// <summary>
        /// An int rather than a bool, so any number can be stored; no value is checked here.
        /// </summary>
        private int iIncludeFlag;
        private string strIsMultiCurrency;

        public bool SSumAllow
        {
            get { return sSumAllow; }
            set { sSumAllow = value; }
        }
        public string Cycle
        {
            get { return strCycle; }
            set { strCycle = value; }
        }
        public string PeriodFrom
        {
            get { return strPeriodFrom; }
            set { strPeriodFrom = value; }
        }
        public string PeriodTo
        {
            get { return strPeriodTo; }
            set { strPeriodTo = value; }
        }
        public string Month
        {
            get { return strMonth; }
            set { strMonth = value; }
        }
        public string PayCodeFrom
        {
            get { return strPayCodeFrom; }
            set { strPayCodeFrom = value; }
        }
        public string PayCodeTo
        {
            get { return strPayCodeTo; }
            set { strPayCodeTo = value; }
        }
        public string PayCodeScript
        {
            get { return strPayCodeScript; }
            set { strPayCodeScript = value; }
        }
        public string PayCodeDescr
        {
            get { return strPayCodeDescr; }
            set { strPayCodeDescr = value; }
        }
        public string EmpNoFrom
        {
            get { return strEmpNoFrom; }
            set { strEmpNoFrom = value; }
        }
        public string EmpNoTo
        {
            get { return strEmpNoTo; }
            set { strEmpNoTo = value; }
        }
        public string EmpNoScript
        {
            get { return strEmpNoScript; }
            set { strEmpNoScript = value; }
        }
        public string EmpName
        {
            get { return strEmpName; }
            set { strEmpName = value; }
        }
        public float AmtEE
        {
            get { return fAmtEE; }
            set { fAmtEE = value; }
        }
        public float AmtER
        {
            get { return fAmtER; }
            set { fAmtER = value; }
        }
        public string Orderby
        {
            get { return strOrderby; }
            set { strOrderby = value; }
        }

        public string GroupBy1
        {
            get { return strGroupBy1; }
            set { strGroupBy1 = value; }
        }

        public string GroupBy2
        {
            get { return strGroupBy2; }
            set { strGroupBy2 = value; }
        }
        public string GroupDescr1
        {
            get { return strGroupDescr1; }
            set { strGroupDescr1 = value; }
        }
        public string GroupDescr2
        {
            get { return strGroupDescr2; }
            set { strGroupDescr2 = value; }
        }
        public int IncludeFlag
        {
            get { return iIncludeFlag; }
            set { iIncludeFlag = value; }
        }

        /// <summary>
        /// Starts null like the other strings; it is the only field in this class declared next to
        /// its property.
        /// </summary>
        private string _printRemark;
        public string PrintRemark
        {
            get
            {
                return _printRemark;
            }
            set
            {
                _printRemark = value;
            }
        }

        /// <summary>
        /// The property name starts with a lowercase s and holds text, not a bool; since C# names
        /// are case-sensitive, callers must use sIsMultiCurrency exactly.
        /// </summary>
        public string sIsMultiCurrency
        {
            get { return strIsMultiCurrency; }
            set { strIsMultiCurrency = value; }
        }
    }

}
