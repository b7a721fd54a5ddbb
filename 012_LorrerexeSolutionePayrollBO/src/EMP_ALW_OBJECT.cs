using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EMP_ALW_OBJECT
    {
        [DataMember]
        public string ALLOW_CODE { get; set; } = string.Empty;

        [DataMember]
        public double AMT { get; set; }

        [DataMember]
        public string CURR_CODE { get; set; } = string.Empty;

        [DataMember]
        public string DESCRIPTION { get; set; } = string.Empty;

        [DataMember]
        public DateTime EFFDATE { get; set; }

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public DateTime ENDDATE { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string INCREMENTAL { get; set; } = string.Empty;

        [DataMember]
        public string IS_PAY_MONTHLY { get; set; } = string.Empty;

        [DataMember]
        public string IS_PCB { get; set; } = string.Empty;

        [DataMember]
        public string REPAYMENT_TIMES { get; set; } = string.Empty;

        [DataMember]
        public DateTime STARTDATE { get; set; }

        [DataMember]
        public string TAMT { get; set; } = string.Empty;
    }
}
