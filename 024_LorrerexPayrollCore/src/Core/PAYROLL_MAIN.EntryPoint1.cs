/*
 * Runs the payroll for every employee row in a DataTable. Each row gets a fresh set of component
 * objects that share the open CONNECTIONS and TRANSACTIONS. The employee's row values and profile
 * parameters are copied into those components before validation. Employees that pass validation
 * get DoPayroll or DoPayrollNoCPF, inside a per-employee transaction unless
 * IsSkipTransactionInProcess is set. Every row, valid or not, then adds its section timings to the
 * run totals, writes a summary through Store, and calls CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Engine.Leave;

using Advantage.Data.Provider;


namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {

        /// <summary>
        /// Expects columns EMP_NO, EMP_NAME, DOB, HIRED_DATE, IS_SEMI_MTH, FUND_LEVY,
        /// PR_APPROVE_DATE, FWL_TO_PR_DATE and PAY_GROUP. If dt is null or empty, the loop is
        /// skipped: the timing totals are reset, ROWCOUNT becomes 0 and the start and end times are
        /// still recorded.
        /// </summary>
        public void EntryPoint1(DataTable dt)
        {
            DbConnect dbOb = new DbConnect();
            // These two tables are created once per call and passed by ref to FillTable for each
            // employee. Whatever FillTable leaves in them is what COMPANYOTTABLE and RestDayTbl
            // point to.
            DataTable OtTable = new DataTable();
            DataTable RestDayTable = new DataTable();

            // The run-level totals start at zero on each call. After each row, that row's section
            // durations (END minus START) are added to them.
            TOTALINITIALIZATION = TimeSpan.Zero;
            TOTALBASIC = TimeSpan.Zero;
            CALCNPLOTGRP = TimeSpan.Zero;
            B4PAYTRX = TimeSpan.Zero;
            TOTALCPF = TimeSpan.Zero;
            TOTALGRP = TimeSpan.Zero;
            TOTALALLOW = TimeSpan.Zero;
            TOTALLEAVE = TimeSpan.Zero;
            TOTALOT = TimeSpan.Zero;
            TEST = TimeSpan.Zero;
            // EXECUTIONSTART and EXECUTIONEND bracket the whole call, including rows that fail
            // validation.
            EXECUTIONSTART = DateTime.Now;
            if (dt != null)
                if (dt.Rows.Count > 0)
                {
                    // A date conversion error in this setup part is rethrown outside the payroll
                    // try block. It ends the whole call, and later rows are not processed.
                    for (int s = 0; s < dt.Rows.Count; s++)
                    {
                        // The initialization time is only added to TOTALINITIALIZATION when the
                        // employee passes validation, so setup time for rejected rows is not
                        // counted.
                        INITIALIZATIONSTART = DateTime.Now;
                        // These accumulators are cleared so wage amounts from the previous
                        // employee do not carry into this one.
                        CPFWAGE = 0.0;
                        CPFAWWAGE = 0.0;
                        CPFORDWAGE = 0.0;
                        NMSOWAGE = 0.0;
                        ALLOWANCESUBNPL = 0.0;
                        EMPCODE = dt.Rows[s]["EMP_NO"].ToString().Trim();
                        EMPNAME = dt.Rows[s]["EMP_NAME"].ToString().Trim();
                        // A DBNull value's ToString() is empty, so a missing DOB takes the default
                        // date. "01/01/1900" reads as 1 January 1900 whether the culture puts day
                        // or month first.
                        if (dt.Rows[s]["DOB"] != null && dt.Rows[s]["DOB"].ToString() != "")
                        {
                            try
                            {
                                // A value that cannot be converted is wrapped in a new exception
                                // whose message names the DOB column, and the original message is
                                // appended.
                                DOB = Convert.ToDateTime(dt.Rows[s]["DOB"].ToString());
                            }
                            catch (Exception excp)
                            {
                                throw new Exception("DOB variable data error. Payrollmain.cs(ln:4307). " + excp.Message);
                            }
                        }
                        else
                            DOB = DateTime.Parse("01/01/1900");
                        // AGE is computed by lib.CalcAge from the same DOB column, measured
                        // against PERIOD. When DOB is missing, AGE is 0 while DOB holds the 1900
                        // default.
                        if (dt.Rows[s]["DOB"] != null && dt.Rows[s]["DOB"].ToString() != "")
                        {
                            try
                            {
                                AGE = lib.CalcAge(Convert.ToDateTime(dt.Rows[s]["DOB"]), PERIOD);
                            }
                            catch (Exception excp)
                            {
                                throw new Exception("DOB variable data error. Payrollmain.cs(ln:4320). " + excp.Message);
                            }
                        }
                        else
                            AGE = 0;
                        // HIREDDATE comes from this row and is the value passed to Store. The
                        // components instead receive the HIRED_DATE field.
                        if (dt.Rows[s]["HIRED_DATE"] != null && dt.Rows[s]["HIRED_DATE"].ToString() != "")
                        {
                            try
                            {
                                HIREDDATE = Convert.ToDateTime(dt.Rows[s]["HIRED_DATE"]);
                            }
                            catch (Exception excp)
                            {
                                throw new Exception("HIRED_DATE variable data error. Payrollmain.cs(ln:4334). " + excp.Message);
                            }
                        }
                        else
                            HIREDDATE = DateTime.Parse("01/01/1900");
                        // Only the exact text "T" after trimming counts as semi-monthly. Blank or
                        // any other value gives false.
                        ISSEMIMONTHLYSTAFF = dt.Rows[s]["IS_SEMI_MTH"].ToString().Trim() == "T";
                        FUND_LEVY = dt.Rows[s]["FUND_LEVY"].ToString().Trim();
                        // The approval date follows the same pattern as DOB and is later passed to
                        // Cpf.
                        if (dt.Rows[s]["PR_APPROVE_DATE"] != null && dt.Rows[s]["PR_APPROVE_DATE"].ToString() != "")
                        {
                            try
                            {
                                PR_APPROVE_DATE = Convert.ToDateTime(dt.Rows[s]["PR_APPROVE_DATE"]);
                            }
                            catch (Exception excp)
                            {
                                throw new Exception("PR_APPROVE_DATE variable data error. Payrollmain.cs(ln:4351). " + excp.Message);
                            }
                        }
                        else
                            PR_APPROVE_DATE = DateTime.Parse("01/01/1900");

                        // This date follows the same parse-or-default pattern, and a conversion
                        // failure also ends the run.
                        if (dt.Rows[s]["FWL_TO_PR_DATE"] != null && dt.Rows[s]["FWL_TO_PR_DATE"].ToString() != "")
                        {
                            try
                            {
                                FWL_TO_PR_DATE = Convert.ToDateTime(dt.Rows[s]["FWL_TO_PR_DATE"]);
                            }
                            catch (Exception excp)
                            {
                                throw new Exception("FWL_TO_PR_DATE variable data error. Payrollmain.cs(ln:4365). " + excp.Message);
                            }
                        }
                        else
                            FWL_TO_PR_DATE = DateTime.Parse("01/01/1900");

                        // All components are new for each employee and share the same connection
                        // and transaction. The argument order differs: INITIALIZATIONS and
                        // COMPUTATIONS take CYCLE before PERIOD, and CPF takes PERIOD, CYCLE and
                        // then EMPCODE.
                        Init = new INITIALIZATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
                        Validation = new VALIDATIONS(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        Basic = new BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        Fixed = new FIXEDALLOWANCE(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        OT = new OVERTIME(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        AllLeaves = new LEAVES(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        ProAllow = new PRORATEDALLOWANCE(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        Cpf = new CPF(PERIOD, CYCLE, EMPCODE, CONNECTIONS, TRANSACTIONS);
                        GRP = new GROSSRATEPAY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        Bonus_Special = new BONUS_SPECIAL(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        Restday = new RESTDAY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        Shift = new SHIFT(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                        Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

                        // InitializePaygroupTrxOnly is called with the row only when all three of
                        // Com's period dates equal 1 January 1900 and the row has a non-blank
                        // PAY_GROUP.
                        if (Com.PERIODSTARTDATE == DateTime.Parse("01-01-1900") && Com.PERIODMIDDATE == DateTime.Parse("01-01-1900") && Com.PERIODENDDATE == DateTime.Parse("01-01-1900"))
                        {
                            if (dt.Rows[s]["PAY_GROUP"] != null && dt.Rows[s]["PAY_GROUP"].ToString().Trim() != "")
                                Init.InitializePaygroupTrxOnly(true, dt.Rows[s]);
                        }
                        // StoreProfileParams runs before the field copies below, so any shared
                        // fields it assigns from this row are the values the components receive.
                        StoreProfileParams(dt.Rows[s]);
                        // Unless ComputeActualFundVol is exactly "1", ACTUAL_FUND_LEVY is blanked,
                        // and Cpf gets the empty value.
                        if (ComputeActualFundVol != "1")
                            ACTUAL_FUND_LEVY = "";
                        // Com and ProAllow receive the underscore fields _HIRE_TERMINATE_PRORATE
                        // and _PRORATE_ALLW_FMLR. Basic receives HIRE_TERMINATE_PRORATE without
                        // the underscore.
                        Com.HIRE_TERMINATE_PRORATE = _HIRE_TERMINATE_PRORATE;
                        Com.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
                        Com.CODE5 = CODE5;
                        Com.PROFILECODE = PROFILECODE;
                        Com.CODE6 = CODE6;
                        Com.IS_SEMI_MTH = IS_SEMI_MTH;
                        Com.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;
                        Com.AUTO_RELEASE = AUTO_RELEASE;
                        Com.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;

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

                        // These Validation settings must be in place before IsEmployeeValid runs
                        // further down. TRIAL_RUN is given only to Validation.
                        Validation.PAY_GROUP = PAY_GROUP;
                        Validation.TERMINATION_DATE = TERMINATION_DATE;
                        Validation.HIRED_DATE = HIRED_DATE;
                        Validation.IS_SEMI_MTH = IS_SEMI_MTH;
                        Validation.PAY_TYPE = PAY_TYPE;
                        Validation.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                        Validation.HRSWORKPERYEAR = HRS_WORK_PERYEAR;
                        Validation.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                        Validation.TRIAL_RUN = TRIAL_RUN;
                        Validation.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;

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
                        Basic.PROFILECODE = PROFILECODE;
                        Basic.MVC = MVC;
                        Basic.IS_HIRE_TRMT_PRORATE = IS_HIRE_TRMT_PRORATE;
                        Basic.HIRE_TRMT_FLATDAY = HIRE_TRMT_FLATDAY;
                        Basic.HIRE_TERMINATE_PRORATE = HIRE_TERMINATE_PRORATE;
                        Basic.SUBJECT_NPL = SUBJECT_NPL;
                        Basic.DAYS_PER_USER = DAYS_PER_USER;
                        Basic.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                        // These copy the flag values held before validation. After
                        // IsEmployeeValid, the flags are refreshed from Validation, but only Fixed
                        // is given the refreshed values.
                        Basic.Is_Found_Basic = Is_Found_Basic;
                        Basic.Is_Found_Basic_Now = Is_Found_Basic_Now;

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
                        Fixed.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                        Fixed.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                        Fixed.SOLREVEL_CUSTOMIZE_CODE = SOLREVEL_CUSTOMIZE_CODE;
                        Fixed.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                        Fixed.IS_SEMI_MTH = IS_SEMI_MTH;
                        Fixed.MID_MTH_PERCENT = MID_MTH_PERCENT;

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
                        // OT gets the code-1 and OT ceiling settings under CS_ names. GRP receives
                        // the same values under names without the prefix.
                        OT.CS_CODE1 = CODE1.Trim();
                        OT.CS_OT_CEILING_MAX = OT_CEILING_MAX;
                        OT.CS_OT_CEILING_MIN = OT_CEILING_MIN;
                        OT.CS_OT_CEILING_BASIC = OT_CEILING_BASIC;
                        OT.AUTO_BAOT = Auto_BAOT;

                        // The leave component gets trimmed rate formula codes plus currency and
                        // tenure settings.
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
                        AllLeaves.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                        AllLeaves.TENURE_SERV = TENURE_SERV;
                        AllLeaves.NEXRATE_LOCAL = NEXRATE_LOCAL;
                        AllLeaves.TENURE_SERV = TENURE_SERV;

                        ProAllow.PAY_GROUP = PAY_GROUP;
                        ProAllow.TERMINATION_DATE = TERMINATION_DATE;
                        ProAllow.HIRED_DATE = HIRED_DATE;
                        ProAllow.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE;
                        ProAllow.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE;
                        ProAllow.PAY_TYPE = PAY_TYPE;
                        ProAllow.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                        ProAllow.DOB = DOB;
                        ProAllow.IS_SEMI_MTH = IS_SEMI_MTH;
                        ProAllow.MID_MTH_AMT = MID_MTH_AMT;
                        ProAllow.MID_MTH_PERCENT = MID_MTH_PERCENT;
                        ProAllow.SERVICE_CODE = SERVICE_CODE;
                        ProAllow.COMPANYCODE = COMPANYCODE;
                        ProAllow.PROFILECODE = PROFILECODE;
                        ProAllow.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                        // ProAllow receives trimmed copies of the underscore fields. Cpf later
                        // gets CP38_CODE without the underscore.
                        ProAllow.CP38_CODE = _CP38_CODE.Trim();
                        ProAllow.HIRE_TERMINATE_PRORATE = _HIRE_TERMINATE_PRORATE.Trim();
                        ProAllow.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR.Trim();
                        ProAllow.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                        ProAllow.Is_Found_Basic = Is_Found_Basic;
                        ProAllow.Is_Found_Basic_Now = Is_Found_Basic_Now;

                        // Cpf.IS_SEMI_MTH gets the boolean parsed from the row's IS_SEMI_MTH
                        // column. Init, Validation and GRP get the string field IS_SEMI_MTH
                        // instead.
                        Cpf.IS_SEMI_MTH = ISSEMIMONTHLYSTAFF;
                        Cpf.FUND_LEVY = FUND_LEVY;
                        Cpf.PR_APPROVE_DATE = PR_APPROVE_DATE;
                        Cpf.HIRE_DATE = HIRED_DATE;
                        Cpf.TERMINATION_DATE = TERMINATION_DATE;
                        Cpf.EMPNAME = EMPNAME;
                        Cpf.DOB = DOB;
                        Cpf.VOLNTRY_DESC = VOLNTRY_DESC.Trim();
                        Cpf.EE_VOLNTRY_FUND = EE_VOLNTRY_FUND;
                        Cpf.ER_VOLNTRY_FUND = ER_VOLNTRY_FUND;
                        Cpf.FUND_CLASS = FUND_CLASS;
                        Cpf.NK_NO = NK_NO;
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
                        Cpf.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                        Cpf.Is_Found_Basic = Is_Found_Basic;
                        Cpf.Is_Found_Basic_Now = Is_Found_Basic_Now;
                        Cpf.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                        Cpf.ACTUAL_FUND_LEVY = ACTUAL_FUND_LEVY;
                        // Validation.CUSTOMID is read here, before IsEmployeeValid is called for
                        // this employee.
                        Cpf.CUSTOMID1 = Validation.CUSTOMID;
                        Cpf.MIDMONTH_SDF = MIDMONTH_SDF;

                        GRP.PAY_GROUP = PAY_GROUP.Trim();
                        GRP.TERMINATION_DATE = TERMINATION_DATE;
                        GRP.HIRED_DATE = HIRED_DATE;
                        GRP.IS_SEMI_MTH = IS_SEMI_MTH.Trim();
                        GRP.PAY_TYPE = PAY_TYPE.Trim();
                        // GRP derives its flag from the string field IS_SEMI_MTH rather than the
                        // row column. For example, " T " trims to "T" and gives true.
                        GRP.ISSEMIMONTHLYSTAFF = (IS_SEMI_MTH.Trim() == "T");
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
                        // GRP uses different names for the SDF settings: SDF gets the ceiling
                        // percent, SDF_MAX the ceiling amount and SDF_MIN the minimum amount.
                        GRP.SDF = SDFCEILING_PERCENT;
                        GRP.SDF_MAX = SDFCEILING_AMOUNT;
                        GRP.SDF_MIN = SDFMIN_AMOUNT;
                        GRP.AUTO_BAOT = Auto_BAOT;
                        // GRP receives _CODE6, while Com and AllLeaves receive CODE6.
                        GRP.CODE6 = _CODE6;

                        // YEAR is the first four characters of PERIOD, so a PERIOD shorter than
                        // four characters throws here. This exception also ends the run.
                        Dictionary<string, object> Params = new Dictionary<string, object>();
                        Params.Add("YEAR", PERIOD.Substring(0, 4));
                        Params.Add("PROFILECODE", PROFILECODE);


                        // The query runs on the shared connection and inside the current
                        // transaction rather than on a connection of its own.
                        dbOb = new DbConnect();
                        dbOb.dbConn = CONNECTIONS;
                        dbOb.dbTrans = TRANSACTIONS;
                        dbOb.DbSource = 1;

                        // PROFILECODE is bound as a parameter using the prefix from
                        // GetParamSyntax, not written into the SQL text.
                        dbOb.FillTable("SELECT * FROM PPARA_OT WHERE PROFILECODE=" + dbOb.GetParamSyntax() + "PROFILECODE;", false, ref OtTable, Params);

                        dbOb = null;
                        COMPANYOTTABLE = OtTable;

                        // The rest-day settings are loaded the same way as the OT settings, again
                        // filtered only by PROFILECODE.
                        Params = new Dictionary<string, object>();
                        Params.Add("YEAR", PERIOD.Substring(0, 4));
                        Params.Add("PROFILECODE", PROFILECODE);

                        dbOb = new DbConnect();
                        dbOb.dbConn = CONNECTIONS;
                        dbOb.dbTrans = TRANSACTIONS;
                        dbOb.DbSource = 1;

                        dbOb.FillTable("SELECT * FROM PPARA_RD WHERE PROFILECODE=" + dbOb.GetParamSyntax() + "PROFILECODE;", false, ref RestDayTable, Params);

                        dbOb = null;
                        RestDayTbl = RestDayTable;
                        // The proration flag and the _RELOADBASIC flag below are set again for
                        // each employee before payroll runs.
                        ISPRORATEALLOWANCE = true;

                        InitSDFValue();
                        // EMPSTATUS is obtained once per employee. It is used both for validation
                        // and by Fixed.
                        EMPSTATUS = GetEmployeeStatus();
                        _RELOADBASIC = true;
                        // Only a valid employee gets a transaction and a payroll run. A rejected
                        // row still passes through the timing sums, Store and CleanUp below.
                        if (Validation.IsEmployeeValid(EMPSTATUS, Com.LAST_PAYMENT_DATE_STATUS, dt.Rows[s], false))
                        {                            
                            // The lieu leave balance is fetched unless EmploymentType is one of
                            // the six listed codes. For those codes, EmpLieuBalance is left as it
                            // is.
                            if (EmploymentType != "HRRT"
                                && EmploymentType != "HRCO"
                                && EmploymentType != "HRNC"
                                && EmploymentType != "HRCA"
                                && EmploymentType != "HRIC"
                                && EmploymentType != "HRGE"
                                )
                            {
                                Leave_Handler lv = new Leave_Handler();
                                EmpLieuBalance = lv.GetLieuBalanceOnTermination(EMPCODE, LoginCompany, PERIOD.Substring(0, 4), DeptMapField);
                            }
                            // This counter counts employees that passed validation, including
                            // those whose payroll later throws.
                            iProcessedEmployees++;

                            // A transaction is opened per employee unless transaction handling is
                            // skipped. No commit is issued here; it is either rolled back below or
                            // left open.
                            if (!IsSkipTransactionInProcess)
                                BeginTransaction();

                            GetGlobalPayTrx_var(dt.Rows[s]);

                            // Validation sets these flags during IsEmployeeValid. Fixed is given
                            // the refreshed values along with EMPSTATUS.
                            Is_Found_Basic = Validation.Is_Found_Basic;
                            Is_Found_Basic_Now = Validation.Is_Found_Basic_Now;
                            Fixed.Is_Found_Basic = Is_Found_Basic; 
                            Fixed.Is_Found_Basic_Now = Is_Found_Basic_Now;
                            Fixed.EMPSTATUS = EMPSTATUS;

                            // Initialization timing ends here, before the payroll run, so payroll
                            // time is not part of it.
                            INITIALIZATIONEND = DateTime.Now;
                            TOTALINITIALIZATION += INITIALIZATIONEND - INITIALIZATIONSTART;
                            try
                            {
                                // When _CTYPE is "VOLCPF", DoPayrollNoCPF runs. Any other value,
                                // including blank, runs DoPayroll.
                                if (_CTYPE != "VOLCPF")
                                    DoPayroll();
                                else
                                    DoPayrollNoCPF();

                                // With _RECALC false, nothing is done here and the transaction
                                // stays as it is. With _RECALC true, this employee's changes are
                                // rolled back.
                                if (!_RECALC)
                                {

                                }
                                else
                                {
                                    if (!IsSkipTransactionInProcess)
                                        Rollback(); 
                                }
                            }
                            catch (Exception excp)
                            {

                                // A payroll failure is counted and its message added to ErrMsg.
                                // The loop then goes on to the next employee, unlike the setup
                                // errors above, which end the run.
                                String ErrMessage = excp.Message.ToString();
                                ERRORCOUNT = ERRORCOUNT + 1;
                                ErrMsg.Add(ErrMessage);
                                // As at line 440, this Rollback is skipped when
                                // IsSkipTransactionInProcess is set.
                                if (!IsSkipTransactionInProcess)
                                    Rollback();

                                // The failure is logged through MESSAGELOG on the same connection
                                // and transaction, after the rollback.
                                BusinessLogic.MESSAGELOG MsgLog = new BusinessLogic.MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                                MsgLog.LogThis(excp.Message, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
                                MsgLog = null;
                            }

                        }
                        // Each total adds END minus START for its section. They are added for
                        // every row, whether or not that row's payroll ran.
                        TOTALBASIC = TOTALBASIC + (BASICEND - BASICSTART);
                        TOTALCPF = TOTALCPF + (CPFEND - CPFSTART);
                        TOTALGRP = TOTALGRP + (GRPEND - GRPSTART);
                        // TOTALALLOW combines the prorated allowance time and the fixed allowance
                        // time.
                        TOTALALLOW = TOTALALLOW + (PROALLOWEND - PROALLOWSTART) + (FIXALLOWEND - FIXALLOWSTART);
                        TOTALLEAVE = TOTALLEAVE + (LEAVEEND - LEAVESTART);
                        TOTALOT = TOTALOT + (OTEND - OTSTART);
                        B4PAYTRX = B4PAYTRX + (B4PAYTRXEND - B4PAYTRXSTART);
                        TEST = TEST + (TESTEND - TESTSTART);
                        // A summary line is stored for every row, combining the local AGE and
                        // HIREDDATE with the results read from Basic and Cpf.
                        Store(EMPCODE, EMPNAME, Basic.MODIFYBASESALARY, DAILYRATE, HOURLYRATE, Cpf.NTOTALALLOW,
                              RetrieveShift(), RetrieveOvertime(), RetrieveRestDay(), Cpf.NTOTALDEDUCT, Cpf.GROSSWAGE, Cpf.NCPFWAGE,
                              Cpf.CPFEMPEE, Cpf.CPFEMPER, Cpf.FWL, Cpf.SDF_FINAL, Cpf.FUND_CONTRIBUTE, Cpf.RFUND_CODE1, AGE, HIREDDATE,
                              Cpf.NETWAGE, Cpf.NTOTAL_NPL);
                        // CleanUp runs after every row, valid or not, before the next employee
                        // starts.
                        CleanUp();
                    }
                }

            // ROWCOUNT is the number of rows supplied. iProcessedEmployees holds the number that
            // passed validation.
            ROWCOUNT = dt != null ? dt.Rows.Count : 0;
            EXECUTIONEND = DateTime.Now;
        }


    }
}
