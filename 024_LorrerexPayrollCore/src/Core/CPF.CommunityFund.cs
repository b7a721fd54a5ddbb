/*
 * Computes an employee's union and community-fund deductions for the current period and cycle, and
 * writes them as allowance/deduction transaction rows. GetFundContribution drives the run: it
 * checks the cycle's fund setting, calls GetUnion, then for up to two configured fund codes builds
 * a fund wage in the shared NFUNDWAGE field, prices it with CheckCfund plus Get_Fund_Deducted, and
 * inserts or refunds the contribution. GetUnion and the refund methods load a row by period,
 * cycle, employee and code, update it if found and add one otherwise, applying the same trial-run,
 * currency and two-step rounding rules. NFUNDWAGE and CFUNDCODE are shared fields, so CheckCfund
 * prices whatever wage was set last.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;
using Advantage.Data.Provider;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Writes the union deduction row and, when there is a bonus union wage, a second row
        /// tagged "UNI". Works only when NK_NO is "T". The argument is overwritten with "UNION"
        /// before use, so the caller's value has no effect. Leaves NFUNDWAGE holding the bonus
        /// union wage, which callers must recompute before pricing another fund.
        /// </summary>
        protected double GetUnion(string CFUNDCODE)
        {
            // SM is created here on every call; RefundContribution and RefundSDF read SM without
            // creating it, so they rely on this method having run first.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            // UNION CALCULATE 
            double amount = 0.00;


            if (NK_NO != "T") return amount;  //precontribution nk_no wont equal T

            // Get Deduct
            _P_HTRX CTRX = new _P_HTRX(this.CONNECTIONS, this.TRANSACTIONS);


            //include basic
            NFUNDWAGE = _NCURRENTUNIONWAGE + _NUNIONWAGE + _BASIC + _NTOTAL_NPL;

            // Adds the employee amount of BASIC rows from the same period but a different cycle to
            // the union wage. For example, with BASIC rows of 2000 in cycle "A" and 1800 in the
            // current cycle "B", only 2000 is added. Rows with any other paycode are skipped.
            if (CTRX.LoadByKey(PERIOD, EMPCODE, TRIAL_RAN))
            {
                CTRX.Rewind();
                int Z = 0;
                while (Z < CTRX.RowCount)
                {
                    if (CTRX.PAYCODE.Trim().ToUpper() != "BASIC")
                    {
                        CTRX.MoveNext();
                    }
                    else
                    {
                        //not cumulative
                        if (CTRX.PERIOD.Trim() != PERIOD)
                        {
                            // Stops at the first BASIC row whose period differs from the current
                            // one, so BASIC rows after it are not counted.
                            break;
                        }

                        // The current cycle's BASIC is left out here because _BASIC, added to the
                        // starting wage, already covers it.
                        if (CTRX.CYCLE.Trim() == CYCLE)
                        {
                            CTRX.MoveNext();
                        }
                        else
                        {
                            NFUNDWAGE += CTRX.AMT_EE;
                            CTRX.MoveNext();
                        }
                    }
                    // Z counts every row visited whichever branch ran, so the loop ends after
                    // RowCount rows.
                    Z++;
                }
            }

            // Fixes the code to "UNION" so the rate lookup, the row key and the allowance lookup
            // below all use the same code.
            CFUNDCODE = "UNION";

            // The union amount is the banded rate from CheckCfund, which reads the NFUNDWAGE built
            // above, plus whatever Get_Fund_Deducted returns for the same code.
            amount = CheckCfund(CFUNDCODE) + Get_Fund_Deducted(CFUNDCODE);
            _P_DTRXAW DTRX = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // If no union row exists yet, a new one is added; otherwise the else branch updates
            // the row that was found.
            if (!DTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, CFUNDCODE, TRIAL_RAN))
            {
                DTRX.Rewind();
                // A new row is created only for a nonzero amount and only when an ALLOWANCE record
                // exists for the code in the period's year (the first four characters of PERIOD).
                if (amount != 0.00)
                {
                    ALLOWANCE ALW = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                    //There is no case for edits, only add need to judge whether the union is exist
                    if (ALW.LoadByKey(CFUNDCODE, PERIOD.Substring(0, 4)))
                    {
                        DTRX.AddNew();
                        DTRX.PAYCODE = CFUNDCODE;


                        // A nonzero formula result from the payroll script takes precedence;
                        // otherwise the computed amount is negated so the row is stored as a
                        // deduction, e.g. 2.00 becomes -2.00.
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE) != 0.00))
                            DTRX.AMT_EE = SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE);
                        else
                            DTRX.AMT_EE = amount * -1;

                        DTRX.PERIOD = PERIOD;
                        DTRX.CYCLE = CYCLE;
                        DTRX.EMPCODE = EMPCODE;

                        DTRX.NO = ALW.ID;
                        DTRX.FREQUENCY = DTRX.FREQUENCY;
                        DTRX.RATE = DTRX.RATE;
                        DTRX.DESCR = ALW.DESC;

                        DTRX.DEPARTMENT = _DEPARTMENT;
                        DTRX.COSTCENTER = _COSTCENTER;
                        DTRX.CATEGORY = _CATEGORY;
                        DTRX.COMPANY = _COMPANYCODE;
                        // TRIAL_RUN is stored as the single character "T" or "F".
                        if (TRIAL_RUN == true) DTRX.TRIAL_RUN = "T";
                        else DTRX.TRIAL_RUN = "F";
                        // Sets NEXRATE to 1 only when a local currency is configured and matches
                        // FCURR_CODE (compared trimmed and case-insensitively); otherwise NEXRATE
                        // is left as it was.
                        if (LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            if (FCURR_CODE.Trim().ToUpper() == LOCAL_CURR_CODE.Trim().ToUpper())
                            {
                                NEXRATE = 1;
                            }
                        }
                        DTRX.FCURR_CODE = _FCURR_CODE;
                        // The exchange rate is forced to 1 when the row has no foreign currency
                        // code or its code matches FCURR_CODE; in every other case the row keeps
                        // its existing rate.
                        if (string.IsNullOrEmpty(DTRX.FCURR_CODE)) DTRX.EXCHANGE_RATE = 1;
                        else if (FCURR_CODE.Trim() == DTRX.FCURR_CODE.Trim()) DTRX.EXCHANGE_RATE = 1;
                        else DTRX.EXCHANGE_RATE = DTRX.EXCHANGE_RATE;
                        DTRX.BATCH_GROUP = _BATCH_GROUP;
                        DTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        lib = new Library();
                        // The amount passes through FltRound twice, first to 8 and then to 2
                        // decimal places, so the stored value has at most two decimals.
                        DTRX.AMT_EE = lib.FltRound(lib.FltRound(DTRX.AMT_EE, 8), 2);

                        DTRX.Save(2);
                    }
                    ALW = null;
                }
            }
            else//update union
            {
                DTRX.ID = DTRX.ID;

                // Unlike the insert path, an existing union row is rewritten even when the amount
                // is zero, which clears a deduction stored by an earlier run.
                if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode(DTRX.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0))
                    DTRX.AMT_EE = SM.GetValueFromFormulaCode(DTRX.PAYCODE, EMPCODE, PERIOD, CYCLE);
                else
                    DTRX.AMT_EE = amount * -1;

                DTRX.PAYCODE = CFUNDCODE;
                DTRX.PERIOD = PERIOD;
                DTRX.CYCLE = CYCLE;
                DTRX.EMPCODE = EMPCODE;
                DTRX.NO = DTRX.NO;
                DTRX.FREQUENCY = DTRX.FREQUENCY;
                DTRX.RATE = DTRX.RATE;
                DTRX.DESCR = DTRX.DESCR;
                DTRX.DEPARTMENT = _DEPARTMENT;
                DTRX.COSTCENTER = _COSTCENTER;
                DTRX.CATEGORY = _CATEGORY;
                DTRX.COMPANY = _COMPANYCODE;
                DTRX.FCURR_CODE = _FCURR_CODE;
                if (TRIAL_RUN == true) DTRX.TRIAL_RUN = "T";
                else DTRX.TRIAL_RUN = "F";
                if (string.IsNullOrEmpty(DTRX.FCURR_CODE)) DTRX.EXCHANGE_RATE = 1;
                else if (FCURR_CODE.Trim() == DTRX.FCURR_CODE.Trim()) DTRX.EXCHANGE_RATE = 1;
                else DTRX.EXCHANGE_RATE = DTRX.EXCHANGE_RATE;
                // The update path keeps the row's own BATCH_GROUP, while the insert path above
                // takes _BATCH_GROUP.
                DTRX.BATCH_GROUP = DTRX.BATCH_GROUP;
                DTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;

                lib = new Library();
                DTRX.AMT_EE = lib.FltRound(lib.FltRound(DTRX.AMT_EE, 8), 2);

                DTRX.Save(2);
            }
            DTRX = null;

            // This replaces the union wage with the bonus union wage, so the bonus rate below is
            // looked up on the bonus wage alone.
            NFUNDWAGE = NBONUSUNIONWAGE; //add bonus union wage

            if (NFUNDWAGE != 0)
            {
                // The "UNI" rate uses only CheckCfund, with no Get_Fund_Deducted part, unlike the
                // regular union amount.
                amount = CheckCfund("UNI");
                DTRX = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                ALLOWANCE ALW = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                //BUNIONCODE>_P_HTRX.NO==-1&&_P_HTRX.OT_TYPE=="UNI"
                if (BUNIONCODE == string.Empty && !RELOADBASIC == true)
                {
                    // When no bonus union code is known and basic is not being reloaded, the code
                    // is taken from the row keyed by NO -1 and OT_TYPE "UNI", falling back to
                    // "UNION" when that paycode is blank.
                    if (!DTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, -1, "UNI", TRIAL_RAN))
                    {
                        BUNIONCODE = DTRX.PAYCODE;
                        if (BUNIONCODE.Trim() == string.Empty)
                        {
                            BUNIONCODE = CFUNDCODE;
                        }
                    }
                }

                // The bonus row is keyed by BUNIONCODE with NO -1, which keeps it apart from the
                // regular union row that carries the allowance ID in NO.
                if (!DTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, BUNIONCODE, -1, TRIAL_RAN))
                {
                    if (ALW.LoadByKey(BUNIONCODE, PERIOD.Substring(0, 4)))
                    {
                        DTRX.AddNew();
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode(BUNIONCODE, EMPCODE, PERIOD, CYCLE) != 0))
                            DTRX.AMT_EE = SM.GetValueFromFormulaCode(BUNIONCODE, EMPCODE, PERIOD, CYCLE);
                        else
                            DTRX.AMT_EE = amount * -1;

                        // OT_TYPE "UNI" and NO -1 are the markers the lookup above uses to find
                        // this row again on a later run.
                        DTRX.OT_TYPE = "UNI";
                        DTRX.PAYCODE = BUNIONCODE;
                        DTRX.NO = -1;
                        DTRX.PERIOD = PERIOD;
                        DTRX.CYCLE = CYCLE;
                        DTRX.EMPCODE = EMPCODE;

                        // The allowance description is used only when it is non-empty; otherwise
                        // the row keeps its existing description.
                        DTRX.DESCR = !string.IsNullOrEmpty(ALW.DESC) ? ALW.DESC : DTRX.DESCR;
                        DTRX.FREQUENCY = DTRX.FREQUENCY;
                        DTRX.RATE = DTRX.RATE;
                        DTRX.DEPARTMENT = _DEPARTMENT;
                        DTRX.COSTCENTER = _COSTCENTER;
                        DTRX.CATEGORY = _CATEGORY;
                        DTRX.COMPANY = _COMPANYCODE;
                        DTRX.FCURR_CODE = _FCURR_CODE;
                        DTRX.SCURR_CODE = TRANS_CURR_CODE;
                        if (TRIAL_RUN == true) DTRX.TRIAL_RUN = "T";
                        else DTRX.TRIAL_RUN = "F";
                        if (string.IsNullOrEmpty(DTRX.FCURR_CODE)) DTRX.EXCHANGE_RATE = 1;
                        else if (FCURR_CODE.Trim() == DTRX.FCURR_CODE.Trim()) DTRX.EXCHANGE_RATE = 1;
                        else DTRX.EXCHANGE_RATE = DTRX.EXCHANGE_RATE;
                        DTRX.BATCH_GROUP = BATCH_GROUP;
                        DTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;
                        lib = new Library();
                        DTRX.AMT_EE = lib.FltRound(lib.FltRound(DTRX.AMT_EE, 8), 2);
                        DTRX.Save(5);
                    }

                }
                else
                {
                    DTRX.ID = DTRX.ID;

                    if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode(DTRX.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0))
                        DTRX.AMT_EE = SM.GetValueFromFormulaCode(DTRX.PAYCODE, EMPCODE, PERIOD, CYCLE);
                    else
                        DTRX.AMT_EE = amount * -1;

                    DTRX.OT_TYPE = "UNI";
                    DTRX.PAYCODE = DTRX.PAYCODE;
                    DTRX.PERIOD = PERIOD;
                    DTRX.CYCLE = CYCLE;
                    DTRX.EMPCODE = EMPCODE;
                    DTRX.NO = DTRX.NO;
                    DTRX.FREQUENCY = DTRX.FREQUENCY;
                    DTRX.RATE = DTRX.RATE;
                    DTRX.DESCR = DTRX.DESCR;
                    DTRX.DEPARTMENT = _DEPARTMENT;
                    DTRX.COSTCENTER = _COSTCENTER;
                    DTRX.CATEGORY = _CATEGORY;
                    DTRX.COMPANY = _COMPANYCODE;
                    DTRX.FCURR_CODE = _FCURR_CODE;
                    if (TRIAL_RUN == true) DTRX.TRIAL_RUN = "T";
                    else DTRX.TRIAL_RUN = "F";
                    if (string.IsNullOrEmpty(DTRX.FCURR_CODE)) DTRX.EXCHANGE_RATE = 1;
                    else if (FCURR_CODE.Trim() == DTRX.FCURR_CODE.Trim()) DTRX.EXCHANGE_RATE = 1;
                    else DTRX.EXCHANGE_RATE = DTRX.EXCHANGE_RATE;
                    DTRX.BATCH_GROUP = BATCH_GROUP;
                    DTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    lib = new Library();
                    DTRX.AMT_EE = lib.FltRound(lib.FltRound(DTRX.AMT_EE, 8), 2);
                    DTRX.Save(2);
                }

                DTRX = null;
                ALW = null;
            }

            // Returns the bonus union amount when a bonus union wage exists, otherwise the regular
            // union amount, or 0 when NK_NO is not "T". GetFundContribution ignores this value.
            return amount;
        }


        /// <summary>
        /// Returns the rate for a fund code at the current NFUNDWAGE, plus or replaced by an
        /// existing additional-fund row depending on ADD_FUND. PERIOD must be a numeric string
        /// whose first four characters are the year.
        /// </summary>
        protected double CheckCfund(string CFUNDCODE)
        {
            double RATE = 0;

            try
            {
                // Parsing first turns a non-numeric PERIOD into an exception with a readable
                // message, instead of a bare format error from the comparisons below.
                _ = int.Parse(PERIOD);
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD data error. Cpf.cs(ln:8240). " + ex.Message);
            }

            // MOSQ is mapped to a dated variant by PERIOD. For "201701" the first test gives
            // MOSQ3, and the chain below no longer matches because the code has already changed;
            // "201001" gives MOSQ2, "200601" gives MOSQ1, and "200401" stays MOSQ.
            if (CFUNDCODE == "MOSQ" && !(int.Parse(PERIOD) < 201606)) CFUNDCODE = "MOSQ3";
            if (CFUNDCODE == "MOSQ" && !(int.Parse(PERIOD) < 200903)) CFUNDCODE = "MOSQ2";
            else if (CFUNDCODE == "MOSQ" && !(int.Parse(PERIOD) < 200507)) CFUNDCODE = "MOSQ1";

            // Years from 2015 on read rate bands from _CFUND_NEW; earlier years read _CFUND. Both
            // are searched the same way.
            if (!(Convert.ToInt16(PERIOD.Substring(0, 4)) < 2015))
            {
                _CFUND_NEW CF = new _CFUND_NEW(CONNECTIONS, TRANSACTIONS);
                if (CF.LoadByKey(CFUNDCODE))
                {
                    CF.Rewind();
                    for (int j = 0; j < CF.RowCount; j++)
                    {
                        // Bands are inclusive at both ends and the first matching band wins. For a
                        // wage of 1500 and bands 0–1000 and 1000.01–2500, the second band's rate
                        // is used. With no matching band, or no rows for the code, the rate stays
                        // 0.
                        if (NFUNDWAGE >= CF.FROM_SALARY && NFUNDWAGE <= CF.TO_SALARY)
                        {
                            RATE = CF.RATE;
                            break;
                        }
                        CF.MoveNext();
                    }
                }
                CF = null;
            }
            else
            {
                _CFUND CF = new _CFUND(CONNECTIONS, TRANSACTIONS);
                if (CF.LoadByKey(CFUNDCODE))
                {
                    CF.Rewind();
                    for (int j = 0; j < CF.RowCount; j++)
                    {
                        if (NFUNDWAGE >= CF.FROM_SALARY && NFUNDWAGE <= CF.TO_SALARY)
                        {
                            RATE = CF.RATE;
                            break;
                        }
                        CF.MoveNext();
                    }
                }
                CF = null;
            }

            // The dated MOSQ variants are folded back to "MOSQ" so the additional-fund row is
            // looked up under the code that is stored on transactions.
            if (CFUNDCODE == "MOSQ1" || CFUNDCODE == "MOSQ2" || CFUNDCODE == "MOSQ3")
                CFUNDCODE = "MOSQ";

            // An additional amount is applied only when ADD_FUND is set and the code is not UNION,
            // so union pricing always uses the band rate alone.
            if (ADD_FUND.ToString().Trim() != "" && CFUNDCODE != "UNION")
            {
                double dteduamt = 0;
                //get CUSTOM_BU_CD_01 fund.
                _P_DTRXAW DTRX = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (DTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, CFUNDCODE, TRIAL_RAN))
                {
                    for (int j = 0; j < DTRX.RowCount; j++)
                    {
                        // Only a row with a nonzero NO is counted, and its amount is taken as a
                        // positive value.
                        if (DTRX.NO != 0) dteduamt = Math.Abs(DTRX.AMT_EE);
                    }
                    // With ADD_FUND "T" the row amount is added to the band rate, e.g. 2 + 5 = 7;
                    // with any other value the larger of the two is used, e.g. 5 instead of 2.
                    if (ADD_FUND == "T") RATE += dteduamt;
                    else if (Math.Abs(dteduamt) > RATE) RATE = dteduamt;
                    DTRX = null;
                }
            }
            return RATE;
        }

        /// <summary>
        /// Drives union and community-fund processing for one employee in the current period and
        /// cycle, handling RFUND_CODE1 and then RFUND_CODE2 with the same wage build-up. Returns
        /// the amount computed for the last fund priced, or 0 on an early exit.
        /// </summary>
        protected double GetFundContribution()
        {
            double amount = 0.00;

            _CYCLE Cycle = new _CYCLE(CONNECTIONS, TRANSACTIONS);

            bool IsPRYear;
            // IsPRYear is true only when FUND_LEVY is set, the levy is "PR" or "PR_ER" or
            // IS_FWL_CONVERT_PR is on, and GetPRYear() is not negative. The insert guard below
            // uses it to skip PR employees outside that range.
            if (string.IsNullOrEmpty(FUND_LEVY) || (!(FUND_LEVY == "PR" || FUND_LEVY == "PR_ER" || IS_FWL_CONVERT_PR) || GetPRYear() < 0)) IsPRYear = false; else IsPRYear = true;

            // CFUNDCODE is cleared so that a code left over from an earlier employee does not
            // reach GetUnion or the checks below.
            CFUNDCODE = "";

            // Existing contributions are cleared only when the first fund is one of these codes,
            // so reruns recreate the rows instead of adding to them.
            if (RFUND_CODE1 == "SINDA" || RFUND_CODE1 == "CDAC" || RFUND_CODE1 == "EUCF" || _RFUND_CODE1 == "MOSQ")
            {
                ClearFundContributions();
            }


            // Cycles "S" and "B" whose cycle record has DEDUCT_FUND "F" return 0 before any union
            // or fund work. Other cycles, or a missing cycle record, go on.
            if (Cycle.LoadByKey(PERIOD, CYCLE))
            {
                if (CYCLE == "S" && Cycle.DEDUCT_FUND == "F")
                {
                    return amount;
                }
                else if (CYCLE == "B" && Cycle.DEDUCT_FUND == "F")
                {
                    return amount;
                }
            }
            Cycle = null;

            // Union runs before the community funds and leaves SM set, which the refund step
            // relies on.
            GetUnion(CFUNDCODE);

            // For type "ADV" with DEDUCT_FUND "F", union is still processed but community funds
            // are skipped.
            if (_CTYPE == "ADV" && DEDUCT_FUND == "F") return amount;

            // With TORMENEX enabled, an employee with both SINDA and MOSQ gets SINDA as the first fund
            // and MOSQ as the second.
            if (_TORMENEX_ENABLED)
                if ((RFUND_CODE1 == "MOSQ" || RFUND_CODE2 == "MOSQ") && (RFUND_CODE1 == "SINDA" || RFUND_CODE2 == "SINDA"))
                {
                    RFUND_CODE1 = "SINDA";
                    RFUND_CODE2 = "MOSQ";
                }

            // The wage for the first fund starts as current plus accumulated CPF wage and is
            // rebuilt from scratch, because GetUnion left the bonus union wage in NFUNDWAGE.
            NFUNDWAGE = NCURRENTCPFWAGE + NCPFWAGE;
            // For "PR1" employees with no proration and a SINDA or MOSQ first fund, the wage is
            // rebuilt from its ordinary and additional wage parts. The wider form applies only
            // when the PR approval date falls inside this period.
            if (CFUND == "PR1" && NPRORATE_CPFOW_FACTOR == 1 && PERIODSTARTDATE <= PR_APPROVE_DATE && PERIODENDDATE >= PR_APPROVE_DATE && (RFUND_CODE1 == "SINDA" || RFUND_CODE1 == "MOSQ"))
                NFUNDWAGE = NCURRENTAW + NCURRENTOW + NACTOW + NACTAW + NegativeAWWage + NegativeWageCurrent;
            else if (CFUND == "PR1" && NPRORATE_CPFOW_FACTOR == 1 && (RFUND_CODE1 == "SINDA" || RFUND_CODE1 == "MOSQ"))
                NFUNDWAGE = NCURRENTCPFWAGE + NACTOW + NACTAW + NegativeAWWage + NegativeWageCurrent;

            // A zero wage falls back to the sum of current and accumulated ordinary and additional
            // wages; otherwise only the two negative-wage adjustments are added.
            if (NFUNDWAGE == 0.00)
                NFUNDWAGE = NCURRENTAW + NCURRENTOW + NACTOW + NACTAW + NegativeAWWage + NegativeWageCurrent;
            else
                NFUNDWAGE = NFUNDWAGE + NegativeAWWage + NegativeWageCurrent;


            // The wage is prorated and rounded to cents, with midpoints going to the even cent:
            // 3001.25 × 0.5 = 1500.625 becomes 1500.62.
            NFUNDWAGE = Math.Round(NFUNDWAGE * NPRORATE_CPFOW_FACTOR, 2, MidpointRounding.ToEven);
            CFUNDCODE = RFUND_CODE1;

            // A nonzero SINDA wage replaces the prorated wage for SINDA, keeping only the negative
            // adjustments.
            if (NSINDA_WAGE != 0 && CFUNDCODE == "SINDA")
            {
                NFUNDWAGE = NSINDA_WAGE + NegativeAWWage + NegativeWageCurrent;
            }

            NFUNDWAGE += GETCommFundWage();

            if (CFUNDCODE.Trim().Length != 0 && CFUNDCODE.Trim() != "NONE")
            {
                // PR employees outside their PR year get no contribution; both other branches
                // price the fund and insert it only when the wage is positive.
                if (!string.IsNullOrEmpty(FUND_LEVY) && (FUND_LEVY == "PR" || FUND_LEVY == "PR_ER" || IS_FWL_CONVERT_PR) && !IsPRYear)
                {
                    //do nothing
                }
                else if (Com.LAST_PAYMENT_DATE >= Com.PERIODSTARTDATE && Com.TERMINATION_DATE < Com.PERIODSTARTDATE && Com.TERMINATION_DATE != DEFAULT_DATE)
                {
                    if (NFUNDWAGE > 0)
                    {
                        amount = CheckCfund(CFUNDCODE) + Get_Fund_Deducted(CFUNDCODE);
                        InsertFundContributions(amount);
                    }
                }
                else
                {
                    if (NFUNDWAGE > 0)
                    {
                        amount = CheckCfund(CFUNDCODE) + Get_Fund_Deducted(CFUNDCODE);
                        InsertFundContributions(amount);
                    }
                }
            }

            // refund mbmf when wage is zero or less,if mbmf enable
            if (!string.IsNullOrEmpty(CFUNDCODE) && (CFUNDCODE.Trim()) != "NONE" && NFUNDWAGE <= 0 && NCURRENTCPFWAGE > 0)
            {
                // When the fund wage is zero or negative but the current CPF wage is positive,
                // whatever was deducted for this fund in the period is reversed.
                RefundContribution(CFUNDCODE);
            }


            // The second fund repeats the wage build-up using RFUND_CODE2, because CheckCfund
            // reads NFUNDWAGE and must not see the first fund's wage.
            NFUNDWAGE = NCURRENTCPFWAGE + NCPFWAGE;
            if (CFUND == "PR1" && NPRORATE_CPFOW_FACTOR == 1 && PERIODSTARTDATE <= PR_APPROVE_DATE && PERIODENDDATE >= PR_APPROVE_DATE && (RFUND_CODE2 == "SINDA" || RFUND_CODE2 == "MOSQ"))
                NFUNDWAGE = NCURRENTAW + NCURRENTOW + NACTOW + NACTAW + NegativeAWWage + NegativeWageCurrent;
            else if (CFUND == "PR1" && NPRORATE_CPFOW_FACTOR == 1 && (RFUND_CODE2 == "SINDA" || RFUND_CODE2 == "MOSQ"))
                NFUNDWAGE = NCURRENTCPFWAGE + NACTOW + NACTAW + NegativeAWWage + NegativeWageCurrent;

            if (NFUNDWAGE == 0.00)
                NFUNDWAGE = NCURRENTAW + NCURRENTOW + NACTOW + NACTAW + NegativeAWWage + NegativeWageCurrent;
            else
                NFUNDWAGE = NFUNDWAGE + NegativeAWWage + NegativeWageCurrent;


            NFUNDWAGE = Math.Round(NFUNDWAGE * NPRORATE_CPFOW_FACTOR, 2, MidpointRounding.ToEven);

            // A null or empty second code clears CFUNDCODE, which makes both the insert and the
            // refund checks below skip.
            if (RFUND_CODE2 != null && RFUND_CODE2 != "") CFUNDCODE = RFUND_CODE2;
            else CFUNDCODE = "";
            if (NSINDA_WAGE != 0 && CFUNDCODE == "SINDA")
            {
                NFUNDWAGE = NSINDA_WAGE + NegativeAWWage + NegativeWageCurrent;

            }

            NFUNDWAGE += GETCommFundWage();

            if (CFUNDCODE.Trim().Length != 0 && CFUNDCODE.Trim() != "NONE")
            {
                if (!string.IsNullOrEmpty(FUND_LEVY) && (FUND_LEVY == "PR" || FUND_LEVY == "PR_ER" || IS_FWL_CONVERT_PR) && !IsPRYear)
                {
                    //do nothing
                }

                // This is a separate if, not an else, so the second fund is priced even when the
                // PR guard above matched. The amount is always computed but inserted only for a
                // positive wage, and it becomes the returned value.
                if (Com.LAST_PAYMENT_DATE >= Com.PERIODSTARTDATE && Com.TERMINATION_DATE < Com.PERIODSTARTDATE && Com.TERMINATION_DATE != DEFAULT_DATE)
                {
                    amount = CheckCfund(CFUNDCODE) + Get_Fund_Deducted(CFUNDCODE);
                    if (NFUNDWAGE > 0) InsertFundContributions(amount);
                }
                else
                {
                    amount = CheckCfund(CFUNDCODE) + Get_Fund_Deducted(CFUNDCODE);
                    if (NFUNDWAGE > 0) InsertFundContributions(amount);
                }
            }
            // refund mbm when wage is zero or less,if mbmf enable
            if (!string.IsNullOrEmpty(CFUNDCODE) && (CFUNDCODE.Trim()) != "NONE" && NFUNDWAGE <= 0 && NCURRENTCPFWAGE > 0)
            {
                RefundContribution(CFUNDCODE);
            }

            // Returns the second fund's amount when a second code was priced, otherwise the first
            // fund's amount, otherwise 0.
            return amount;
        }

        /// <summary>
        /// Returns true when any transaction row for this period, cycle and employee has IS_FUND
        /// "A" (trimmed, any case) and FUNDWAGE is nonzero. It always returns false for a zero
        /// FUNDWAGE or when no rows load.
        /// </summary>
        protected bool DetectAWContributed(double FUNDWAGE)
        {
            bool bReturn = false;
            _P_DTRXAW CTRX = new _P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            if (CTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                for (int j = 0; j < CTRX.RowCount; j++)
                {
                    if (!string.IsNullOrEmpty(CTRX.IS_FUND) && CTRX.IS_FUND.ToUpper().Trim() == "A" && FUNDWAGE != 0)
                    {
                        bReturn = true;
                        break;
                    }
                    CTRX.MoveNext();
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Writes one row in the current cycle that reverses the net amount stored for a fund
        /// across all rows of the period, unless that net is zero.
        /// </summary>
        protected void RefundContribution(string FUNDCODE)
        {
            double amount = 0;
            _P_DTRXAW CTRX = new _P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            // Sums the employee amount over every row of the fund in this period, e.g. -5 and -3
            // give -8.
            if (CTRX.LoadByKey2(PERIOD, EMPCODE, FUNDCODE, TRIAL_RAN))
            {
                CTRX.Rewind();
                for (int j = 0; j < CTRX.RowCount; j++)
                {
                    amount += CTRX.AMT_EE;
                    CTRX.MoveNext();
                }

                // Except for company "TPL", the sum is negated, so -8 becomes a refund of 8 and 4
                // becomes -4. For "TPL" the raw sum is written.
                if (CUSTOMIZE_COMPANY != "TPL")
                {
                    amount = amount < 0 ? Math.Abs(amount) : -amount;
                }
                // The loaded rows are discarded so the same object can be reused to load the
                // current cycle's row.
                if (CTRX != null && CTRX.RowCount > 0) CTRX.ClearDataSet();

                if (amount != 0)
                {
                    // If the current cycle already has a row for the fund, it is overwritten with
                    // the refund; otherwise a new row is added.
                    if (!CTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, FUNDCODE, TRIAL_RAN))
                    {
                        CTRX.AddNew();
                        CTRX.PAYCODE = FUNDCODE;

                        // The script formula is looked up by the CFUNDCODE field rather than the
                        // FUNDCODE argument, so both must hold the same code for the formula value
                        // to apply.
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE) != 0))
                            CTRX.AMT_EE = SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE);
                        else
                            CTRX.AMT_EE = amount;

                        CTRX.PERIOD = PERIOD;
                        CTRX.CYCLE = CYCLE;
                        CTRX.EMPCODE = EMPCODE;

                        CTRX.NO = CTRX.NO;
                        CTRX.FREQUENCY = CTRX.FREQUENCY;
                        CTRX.RATE = CTRX.RATE;
                        CTRX.DESCR = CTRX.DESCR;

                        CTRX.DEPARTMENT = _DEPARTMENT;
                        CTRX.COSTCENTER = _COSTCENTER;
                        CTRX.CATEGORY = _CATEGORY;
                        CTRX.COMPANY = _COMPANYCODE;
                        CTRX.FCURR_CODE = _FCURR_CODE;
                        // FAMOUNT_EE is copied before rounding, so it holds the unrounded amount.
                        CTRX.FAMOUNT_EE = CTRX.AMT_EE;
                        if (TRIAL_RUN == true) CTRX.TRIAL_RUN = "T";
                        else CTRX.TRIAL_RUN = "F";
                        if (string.IsNullOrEmpty(CTRX.FCURR_CODE)) CTRX.EXCHANGE_RATE = 1;
                        else if (FCURR_CODE.Trim() == CTRX.FCURR_CODE.Trim()) CTRX.EXCHANGE_RATE = 1;
                        else CTRX.EXCHANGE_RATE = CTRX.EXCHANGE_RATE;
                        CTRX.BATCH_GROUP = _BATCH_GROUP;
                        CTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        lib = new Library();
                        CTRX.AMT_EE = lib.FltRound(lib.FltRound(CTRX.AMT_EE, 8), 2);

                        CTRX.Save(2);
                    }
                    else
                    {
                        CTRX.ID = CTRX.ID;
                        CTRX.PAYCODE = FUNDCODE;
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE) != 0))
                            CTRX.AMT_EE = SM.GetValueFromFormulaCode(CFUNDCODE, EMPCODE, PERIOD, CYCLE);
                        else
                            CTRX.AMT_EE = amount;
                        CTRX.PERIOD = PERIOD;
                        CTRX.CYCLE = CYCLE;
                        CTRX.EMPCODE = EMPCODE;
                        CTRX.NO = CTRX.NO;
                        CTRX.FREQUENCY = CTRX.FREQUENCY;
                        CTRX.RATE = CTRX.RATE;
                        CTRX.DESCR = CTRX.DESCR;
                        CTRX.DEPARTMENT = _DEPARTMENT;
                        CTRX.COSTCENTER = _COSTCENTER;
                        CTRX.CATEGORY = _CATEGORY;
                        CTRX.COMPANY = _COMPANYCODE;
                        CTRX.FCURR_CODE = _FCURR_CODE;
                        CTRX.FAMOUNT_EE = CTRX.AMT_EE;
                        if (TRIAL_RUN == true) CTRX.TRIAL_RUN = "T";
                        else CTRX.TRIAL_RUN = "F";
                        if (string.IsNullOrEmpty(CTRX.FCURR_CODE)) CTRX.EXCHANGE_RATE = 1;
                        else if (FCURR_CODE.Trim() == CTRX.FCURR_CODE.Trim()) CTRX.EXCHANGE_RATE = 1;
                        else CTRX.EXCHANGE_RATE = CTRX.EXCHANGE_RATE;
                        CTRX.BATCH_GROUP = _BATCH_GROUP;
                        CTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        lib = new Library();
                        CTRX.AMT_EE = lib.FltRound(lib.FltRound(CTRX.AMT_EE, 8), 2);
                        CTRX.Save(2);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the net employer amount stored under "SDF" for the period, using the same load,
        /// sum, negate and write-back steps as RefundContribution but on the employer amount.
        /// </summary>
        protected void RefundSDF()
        {
            double amount = 0;
            _P_HTRX_TEST CTRX = new _P_HTRX_TEST(this.CONNECTIONS, this.TRANSACTIONS);
            // Sums AMT_ER over all SDF rows of the period, e.g. 2.50 and 1.25 give 3.75.
            if (CTRX.LoadByKey2(PERIOD, EMPCODE, "SDF", TRIAL_RAN))
            {
                CTRX.Rewind();
                for (int j = 0; j < CTRX.RowCount; j++)
                {
                    amount += CTRX.AMT_ER;
                    CTRX.MoveNext();
                }

                // The sum is always negated here, with no company exception, so 3.75 becomes
                // -3.75.
                amount = amount < 0 ? Math.Abs(amount) : -amount;

                if (CTRX != null && CTRX.RowCount > 0) CTRX.ClearDataSet();

                if (amount != 0)
                {
                    if (!CTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "SDF", TRIAL_RAN))
                    {
                        CTRX.AddNew();
                        CTRX.PAYCODE = "SDF";

                        CTRX.AMT_EE = CTRX.AMT_EE;

                        // A nonzero script value for "SDF" takes precedence over the computed
                        // reversal.
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                            CTRX.AMT_ER = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                        else
                            CTRX.AMT_ER = amount;

                        CTRX.PERIOD = PERIOD;
                        CTRX.CYCLE = CYCLE;
                        CTRX.EMPCODE = EMPCODE;

                        CTRX.NO = CTRX.NO;
                        CTRX.FREQUENCY = CTRX.FREQUENCY;
                        CTRX.RATE = CTRX.RATE;
                        CTRX.DESCR = CTRX.DESCR;

                        CTRX.DEPARTMENT = _DEPARTMENT;
                        CTRX.COSTCENTER = _COSTCENTER;
                        CTRX.CATEGORY = _CATEGORY;
                        CTRX.COMPANY = _COMPANYCODE;
                        CTRX.FCURR_CODE = _FCURR_CODE;
                        CTRX.SCURR_CODE = CTRX.SCURR_CODE;
                        CTRX.CPFTYPE = CTRX.CPFTYPE;
                        CTRX.FAMOUNT_EE = CTRX.FAMOUNT_EE;
                        CTRX.FAMOUNT_ER = CTRX.FAMOUNT_ER;
                        CTRX.FACTOR = CTRX.FACTOR;
                        CTRX.OT_TYPE = CTRX.OT_TYPE;
                        CTRX.DAY = CTRX.DAY;
                        CTRX.HOUR = CTRX.HOUR;
                        CTRX.HOURLYRATE = CTRX.HOURLYRATE;
                        CTRX.DAILYRATE = CTRX.DAILYRATE;
                        CTRX.DAILYAMT = CTRX.DAILYAMT;
                        CTRX.HOURLYAMT = CTRX.HOURLYAMT;
                        CTRX.CV_AMT_EE = CTRX.CV_AMT_EE;
                        CTRX.CV_AMT_ER = CTRX.CV_AMT_ER;
                        if (TRIAL_RUN == true) CTRX.TRIAL_RUN = "T";
                        else CTRX.TRIAL_RUN = "F";
                        if (string.IsNullOrEmpty(CTRX.FCURR_CODE)) CTRX.EXCHANGE_RATE = 1;
                        else if (FCURR_CODE.Trim() == CTRX.FCURR_CODE.Trim()) CTRX.EXCHANGE_RATE = 1;
                        else CTRX.EXCHANGE_RATE = CTRX.EXCHANGE_RATE;
                        CTRX.BATCH_GROUP = _BATCH_GROUP;
                        CTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        lib = new Library();
                        CTRX.AMT_ER = lib.FltRound(lib.FltRound(CTRX.AMT_ER, 8), 2);
                        // This saves with the parameterless Save, unlike the fund rows above.
                        CTRX.Save();
                    }
                    else
                    {
                        CTRX.ID = CTRX.ID;
                        CTRX.PAYCODE = "SDF";
                        CTRX.AMT_EE = CTRX.AMT_EE;
                        if (_SCRIPT_RUN && (SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE) != 0))
                            CTRX.AMT_ER = SM.GetValueFromFormulaCode("SDF", EMPCODE, PERIOD, CYCLE);
                        else
                            CTRX.AMT_ER = amount;
                        CTRX.PERIOD = PERIOD;
                        CTRX.CYCLE = CYCLE;
                        CTRX.EMPCODE = EMPCODE;
                        CTRX.NO = CTRX.NO;
                        CTRX.FREQUENCY = CTRX.FREQUENCY;
                        CTRX.RATE = CTRX.RATE;
                        CTRX.DESCR = CTRX.DESCR;
                        CTRX.DEPARTMENT = _DEPARTMENT;
                        CTRX.COSTCENTER = _COSTCENTER;
                        CTRX.CATEGORY = _CATEGORY;
                        CTRX.COMPANY = _COMPANYCODE;
                        CTRX.FCURR_CODE = _FCURR_CODE;
                        CTRX.SCURR_CODE = CTRX.SCURR_CODE;
                        CTRX.CPFTYPE = CTRX.CPFTYPE;
                        CTRX.FAMOUNT_EE = CTRX.FAMOUNT_EE;
                        CTRX.FAMOUNT_ER = CTRX.FAMOUNT_ER;
                        CTRX.FACTOR = CTRX.FACTOR;
                        CTRX.OT_TYPE = CTRX.OT_TYPE;
                        CTRX.DAY = CTRX.DAY;
                        CTRX.HOUR = CTRX.HOUR;
                        CTRX.HOURLYRATE = CTRX.HOURLYRATE;
                        CTRX.DAILYRATE = CTRX.DAILYRATE;
                        CTRX.DAILYAMT = CTRX.DAILYAMT;
                        CTRX.HOURLYAMT = CTRX.HOURLYAMT;
                        CTRX.CV_AMT_EE = CTRX.CV_AMT_EE;
                        CTRX.CV_AMT_ER = CTRX.CV_AMT_ER;
                        if (TRIAL_RUN == true) CTRX.TRIAL_RUN = "T";
                        else CTRX.TRIAL_RUN = "F";
                        if (string.IsNullOrEmpty(CTRX.FCURR_CODE)) CTRX.EXCHANGE_RATE = 1;
                        else if (FCURR_CODE.Trim() == CTRX.FCURR_CODE.Trim()) CTRX.EXCHANGE_RATE = 1;
                        else CTRX.EXCHANGE_RATE = CTRX.EXCHANGE_RATE;
                        CTRX.BATCH_GROUP = _BATCH_GROUP;
                        CTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        lib = new Library();
                        CTRX.AMT_ER = lib.FltRound(lib.FltRound(CTRX.AMT_ER, 8), 2);
                        CTRX.Save();
                    }
                }
            }
        }
    }
}
