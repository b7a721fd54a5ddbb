/*
 * Works out an employee's CPF category, CPF amounts, foreign-worker levy deduction and net wage
 * for one payroll period and cycle, using state held on the partial CPF class such as PERIOD,
 * CYCLE, EMPCODE, FUND_LEVY, PRYEAR, CFUND and TableCPF. CalPayTrxCPF turns the levy code and PR
 * years into a category in CFUND and hands it to CheckCPFgroup. CheckCPFgroup picks a rate year
 * from PERIOD, checks the table content, and runs the parameter and calculation steps on the first
 * age band that fits. DeductNPLFWL writes a negative "FWL" row using the daily rate found by
 * GetNewLevy_201107. ReCalculateNetWage rebuilds and stores the net wage. Smaller helpers sum
 * payable items, find allowances in force for PERIOD and prorate CPF around the hire date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// CalPayTrxAllwDedu runs before CalPayTrxNETTwage, so the net figure is built from freshly
        /// recalculated allowance and deduction rows rather than stale ones.
        /// </summary>
        public void ReCalculateNetWage()
        {
            // SM is replaced on every call with a new SCRIPT_MAIN built on the current connections
            // and transactions, unlike DeductNPLFWL, which creates one only when SM is null.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            _P_HTRX th = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            CalPayTrxAllwDedu();
            NETWAGE = CalPayTrxNETTwage();
            // A script result overrides the computed net wage only when it is nonzero; a formula
            // that returns exactly 0 is treated as no override, and the computed NETWAGE stays.
            if (_SCRIPT_RUN)
            {
                if (SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE) != 0)
                    NETWAGE = SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE);
            }

            // Stores NETWAGE under paycode "NETT_WAGE" for this period, cycle and employee,
            // together with department, cost centre, category, company, employer CPF reference,
            // trial-run flag and batch group; every other positional argument is a fixed literal.
            Com.UpdateWages
                (PERIOD,
                CYCLE,
                EMPCODE,
                "NETT_WAGE",
                -1,
                NETWAGE,
                0,
                DEPARTMENT,
                COSTCENTER,
                CATEGORY,
                COMPANYCODE,
                _EMPLOYER_CPF_REF,
                "",
                "",
                "",
                0,
                -1,
                -1,
                0,
                -1,
                "",
                "",
                -1,
                -1,
                -1,
                -1,
                -1,
                -1,
                -1,
                -1,
                -1,
                TRIAL_RUN,
                BATCH_GROUP);
        }

        /// <summary>
        /// Chooses the rounding routine from the trimmed text of _NVCROUND: "1" uses RoundHalfMVC,
        /// "3" RoundHalf and "4" RoundWhole, while any other value, including "2" or blank, falls
        /// through to FltRound at 2 decimals. For example, " 4 " trims to "4" and selects
        /// RoundWhole.
        /// </summary>
        private double RoundNVC(double nValue)
        {
            double result = 0;
            if (!string.IsNullOrEmpty(_NVCROUND.ToString()) && _NVCROUND.ToString().Trim() == "1")
                result = lib.RoundHalfMVC(nValue);
            else if (!string.IsNullOrEmpty(_NVCROUND.ToString()) && _NVCROUND.ToString().Trim() == "3")
                result = lib.RoundHalf(nValue);
            else if (!string.IsNullOrEmpty(_NVCROUND.ToString()) &&  _NVCROUND.ToString().Trim() == "4")
                result = lib.RoundWhole(nValue);
            else
                result = lib.FltRound(nValue, 2); 
            return result;
        }
        /// <summary>
        /// Acts only when CODE4 is "T", NNPLFWL is nonzero, a levy record exists for FWLYEAR and
        /// FUND_LEVY with CATEGORY "FWL", and GetNewLevy_201107 returns true. In every other case
        /// it returns without writing anything.
        /// </summary>
        protected void DeductNPLFWL(string FWLYEAR)
        {
            _FW_LEVY LthTabLevy;
            // SM is created only when it is missing, so a script engine already set up by an
            // earlier step is reused here.
            if (SM == null)
                SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            double MAX_PER_MTH = 0;
            double DAILY_RATE = 0;
            LthTabLevy = new _FW_LEVY(CONNECTIONS, TRANSACTIONS);
            if (this.CODE4 == "T")
            {
                // With zero days there is nothing to deduct, so the method leaves before any table
                // lookup.
                if (this.NNPLFWL == 0)
                {
                    LthTabLevy = null;
                    return;
                }
                // This two-key lookup only confirms that the levy code exists and reads its
                // CATEGORY; the rates come from the separate four-key lookup in GetNewLevy_201107.
                if (!LthTabLevy.LoadByKey(FWLYEAR, FUND_LEVY))
                {
                    LthTabLevy = null;
                    return;
                }
                else
                {
                    if (LthTabLevy.CATEGORY == "FWL")
                    {
                        // Both rates are filled in, but only DAILY_RATE feeds the amount below;
                        // MAX_PER_MTH is not applied here.
                        if (GetNewLevy_201107(ref MAX_PER_MTH, ref DAILY_RATE, FUND_LEVY))
                        {
                            _P_DTRXAW LthTabHtrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                            // An existing "FWL" row for this period, cycle, employee and trial
                            // flag is updated in place; a new row is added only when none exists,
                            // so a rerun does not create a second row.
                            if (!LthTabHtrxAW.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, "FWL", TRIAL_RAN))
                            {
                                LthTabHtrxAW.AddNew();
                            }
                            else
                                LthTabHtrxAW.ID = LthTabHtrxAW.ID;
                            LthTabHtrxAW.EMPCODE = EMPCODE;
                            LthTabHtrxAW.CYCLE = CYCLE;
                            LthTabHtrxAW.PERIOD = PERIOD;
                            LthTabHtrxAW.PAYCODE = "FWL";
                            LthTabHtrxAW.FREQUENCY = LthTabHtrxAW.FREQUENCY;
                            LthTabHtrxAW.RATE = LthTabHtrxAW.RATE;
                            LthTabHtrxAW.NO = LthTabHtrxAW.NO;
                            LthTabHtrxAW.DESCR = LthTabHtrxAW.DESCR;
                            // The levy is stored as a negative amount: 3 days at a DAILY_RATE of
                            // 10.5 gives 3 × 10.5 × -1 = -31.5. A nonzero script result for "FWL"
                            // is used as returned, with no sign change.
                            if (_SCRIPT_RUN)
                            {
                                if (SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE) != 0)
                                    LthTabHtrxAW.AMT_EE = SM.GetValueFromFormulaCode("FWL", EMPCODE, PERIOD, CYCLE);
                                else
                                    LthTabHtrxAW.AMT_EE = NNPLFWL * DAILY_RATE * -1;
                            }
                            else
                                LthTabHtrxAW.AMT_EE = NNPLFWL * DAILY_RATE * -1;
                            LthTabHtrxAW.COMPANY = _COMPANYCODE;
                            LthTabHtrxAW.DEPARTMENT = _DEPARTMENT;
                            LthTabHtrxAW.CATEGORY = _CATEGORY;
                            LthTabHtrxAW.COSTCENTER = _COSTCENTER;
                            LthTabHtrxAW.FCURR_CODE = _FCURR_CODE;//for multicurrency
                            // The boolean TRIAL_RUN is stored on the row as the text "T" or "F".
                            if (TRIAL_RUN) LthTabHtrxAW.TRIAL_RUN = "T";
                            else LthTabHtrxAW.TRIAL_RUN = "F";
                            // The exchange rate is set to 1 when the row has no currency or its
                            // currency matches the employee's FCURR_CODE after trimming; otherwise
                            // the row keeps whatever rate it already holds.
                            if (string.IsNullOrEmpty(LthTabHtrxAW.FCURR_CODE))
                            {
                                LthTabHtrxAW.EXCHANGE_RATE = 1;
                            }
                            else
                            {
                                if (this.FCURR_CODE.Trim() == LthTabHtrxAW.FCURR_CODE.Trim())
                                {
                                    LthTabHtrxAW.EXCHANGE_RATE = 1;
                                }
                                else
                                {
                                    LthTabHtrxAW.EXCHANGE_RATE = LthTabHtrxAW.EXCHANGE_RATE;
                                }
                            }
                            LthTabHtrxAW.BATCH_GROUP = this._BATCH_GROUP;
                            LthTabHtrxAW.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                            // lib is a field, so this new Library instance is also what later
                            // methods of the class use.
                            lib = new Lib.Library();
                            // The amount is rounded twice, first to 8 places and then to 2, so
                            // what is saved carries at most two decimals.
                            LthTabHtrxAW.AMT_EE = lib.FltRound(lib.FltRound(LthTabHtrxAW.AMT_EE,8),2);
                            LthTabHtrxAW.Save(SAVEOPTIONS.SAVE_ALL);
                            LthTabHtrxAW = null;
                        }
                    }
                }
            }
            LthTabLevy = null;
        }
        /// <summary>
        /// Resets both rates to 0, then picks a levy table part from PERIOD, read as a yyyyMM
        /// integer. Each year is split into part "1" and part "2", and the record is looked up by
        /// NYEAR, code, "FWL" and part. found turns true for any period from 201001 onward, even
        /// when the lookup fails. A failed lookup is only logged and leaves both rates at 0, so the
        /// caller then writes a zero deduction.
        /// </summary>
        protected bool GetNewLevy_201107(ref double MAX_PER_MTH, ref double DAILY_RATE, string FundLevy)
        {
            bool found = false;
            MESSAGELOG MsgLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            MsgLog.CONNECTIONS = CONNECTIONS;
            MsgLog.TRANSACTIONS = TRANSACTIONS;
            _FW_LEVY LthTabLevy = new _FW_LEVY(CONNECTIONS, TRANSACTIONS);
            MAX_PER_MTH = 0;
            DAILY_RATE = 0;
            try
            {
                // A blank code throws, and a null one fails on Trim; either way the catch below
                // rethrows it with its own prefix.
                if (FundLevy.Trim() == String.Empty)
                {
                    throw new Exception("Levy code cannot be blank. EMPCODE:" + EMPCODE.ToString());
                }
                // These codes return false before any lookup, and the comparison is exact and
                // case-sensitive on the untrimmed value. Because of that, DeductNPLFWL writes no
                // levy row for them.
                if (FundLevy == "NONE" || FundLevy == "CLASS1" || FundLevy == "PR" || FundLevy == "PR_ER")
                    return false;
                // A non-numeric PERIOD makes Int32.Parse throw, which surfaces through the catch
                // below. Periods before 201001 match no branch, so the method returns false.
                if (Int32.Parse(PERIOD) >= Int32.Parse("201001") && Int32.Parse(PERIOD) <= Int32.Parse("201012"))
                {
                    found = true;
                    if (Int32.Parse(PERIOD) >= Int32.Parse("201001") && Int32.Parse(PERIOD) <= Int32.Parse("201006"))
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy.Trim(), "FWL", "1"))
                        {
                            MsgLog.LogThis("" + FundLevy + " Levy code not found  Year " + NYEAR.ToString());
                        }
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                    else
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "2"))
                            MsgLog.LogThis("" + FundLevy + " Levy code not found @ YEAR: " + NYEAR.ToString() + " [Part 2]");
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("201101") && Int32.Parse(PERIOD) <= Int32.Parse("201112"))
                {
                    found = true;
                    if (Int32.Parse(PERIOD) >= Int32.Parse("201101") && Int32.Parse(PERIOD) <= Int32.Parse("201106"))
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "1"))
                        {
                            MsgLog.LogThis("" + FundLevy + " Levy code not found. @ Year: " + NYEAR.ToString());
                        }
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                    else
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "2"))
                        {
                            MsgLog.LogThis("" + FundLevy + " Levy code not found. @ Year: " + NYEAR.ToString());
                        }
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("201201") && Int32.Parse(PERIOD) <= Int32.Parse("201212"))
                {
                    found = true;
                    if (Int32.Parse(PERIOD) >= Int32.Parse("201201") && Int32.Parse(PERIOD) <= Int32.Parse("201206"))
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "1"))
                            MsgLog.LogThis("" + FundLevy + " Levy code not found @ Year: " + NYEAR.ToString());
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                    else
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "2"))
                            MsgLog.LogThis("" + FundLevy + " Levy code not found @ Year: " + NYEAR.ToString());
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("201301") && Int32.Parse(PERIOD) <= Int32.Parse("202212"))
                {
                    found = true;
                    if (Int32.Parse(PERIOD.Substring(PERIOD.Length - 2, 2)) >= 1 && Int32.Parse(PERIOD.Substring(PERIOD.Length - 2, 2)) <= 6)
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "1"))
                            MsgLog.LogThis("" + FundLevy + " Levy code not found @ Year: " + NYEAR.ToString());
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                    else
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "2"))
                            MsgLog.LogThis("" + FundLevy + " Levy code not found @ Year: " + NYEAR.ToString());
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("202301"))
                {
                    found = true;
                    if (Int32.Parse(PERIOD.Substring(PERIOD.Length - 2, 2)) >= 1 && Int32.Parse(PERIOD.Substring(PERIOD.Length - 2, 2)) <= 8)
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "1"))
                            MsgLog.LogThis("" + FundLevy + " Levy code not found @ Year: " + NYEAR.ToString());
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                    else
                    {
                        if (!LthTabLevy.LoadByKey(NYEAR.ToString(), FundLevy, "FWL", "2"))
                            MsgLog.LogThis("" + FundLevy + " Levy code not found @ Year: " + NYEAR.ToString());
                        else
                        {
                            MAX_PER_MTH = LthTabLevy.MAX_PER_MTH;
                            DAILY_RATE = LthTabLevy.DAILY_RATE;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Every failure, including the blank-code exception, is rethrown as a new
                // Exception that carries only the combined message text, with no inner exception.
                throw new Exception("GetNewLevy_201107 function data error. Cpf.cs(ln:3866). " + err.Message);
            }
            return found;
        }

        /// <summary>
        /// Calculate CPF for each employee. Save the calculation in PD_HTRX accordingly to the PAYCODE.
        /// </summary>
        protected void CalPayTrxCPF()
        {
            // CPFGROUP is cleared on every call; only the PR branches below set it again, to 4.
            MESSAGELOG MsgLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
            CPFGROUP = 0;
            // Employees computed as older than 120 leave here, before CFUND or any CPF amount is
            // touched.
            if (lib.CalcAge(DOB, PERIOD) > 120)  // Older Age
                return;
            AGEOFEMPLOYEE = lib.CalcAge(DOB, PERIOD);
            // PRYEAR is computed up front because the PR_ER branch below tests PRYEAR >= 0 before
            // it recomputes the value.
            if (!string.IsNullOrEmpty(FUND_LEVY))
            {
                if (FUND_LEVY == "PR" || FUND_LEVY == "PR_ER" || IS_FWL_CONVERT_PR)
                    PRYEAR = GetPRYear();
            }
            // For these fixed schemes the category is the levy code itself, except that CLASS1
            // maps to the category "S".
            if (FUND_LEVY == "CLASS1" ||
                FUND_LEVY == "COW" ||
                FUND_LEVY == "CSM" ||
                FUND_LEVY == "NPE" ||
                FUND_LEVY == "MPF" ||
                FUND_LEVY == "FIX" ||
                FUND_LEVY == "VOL1" ||
                FUND_LEVY == "VOL2" ||
                FUND_LEVY == "VOL3" ||
                FUND_LEVY == "VOL4" ||
                FUND_LEVY == "VOL5" ||
                FUND_LEVY == "NPE" || //not paying employee
                FUND_LEVY == "PEN")
            {
                if (FUND_LEVY == "CLASS1") CFUND = "S";
                else CFUND = FUND_LEVY;
                CheckCPFgroup(CFUND);
            }
            else if (FUND_LEVY == "PR_ER" && PRYEAR >= 0)
            {
                CPFGROUP = 4; //CPF PR2 REF (S3)http://web.cpf.gov.sg/content/dam/go-to-media/forms/blank/ER_PEF_083.pdf
                PRYEAR = GetPRYear();
                if (PRYEAR <= 1 && PRYEAR >= 0) CFUND = "PR1_ER";
                else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2_ER";
                else if (PRYEAR > 2) CFUND = "PR3";
                else
                {
                    // When the category becomes "NONE", the negative PR year is logged, the CPF
                    // wage is zeroed, GetMthCPF runs, and CheckCPFgroup is skipped.
                    CFUND = "NONE";
                    MsgLog.LogThis("Employee#" + EMPCODE + " invalid negative PR year!. System defaults to [NONE] Levy scheme.", 0, "CPF", PERIOD, CYCLE, "PHTRX", "PROCESS");
                    NCPFWAGE = 0;
                    GetMthCPF();
                }
                if (CFUND != "NONE")
                    CheckCPFgroup(CFUND);
            }
            else if (FUND_LEVY == "PR" || IS_FWL_CONVERT_PR)
            {
                CPFGROUP = 4; //CPF PR2 REF (S3)http://web.cpf.gov.sg/content/dam/go-to-media/forms/blank/ER_PEF_083.pdf
                PRYEAR = GetPRYear();
                if (PRYEAR <= 1 && PRYEAR >= 0) CFUND = "PR1";
                else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2";
                else if (PRYEAR > 2) CFUND = "PR3";
                else
                {
                    CFUND = "NONE";
                    MsgLog.LogThis("Employee#" + EMPCODE + " invalid negative PR year!. System defaults to [NONE] Levy scheme.", 0, "CPF", PERIOD, CYCLE, "PHTRX", "PROCESS");
                    NCPFWAGE = 0;
                    GetMthCPF();
                }
                if (CFUND != "NONE")
                    CheckCPFgroup(CFUND);
            }
            else if (IS_FWL_CONVERT_PR && PRYEAR >= 0)
            {
                CPFGROUP = 4; //CPF PR2 REF (S3)http://web.cpf.gov.sg/content/dam/go-to-media/forms/blank/ER_PEF_083.pdf
                PRYEAR = GetPRYear();
                if (PRYEAR <= 1) CFUND = "PR1";
                else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2";
                else CFUND = "S";
                CheckCPFgroup(CFUND);
            }
            else
            {
                // Every other levy code gets a zero CPF wage, and only GetMthCPF runs.
                NCPFWAGE = 0;
                GetMthCPF();
            }
        }
        /// <summary>
        /// PR years are measured from PR_APPROVE_DATE to PERIOD with the same CalcAge routine that
        /// gives the employee's age from DOB.
        /// </summary>
        protected double GetPRYear()
        {
            return lib.CalcAge(PR_APPROVE_DATE, PERIOD);
        }
        /// <summary>
        /// Adds up the positive AMT_EE values of this employee's rows for the period, cycle and
        /// trial flag. It skips rows whose allowance record, looked up by paycode and the year in
        /// PERIOD, has IS_NPITEM "T", and rows whose paycode has no allowance record. For example,
        /// rows of 1000, -200 and a non-payable 300 give 1000.
        /// </summary>
        public double CheckWages()
        {
            double wages = 0;
            _P_DTRXAW LdDtrxAw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE LdAlw = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (LdDtrxAw.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                // Every branch calls MoveNext, which keeps the loop counter and the record cursor
                // in step; a branch without it would read the same row again.
                LdDtrxAw.Rewind();
                for (int i = 0; i < LdDtrxAw.RowCount; i++)
                {
                    if (LdAlw.LoadByKey(LdDtrxAw.PAYCODE, PERIOD.Substring(0, 4)))
                    {

                        if (!string.IsNullOrEmpty(LdAlw.IS_NPITEM) && LdAlw.IS_NPITEM.Trim() == "T")
                        {
                            LdDtrxAw.MoveNext();
                            continue;
                        }
                        else
                        {

                            if (LdDtrxAw.AMT_EE > 0)
                                wages = wages + LdDtrxAw.AMT_EE;
                            LdDtrxAw.MoveNext();
                        }
                    }
                    else
                        LdDtrxAw.MoveNext();
                }
            }
            return wages;
        }


        /// <summary>
        /// Sets CFUND with largely the same mapping as CalPayTrxCPF, but runs no CPF calculation
        /// and writes no log. Here a negative PR year maps to PR1 or PR1_ER. A levy code outside
        /// these branches leaves CFUND unchanged.
        /// </summary>
        protected void GetCPFFund_Code(string CPERIOD)
        {
            if (lib.CalcAge(DOB, PERIOD) > 120)  // Older Age
                return;
            AGEOFEMPLOYEE = lib.CalcAge(DOB, PERIOD);
            if (FUND_LEVY == "CLASS1" ||
                FUND_LEVY == "COW" ||
                FUND_LEVY == "CSM" ||
                FUND_LEVY == "NPE" ||
                FUND_LEVY == "MPF" ||
                FUND_LEVY == "FIX" ||
                FUND_LEVY == "VOL1" ||
                FUND_LEVY == "VOL2" ||
                FUND_LEVY == "VOL3" ||
                FUND_LEVY == "VOL4" ||
                FUND_LEVY == "VOL5" ||
                FUND_LEVY == "NPE" || //not paying employee
                FUND_LEVY == "PEN")
            {
                if (FUND_LEVY == "CLASS1") CFUND = "S";
                else CFUND = FUND_LEVY;
            }
            else if (FUND_LEVY == "PR")
            {
                PRYEAR = GetPRYear();
                if (PRYEAR <= 1) CFUND = "PR1";
                else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2";
                else CFUND = "PR3";
            }
            else if (FUND_LEVY == "PR_ER")
            {
                PRYEAR = GetPRYear();
                if (PRYEAR <= 1) CFUND = "PR1_ER";
                else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2_ER";
                else CFUND = "PR3";
            }
            else if (IS_FWL_CONVERT_PR)
            {
                // Only the converted case sets CPFGROUP here, and a converted worker with more
                // than 2 PR years maps to "S" instead of PR3.
                CPFGROUP = 4;
                PRYEAR = GetPRYear();
                if (PRYEAR <= 1) CFUND = "PR1";
                else if (PRYEAR > 1 && PRYEAR <= 2) CFUND = "PR2";
                else CFUND = "S";
            }
        }

        /// <summary>
        /// Loads rate table version "2" for periods from 201009 and "1" for earlier ones. It then
        /// applies the mid-month rules, works out a rate year, checks the table content for recent
        /// years, and calculates from the first age band that matches AGEOFEMPLOYEE in category
        /// CCPF_CAT.
        /// </summary>
        public void CheckCPFgroup(string CCPF_CAT)  //PHSCRIPT 		
        {
            try
            {
                if (Int32.Parse(PERIOD) >= Int32.Parse("201009"))
                    TableCPF = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "2");
                else
                    TableCPF = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "1");

                // When CHECKTERM is "RM" and CYCLE is "M", this block is empty and the else is
                // skipped, so both mid-month checks below are bypassed and the run goes on to the
                // full table calculation.
                if (CHECKTERM == "RM" && CYCLE == "M") // Mid month retrenchment is exempted from MTH CPF
                {
                }
                else //CHECKTERM TO AVOID MID-MONTH CPF, (CHECKTERM != "RE") FOR RESIGNATION AS THEY WILL WANT TO DEDUCT FULL MONTH CPF AS WELL
                {
                    // In cycle "M" without DEDUCT_MID_CPF "T", and when CHECKTERM is not "RE", the
                    // month-level routine GetMthCPF is used and nothing below runs.
                    if (DEDUCT_MID_CPF != "T" && CYCLE == "M" && CHECKTERM != "RE")
                    {
                        GetMthCPF();
                        return;
                    }

                    // A PR approval that falls after the mid-period date and on or before the
                    // period end date zeroes every CPF amount and wage for the mid-month cycle.
                    if (PR_APPROVE_DATE > PERIODMIDDATE && PR_APPROVE_DATE <= PERIODENDDATE && CYCLE == "M")
                    {
                        EMPLOYEECPFPAY = 0;
                        EMPLOYERCPFPAY = 0;
                        NCPFWAGE = 0;
                        NCPFORDWAGE = 0;
                        NCPFAWWAGE = 0;
                        return;
                    }
                }
                EMPLOYEECPFPAY = 0;
                EMPLOYERCPFPAY = 0;


                Int32 nYEAR;
                bool found = false;

                // Rate year is CPFYEAR by default and is remapped from PERIOD below; the 2014
                // periods set at 519 are part of the same chain as 522, so they keep 2015.
                nYEAR = CPFYEAR;
                // Examples through this chain: 201312 maps to 2014; 201205 and 201110 map to 2013;
                // 201503 maps to 2016; 201106 maps to CPFYEAR + 1; 201008 falls to the last branch
                // and maps to 2010.
                if (Int32.Parse(PERIOD) >= Int32.Parse("201401") && Int32.Parse(PERIOD) <= Int32.Parse("201412"))
                {
                   nYEAR = 2015;
                }

                else if (Int32.Parse(PERIOD) >= Int32.Parse("201209") && Int32.Parse(PERIOD) <= Int32.Parse("201312"))
                { nYEAR = 2014; }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("201109") && Int32.Parse(PERIOD) <= Int32.Parse("201112"))
                { nYEAR = 2013; }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("201201") && Int32.Parse(PERIOD) <= Int32.Parse("201208"))
                { nYEAR = 2013; }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("201501") && Int32.Parse(PERIOD) <= Int32.Parse("201612"))
                { nYEAR = Convert.ToInt16(PERIOD.Substring(0, 4)) + 1; }
                else if (Int32.Parse(PERIOD) >= Int32.Parse("201103") && Int32.Parse(PERIOD) <= Int32.Parse("201108"))
                { nYEAR++; }
                else
                { nYEAR = Convert.ToInt16(PERIOD.Substring(0, 4)); }

                // For rate years after 2014, the loaded table is checked before use. A row for
                // category "S" and the fixed keys "5" and 60 with SALARY_TO4 above 750, or from
                // 2023 with S5_AW_ER equal to 10, throws. From 2026, any "S" row for ages up to 55
                // whose maximum wages fall below 1600 or 1360 throws. Each throw stops the
                // calculation with a message asking for the table to be updated.
                if (nYEAR > 2014)
                {
                    if (TableCPF.LoadByKey(nYEAR.ToString(), "S", "5", 60))
                    {
                        TableCPF.Rewind();
                        for (int i = 0; i < TableCPF.RowCount; i++)
                        {
                            if (TableCPF.SALARY_TO4 > 750)
                            {
                                throw new Exception("ERROR 4263. Please contacts Contoso Solutions to update the latest " + nYEAR.ToString() + " CPF table.!");
                            }
                            if (nYEAR >= 2023)
                            {
                                if (TableCPF.S5_AW_ER == 10)
                                {
                                    throw new Exception("ERROR 4263. Please contacts Contoso Solutions to update the latest " + nYEAR.ToString() + " CPF table.!");
                                }
                            }
                            TableCPF.MoveNext();
                        }
                    }
                    // The data set is cleared before each reload so that rows from the previous
                    // lookup do not mix with the next one.
                    TableCPF.ClearDataSet();
                    if (TableCPF.LoadByKey(nYEAR.ToString(), "S"))
                    {
                        TableCPF.Rewind();
                        for (int i = 0; i < TableCPF.RowCount; i++)
                        {
                            if (nYEAR >= 2026 && TableCPF.AGE_FROM >= 0 && TableCPF.AGE_TO <= 55 && TableCPF.CPF_CAT.Trim() == "S" && (TableCPF.S5_MAXWAGE_EE < 1600 || TableCPF.S5_MAXWAGE_ER < 1360))
                            {
                                throw new Exception("The CPF rates for " + nYEAR.ToString()  + " are outdated. Please contact Support to update the CPF table");
                            }
                            TableCPF.MoveNext();
                        }
                    }
                }

                TableCPF.ClearDataSet();
                if (TableCPF.LoadByKey(nYEAR.ToString(), CCPF_CAT))
                {
                    TableCPF.Rewind();
                    for (int i = 0; i < TableCPF.RowCount; i++)
                    {
                        // A row matches when the age lies within AGE_FROM to AGE_TO inclusive, or
                        // when AGE_TO is 0, which acts as an open band. The first match in load
                        // order wins, and TableCPF stays positioned on that row while
                        // CheckCPFPara_NEW2007 and then CalculateCPF run.
                        if ((AGEOFEMPLOYEE >= TableCPF.AGE_FROM && AGEOFEMPLOYEE <= TableCPF.AGE_TO) || TableCPF.AGE_TO == 0)
                        {
                            found = true;
                            CheckCPFPara_NEW2007();
                            CalculateCPF();
                            break;
                        }
                        TableCPF.MoveNext();
                    }
                }
                // A missing category or age band is recorded as a message-log row with period,
                // cycle and table name, and the method returns normally; both CPF amounts stay at
                // the 0 set above.
                if (!found)
                {
                    _MESSAGELOG LtMessageLog = new _MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    LtMessageLog.AddNew();
                    LtMessageLog.MSG = "ERROR 9901. CPF Table not found!. Calls support at 60000000 for assistance.!-" + CCPF_CAT;
                    LtMessageLog.TRANSTAMP = DateTime.Now;
                    LtMessageLog.PERIOD = PERIOD;
                    LtMessageLog.CYCLE = CYCLE;
                    LtMessageLog.TABLE_NAME = "CPFNEW2";
                    LtMessageLog.TRANSTYPE = "PROCESS";
                    LtMessageLog.Save(SAVEOPTIONS.SAVE_ALL);
                    LtMessageLog = null;
                }
            }
            catch (Exception err)
            {
                // Both the table-check exceptions and any parse error on PERIOD are rethrown with
                // this function's prefix, carrying only the message text.
                throw new Exception("CheckCPFgroup(string CCPF_CAT) function data error. Cpf.cs(ln:4141). " + err.Message);
            }
        }
        /// <summary>
        /// Adds ordinary and additional CPF wages from the year-to-date rows returned nearest to
        /// CPFPeriod, stopping at the first row whose PERIOD differs. If the first row returned is
        /// for another period, the total is 0. As a side effect, it sets both percentage fields
        /// from TableCPF's current row.
        /// </summary>
        protected double GetCPF(string CPFPeriod)
        {
            double val = 0;
            _YTDEMPL LdTabYtdEmpl = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            List<string> sCol = new List<string>();
            sCol.Add("CPFOWWAGE");
            sCol.Add("CPFAWWAGE");
            if(LdTabYtdEmpl.LoadNearest(EMPCODE, CPFPeriod, sCol))
            {
                LdTabYtdEmpl.Rewind();

                for (int i = 0; i < LdTabYtdEmpl.RowCount; i++)
                {
                    if (LdTabYtdEmpl.PERIOD != CPFPeriod)
                    {
                        break;
                    }
                    else
                    {
                        val = val + LdTabYtdEmpl.CPFOWWAGE + LdTabYtdEmpl.CPFAWWAGE;
                        LdTabYtdEmpl.MoveNext();
                    }
                }
            }

            // A total above SALARY_TO1 and up to SALARY_TO2 gets the employer rate S2_ER and no
            // employee share; anything else uses S4_ER and S4_EE. For example, with limits 50 and
            // 500, a total of 300 selects S2_ER and 0.
            if (val > TableCPF.SALARY_TO1 && val <= TableCPF.SALARY_TO2)
            {
                EMPER_PERCENTAGE = TableCPF.S2_ER;
                EMPEE_PERCENTAGE = 0;
            }
            else
            {
                EMPER_PERCENTAGE = TableCPF.S4_ER;
                EMPEE_PERCENTAGE = TableCPF.S4_EE;
            }
            LdTabYtdEmpl = null;
            return val;
        }
        /// <summary>
        /// Adds to the running CPF totals for a new hire. The hire month gets the employer-only
        /// share, (ER% − EE%) of that month's wages. The following month adds a negative employee
        /// share prorated by days, plus the employer-only share again. For example, ER 37 and EE 20
        /// on 1000 gives 170 to the employer.
        /// </summary>
        protected void DoProrateCPF()
        {
            int YEAR = HIRE_DATE.Year;
            int MTH = HIRE_DATE.Month;
            int DUR;
            int DURA = lib.DaysInMonth(HIRE_DATE.Month, HIRE_DATE.Year);
            int DAYDURA = lib.DaysInMonth(HIRE_DATE.Month, HIRE_DATE.Year) - HIRE_DATE.Month + 1;
            string CPFPeriod;
            // The month is zero-padded so the period key has the yyyyMM form, for example year
            // 2015 and month 3 giving "201503".
            if (MTH <= 9)
                CPFPeriod = YEAR.ToString() + "0" + MTH.ToString();
            else
                CPFPeriod = YEAR.ToString() + MTH.ToString();
            NWAGE = GetCPF(CPFPeriod);
            EMPLOYERCPFPAY = EMPLOYERCPFPAY + lib.FltRound(NWAGE * (EMPER_PERCENTAGE - EMPEE_PERCENTAGE) / 100, 2);
            MTH = MTH + 1;
            // A hire in December rolls over to January of the next year, giving period (YEAR + 1)
            // followed by "01".
            if (MTH > 12)
            {
                MTH = 1;
                CPFPeriod = (YEAR + 1).ToString() + "01";
            }
            else
            {
                if (MTH <= 9)
                    CPFPeriod = YEAR.ToString() + "0" + MTH.ToString();
                else
                    CPFPeriod = YEAR.ToString() + MTH.ToString();
            }
            NWAGE = GetCPF(CPFPeriod);
            DUR = lib.DaysPerMonth(YEAR, MTH);
            DateTime dt = HIRE_DATE.AddDays(30);
            // Prorated days are the following month's day count less one more than the day of the
            // month 30 days after hire. For a hire on 5 January, the date becomes 4 February; with
            // DUR 28, DAYDURA is 28 − 5 = 23. On 2800 at EE 20, the employee share is 2800 / 28 ×
            // 23 × 20 / 100 × -1 = -460.
            DAYDURA = DUR - (dt.Day + 1);
            // The DUR > 0 check keeps the division from running on a zero day count; in that case
            // no employee share is added.
            if (DUR > 0)
                EMPLOYEECPFPAY = EMPLOYEECPFPAY + lib.FltRound(NWAGE / DUR * DAYDURA * EMPEE_PERCENTAGE / 100 * -1, 2);
            EMPLOYERCPFPAY = EMPLOYERCPFPAY + lib.FltRound(NWAGE * (EMPER_PERCENTAGE - EMPEE_PERCENTAGE) / 100, 2);
        }
        /// <summary>
        /// Prorates only in the payroll month that falls 60 days after hire, comparing year × 12 +
        /// month so that a year boundary is handled. For example, a hire on 15 January 2015 reaches
        /// 16 March 2015, so only NYEAR 2015 with NMONTH 3 triggers it.
        /// </summary>
        protected void GetLASTMTHCPF()
        {
            DateTime dt = HIRE_DATE.AddDays(60);
            if (((dt.Year * 12) + dt.Month) == ((NYEAR * 12) + NMONTH))
                DoProrateCPF();
        }
        /// <summary>
        /// Returns the amount of this employee's allowance code that is in force for PERIOD, or 0
        /// when none is. When several rows qualify, the last one read wins because each match
        /// overwrites AMT. The date 1900-01-01 marks an unset start or end.
        /// </summary>
        protected double ISALLOWANCEEFFECTIVE(string ALLOWCODE)
        {
            double AMT = 0;
            _EMP_ALW LdTabEmpAllw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            LdTabEmpAllw.ClearDataSet();
            if (LdTabEmpAllw.LoadByKey(EMPCODE, ALLOWCODE))
            {
                LdTabEmpAllw.Rewind();
                for (int j = 0; j < LdTabEmpAllw.RowCount; j++)
                {
                    // Both dates unset means the allowance is always in force.
                    if (LdTabEmpAllw.STARTDATE == System.DateTime.Parse("01/01/1900")
                       && LdTabEmpAllw.ENDDATE == System.DateTime.Parse("01/01/1900"))
                        AMT = LdTabEmpAllw.AMT;
                    else if (LdTabEmpAllw.STARTDATE != System.DateTime.Parse("01/01/1900"))
                    {
                        // Start and end are turned into zero-padded yyyyMM numbers so they compare
                        // directly with PERIOD. For example, a start of 10 March 2015 and an end
                        // of 1 June 2015 give 201503 and 201506, which covers PERIOD 201506.
                        string pEndDate = LdTabEmpAllw.ENDDATE.Year.ToString() + LdTabEmpAllw.ENDDATE.Month.ToString().PadLeft(2, '0');
                        string pStartDate = LdTabEmpAllw.STARTDATE.Year.ToString() + LdTabEmpAllw.STARTDATE.Month.ToString().PadLeft(2, '0');
                        try
                        {
                            // An open-ended row counts once its start month is on or before
                            // PERIOD.
                            if (LdTabEmpAllw.ENDDATE == System.DateTime.Parse("01/01/1900") && Int32.Parse(pStartDate) <= Int32.Parse(PERIOD))
                            {
                                AMT = LdTabEmpAllw.AMT;
                            }
                            else if (Int32.Parse(pEndDate) >= Int32.Parse(PERIOD) && Int32.Parse(pStartDate) <= Int32.Parse(PERIOD))
                            {
                                AMT = LdTabEmpAllw.AMT;
                            }
                        }
                        catch (Exception err) { throw new Exception("PERIOD data error. Cpf.cs(ln:4326). " + err.Message); }
                    }
                    else if (LdTabEmpAllw.START_MTH == 0 && LdTabEmpAllw.END_MTH == 0)
                        AMT = LdTabEmpAllw.AMT;
                    LdTabEmpAllw.MoveNext();
                }
            }
            LdTabEmpAllw = null;
            return AMT;
        }
        /// <summary>
        /// Sums the amounts of the employee's allowance rows returned for the period start date and
        /// currency mode. It skips "@$OTADJU" rows and keeps only allowances whose record for
        /// PERIOD's year has IS_FUND "O" and MULTI_CURR empty or "NONE". Unlike
        /// ISALLOWANCEEFFECTIVE it adds every qualifying row, and for dated rows only the end month
        /// is compared with PERIOD. For example, rows of 500 and 200 both ending after PERIOD give
        /// 700.
        /// </summary>
        protected double GetFixAmt()
        {
            double FIXAMT = 0;
            _EMP_ALW LtTabEmpAllw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            ALLOWANCE LtSubAlw = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);
            if (LtTabEmpAllw.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, IS_MULTI_CURRENCY == "MULTI"))
            {
                LtTabEmpAllw.Rewind();
                for (int i = 0; i < LtTabEmpAllw.RowCount;i++ )
                {
                    if (LtTabEmpAllw.ALLOW_CODE == "@$OTADJU")
                    {
                        LtTabEmpAllw.MoveNext();
                        continue;
                    }
                    // The allowance lookup is cleared before each row so that a code with no
                    // record cannot reuse the previous row's IS_FUND and MULTI_CURR values.
                    LtSubAlw.ClearDataSet();
                    if (LtSubAlw.LoadByKey(LtTabEmpAllw.ALLOW_CODE, PERIOD.Substring(0, 4)))
                    {
                        if (LtSubAlw.IS_FUND == "O" && (string.IsNullOrEmpty(LtSubAlw.MULTI_CURR) || LtSubAlw.MULTI_CURR =="NONE"))
                        {
                            if (LtTabEmpAllw.STARTDATE == System.DateTime.Parse("01/01/1900")
                                && LtTabEmpAllw.ENDDATE == System.DateTime.Parse("01/01/1900"))
                                FIXAMT = FIXAMT + LtTabEmpAllw.AMT;
                            else if (LtTabEmpAllw.STARTDATE != System.DateTime.Parse("01/01/1900"))
                            {
                                string pEndDate = LtTabEmpAllw.ENDDATE.Year.ToString() + LtTabEmpAllw.ENDDATE.Month.ToString().PadLeft(2, '0');
                                try
                                {
                                    if (LtTabEmpAllw.ENDDATE == System.DateTime.Parse("01/01/1900"))
                                    {
                                        FIXAMT = FIXAMT + LtTabEmpAllw.AMT;
                                    }
                                    else if (Int32.Parse(pEndDate) >= Int32.Parse(PERIOD))
                                    {
                                        FIXAMT = FIXAMT + LtTabEmpAllw.AMT;
                                    }
                                }
                                catch (Exception err) { throw new Exception("PERIOD data error. Cpf.cs(ln:4326). " + err.Message); }
                            }
                            else if (LtTabEmpAllw.START_MTH == 0 && LtTabEmpAllw.END_MTH == 0)
                                FIXAMT = FIXAMT + LtTabEmpAllw.AMT;
                        }
                    }
                    LtTabEmpAllw.MoveNext();
                }
            }
            LtSubAlw = null;
            LtTabEmpAllw = null;
            return FIXAMT;
        }
    }
}
