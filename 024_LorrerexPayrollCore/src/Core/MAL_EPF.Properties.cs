/*
 * Exposes the per-employee payroll and fund working values of MAL_EPF as public get/set
 * properties. Each accessor reads or writes exactly one private field, with no validation,
 * rounding, conversion or side effect. Inputs, intermediate figures and results all share the same
 * instance. Nothing here derives one property from another or keeps related ones in step. Values
 * also persist until overwritten, so an instance that is reused keeps every figure from its
 * earlier use until each one is assigned again.
 */
using System;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF
    {
        /// <summary>
        /// The code is stored exactly as given, with no trimming or case change, so " ABC" and
        /// "ABC" remain different values, and null or an empty string is accepted.
        /// </summary>
        public string CompanyCode
        {
            get { return _CompanyCode; }
            set { _CompanyCode = value; }
        }
        public string ProfileCode
        {
            get { return _ProfileCode; }
            set { _ProfileCode = value; }
        }
        /// <summary>
        /// FCurr_Code and LocalCurrCode are two independent strings; these accessors never compare
        /// them, so they may be equal, different or null.
        /// </summary>
        public string FCurr_Code
        {
            get { return _FCurr_Code; }
            set { _FCurr_Code = value; }
        }
        public string LocalCurrCode
        {
            get { return _LocalCurrCode; }
            set { _LocalCurrCode = value; }
        }
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        /// <summary>
        /// Money is held as a binary double, so decimal amounts are not exact (0.1 + 0.2 gives
        /// 0.30000000000000004); any rounding to cents has to happen where the value is computed or
        /// used, not here.
        /// </summary>
        public double CPF_Wage
        {
            get { return _CPF_Wage; }
            set { _CPF_Wage = value; }
        }
        /// <summary>
        /// Setting this flag changes only the flag; FWL and NCONVERTFWL keep whatever values were
        /// last assigned to them.
        /// </summary>
        public bool bIs_FWL_Convert_PR
        {
            get { return _bIs_FWL_Convert_PR; }
            set { _bIs_FWL_Convert_PR = value; }
        }
        public double FWL
        {
            get { return _FWL; }
            set { _FWL = value; }
        }
        /// <summary>
        /// CPFEmpEe, EmployeeCPF_Pay, nCurrentEmpEeCPF and nCPF_Ee each have their own field, and
        /// the same holds for the employer-side names. Writing one leaves the others unchanged, so
        /// code that needs them equal must assign each.
        /// </summary>
        public double CPFEmpEe
        {
            get { return _CPFEmpEe; }
            set { _CPFEmpEe = value; }
        }
        public double CPFEmpEr
        {
            get { return _CPFEmpEr; }
            set { _CPFEmpEr = value; }
        }
        public double CPFGroup
        {
            get { return _CPFGroup; }
            set { _CPFGroup = value; }
        }
        /// <summary>
        /// No range check is made, so a future date or DateTime.MinValue is stored as-is.
        /// dAgeOfEmployee is a separate field and is not recomputed when DOB changes.
        /// </summary>
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        public string CFund
        {
            get { return _CFund; }
            set { _CFund = value; }
        }
        /// <summary>
        /// PRYear is a double while CPFYear is an int, so PRYear can hold a fraction. Copying it
        /// into CPFYear needs an explicit cast, which truncates toward zero: (int)2.9 gives 2.
        /// </summary>
        public double PRYear
        {
            get { return _PRYear; }
            set { _PRYear = value; }
        }
        /// <summary>
        /// Stored as free text; the accessor does not restrict it to any set of values.
        /// </summary>
        public string CheckTerm
        {
            get { return _CheckTerm; }
            set { _CheckTerm = value; }
        }
        public double EmployerCPF_Pay
        {
            get { return _EmployerCPF_Pay; }
            set { _EmployerCPF_Pay = value; }
        }
        public double EmployeeCPF_Pay
        {
            get { return _EmployeeCPF_Pay; }
            set { _EmployeeCPF_Pay = value; }
        }
        /// <summary>
        /// The EPF and EPFVOL pay amounts use four separate fields, one for each side and kind.
        /// Setting EmployerEPF_Pay does not change EmployerEPFVOL_Pay or any nCurrent EPF figure.
        /// </summary>
        public double EmployerEPF_Pay
        {
            get { return _EmployerEPF_Pay; }
            set { _EmployerEPF_Pay = value; }
        }
        public double EmployeeEPF_Pay
        {
            get { return _EmployeeEPF_Pay; }
            set { _EmployeeEPF_Pay = value; }
        }
        public double EmployerEPFVOL_Pay
        {
            get { return _EmployerEPFVOL_Pay; }
            set { _EmployerEPFVOL_Pay = value; }
        }
        public double EmployeeEPFVOL_Pay
        {
            get { return _EmployeeEPFVOL_Pay; }
            set { _EmployeeEPFVOL_Pay = value; }
        }
        public int CPFYear
        {
            get { return _CPFYear; }
            set { _CPFYear = value; }
        }
        /// <summary>
        /// A double, so a fractional age such as 54.5 is kept exactly as assigned rather than
        /// rounded to whole years.
        /// </summary>
        public double dAgeOfEmployee
        {
            get { return _dAgeOfEmployee; }
            set { _dAgeOfEmployee = value; }
        }
        /// <summary>
        /// The nCurrent properties are all independent fields, and none of them is summed from the
        /// others here. For example, setting nCurrentOW to 3000 and nCurrentAW to 500 leaves
        /// nCurrentGross_Wage at whatever value it last held.
        /// </summary>
        public double nCurrentMSOA
        {
            get { return _nCurrentMSOA; }
            set { _nCurrentMSOA = value; }
        }
        public double nCurrentMSOAWage
        {
            get { return _nCurrentMSOAWage; }
            set { _nCurrentMSOAWage = value; }
        }
        public double nCurrentMSO
        {
            get { return _nCurrentMSO; }
            set { _nCurrentMSO = value; }
        }
        public double nCurrentMSOWage
        {
            get { return _nCurrentMSOWage; }
            set { _nCurrentMSOWage = value; }
        }
        public double nCurrentEmpEeCPF
        {
            get { return _nCurrentEmpEeCPF; }
            set { _nCurrentEmpEeCPF = value; }
        }
        public double nCurrentEmpErCPF
        {
            get { return _nCurrentEmpErCPF; }
            set { _nCurrentEmpErCPF = value; }
        }
        public double nCurrentOWWage
        {
            get { return _nCurrentOWWage; }
            set { _nCurrentOWWage = value; }
        }
        public double nCurrentAWWage
        {
            get { return _nCurrentAWWage; }
            set { _nCurrentAWWage = value; }
        }
        /// <summary>
        /// nCurrentMSOAWWage differs from nCurrentMSOAWage only by one letter, yet each has its own
        /// field; assigning the wrong one silently leaves the other unchanged.
        /// </summary>
        public double nCurrentMSOAWWage
        {
            get { return _nCurrentMSOAWWage; }
            set { _nCurrentMSOAWWage = value; }
        }
        /// <summary>
        /// nActAWWage and nCurrentAWWage are stored separately; neither is capped or copied from
        /// the other by these accessors.
        /// </summary>
        public double nActAWWage
        {
            get { return _nActAWWage; }
            set { _nActAWWage = value; }
        }
        public double nCurrentPaidAW
        {
            get { return _nCurrentPaidAW; }
            set { _nCurrentPaidAW = value; }
        }
        public double nCurrentCPF_Wage
        {
            get { return _nCurrentCPF_Wage; }
            set { _nCurrentCPF_Wage = value; }
        }
        public double nCurrentUnionWage
        {
            get { return _nCurrentUnionWage; }
            set { _nCurrentUnionWage = value; }
        }
        public double nCurrentOW
        {
            get { return _nCurrentOW; }
            set { _nCurrentOW = value; }
        }
        public double nCurrentAW
        {
            get { return _nCurrentAW; }
            set { _nCurrentAW = value; }
        }
        public double nCurrentGross_Wage
        {
            get { return _nCurrentGross_Wage; }
            set { _nCurrentGross_Wage = value; }
        }
        /// <summary>
        /// The four employee/employer EPF and EPFVOL current amounts are separate fields. Their sum
        /// is not kept anywhere by these accessors.
        /// </summary>
        public double nCurrentEmpEe_EPF
        {
            get { return _nCurrentEmpEe_EPF; }
            set { _nCurrentEmpEe_EPF = value; }
        }
        public double nCurrentEmpEr_EPF
        {
            get { return _nCurrentEmpEr_EPF; }
            set { _nCurrentEmpEr_EPF = value; }
        }
        public double nCurrentEmpEe_EPFVOL
        {
            get { return _nCurrentEmpEe_EPFVOL; }
            set { _nCurrentEmpEe_EPFVOL = value; }
        }
        public double nCurrentEmpEr_EPFVOL
        {
            get { return _nCurrentEmpEr_EPFVOL; }
            set { _nCurrentEmpEr_EPFVOL = value; }
        }
        public double nCurrentEPFVOL_Wage
        {
            get { return _nCurrentEPFVOL_Wage; }
            set { _nCurrentEPFVOL_Wage = value; }
        }
        /// <summary>
        /// nCurrentPCB_Relief and nCurrentBONUS_PCB_Relief are kept apart, so a bonus relief value
        /// never flows into the regular relief through these properties.
        /// </summary>
        public double nCurrentPCB_Relief
        {
            get { return _nCurrentPCB_Relief; }
            set { _nCurrentPCB_Relief = value; }
        }
        public double nCurrentEPF_Wage
        {
            get { return _nCurrentEPF_Wage; }
            set { _nCurrentEPF_Wage = value; }
        }
        public double nCurrentHRD_Wage
        {
            get { return _nCurrentHRD_Wage; }
            set { _nCurrentHRD_Wage = value; }
        }
        public double nCurrentBONUS_PCB_Relief
        {
            get { return _nCurrentBONUS_PCB_Relief; }
            set { _nCurrentBONUS_PCB_Relief = value; }
        }
        public double nCurrentEmpEr_SOCSO
        {
            get { return _nCurrentEmpEr_SOCSO; }
            set { _nCurrentEmpEr_SOCSO = value; }
        }
        public double nCurrentEmpEe_SOCSO
        {
            get { return _nCurrentEmpEe_SOCSO; }
            set { _nCurrentEmpEe_SOCSO = value; }
        }
        public double nCurrentSOCSO_Wage
        {
            get { return _nCurrentSOCSO_Wage; }
            set { _nCurrentSOCSO_Wage = value; }
        }
        public double nCurrentPCB_Wage
        {
            get { return _nCurrentPCB_Wage; }
            set { _nCurrentPCB_Wage = value; }
        }
        public double nCurrentBONUS_PCB_Wage
        {
            get { return _nCurrentBONUS_PCB_Wage; }
            set { _nCurrentBONUS_PCB_Wage = value; }
        }
        public double nCurrentBONUS_EPF_Wage
        {
            get { return _nCurrentBONUS_EPF_Wage; }
            set { _nCurrentBONUS_EPF_Wage = value; }
        }
        public double nCurrentBONUS_EPFVOL_Wage
        {
            get { return _nCurrentBONUS_EPFVOL_Wage; }
            set { _nCurrentBONUS_EPFVOL_Wage = value; }
        }
        public double nCurrentBONUS_EPFVOL_PCB
        {
            get { return _nCurrentBONUS_EPFVOL_PCB; }
            set { _nCurrentBONUS_EPFVOL_PCB = value; }
        }
        public double nCurrentTaxExemptAmt
        {
            get { return _nCurrentTaxExemptAmt; }
            set { _nCurrentTaxExemptAmt = value; }
        }
        /// <summary>
        /// The flag is typed as string, so it accepts multi-character text, an empty string or
        /// null. Tests against it must match the exact text, because C# == on strings is an
        /// ordinal, case-sensitive comparison.
        /// </summary>
        public string cBonusFlag
        {
            get { return _cBonusFlag; }
            set { _cBonusFlag = value; }
        }
        /// <summary>
        /// The percentage properties accept any double. The scale is not fixed here, so 20 and 0.2
        /// are both stored unchanged, and code that reads them must agree on one scale.
        /// </summary>
        public double EmpEr_CPF_Percentage
        {
            get { return _EmpEr_CPF_Percentage; }
            set { _EmpEr_CPF_Percentage = value; }
        }
        public double EmpEe_CPF_Percentage
        {
            get { return _EmpEe_CPF_Percentage; }
            set { _EmpEe_CPF_Percentage = value; }
        }
        public double EmpEr_CPFVOL_Percentage
        {
            get { return _EmpEr_CPFVOL_Percentage; }
            set { _EmpEr_CPFVOL_Percentage = value; }
        }
        public double EmpEe_CPFVOL_Percentage
        {
            get { return _EmpEe_CPFVOL_Percentage; }
            set { _EmpEe_CPFVOL_Percentage = value; }
        }
        public double EmpEr_EPF_Percentage
        {
            get { return _EmpEr_EPF_Percentage; }
            set { _EmpEr_EPF_Percentage = value; }
        }
        public double EmpEe_EPF_Percentage
        {
            get { return _EmpEe_EPF_Percentage; }
            set { _EmpEe_EPF_Percentage = value; }
        }
        public double EmpEr_EPFVOL_Percentage
        {
            get { return _EmpEr_EPFVOL_Percentage; }
            set { _EmpEr_EPFVOL_Percentage = value; }
        }
        public double EmpEe_EPFVOL_Percentage
        {
            get { return _EmpEe_EPFVOL_Percentage; }
            set { _EmpEe_EPFVOL_Percentage = value; }
        }
        /// <summary>
        /// No ordering is enforced between Max_CPF1 and Max_CPF2; either may be the larger, or both
        /// may be zero.
        /// </summary>
        public double Max_CPF1
        {
            get { return _Max_CPF1; }
            set { _Max_CPF1 = value; }
        }
        public double Max_CPF2
        {
            get { return _Max_CPF2; }
            set { _Max_CPF2 = value; }
        }
        /// <summary>
        /// Each FACTOR and WAGES value is stored on its own, and nothing in these accessors ties
        /// FACTOR1_3 to WAGES1_3 or the A variants to their base ones.
        /// </summary>
        public double FACTOR1_3
        {
            get { return _FACTOR1_3; }
            set { _FACTOR1_3 = value; }
        }
        public double FACTOR2_3
        {
            get { return _FACTOR2_3; }
            set { _FACTOR2_3 = value; }
        }
        public double FACTOR1A_3
        {
            get { return _FACTOR1A_3; }
            set { _FACTOR1A_3 = value; }
        }
        public double FACTOR2A_3
        {
            get { return _FACTOR2A_3; }
            set { _FACTOR2A_3 = value; }
        }
        public double WAGES1_3
        {
            get { return _WAGES1_3; }
            set { _WAGES1_3 = value; }
        }
        public double WAGES2_3
        {
            get { return _WAGES2_3; }
            set { _WAGES2_3 = value; }
        }
        /// <summary>
        /// Hired_Date and Termination_Date are not checked against each other, so a termination
        /// date earlier than the hire date is accepted.
        /// </summary>
        public DateTime Hired_Date
        {
            get { return _Hired_Date; }
            set { _Hired_Date = value; }
        }
        /// <summary>
        /// nYear, nMonth and nDay are plain ints and are not validated as a calendar date. Building
        /// new DateTime(nYear, nMonth, nDay) from values such as month 2, day 30 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int nYear
        {
            get { return _nYear; }
            set { _nYear = value; }
        }
        public int nMonth
        {
            get { return _nMonth; }
            set { _nMonth = value; }
        }
        public int nDay
        {
            get { return _nDay; }
            set { _nDay = value; }
        }
        /// <summary>
        /// Signs are not enforced, so a negative PlusAmount or MinusWages value is stored as
        /// negative. The employer and employee amounts are separate fields.
        /// </summary>
        public double PlusAmount_Er
        {
            get { return _PlusAmount_Er; }
            set { _PlusAmount_Er = value; }
        }
        public double PlusAmount_Ee
        {
            get { return _PlusAmount_Ee; }
            set { _PlusAmount_Ee = value; }
        }
        public double MinusWages_Er
        {
            get { return _MinusWages_Er; }
            set { _MinusWages_Er = value; }
        }
        public double MinusWages_Ee
        {
            get { return _MinusWages_Ee; }
            set { _MinusWages_Ee = value; }
        }
        public DateTime Termination_Date
        {
            get { return _Termination_Date; }
            set { _Termination_Date = value; }
        }
        /// <summary>
        /// A plain flag; setting it triggers no calculation and changes no other property.
        /// </summary>
        public bool IsGetMthCPF
        {
            get { return _IsGetMthCPF; }
            set { _IsGetMthCPF = value; }
        }
        public double nWage
        {
            get { return _nWage; }
            set { _nWage = value; }
        }
        public double nVCAmount
        {
            get { return _nVCAmount; }
            set { _nVCAmount = value; }
        }
        /// <summary>
        /// Toggling bApplyCeiling alters no amount itself. nCPFAWCeiling, nCPFAWCap and the other
        /// limits keep their current values.
        /// </summary>
        public bool bApplyCeiling
        {
            get { return _bApplyCeiling; }
            set { _bApplyCeiling = value; }
        }
        /// <summary>
        /// The year-to-date properties do not accumulate on their own: assignment replaces the
        /// value. Adding a month needs a read and a write, for example, 12000 followed by += 3000
        /// leaves 15000.
        /// </summary>
        public double nYTDOWWage
        {
            get { return _nYTDOWWage; }
            set { _nYTDOWWage = value; }
        }
        /// <summary>
        /// nCPFAWCeiling, nCPFAWCap and nCPFAWWage_Sub_Ceiling are three independent fields, and no
        /// relation such as cap ≤ ceiling is checked.
        /// </summary>
        public double nCPFAWCeiling
        {
            get { return _nCPFAWCeiling; }
            set { _nCPFAWCeiling = value; }
        }
        public double nYTDActAWWage
        {
            get { return _nYTDActAWWage; }
            set { _nYTDActAWWage = value; }
        }
        /// <summary>
        /// dNewMaxCPF, nMaxCPFWage, Max_CPF1 and Max_CPF2 are all stored separately; updating one
        /// does not update the others.
        /// </summary>
        public double dNewMaxCPF
        {
            get { return _dNewMaxCPF; }
            set { _dNewMaxCPF = value; }
        }
        public double nFixAmount
        {
            get { return _nFixAmount; }
            set { _nFixAmount = value; }
        }
        public double dYTDSalary
        {
            get { return _dYTDSalary; }
            set { _dYTDSalary = value; }
        }
        public double nAdjuBasic
        {
            get { return _nAdjuBasic; }
            set { _nAdjuBasic = value; }
        }
        public double nYTDMSOAWWage
        {
            get { return _nYTDMSOAWWage; }
            set { _nYTDMSOAWWage = value; }
        }
        public double nYTDAWWage
        {
            get { return _nYTDAWWage; }
            set { _nYTDAWWage = value; }
        }
        public double nMaxCPFWage
        {
            get { return _nMaxCPFWage; }
            set { _nMaxCPFWage = value; }
        }
        /// <summary>
        /// Names and status are free text with no length or format check.
        /// </summary>
        public string EmpName
        {
            get { return _EmpName; }
            set { _EmpName = value; }
        }
        public string EmpStatus
        {
            get { return _EmpStatus; }
            set { _EmpStatus = value; }
        }

        /// <summary>
        /// dLimit and dLimit2 accept any doubles, including a dLimit2 smaller than dLimit.
        /// </summary>
        public double dLimit
        {
            get { return _dLimit; }
            set { _dLimit = value; }
        }
        public double dLimit2
        {
            get { return _dLimit2; }
            set { _dLimit2 = value; }
        }
        public double nCPFAWWage_Sub_Ceiling
        {
            get { return _nCPFAWWage_Sub_Ceiling; }
            set { _nCPFAWWage_Sub_Ceiling = value; }
        }
        public double nCPFAWCap
        {
            get { return _nCPFAWCap; }
            set { _nCPFAWCap = value; }
        }
        /// <summary>
        /// This field is separate from nYTDActAWWage, and neither is copied into the other here.
        /// </summary>
        public double nYTDActAWWage_200701
        {
            get { return _nYTDActAWWage_200701; }
            set { _nYTDActAWWage_200701 = value; }
        }
        /// <summary>
        /// The period is kept as an unparsed string, so its format is whatever the assigning code
        /// supplies.
        /// </summary>
        public string OldPeriod
        {
            get { return _OldPeriod; }
            set { _OldPeriod = value; }
        }
        public double nTSDFWage
        {
            get { return _nTSDFWage; }
            set { _nTSDFWage = value; }
        }
        /// <summary>
        /// MSO_Wage is distinct from nCurrentMSOWage and nCurrentMSO, so all three can hold
        /// different values at the same time.
        /// </summary>
        public double MSO_Wage
        {
            get { return _MSO_Wage; }
            set { _MSO_Wage = value; }
        }
        public double nUnionWage
        {
            get { return _nUnionWage; }
            set { _nUnionWage = value; }
        }
        public double nAddAmt
        {
            get { return _nAddAmt; }
            set { _nAddAmt = value; }
        }
        public double nMSOAddWage
        {
            get { return _nMSOAddWage; }
            set { _nMSOAddWage = value; }
        }
        /// <summary>
        /// The AW and OW contribution parts are separate fields. Their totals are not written into
        /// CPFEmpEe, CPFEmpEr, nCPF_Ee or nCPF_Er by these accessors.
        /// </summary>
        public double nAWCPFEmpEe
        {
            get { return _nAWCPFEmpEe; }
            set { _nAWCPFEmpEe = value; }
        }
        public double nOWCPFEmpEe
        {
            get { return _nOWCPFEmpEe; }
            set { _nOWCPFEmpEe = value; }
        }
        public double nAWCPFEmpEr
        {
            get { return _nAWCPFEmpEr; }
            set { _nAWCPFEmpEr = value; }
        }
        public double nOWCPFEmpEr
        {
            get { return _nOWCPFEmpEr; }
            set { _nOWCPFEmpEr = value; }
        }
        /// <summary>
        /// nGrossWage is a different field from GrossWage further down, so the two can disagree.
        /// </summary>
        public double nGrossWage
        {
            get { return _nGrossWage; }
            set { _nGrossWage = value; }
        }
        public double nOTWage
        {
            get { return _nOTWage; }
            set { _nOTWage = value; }
        }
        /// <summary>
        /// Day counts are doubles, so half days such as 0.5 are representable. Negative values are
        /// not rejected.
        /// </summary>
        public double nNPLDay
        {
            get { return _nNPLDay; }
            set { _nNPLDay = value; }
        }
        public double nAbsentDay
        {
            get { return _nAbsentDay; }
            set { _nAbsentDay = value; }
        }
        /// <summary>
        /// Stored without any comparison to the payroll period values nYear, nMonth or nDay.
        /// </summary>
        public DateTime dateLast_Payment_Date
        {
            get { return _dateLast_Payment_Date; }
            set { _dateLast_Payment_Date = value; }
        }
        /// <summary>
        /// Setting an error code only stores the text; it neither throws nor stops anything by
        /// itself.
        /// </summary>
        public string sErr_Code
        {
            get { return _sErr_Code; }
            set { _sErr_Code = value; }
        }
        public double nCPF_Ee
        {
            get { return _nCPF_Ee; }
            set { _nCPF_Ee = value; }
        }
        public double nCPF_Er
        {
            get { return _nCPF_Er; }
            set { _nCPF_Er = value; }
        }
        /// <summary>
        /// The voluntary fund amounts, the EPF_VOLNTRY percentages and the EPFVOL amounts each sit
        /// in their own field. A percentage change here does not recompute any amount.
        /// </summary>
        public double EE_VOLNTRY_FUND
        {
            get { return _EE_VOLNTRY_FUND; }
            set { _EE_VOLNTRY_FUND = value; }
        }
        public double ER_VOLNTRY_FUND
        {
            get { return _ER_VOLNTRY_FUND; }
            set { _ER_VOLNTRY_FUND = value; }
        }
        /// <summary>
        /// The mid-period deduction switches are strings rather than bools, so any text is
        /// accepted, and matching depends on exact, case-sensitive equality.
        /// </summary>
        public string Is_Deduct_Mid_SOCSO
        {
            get { return _Is_Deduct_Mid_SOCSO; }
            set { _Is_Deduct_Mid_SOCSO = value; }
        }
        public string EPF_VOLNTRY_DESC
        {
            get { return _EPF_VOLNTRY_DESC; }
            set { _EPF_VOLNTRY_DESC = value; }
        }
        public double EPF_VOLNTRY_EE_PREC
        {
            get { return _EPF_VOLNTRY_EE_PREC; }
            set { _EPF_VOLNTRY_EE_PREC = value; }
        }
        public double EPF_VOLNTRY_ER_PREC
        {
            get { return _EPF_VOLNTRY_ER_PREC; }
            set { _EPF_VOLNTRY_ER_PREC = value; }
        }
        public double EPFVOL_EE_AMT
        {
            get { return _EPFVOL_EE_AMT; }
            set { _EPFVOL_EE_AMT = value; }
        }
        public double EPFVOL_ER_AMT
        {
            get { return _EPFVOL_ER_AMT; }
            set { _EPFVOL_ER_AMT = value; }
        }
        public double EmpEr_EPF
        {
            get { return _EmpEr_EPF; }
            set { _EmpEr_EPF = value; }
        }
        public double EmpEe_EPF
        {
            get { return _EmpEe_EPF; }
            set { _EmpEe_EPF = value; }
        }
        public string sIncludeVoluntory
        {
            get { return _sIncludeVoluntory; }
            set { _sIncludeVoluntory = value; }
        }
        public string Volntry_Desc
        {
            get { return _Volntry_Desc; }
            set { _Volntry_Desc = value; }
        }
        /// <summary>
        /// An int, so only whole week numbers can be stored here.
        /// </summary>
        public int nLastWeek
        {
            get { return _nLastWeek; }
            set { _nLastWeek = value; }
        }
        /// <summary>
        /// The nTotal properties are stored totals, not sums computed from the per-item properties.
        /// For example, nTotal_NPL is not derived from nTotal_NPLDay or nTotal_NPLHour here.
        /// </summary>
        public double nTotal_NPLDay
        {
            get { return _nTotal_NPLDay; }
            set { _nTotal_NPLDay = value; }
        }
        public double nTotal_NPLHour
        {
            get { return _nTotal_NPLHour; }
            set { _nTotal_NPLHour = value; }
        }
        public double nTotal_Absent
        {
            get { return _nTotal_Absent; }
            set { _nTotal_Absent = value; }
        }
        public double nTotal_NPL
        {
            get { return _nTotal_NPL; }
            set { _nTotal_NPL = value; }
        }
        public double nTotal_ShiftAllowance
        {
            get { return _nTotal_ShiftAllowance; }
            set { _nTotal_ShiftAllowance = value; }
        }
        public double nTotal_OT
        {
            get { return _nTotal_OT; }
            set { _nTotal_OT = value; }
        }
        public double nTotal_RD
        {
            get { return _nTotal_RD; }
            set { _nTotal_RD = value; }
        }
        public double nNPLFWL
        {
            get { return _nNPLFWL; }
            set { _nNPLFWL = value; }
        }
        public double NextRate
        {
            get { return _NextRate; }
            set { _NextRate = value; }
        }
        /// <summary>
        /// This property name is all upper case, but its backing field is _nConvertFWL, so a search
        /// by one spelling misses the other.
        /// </summary>
        public double NCONVERTFWL
        {
            get { return _nConvertFWL; }
            set { _nConvertFWL = value; }
        }
        public string sRenewal
        {
            get { return _sRenewal; }
            set { _sRenewal = value; }
        }
        /// <summary>
        /// The three pass dates are stored independently, so an expiry date before the issue date
        /// is accepted.
        /// </summary>
        public DateTime Emp_Pass_Expiry
        {
            get { return _Emp_Pass_Expiry; }
            set { _Emp_Pass_Expiry = value; }
        }
        public DateTime Emp_Pass_Cancel
        {
            get { return _Emp_Pass_Cancel; }
            set { _Emp_Pass_Cancel = value; }
        }
        public DateTime Emp_Pass_Issue_Date
        {
            get { return _Emp_Pass_Issue_Date; }
            set { _Emp_Pass_Issue_Date = value; }
        }
        /// <summary>
        /// nWKDay, nWorkingDay, WKDayValue and nWKMonth are separate values, and none is derived
        /// from another here.
        /// </summary>
        public double nWKDay
        {
            get { return _nWKDay; }
            set { _nWKDay = value; }
        }
        public double nWorkingDay
        {
            get { return _nWorkingDay; }
            set { _nWorkingDay = value; }
        }
        /// <summary>
        /// The two half-period day counts are not required to add up to nWorkingDay. They are also
        /// stored whatever IsSemiMonthlyStaff holds.
        /// </summary>
        public double WorkDaySHalf
        {
            get { return _WorkDaySHalf; }
            set { _WorkDaySHalf = value; }
        }
        public double WorkDayFHalf
        {
            get { return _WorkDayFHalf; }
            set { _WorkDayFHalf = value; }
        }
        public bool IsSemiMonthlyStaff
        {
            get { return _IsSemiMonthlyStaff; }
            set { _IsSemiMonthlyStaff = value; }
        }
        public string Fund_Class
        {
            get { return _Fund_Class; }
            set { _Fund_Class = value; }
        }
        /// <summary>
        /// The backing field is spelled _nYtdMSOAdd, with different casing from this property name.
        /// </summary>
        public double nYTDMSOAdd
        {
            get { return _nYtdMSOAdd; }
            set { _nYtdMSOAdd = value; }
        }
        /// <summary>
        /// The property is CUSTOMID1, while its backing field is _CustomID1.
        /// </summary>
        public string CUSTOMID1
        {
            get { return _CustomID1; }
            set { _CustomID1 = value; }
        }
        public double nSDFWage
        {
            get { return _nSDFWage; }
            set { _nSDFWage = value; }
        }
        /// <summary>
        /// SDFMin_Amount and SDFCeiling_Amount are not checked against each other, so a minimum
        /// above the ceiling is stored without complaint.
        /// </summary>
        public double SDFCeiling_Percent
        {
            get { return _SDFCeiling_Percent; }
            set { _SDFCeiling_Percent = value; }
        }
        public double SDFMin_Amount
        {
            get { return _SDFMin_Amount; }
            set { _SDFMin_Amount = value; }
        }
        public double SDFCeiling_Amount
        {
            get { return _SDFCeiling_Amount; }
            set { _SDFCeiling_Amount = value; }
        }
        /// <summary>
        /// Free-text identifiers and fund codes; none of them is validated or looked up.
        /// </summary>
        public string NK_No
        {
            get { return _NK_No; }
            set { _NK_No = value; }
        }
        public double nFund_Wage
        {
            get { return _nFund_Wage; }
            set { _nFund_Wage = value; }
        }
        public double nBasic
        {
            get { return _nBasic; }
            set { _nBasic = value; }
        }
        public double nBonusUnionWage
        {
            get { return _nBonusUnionWage; }
            set { _nBonusUnionWage = value; }
        }
        public string CFundCode
        {
            get { return _CFundCode; }
            set { _CFundCode = value; }
        }
        public string RFund_Code1
        {
            get { return _RFund_Code1; }
            set { _RFund_Code1 = value; }
        }
        public double nTotalAllow
        {
            get { return _nTotalAllow; }
            set { _nTotalAllow = value; }
        }
        public string RFund_Code2
        {
            get { return _RFund_Code2; }
            set { _RFund_Code2 = value; }
        }
        public string cService_Code
        {
            get { return _cService_Code; }
            set { _cService_Code = value; }
        }
        public double nTotal_ServAmt
        {
            get { return _nTotal_ServAmt; }
            set { _nTotal_ServAmt = value; }
        }
        /// <summary>
        /// Clearing IsDailyRateStaff does not reset nDailyRate to zero, so the rate keeps its last
        /// value.
        /// </summary>
        public bool IsDailyRateStaff
        {
            get { return _IsDailyRateStaff; }
            set { _IsDailyRateStaff = value; }
        }
        public double nDailyRate
        {
            get { return _nDailyRate; }
            set { _nDailyRate = value; }
        }
        public double nAllowanceSub_GRP
        {
            get { return _nAllowanceSub_GRP; }
            set { _nAllowanceSub_GRP = value; }
        }
        public double nEffectiveBaseSalary
        {
            get { return _nEffectiveBaseSalary; }
            set { _nEffectiveBaseSalary = value; }
        }
        /// <summary>
        /// The working-time figures are stored independently; HrsWorkPerYear is not computed from
        /// HrsWorkPerDay and DayWorkPerWeek here. A zero is accepted, and in double arithmetic a
        /// division by zero yields infinity or NaN rather than throwing.
        /// </summary>
        public double HrsWorkPerDay
        {
            get { return _HrsWorkPerDay; }
            set { _HrsWorkPerDay = value; }
        }
        public double DayWorkPerWeek
        {
            get { return _DayWorkPerWeek; }
            set { _DayWorkPerWeek = value; }
        }
        public double WKDayValue
        {
            get { return _WKDayValue; }
            set { _WKDayValue = value; }
        }
        public double nWKMonth
        {
            get { return _nWKMonth; }
            set { _nWKMonth = value; }
        }
        public double LastMthNDays
        {
            get { return _LastMthNDays; }
            set { _LastMthNDays = value; }
        }
        public double HrsWorkPerYear
        {
            get { return _HrsWorkPerYear; }
            set { _HrsWorkPerYear = value; }
        }
        public double MonthPerYear
        {
            get { return _MonthPerYear; }
            set { _MonthPerYear = value; }
        }
        /// <summary>
        /// An int, unlike most counts in this class, so fractional months cannot be stored.
        /// </summary>
        public int Shf_Avg_Mth
        {
            get { return _Shf_Avg_Mth; }
            set { _Shf_Avg_Mth = value; }
        }
        /// <summary>
        /// The final SDF, HRD and SOCSO values are separate from their wage properties and from the
        /// nCurrent contribution amounts.
        /// </summary>
        public double nSDF_Final
        {
            get { return _nSDF_Final; }
            set { _nSDF_Final = value; }
        }
        public double nHRD_Final
        {
            get { return _nHRD_Final; }
            set { _nHRD_Final = value; }
        }
        public double nSOCSO_Final
        {
            get { return _nSOCSO_Final; }
            set { _nSOCSO_Final = value; }
        }
        public double nFund_Contribute
        {
            get { return _nFund_Contribute; }
            set { _nFund_Contribute = value; }
        }
        /// <summary>
        /// The totals are stored figures only. They are not recalculated from the allowance,
        /// deduction or tax properties.
        /// </summary>
        public double nTotalBonus
        {
            get { return _nTotalBonus; }
            set { _nTotalBonus = value; }
        }
        public double nTotalDeduct
        {
            get { return _nTotalDeduct; }
            set { _nTotalDeduct = value; }
        }
        public double nTotalTax
        {
            get { return _nTotalTax; }
            set { _nTotalTax = value; }
        }
        public double nAllowWage
        {
            get { return _nAllowWage; }
            set { _nAllowWage = value; }
        }
        public double nDeductWage
        {
            get { return _nDeductWage; }
            set { _nDeductWage = value; }
        }
        public double nTotalCPFDeduct
        {
            get { return _nTotalCPFDeduct; }
            set { _nTotalCPFDeduct = value; }
        }
        public double GrossWage
        {
            get { return _GrossWage; }
            set { _GrossWage = value; }
        }
        /// <summary>
        /// NetWage is not derived from GrossWage minus nTotalDeduct by these accessors; each keeps
        /// whatever value was last assigned to it.
        /// </summary>
        public double NetWage
        {
            get { return _NetWage; }
            set { _NetWage = value; }
        }
        /// <summary>
        /// These option switches are strings, so a null, an empty string and differently cased text
        /// are all distinct stored values.
        /// </summary>
        public string IsIncPreFixs
        {
            get { return _IsIncPreFixs; }
            set { _IsIncPreFixs = value; }
        }
        public string Is_Deduct_Mid_CPF
        {
            get { return _Is_Deduct_Mid_CPF; }
            set { _Is_Deduct_Mid_CPF = value; }
        }
        public string CODE4
        {
            get { return _CODE4; }
            set { _CODE4 = value; }
        }
        public double MSOMax
        {
            get { return _MSOMax; }
            set { _MSOMax = value; }
        }
        public string OEA_IRA
        {
            get { return _OEA_IRA; }
            set { _OEA_IRA = value; }
        }
        public double MSOAddMax
        {
            get { return _MSOAddMax; }
            set { _MSOAddMax = value; }
        }
        public string CP38_Code
        {
            get { return _CP38_Code; }
            set { _CP38_Code = value; }
        }
        public string Add_Fund
        {
            get { return _Add_Fund; }
            set { _Add_Fund = value; }
        }
        public string Is_Fix_GRP
        {
            get { return _Is_Fix_GRP; }
            set { _Is_Fix_GRP = value; }
        }
        public string CODE2
        {
            get { return _CODE2; }
            set { _CODE2 = value; }
        }
        public string IS_HRD
        {
            get { return _IS_HRD; }
            set { _IS_HRD = value; }
        }
        /// <summary>
        /// SOCSO_CLASS is typed as double, like EIS_Class further down, so a non-integer class
        /// value can be stored.
        /// </summary>
        public double SOCSO_CLASS
        {
            get { return _SOCSO_CLASS; }
            set { _SOCSO_CLASS = value; }
        }
        /// <summary>
        /// ORIGINAL_BASESALARY, nBasic, nAdjuBasic and nEffectiveBaseSalary are separate fields,
        /// and setting IS_ADJ_BASIC changes none of them.
        /// </summary>
        public double ORIGINAL_BASESALARY
        {
            get { return _ORIGINAL_BASESALARY; }
            set { _ORIGINAL_BASESALARY = value; }
        }
        public string IS_ADJ_BASIC
        {
            get { return _IS_ADJ_BASIC; }
            set { _IS_ADJ_BASIC = value; }
        }
        /// <summary>
        /// A plain bool; assigning it runs no fund setup.
        /// </summary>
        public bool SET_FUNDS
        {
            get { return _SET_FUNDS; }
            set { _SET_FUNDS = value; }
        }
        /// <summary>
        /// The EIS wage, employer share, employee share and class are four independent fields, and
        /// no share is calculated from the wage here.
        /// </summary>
        public double EIS_Wage
        {
            get { return _EIS_Wage; }
            set { _EIS_Wage = value; }
        }
        public double EIS_EmpEr
        {
            get { return _EIS_EmpEr; }
            set { _EIS_EmpEr = value; }
        }
        public double EIS_EmpEe
        {
            get { return _EIS_EmpEe; }
            set { _EIS_EmpEe = value; }
        }
        public double EIS_Class
        {
            get { return _EIS_Class; }
            set { _EIS_Class = value; }
        }
        public string Is_Mid_Deduct_Eis
        {
            get { return _Is_Mid_Deduct_Eis; }
            set { _Is_Mid_Deduct_Eis = value; }
        }
        /// <summary>
        /// The property is NEis_Final, while its backing field is _nEis_Final, with a lower-case n.
        /// </summary>
        public double NEis_Final
        {
            get { return _nEis_Final; }
            set { _nEis_Final = value; }
        }
        /// <summary>
        /// Kept apart from EIS_Wage, so the current-period and stored EIS wages can hold different
        /// values.
        /// </summary>
        public double nCurrentEIS_Wage
        {
            get { return _nCurrentEIS_Wage; }
            set { _nCurrentEIS_Wage = value; }
        }
    }
}
