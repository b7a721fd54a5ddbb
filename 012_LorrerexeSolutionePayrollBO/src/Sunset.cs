using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Sunset
    {
        [DataMember]
        public string ALLOW_CODE { get; set; } = string.Empty;

        [DataMember]
        public decimal AMOUNT { get; set; }

        [DataMember]
        public int AUTOID { get; set; }

        [DataMember]
        public string DEPARTMENT_CODE { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public string EMPLOYMENT_TYPE { get; set; } = string.Empty;

        [DataMember]
        public DateTime FromDate { get; set; }

        [DataMember]
        public string IsCheck { get; set; } = string.Empty;

        [DataMember]
        public List<int> ListID { get; set; } = new List<int>();

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public Query Query { get; set; } = new Query();

        [DataMember]
        public string SCHEME { get; set; } = string.Empty;

        [DataMember]
        public string TIER { get; set; } = string.Empty;

        [DataMember]
        public DateTime ToDate { get; set; }

        [DataMember]
        public decimal WORK_HOURS { get; set; }
    }
}
