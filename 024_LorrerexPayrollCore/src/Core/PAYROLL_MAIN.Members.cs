using System;
using System.Linq;
using System.Data;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.Core
{
    #region PAYROLL MAIN CLASS
    /// <summary>
    /// Main Class that represents the server-side payroll table
    /// </summary>
    public partial class PAYROLL_MAIN
    {
        #region ********************* PROTECTED MEMBERS ***********************
        //Fields
        /// <summary>
        /// Specifies the value of whether it is a script run
        /// </summary>
        protected bool _SCRIPT_RUN;

        /// <summary>
        /// Specifies the value of previous group amount
        /// </summary>
        protected double _NPREVGRP_AMOUNT;

        /// <summary>
        /// Specifies the value of group amount
        /// </summary>
        protected double _NGRP_AMOUNT;

        /// <summary>
        /// Specifies the value of salary rate to deduct from
        /// </summary>
        protected double _NLABSRATE;

        /// <summary>
        /// Specifies the value of no-pay leave rate for calculation
        /// </summary>
        protected double _NLNPLRATE;

        /// <summary>
        /// Specifies the value of no-pay leave hour rate 
        /// </summary>
        protected double _NLNPLHRRATE;

        /// <summary>
        /// Specifies the value of month per year to calculate
        /// </summary>
        protected int _NMONTHPERYEAR;

        /// <summary>
        /// Specifies the value of actual salary 
        /// </summary>
        protected double _NACTSALARY;

        /// <summary>
        /// Specifies the value of base overtime previous salary
        /// </summary>
        protected double _BASEOTPREVIOUSSALARY;
        
        /// <summary>
        /// Specifies the value of cpf advised wage cap
        /// </summary>
        protected double _NCPFAWCAP;
        
        /// <summary>
        /// Specifies the value of whether to base on 1993 - 1997 method
        /// </summary>
        protected bool _MVP9397;
        
        /// <summary>
        /// Specifies the value of whether to base on 2000 method
        /// </summary>
        protected bool _MVP2000;
        
        /// <summary>
        /// Specifies the value of cpf advised wage
        /// </summary>
        protected double _NCPFAWWAGE;
        
        /// <summary>
        /// Specifies the value of employee cpf amount deductible 
        /// </summary>
        protected double _EMPLOYEECPFPAY;
        
        /// <summary>
        /// Specifies the value of employer cpf amount deductible 
        /// </summary>
        protected double _EMPLOYERCPFPAY;
        
        /// <summary>
        /// Specifies the value of whether to include voluntory cpf for the calculation
        /// </summary>
        protected string _INCLUDEVOLUNTORY;
        
        /// <summary>
        /// Specifies the value of whether it is an FWL converted payroll
        /// </summary>
        protected bool _IS_FWL_CONVERT_PR;
        
        /// <summary>
        /// Specifies the value of no-pay leave inclusive amount
        /// </summary>
        protected double _NINSNPLDAY;
        
        /// <summary>
        /// Specifies the value of government saing and development wage
        /// </summary>
        protected double _NSINDA_WAGE;
        
        /// <summary>
        /// Specifies the value of cpf prorate factor base on how many working day in the month
        /// </summary>
        protected double _NPRORATE_CPFOW_FACTOR;
        
        /// <summary>
        /// Specifies the value of local currency code
        /// </summary>
        protected string _LOCAL_CURR_CODE;
        
        /// <summary>
        /// Specifies the value of amount to be incremented
        /// </summary>
        protected double _NINCREMENT;
        
        /// <summary>
        /// Specifies the value of exchange rate on foreign salary paid
        /// </summary>
        protected double _NEXRATE;
        
        /// <summary>
        /// Specifies the value of whether to display message or not
        /// </summary>
        protected bool _ISSHOWMESSAGE;
        
        /// <summary>
        /// Specifies the value of whether it is a malaysia payroll
        /// </summary>
        protected string _IS_MALAYSIA_PAYROLL;
        
        /// <summary>
        /// Specifies the name of country
        /// </summary>
        protected string _COUNTRY;
        
        /// <summary>
        /// Specifies the value of whether payroll is base on auto basic-allw-ot-trxs concepts
        /// </summary>
        protected string _Auto_BAOT;
        
        
        /// <summary>
        /// Specifies the value of employee results
        /// </summary>
        protected string _EMPLOYEERESULTS;
        
        /// <summary>
        /// Specifies the value of prorate allowance or formula
        /// </summary>
        protected string _PRORATE_ALLW_FMLR;
        
        /// <summary>
        /// Specifies the value of employee batch and group
        /// </summary>
        protected string _BATCH_GROUP;

        /// <summary>
        /// Specifies the value of total amount of employee working hours per month during the payroll
        /// </summary>
        protected TimeSpan _TOTALSHIFT;

        /// <summary>
        /// Reserved property
        /// </summary>
        protected double _NTOTAL_SF;
        
        /// <summary>
        /// Specifies the value of whether it is a recalculation
        /// </summary>
        protected bool _RECALC;

        /// <summary>
        /// Specifies the value of employee results table
        /// </summary>
        protected DataTable _TEMP_RESULTS;

        /// <summary>
        /// Specifies the value of employee results table for overtime
        /// </summary>
        protected DataTable _TEMP_RESULTS_OT;

        /// <summary>
        /// Specifies the value of employee results table for allowance
        /// </summary>
        protected DataTable _TEMP_RESULTS_ALLOWANCE;

        /// <summary>
        /// Specifies the value of employee results table for no-pay leave
        /// </summary>
        protected DataTable _TEMP_RESULTS_NPLABSENT;

        /// <summary>
        /// Specifies the value of employee results table for shift
        /// </summary>
        protected DataTable _TEMP_RESULTS_SHIFT;

        /// <summary>
        /// Specifies the value of employee results table for rest day
        /// </summary>
        protected DataTable _TEMP_RESULTS_RESTDAY;

        /// <summary>
        /// Specifies the value of employee rest day
        /// </summary>
        protected TimeSpan _TOTALRESTDAY;

        /// <summary>
        /// Specifies the value of whether to fix the no-pay leave amount
        /// </summary>
        protected string _IS_FIX_NPL;

        /// <summary>
        /// Specifies the value of error count
        /// </summary>
        protected int _ERRORCOUNT;

        /// <summary>
        /// Specifies the value of database connection
        /// </summary>
        protected IDbConnection _CONNECTIONS;
        
        /// <summary>
        /// Specifies the value of connection transaction
        /// </summary>
        protected IDbTransaction _TRANSACTIONS;

        /// <summary>
        /// Specifies the value of employee new base salary
        /// </summary>
        protected double _ORIGINALBASESALARY;
        
        /// <summary>
        /// CP49A LOCAL CODE
        /// </summary>
        protected string _CODE15;
        
        /// <summary>
        /// CP22A Racial code for ethnic group
        /// </summary>
        protected string _CODE12;
        
        
        /// <summary>
        /// Specifies the valud of whether to recalculate net wage
        /// </summary>
        protected bool _RECALNETTWAGE;

        /// <summary>
        /// B4_PAYTRX_GENERATE when it's true will generate the payroll b4 payroll transaction generation
        /// </summary>
        protected bool _PAYTRXGENERATEDB4;

        /// <summary>
        /// Specifies the total amount of overtime hours
        /// </summary>
        protected double _NTOTAL_OT;

        /// <summary>
        /// Specifies the total amount of no-pay leave hours
        /// </summary>
        protected double _NTOTAL_NPL;

        /// <summary>
        /// Specifies the amount of employee cpf wage
        /// </summary>
        protected double _NCPFWAGE;

        /// <summary>
        /// Specifies the amount of modified salary that will be used to calculate overtime salary
        /// </summary>
        protected double _MODIFYBASESALARY;

        /// <summary>
        /// Specifies the amount of employee working hour per day for deduction
        /// </summary>
        protected double _NMAXHOUR;

        /// <summary>
        /// Specifies the employee ot hours ceiling value
        /// </summary>
        protected double _OT_HRS_CEILING;

        /// <summary>
        /// Specifies the employee customise id
        /// </summary>
        protected string _CUSTOMID1;

        /// <summary>
        /// Specifies the employee customise id
        /// </summary>
        protected string _CUSTOMID;

        /// <summary>
        /// Specifies the employee customise id
        /// </summary>
        protected string _CUSTOMID2;

        /// <summary>
        /// Specifies the employee bonus distribution percentage
        /// </summary>
        protected double _BONUS_FACTOR;

        /// <summary>
        /// Specifies the employee employment year
        /// </summary>
        protected int _GYEAR;

        /// <summary>
        /// Specifies the employee employment month
        /// </summary>
        protected int _GMONTH;

        /// <summary>
        /// Specifies the employee employment date
        /// </summary>
        protected int _GDAY;

        /// <summary>
        /// Specifies the employee sos max
        /// </summary>
        protected double _MSOMAX;

        /// <summary>
        /// Specifies the employee sos addtional max
        /// </summary>
        protected double _MSOADDMAX;

        /// <summary>
        /// Specifies the fund method
        /// </summary>
        protected string _ADD_FUND;

        /// <summary>
        /// Specifies whether to fix the group amount
        /// </summary>
        protected string _IS_FIX_GRP;

        /// <summary>
        /// Specifies how many month for shift to be average
        /// </summary>
        protected int _SHF_AVG_MTH;

        /// <summary>
        /// Specifies wheather to deduct cpf for MID MONTH
        /// </summary>
        protected string _DEDUCT_MID_CPF;

        /// <summary>
        /// Specifies whether is incp prefix
        /// </summary>
        protected string _ISINCPREFIXS;

        /// <summary>
        /// Specifies the servicing code
        /// </summary>
        protected string _CODE4;

        /// <summary>
        /// Specifies the fund code
        /// </summary>
        protected string _CODE2;

        /// <summary>
        /// Specifies whether it's an oea or ira fund
        /// </summary>
        protected string _OEA_IRA;

        /// <summary>
        /// Specifies the employee's pass issue date
        /// </summary>
        protected DateTime _EMP_PASS_ISSUE_DATE;

        /// <summary>
        /// Specifies the employee's pass expiry date
        /// </summary>
        protected DateTime _EMP_PASS_EXPIRY;

        /// <summary>
        /// Specifies the employee's pass cancel date
        /// </summary>
        protected DateTime _EMP_PASS_CANCEL;

        /// <summary>
        /// Specifies the employee's employee voluntary fund for service code CP35
        /// </summary>
        protected double _EE_VOLNTRY_FUND;

        /// <summary>
        /// Specifies the employee's employer voluntary fund for service code CP35
        /// </summary>
        protected double _ER_VOLNTRY_FUND;

        /// <summary>
        /// Specifies the employee's fund class for service code CP35
        /// </summary>
        protected string _FUND_CLASS;

        /// <summary>
        /// Specifies the employee's description for service code CP35
        /// </summary>
        protected string _VOLNTRY_DESC;

        /// <summary>
        /// Specifies the employee's cp38 code
        /// </summary>
        protected string _CP38_CODE;

        /// <summary>
        /// Specifies the employee's attainment code
        /// </summary>
        protected string _CODE6;

        /// <summary>
        /// Specifies the employee's pass type
        /// </summary>
        protected string _CODE7;

        /// <summary>
        /// Specifies for premium creation during generation
        /// </summary>
        protected string _PREMIUM;

        /// <summary>
        /// Specifies the employee nationality
        /// </summary>
        protected string _CODE1;

        /// <summary>
        /// Specifies the employee ot ceiling basic value
        /// </summary>
        protected string _OT_CEILING_BASIC;

        /// <summary>
        /// Specifies the employee ot ceiling maximum value
        /// </summary>
        protected double _OT_CEILING_MAX;

        /// <summary>
        /// Specifies the employee ot ceiling minimum value
        /// </summary>
        protected double _OT_CEILING_MIN;

        /// <summary>
        /// Specifies the employee rest day ceiling basic value
        /// </summary>
        protected string _RD_Ceiling_Basic;

        /// <summary>
        /// Specifies the employee rest day ceiling maximum value
        /// </summary>
        protected double _RD_Ceiling_Max;

        /// <summary>
        /// Specifies the employee rest day ceiling minimum value
        /// </summary>
        protected double _RD_Ceiling_Min;

        /// <summary>
        /// Specifies the category classification of an employee for service code CP45
        /// </summary>
        protected string _CLASSIFICATION_CODE;

        /// <summary>
        /// Specifies the F1 to C1 audit key
        /// </summary>
        protected string _AUDIT;

        /// <summary>
        /// Specifies the employee's fund code 1 for service code SG06
        /// </summary>
        protected string _RFUND_CODE1;

        /// <summary>
        /// Specifies the employee's fund code 2 for service code SG06
        /// </summary>
        protected string _RFUND_CODE2;

        /// <summary>
        /// Specifies the policy number
        /// </summary>
        protected string _NK_NO;

        /// <summary>
        /// Specifies the percentage of savings to shares compensation under SVS
        /// </summary>
        protected double _SVS_PERCENT;

        /// <summary>
        /// Specifies the policy performance allowance payable under SVS
        /// </summary>
        protected double _POINT_AMT;

        /// <summary>
        /// Specifies the two years for period under SVS
        /// </summary>
        protected string _SVS_PERIOD;

        /// <summary>
        /// Specifies the service points entitled under SVS
        /// </summary>
        protected double _SERVICE_POINT;

        /// <summary>
        /// Specifies which item for overtime hourly pay prorate
        /// </summary>
        protected string _HIRE_TERMINATE_PRORATE;

        /// <summary>
        /// Specifies the work days for hourly rate prorate
        /// </summary>
        protected int _HIRE_TRMT_FLATDAY;

        /// <summary>
        /// Specifies wheather proposal hire termination is prorate
        /// </summary>
        protected string _IS_HIRE_TRMT_PRORATE;

        /// <summary>
        /// Specifies the compensation for variable component amount
        /// </summary>
        protected string _MVC;

        /// <summary>
        /// Specifies the item subject to npl
        /// </summary>
        protected string _SUBJECT_NPL;

        /// <summary>
        /// Specifies the last month salary
        /// </summary>
        protected double _LASTMTHSALARY;

        /// <summary>
        /// Specifies the employee's new mvc 
        /// </summary>
        protected double _NEW_MVC;

        /// <summary>
        /// Specifies the employee's old mvc
        /// </summary>
        protected double _OLD_MVC;

        /// <summary>
        /// Specifies the employee's rank
        /// </summary>
        protected string _GRADE_CODE;

        /// <summary>
        /// Specifies the employee's job grade
        /// </summary>
        protected string _JOB_GRADE_CODE;

        /// <summary>
        /// Specifies the employee's division or section
        /// </summary>
        protected string _SECTION_CODE;

        /// <summary>
        /// Specifies the employee's loginid
        /// </summary>
        protected string _USERIDNUMBER;

        /// <summary>
        /// Specifies the employee's loginname
        /// </summary>
        protected string _USERNAME;

        /// <summary>
        /// Specifies the employee's payroll transaction period
        /// </summary>
        protected string _CHECKTERM;

        /// <summary>
        /// Specifies the employee's total amount in rest day
        /// </summary>
        protected double _NTOTAL_RD;

        /// <summary>
        /// Specifies the mid month amount
        /// </summary>
        protected double _MID_MTH_AMT;

        /// <summary>
        /// Specifies the mid month percentage
        /// </summary>
        protected double _MID_MTH_PERCENT;

        /// <summary>
        /// Specifies the employee's working hours per year
        /// </summary>
        protected double _HRS_WORK_PERYEAR;

        /// <summary>
        /// Specifies the employee's working days per week
        /// </summary>
        protected double _DAY_WORK_PERWEEK;

        /// <summary>
        /// Specifies the employee's fund prefix
        /// </summary>
        protected string _FUND_INITIAL;

        /// <summary>
        /// Specifies whether it's CP22A old format
        /// </summary>
        protected string _IS_CP22A_OLD;

        /// <summary>
        /// Specifies whether to generate semi-monthly pay
        /// </summary>
        protected string _IS_SEMI_MTH;

        /// <summary>
        /// Specifies the foreign currency code
        /// </summary>
        protected string _FCURR_CODE;

        /// <summary>
        /// Specifies the total execution time of the statements
        /// </summary>
        protected TimeSpan _TOTALEXECUTIONTIME;

        /// <summary>
        /// Specifies the total execution time of the statement that the user had created
        /// </summary>
        protected TimeSpan _TOTALINITIALIZATION;

        /// <summary>
        /// Specifies the value of total basic statement execution time
        /// </summary>
        protected TimeSpan _TOTALBASIC;

        /// <summary>
        /// Specifies the value of cpf statement execution time
        /// </summary>
        protected TimeSpan _TOTALCPF;

        /// <summary>
        /// Specifies the value of group statement execution time
        /// </summary>
        protected TimeSpan _TOTALGRP;
        
        /// <summary>
        /// Specifies the value of leave statement execution time
        /// </summary>
        protected TimeSpan _TOTALLEAVE;

        /// <summary>
        /// Specifies the value of allowance statement execution time
        /// </summary>
        protected TimeSpan _TOTALALLOW;

        /// <summary>
        /// Specifies the value of overtime statement execution time
        /// </summary>
        protected TimeSpan _TOTALOT;

        /// <summary>
        /// Specifies the value of transaction processing execution time
        /// </summary>
        protected TimeSpan _B4PAYTRX;

        /// <summary>
        /// Specifies the value of otnpl adjustment execution time
        /// </summary>
        protected TimeSpan _CALCNPLOTGRP;

        /// <summary>
        /// Specifies the value of unittest execution time
        /// </summary>
        protected TimeSpan _TEST;

        /// <summary>
        /// Specifies the value of clean up execution time
        /// </summary>
        protected TimeSpan _CLEANUP;
        
        /// <summary>
        /// Specifies the value of employee code
        /// </summary>
        protected string _EMPCODE;

        /// <summary>
        /// Specifies the value of current period
        /// </summary>
        protected string _PERIOD;

        /// <summary>
        /// Specifies the value of last queried period
        /// </summary>
        protected string _LASTPERIOD;

        /// <summary>
        /// Specifies the value of payroll cycle
        /// </summary>
        protected string _CYCLE;

        /// <summary>
        /// Specifies the value of leave year
        /// </summary>
        protected string _LVYEAR;

        /// <summary>
        /// Specifies the value of database server name
        /// </summary>
        protected string _SVNAME;

        /// <summary>
        /// Specifies the value of database schema name
        /// </summary>
        protected string _DBNAME;

        /// <summary>
        /// Specifies the value of database user id
        /// </summary>
        protected string _USERID;

        /// <summary>
        /// Specifies the value of password
        /// </summary>
        protected string _PASSWD;

        /// <summary>
        /// Specifies the value of payroll start date
        /// </summary>
        protected DateTime _PERIODSTARTDATE;

        /// <summary>
        /// Specifies the value of payroll middle date
        /// </summary>
        protected DateTime _PERIODMIDDATE;

        /// <summary>
        /// Specifies the payroll end date
        /// </summary>
        protected DateTime _PERIODENDDATE;

        /// <summary>
        /// Specifies the payroll effective date
        /// </summary>
        protected DateTime _PROGRESSIONDATE;

        /// <summary>
        /// Specifies the value of payment date
        /// </summary>
        protected DateTime _PAYMENTDATE;

        /// <summary>
        /// Specifies the value of working day first half
        /// </summary>
        protected double _WORKDAYFIRSTHALF;
        
        /// <summary>
        /// Specifies the value of working day second half
        /// </summary>
        protected double _WORKDAYSECONDHALF;
        
        /// <summary>
        /// Specifies the value of amount to be increment
        /// </summary>
        protected double _INCREMENTAMT;
        
        /// <summary>
        /// Specifies the value of current daily rate
        /// </summary>
        protected double _CURRENTDAILYRATE;
        
        /// <summary>
        /// Specifies the value of previous daily rate
        /// </summary>
        protected double _PREVIOUSDAILYRATE;
        
        /// <summary>
        /// Specifies the value of current hourly rate
        /// </summary>
        protected double _CURRENTHOURLYRATE;

        /// <summary>
        /// Specifies the value of previous hourly rate
        /// </summary>
        protected double _PREVIOUSHOURLYRATE;
        
        /// <summary>
        /// Specifies the value of daily rate
        /// </summary>
        protected double _DAILYRATE;

        /// <summary>
        /// Specifies the value of hourly rate
        /// </summary>
        protected double _HOURLYRATE;

        /// <summary>
        /// Specifies the value of cpf wage
        /// </summary>
        protected double _CPFWAGE;

        /// <summary>
        /// Specifies the value of non cpf wage
        /// </summary>
        protected double _NONCPFWAGE;

        /// <summary>
        /// Specifies the value of base previous salary
        /// </summary>
        protected double _BASEPREVIOUSSALARY;

        /// <summary>
        /// Specifies the value of base salary
        /// </summary>
        protected double _BASESALARY;

        /// <summary>
        /// Specifies the value of working hours per year
        /// </summary>
        protected double _HRSWORKPERYEAR;

        /// <summary>
        /// Specifies the value of workind hours per day
        /// </summary>
        protected double _HRSWORKPERDAY;

        /// <summary>
        /// Specifies the value of working days per month
        /// </summary>
        protected double _DAYSWORKPERMONTH;

        /// <summary>
        /// Specifies the value of working day per week
        /// </summary>
        protected double _DAYSWORKPERWEEK;

        /// <summary>
        /// Specifies the value of days per month
        /// </summary>
        protected double _DAYSPERMONTH;

        /// <summary>
        /// Specifies the value of wkday value
        /// </summary>
        protected double _WKDAYVALUE;

        /// <summary>
        /// Specifies the value of number of weeks per month
        /// </summary>
        protected double _NWKMONTH;

        /// <summary>
        /// Specifies the value of number of days in last month
        /// </summary>
        protected double _LASTMTHNDAYS;

        /// <summary>
        /// Specifies the value of accumulated mvc
        /// </summary>
        protected double _NACCUMNVC;

        /// <summary>
        /// Specifies the value of increment offset
        /// </summary>
        protected double _INCREMENT_OFFSET;

        /// <summary>
        /// Specifies the value of cpf ordinary wage
        /// </summary>
        protected double _NCPFORDWAGE;

        /// <summary>
        /// Specifies the value of company
        /// </summary>
        protected string _COMPANY;

        /// <summary>
        /// Specifies the value of department
        /// </summary>
        protected string _DEPARTMENT;

        /// <summary>
        /// Specifies the value of cost center
        /// </summary>
        protected string _COSTCENTER;

        /// <summary>
        /// Specifies the value of category
        /// </summary>
        protected string _CATEGORY;

        /// <summary>
        /// Specifies the value of company code
        /// </summary>
        protected string _COMPANYCODE;

        /// <summary>
        /// Specifies the value of employee profile code
        /// </summary>
        protected string _PROFILECODE;

        /// <summary>
        /// Specifies the value of whether is monthly
        /// </summary>
        protected bool _ISMONTHLYSTAFF;

        /// <summary>
        /// Specifies the value of whether is hourly
        /// </summary>
        protected bool _ISHOURLYSTAFF;

        /// <summary>
        /// Specifies the value of whether is daily
        /// </summary>
        protected bool _ISDAILYSTAFF;

        /// <summary>
        /// Specifies the value of whether is semi monthly
        /// </summary>
        protected bool _ISSEMIMONTHLYSTAFF;

        /// <summary>
        /// Specifies the value of payroll executing month
        /// </summary>
        protected int _NMONTH;

        /// <summary>
        /// Specifies the value of payroll executing year
        /// </summary>
        protected int _NYEAR;

        /// <summary>
        /// Specifies the value of employee status
        /// </summary>
        protected string _EMPSTATUS;

        /// <summary>
        /// Specifies the value of payroll type
        /// </summary>
        protected string _CTYPE;

        /// <summary>
        /// Specifies the value of employee name
        /// </summary>
        protected string _EMPNAME;

        /// <summary>
        /// Specifies the value of basic table
        /// </summary>
        protected DataTable _BASICTABLE;

        /// <summary>
        /// Specifies the value of total clear day allowance payable
        /// </summary>
        protected double _TOTALALLOWSUBJ_TOOT;

        /// <summary>
        /// Specifies the value of total of shift
        /// </summary>
        protected double _TOTALSHIFTSUBJ_TOOT;

        /// <summary>
        /// Specifies the value of total of rest day
        /// </summary>
        protected double _TOTALRDSUBJ_TOOT;
        
        /// <summary>
        /// Specifies the value of allowance subject to no pay leave amount
        /// </summary>
        protected double _ALLOWANCESUBNPL;

        /// <summary>
        /// Specifies the value of allowance subject to group amount
        /// </summary>
        protected double _ALLOWANCESUBGRP;
        
        /// <summary>
        /// Specifies the value of service code
        /// </summary>
        protected string _SERVICE_CODE;

        /// <summary>
        /// Specifies the total amount of services
        /// </summary>
        protected double _TOTAL_SERVAMT;

        /// <summary>
        /// Specifies the employee's union wage
        /// </summary>
        protected double _NUNIONWAGE;

        /// <summary>
        /// Specifies the employee's total allowance payable for bonus calculation
        /// </summary>
        protected double _NALLOWWAGE;
        
        /// <summary>
        /// Specifies whether payslip display gross pay
        /// </summary>
        protected bool _ISGROSS;

        /// <summary>
        /// Specifies the total amount of cpf allowance
        /// </summary>
        protected double _NTOTALCPFALLW;

        /// <summary>
        /// Specifies the value of union bonus wage
        /// </summary>
        protected double _NBONUSUNIONWAGE;

        /// <summary>
        /// Specifies whether employee is cpf
        /// </summary>
        protected bool _ISCPF;

        /// <summary>
        /// Specifies the employee's maternity wage
        /// </summary>
        protected double _NMSOWAGE;

        /// <summary>
        /// Specifies the employee's cpf prorated wage
        /// </summary>
        protected double _CPFORDWAGE;

        /// <summary>
        /// Specifies the employee's cpfaw prorated wage
        /// </summary>
        protected double _CPFAWWAGE;

        /// <summary>
        /// Specifies the value of SDF wage
        /// </summary>
        protected double _NTSDFWAGE;

        /// <summary>
        /// Specifies the value of OT adjustment
        /// </summary>
        protected int _OTADJUSTMENT;

        /// <summary>
        /// Specifies the value of OT adjustment
        /// </summary>
        protected double _NOTADJUST;

        /// <summary>
        /// Specifies the employee age
        /// </summary>
        protected double _AGE;
        #endregion

        #region ********************** PUBLIC PROPERTIES **********************
        //Properties
        /// <summary>
        /// Specifies the value of whether it is a script run
        /// </summary>
        public bool SCRIPT_RUN
        {
            get
            {
                return _SCRIPT_RUN;
            }
            set
            {
                _SCRIPT_RUN = value;
            }
        }

        /// <summary>
        /// Specifies the value of previous group amount
        /// </summary>
        public double NPREVGRP_AMOUNT
        {
            get
            {
                return _NPREVGRP_AMOUNT;
            }
            set
            {
                _NPREVGRP_AMOUNT = value;
            }
        }

        /// <summary>
        /// Specifies the value of group amount
        /// </summary>
        public double NGRP_AMOUNT
        {
            get
            {
                return _NGRP_AMOUNT;
            }
            set
            {
                _NGRP_AMOUNT = value;
            }
        }

        /// <summary>
        /// Specifies the value of salary rate to deduct from
        /// </summary>
        public double NLABSRATE
        {
            get
            {
                return _NLABSRATE;
            }
            set
            {
                _NLABSRATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of no-pay leave rate for calculation
        /// </summary>
        public double NLNPLRATE
        {
            get
            {
                return _NLNPLRATE;
            }
            set
            {
                _NLNPLRATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of no-pay leave hour rate 
        /// </summary>
        public double NLNPLHRRATE
        {
            get
            {
                return _NLNPLHRRATE;
            }
            set
            {
                _NLNPLHRRATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of month per year to calculate
        /// </summary>
        public int NMONTHPERYEAR
        {
            get
            {
                return _NMONTHPERYEAR;
            }
            // Stored as given; a zero here is not rejected, so any code that divides by it must
            // check first.
            set
            {
                _NMONTHPERYEAR = value;
            }
        }

        /// <summary>
        /// Specifies the value of actual salary 
        /// </summary>
        public double NACTSALARY
        {
            get
            {
                return _NACTSALARY;
            }
            set
            {
                _NACTSALARY = value;
            }
        }

        /// <summary>
        /// Specifies the value of base overtime previous salary
        /// </summary>
        public double BASEOTPREVIOUSSALARY
        {
            get
            {
                return _BASEOTPREVIOUSSALARY;
            }
            set
            {
                _BASEOTPREVIOUSSALARY = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of cpf advised wage cap
        /// </summary>
        public double NCPFAWCAP
        {
            get
            {
                return _NCPFAWCAP;
            }
            set
            {
                _NCPFAWCAP = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether to base on 1993 - 1997 method
        /// </summary>
        public bool MVP9397
        {
            get
            {
                return _MVP9397;
            }
            set
            {
                _MVP9397 = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether to base on 2000 method
        /// </summary>
        public bool MVP2000
        {
            get
            {
                return _MVP2000;
            }
            set
            {
                _MVP2000 = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of cpf advised wage
        /// </summary>
        public double NCPFAWWAGE
        {
            get
            {
                return _NCPFAWWAGE;
            }
            set
            {
                _NCPFAWWAGE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of employee cpf amount deductible 
        /// </summary>
        public double EMPLOYEECPFPAY
        {
            get
            {
                return _EMPLOYEECPFPAY;
            }
            set
            {
                _EMPLOYEECPFPAY = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of employer cpf amount deductible 
        /// </summary>
        public double EMPLOYERCPFPAY
        {
            get
            {
                return _EMPLOYERCPFPAY;
            }
            set
            {
                _EMPLOYERCPFPAY = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether to include voluntory cpf for the calculation
        /// </summary>
        public string INCLUDEVOLUNTORY
        {
            get
            {
                return _INCLUDEVOLUNTORY;
            }
            set
            {
                _INCLUDEVOLUNTORY = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether it is an FWL converted payroll
        /// </summary>
        public bool IS_FWL_CONVERT_PR
        {
            get
            {
                return _IS_FWL_CONVERT_PR;
            }
            set
            {
                _IS_FWL_CONVERT_PR = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of no-pay leave inclusive amount
        /// </summary>
        public double NINSNPLDAY
        {
            get
            {
                return _NINSNPLDAY;
            }
            set
            {
                _NINSNPLDAY = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of government saing and development wage
        /// </summary>
        public double NSINDA_WAGE
        {
            get
            {
                return _NSINDA_WAGE;
            }
            set
            {
                _NSINDA_WAGE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of cpf prorate factor base on how many working day in the month
        /// </summary>
        public double NPRORATE_CPFOW_FACTOR
        {
            get
            {
                return _NPRORATE_CPFOW_FACTOR;
            }
            set
            {
                _NPRORATE_CPFOW_FACTOR = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of local currency code
        /// </summary>
        public string LOCAL_CURR_CODE
        {
            get
            {
                return _LOCAL_CURR_CODE;
            }
            set
            {
                _LOCAL_CURR_CODE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of amount to be incremented
        /// </summary>
        public double NINCREMENT
        {
            get
            {
                return _NINCREMENT;
            }
            set
            {
                _NINCREMENT = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of exchange rate on foreign salary paid
        /// </summary>
        public double NEXRATE
        {
            get
            {
                return _NEXRATE;
            }
            // Stored with no check; zero or negative rates are kept as given.
            set
            {
                _NEXRATE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether to display message or not
        /// </summary>
        public bool ISSHOWMESSAGE
        {
            get
            {
                return _ISSHOWMESSAGE;
            }
            set
            {
                _ISSHOWMESSAGE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether it is a malaysia payroll
        /// </summary>
        public string IS_MALAYSIA_PAYROLL
        {
            get
            {
                return _IS_MALAYSIA_PAYROLL;
            }
            set
            {
                _IS_MALAYSIA_PAYROLL = value;
            }
        }
        
        /// <summary>
        /// Specifies the name of country
        /// </summary>
        public string COUNTRY
        {
            get
            {
                return _COUNTRY;
            }
            set
            {
                _COUNTRY = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether payroll is base on auto basic-allw-ot-trxs concepts
        /// </summary>
        public string Auto_BAOT
        {
            get
            {
                return _Auto_BAOT;
            }
            set
            {
                _Auto_BAOT = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of date format
        /// </summary>
        public string MIDMONTH_SDF
        {
            get
            {
                return _MIDMONTH_SDF;
            }
            set
            {
                _MIDMONTH_SDF = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of employee results
        /// </summary>
        public string EMPLOYEERESULTS
        {
            get
            {
                return _EMPLOYEERESULTS;
            }
            set
            {
                _EMPLOYEERESULTS = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of prorate allowance or formula
        /// </summary>
        public string PRORATE_ALLW_FMLR
        {
            get
            {
                return _PRORATE_ALLW_FMLR;
            }
            set
            {
                _PRORATE_ALLW_FMLR = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of employee batch and group
        /// </summary>
        public string BATCH_GROUP
        {
            get
            {
                return _BATCH_GROUP;
            }
            set
            {
                _BATCH_GROUP = value;
            }
        }

        /// <summary>
        /// Specifies the value of total amount of employee working hours per month during the payroll
        /// </summary>
        public TimeSpan TOTALSHIFT
        {
            get
            {
                return _TOTALSHIFT;
            }
            // TimeSpan is a value type, so an unset total reads as TimeSpan.Zero, and negative
            // spans are stored unchanged.
            set
            {
                _TOTALSHIFT = value;
            }
        }

        /// <summary>
        /// Reserved property
        /// </summary>
        public double NTOTAL_SF
        {
            get
            {
                return _NTOTAL_SF;
            }
            set
            {
                _NTOTAL_SF = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of whether it is a recalculation
        /// </summary>
        public bool RECALC
        {
            get
            {
                return _RECALC;
            }
            set
            {
                _RECALC = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee results table
        /// </summary>
        public DataTable TEMP_RESULTS
        {
            // The getter hands back the same DataTable instance the field holds, not a copy, so
            // rows added or removed by a caller change the results every other stage reads.
            get
            {
                return _TEMP_RESULTS;
            }
            // Assigning replaces the whole table reference; stages still holding the old table
            // keep writing to it and those rows are no longer seen through this property.
            set
            {
                _TEMP_RESULTS = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee results table for overtime
        /// </summary>
        public DataTable TEMP_RESULTS_OT
        {
            // Returns the shared overtime results table itself, so edits made by one stage are
            // visible to all later stages in the same run.
            get
            {
                return _TEMP_RESULTS_OT;
            }
            set
            {
                _TEMP_RESULTS_OT = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee results table for allowance
        /// </summary>
        public DataTable TEMP_RESULTS_ALLOWANCE
        {
            // Returns the shared allowance results table itself; callers must not assume they hold
            // a private copy.
            get
            {
                return _TEMP_RESULTS_ALLOWANCE;
            }
            set
            {
                _TEMP_RESULTS_ALLOWANCE = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee results table for no-pay leave
        /// </summary>
        public DataTable TEMP_RESULTS_NPLABSENT
        {
            // Returns the shared no-pay leave results table itself; changes through this reference
            // affect every reader.
            get
            {
                return _TEMP_RESULTS_NPLABSENT;
            }
            set
            {
                _TEMP_RESULTS_NPLABSENT = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee results table for shift
        /// </summary>
        public DataTable TEMP_RESULTS_SHIFT
        {
            // Returns the shared shift results table itself; changes through this reference affect
            // every reader.
            get
            {
                return _TEMP_RESULTS_SHIFT;
            }
            set
            {
                _TEMP_RESULTS_SHIFT = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee results table for rest day
        /// </summary>
        public DataTable TEMP_RESULTS_RESTDAY
        {
            // Returns the shared rest day results table itself; changes through this reference
            // affect every reader.
            get
            {
                return _TEMP_RESULTS_RESTDAY;
            }
            set
            {
                _TEMP_RESULTS_RESTDAY = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee rest day
        /// </summary>
        public TimeSpan TOTALRESTDAY
        {
            get
            {
                return _TOTALRESTDAY;
            }
            // An unset total reads as TimeSpan.Zero.
            set
            {
                _TOTALRESTDAY = value;
            }
        }

        /// <summary>
        /// Specifies the value of whether to fix the no-pay leave amount
        /// </summary>
        public string IS_FIX_NPL
        {
            get
            {
                return _IS_FIX_NPL;
            }
            set
            {
                _IS_FIX_NPL = value;
            }
        }

        /// <summary>
        /// Specifies the value of error count
        /// </summary>
        public int ERRORCOUNT
        {
            get
            {
                return _ERRORCOUNT;
            }
            // Stored as given with no lower bound; a negative count is kept unchanged.
            set
            {
                _ERRORCOUNT = value;
            }
        }

        /// <summary>
        /// Specifies the value of database connection
        /// </summary>
        public IDbConnection CONNECTIONS
        {
            get
            {
                return _CONNECTIONS;
            }
            // The setter only stores the reference; it neither opens, closes nor disposes the
            // connection, so whoever assigns it keeps ownership of its lifetime.
            set
            {
                _CONNECTIONS = value;
            }
        }

        /// <summary>
        /// Specifies the value of connection transaction
        /// </summary>
        public IDbTransaction TRANSACTIONS
        {
            get
            {
                return _TRANSACTIONS;
            }
            // Only stores the reference; committing, rolling back and disposing stay with the code
            // that created the transaction, and it should belong to the connection held in
            // CONNECTIONS.
            set
            {
                _TRANSACTIONS = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee new base salary
        /// </summary>
        public double ORIGINALBASESALARY
        {
            get { return _ORIGINALBASESALARY; }
            // Kept apart from BASESALARY; changing one never updates the other.
            set { _ORIGINALBASESALARY = value; }
        }

        /// <summary>
        /// CP49A LOCAL CODE
        /// </summary>
        public string CODE15
        {
            get
            {
                return _CODE15;
            }
            set
            {
                _CODE15 = value;
            }
        }

        /// <summary>
        /// CP22A Racial code for ethnic group
        /// </summary>
        public string CODE12
        {
            get
            {
                return _CODE12;
            }
            set
            {
                _CODE12 = value;
            }
        }
        
        /// <summary>
        /// Specifies the valud of whether to reload basic from master table
        /// </summary>
        public bool RELOADBASIC
        {
            get
            {
                return _RELOADBASIC;
            }
            set
            {
                _RELOADBASIC = value;
            }
        }
        
        /// <summary>
        /// Specifies the valud of whether to recalculate net wage
        /// </summary>
        public bool RECALNETTWAGE
        {
            get
            {
                return _RECALNETTWAGE;
            }
            set
            {
                _RECALNETTWAGE = value;
            }
        }

        /// <summary>
        /// B4_PAYTRX_GENERATE when it's true will generate the payroll b4 payroll transaction generation
        /// </summary>
        public bool PAYTRXGENERATEDB4
        {
            get
            {
                return _PAYTRXGENERATEDB4;
            }
            set
            {
                _PAYTRXGENERATEDB4 = value;
            }
        }

        /// <summary>
        /// Specifies the total amount of overtime hours
        /// </summary>
        public double NTOTAL_OT
        {
            get 
            {
                return _NTOTAL_OT;
            }
            set
            {
                _NTOTAL_OT = value;
            }
        }

        /// <summary>
        /// Specifies the total amount of no-pay leave hours
        /// </summary>
        public double NTOTAL_NPL
        {
            get
            {
                return _NTOTAL_NPL;
            }
            set
            {
                _NTOTAL_NPL = value;
            }
        }

        /// <summary>
        /// Specifies the amount of employee cpf wage
        /// </summary>
        public double NCPFWAGE
        {
            get
            {
                return _NCPFWAGE;
            }
            set
            {
                _NCPFWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the amount of modified salary that will be used to calculate overtime salary
        /// </summary>
        public double MODIFYBASESALARY
        {
            get
            {
                return _MODIFYBASESALARY;
            }
            set
            {
                _MODIFYBASESALARY = value;
            }
        }

        /// <summary>
        /// Specifies the amount of employee working hour per day for deduction
        /// </summary>
        public double NMAXHOUR
        {
            get
            {
                return _NMAXHOUR;
            }
            set
            {
                _NMAXHOUR = value;
            }
        }

        /// <summary>
        /// Specifies the employee ot hours ceiling value
        /// </summary>
        public double OT_HRS_CEILING
        {
            get
            {
                return _OT_HRS_CEILING;
            }
            set
            {
                _OT_HRS_CEILING = value;
            }
        }

        /// <summary>
        /// Specifies the employee customise id
        /// </summary>
        public string CUSTOMID1 
        {
            get
            {
                return _CUSTOMID1;
            }
            set
            {
                _CUSTOMID1 = value;
            }
        }

        /// <summary>
        /// Specifies the employee customise id
        /// </summary>
        public string CUSTOMID 
        {
            get
            {
                return _CUSTOMID;
            }
            set
            {
                _CUSTOMID = value;
            }
        }

        /// <summary>
        /// Specifies the employee customise id
        /// </summary>
        public string CUSTOMID2
        {
            get
            {
                return _CUSTOMID2;
            }
            set
            {
                _CUSTOMID2 = value;
            }
        }

        /// <summary>
        /// Specifies the employee bonus distribution percentage
        /// </summary>
        public double BONUS_FACTOR
        {
            get
            {
                return _BONUS_FACTOR;
            }
            set
            {
                _BONUS_FACTOR = value;
            }
        }

        /// <summary>
        /// Specifies the employee employment year
        /// </summary>
        public int GYEAR
        {
            get
            {
                return _GYEAR;
            }
            set
            {
                _GYEAR = value;
            }
        }

        /// <summary>
        /// Specifies the employee employment month
        /// </summary>
        public int GMONTH
        {
            get
            {
                return _GMONTH;
            }
            set
            {
                _GMONTH = value;
            }
        }

        /// <summary>
        /// Specifies the employee employment date
        /// </summary>
        public int GDAY
        {
            get
            {
                return _GDAY;
            }
            set
            {
                _GDAY = value;
            }
        }

        /// <summary>
        /// Specifies the employee sos max
        /// </summary>
        public double MSOMAX
        {
            get
            {
                return _MSOMAX;
            }
            set
            {
                _MSOMAX = value;
            }
        }

        /// <summary>
        /// Specifies the employee sos addtional max
        /// </summary>
        public double MSOADDMAX
        {
            get
            {
                return _MSOADDMAX;
            }
            set
            {
                _MSOADDMAX = value;
            }
        }

        /// <summary>
        /// Specifies the fund method
        /// </summary>
        public string ADD_FUND
        {
            get
            {
                return _ADD_FUND;
            }
            set
            {
                _ADD_FUND = value;
            }
        }

        /// <summary>
        /// Specifies whether to fix the group amount
        /// </summary>
        public string IS_FIX_GRP
        {
            get
            {
                return _IS_FIX_GRP;
            }
            set
            {
                _IS_FIX_GRP = value;
            }
        }

        /// <summary>
        /// Specifies how many month for shift to be average
        /// </summary>
        public int SHF_AVG_MTH
        {
            get
            {
                return _SHF_AVG_MTH;
            }
            set
            {
                _SHF_AVG_MTH = value;
            }
        }

        /// <summary>
        /// Specifies wheather to deduct cpf for MID MONTH
        /// </summary>
        public string DEDUCT_MID_CPF
        {
            get
            {
                return _DEDUCT_MID_CPF;
            }
            set
            {
                _DEDUCT_MID_CPF = value;
            }
        }

        /// <summary>
        /// Specifies whether is incp prefix
        /// </summary>
        public string ISINCPREFIXS
        {
            get
            {
                return _ISINCPREFIXS;
            }
            set
            {
                _ISINCPREFIXS = value;
            }
        }

        /// <summary>
        /// Specifies the servicing code
        /// </summary>
        public string CODE4
        {
            get
            {
                return _CODE4;
            }
            set
            {
                _CODE4 = value;
            }
        }

        /// <summary>
        /// Specifies the fund code
        /// </summary>
        public string CODE2
        {
            get
            {
                return _CODE2;
            }
            set
            {
                _CODE2 = value;
            }
        }

        /// <summary>
        /// Specifies whether it's an oea or ira fund
        /// </summary>
        public string OEA_IRA
        {
            get
            {
                return _OEA_IRA;
            }
            set
            {
                _OEA_IRA = value;
            }
        }

        /// <summary>
        /// Specifies the employee's pass issue date
        /// </summary>
        public DateTime EMP_PASS_ISSUE_DATE
        {
            get
            {
                return _EMP_PASS_ISSUE_DATE;
            }
            // Unset, this reads as DateTime.MinValue, not null.
            set
            {
                _EMP_PASS_ISSUE_DATE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's pass expiry date
        /// </summary>
        public DateTime EMP_PASS_EXPIRY
        {
            get
            {
                return _EMP_PASS_EXPIRY;
            }
            // Unset, this reads as DateTime.MinValue, and no order against EMP_PASS_ISSUE_DATE is
            // checked here.
            set
            {
                _EMP_PASS_EXPIRY = value;
            }
        }

        /// <summary>
        /// Specifies the employee's pass cancel date
        /// </summary>
        public DateTime EMP_PASS_CANCEL
        {
            get
            {
                return _EMP_PASS_CANCEL;
            }
            // Unset, this reads as DateTime.MinValue, and no order against the issue or expiry
            // date is checked here.
            set
            {
                _EMP_PASS_CANCEL = value;
            }
        }

        /// <summary>
        /// Specifies the employee's employee voluntary fund for service code CP35
        /// </summary>
        public double EE_VOLNTRY_FUND
        {
            get
            {
                return _EE_VOLNTRY_FUND;
            }
            set
            {
                _EE_VOLNTRY_FUND = value;
            }
        }

        /// <summary>
        /// Specifies the employee's employer voluntary fund for service code CP35
        /// </summary>
        public double ER_VOLNTRY_FUND
        {
            get
            {
                return _ER_VOLNTRY_FUND;
            }
            set
            {
                _ER_VOLNTRY_FUND = value;
            }
        }

        /// <summary>
        /// Specifies the employee's fund class for service code CP35
        /// </summary>
        public string FUND_CLASS
        {
            get
            {
                return _FUND_CLASS;
            }
            set
            {
                _FUND_CLASS = value;
            }
        }

        /// <summary>
        /// Specifies the employee's description for service code CP35
        /// </summary>
        public string VOLNTRY_DESC
        {
            get
            {
                return _VOLNTRY_DESC;
            }
            set
            {
                _VOLNTRY_DESC = value;
            }
        }

        /// <summary>
        /// Specifies the employee's cp38 code
        /// </summary>
        public string CP38_CODE
        {
            get
            {
                return _CP38_CODE;
            }
            set
            {
                _CP38_CODE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's attainment code
        /// </summary>
        public string CODE6
        {
            get
            {
                return _CODE6;
            }
            set
            {
                _CODE6 = value;
            }
        }

        /// <summary>
        /// Specifies the employee's pass type
        /// </summary>
        public string CODE7
        {
            get
            {
                return _CODE7;
            }
            set
            {
                _CODE7 = value;
            }
        }

        /// <summary>
        /// Specifies for premium creation during generation
        /// </summary>
        public string PREMIUM
        {
            get
            {
                return _PREMIUM;
            }
            set
            {
                _PREMIUM = value;
            }
        }

        /// <summary>
        /// Specifies the employee nationality
        /// </summary>
        public string CODE1
        {
            get
            {
                return _CODE1;
            }
            set
            {
                _CODE1 = value;
            }
        }

        /// <summary>
        /// Specifies the employee ot ceiling basic value
        /// </summary>
        public string OT_CEILING_BASIC
        {
            get
            {
                return _OT_CEILING_BASIC;
            }
            set
            {
                _OT_CEILING_BASIC = value;
            }
        }

        /// <summary>
        /// Specifies the employee ot ceiling maximum value
        /// </summary>
        public double OT_CEILING_MAX
        {
            get
            {
                return _OT_CEILING_MAX;
            }
            set
            {
                _OT_CEILING_MAX = value;
            }
        }

        /// <summary>
        /// Specifies the employee ot ceiling minimum value
        /// </summary>
        public double OT_CEILING_MIN
        {
            get
            {
                return _OT_CEILING_MIN;
            }
            set
            {
                _OT_CEILING_MIN = value;
            }
        }

        /// <summary>
        /// Specifies the employee rest day ceiling basic value
        /// </summary>
        public string RD_Ceiling_Basic
        {
            get
            {
                return _RD_Ceiling_Basic;
            }
            set
            {
                _RD_Ceiling_Basic = value;
            }
        }

        /// <summary>
        /// Specifies the employee rest day ceiling maximum value
        /// </summary>
        public double RD_Ceiling_Max
        {
            get
            {
                return _RD_Ceiling_Max;
            }
            set
            {
                _RD_Ceiling_Max = value;
            }
        }

        /// <summary>
        /// Specifies the employee rest day ceiling minimum value
        /// </summary>
        public double RD_Ceiling_Min
        {
            get
            {
                return _RD_Ceiling_Min;
            }
            set
            {
                _RD_Ceiling_Min = value;
            }
        }

        /// <summary>
        /// Specifies the category classification of an employee for service code CP45
        /// </summary>
        public string CLASSIFICATION_CODE
        {
            get
            {
                return _CLASSIFICATION_CODE;
            }
            set
            {
                _CLASSIFICATION_CODE = value;
            }
        }

        /// <summary>
        /// Specifies the F1 to C1 audit key
        /// </summary>
        public string AUDIT
        {
            get
            {
                return _AUDIT;
            }
            set
            {
                _AUDIT = value;
            }
        }

        /// <summary>
        /// Specifies the employee's fund code 1 for service code SG06
        /// </summary>
        public string RFUND_CODE1
        {
            get
            {
                return _RFUND_CODE1;
            }
            set
            {
                _RFUND_CODE1 = value;
            }
        }

        /// <summary>
        /// Specifies the employee's fund code 2 for service code SG06
        /// </summary>
        public string RFUND_CODE2
        {
            get
            {
                return _RFUND_CODE2;
            }
            set
            {
                _RFUND_CODE2 = value;
            }
        }

        /// <summary>
        /// Specifies the policy number
        /// </summary>
        public string NK_NO
        {
            get
            {
                return _NK_NO;
            }
            set
            {
                _NK_NO = value;
            }
        }

        /// <summary>
        /// Specifies the percentage of savings to shares compensation under SVS
        /// </summary>
        public double SVS_PERCENT
        {
            get
            {
                return _SVS_PERCENT;
            }
            set
            {
                _SVS_PERCENT = value;
            }
        }

        /// <summary>
        /// Specifies the policy performance allowance payable under SVS
        /// </summary>
        public double POINT_AMT
        {
            get
            {
                return _POINT_AMT;
            }
            set
            {
                _POINT_AMT = value;
            }
        }

        /// <summary>
        /// Specifies the two years for period under SVS
        /// </summary>
        public string SVS_PERIOD
        {
            get
            {
                return _SVS_PERIOD;
            }
            set
            {
                _SVS_PERIOD = value;
            }
        }

        /// <summary>
        /// Specifies the service points entitled under SVS
        /// </summary>
        public double SERVICE_POINT
        {
            get
            {
                return _SERVICE_POINT;
            }
            set
            {
                _SERVICE_POINT = value;
            }
        }

        /// <summary>
        /// Specifies which item for overtime hourly pay prorate
        /// </summary>
        public string HIRE_TERMINATE_PRORATE
        {
            get
            {
                return _HIRE_TERMINATE_PRORATE;
            }
            set
            {
                _HIRE_TERMINATE_PRORATE = value;
            }
        }

        /// <summary>
        /// Specifies the work days for hourly rate prorate
        /// </summary>
        public int HIRE_TRMT_FLATDAY
        {
            get
            {
                return _HIRE_TRMT_FLATDAY;
            }
            set
            {
                _HIRE_TRMT_FLATDAY = value;
            }
        }

        /// <summary>
        /// Specifies wheather proposal hire termination is prorate
        /// </summary>
        public string IS_HIRE_TRMT_PRORATE
        {
            get
            {
                return _IS_HIRE_TRMT_PRORATE;
            }
            set
            {
                _IS_HIRE_TRMT_PRORATE = value;
            }
        }

        /// <summary>
        /// Specifies the compensation for variable component amount
        /// </summary>
        public string MVC
        {
            get
            {
                return _MVC;
            }
            set
            {
                _MVC = value;
            }
        }

        /// <summary>
        /// Specifies the item subject to npl
        /// </summary>
        public string SUBJECT_NPL
        {
            get
            {
                return _SUBJECT_NPL;
            }
            set
            {
                _SUBJECT_NPL = value;
            }
        }

        /// <summary>
        /// Specifies the last month salary
        /// </summary>
        public double LASTMTHSALARY
        {
            get
            {
                return _LASTMTHSALARY;
            }
            set
            {
                _LASTMTHSALARY = value;
            }
        }

        /// <summary>
        /// Specifies the employee's new mvc 
        /// </summary>
        public double NEW_MVC
        {
            get
            {
                return _NEW_MVC;
            }
            set
            {
                _NEW_MVC = value;
            }
        }

        /// <summary>
        /// Specifies the employee's old mvc
        /// </summary>
        public double OLD_MVC
        {
            get
            {
                return _OLD_MVC;
            }
            set
            {
                _OLD_MVC = value;
            }
        }

        /// <summary>
        /// Specifies the employee's rank
        /// </summary>
        public string GRADE_CODE
        {
            get
            {
                return _GRADE_CODE;
            }
            set
            {
                _GRADE_CODE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's job grade
        /// </summary>
        public string JOB_GRADE_CODE
        {
            get
            {
                return _JOB_GRADE_CODE;
            }
            set
            {
                _JOB_GRADE_CODE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's division or section
        /// </summary>
        public string SECTION_CODE
        {
            get
            {
                return _SECTION_CODE;
            }
            set
            {
                _SECTION_CODE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's loginid
        /// </summary>
        public string USERIDNUMBER
        {
            get
            {
                return _USERIDNUMBER;
            }
            set
            {
                _USERIDNUMBER = value;
            }
        }

        /// <summary>
        /// Specifies the employee's loginname
        /// </summary>
        public string USERNAME
        {
            get
            {
                return _USERNAME;
            }
            set
            {
                _USERNAME = value;
            }
        }

        /// <summary>
        /// Specifies the employee's payroll transaction period
        /// </summary>
        public string CHECKTERM
        {
            get
            {
                return _CHECKTERM;
            }
            set
            {
                _CHECKTERM = value;
            }
        }

        /// <summary>
        /// Specifies the employee's total amount in rest day
        /// </summary>
        public double NTOTAL_RD
        {
            get
            {
                return _NTOTAL_RD;
            }
            set
            {
                _NTOTAL_RD = value;
            }
        }

        /// <summary>
        /// Specifies the mid month amount
        /// </summary>
        public double MID_MTH_AMT
        {
            get
            {
                return _MID_MTH_AMT;
            }
            set
            {
                _MID_MTH_AMT = value;
            }
        }

        /// <summary>
        /// Specifies the mid month percentage
        /// </summary>
        public double MID_MTH_PERCENT
        {
            get
            {
                return _MID_MTH_PERCENT;
            }
            set
            {
                _MID_MTH_PERCENT = value;
            }
        }

        /// <summary>
        /// Specifies the employee's working hours per year
        /// </summary>
        public double HRS_WORK_PERYEAR
        {
            get
            {
                return _HRS_WORK_PERYEAR;
            }
            set
            {
                _HRS_WORK_PERYEAR = value;
            }
        }

        /// <summary>
        /// Specifies the employee's working days per week
        /// </summary>
        public double DAY_WORK_PERWEEK
        {
            get
            {
                return _DAY_WORK_PERWEEK;
            }
            set
            {
                _DAY_WORK_PERWEEK = value;
            }
        }

        /// <summary>
        /// Specifies the employee's fund prefix
        /// </summary>
        public string FUND_INITIAL
        {
            get
            {
                return _FUND_INITIAL;
            }
            set
            {
                _FUND_INITIAL = value;
            }
        }

        /// <summary>
        /// Specifies whether it's CP22A old format
        /// </summary>
        public string IS_CP22A_OLD
        {
            get
            {
                return _IS_CP22A_OLD;
            }
            set
            {
                _IS_CP22A_OLD = value;
            }
        }

        /// <summary>
        /// Specifies whether to generate semi-monthly pay
        /// </summary>
        public string IS_SEMI_MTH
        {
            get
            {
                return _IS_SEMI_MTH;
            }
            set
            {
                _IS_SEMI_MTH = value;
            }
        }

        /// <summary>
        /// Specifies the foreign currency code
        /// </summary>
        public string FCURR_CODE
        {
            get
            {
                return _FCURR_CODE;
            }
            set
            {
                _FCURR_CODE = value;
            }
        }

        /// <summary>
        /// Specifies the total execution time of the statements
        /// </summary>
        public TimeSpan TOTALEXECUTIONTIME
        {
            get
            {
                return _TOTALEXECUTIONTIME;
            }
            // Timings are replaced, not added to; a stage that wants a running total has to read,
            // add and assign back.
            set
            {
                _TOTALEXECUTIONTIME = value;
            }
        }

        /// <summary>
        /// Specifies the total execution time of the statement that the user had created
        /// </summary>
        public TimeSpan TOTALINITIALIZATION
        {
            get
            {
                return _TOTALINITIALIZATION;
            }
            set
            {
                _TOTALINITIALIZATION = value;
            }
        }

        /// <summary>
        /// Specifies the value of total basic statement execution time
        /// </summary>
        public TimeSpan TOTALBASIC
        {
            get
            {
                return _TOTALBASIC;
            }
            set
            {
                _TOTALBASIC = value;
            }
        }

        /// <summary>
        /// Specifies the value of cpf statement execution time
        /// </summary>
        public TimeSpan TOTALCPF
        {
            get
            {
                return _TOTALCPF;
            }
            set
            {
                _TOTALCPF = value;
            }
        }

        /// <summary>
        /// Specifies the value of group statement execution time
        /// </summary>
        public TimeSpan TOTALGRP
        {
            get
            {
                return _TOTALGRP;
            }
            set
            {
                _TOTALGRP = value;
            }
        }

        /// <summary>
        /// Specifies the value of leave statement execution time
        /// </summary>
        public TimeSpan TOTALLEAVE
        {
            get
            {
                return _TOTALLEAVE;
            }
            set
            {
                _TOTALLEAVE = value;
            }
        }

        /// <summary>
        /// Specifies the value of allowance statement execution time
        /// </summary>
        public TimeSpan TOTALALLOW
        {
            get
            {
                return _TOTALALLOW;
            }
            set
            {
                _TOTALALLOW = value;
            }
        }

        /// <summary>
        /// Specifies the value of overtime statement execution time
        /// </summary>
        public TimeSpan TOTALOT
        {
            get
            {
                return _TOTALOT;
            }
            set
            {
                _TOTALOT = value;
            }
        }

        /// <summary>
        /// Specifies the value of transaction processing execution time
        /// </summary>
        public TimeSpan B4PAYTRX
        {
            get
            {
                return _B4PAYTRX;
            }
            set
            {
                _B4PAYTRX = value;
            }
        }

        /// <summary>
        /// Specifies the value of otnpl adjustment execution time
        /// </summary>
        public TimeSpan CALCNPLOTGRP
        {
            get
            {
                return _CALCNPLOTGRP;
            }
            set
            {
                _CALCNPLOTGRP = value;
            }
        }

        /// <summary>
        /// Specifies the value of unittest execution time
        /// </summary>
        public TimeSpan TEST
        {
            get
            {
                return _TEST;
            }
            set
            {
                _TEST = value;
            }
        }

        /// <summary>
        /// Specifies the value of clean up execution time
        /// </summary>
        public TimeSpan CLEANUP
        {
            get
            {
                return _CLEANUP;
            }
            set
            {
                _CLEANUP = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee code
        /// </summary>
        public string EMPCODE
        {
            get
            {
                return _EMPCODE;
            }
            set
            {
                _EMPCODE = value;
            }
        }

        /// <summary>
        /// Specifies the value of current period
        /// </summary>
        public string PERIOD
        {
            get
            {
                return _PERIOD;
            }
            set
            {
                _PERIOD = value;
            }
        }

        /// <summary>
        /// Specifies the value of last queried period
        /// </summary>
        public string LASTPERIOD
        {
            get
            {
                return _LASTPERIOD;
            }
            set
            {
                _LASTPERIOD = value;
            }
        }

        /// <summary>
        /// Specifies the value of payroll cycle
        /// </summary>
        public string CYCLE
        {
            get
            {
                return _CYCLE;
            }
            set
            {
                _CYCLE = value;
            }
        }

        /// <summary>
        /// Specifies the value of leave year
        /// </summary>
        public string LVYEAR
        {
            get
            {
                return _LVYEAR;
            }
            set
            {
                _LVYEAR = value;
            }
        }

        /// <summary>
        /// Specifies the value of database server name
        /// </summary>
        public string SVNAME
        {
            get
            {
                return _SVNAME;
            }
            set
            {
                _SVNAME = value;
            }
        }

        /// <summary>
        /// Specifies the value of database schema name
        /// </summary>
        public string DBNAME
        {
            get
            {
                return _DBNAME;
            }
            set
            {
                _DBNAME = value;
            }
        }

        /// <summary>
        /// Specifies the value of database user id
        /// </summary>
        public string USERID
        {
            get
            {
                return _USERID;
            }
            set
            {
                _USERID = value;
            }
        }

        /// <summary>
        /// Specifies the value of password
        /// </summary>
        public string PASSWD
        {
            get
            {
                return _PASSWD;
            }
            set
            {
                _PASSWD = value;
            }
        }

        /// <summary>
        /// Specifies the value of payroll start date
        /// </summary>
        public DateTime PERIODSTARTDATE
        {
            get
            {
                return _PERIODSTARTDATE;
            }
            // DateTime is a value type, so until this is assigned the getter returns
            // DateTime.MinValue rather than null; readers that need "not set" must compare against
            // that value.
            set
            {
                _PERIODSTARTDATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of payroll middle date
        /// </summary>
        public DateTime PERIODMIDDATE
        {
            get
            {
                return _PERIODMIDDATE;
            }
            // Unset, this reads as DateTime.MinValue; no order against PERIODSTARTDATE or
            // PERIODENDDATE is enforced here.
            set
            {
                _PERIODMIDDATE = value;
            }
        }

        /// <summary>
        /// Specifies the payroll end date
        /// </summary>
        public DateTime PERIODENDDATE
        {
            get
            {
                return _PERIODENDDATE;
            }
            // No check that this is on or after PERIODSTARTDATE; an end date earlier than the
            // start is stored as given.
            set
            {
                _PERIODENDDATE = value;
            }
        }

        /// <summary>
        /// Specifies the payroll effective date
        /// </summary>
        public DateTime PROGRESSIONDATE
        {
            get
            {
                return _PROGRESSIONDATE;
            }
            set
            {
                _PROGRESSIONDATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of payment date
        /// </summary>
        public DateTime PAYMENTDATE
        {
            get
            {
                return _PAYMENTDATE;
            }
            set
            {
                _PAYMENTDATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of working day first half
        /// </summary>
        public double WORKDAYFIRSTHALF
        {
            get
            {
                return _WORKDAYFIRSTHALF;
            }
            set
            {
                _WORKDAYFIRSTHALF = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of working day second half
        /// </summary>
        public double WORKDAYSECONDHALF
        {
            get
            {
                return _WORKDAYSECONDHALF;
            }
            set
            {
                _WORKDAYSECONDHALF = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of amount to be increment
        /// </summary>
        public double INCREMENTAMT
        {
            get
            {
                return _INCREMENTAMT;
            }
            set
            {
                _INCREMENTAMT = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of current daily rate
        /// </summary>
        public double CURRENTDAILYRATE
        {
            get
            {
                return _CURRENTDAILYRATE;
            }
            set
            {
                _CURRENTDAILYRATE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of previous daily rate
        /// </summary>
        public double PREVIOUSDAILYRATE
        {
            get
            {
                return _PREVIOUSDAILYRATE;
            }
            set
            {
                _PREVIOUSDAILYRATE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of current hourly rate
        /// </summary>
        public double CURRENTHOURLYRATE
        {
            get
            {
                return _CURRENTHOURLYRATE;
            }
            set
            {
                _CURRENTHOURLYRATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of previous hourly rate
        /// </summary>
        public double PREVIOUSHOURLYRATE
        {
            get
            {
                return _PREVIOUSHOURLYRATE;
            }
            set
            {
                _PREVIOUSHOURLYRATE = value;
            }
        }
        
        /// <summary>
        /// Specifies the value of daily rate
        /// </summary>
        public double DAILYRATE
        {
            get
            {
                return _DAILYRATE;
            }
            // Daily and hourly rates are set independently; assigning one does not recompute the
            // other.
            set
            {
                _DAILYRATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of hourly rate
        /// </summary>
        public double HOURLYRATE
        {
            get
            {
                return _HOURLYRATE;
            }
            set
            {
                _HOURLYRATE = value;
            }
        }

        /// <summary>
        /// Specifies the value of cpf wage
        /// </summary>
        public double CPFWAGE
        {
            get
            {
                return _CPFWAGE;
            }
            // Stored as a double with no rounding, so sums of these amounts can carry binary
            // fractions until rounded elsewhere.
            set
            {
                _CPFWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the value of non cpf wage
        /// </summary>
        public double NONCPFWAGE
        {
            get
            {
                return _NONCPFWAGE;
            }
            set
            {
                _NONCPFWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the value of base previous salary
        /// </summary>
        public double BASEPREVIOUSSALARY
        {
            get
            {
                return _BASEPREVIOUSSALARY;
            }
            set
            {
                _BASEPREVIOUSSALARY = value;
            }
        }

        /// <summary>
        /// Specifies the value of base salary
        /// </summary>
        public double BASESALARY
        {
            get
            {
                return _BASESALARY;
            }
            set
            {
                _BASESALARY = value;
            }
        }

        /// <summary>
        /// Specifies the value of working hours per year
        /// </summary>
        public double HRSWORKPERYEAR
        {
            get
            {
                return _HRSWORKPERYEAR;
            }
            set
            {
                _HRSWORKPERYEAR = value;
            }
        }

        /// <summary>
        /// Specifies the value of workind hours per day
        /// </summary>
        public double HRSWORKPERDAY
        {
            get
            {
                return _HRSWORKPERDAY;
            }
            // A zero value is accepted here; hourly figures derived by dividing by it need their
            // own guard.
            set
            {
                _HRSWORKPERDAY = value;
            }
        }

        /// <summary>
        /// Specifies the value of working days per month
        /// </summary>
        public double DAYSWORKPERMONTH
        {
            get
            {
                return _DAYSWORKPERMONTH;
            }
            // A zero value is accepted here; rates derived by dividing by it need their own guard.
            set
            {
                _DAYSWORKPERMONTH = value;
            }
        }

        /// <summary>
        /// Specifies the value of working day per week
        /// </summary>
        public double DAYSWORKPERWEEK
        {
            get
            {
                return _DAYSWORKPERWEEK;
            }
            set
            {
                _DAYSWORKPERWEEK = value;
            }
        }

        /// <summary>
        /// Specifies the value of days per month
        /// </summary>
        public double DAYSPERMONTH
        {
            get
            {
                return _DAYSPERMONTH;
            }
            set
            {
                _DAYSPERMONTH = value;
            }
        }

        /// <summary>
        /// Specifies the value of wkday value
        /// </summary>
        public double WKDAYVALUE
        {
            get
            {
                return _WKDAYVALUE;
            }
            set
            {
                _WKDAYVALUE = value;
            }
        }

        /// <summary>
        /// Specifies the value of number of weeks per month
        /// </summary>
        public double NWKMONTH
        {
            get
            {
                return _NWKMONTH;
            }
            set
            {
                _NWKMONTH = value;
            }
        }

        /// <summary>
        /// Specifies the value of number of days in last month
        /// </summary>
        public double LASTMTHNDAYS
        {
            get
            {
                return _LASTMTHNDAYS;
            }
            set
            {
                _LASTMTHNDAYS = value;
            }
        }

        /// <summary>
        /// Specifies the value of accumulated mvc
        /// </summary>
        public double NACCUMNVC
        {
            get
            {
                return _NACCUMNVC;
            }
            set
            {
                _NACCUMNVC = value;
            }
        }

        /// <summary>
        /// Specifies the value of increment offset
        /// </summary>
        public double INCREMENT_OFFSET
        {
            get
            {
                return _INCREMENT_OFFSET;
            }
            set
            {
                _INCREMENT_OFFSET = value;
            }
        }

        /// <summary>
        /// Specifies the value of cpf ordinary wage
        /// </summary>
        public double NCPFORDWAGE
        {
            get
            {
                return _NCPFORDWAGE;
            }
            set
            {
                _NCPFORDWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the value of company
        /// </summary>
        public string COMPANY
        {
            get
            {
                return _COMPANY;
            }
            set
            {
                _COMPANY = value;
            }
        }

        /// <summary>
        /// Specifies the value of department
        /// </summary>
        public string DEPARTMENT
        {
            get
            {
                return _DEPARTMENT;
            }
            set
            {
                _DEPARTMENT = value;
            }
        }

        /// <summary>
        /// Specifies the value of cost center
        /// </summary>
        public string COSTCENTER
        {
            get
            {
                return _COSTCENTER;
            }
            set
            {
                _COSTCENTER = value;
            }
        }

        /// <summary>
        /// Specifies the value of category
        /// </summary>
        public string CATEGORY
        {
            get
            {
                return _CATEGORY;
            }
            set
            {
                _CATEGORY = value;
            }
        }

        /// <summary>
        /// Specifies the value of company code
        /// </summary>
        public string COMPANYCODE
        {
            get
            {
                return _COMPANYCODE;
            }
            set
            {
                _COMPANYCODE = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee profile code
        /// </summary>
        public string PROFILECODE
        {
            get
            {
                return _PROFILECODE;
            }
            set
            {
                _PROFILECODE = value;
            }
        }

        /// <summary>
        /// Specifies the value of whether is monthly
        /// </summary>
        public bool ISMONTHLYSTAFF
        {
            get
            {
                return _ISMONTHLYSTAFF;
            }
            // The staff type flags are separate booleans; setting one does not clear the others,
            // so more than one can be true at once.
            set
            {
                _ISMONTHLYSTAFF = value;
            }
        }

        /// <summary>
        /// Specifies the value of whether is hourly
        /// </summary>
        public bool ISHOURLYSTAFF
        {
            get
            {
                return _ISHOURLYSTAFF;
            }
            set
            {
                _ISHOURLYSTAFF = value;
            }
        }

        /// <summary>
        /// Specifies the value of whether is daily
        /// </summary>
        public bool ISDAILYSTAFF
        {
            get
            {
                return _ISDAILYSTAFF;
            }
            set
            {
                _ISDAILYSTAFF = value;
            }
        }

        /// <summary>
        /// Specifies the value of whether is semi monthly
        /// </summary>
        public bool ISSEMIMONTHLYSTAFF
        {
            get
            {
                return _ISSEMIMONTHLYSTAFF;
            }
            set
            {
                _ISSEMIMONTHLYSTAFF = value;
            }
        }

        /// <summary>
        /// Specifies the value of payroll executing month
        /// </summary>
        public int NMONTH
        {
            get
            {
                return _NMONTH;
            }
            // Stored with no range check, so values outside 1 to 12 are kept as given.
            set
            {
                _NMONTH = value;
            }
        }

        /// <summary>
        /// Specifies the value of payroll executing year
        /// </summary>
        public int NYEAR
        {
            get
            {
                return _NYEAR;
            }
            // Stored with no range check.
            set
            {
                _NYEAR = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee status
        /// </summary>
        public string EMPSTATUS
        {
            get
            {
                return _EMPSTATUS;
            }
            set
            {
                _EMPSTATUS = value;
            }
        }

        /// <summary>
        /// Specifies the value of payroll type
        /// </summary>
        public string CTYPE
        {
            get
            {
                return _CTYPE;
            }
            set
            {
                _CTYPE = value;
            }
        }

        /// <summary>
        /// Specifies the value of employee name
        /// </summary>
        public string EMPNAME
        {
            get
            {
                return _EMPNAME;
            }
            set
            {
                _EMPNAME = value;
            }
        }

        /// <summary>
        /// Specifies the value of basic table
        /// </summary>
        public DataTable BASICTABLE
        {
            // Returns the same DataTable instance held in the field, so edits to its rows change
            // the basic data for the rest of the run.
            get
            {
                return _BASICTABLE;
            }
            // Accepts null and any table without checking its columns; later readers get whatever
            // was assigned here.
            set
            {
                _BASICTABLE = value;
            }
        }

        /// <summary>
        /// Specifies the value of total clear day allowance payable
        /// </summary>
        public double TOTALALLOWSUBJ_TOOT
        {
            get
            {
                return _TOTALALLOWSUBJ_TOOT;
            }
            set
            {
                _TOTALALLOWSUBJ_TOOT = value;
            }
        }

        /// <summary>
        /// Specifies the value of total of shift
        /// </summary>
        public double TOTALSHIFTSUBJ_TOOT
        {
            get
            {
                return _TOTALSHIFTSUBJ_TOOT;
            }
            set
            {
                _TOTALSHIFTSUBJ_TOOT = value;
            }
        }

        /// <summary>
        /// Specifies the value of total of rest day
        /// </summary>
        public double TOTALRDSUBJ_TOOT
        {
            get
            {
                return _TOTALRDSUBJ_TOOT;
            }
            set
            {
                _TOTALRDSUBJ_TOOT = value;
            }
        }

        /// <summary>
        /// Specifies the value of allowance subject to no pay leave amount
        /// </summary>
        public double ALLOWANCESUBNPL
        {
            get
            {
                return _ALLOWANCESUBNPL;
            }
            set
            {
                _ALLOWANCESUBNPL = value;
            }
        }

        /// <summary>
        /// Specifies the value of allowance subject to group amount
        /// </summary>
        public double ALLOWANCESUBGRP
        {
            get
            {
                return _ALLOWANCESUBGRP;
            }
            set
            {
                _ALLOWANCESUBGRP = value;
            }
        }

        /// <summary>
        /// Specifies the value of service code
        /// </summary>
        public string SERVICE_CODE
        {
            get
            {
                return _SERVICE_CODE;
            }
            set
            {
                _SERVICE_CODE = value;
            }
        }

        /// <summary>
        /// Specifies the total amount of services
        /// </summary>
        public double TOTAL_SERVAMT
        {
            get
            {
                return _TOTAL_SERVAMT;
            }
            set
            {
                _TOTAL_SERVAMT = value;
            }
        }

        /// <summary>
        /// Specifies the employee's union wage
        /// </summary>
        public double NUNIONWAGE
        {
            get
            {
                return _NUNIONWAGE;
            }
            set
            {
                _NUNIONWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's total allowance payable for bonus calculation
        /// </summary>
        public double NALLOWWAGE
        {
            get
            {
                return _NALLOWWAGE;
            }
            set
            {
                _NALLOWWAGE = value;
            }
        }
        
        /// <summary>
        /// Specifies whether payslip display gross pay
        /// </summary>
        public bool ISGROSS
        {
            get
            {
                return _ISGROSS;
            }
            set
            {
                _ISGROSS = value;
            }
        }

        /// <summary>
        /// Specifies the total amount of cpf allowance
        /// </summary>
        public double NTOTALCPFALLW
        {
            get
            {
                return _NTOTALCPFALLW;
            }
            set
            {
                _NTOTALCPFALLW = value;
            }
        }

        /// <summary>
        /// Specifies the value of union bonus wage
        /// </summary>
        public double NBONUSUNIONWAGE
        {
            get
            {
                return _NBONUSUNIONWAGE;
            }
            set
            {
                _NBONUSUNIONWAGE = value;
            }
        }

        /// <summary>
        /// Specifies whether employee is cpf
        /// </summary>
        public bool ISCPF
        {
            get
            {
                return _ISCPF;
            }
            set
            {
                _ISCPF = value;
            }
        }

        /// <summary>
        /// Specifies the employee's maternity wage
        /// </summary>
        public double NMSOWAGE
        {
            get
            {
                return _NMSOWAGE;
            }
            set
            {
                _NMSOWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's cpf prorated wage
        /// </summary>
        public double CPFORDWAGE
        {
            get
            {
                return _CPFORDWAGE;
            }
            set
            {
                _CPFORDWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the employee's cpfaw prorated wage
        /// </summary>
        public double CPFAWWAGE
        {
            get
            {
                return _CPFAWWAGE;
            }
            set
            {
                _CPFAWWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the value of SDF wage
        /// </summary>
        public double NTSDFWAGE
        {
            get
            {
                return _NTSDFWAGE;
            }
            set
            {
                _NTSDFWAGE = value;
            }
        }

        /// <summary>
        /// Specifies the value of OT adjustment
        /// </summary>
        public int OTADJUSTMENT
        {
            get
            {
                return _OTADJUSTMENT;
            }
            set
            {
                _OTADJUSTMENT = value;
            }
        }

        /// <summary>
        /// Specifies the value of OT adjustment
        /// </summary>
        public double NOTADJUST
        {
            get
            {
                return _NOTADJUST;
            }
            set
            {
                _NOTADJUST = value;
            }
        }

        /// <summary>
        /// Specifies the employee age
        /// </summary>
        public double AGE
        {
            get
            {
                return _AGE;
            }
            set
            {
                _AGE = value;
            }
        }
        #endregion
    }
    #endregion
}
