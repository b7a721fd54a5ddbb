using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Batch
    {
        [DataMember]
        public string BATCH_GROUP { get; set; } = string.Empty;

        [DataMember]
        public Cycle CYCLE { get; set; } = new Cycle();

        [DataMember]
        public string DESCRIPTION { get; set; } = string.Empty;

        [DataMember]
        public Period PERIOD { get; set; } = new Period();

        [DataMember]
        public string QUERY_DATA { get; set; } = string.Empty;
    }
}
