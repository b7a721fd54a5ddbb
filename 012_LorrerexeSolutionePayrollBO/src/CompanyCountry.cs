using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class CompanyCountry
    {
        public CompanyCountry()
        {
        }

        public CompanyCountry(Country country)
        {
            Country = country;
        }

        [DataMember]
        public Company Company { get; set; }

        [DataMember]
        public Country Country { get; set; } = new Country();

        [DataMember]
        public Profile Profile { get; set; }
    }
}
