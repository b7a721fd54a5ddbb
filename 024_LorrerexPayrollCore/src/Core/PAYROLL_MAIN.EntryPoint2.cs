/*
 * Runs the payroll calculation for a single employee row, using the connection and transaction
 * held in CONNECTIONS and TRANSACTIONS. EntryPoint2 first resets per-employee totals and builds a
 * fresh set of calculation components. It then reads ePayroll setup flags and copies the
 * instance's profile and employee fields into each component; all of this happens before any
 * calculation runs. A valid employee is processed by DoPayroll or DoPayrollNoCPF. SQL then stamps
 * CPFVOLACC and MSOACCNO and aligns DEPARTMENT, CATEGORY and COSTCENTER on the P_HTRX rows,
 * followed by a commit or rollback. An invalid employee may instead have existing entries
 * reconciled. Whenever the method returns, it adds up stage timings, may write an action log, and
 * calls CleanUp.
 */
using System;
using System.Data;
using System.Timers;
using System.Collections.Generic;
using System.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Reports;
using System.Text;
using System.Globalization;
using System.Linq;


namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {

        /// <summary>
        /// Processes one employee row. All state lives in instance fields, so one call must finish
        /// before the next starts. On normal completion it returns true. A calculation failure is
        /// logged and rethrown instead of being returned, so callers see failures as exceptions.
        /// </summary>
        public bool EntryPoint2(DataRow dataRow)
        {
            // When bPROCESSTRANSFER is set, logMain, the start marker in sb and ProcessFrom all
            // keep the values from the earlier call. The action log at the end then covers the
            // whole sequence.
            if (!bPROCESSTRANSFER)
            {
                logMain = DateTime.Now;
                sb.Append("--Process Start--\r\n");

                // Maps PROCESSTYPE to the action-log category: "3" gives PAYROLL-3, "2" gives
                // PAYROLL-2 and "0" gives PAYROLL-1. Any other value leaves ProcessFrom unchanged.
                // With RECALC set, "0" becomes "PAYROLL-1-RECALCULATE".
                if (PROCESSTYPE == "3")
                    ProcessFrom = "PAYROLL-3";
                if (PROCESSTYPE == "2")
                    ProcessFrom = "PAYROLL-2";
                if (PROCESSTYPE == "0")
                    ProcessFrom = "PAYROLL-1";
                if (RECALC)
                {
                    ProcessFrom += "-RECALCULATE";
                }
            }

            // IsSuccess only turns false inside the catch block, which rethrows straight away.
            bool IsSuccess = true;
            _bSkipProcess = false;
            DbConnect dbConn = new DbConnect();

            // The temp result collections are instance state shared across calls. Clearing them
            // here keeps one employee's rows out of the next employee's results.
            _TEMP_RESULTS.Clear();
            _TEMP_RESULTS_OT.Clear();
            _TEMP_RESULTS_ALLOWANCE.Clear();
            _TEMP_RESULTS_NPLABSENT.Clear();
            _TEMP_RESULTS_SHIFT.Clear();
            _TEMP_RESULTS_RESTDAY.Clear();

            // A DBNull value is not null, but its ToString() is empty, so a missing EMP_NO gives
            // an EMPCODE of "" rather than an exception.
            if (dataRow["EMP_NO"] != null && dataRow["EMP_NO"].ToString().Trim() != "")
                EMPCODE = dataRow["EMP_NO"].ToString().Trim();
            else
                EMPCODE = "";

            // The wage accumulators are reset before the components below are built, so each
            // employee starts from zero.
            EXECUTIONSTART = DateTime.Now;
            CPFWAGE = 0;
            CPFAWWAGE = 0;
            CPFORDWAGE = 0;
            NMSOWAGE = 0;
            ALLOWANCESUBNPL = 0;
            FCPFOWWAGE = 0;
            FCPFAWWAGE = 0;
            FCPFWAGE = 0;
            _NBONUSWAGE = 0;

            // An empty or DBNull DOB gives AGE 0. A DOB that Convert.ToDateTime cannot parse, or a
            // CalcAge failure, is rewrapped with a DOB/CalcAge prefix and stops this employee
            // before any component is created.
            if(!string.IsNullOrEmpty(dataRow["DOB"].ToString()))
            {
                try
                {
                    AGE = lib.CalcAge(Convert.ToDateTime(dataRow["DOB"].ToString()), PERIOD);
                }
                catch (Exception y)
                {
                    throw new Exception("DOB/lib.CalcAge variable data error. Payrollmain.cs(ln:4740). " + y.Message);
                }
            }

            else
                AGE = 0;
            logSub = DateTime.Now;

            TESTSTART = DateTime.Now;
            // A new component is built for each employee and bound to the current EMPCODE, PERIOD
            // and CYCLE. All components share CONNECTIONS and TRANSACTIONS, so their work joins
            // the same unit of work. The argument order differs: Init and Com take the cycle
            // before the period, and Cpf takes the period first. Keep that order when editing
            // these calls.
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
            // NSP is the only component given the raw dataRow rather than EMPCODE, PERIOD and
            // CYCLE.
            Nsp = new NSP(dataRow, 0, "", CONNECTIONS, TRANSACTIONS);
            CustomizeProcess = new CUSTOMIZE_PROCESS(CONNECTIONS, TRANSACTIONS);

            // These flags are pushed before the profile and setup values below, because Com and
            // Validation are wired further down using values computed in between.
            Com.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
            Com.AUTO_RELEASE = AUTO_RELEASE;
            Validation.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
            Validation.TRIAL_RUN = TRIAL_RUN;

            // Status "CL" forces LINK_LEAVE to "F" without a lookup. Any other status reads
            // LINK_LEAVE from the pay profile. An empty PROFILECODE is set to "DEFAULT", and that
            // change persists in the field for the rest of the run. A profile that is not found
            // gives an empty LINK_LEAVE.
            EMPSTATUS = GetEmployeeStatus();
            if (EMPSTATUS == "CL")
                LINK_LEAVE = "F";
            else
            {
                Lorrerex.PayrollCore.DataAccess._PAYPARA1 _Paypara = new Lorrerex.PayrollCore.DataAccess._PAYPARA1(CONNECTIONS, TRANSACTIONS);
                if (string.IsNullOrEmpty(PROFILECODE))
                    PROFILECODE = "DEFAULT";
                if (_Paypara.LoadByKey(PROFILECODE))
                    LINK_LEAVE = _Paypara.LINK_LEAVE;
                else
                    LINK_LEAVE = "";
            }
            // ISPRORATEALLOWANCE is set to true on every call, whatever its earlier value.
            ISPRORATEALLOWANCE = true;


            /////////////// Store profile parameters
            StoreProfileParams(dataRow);

            // sb collects the per-employee log text that the action log stores at the end.
            sb.Append(SetLog("Initialize Variable"));

            // Each setup key under the ePayroll category follows the same pattern. LoadByKey fills
            // the object, the trimmed VALUE is compared, and the dataset is cleared when it has
            // rows so the next LoadByKey starts empty. A missing key or a non-matching value
            // leaves the target field unchanged. _TORMENEX_ENABLED is the exception: it is set
            // explicitly to true or false.
            Lorrerex.PayrollCore.DataAccess._E_SETUP0 _E_SETUP0 = new Lorrerex.PayrollCore.DataAccess._E_SETUP0(CONNECTIONS, TRANSACTIONS);
            if (_E_SETUP0.LoadByKey("ePayroll", "PAYROLL_CUSTOM_TORMENEX") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "1")
                _TORMENEX_ENABLED = true;
            else
                _TORMENEX_ENABLED = false;
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            // ComputeActualFundVol only ever becomes "1" here. It decides below whether
            // ACTUAL_FUND_LEVY is kept.
            if (_E_SETUP0.LoadByKey("ePayroll", "compute_actualfund_vol") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "1")
                ComputeActualFundVol = "1";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            // customid is read three times, once per recognised value: "$WKDAY", "&ANL" and,
            // ignoring case, "workmen". Because the key is the same, at most one test matches. The
            // result becomes the final Validation.CUSTOMID and then Cpf.CUSTOMID1.
            if (_E_SETUP0.LoadByKey("ePayroll", "customid") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "$WKDAY")
                CUSTOMID = "$WKDAY";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();
            if (_E_SETUP0.LoadByKey("ePayroll", "transfer_claim") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "1")
                TransferClaim = "1";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "split_mc") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "1")
                IsMultiCurrencySplit = "1";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "apply_ot_formula") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "1")
                IsOtFormulaCustomize = "1";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "weekly-adhoc") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "1")
                WeeklyAdHoc = "1";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            // Settings that take a free value copy the trimmed text whenever it is non-empty. Some
            // are also upper-cased, such as claim_process_cycle, ot_alw_code, basic_compute and
            // formula_rate_code.
            if (_E_SETUP0.LoadByKey("ePayroll", "encash_adju_type") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                EncahsAdjustType = _E_SETUP0.VALUE.Trim();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "casual_recurring") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                CasualTriggerRecurring = _E_SETUP0.VALUE.Trim();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "claim_process_cycle") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                ClaimProcessCycle = _E_SETUP0.VALUE.Trim().ToUpper();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "ot_alw_code") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                OTALLWCODE = _E_SETUP0.VALUE.Trim().ToUpper();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "customid") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() == "&ANL")
                CUSTOMID = "&ANL";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();


            if (_E_SETUP0.LoadByKey("ePayroll", "customid") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim().ToLower() == "workmen")
                CUSTOMID = "workmen";
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "basic_compute") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                IsComputeBasic = _E_SETUP0.VALUE.Trim().ToUpper();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "formula_rate_code") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                FormulaRateCode = _E_SETUP0.VALUE.Trim().ToUpper();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            // With VALUE "1", VariableServiceCode comes from SUB_CATEGORY, upper-cased. Whenever
            // the key exists with any non-empty value and the code is still empty afterwards, it
            // falls back to "VARSVS". For example, VALUE "1" with a blank SUB_CATEGORY gives
            // "VARSVS".
            if (_E_SETUP0.LoadByKey("ePayroll", "variable_service_point") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
            {
                if (_E_SETUP0.VALUE.Trim() == "1")
                    VariableServiceCode = _E_SETUP0.SUB_CATEGORY.Trim().ToUpper();
                if (VariableServiceCode == string.Empty) VariableServiceCode = "VARSVS";
            }
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "process_income_data") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                ProcessIncomeData = _E_SETUP0.VALUE.Trim();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            // NplCycle only survives when the setting is "auto" (ignoring case) and _CYCLE is "S".
            // In that case it becomes "S" and AllLeaves gets the same value. In every other case
            // both are blanked. For example, "AUTO" with cycle "E" gives "".
            if (_E_SETUP0.LoadByKey("ePayroll", "npl_cycle") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                NplCycle = _E_SETUP0.VALUE.Trim();
            if (NplCycle.ToLower() == "auto" && _CYCLE == "S")
            {
                NplCycle = _CYCLE;
                AllLeaves.NplCycle = _CYCLE;
            }
            else
            {
                AllLeaves.NplCycle = string.Empty;
                NplCycle = string.Empty;
            }
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            if (_E_SETUP0.LoadByKey("ePayroll", "prorate_allw") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                ProrateAllw = _E_SETUP0.VALUE.Trim();
            if (_E_SETUP0 != null && _E_SETUP0.RowCount > 0)
                _E_SETUP0.ClearDataSet();

            // MIDADVANCE is the last key read, so its dataset is not cleared before the object is
            // released.
            if (_E_SETUP0.LoadByKey("ePayroll", "MIDADVANCE") && _E_SETUP0.VALUE != null && _E_SETUP0.VALUE.Trim() != string.Empty)
                MidAdvance = _E_SETUP0.VALUE.Trim();

            _E_SETUP0 = null;

            // ACTUAL_FUND_LEVY is blanked unless compute_actualfund_vol was "1", and it is passed
            // to Cpf in that state.
            if (ComputeActualFundVol != "1")
                ACTUAL_FUND_LEVY = "";

            /////////// TORMENEX PARAMETERS /////////////
            if (_TORMENEX_ENABLED && _IS_XMONTH)
                _XMONTH_ENABLED = true;
            else
                _XMONTH_ENABLED = false;

            // _XMONTH_EMPLOYEE is true only when the trimmed _CATEGORY loads as an active category
            // with IS_XMONTH set.
            Lorrerex.PayrollCore.DataAccess._CATEGORY category = new Lorrerex.PayrollCore.DataAccess._CATEGORY(CONNECTIONS, TRANSACTIONS);
            if (category.LoadByActiveKey(_CATEGORY.Trim()) && category.IS_XMONTH)
                _XMONTH_EMPLOYEE = true;
            else
                _XMONTH_EMPLOYEE = false;


            /////////// END TORMENEX PARAMETERS /////////////

            Com.IS_XMONTH = _XMONTH_ENABLED;
            // The components keep their own copies of these flags. They must be assigned here,
            // before DoPayroll, because later changes to the instance fields do not reach the
            // components.
            Com.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            Com.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            Init.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            Init.IS_XMONTH = _XMONTH_ENABLED;
            // Is_Found_Basic and Is_Found_Basic_Now are copied here from the instance fields. They
            // are refreshed from Validation after IsEmployeeValid, but only Fixed is updated again
            // there.
            Cpf.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            Cpf.Is_Found_Basic = Is_Found_Basic;
            Cpf.Is_Found_Basic_Now = Is_Found_Basic_Now;

            Basic.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            Basic.IS_XMONTH = _XMONTH_ENABLED;
            Fixed.IS_XMONTH = _XMONTH_ENABLED;
            Basic.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            Basic.DAYS_PER_USER = DAYS_PER_USER;
            Fixed.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            Fixed.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            Fixed.PRORATE_ALLW_FMLRX = _PRORATE_ALLW_FMLRX;

            OT.IS_XMONTH = _XMONTH_ENABLED;
            OT.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            OT.TORMENEX_ENABLED = _TORMENEX_ENABLED;

            AllLeaves.IS_XMONTH = _XMONTH_ENABLED;
            AllLeaves.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;

            ProAllow.IS_XMONTH = _XMONTH_ENABLED;
            ProAllow.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            ProAllow.PRORATE_ALLW_FMLRX = _PRORATE_ALLW_FMLRX;
            ProAllow.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            ProAllow.Is_Found_Basic = Is_Found_Basic;
            ProAllow.Is_Found_Basic_Now = Is_Found_Basic_Now;
            ProAllow.TORMENEX_ENABLED = _TORMENEX_ENABLED;

            Cpf.IS_XMONTH = _XMONTH_ENABLED;
            Cpf.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            Cpf.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            Cpf.CPF_20_PERCENT = _CPF_20_PERCENT;
            Cpf.IS_CHG_FUND = _IS_CHG_FUND;

            GRP.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            GRP.IS_XMONTH = _XMONTH_ENABLED;
            GRP.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            GRP.PRORATE_ALLW_FMLRX = PRORATE_ALLW_FMLRX;

            Bonus_Special.XMONTH_EMPLOYEE = XMONTH_EMPLOYEE;
            Bonus_Special.IS_XMONTH = _XMONTH_ENABLED;
            Bonus_Special.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            Bonus_Special.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;

            // The rest-day ceilings come from the RD_Ceiling fields, and the overtime ceilings for
            // OT and GRP are assigned further down.
            GRP.AUTO_BAOT = Auto_BAOT;
            GRP.CODE6 = _CODE6;
            Restday.IS_XMONTH = _XMONTH_ENABLED;
            Restday.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            Restday.ClassificationCode = CLASSIFICATION_CODE;
            Restday.CS_RD_CEILING_BASIC = RD_Ceiling_Basic;
            Restday.CS_RD_CEILING_MAX = RD_Ceiling_Max;
            Restday.CS_RD_CEILING_MIN = RD_Ceiling_Min;
            Shift.IS_XMONTH = _XMONTH_ENABLED;
            Shift.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;

            // CalculateCrossPeriods runs after CUSTOMIZE_COMPANY, AUTO_RELEASE and the x-month
            // flags are set on Com, but before the profile fields assigned just below.
            Com.CalculateCrossPeriods();
            Com.HIRE_TERMINATE_PRORATE = _HIRE_TERMINATE_PRORATE;
            Com.CODE5 = CODE5;
            Com.CODE6 = CODE6;
            Com.PROFILECODE = _PROFILECODE;
            Com.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
            Com.IS_SEMI_MTH = IS_SEMI_MTH;
            Com.MVC = MVC;
            Com.DEPT = DEPARTMENT;
            Com.COSTCENTER = COSTCENTER;
            Com.CATEGORY = CATEGORY;
            Com.COMPANY = COMPANY;
            Com.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL;

            // Init, Validation and Bonus_Special are given this same Com instance, not copies.
            // Values Com works out are therefore visible to all of them.
            Init.Com = Com;
            Init.lib = lib;

            Init.PROFILECODE = _PROFILECODE;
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
            // PROFILECODE is set twice on Init, first from _PROFILECODE and then from PROFILECODE.
            // The second assignment is the one that stays.
            Init.PROFILECODE = PROFILECODE;




            // Validation.CUSTOMID is first set from _CUSTOMID and later from CUSTOMID. The later
            // value, which includes any customid setting read above, is the one IsEmployeeValid
            // and Cpf see.
            Validation.Com = Com;
            Validation.CTYPE = _CTYPE;
            Validation.CUSTOMID = _CUSTOMID;
            Validation.PAY_GROUP = PAY_GROUP;
            Validation.TERMINATION_DATE = TERMINATION_DATE;
            Validation.HIRED_DATE = HIRED_DATE;
            Validation.IS_SEMI_MTH = IS_SEMI_MTH;
            Validation.PAY_TYPE = PAY_TYPE;
            Validation.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
            Validation.HRSWORKPERYEAR = HRS_WORK_PERYEAR;
            Validation.dtBonusTable = BONUSTABLE;
            Validation.TRIAL_RUN = TRIAL_RUN;
            Validation.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            Validation.XMONTH_EMPLOYEE = _XMONTH_EMPLOYEE;
            Validation.IS_XMONTH = _XMONTH_ENABLED;
            Validation.IS_SOLREVEL_CUSTOMIZE = IS_SOLREVEL_CUSTOMIZE;
            Validation.TRIAL_RUN = TRIAL_RUN;
            Validation.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            // LASTPERIOD is computed by Com from PERIOD. It is passed to the turbo-mode P_HTRX
            // transfer calls further down.
            Validation.LASTPERIOD = Com.GetLastPeriod(PERIOD);
            Validation.TransferClaim = TransferClaim;
            Validation.WeeklyAdHoc = WeeklyAdHoc;
            Validation.CUSTOMID = CUSTOMID;


            Bonus_Special.Com = Com;
            Bonus_Special.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            Bonus_Special.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;

            // NSP gets its company, profile and cycle through a GlobalParam object rather than
            // through its own fields.
            GlobalParam globalPram = new GlobalParam();
            globalPram.cCompany = _COMPANYCODE;
            globalPram.profilecode = _PROFILECODE;
            globalPram.sCompanyCode = _COMPANYCODE;
            globalPram.sCycle = _CYCLE;
            Nsp.gParam = globalPram;

            // Basic receives both the service-record fields (_DEPARTMENT, _COSTCENTER and so on)
            // and the current DEPARTMENT, COSTCENTER and CATEGORY. These are separate fields and
            // may hold different values.
            Basic.PROCESSTYPE = _PROCESSTYPE;
            Basic.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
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
            Basic.Is_Found_Basic = Is_Found_Basic;
            Basic.Is_Found_Basic_Now = Is_Found_Basic_Now;
            Basic.EmpServDepartment = _DEPARTMENT;
            Basic.EmpservCostCenter = _COSTCENTER;
            Basic.EmpservCompany = _COMPANY;
            Basic.EmpservGradeCode = _GRADE_CODE;
            Basic.EmpservCategory = _CATEGORY;
            Basic.EmpServEmployment = EmploymentType;
            Basic.EmpServOccupationCode = OCCUPATIONCODE;
            Basic.TransferClaim = TransferClaim;


            Fixed.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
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
            Fixed.HIRED_DATE = HIRED_DATE;
            Fixed.IS_SOLREVEL_CUSTOMIZE = IS_SOLREVEL_CUSTOMIZE;
            Fixed.SOLREVEL_CUSTOMIZE_CODE = SOLREVEL_CUSTOMIZE_CODE;
            Fixed.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
            Fixed.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            Fixed.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            Fixed.IS_SEMI_MTH = IS_SEMI_MTH;
            Fixed.MID_MTH_PERCENT = MID_MTH_PERCENT;
            Fixed.ADD_FUND = ADD_FUND;
            Fixed.CasualTriggerRecurring = CasualTriggerRecurring;
            Fixed.VariableServiceCode = VariableServiceCode;

            OT.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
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
            // CODE1 is trimmed before use as the overtime setting. A null CODE1 would throw here,
            // before any calculation.
            OT.CS_CODE1 = CODE1.Trim();
            OT.CS_OT_CEILING_MAX = OT_CEILING_MAX;
            OT.CS_OT_CEILING_MIN = OT_CEILING_MIN;
            OT.CS_OT_CEILING_BASIC = OT_CEILING_BASIC;
            OT.LINK_LEAVE = LINK_LEAVE;
            OT.AUTO_BAOT = Auto_BAOT;

            AllLeaves.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            // The leave component gets trimmed formula codes and the NPL rates. NLNPLRATE and the
            // related rates are assigned only after validation.
            AllLeaves.DAYRATE_FMLR_CODE = DAYRATE_FMLR_CODE.Trim();
            AllLeaves.NPLRATE_FMLR_CODE = NPLRATE_FMLR_CODE.Trim();
            AllLeaves.COMPANYCODE = COMPANYCODE;
            AllLeaves.PROFILECODE = PROFILECODE;
            AllLeaves.CODE6 = CODE6;
            AllLeaves.CODE7 = CODE7;
            AllLeaves.PREMIUM = PREMIUM;
            AllLeaves.DEPARTMENT = DEPARTMENT;
            AllLeaves.CATEGORY = CATEGORY;
            AllLeaves.COSTCENTER = COSTCENTER;
            AllLeaves.FCURR_CODE = FCURR_CODE;
            AllLeaves.TOTAL_SERVAMT = TOTAL_SERVAMT;
            AllLeaves.EMPSTATUS = EMPSTATUS;
            AllLeaves.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            AllLeaves.NEXRATE_LOCAL = NEXRATE_LOCAL;
            AllLeaves.TENURE_SERV = TENURE_SERV;
            AllLeaves.TransferClaim = TransferClaim;
            AllLeaves.EncahsAdjustType = EncahsAdjustType;
            AllLeaves.FormulaRateCode = FormulaRateCode;
            AllLeaves.OTRateSetting = CODE1.Trim();

            ProAllow.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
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
            ProAllow.CP38_CODE = _CP38_CODE.Trim();
            ProAllow.HIRE_TERMINATE_PRORATE = _HIRE_TERMINATE_PRORATE.Trim();
            ProAllow.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR.Trim();
            ProAllow.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            ProAllow.Is_Found_Basic = Is_Found_Basic;
            ProAllow.Is_Found_Basic_Now = Is_Found_Basic_Now;
            ProAllow.DAYS_PER_USER = DAYS_PER_USER;
            ProAllow.PROCESSTYPE = PROCESSTYPE;
            ProAllow.FormulaRateCode = FormulaRateCode;
            ProAllow.LINK_LEAVE = LINK_LEAVE;

            Cpf.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            // Cpf.IS_SEMI_MTH is fed from ISSEMIMONTHLYSTAFF, while GRP below works out its flag
            // from IS_SEMI_MTH.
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
            Cpf.CPF_20_PERCENT = _CPF_20_PERCENT;
            Cpf.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
            Cpf.ACTUAL_FUND_LEVY = ACTUAL_FUND_LEVY;
            // CUSTOMID1 takes Validation's final CUSTOMID, so it must be assigned after
            // Validation.CUSTOMID above.
            Cpf.CUSTOMID1 = Validation.CUSTOMID;
            Cpf.MIDMONTH_SDF = MIDMONTH_SDF;
            Cpf.TenureService = TENURE_SERV;
            Cpf.dtDropCent = dtDropCent;
            Cpf.IsComputeBasic = IsComputeBasic;
            Cpf.VariableServiceCode = VariableServiceCode;


            GRP.EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
            GRP.PAY_GROUP = PAY_GROUP.Trim();
            GRP.TERMINATION_DATE = TERMINATION_DATE;
            GRP.HIRED_DATE = HIRED_DATE;
            GRP.IS_SEMI_MTH = IS_SEMI_MTH.Trim();
            GRP.PAY_TYPE = PAY_TYPE.Trim();
            // GRP.ISSEMIMONTHLYSTAFF is true only when IS_SEMI_MTH trims to exactly "T"; "t" or
            // "Y" give false.
            GRP.ISSEMIMONTHLYSTAFF = (IS_SEMI_MTH.Trim() == "T") ? true : false;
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
            GRP.AUTO_BAOT = Auto_BAOT;
            GRP.CODE6 = _CODE6;
            GRP.FormulaRateCode = FormulaRateCode;

            // COMPANYOTTABLE is never null. When the profile has no overtime parameters it is an
            // empty DataTable. The rest-day table below follows the same rule.
            DataTable dt = new DataTable();

            Lorrerex.PayrollCore.DataAccess._PPARA_OT _PPARA_OT = new Lorrerex.PayrollCore.DataAccess._PPARA_OT(CONNECTIONS, TRANSACTIONS);
            if (_PPARA_OT.LoadAll(PROFILECODE))
            {
                dt = _PPARA_OT.GetDataSet.Tables[0];
            }
            _PPARA_OT = null;
            COMPANYOTTABLE = dt;

            DataTable dtRD = new DataTable();

            Lorrerex.PayrollCore.DataAccess._PPARA_RD _PPARA_RD = new Lorrerex.PayrollCore.DataAccess._PPARA_RD(CONNECTIONS, TRANSACTIONS);
            if (_PPARA_RD.LoadAll(PROFILECODE))
            {
                dtRD = _PPARA_RD.GetDataSet.Tables[0];
            }
            _PPARA_RD = null;
            RestDayTbl = dtRD;

            TESTEND = DateTime.Now;
            INITIALIZATIONSTART = DateTime.Now;

            // _bSkipProcess is cleared again here. It is only set further down, from the
            // cycle-specific component or the invalid-employee branch.
            _bSkipProcess = false;

            DataSet dsPhtrx = new DataSet();
            bool isTurboActived = false;

            // Turbo mode is on only when the TriggerTurboProcess app setting is exactly "1". A
            // missing key leaves it off.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1") // Turbo Process Actived. 
            {
                isTurboActived = true;
            }

            // Everything up to here runs for every row. Only a valid employee goes on to the
            // calculation, transaction and P_HTRX updates.
            if (Validation.IsEmployeeValid(EMPSTATUS, Com.LAST_PAYMENT_DATE_STATUS, dataRow, bPROCESSTRANSFER))
            {
                if (CUSTOMIZE_COMPANY == "LORREVEX")
                {
                    // For one specific CUSTOMIZE_COMPANY value, this extra step runs before
                    // counting and before the transaction is opened.
                    ComputeOffInLiueAndResetRecords();
                }

                _sEmpStatus = Validation.sEmpStatus;
                _sEmpStatusType = Validation.sEmpStatusType;

                // Both counters count valid employees only.
                iProcessedEmployees++;
                ActualProcessEmpNo++;

                // In skip-transaction mode no transaction is begun here, so there is nothing to
                // roll back. Instead the employee's existing P_HTRX data for the period and cycle
                // is loaded into dsPhtrx, which the error handler passes to
                // DeleteTransactionTableWhenErrorCatch. This happens only for PROCESSTYPE "0" with
                // turbo off.
                if (IsSkipTransactionInProcess && PROCESSTYPE == "0" && !isTurboActived)
                {

                    dbConn.dbConn = CONNECTIONS;
                    dbConn.dbTrans = TRANSACTIONS;

                    Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL dalPayrollRun = new Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL();
                    dsPhtrx = dalPayrollRun.GetPhtrxDataByPeriodCycleAndEmpCode(ref dbConn, Validation.PERIOD, EMPCODE, CYCLE, TRIAL_RUN ? "T" : "F");

                }

                // Leave entitlement is looked up for one specific CUSTOMIZE_COMPANY value. It
                // applies only to part-time (TENURE_SERV "PT") employees in cycle E whose pay type
                // starts with "H" or "D".
                if (CUSTOMIZE_COMPANY == "CHEERS" && TENURE_SERV == "PT" && CYCLE == "E" && (Com.PAY_TYPE.Substring(0, 1) == "H" || Com.PAY_TYPE.Substring(0, 1) == "D"))
                {
                    if (dbConn.dbConn == null || dbConn == null)
                    {
                        dbConn.dbConn = CONNECTIONS;
                        dbConn.dbTrans = TRANSACTIONS;
                    }

                    // PERIOD is expected as yyyyMM. Adding "01" gives the first day of the month.
                    // Moving forward one month and back one day gives the month's last day, which
                    // is the default entitlement date.
                    DateTime currEdate = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", CultureInfo.InvariantCulture);

                    currEdate = currEdate.AddMonths(1);
                    DateTime entitlementDate = currEdate.AddDays(-1);

                    // A termination that falls inside the period moves the entitlement date to the
                    // termination date.
                    if (Com.TERMINATION_DATE >= Com.PERIODSTARTDATE && Com.TERMINATION_DATE <= Com.PERIODENDDATE)
                        entitlementDate = TERMINATION_DATE;

                    DataTable dtEntitlement = new DataTable();
                    Dictionary<string, object> entitlementParameterList = new Dictionary<string, object>();
                    entitlementParameterList.Add("ENTITLEMENT_DATE", entitlementDate.ToString("yyyy-MM-dd"));
                    entitlementParameterList.Add("EMPCODE", EMPCODE);
                    // Years of service are counted as whole months between HIRED_DATE and the
                    // entitlement date, divided by 12. For example, 30 months gives 2.5. That
                    // value picks the first ALLOCATE row of the employee's LEAVE_SCHEME where FROM
                    // <= 2.5 < TO, so a band from 2 to 3 matches.
                    string strEntiQuery = "DECLARE @YEAROFSERVICE DECIMAL(16,4) = 0; \r\n DECLARE @LEAVE_SCHEME VARCHAR(12) = ''; \r\n SET @YEAROFSERVICE = (SELECT (CONVERT(DECIMAL,DATEDIFF(MONTH, HIRED_DATE,  @ENTITLEMENT_DATE)) / 12) FROM EMPLOYEE WHERE EMP_NO = @EMPCODE  ) \r\n SET @LEAVE_SCHEME = (SELECT LEAVE_SCHEME FROM EMPLOYEE WHERE EMP_NO = @EMPCODE) \r\n SELECT TOP 1 ENTILEMENT FROM ALLOCATE WHERE CODE = @LEAVE_SCHEME AND [FROM] <= @YEAROFSERVICE AND [TO] > @YEAROFSERVICE";

                    // A failed query or an empty ENTILEMENT gives 0. A query that succeeds but
                    // returns no rows leaves AllLeaves.Entitlement as it was.
                    if (dbConn.FillTable(strEntiQuery, dbConn.dbTrans, ref dtEntitlement, entitlementParameterList))
                    {
                        if (dtEntitlement != null && dtEntitlement.Rows.Count > 0)
                        {
                            if (dtEntitlement.Rows[0]["ENTILEMENT"].ToString() != string.Empty)
                                AllLeaves.Entitlement = Convert.ToDouble(dtEntitlement.Rows[0]["ENTILEMENT"]);
                            else
                                AllLeaves.Entitlement = 0;
                        }
                    }
                    else
                        AllLeaves.Entitlement = 0;
                }

                // The transaction is begun after the entitlement lookup and before the modify-page
                // save, so the save and all calculation writes are inside it.
                if (!IsSkipTransactionInProcess)
                    BeginTransaction();

                // Pending modify-page records in listObj are saved before the calculation, so the
                // calculation reads them.
                if (listObj != null && listObj.Count > 0)
                {
                    Lorrerex.eSolution.ePayroll.BLL.ModifyPageSave dalModifyPageSave = new Lorrerex.eSolution.ePayroll.BLL.ModifyPageSave();
                    dalModifyPageSave.CONNECTIONS = CONNECTIONS;
                    dalModifyPageSave.TRANSACTIONS = TRANSACTIONS;
                    dalModifyPageSave.USER_ID = OTHER_USERID;
                    dalModifyPageSave.SaveModifyPayRecord(listObj, USERID, COUNTRY);
                }

                // Turbo mode moves the employee's data with SetDataToP_HtrxTrax before
                // calculating. The matching SetDataToP_Htrx call after a successful run comes
                // later. A BONUS CTYPE sets Validation.IS_BONUS; nothing here clears it again.
                if (IS_PROCESS && isTurboActived) // Turbo Process Actived.
                {
                    dbConn.dbConn = CONNECTIONS;
                    dbConn.dbTrans = TRANSACTIONS;

                    Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL dalPayrollRun = new Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL();
                    if (CTYPE == "BONUS")
                    {
                        Validation.IS_BONUS = true;
                    }
                    dalPayrollRun.SetDataToP_HtrxTrax(ref dbConn, Validation.PERIOD, Validation.LASTPERIOD, EMPCODE, Validation.IS_BONUS);

                }

                // The results and basic-found flags that IsEmployeeValid worked out are copied
                // back into this instance and into Fixed before the calculation.
                _EMPLOYEERESULTS = Validation.EMPLOYEERESULTS;
                GetGlobalPayTrx_var(dataRow);
                Is_Found_Basic = Validation.Is_Found_Basic;
                Is_Found_Basic_Now = Validation.Is_Found_Basic_Now;
                Fixed.Is_Found_Basic = Is_Found_Basic;
                Fixed.Is_Found_Basic_Now = Is_Found_Basic_Now;
                Fixed.EMPSTATUS = EMPSTATUS;
                Fixed.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                AllLeaves.NLNPLRATE = NLNPLRATE;
                AllLeaves.NLNPLHRRATE = NLNPLHRRATE;
                AllLeaves.NLABSRATE = NLABSRATE;
                INITIALIZATIONEND = DateTime.Now;
                // TOTALINITIALIZATION adds up, across all employees, the time from
                // INITIALIZATIONSTART to this point.
                TOTALINITIALIZATION = TOTALINITIALIZATION + (INITIALIZATIONEND - INITIALIZATIONSTART);

                try
                {
                    // CTYPE "VOLCPF" takes the path without CPF. Every other type runs the full
                    // calculation.
                    if (_CTYPE != "VOLCPF")
                    {
                        DoPayroll();
                    }
                    else
                    {
                        DoPayrollNoCPF();
                    }

                    if (null == dbConn.dbConn || null == dbConn)
                    {
                        dbConn.dbConn = CONNECTIONS;
                        dbConn.dbTrans = TRANSACTIONS;
                    }

                    DataTable dsResult = new DataTable();
                    Dictionary<string, object> replaceParameterList = new Dictionary<string, object>();
                    replaceParameterList.Add("PERIOD", PERIOD);
                    replaceParameterList.Add("CYCLE", CYCLE);
                    replaceParameterList.Add("EMPCODE", EMPCODE);
                    replaceParameterList.Add("EMPLOYER_CPF_REF", _EMPLOYER_CPF_REF);

                    // This self-join finds every company whose STATUTORY rows include the employer
                    // CPF reference as a TRANSVALUE. It returns that company's CPFVOLACC and
                    // MSOACCNO rows.
                    string DDLstatement = @"
	SELECT S2.COMPANYCODE, S2.TRANSTYPE, S2.TRANSVALUE	
	FROM STATUTORY AS S1	
	INNER JOIN STATUTORY AS S2	
	ON S1.COMPANYCODE = S2.COMPANYCODE	
	WHERE S1.TRANSVALUE =@EMPLOYER_CPF_REF	
	AND S2.TRANSTYPE IN ('CPFVOLACC','MSOACCNO')	";

                    if (dbConn.FillTable(DDLstatement, dbConn.dbTrans, ref dsResult, replaceParameterList))
                    {
                        // A row tied to a real company is preferred over one marked ALL or NONE.
                        // The general rows are used only when no company row exists, and the first
                        // matching row wins. Every P_HTRX row for the employee, period and cycle
                        // gets the value.
                        DataRow[] drVolAcc = dsResult.Select("TRANSTYPE='CPFVOLACC' AND COMPANYCODE <> 'ALL' AND COMPANYCODE <> 'NONE'");
                        if (drVolAcc != null && drVolAcc.Length > 0)
                        {
                            string volAcc = drVolAcc[0]["TRANSVALUE"].ToString();
                            // replaceParameterList is shared by all the updates below. Each
                            // account value is added under its own key because Dictionary.Add
                            // throws on a duplicate key.
                            replaceParameterList.Add("volAcc", volAcc);
                            string updateVolAcc = @"
	UPDATE P	
	SET P.CPFVOLACC = @volAcc 
	FROM P_HTRX AS P	
	WHERE P.EMPCODE =  @EMPCODE 
	AND P.PERIOD =  @PERIOD 
	AND P.CYCLE =  @CYCLE ";
                            dbConn.ExecuteNonQuery(updateVolAcc, dbConn.dbTrans, replaceParameterList);
                        }
                        else
                        {
                            drVolAcc = dsResult.Select("TRANSTYPE='CPFVOLACC'");
                            if (drVolAcc != null && drVolAcc.Length > 0)
                            {
                                string volAcc = drVolAcc[0]["TRANSVALUE"].ToString();
                                replaceParameterList.Add("volAcc1", volAcc);
                                string updateVolAcc = @"
	UPDATE P	
	SET P.CPFVOLACC = @volAcc1 
	FROM P_HTRX AS P	
	WHERE P.EMPCODE =  @EMPCODE 
	AND P.PERIOD =  @PERIOD 
	AND P.CYCLE =  @CYCLE ";
                                dbConn.ExecuteNonQuery(updateVolAcc, dbConn.dbTrans, replaceParameterList);
                            }
                        }

                        DataRow[] drMsoAcc = dsResult.Select("TRANSTYPE='MSOACCNO' AND COMPANYCODE <> 'ALL' AND COMPANYCODE <> 'NONE'");
                        if (drMsoAcc != null && drMsoAcc.Length > 0)
                        {
                            string msoAcc = drMsoAcc[0]["TRANSVALUE"].ToString();
                            replaceParameterList.Add("msoAcc", msoAcc);
                            string updateMsoAcc = @"
	UPDATE P	
	SET P.MSOACCNO = @msoAcc 
	FROM P_HTRX AS P	
	WHERE P.EMPCODE =  @EMPCODE 
	AND P.PERIOD =  @PERIOD 
	AND P.CYCLE =  @CYCLE ";
                            dbConn.ExecuteNonQuery(updateMsoAcc, dbConn.dbTrans, replaceParameterList);
                        }
                        else
                        {
                            drMsoAcc = dsResult.Select("TRANSTYPE='MSOACCNO'");
                            if (drMsoAcc != null && drMsoAcc.Length > 0)
                            {
                                string msoAcc = drMsoAcc[0]["TRANSVALUE"].ToString();
                                replaceParameterList.Add("msoAcc1", msoAcc);
                                string updateMsoAcc = @"
	UPDATE P	
	SET P.MSOACCNO = @msoAcc1 
	FROM P_HTRX AS P	
	WHERE P.EMPCODE =  @EMPCODE
	AND P.PERIOD =  @PERIOD 
	AND P.CYCLE =  @CYCLE ";
                                dbConn.ExecuteNonQuery(updateMsoAcc, dbConn.dbTrans, replaceParameterList);
                            }
                        }
                    }
                    // bug/10407 1 Feb 2017
                    string syncCostCenter = @"
 	UPDATE B	 
 	SET B.DEPARTMENT = A.DEPARTMENT, B.CATEGORY = A.CATEGORY, B.COSTCENTER = A.COSTCENTER 	 
 	FROM P_HTRX AS A	 
 	INNER JOIN P_HTRX AS B	 
 	ON A.EMPCODE = B.EMPCODE	 
 	AND A.PERIOD = B.PERIOD	 
 	AND A.CYCLE = B.CYCLE	 
 	WHERE A.EMPCODE = @EMPCODE	 
 	AND A.PERIOD = @PERIOD	 
 	AND A.CYCLE = @CYCLE	 
 	AND A.PAYCODE = 'BASIC'	 
 	AND ( A.DEPARTMENT <> B.DEPARTMENT OR A.CATEGORY <> B.CATEGORY OR A.COSTCENTER <> B.COSTCENTER) ";
                    // Copies DEPARTMENT, CATEGORY and COSTCENTER from the employee's BASIC row
                    // onto any other P_HTRX row for the same period and cycle where they differ.
                    // With no BASIC row, nothing changes.
                    dbConn.ExecuteNonQuery(syncCostCenter, dbConn.dbTrans, replaceParameterList);

                    // Results are kept when this is not a recalculation, or when NEW_MODIFY_PAGE
                    // is set. A recalculation without the new modify page rolls back, and its
                    // figures are kept only in memory through Store below.
                    if (!_RECALC || NEW_MODIFY_PAGE)
                    {
                        if (IS_PROCESS && isTurboActived) // Turbo Process Actived.
                        {
                            dbConn.dbConn = CONNECTIONS;
                            dbConn.dbTrans = TRANSACTIONS;

                            Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL dalPayrollRun = new Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL();
                            if (CTYPE == "BONUS")
                            {
                                Validation.IS_BONUS = true;
                            }
                            dalPayrollRun.SetDataToP_Htrx(ref dbConn, Validation.PERIOD, Validation.LASTPERIOD, EMPCODE, Validation.IS_BONUS);


                        }

                        // A bonus run with a zero amount is rolled back even when the run would
                        // otherwise be committed. Rollback is called here whatever the value of
                        // IsSkipTransactionInProcess.
                        if (IsBonusIsZeroAmount)
                            Rollback();
                        else if (!IsSkipTransactionInProcess)
                            Commit();
                    }
                    else
                    {
                        if (!IsSkipTransactionInProcess)
                            Rollback();
                    }

                    // BankAmountNotTally is read from Cpf after the commit or rollback, so it is
                    // set on both paths.
                    BankAmountNotTally = Cpf.BankAmountNotTally;

                    // The IRAS and allowance check runs only for live runs that are not
                    // recalculations.
                    if (!TRIAL_RUN && !RECALC)
                    {
                        IsProcessCheckForIrasAndAllowanceAdded();
                    }
                    dsPhtrx = null;
                }
                catch (Exception ex)
                {
                    // On failure the employee's changes are undone. Skip-transaction mode without
                    // turbo deletes rows using the dsPhtrx snapshot; every other mode rolls back.
                    // The message is then logged with the EMP_NO and rethrown as a new Exception
                    // with the message only. The timing totals, Store, action log and CleanUp
                    // below are then skipped for this employee.
                    ERRORCOUNT += 1;
                    if (sErrMsg == null)
                        sErrMsg = new List<string>();
                    ErrMsg.Add(ex.Message.ToString());

                    if (IsSkipTransactionInProcess && !isTurboActived)
                        DeleteTransactionTableWhenErrorCatch(dsPhtrx);
                    else
                        Rollback();

                    IsSuccess = false;

                    BusinessLogic.MESSAGELOG LOG = new BusinessLogic.MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    LOG.LogThis(ex.Message + " EMP_NO: " + EMPCODE, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
                    LOG = null;
                    throw new Exception(ex.Message.ToString());
                }

                // Cycles B and S take the skip decision from Bonus_Special, and cycle E takes it
                // from Validation. Any other cycle keeps the false value set earlier.
                if (_CYCLE == "B" || _CYCLE == "S")
                    _bSkipProcess = Bonus_Special.bSkipProcess;
                else if (_CYCLE == "E")
                    _bSkipProcess = Validation.bSkipProcess;
            }
            else
            {
                // For an invalid employee, existing entries may still be reconciled. This happens
                // only outside the SOLREVEL customisation, without income prefixes, and for cycle
                // E.
                _bSkipProcess = true;
                // Status values are copied from Validation on the invalid path too, so callers can
                // report why the employee was skipped.
                _sEmpStatus = Validation.sEmpStatus;
                _sEmpStatusType = Validation.sEmpStatusType;

                INITIALIZATIONEND = DateTime.Now;

                if (IS_SOLREVEL_CUSTOMIZE != "1")
                {
                    if (ISINCPREFIXS.Trim() != "1")
                    {
                        // ReconcileEntries is called for any cycle once the two checks above pass.
                        // Only a true result together with cycle E leads to the transfer and
                        // reconciliation below.
                        if (ReconcileEntries(EMPCODE, PERIOD, TRIAL_RAN) && CYCLE == "E")
                        {
                            // Turbo mode wraps reconciliation the same way as the calculation:
                            // data is moved with SetDataToP_HtrxTrax before it and with
                            // SetDataToP_Htrx after it.
                            if (IS_PROCESS && isTurboActived) // Turbo Process Actived.
                            {
                                dbConn.dbConn = CONNECTIONS;
                                dbConn.dbTrans = TRANSACTIONS;

                                Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL dalPayrollRun = new Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL();
                                if (CTYPE == "BONUS")
                                {
                                    Validation.IS_BONUS = true;
                                }
                                dalPayrollRun.SetDataToP_HtrxTrax(ref dbConn, Validation.PERIOD, Validation.LASTPERIOD, EMPCODE, Validation.IS_BONUS);


                            }
                            ReconcileTransactions(dataRow);

                            if (IS_PROCESS && isTurboActived) // Turbo Process Actived.
                            {
                                dbConn.dbConn = CONNECTIONS;
                                dbConn.dbTrans = TRANSACTIONS;

                                Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL dalPayrollRun = new Lorrerex.eSolution.ePayroll.DAL.PayrollRunDAL();
                                if (CTYPE == "BONUS")
                                {
                                    Validation.IS_BONUS = true;
                                }
                                dalPayrollRun.SetDataToP_Htrx(ref dbConn, Validation.PERIOD, Validation.LASTPERIOD, EMPCODE, Validation.IS_BONUS);

                            }
                        }
                    }
                }
            }

            // Each stage total adds the span between that stage's start and end stamps. A total
            // that has gone negative is reset to zero instead. For example, a basic stage stamped
            // 2 seconds apart adds 2 seconds to TOTALBASIC.
            if (TOTALBASIC.TotalHours < 0)
                TOTALBASIC = new TimeSpan(0, 0, 0);
            else
                TOTALBASIC = TOTALBASIC + (BASICEND - BASICSTART);

            if (TOTALCPF.TotalHours < 0)
                TOTALCPF = new TimeSpan(0, 0, 0);
            else
                TOTALCPF = TOTALCPF + (CPFEND - CPFSTART);

            if (TOTALGRP.TotalHours < 0)
                TOTALGRP = new TimeSpan(0, 0, 0);
            else
                TOTALGRP = TOTALGRP + (GRPEND - GRPSTART);

            if (TOTALALLOW.TotalHours < 0)
                TOTALALLOW = new TimeSpan(0, 0, 0);
            else
                TOTALALLOW = TOTALALLOW + (PROALLOWEND - PROALLOWSTART) + (FIXALLOWEND - FIXALLOWSTART);

            if (TOTALLEAVE.TotalHours < 0)
                TOTALLEAVE = new TimeSpan(0, 0, 0);
            else
                TOTALLEAVE = TOTALLEAVE + (LEAVEEND - LEAVESTART);

            if (TOTALOT.TotalHours < 0)
                TOTALOT = new TimeSpan(0, 0, 0);
            else
                TOTALOT = TOTALOT + (OTEND - OTSTART);

            if (B4PAYTRX.TotalHours < 0)
                B4PAYTRX = new TimeSpan(0, 0, 0);
            else
                B4PAYTRX = B4PAYTRX + (B4PAYTRXEND - B4PAYTRXSTART);

            // TEST uses the stamps kept on Init, not the TESTSTART and TESTEND fields set at the
            // top of this method.
            if (TEST.TotalHours < 0)
                TEST = new TimeSpan(0, 0, 0);
            else
                TEST = TEST + (Init.TESTEND - Init.TESTSTART);

            if (TOTALRESTDAY.TotalHours < 0)
                TOTALRESTDAY = new TimeSpan(0, 0, 0);
            else
                TOTALRESTDAY = TOTALRESTDAY + (RESTEND - RESTSTART);

            // Both overtime totals take their stamps from the OT component's own period-date
            // fields.
            if (_TOTALPRO_OT.TotalHours < 0)
                _TOTALPRO_OT = new TimeSpan(0, 0, 0);
            else
                _TOTALPRO_OT = _TOTALPRO_OT + (OT.OTENDPERIODDATE - OT.OTSTARTPERIODDATE);

            if (_TOTALCAL_OT.TotalHours < 0)
                _TOTALCAL_OT = new TimeSpan(0, 0, 0);
            else
                _TOTALCAL_OT = _TOTALCAL_OT + (OT.CALOTENDPERIODDATE - OT.CALOTSTARTPERIODDATE);

            CLEANSTART = DateTime.Now;

            // This is the in-memory counterpart of the rollback above. A recalculation without the
            // new modify page keeps its figures here, taken from Basic, Cpf and the retrieve
            // helpers.
            if (!NEW_MODIFY_PAGE && RECALC)
            {
                Store(EMPCODE, EMPNAME, Basic.MODIFYBASESALARY, DAILYRATE, HOURLYRATE, Cpf.NTOTALALLOW, RetrieveShift(),
                        RetrieveOvertime(), RetrieveRestDay(), Cpf.NTOTALDEDUCT, Cpf.GROSSWAGE, Cpf.NCPFWAGE, Cpf.CPFEMPEE, Cpf.CPFEMPER,
                        Cpf.FWL, Cpf.SDF_FINAL, Cpf.FUND_CONTRIBUTE, Cpf.RFUND_CODE1, AGE, HIREDDATE,
                        Cpf.NETWAGE, Cpf.NTOTAL_NPL);
            }

            //flush memory table.
            dsPhtrx = null;

            CLEANEND = DateTime.Now;

            EXECUTIONEND = DateTime.Now;
            _CLEANUP += (CLEANEND - CLEANSTART);
            _TOTALEXECUTIONTIME += (EXECUTIONEND - EXECUTIONSTART);
            // logSub is reset to the process start stamp before the final SetLog call.
            logSub = logMain;

            sb.Append(SetLog("Total processing"));
            sb.Append("--End Process--\r\n");



            // For one specific CUSTOMIZE_COMPANY value, and only when Validation did not skip the
            // employee, an action-log record is written covering logMain to now with the text in
            // sb. Delete runs before Insert, so repeated runs replace the record instead of adding
            // more. sb is replaced with an empty builder only in this branch.
            if (!Validation.bSkipProcess && CUSTOMIZE_COMPANY == "LORREVEX")
            {
                Lorrerex.eSolution.ePayroll.BO.ActionLog ptrxDeduct = new Lorrerex.eSolution.ePayroll.BO.ActionLog();
                Lorrerex.eSolution.ePayroll.DAL.ActionLogDAL dalActionLog = new Lorrerex.eSolution.ePayroll.DAL.ActionLogDAL();

                ptrxDeduct.CATEGORY = ProcessFrom;
                ptrxDeduct.EMPCODE = EMPCODE;
                ptrxDeduct.Period.Value = PERIOD;
                ptrxDeduct.Period.sCycle = CYCLE;
                ptrxDeduct.STARTTIME = logMain;
                ptrxDeduct.ENDTIME = DateTime.Now;
                ptrxDeduct.DURATION = DateTime.Now - logMain;
                ptrxDeduct.DETAIL = sb.ToString();
                ptrxDeduct.USERID = OTHER_USERID;
                if (null == dbConn || null == dbConn.dbConn)
                {
                    dbConn.dbConn = CONNECTIONS;
                    dbConn.dbTrans = TRANSACTIONS;
                }
                dalActionLog.Delete(ptrxDeduct, dbConn);
                dalActionLog.Insert(ptrxDeduct, dbConn);
                sb = new StringBuilder();
            }

            // CleanUp runs on every path that returns; the rethrowing catch block is the only path
            // that skips it.
            CleanUp();
            return IsSuccess;
        }
    }
}
