using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CompanyCountryLock
    {
        public CompanyCountryLock()
        {
        }

        public CompanyCountryLock(Company company)
        {
            Company = company;
        }

        [DataMember]
        public Company Company { get; set; } = new Company();

        [DataMember]
        public Country Country { get; set; } = new Country();

        [DataMember]
        public bool Lock { get; set; }

        [DataMember]
        public Period Period { get; set; } = new Period();
    }
}
