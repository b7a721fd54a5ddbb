using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class INDO_TAX_OBJ
    {
        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public double JAMSOS_EE { get; set; }

        [DataMember]
        public double JAMSOS_ER { get; set; }

        [DataMember]
        public double JAMSOS_IT { get; set; }

        [DataMember]
        public decimal Jkn_ee { get; set; }

        [DataMember]
        public decimal Jkn_er { get; set; }

        [DataMember]
        public double Jp_ee { get; set; }

        [DataMember]
        public double Jp_er { get; set; }
    }
}
