using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AuditMainHeader
    {
        [DataMember]
        public DateTime DATECREATED { get; set; }

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Page { get; set; } = string.Empty;

        [DataMember]
        public string REMARKS { get; set; } = string.Empty;

        [DataMember]
        public ReportUtility ReportUtil { get; set; } = new ReportUtility();

        [DataMember]
        public char STATUS { get; set; }

        [DataMember]
        public string UQuery { get; set; } = string.Empty;

        [DataMember]
        public string XQuery { get; set; } = string.Empty;
    }
}
