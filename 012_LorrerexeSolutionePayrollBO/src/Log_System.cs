using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Log_System
    {
        [DataMember]
        public string ACTION { get; set; } = string.Empty;

        [DataMember]
        public string CATEGORY { get; set; } = string.Empty;

        [DataMember]
        public string Cycle { get; set; } = string.Empty;

        [DataMember]
        public string LOGTYPE { get; set; } = string.Empty;

        [DataMember]
        public string MESSAGE { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string STACK_TRACE { get; set; } = string.Empty;

        [DataMember]
        public string SUB_CATEGORY { get; set; } = string.Empty;

        [DataMember]
        public DateTime TIMESTAMP { get; set; }

        [DataMember]
        public string USERID { get; set; } = string.Empty;
    }
}
