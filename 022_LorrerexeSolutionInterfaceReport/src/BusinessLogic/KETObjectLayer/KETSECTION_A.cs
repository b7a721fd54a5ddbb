/*
 * Defines eleven serializable data holders for employee, employment, allowance, pay, leave,
 * medical claim, pay group and termination values. Each one is a set of private fields read and
 * written through DataMember properties that do no checks or conversions. Nothing here calls
 * anything else or shares state, and no call order matters: each instance stands alone.
 * KETSECTION_C is the only class that refers to another type, holding two lists of
 * FixedAllowanceDeductionPerPeriod. Every class except PayGroupDetails and PayGroupMaster carries
 * an employee number string named Emp_No, EMP_NO or EMP_CODE, and those two carry a pay group
 * string instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer
{
    /// <summary>
    /// DataContract with no Name or Namespace makes the serializer use the class name and a
    /// namespace built from the CLR namespace, so renaming or moving the class changes the contract
    /// that existing serialized data must match.
    /// </summary>
    [DataContract]
    public class KETSECTION_A
    {
        /// <summary>
        /// These initializers run only when an instance is built with new. DataContractSerializer
        /// creates objects without running them, so a member missing from incoming data is left at
        /// its type default (null, zero, false or DateTime.MinValue) rather than at the value set
        /// here.
        /// </summary>
        string emp_no = string.Empty;
        string companyname = string.Empty;
        string jobtitle = string.Empty;
        string employeename = string.Empty;
        string fullparttime = string.Empty;
        string nric = string.Empty;
        string employmentduration = string.Empty;
        string employeestartdate = string.Empty;
        string placeofwork =string.Empty;
        /// <summary>
        /// Starts as a zero-length array rather than null, so PhotoGraph.Length on a newly built
        /// instance is 0. The property hands out and stores the array itself, so changing bytes
        /// through the getter changes this object.
        /// </summary>
        byte[] photoGraph= new byte[0];
        /// <summary>
        /// A DataMember with no Name is written under the property name, and with no Order the
        /// members are written in alphabetical order, not source order, so renaming a property
        /// changes both its serialized name and its position.
        /// </summary>
        [DataMember]
        public string Emp_No
        {
            get { return emp_no; }
            set { emp_no = value; }
        }
        [DataMember]
        public string CompanyName
        {
            get { return companyname; }
            set { companyname = value; }
        }
        [DataMember]
        public string JobTitle
        {
            get { return jobtitle; }
            set { jobtitle = value; }
        }
        [DataMember]
        public string EmployeeName
        {
            get { return employeename; }
            set { employeename = value; }
        }
        [DataMember]
        public string FullPartTime
        {
            get { return fullparttime; }
            set { fullparttime = value; }
        }
        [DataMember]
        public string NRIC
        {
            get { return nric; }
            set { nric = value; }
        }
        [DataMember]
        public string EmploymentDuration
        {
            get { return employmentduration; }
            set { employmentduration = value; }
        }
        [DataMember]
        public string EmployeeStartDate
        {
            get { return employeestartdate; }
            set { employeestartdate = value; }
        }
        [DataMember]
        public string PlaceOfWork
        {
            get { return placeofwork; }
            set { placeofwork = value; }
        }
        [DataMember]
        public byte[] PhotoGraph
        {
            get { return photoGraph; }
            set { photoGraph = value; }
        }
    }
    /// <summary>
    /// Each instance holds one allowance row. The setters accept any pair of dates, including an
    /// END_DATE earlier than START_DATE.
    /// </summary>
    [DataContract]
    public class EmployeeAllowance
    {
        string empno = string.Empty;
        string allowcode = string.Empty;
        /// <summary>
        /// Boolean and bool both name System.Boolean, so this field and IsAllowCode hold the same
        /// value with no conversion.
        /// </summary>
        Boolean Isallowcode = false;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue with Kind Unspecified, so a date that was never
        /// set cannot be told apart from one deliberately set to that minimum.
        /// </summary>
        DateTime startdate = new DateTime();
        DateTime enddate = new DateTime();
        /// <summary>
        /// AMT is a double, so an amount such as 0.1 is held as the nearest binary value, and a sum
        /// of several amounts can differ slightly from the exact decimal total.
        /// </summary>
        double amt = 0.0;
        [DataMember]
        public string EMP_NO
        {
            get { return empno; }
            set { empno = value; }
        }
        [DataMember]
        public string ALLOW_CODE
        {
            get { return allowcode; }
            set { allowcode = value; }
        }
        [DataMember]
        public DateTime START_DATE
        {
            get { return startdate; }
            set { startdate = value; }
        }
        [DataMember]
        public DateTime END_DATE
        {
            get { return enddate; }
            set { enddate = value; }
        }
        [DataMember]
        public double AMT
        {
            get { return amt; }
            set { amt = value; }
        }
        [DataMember]
        public bool IsAllowCode
        {
            get { return Isallowcode; }
            set { Isallowcode = value; }
        }
    }
    [DataContract]
    public class EmploymentInfo
    {
        string empno = string.Empty;
        string tenure_serv = string.Empty;
        string probation_prd = string.Empty;
        /// <summary>
        /// The three DateTime members all start at DateTime.MinValue, while TENURE_SERV and
        /// PROBATION_PRD are plain strings with no format enforced here.
        /// </summary>
        DateTime expiry_date = new DateTime();
        DateTime effective_date = new DateTime();
        DateTime confirm_on_date = new DateTime();
        string placeofwork = string.Empty;
        string ic_check_no = string.Empty;

        [DataMember]
        public string EMP_NO
        {
            get { return empno; }
            set { empno = value; }
        }
        [DataMember]
        public string TENURE_SERV
        {
            get { return tenure_serv; }
            set { tenure_serv = value; }
        }
        [DataMember]
        public string PROBATION_PRD
        {
            get { return probation_prd; }
            set { probation_prd = value; }
        }
        [DataMember]
        public DateTime EXPIRY_DATE
        {
            get { return expiry_date; }
            set { expiry_date = value; }
        }
        [DataMember]
        public DateTime EFFECTIVE_DATE
        {
            get { return effective_date; }
            set { effective_date = value; }
        }
        [DataMember]
        public DateTime CONFIRM_ON_DATE
        {
            get { return confirm_on_date; }
            set { confirm_on_date = value; }
        }
        /// <summary>
        /// PALCEOFWORK is the exact member name written to serialized data, so any reader or writer
        /// of that data must use the same spelling. KETSECTION_A has its own PlaceOfWork string,
        /// which is not linked to this one.
        /// </summary>
        [DataMember]
        public string PALCEOFWORK
        {
            get { return placeofwork; }
            set { placeofwork = value; }
        }
        [DataMember]
        public string IC_CHECK_NO
        {
            get { return ic_check_no; }
            set { ic_check_no = value; }
        }
    }
    /// <summary>
    /// With default ordering, the members are written as DayWorkPerWeek, Emp_No, RestDayPerWeek,
    /// WorkingHours, because D comes before E, R and W.
    /// </summary>
    [DataContract]
    public class KETSECTION_B
    {
        string emp_no = string.Empty;
        string workinghours = string.Empty;
        /// <summary>
        /// DayWorkPerWeek is a double here and in PayGroupMaster, so a value such as 5.5 fits and
        /// can be assigned between them without a cast. WorkingHours and RestDayPerWeek are strings
        /// in both classes.
        /// </summary>
        double dayworkperweek = 0.0;
        string restdayperweek = string.Empty;
        [DataMember]
        public string Emp_No
        {
            get { return emp_no; }
            set { emp_no = value; }
        }
        [DataMember]
        public string WorkingHours
        {
            get { return workinghours; }
            set { workinghours = value; }
        }
        [DataMember]
        public double DayWorkPerWeek
        {
            get { return dayworkperweek; }
            set { dayworkperweek = value; }
        }
        [DataMember]
        public string RestDayPerWeek
        {
            get { return restdayperweek; }
            set { restdayperweek = value; }
        }
    }
    [DataContract]
    public class KETSECTION_C
    {
        string emp_no = string.Empty;
        string salaryperiod = string.Empty;
        string salarypaymentdate = string.Empty;
        string overtimepaymentdate = string.Empty;
        string overtimepaymentperiod = string.Empty;
        /// <summary>
        /// BasicSalary is a double, so a salary such as 1234.56 is held as the nearest binary
        /// value, and rounding to two places is left to whatever formats it.
        /// </summary>
        double basicsalary = 0.0;
        string overtimeratepay = string.Empty;
        /// <summary>
        /// This flag starts false, and after deserialization it is also false when the member is
        /// absent, so false alone cannot distinguish "not payable" from "not supplied".
        /// </summary>
        bool cpf_contributionpayable = false;
        /// <summary>
        /// Unlike every other reference field in this file, the two lists have no initializer. Both
        /// are null on a new instance until assigned, and Fixedallowlist.Count would then throw
        /// NullReferenceException, so code that reads them has to check for null first.
        /// </summary>
        List<FixedAllowanceDeductionPerPeriod> fixedallowlist;
        List<FixedAllowanceDeductionPerPeriod> fixeddeductionlist;

        [DataMember]
        public string Emp_No
        {
            get { return emp_no; }
            set { emp_no = value; }
        }
        [DataMember]
        public string SalaryPeriod
        {
            get { return salaryperiod; }
            set { salaryperiod = value; }
        }
        [DataMember]
        public string SalaryPaymentDate
        {
            get { return salarypaymentdate; }
            set { salarypaymentdate = value; }
        }
        [DataMember]
        public string OvertimePaymentDate
        {
            get { return overtimepaymentdate; }
            set { overtimepaymentdate = value; }
        }
        [DataMember]
        public string OvertimePaymentPeriod
        {
            get { return overtimepaymentperiod; }
            set { overtimepaymentperiod = value; }
        }
        [DataMember]
        public double BasicSalary
        {
            get { return basicsalary; }
            set { basicsalary = value; }
        }
        [DataMember]
        public string OvertimeRatePay
        {
            get { return overtimeratepay; }
            set { overtimeratepay = value; }
        }
        [DataMember]
        public bool Cpf_ContributionPayable
        {
            get { return cpf_contributionpayable; }
            set { cpf_contributionpayable = value; }
        }
        /// <summary>
        /// The getter returns the stored list itself, so items added or removed through it change
        /// this object. If both properties are given the same list instance, an edit through one
        /// shows up in the other.
        /// </summary>
        [DataMember]
        public List<FixedAllowanceDeductionPerPeriod> Fixedallowlist
        {
            get { return fixedallowlist; }
            set { fixedallowlist = value; }
        }
        [DataMember]
        public List<FixedAllowanceDeductionPerPeriod> Fixeddeductionlist
        {
            get { return fixeddeductionlist; }
            set { fixeddeductionlist = value; }
        }

    }
    /// <summary>
    /// The probation and notice values are all strings, unlike the DateTime members of
    /// EmploymentInfo.
    /// </summary>
    [DataContract]
    public class KETSECTION_E
    {
        string emp_no = string.Empty;
        string lengthofprobation = string.Empty;
        /// <summary>
        /// ProbationStartDate and ProbationEndDate are text, so any ordering of them is by
        /// characters, where for example "10" sorts before "9".
        /// </summary>
        string probationstartdate = string.Empty;
        string probationenddate = string.Empty;
        string noticedperiod = string.Empty;

        [DataMember]
        public string Emp_No
        {
            get { return emp_no; }
            set { emp_no = value; }
        }
        [DataMember]
        public string LengthOfProbation
        {
            get { return lengthofprobation; }
            set { lengthofprobation = value; }
        }
        [DataMember]
        public string ProbationStartDate
        {
            get { return probationstartdate; }
            set { probationstartdate = value; }
        }
        [DataMember]
        public string ProbationEndDate
        {
            get { return probationenddate; }
            set { probationenddate = value; }
        }
        [DataMember]
        public string NoticedPeriod
        {
            get { return noticedperiod; }
            set { noticedperiod = value; }
        }
    }
    /// <summary>
    /// Each instance pairs one employee number with one PayItem string and one double Full value,
    /// so several pay items for the same employee need several instances.
    /// </summary>
    [DataContract]
    public class LeaveType
    {
        string emp_no = string.Empty;
        string payitem = string.Empty;
        double full = 0.0;
        [DataMember]
        public string Emp_No
        {
            get { return emp_no; }
            set { emp_no = value; }
        }
        [DataMember]
        public string PayItem
        {
            get { return payitem; }
            set { payitem = value; }
        }
        [DataMember]
        public double Full
        {
            get { return full; }
            set { full = value; }
        }
    }
    /// <summary>
    /// The employee field is serialized as EMP_CODE, not EMP_NO as in EmployeeAllowance,
    /// EmploymentInfo and EmployeeTermination, so data and any code matching on member names must
    /// use EMP_CODE for this class.
    /// </summary>
    [DataContract]
    public class MedicalClaim
    {
        double employer_amount = 0.0;
        string medical_code = string.Empty;
        string empcode = string.Empty;
        [DataMember]
        public double EMPLOYER_AMOUNT
        {
            get { return employer_amount; }
            set { employer_amount = value; }
        }
        [DataMember]
        public string MEDICAL_CODE
        {
            get { return medical_code; }
            set { medical_code = value; }
        }
        [DataMember]
        public string EMP_CODE
        {
            get { return empcode; }
            set { empcode = value; }
        }
    }
    /// <summary>
    /// Alphabetical member ordering writes the day slots as Day1, Day10, Day2 through Day9,
    /// followed by PayGroup, WeekNumber and Year, because "Day10" sorts between "Day1" and "Day2"
    /// as text.
    /// </summary>
    [DataContract]
    public class PayGroupDetails
    {
        string paygroup = string.Empty;
        string year = string.Empty;
        /// <summary>
        /// WeekNumber is a double while Year is a string. An exact equality test on WeekNumber
        /// matches 3 against 3.0, but may miss a value produced by floating-point arithmetic.
        /// </summary>
        double weeknumber = 0.0;
        string day1 = string.Empty;
        string day2 = string.Empty;
        string day3 = string.Empty;
        string day4 = string.Empty;
        string day5 = string.Empty;
        string day6 = string.Empty;
        string day7 = string.Empty;
        string day8 = string.Empty;
        string day9 = string.Empty;
        string day10 = string.Empty;
        
        [DataMember]
        public string PayGroup
        {
            get { return paygroup; }
            set { paygroup = value; }
        }
        [DataMember]
        public string Year
        {
            get { return year; }
            set { year = value; }
        }
        [DataMember]
        public double WeekNumber
        {
            get { return weeknumber; }
            set { weeknumber = value; }
        }
        [DataMember]
        public string Day1
        {
            get { return day1; }
            set { day1 = value; }
        }
        [DataMember]
        public string Day2
        {
            get { return day2; }
            set { day2 = value; }
        }
        [DataMember]
        public string Day3
        {
            get { return day3; }
            set { day3 = value; }
        }
        [DataMember]
        public string Day4
        {
            get { return day4; }
            set { day4 = value; }
        }
        [DataMember]
        public string Day5
        {
            get { return day5; }
            set { day5 = value; }
        }
        [DataMember]
        public string Day6
        {
            get { return day6; }
            set { day6 = value; }
        }
        [DataMember]
        public string Day7
        {
            get { return day7; }
            set { day7 = value; }
        }
        [DataMember]
        public string Day8
        {
            get { return day8; }
            set { day8 = value; }
        }
        [DataMember]
        public string Day9
        {
            get { return day9; }
            set { day9 = value; }
        }
        [DataMember]
        public string Day10
        {
            get { return day10; }
            set { day10 = value; }
        }
    }
    [DataContract]
    public class PayGroupMaster
    {
        /// <summary>
        /// WorkingHours, DayWorkPerWeek and RestDayPerWeek have the same names and types as in
        /// KETSECTION_B. The payment fields are named differently from KETSECTION_C:
        /// DateOfSalaryPayment vs SalaryPaymentDate, DateOfOvertimePayment vs OvertimePaymentDate,
        /// and OvertimePeriod vs OvertimePaymentPeriod.
        /// </summary>
        string workinghours = string.Empty;
        double dayworkperweek = 0.0;
        /// <summary>
        /// HourWorkPerYear is decimal while DayWorkPerWeek is double, and C# has no implicit
        /// conversion between them, so combining the two needs an explicit cast such as
        /// (decimal)5.5.
        /// </summary>
        decimal hourworkperyear = 0;
        string payGroup = string.Empty;
        string dateofsalarypayment = string.Empty;
        string dateofovertimepayment = string.Empty;
        string overtimeperiod = string.Empty;
        string restdayperweek = string.Empty;

        [DataMember]
        public string WorkingHours
        {
            get { return workinghours; }
            set { workinghours = value; }
        }
        [DataMember]
        public double DayWorkPerWeek
        {
            get { return dayworkperweek; }
            set { dayworkperweek = value; }
        }
        [DataMember]
        public decimal HourWorkPerYear
        {
            get { return hourworkperyear; }
            set { hourworkperyear = value; }
        }
        /// <summary>
        /// The serialized name is PAYGROUP, while PayGroupDetails uses PayGroup. Member names match
        /// case-sensitively, so the two do not line up by name.
        /// </summary>
        [DataMember]
        public string PAYGROUP
        {
            get { return payGroup; }
            set { payGroup = value; }
        }
        [DataMember]
        public string DateOfSalaryPayment
        {
            get { return dateofsalarypayment; }
            set { dateofsalarypayment = value; }
        }
        [DataMember]
        public string DateOfOvertimePayment
        {
            get { return dateofovertimepayment; }
            set { dateofovertimepayment = value; }
        }
        [DataMember]
        public string OvertimePeriod
        {
            get { return overtimeperiod; }
            set { overtimeperiod = value; }
        }
        [DataMember]
        public string RestDayPerWeek
        {
            get { return restdayperweek; }
            set { restdayperweek = value; }
        }
        
    }
    [DataContract]
    public class EmployeeTermination
    {

        string empno = string.Empty;
        /// <summary>
        /// NOTICE_PRD is a double, whereas KETSECTION_E.NoticedPeriod is a string, so moving a
        /// value between them needs formatting or parsing. For example, 1.5 formats as "1.5" under
        /// the invariant culture but as "1,5" under cultures that use a decimal comma.
        /// </summary>
        double notice_prd = 0.0;
        string tender_type = string.Empty;
        [DataMember]
        public string EMP_NO
        {
            get { return empno; }
            set { empno = value; }
        }
        [DataMember]
        public double NOTICE_PRD
        {
            get { return notice_prd; }
            set { notice_prd = value; }
        }
        [DataMember]
        public string TENDER_TYPE
        {
            get { return tender_type; }
            set { tender_type = value; }
        }
    }


}
