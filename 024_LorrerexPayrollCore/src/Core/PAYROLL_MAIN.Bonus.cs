/*
 * Works out one employee's bonus wage and stores it in NBONUSWAGE, through two entry points that
 * differ only in how the bonus engine is run. When RELOADBASIC is true, each method copies the
 * employee's salary, date, code, currency and flag fields from this object onto the shared
 * Bonus_Special object. It then refreshes one career salary chosen by VALUE, runs the engine and
 * reads the results back. When RELOADBASIC is false, the engine is skipped and the wage is read
 * from stored allowance totals through _P_DTRXAW. Each timed step stamps logSub first and appends
 * a SetLog entry to sb after it.
 */
using System;
using Lorrerex.PayrollScript;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Standard bonus path, which runs Bonus_Special.GeneratePayTransaction. Besides the wage
        /// and the date parts, it copies SERVICE_DAY and LESS_LEAVE_TAKEN back onto this object.
        /// </summary>
        protected void DoBonus()
        {
            // The data-access object is created on both paths but used only when RELOADBASIC is
            // false.
            var d = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // A null user id number becomes an empty string; Bonus_Special.USERID is fed from
            // _OTHER_USERID instead.
            if (_USERIDNUMBER == null) _USERIDNUMBER = "";

            // Only this branch uses the engine, so every Bonus_Special property set below is left
            // untouched when RELOADBASIC is false.
            if (RELOADBASIC)
            {
                // Career salaries: the old one comes from BASEPREVIOUSSALARY, while the new one
                // and BASESALARY further down both come from ORIGINALBASESALARY.
                Bonus_Special.OLDSALARYCAREER = BASEPREVIOUSSALARY;
                Bonus_Special.NEWSALARYCAREER = ORIGINALBASESALARY;

                Bonus_Special.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
                Bonus_Special.ALLOW_CODE = SCODE;
                Bonus_Special.BonusTable = BONUSTABLE;
                Bonus_Special.HIRED_DATE = HIRED_DATE;
                Bonus_Special.TERMINATION_DATE = TERMINATION_DATE;
                Bonus_Special.BONUS_CALC = BONUSCALC;
                Bonus_Special.NCUTOFF = NCUTOFF;
                Bonus_Special.SCHECKBOX1 = SCHECKBOX1;
                Bonus_Special.SCHECKBOX2 = SCHECKBOX2;
                Bonus_Special.SCHECKBOX3 = SCHECKBOX3;
                Bonus_Special.SCHECKBOX4 = SCHECKBOX4;
                Bonus_Special.SCHECKBOXHOSP = SCHECKBOXHOSP;
                Bonus_Special.CLDR_PRD_METHOD = SCLDR_PRD_METHOD;
                Bonus_Special.CORDERFIELD = CORDERFIELD;
                Bonus_Special.COMPANY_CODE = COMPANYCODE;
                Bonus_Special.COST_CENTRE_CODE = COSTCENTER;
                Bonus_Special.SECTION_CODE = SECTION_CODE;
                Bonus_Special.GRADE_CODE = GRADE_CODE;
                Bonus_Special.EMP_NAME = EMPNAME;
                Bonus_Special.PAY_TYPE = PAY_TYPE;
                Bonus_Special.DEPARTMENT_CODE = DEPARTMENT;
                Bonus_Special.BASESALARY = ORIGINALBASESALARY;
                Bonus_Special.BONUSEFFECTIVEDATE = BONUSEFFECTIVEDATE;
                Bonus_Special.LASTMTHSALARY = LASTMTHSALARY;
                Bonus_Special.TOTAL_SERVAMT = TOTAL_SERVAMT;
                Bonus_Special.OLD_MVC = OLD_MVC;
                Bonus_Special.NEW_MVC = NEW_MVC;
                Bonus_Special.BONUS_FACTOR = BONUS_FACTOR;
                Bonus_Special.CMAPFIELD = CMAPFIELD;
                Bonus_Special.JOB_GRADE_CODE = JOB_GRADE_CODE;
                Bonus_Special.CATEGORY_CODE = CATEGORY;
                Bonus_Special.CLASSIFICATION_CODE = CLASSIFICATION_CODE;
                Bonus_Special.USERID = _OTHER_USERID;
                Bonus_Special.SCHECKBOXCONFIRM = CHECKBOXCONFIRM;
                Bonus_Special.AUTO_RELEASE = AUTO_RELEASE;
                Bonus_Special.CONFIRM_DUE_DATE = CONFIRM_DUE_DATE;
                Bonus_Special.CONFIRM_ON_DATE = CONFIRM_ON_DATE;
                Bonus_Special.VALUE = SVALUE;
                Bonus_Special.SPAYPERIOD = SPAYPERIOD;
                Bonus_Special.NWKMONTH = Init.NWKMONTH;
                Bonus_Special.PROFILECODE = _PROFILECODE;
                // A later assignment in this block replaces this with FCURR_CODE, so that is the
                // value Bonus_Special holds when the engine runs.
                Bonus_Special.FCURR_CODE = _FCURR_CODE;
                Bonus_Special.BATCH_GROUP = BATCH_GROUP;
                Bonus_Special.LINK_LEAVE = _LINK_LEAVE;
                Bonus_Special.CODE5 = _CODE5;
                Bonus_Special.SCRIPT_RUN = _SCRIPT_RUN;
                Bonus_Special.TRIAL_RUN = _TRIAL_RUN;
                Bonus_Special.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                Bonus_Special.Com = Com;
                // Always true at this point, since the enclosing branch is taken only when
                // RELOADBASIC is set.
                Bonus_Special.RELOADBASIC = RELOADBASIC;
                Bonus_Special.NEXRATE_LOCAL = NEXRATE_LOCAL;
                Bonus_Special.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                Bonus_Special.F_CURR_CODE = FCURR_CODE;
                Bonus_Special.NEXRATE = NEXRATE;
                Bonus_Special.FCURR_CODE = FCURR_CODE;
                Bonus_Special.SCHECKBOX1_DAYS = SCHECKBOX1_DAYS;
                Bonus_Special.SCHECKBOX2_DAYS = SCHECKBOX2_DAYS;
                Bonus_Special.SCHECKBOX3_DAYS = SCHECKBOX3_DAYS;
                Bonus_Special.SCHECKBOX4_DAYS = SCHECKBOX4_DAYS;
                Bonus_Special.SCHECKBOXHOSP_DAYS = SCHECKBOXHOSP_DAYS;

                // Starts the timer for the salary lookup logged as "Get Salary for Bonus".
                logSub = DateTime.Now;
                // VALUE "11" and "12" refresh NEW_MVC and OLD_MVC on this object from career
                // salary. The refreshed value is passed on to Bonus_Special as well.
                if (Bonus_Special.VALUE == "11")
                {
                    NEW_MVC = Basic.GetBasicSalaryFromCareer("NEW_MVC");
                    Bonus_Special.NEW_MVC = NEW_MVC;
                }
                if (Bonus_Special.VALUE == "12")
                {
                    OLD_MVC = Basic.GetBasicSalaryFromCareer("OLD_MVC");
                    Bonus_Special.OLD_MVC = OLD_MVC;
                }
                // VALUE "3" instead fills LASTYEARSALARY from the "LAST" career salary and leaves
                // the MVC fields as copied above.
                if (Bonus_Special.VALUE == "3") Bonus_Special.LASTYEARSALARY = Basic.GetBasicSalaryFromCareer("LAST");

                // A null pay group is passed on as an empty string, never as null.
                if (_PAY_GROUP != null) Bonus_Special.PAY_GROUP = _PAY_GROUP; else Bonus_Special.PAY_GROUP = "";
                sb.Append(SetLog("Get Salary for Bonus"));

                logSub = DateTime.Now;
                // Working days per year are taken as a 52-week year, so 5 days a week gives 260
                // and 5.5 gives 286.
                Bonus_Special.dNumberOfWorkingDays = Convert.ToDecimal(DAYSWORKPERWEEK * 52);
                // Every assignment above comes before this call, so Bonus_Special carries this
                // employee's data when the run starts.
                Bonus_Special.GeneratePayTransaction(_CTYPE);

                sb.Append(SetLog("Bonus Run"));
                // The engine's result becomes this object's bonus wage.
                NBONUSWAGE = Bonus_Special.NBONUSWAGE;

                // The year, month and day parts computed by the run are copied back along with the
                // service days and the leave deduction.
                _GYEAR = Bonus_Special.GYEAR;
                _GMONTH = Bonus_Special.GMONTH;
                _GDAY = Bonus_Special.GDAY;
                SERVICE_DAY = Bonus_Special.SERVICE_DAY;
                LESS_LEAVE_TAKEN = Bonus_Special.LESS_LEAVE_TAKEN;
            }
            else
            {
                // With no reload, the bonus wage is the stored allowance total for this period,
                // cycle and employee.
                NBONUSWAGE = d.LoadTotalAllowance(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            }

            // Drops the reference; nothing is closed or disposed here.
            d = null;
        }

        /// <summary>
        /// Formula-driven variant with the same setup as DoBonus. It calls ProcessByBonusFormula
        /// with drBonusByFormula and never sets dNumberOfWorkingDays. It reads back only the wage
        /// and the year, month and day parts, so SERVICE_DAY and LESS_LEAVE_TAKEN keep their
        /// earlier values.
        /// </summary>
        protected void DoBonusByFormula()
        {
            // Used only on the non-reload path, as in DoBonus.
            var d = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (_USERIDNUMBER == null) _USERIDNUMBER = "";

            // Skipping this branch leaves Bonus_Special as it was, and the wage then comes from
            // stored totals.
            if (RELOADBASIC)
            {
                Bonus_Special.OLDSALARYCAREER = BASEPREVIOUSSALARY;
                Bonus_Special.NEWSALARYCAREER = ORIGINALBASESALARY;

                Bonus_Special.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
                Bonus_Special.ALLOW_CODE = SCODE;
                Bonus_Special.BonusTable = BONUSTABLE;
                Bonus_Special.HIRED_DATE = HIRED_DATE;
                Bonus_Special.TERMINATION_DATE = TERMINATION_DATE;
                Bonus_Special.BONUS_CALC = BONUSCALC;
                Bonus_Special.NCUTOFF = NCUTOFF;
                Bonus_Special.SCHECKBOX1 = SCHECKBOX1;
                Bonus_Special.SCHECKBOX2 = SCHECKBOX2;
                Bonus_Special.SCHECKBOX3 = SCHECKBOX3;
                Bonus_Special.SCHECKBOX4 = SCHECKBOX4;
                Bonus_Special.SCHECKBOXHOSP = SCHECKBOXHOSP;
                Bonus_Special.CLDR_PRD_METHOD = SCLDR_PRD_METHOD;
                Bonus_Special.CORDERFIELD = CORDERFIELD;
                Bonus_Special.COMPANY_CODE = COMPANYCODE;
                Bonus_Special.COST_CENTRE_CODE = COSTCENTER;
                Bonus_Special.SECTION_CODE = SECTION_CODE;
                Bonus_Special.GRADE_CODE = GRADE_CODE;
                Bonus_Special.EMP_NAME = EMPNAME;
                Bonus_Special.PAY_TYPE = PAY_TYPE;
                Bonus_Special.DEPARTMENT_CODE = DEPARTMENT;
                Bonus_Special.BASESALARY = ORIGINALBASESALARY;
                Bonus_Special.BONUSEFFECTIVEDATE = BONUSEFFECTIVEDATE;
                Bonus_Special.LASTMTHSALARY = LASTMTHSALARY;
                Bonus_Special.TOTAL_SERVAMT = TOTAL_SERVAMT;
                Bonus_Special.OLD_MVC = OLD_MVC;
                Bonus_Special.NEW_MVC = NEW_MVC;
                Bonus_Special.BONUS_FACTOR = BONUS_FACTOR;
                Bonus_Special.CMAPFIELD = CMAPFIELD;
                Bonus_Special.JOB_GRADE_CODE = JOB_GRADE_CODE;
                Bonus_Special.CATEGORY_CODE = CATEGORY;
                Bonus_Special.CLASSIFICATION_CODE = CLASSIFICATION_CODE;
                Bonus_Special.USERID = _OTHER_USERID;
                Bonus_Special.SCHECKBOXCONFIRM = CHECKBOXCONFIRM;
                Bonus_Special.AUTO_RELEASE = AUTO_RELEASE;
                Bonus_Special.CONFIRM_DUE_DATE = CONFIRM_DUE_DATE;
                Bonus_Special.CONFIRM_ON_DATE = CONFIRM_ON_DATE;
                Bonus_Special.VALUE = SVALUE;
                Bonus_Special.SPAYPERIOD = SPAYPERIOD;
                Bonus_Special.NWKMONTH = Init.NWKMONTH;
                Bonus_Special.PROFILECODE = _PROFILECODE;
                // Replaced by FCURR_CODE further down in this block, so that value is the one in
                // effect during the run.
                Bonus_Special.FCURR_CODE = _FCURR_CODE;
                Bonus_Special.BATCH_GROUP = BATCH_GROUP;
                Bonus_Special.LINK_LEAVE = _LINK_LEAVE;
                Bonus_Special.CODE5 = _CODE5;
                Bonus_Special.SCRIPT_RUN = _SCRIPT_RUN;
                Bonus_Special.TRIAL_RUN = _TRIAL_RUN;
                Bonus_Special.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                Bonus_Special.Com = Com;
                Bonus_Special.RELOADBASIC = RELOADBASIC;
                Bonus_Special.NEXRATE_LOCAL = NEXRATE_LOCAL;
                Bonus_Special.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                Bonus_Special.F_CURR_CODE = FCURR_CODE;
                Bonus_Special.NEXRATE = NEXRATE;
                Bonus_Special.FCURR_CODE = FCURR_CODE;
                Bonus_Special.SCHECKBOX1_DAYS = SCHECKBOX1_DAYS;
                Bonus_Special.SCHECKBOX2_DAYS = SCHECKBOX2_DAYS;
                Bonus_Special.SCHECKBOX3_DAYS = SCHECKBOX3_DAYS;
                Bonus_Special.SCHECKBOX4_DAYS = SCHECKBOX4_DAYS;
                Bonus_Special.SCHECKBOXHOSP_DAYS = SCHECKBOXHOSP_DAYS;

                // Starts the timer for the career salary lookup.
                logSub = DateTime.Now;
                // VALUE "11" and "12" refresh NEW_MVC and OLD_MVC on this object from career
                // salary. The refreshed value is passed on to Bonus_Special as well.
                if (Bonus_Special.VALUE == "11")
                {
                    NEW_MVC = Basic.GetBasicSalaryFromCareer("NEW_MVC");
                    Bonus_Special.NEW_MVC = NEW_MVC;
                }
                if (Bonus_Special.VALUE == "12")
                {
                    OLD_MVC = Basic.GetBasicSalaryFromCareer("OLD_MVC");
                    Bonus_Special.OLD_MVC = OLD_MVC;
                }
                // Only VALUE "3" loads last year's salary.
                if (Bonus_Special.VALUE == "3") Bonus_Special.LASTYEARSALARY = Basic.GetBasicSalaryFromCareer("LAST");

                // Null pay group becomes an empty string.
                if (_PAY_GROUP != null) Bonus_Special.PAY_GROUP = _PAY_GROUP; else Bonus_Special.PAY_GROUP = "";
                sb.Append(SetLog("Get Salary for Bonus"));

                logSub = DateTime.Now;
                // The drBonusByFormula field is passed as it stands, and the engine runs on the
                // properties assigned above.
                Bonus_Special.ProcessByBonusFormula(drBonusByFormula);


                sb.Append(SetLog("Bonus Run"));
                // Only the wage and the date parts are copied back on this path.
                NBONUSWAGE = Bonus_Special.NBONUSWAGE;
                _GYEAR = Bonus_Special.GYEAR;
                _GMONTH = Bonus_Special.GMONTH;
                _GDAY = Bonus_Special.GDAY;
            }
            else
            {
                // Same fallback as DoBonus: the stored allowance total for PERIOD, CYCLE, EMPCODE
                // and TRIAL_RAN.
                NBONUSWAGE = d.LoadTotalAllowance(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            }

            // Releases the local reference only.
            d = null;
        }
    }
}
