/*
 * Works out an employee's basic pay for a payroll run and hands it to the other calculators, with
 * all database work on the shared CONNECTIONS and TRANSACTIONS. GetEmployeeBasic loads the
 * employee's currency and IDR exchange rate and reads career salaries. It then chooses between the
 * career salary and the amount already stored in the wage table, applies script-formula overrides,
 * writes BASIC and statutory rows through Com.UpdateWages, and copies the results into Basic, OT,
 * AllLeaves, Restday, Fixed, ProAllow, Cpf, GRP and Bonus_Special. UpdateBasicHeaders and
 * DoSpecial read the rates and salaries it leaves in shared fields. DoBonus either runs
 * Bonus_Special to get the bonus wage or totals stored allowance rows.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Configuration;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {

        /// <summary>
        /// Basic comes from the career salary when bReload is true, basic isn't transferred,
        /// Com.LAST_PAYMENT_DATE_STATUS is false and the pay type doesn't start with D or H. In
        /// every other case it comes from the BASIC wage row already in the table. The results go
        /// into shared fields such as BASESALARY, FREQUENCY, DAILYRATE and HOURLYRATE, which later
        /// calculators read.
        /// </summary>
        public void GetEmployeeBasic(bool bReload)
        {
            double amt = 0, freq = 0;
            // SM is created on each call and set to null at the end, so script formula lookups are
            // available only within this method.
            this.SM = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            // Supplies the named values bound to the db.GetParamSyntax() placeholders in the
            // wage-table queries below.
            System.Collections.Generic.Dictionary<string, dynamic> param = new System.Collections.Generic.Dictionary<string, dynamic> { };
            param.Add("EMPCODE", EMPCODE);
            param.Add("PERIOD", PERIOD);
            param.Add("CYCLE", CYCLE);
            param.Add("TRIAL_RUN", TRIAL_RAN.ToString());
            Lorrerex.PayrollCore.DataAccess._EMPLOYEE empbasic = new Lorrerex.PayrollCore.DataAccess._EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._EXRATE Exrate = new Lorrerex.PayrollCore.DataAccess._EXRATE(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._MESSAGELOG messagelog = new Lorrerex.PayrollCore.DataAccess._MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            empbasic.LoadByKey(EMPCODE);
            FCURR_CODE = empbasic.FCURR_CODE.Trim();
            EXPATRIATE = empbasic.EXPATRIATE;
            // Only expatriate values "T" and "N" take part in the IDR conversion. For any other
            // value the salaries below are never multiplied by EXCHANGE_RATE.
            if (EXPATRIATE == "T" || EXPATRIATE == "N")
            {
                // With no currency code, a PROCESS message is logged and the rate is forced to 0,
                // so no conversion is applied further down.
                if (_FCURR_CODE == "")
                {
                    messagelog.AddNew();
                    messagelog.MSG = "CURRENCY CODE NOT FOUND. PLEASE SET IN EMPLOYMENT: EMPCODE [" + EMPCODE + "] @ CalculateEmpTrxValue() - INDONESIA COMPUTATAION";
                    messagelog.TRANSTAMP = System.DateTime.Now;
                    messagelog.PERIOD = PERIOD;
                    messagelog.CYCLE = CYCLE;
                    messagelog.TABLE_NAME = "EMPMISC TABLE";
                    messagelog.TRANSTYPE = "PROCESS";
                    messagelog.Save(2);
                    // Each branch logs at most one message per call, so the logger is dropped
                    // after its single save.
                    messagelog = null;
                    EXCHANGE_RATE = 0;
                }
                else
                {
                    // The rate is looked up from the employee's currency to IDR for this PERIOD.
                    // If no row is found, EXCHANGE_RATE keeps the value it already held, and only
                    // a value of 0 leads to the log below.
                    if (Exrate.LoadByKey(_FCURR_CODE, "IDR", PERIOD))
                        EXCHANGE_RATE = Convert.ToDouble(Exrate.EX_RATE);
                    if (EXCHANGE_RATE == 0)
                    {
                        messagelog.AddNew();
                        messagelog.MSG = "EXCHANGE RATE ZERO. PLEASE SET IN EXCHANGE RATE SETUP: EMPCODE [" + EMPCODE + "] @ CalculateEmpTrxValue() - INDONESIA COMPUTATAION";
                        messagelog.TRANSTAMP = System.DateTime.Now;
                        messagelog.PERIOD = PERIOD;
                        messagelog.CYCLE = CYCLE;
                        messagelog.TABLE_NAME = "EMPMISC TABLE";
                        messagelog.TRANSTYPE = "PROCESS";
                        messagelog.Save(2);
                        messagelog = null;
                    }
                }
            }
            // The career "NEW" figure becomes ORIGINALBASESALARY, and the "LAST" figure serves as
            // both last-month and previous salary.
            this.ORIGINALBASESALARY = Basic.GetBasicSalaryFromCareer("NEW");
            this.LASTMTHSALARY = Basic.GetBasicSalaryFromCareer("LAST");
            this.BASEPREVIOUSSALARY = this.LASTMTHSALARY;
            this.PAYMENTDATE = Basic.PAYMENTDATE;
            //CPF
            Cpf.ORIGINAL_BASESALARY = ORIGINALBASESALARY;
            // Cpf.ORIGINAL_BASESALARY is captured just before this step, so it keeps the
            // unconverted amount. Worked example: a career salary of 1,000 at rate 15,000 becomes
            // 15,000,000 in each of the four salary fields.
            if ((EXPATRIATE == "T" || EXPATRIATE == "N") && EXCHANGE_RATE > 0)
            {
                ORIGINALBASESALARY = ORIGINALBASESALARY * EXCHANGE_RATE;
                BASEPREVIOUSSALARY = BASEPREVIOUSSALARY * EXCHANGE_RATE;
                LASTMTHSALARY = LASTMTHSALARY * EXCHANGE_RATE;
                LAST2MTHSALARY = LAST2MTHSALARY * EXCHANGE_RATE;
                PAYMENTDATE = Basic.PAYMENTDATE;
            }
            // MVC figures are read only for Singapore and after the conversion step, so they are
            // never multiplied by the rate.
            if (COUNTRY == "SINGAPORE")
            {
                NEW_MVC = Basic.GetBasicSalaryFromCareer("NEW_MVC");
                OLD_MVC = Basic.GetBasicSalaryFromCareer("OLD_MVC");
            }
            // Unlike Cpf.ORIGINAL_BASESALARY, the tax salary is taken after conversion.
            Cpf.ORIGINAL_TAX_SALARY = ORIGINALBASESALARY;
            // Uses the run's connection and transaction, so the flag update and wage reads below
            // belong to the same transaction.
            Lorrerex.DbUtil.DbConnect db = new Lorrerex.DbUtil.DbConnect();
            db.dbConn = CONNECTIONS;
            db.dbTrans = TRANSACTIONS;
            db.DbSource = 1;
            eSolution.ePayroll.DAL.PHtrxDAL PHtrxDAL = new eSolution.ePayroll.DAL.PHtrxDAL();
            eSolution.ePayroll.BO.PHtrx iPHtrx = new eSolution.ePayroll.BO.PHtrx();
            // ADJ_BASIC is "T" when basic is adjusted and not reloaded, or when basic is
            // transferred on a pay type not starting with D or H (an empty pay type counts as
            // neither). && binds tighter than ||. The same test reappears below to replace the
            // salary with the stored amount.
            if (IS_ADJ_BASIC == "T" && !RELOADBASIC || _TRANSFERBASIC && (_PAY_TYPE.Length <= 0 || !(_PAY_TYPE.Substring(0, 1).Trim() == "D" || _PAY_TYPE.Substring(0, 1).Trim() == "H")))
            {
                iPHtrx.ADJ_BASIC = "T";
            }
            else
            {
                iPHtrx.ADJ_BASIC = "F";
            }
            iPHtrx.Period.Value = PERIOD;
            iPHtrx.Cycle.Code = CYCLE;
            iPHtrx.EMPCODE = EMPCODE;
            // Is_process is set only when the TriggerTurboProcess app setting equals "1"; if the
            // setting is absent, Is_process is left untouched.
            if(System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null &&
                System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                iPHtrx.Is_process = true;
            }

            // Runs unconditionally, before basic is chosen, so the stored flag reflects the test
            // above on every call.
            PHtrxDAL.Update_IsAdjBasic(iPHtrx, db);
            if (bReload && !(this._TRANSFERBASIC) && !Com.LAST_PAYMENT_DATE_STATUS && (_PAY_TYPE.Length <= 0 || !(_PAY_TYPE.Substring(0, 1).Trim() == "D" || _PAY_TYPE.Substring(0, 1).Trim() == "H")))
            {
                BASESALARY = ORIGINALBASESALARY;
                // For a BONUS calculation outside cycle "B", frequency is taken from the stored
                // BASIC row for this period, cycle and trial run. If that row is absent,
                // _FREQUENCY keeps its earlier value.
                if (this.CTYPE == "BONUS" && this.CYCLE != "B")
                {
                    Lorrerex.PayrollCore.DataAccess._P_HTRX HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
                    if (HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    {
                        _DAYSWORKPERMONTH = HTRX.FREQUENCY;
                        _FREQUENCY = _DAYSWORKPERMONTH;
                    }
                }
            }
            else
            {
                // Cycles "M" and "E" read the single BASIC wage row of that cycle. Any other cycle
                // sums AMT_EE and FREQUENCY over every cycle of the period; for example, 2,000,000
                // in one cycle plus 500,000 in another gives 2,500,000. AMT_EE passes through
                // DoEncryptDecrypt or DoSumDecrypt inside the SQL.
                if (CYCLE == "M" || CYCLE == "E")
                {
                    db.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM " + this.tablename + "" +
                           " WHERE EMPCODE=" + db.GetParamSyntax() + "EMPCODE AND PERIOD=" + db.GetParamSyntax() + "PERIOD AND CYCLE=" + db.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'", true, ref amt, param);
                    db.ExecuteScalar("SELECT FREQUENCY FROM " + this.tablename + "" +
                           " WHERE EMPCODE=" + db.GetParamSyntax() + "EMPCODE AND PERIOD=" + db.GetParamSyntax() + "PERIOD AND CYCLE=" + db.GetParamSyntax() + "CYCLE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'", true, ref freq, param);
                }
                else
                {
                    db.ExecuteScalar("SELECT SUM(" + DoSumDecrypt(this.tablename + ".AMT_EE") + ")AMT_EE FROM " + this.tablename +
                           " WHERE EMPCODE=" + db.GetParamSyntax() + "EMPCODE AND PERIOD=" + db.GetParamSyntax() + "PERIOD AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'", true, ref amt, param);
                    db.ExecuteScalar("SELECT sum(FREQUENCY) FROM " + this.tablename + "" +
                           " WHERE EMPCODE=" + db.GetParamSyntax() + "EMPCODE AND PERIOD=" + db.GetParamSyntax() + "PERIOD AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'", true, ref freq, param);
                }
                
                db = null;

                // When not reloading and LAST_PAYMENT_DATE_STATUS is set for a non-D/H pay type,
                // the stored amount and frequency are discarded.
                if (!this._RELOADBASIC && (Com.LAST_PAYMENT_DATE_STATUS && (_PAY_TYPE.Length <= 0 || !(_PAY_TYPE.Substring(0, 1).Trim() == "D" || _PAY_TYPE.Substring(0, 1).Trim() == "H"))))
                {
                    amt = 0;
                    freq = 0;
                }
                // A reload under process type "2" for a D or H pay type also zeroes both values.
                // Frequency 0 then makes the D/H products further down come out as 0.
                if (this.PROCESSTYPE == "2" && this._RELOADBASIC && _PAY_TYPE.Length > 0 && (_PAY_TYPE.Substring(0, 1).Trim() == "D" || _PAY_TYPE.Substring(0, 1).Trim() == "H"))
                {
                    amt = 0;
                    freq = 0;
                }

                this._BASESALARY = amt;
                this._FREQUENCY = freq;
                // Days worked per month mirrors the frequency just read or zeroed.
                this._DAYSWORKPERMONTH = this._FREQUENCY;
            }
            db = null;
            // The script's BASIC formula overrides basic only when its result is nonzero, so a
            // script cannot force basic to zero this way.
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE) != 0)
            {
                this._BASESALARY = SM.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
                this._ORIGINALBASESALARY = SM.GetValueFromFormulaCode("BASIC", EMPCODE, PERIOD, CYCLE);
            }
            // Com.DAYS_PER_USER must be set before GetEmployeeDailyRate runs on Com.
            Com.DAYS_PER_USER = DAYS_PER_USER;
            // Both rates are derived from ORIGINALBASESALARY before the adjusted-basic replacement
            // below, so that replacement changes the salary but not these rates.
            DAILYRATE = Com.GetEmployeeDailyRate(ORIGINALBASESALARY, Init.HRSWORKPERDAY, Init.WKDAYVALUE, Init.NWKMONTH, Init.WORKDAYFIRSTHALF, Init.WORKDAYSECONDHALF, Init.LASTMTHNDAYS, Init.DAYSWORKPERWEEK, Init.HRSWORKPERYEAR);

            HOURLYRATE = Com.GetEmployeeHourlyRate(ORIGINALBASESALARY, "BASIC", Init.MONTHPERYEAR, Init.HRSWORKPERYEAR, Init.HRSWORKPERDAY,Init.ALLOWANCESUBNPL);
            // Uses the same condition as the ADJ_BASIC flag stored earlier, so the stored flag and
            // this replacement agree.
            if ((IS_ADJ_BASIC == "T" && !RELOADBASIC) || (_TRANSFERBASIC && (_PAY_TYPE.Length <= 0 || !(_PAY_TYPE.Substring(0, 1).Trim() == "D"
                || _PAY_TYPE.Substring(0, 1).Trim() == "H"))))
            {
                // amt is still 0 on the reload path, since nothing is read there, so an adjusted
                // basic is taken from amt only when not reloading.
                ORIGINALBASESALARY = amt;
                BASESALARY = amt;
                _BASESALARY = amt;
            }
            //DAILY RATE
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
            {
                // Nonzero script results for DAILY_RATE and HOURLY_RATE replace the computed rates
                // before the D and H pay lines below use them.
                DAILYRATE = SM.GetValueFromFormulaCode("DAILY_RATE", EMPCODE, PERIOD, CYCLE);
            }
            //HOURLY RATE
            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE) != 0)
            {
                HOURLYRATE = SM.GetValueFromFormulaCode("HOURLY_RATE", EMPCODE, PERIOD, CYCLE);
            }
            if (COUNTRY == "INDONESIA")
            {
                // Rounds to whole units with halves away from zero: 1,234.5 becomes 1,235. The D,
                // H and S branches below reassign _BASESALARY after this step, and their products
                // are not rounded.
                _BASESALARY = Math.Round(_BASESALARY, 0, MidpointRounding.AwayFromZero);
            }
            // Daily pay: basic is frequency times daily rate, for example 20 × 150,000 =
            // 3,000,000, written as the BASIC row. Pay types other than D, H and S write no BASIC
            // row here.
            if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "D")
            {
                _BASESALARY = _FREQUENCY * DAILYRATE;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _BASESALARY, 0, Basic.DEPT, Basic.COSTCENTER, Basic.CATEG, Basic.COMPANY,
                            _EMPLOYER_CPF_REF, "", FCURR_CODE, FCURR_CODE, 1, 0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            }
            else if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "H")
            {
                // Hourly pay: for example, 160 hours × 25,000 = 4,000,000.
                _BASESALARY = _FREQUENCY * HOURLYRATE;
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _BASESALARY, 0, Basic.DEPT, Basic.COSTCENTER, Basic.CATEG, Basic.COMPANY,
                            _EMPLOYER_CPF_REF, "", FCURR_CODE, FCURR_CODE, 1, 0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            }
            else if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "S")
            {
                // For pay type S, basic is recomputed from the daily rate only when not reloading
                // and frequency is positive. Otherwise the _BASESALARY already chosen is written
                // unchanged.
                if (!bReload && _FREQUENCY > 0)
                {
                    _BASESALARY = _FREQUENCY * DAILYRATE;
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _BASESALARY, 0, Basic.DEPT, Basic.COSTCENTER, Basic.CATEG, Basic.COMPANY,
                                _EMPLOYER_CPF_REF, "", FCURR_CODE, FCURR_CODE, 1, 0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
                }
                else
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _BASESALARY, 0, Basic.DEPT, Basic.COSTCENTER, Basic.CATEG, Basic.COMPANY,
                            _EMPLOYER_CPF_REF, "", FCURR_CODE, FCURR_CODE, 1, 0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            }
            //ADVANCE
            if (_CTYPE == "ADV")
            {
                // An advance run writes BASIC with a zero amount, and this call comes after any
                // BASIC write above.
                Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, 0, 0, Basic.DEPT, Basic.COSTCENTER
                   , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1,
                               0, 0, 0, 0, "", "", 0, 0, _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            }

            // JKK, JKM and JPK rows are written for every employee with a zero amount, -1 in the
            // position where BASIC passes 0, zero rates and their own descriptions.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "JKK", -1, 0, 0, Basic.DEPT, Basic.COSTCENTER
            , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1,
                        0, 0, 0, 0, "", "JAMINAN KECELAKAAN KERJA", 0, 0, 0, 0, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);

            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "JKM", -1, 0, 0, Basic.DEPT, Basic.COSTCENTER
               , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1,
                           0, 0, 0, 0, "", "JAMINAN KEMATIAN", 0, 0, 0, 0, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);


            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "JPK", -1, 0, 0, Basic.DEPT, Basic.COSTCENTER
               , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1,
                           0, 0, 0, 0, "", "IURAN KESEHATAN", 0, 0, 0, 0, 0, 0, 0, 0, _FREQUENCY, _TRIAL_RUN, BATCH_GROUP);
            Basic.PROCESSTRANSFER = PROCESSTRANSFER;
            // For H and D pay types, Basic receives the hourly or daily rate instead of the
            // monthly salary.
            if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "H")
                Basic.BASESALARY = HOURLYRATE;
            else if (_PAY_TYPE.Length > 0 && _PAY_TYPE.Substring(0, 1).Trim() == "D")
                Basic.BASESALARY = DAILYRATE;
            else
                Basic.BASESALARY = ORIGINALBASESALARY;

            Basic.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
            Basic.FREQUENCY = this.FREQUENCY;
            Basic.DAILYRATE = this.DAILYRATE;
            Basic.HOURLYRATE = this.HOURLYRATE;


            // Fixed takes ORIGINALBASESALARY whatever IS_ADJ_BASIC holds.
            Fixed.BASESALARY = this.ORIGINALBASESALARY;

            // When basic is adjusted, OT, AllLeaves and Restday get the unconverted career salary
            // captured before conversion, not the replaced amount.
            if (IS_ADJ_BASIC == "T")
            {
                OT.BASESALARY = Cpf.ORIGINAL_BASESALARY;
                OT.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
                OT.LASTMTHSALARY = LASTMTHSALARY;
                AllLeaves.BASESALARY = Cpf.ORIGINAL_BASESALARY;
                AllLeaves.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
                AllLeaves.LASTMTHSALARY = this.LASTMTHSALARY;
                Restday.BASESALARY = Cpf.ORIGINAL_BASESALARY;
                Restday.LASTMTHSALARY = this.LASTMTHSALARY;
                Restday.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
            }
            else
            {
                OT.BASESALARY = this.ORIGINALBASESALARY;
                OT.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
                OT.LASTMTHSALARY = LASTMTHSALARY;
                AllLeaves.BASESALARY = this.ORIGINALBASESALARY;
                AllLeaves.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
                AllLeaves.LASTMTHSALARY = this.LASTMTHSALARY;
                Restday.BASESALARY = this.ORIGINALBASESALARY;
                Restday.LASTMTHSALARY = this.LASTMTHSALARY;
                Restday.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
            }

            ProAllow.BASESALARY = ORIGINALBASESALARY;
            ProAllow.BASEPREVIOUSSALARY = BASEPREVIOUSSALARY;

            // Bonus_Special.NEWSALARYCAREER set just after this is overwritten again by DoSpecial
            // and by DoBonus on reload.
            Cpf.BASESALARY = this.BASESALARY;
            Bonus_Special.NEWSALARYCAREER = ORIGINALBASESALARY;

            GRP.BASESALARY = ORIGINALBASESALARY;
            GRP.BASEPREVIOUSSALARY = this.BASEPREVIOUSSALARY;
            // LAST2MTHSALARY isn't loaded in this method; it passes on whatever it held,
            // multiplied by the rate when conversion applied.
            GRP.LAST2MTHSALARY = LAST2MTHSALARY;

            SM = null;

        }

        /// <summary>
        /// Writes the current DAILYRATE and HOURLYRATE as DAILY_RATE and HOURLY_RATE rows with
        /// frequency 0. The values are whatever GetEmployeeBasic last left in those fields.
        /// </summary>
        protected void UpdateBasicHeaders()
        {
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "DAILY_RATE", 0, this.DAILYRATE, 0, Basic.DEPT, Basic.COSTCENTER
                    , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, this._TRIAL_RUN, BATCH_GROUP);
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "HOURLY_RATE", 0, this.HOURLYRATE, 0, Basic.DEPT, Basic.COSTCENTER
                    , Basic.CATEG, Basic.COMPANY, this._EMPLOYER_CPF_REF, "", this.FCURR_CODE, this.FCURR_CODE, 1, 0, 0, 0, 0, "", "DESCRIPTION", 0, 0, 0, 0, 0, 0, 0, 0, 0, this._TRIAL_RUN, BATCH_GROUP);
        }

        /// <summary>
        /// Fills Bonus_Special and runs it, then fills GRP and runs it. ISCPF is false while GRP is
        /// set up and true afterwards.
        /// </summary>
        protected void DoSpecial()
        {
            Bonus_Special.NBONUSWAGE = (System.Double)this._NBONUSWAGE;
            Bonus_Special.OLDSALARYCAREER = this.BASEPREVIOUSSALARY;
            // Here NEWSALARYCAREER takes BASESALARY, replacing the ORIGINALBASESALARY that
            // GetEmployeeBasic stored.
            Bonus_Special.NEWSALARYCAREER = this.BASESALARY;
            Bonus_Special.BONUS_AMT = this.BONUS_AMT;
            Bonus_Special.BONUS_PAYMENT = this.BONUS_PAYMENT;
            Bonus_Special.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
            Bonus_Special.ALLOW_CODE = this.SCODE;
            Bonus_Special.COMPANY_CODE = this.COMPANY;
            Bonus_Special.DEPARTMENT_CODE = this.DEPARTMENT;
            Bonus_Special.CATEGORY_CODE = this.CATEGORY;
            Bonus_Special.COST_CENTRE_CODE = this.COSTCENTER;
            Bonus_Special.FCURR_CODE = this.FCURR_CODE;

            Bonus_Special.PROFILECODE = this._PROFILECODE;
            Bonus_Special.BATCH_GROUP = _BATCH_GROUP;
            Bonus_Special.LINK_LEAVE = _LINK_LEAVE;
            Bonus_Special.CODE5 = _CODE5;
            Bonus_Special.SCRIPT_RUN = _SCRIPT_RUN;
            Bonus_Special.TRIAL_RUN = _TRIAL_RUN;
            Bonus_Special.RELOADBASIC = RELOADBASIC;
            Bonus_Special.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Bonus_Special.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Bonus_Special.F_CURR_CODE = FCURR_CODE;
            Bonus_Special.NEXRATE = NEXRATE;
            Bonus_Special.FCURR_CODE = FCURR_CODE;
            Bonus_Special.PAY_GROUP = PAY_GROUP;
            // Bonus_Special generates its transactions before GRP is configured.
            Bonus_Special.GeneratePayTransaction(_CTYPE);


            // Lowered so the GRP.ISCPF copy below is false. It is restored to true only after GRP
            // finishes, so an exception in either generator leaves it false.
            ISCPF = false;

            GRP.PAY_GROUP = PAY_GROUP;
            GRP.CPFWAGE = this.CPFWAGE;
            GRP.CPFAWWAGE = this.CPFAWWAGE;
            GRP.CPFORDWAGE = this.CPFORDWAGE;

            GRP.NMSOWAGE = this.NMSOWAGE;
            GRP.NONCPFWAGE = this.NONCPFWAGE;
            GRP.ALLOWANCESUBNPL = this.ALLOWANCESUBNPL;
            GRP.ALLOWANCESUBGRP = this.ALLOWANCESUBGRP;
            GRP.NTSDFWAGE = this.NTSDFWAGE;
            GRP.ISCPF = this.ISCPF;
            GRP.NUNIONWAGE = this.NUNIONWAGE;
            GRP.NBONUSUNIONWAGE = this.NBONUSUNIONWAGE;
            GRP.COMPANYOTTABLE = this.COMPANYOTTABLE;
            GRP.SCRIPT_RUN = this._SCRIPT_RUN;
            GRP.TRIAL_RUN = _TRIAL_RUN;
            GRP.BATCH_GROUP = _BATCH_GROUP;
            GRP.DOB = DOB;
            GRP.DAYS_PER_USER = DAYS_PER_USER;
            GRP.PRORATE_ALLW_FMLR = PRORATE_ALLW_FMLR;
            GRP.MODIFYBASESALARY = MODIFYBASESALARY;
            GRP.COMPANYCODE = COMPANY;
            // BATCH_GROUP is assigned twice, and this later value is the one GRP keeps.
            GRP.BATCH_GROUP = BATCH_GROUP;
            // The timestamp is taken before GRP generates its transactions.
            GRPSTART = DateTime.Now;
            GRP.USERID = USERID;
            GRP.CTYPE = CTYPE;
            GRP.ALENCASH = this.ALEncashCode;
            // Without an adjusted basic, GRP keeps the ORIGINALBASESALARY assigned in
            // GetEmployeeBasic.
            if (IS_ADJ_BASIC == "T")
            {
                GRP.BASESALARY = Cpf.ORIGINAL_BASESALARY;
            }

            GRP.FUND_CLASS = FUND_CLASS;
            GRP.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            GRP.FCURR_CODE = FCURR_CODE;
            GRP.NEXRATE_LOCAL = NEXRATE_LOCAL;
            GRP.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            GRP.MID_MTH_PERCENT = MID_MTH_PERCENT;
            // The encash method is passed only when the code is non-null and non-empty, while the
            // code itself is passed in every case.
            if (ALEncashCode != null && ALEncashCode.ToString() != "") GRP.ALEncahsMethod = ALEncahsMethod;
            GRP.AlEncahsCode = ALEncashCode;
            GRP.CustomizationCompany = CUSTOMIZE_COMPANY;
            GRP.listFixedAllowance = Fixed.listFixedAllowance;
            GRP.GeneratePayTransaction(_CTYPE);


            ISCPF = true;
        }

        //---------------------------------BONUS-------------------------------------
        protected void DoBonus()
        {
            // Sets NBONUSWAGE. On reload it comes from a full Bonus_Special calculation; otherwise
            // it is the stored allowance total for this period, cycle, employee and trial run.
            Lorrerex.PayrollCore.DataAccess._P_DTRXAW db = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            // Normalises a null user id number to an empty string.
            if (this._USERIDNUMBER == null) this._USERIDNUMBER = "";

            // Only a reload recomputes the bonus. The stored-total branch leaves GYEAR, GMONTH and
            // GDAY unchanged.
            if (RELOADBASIC)
            {
                Bonus_Special.OLDSALARYCAREER = this.BASEPREVIOUSSALARY;
                Bonus_Special.NEWSALARYCAREER = this.ORIGINALBASESALARY;
                Bonus_Special.ISMONTHLYSTAFF = Init.ISMONTHLYSTAFF;
                Bonus_Special.ALLOW_CODE = this.SCODE;
                Bonus_Special.BonusTable = this.BONUSTABLE;
                Bonus_Special.HIRED_DATE = this.HIRED_DATE;
                Bonus_Special.TERMINATION_DATE = this.TERMINATION_DATE;
                Bonus_Special.BONUS_CALC = this.BONUSCALC;
                Bonus_Special.NCUTOFF = this.NCUTOFF;
                Bonus_Special.SCHECKBOX1 = this.SCHECKBOX1;
                Bonus_Special.SCHECKBOX2 = this.SCHECKBOX2;
                Bonus_Special.SCHECKBOX3 = this.SCHECKBOX3;
                Bonus_Special.SCHECKBOX4 = this.SCHECKBOX4;
                Bonus_Special.SCHECKBOXHOSP = this.SCHECKBOXHOSP;
                Bonus_Special.CLDR_PRD_METHOD = this.SCLDR_PRD_METHOD;
                Bonus_Special.CORDERFIELD = this.CORDERFIELD;
                Bonus_Special.COMPANY_CODE = this.COMPANYCODE;
                Bonus_Special.COST_CENTRE_CODE = this.COSTCENTER;
                Bonus_Special.SECTION_CODE = this.SECTION_CODE;
                Bonus_Special.GRADE_CODE = this.GRADE_CODE;
                Bonus_Special.EMP_NAME = this.EMPNAME;
                Bonus_Special.PAY_TYPE = this.PAY_TYPE;
                Bonus_Special.DEPARTMENT_CODE = this.DEPARTMENT;
                Bonus_Special.BASESALARY = ORIGINALBASESALARY;
                Bonus_Special.BONUSEFFECTIVEDATE = this.BONUSEFFECTIVEDATE;
                Bonus_Special.LASTMTHSALARY = LASTMTHSALARY;
                Bonus_Special.TOTAL_SERVAMT = this.TOTAL_SERVAMT;
                Bonus_Special.OLD_MVC = this.OLD_MVC;
                Bonus_Special.NEW_MVC = this.NEW_MVC;
                Bonus_Special.BONUS_FACTOR = this.BONUS_FACTOR;
                Bonus_Special.CMAPFIELD = this.CMAPFIELD;
                Bonus_Special.JOB_GRADE_CODE = this.JOB_GRADE_CODE;
                Bonus_Special.CATEGORY_CODE = this.CATEGORY;
                Bonus_Special.CLASSIFICATION_CODE = this.CLASSIFICATION_CODE;
                Bonus_Special.USERID = this._OTHER_USERID;
                Bonus_Special.SCHECKBOXCONFIRM = this.CHECKBOXCONFIRM;
                Bonus_Special.CONFIRM_ON_DATE = this.CONFIRM_ON_DATE;
                Bonus_Special.VALUE = this.SVALUE;
                Bonus_Special.SPAYPERIOD = this.SPAYPERIOD;
                Bonus_Special.NWKMONTH = Init.NWKMONTH;
                Bonus_Special.PROFILECODE = this._PROFILECODE;
                Bonus_Special.FCURR_CODE = this._FCURR_CODE;
                Bonus_Special.BATCH_GROUP = BATCH_GROUP;
                Bonus_Special.LINK_LEAVE = _LINK_LEAVE;
                Bonus_Special.CODE5 = _CODE5;
                Bonus_Special.SCRIPT_RUN = _SCRIPT_RUN;
                Bonus_Special.TRIAL_RUN = _TRIAL_RUN;
                Bonus_Special.Com = Com;
                Bonus_Special.RELOADBASIC = RELOADBASIC;
                Bonus_Special.NEXRATE_LOCAL = NEXRATE_LOCAL;
                Bonus_Special.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
                Bonus_Special.F_CURR_CODE = FCURR_CODE;
                Bonus_Special.NEXRATE = NEXRATE;
                Bonus_Special.FCURR_CODE = FCURR_CODE;

                // VALUE "11" and "12" reload NEW_MVC and OLD_MVC into this object and pass the
                // reloaded value on to Bonus_Special.
                if (Bonus_Special.VALUE == "11")
                {
                    this.NEW_MVC = Basic.GetBasicSalaryFromCareer("NEW_MVC");
                    Bonus_Special.NEW_MVC = this.NEW_MVC;
                }
                if (Bonus_Special.VALUE == "12")
                {
                    this.OLD_MVC = Basic.GetBasicSalaryFromCareer("OLD_MVC");
                    Bonus_Special.OLD_MVC = this.OLD_MVC;
                }

                // VALUE "3" supplies the career "LAST" salary straight from Basic, without
                // exchange-rate conversion.
                if (Bonus_Special.VALUE == "3") Bonus_Special.LASTYEARSALARY = Basic.GetBasicSalaryFromCareer("LAST");
                // A null pay group is sent as an empty string.
                if (this._PAY_GROUP != null) Bonus_Special.PAY_GROUP = this._PAY_GROUP;
                else Bonus_Special.PAY_GROUP = "";
                Bonus_Special.GeneratePayTransaction(_CTYPE);
                // Reads the bonus wage and the year, month and day results back after generation.
                this.NBONUSWAGE = Bonus_Special.NBONUSWAGE;
                this._GYEAR = Bonus_Special.GYEAR;
                this._GMONTH = Bonus_Special.GMONTH;
                this._GDAY = Bonus_Special.GDAY;
            }
            else
            {
                // Sums allowance rows already stored for this period, cycle, employee and trial
                // run.
                this.NBONUSWAGE = (System.Double)db.LoadTotalAllowance(PERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            }
            db = null;
        }

    }
}
