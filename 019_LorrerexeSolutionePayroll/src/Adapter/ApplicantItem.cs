using System;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// A hired applicant as the recruitment module hands it over (InterfaceToOtherModule.ProcessRecruit):
    /// personal particulars, the employment it starts (company, pay group, department ... salary) and
    /// its address. Dates are empty when not given. Written from its caller.
    /// </summary>
    public class ApplicantItem
    {
        public string Address1 { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string Address3 { get; set; } = string.Empty;
        public string BenefitScheme { get; set; } = string.Empty;
        public string BirthCountry { get; set; } = string.Empty;
        public string BloodType { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string CostCentre { get; set; } = string.Empty;
        public string Department { get; set; } = string.Empty;
        public string Division { get; set; } = string.Empty;
        public DateTime? Dob { get; set; }
        public string Email { get; set; } = string.Empty;
        public string EmpAlias { get; set; } = string.Empty;
        public string EmpName { get; set; } = string.Empty;
        public string EmpNo { get; set; } = string.Empty;
        public string ForeignAddress { get; set; } = string.Empty;
        public string Gender { get; set; } = string.Empty;
        public string HighestQualification { get; set; } = string.Empty;
        public DateTime? HiredDate { get; set; }
        public string HomePhoneNo { get; set; } = string.Empty;
        public string JobGrade { get; set; } = string.Empty;
        public string LeaveScheme { get; set; } = string.Empty;
        public string MaritalStatus { get; set; } = string.Empty;
        public string MobilePhoneNo { get; set; } = string.Empty;
        public string Nationality { get; set; } = string.Empty;
        public double NewSalary { get; set; }
        public string Nric { get; set; } = string.Empty;
        public string Occupation { get; set; } = string.Empty;
        public DateTime? PassExpiredDate { get; set; }
        public string PassportNo { get; set; } = string.Empty;
        public string PayGroup { get; set; } = string.Empty;
        public string PayType { get; set; } = string.Empty;
        public byte[] Photo { get; set; }
        public string PostalCode1 { get; set; } = string.Empty;
        public string PwdEncrypt { get; set; } = string.Empty;
        public string Race { get; set; } = string.Empty;
        public string Religion { get; set; } = string.Empty;
        public double SalaryPercent { get; set; }
        public string SalaryRange { get; set; } = string.Empty;
        public string SalaryType { get; set; } = string.Empty;
        public string Section { get; set; } = string.Empty;
        public string SpouseName { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
    }
}
