using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class BonusDue
    {
        [DataMember]
        public int AUTOID { get; set; }

        [DataMember]
        public DateTime AWS_DATE { get; set; }

        [DataMember]
        public string BONUS_CODE { get; set; } = string.Empty;

        [DataMember]
        public decimal BONUS_DUE_AMT { get; set; }

        [DataMember]
        public int CAREERID { get; set; }

        [DataMember]
        public string CYCLE { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string IS_CONFIRMED { get; set; } = string.Empty;

        [DataMember]
        public string IS_PAYMENT { get; set; } = string.Empty;

        [DataMember]
        public DateTime NEXT_AWS_DATE { get; set; }

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public decimal TOTAL_WAGE { get; set; }

        [DataMember]
        public short WORK_PAID_PERIOD { get; set; }
    }
}
