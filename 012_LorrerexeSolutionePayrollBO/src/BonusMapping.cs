using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class BonusMapping
    {
        [DataMember]
        public string BONU_CODE { get; set; } = string.Empty;

        [DataMember]
        public string EMP_TYPE { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();
    }
}
