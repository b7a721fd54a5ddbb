using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class HistoryImport
    {
        [DataMember]
        public decimal CAPPED_SALARY { get; set; }

        [DataMember]
        public int CAREER_ID { get; set; }

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public DateTime IMPORT_DATE { get; set; }

        [DataMember]
        public decimal IMPORT_SALARY { get; set; }

        [DataMember]
        public decimal NEW_SALARY { get; set; }

        [DataMember]
        public string USERID { get; set; } = string.Empty;
    }
}
