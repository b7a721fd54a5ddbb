/*
 * Holds the filter settings for a total-paid-out query as plain strings: from/to bounds for
 * period, employee number, department and cost centre, plus a cycle, two grouping keys and an
 * ordering key. Each property only reads or writes its backing field, so nothing is validated or
 * converted here, and every value stays null until it is set.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Class
{
    public class TotalPaidOutProfileItem
    {
        /// <summary>
        /// The from/to pairs are separate fields: nothing requires a From value to sort before its
        /// To value, or both halves of a pair to be set.
        /// </summary>
        private string sPeriodFrom;
        private string sPeriodTo;
        private string sEmpNoFrom;
        private string sEmpNoTo;
        private string sDepFrom;
        private string sDepTo;
        private string sCostCentreFrom;
        private string sCostCentreTo;
        private string sCycle;
        private string sGroupby1;
        private string sGroupby2;
        private string sOrderby;

        public string PeriodFrom
        {
            set { sPeriodFrom = value; }
            get { return sPeriodFrom; }
        }

        public string PeriodTo
        {
            set { sPeriodTo = value; }
            get { return sPeriodTo; }
        }

        public string EmpNoFrom
        {
            set { sEmpNoFrom = value; }
            get { return sEmpNoFrom; }
        }

        public string EmpNoTo
        {
            set { sEmpNoTo = value; }
            get { return sEmpNoTo; }
        }

        public string DepFrom
        {
            set { sDepFrom = value; }
            get { return sDepFrom; }
        }

        public string DepTo
        {
            set { sDepTo = value; }
            get { return sDepTo; }
        }

        public string CostCentreFrom
        {
            set { sCostCentreFrom = value; }
            get { return sCostCentreFrom; }
        }

        public string CostCentreTo
        {
            set { sCostCentreTo = value; }
            get { return sCostCentreTo; }
        }

        public string Cycle
        {
            set { sCycle = value; }
            get { return sCycle; }
        }

        public string Groupby1
        {
            set { sGroupby1 = value; }
            get { return sGroupby1; }
        }

        public string Groupby2
        {
            set { sGroupby2 = value; }
            get { return sGroupby2; }
        }

        public string Orderby
        {
            set { sOrderby = value; }
            get { return sOrderby; }
        }

    }
}
