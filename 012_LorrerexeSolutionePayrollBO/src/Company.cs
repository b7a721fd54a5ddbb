using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract(IsReference = true)]
    public class Company
    {
        [DataMember]
        public Address Address { get; set; } = new Address();

        [DataMember]
        public string AutoGenerateEmpNoParam { get; set; } = string.Empty;

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public CompanyCountry CompanyCountry { get; set; } = new CompanyCountry();

        [DataMember]
        public List<CompanyCountryLock> CompanyCountryLock { get; set; } = new List<CompanyCountryLock>();

        [DataMember]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        public string EmpNoPrefix { get; set; } = string.Empty;

        [DataMember]
        public string EmpNoSequence { get; set; } = string.Empty;

        [DataMember]
        public bool IsMcoVersion { get; set; }

        [DataMember]
        public string Name { get; set; } = string.Empty;

        [DataMember]
        public byte[] Photograph { get; set; }

        [DataMember]
        public string RegistrationNumber { get; set; } = string.Empty;

        [DataMember]
        public List<Statutory> Statutory { get; set; } = new List<Statutory>();

        [DataMember]
        public string WebsiteAddress { get; set; } = string.Empty;
    }
}
