/*
 * Holds six decimal totals as plain get/set properties with no logic. The implicit default
 * constructor leaves each total at 0m until a caller assigns it.
 */
#region "Namespace"
using System.Data.SqlClient;
using Lorrerex.DbUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class IR8STotal
    {
        /// <summary>
        /// decimal keeps base-ten amounts exact, so adding 0.1m ten times gives exactly 1.0m.
        /// </summary>
        private decimal _OWAGETOTAL;
        private decimal _CPFEETOTAL;
        private decimal _CPFERTOTAL;
        private decimal _AWAGETOTAL;
        private decimal _CPFAERTOTAL;
        private decimal _CPAAEETOTAL;

        public decimal dOwageTotal
        {
            set { _OWAGETOTAL = value; }
            get { return _OWAGETOTAL; }
        }

        public decimal dCpfeeTotal
        {
            set { _CPFEETOTAL = value; }
            get { return _CPFEETOTAL; }
        }

        public decimal dCpfErTotal
        {
            set { _CPFERTOTAL = value; }
            get { return _CPFERTOTAL; }
        }

        public decimal dAwageTotal
        {
            set { _AWAGETOTAL = value; }
            get { return _AWAGETOTAL; }
        }

        public decimal dCpfAerTotal
        {
            set { _CPFAERTOTAL = value; }
            get { return _CPFAERTOTAL; }
        }

        public decimal dCpfAeeTotal
        {
            // dCpfAeeTotal reads and writes _CPAAEETOTAL, whose spelling differs from the property
            // name.
            set { _CPAAEETOTAL = value; }
            get { return _CPAAEETOTAL; }
        }
    }
}
