using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class AccessTokenDB
    {
        [DataMember]
        public string CompanyKey { get; set; } = string.Empty;

        [DataMember]
        public string Country { get; set; } = string.Empty;

        [DataMember]
        public string Customize_Company { get; set; } = string.Empty;

        [DataMember]
        public string CustomKey { get; set; } = string.Empty;

        [DataMember]
        public string DefaultCompany { get; set; } = string.Empty;

        [DataMember]
        public string IsEncrypt { get; set; } = string.Empty;

        [DataMember]
        public string IsLargeEmpCount { get; set; } = string.Empty;

        [DataMember]
        public bool IsTimesSolution { get; set; }

        [DataMember]
        public string LoginCountry { get; set; } = string.Empty;

        [DataMember]
        public string LoginProfile { get; set; } = string.Empty;

        [DataMember]
        public string SqlServer { get; set; } = string.Empty;

        [DataMember]
        public string User { get; set; } = string.Empty;
    }
}
