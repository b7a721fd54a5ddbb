using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class Address
    {
        public Address()
        {
        }

        public Address(Company company)
        {
            Company = company;
        }

        [DataMember]
        public string Address1 { get; set; } = string.Empty;

        [DataMember]
        public string Address2 { get; set; } = string.Empty;

        [DataMember]
        public string Address3 { get; set; } = string.Empty;

        [DataMember]
        public string BlockNo { get; set; } = string.Empty;

        [DataMember]
        public string Building { get; set; } = string.Empty;

        [DataMember]
        public string City { get; set; } = string.Empty;

        [DataMember]
        public Company Company { get; set; }

        [DataMember]
        public string ContactRelationship { get; set; } = string.Empty;

        [DataMember]
        public Country Country { get; set; } = new Country();

        [DataMember]
        public string Cycle { get; set; } = string.Empty;

        [DataMember]
        public string Designation { get; set; } = string.Empty;

        [DataMember]
        public string Email { get; set; } = string.Empty;

        [DataMember]
        public string EmergencyContact { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NAME { get; set; } = string.Empty;

        [DataMember]
        public string Emp_no { get; set; } = string.Empty;

        [DataMember]
        public string FaxNumber { get; set; } = string.Empty;

        [DataMember]
        public char FormatType { get; set; }

        [DataMember]
        public string HomeNo { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string IS_IRAS_ADDRESS { get; set; } = string.Empty;

        [DataMember]
        public string Level { get; set; } = string.Empty;

        [DataMember]
        public string LOGIN_DB { get; set; } = string.Empty;

        [DataMember]
        public string MobileCountryCode { get; set; } = string.Empty;

        [DataMember]
        public string MobileNumber { get; set; } = string.Empty;

        [DataMember]
        public string OfficeExt { get; set; } = string.Empty;

        [DataMember]
        public string OfficeFax { get; set; } = string.Empty;

        [DataMember]
        public string OfficeMail { get; set; } = string.Empty;

        [DataMember]
        public string OfficePhone { get; set; } = string.Empty;

        [DataMember]
        public string PagerNumber { get; set; } = string.Empty;

        [DataMember]
        public string Period { get; set; } = string.Empty;

        [DataMember]
        public string PersonalEmail { get; set; } = string.Empty;

        [DataMember]
        public string PhoneNumber { get; set; } = string.Empty;

        [DataMember]
        public string Postal { get; set; } = string.Empty;

        [DataMember]
        public DateTime SpouseDOB { get; set; }

        [DataMember]
        public string SpouseEmail { get; set; } = string.Empty;

        [DataMember]
        public string SpouseIncomeTaxNo { get; set; } = string.Empty;

        [DataMember]
        public DateTime SpouseMarriedDate { get; set; }

        [DataMember]
        public string SpouseName { get; set; } = string.Empty;

        [DataMember]
        public string SpouseNRIC { get; set; } = string.Empty;

        [DataMember]
        public string State { get; set; } = string.Empty;

        [DataMember]
        public string StreetName { get; set; } = string.Empty;

        [DataMember]
        public string Supervisor { get; set; } = string.Empty;

        [DataMember]
        public char Type { get; set; }

        [DataMember]
        public string Unit { get; set; } = string.Empty;
    }
}
