using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CompaniesEntity
    {
        [DataMember]
        public string CCodeCNameReg { get; set; } = string.Empty;

        [DataMember]
        public string CNameCCode { get; set; } = string.Empty;

        [DataMember]
        public string CompanyCode { get; set; } = string.Empty;

        [DataMember]
        public string CompanyName { get; set; } = string.Empty;

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public byte[] Photograph { get; set; }

        [DataMember]
        public string RegistrationNumber { get; set; } = string.Empty;

        [DataMember]
        public string WebsiteAddress { get; set; } = string.Empty;
    }
}
