using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract(IsReference = true)]
    public class Employee
    {
        public Employee()
        {
            Progression = new EmployeeProgression(this);
            Employment = new Employment(this);
            EmpMisc = new EmployeeMisc(this);
            PayGroup = new PayGroup(this);
            Calendar = new Calendar(this);
            EmployeeCostCentre.Add(new EmployeeCostCentre(this));
            Bank.Add(new Bank(this));
        }

        public Employee(Address address) : this()
        {
            Address = address;
        }

        public Employee(Bank bank) : this()
        {
            Bank[0] = bank;
        }

        public Employee(EmployeeProgression progression)
        {
            Progression = progression;
            Employment = new Employment(this);
            EmpMisc = new EmployeeMisc(this);
            PayGroup = new PayGroup(this);
            Calendar = new Calendar(this);
        }

        public Employee(Employment employment)
        {
            Progression = new EmployeeProgression(this);
            Employment = employment;
            EmpMisc = new EmployeeMisc(this);
            PayGroup = new PayGroup(this);
            Calendar = new Calendar(this);
        }

        [DataMember]
        public Address Address { get; set; } = new Address();

        [DataMember]
        public string Allow_code { get; set; } = string.Empty;

        [DataMember]
        public string Allow_desc { get; set; } = string.Empty;

        [DataMember]
        public double Amount { get; set; }

        [DataMember]
        public double Amt { get; set; }

        [DataMember]
        public string AuditCalendar { get; set; } = string.Empty;

        [DataMember]
        public string AutoGenerateBranchCode { get; set; } = string.Empty;

        [DataMember]
        public string AutoGenerateNumber { get; set; } = string.Empty;

        [DataMember]
        public int AutoID { get; set; }

        [DataMember]
        public List<Bank> Bank { get; set; } = new List<Bank>();

        [DataMember]
        public double BASE_WAGE { get; set; }

        [DataMember]
        public string Batch_group { get; set; } = string.Empty;

        [DataMember]
        public string BatchNo { get; set; } = string.Empty;

        [DataMember]
        public string Benefitcheme { get; set; } = string.Empty;

        [DataMember]
        public bool bIsChangeDOB { get; set; }

        [DataMember]
        public bool bIsChangefund { get; set; }

        [DataMember]
        public bool bIsHasPhoto { get; set; }

        [DataMember]
        public bool bIsLeaveScheme { get; set; }

        [DataMember]
        public bool bIsLocal { get; set; }

        [DataMember]
        public Code BloodType { get; set; } = new Code();

        [DataMember]
        public decimal Bonus_factor { get; set; }

        [DataMember]
        public Code Branch { get; set; } = new Code();

        [DataMember]
        public TimeSpan BreakTimeIn { get; set; }

        [DataMember]
        public TimeSpan BreakTimeOut { get; set; }

        [DataMember]
        public Calendar Calendar { get; set; } = new Calendar();

        [DataMember]
        public string CATEGORY { get; set; } = string.Empty;

        [DataMember]
        public Code Category { get; set; } = new Code();

        [DataMember]
        public string CATEGORY_CODE { get; set; } = string.Empty;

        [DataMember]
        public Code Citizen { get; set; } = new Code();

        [DataMember]
        public Code Classification { get; set; } = new Code();

        [DataMember]
        public string CLASSIFICATION_CODE { get; set; } = string.Empty;

        [DataMember]
        public string coltext { get; set; } = string.Empty;

        [DataMember]
        public string colval { get; set; } = string.Empty;

        [DataMember]
        public Company Company { get; set; } = new Company();

        [DataMember]
        public string COMPANY_CODE { get; set; } = string.Empty;

        [DataMember]
        public DateTime Confirm_due_date { get; set; }

        [DataMember]
        public DateTime Confirm_on_date { get; set; }

        [DataMember]
        public string CORPID { get; set; } = string.Empty;

        [DataMember]
        public string COST_CENTRE_CODE { get; set; } = string.Empty;

        [DataMember]
        public Code CostCenter { get; set; } = new Code();

        [DataMember]
        public string Country { get; set; } = string.Empty;

        [DataMember]
        public string COUNTRY_NAME { get; set; } = string.Empty;

        [DataMember]
        public Code CountryOfBirth { get; set; } = new Code();

        [DataMember]
        public string Curr_code { get; set; } = string.Empty;

        [DataMember]
        public string Customize_Company { get; set; } = string.Empty;

        [DataMember]
        public string CVP_SCHEME { get; set; } = string.Empty;

        [DataMember]
        public Cycle Cycle { get; set; } = new Cycle();

        [DataMember]
        public string CycleLorrevex { get; set; } = string.Empty;

        [DataMember]
        public double DailyRate { get; set; }

        [DataMember]
        public DateTime DateOfBirth { get; set; }

        [DataMember]
        public string DefaultEmpNo { get; set; } = string.Empty;

        [DataMember]
        public Code Department { get; set; } = new Code();

        [DataMember]
        public string DEPARTMENT_CODE { get; set; } = string.Empty;

        [DataMember]
        public int Dependent_child { get; set; }

        [DataMember]
        public Code Division { get; set; } = new Code();

        [DataMember]
        public string DIVISION_CODE { get; set; } = string.Empty;

        [DataMember]
        public Code Education { get; set; } = new Code();

        [DataMember]
        public string EE_VOLNTRY_FUND { get; set; } = string.Empty;

        [DataMember]
        public DateTime EffDate { get; set; }

        [DataMember]
        public string Email { get; set; } = string.Empty;

        [DataMember]
        public string Emp_pass_ac_no { get; set; } = string.Empty;

        [DataMember]
        public DateTime Emp_pass_cancel { get; set; }

        [DataMember]
        public DateTime Emp_pass_expiry { get; set; }

        [DataMember]
        public DateTime Emp_pass_issue_date { get; set; }

        [DataMember]
        public string Emp_Type { get; set; } = string.Empty;

        [DataMember]
        public string EmpAlias { get; set; } = string.Empty;

        [DataMember]
        public List<EmployeeCostCentre> EmployeeCostCentre { get; set; } = new List<EmployeeCostCentre>();

        [DataMember]
        public string Employer_cpf_ref { get; set; } = string.Empty;

        [DataMember]
        public Employment Employment { get; set; }

        [DataMember]
        public EmployeeMisc EmpMisc { get; set; }

        [DataMember]
        public string EmpName { get; set; } = string.Empty;

        [DataMember]
        public string EmpNativeName { get; set; } = string.Empty;

        [DataMember]
        public byte[] EmpPhoto { get; set; }

        [DataMember]
        public string EmpStatus { get; set; } = string.Empty;

        [DataMember]
        public bool EncryptEpayslip { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public Period EndYear { get; set; } = new Period();

        [DataMember]
        public string EPass { get; set; } = string.Empty;

        [DataMember]
        public string Eptype { get; set; } = string.Empty;

        [DataMember]
        public string ER_VOLNTRY_FUND { get; set; } = string.Empty;

        [DataMember]
        public string ERR_MSG { get; set; } = string.Empty;

        [DataMember]
        public ESetup0 Esetup0 { get; set; } = new ESetup0();

        [DataMember]
        public string Expatriate { get; set; } = string.Empty;

        [DataMember]
        public string FIN { get; set; } = string.Empty;

        [DataMember]
        public string FirstName { get; set; } = string.Empty;

        [DataMember]
        public string Fund_ac_no { get; set; } = string.Empty;

        [DataMember]
        public DateTime Fund_Cancellation { get; set; }

        [DataMember]
        public string Fund_class { get; set; } = string.Empty;

        [DataMember]
        public string Fund_levy { get; set; } = string.Empty;

        [DataMember]
        public string FundInitial { get; set; } = string.Empty;

        [DataMember]
        public DateTime Fwl_to_ep_date { get; set; }

        [DataMember]
        public DateTime Fwl_to_pr_date { get; set; }

        [DataMember]
        public Code GlEntityCode { get; set; } = new Code();

        [DataMember]
        public string GRADE { get; set; } = string.Empty;

        [DataMember]
        public Code Grade { get; set; } = new Code();

        [DataMember]
        public string HideWageQuery { get; set; } = string.Empty;

        [DataMember]
        public decimal Hiredage { get; set; }

        [DataMember]
        public DateTime Hireddate { get; set; }

        [DataMember]
        public Code Hobby1 { get; set; } = new Code();

        [DataMember]
        public Code Hobby2 { get; set; } = new Code();

        [DataMember]
        public Code Hobby3 { get; set; } = new Code();

        [DataMember]
        public double HourlyRate { get; set; }

        [DataMember]
        public string Ic_check_no { get; set; } = string.Empty;

        [DataMember]
        public DateTime INC_DATE { get; set; }

        [DataMember]
        public string Income_tax_ac_no { get; set; } = string.Empty;

        [DataMember]
        public double Incremental { get; set; }

        [DataMember]
        public string Is_chg_fund { get; set; } = string.Empty;

        [DataMember]
        public string Is_epf_old { get; set; } = string.Empty;

        [DataMember]
        public string IS_HRD { get; set; } = string.Empty;

        [DataMember]
        public string IS_MID_DEDUCT_EIS { get; set; } = string.Empty;

        [DataMember]
        public string IS_MID_DEDUCT_EPF { get; set; } = string.Empty;

        [DataMember]
        public string IS_MID_DEDUCT_SOCSO { get; set; } = string.Empty;

        [DataMember]
        public string Is_paymonthly { get; set; } = string.Empty;

        [DataMember]
        public string Is_pcb { get; set; } = string.Empty;

        [DataMember]
        public string Is_semi_month { get; set; } = string.Empty;

        [DataMember]
        public string IS_SOCSO_OLD { get; set; } = string.Empty;

        [DataMember]
        public bool IsAlreadyProcess { get; set; }

        [DataMember]
        public string IsBlackList { get; set; } = string.Empty;

        [DataMember]
        public bool IsBoolean { get; set; }

        [DataMember]
        public bool IsChangeEmpWeekly { get; set; }

        [DataMember]
        public bool IsChangeNric { get; set; }

        [DataMember]
        public bool IsChangePayGroup { get; set; }

        [DataMember]
        public bool IsChangePayTypeSE { get; set; }

        [DataMember]
        public string IsCheckAd { get; set; } = string.Empty;

        [DataMember]
        public string IsCP22A_old { get; set; } = string.Empty;

        [DataMember]
        public string IsEditBlackList { get; set; } = string.Empty;

        [DataMember]
        public bool IsEmsSubCode { get; set; }

        [DataMember]
        public bool IsGenerate2ndYear { get; set; }

        [DataMember]
        public bool IsHideWage { get; set; }

        [DataMember]
        public string ISMulti { get; set; } = string.Empty;

        [DataMember]
        public string IsNsp { get; set; } = string.Empty;

        [DataMember]
        public string IsReEmploy { get; set; } = string.Empty;

        [DataMember]
        public bool Isresigned { get; set; }

        [DataMember]
        public string IsShow { get; set; } = string.Empty;

        [DataMember]
        public string Issued_Country { get; set; } = string.Empty;

        [DataMember]
        public string IsWithDrawn { get; set; } = string.Empty;

        [DataMember]
        public double Jamsos_ee { get; set; }

        [DataMember]
        public double Jamsos_er { get; set; }

        [DataMember]
        public double Jamsos_it { get; set; }

        [DataMember]
        public double JkkEmployer { get; set; }

        [DataMember]
        public double JkmEmployer { get; set; }

        [DataMember]
        public decimal Jkn_ee { get; set; }

        [DataMember]
        public decimal Jkn_er { get; set; }

        [DataMember]
        public string Job_title_tax { get; set; } = string.Empty;

        [DataMember]
        public Code JobGrade { get; set; } = new Code();

        [DataMember]
        public Code JobLevel { get; set; } = new Code();

        [DataMember]
        public double JpEmployee { get; set; }

        [DataMember]
        public double JpEmployer { get; set; }

        [DataMember]
        public DateTime LastDateOfWork { get; set; }

        [DataMember]
        public string LastDayEmployment { get; set; } = string.Empty;

        [DataMember]
        public DateTime LastPaymentDate { get; set; }

        [DataMember]
        public DateTime Lastupdate_date { get; set; }

        [DataMember]
        public string LeaveScheme { get; set; } = string.Empty;

        [DataMember]
        public double LengthOfServiceMonth { get; set; }

        [DataMember]
        public double LengthOfServiceYear { get; set; }

        [DataMember]
        public string LocalForeigner { get; set; } = string.Empty;

        [DataMember]
        public Code LocationCode { get; set; } = new Code();

        [DataMember]
        public string LOGIN_DB { get; set; } = string.Empty;

        [DataMember]
        public string MAIDEN_NAME { get; set; } = string.Empty;

        [DataMember]
        public Code MaritalStatus { get; set; } = new Code();

        [DataMember]
        public int MATRIX_ID { get; set; }

        [DataMember]
        public string MedicalCheckStatus { get; set; } = string.Empty;

        [DataMember]
        public DateTime MedicalCheckupDate { get; set; }

        [DataMember]
        public string Message1 { get; set; } = string.Empty;

        [DataMember]
        public string Message2 { get; set; } = string.Empty;

        [DataMember]
        public string Message3 { get; set; } = string.Empty;

        [DataMember]
        public string Message4 { get; set; } = string.Empty;

        [DataMember]
        public string Message5 { get; set; } = string.Empty;

        [DataMember]
        public string MiddleName { get; set; } = string.Empty;

        [DataMember]
        public double MidMonthAmt { get; set; }

        [DataMember]
        public double MidMonthPercent { get; set; }

        [DataMember]
        public double Myage { get; set; }

        [DataMember]
        public Code Nationality { get; set; } = new Code();

        [DataMember]
        public DateTime NEW_IC_EXPIRED_DATE { get; set; }

        [DataMember]
        public DateTime NewHiredCreationDate { get; set; }

        [DataMember]
        public string NewValue { get; set; } = string.Empty;

        [DataMember]
        public string Nk_no { get; set; } = string.Empty;

        [DataMember]
        public string No { get; set; } = string.Empty;

        [DataMember]
        public string Notice_by { get; set; } = string.Empty;

        [DataMember]
        public string Notice_period { get; set; } = string.Empty;

        [DataMember]
        public string Nric { get; set; } = string.Empty;

        [DataMember]
        public DateTime Ntl_date { get; set; }

        [DataMember]
        public Code Occupation { get; set; } = new Code();

        [DataMember]
        public string OCCUPATION_CODE { get; set; } = string.Empty;

        [DataMember]
        public string Old_fund { get; set; } = string.Empty;

        [DataMember]
        public string Old_fund_Desc { get; set; } = string.Empty;

        [DataMember]
        public string Old_IC { get; set; } = string.Empty;

        [DataMember]
        public string OldLeaveScheme { get; set; } = string.Empty;

        [DataMember]
        public string OldNo { get; set; } = string.Empty;

        [DataMember]
        public string OldValue { get; set; } = string.Empty;

        [DataMember]
        public DateTime OriginalHireddate { get; set; }

        [DataMember]
        public DateTime Passport_Expired_date { get; set; }

        [DataMember]
        public string Passport_no { get; set; } = string.Empty;

        [DataMember]
        public string Passport_place_issue { get; set; } = string.Empty;

        [DataMember]
        public DateTime PassportExpiredDate { get; set; }

        [DataMember]
        public DateTime PassportIssueDate { get; set; }

        [DataMember]
        public string PassportNumber { get; set; } = string.Empty;

        [DataMember]
        public string PassportPlaceIssue { get; set; } = string.Empty;

        [DataMember]
        public PayGroup PayGroup { get; set; } = new PayGroup();

        [DataMember]
        public PayType PayType { get; set; } = new PayType();

        [DataMember]
        public string Performing_HR { get; set; } = string.Empty;

        [DataMember]
        public Period Period { get; set; } = new Period();

        [DataMember]
        public string PeriodLorrevex { get; set; } = string.Empty;

        [DataMember]
        public double POINT_AMT { get; set; }

        [DataMember]
        public DateTime Pr_approve_date { get; set; }

        [DataMember]
        public string Pr_status { get; set; } = string.Empty;

        [DataMember]
        public int Probation_period { get; set; }

        [DataMember]
        public string ProfileCode { get; set; } = string.Empty;

        [DataMember]
        public EmployeeProgression Progression { get; set; }

        [DataMember]
        public string PwdEncrypt { get; set; } = string.Empty;

        [DataMember]
        public Code RaceCode { get; set; } = new Code();

        [DataMember]
        public string Reason { get; set; } = string.Empty;

        [DataMember]
        public DateTime ReEmploymentDate { get; set; }

        [DataMember]
        public string Refund_code1 { get; set; } = string.Empty;

        [DataMember]
        public string Refund_code2 { get; set; } = string.Empty;

        [DataMember]
        public DateTime ReJoinCreationDate { get; set; }

        [DataMember]
        public Code Religion { get; set; } = new Code();

        [DataMember]
        public string Remark { get; set; } = string.Empty;

        [DataMember]
        public string Remark1 { get; set; } = string.Empty;

        [DataMember]
        public string Remark2 { get; set; } = string.Empty;

        [DataMember]
        public string Renewal { get; set; } = string.Empty;

        [DataMember]
        public double RepaymentTime { get; set; }

        [DataMember]
        public DateTime ResignCreationDate { get; set; }

        [DataMember]
        public decimal Retired_age { get; set; }

        [DataMember]
        public DateTime Retired_age_date { get; set; }

        [DataMember]
        public string SalaryRange { get; set; } = string.Empty;

        [DataMember]
        public Code Section { get; set; } = new Code();

        [DataMember]
        public string SECTION_CODE { get; set; } = string.Empty;

        [DataMember]
        public string SERVICE_CODE { get; set; } = string.Empty;

        [DataMember]
        public double SERVICE_POINT { get; set; }

        [DataMember]
        public string ServiceYear { get; set; } = string.Empty;

        [DataMember]
        public Code Sex { get; set; } = new Code();

        [DataMember]
        public Code SexTitle { get; set; } = new Code();

        [DataMember]
        public string SHideWageType { get; set; } = string.Empty;

        [DataMember]
        public bool SkipAutoGenerateEmpNo { get; set; }

        [DataMember]
        public string SplitPayment { get; set; } = string.Empty;

        [DataMember]
        public Code Spoken1 { get; set; } = new Code();

        [DataMember]
        public Code Spoken2 { get; set; } = new Code();

        [DataMember]
        public Code Spoken3 { get; set; } = new Code();

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public Period StartYear { get; set; } = new Period();

        [DataMember]
        public string Stop_indicator { get; set; } = string.Empty;

        [DataMember]
        public Code SupervisorCode { get; set; } = new Code();

        [DataMember]
        public string SurName { get; set; } = string.Empty;

        [DataMember]
        public string SVS_PERCENT { get; set; } = string.Empty;

        [DataMember]
        public string SVS_PERIOD { get; set; } = string.Empty;

        [DataMember]
        public TDetail TableDetail { get; set; } = new TDetail();

        [DataMember]
        public string Tax_status { get; set; } = string.Empty;

        [DataMember]
        public string TaxRefund { get; set; } = string.Empty;

        [DataMember]
        public string TaxRefundSetting { get; set; } = string.Empty;

        [DataMember]
        public DateTime TenderDate { get; set; }

        [DataMember]
        public string Termination_status { get; set; } = string.Empty;

        [DataMember]
        public DateTime TerminationDate { get; set; }

        [DataMember]
        public string TerminationReason { get; set; } = string.Empty;

        [DataMember]
        public double Total_amount { get; set; }

        [DataMember]
        public double TOTAL_SERVAMT { get; set; }

        [DataMember]
        public int ValidYear { get; set; }

        [DataMember]
        public string Value { get; set; } = string.Empty;

        [DataMember]
        public string VOLNTRY_DESC { get; set; } = string.Empty;

        [DataMember]
        public string Win_Id { get; set; } = string.Empty;

        [DataMember]
        public DateTime WithdrawnDate { get; set; }

        [DataMember]
        public string WithHeld { get; set; } = string.Empty;

        [DataMember]
        public int Workpermit_duration { get; set; }

        [DataMember]
        public TimeSpan WorkTimeIn { get; set; }

        [DataMember]
        public TimeSpan WorkTimeOut { get; set; }

        [DataMember]
        public string WorkType { get; set; } = string.Empty;

        [DataMember]
        public string Wptype { get; set; } = string.Empty;

        [DataMember]
        public Code Written1 { get; set; } = new Code();

        [DataMember]
        public Code Written2 { get; set; } = new Code();

        [DataMember]
        public Code Written3 { get; set; } = new Code();
    }
}
