/*
 * Carries four employee counts as a data contract: ACTIVE, NEWHIRED, LASTPAY and RESIGN, each an
 * int that starts at 0. Nothing here derives one count from another or rejects negative values.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContractAttribute]
    public class EmployeeStatusCount
    {
        /// <summary>
        /// Each count defaults to 0, so a payload that omits one still reads 0.
        /// </summary>
        private int m_ActiveCount = 0;
        private int m_NewHiredCount = 0;
        private int m_LastPaymentCount = 0;
        private int m_ResignCount = 0;

        public EmployeeStatusCount()
        {

        }

        [DataMemberAttribute]
        public int ACTIVE
        {
            get { return this.m_ActiveCount; }
            set { this.m_ActiveCount = value; }
        }

        [DataMemberAttribute]
        public int NEWHIRED
        {
            get { return this.m_NewHiredCount; }
            set { this.m_NewHiredCount = value; }
        }

        [DataMemberAttribute]
        public int LASTPAY
        {
            get { return this.m_LastPaymentCount; }
            set { this.m_LastPaymentCount = value; }
        }

        [DataMemberAttribute]
        public int RESIGN
        {
            get { return this.m_ResignCount; }
            set { this.m_ResignCount = value; }
        }
    }
}
