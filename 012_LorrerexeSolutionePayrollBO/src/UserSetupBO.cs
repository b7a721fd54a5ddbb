using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class UserSetupBO
    {
        [DataMember]
        public string Flag { get; set; } = string.Empty;

        [DataMember]
        public GroupUserProfile Gup { get; set; } = new GroupUserProfile();

        [DataMember]
        public DateTime IS_SHOW_AGAIN { get; set; }

        [DataMember]
        public bool IsCopyUser { get; set; }

        [DataMember]
        public bool IsMultiLevelAccess { get; set; }

        [DataMember]
        public List<Role> LsRole { get; set; } = new List<Role>();

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public UserAccessProfile Uap { get; set; } = new UserAccessProfile();

        [DataMember]
        public UserProfile Up { get; set; } = new UserProfile();

        [DataMember]
        public string USERID { get; set; } = string.Empty;
    }
}
