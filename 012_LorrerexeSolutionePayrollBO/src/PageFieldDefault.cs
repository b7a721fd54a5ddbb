using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class PageFieldDefault
    {
        [DataMember]
        public string EMPCODE { get; set; } = string.Empty;

        [DataMember]
        public string JSON_FIELD_VALUE { get; set; } = string.Empty;

        [DataMember]
        public string PAGE { get; set; } = string.Empty;
    }
}
