using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract(IsReference = true)]
    public class EmployeeProgression
    {
        public EmployeeProgression()
        {
            Employee = new Employee(this);
            // The record's cost centre: callers set and read Employee.EmployeeCostCentre[0] of a new progression.
            Employee.EmployeeCostCentre.Add(new EmployeeCostCentre());
        }

        public EmployeeProgression(Employee employee)
        {
            Employee = employee;
        }

        /// <summary>
        /// The profile hangs at Employee.Company.CompanyCountry, where Profile's serialization hooks look for it.
        /// </summary>
        public EmployeeProgression(Profile profile) : this()
        {
            Employee.Company.CompanyCountry.Profile = profile;
        }

        [DataMember]
        public double Aipercent { get; set; }

        [DataMember]
        public double Allow1 { get; set; }

        [DataMember]
        public double Allow10 { get; set; }

        [DataMember]
        public double Allow11 { get; set; }

        [DataMember]
        public double Allow12 { get; set; }

        [DataMember]
        public double Allow2 { get; set; }

        [DataMember]
        public double Allow3 { get; set; }

        [DataMember]
        public double Allow4 { get; set; }

        [DataMember]
        public double Allow5 { get; set; }

        [DataMember]
        public double Allow6 { get; set; }

        [DataMember]
        public double Allow7 { get; set; }

        [DataMember]
        public double Allow8 { get; set; }

        [DataMember]
        public double Allow9 { get; set; }

        [DataMember]
        public double Annualinc { get; set; }

        [DataMember]
        public int AutoID { get; set; }

        [DataMember]
        public DateTime AWS_DATE { get; set; }

        [DataMember]
        public bool bIsRecalculateSalary { get; set; }

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public decimal ComputedAmount { get; set; }

        [DataMember]
        public DateTime CreationDate { get; set; }

        [DataMember]
        public string CUSTOM1 { get; set; } = string.Empty;

        [DataMember]
        public string CUSTOM2 { get; set; } = string.Empty;

        [DataMember]
        public string Customize_Company { get; set; } = string.Empty;

        [DataMember]
        public string EffectivePeriod { get; set; } = string.Empty;

        [DataMember]
        public Employee Employee { get; set; }

        [DataMember]
        public string EmploymentType { get; set; } = string.Empty;

        [DataMember]
        public string FTE_EMP_TYPE { get; set; } = string.Empty;

        [DataMember]
        public decimal FTE_FT_HR { get; set; }

        [DataMember]
        public decimal FTE_INC_AMT { get; set; }

        [DataMember]
        public string FTE_INC_TYPE { get; set; } = string.Empty;

        [DataMember]
        public decimal FTE_NEW_SAL { get; set; }

        [DataMember]
        public decimal FTE_OLD_SAL { get; set; }

        [DataMember]
        public decimal FTE_PT_HR { get; set; }

        [DataMember]
        public double GrossWage { get; set; }

        [DataMember]
        public DateTime IncrementReviewDate { get; set; }

        [DataMember]
        public double Incrementsalary { get; set; }

        [DataMember]
        public string IS_AWS { get; set; } = string.Empty;

        [DataMember]
        public bool IsAllowanceUpdate { get; set; }

        [DataMember]
        public bool IsChangeProCode { get; set; }

        [DataMember]
        public bool IsChangeSalary { get; set; }

        [DataMember]
        public bool IsCompanyChanged { get; set; }

        [DataMember]
        public string Isdelete { get; set; } = string.Empty;

        [DataMember]
        public bool IsGenerateCalendar { get; set; }

        [DataMember]
        public bool IsGetLatest { get; set; }

        [DataMember]
        public bool IsHiredDateUpdate { get; set; }

        [DataMember]
        public bool IsLatestRecord { get; set; }

        [DataMember]
        public bool IsMvcUpdate { get; set; }

        [DataMember]
        public bool IsOriginalHiredDateUpdate { get; set; }

        [DataMember]
        public bool IsProcessCheck { get; set; }

        [DataMember]
        public bool IsTORMENEXApplication { get; set; }

        [DataMember]
        public bool IsUpdateCpfRef { get; set; }

        [DataMember]
        public string JOB_BAND_CODE { get; set; } = string.Empty;

        [DataMember]
        public DateTime LastAwsDate { get; set; }

        [DataMember]
        public DateTime LastupdateDate { get; set; }

        [DataMember]
        public string MaxSalary { get; set; } = string.Empty;

        [DataMember]
        public string MinSalary { get; set; } = string.Empty;

        [DataMember]
        public Mvc Mvc { get; set; } = new Mvc();

        [DataMember]
        public double Newslary { get; set; }

        [DataMember]
        public DateTime NEXT_AWS_DATE { get; set; }

        [DataMember]
        public DateTime NextincrementDate { get; set; }

        [DataMember]
        public double Nvc { get; set; }

        [DataMember]
        public double Nvcaccum { get; set; }

        [DataMember]
        public double Nvcmax { get; set; }

        [DataMember]
        public double Nvcpercent { get; set; }

        [DataMember]
        public string OdlDivision { get; set; } = string.Empty;

        [DataMember]
        public string Old_EmploymentType { get; set; } = string.Empty;

        [DataMember]
        public string OLD_JOB_BAND_CODE { get; set; } = string.Empty;

        [DataMember]
        public string OLD_PROFESSION_CODE { get; set; } = string.Empty;

        [DataMember]
        public string OldCategory { get; set; } = string.Empty;

        [DataMember]
        public string OldCode { get; set; } = string.Empty;

        [DataMember]
        public string OldCompany { get; set; } = string.Empty;

        [DataMember]
        public string OldCostCenter { get; set; } = string.Empty;

        [DataMember]
        public string OldDepartment { get; set; } = string.Empty;

        [DataMember]
        public string OldGrade { get; set; } = string.Empty;

        [DataMember]
        public string OldJobGrade { get; set; } = string.Empty;

        [DataMember]
        public string OldOccupation { get; set; } = string.Empty;

        [DataMember]
        public double Oldsalary { get; set; }

        [DataMember]
        public string OldScale { get; set; } = string.Empty;

        [DataMember]
        public string OldSection { get; set; } = string.Empty;

        [DataMember]
        public DateTime PayeffectiveDate { get; set; }

        [DataMember]
        public double Percent { get; set; }

        [DataMember]
        public decimal PerformanceBonus { get; set; }

        [DataMember]
        public string ProcessPeriod { get; set; } = string.Empty;

        [DataMember]
        public string PROFESSION_CODE { get; set; } = string.Empty;

        [DataMember]
        public DateTime ProgressionDate { get; set; }

        [DataMember]
        public string ProgressionType { get; set; } = string.Empty;

        [DataMember]
        public string Reason { get; set; } = string.Empty;

        [DataMember]
        public decimal RefSalary { get; set; }

        [DataMember]
        public string Remark { get; set; } = string.Empty;

        [DataMember]
        public Code SalarRange { get; set; } = new Code();

        [DataMember]
        public int SalaryStep { get; set; }

        [DataMember]
        public Code SalaryType { get; set; } = new Code();

        [DataMember]
        public string Scheme { get; set; } = string.Empty;

        [DataMember]
        public DateTime Status_update { get; set; }

        [DataMember]
        public string SubCode { get; set; } = string.Empty;

        [DataMember]
        public int TerID { get; set; }

        [DataMember]
        public byte[] Timestamp { get; set; }

        [DataMember]
        public string WorkGroup { get; set; } = string.Empty;
    }
}
