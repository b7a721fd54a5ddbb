using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EXRATE_OBJ
    {
        [DataMember]
        public double BOOK_KEEPING_RATE { get; set; }

        [DataMember]
        public string CURR { get; set; } = string.Empty;

        [DataMember]
        public string CustomizeCompany { get; set; } = string.Empty;

        [DataMember]
        public double EX_RATE { get; set; }

        [DataMember]
        public string EXCODE { get; set; } = string.Empty;

        [DataMember]
        public string PERIOD { get; set; } = string.Empty;
    }
}
