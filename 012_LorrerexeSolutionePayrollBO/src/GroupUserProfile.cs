using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GroupUserProfile
    {
        [DataMember]
        public string GROUP_ID { get; set; } = string.Empty;

        [DataMember]
        public int Hierarchy { get; set; }

        [DataMember]
        public char IS_ACTIVE { get; set; }

        [DataMember]
        public string ParentID { get; set; } = string.Empty;

        [DataMember]
        public string PROFILE_ID { get; set; } = string.Empty;

        [DataMember]
        public string USERID { get; set; } = string.Empty;
    }
}
