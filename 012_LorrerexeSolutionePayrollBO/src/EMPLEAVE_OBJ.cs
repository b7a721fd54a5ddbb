using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EMPLEAVE_OBJ
    {
        [DataMember]
        public string AMPM { get; set; } = string.Empty;

        [DataMember]
        public string EMPCODE { get; set; } = string.Empty;

        [DataMember]
        public DateTime END_DATE { get; set; }

        [DataMember]
        public string LEAVE_CODE { get; set; } = string.Empty;

        [DataMember]
        public DateTime START_DATE { get; set; }
    }
}
