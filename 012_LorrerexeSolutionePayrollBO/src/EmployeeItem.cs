using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeeItem
    {
        [DataMember]
        public string BatchNo { get; set; } = string.Empty;

        [DataMember]
        public string BloodType { get; set; } = string.Empty;

        [DataMember]
        public string Citizen { get; set; } = string.Empty;

        [DataMember]
        public string CountryOfBirth { get; set; } = string.Empty;

        [DataMember]
        public DateTime DateOfBirth { get; set; }

        [DataMember]
        public string Education { get; set; } = string.Empty;

        [DataMember]
        public string EmpAlias { get; set; } = string.Empty;

        [DataMember]
        public string EmployerCpfReference { get; set; } = string.Empty;

        [DataMember]
        public string EmpName { get; set; } = string.Empty;

        [DataMember]
        public string EmpNativeName { get; set; } = string.Empty;

        [DataMember]
        public string EmpNo { get; set; } = string.Empty;

        [DataMember]
        public string EmpOldNo { get; set; } = string.Empty;

        [DataMember]
        public byte[] EmpPhoto { get; set; }

        [DataMember]
        public string FIN { get; set; } = string.Empty;

        [DataMember]
        public string FirstName { get; set; } = string.Empty;

        [DataMember]
        public DateTime Hireddate { get; set; }

        [DataMember]
        public string Hobby1 { get; set; } = string.Empty;

        [DataMember]
        public string Hobby2 { get; set; } = string.Empty;

        [DataMember]
        public string Hobby3 { get; set; } = string.Empty;

        [DataMember]
        public string Is_epf_old { get; set; } = string.Empty;

        [DataMember]
        public string IsShow { get; set; } = string.Empty;

        [DataMember]
        public string MAIDEN_NAME { get; set; } = string.Empty;

        [DataMember]
        public string MaritalStatus { get; set; } = string.Empty;

        [DataMember]
        public string MiddleName { get; set; } = string.Empty;

        [DataMember]
        public string Nationality { get; set; } = string.Empty;

        [DataMember]
        public DateTime NEW_IC_EXPIRED_DATE { get; set; }

        [DataMember]
        public string Nric { get; set; } = string.Empty;

        [DataMember]
        public DateTime OriginalHireddate { get; set; }

        [DataMember]
        public DateTime PassportExpiredDate { get; set; }

        [DataMember]
        public DateTime PassportIssueDate { get; set; }

        [DataMember]
        public string PassportNumber { get; set; } = string.Empty;

        [DataMember]
        public string PassportPlaceIssue { get; set; } = string.Empty;

        [DataMember]
        public int PassportValidYear { get; set; }

        [DataMember]
        public string PayGroup { get; set; } = string.Empty;

        [DataMember]
        public string RaceCode { get; set; } = string.Empty;

        [DataMember]
        public string Religion { get; set; } = string.Empty;

        [DataMember]
        public string Sex { get; set; } = string.Empty;

        [DataMember]
        public string SexTitle { get; set; } = string.Empty;

        [DataMember]
        public string Spoken1 { get; set; } = string.Empty;

        [DataMember]
        public string Spoken2 { get; set; } = string.Empty;

        [DataMember]
        public string Spoken3 { get; set; } = string.Empty;

        [DataMember]
        public string SurName { get; set; } = string.Empty;

        [DataMember]
        public string Value { get; set; } = string.Empty;

        [DataMember]
        public string Win_Id { get; set; } = string.Empty;

        [DataMember]
        public string Written1 { get; set; } = string.Empty;

        [DataMember]
        public string Written2 { get; set; } = string.Empty;

        [DataMember]
        public string Written3 { get; set; } = string.Empty;
    }
}
