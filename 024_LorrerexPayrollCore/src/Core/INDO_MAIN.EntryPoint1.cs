/*
 * Runs the payroll for each employee row in the given table. For each row it resets the
 * per-employee wage totals, reads the dates and flags from the row, and builds a new set of
 * calculator objects that share PERIOD, CYCLE, CONNECTIONS and TRANSACTIONS. It then copies the
 * profile settings from instance fields into those objects, loads the company OT table and checks
 * the employee through Validation. Each valid employee is computed inside a transaction that is
 * committed or rolled back. Every row, valid or not, then adds its stage timings to the run
 * totals, is passed to Store and ends with CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Security.Cryptography;
using Lorrerex.PayrollScript;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Each row needs at least the columns EMP_NO, EMP_NAME, DOB, HIRED_DATE, IS_SEMI_MTH,
        /// FUND_LEVY, PR_APPROVE_DATE, FWL_TO_PR_DATE and PAY_GROUP. For an empty table the loop is
        /// skipped, ROWCOUNT becomes 0 and only the execution start and end times are set.
        /// </summary>
        public void EntryPoint1(DataTable dt)
        {
            // One DbConnect serves every row. Its connection and transaction are set again before
            // each OT table query.
            DbConnect db = new DbConnect();
            // The same DataTable instance is passed to FillTable for every employee and then
            // assigned to COMPANYOTTABLE, so all employees refer to one object.
            DataTable viewconf = new DataTable();
            //***(S) Initialized time of each transaction and total time
            TOTALINITIALIZATION = new TimeSpan();
            // The stage totals are reset at the start of each call, so they cover this run only
            // and not earlier calls.
            TOTALBASIC = new TimeSpan();
            CALCNPLOTGRP = new TimeSpan();
            B4PAYTRX = new TimeSpan();
            TOTALCPF = new TimeSpan();
            TOTALGRP = new TimeSpan();
            TOTALALLOW = new TimeSpan();
            TOTALLEAVE = new TimeSpan();
            TOTALOT = new TimeSpan();
            TEST = new TimeSpan();
            //***(E) Initialized time of each transaction and total time
            EXECUTIONSTART = DateTime.Now;
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The initialization span for a row is closed only when the employee passes
                    // validation. Rejected employees therefore add nothing to TOTALINITIALIZATION.
                    INITIALIZATIONSTART = DateTime.Now;
                    //***Declared the variables those will get payroll record in each Paygroup
                    CPFWAGE = 0;
                    // These wage totals are zeroed for each employee, so amounts from the previous
                    // row do not carry over.
                    CPFAWWAGE = 0; //(AW:ADD WAGE)
                    CPFORDWAGE = 0;//(OWPW:OTHER WAGE)
                    NMSOWAGE = 0;
                    ALLOWANCESUBNPL = 0;
                    
                    // ToString on a DBNull value gives an empty string, so a null name or code
                    // becomes "" rather than throwing.
                    EMPCODE = dt.Rows[i]["EMP_NO"].ToString().Trim();
                    EMPNAME = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                    // A DBNull DOB turns into "" and falls to the 1900-01-01 default. A value that
                    // will not convert is rethrown with the column name. That throw happens before
                    // the per-employee try block, so it leaves EntryPoint1 and the remaining rows
                    // are not processed.
                    if (dt.Rows[i]["DOB"] != null && dt.Rows[i]["DOB"].ToString() != "")
                    {
                        try
                        {
                            DOB = Convert.ToDateTime(dt.Rows[i]["DOB"].ToString());
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("DOB variable data error. Payrollmain.cs(ln:4307). " + ex.Message);
                        }
                    }
                    else
                        DOB = DateTime.Parse("01/01/1900");
                    // AGE comes from lib.CalcAge, which takes the DOB and PERIOD. A missing DOB
                    // gives an AGE of 0 rather than an age measured from the 1900 placeholder.
                    if (dt.Rows[i]["DOB"] != null && dt.Rows[i]["DOB"].ToString() != "")
                    {
                        try
                        {
                            // The column value is passed straight to Convert.ToDateTime here, not
                            // its string form as in the DOB assignment above.
                            AGE=lib.CalcAge(Convert.ToDateTime(dt.Rows[i]["DOB"]), PERIOD);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("DOB variable data error. Payrollmain.cs(ln:4320). " + ex.Message);
                        }
                        
                    }
                    else
                        AGE = 0;
                    if (dt.Rows[i]["HIRED_DATE"] != null && dt.Rows[i]["HIRED_DATE"].ToString() != "")
                    {
                        try
                        {
                            HIREDDATE = Convert.ToDateTime(dt.Rows[i]["HIRED_DATE"]);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("HIRED_DATE variable data error. Payrollmain.cs(ln:4334). " + ex.Message);
                        }
                    }
                    else
                        HIREDDATE = DateTime.Parse("01/01/1900");
                    // Only the exact value "T", after trimming, marks a semi-monthly staff member.
                    // Values such as "t" or "Y" give false.
                    ISSEMIMONTHLYSTAFF = dt.Rows[i]["IS_SEMI_MTH"].ToString().Trim() == "T" ? true : false;
                    FUND_LEVY = dt.Rows[i]["FUND_LEVY"].ToString().Trim();
                    if (dt.Rows[i]["PR_APPROVE_DATE"] != null && dt.Rows[i]["PR_APPROVE_DATE"].ToString() != "")
                    {
                        try
                        {
                            PR_APPROVE_DATE = Convert.ToDateTime(dt.Rows[i]["PR_APPROVE_DATE"]);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("PR_APPROVE_DATE variable data error. Payrollmain.cs(ln:4351). " + ex.Message);
                        }
                    }
                    else
                        PR_APPROVE_DATE = DateTime.Parse("01/01/1900");
                    // Same pattern as the other dates: blank gives the 1900 placeholder, and a bad
                    // value throws out of the whole run.
                    if (dt.Rows[i]["FWL_TO_PR_DATE"] != null && dt.Rows[i]["FWL_TO_PR_DATE"].ToString() != "")
                    {
                        try
                        {
                            FWL_TO_PR_DATE = Convert.ToDateTime(dt.Rows[i]["FWL_TO_PR_DATE"]);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("FWL_TO_PR_DATE variable data error. Payrollmain.cs(ln:4365). " + ex.Message);
                        }
                    }
                    else
                        FWL_TO_PR_DATE = DateTime.Parse("01/01/1900");

                    //**(S) Declared tables & library
                    Init = new INITIALIZATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
                    Validation = new VALIDATIONS(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    Basic = new BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    Fixed = new FIXEDALLOWANCE(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    OT = new OVERTIME(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    AllLeaves = new LEAVES(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    ProAllow = new PRORATEDALLOWANCE(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    Cpf = new INDO_COMPUTATION(PERIOD, CYCLE, EMPCODE, CONNECTIONS, TRANSACTIONS);
                    GRP = new GROSSRATEPAY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    Bonus_Special = new BONUS_SPECIAL(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    Restday = new RESTDAY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    Shift = new SHIFT(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                    Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
                    // Only when all three of Com's period dates equal the 1900-01-01 placeholder,
                    // and the row has a non-blank PAY_GROUP, is Init.InitializePaygroupTrxOnly
                    // called with the row.
                    if (Com.PERIODSTARTDATE == DateTime.Parse("01/01/1900") && Com.PERIODMIDDATE == DateTime.Parse("01/01/1900") && Com.PERIODENDDATE == DateTime.Parse("01/01/1900"))
                    {
                        if (dt.Rows[i]["PAY_GROUP"] != null && dt.Rows[i]["PAY_GROUP"].ToString().Trim() != "")
                            Init.InitializePaygroupTrxOnly(true, dt.Rows[i]);
                    }

                    // This call comes before all the property copies below, so those copies read
                    // the instance fields as they stand after this row's parameters have been
                    // stored.
                    StoreProfileParams(dt.Rows[i]); //Store the Company Profile parameters

                    #region
                    //Computations
                    Com.HIRE_TERMINATE_PRORATE = _HIRE_TERMINATE_PRORATE;
                    Com.CODE5 = CODE5;
                    Com.PROFILECODE = PROFILECODE;
                    Com.CODE6 = CODE6;
                    Com.IS_SEMI_MTH = IS_SEMI_MTH;
                    Com.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;
                    Com.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                    //INIT
                    Init.Com = Com;
                    Init.lib = lib;
                    Bonus_Special.Com = Com;
                    Init.PAY_GROUP = PAY_GROUP;
                    Init.TERMINATION_DATE = TERMINATION_DATE;
                    Init.HIRED_DATE = HIRED_DATE;
                    Init.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                    Init.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    Init.PAY_TYPE = PAY_TYPE;
                    Init.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                    Init.IS_SEMI_MTH = IS_SEMI_MTH;
                    Init.DOB = DOB;
                    Init.MID_MTH_AMT = MID_MTH_AMT;
                    Init.MID_MTH_PERCENT = MID_MTH_PERCENT;
                    Init.HRS_WORK_PERYEAR = HRS_WORK_PERYEAR;
                    Init.DAY_WORK_PERWEEK = DAY_WORK_PERWEEK;
                    Init.FUND_INITIAL = FUND_INITIAL;
                    Init.IS_CP22A_OLD = IS_CP22A_OLD;
                    Init.FCURR_CODE = FCURR_CODE;
                    Init.PROFILECODE = PROFILECODE;
                    //Validation
                    Validation.PAY_GROUP = PAY_GROUP;
                    Validation.TERMINATION_DATE = TERMINATION_DATE;
                    Validation.HIRED_DATE = HIRED_DATE;
                    Validation.IS_SEMI_MTH = IS_SEMI_MTH;
                    Validation.PAY_TYPE = PAY_TYPE;
                    Validation.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                    Validation.HRSWORKPERYEAR = HRS_WORK_PERYEAR;
                    Validation.Com = Com;
                    Validation.CTYPE = _CTYPE;
                    Validation.CUSTOMID = _CUSTOMID;
                    Validation.dtBonusTable = BONUSTABLE;
                    Validation.TRIAL_RUN = TRIAL_RUN;
                    Validation.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
                    Validation.IS_XMONTH = _XMONTH_ENABLED;
                    // LASTPERIOD is taken from Com, so Com must be constructed before this line.
                    Validation.LASTPERIOD = Com.GetLastPeriod(PERIOD);
                    //Basic Salary
                    Basic.PROCESSTYPE = _PROCESSTYPE;
                    Basic.PAY_GROUP = PAY_GROUP;
                    Basic.TERMINATION_DATE = TERMINATION_DATE;
                    Basic.HIRED_DATE = HIRED_DATE;
                    Basic.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                    Basic.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    Basic.PAY_TYPE = PAY_TYPE;
                    Basic.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                    Basic.DOB = DOB;
                    Basic.MID_MTH_AMT = MID_MTH_AMT;
                    Basic.MID_MTH_PERCENT = MID_MTH_PERCENT;
                    Basic.COMPANYCODE = COMPANYCODE;
                    Basic.DEPT = DEPARTMENT;
                    Basic.COSTCENTER = COSTCENTER;
                    Basic.CATEG = CATEGORY;
                    Basic.COMPANY = COMPANY;
                    Basic.EmpServDepartment = _DEPARTMENT;
                    Basic.EmpservCostCenter = _COSTCENTER;
                    Basic.EmpservCompany = _COMPANY;
                    Basic.EmpservGradeCode = _GRADE_CODE;
                    Basic.EmpservCategory = _CATEGORY;
                    Basic.PROFILECODE = PROFILECODE;
                    Basic.MVC = MVC;
                    Basic.IS_HIRE_TRMT_PRORATE = IS_HIRE_TRMT_PRORATE;
                    Basic.HIRE_TRMT_FLATDAY = HIRE_TRMT_FLATDAY;
                    Basic.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;
                    Basic.SUBJECT_NPL = SUBJECT_NPL;
                    Basic.COUNTRY = COUNTRY;
                    Basic.DAYS_PER_USER = DAYS_PER_USER;
                    //FIXED
                    Fixed.PAY_GROUP = PAY_GROUP;
                    Fixed.TERMINATION_DATE = TERMINATION_DATE;
                    Fixed.SERVICE_POINT = SERVICE_POINT;
                    Fixed.SERVICE_CODE = SERVICE_CODE;
                    Fixed.SVS_PERIOD = SVS_PERIOD;
                    Fixed.POINT_AMT = POINT_AMT;
                    Fixed.SVS_PERCENT = SVS_PERCENT;
                    Fixed.NK_NO = NK_NO;
                    Fixed.RFUND_CODE1 = RFUND_CODE1;
                    Fixed.RFUND_CODE2 = RFUND_CODE2;
                    Fixed.COMPANYCODE = COMPANYCODE;
                    Fixed.COMPANY = COMPANY;
                    Fixed.PROFILECODE = PROFILECODE;
                    Fixed.AUDIT = AUDIT;
                    //OT
                    OT.PAY_GROUP = PAY_GROUP;
                    OT.TERMINATION_DATE = TERMINATION_DATE;
                    OT.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                    OT.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    OT.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                    OT.PAY_TYPE = PAY_TYPE;
                    OT.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                    OT.HIRED_DATE = HIRED_DATE;
                    OT.CLASSIFICATION_CODE = CLASSIFICATION_CODE;
                    OT.SERVICE_POINT = SERVICE_POINT;
                    OT.POINT_AMT = POINT_AMT;
                    OT.COMPANYCODE = COMPANYCODE;
                    OT.PROFILECODE = PROFILECODE;
                    // The string fields that are trimmed here and below must not be null, or Trim
                    // throws before the employee is validated. Such a throw is outside the try
                    // block and stops the run.
                    OT.CS_CODE1 = CODE1.Trim();
                    OT.CS_OT_CEILING_MAX = OT_CEILING_MAX;
                    OT.CS_OT_CEILING_MIN = OT_CEILING_MIN;
                    OT.CS_OT_CEILING_BASIC = OT_CEILING_BASIC;
                    //LEAVE
                    AllLeaves.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE.Trim();
                    AllLeaves.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
                    AllLeaves.COMPANYCODE = COMPANYCODE;
                    AllLeaves.PROFILECODE = PROFILECODE;
                    AllLeaves.CODE6 = CODE6;
                    AllLeaves.PREMIUM = PREMIUM;
                    AllLeaves.DEPARTMENT = DEPARTMENT;
                    AllLeaves.CATEGORY = CATEGORY;
                    AllLeaves.COSTCENTER = COSTCENTER;
                    AllLeaves.FCURR_CODE = FCURR_CODE;
                    //ProRate Allowance
                    ProAllow.PAY_GROUP = PAY_GROUP;
                    ProAllow.TERMINATION_DATE = TERMINATION_DATE;
                    ProAllow.HIRED_DATE = HIRED_DATE;
                    ProAllow.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                    ProAllow.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                    ProAllow.PAY_TYPE = PAY_TYPE;
                    ProAllow.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                    ProAllow.DOB = DOB;
                    ProAllow.MID_MTH_AMT = MID_MTH_AMT;
                    ProAllow.MID_MTH_PERCENT = MID_MTH_PERCENT;
                    ProAllow.SERVICE_CODE = SERVICE_CODE;
                    ProAllow.COMPANYCODE = COMPANYCODE;
                    ProAllow.PROFILECODE = PROFILECODE;
                    ProAllow.CP38_CODE = _CP38_CODE.Trim();
                    ProAllow.HIRE_TERMINATE_PRORATE = _HIRE_TERMINATE_PRORATE.Trim();
                    ProAllow.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR.Trim();

                    //CPF
                    Cpf.IS_SEMI_MTH = ISSEMIMONTHLYSTAFF;
                    Cpf.FUND_LEVY = FUND_LEVY;
                    Cpf.NK_NO = NK_NO;
                    Cpf.PR_APPROVE_DATE = PR_APPROVE_DATE;
                    Cpf.HIRE_DATE = HIRED_DATE;
                    Cpf.TERMINATION_DATE = TERMINATION_DATE;
                    Cpf.EMPNAME = EMPNAME;
                    Cpf.DOB = DOB;
                    Cpf.VOLNTRY_DESC = VOLNTRY_DESC.Trim();
                    Cpf.EE_VOLNTRY_FUND = EE_VOLNTRY_FUND;
                    Cpf.ER_VOLNTRY_FUND = ER_VOLNTRY_FUND;
                    Cpf.FUND_CLASS = FUND_CLASS;
                    Cpf.RFUND_CODE1 = RFUND_CODE1;
                    Cpf.RFUND_CODE2 = RFUND_CODE2;
                    Cpf.EMP_PASS_EXPIRY = EMP_PASS_EXPIRY;
                    Cpf.EMP_PASS_CANCEL = EMP_PASS_CANCEL;
                    Cpf.EMP_PASS_ISSUE_DATE = EMP_PASS_ISSUE_DATE;
                    Cpf.PR_APPROVE_DATE = PR_APPROVE_DATE;
                    Cpf.FCURR_CODE = FCURR_CODE;
                    Cpf.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                    Cpf.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                    Cpf.COMPANYCODE = COMPANYCODE.Trim();
                    Cpf.DEPARTMENT = DEPARTMENT.Trim();
                    Cpf.COSTCENTER = COSTCENTER.Trim();
                    Cpf.CATEGORY = CATEGORY.Trim();
                    Cpf.PROFILECODE = PROFILECODE.Trim();
                    Cpf.COMPANY = COMPANY.Trim();
                    Cpf.SDFCEILING_AMOUNT = SDFCEILING_AMOUNT;
                    Cpf.SDFCEILING_PERCENT = SDFCEILING_PERCENT;
                    Cpf.SDFMIN_AMOUNT = SDFMIN_AMOUNT;
                    Cpf.DEDUCT_MID_CPF = DEDUCT_MID_CPF.Trim();
                    Cpf.ISINCPREFIXS = ISINCPREFIXS.Trim();
                    Cpf.CODE4 = CODE4.Trim();
                    Cpf.CODE2 = CODE2.Trim();
                    Cpf.OEA_IRA = OEA_IRA.Trim();
                    Cpf.MSOMAX = MSOMAX;
                    Cpf.MSOADDMAX = MSOADDMAX;
                    Cpf.CP38_CODE = CP38_CODE.Trim();
                    Cpf.ADD_FUND = ADD_FUND.Trim();
                    Cpf.IS_FIX_GRP = IS_FIX_GRP.Trim();
                    Cpf.SHF_AVG_MTH = SHF_AVG_MTH;
                    Cpf.CODE5 = CODE5;
                    Cpf.CUST_INCO_JST = CUST_INCO_JST;
                    Cpf.CUST_JOB_TITLE = CUST_JOB_TITLE;
                    Cpf.CUST_JKK_JHT_JKM = CUST_JKK_JHT_JKM;
                    Cpf.CUST_NO_JAMSOSEE = CUST_NO_JAMSOSEE;
                    Cpf.CUST_TAX_ADJ = CUST_TAX_ADJ;
                    Cpf.CUST_PRORATE_TAX = CUST_PRORATE_TAX;
                    Cpf.AdjustIncome = AdjustIncome;
                    //Gross rate pay
                    GRP.PAY_GROUP = PAY_GROUP.Trim();
                    GRP.TERMINATION_DATE = TERMINATION_DATE;
                    GRP.HIRED_DATE = HIRED_DATE;
                    GRP.IS_SEMI_MTH = IS_SEMI_MTH.Trim();
                    GRP.PAY_TYPE = PAY_TYPE.Trim();
                    // Here the flag is derived from the IS_SEMI_MTH field rather than the row's
                    // IS_SEMI_MTH column, using the same exact "T" test.
                    GRP.ISSEMIMONTHLYSTAFF = IS_SEMI_MTH.Trim() == "T" ? true : false;
                    GRP.HRSWORKPERYEAR = HRS_WORK_PERYEAR;
                    GRP.SERVICE_CODE = SERVICE_CODE.Trim();
                    GRP.TOTAL_SERVAMT = TOTAL_SERVAMT;
                    GRP.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
                    GRP.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE.Trim();
                    GRP.CLASSIFICATION_CODE = CLASSIFICATION_CODE.Trim();
                    GRP.SERVICE_POINT = SERVICE_POINT;
                    GRP.POINT_AMT = POINT_AMT;
                    GRP.COMPANYCODE = COMPANYCODE.Trim();
                    GRP.PROFILECODE = PROFILECODE.Trim();
                    GRP.SHF_AVG_MTH = SHF_AVG_MTH;
                    GRP.CODE1 = CODE1.Trim();
                    GRP.OT_CEILING_BASIC = OT_CEILING_BASIC.Trim();
                    GRP.OT_CEILING_MAX = OT_CEILING_MAX;
                    GRP.OT_CEILING_MIN = OT_CEILING_MIN;
                    GRP.SDF = SDFCEILING_PERCENT;
                    GRP.SDF_MAX = SDFCEILING_AMOUNT;
                    GRP.SDF_MIN = SDFMIN_AMOUNT;
                    //Get CompanyOT Table
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // YEAR is the first four characters of PERIOD; for example, "202403" gives
                    // "2024". PERIOD must therefore be at least four characters long, or Substring
                    // throws.
                    parameters.Add("YEAR", PERIOD.Substring(0, 4));
                    parameters.Add("PROFILECODE", PROFILECODE);
                    // The query runs on the same connection and transaction as the calculators. It
                    // happens before BeginTransaction is called for this employee.
                    db.dbConn = CONNECTIONS;
                    db.dbTrans = TRANSACTIONS;
                    db.DbSource = 1;
                    // The parameter marker from db.GetParamSyntax() is joined to the parameter
                    // name, so PROFILECODE is passed as a parameter value rather than written into
                    // the SQL text.
                    db.FillTable("SELECT * FROM PPARA_OT WHERE PROFILECODE=" + db.GetParamSyntax() + "PROFILECODE;", false, ref viewconf, parameters);

                    COMPANYOTTABLE = viewconf;

                    // The prorated allowance flag is switched on again for every employee.
                    ISPRORATEALLOWANCE = true;

                    //Do SDF Ceiling
                    InitSDFValue();

                    #endregion

                    // The employee status and the basic-reload flag are set for every row before
                    // validation, whatever the outcome.
                    EMPSTATUS = GetEmployeeStatus();
                    _RELOADBASIC = true;

                    // When validation fails, the transaction and the computation are skipped. The
                    // row still goes on to the timing totals, Store and CleanUp, using whatever
                    // values this row's new calculators hold.
                    if (Validation.IsEmployeeValid(EMPSTATUS, Com.LAST_PAYMENT_DATE_STATUS, dt.Rows[i], false))
                    {
                        // This counts only the employees that pass validation. ROWCOUNT counts
                        // every row.
                        iProcessedEmployees++;
                        // Each valid employee gets its own transaction, started here. Every path
                        // below ends it with either Commit or Rollback.
                        BeginTransaction();
                        GetGlobalPayTrx_var(dt.Rows[i]);
                        INITIALIZATIONEND = DateTime.Now;
                        TOTALINITIALIZATION += (INITIALIZATIONEND - INITIALIZATIONSTART);
                        try
                        {
                            // Only a _CTYPE of exactly "VOLCPF" takes the no-CPF path. Every other
                            // value runs the full DoPayroll.
                            if (_CTYPE != "VOLCPF")
                                DoPayroll();
                            else
                                DoPayrollNoCPF();

                            // In recalculation mode the computed pay is rolled back, unless the
                            // new modify page asked for it (it saves its recalculation). Otherwise
                            // only the in-memory figures reach Store, and the database is left as
                            // it was.
                            if (_RECALC == false || NEW_MODIFY_PAGE)
                                Commit();
                            else
                                Rollback();

                        }
                        catch (Exception ex)
                        {
                            // A failure during computation is counted, its message kept in ErrMsg
                            // and the employee's transaction rolled back. The loop then moves to
                            // the next employee, unlike the date and Trim errors earlier, which
                            // stop the whole run.
                            string errmsg = ex.Message.ToString();
                            ERRORCOUNT += 1;
                            ErrMsg.Add(errmsg);

                            Rollback();
                            
                            // The log entry is written after the rollback, using the same
                            // CONNECTIONS and TRANSACTIONS fields.
                            MESSAGELOG logmsg = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                            logmsg.LogThis(ex.Message, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
                            logmsg = null;
                        }
                    }

                    // These lines add each stage's span for this employee to the run totals; for
                    // example, a BASICSTART of 10:00:00.000 and a BASICEND of 10:00:00.250 add 250
                    // ms. The start and end values are assigned outside this method, so these
                    // lines only sum whatever they hold at this point.
                    TOTALBASIC += (BASICEND - BASICSTART);
                    TOTALCPF += (CPFEND - CPFSTART);
                    TOTALGRP += (GRPEND - GRPSTART);
                    // The allowance total combines two spans: the prorated allowance span and the
                    // fixed allowance span.
                    TOTALALLOW += (PROALLOWEND - PROALLOWSTART) + (FIXALLOWEND - FIXALLOWSTART);
                    TOTALLEAVE += (LEAVEEND - LEAVESTART);
                    TOTALOT += (OTEND - OTSTART);
                    B4PAYTRX += (B4PAYTRXEND - B4PAYTRXSTART);
                    TEST += (TESTEND - TESTSTART);

                    // Store is called for every row, valid or not, after any commit or rollback.
                    // Its figures come from this row's Basic and Cpf objects together with the
                    // Retrieve helpers.
                    Store(EMPCODE, EMPNAME, Basic.MODIFYBASESALARY, DAILYRATE, HOURLYRATE,
                        Cpf.NTOTALALLOW, RetrieveShift(), RetrieveOvertime(), RetrieveRestDay(), Cpf.NTOTALDEDUCT,
                        Cpf.GROSSWAGE, Cpf.NCPFWAGE, Cpf.CPFEMPEE, Cpf.CPFEMPER, Cpf.FWL, Cpf.SDF_FINAL,
                        Cpf.FUND_CONTRIBUTE, Cpf.RFUND_CODE1, AGE, HIREDDATE
                        , Cpf.NETWAGE, Cpf.NTOTAL_NPL);

                    // CleanUp runs last for each row, after Store has read the calculators.
                    CleanUp();
                }
            }
            // ROWCOUNT is the number of input rows, including employees that were rejected or
            // failed. Compare it with iProcessedEmployees and ERRORCOUNT.
            ROWCOUNT = dt.Rows.Count;
            // EXECUTIONEND together with EXECUTIONSTART gives the time for the whole call.
            EXECUTIONEND = DateTime.Now;
        }
    }
}
