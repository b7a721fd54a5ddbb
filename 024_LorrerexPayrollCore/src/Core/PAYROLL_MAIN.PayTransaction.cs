/*
 * Computes one employee's pay for a period and cycle. It reads a few setup flags, runs the basic
 * salary step, then picks one path by run type: special, bonus, advance claim, claim transfer or
 * the normal run of fixed allowances, leave claims and shift. Rest day, OT, leave, NPL, GRP
 * grouping, prorated allowances and CPF follow in a fixed order. Each calculator object is loaded
 * with properties before its call, and its results are copied back into this class's shared wage
 * accumulators. Those accumulators are added to by rest day and OT, replaced by GRP, and rounded
 * into Cpf, so later steps depend on earlier ones having run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Engine.Leave;
using System.Diagnostics;
using System.Data.OleDb;



using Microsoft.CSharp;

using System.CodeDom.Compiler;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        protected void GeneratePayTransaction()
        {
            // Zero the totals that later steps in this call read or add to, so values left in
            // these fields by an earlier call do not leak in. TOTALSHIFTSUBJ_GRP, TotalAllowRD and
            // TotalShiftRD are handed to Restday further down, and FIX_ALLOWANCE_SUBNPLAMT is set
            // again only by the full leave generation path.
            TOTALSHIFTSUBJ_GRP = 0;
            TotalAllowRD = 0;
            TotalShiftRD = 0;
            FIX_ALLOWANCE_SUBNPLAMT = 0;
            ProratedAlwSubjectToRd = 0;

            // Each setup flag is read by key ("ePayroll", name). A flag is switched on only when
            // the row loads, its VALUE is non-null and the trimmed value matches exactly, so a
            // stored " 1 " enables GuaranteeOT. Nothing here switches a flag back off, so a
            // missing row leaves the field with whatever value it already held.
            _E_SETUP0 _setup = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            if (_setup.LoadByKey("ePayroll", "guaranteed_ot") && _setup.VALUE != null && _setup.VALUE.Trim() == "1")
                GuaranteeOT = "1";
            _setup.ClearDataSet();


            // A new setup object reads the CUSTOMID key. CustomizeVPC becomes "1" only on an
            // exact, case-sensitive match after trimming, and that flag later decides whether
            // OT.ComputeCustomizeVPC runs in cycle "S".
            _setup = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            if (_setup.LoadByKey("ePayroll", "CUSTOMID") && _setup.VALUE != null && _setup.VALUE.Trim() == "ANGKASA")
                CustomizeVPC = "1";
            _setup.ClearDataSet();

            // The cleared setup object is reused for a third key, and ReprocessWithLeavTrx follows
            // the same rule: the row must load, VALUE must be non-null, and the trimmed value must
            // equal "1".
            if (_setup.LoadByKey("ePayroll", "reprocess_with_leav_trx") && _setup.VALUE != null && _setup.VALUE.Trim() == "1")
                ReprocessWithLeavTrx = "1";


            // A null or empty BATCH_GROUP is replaced with "DEFAULT", so the batch group passed to
            // Fixed, Nsp and GRP on the normal path is never blank.
            if (string.IsNullOrEmpty(BATCH_GROUP))
                BATCH_GROUP = "DEFAULT";


            // System deductions are removed before recalculation only when basic salary is being
            // reloaded and this is not a recalc run. Prorated deductions are also removed unless a
            // transfer is being processed, so a transfer run keeps them.
            if (_RELOADBASIC && !_RECALC)
            {
                try
                {
                    _P_DTRXAW _p_dtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                    _p_dtrx.DeleteDirectSysDeduct(PERIOD, CYCLE, EMPCODE, false);
                    if (!bPROCESSTRANSFER)
                        _p_dtrx.DeleteDirectProratedDeduction(PERIOD, CYCLE, EMPCODE, false);
                    _p_dtrx = null;
                }
                catch (Exception ex)
                {
                    // Any failure in the deletes is rethrown as a plain Exception carrying only
                    // the message, so the caller sees the text but not the original exception
                    // type.
                    throw new Exception(ex.Message);
                }
            }
            // logSub is reset to the current time before each named step, and SetLog is then
            // called with that step's name. BASICSTART and BASICEND bracket the basic salary step,
            // just as the other *START and *END pairs bracket their own steps.
            logSub = DateTime.Now;
            BASICSTART = System.DateTime.Now;
            // Run settings must be copied into Basic before Basic.GeneratePayTransaction, because
            // that call is what reads them. Is_Found_Basic and Is_Found_Basic_Now go in here with
            // the values they hold at this moment.
            Basic.PROFILECODE = _PROFILECODE;
            Basic.RELOADBASIC = _RELOADBASIC;
            Basic.BATCH_GROUP = _BATCH_GROUP;
            Basic.SCRIPT_RUN = _SCRIPT_RUN;
            Basic.TRIAL_RUN = _TRIAL_RUN;
            Basic.IS_ADJ_BASIC = _IS_ADJ_BASIC;
            Basic.TRANSFERBASIC = _TRANSFERBASIC;
            Basic.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            Basic.Is_Found_Basic = Is_Found_Basic;
            Basic.Is_Found_Basic_Now = Is_Found_Basic_Now;
            Basic.CUSTOMID = CUSTOMID;
            Basic.EMPLOYMENT_TYPE = EmploymentType;
            Basic.WeeklyAdHoc = WeeklyAdHoc;
            Basic.IsComputeBasic = IsComputeBasic;


            // Because && binds tighter than ||, this reads as _IS_ADJ_BASIC == "T" ||
            // (PROCESSTRANSFER && _TRANSFERBASIC). In either case Basic starts from
            // ORIGINALBASESALARY instead of the MODIFYBASESALARY it already held.
            if (_IS_ADJ_BASIC == "T" || PROCESSTRANSFER && _TRANSFERBASIC)
            {
                Basic.MODIFYBASESALARY = ORIGINALBASESALARY;
            }

            Basic.Customize_Company = CUSTOMIZE_COMPANY;
            // Basic runs with the run type and employee status. The following lines read back its
            // adjusted base salary, reference salary, frequency, wage totals and days worked, and
            // hand them to Fixed, Cpf, GRP and the other calculators.
            Basic.GeneratePayTransaction(_CTYPE, EMPSTATUS);

            // The adjusted salary is copied back into this class. Fixed also gets the reference
            // salary and the recurring and special-clear settings before either
            // Fixed.ProcessAllowance or Fixed.GeneratePayTransaction runs below.
            MODIFYBASESALARY = Basic.MODIFYBASESALARY;
            Fixed.dRefSalary = Basic.dReferenceSalary;
            Fixed.TransferClaimProrateAllowance = TransferClaimProrateAllowance;
            Fixed.RecurringNo = RecuringNo;
            Fixed.bClearSpecial = bClearSpecial;
            sb.Append(SetLog("Basic Transaction"));
            BASICEND = System.DateTime.Now;

            // NBONUSWAGE is zeroed so that only a bonus path in this call can give it a value. The
            // bonus-trial CPF block near the end uses it as the CPF wage.
            NBONUSWAGE = 0;

            // The IsNullOrEmpty test keeps Substring from throwing on an empty pay type. Pay types
            // starting with "H" or "D" are excluded. For any other pay type, and only when Basic
            // reports FULL_MONTH_INCREMENTED, the adjusted salary becomes BASESALARY here and in
            // Fixed, ProAllow, Cpf and Bonus_Special. For example, a pay type starting with "M"
            // passes, while one starting with "H" keeps the old base salary.
            if (!string.IsNullOrEmpty(PAY_TYPE) && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) != "H" && PAY_TYPE.Substring(0, 1) != "D" && Basic.FULL_MONTH_INCREMENTED)
            {
                BASESALARY = MODIFYBASESALARY;
                Fixed.BASESALARY = MODIFYBASESALARY;
                ProAllow.BASESALARY = MODIFYBASESALARY;
                Cpf.BASESALARY = MODIFYBASESALARY;
                Bonus_Special.NEWSALARYCAREER = MODIFYBASESALARY;
            }


            // For weekly custom payroll where no basic has been found yet, Validation rechecks
            // whether basic was already computed. Both flags are then pushed to Fixed, GRP, Basic
            // and ProAllow, but Cpf receives only the _Now flag at this point.
            // Basic.GeneratePayTransaction has already run, so Basic sees the refreshed flags only
            // in the calls made after this point.
            if (WEEKLY_PAYROLL_CUSTOM == "1" && !Is_Found_Basic)
            {
                Validation.IsAlreadyComputeBasicSalary(CONNECTIONS, TRANSACTIONS);
                Is_Found_Basic_Now = Validation.Is_Found_Basic_Now;
                Is_Found_Basic = Validation.Is_Found_Basic;

                Fixed.Is_Found_Basic_Now = Is_Found_Basic_Now;
                Fixed.Is_Found_Basic = Is_Found_Basic;

                GRP.Is_Found_Basic_Now = Is_Found_Basic_Now;
                GRP.Is_Found_Basic = Is_Found_Basic;

                Basic.Is_Found_Basic_Now = Is_Found_Basic_Now;
                Basic.Is_Found_Basic = Is_Found_Basic;

                ProAllow.Is_Found_Basic_Now = Is_Found_Basic_Now;
                ProAllow.Is_Found_Basic = Is_Found_Basic;

                Cpf.Is_Found_Basic_Now = Is_Found_Basic_Now;

                GRP.CODE6 = _CODE6;
            }


            // This runs after Basic's own transaction and after the found-basic flags are
            // refreshed, with "BASIC" as the fourth argument for this employee, period and cycle.
            Basic.DeleteBuplicateBasic(EMPCODE, PERIOD, CYCLE, "BASIC");

            // The wage accumulators are seeded from Basic. Rest day and OT add to them, GRP
            // replaces them, and Cpf receives them rounded. FCPFOWWAGE is seeded from
            // Basic.CPFORDINARYWAGE, the same source as CPFORDWAGE.
            CPFORDWAGE = Basic.CPFORDINARYWAGE;
            CPFWAGE = Basic.CPFWAGE;
            NMSOWAGE = Basic.MSOWAGE;
            Cpf.NWORKDAY = Basic.DAYSWORKPERMONTH;

            // Currency, exchange rate and encashment settings are given to Fixed and Com before
            // the run-type branch, so both are set whichever path is taken. Com gets the same
            // currency values again just before CPF.
            Fixed.NEXRATE = NEXRATE;
            Fixed.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Fixed.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Fixed.PublicEncashCode = PhEncash;
            Fixed.MidAdvance = MidAdvance;


            Com.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Com.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Com.F_CURR_CODE = FCURR_CODE;
            Com.NEXRATE = NEXRATE;
            Com.Is_Found_Basic = Is_Found_Basic;
            Com.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            Com.PREMIUM = PREMIUM;

            IsIncrementThisMonth = Basic.IsIncrementThisMonth;
            PayEffDate = Basic.PayEffDate;

            FCPFWAGE = Basic.FCPFWAGE;
            FCPFOWWAGE = Basic.CPFORDINARYWAGE;

            // These AllLeaves settings are shared by every leave call that follows, whether claim,
            // encash, termination or leave generation. ISIMPORT mirrors PROCESSTRANSFER. Each
            // later call adds its own batch and run settings on top.
            AllLeaves.WORKINGHOURS = WORKINGHOURS;
            AllLeaves.ISIMPORT = PROCESSTRANSFER;

            AllLeaves.DBNAME = DBNAME;
            AllLeaves.NPL_RATE_TYPE = NPL_RATE_TYPE;
            AllLeaves.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;

            AllLeaves.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            AllLeaves.NEXRATE_LOCAL = NEXRATE_LOCAL;
            AllLeaves.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            AllLeaves.USERID = USERID;
            AllLeaves.LEAVE_SCHEME = LEAVE_SCHEME;
            AllLeaves.EncahsAdjustType = EncahsAdjustType;
            AllLeaves.IsTimesSolution = IsTimesSolution;
            AllLeaves.IsMergeVersion = MergeVersion;

            Shift.F_CURR_CODE = FCURR_CODE;
            Shift.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Shift.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Shift.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            // OT.bIsComputeAmount is set true at the start of every call. Only the "workmen" block
            // further down sets it false, so a false value left from an earlier call does not
            // carry over.
            OT.bIsComputeAmount = true;

            OT.otAlwList = otAlwList;

            // isShiftProcessed records whether Shift ran in this call. Rest day processing runs
            // only when it is true, which happens on the special path and the normal path, not on
            // bonus, advance or claim transfer runs.
            bool isShiftProcessed = false;
            Fixed.DAYSWORKPERMONTH = Basic.DAYSWORKPERMONTH;
            Fixed.IsHiredTerminate = IS_HIRE_TRMT_PRORATE;
            // The first matching branch wins. An employee status of "CL" or this one customization
            // company matches the empty first block, so no fixed allowance, shift, claim or bonus
            // step runs for them and isShiftProcessed stays false.
            if ((EMPSTATUS == "CL") || CUSTOMIZE_COMPANY == "AMPL")
            {
            }
            else if ((_CTYPE == "SPECIAL") || (_CTYPE == "BONUS") || (_CTYPE == "BONUSTRIAL"))
            {
                if (_CTYPE == "SPECIAL")
                {
                    sb.Append("\r\n--Special Process Start--");

                    Fixed.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                    FIXALLOWSTART = DateTime.Now;
                    Fixed.BATCH_GROUP = _BATCH_GROUP;
                    Fixed.RELOADBASIC = _RELOADBASIC;
                    Fixed.SCRIPT_RUN = _SCRIPT_RUN;
                    Fixed.TRIAL_RUN = _TRIAL_RUN;
                    // On the special path, ISPRORATEALLOWANCE comes from Fixed.Clear_AllwCode. The
                    // two bonus paths use this class's own Clear_AllwCode instead.
                    ISPRORATEALLOWANCE = Fixed.Clear_AllwCode();
                    Fixed.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
                    Fixed.FCURR_CODE = FCURR_CODE;
                    Fixed.FREQUENCY = Basic.FREQUENCY;
                    try
                    {
                        // PERIOD is read as four digits of year followed by two digits of month,
                        // so a six-digit period ending in "07" gives NMONTH 7. A shorter or
                        // non-numeric value makes Substring or ToInt32 throw, and that error is
                        // rethrown with a message naming PERIOD.
                        Fixed.NYEAR = System.Convert.ToInt32(PERIOD.Substring(0, 4));
                        Fixed.NMONTH = System.Convert.ToInt32(PERIOD.Substring(4, 2));
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:6183). " + ex.Message);
                    }

                    logSub = DateTime.Now;
                    Fixed.SkipRecurringPorcess = SkipRecurringPorcess;
                    // On the special path, Fixed is driven by
                    // EffectiveByLastPaymentDateAtRecurring and then ProcessAllowance(false).
                    // Fixed.GeneratePayTransaction, which the normal path uses, is not called
                    // here.
                    Fixed.EffectiveByLastPaymentDateAtRecurring();
                    Fixed.ProcessAllowance(false);
                    sb.Append(SetLog("Fixed Allowance"));
                    FIXALLOWEND = DateTime.Now;
                    logSub = DateTime.Now;
                    sb.Append(SetLog("Special Process"));

                    logSub = System.DateTime.Now;
                    SHIFTSTART = System.DateTime.Now;
                    Shift.BATCH_GROUP = _BATCH_GROUP;
                    Shift.SCRIPT_RUN = _SCRIPT_RUN;
                    Shift.TRIAL_RUN = _TRIAL_RUN;
                    Shift.CODE6 = _CODE6;
                    Shift.RELOADBASIC = RELOADBASIC;
                    Shift.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                    // Shift.CLEAR_VARIABLE is assigned after GeneratePayTransaction, so it cannot
                    // affect this call, only later calls on the same Shift object. NTOTAL_SF takes
                    // the shift allowance total produced here.
                    Shift.GeneratePayTransaction();
                    Shift.CLEAR_VARIABLE = RECALC;
                    NTOTAL_SF = Shift.NTOTAL_SHIFTALLOWANCE;
                    SHIFTEND = System.DateTime.Now;
                    sb.Append(SetLog("Shift"));
                    // DoSpecial is called after fixed allowances and shift have run for this
                    // employee. isShiftProcessed is then set so that rest day processing runs
                    // afterwards.
                    DoSpecial();
                    isShiftProcessed = true;
                    sb.Append("\r\n--Special Process End--");

                }
                else if (BonusByFormula == "T")
                {
                    sb.Append("\r\n--Bonus By Formula Start--");
                    Bonus_Special.CHECK_EXCLUDE_ZEROPAY = CHECK_EXCLUDE_ZEROPAY;
                    ISPRORATEALLOWANCE = Clear_AllwCode();
                    Bonus_Special.VARBONUS_CODE1 = VARBONUS_CODE1;
                    Bonus_Special.VARBONUS_CODE2 = VARBONUS_CODE2;
                    DoBonusByFormula();
                    IsBonusIsZeroAmount = Bonus_Special.IsBonusIsZeroAmount;
                    // A zero bonus returns from the method at once. No rest day, OT, leave, GRP,
                    // prorate, CPF or final customize step runs, and none of the bonus results
                    // below are copied back.
                    if (IsBonusIsZeroAmount) return;
                    // The bonus results are copied into this class. NBONUSWAGE and the two
                    // variable bonus amounts later feed the CPF wages of a bonus-trial run in
                    // cycle "B".
                    BONUS_FACTOR = Bonus_Special.BONUSFACTOR;
                    NSERVICEDAY = Bonus_Special.NSERVICEDAY;
                    _MTH_DAY = Bonus_Special.MTH_DAY;
                    VARBONUS1 = Bonus_Special.VARBONUS1;
                    VARBONUS2 = Bonus_Special.VARBONUS2;
                    NBONUSWAGE = Bonus_Special.NBONUSWAGE;
                    BONUSRUNDATE = Bonus_Special.BONUSRUNDATE;
                    _NBONUS = Bonus_Special.WAGE;
                    _BONUS_HRSWRKPERDAY = Bonus_Special.NHOURFACTOR;
                    _MAIN_CODE = Bonus_Special.MAIN_CODE1;
                    _VARBONUS_CODE1 = Bonus_Special.VARBONUS_CODE1;
                    _VARBONUS_CODE2 = Bonus_Special.VARBONUS_CODE2;
                    sb.Append("\r\n--Bonus By Formula  End--");
                }
                else if (_CTYPE == "BONUS" || (_CTYPE == "BONUSTRIAL"))
                {
                    sb.Append("\r\n--Bonus / Bonus Trial Start--");
                    Bonus_Special.CHECK_EXCLUDE_ZEROPAY = CHECK_EXCLUDE_ZEROPAY;
                    ISPRORATEALLOWANCE = Clear_AllwCode();
                    DoBonus();
                    IsBonusIsZeroAmount = Bonus_Special.IsBonusIsZeroAmount;
                    if (IsBonusIsZeroAmount) return;
                    BONUS_FACTOR = Bonus_Special.BONUSFACTOR;
                    NSERVICEDAY = Bonus_Special.NSERVICEDAY;
                    _MTH_DAY = Bonus_Special.MTH_DAY;
                    VARBONUS1 = Bonus_Special.VARBONUS1;
                    VARBONUS2 = Bonus_Special.VARBONUS2;
                    NBONUSWAGE = Bonus_Special.NBONUSWAGE;
                    BONUSRUNDATE = Bonus_Special.BONUSRUNDATE;
                    _NBONUS = Bonus_Special.WAGE;
                    _BONUS_HRSWRKPERDAY = Bonus_Special.NHOURFACTOR;
                    _MAIN_CODE = Bonus_Special.MAIN_CODE1;
                    _VARBONUS_CODE1 = Bonus_Special.VARBONUS_CODE1;
                    _VARBONUS_CODE2 = Bonus_Special.VARBONUS_CODE2;
                    sb.Append("\r\n--Bonus / Bonus Trial End--");
                }
            }
            else if (CTYPE == "ADV" && !Com.LAST_PAYMENT_DATE_STATUS)
            {
                AdvanceClaim();
            }
            else if ((_LINK_CLAIM != "N" && CUSTOMID == "$TCF") || ((CYCLE == "1" || CYCLE == "2") && TransferClaim == "1" && RELOADBASIC))
            {
                logSub = DateTime.Now;

                AllLeaves.BATCH_GROUP = _BATCH_GROUP;
                AllLeaves.SCRIPT_RUN = _SCRIPT_RUN;
                AllLeaves.TRIAL_RUN = _TRIAL_RUN;
                AllLeaves.RELOADBASIC = _RELOADBASIC;
                AllLeaves.DAYS_PER_USER = DAYS_PER_USER;
                AllLeaves.EMPSTATUS = EMPSTATUS;
                AllLeaves.CYCLE = CYCLE;
                AllLeaves.CUSTOMID = CUSTOMID;
                AllLeaves.EncahsAdjustType = EncahsAdjustType;
                AllLeaves.MedicalClaim();

                sb.Append(SetLog("Medical Claim"));
                // When AllLeaves finds no claim, sEmpStatus records a skip message naming the
                // trimmed employee code and the method returns. Every later step is skipped,
                // including GRP, CPF and the final customize step.
                if (!AllLeaves.IsHasClaim)
                {
                    sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skip: Claim amount is zero or not valid date.";
                    return;
                }
            }
            else if (CTYPE.Trim() == "" || CTYPE == "MED" || CasualTriggerRecurring == "1")
            {
                logSub = DateTime.Now;
                FIXALLOWSTART = DateTime.Now;
                Fixed.BATCH_GROUP = BATCH_GROUP;
                Fixed.SCRIPT_RUN = _SCRIPT_RUN;
                Fixed.TRIAL_RUN = _TRIAL_RUN;
                Fixed.RELOADBASIC = _RELOADBASIC;
                Fixed.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
                Fixed.FCURR_CODE = FCURR_CODE;
                Fixed.FREQUENCY = Basic.FREQUENCY;
                Fixed.PB_BONUS = Basic.PB_BONUS;
                Fixed.PB_BONUS_AI = Basic.PB_BONUS_AI;
                Fixed.SkipRecurringPorcess = SkipRecurringPorcess;
                Fixed.EMP_TYPE = EmploymentType;
                Fixed.PublicEncashCode = PhEncash;
                Fixed.MidAdvance = MidAdvance;
                Fixed.OCCUPATION_CODE = OCCUPATIONCODE;
                try
                {
                    Fixed.NYEAR = System.Convert.ToInt32(PERIOD.Substring(0, 4));
                    Fixed.NMONTH = System.Convert.ToInt32(PERIOD.Substring(4, 2));
                }
                catch (Exception ex)
                {
                    throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:6253). " + ex.Message);
                }

                Fixed.DAYS_PER_USER = DAYS_PER_USER;
                // Unlike the special path, Fixed here also receives PB_BONUS, employment type,
                // occupation code and working days. It runs through Fixed.GeneratePayTransaction
                // with the run type and employee status.
                Fixed.GeneratePayTransaction(_CTYPE, EMPSTATUS);
                FIXALLOWEND = DateTime.Now;
                sb.Append(SetLog("Fixed Allowance"));

                // OverwriteRecurringAllw runs only when the flag is "1", and only after Fixed has
                // generated this run's allowances.
                if (IsOverwriteRecurringAllowance == "1")
                {
                    OverwriteRecurringAllw();
                }

                // The left side must match before PAY_TYPE.Substring(0, 1) is evaluated, so an
                // empty PAY_TYPE throws only for this one CUSTOMID. In this case CUSTOMID itself
                // becomes the LEAVECODE passed to GetLeaveIncentive.
                if (CUSTOMID == "&ANL" && PAY_TYPE.Substring(0, 1) == "D")
                {
                    logSub = DateTime.Now;
                    AllLeaves.BATCH_GROUP = _BATCH_GROUP;
                    AllLeaves.SCRIPT_RUN = _SCRIPT_RUN;
                    AllLeaves.TRIAL_RUN = _TRIAL_RUN;
                    AllLeaves.RELOADBASIC = _RELOADBASIC;
                    AllLeaves.DAYS_PER_USER = DAYS_PER_USER;
                    AllLeaves.LoginCompany = LoginCompany;
                    AllLeaves.CustomizeCompany = CUSTOMIZE_COMPANY;
                    AllLeaves.EmpLieuBalance = EmpLieuBalance;
                    AllLeaves.IsDisMissal = IsDisMissal;
                    AllLeaves.EmploymentType = EmploymentType;
                    AllLeaves.LEAVECODE = CUSTOMID;
                    AllLeaves.GetLeaveIncentive(CHANGE_DATE, CONFIRM_ON_DATE, JOB_GRADE_CODE, OLD_LEAVE_SCHEME);

                    sb.Append(SetLog("Leave Claim"));
                }
                else if (_CTYPE != "MED" || (CUSTOMIZE_COMPANY == "LORREVEX" || CUSTOMIZE_COMPANY == "UEMS"))
                {
                    // Encashment runs only when an encash code is set and ALNoOfDay is positive.
                    // ENCASHBY becomes 1 when ALEncashAmtOrPer is "P" and 0 for any other value,
                    // and NMAXBAL carries the day count.
                    if (ALEncashCode != string.Empty && ALEncashCode != string.Empty && ALNoOfDay > 0)
                    {
                        logSub = DateTime.Now;
                        AllLeaves.BATCH_GROUP = _BATCH_GROUP;
                        AllLeaves.SCRIPT_RUN = _SCRIPT_RUN;
                        AllLeaves.TRIAL_RUN = _TRIAL_RUN;
                        AllLeaves.RELOADBASIC = _RELOADBASIC;
                        AllLeaves.DAYS_PER_USER = DAYS_PER_USER;
                        AllLeaves.LoginCompany = LoginCompany;
                        AllLeaves.CustomizeCompany = CUSTOMIZE_COMPANY;
                        AllLeaves.EmpLieuBalance = EmpLieuBalance;
                        AllLeaves.IsDisMissal = IsDisMissal;
                        AllLeaves.EmploymentType = EmploymentType;

                        AllLeaves.LEAVECODE = ALEncashCode;
                        AllLeaves.ALEncahsMethod = ALEncahsMethod;
                        AllLeaves.ALServicePoint = ALServicePoint;
                        AllLeaves.ALPaymentMethod = ALPaymentMethod;
                        AllLeaves.ENCASHBY = ALEncashAmtOrPer == "P" ? 1 : 0;
                        AllLeaves.NMAXBAL = ALNoOfDay;
                        AllLeaves.ALPayPeriod = ALPayPeriod;
                        AllLeaves.ALEncashCode = ALEncashCode;
                        AllLeaves.EncahsAdjustType = EncahsAdjustType;
                        AllLeaves.LeaveClaim(ALEncashCode, ALEncahsMethod, _PAY_TYPE);
                        sb.Append(SetLog("Leave Claim"));
                    }
                    else
                    {
                        // Length of service is measured from the hired date to the termination
                        // date. When TERMINATION_DATE still holds the sentinel date parsed here,
                        // it is measured to the period end date instead. The resulting Months and
                        // Years are used only by the "S" rule below.
                        Lorrerex.PayrollCore.Lib.DateTimeSpan diff;
                        if (TERMINATION_DATE != DateTime.Parse("01/01/1900"))
                            diff = Lorrerex.PayrollCore.Lib.DateTimeSpan.CompareDates(HIRED_DATE, TERMINATION_DATE);
                        else
                            diff = Lorrerex.PayrollCore.Lib.DateTimeSpan.CompareDates(HIRED_DATE, PERIODENDDATE);

                        // CODE10 decides eligibility. "Z" needs a set confirm date on or before
                        // period start, "T" always qualifies, and "C" needs a set confirm date on
                        // or before termination. "S" needs diff.Months >= 3 or any whole year. For
                        // example, 2 months and 20 days of service gives Months 2 and Years 0, so
                        // "S" does not qualify.
                        if ((CODE10 == "Z" && CONFIRM_ON_DATE != DEFAULT_DATE && CONFIRM_ON_DATE <= PERIODSTARTDATE) ||
                            (CODE10 == "T" || (CODE10 == "C" && CONFIRM_ON_DATE != DEFAULT_DATE && CONFIRM_ON_DATE <= TERMINATION_DATE) ||
                            (CODE10 == "S" && (diff.Months >= 3 || diff.Years > 0))))
                        {
                            // EmploymentType is the class field, so clearing it changes what
                            // AllLeaves, GRP, ProAllow and the bonus due step see later in this
                            // call. The clear happens before CheckTermStatus and stands even if
                            // that check fails.
                            if (CUSTOMIZE_COMPANY != "LORREVEX")
                                EmploymentType = string.Empty;
                            if (Com.CheckTermStatus())
                            {
                                logSub = DateTime.Now;
                                AllLeaves.LEAVECODE = _ANNUALCODE;
                                AllLeaves.BATCH_GROUP = _BATCH_GROUP;
                                AllLeaves.SCRIPT_RUN = _SCRIPT_RUN;
                                AllLeaves.TRIAL_RUN = _TRIAL_RUN;
                                AllLeaves.RELOADBASIC = _RELOADBASIC;
                                AllLeaves.DAYS_PER_USER = DAYS_PER_USER;
                                AllLeaves.LoginCompany = LoginCompany;
                                AllLeaves.CustomizeCompany = CUSTOMIZE_COMPANY;
                                AllLeaves.EmpLieuBalance = EmpLieuBalance;
                                AllLeaves.IsDisMissal = IsDisMissal;
                                AllLeaves.EmploymentType = EmploymentType;
                                AllLeaves.EncahsAdjustType = EncahsAdjustType;
                                // The termination leave claim passes "TERM" as both code and
                                // method, while LEAVECODE is set to the annual leave code.
                                AllLeaves.LeaveClaim("TERM", "TERM", _PAY_TYPE);
                                sb.Append(SetLog("Leave Claim"));
                            }
                        }
                    }
                }

                // Shift runs on the normal path after fixed allowances and any leave claim. As on
                // the special path, CLEAR_VARIABLE is set only after the call.
                logSub = DateTime.Now;
                Shift.F_CURR_CODE = FCURR_CODE;
                Shift.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                Shift.NEXRATE_LOCAL = NEXRATE_LOCAL;
                SHIFTSTART = System.DateTime.Now;
                Shift.BATCH_GROUP = _BATCH_GROUP;
                Shift.SCRIPT_RUN = _SCRIPT_RUN;
                Shift.TRIAL_RUN = _TRIAL_RUN;
                Shift.CODE6 = _CODE6;
                Shift.RELOADBASIC = RELOADBASIC;
                Shift.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                Shift.GeneratePayTransaction();
                Shift.CLEAR_VARIABLE = RECALC;
                NTOTAL_SF = Shift.NTOTAL_SHIFTALLOWANCE;
                SHIFTEND = System.DateTime.Now;
                sb.Append(SetLog("Shift"));
                isShiftProcessed = true;
            }

            // This whole block is skipped in cycle 1 or 2 when TransferClaim is "1". Those runs go
            // straight to the NPL table, GRP, prorate and CPF. Bonus runs that did not return
            // early do enter the block.
            if (!((CYCLE == "1" || CYCLE == "2") && TransferClaim == "1"))
            {
                logSub = DateTime.Now;
                // ISCPF is false and ISNPL is true only for the duration of CalGRPNPLOTMain("").
                // CALCNPLOTGRP adds the elapsed time of this call and of the second call after
                // GRP.
                ISCPF = false;
                ISNPL = true;

                CALCNPLOTGRPSTART = System.DateTime.Now;
                CalGRPNPLOTMain("");
                CALCNPLOTGRPEND = System.DateTime.Now;
                CALCNPLOTGRP += CALCNPLOTGRPEND - CALCNPLOTGRPSTART;

                ISNPL = false;
                sb.Append(SetLog("Subject to OT"));

                // Rest day runs only when Shift ran in this call. It receives the allowance and
                // shift subject totals, the rest day table, subject-to lists and OT rate setting,
                // and is always given ISCPF true.
                if (isShiftProcessed)
                {
                    logSub = DateTime.Now;
                    RESTSTART = System.DateTime.Now;
                    Restday.F_CURR_CODE = FCURR_CODE;
                    Restday.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                    Restday.NEXRATE_LOCAL = NEXRATE_LOCAL;
                    Restday.NALLOWANCESUB_GRP = ALLOWANCESUBGRP;
                    Restday.NSHIFTSUB_GRP = TOTALSHIFTSUBJ_GRP;
                    Restday.BATCH_GROUP = _BATCH_GROUP;
                    Restday.SCRIPT_RUN = _SCRIPT_RUN;
                    Restday.TRIAL_RUN = _TRIAL_RUN;
                    Restday.CODE6 = _CODE6;
                    Restday.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                    Restday.RELOADBASIC = RELOADBASIC;
                    Restday.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                    Restday.RESTDAY_TABLE = RestDayTbl;
                    Restday.TotalAllowRD = TotalAllowRD;
                    Restday.TotalShiftRD = TotalShiftRD;
                    Restday.ISCPF = true;
                    Restday.FUND_CLASS = FUND_CLASS;
                    Restday.SubjectToRestDay_L = SubJectToGrp_L;
                    Restday.SalaryComponent = SalaryComponentGrp;
                    Restday.SalaryComponent_L = SalaryComponentGrp_L;
                    //Update OTRateSetting to Restday
                    Restday.OTRateSetting = CODE1.Trim();
                    Restday.GeneratePayTransaction(_CTYPE);
                    NTOTAL_RD = Restday.NTOTAL_RD;
                    RESTEND = System.DateTime.Now;

                    // In Singapore, Restday's own split CPF, MSO and foreign wages are added.
                    // Elsewhere only its total is added, to CPFWAGE, CPFORDWAGE and NCPFORDWAGE.
                    // For example, NTOTAL_RD of 120 raises each of the three by 120 and leaves the
                    // MSO and foreign wages unchanged.
                    if (COUNTRY == "SINGAPORE")
                    {
                        CPFWAGE += Restday.CPFWAGE;
                        CPFAWWAGE += Restday.CPFAWWAGE;
                        CPFORDWAGE += Restday.CPFORDWAGE;
                        NMSOWAGE += Restday.MSOWAGE;
                        FCPFWAGE += Restday.FCPFWAGE;
                        FCPFAWWAGE += Restday.FCPFAWWAGE;
                        FCPFOWWAGE += Restday.FCPFOWWAGE;
                    }
                    else
                    {
                        CPFWAGE += NTOTAL_RD;
                        CPFORDWAGE += NTOTAL_RD;
                        NCPFORDWAGE += NTOTAL_RD;
                    }
                    sb.Append(SetLog("Rest Day"));
                }

                // The OT block is skipped for bonus trial runs. TOTALRDSUBJ_TOOT is read from
                // Restday even when Restday.GeneratePayTransaction was not called in this run.
                if (CTYPE != "BONUSTRIAL")
                {
                    TOTALRDSUBJ_TOOT = Restday.GetTotalRDSubTo("OT");
                    OT.TOTALALLOWSUBJ_TOOT = TOTALALLOWSUBJ_TOOT;
                    OT.TOTALRDSUBJ_TOOT = TOTALRDSUBJ_TOOT;
                    OT.TOTALSHIFTSUBJ_TOOT = TOTALSHIFTSUBJ_TOOT;

                    logSub = DateTime.Now;
                    // OT.ISCPF is false when CUSTOMID, lower-cased and trimmed, is "workmen", and
                    // true otherwise. For workmen it is set back to true after the OT call, just
                    // before ProcessWorkMenCapping.
                    if (CUSTOMID != null && CUSTOMID.ToLower().Trim() == "workmen")
                        OT.ISCPF = false;
                    else
                        OT.ISCPF = true;

                    OTSTART = System.DateTime.Now;
                    OT.COMPANYOTTABLE = COMPANYOTTABLE;
                    OT.lib = lib;
                    // Com gets the current transaction before it is handed to OT, so OT is given a
                    // Com that already carries this run's TRANSACTIONS.
                    Com.TRANSACTIONS = TRANSACTIONS;
                    OT.Com = Com;
                    OT.BATCH_GROUP = _BATCH_GROUP;
                    OT.PROFILECODE = _PROFILECODE;
                    OT.RELOADBASIC = _RELOADBASIC;
                    OT.SCRIPT_RUN = _SCRIPT_RUN;
                    OT.TRIAL_RUN = _TRIAL_RUN;
                    OT.LINK_LEAVE = LINK_LEAVE;
                    OT.AUTO_BAOT = Auto_BAOT;
                    OT.FUND_CLASS = FUND_CLASS;
                    OT.BASEOTPREVIOUSSALARY = BASEOTPREVIOUSSALARY;
                    OT.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                    OT.NEXRATE = NEXRATE;
                    OT.NEXRATE_LOCAL = NEXRATE_LOCAL;
                    OT.FCURR_CODE = _FCURR_CODE;
                    OT.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                    OT.WORKINGHOURS = WORKINGHOURS;
                    OT.CTYPE = CTYPE;
                    OT.USERID = USERID;
                    OT.ALENCASH = ALEncashCode;
                    OT.IsOtFormulaCustomize = IsOtFormulaCustomize;
                    OT.OTALLOWCODE = OTALLWCODE;
                    OT.SubjectToOverTime_L = SubjectToOverTime_L;
                    OT.SalaryComponent = SalaryComponentOverTime;
                    OT.SalaryComponent_L = SalaryComponentOverTime_L;

                    // After OT.GeneratePayTransaction, only the first bppList entry receives
                    // OT.IsBackPay. A null or empty list is left untouched.
                    OT.GeneratePayTransaction(_CTYPE);
                    if (bppList != null && bppList.Count > 0)
                        bppList[0].IsBackPay = OT.IsBackPay;

                    sb.Append(SetLog("Over Time"));

                    // With a positive ceiling, the limit is chosen in this order: a setup paycode
                    // list first, then the company capping VALUE, then _OT_HRS_CEILING itself.
                    // With no positive ceiling, GRP.OT_MAX_RESULT is set to 1 without calling OT.
                    if (_OT_HRS_CEILING > 0)
                    {
                        logSub = DateTime.Now;
                        double OtMaxHour = 0;
                        bool hasCompanyCategory = false;

                        // The company capping record is loaded by company code. After MoveNext,
                        // its VALUE becomes OtMaxHour and hasCompanyCategory is set. If no record
                        // loads, both keep their defaults of 0 and false.
                        if (IS_CUSTOM_COMPANY_OT_CAPPING)
                        {
                            _CUSTOM_COMPANY_OT_CAPPING wcs = new _CUSTOM_COMPANY_OT_CAPPING(CONNECTIONS, TRANSACTIONS);
                            wcs.ClearDataSet();
                            if (wcs.LoadByKey(_COMPANYCODE))
                            {
                                wcs.MoveNext();
                                hasCompanyCategory = true;
                                OtMaxHour = wcs.VALUE;
                            }
                        }
                        // Check if OT_MAX_RESULT customize for specific paycode 
                        string paycodeListForOtMaxResult = "";
                        // The shared setup object may still hold the row loaded by the earlier
                        // key, so it is cleared before it loads the paycode list key.
                        if (_setup != null && _setup.RowCount > 0)
                            _setup.ClearDataSet();
                        // The paycode list is comma-separated, and each entry is trimmed, so "OT1,
                        // OT2" gives ["OT1", "OT2"]. If the lookup fails or the stored value is
                        // null or empty, no paycode list is used.
                        if (_setup.LoadByKey("ePayroll", "ot_capping_paycode_list"))
                            paycodeListForOtMaxResult = _setup.VALUE;
                        if(!string.IsNullOrEmpty(paycodeListForOtMaxResult))
                        {
                            // Empty entries are kept: a value of "OT1," splits into "OT1" and "",
                            // and the second entry is trimmed to an empty string that stays in the
                            // list.
                            List<string> salOtMaxResult = paycodeListForOtMaxResult.Split(',').Select(x => x.Trim()).ToList();
                            // When a paycode list exists, the call takes _OT_HRS_CEILING, not the
                            // company capping value, even if a capping record was found.
                            GRP.OT_MAX_RESULT = OT.ComputeCustomOTMaxEmployee(_OT_HRS_CEILING,salOtMaxResult);
                        }
                        else if (hasCompanyCategory)
                        {
                            GRP.OT_MAX_RESULT = OT.ComputeOTMaxEmployee(OtMaxHour);
                        }
                        else
                        {
                            GRP.OT_MAX_RESULT = OT.ComputeOTMaxEmployee(_OT_HRS_CEILING);
                        }
                            
                        sb.Append(SetLog("Compute OT Ceiling"));
                    }
                    else GRP.OT_MAX_RESULT = 1;

                    // These totals add OT's period start-to-end spans to whatever they already
                    // hold.
                    TOTALCAL_OT += OT.CALOTENDPERIODDATE - OT.CALOTSTARTPERIODDATE;
                    TOTALPRO_OT += OT.OTENDPERIODDATE - OT.OTSTARTPERIODDATE;
                    OTEND = System.DateTime.Now;
                }
                // For workmen, capping by CATEGORY runs after the OT call. bIsComputeAmount is
                // then turned off on both GRP and OT, so GRP.GeneratePayTransaction later runs
                // with it false.
                if (CUSTOMID != null && CUSTOMID.ToLower().Trim() == "workmen")
                {
                    OT.ISCPF = true;
                    OT.ProcessWorkMenCapping(CATEGORY);
                    GRP.bIsComputeAmount = false;
                    OT.bIsComputeAmount = false;
                }

                // OT allowances run only when CUSTOMID6 is "OTALLW" and otAlwList has entries.
                // Rows with code "OTALLW" and rows with code "OTALLW_L" are handled as two
                // separate sets.
                if (CUSTOMID6 != null && CUSTOMID6 == "OTALLW" && otAlwList != null && otAlwList.Count > 0)
                {
                    double tOtalot = 0;
                    double totalamt = 0;

                    List<OTAllowance> checkotAlwList = otAlwList.FindAll(p => p.AllowanceCode == "OTALLW");
                    if (checkotAlwList != null && checkotAlwList.Count() > 0)
                    {
                        // Without import breakdown, the rows are summed into one call. For
                        // example, rows with rate 10 and frequency 2, and rate 5 and frequency 4,
                        // give tOtalot 15 and totalamt 10×2 + 5×4 = 40. With breakdown, there are
                        // two calls instead: (10, 20) and (5, 20).
                        if (!importBreakDown)
                        {
                            for (int i = 0; i < checkotAlwList.Count; i++)
                            {
                                tOtalot = tOtalot + checkotAlwList[i].OTRate;
                                totalamt = totalamt + (checkotAlwList[i].OTRate * checkotAlwList[i].Frequency);
                            }
                            OT.ProcessOTAllowance(tOtalot, totalamt, "OTALLW");
                        }
                        else
                        {
                            for (int i = 0; i < checkotAlwList.Count; i++)
                            {
                                OT.ProcessOTAllowance(checkotAlwList[i].OTRate, (checkotAlwList[i].OTRate * checkotAlwList[i].Frequency), "OTALLW");
                            }
                        }
                    }
                    List<OTAllowance> checkotAlwList_L = otAlwList.FindAll(p => p.AllowanceCode == "OTALLW_L");
                    if (checkotAlwList_L != null && checkotAlwList_L.Count() > 0)
                    {
                        // Both sums are reset before the "OTALLW_L" rows, so the totals of the
                        // "OTALLW" rows do not add into this second set.
                        tOtalot = 0;
                        totalamt = 0;
                        if (!importBreakDown)
                        {
                            for (int i = 0; i < checkotAlwList_L.Count; i++)
                            {
                                tOtalot += checkotAlwList_L[i].OTRate;
                                totalamt += (checkotAlwList_L[i].OTRate * checkotAlwList_L[i].Frequency);
                            }
                            OT.ProcessOTAllowance(tOtalot, totalamt, "OTALLW_L");
                        }
                        else
                        {
                            for (int i = 0; i < checkotAlwList_L.Count; i++)
                            {
                                OT.ProcessOTAllowance(checkotAlwList_L[i].OTRate, (checkotAlwList_L[i].OTRate * checkotAlwList_L[i].Frequency), "OTALLW_L");
                            }
                        }
                    }
                }
                // The guarantee step runs only in cycle "E", and the VPC step only in cycle "S"
                // with the current BASESALARY. Each also needs its own setup flag read at the top.
                if (GuaranteeOT == "1" && CYCLE == "E")
                    OT.ComputeGuaranteeOTAmtEmployee();
                if (CustomizeVPC == "1" && CYCLE == "S")
                    OT.ComputeCustomizeVPC(BASESALARY);
                // OT's CPF wages are added only after the capping, allowance, guarantee and VPC
                // steps, so whatever those steps leave in OT's wage fields is included in the
                // accumulators.
                CPFWAGE += OT.CPFWAGE;
                CPFAWWAGE += OT.CPFAWWAGE;
                CPFORDWAGE += OT.CPFORDWAGE;
                NMSOWAGE += OT.MSOWAGE;
                FCPFWAGE += OT.FCPFWAGE;
                FCPFAWWAGE += OT.FCPFAWWAGE;
                FCPFOWWAGE += OT.FCPFOWWAGE;

                AllLeaves.CustomizeCompany = CUSTOMIZE_COMPANY;
                AllLeaves.dGrossRateAllowance = dGrossRateAllowance;
                AllLeaves.PUBLIC_HOLIDAY = PUBLIC_HOLIDAY;
                AllLeaves.FREQUENCY = FREQUENCY;
                AllLeaves.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                AllLeaves.EncahsAdjustType = EncahsAdjustType;


                // ISCPF is set back to true before the career allowance add-on. It keeps that
                // value and is passed to GRP.ISCPF later.
                ISCPF = true;
                ProcessCareerAllowanceAddon();

                // Weekly ad hoc cycles 1 to 5 skip this step. Otherwise leave by pay period runs
                // in cycle "E", for any status other than "AC", for one customization company, or
                // in a semi-monthly "M" cycle. A non-blank NplCycle must also equal CYCLE, and the
                // step runs only while bProcessLeaveByPayPeriod is false.
                if (WeeklyAdHoc == "1" && (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5"))
                {

                }
                else if ((CYCLE == "E") || EMPSTATUS != "AC" || (CUSTOMIZE_COMPANY == "LORREVEX") || (IS_SEMI_MTH == "T" && CYCLE == "M"))
                {
                    if (NplCycle.Trim() != string.Empty)
                    {
                        if (NplCycle == CYCLE)
                        {
                            logSub = DateTime.Now;
                            if (!bProcessLeaveByPayPeriod)
                            {
                                ProcessLeaveByPayPeriod();
                                sb.Append(SetLog("Process Leave by Pay Period"));
                            }
                        }
                    }
                    else
                    {
                        logSub = DateTime.Now;
                        if (!bProcessLeaveByPayPeriod)
                        {
                            ProcessLeaveByPayPeriod();
                            sb.Append(SetLog("Process Leave by Pay Period"));
                        }
                    }
                }

                // Nsp is loaded for every run that reaches this block. It takes its salary from
                // Basic.BASESALARY and its day-work-per-week as text, and LEAVESTART is stamped
                // partway through the setup.
                Nsp.COUNTRY = _COUNTRY;
                Nsp.EMP_NO = EMPCODE;
                Nsp.PROFIELCODE = PROFILECODE;
                Nsp.PAYTYPE = PAY_TYPE;
                Nsp.PAY_GROUP = PAY_GROUP;
                Nsp.NEWSALARY = Basic.BASESALARY;
                Nsp.LOGIN_PERIOD = PERIOD;
                Nsp.DAYWORKPERWEEK = DAY_WORK_PERWEEK.ToString();
                Nsp.DAILY_RATE = DAILYRATE;
                Nsp.HOULY_RATE = HOURLYRATE;
                Nsp.HIRED_DATE = HIRED_DATE;
                Nsp.TRIAL_RUN = _TRIAL_RUN;
                Nsp.DEPARTMENT = DEPARTMENT;
                Nsp.COSTCENTER = COSTCENTER;
                Nsp.CATEGORY = CATEGORY;
                Nsp.COMPANY = COMPANY;
                Nsp.FCURR_CODE = FCURR_CODE;
                Nsp.CPFREFERENCE = EMPLOYER_CPF_REF;
                Nsp.BATCH_GROUP = BATCH_GROUP;
                Nsp.LASTMTHSALARY = LASTMTHSALARY;
                LEAVESTART = System.DateTime.Now;
                Nsp._EMPLOYER_CPF_REF = _EMPLOYER_CPF_REF;
                Nsp.NEXRATE = NEXRATE;
                Nsp.FCURR_CODE = FCURR_CODE;
                Nsp.TRANS_CURR_CODE = FCURR_CODE;
                Nsp.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
                Nsp.NEXRATE_LOCAL = NEXRATE_LOCAL;
                Nsp.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                Nsp.F_CURR_CODE = FCURR_CODE;
                Nsp.RELOADBASIC = RELOADBASIC;
                Nsp.IsCurrencyPO = IsCurrencyPO;
                Nsp.PERIOD = PERIOD;

                // Linked leave transfer applies to blank, "LV" or "MED" runs with LINK_LEAVE "T"
                // while basic is reloaded. Here status "NH" is also excluded, and the company
                // clause needs semi-monthly pay. ProcessOtherCode is set whenever this inner
                // branch is entered, even when an NplCycle mismatch stops Process_LVTFR, and that
                // flag later starts the other-code loop.
                if ((CTYPE == "" || CTYPE == "LV" || CTYPE == "MED") && LINK_LEAVE == "T" && _RELOADBASIC)
                {
                    if (WeeklyAdHoc == "1" && (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5"))
                    {

                    }
                    else if (CYCLE == "E" || (EMPSTATUS != "AC" && EMPSTATUS != "NH") || (CUSTOMIZE_COMPANY == "LORREVEX" && IS_SEMI_MTH == "T") || (IS_SEMI_MTH == "T" && CYCLE == "M"))
                    {
                        logSub = DateTime.Now;
                        ProcessOtherCode = true;
                        if (NplCycle.Trim() != string.Empty)
                        {
                            if (NplCycle.Trim() == CYCLE)
                                Process_LVTFR();
                        }
                        else
                            Process_LVTFR();
                        sb.Append(SetLog("Process Leave (C/L)"));
                    }

                    // NSP processing runs only when no AL encash method is set.
                    if (ALEncahsMethod == string.Empty)
                    {
                        logSub = DateTime.Now;
                        Nsp.ProcessNSP_2022Sep();
                        sb.Append(SetLog("Process NSP"));
                    }
                }

                // This check does not depend on the linked leave block above. When both conditions
                // hold, ProcessNSP_2022Sep is called a second time in the same run.
                if (CUSTOMID == "PROCESSNSP" && _RELOADBASIC)
                {
                    if (ALEncahsMethod == string.Empty)
                    {
                        logSub = DateTime.Now;
                        Nsp.ProcessNSP_2022Sep();
                        sb.Append(SetLog("Process NSP"));
                    }
                }

                // Medical claims on normal runs need linked claims and reloaded basic. A non-empty
                // ClaimProcessCycle limits them to the matching cycle, while an empty one lets
                // every cycle run them.
                if ((CTYPE == "" || CTYPE == "MED") && _LINK_CLAIM != "N" && _RELOADBASIC)
                {
                    logSub = DateTime.Now;

                    AllLeaves.BATCH_GROUP = _BATCH_GROUP;
                    AllLeaves.SCRIPT_RUN = _SCRIPT_RUN;
                    AllLeaves.TRIAL_RUN = _TRIAL_RUN;
                    AllLeaves.RELOADBASIC = _RELOADBASIC;
                    AllLeaves.DAYS_PER_USER = DAYS_PER_USER;
                    AllLeaves.EMPSTATUS = EMPSTATUS;
                    AllLeaves.EncahsAdjustType = EncahsAdjustType;

                    if (ClaimProcessCycle != string.Empty)
                    {
                        if (ClaimProcessCycle == CYCLE)
                            AllLeaves.MedicalClaim();
                    }
                    else
                        AllLeaves.MedicalClaim();

                    sb.Append(SetLog("Medical Claim"));
                }

                AllLeaves.CustomizeCompany = CUSTOMIZE_COMPANY;
                AllLeaves.EmploymentType = EmploymentType;
                AllLeaves.HOULRY_TYPE = _PAY_TYPE;
                AllLeaves.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                AllLeaves.TENURE_SERV = TENURE_SERV;
                AllLeaves.NEXRATE_LOCAL = NEXRATE_LOCAL;
                AllLeaves.EncahsAdjustType = EncahsAdjustType;

                // Cycle "B" skips leave generation entirely. For an X-month employee with X-month
                // enabled, AllLeaves.ALLOWANCESUBNPL is set to zero. Otherwise
                // AllLeaves.NPLALLOWANCESUB takes this class's ALLOWANCESUBNPL.
                if (CYCLE != "B")
                {
                    logSub = DateTime.Now;
                    if (XMONTH_EMPLOYEE && XMONTH_ENABLED)
                        AllLeaves.ALLOWANCESUBNPL = 0;
                    else
                        AllLeaves.NPLALLOWANCESUB = ALLOWANCESUBNPL;
                    AllLeaves.SubjectToNoPayLeave_L = SubjectToNoPayLeave_L;
                    AllLeaves.BATCH_GROUP = _BATCH_GROUP;
                    AllLeaves.SCRIPT_RUN = _SCRIPT_RUN;
                    AllLeaves.TRIAL_RUN = _TRIAL_RUN;
                    AllLeaves.RELOADBASIC = _RELOADBASIC;
                    AllLeaves.DAYS_PER_USER = DAYS_PER_USER;
                    AllLeaves.EMPSTATUS = EMPSTATUS;
                    AllLeaves.EncahsAdjustType = EncahsAdjustType;
                    AllLeaves.SalaryComponent = SalaryComponentLeave;
                    AllLeaves.SalaryComponent_L = SalaryComponentLeave_L;
                    AllLeaves.NplCycle = NplCycle;

                    // Full leave generation runs for cycles "E" and "S", for any status other than
                    // "AC", for one company in "E" or "M", and for another company in cycles 1 to
                    // 5. Any other "M" cycle uses the mid-month variant. FIX_ALLOWANCE_SUBNPLAMT
                    // is updated only on the full path and otherwise stays at the zero set at the
                    // top.
                    if (CYCLE == "E" || CYCLE == "S" || EMPSTATUS != "AC" || (CUSTOMIZE_COMPANY == "LORREVEX" && (CYCLE == "E" || CYCLE == "M")) || (CUSTOMIZE_COMPANY == "RES" && (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")))
                    {
                        AllLeaves.GeneratePayTransaction(_CTYPE, LINK_LEAVE);
                        sb.Append(SetLog("Generate Leave"));

                        FIX_ALLOWANCE_SUBNPLAMT = AllLeaves.NPLALLOWANCESUB;
                    }
                    else if (CYCLE == "M")
                    {
                        AllLeaves.GeneratePayTransactionForMidMonth(_CTYPE, LINK_LEAVE);
                        sb.Append(SetLog("Generate Leave for Mid month"));
                    }
                }
                LEAVEEND = System.DateTime.Now;
            }

            // The NPL table is rebuilt only for linked leave. Otherwise NPL_TABLE keeps its
            // existing value, which is still passed to GRP and to the second ProAllow run.
            if (LINK_LEAVE == "T")
                NPL_TABLE = GetNplTable();

            // Bonus due is computed only for one customization company in cycle "E" or "M". It is
            // skipped for the two listed occupation codes and for employment type "HRCA".
            // EmploymentType may have been cleared earlier in this call.
            if (CUSTOMIZE_COMPANY == "LORREVEX" && (CYCLE == "E" || CYCLE == "M"))
            {
                logSub = DateTime.Now;
                ProAllow.EMP_TYPE = EmploymentType;
                ProAllow.OCCUPATION_CODE = OCCUPATIONCODE;

                if (OCCUPATIONCODE != "FASST" && OCCUPATIONCODE != "FCRM")
                {
                    if (EmploymentType != "HRCA")
                    {
                        BonusDueComputation();
                        sb.Append(SetLog("Compute Bonus Due"));
                    }
                }
            }

            // The other-code loop reads the profile's "OTH1" to "OTH15" parameters in order. A
            // non-blank NplCycle that differs from CYCLE breaks out on the first pass, so no codes
            // are processed.
            if (ProcessOtherCode)
            {
                _PPARA_PR pPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
                List<string> otherCodeTable = new List<string>();
                for (int indx = 1; indx <= 15; indx++)
                {
                    if (NplCycle.Trim() != string.Empty && NplCycle.Trim() != CYCLE)
                    {
                        break;
                    }
                    pPara.ClearTable();
                    if (pPara.LoadByKeyDistinct(PROFILECODE, "OTH" + indx.ToString()))
                    {
                        DataTable dt = pPara.GetDataSet.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                // Each row's first column is trimmed and upper-cased into
                                // _CLEAVE_CODE, and a blank value becomes "". Get_Leave_Day(true)
                                // takes no code argument and runs after _CLEAVE_CODE has been set
                                // for the row.
                                if (!string.IsNullOrEmpty(dt.Rows[j][0].ToString().Trim()))
                                    _CLEAVE_CODE = dt.Rows[j][0].ToString().Trim().ToUpper();
                                else
                                    _CLEAVE_CODE = "";

                                // otherCodeTable holds every code seen across all fifteen keys.
                                // Whether or not the list is empty, an unseen code is added and
                                // processed, and a repeat is skipped. For example, "LIEU" under
                                // both "OTH2" and "OTH7" is processed only once, and only the
                                // first blank code is processed.
                                if (otherCodeTable.Count() > 0)
                                {
                                    if (otherCodeTable.Contains(_CLEAVE_CODE))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        otherCodeTable.Add(_CLEAVE_CODE);
                                    }

                                }
                                else
                                {
                                    otherCodeTable.Add(_CLEAVE_CODE);
                                }
                                // For the "NONPLHOUR" customer ID, the NPLHOUR code is skipped
                                // before the company and employment-type rules below are checked.
                                if (CUSTOMID == "NONPLHOUR" && CLEAVE_CODE == "NPLHOUR")
                                {
                                    continue;
                                }

                                // For LORREVEX hourly employment types in cycle E or M, only ANNU and
                                // SICK are skipped, so NPL, NPLHOUR and ABSENT still go to
                                // Get_Leave_Day. Everyone else skips all five, because earlier
                                // steps handle them.
                                if (
                                    (CUSTOMIZE_COMPANY == "LORREVEX") &&
                                    ((EmploymentType == "HRRT" || EmploymentType == "HRCO" || EmploymentType == "HRNC" || EmploymentType == "HRFM" || EmploymentType == "HRGE") &&
                                    (CYCLE == "E" || CYCLE == "M")))
                                {
                                    if (_CLEAVE_CODE == "ANNU" || _CLEAVE_CODE == "SICK")
                                        continue;
                                }
                                else if (_CLEAVE_CODE == "NPL" || _CLEAVE_CODE == "ANNU" || _CLEAVE_CODE == "SICK" || _CLEAVE_CODE == "NPLHOUR" || _CLEAVE_CODE == "ABSENT")
                                {
                                    continue;
                                }
                                Get_Leave_Day(true);
                            }
                        }
                        // dt is replaced with an empty table after each key, and pPara.ClearTable
                        // runs at the top of each pass, so rows from one key are not reread under
                        // the next.
                        dt = new DataTable();
                    }
                }
            }
            //end of ProcessOtherCode

            logSub = DateTime.Now;

            // GRP receives the wage accumulators as they now stand, after the rest day and OT
            // additions, along with the subject totals and run settings. Its results replace these
            // fields after the call.
            GRP.FCPFWAGE = FCPFWAGE;
            GRP.FCPFAWWAGE = FCPFAWWAGE;
            GRP.FCPFOWWAGE = FCPFOWWAGE;
            GRP.TOTALALLOWSUBJ_TOOT = TOTALALLOWSUBJ_TOOT;
            GRP.TOTALRDSUBJ_TOOT = TOTALRDSUBJ_TOOT;
            GRP.TOTALSHIFTSUBJ_TOOT = TOTALSHIFTSUBJ_TOOT;

            GRP.CPFWAGE = CPFWAGE;
            GRP.CPFAWWAGE = CPFAWWAGE;
            GRP.CPFORDWAGE = CPFORDWAGE;

            GRP.MODIFYBASESALARY = MODIFYBASESALARY;
            GRP.NMSOWAGE = NMSOWAGE;
            GRP.NONCPFWAGE = NONCPFWAGE;

            GRP.ALLOWANCESUBNPL = ALLOWANCESUBNPL;
            GRP.ALLOWANCESUBGRP = ALLOWANCESUBGRP;
            GRP.NTSDFWAGE = NTSDFWAGE;
            GRP.ISCPF = ISCPF;
            GRP.NUNIONWAGE = NUNIONWAGE;
            GRP.NBONUSUNIONWAGE = NBONUSUNIONWAGE;

            GRP.COMPANYOTTABLE = COMPANYOTTABLE;
            GRP.COMPANYCODE = COMPANY;
            GRP.BATCH_GROUP = BATCH_GROUP;
            GRP.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            GRP.PROFILECODE = _PROFILECODE;
            GRP.RELOADBASIC = _RELOADBASIC;
            GRP.SCRIPT_RUN = _SCRIPT_RUN;
            GRP.TRIAL_RUN = _TRIAL_RUN;
            GRPSTART = System.DateTime.Now;
            GRP.DOB = DOB;
            ProAllow.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            ProAllow.Is_Found_Basic = Is_Found_Basic;
            ProAllow.Is_Found_Basic_Now = Is_Found_Basic_Now;

            GRP.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            GRP.Is_Found_Basic = Is_Found_Basic;
            GRP.Is_Found_Basic_Now = Is_Found_Basic_Now;

            GRP.BASEOTPREVIOUSSALARY = BASEOTPREVIOUSSALARY;
            GRP.LINK_LEAVE = LINK_LEAVE;
            GRP.CODE6 = _CODE6;
            GRP.USERID = USERID;
            GRP.CTYPE = CTYPE;
            GRP.ALENCASH = ALEncashCode;
            // Adjusted-basic runs give GRP the original base salary from Cpf. Otherwise
            // GRP.BASESALARY is not set in this method.
            if (IS_ADJ_BASIC == "T")
            {
                GRP.BASESALARY = Cpf.ORIGINAL_BASESALARY;
            }
            GRP.FUND_CLASS = FUND_CLASS;
            GRP.DO_SPEED_UP_CPF = DO_SPEED_UP_CPF;
            GRP.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            GRP.FCURR_CODE = FCURR_CODE;
            GRP.NEXRATE_LOCAL = NEXRATE_LOCAL;
            GRP.IsCurrencyPO = IsCurrencyPO;
            GRP.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            GRP.WORKINGHOURS = WORKINGHOURS;
            GRP.MID_MTH_PERCENT = MID_MTH_PERCENT;
            GRP.NPL_TABLE = NPL_TABLE;

            // The AL encash method and code are passed to GRP only when an encash code is set.
            // Otherwise GRP keeps whatever values it already holds.
            if (ALEncashCode != null && ALEncashCode.ToString() != "")
            {
                GRP.ALEncahsMethod = ALEncahsMethod;
                GRP.AlEncahsCode = ALEncashCode;
            }
            GRP.CustomizationCompany = CUSTOMIZE_COMPANY;
            GRP.EmploymentType = EmploymentType;
            GRP.DAILYRATE = DAILYRATE;
            GRP.HOURLYRATE = HOURLYRATE;

            GRP.IsOtFormulaCustomize = IsOtFormulaCustomize;
            GRP.OTALLOWCODE = OTALLWCODE;

            GRP.CustomizationCompany = CUSTOMIZE_COMPANY;
            GRP.CTYPE = CTYPE;
            GRP.TransferClaimProrateAllowance = TransferClaimProrateAllowance;
            GRP.listFixedAllowance = Fixed.listFixedAllowance;
            GRP.FormulaRateCode = FormulaRateCode;
            GRP.SalaryComponent = SalaryComponentOverTime;
            GRP.SalaryComponent_L = SalaryComponentOverTime_L;

            // OT's wage components are passed separately from the combined accumulators set above,
            // and GRP also gets the Restday object and the prorate settings.
            GRP.OT_CPFWAGE = OT.CPFWAGE;
            // OT_CPFORDWAGE is set from OT.CPFORDWAGE, the local ordinary wage.
            GRP.OT_CPFORDWAGE = OT.CPFORDWAGE;
            GRP.OT_CPFAWWAGE = OT.CPFAWWAGE;
            GRP.OT_FCPFWAGE = OT.FCPFWAGE;
            GRP.OT_FCPFOWWAGE = OT.FCPFOWWAGE;
            GRP.OT_FCPFAWWAGE = OT.FCPFAWWAGE;
            GRP.Restday = Restday;
            GRP.ProrateAllw = ProrateAllw;
            // The flag is cleared before the call. If GRP leaves it false, the NPL/OT and rest day
            // recalculations run in this method afterwards.
            GRP.reprocessRD_OT_Done_In_GRP = false;
            GRP.IS_USE_EMPLOYEE_WORKINGHOURS = IS_USE_EMPLOYEE_WORKINGHOURS;


            GRP.GeneratePayTransaction(_CTYPE);
            // ProratedAlwSubjectToRd takes the value GRP produced; it was zeroed at the top of the
            // method.
            ProratedAlwSubjectToRd = GRP.ProratedAlwSubjectToRd;

            // Outside Singapore, NCPFORDWAGE is replaced by GRP's figure. In Singapore it keeps
            // the value built up earlier in this method.
            if (COUNTRY != "SINGAPORE")
                NCPFORDWAGE = GRP.NCPFORDWAGE;

            sb.Append(SetLog("GRP Calculation"));
            logSub = DateTime.Now;

            TESTSTART = GRP.TESTSTART;
            TESTEND = GRP.TESTEND;

            GRPEND = System.DateTime.Now;
            // These fields are replaced by GRP's results, not added to, so GRP's figures become
            // the basis for the CPF step.
            CPFWAGE = GRP.CPFWAGE;
            CPFAWWAGE = GRP.CPFAWWAGE;
            CPFORDWAGE = GRP.CPFORDWAGE;
            NMSOWAGE = GRP.NMSOWAGE;
            NONCPFWAGE = GRP.NONCPFWAGE;
            ALLOWANCESUBNPL = GRP.ALLOWANCESUBNPL;
            ALLOWANCESUBGRP = GRP.ALLOWANCESUBGRP;
            NTSDFWAGE = GRP.NTSDFWAGE;
            NUNIONWAGE = GRP.NUNIONWAGE;
            NBONUSUNIONWAGE = GRP.NBONUSUNIONWAGE;
            FCPFWAGE = GRP.FCPFWAGE;
            FCPFAWWAGE = GRP.FCPFAWWAGE;
            FCPFOWWAGE = GRP.FCPFOWWAGE;
            NegativeAWWage = GRP.NegativeAWWage;

            CALCNPLOTGRPSTART = System.DateTime.Now;
            // CalGRPNPLOTMain("OTNPL") and the rest day recalculation run only when GRP did not do
            // that work itself. CalNPL_Recalculate runs in either case.
            if (!GRP.reprocessRD_OT_Done_In_GRP)
            {
                CalGRPNPLOTMain("OTNPL");
                CalGRP_RD_Recalculate(CTYPE);

            }
            CalNPL_Recalculate();
            CALCNPLOTGRPEND = System.DateTime.Now;
            CALCNPLOTGRP += CALCNPLOTGRPEND - CALCNPLOTGRPSTART;
            sb.Append(SetLog("Get OT CPF Wage"));

            logSub = DateTime.Now;
            PROALLOWSTART = System.DateTime.Now;
            ProAllow.BATCH_GROUP = _BATCH_GROUP;
            ProAllow.SCRIPT_RUN = _SCRIPT_RUN;
            ProAllow.TRIAL_RUN = _TRIAL_RUN;
            ProAllow.RELOADBASIC = _RELOADBASIC;
            ProAllow.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
            ProAllow.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            ProAllow.Is_Found_Basic = Is_Found_Basic;
            ProAllow.Is_Found_Basic_Now = Is_Found_Basic_Now;
            // Only one customization company hands bppList to ProAllow.
            if (CUSTOMIZE_COMPANY == "NIPPON")
                ProAllow.bpplist = bppList;
            ProAllow.listFixedAllowance = Fixed.listFixedAllowance;
            ProAllow.TransferClaimProrateAllowance = TransferClaimProrateAllowance;
            // ProAllow needs the same four-digit year and two-digit month split as Fixed, and the
            // same error is raised on a bad PERIOD.
            try
            {
                ProAllow.NYEAR = System.Convert.ToInt32(PERIOD.Substring(0, 4));
                ProAllow.NMONTH = System.Convert.ToInt32(PERIOD.Substring(4, 2));
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:6452). " + ex.Message);
            }


            // Adjusted-basic runs give ProAllow the original base salary from Cpf, matching what
            // GRP received.
            if (IS_ADJ_BASIC == "T")
            {
                ProAllow.BASESALARY = Cpf.ORIGINAL_BASESALARY;
            }
            ProAllow.NPL_TABLE = _NPL_TABLE;
            ProAllow.listServicePoint = Fixed.listServicePoint;

            ProAllow.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            ProAllow.FCURR_CODE = FCURR_CODE;
            ProAllow.IsCurrencyPO = IsCurrencyPO;
            ProAllow.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            ProAllow.DO_SPEED_UP_CPF = DO_SPEED_UP_CPF;

            ProAllow.ALLOWANCESUBGRP = ALLOWANCESUBGRP;
            ProAllow.NEXRATE_LOCAL = NEXRATE_LOCAL;
            ProAllow.EMPSTATUS = EMPSTATUS;
            ProAllow.ProrateAllw = ProrateAllw;
            // GRP gets ProrateAllw again after its own GeneratePayTransaction has already run, so
            // the value matters only to later uses of GRP.
            GRP.ProrateAllw = ProrateAllw;
            ProAllow.WORKINGHOURS = WORKINGHOURS;
            ProAllow.IS_USE_EMPLOYEE_WORKINGHOURS = IS_USE_EMPLOYEE_WORKINGHOURS;

            // This is the first ProAllow run. A second run with hire and termination dates follows
            // only for script runs that recalculate net wage.
            ProAllow.GeneratePayTransaction(_CTYPE);
            sb.Append(SetLog("Prorate Allowance"));

            PROALLOWEND = System.DateTime.Now;
            logSub = DateTime.Now;

            Cpf.NBONUSUNIONWAGE = GRP.NBONUSUNIONWAGE;
            Cpf.NUNIONWAGE = GRP.NUNIONWAGE;
            // The bonus union code is passed to Cpf only in cycle "B".
            if (CYCLE == "B")
            {
                Cpf.BUNIONCODE = BUNIONCODE;
            }
            Cpf.SDF_ALW = Fixed.SDF_ALW;
            Cpf.MSO_ALW = Fixed.MSO_ALW;
            Cpf.NegativeAWWage = NegativeAWWage;
            Cpf.ISENCRYPT = ISENCRYPT;
            // Wages are rounded to two places with midpoints away from zero: 0.125 becomes 0.13,
            // where banker's rounding would give 0.12. Cpf takes the underscored fields, together
            // with Basic's adjusted salary and accumulated value.
            Cpf.NCPFWAGE = Math.Round(_CPFWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NCPFAWWAGE = Math.Round(_CPFAWWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NCPFORDWAGE = Math.Round(_CPFORDWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NMSOWAGE = Math.Round(_NMSOWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.MODIFYBASESALARY = Math.Round(Basic.MODIFYBASESALARY, 2, MidpointRounding.AwayFromZero);
            Cpf.NACCUMNVC = Math.Round(Basic.NACCUMNVC, 2, MidpointRounding.AwayFromZero);


            // GetTotal is called right before the CpfNTOTAL_* totals and the NTOTAL_*_FREQ counts
            // are read into Cpf, so those values are computed before they are used.
            GetTotal();
            Cpf.NTOTAL_OT = Math.Round(CpfNTOTAL_OT, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_RD = Math.Round(CpfNTOTAL_RD, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_SHIFTALLOWANCE = Math.Round(CpfNTOTAL_SHIFTALLOWANCE, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_NPL = Math.Round(CpfNTOTAL_NPL, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_OT_FREQ = NTOTAL_OT_FREQ;
            Cpf.NTOTAL_RD_REQ = NTOTAL_RD_REQ;
            Cpf.NTOTAL_SHIFTALLOWANCE_FREQ = NTOTAL_SHIFTALLOWANCE_FREQ;
            Cpf.NTOTAL_NPL_FREQ = NTOTAL_NPL_FREQ;
            Cpf.NTOTAL_ABSENT_FREQ = NTOTAL_ABSENT_FREQ;

            // Cpf.BASIC takes the rounded MODIFYBASESALARY that was just set on Cpf, not Basic's
            // unrounded value.
            Cpf.BASIC = Cpf.MODIFYBASESALARY;
            Cpf.NUNIONWAGE = _NUNIONWAGE;
            Cpf.DAYSWORKPERMONTH = _DAYSWORKPERMONTH;
            Cpf.BATCH_GROUP = _BATCH_GROUP;
            Cpf.SCRIPT_RUN = _SCRIPT_RUN;
            Cpf.TRIAL_RUN = _TRIAL_RUN;
            Cpf.PROFILECODE = _PROFILECODE;
            Cpf.CODE5 = _CODE5;

            Cpf.FWL1TOFWL2 = _FWL1TOFWL2;
            Cpf.FWLCHGDATE = _FWLCHGDATE;
            Cpf.ENABLE_CFUND = _ENABLE_CFUND;
            Cpf.RELOADBASIC = _RELOADBASIC;
            Cpf.SALARYMODE = _SALARYMODE;
            Cpf.RECALC = _RECALC;
            Cpf.SET_FUNDS = _SET_FUNDS;
            Cpf.SET_FUNDS_WITH_TRANSFER = _SET_FUNDS_WITH_TRANSFER;
            Cpf._CTYPE = CTYPE;
            Cpf.NEXRATE = NEXRATE;
            Cpf.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Cpf.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Cpf.FCURR_CODE = FCURR_CODE;
            Cpf.TRANS_CURR_CODE = FCURR_CODE;
            Cpf.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;


            // Com's currency and found-basic settings are refreshed with the same values set
            // before the branch, just before CPF runs.
            Com.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Com.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Com.F_CURR_CODE = FCURR_CODE;
            Com.NEXRATE = NEXRATE;
            Com.Is_Found_Basic = Is_Found_Basic;
            Com.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;

            Cpf.Is_Found_Basic = Is_Found_Basic;
            Cpf.Is_Found_Basic_Now = Is_Found_Basic_Now;
            Cpf.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
            Cpf.NALLOWANCESUB_GRP = ALLOWANCESUBGRP;
            Cpf.ANNUALCODE = ANNUALCODE;

            Cpf.ACTUAL_FUND_LEVY = ACTUAL_FUND_LEVY;
            Cpf.CUSTOMID1 = Validation.CUSTOMID;
            Cpf.FCPFWAGE = FCPFWAGE;
            Cpf.FCPFAWWAGE = FCPFAWWAGE;
            Cpf.FCPFOWWAGE = FCPFOWWAGE;
            Cpf.CPF_BORNED_BY_ER = _CPF_BORNED_BY_ER;
            Cpf.CPF_BORNED_BY_EE = _CPF_BORNED_BY_EE;
            Cpf.LumpSumEeAdEr = LumpSumEeAndEr;
            Cpf.WORKER_TYPE = _WORKER_TYPE;
            Cpf.MIDMONTH_SDF = MIDMONTH_SDF;
            Cpf.DEDUCT_FUND = DEDUCT_FUND;
            Cpf.TenureService = TENURE_SERV;
            Cpf.NDAILYRATE = GRP.DAILYRATE;
            Cpf.dtDropCent = dtDropCent;
            Cpf.IsComputeBasic = IsComputeBasic;
            Cpf.NOTWAGE = OT.NOTWAGE;
            Cpf.FULL_CASUAL_PAYROLL = FULL_CASUAL_PAYROLL;
            Cpf.NVCPERCENT = Basic.NVCPERCENT;
            Cpf.NVCMAX = Basic.NVCMAX;


            // A bonus trial in cycle "B" whose main code fund is neither empty nor "N" treats the
            // whole bonus as additional wage. Variable bonuses then go to the additional ("A") or
            // ordinary ("O") wage. For example, bonus 1000, VARBONUS1 200 "A" and VARBONUS2 50 "O"
            // give NCPFWAGE 1250, NCPFAWWAGE 1200 and NCPFORDWAGE 50. When the fund is "N", they
            // are added to the rounded totals instead.
            if (CYCLE == "B")
            {
                if (_CTYPE == "BONUSTRIAL")
                {
                    if (Bonus_Special.MAIN_CODE_FUND != "N" && !string.IsNullOrEmpty(Bonus_Special.MAIN_CODE_FUND))
                    {
                        Cpf.NCPFWAGE = NBONUSWAGE;
                        Cpf.NCPFAWWAGE = NBONUSWAGE;
                        Cpf.NCPFORDWAGE = 0;
                    }

                    if (Bonus_Special.VARBONUS_CODE_FUND1 == "A")
                    {
                        Cpf.NCPFWAGE += Bonus_Special.VARBONUS1;
                        Cpf.NCPFAWWAGE += Bonus_Special.VARBONUS1;
                    }
                    if (Bonus_Special.VARBONUS_CODE_FUND1 == "O")
                    {
                        Cpf.NCPFWAGE += Bonus_Special.VARBONUS1;
                        Cpf.NCPFORDWAGE += Bonus_Special.VARBONUS1;
                    }
                    if (Bonus_Special.VARBONUS_CODE_FUND2 == "A")
                    {
                        Cpf.NCPFWAGE += Bonus_Special.VARBONUS2;
                        Cpf.NCPFAWWAGE += Bonus_Special.VARBONUS2;
                    }
                    if (Bonus_Special.VARBONUS_CODE_FUND2 == "O")
                    {
                        Cpf.NCPFWAGE += Bonus_Special.VARBONUS2;
                        Cpf.NCPFORDWAGE += Bonus_Special.VARBONUS2;
                    }
                }
                CPFSTART = System.DateTime.Now;
                Cpf.GeneratePayTransaction(_CTYPE);
                sb.Append(SetLog("CPF,Bank,Wages,YTD"));
                CPFEND = System.DateTime.Now;
                // After a cycle "B" CPF run, this class's employer and employee CPF pay fields are
                // zeroed. Other cycles leave them as they were.
                EMPLOYERCPFPAY = 0;
                EMPLOYEECPFPAY = 0;
            }
            else
            {
                CPFSTART = System.DateTime.Now;
                Cpf.GeneratePayTransaction(_CTYPE);

                CPFEND = System.DateTime.Now;
                sb.Append(SetLog("CPF,Bank,Wages,YTD"));
            }

            // Script runs that recalculate net wage run ProAllow a second time, this time with
            // hire and termination dates. Settings not reassigned here, such as
            // listFixedAllowance, keep the values from the first run, and Cpf.ReCalculateNetWage
            // follows.
            if (_SCRIPT_RUN && _RECALNETTWAGE)
            {
                logSub = DateTime.Now;
                PROALLOWSTART = System.DateTime.Now;
                ProAllow.BATCH_GROUP = _BATCH_GROUP;
                ProAllow.SCRIPT_RUN = _SCRIPT_RUN;
                ProAllow.TRIAL_RUN = _TRIAL_RUN;
                ProAllow.RELOADBASIC = _RELOADBASIC;
                ProAllow.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
                ProAllow.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                ProAllow.Is_Found_Basic = Is_Found_Basic;
                ProAllow.Is_Found_Basic_Now = Is_Found_Basic_Now;
                ProAllow.HIRED_DATE = HIRED_DATE;
                ProAllow.TERMINATION_DATE = TERMINATION_DATE;
                try
                {
                    ProAllow.NYEAR = System.Convert.ToInt32(PERIOD.Substring(0, 4));
                    ProAllow.NMONTH = System.Convert.ToInt32(PERIOD.Substring(4, 2));
                }
                catch (Exception ex)
                {
                    throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:6452). " + ex.Message);
                }

                ProAllow.ALLOWANCESUBGRP = ALLOWANCESUBGRP;
                ProAllow.NPL_TABLE = NPL_TABLE;
                ProAllow.WORKINGHOURS = WORKINGHOURS;
                ProAllow.IS_USE_EMPLOYEE_WORKINGHOURS = IS_USE_EMPLOYEE_WORKINGHOURS;
                ProAllow.GeneratePayTransaction(_CTYPE);
                PROALLOWEND = System.DateTime.Now;
                sb.Append(SetLog("Prorate Allowance"));

                logSub = DateTime.Now;
                Cpf.ReCalculateNetWage();
                sb.Append(SetLog("Recalculate Net Wage"));
            }

            //' MultiCurrency
            if (IsMultiCurrencySplit == "1")
            {
                if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                {
                    logSub = DateTime.Now;
                    Fixed.NETT_WAGE = Cpf.TOTAL_NETTWAGE;
                    Fixed.dtDropCent = dtDropCent;
                    if (Fixed.NETT_WAGE > 0)
                    {
                        Fixed.MulticurrencyCalc();
                    }
                    sb.Append(SetLog("Multi Currency Recalculate"));
                }
            }

            // The final CPF wages come back from Cpf, and the encash employee and ID from
            // AllLeaves, after every CPF and net wage step has run.
            NMSOWAGE = Cpf.NMSOWAGE;
            CPFWAGE = Cpf.NCPFWAGE;
            CPFORDWAGE = Cpf.NCPFORDWAGE;
            CPFAWWAGE = Cpf.NCPFAWWAGE;
            EMPLOYERCPF = Cpf.EMPLOYERCPFPAY;
            ENCASH_EMP_NO = AllLeaves.ENCASH_EMP_NO;
            ENCASH_ID = AllLeaves.ENCASH_ID;

            // Recalc runs add one summary row of Cpf totals. Each saved transaction table for this
            // period, cycle, employee and TRIAL_RAN is then copied into a display table. Daily
            // NPL, hourly NPL and absent rows share one table and differ only by TABLETYPE. Every
            // row starts with empty OLDVALUE and LASTOP and ROWSTATE "NORMAL".
            if (_RECALC)
            {
                logSub = DateTime.Now;

                DataRow dr = _TEMP_RESULTS.NewRow();
                dr["TOTALALLOWANCE"] = Cpf.NTOTALALLOW;
                dr["TOTALDEDUCTION"] = Cpf.NTOTALDEDUCT;
                dr["CPFEMPLOYEE"] = Cpf.TOTAL_CPFEMPLOYEE;
                dr["CPFEMPLOYER"] = Cpf.TOTAL_CPFEMPLOYER;
                dr["FWL"] = Cpf.TOTAL_FWL;
                dr["SDF"] = Cpf.TOTAL_SDF;
                dr["GROSSWAGE"] = Cpf.TOTAL_GROSSWAGE;
                dr["CPFWAGE"] = Cpf.TOTAL_CPF;
                dr["NETTWAGE"] = Cpf.TOTAL_NETTWAGE;
                dr["TOTALBONUS"] = Cpf.TOTAL_BONUS;
                _TEMP_RESULTS.Rows.Add(dr);

                _P_DTRXOT p_dtrxot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                if (p_dtrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    // Rewind puts the cursor on the first row. The loop then reads RowCount rows
                    // and advances with MoveNext after each one.
                    p_dtrxot.Rewind();
                    for (int i = 0; i < p_dtrxot.RowCount; i++)
                    {
                        dr = _TEMP_RESULTS_OT.NewRow();
                        dr["ID"] = p_dtrxot.ID.ToString();
                        dr["PAYCODE"] = p_dtrxot.PAYCODE.ToString();
                        // Rates show six decimals when Com.CODE6 trims to "6" and two otherwise.
                        // The "n" format uses the current culture and adds group separators, so
                        // 1234.5 shows as "1,234.50" under a culture that groups with commas.
                        if (!string.IsNullOrEmpty(Com.CODE6) && Com.CODE6.Trim() == "6")
                            dr["RATE"] = string.Format("{0:n6}", p_dtrxot.RATE);
                        else
                            dr["RATE"] = string.Format("{0:n2}", p_dtrxot.RATE);

                        dr["FREQUENCY"] = string.Format("{0:n2}", p_dtrxot.FREQUENCY);

                        dr["AMT_EE"] = string.Format("{0:n2}", p_dtrxot.AMT_EE);
                        dr["OLDVALUE"] = "";
                        dr["LASTOP"] = "";
                        dr["ROWSTATE"] = "NORMAL";
                        _TEMP_RESULTS_OT.Rows.Add(dr);
                        p_dtrxot.MoveNext();
                    }
                }
                p_dtrxot = null;

                _P_DTRXAW p_dtrxaw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (p_dtrxaw.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    p_dtrxaw.Rewind();
                    for (int i = 0; i < p_dtrxaw.RowCount; i++)
                    {
                        dr = _TEMP_RESULTS_ALLOWANCE.NewRow();
                        dr["ID"] = p_dtrxaw.ID.ToString();
                        dr["PAYCODE"] = p_dtrxaw.PAYCODE.ToString();
                        if (!string.IsNullOrEmpty(Com.CODE6) && Com.CODE6.Trim() == "6")
                            dr["RATE"] = string.Format("{0:n6}", p_dtrxaw.RATE);
                        else
                            dr["RATE"] = string.Format("{0:n2}", p_dtrxaw.RATE);

                        // Allowance rows also carry daily and hourly rates, which are shown at six
                        // decimals regardless of CODE6. They add the foreign amount, currency,
                        // exchange rate, NO, and HOURLY as "T" or "F" from ISHOURLYSTAFF.
                        dr["DAILYRATE"] = string.Format("{0:n6}", p_dtrxaw.DAILYRATE);
                        dr["HOURLYRATE"] = string.Format("{0:n6}", p_dtrxaw.HOURLYRATE);
                        dr["FREQUENCY"] = string.Format("{0:n2}", p_dtrxaw.FREQUENCY);
                        dr["AMT_EE"] = string.Format("{0:n2}", p_dtrxaw.AMT_EE);
                        dr["FAMOUNT_EE"] = string.Format("{0:n2}", p_dtrxaw.FAMOUNT_EE);
                        dr["FCURR_CODE"] = p_dtrxaw.FCURR_CODE;
                        dr["EXCHANGE_RATE"] = p_dtrxaw.EXCHANGE_RATE;
                        dr["NO"] = p_dtrxaw.NO;
                        dr["HOURLY"] = (ISHOURLYSTAFF ? "T" : "F");
                        dr["OLDVALUE"] = "";
                        dr["LASTOP"] = "";
                        dr["ROWSTATE"] = "NORMAL";
                        _TEMP_RESULTS_ALLOWANCE.Rows.Add(dr);
                        p_dtrxaw.MoveNext();
                    }
                }
                p_dtrxaw = null;

                _P_DTRXND p_dtrxnd = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                if (p_dtrxnd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    p_dtrxnd.Rewind();
                    for (int i = 0; i < p_dtrxnd.RowCount; i++)
                    {
                        dr = _TEMP_RESULTS_NPLABSENT.NewRow();
                        dr["ID"] = p_dtrxnd.ID.ToString();
                        dr["PAYCODE"] = p_dtrxnd.PAYCODE.ToString();
                        if (!string.IsNullOrEmpty(Com.CODE6) && Com.CODE6.Trim() == "6")
                            dr["RATE"] = string.Format("{0:n6}", p_dtrxnd.RATE);
                        else
                            dr["RATE"] = string.Format("{0:n2}", p_dtrxnd.RATE);

                        dr["FREQUENCY"] = string.Format("{0:n2}", p_dtrxnd.FREQUENCY);

                        dr["AMT_EE"] = string.Format("{0:n2}", p_dtrxnd.AMT_EE);
                        dr["TABLETYPE"] = "NPLDAILY";
                        dr["OLDVALUE"] = "";
                        dr["LASTOP"] = "";
                        dr["ROWSTATE"] = "NORMAL";
                        _TEMP_RESULTS_NPLABSENT.Rows.Add(dr);
                        p_dtrxnd.MoveNext();
                    }
                }
                p_dtrxnd = null;

                _P_DTRXNH p_dtrxnh = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                if (p_dtrxnh.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    p_dtrxnh.Rewind();
                    for (int i = 0; i < p_dtrxnh.RowCount; i++)
                    {
                        dr = _TEMP_RESULTS_NPLABSENT.NewRow();
                        dr["ID"] = p_dtrxnh.ID.ToString();
                        dr["PAYCODE"] = p_dtrxnh.PAYCODE.ToString();
                        if (!string.IsNullOrEmpty(Com.CODE6) && Com.CODE6.Trim() == "6")
                            dr["RATE"] = string.Format("{0:n6}", p_dtrxnh.RATE);
                        else
                            dr["RATE"] = string.Format("{0:n2}", p_dtrxnh.RATE);

                        dr["FREQUENCY"] = string.Format("{0:n2}", p_dtrxnh.FREQUENCY);

                        dr["AMT_EE"] = string.Format("{0:n2}", p_dtrxnh.AMT_EE);
                        dr["TABLETYPE"] = "NPLHOUR";
                        dr["OLDVALUE"] = "";
                        dr["LASTOP"] = "";
                        dr["ROWSTATE"] = "NORMAL";
                        _TEMP_RESULTS_NPLABSENT.Rows.Add(dr);
                        p_dtrxnh.MoveNext();
                    }
                }
                p_dtrxnh = null;

                _P_DTRXAS p_dtrxas = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (p_dtrxas.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    p_dtrxas.Rewind();
                    for (int i = 0; i < p_dtrxas.RowCount; i++)
                    {
                        dr = _TEMP_RESULTS_NPLABSENT.NewRow();
                        dr["ID"] = p_dtrxas.ID.ToString();
                        dr["PAYCODE"] = p_dtrxas.PAYCODE.ToString();
                        if (!string.IsNullOrEmpty(Com.CODE6) && Com.CODE6.Trim() == "6")
                            dr["RATE"] = string.Format("{0:n6}", p_dtrxas.RATE);
                        else
                            dr["RATE"] = string.Format("{0:n2}", p_dtrxas.RATE);

                        dr["FREQUENCY"] = string.Format("{0:n2}", p_dtrxas.FREQUENCY);
                        dr["AMT_EE"] = string.Format("{0:n2}", p_dtrxas.AMT_EE);
                        dr["TABLETYPE"] = "ABSENT";
                        dr["OLDVALUE"] = "";
                        dr["LASTOP"] = "";
                        dr["ROWSTATE"] = "NORMAL";
                        _TEMP_RESULTS_NPLABSENT.Rows.Add(dr);
                        p_dtrxas.MoveNext();
                    }
                }
                p_dtrxas = null;

                _P_DTRXSF p_dtrxsf = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                if (p_dtrxsf.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    p_dtrxsf.Rewind();
                    for (int i = 0; i < p_dtrxsf.RowCount; i++)
                    {
                        dr = _TEMP_RESULTS_SHIFT.NewRow();
                        dr["ID"] = p_dtrxsf.ID.ToString();
                        dr["PAYCODE"] = p_dtrxsf.PAYCODE.ToString();
                        if (!string.IsNullOrEmpty(Com.CODE6) && Com.CODE6.Trim() == "6")
                            dr["RATE"] = string.Format("{0:n6}", p_dtrxsf.RATE);
                        else
                            dr["RATE"] = string.Format("{0:n2}", p_dtrxsf.RATE);

                        dr["FREQUENCY"] = string.Format("{0:n2}", p_dtrxsf.FREQUENCY);

                        dr["AMT_EE"] = string.Format("{0:n2}", p_dtrxsf.AMT_EE);
                        dr["OLDVALUE"] = "";
                        dr["LASTOP"] = "";
                        dr["ROWSTATE"] = "NORMAL";
                        _TEMP_RESULTS_SHIFT.Rows.Add(dr);
                        p_dtrxsf.MoveNext();
                    }
                }
                p_dtrxsf = null;

                _P_DTRXRD p_dtrxrd = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (p_dtrxrd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    p_dtrxrd.Rewind();
                    for (int i = 0; i < p_dtrxrd.RowCount; i++)
                    {
                        dr = _TEMP_RESULTS_RESTDAY.NewRow();
                        dr["ID"] = p_dtrxrd.ID.ToString();
                        dr["PAYCODE"] = p_dtrxrd.PAYCODE.ToString();
                        // The inner if/else is complete, so the else below belongs to the CODE6
                        // test. With CODE6 "6", one customization company still shows rest day
                        // rates at two decimals; without it, every company gets two.
                        if (!string.IsNullOrEmpty(Com.CODE6) && Com.CODE6.Trim() == "6")
                            if (CUSTOMIZE_COMPANY == "TPL")
                            {
                                dr["RATE"] = string.Format("{0:n2}", p_dtrxrd.RATE);
                            }
                            else
                            {
                                dr["RATE"] = string.Format("{0:n6}", p_dtrxrd.RATE);
                            }
                        else
                            dr["RATE"] = string.Format("{0:n2}", p_dtrxrd.RATE);

                        dr["FREQUENCY"] = string.Format("{0:n2}", p_dtrxrd.FREQUENCY);

                        dr["AMT_EE"] = string.Format("{0:n2}", p_dtrxrd.AMT_EE);
                        dr["OLDVALUE"] = "";
                        dr["LASTOP"] = "";
                        dr["ROWSTATE"] = "NORMAL";
                        _TEMP_RESULTS_RESTDAY.Rows.Add(dr);
                        p_dtrxrd.MoveNext();
                    }
                }
                p_dtrxrd = null;
                sb.Append(SetLog("Recalculate Dispaly Result"));
            }


            // The last-month negative net wage step runs at the end of every call that gets this
            // far. The early returns for a zero bonus or a missing claim skip it.
            CustomizeProcess.TRANSACTIONS = TRANSACTIONS;
            CustomizeProcess.processLastMonthNegativeNettWage(PERIOD, PERIODENDDATE, CYCLE, EMPCODE, TERMINATION_DATE);
        }

    }
}
