/*
 * Computes CPF wages and the employee and employer contributions for one employee and one period,
 * working only through the shared fields of the partial CPF class. It resets its working fields,
 * loads the yearly CPFMAX and derives the ordinary-wage LIMIT, then calls one of the GetYTDCPF*
 * loaders and decides whether a ceiling applies. It caps the additional-wage amount
 * NCPFAWWAGE_SUB_CEILING against NCPFAWCEILING and the remaining CPFMAX balance, logs any excess
 * or shortfall, and sets NCPFWAGE before calling Get_CPF_Contribution or Get_CPF_NewContribution.
 * After that it reruns the contribution for BONUSP allowance rows, with state saved and restored
 * around the run, and runs the shortfall steps when ERR_CODE is set. It finishes by splitting the
 * totals into ordinary and additional parts. PERIOD must be a numeric YYYYMM string and the wage
 * and rate fields must be filled before the call.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;
namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Has two early returns (after the ceiling chain and after the terminated-employee cap),
        /// which leave the fields in the state they reached at that point.
        /// </summary>
        protected void CalculateCPF()
        {
            IsExcessCPF = false;
            NEXCESS_EE = 0;
            NEXCESS_ER = 0;
            CPFMAX = 0;
            LASTCPFCEILING = "F";
            NCPFAWCAP = 0;
            LIMIT = 0;
            LIMIT2 = 0;
            NTMPVALUE = 0;
            NTMPVALUE2 = 0;
            NYTDOWWAGE = 0;
            NYTDAWWAGE = 0;
            NMAXCPFWAGE = 0;
            NCPFAWCEILING = 0;
            _CPFMAX d = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            // The key is the employee and the year, the first four characters of PERIOD; when no
            // row is found CPFMAX stays 0.
            if (d.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
            {
                CPFMAX = d.CPFMAX;
            }

            d = null;
            // A rate above 1 is treated as a whole-number percent, otherwise as a fraction.
            // Example: MAX_CPF2 1200, rate 20, NMULTIPLIER 1 gives 1200*100/20 = 6000; a rate of
            // 0.2 gives 1200/0.2 = 6000 as well.
            if (MAX_CPF2 > 0 && EMPEE_PERCENTAGE != 0)
            {
                if (EMPEE_PERCENTAGE > 1d)
                    LIMIT = MAX_CPF2 * 100d / EMPEE_PERCENTAGE * NMULTIPLIER;
                else
                    LIMIT = MAX_CPF2 / EMPEE_PERCENTAGE * NMULTIPLIER;
            }
            else
            {
                LIMIT = Com.GetCPFParameter(PERIOD, "OWLIMIT") * NMULTIPLIER;
            }

            // For funds other than MPF, LIMIT may not fall below OWLIMIT; the test compares
            // against the unscaled parameter, but the replacement value is scaled by NMULTIPLIER.
            if (FUND_LEVY != "MPF" && LIMIT < Com.GetCPFParameter(PERIOD, "OWLIMIT"))
                LIMIT = Com.GetCPFParameter(PERIOD, "OWLIMIT") * NMULTIPLIER;

            // PERIOD is compared as an integer; Convert.ToInt32 throws FormatException if it is
            // not numeric. Flags T and S pick one YTD loader, and any other flag picks the OLD
            // one.
            if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("200401"))
            {
                if (IS_MALAYSIA_PAYROLL == "T" || IS_MALAYSIA_PAYROLL == "S")
                    GetYTDCPF2004();
                else
                    GetYTDCPF2004OLD();
                APPLYCEILING = true;
                // Example: a last payment in March 2024 gives 202403, which is at least 202402, so
                // the ceiling stays on.
                if (Convert.ToInt32(LAST_PAYMENT_DATE.Year + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0')) >= Convert.ToInt32(PERIOD)) // when last payment period is not earlier than current period
                {
                    // apply ceiling limit automatically
                }
                else if (HIRE_DATE.Year == NYEAR) // new hired in the current year
                {
                    // An employee hired in NYEAR whose last payment is before this period gets the
                    // ceiling only for a CheckBackCPF201109 case or a December period.
                    APPLYCEILING = false;
                    if (CheckBackCPF201109())
                        APPLYCEILING = true;
                    else if (PERIOD.Substring(4, 2) == "12")
                        APPLYCEILING = true;
                }
            }
            else
            {
                if (IS_MALAYSIA_PAYROLL == "T" || IS_MALAYSIA_PAYROLL == "S")
                    GetYTDCPF();
                else
                    GetYTDCPFOLD();
            }

            // Flag N turns the ceiling off whatever was decided above; periods before 200401 do
            // not set APPLYCEILING in this method, so they keep its earlier value.
            if (IS_MALAYSIA_PAYROLL == "N")
                APPLYCEILING = false;
            // Example: NCPFAWWAGE 2000, NCURRENTAWWAGE 500 and NMULTIPLIER 1 give 2500 subject to
            // the ceiling.
            NCPFAWWAGE_SUB_CEILING = NCPFAWWAGE * NMULTIPLIER + NCURRENTAWWAGE * NMULTIPLIER;
            NCPFAWWAGE_SUB_CEILING = NCPFAWWAGE_SUB_CEILING;
            try
            {
                // MPF and FIX funds keep the additional wage uncapped; other funds cap it when the
                // ceiling applies or the hire year equals the period year.
                if (FUND_LEVY == "MPF" || FUND_LEVY == "FIX")
                {
                }
                // continue
                else if ((APPLYCEILING || HIRE_DATE.Year == int.Parse(PERIOD.Substring(0, 4))) && NCPFAWWAGE_SUB_CEILING != 0) // check for allowance wages exceed cpf ceiling after updated YTD
                {
                    // A negative amount is kept as it is, a ceiling of zero or less removes all
                    // additional wage, and a larger amount is clipped. Example: 30000 against
                    // ceiling 20000 with multiplier 1 becomes 20000.
                    if (NCPFAWWAGE_SUB_CEILING < 0)
                    {
                    }             // continue on
                    else if (NCPFAWCEILING <= 0)
                    {
                        NCPFAWWAGE_SUB_CEILING = 0;
                    }
                    else if (NCPFAWWAGE_SUB_CEILING > NCPFAWCEILING * NMULTIPLIER)
                    {
                        NCPFAWWAGE_SUB_CEILING = NCPFAWCEILING * NMULTIPLIER;
                    }
                }
            }
            catch (Exception e)
            {
                // Rethrows the int.Parse failure of PERIOD with its own message text.
                throw new Exception("CalculateCPF/PERIOD data error. Cpf.cs(ln:6429). " + e.Message);
            }

            NTMPVALUE = NCPFORDWAGE + NCPFAWWAGE;
            // The first three branches skip the balance work. LASTCPFCEILING was set to F at the
            // start, so the second branch runs only if a helper called in between sets it to Y.
            // The fourth branch covers backdated cases, December, termination inside the period,
            // and payment after a termination that falls before the period.
            if (!APPLYCEILING)
            {
            }

            else if (LASTCPFCEILING == "Y")
            {
            }
            // continue
            else if (FUND_LEVY == "MPF" || FUND_LEVY == "FIX")
            {
            }          //continue
            else if (CheckBackCPF201109() || PERIOD.Substring(4, 2) == "12" || (TERMINATION_DATE >= PERIODSTARTDATE && TERMINATION_DATE <= PERIODENDDATE) || (LAST_PAYMENT_DATE >= PERIODSTARTDATE && TERMINATION_DATE < PERIODSTARTDATE)) // CASE: tax/cpf backdated in dec , always not cap the backdated classes
            {
                IsExcessCPF = false;
                NYTDACTAWWAGE_200701 = 0;
                // The variance is loaded YTD additional wage minus actual YTD additional wage.
                // Only absolute values from 1 to 3 are cleared, so a difference such as 0.5 is
                // kept.
                NVARIANCE = NYTDAWWAGE - NYTDACTAWWAGE;
                if (Math.Abs(NVARIANCE) >= 1 && Math.Abs(NVARIANCE) <= 3)  // differences of 1 to 3 dollars are treated as no variance
                {
                    NVARIANCE = 0;
                }
                // if emp's cpf ytd exceeds cpfmax, adjust cpf related wage where NCPFMAXBALANCE amount is found
                // Note: additional ow,aw need to adjust down to 0 if CPFMAX reached so as to stop contribution to cpf if yes else adjust to the additional ow,aw wage to get the cpf max balance amount is achieved
                if (NCPFAWWAGE_SUB_CEILING > 0 && NVARIANCE > 0)
                {
                    // Example: CPFMAX 20000 and NYTDACTAWWAGE 15000 leave a balance of 5000.
                    NCPFMAXBALANCE = CPFMAX - NYTDACTAWWAGE;
                    if (NVARIANCE >= NCPFMAXBALANCE)
                    {
                        // if after backdated over cpf max then no ytd can be found on aw wages
                        NCPFAWWAGE_SUB_CEILING = 0;
                    }
                    else if (NVARIANCE != 0 && NCPFAWWAGE_SUB_CEILING + NVARIANCE >= NCPFMAXBALANCE)
                    {
                        // Example: balance 5000, variance 2000, capped amount 4000; 4000+2000 >=
                        // 5000, so the amount becomes 3000 and the balance becomes 2000.
                        NTMP_NCPFAWWAGE_SUB_CEILING = NCPFMAXBALANCE - NVARIANCE;
                        if (NTMP_NCPFAWWAGE_SUB_CEILING <= NCPFAWWAGE_SUB_CEILING)
                            NCPFAWWAGE_SUB_CEILING = NTMP_NCPFAWWAGE_SUB_CEILING;
                        NCPFMAXBALANCE = NVARIANCE;
                    }
                    // then cap the contribution
                    else if (NCPFMAXBALANCE > NCPFAWWAGE_SUB_CEILING || USE_OLDCPF)
                    {
                        // Example: balance 5000, variance 500, amount 1000; neither test matches,
                        // so the balance drops to 4000.
                        if (NVARIANCE >= NCPFMAXBALANCE)
                            NCPFAWWAGE_SUB_CEILING = 0;
                        else
                        {
                            if (NVARIANCE != 0 && NCPFAWWAGE_SUB_CEILING + NVARIANCE >= NCPFMAXBALANCE)
                            {
                                NTMP_NCPFAWWAGE_SUB_CEILING = NCPFMAXBALANCE - NVARIANCE;
                                if (NTMP_NCPFAWWAGE_SUB_CEILING <= NCPFAWWAGE_SUB_CEILING)
                                    NCPFAWWAGE_SUB_CEILING = NTMP_NCPFAWWAGE_SUB_CEILING;
                                NCPFMAXBALANCE = NVARIANCE;
                            }
                            else
                                NCPFMAXBALANCE = NCPFMAXBALANCE - NCPFAWWAGE_SUB_CEILING;
                        }

                        if (NCPFMAXBALANCE == 0) // as 0 cannot do calculation in computewithdifferentrateformula, then aw wages should be adjusted back to original and contributions will not be calculated.
                        {
                            // Swaps the values: the capped amount moves into NVARIANCE and then
                            // becomes the balance, so no additional-wage contribution is computed.
                            NVARIANCE = NCPFAWWAGE_SUB_CEILING;
                            NCPFAWWAGE_SUB_CEILING = 0;
                            NCPFMAXBALANCE = NVARIANCE;
                        }
                    }
                    else
                    {
                        // Caps the additional wage at the remaining balance and clears the
                        // variance.
                        NCPFAWWAGE_SUB_CEILING = NCPFMAXBALANCE;
                        NVARIANCE = 0;
                    }
                }
                else
                    NCPFMAXBALANCE = CPFMAX - NYTDACTAWWAGE;

                double @is;
                // The variance as returned by lib.FormatFloat with "0.00"; it is used only in the
                // shortfall test below.
                @is = lib.FormatFloat(NVARIANCE, "0.00");
                NTMPVALUE = NCPFORDWAGE + NCPFAWWAGE;
                NTMPVALUE2 = NCPFORDWAGE;
                if (NCPFMAXBALANCE < 0)
                {
                    IsExcessCPF = true;
                    if (IS_MALAYSIA_PAYROLL == "S")
                    {
                        _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                        log.AddNew();
                        log.MSG = "Employee#:" + EMPCODE + ", Excess CPF Contribution! please submit CPF refund application.";
                        log.MSG_ID = 0;
                        log.PAGE = "CPF.CS";
                        log.PERIOD = PERIOD;
                        log.TRANSTAMP = DateTime.Now;
                        log.CYCLE = CYCLE;
                        log.TABLE_NAME = "";
                        log.TRANSTYPE = "PROCESS";
                        log.Save(1);
                        IsExcessCPF = false;
                    }       // excess contribution is refunded
                    else if (NCPFORDWAGE + NCPFMAXBALANCE >= 0)
                    {
                        _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                        log.AddNew();
                        log.MSG = "Employee#:" + EMPCODE + ", Excess Additional Wages : Auto adjustment is enabled,[" + (NCPFMAXBALANCE * -1).ToString() + "]";
                        log.MSG_ID = 0;
                        log.PAGE = "CPF.CS";
                        log.PERIOD = PERIOD;
                        log.TRANSTAMP = DateTime.Now;
                        log.CYCLE = CYCLE;
                        log.TABLE_NAME = "";
                        log.TRANSTYPE = "PROCESS";
                        log.Save(1);
                        NVARIANCE = 0;
                        NCPFAWWAGE_SUB_CEILING = 0;
                        NTMP_NCPFAWWAGE_SUB_CEILING = 0;
                        // IsAgeBandChange runs only when AwWagesExceedPeriod is non-empty; the
                        // percents tested next keep whatever values they already had otherwise.
                        if (AwWagesExceedPeriod != string.Empty)
                        {
                            IsAgeBandChange();
                        }

                        if (AgeBandChangeErPercent > 0 || AgeBandChangeEePercent > 0)
                            NCPFORDWAGE = GetOWLIMIT(PERIOD, NCPFORDWAGE);
                        else
                            NCPFORDWAGE = GetOWLIMIT(PERIOD, NCPFORDWAGE) + NCPFMAXBALANCE;
                    }
                    else if (IS_MALAYSIA_PAYROLL == "T")
                    {
                        _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                        log.AddNew();
                        log.MSG = "Employee#:" + EMPCODE + ", Excess CPF Contribution! please submit CPF refund application.";
                        log.MSG_ID = 0;
                        log.PAGE = "CPF.CS";
                        log.PERIOD = PERIOD;
                        log.TRANSTAMP = DateTime.Now;
                        log.CYCLE = CYCLE;
                        log.TABLE_NAME = "";
                        log.TRANSTYPE = "PROCESS";
                        log.Save(1);
                        IsExcessCPF = false;
                    }
                }
                else if (@is > 0 && NCPFMAXBALANCE > 0) // cpf ytd < cpfmax but cpf ytd > ytd actual wages
                {
                    ERR_CODE = "CPF contribution is adjusted due to CPFMAX shortfall, please verify the CPF contributions.";
                    _MESSAGELOG log = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    log.AddNew();
                    log.MSG = "Employee#:" + EMPCODE + " " + ERR_CODE;
                    log.MSG_ID = 0;
                    log.PAGE = "CPF.CS";
                    log.PERIOD = PERIOD;
                    log.TRANSTAMP = DateTime.Now;
                    log.CYCLE = CYCLE;
                    log.TABLE_NAME = "";
                    log.TRANSTYPE = "PROCESS";
                    log.Save(1);
                    // Uses the smaller of balance and variance. Example: balance 4000, variance
                    // 500, capped amount 1000, multiplier 1 give 500 and NCPFAWCAP 1500.
                    if (NCPFMAXBALANCE <= NVARIANCE)
                        NYTDACTAWWAGE_200701 = NCPFMAXBALANCE;
                    else
                        NYTDACTAWWAGE_200701 = NVARIANCE;
                    if (NCPFAWWAGE_SUB_CEILING > 0)
                        NCPFAWCAP = NCPFAWWAGE_SUB_CEILING * NMULTIPLIER + NYTDACTAWWAGE_200701;
                    else
                        NCPFAWCAP = NYTDACTAWWAGE_200701;
                    NVARIANCE = 0;
                }
            }

            else if (NCPFWAGE <= 0 && NCURRENTOWWAGE + NCURRENTAWWAGE <= 0 && NCPFAWWAGE <= 0)
                return;

            // MPF and FIX add the scaled ordinary wages to the capped amount without LIMIT.
            // Example for other funds: prorated ordinary 7000, LIMIT 6000, capped amount 1500,
            // group 2 give 7500. With ordinary at or above LIMIT and CPFGROUP below 2, NCPFWAGE
            // keeps its earlier value.
            if (FUND_LEVY == "MPF" || FUND_LEVY == "FIX")
                NCPFWAGE = NCPFORDWAGE * NMULTIPLIER + NCURRENTOWWAGE * NMULTIPLIER + NCPFAWWAGE_SUB_CEILING;
            else if (NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCURRENTOWWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR >= LIMIT && CPFGROUP >= 2)
                NCPFWAGE = LIMIT + NCPFAWWAGE_SUB_CEILING;
            else if (NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCURRENTOWWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR < LIMIT && CPFGROUP >= 1)
                NCPFWAGE = NCPFORDWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCURRENTOWWAGE * NMULTIPLIER * NPRORATE_CPFOW_FACTOR + NCPFAWWAGE_SUB_CEILING;
            // Example: ordinary total 3000, factor 0.5 and additional total 200 give 1700. The
            // value is not reset here, so both tests below also require a factor other than 1.
            if (NPRORATE_CPFOW_FACTOR != 1)
                NTMP_NCPFORDWAGE = lib.FltRound((NCURRENTOWWAGE + NCPFORDWAGE) * NPRORATE_CPFOW_FACTOR, 2) + (NCURRENTAWWAGE + NCPFAWWAGE);
            // The monthly cycle scales the amount by NMULTIPLIER in both cases; other cycles pass
            // it unscaled.
            if (CYCLE == "M")
            {
                if (NTMP_NCPFORDWAGE != 0 && NPRORATE_CPFOW_FACTOR != 1)
                    CheckCPFParaNewCPF2(NTMP_NCPFORDWAGE * NMULTIPLIER);
                else
                    CheckCPFParaNewCPF2((NTMPVALUE + NCURRENTAWWAGE + NCURRENTOWWAGE) * NMULTIPLIER * NPRORATE_CPFOW_FACTOR);
            }
            else   // non-monthly cpf parameter
            {
                if (NTMP_NCPFORDWAGE != 0 && NPRORATE_CPFOW_FACTOR != 1)
                    CheckCPFParaNewCPF2(NTMP_NCPFORDWAGE);
                else
                    CheckCPFParaNewCPF2(((NTMPVALUE + NCURRENTAWWAGE + NCURRENTOWWAGE) * NPRORATE_CPFOW_FACTOR));
            }
            ISCPF_ADJUSTED = false;
            NORIGINALCPFWAGE = 0;
            // From 200701, a CPF wage between 0 and 1500 with a partly capped positive additional
            // wage and no proration is replaced by the uncapped sum. Example: ordinary 1000 and
            // additional 800 capped to 300 give 1300, which is replaced by 1800.
            if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("200701") && NCPFWAGE < 1500 && NCPFWAGE > 0 && NCPFAWWAGE_SUB_CEILING != (NCPFAWWAGE + NCURRENTAWWAGE) * NMULTIPLIER && NCPFAWWAGE + NCURRENTAWWAGE > 0 && NPRORATE_CPFOW_FACTOR == 1)
            {
                ISCPF_ADJUSTED = true;
                // Adjust cpfwage below 1500
                NORIGINALCPFWAGE = NCPFWAGE;
                NCPFWAGE = NCURRENTOWWAGE + NCPFORDWAGE + NCPFAWWAGE + NCURRENTAWWAGE;
            }

            string STERMINATION_DATE;
            // do not apply cap for cpfwage which backdate their income after termination, only Do for salary
            STERMINATION_DATE = TERMINATION_DATE.Year + TERMINATION_DATE.Month.ToString().PadLeft(2, '0');
            try
            {
                // Applies when CPFMAX is used up, the last payment is after a termination in an
                // earlier month, and the termination date is not 01/01/1900. The wage is then held
                // to OWAW less YTD ordinary and actual additional wage, and negative room leaves
                // it unchanged.
                if (CPFMAX - NCPFAWWAGE_SUB_CEILING - NYTDACTAWWAGE <= 0 && LAST_PAYMENT_DATE > TERMINATION_DATE && int.Parse(STERMINATION_DATE) < int.Parse(PERIOD) && TERMINATION_DATE != DateTime.Parse("01/01/1900")) // cpf is over due and emp not has contribution for longer
                {
                    NTMPWAGE = Com.GetCPFParameter(PERIOD, "OWAW") - (NYTDOWWAGE + NYTDACTAWWAGE);
                    if (NTMPWAGE < 0)
                    {
                    }
                    else if (NCPFWAGE > NTMPWAGE)
                    {
                        NCPFWAGE = NTMPWAGE;
                        NCPFORDWAGE = NTMPWAGE;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("CalculateCPF/PERIOD data error. Cpf.cs(ln:6605). " + e.Message);
            }

            // Does not return when ERR_CODE holds text, so the shortfall steps still run with a
            // zero wage.
            if (NCPFWAGE <= 0 && NCURRENTAWWAGE + NCURRENTOWWAGE == 0 && NCPFAWWAGE <= 0 && (ERR_CODE == null || ERR_CODE.Trim() == string.Empty))
                return;
            NMAXCPFWAGE = NCPFWAGE;
            // Excluding voluntary contributions zeroes the voluntary rates and current
            // contributions before they are added into the rates below.
            if (INCLUDEVOLUNTORY == "N")
            {
                EMPEE_VPERCENTAGE = 0;
                EMPER_VPERCENTAGE = 0;
                EMPER_PERCENTAGE = EMPER_PERCENTAGE;
                EMPEE_PERCENTAGE = EMPEE_PERCENTAGE;
                NCURRENTEMPEECPF = 0;
                NCURRENTEMPERCPF = 0;
            }
            try
            {
                // Up to 200706 the voluntary rates are added directly, and the employer rate also
                // takes the employee voluntary rate. Later periods divide them by 100 first.
                // Example: 0.2 + 1/100 = 0.21.
                if (int.Parse(PERIOD) <= int.Parse("200706"))
                {
                    EMPER_PERCENTAGE = EMPER_PERCENTAGE + EMPER_VPERCENTAGE + EMPEE_VPERCENTAGE;
                    EMPEE_PERCENTAGE = EMPEE_PERCENTAGE + EMPEE_VPERCENTAGE;
                    Get_CPF_Contribution();
                }
                else
                {
                    EMPER_PERCENTAGE = EMPER_PERCENTAGE + EMPER_VPERCENTAGE / 100;
                    EMPEE_PERCENTAGE = EMPEE_PERCENTAGE + EMPEE_VPERCENTAGE / 100;
                    Get_CPF_NewContribution();
                }

                // Bonus Adjustment - Calc CPF for Bonus actual amount include CPFmax Balance
                _P_HTRX pHtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                double BONUSP = 0;
                // Sums AMT_EE over RowCount rows, calling MoveNext after each read. It then reruns
                // Get_CPF_NewContribution with the bonus as both the CPF wage and the additional
                // wage and with zero ordinary wage. The results go only into BONUSPEE and
                // BONUSPER, and the main figures are restored afterwards.
                if (pHtrx.LoadByKeyStartWithBonusp(PERIOD, CYCLE, EMPCODE, "BONUSP%", "ALLOW", TRIAL_RAN))
                {
                    double NEMPLOYEECPFPAY;
                    double NEMPLOYERCPFPAY;
                    double NORECEMPEECPF;
                    double NORECEMPERCPF;
                    double NORECCPFWAGE;
                    double NORECCPFORDWAGE;
                    double NORECCURRENTOWWAGE;
                    double NORECCPFAWWAGE_SUB_CEILING;
                    for (int i = 0, loopTo = pHtrx.RowCount - 1; i <= loopTo; i++)
                    {
                        BONUSP = BONUSP + pHtrx.AMT_EE;
                        pHtrx.MoveNext()  ;
                    }
                    NEMPLOYEECPFPAY = EMPLOYEECPFPAY;
                    NEMPLOYERCPFPAY = EMPLOYERCPFPAY;
                    NORECEMPEECPF = NCURRENTEMPEECPF;
                    NORECEMPERCPF = NCURRENTEMPERCPF;
                    NORECCPFWAGE = NCPFWAGE;
                    NORECCPFORDWAGE = NCPFORDWAGE;
                    NORECCURRENTOWWAGE = NCURRENTOWWAGE;
                    NORECCPFAWWAGE_SUB_CEILING = NCPFAWWAGE_SUB_CEILING;
                    NCURRENTEMPEECPF = 0;
                    NCURRENTEMPERCPF = 0;
                    NCPFWAGE = BONUSP;
                    NCPFORDWAGE = 0;
                    NCURRENTOWWAGE = 0;
                    NCPFAWWAGE_SUB_CEILING = BONUSP;
                    Get_CPF_NewContribution();
                    // The local BONUSP shadows the field, so the field is written only when bonus
                    // rows exist.
                    this.BONUSP = BONUSP;
                    BONUSPEE = EMPLOYEECPFPAY;
                    BONUSPER = EMPLOYERCPFPAY;
                    EMPLOYEECPFPAY = NEMPLOYEECPFPAY;
                    EMPLOYERCPFPAY = NEMPLOYERCPFPAY;
                    NCURRENTEMPEECPF = NORECEMPEECPF;
                    NCURRENTEMPERCPF = NORECEMPERCPF;
                    NCPFWAGE = NORECCPFWAGE;
                    NCPFORDWAGE = NORECCPFORDWAGE;
                    NCURRENTOWWAGE = NORECCURRENTOWWAGE;
                    NCPFAWWAGE_SUB_CEILING = NORECCPFAWWAGE_SUB_CEILING;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Get_CPF_Contribution()/PERIOD data error. Cpf.cs(ln:6641). " + e.Message);
            }

            if (ERR_CODE != null && ERR_CODE.Trim() != "")
            {
                // if emp has cpf adjusted due to shortfall of CPFMAX, then new cpf amount would be needed for diff reading
                NCPF_EE = EMPLOYEECPFPAY;
                NCPF_ER = EMPLOYERCPFPAY;
                // if emp as cpf adjusted, need update hdr, reset correct add_wages and cpfwage and not to calc cpf contribution again and insert cpf bal amount for other reading in payslip
                OLDPERIOD = PERIOD;
                ProcessCPFAMT(PERIOD, CPFGROUP + "", CFUND, PERIOD);
                PERIOD = OLDPERIOD;
                Calculate_CPF_SHORTFALL();
                // Update employer and employee contribution to hdr
                EMPLOYEECPFPAY = NCPF_EE + NEXCESS_EE;
                EMPLOYERCPFPAY = NCPF_ER + NEXCESS_ER;
                UpdateProcessCPFAMT();
            }

            if (IsExcessCPF)
            {
                // The negative balance becomes the additional wage, so the shares below come out
                // with the opposite sign.
                NCPFAWWAGE_SUB_CEILING = NCPFMAXBALANCE;
            }            // cpf bal amt excess as newly hired
            if (AgeBandChangeErPercent > 0 || AgeBandChangeEePercent > 0)
            {
                // Example: additional 1000, Ee 0.2, Er 0.17 give an employee share of -200 and an
                // employer share of round(370) - 200 = 170; both are added onto the totals.
                NCPFAWWAGE_SUB_CEILING = NCPFAWWAGE_SUB_CEILING * NDIVIDER;
                NAWCPFEMPEE = NCPFAWWAGE_SUB_CEILING * AgeBandChangeEePercent;
                if (NAWCPFEMPEE < 0)
                    NAWCPFEMPEE = Math.Floor(Math.Abs(NAWCPFEMPEE));
                else
                    NAWCPFEMPEE = Math.Floor(NAWCPFEMPEE) * -1;
                NAWCPFEMPER = NCPFAWWAGE_SUB_CEILING * (AgeBandChangeErPercent + AgeBandChangeEePercent);
                NAWCPFEMPER = lib.FltRound(NAWCPFEMPER, 0)+ NAWCPFEMPEE;
                EMPLOYEECPFPAY = EMPLOYEECPFPAY + NAWCPFEMPEE;
                EMPLOYERCPFPAY = EMPLOYERCPFPAY + NAWCPFEMPER;
                // With no ordinary wage, any ordinary share is moved into the additional share and
                // cleared.
                if (NCPFORDWAGE == 0 && NOWCPFEMPER != 0)
                {
                    NAWCPFEMPER = NAWCPFEMPER + NOWCPFEMPER;
                    NOWCPFEMPER = 0;
                }
                if (NCPFORDWAGE == 0 && NOWCPFEMPEE != 0)
                {
                    NAWCPFEMPEE = NAWCPFEMPEE + NOWCPFEMPEE;
                    NOWCPFEMPEE = 0;
                }

                // When both totals are zero, the additional wage and the balance are cleared as
                // well.
                if (EMPLOYERCPFPAY == 0 && EMPLOYEECPFPAY == 0)
                {
                    NCPFAWWAGE_SUB_CEILING = 0;
                    NCPFMAXBALANCE = 0;
                }
            }
            else
            {
                // Subtracts NACTAWWAGE after scaling by NDIVIDER. The sign flips: a positive
                // product is floored and negated, and a negative one becomes its floored absolute
                // value.
                NCPFAWWAGE_SUB_CEILING = NCPFAWWAGE_SUB_CEILING * NDIVIDER - NACTAWWAGE;
                NAWCPFEMPEE = NCPFAWWAGE_SUB_CEILING * EMPEE_PERCENTAGE;
                if (NAWCPFEMPEE < 0)
                    NAWCPFEMPEE = Math.Floor(Math.Abs(NAWCPFEMPEE));     // calc aw ee cpf amt without ow amt
                else
                    NAWCPFEMPEE = Math.Floor(NAWCPFEMPEE) * -1;
                // At or above LIMIT the ordinary employee share is fixed at -floor(MAX_CPF2) and
                // the additional share takes the rest of EMPLOYEECPFPAY.
                if (NCPFORDWAGE >= Math.Floor(LIMIT))
                {
                    NOWCPFEMPEE = Math.Floor(MAX_CPF2) * -1;      // get ow amt without emp
                    NAWCPFEMPEE = EMPLOYEECPFPAY - NOWCPFEMPEE;
                }
                else
                    NOWCPFEMPEE = EMPLOYEECPFPAY - NAWCPFEMPEE;   // get ow amt without emp

                // Example: additional 1000, rates 0.2 and 0.17, employer total 510 give an
                // additional employer share of 370 - 200 = 170 and an ordinary share of 340.
                NAWCPFEMPER = NCPFAWWAGE_SUB_CEILING * (EMPER_PERCENTAGE + EMPEE_PERCENTAGE);
                NAWCPFEMPER = lib.FltRound(NAWCPFEMPER, 0)+ NAWCPFEMPEE;
                NOWCPFEMPER = EMPLOYERCPFPAY - NAWCPFEMPER;
                if (NCPFORDWAGE == 0 && NOWCPFEMPER != 0)
                {
                    NAWCPFEMPER = NAWCPFEMPER + NOWCPFEMPER;
                    NOWCPFEMPER = 0;
                }
                if (NCPFORDWAGE == 0 && NOWCPFEMPEE != 0)
                {
                    NAWCPFEMPEE = NAWCPFEMPEE + NOWCPFEMPEE;
                    NOWCPFEMPEE = 0;
                }
            }

            NCPFWAGE = NTMPVALUE;
            if (IsExcessCPF)
                NCPFORDWAGE = NTMPVALUE2;
            NTMPVALUE2 = 0;

            // Runs the variable-amount step only when VariableServiceCode is non-empty.
            if (VariableServiceCode != string.Empty)
                ProcessCPFER_VARAMT();
        }
    }
}
