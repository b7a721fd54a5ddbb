/*
 * Keeps the working state of MAL_MAIN as private fields, each exposed through a public property
 * whose getter returns the field and whose setter overwrites it; WORKINGHOURS is the one
 * auto-implemented case. No property validates, converts, raises events or touches another field,
 * so a read returns exactly what was last assigned. Before any assignment a read returns the
 * type's default: 0 for the numbers, false for the bools, null for the strings, tables, connection
 * and transaction, TimeSpan.Zero for the timers and DateTime.MinValue for the dates. Amounts and
 * rates are doubles, counts and calendar parts are ints, and many codes and yes/no style settings
 * are strings.
 */
using System;
using System.Data;

namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_MAIN
    {
        /// <summary>
        /// Holds a double that reads 0 until set and is replaced whole by each assignment. The
        /// setter accepts any double, including negatives, NaN and infinities, so any range rule
        /// for this amount has to be applied where the value is computed or used.
        /// </summary>
        private double _nActSalary;
        public double nActSalary
        {
            get { return _nActSalary; }
            set { _nActSalary = value; }
        }

        /// <summary>
        /// Has its own backing field, separate from BasePreviousSalary further down. Assigning one
        /// leaves the other unchanged, so code that needs the two in step must set each explicitly.
        /// </summary>
        private double _BaseOTPreviousSalary;

        public double BaseOTPreviousSalary
        {
            get { return _BaseOTPreviousSalary; }
            set { _BaseOTPreviousSalary = value; }
        }

        /// <summary>
        /// Like every double here it stores binary floating point, so a value built as 0.1 + 0.2
        /// reads back as 0.30000000000000004 rather than 0.3. Rounding to whole cents is left to
        /// the code that writes or reads it.
        /// </summary>
        private double _nCPFAWCap;
        public double nCPFAWCap
        {
            get { return _nCPFAWCap; }
            set { _nCPFAWCap = value; }
        }

        /// <summary>
        /// A plain bool that reads false until set. There is no reset member, so a true value stays
        /// for the life of the instance until a caller assigns false.
        /// </summary>
        private bool _FlagOn;
        public bool FlagOn
        {
            get { return _FlagOn; }
            set { _FlagOn = value; }
        }
        /// <summary>
        /// Independent of MVP2000 below; both may be true at once, since neither setter looks at
        /// the other.
        /// </summary>
        private bool _MVP9397;
        public bool MVP9397
        {
            get { return _MVP9397; }
            set { _MVP9397 = value; }
        }
        
        private bool _MVP2000;
        public bool MVP2000
        {
            get { return _MVP2000; }
            set { _MVP2000 = value; }
        }
        /// <summary>
        /// Distinct from CPFAW_Wage, which has its own backing field, so the two may hold different
        /// values at the same time.
        /// </summary>
        private double _nCPFAWWage;

        public double nCPFAWWage
        {
            get { return _nCPFAWWage; }
            set { _nCPFAWWage = value; }
        }


        /// <summary>
        /// EmployeeCPFPay and EmployerCPFPay are stored separately and never added together here; a
        /// combined figure has to be summed by the caller.
        /// </summary>
        private double _EmployeeCPFPay;
        public double EmployeeCPFPay
        {
            get { return _EmployeeCPFPay; }
            set { _EmployeeCPFPay = value; }
        }
        private double _EmployerCPFPay;
        public double EmployerCPFPay
        {
            get { return _EmployerCPFPay; }
            set { _EmployerCPFPay = value; }
        }
        /// <summary>
        /// Held as a string rather than a bool, so any text is accepted and the value is null until
        /// assigned. Code that compares it against expected text must allow for null as well.
        /// </summary>
        private string _IncludeVoluntory;
        public string IncludeVoluntory
        {
            get { return _IncludeVoluntory; }
            set { _IncludeVoluntory = value; }
        }
        /// <summary>
        /// Reads false by default; it shares nothing with FWL_To_PR_Date further down, so setting
        /// that date does not change this flag.
        /// </summary>
        private bool _Is_FWL_Convert_PR;
        public bool Is_FWL_Convert_PR
        {
            get { return _Is_FWL_Convert_PR; }
            set { _Is_FWL_Convert_PR = value; }
        }
        
        private double _nInsNPLDay;
        public double nInsNPLDay
        {
            get { return _nInsNPLDay; }
            set { _nInsNPLDay = value; }
        }
        private double _nSINDA_Wage;
        public double nSINDA_Wage
        {
            get { return _nSINDA_Wage; }
            set { _nSINDA_Wage = value; }
        }
        /// <summary>
        /// Stored as given with a default of 0. With that default, multiplying 500 by it gives 0,
        /// and dividing 500 by it gives Infinity rather than an exception, because double division
        /// by zero does not throw.
        /// </summary>
        private double _nProrate_CPFOW_Factor;

        public double nProrate_CPFOW_Factor
        {
            get { return _nProrate_CPFOW_Factor; }
            set { _nProrate_CPFOW_Factor = value; }
        }

        /// <summary>
        /// Separate from FCurr_Code further down; nothing here compares or converts between the two
        /// codes.
        /// </summary>
        private string _Local_Curr_Code;
        public string Local_Curr_Code
        {
            get { return _Local_Curr_Code; }
            set { _Local_Curr_Code = value; }
        }

        private double _nIncrement;
        public double nIncrement
        {
            get { return _nIncrement; }
            set { _nIncrement = value; }
        }

        /// <summary>
        /// Reads 0 until assigned. Because it is a double, 100 / nExRate with the default evaluates
        /// to Infinity instead of throwing DivideByZeroException, so any division by this rate
        /// depends on it being set first.
        /// </summary>
        private double _nExRate;
        public double nExRate
        {
            get { return _nExRate; }
            set { _nExRate = value; }
        }
        private bool _IsShowMessage;
        public bool IsShowMessage
        {
            get { return _IsShowMessage; }
            set { _IsShowMessage = value; }
        }

        /// <summary>
        /// A string-typed setting held apart from Country; assigning either leaves the other as it
        /// was.
        /// </summary>
        private string _IS_MALAYSIA_PAYROLL;
        public string IS_MALAYSIA_PAYROLL
        {
            get { return _IS_MALAYSIA_PAYROLL; }
            set { _IS_MALAYSIA_PAYROLL = value; }
        }
        private string _Country;
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        /// <summary>
        /// A string setting rather than a bool, so its value can be null, empty or any text the
        /// caller assigns.
        /// </summary>
        private string _IsDisabledAgeCheckSOCEIS;
        public string IsDisabledAgeCheckSOCEIS
        {
            get { return _IsDisabledAgeCheckSOCEIS; }
            set { _IsDisabledAgeCheckSOCEIS = value; }
        }

        /// <summary>
        /// Held as a single string; nothing here appends to it, so each assignment replaces the
        /// whole previous text.
        /// </summary>
        private string _EmployeeResults;
        public string EmployeeResults
        {
            get { return _EmployeeResults; }
            set { _EmployeeResults = value; }
        }

        /// <summary>
        /// Auto-implemented, so the compiler supplies a hidden backing field; it behaves like the
        /// hand-written properties around it and reads 0 until set.
        /// </summary>
        public double WORKINGHOURS { get; set; }

        private string _Auto_BAOT;
        public string Auto_BAOT
        {
            get { return _Auto_BAOT; }
            set { _Auto_BAOT = value; }
        }

        private string _Prorate_Allw_FMLR;
        public string Prorate_Allw_FMLR
        {
            get { return _Prorate_Allw_FMLR; }
            set { _Prorate_Allw_FMLR = value; }
        }

        private string _BATCH_GROUP;
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }

        /// <summary>
        /// TimeSpan is an immutable value type: the getter hands back a copy, and calling Add on
        /// that copy changes nothing stored. To accumulate, assign back, as in timeTotalShift =
        /// timeTotalShift + elapsed; from the default TimeSpan.Zero, adding 90 seconds leaves
        /// 00:01:30 stored.
        /// </summary>
        private TimeSpan _timeTotalShift;
        public TimeSpan timeTotalShift
        {
            get { return _timeTotalShift; }
            set { _timeTotalShift = value; }
        }

        /// <summary>
        /// A double total that is not derived from timeTotalShift; the TimeSpan and this amount are
        /// stored separately.
        /// </summary>
        private double _nTotal_ShiftAllowance;
        public double nTotal_ShiftAllowance
        {
            get { return _nTotal_ShiftAllowance; }
            set { _nTotal_ShiftAllowance = value; }
        }
        /// <summary>
        /// Same pattern as timeTotalShift: a copied value type that must be assigned back to change
        /// what is stored.
        /// </summary>
        private TimeSpan _timeTotalRestDay;
        public TimeSpan timeTotalRestDay
        {
            get { return _timeTotalRestDay; }
            set { _timeTotalRestDay = value; }
        }

        /// <summary>
        /// Reads false until set; ReloadBasic and PayTrxGeneratedB4 below are separate bools with
        /// no link to this one.
        /// </summary>
        private bool _ReCalc;
        public bool ReCalc
        {
            get { return _ReCalc; }
            set { _ReCalc = value; }
        }
        

        /// <summary>
        /// DataTable is a reference type, so the getter returns the very table object the instance
        /// holds. Rows added or removed through that reference are seen by every holder of it, and
        /// assigning a new table replaces the reference without clearing or disposing the old one.
        /// </summary>
        private DataTable _Temp_ResultsTable;
        public DataTable Temp_ResultsTable
        {
            get { return _Temp_ResultsTable; }
            set { _Temp_ResultsTable = value; }
        }

        /// <summary>
        /// Each Temp_Results table has its own field and its own null default; assigning one does
        /// not create, copy or link any of the others.
        /// </summary>
        private DataTable _Temp_Results_OTTable;
        public DataTable Temp_Results_OTTable
        {
            get { return _Temp_Results_OTTable; }
            set { _Temp_Results_OTTable = value; }
        }
        private DataTable _Temp_Results_NPLAbsentTable;
        public DataTable Temp_Results_NPLAbsentTable
        {
            get { return _Temp_Results_NPLAbsentTable; }
            set { _Temp_Results_NPLAbsentTable = value; }
        }

        private DataTable _Temp_Results_ShiftTable;
        public DataTable Temp_Results_ShiftTable
        {
            get { return _Temp_Results_ShiftTable; }
            set { _Temp_Results_ShiftTable = value; }
        }
        private DataTable _Temp_Results_RestDayTable;
        public DataTable Temp_Results_RestDayTable
        {
            get { return _Temp_Results_RestDayTable; }
            set { _Temp_Results_RestDayTable = value; }
        }
        /// <summary>
        /// Stores a DataTable reference in the same way as its neighbours, despite lacking a Table
        /// suffix in its name.
        /// </summary>
        private DataTable _Temp_Results_Allowance;
        public DataTable Temp_Results_Allowance
        {
            get { return _Temp_Results_Allowance; }
            set { _Temp_Results_Allowance = value; }
        }

        private string _Is_Fix_NPL;
        public string Is_Fix_NPL
        {
            get { return _Is_Fix_NPL; }
            set { _Is_Fix_NPL = value; }
        }
        /// <summary>
        /// The setter stores the count directly. An expression such as ErrorCount++ reads, adds and
        /// writes back through the property, and at int.MaxValue it wraps to int.MinValue in the
        /// default unchecked context.
        /// </summary>
        private int _ErrorCount;
        public int ErrorCount
        {
            get { return _ErrorCount; }
            set { _ErrorCount = value; }
        }
        /// <summary>
        /// Holds only the reference. The property never opens, closes or disposes the connection,
        /// so its lifetime belongs to whoever created and assigned it.
        /// </summary>
        private System.Data.IDbConnection _CONNECTIONS;
        public System.Data.IDbConnection CONNECTIONS
        {
            get { return _CONNECTIONS; }
            set { _CONNECTIONS = value; }
        }

        /// <summary>
        /// Kept separately from CONNECTIONS; the setter does not begin, commit or roll back
        /// anything and does not tie this transaction to the stored connection.
        /// </summary>
        private System.Data.IDbTransaction _TRANSACTIONS;
        public System.Data.IDbTransaction TRANSACTIONS
        {
            get { return _TRANSACTIONS; }
            set { _TRANSACTIONS = value; }
        }

        /// <summary>
        /// OriginalBaseSalary, ModifyBaseSalary and BaseSalary are three independent doubles.
        /// Writing one never copies into another, so keeping an earlier value needs it assigned
        /// here before BaseSalary is changed.
        /// </summary>
        private double _OriginalBaseSalary;
        public double OriginalBaseSalary
        {
            get { return _OriginalBaseSalary; }
            set { _OriginalBaseSalary = value; }
        }

        /// <summary>
        /// CODE15, CODE12, CODE4, CODE2, CODE6 and CODE1 each have their own string field with no
        /// shared storage, and each reads null until assigned.
        /// </summary>
        private string _CODE15;
        public string CODE15
        {
            get { return _CODE15; }
            set { _CODE15 = value; }
        }
        private string _CODE12;
        public string CODE12
        {
            get { return _CODE12; }
            set { _CODE12 = value; }
        }
        private bool _ReloadBasic;
        public bool ReloadBasic
        {
            get { return _ReloadBasic; }
            set { _ReloadBasic = value; }
        }

        private bool _PayTrxGeneratedB4;
        public bool PayTrxGeneratedB4
        {
            get { return _PayTrxGeneratedB4; }
            set { _PayTrxGeneratedB4 = value; }
        }

        /// <summary>
        /// nTotal_OT, nTotal_NPL and nTotal_RD are independent doubles; none is derived from the
        /// Temp_Results tables by this class.
        /// </summary>
        private double _nTotal_OT;
        public double nTotal_OT
        {
            get { return _nTotal_OT; }
            set { _nTotal_OT = value; }
        }

        private double _nTotal_NPL;
        public double nTotal_NPL
        {
            get { return _nTotal_NPL; }
            set { _nTotal_NPL = value; }
        }
        /// <summary>
        /// Separate from CPF_Wage and nCPFOrdWage further down; the similar names share no storage.
        /// </summary>
        private double _nCPFWage;
        public double nCPFWage
        {
            get { return _nCPFWage; }
            set { _nCPFWage = value; }
        }

        private double _ModifyBaseSalary;
        public double ModifyBaseSalary
        {
            get { return _ModifyBaseSalary; }
            set { _ModifyBaseSalary = value; }
        }
        private double _nMaxHour;
        public double nMaxHour
        {
            get { return _nMaxHour; }
            set { _nMaxHour = value; }
        }
        /// <summary>
        /// OT_Hrs_Ceiling is a separate double from OT_Ceiling_Max and OT_Ceiling_Min; setting one
        /// leaves the others untouched.
        /// </summary>
        private double _OT_Hrs_Ceiling;
        public double OT_Hrs_Ceiling
        {
            get { return _OT_Hrs_Ceiling; }
            set { _OT_Hrs_Ceiling = value; }
        }
        /// <summary>
        /// The property name No_Mth_Salary differs in case from its backing field _NO_MTH_SALARY.
        /// C# names are case-sensitive, so inside the class the value is reached only through
        /// _NO_MTH_SALARY or the property.
        /// </summary>
        private double _NO_MTH_SALARY;
        public double No_Mth_Salary
        {
            get { return _NO_MTH_SALARY; }
            set { _NO_MTH_SALARY = value; }
        }

        /// <summary>
        /// CustomID, CustomID1 and CustomID2 are three distinct strings declared out of numeric
        /// order; assigning CustomID does not fill the numbered ones.
        /// </summary>
        private string _CustomID1;
        public string CustomID1
        {
            get { return _CustomID1; }
            set { _CustomID1 = value; }
        }
        private string _CustomID;
        public string CustomID
        {
            get { return _CustomID; }
            set { _CustomID = value; }
        }

        private string _CustomID2;
        public string CustomID2
        {
            get { return _CustomID2; }
            set { _CustomID2 = value; }
        }
        /// <summary>
        /// Reads 0 until set, and with that default any amount multiplied by it comes out as 0.
        /// </summary>
        private double _Bonus_Factor;
        public double Bonus_Factor
        {
            get { return _Bonus_Factor; }
            set { _Bonus_Factor = value; }
        }

        /// <summary>
        /// GYear, GMonth and GDay are plain ints with no range check and are not combined into a
        /// DateTime here. A GMonth of 13 or a GDay of 0 is stored as given and only fails if later
        /// passed to a DateTime constructor, which throws ArgumentOutOfRangeException.
        /// </summary>
        private int _GYear;
        public int GYear
        {
            get { return _GYear; }
            set { _GYear = value; }
        }

        private int _GMonth;
        public int GMonth
        {
            get { return _GMonth; }
            set { _GMonth = value; }
        }

        private int _GDay;
        public int GDay
        {
            get { return _GDay; }
            set { _GDay = value; }
        }
        /// <summary>
        /// MSOMax and MSOAddMax are separate doubles; neither caps the other and MSO_Wage further
        /// down is not limited by them here.
        /// </summary>
        private double _MSOMax;
        public double MSOMax
        {
            get { return _MSOMax; }
            set { _MSOMax = value; }
        }

        private double _MSOAddMax;
        public double MSOAddMax
        {
            get { return _MSOAddMax; }
            set { _MSOAddMax = value; }
        }

        private string _Add_Fund;
        public string Add_Fund
        {
            get { return _Add_Fund; }
            set { _Add_Fund = value; }
        }

        private string _Is_Fix_GRP;
        public string Is_Fix_GRP
        {
            get { return _Is_Fix_GRP; }
            set { _Is_Fix_GRP = value; }
        }

        /// <summary>
        /// An int, so only whole numbers are stored; assigning a double requires an explicit cast,
        /// which truncates, so 2.9 becomes 2.
        /// </summary>
        private int _Shf_Avg_Mth;
        public int Shf_Avg_Mth
        {
            get { return _Shf_Avg_Mth; }
            set { _Shf_Avg_Mth = value; }
        }

        private string _Is_Fix_OT;
        public string Is_Fix_OT
        {
            get { return _Is_Fix_OT; }
            set { _Is_Fix_OT = value; }
        }
        private string _IsIncPreFixs;
        public string IsIncPreFixs
        {
            get { return _IsIncPreFixs; }
            set { _IsIncPreFixs = value; }
        }

        private string _CODE4;
        public string CODE4
        {
            get { return _CODE4; }
            set { _CODE4 = value; }
        }
        private string _CODE2;
        public string CODE2
        {
            get { return _CODE2; }
            set { _CODE2 = value; }
        }
        private string _OEA_IRA;
        public string OEA_IRA
        {
            get { return _OEA_IRA; }
            set { _OEA_IRA = value; }
        } 

        /// <summary>
        /// DateTime is not nullable, so an unassigned pass date reads as DateTime.MinValue rather
        /// than null. Code that needs to tell "no date" apart must test for that default.
        /// </summary>
        private DateTime _Emp_Pass_Issue_Date;
        public DateTime Emp_Pass_Issue_Date
        {
            get { return _Emp_Pass_Issue_Date; }
            set { _Emp_Pass_Issue_Date = value; }
        }
        /// <summary>
        /// Stored independently of Emp_Pass_Issue_Date; nothing here requires the expiry to fall
        /// after the issue date.
        /// </summary>
        private DateTime _Emp_Pass_Expiry;
        public DateTime Emp_Pass_Expiry
        {
            get { return _Emp_Pass_Expiry; }
            set { _Emp_Pass_Expiry = value; }
        }
        private DateTime _Emp_Pass_Cancel;
        public DateTime Emp_Pass_Cancel
        {
            get { return _Emp_Pass_Cancel; }
            set { _Emp_Pass_Cancel = value; }
        } 

        /// <summary>
        /// EE_VOLNTRY_FUND and ER_VOLNTRY_FUND are two separate doubles; IncludeVoluntory above is
        /// a string and does not gate what these hold.
        /// </summary>
        private double _EE_VOLNTRY_FUND;
        public double EE_VOLNTRY_FUND
        {
            get { return _EE_VOLNTRY_FUND; }
            set { _EE_VOLNTRY_FUND = value; }
        }
        private double _ER_VOLNTRY_FUND;
        public double ER_VOLNTRY_FUND
        {
            get { return _ER_VOLNTRY_FUND; }
            set { _ER_VOLNTRY_FUND = value; }
        }

        private string _Fund_Class;
        public string Fund_Class
        {
            get { return _Fund_Class; }
            set { _Fund_Class = value; }
        }

        private string _Volntry_Desc;
        public string Volntry_Desc
        {
            get { return _Volntry_Desc; }
            set { _Volntry_Desc = value; }
        }

        private string _CP38_Code;
        public string CP38_Code
        {
            get { return _CP38_Code; }
            set { _CP38_Code = value; }
        }

        private string _CODE6;
        public string CODE6
        {
            get { return _CODE6; }
            set { _CODE6 = value; }
        }
        /// <summary>
        /// Holds text only; the property itself applies no rounding to any amount.
        /// </summary>
        private string _GRP_ROUNDING;
        public string GRP_ROUNDING
        {
            get { return _GRP_ROUNDING; }
            set { _GRP_ROUNDING = value; }
        }
        private string _Premium;
        public string Premium
        {
            get { return _Premium; }
            set { _Premium = value; }
        }

        private string _CODE1;
        public string CODE1
        {
            get { return _CODE1; }
            set { _CODE1 = value; }
        }
        /// <summary>
        /// A string, while OT_Ceiling_Max and OT_Ceiling_Min below are doubles; the three are
        /// stored separately.
        /// </summary>
        private string _OT_Ceiling_Basic;
        public string OT_Ceiling_Basic
        {
            get { return _OT_Ceiling_Basic; }
            set { _OT_Ceiling_Basic = value; }
        }

        /// <summary>
        /// Max and Min are kept independently and nothing orders them, so a Min of 50 with a Max of
        /// 30 is stored exactly as given.
        /// </summary>
        private double _OT_Ceiling_Max;
        public double OT_Ceiling_Max
        {
            get { return _OT_Ceiling_Max; }
            set { _OT_Ceiling_Max = value; }
        }

        private double _OT_Ceiling_Min;
        public double OT_Ceiling_Min
        {
            get { return _OT_Ceiling_Min; }
            set { _OT_Ceiling_Min = value; }
        }

        /// <summary>
        /// Follows the same pattern as the OT ceiling trio: one string plus independent Max and Min
        /// doubles with no ordering enforced between them.
        /// </summary>
        private string _RD_Ceiling_Basic;
        public string RD_Ceiling_Basic
        {
            get { return _RD_Ceiling_Basic; }
            set { _RD_Ceiling_Basic = value; }
        }
        private double _RD_Ceiling_Max;
        public double RD_Ceiling_Max
        {
            get { return _RD_Ceiling_Max; }
            set { _RD_Ceiling_Max = value; }
        }

        private double _RD_Ceiling_Min;
        public double RD_Ceiling_Min
        {
            get { return _RD_Ceiling_Min; }
            set { _RD_Ceiling_Min = value; }
        }

        private string _Classification_Code;
        public string Classification_Code
        {
            get { return _Classification_Code; }
            set { _Classification_Code = value; }
        }
        private string _cAudit;
        public string cAudit
        {
            get { return _cAudit; }
            set { _cAudit = value; }
        }

        private string _RFund_Code1;
        public string RFund_Code1
        {
            get { return _RFund_Code1; }
            set { _RFund_Code1 = value; }
        }
        private string _RFund_Code2;
        public string RFund_Code2
        {
            get { return _RFund_Code2; }
            set { _RFund_Code2 = value; }
        }
        private string _NK_No;
        public string NK_No
        {
            get { return _NK_No; }
            set { _NK_No = value; }
        }
        /// <summary>
        /// Stored without scaling, so whether 5 or 0.05 is meant depends on the code that reads it.
        /// Point_Amt and Service_Point below are separate doubles not computed from it.
        /// </summary>
        private double _Svs_Percent;
        public double Svs_Percent
        {
            get { return _Svs_Percent; }
            set { _Svs_Percent = value; }
        }
        private double _Point_Amt;
        public double Point_Amt
        {
            get { return _Point_Amt; }
            set { _Point_Amt = value; }
        }
        /// <summary>
        /// The property SVS_Period reads and writes _Svs_Period; the two names differ only in case.
        /// </summary>
        private string _Svs_Period;
        public string SVS_Period
        {
            get { return _Svs_Period; }
            set { _Svs_Period = value; }
        }


        private double _Service_Point;
        public double Service_Point
        {
            get { return _Service_Point; }
            set { _Service_Point = value; }
        }
        /// <summary>
        /// Hire_Terminate_Prorate and Is_Hire_Trmt_Prorate are two separate strings, and
        /// Hire_Trmt_FlatDay is an int with no range check.
        /// </summary>
        private string _Hire_Terminate_Prorate;
        public string Hire_Terminate_Prorate
        {
            get { return _Hire_Terminate_Prorate; }
            set { _Hire_Terminate_Prorate = value; }
        }

        private int _Hire_Trmt_FlatDay;
        public int Hire_Trmt_FlatDay
        {
            get { return _Hire_Trmt_FlatDay; }
            set { _Hire_Trmt_FlatDay = value; }
        }
        private string _Is_Hire_Trmt_Prorate;
        public string Is_Hire_Trmt_Prorate
        {
            get { return _Is_Hire_Trmt_Prorate; }
            set { _Is_Hire_Trmt_Prorate = value; }
        }

        /// <summary>
        /// MVC is a string while New_MVC and Old_MVC below are doubles; the three share no storage
        /// and none is converted into another.
        /// </summary>
        private string _MVC;
        public string MVC
        {
            get { return _MVC; }
            set { _MVC = value; }
        }

        private string _Subject_NPL;
        public string Subject_NPL
        {
            get { return _Subject_NPL; }
            set { _Subject_NPL = value; }
        }

        /// <summary>
        /// A double that starts at 0; it is not linked to LastMthNDays or LastPeriod, which are
        /// stored separately.
        /// </summary>
        private double _LastMthSalary;
        public double LastMthSalary
        {
            get { return _LastMthSalary; }
            set { _LastMthSalary = value; }
        }
        private double _New_MVC;
        public double New_MVC
        {
            get { return _New_MVC; }
            set { _New_MVC = value; }
        }
        private double _Old_MVC;
        public double Old_MVC
        {
            get { return _Old_MVC; }
            set { _Old_MVC = value; }
        }

        /// <summary>
        /// Grade_Code and Job_Grade_Code are separate strings; setting one leaves the other as it
        /// was.
        /// </summary>
        private string _Grade_Code;
        public string Grade_Code
        {
            get { return _Grade_Code; }
            set { _Grade_Code = value; }
        }

        private string _Job_Grade_Code;
        public string Job_Grade_Code
        {
            get { return _Job_Grade_Code; }
            set { _Job_Grade_Code = value; }
        }

        private string _Section_Code;
        public string Section_Code
        {
            get { return _Section_Code; }
            set { _Section_Code = value; }
        }

        private string _MARITAL_STATUS;
        public string MARITAL_STATUS
        {
            get { return _MARITAL_STATUS; }
            set { _MARITAL_STATUS = value; }
        }

        /// <summary>
        /// UserIDNumber, UserName and USERID further down are three distinct strings with
        /// independent values.
        /// </summary>
        private string _UserIDNumber;
        public string UserIDNumber
        {
            get { return _UserIDNumber; }
            set { _UserIDNumber = value; }
        }

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        private string _cCheckTerm;
        public string cCheckTerm
        {
            get { return _cCheckTerm; }
            set { _cCheckTerm = value; }
        }

        /// <summary>
        /// Separate from TotalRestDaySubj_ToOT and from timeTotalRestDay; each holds its own value.
        /// </summary>
        private double _nTotal_RD;
        public double nTotal_RD
        {
            get { return _nTotal_RD; }
            set { _nTotal_RD = value; }
        }
        /// <summary>
        /// Mid_Mth_Amt and Mid_Mth_Percent are stored independently; neither is computed from the
        /// other here.
        /// </summary>
        private double _Mid_Mth_Amt;
        public double Mid_Mth_Amt
        {
            get { return _Mid_Mth_Amt; }
            set { _Mid_Mth_Amt = value; }
        }

        private double _Mid_Mth_Percent;
        public double Mid_Mth_Percent
        {
            get { return _Mid_Mth_Percent; }
            set { _Mid_Mth_Percent = value; }
        }

        /// <summary>
        /// Hrs_Work_PerYear has separate storage from HrsWorkPerYear, as Day_Work_PerWeek does from
        /// DaysWorkPerWeek; writing one of a pair leaves its look-alike unchanged.
        /// </summary>
        private double _Hrs_Work_PerYear;
        public double Hrs_Work_PerYear
        {
            get { return _Hrs_Work_PerYear; }
            set { _Hrs_Work_PerYear = value; }
        }
        private double _Day_Work_PerWeek;
        public double Day_Work_PerWeek
        {
            get { return _Day_Work_PerWeek; }
            set { _Day_Work_PerWeek = value; }
        }

        private string _Fund_Initial;
        public string Fund_Initial
        {
            get { return _Fund_Initial; }
            set { _Fund_Initial = value; }
        }

        private string _Is_CP22A_Old;
        public string Is_CP22A_Old
        {
            get { return _Is_CP22A_Old; }
            set { _Is_CP22A_Old = value; }
        }

        /// <summary>
        /// A string, separate from the bool IsSemiMonthlyStaff further down; the two are not kept
        /// in step.
        /// </summary>
        private string _Is_Semi_Mth;
        public string Is_Semi_Mth
        {
            get { return _Is_Semi_Mth; }
            set { _Is_Semi_Mth = value; }
        }

        private string _FCurr_Code;
        public string FCurr_Code
        {
            get { return _FCurr_Code; }
            set { _FCurr_Code = value; }
        }

        /// <summary>
        /// The timing TimeSpans here are stored one by one; timeTotalExecutionTime is not computed
        /// as the sum of the others unless a caller assigns it that way.
        /// </summary>
        private TimeSpan _timeTotalExecutionTime;
        public TimeSpan timeTotalExecutionTime
        {
            get { return _timeTotalExecutionTime; }
            set { _timeTotalExecutionTime = value; }
        }

        private TimeSpan _timeTotalInitialization;
        public TimeSpan timeTotalInitialization
        {
            get { return _timeTotalInitialization; }
            set { _timeTotalInitialization = value; }
        }

        private TimeSpan _timeTotalBasic;
        public TimeSpan timeTotalBasic
        {
            get { return _timeTotalBasic; }
            set { _timeTotalBasic = value; }
        }
        private TimeSpan _timeTotalCPF;
        public TimeSpan timeTotalCPF
        {
            get { return _timeTotalCPF; }
            set { _timeTotalCPF = value; }
        }
        private TimeSpan _timeTotalGRP;
        public TimeSpan timeTotalGRP
        {
            get { return _timeTotalGRP; }
            set { _timeTotalGRP = value; }
        }

        private TimeSpan _timeTotalLeave;
        public TimeSpan timeTotalLeave
        {
            get { return _timeTotalLeave; }
            set { _timeTotalLeave = value; }
        }

        private TimeSpan _timeTotalAllow;
        public TimeSpan timeTotalAllow
        {
            get { return _timeTotalAllow; }
            set { _timeTotalAllow = value; }
        }

        private TimeSpan _timeTotalOT;
        public TimeSpan timeTotalOT
        {
            get { return _timeTotalOT; }
            set { _timeTotalOT = value; }
        }

        private TimeSpan _timeB4PayTrx;
        public TimeSpan timeB4PayTrx
        {
            get { return _timeB4PayTrx; }
            set { _timeB4PayTrx = value; }
        }

        /// <summary>
        /// The property timeCalc_NPL_OT_GRP reads and writes _timeCalcNPLOTGRP, whose name drops
        /// the underscores.
        /// </summary>
        private TimeSpan _timeCalcNPLOTGRP;
        public TimeSpan timeCalc_NPL_OT_GRP
        {
            get { return _timeCalcNPLOTGRP; }
            set { _timeCalcNPLOTGRP = value; }
        }

        private TimeSpan _timeTest;
        public TimeSpan timeTest
        {
            get { return _timeTest; }
            set { _timeTest = value; }
        }

        private TimeSpan _timeCleanUp;
        public TimeSpan timeCleanUp
        {
            get { return _timeCleanUp; }
            set { _timeCleanUp = value; }
        }

        private string _EMPCODE;
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }

        /// <summary>
        /// PERIOD and LastPeriod are plain strings; nothing here parses them or relates them to
        /// PeriodStartDate or PeriodEndDate.
        /// </summary>
        private string _PERIOD;
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }

        private string _LastPeriod;
        public string LastPeriod
        {
            get { return _LastPeriod; }
            set { _LastPeriod = value; }
        }

        private string _CYCLE;
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }

        /// <summary>
        /// A string, while nYear and CPFYear further down are ints; the year values are stored
        /// separately and not converted.
        /// </summary>
        private string _LvYear;
        public string LvYear
        {
            get { return _LvYear; }
            set { _LvYear = value; }
        }

        /// <summary>
        /// SVNAME, DBNAME, USERID and PASSWD are held as plain strings; no connection string is
        /// built from them here and CONNECTIONS is not created from them.
        /// </summary>
        private string _SVNAME;
        public string SVNAME
        {
            get { return _SVNAME; }
            set { _SVNAME = value; }
        }
        private string _DBNAME;
        public string DBNAME
        {
            get { return _DBNAME; }
            set { _DBNAME = value; }
        }
        private string _USERID;
        public string USERID
        {
            get { return _USERID; }
            set { _USERID = value; }
        }

        private string _PASSWD;
        public string PASSWD
        {
            get { return _PASSWD; }
            set { _PASSWD = value; }
        }
        /// <summary>
        /// PeriodStartDate, PeriodMidDate and PeriodEndDate are independent DateTimes, so nothing
        /// enforces that start comes before mid or mid before end.
        /// </summary>
        private DateTime _PeriodStartDate;
        public DateTime PeriodStartDate
        {
            get { return _PeriodStartDate; }
            set { _PeriodStartDate = value; }
        }
        private DateTime _PeriodMidDate;
        public DateTime PeriodMidDate
        {
            get { return _PeriodMidDate; }
            set { _PeriodMidDate = value; }
        }
        private DateTime _PeriodEndDate;
        public DateTime PeriodEndDate
        {
            get { return _PeriodEndDate; }
            set { _PeriodEndDate = value; }
        }
        private DateTime _ProgressionDate;
        public DateTime ProgressionDate
        {
            get { return _ProgressionDate; }
            set { _ProgressionDate = value; }
        }
        private DateTime _PaymentDate;
        public DateTime PaymentDate
        {
            get { return _PaymentDate; }
            set { _PaymentDate = value; }
        }

        /// <summary>
        /// WorkdayFirstHalf and WorkdaySecondHalf are separate doubles and are not added into
        /// DaysWorkPerMonth here.
        /// </summary>
        private double _WorkdayFirstHalf;
        public double WorkdayFirstHalf
        {
            get { return _WorkdayFirstHalf; }
            set { _WorkdayFirstHalf = value; }
        }
        private double _WorkdaySecondHalf;
        public double WorkdaySecondHalf
        {
            get { return _WorkdaySecondHalf; }
            set { _WorkdaySecondHalf = value; }
        }
        /// <summary>
        /// IncrementAmt is separate from nIncrement and Increment_Offset; all three read 0 until
        /// assigned.
        /// </summary>
        private double _IncrementAmt;
        public double IncrementAmt
        {
            get { return _IncrementAmt; }
            set { _IncrementAmt = value; }
        }
        /// <summary>
        /// The current and previous daily and hourly rates, together with DailyRate and HourlyRate,
        /// are six independent doubles. Setting DailyRate to 80 leaves HourlyRate at whatever it
        /// last held.
        /// </summary>
        private double _CurrentDailyRate;
        public double CurrentDailyRate
        {
            get { return _CurrentDailyRate; }
            set { _CurrentDailyRate = value; }
        }
        private double _PreviousDailyRate;
        public double PreviousDailyRate
        {
            get { return _PreviousDailyRate; }
            set { _PreviousDailyRate = value; }
        }
        private double _CurrentHourlyRate;
        public double CurrentHourlyRate
        {
            get { return _CurrentHourlyRate; }
            set { _CurrentHourlyRate = value; }
        }
        private double _PreviousHourlyRate;
        public double PreviousHourlyRate
        {
            get { return _PreviousHourlyRate; }
            set { _PreviousHourlyRate = value; }
        }
        private double _DailyRate;
        public double DailyRate
        {
            get { return _DailyRate; }
            set { _DailyRate = value; }
        }
        private double _HourlyRate;
        public double HourlyRate
        {
            get { return _HourlyRate; }
            set { _HourlyRate = value; }
        }
        /// <summary>
        /// CPF_Wage and NonCPF_Wage are stored apart and never summed here.
        /// </summary>
        private double _CPF_Wage;
        public double CPF_Wage
        {
            get { return _CPF_Wage; }
            set { _CPF_Wage = value; }
        }
        private double _NonCPF_Wage;
        public double NonCPF_Wage
        {
            get { return _NonCPF_Wage; }
            set { _NonCPF_Wage = value; }
        }
        private double _BasePreviousSalary;
        public double BasePreviousSalary
        {
            get { return _BasePreviousSalary; }
            set { _BasePreviousSalary = value; }
        }
        private double _BaseSalary;
        public double BaseSalary
        {
            get { return _BaseSalary; }
            set { _BaseSalary = value; }
        }
        private double _HrsWorkPerYear;
        public double HrsWorkPerYear
        {
            get { return _HrsWorkPerYear; }
            set { _HrsWorkPerYear = value; }
        }
        /// <summary>
        /// Reads 0 until set; dividing a daily amount by it with that default gives Infinity rather
        /// than an exception.
        /// </summary>
        private double _HrsWorkPerDay;
        public double HrsWorkPerDay
        {
            get { return _HrsWorkPerDay; }
            set { _HrsWorkPerDay = value; }
        }
        /// <summary>
        /// With the default 0, a monthly figure of 3000 divided by DaysWorkPerMonth evaluates to
        /// Infinity, so a division here needs the value assigned first.
        /// </summary>
        private double _DaysWorkPerMonth;
        public double DaysWorkPerMonth
        {
            get { return _DaysWorkPerMonth; }
            set { _DaysWorkPerMonth = value; }
        }
        private double _DaysWorkPerWeek;
        public double DaysWorkPerWeek
        {
            get { return _DaysWorkPerWeek; }
            set { _DaysWorkPerWeek = value; }
        }
        /// <summary>
        /// DaysPerMonth is separate from DaysWorkPerMonth; neither is derived from the period
        /// dates.
        /// </summary>
        private double _DaysPerMonth;
        public double DaysPerMonth
        {
            get { return _DaysPerMonth; }
            set { _DaysPerMonth = value; }
        }
        private double _WKDayValue;
        public double WKDayValue
        {
            get { return _WKDayValue; }
            set { _WKDayValue = value; }
        }
        private double _nWKMonth;
        public double nWKMonth
        {
            get { return _nWKMonth; }
            set { _nWKMonth = value; }
        }
        private double _LastMthNDays;
        public double LastMthNDays
        {
            get { return _LastMthNDays; }
            set { _LastMthNDays = value; }
        }
        private double _nAccumNVC;
        public double nAccumNVC
        {
            get { return _nAccumNVC; }
            set { _nAccumNVC = value; }
        }
        private double _Increment_Offset;
        public double Increment_Offset
        {
            get { return _Increment_Offset; }
            set { _Increment_Offset = value; }
        }
        private double _nCPFOrdWage;
        public double nCPFOrdWage
        {
            get { return _nCPFOrdWage; }
            set { _nCPFOrdWage = value; }
        }

        /// <summary>
        /// Company and CompanyCode are separate strings, as are DepartmentCode, CostCenterCode,
        /// CategoryCode and ProfileCode.
        /// </summary>
        private string _Company;
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }
        private string _DepartmentCode;
        public string DepartmentCode
        {
            get { return _DepartmentCode; }
            set { _DepartmentCode = value; }
        }
        private string _CostCenterCode;
        public string CostCenterCode
        {
            get { return _CostCenterCode; }
            set { _CostCenterCode = value; }
        }
        private string _CategoryCode;
        public string CategoryCode
        {
            get { return _CategoryCode; }
            set { _CategoryCode = value; }
        }
        private string _CompanyCode;
        public string CompanyCode
        {
            get { return _CompanyCode; }
            set { _CompanyCode = value; }
        }
        private string _ProfileCode;
        public string ProfileCode
        {
            get { return _ProfileCode; }
            set { _ProfileCode = value; }
        }

        /// <summary>
        /// IsMonthlyStaff, IsHourlyStaff, IsDailyStaff and IsSemiMonthlyStaff are independent
        /// bools. All read false by default and none of them clears the others when set.
        /// </summary>
        private bool _IsMonthlyStaff;
        public bool IsMonthlyStaff
        {
            get { return _IsMonthlyStaff; }
            set { _IsMonthlyStaff = value; }
        }
        private bool _IsHourlyStaff;
        public bool IsHourlyStaff
        {
            get { return _IsHourlyStaff; }
            set { _IsHourlyStaff = value; }
        }
        private bool _IsDailyStaff;
        public bool IsDailyStaff
        {
            get { return _IsDailyStaff; }
            set { _IsDailyStaff = value; }
        }
        private bool _IsSemiMonthlyStaff;
        public bool IsSemiMonthlyStaff
        {
            get { return _IsSemiMonthlyStaff; }
            set { _IsSemiMonthlyStaff = value; }
        }
        /// <summary>
        /// nMonth and nYear are ints without range checks, separate from GMonth and GYear above.
        /// </summary>
        private int _nMonth;
        public int nMonth
        {
            get { return _nMonth; }
            set { _nMonth = value; }
        }
        private int _nYear;
        public int nYear
        {
            get { return _nYear; }
            set { _nYear = value; }
        }
        private string _EmpStatus;
        public string EmpStatus
        {
            get { return _EmpStatus; }
            set { _EmpStatus = value; }
        }
        private string _cType;
        public string cType
        {
            get { return _cType; }
            set { _cType = value; }
        }
        private string _EMP_NAME;
        public string EMP_NAME
        {
            get { return _EMP_NAME; }
            set { _EMP_NAME = value; }
        }

        /// <summary>
        /// Another DataTable reference; the getter returns the shared object, so edits through it
        /// are seen by every holder, and it reads null until assigned.
        /// </summary>
        private DataTable _BasicTable;
        public DataTable BasicTable
        {
            get { return _BasicTable; }
            set { _BasicTable = value; }
        }

        /// <summary>
        /// TotalAllowSubj_ToOT, TotalShiftSubj_ToOT and TotalRestDaySubj_ToOT are three separate
        /// doubles with no combined total kept here.
        /// </summary>
        private double _TotalAllowSubj_ToOT;
        public double TotalAllowSubj_ToOT
        {
            get { return _TotalAllowSubj_ToOT; }
            set { _TotalAllowSubj_ToOT = value; }
        }

        private double _TotalShiftSubj_ToOT;
        public double TotalShiftSubj_ToOT
        {
            get { return _TotalShiftSubj_ToOT; }
            set { _TotalShiftSubj_ToOT = value; }
        }

        /// <summary>
        /// The property TotalRestDaySubj_ToOT reads and writes _TotalRDSubj_ToOT, whose name is
        /// shortened.
        /// </summary>
        private double _TotalRDSubj_ToOT;
        public double TotalRestDaySubj_ToOT
        {
            get { return _TotalRDSubj_ToOT; }
            set { _TotalRDSubj_ToOT = value; }
        }
  

        /// <summary>
        /// AllowanceSubNPL and AllowanceSubGRP are independent doubles, neither derived from
        /// nAllowWage below.
        /// </summary>
        private double _AllowanceSubNPL;
        public double AllowanceSubNPL
        {
            get { return _AllowanceSubNPL; }
            set { _AllowanceSubNPL = value; }
        }

        private double _AllowanceSubGRP;
        public double AllowanceSubGRP
        {
            get { return _AllowanceSubGRP; }
            set { _AllowanceSubGRP = value; }
        }


        private string _Service_Code;
        public string Service_Code
        {
            get { return _Service_Code; }
            set { _Service_Code = value; }
        }

        private double _Total_ServAmt;
        public double Total_ServAmt
        {
            get { return _Total_ServAmt; }
            set { _Total_ServAmt = value; }
        }

        private double _nUnionWage;
        public double nUnionWage
        {
            get { return _nUnionWage; }
            set { _nUnionWage = value; }
        }

        private double _nAllowWage;
        public double nAllowWage
        {
            get { return _nAllowWage; }
            set { _nAllowWage = value; }
        } 

        /// <summary>
        /// Reads false until set; IsCPF below is a separate bool.
        /// </summary>
        private bool _IsGross;
        public bool IsGross
        {
            get { return _IsGross; }
            set { _IsGross = value; }
        }

        private double _nTotalCPFAllw;
        public double nTotalCPFAllw
        {
            get { return _nTotalCPFAllw; }
            set { _nTotalCPFAllw = value; }
        }
        private double _nBonusUnionWage;
        public double nBonusUnionWage
        {
            get { return _nBonusUnionWage; }
            set { _nBonusUnionWage = value; }
        }
        private bool _IsCPF;
        public bool IsCPF
        {
            get { return _IsCPF; }
            set { _IsCPF = value; }
        }
        private double _MSO_Wage;
        public double MSO_Wage
        {
            get { return _MSO_Wage; }
            set { _MSO_Wage = value; }
        }

        /// <summary>
        /// CPFOrd_Wage and CPFAW_Wage are distinct from nCPFOrdWage and nCPFAWWage above, so the
        /// paired names may hold different values at once.
        /// </summary>
        private double _CPFOrd_Wage;
        public double CPFOrd_Wage
        {
            get { return _CPFOrd_Wage; }
            set { _CPFOrd_Wage = value; }
        }
        private double _CPFAW_Wage;
        public double CPFAW_Wage
        {
            get { return _CPFAW_Wage; }
            set { _CPFAW_Wage = value; }
        }

        /// <summary>
        /// EPF_Wage, EPFOrd_Wage, EPFVOL_Wage and EPFVOLOrd_Wage are four separate doubles, and the
        /// BONUS_ variants below have storage of their own.
        /// </summary>
        private double _EPF_Wage;
        public double EPF_Wage
        {
            get { return _EPF_Wage; }
            set { _EPF_Wage = value; }
        }

        private double _EPFOrd_Wage;
        public double EPFOrd_Wage
        {
            get { return _EPFOrd_Wage; }
            set { _EPFOrd_Wage = value; }
        }
        private double _EPFVOL_Wage;
        public double EPFVOL_Wage
        {
            get { return _EPFVOL_Wage; }
            set { _EPFVOL_Wage = value; }
        }
        private double _EPFVOLOrd_Wage;
        public double EPFVOLOrd_Wage
        {
            get { return _EPFVOLOrd_Wage; }
            set { _EPFVOLOrd_Wage = value; }
        } 

        /// <summary>
        /// HRD_Wage, SOCSO_Wage and PCB_Wage are each stored on their own, and none is computed
        /// from another here.
        /// </summary>
        private double _HRD_Wage;
        public double HRD_Wage
        {
            get { return _HRD_Wage; }
            set { _HRD_Wage = value; }
        } 

        private double _SOCSO_Wage;
        public double SOCSO_Wage
        {
            get { return _SOCSO_Wage; }
            set { _SOCSO_Wage = value; }
        }
        private double _PCB_Wage;
        public double PCB_Wage
        {
            get { return _PCB_Wage; }
            set { _PCB_Wage = value; }
        }

        private double _BONUS_PCB_Wage;
        public double BONUS_PCB_Wage
        {
            get { return _BONUS_PCB_Wage; }
            set { _BONUS_PCB_Wage = value; }
        }

        private double _BONUS_EPF_Wage;
        public double BONUS_EPF_Wage
        {
            get { return _BONUS_EPF_Wage; }
            set { _BONUS_EPF_Wage = value; }
        }
        private double _BONUS_EPFVOL_Wage;
        public double BONUS_EPFVOL_Wage
        {
            get { return _BONUS_EPFVOL_Wage; }
            set { _BONUS_EPFVOL_Wage = value; }
        }

        private double _nTaxExemptAmt;
        public double nTaxExemptAmt
        {
            get { return _nTaxExemptAmt; }
            set { _nTaxExemptAmt = value; }
        }

        private double _NTSDFWage;
        public double NTSDFWage
        {
            get { return _NTSDFWage; }
            set { _NTSDFWage = value; }
        }

        /// <summary>
        /// An int, while nOTAdjust below is a double. Moving 1.5 into OTAdjustment needs an
        /// explicit cast, which truncates toward zero and stores 1.
        /// </summary>
        private int _OTAdjustment;
        public int OTAdjustment
        {
            get { return _OTAdjustment; }
            set { _OTAdjustment = value; }
        }
        private double _nOTAdjust;
        public double nOTAdjust
        {
            get { return _nOTAdjust; }
            set { _nOTAdjust = value; }
        }

        /// <summary>
        /// A double, so fractional values such as 54.5 can be stored. It is not computed from DOB
        /// here.
        /// </summary>
        private double _Age;
        public double Age
        {
            get { return _Age; }
            set { _Age = value; }
        }

        private int _CPFYear;
        public int CPFYear
        {
            get { return _CPFYear; }
            set { _CPFYear = value; }
        }
        private string _Fund_Levy;
        public string Fund_Levy
        {
            get { return _Fund_Levy; }
            set { _Fund_Levy = value; }
        }
        private string _ProcessType;
        public string ProcessType
        {
            get { return _ProcessType; }
            set { _ProcessType = value; }
        }
        private string _cPaymentMode;
        public string cPaymentMode
        {
            get { return _cPaymentMode; }
            set { _cPaymentMode = value; }
        }

        /// <summary>
        /// Reads DateTime.MinValue until set; assigning it does not change Is_FWL_Convert_PR above.
        /// </summary>
        private DateTime _FWL_To_PR_Date;
        public DateTime FWL_To_PR_Date
        {
            get { return _FWL_To_PR_Date; }
            set { _FWL_To_PR_Date = value; }
        }
        /// <summary>
        /// Hired_Date and HiredDate below are two separate fields. Reading one after writing only
        /// the other returns DateTime.MinValue, not the date that was written.
        /// </summary>
        private DateTime _Hired_Date;
        public DateTime Hired_Date
        {
            get { return _Hired_Date; }
            set { _Hired_Date = value; }
        }

        private DateTime _HiredDate;
        public DateTime HiredDate
        {
            get { return _HiredDate; }
            set { _HiredDate = value; }
        }


        private DateTime _PR_Approve_Date;
        public DateTime PR_Approve_Date
        {
            get { return _PR_Approve_Date; }
            set { _PR_Approve_Date = value; }
        }
        /// <summary>
        /// Stored separately from Age; nothing here keeps the two consistent.
        /// </summary>
        private DateTime _DOB;
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }
        /// <summary>
        /// Reads DateTime.MinValue until assigned, and that default compares as earlier than every
        /// real date, so a check such as Termination_Date &lt; PeriodStartDate is true for an
        /// unassigned date.
        /// </summary>
        private DateTime _Termination_Date;
        public DateTime Termination_Date
        {
            get { return _Termination_Date; }
            set { _Termination_Date = value; }
        }


    }
}
