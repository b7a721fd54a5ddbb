using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class QueryList
    {
        [DataMember]
        public string ReportDescription { get; set; } = string.Empty;

        [DataMember]
        public int ReportId { get; set; }
    }
}
