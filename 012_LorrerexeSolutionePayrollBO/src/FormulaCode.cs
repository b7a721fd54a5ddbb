using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FormulaCode
    {
        public FormulaCode()
        {
        }

        public FormulaCode(Allowance allowance)
        {
            Allowance = allowance;
        }

        [DataMember]
        public Allowance Allowance { get; set; }

        [DataMember]
        public string VAID { get; set; } = string.Empty;
    }
}
