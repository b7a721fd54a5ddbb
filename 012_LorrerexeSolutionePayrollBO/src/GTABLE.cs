using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GTABLE
    {
        [DataMember]
        public string CODETYPE { get; set; } = string.Empty;

        [DataMember]
        public string FIELD_DESC { get; set; } = string.Empty;

        [DataMember]
        public string FIELD_LENGTH { get; set; } = string.Empty;

        [DataMember]
        public string FIELD_NAME { get; set; } = string.Empty;

        [DataMember]
        public string FIELD_TYPE { get; set; } = string.Empty;

        [DataMember]
        public string ID { get; set; } = string.Empty;

        [DataMember]
        public string NO { get; set; } = string.Empty;

        [DataMember]
        public string TABLE_NAME { get; set; } = string.Empty;
    }
}
