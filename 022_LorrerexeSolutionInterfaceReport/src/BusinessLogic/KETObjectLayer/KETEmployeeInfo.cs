/*
 * Declares the serializable data contracts used to pass employee data: basic identity and pay
 * settings, company and occupation, a number-and-name pair, fixed pay items per period, and an
 * aggregate that bundles five KET section objects. EmployeeKetInfo holds one instance of each
 * section type, and KETSECTION_D in turn holds a list of LeaveType items, so a serializer walks
 * that object graph down from the aggregate. Every property is a direct get/set on a private field
 * with no validation, and fields start as empty strings, zero, false or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer
{
    #region Employee Code
    [DataContract()]
    public class EmployeeInfo
    {
        /// <summary>
        /// Strings default to string.Empty rather than null when the object is built with new.
        /// DataContractSerializer does not run field initializers on deserialization, so members
        /// absent from the payload come back null.
        /// </summary>
        private string emp_no = string.Empty,
            empName = string.Empty,
            newic = string.Empty;
        private DateTime hired_date = new DateTime();
        private bool CPF_contributionpayable = false;
        private string paytype = string.Empty;
        private string paygroup = string.Empty;
        private bool _IsCodeAndDescription = false;

        [DataMember()]
        public string EMP_NO
        {
            get { return emp_no; }
            set { emp_no = value; }
        }
        [DataMember()]
        public string EMPNAME
        {
            get { return empName; }
            set { empName = value; }
        }        
        [DataMember()]
        public string NEWIC
        {
            get { return newic; }
            set { newic= value; }
        }
        [DataMember()]
        public DateTime HIRED_DATE
        {
            get { return hired_date; }
            set { hired_date = value; }
        }
        /// <summary>
        /// This property, PAY_TYPE and PAY_GROUP carry no DataMember attribute, so under a
        /// DataContract they are left out of serialization and arrive at their defaults on the
        /// receiving side.
        /// </summary>
        public bool CPF_ContributionPayable
        {
            get { return CPF_contributionpayable; }
            set { CPF_contributionpayable = value; }
        }	
        public string PAY_TYPE
        {
            get { return paytype; }
            set { paytype=value; }
        }
        public string PAY_GROUP
        {
            get { return paygroup; }
            set { paygroup=value; }
        }	
    }
#endregion

#region EmployeeDetails
[DataContract()]
public class EmployeeDetails
{
    /// <summary>
    /// COMPANYCODE is backed by the field company; the serialized name follows the property, not
    /// the field.
    /// </summary>
    private string emp_no=string.Empty,
            company=string.Empty,
            occupation=string.Empty;

    [DataMember()]
    public string EMP_NO
    {
         get { return emp_no; }
        set { emp_no = value; }
    }
    [DataMember()]
    public string COMPANYCODE
    {
        get { return company; }
        set { company = value; }
    }
    [DataMember()]
    public string OCCUPATION
    {
        get { return occupation; }
        set { occupation = value; }
    }
}
#endregion

#region KETInfo
[DataContract()]
public class EmployeeKetInfo
{
    /// <summary>
    /// Each section is created eagerly, so callers can set members of any section without a null
    /// check. A setter can still replace a section with null.
    /// </summary>
    private KETSECTION_A ketsectionA = new KETSECTION_A();
    private KETSECTION_B ketsectionB = new KETSECTION_B();    
    private KETSECTION_C ketsectionC = new KETSECTION_C();
    private KETSECTION_D ketsectionD = new KETSECTION_D();
    private KETSECTION_E ketsectionE = new KETSECTION_E();
	
	[DataMember()]
    public KETSECTION_A KETSECTION_A
    {
        get { return ketsectionA; }
        set { ketsectionA = value; }
    }
    [DataMember()]
    public KETSECTION_B KETSECTION_B
    {
        get { return ketsectionB; }
        set { ketsectionB = value; }
    }
    [DataMember()]
    public KETSECTION_C KETSECTION_C
    {
        get { return ketsectionC; }
        set { ketsectionC = value; }
    }
    [DataMember()]
    public KETSECTION_D KETSECTION_D
    {
        get { return ketsectionD; }
        set { ketsectionD = value; }
    }
    [DataMember()]
    public KETSECTION_E KETSECTION_E
    {
        get { return ketsectionE; }
        set { ketsectionE = value; }
    }
}
#endregion

#region EmpNoAndEmpName
[DataContract()]
public class EmpNoAndEmpName
{
    private string empno = string.Empty;
    private string empname = string.Empty;
    [DataMember()]
    public string EMP_NO
    {
        get { return empno;}
        set { empno = value; }
    }
    [DataMember()]
    public string EMP_NAME
    {
        get { return empname;}
        set { empname = value; }
    }	
}
#endregion

#region SECTION_D
[DataContract()]
public class KETSECTION_D
{
    /// <summary>
    /// Emp_No here is separate from EMP_NO on EmployeeInfo; nothing links the two, so each must be
    /// filled in separately.
    /// </summary>
    private string emp_no = string.Empty;
    /// <summary>
    /// Each Is... flag and its matching count are separate fields, and the setters do not tie them
    /// together. A count can therefore be nonzero while its flag is false, so readers must check
    /// both.
    /// </summary>
    private bool ispaidannuleaveperyear = false;
    private double paidannuleaveperyear = 0;
    private bool issickleaveperyear = false;
    private double sickleaveperyear = 0;
    private bool ispaidhospitalisationleaveperyear = false;
    private double paidhospitalisationleaveperyear = 0;
    private bool paidmedicalexaminationfee = false;
    /// <summary>
    /// Starts as an empty list rather than null, so callers can Add to it directly. The setter
    /// stores the caller's list instance itself.
    /// </summary>
    private List<LeaveType> leavetypelist = new List<LeaveType>();    
    private string othersleavetype = string.Empty;

    [DataMember()]
    public string Emp_No
    {
        get { return emp_no; }
        set { emp_no = value; }
    }
    [DataMember()]
    public bool IsPaidAnnuLeavePerYear
    {
        get { return ispaidannuleaveperyear; }
        set { ispaidannuleaveperyear = value; }
    }
    [DataMember()]
    public double PaidAnnuLeavePerYear
    {
        get { return paidannuleaveperyear; }
        set { paidannuleaveperyear = value; }
    }
    [DataMember()]
    public bool IsSickLeavePerYear
    {
        get { return issickleaveperyear; }
        set { issickleaveperyear = value; }
    }
    [DataMember()]
    public double SickLeavePerYear
    {
        get { return sickleaveperyear; }
        set { sickleaveperyear = value; }
    }
    [DataMember()]
    public bool IsPaidHostipalisationLeavePerYear
    {
        get { return ispaidhospitalisationleaveperyear; }
        set { ispaidhospitalisationleaveperyear = value; }
    }
    [DataMember()]
    public double PaidHostipalisationLeavePerYear
    {
        get { return paidhospitalisationleaveperyear; }
        set { paidhospitalisationleaveperyear = value; }
    }
    [DataMember()]
    public bool PaidMedicalExaminationFee
    {
        get { return paidmedicalexaminationfee; }
        set { paidmedicalexaminationfee = value; }
    }
    [DataMember()]
    public List<LeaveType> LeaveTypeList
    {
        get { return leavetypelist; }
        set { leavetypelist = value; }
    }
    [DataMember()]
    public string OthersLeaveType
    {
        get { return othersleavetype; }
        set { othersleavetype = value; }
    }
    
}
#endregion

#region FixedAllowanceDeductionPerPeriod

[DataContract()]
public class FixedAllowanceDeductionPerPeriod
{
    /// <summary>
    /// OrderNo is a plain integer that defaults to 0. This class does not sort, number or check it,
    /// so any ordering by it is left to callers.
    /// </summary>
    private int orderno=0;
    private string emp_no=string.Empty;
    private string payitem=string.Empty;
    private double allowanceamt=0;

    [DataMember()]
    public int OrderNo
    {
        get { return orderno; }
        set { orderno = value; }
    }
    [DataMember()]
    public string Emp_No
    {
        get { return emp_no; }
        set { emp_no = value; }
    }
    [DataMember()]
    public string PayItem
    {
        get { return payitem; }
        set { payitem = value; }
    }
    [DataMember()]
    public double AllowanceAmt
    {
        get { return allowanceamt; }
        set { allowanceamt = value; }
    }
}
#endregion
}
