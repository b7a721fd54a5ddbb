/*
 * Carries one job-costing line as a data contract with private backing fields and no logic:
 * employee code, period, cycle, allowance code, rate, amount, cost centre and related values.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class JobCostingInterface
    {
        /// <summary>
        /// These initializers give a newly constructed object empty strings, zeros and
        /// DateTime.MinValue instead of null; DataContractSerializer runs neither constructors nor
        /// field initializers when deserializing, so members missing from the input come back as
        /// null or default.
        /// </summary>
        private string m_EmpCode = string.Empty;
        private string m_Period = string.Empty;
        private string m_Cycle = string.Empty;
        private string m_AllowCode = string.Empty;
        private decimal m_Rate = 0;
        private decimal m_Feq = 0;
        private decimal m_Amount = 0;
        private string m_SocurceDoc = string.Empty;
        private DateTime m_PDate = DateTime.MinValue;
        private string m_CostCenter = string.Empty;
        private string m_Descr = string.Empty;
        private string m_Department = string.Empty;
        private int m_ID = 0;

        public JobCostingInterface()
        { }

        /// <summary>
        /// Only members marked DataMember take part in data-contract serialization, so the private
        /// fields themselves are not serialized.
        /// </summary>
        [DataMember] public string EmpCode { get => m_EmpCode; set => m_EmpCode = value; }
        [DataMember] public string Period { get => m_Period; set => m_Period = value; }
        [DataMember] public string Cycle { get => m_Cycle; set => m_Cycle = value; }
        [DataMember] public string AllowCode { get => m_AllowCode; set => m_AllowCode = value; }
        [DataMember] public decimal Rate { get => m_Rate; set => m_Rate = value; }
        [DataMember] public decimal Feq { get => m_Feq; set => m_Feq = value; }
        /// <summary>
        /// Stored independently; nothing here multiplies Rate by Feq to produce Amount.
        /// </summary>
        [DataMember] public decimal Amount { get => m_Amount; set => m_Amount = value; }
        [DataMember] public string SocurceDoc { get => m_SocurceDoc; set => m_SocurceDoc = value; }
        [DataMember] public DateTime PDate { get => m_PDate; set => m_PDate = value; }
        [DataMember] public string CostCenter { get => m_CostCenter; set => m_CostCenter = value; }
        [DataMember] public string Descr { get => m_Descr; set => m_Descr = value; }
        [DataMember] public string Department { get => m_Department; set => m_Department = value; }
        [DataMember] public int ID { get => m_ID; set => m_ID = value; }
    }
}
