/*
 * Carries six values as plain get/set properties, two strings and four decimals, with no logic.
 */
#region "Namespace"
using Lorrerex.DbUtil;
using System.Data.SqlClient;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class eIR8AItem
    {
        private string _FORMIR8S;
        /// <summary>
        /// s19Other, s10Amount, s14Cpfee and s42ExcessVol keep the s prefix although they are
        /// decimal, and they default to 0m. The two string properties default to null.
        /// </summary>
        private decimal _19_OTHER;
        private decimal _10_AMOUNT;
        private string _BENEFITINKIND;
        private decimal _14_CPEE;
        private decimal _42_EXCESVOLEE;

        public string sFormIR8S
        {
            set { _FORMIR8S = value; }
            get { return _FORMIR8S; }
        }

        public decimal s19Other
        {
            set { _19_OTHER = value; }
            get { return _19_OTHER; }
        }

        public decimal s10Amount
        {
            set { _10_AMOUNT = value; }
            get { return _10_AMOUNT; }
        }

        public string sBenefitInKind
        {
            set { _BENEFITINKIND = value; }
            get { return _BENEFITINKIND; }
        }

        public decimal s14Cpfee
        {
            set { _14_CPEE = value; }
            get { return _14_CPEE; }
        }

        public decimal s42ExcessVol
        {
            set { _42_EXCESVOLEE = value; }
            get { return _42_EXCESVOLEE; }
        }
    }
}
