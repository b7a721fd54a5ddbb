using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class FAMILY_OBJ
    {
        [DataMember]
        public DateTime BIRTH_DATE { get; set; }

        [DataMember]
        public string EMP_CODE { get; set; } = string.Empty;

        [DataMember]
        public string IC_PASSPORT_NUM { get; set; } = string.Empty;
    }
}
