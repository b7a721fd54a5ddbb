using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AccessToken
    {
        public AccessToken()
        {
        }

        public AccessToken(string companyKey, string userID)
        {
            CompanyKey = companyKey;
            User.UserID = userID;
        }

        [DataMember]
        public string CompanyKey { get; set; } = string.Empty;

        [DataMember]
        public string Country { get; set; } = string.Empty;

        [DataMember]
        public string Customize_Company { get; set; } = string.Empty;

        [DataMember]
        public string EmsApproval { get; set; } = string.Empty;

        [DataMember]
        public string EmsApprovalEmail { get; set; } = string.Empty;

        [DataMember]
        public bool IsEmsApprovalAdmin { get; set; }

        [DataMember]
        public string IsEncrypt { get; set; } = string.Empty;

        [DataMember]
        public string IsLargeEmpCount { get; set; } = string.Empty;

        [DataMember]
        public bool IsTimesSolution { get; set; }

        [DataMember]
        public string ProjectVersion { get; set; } = string.Empty;

        [DataMember]
        public string SqlServer { get; set; } = string.Empty;

        [DataMember]
        public User User { get; set; } = new User();
    }
}
