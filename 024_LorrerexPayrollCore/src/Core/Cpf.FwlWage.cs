/*
 * Computes the monthly FWL levy for an employee and, when a PR approval falls in the pay period,
 * reworks the CPF wage figures instead. CalPayTrxFWL picks the path from FUND_LEVY and the PR
 * approval date: PR-type codes go to Process_Prorate_CPF_PR, and other levy codes go to
 * Check_FWL_Wage, which is called twice around FWLCHGDATE when the code changes inside the month.
 * Check_FWL_Wage copies the hire, termination, pass and PR dates into shared date-part fields.
 * DoStdFWL turns those into a day count DAY and the flags ISLEVY_MID, ISPRORATEFUND and
 * IS_FWL_CONVERT_PR, which later steps read back from the class fields. GETSDFWage and
 * GETCommFundWage separately total the employee amounts of allowance rows that carry a given flag.
 */
using System;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        //----< Sub-Routines >----------------------------------------------------
        protected double Check_FWL_Wage(string CTYPE, string FUND_LEVY, DateTime EFFDATE, DateTime ENDDATE)
        {
            // Returns the levy for one span of the pay month. With CTYPE OLD or NEW the span is
            // EFFDATE to ENDDATE; any other CTYPE lets DoStdFWL derive the span from the
            // employee's dates. Inside this method FUND_LEVY is the parameter, which hides the
            // field of the same name, so the field is left untouched here.
            double Check_FWL_WageRet = 0;
            Lorrerex.PayrollCore.DataAccess._FW_LEVY FW_LEVY = new Lorrerex.PayrollCore.DataAccess._FW_LEVY(CONNECTIONS, TRANSACTIONS);
            MESSAGELOG MESSAGELOG = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);

            double NAMT = 0.00, NDAYAMT = 0.00;
            // The three flags are reset on every call, so each call starts as prorated, not
            // mid-month and not a PR conversion. When CalPayTrxFWL makes two calls for a split
            // month, the flags it reads afterwards are those left by the second call.
            ISPRORATEFUND = true;
            ISLEVY_MID = false;
            IS_FWL_CONVERT_PR = false;
            // PERIOD is yyyyMM, so 202403 gives TESTDATE 1 March 2024. The expiry test returns 0
            // when the pass expired before that first day, and 1 Jan 1900 marks an expiry that is
            // not set.
            DateTime TESTDATE = new DateTime(Convert.ToInt32(PERIOD.Substring(0, 4)), Convert.ToInt32(PERIOD.Substring(4, 2)), 1);

            //'//No Need to Calculate
            if (TESTDATE > EMP_PASS_EXPIRY && EMP_PASS_EXPIRY > DateTime.Parse("01/01/1900"))
                return Check_FWL_WageRet;
            // A pass cancelled before the first day of the pay month also yields 0; a cancellation
            // date of exactly 1 Jan 1900 counts as not set.
            if (TESTDATE > EMP_PASS_CANCEL && EMP_PASS_CANCEL != DateTime.Parse("01/01/1900"))
                return Check_FWL_WageRet;

            //'//PROCEED
            YEAR = HIRE_DATE.Year;
            // The date parts go into shared fields because DoStdFWL works on these integers, not
            // on the DateTime values. A default termination date of 1 Jan 1900 gives YEAR2 1900
            // and MONTH2 1, which rarely matches a real pay month.
            MONTH = HIRE_DATE.Month;
            DAY = HIRE_DATE.Day;
            YEAR2 = TERMINATION_DATE.Year;
            MONTH2 = TERMINATION_DATE.Month;
            DAY2 = TERMINATION_DATE.Day;

            PRAPPYEAR = PR_APPROVE_DATE.Year;
            PRAPPMONTH = PR_APPROVE_DATE.Month;
            PRAPPDAY = PR_APPROVE_DATE.Day;

            ISSYEAR = EMP_PASS_ISSUE_DATE.Year;
            ISSMONTH = EMP_PASS_ISSUE_DATE.Month;
            ISSDAY = EMP_PASS_ISSUE_DATE.Day;

            EXPYEAR = EMP_PASS_EXPIRY.Year;
            EXPMONTH = EMP_PASS_EXPIRY.Month;
            EXPDAY = EMP_PASS_EXPIRY.Day;

            CANCELYEAR = EMP_PASS_CANCEL.Year;
            CANCELMONTH = EMP_PASS_CANCEL.Month;
            CANCELDAY = EMP_PASS_CANCEL.Day;

            // OLD and NEW are the two sides of a month split at FWLCHGDATE. Termination and
            // cancellation parts are zeroed, and the span's bounds are written into the issue and
            // expiry parts, so DAY is the inclusive count: the 1st to the 15th gives 15 - 1 + 1 =
            // 15. Both branches run the same steps.
            if ((CTYPE == "OLD"))
            {
                //'//FWL 1->2 Change Date(Split By FWL 1,2)
                YEAR2 = 0;
                MONTH2 = 0;
                DAY2 = 0;
                CANCELYEAR = 0;
                CANCELMONTH = 0;
                CANCELDAY = 0;
                ISSYEAR = EFFDATE.Year;
                ISSMONTH = EFFDATE.Month;
                ISSDAY = EFFDATE.Day;
                EXPYEAR = ENDDATE.Year;
                EXPMONTH = ENDDATE.Month;
                EXPDAY = ENDDATE.Day;
                DAY = EXPDAY - ISSDAY + 1;
            }
            else
            {
                if ((CTYPE == "NEW"))
                {
                    //'//FWL 1->2 Change Date(Split By FWL 1,2)
                    YEAR2 = 0;
                    MONTH2 = 0;
                    DAY2 = 0;
                    CANCELYEAR = 0;
                    CANCELMONTH = 0;
                    CANCELDAY = 0;
                    ISSYEAR = EFFDATE.Year;
                    ISSMONTH = EFFDATE.Month;
                    ISSDAY = EFFDATE.Day;
                    EXPYEAR = ENDDATE.Year;
                    EXPMONTH = ENDDATE.Month;
                    EXPDAY = ENDDATE.Day;
                    DAY = EXPDAY - ISSDAY + 1;
                }
                else
                {
                    //'//STD Calculation
                    DoStdFWL();
                }
            }

            //'//Check if MONTHLY Computation 
            if (CYCLE == "M" && !(ISLEVY_MID))
                return 0;

            //'//Check if Mid-Monthly payment and Monthly Computation 
            if (IS_SEMI_MTH && !(TERMINATION_DATE.Year <= 1900) && TERMINATION_DATE > PERIODMIDDATE && TERMINATION_DATE <= PERIODENDDATE && CYCLE == "M")
                return 0;

            //'//Check if Mid-Monthly payment and Mid-Monthly Computation 
            if (IS_SEMI_MTH && !(TERMINATION_DATE.Year <= 1900) && TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODMIDDATE && CYCLE == "E")
            {
                // This is reached only for CYCLE E in a semi-monthly setup when termination falls
                // between the period start and the mid-date; CheckMidMonthFWL then decides whether
                // this run charges nothing. Before this point CYCLE M returns 0 unless a mid-month
                // case set ISLEVY_MID, and OLD and NEW never set it. CYCLE M also returns 0 when
                // termination falls after the mid-date.
                if (CheckMidMonthFWL())
                    return 0;
            }

            // GetNewLevy_201107 fills NAMT and NDAYAMT for this levy code. NAMT later serves as
            // both the cap and the full-month charge, and NDAYAMT as the per-day rate. A false
            // return ends the method with 0.
            if (GetNewLevy_201107(ref NAMT, ref NDAYAMT, FUND_LEVY) == false)
                return 0;
            try
            {
                // The year key for FW_LEVY depends on PERIOD. From 201001 it is the period's own
                // year; periods from 200801 to 200912 use 2009, 2007 uses 2008, 2006 uses 2007,
                // Jul-Dec 2005 uses 2006, Jul-Dec 2004 uses 2005, and any other period uses its
                // own year. A missing row is only logged and does not stop the calculation.
                if (((int.Parse(PERIOD) >= int.Parse("201001"))))
                {
                    if (FW_LEVY.LoadByKey(PERIOD.Substring(0, 4), FUND_LEVY) == false)
                    {
                        MESSAGELOG.LogThis(FUND_LEVY + " LEVY CODE NOT FOUND @ YEAR: " + NYEAR.ToString());
                    }
                }
                else
                {
                    if (((int.Parse(PERIOD) >= int.Parse("200801"))))
                    {
                        if (FW_LEVY.LoadByKey("2009", FUND_LEVY) == false)
                        {
                            MESSAGELOG.LogThis(FUND_LEVY + " LEVY CODE NOT FOUND @ YEAR: 2008 !");
                        }
                    }
                    else
                    {
                        if (((int.Parse(PERIOD) >= int.Parse("200701"))))
                        {
                            if (FW_LEVY.LoadByKey("2008", FUND_LEVY) == false)
                            {
                                MESSAGELOG.LogThis(FUND_LEVY + " LEVY CODE NOT FOUND @ YEAR: 2007 !");
                            }
                        }
                        else
                        {
                            if (int.Parse(PERIOD) >= int.Parse("200601") && int.Parse(PERIOD) <= int.Parse("200612"))
                            {
                                if (FW_LEVY.LoadByKey("2007", FUND_LEVY) == false)
                                {
                                    MESSAGELOG.LogThis(FUND_LEVY + " LEVY CODE NOT FOUND @ YEAR: 2006 !");
                                }
                            }
                            else
                            {
                                if (int.Parse(PERIOD) >= int.Parse("200507") && int.Parse(PERIOD) <= int.Parse("200512"))
                                {
                                    if (FW_LEVY.LoadByKey("2006", FUND_LEVY) == false)
                                    {
                                        MESSAGELOG.LogThis(FUND_LEVY + " LEVY CODE NOT FOUND @ YEAR: 2006 !");
                                    }
                                }
                                else
                                {
                                    if (int.Parse(PERIOD) >= int.Parse("200407") && int.Parse(PERIOD) <= int.Parse("200412"))
                                    {
                                        if (FW_LEVY.LoadByKey("2005", FUND_LEVY) == false)
                                        {
                                            MESSAGELOG.LogThis(FUND_LEVY + " LEVY CODE NOT FOUND !");
                                        }
                                    }
                                    else
                                    {
                                        if (FW_LEVY.LoadByKey(PERIOD.Substring(0, 4), FUND_LEVY) == false)
                                        {
                                            MESSAGELOG.LogThis(FUND_LEVY + " LEVY CODE NOT FOUND !");
                                        }
                                    }

                                }

                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // A PERIOD that int.Parse cannot read ends here and is rethrown as a new Exception
                // whose message prefixes the original one.
                throw (new Exception("Check_FWL_Wage/PERIOD data error. Cpf.cs(ln:7065). " + ex.Message));
            }

            if (FW_LEVY != null)
            {
                // The loaded rows are cleared so that the lookup below starts from an empty table.
                if (FW_LEVY.RowCount > 0)
                    FW_LEVY.ClearDataSet();
            }

            // Proration needs both an FW_LEVY row for the period year and ISPRORATEFUND. For
            // example, DAY 10 with NDAYAMT 15 and NAMT 300 gives 150, while DAY 25 would give 375
            // and is capped to 300. In every other case the whole NAMT is charged.
            if (FW_LEVY.LoadByKey(PERIOD.Substring(0, 4), FUND_LEVY) && ISPRORATEFUND)
            {
                Check_FWL_WageRet = DAY * NDAYAMT;
                if (Check_FWL_WageRet > NAMT)
                    Check_FWL_WageRet = NAMT;
            }
            else
            {
                Check_FWL_WageRet = NAMT;
            }

            // NCONVERTFWL is overwritten on each call, so after a split month it holds the
            // conversion of the second segment only.
            NCONVERTFWL = RevertConvertAmount(Check_FWL_WageRet);

            return Check_FWL_WageRet;
        }

        //''---< SubRoutines
        protected void DoStdFWL()
        {
            // Derives DAY, the number of levy days in the pay month NYEAR/NMONTH, and sets
            // ISLEVY_MID and ISPRORATEFUND. Months are compared as year*12+month, so March 2024 is
            // 24291 and these tests ignore the day of the month. The cases are tried in order, and
            // a PR approval in the pay month overrides the day count at the end.
            if (_lib == null)
                _lib = new Lib.Library();

            try
            {
                // Resignation case, where the pass is cancelled in the pay month: levy runs to the
                // day before cancellation, so a cancellation on the 20th gives 19. If the pass was
                // issued on the 5th of that month the count is 19 - 5 + 1 = 15; if instead the
                // employee was hired that month on the 10th, it is 19 - 10 + 1 = 10.
                if (((EMP_PASS_CANCEL > DateTime.Parse("01/01/1900"))) && ((NYEAR * 12) + NMONTH)== ((CANCELYEAR * 12) + CANCELMONTH))
                {
                    //Case of Resignation
                    ISLEVY_MID = true;
                    YEAR2 = CANCELYEAR;
                    MONTH2 = CANCELMONTH;
                    DAY2 = CANCELDAY - 1;
                    DAY = CANCELDAY - 1;
                    if ((ISSYEAR * 12) + ISSMONTH < (NYEAR * 12) + NMONTH)
                    {
                        DAY = CANCELDAY - 1;
                    }
                    else
                    {
                        if ((YEAR2 * 12) + MONTH2 == (ISSYEAR * 12) + ISSMONTH)
                        {
                            DAY = DAY2 - ISSDAY + 1;
                        }
                        else
                        {
                            if ((YEAR2 * 12) + MONTH2 == (YEAR * 12) + MONTH)
                                DAY = DAY2 - HIRE_DATE.Day + 1;
                        }
                    }

                }
                else
                {
                    //Case of Pass Expiry Date = Pay Period (BUT NO Termination Date)
                    if ((YEAR2 * 12) + MONTH2 == (EXPYEAR * 12) + EXPMONTH && (NYEAR * 12) + NMONTH == (EXPYEAR * 12) + EXPMONTH && !((YEAR2 * 12) + MONTH2 == (YEAR * 12) + MONTH))
                    {
                        // Termination and pass expiry both fall in the pay month, and the hire
                        // month is different. Levy covers the days up to EXPDAY, and an expiry on
                        // the month's last day counts as a full month, so ISPRORATEFUND is cleared
                        // and NAMT is charged whole.
                        DAY = EXPDAY;
                        ISLEVY_MID = true;

                        if (lib.DaysInMonth(EXPMONTH, EXPYEAR) == DAY)
                            ISPRORATEFUND = false;
                    }
                    else
                    {
                        //Case of Termination
                        if ((YEAR2 * 12) + MONTH2 == (int.Parse(PERIOD.Substring(0, 4)) * 12) + int.Parse(PERIOD.Substring(4, 2)) && !((YEAR2 * 12) + MONTH2 == (YEAR * 12) + MONTH))
                        {
                            // Termination falls in the pay month but not in the hire month. With
                            // no cancellation date, DAY is the termination day, so the 18th gives
                            // 18. A cancellation date in another month turns proration off
                            // instead.
                            if (EMP_PASS_CANCEL == DateTime.Parse("01/01/1900") || (EMP_PASS_CANCEL == DateTime.Parse("01/01/1900")))
                            {
                                DAY = DAY2;
                                ISLEVY_MID = true;

                                if (lib.DaysInMonth(MONTH2, YEAR2) == DAY)
                                    ISPRORATEFUND = false;
                                
                            }
                            else
                            {
                                ISPRORATEFUND = false;
                            }

                        }
                        else
                        {
                            //'KIV NO PRORATED
                            if (EMP_PASS_EXPIRY > DateTime.Parse("01/01/1900") && ((NYEAR * 12) + NMONTH) == ((EXPYEAR * 12) + EXPMONTH))
                            {
                                // Pass expiry in the pay month, when no earlier case matched: levy
                                // runs to EXPDAY and is shortened to start at the issue day or the
                                // hire day when either falls in that month. YEAR2 and MONTH2 now
                                // hold the expiry month, which the PR test further down compares
                                // against.
                                ISLEVY_MID = true;
                                YEAR2 = EXPYEAR;
                                MONTH2 = EXPMONTH;
                                DAY2 = EXPDAY;
                                DAY = EXPDAY;
                                if ((YEAR2 * 12) + MONTH2 == (ISSYEAR * 12) + ISSMONTH)
                                {
                                    DAY = DAY2 - ISSDAY + 1;
                                }
                                else
                                {
                                    if ((YEAR2 * 12) + MONTH2 == (YEAR * 12) + MONTH)
                                        DAY = DAY2 - HIRE_DATE.Day + 1;
                                }
                            }
                            else
                            {
                                // Hired and terminated in the same month. DAY still holds the hire
                                // day at this point, so a hire on the 10th and a termination on
                                // the 25th give 25 - 10 + 1 = 16. If the pass was also issued that
                                // month, the count runs from the issue day to the month's last
                                // day.
                                if ((YEAR2 * 12) + MONTH2 == (YEAR * 12) + MONTH)
                                {
                                    if ((ISSYEAR * 12) + ISSMONTH == (YEAR * 12) + MONTH)
                                    {
                                        DAY2 = lib.DaysInMonth(ISSMONTH, ISSYEAR);
                                        DAY = DAY2 - ISSDAY + 1;
                                    }
                                    else
                                    {
                                        DAY = DAY2 - DAY + 1;
                                    }

                                    ISLEVY_MID = true;
                                }
                                else
                                {
                                    // Pass issued in the pay month. A renewal (RENEWAL T) is
                                    // charged the full month. Otherwise the days run from the
                                    // issue day to month end, so an issue on the 11th of a 30-day
                                    // month gives 20, and an issue on the 1st counts as a full
                                    // month.
                                    if ((ISSYEAR * 12) + ISSMONTH == (int.Parse(PERIOD.Substring(0, 4)) * 12) + int.Parse(PERIOD.Substring(4, 2)))
                                    {
                                        if (RENEWAL == "T")
                                        {
                                            ISPRORATEFUND = false;
                                        }
                                        else
                                        {
                                            DAY = lib.DaysInMonth(ISSMONTH, ISSYEAR) - ISSDAY + 1;
                                            ISLEVY_MID = true;

                                            if (lib.DaysInMonth(ISSMONTH, ISSYEAR) == DAY)
                                                ISPRORATEFUND = false;
                                            
                                        }

                                    }
                                    else
                                    {
                                        if ((YEAR2 * 12) + MONTH2 == (int.Parse(PERIOD.Substring(0, 4)) * 12) + int.Parse(PERIOD.Substring(4, 2)))
                                        {
                                            DAY = DAY2;
                                            ISLEVY_MID = true;
                                            if (lib.DaysInMonth(MONTH2, YEAR2) == DAY)
                                                ISPRORATEFUND = false;
                                        }
                                        else
                                        {
                                            // No relevant date falls in the pay month, so the full
                                            // NAMT applies.
                                            ISPRORATEFUND = false;
                                        }
                                    }
                                }
                            }

                        }

                    }

                }

                // A PR approval in the pay month overrides DAY: levy runs to the day before
                // approval, so an approval on the 16th gives 15, and proration is forced on. When
                // YEAR2/MONTH2 equals the issue month the count starts at the issue day, so an
                // issue on the 4th gives 15 - 4 + 1 = 12. The IS_FWL_CONVERT_PR set here is what
                // CalPayTrxFWL checks after the levy call.
                if ((PRAPPYEAR * 12) + PRAPPMONTH == (int.Parse(PERIOD.Substring(0, 4)) * 12) + int.Parse(PERIOD.Substring(4, 2)))
                {
                    IS_FWL_CONVERT_PR = true;
                    DAY = PRAPPDAY - 1;
                    ISLEVY_MID = true;
                    ISPRORATEFUND = true;

                    if ((YEAR2 * 12) + MONTH2 == (ISSYEAR * 12) + ISSMONTH)
                        DAY = DAY - ISSDAY + 1;
                }
            }
            catch (Exception ex)
            {
                // A parse failure on PERIOD is rethrown with the method name prefixed to the
                // message.
                throw (new Exception("DoStdFWL/PERIOD data error. Cpf.cs(ln:7260). " + ex.Message));
            }

        }

        /// <summary>
        /// Prorates the CPF ordinary wage NCPFORDWAGE by the working days from the PR approval date
        /// to the period end, or to termination when that falls in the period. The ratio is
        /// NWORKINGDAY over WORKDAYSHALF + WORKDAYFHALF, capped at 1, so 11 of 22 days turns 3000
        /// into 1500.00. The allowance fields are reset first, so for codes that skip
        /// CalOriginalProratedAllowanceAmt they stay 0 in the sums below.
        /// </summary>
        private void Process_Prorate_CPF_PR()
        {
            OW_ALW_PRO = 0.0;
            OW_ALW_ORI = 0.0;
            OW_ALW_RATE_AMT_ORI = 0.0;
            bool is_pra = false;

            if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
            {
                NWORKINGDAY = Com.GetWorkingDay(PR_APPROVE_DATE, TERMINATION_DATE);
            }
            else
            {
                NWORKINGDAY = Com.GetWorkingDay(PR_APPROVE_DATE, PERIODENDDATE);
            }

            if (NWORKINGDAY > WORKDAYSHALF + WORKDAYFHALF)
                NWORKINGDAY = WORKDAYSHALF + WORKDAYFHALF;


            // The yyyyMM text is rebuilt from the date for comparison with PERIOD: an approval on
            // 5 Mar 2024 gives "2024" + "03" = "202403".
            if (FUND_LEVY == "NONE" || FUND_LEVY == "PR" || (FUND_LEVY == "PR_ER" && (PR_APPROVE_DATE.Year.ToString() + PR_APPROVE_DATE.Month.ToString().PadLeft(2, '0')) == PERIOD))
            {
                CalOriginalProratedAllowanceAmt();
                is_pra = true;
            }


            // Only pay types starting with S take the cycle-specific paths. All other pay types
            // get the plain ratio applied to NCPFORDWAGE.
            if (Com.PAY_TYPE.Substring(0, 1) == "S")
            {
                // The original allowance is saved before it may be replaced. Unless IS_FIX_GRP is
                // T, OW_ALW_ORI becomes OW_ALW_PRO, so the "- OW_ALW_PRO + OW_ALW_ORI" terms below
                // cancel out.
                double NCPF_PR_OW_MID_ALW_TMP = OW_ALW_ORI;
                if (IS_FIX_GRP != "T")
                    OW_ALW_ORI = OW_ALW_PRO;
                    
                


                // CYCLE M with termination after the mid-date, or no termination at all: only the
                // adjusted wage is prorated. When no allowance proration applied, MODIFYBASESALARY
                // is subtracted first.
                if ((CYCLE == "M" && TERMINATION_DATE > PERIODMIDDATE) || (CYCLE == "M" && TERMINATION_DATE == DEFAULT_DATE))
                {
                    if (is_pra)
                        NTMP_NCPFORDWAGE = NCPFORDWAGE - OW_ALW_PRO + OW_ALW_ORI;
                    else
                        NTMP_NCPFORDWAGE = NCPFORDWAGE - MODIFYBASESALARY;
                    NCPFORDWAGE = lib.FltRound(NTMP_NCPFORDWAGE * NWORKINGDAY / (WORKDAYSHALF + WORKDAYFHALF), 2);
                    NTMP_NCPFORDWAGE = 0;
                    NPRORATE_CPFOW_FACTOR = 1;
                }
                else if (CYCLE == "M" && TERMINATION_DATE > DEFAULT_DATE && TERMINATION_DATE <= PERIODMIDDATE)
                {
                    if (is_pra)
                        NTMP_NCPFORDWAGE = NCPFORDWAGE - OW_ALW_PRO + OW_ALW_ORI;
                    else
                        NTMP_NCPFORDWAGE = NCPFORDWAGE - MODIFYBASESALARY;
                    // Termination on or before the mid-date adds BASESALARY back before prorating,
                    // so (2000 + 500) * 10 / 20 = 1250.00.
                    NCPFORDWAGE = lib.FltRound((BASESALARY + NTMP_NCPFORDWAGE) * NWORKINGDAY / (WORKDAYSHALF + WORKDAYFHALF), 2);
                    NTMP_NCPFORDWAGE = 0;
                }
                else if (CYCLE == "E")
                {
                    // In CYCLE E, CheckMidMonthCpf steers the base. The condition on the hire and
                    // termination dates groups as (hired before approval in the approval month) or
                    // (terminated after approval in the approval month), because && binds tighter
                    // than ||. That case uses BASESALARY plus the saved original allowance;
                    // otherwise the current ordinary amount NCURRENTOW is added.
                    bool MIDPAYMENT_CPF = CheckMidMonthCpf();
                    if (is_pra && MIDPAYMENT_CPF)
                        NTMP_NCPFORDWAGE = NCPFORDWAGE - OW_ALW_PRO + OW_ALW_ORI;
                    else if (is_pra)
                    {
                        if (HIRE_DATE < PR_APPROVE_DATE && HIRE_DATE.Month == PR_APPROVE_DATE.Month && HIRE_DATE.Year == PR_APPROVE_DATE.Year || (TERMINATION_DATE > PR_APPROVE_DATE && TERMINATION_DATE.Month == PR_APPROVE_DATE.Month && TERMINATION_DATE.Year == PR_APPROVE_DATE.Year))
                            NTMP_NCPFORDWAGE = BASESALARY + NCPF_PR_OW_MID_ALW_TMP;
                        else
                        {
                            NTMP_NCPFORDWAGE = NCPFORDWAGE + NCURRENTOW;
                        }
                    }
                    else
                        NTMP_NCPFORDWAGE = NCPFORDWAGE - MODIFYBASESALARY;
                    // With allowance proration, OW_ALW_RATE_AMT_ORI is added after the ratio and
                    // is not prorated; without it, BASESALARY is added before the ratio. When
                    // there is no mid-month payment, NCURRENTOWWAGE is then subtracted from the
                    // result.
                    if (is_pra)
                        NCPFORDWAGE = lib.FltRound(NTMP_NCPFORDWAGE * NWORKINGDAY / (WORKDAYSHALF + WORKDAYFHALF) + OW_ALW_RATE_AMT_ORI, 2);
                    else
                        NCPFORDWAGE = lib.FltRound((BASESALARY + NTMP_NCPFORDWAGE) * NWORKINGDAY / (WORKDAYSHALF + WORKDAYFHALF), 2);
                    if (!MIDPAYMENT_CPF)
                        NCPFORDWAGE -= NCURRENTOWWAGE;
                }
                else
                {
                    if (NWORKINGDAY <= WORKDAYSHALF + WORKDAYFHALF)
                    {
                        NCPFORDWAGE = lib.FltRound(NCPFORDWAGE * NWORKINGDAY / (WORKDAYSHALF + WORKDAYFHALF), 2);
                    }
                }

                // NPRORATE_CPFOW_FACTOR stays 1 on these paths, so NCPFORDWAGE is the only figure
                // that gets prorated.
                NPRORATE_CPFOW_FACTOR = 1;

            }
            else
            {
                if (NWORKINGDAY <= WORKDAYSHALF + WORKDAYFHALF)
                {
                    NCPFORDWAGE = lib.FltRound(NCPFORDWAGE * NWORKINGDAY / (WORKDAYSHALF + WORKDAYFHALF), 2);
                }
                NPRORATE_CPFOW_FACTOR = 1;
            }
        }
        //----< Functions >--------------------------------------------------------
        private double CalPayTrxFWL()
        {
            // Returns the levy for the month. When a PR approval falls in the period, it also sets
            // NCPFWAGE and NPRORATE_CPFOW_FACTOR for the CPF calculation. NWKDAY is read here
            // because the prorating branches below use it.
            double CalPayTrxFWLret = 0;
            NPRORATE_CPFOW_FACTOR = 1;

            Com.CODE5 = _CODE5;
            Com.PROFILECODE = _PROFILECODE;

            GetMthCPF();

            CalPayTrxFWLret = 0;
            NWKDAY = GetWorkingDay_EndMonth();

            // A PR or PR_ER code without a PR approval date only writes a message-log row naming
            // the employee; processing carries on with the same code.
            if ((FUND_LEVY == "PR" || FUND_LEVY == "PR_ER") && (PR_APPROVE_DATE == DateTime.Parse("01/01/1900") || (PR_APPROVE_DATE == DateTime.Parse("01/01/1900"))))
            {
                Lorrerex.PayrollCore.DataAccess._MESSAGELOG messageLog = new Lorrerex.PayrollCore.DataAccess._MESSAGELOG(CONNECTIONS, TRANSACTIONS);

                messageLog.AddNew();
                messageLog.MSG = "Missing PR approval date, please update accordingly & re-process payroll for Employee Number: " + EMPCODE;
                messageLog.TRANSTAMP = DateTime.Now;
                messageLog.PERIOD = PERIOD;
                messageLog.CYCLE = CYCLE;
                messageLog.TABLE_NAME = "EMPLOYEE";
                messageLog.TRANSTYPE = "PROCESS";
                messageLog.Save();
                messageLog = null;
            }

            NSINDA_WAGE = 0;

            string TMP_FUND_LEVY;
            // FUND_LEVY is written back from TMP_FUND_LEVY at the end, so a swap made only for
            // this calculation does not outlive the call. The exception is a change date beyond
            // month end, which updates TMP_FUND_LEVY as well, so the new code stays.
            TMP_FUND_LEVY = FUND_LEVY;

            // In the PR approval month, when an FWL1TOFWL2 code is on file, FUND_LEVY is replaced
            // by that code for the rest of this method.
            if (FUND_LEVY == "PR" && ((PR_APPROVE_DATE.Year.ToString() + PR_APPROVE_DATE.Month.ToString().PadLeft(2, '0')) == PERIOD) && FWL1TOFWL2 != "")
            {
                FUND_LEVY = FWL1TOFWL2;
            }

            // NSINDA_WAGE totals the four CPF wage parts only for codes treated as PR in this
            // period, and stays 0 for all other codes.
            if (FUND_LEVY == "NONE" || FUND_LEVY == "PR" || (FUND_LEVY == "PR_ER" && (PR_APPROVE_DATE.Year.ToString() + PR_APPROVE_DATE.Month.ToString().PadLeft(2, '0')) == PERIOD))
                NSINDA_WAGE = NCPFAWWAGE + NCPFORDWAGE + NCPF_PR_OWAGES + NCPF_PR_AWAGES;
            // A NONE code with no PR approval date and no FWL change in this period gets neither
            // levy nor PR proration. It returns 0 here, before the steps at the end of the method
            // run.
            if ((FUND_LEVY == "NONE") && (PR_APPROVE_DATE == DateTime.Parse("01/01/1900") && (FWL1TOFWL2 == "" || (FWLCHGDATE.Year.ToString() + FWLCHGDATE.Month.ToString().PadLeft(2, '0')) != PERIOD)))
            {
                return CalPayTrxFWLret;
            }


            // NONE with a PR approval in this period: Process_Prorate_CPF_PR runs whenever the
            // approval comes after the hire date, and NCPFWAGE is rebuilt from the parts. The levy
            // result stays 0.
            if (FUND_LEVY == "NONE" && (PR_APPROVE_DATE.Year.ToString() + PR_APPROVE_DATE.Month.ToString().PadLeft(2, '0')) == PERIOD)
            {
                ISGETMTHCPF = true;
                IS_FWL_CONVERT_PR = true;
                if (HIRE_DATE.Year.ToString() + HIRE_DATE.Month.ToString().PadLeft(2, '0') == PERIOD && NWKDAY != 0 && PR_APPROVE_DATE > HIRE_DATE)
                {
                    Process_Prorate_CPF_PR();
                }
                else if (PR_APPROVE_DATE > HIRE_DATE)
                {
                    IS_FWL_CONVERT_PR = true;
                    Process_Prorate_CPF_PR();
                }
                NCPFWAGE = NCPFORDWAGE + NCPFAWWAGE + NCURRENTAWWAGE + NCURRENTOWWAGE;
            }
            else if ((FUND_LEVY == "PR" || FUND_LEVY == "PR_ER") && PR_APPROVE_DATE >= PERIODSTARTDATE && PR_APPROVE_DATE <= PERIODENDDATE)
            {

                // PR or PR_ER codes get the same handling when the approval date lies between
                // PERIODSTARTDATE and PERIODENDDATE.
                ISGETMTHCPF = true;
                IS_FWL_CONVERT_PR = true;
                if (HIRE_DATE.Year.ToString() + HIRE_DATE.Month.ToString().PadLeft(2, '0') == PERIOD && NWKDAY != 0 && PR_APPROVE_DATE > HIRE_DATE)
                {
                    Process_Prorate_CPF_PR();
                }
                else if (PR_APPROVE_DATE > HIRE_DATE)
                {
                    Process_Prorate_CPF_PR();
                }
                NCPFWAGE = NCPFORDWAGE + NCPFAWWAGE + NCURRENTAWWAGE + NCURRENTOWWAGE;
            }
            else if (FUND_LEVY != "PR_ER" && FUND_LEVY != "PR" && FUND_LEVY != "CSM" && FUND_LEVY != "PEN" && FUND_LEVY != "NPE" && FUND_LEVY != "MPF" && FUND_LEVY != "FIX" && FUND_LEVY != "VOL1" && FUND_LEVY != "VOL2" && FUND_LEVY != "VOL3" && FUND_LEVY != "VOL4" && FUND_LEVY != "VOL5" && FUND_LEVY != "CLASS1" && FUND_LEVY != "COW")
            {
                // Any code outside the listed fund codes is treated as a levy code. DSTARTDATE and
                // DENDDATE span the calendar month NYEAR/NMONTH, for example 1 to 29 Feb 2024.
                CalPayTrxFWLret = 0;

                if (_lib == null)
                    _lib = new Lib.Library();
                DSTARTDATE = lib.ResetDateTime(NMONTH.ToString(), NYEAR.ToString(), "01");
                DENDDATE = lib.ResetDateTime(NMONTH.ToString(), NYEAR.ToString(), lib.DaysInMonth(NMONTH, NYEAR).ToString());

                // A change date after this month's end means the whole month still falls under
                // FWL1TOFWL2, so that code is used for the calculation.
                if ((FWLCHGDATE != DateTime.Parse("01/01/1900") && (FWL1TOFWL2 != "" && FWLCHGDATE > DENDDATE)))
                {
                    FUND_LEVY = FWL1TOFWL2;
                    TMP_FUND_LEVY = FUND_LEVY;
                }

                // A change inside the period splits the month. The OLD part runs from the first to
                // FWLCHGDATE under FWL1TOFWL2, and the NEW part from the next day to month end, or
                // to termination, under FUND_LEVY; a change on the 15th of a 30-day month gives 15
                // + 15 days. Termination on or before the change day charges FWL1TOFWL2 alone
                // through DoStdFWL.
                if (FWL1TOFWL2 != "" && (FWLCHGDATE.Year.ToString() + FWLCHGDATE.Month.ToString().PadLeft(2, '0')) == PERIOD)
                {
                    if ((TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0')) != PERIOD)
                    {
                        CalPayTrxFWLret = Check_FWL_Wage("OLD", FWL1TOFWL2, DSTARTDATE, FWLCHGDATE);
                        CalPayTrxFWLret += Check_FWL_Wage("NEW", FUND_LEVY, FWLCHGDATE.AddDays(1), DENDDATE);
                    }
                    else if (TERMINATION_DATE <= FWLCHGDATE && (TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0')) == PERIOD)
                        CalPayTrxFWLret = Check_FWL_Wage("NA", FWL1TOFWL2, DateTime.Parse("01/01/1900"), DateTime.Parse("01/01/1900"));
                    else if (TERMINATION_DATE > FWLCHGDATE && (TERMINATION_DATE.Year.ToString() + TERMINATION_DATE.Month.ToString().PadLeft(2, '0')) == PERIOD)
                    {
                        CalPayTrxFWLret = Check_FWL_Wage("OLD", FWL1TOFWL2, DSTARTDATE, FWLCHGDATE);
                        CalPayTrxFWLret += Check_FWL_Wage("NEW", FUND_LEVY, FWLCHGDATE.AddDays(1), TERMINATION_DATE);
                    }
                }
                else
                {
                    CalPayTrxFWLret = Check_FWL_Wage("NA", FUND_LEVY, DateTime.Parse("01/01/1900"), DateTime.Parse("01/01/1900"));
                }

                // IS_FWL_CONVERT_PR comes from the last Check_FWL_Wage call, and only DoStdFWL
                // sets it, so a split month always leaves it false and NCPFWAGE is zeroed.
                if (!IS_FWL_CONVERT_PR)
                {
                    NCPFWAGE = 0;
                }
                else
                {
                    ISGETMTHCPF = true;
                    // For a PR approval in this period, the factor is the working days from
                    // approval to the period end or to termination. They are divided by NWKDAY
                    // when the employee was hired this period, and by WORKDAYSHALF + WORKDAYFHALF
                    // otherwise.
                    if (HIRE_DATE.Year.ToString() + HIRE_DATE.Month.ToString().PadLeft(2, '0') == PERIOD && NWKDAY != 0 && PR_APPROVE_DATE > HIRE_DATE)
                    {
                        if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
                        {
                            NWORKINGDAY = Com.GetWorkingDay(PR_APPROVE_DATE, TERMINATION_DATE);
                        }
                        else
                        {
                            NWORKINGDAY = Com.GetWorkingDay(PR_APPROVE_DATE, PERIODENDDATE);
                        }
                        if (NWORKINGDAY <= NWKDAY)
                        {
                            NPRORATE_CPFOW_FACTOR = NWORKINGDAY / NWKDAY;
                        }
                    }
                    else if (PR_APPROVE_DATE > HIRE_DATE)
                    {
                        if (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE)
                        {
                            NWORKINGDAY = Com.GetWorkingDay(PR_APPROVE_DATE, TERMINATION_DATE);
                        }
                        else
                        {
                            NWORKINGDAY = Com.GetWorkingDay(PR_APPROVE_DATE, PERIODENDDATE);
                        }
                        NPRORATE_CPFOW_FACTOR = NWORKINGDAY / (WORKDAYSHALF + WORKDAYFHALF);
                    }
                    NCPFWAGE = NCPFORDWAGE + NCPFAWWAGE + NCURRENTAWWAGE + NCURRENTOWWAGE;
                }

            }

            //Check if Split Payment in Middle Month
            if ((DEDUCT_MID_CPF == "F" && CYCLE == "M"))
            {
                // When DEDUCT_MID_CPF is F in the M cycle, the current-run wages are left out:
                // NCPFWAGE keeps only the ordinary and additional CPF wages, and the four current
                // figures are zeroed.
                NCPFWAGE = NCPFORDWAGE + NCPFAWWAGE;
                NCURRENTAWWAGE = 0;
                NCURRENTOWWAGE = 0;
                NCURRENT_ACTAWWAGE = 0;
                NCURRENT_ACTOWWAGE = 0;
            }

            // The factor leaves this method at most 1, so 23 working days over an NWKDAY of 22 is
            // cut back to 1.
            if (NPRORATE_CPFOW_FACTOR > 1)
            {
                NPRORATE_CPFOW_FACTOR = 1;
            }

            FUND_LEVY = TMP_FUND_LEVY;

            return CalPayTrxFWLret;
        }

        protected double GETSDFWage()
        {
            // Sums AMT_EE over the employee's P_DTRXAW rows for PERIOD and TRIAL_RAN. A row counts
            // only when its pay code, looked up in ALLOWANCE for the period year, has IS_FUND N
            // and IS_VOL T. The result is 0 when no rows load.
            double GETSDFWageRet = 0.00;
            Lorrerex.PayrollCore.DataAccess._P_DTRXAW P_DTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);

           
           
            if (P_DTRXAW.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN))
            {
                P_DTRXAW.Rewind();
                // Rows are read in order, and the loop stops at the first row whose trimmed
                // EMPCODE or PERIOD differs from the current ones, so only the leading matching
                // rows count.
                for (int I = 0; I < P_DTRXAW.RowCount; I++)
                {
                    if (EMPCODE != P_DTRXAW.EMPCODE.Trim())
                    {
                        break;
                    }
                    if (PERIOD != P_DTRXAW.PERIOD.Trim())
                    {
                        break;
                    }
                    ALLOWANCE ALLOWANCE = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                    if (ALLOWANCE != null)
                    {
                        if (ALLOWANCE.RowCount > 0)
                            ALLOWANCE.ClearDataSet();
                    }
                    // A pay code with no ALLOWANCE row for the period year adds nothing to the
                    // total.
                    if (ALLOWANCE.LoadByKey(P_DTRXAW.PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                    {
                        if (ALLOWANCE.IS_FUND == "N" && ALLOWANCE.IS_VOL == "T")
                        {
                            GETSDFWageRet = GETSDFWageRet + P_DTRXAW.AMT_EE;
                        }
                    }

                    ALLOWANCE = null;
                    P_DTRXAW.MoveNext();
                }

            }

            P_DTRXAW = null;

            return GETSDFWageRet;
        }

        protected double GETCommFundWage()
        {
            // Walks the rows the same way as GETSDFWage, but counts AMT_EE only for allowances
            // with IS_FUND N and IS_SICK_LV T.
            double GETCommFundWageRet = 0.00;
            Lorrerex.PayrollCore.DataAccess._P_DTRXAW P_DTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);

  
            if (P_DTRXAW.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN))
            {
                P_DTRXAW.Rewind();
                // As above, the first row for another EMPCODE or PERIOD ends the sum.
                for (int I = 0; I < P_DTRXAW.RowCount; I++)
                {
                    if (EMPCODE != P_DTRXAW.EMPCODE.Trim())
                    {
                        break;
                    }
                    if (PERIOD != P_DTRXAW.PERIOD.Trim())
                    {
                        break;
                    }
                    ALLOWANCE ALLOWANCE = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);

                    if (ALLOWANCE != null)
                    {
                        if (ALLOWANCE.RowCount > 0)
                            ALLOWANCE.ClearDataSet();
                    }
                    if (ALLOWANCE.LoadByKey(P_DTRXAW.PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                    {
                        if (ALLOWANCE.IS_FUND == "N" && ALLOWANCE.IS_SICK_LV == "T")
                        {
                            GETCommFundWageRet = GETCommFundWageRet + P_DTRXAW.AMT_EE;
                        }
                    }
                    ALLOWANCE = null;
                    P_DTRXAW.MoveNext();
                }

            }

            P_DTRXAW = null;

            return GETCommFundWageRet;
        }
    }
}
