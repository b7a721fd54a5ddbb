using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class MidMonthPayroll
    {
        [DataMember]
        public string BENEFIT { get; set; } = string.Empty;

        [DataMember]
        public decimal BS_MAX { get; set; }

        [DataMember]
        public decimal BS_MIN { get; set; }

        [DataMember]
        public string CHECKED { get; set; } = string.Empty;

        [DataMember]
        public string CYCLE { get; set; } = string.Empty;

        [DataMember]
        public string DEPARTMENT_CODE { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public decimal MID_MONTH_AMT { get; set; }

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public DateTime ProgressionDate { get; set; }

        [DataMember]
        public Query Query { get; set; } = new Query();

        [DataMember]
        public string USERID { get; set; } = string.Empty;
    }
}
