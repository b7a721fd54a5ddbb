using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PayMessage
    {
        [DataMember]
        public decimal CPFEE { get; set; }

        [DataMember]
        public decimal CPFER { get; set; }

        [DataMember]
        public string EMPCODE { get; set; } = string.Empty;

        [DataMember]
        public decimal NET_WAGE { get; set; }

        [DataMember]
        public decimal ORI_CPFEE { get; set; }

        [DataMember]
        public decimal ORI_CPFER { get; set; }

        [DataMember]
        public decimal ORI_NETWAGE { get; set; }

        [DataMember]
        public decimal ORI_VOLEE { get; set; }

        [DataMember]
        public decimal ORI_VOLER { get; set; }

        [DataMember]
        public decimal ORT_TOTAL_CPF { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string REMARK1 { get; set; } = string.Empty;

        [DataMember]
        public string REMARK2 { get; set; } = string.Empty;

        [DataMember]
        public decimal VOLEE { get; set; }

        [DataMember]
        public decimal VOLER { get; set; }
    }
}
