/*
 * Holds a set of selections, switches, totals and query strings as plain properties: a cycle,
 * employee, department and cost-centre choice, a current and a compare period, a pay code, two
 * zero settings, three include switches, a volu setting, a grouping key, three totals and three
 * query strings. Every property simply reads and writes its own private field, with no checks,
 * conversions or defaults beyond the language ones. Whoever fills an instance is therefore
 * responsible for giving it valid values.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
    public class AllowReconcilProfileItem
    {
        private string strCycle;
        private string strEmp;
        private string strDept;
        private string strCostCentre;
        private string strCurrentPeriod;
        private string strComparePeriod;
        private string sPayCode;
        private string sZeroMonth;
        private string sZeroVariance;
        private string sVoluActive;
        private string sGroupBy;
        /// <summary>
        /// Despite the s prefix, these three include fields are bool, so an instance whose switches
        /// are never set reports false for employer, employee and volu inclusion.
        /// </summary>
        private bool sIncludeER;
        private bool sIncludeEE;
        private bool sIncludeVolu;
        /// <summary>
        /// The three totals are double and start at 0; nothing here adds to them, so any
        /// accumulation happens in the caller.
        /// </summary>
        private double dGrantTotal1;
        private double dGrantTotal2;
        private double dGrantTotalV;
        /// <summary>
        /// The three query strings start as null rather than an empty string; C# concatenation
        /// treats null as empty, but calling a method on one before it is set throws.
        /// </summary>
        private string _xquery;
        private string _uquery;
        private string _wquery;

        public string Cycle
        {
            set { strCycle = value; }
            get { return strCycle; }
        }

        public string Emp
        {
            set { strEmp = value; }
            get { return strEmp; }
        }

        public string Dept
        {
            set { strDept = value; }
            get { return strDept; }
        }

        public string CostCentre
        {
            set { strCostCentre = value; }
            get { return strCostCentre; }
        }

        public string CurrentPeriod
        {
            set { strCurrentPeriod = value; }
            get { return strCurrentPeriod; }
        }

        public string ComparePeriod
        {
            set { strComparePeriod = value; }
            get { return strComparePeriod; }
        }

        public string PayCode
        {
            set { sPayCode = value; }
            get { return sPayCode; }
        }

        /// <summary>
        /// ZeroMonth and ZeroVariance are free strings rather than flags, so any text is accepted
        /// and its meaning lies with whoever reads the value.
        /// </summary>
        public string ZeroMonth
        {
            set { sZeroMonth = value; }
            get { return sZeroMonth; }
        }

        public string ZeroVariance
        {
            set { sZeroVariance = value; }
            get { return sZeroVariance; }
        }

        public bool IncludeEmployer
        {
            set { sIncludeER = value; }
            get { return sIncludeER; }
        }

        public bool IncludeEmployee
        {
            set { sIncludeEE = value; }
            get { return sIncludeEE; }
        }

        public bool IncludeVolu
        {
            set { sIncludeVolu = value; }
            get { return sIncludeVolu; }
        }

        public string VoluActive
        {
            set { sVoluActive = value; }
            get { return sVoluActive; }
        }

        public string GroupBy
        {
            set { sGroupBy = value; }
            get { return sGroupBy; }
        }

        /// <summary>
        /// The GrandTotal properties map onto fields spelled dGrantTotal; renaming either side
        /// means keeping each pair matched.
        /// </summary>
        public double GrandTotal1
        {
            set { dGrantTotal1 = value; }
            get { return dGrantTotal1; }
        }

        public double GrandTotal2
        {
            set { dGrantTotal2 = value; }
            get { return dGrantTotal2; }
        }

        public double GrandTotalV
        {
            set { dGrantTotalV = value; }
            get { return dGrantTotalV; }
        }

        public string Xquery
        {
            get { return _xquery; }
            set { _xquery = value; }
        }

        public string Uquery
        {
            get { return _uquery; }
            set { _uquery = value; }
        }

        public string Wquery
        {
            get { return _wquery; }
            set { _wquery = value; }
        }
    }
}
